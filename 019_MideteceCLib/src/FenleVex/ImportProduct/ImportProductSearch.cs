/*
 * Runs import product searches and loads the lists they depend on, using two role descriptions:
 * IPInfo for the user, and IPInfoPersonContext for the person in whose context the search runs.
 * GetSupervisorData and LoadAdditionalMetaData load the supervisor and supplier tables that
 * GetDatenSuche later checks filter values against, so they must run first. GetDatenSuche adds
 * both role sets as procedure parameters, runs the search procedure and fills the Edit column per
 * action category. TracesChangeUpdate stores a single flag change in its own transaction.
 */
using BusinessLayerBase.PA;
using DataAccessLayerBase;
using IDataAccessLayerBase;
using Midetec.Core;
using Midetec.Core.Data;
using Midetec.eCLib.ProzedurAdapter;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;

namespace Midetec.eCLib.FenleVex.ImportProduct
{
    /// <summary>
    /// Klasse für den Aufruf von Suchmasken und sonstigen SELECT Operationen (außer Statistik)
    /// </summary>
    public class ImportProductSearch : eCDataLib
    {
        public ImportProduktInfo IPInfo { get; private set; }
        public ImportProduktInfo IPInfoPersonContext { get; private set; }

        public ImportProductSearch(ImportProduktInfo info, ImportProduktInfo infoPersonContext)
        {
            IPInfo = info;
            IPInfoPersonContext = infoPersonContext;
        }

        public const string SupervisortableName = "ImportProductSupervisor";
        public const string SearchDataTableName = "ImportProductSearch";
        public const string LieferantentableName = "ImportProduct_Lieferanten";
        public const string ProduktstammtableName = "ImportProduct_Produktstamm";

        #region DataTables

        public DataTable DTSupervisor
        {
            get { return DsDaten.Tables[ImportProductSearch.SupervisortableName]; }
        }

        public DataTable DTLieferanten
        {
            get { return DsDaten.Tables[ImportProductSearch.LieferantentableName]; }
        }

        public DataTable DTProduktstamm
        {
            get { return DsMeta.Tables[ImportProductSearch.ProduktstammtableName]; }
        }

        /// <summary>
        /// Static, so the product master table loaded by GetMetaDaten is shared by all instances.
        /// </summary>
        private static DataSet _dsMeta;

        protected override DataSet _DsMeta
        {
            get
            {
                return _dsMeta;
            }
            set
            {
                _dsMeta = value;
            }
        }

        public override void GetMetaDaten()
        {
            DataSet ds = DsMeta = new DataSet();

            // Loads the whole product master list, without parameters, into the meta set;
            // DTProduktstamm reads it from there.
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject(ImportProductSearch.ProduktstammtableName);
            DataTable tbl = dao.GetDaten();
            ds.Tables.Add(tbl);
        }
        #endregion

        public DataTable WfSchrittCmb
        {
            get
            {
                return DsMetaDaten.Tables["WfSchrittCmb"];
            }
        }

        public DataTable DtImportProductSearch
        {
            get
            {
                return this.DsDaten.Tables[ImportProductSearch.SearchDataTableName];
            }
        }

        #region LoadAdditionalMetaData

        public void LoadAdditionalMetaData()
        {
            // Uses the context person's roles unless that description is flagged Invalid, in which
            // case the user's own are used. The target key and four role flags are passed in that
            // order.
            ImportProduktInfo ipinfo = IPInfoPersonContext;

            if (IPInfoPersonContext.Invalid)
                ipinfo = IPInfo;

            addDsTable(ImportProductSearch.LieferantentableName,
               new string[] {
                    ipinfo.PK_PersonTarget.ToString(),
                    ipinfo.IsImportAdmin.ToBitStr(),
                    ipinfo.IsImporteur.ToBitStr(),
                    ipinfo.IsExporteur.ToBitStr(),
                    ipinfo.IsKontrollstelle.ToBitStr()
                }
               );
        }
        #endregion

        #region TabelleSupervisor holen

        public Guid GetSupervisorData(Guid pkPersonInContext)
        {
            // Parameters are the context person, then each side's target key if that side is an
            // importer, otherwise Guid.Empty.
            FillDaten(SupervisortableName, new string[] { 
                pkPersonInContext.ToString(),
                IPInfo.IsImporteur ? IPInfo.PK_PersonTarget.ToString() : Guid.Empty.ToString(),
                IPInfoPersonContext.IsImporteur ? IPInfoPersonContext.PK_PersonTarget.ToString() : Guid.Empty.ToString()
            });


            // Takes PK_Person from the rows marked IsSelected=1, with Guid.Empty as the fallback
            // value.
            Guid fk_personSupervisor = base.Daten.Tables[ImportProductSearch.SupervisortableName].Select("IsSelected=1").FieldWithCheck("PK_Person", Guid.Empty);

            return fk_personSupervisor;
        }

        #endregion

