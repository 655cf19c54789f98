/*
 * Runs the web person search through a stored procedure adapter and keeps the lookup lists its
 * filters need. GetMetaDaten builds countries, contract statuses, delivery areas, a group list and
 * services, and also copies them into DsDaten. GetDaten sends all filter values as one positional
 * string array and stores the result as the PersonSearchWeb table. When the result has an SRW
 * column, it also adds an "enabled" column.
 */
using System;
using System.Linq;
using DataAccessLayerBase;
using BusinessLayerBase;
using IBusinessLayerBase;
using IDataAccessLayerBase;
using System.Data;
using eCInterfaces = ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
    public class PersonSearchWeb : eCDataLib, eCInterfaces.IDataLib
    {
        #region Konstanten
        public static string _Objekt = "PersonSearchWeb";
        public const string _PersonSearchWeb = "PersonSearchWeb";
        #endregion

        #region getter/Setter für lokale DataTables
        /// <summary>
        /// Static, so all instances of this class share one metadata set.
        /// </summary>
        private static DataSet _dsMeta = null;
        public DataTable DtPersonSearchWeb { get { return DsDaten.Tables[_PersonSearchWeb]; } }
        #endregion

        #region zentrale Methoden

        public PersonSearchWeb()
            : base()
        {
            AutoClearDataTables = new string[] { _PersonSearchWeb };
        }

        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public override void GetMetaDaten()
        {
            DataSet dsAllTables = DsMeta = new DataSet();

            dsAllTables.Tables.Add(GetAlleLaender("Country", false));
            dsAllTables.Tables.Add(GetHilfsDatenLeer("KontrollvertragsStatus", StDeletedRow.Show));
            dsAllTables.Tables.Add(GetLaender(new object[] { (object)"DeliveryArea" }));
            // Makes ISOCode the key of the delivery-area table so its rows can be found by code.
            // This relies on GetLaender naming its result "hilDeliveryArea"; any other name leaves
            // the lookup null.
            dsAllTables.Tables["hilDeliveryArea"].PrimaryKey = new DataColumn[] { dsAllTables.Tables["hilDeliveryArea"].Columns["ISOCode"] };
            dsAllTables.Merge(FillDaten("GruppeZuPersonSystem", new string[] { "71" }, BusinessBaseObject.SearchMethod.OU, "Kontrollstelle"));
            dsAllTables.Tables.Add(GetAlleKonZertDienstleistungen("Konzertdienstleistung", true, false, true, false));
            // Copies the lookup tables into DsDaten as well, so they sit beside the search result
            // in one set.
            DsDaten.Merge(DsMeta);
        }
        
        //--------- Befüllung der Tabelle DtPerson --------
        void eCInterfaces.IDataLib.GetDaten(string[] param)
        {
        }   

        public void GetDaten(string filterText, int group, Guid inspectionService, Guid cb, int contractStatus, string deliveryArea, bool isCompanySearch, bool isCBSeach, bool isCBandContactSearch, 
            Guid pageZuContextKey, int extSearchId, bool certInfo, bool volTrace, bool certStatus, bool isInit, string land)
        {
            // Values of 0 or below become null parameters. For example, group 0 sends null and
            // group 3 sends "3"; contractStatus is handled the same way.
            string gruppe = group > 0 ? group.ToString() : null;
            string status = contractStatus > 0 ? contractStatus.ToString() : null;
            BusinessLayerBase.PA.DataAccessProzedurAdapter dap = getProzedurAdapter(
                        eCLib.ProzedurAdapter.ProzedurAdapterModul.PersonenSuche, 
                        eCLib.ProzedurAdapter.ProzedurAdapterKategorie.PersonSearchWeb, 
                        eCLib.ProzedurAdapter.ProzedurAdapterAuspraegung.Standard);
            DataAccessBaseObject dao = dap;
            // Position matters here. land follows deliveryArea, and certStatus comes last after
            // the user-group flag, which differs from the order of the method's own parameters.
            // Booleans are sent as "True" or "False", and Guids in their string form.
            DataTable dt = dao.GetDaten(new string[] {
                filterText, 
                gruppe, 
                inspectionService.ToString(), 
                cb.ToString(), 
                status,
                deliveryArea, 
                land,
                isCompanySearch.ToString(), 
                isCBSeach.ToString(), 
                isCBandContactSearch.ToString(),
                pageZuContextKey.ToString(),
                extSearchId.ToString(),
                certInfo.ToString(),
                volTrace.ToString(),
                isInit.ToString(),
                eCLib.User.IsUserGroupRelevant.ToString(),
                certStatus.ToString() });
            dt.TableName = _PersonSearchWeb;
            // A computed column: rows with SRW equal to 1 get enabled false. The column is added
            // only when the procedure returns SRW.
            if (dt.Columns.Contains("SRW")) dt.Columns.Add("enabled", typeof(bool), "SRW <> 1");
            dt = addDsTable(dt);
        }

        public void Update()
        {
            try
            {
                IDataAccessObject dao = getDataAccessObject(_PersonSearchWeb);

                BeginnTran();
                dao.Update(DtPersonSearchWeb);
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }
        #endregion
    }
}