        public void GetDatenSuche(ProzedurParameter[] pars)
        {
            // Copied to a list, so the caller's array is left as passed. The user's roles and key
            // are appended first, then the context person's.
            List<IDataAccessLayerBase.ProzedurParameter> parsWithUserInfo = pars.ToList();
            parsWithUserInfo.Add(new IDataAccessLayerBase.ProzedurParameter("IsImportAdmin", IPInfo.IsImportAdmin));
            parsWithUserInfo.Add(new IDataAccessLayerBase.ProzedurParameter("IsKontrollstelle", IPInfo.IsKontrollstelle));
            parsWithUserInfo.Add(new IDataAccessLayerBase.ProzedurParameter("IsExporteur", IPInfo.IsExporteur));
            parsWithUserInfo.Add(new IDataAccessLayerBase.ProzedurParameter("IsImporteur", IPInfo.IsImporteur));
            parsWithUserInfo.Add(new IDataAccessLayerBase.ProzedurParameter("PK_Person", IPInfo.PK_PersonTarget));

            parsWithUserInfo.Add(new IDataAccessLayerBase.ProzedurParameter("IsKontrollstelleContext", IPInfoPersonContext.IsKontrollstelle));
            parsWithUserInfo.Add(new IDataAccessLayerBase.ProzedurParameter("IsExporteurContext", IPInfoPersonContext.IsExporteur));
            parsWithUserInfo.Add(new IDataAccessLayerBase.ProzedurParameter("IsImporteurContext", IPInfoPersonContext.IsImporteur));
            parsWithUserInfo.Add(new IDataAccessLayerBase.ProzedurParameter("FK_PersonContext", IPInfoPersonContext.PK_PersonTarget));
            
            pars = parsWithUserInfo.ToArray();

            // Supervisor and supplier filters are checked against the tables loaded earlier, and
            // Rows.Find needs their primary keys. A non-empty key not found there is replaced by a
            // newly generated Guid, so only listed keys reach the procedure unchanged.
            foreach (IDataAccessLayerBase.ProzedurParameter item in pars)
            {
                if (item.Name == "@FK_PersonImporteurSupervisor")
                {
                    if (item.Value.GuidFromValue() != Guid.Empty)
                    {
                        if ((DTSupervisor.Rows.Find(item.Value)) == null)
                        {
                            item.Value = Guid.NewGuid();
                        }
                    }
                }
                else if (item.Name == "@FK_Lieferant")
                {
                    if (item.Value.GuidFromValue() != Guid.Empty)
                    {
                        if ((DTLieferanten.Rows.Find(item.Value)) == null)
                        {
                            item.Value = Guid.NewGuid();
                        }
                    }
                }
            }
            // The procedure is chosen by module, category and variant. Its result is
            // post-processed before being added to DsDaten.
            DataAccessProzedurAdapter pa = getProzedurAdapter(ProzedurAdapter.ProzedurAdapterModul.Produkte, ProzedurAdapter.ProzedurAdapterKategorie.ImportProductSearch, ProzedurAdapter.ProzedurAdapterAuspraegung.Standard);
            DataTable tbl = pa.GetDaten(pars, "ImportProductSearch");
            fixAktionsKategorien(tbl);
            base.addDsTable(tbl);
        }

        /// <summary>
        /// Solange keine Berechtigungsprozeduren verwendet werden muss für jede Aktionkategorie
        /// manuell die Spalte Edit gesetzt werden.
        /// </summary>
        private void fixAktionsKategorien(System.Data.DataTable dtSuche)
        {
            // Looks up the edit action once per category and writes it into each row's Edit
            // column.
            STAktionen aktionen = new STAktionen();
            DataTable dtRights = aktionen.DtSTAktionZuKategorieAll;
            Dictionary<int, int> dictRights = new Dictionary<int, int>();

            // Category 0 maps to 0 from the start. A negative category gets no entry, and its
            // row's Edit value is left as returned.
            dictRights.Add(0, 0);

            foreach (DataRow row in dtSuche.Select())
            {
                int pkKategorie = row["FK_StAktionskategorie"].ToInt32();

                if (dictRights.ContainsKey(pkKategorie))
                    row["Edit"] = dictRights[pkKategorie];
                else if (pkKategorie > 0)
                {
                    int pkEditAction = 0;
                    // Visible rows for the category with action 327 or 328, ordered by action, so
                    // the lower one wins. Both visible gives 327, only 328 gives 328, and neither
                    // gives 0.
                    DataRow[] editRightRows = dtRights.Select(string.Format("PK_Aktionskategorie = {0} and PK_Aktion in (327, 328) and visible = true", pkKategorie), "PK_Aktion");

                    if (editRightRows.Length > 0)
                    {
                        pkEditAction = editRightRows[0].Field<Int32>("PK_Aktion");
                    }

                    dictRights[pkKategorie] = pkEditAction;
                    row["Edit"] = pkEditAction;
                }
            }

            // Accepts the Edit changes so they do not show up as pending modifications.
            dtSuche.AcceptChanges();
        }


        /// <summary>
        /// Beim Ändern des Haken Rückverfolgbar muss dies in den Importprodukt-Daten gespeichert werden.
        /// </summary>
        public void TracesChangeUpdate(Guid pk, bool traces)
        {
            // Acts only for keys present in the loaded search table. The stored procedure gets the
            // key, the flag and the current user's key within a transaction; the local row itself
            // is not changed here.
            if (DtImportProductSearch.Rows.Find(pk) != null)
            {
                try
                {

                    BeginnTran();
                    DataSet dsTemp = ExecuteProcedurDS(
                        "eCert_ImportProduct_Traces@Upd",
                        new IDataAccessLayerBase.ProzedurParameter[] {
                            new IDataAccessLayerBase.ProzedurParameter("@PK_ImportProduct", pk),
                            new IDataAccessLayerBase.ProzedurParameter("@Traces", traces),
                            new IDataAccessLayerBase.ProzedurParameter("@FK_User", eCLib.User.PK_Person)
                        },
                        eCLib.User.Sprache, Trans);

                    CommitTran();
                }
                catch (System.Exception ex)
                {
                    // Any failure rolls back the transaction and is rethrown to the caller.
                    RollBackTran();
                    throw ex;
                }
            }
        }
    }
}
