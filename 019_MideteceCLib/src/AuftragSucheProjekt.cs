/*
 * Searches orders for projects. GetDaten stages the search result, all order types and all order
 * states in a local DataSet and then replaces the contents of DsDaten with it, while GetDatenDt
 * runs the same search and only returns the table. GetMetaDaten loads the Verrechnungsstatus and
 * Prioritaet lookups into DsMeta, which the static _dsMeta field shares among all instances.
 */
using IDataAccessLayerBase;
using ValnoVio.eCInterfaces;
using System;
using System.Data;

namespace Midetec.eCLib
{
    /// <summary>
    /// ------------------------------------------------------------------------
    /// Klasse: eCLib.AuftragSucheProjekt
    /// </summary>
    /// <remarks>
    /// ------------------------------------------------------------------------
    /// DataSets contains tables:
    /// 
    /// 
    /// ------------------------------------------------------------------------
    /// </remarks> 
    public class AuftragSucheProjekt : eCDataLib, IDataLib
    {
        #region Variablen
        private static DataSet _dsMeta;
        #endregion Variablen

        #region Properties
        protected override DataSet _DsMeta { get => _dsMeta; set => _dsMeta = value; }
        #endregion Properties

        #region Constructors
        public AuftragSucheProjekt()
            : base() { }
        #endregion Constructors

        #region Functions
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet ds = DsMeta;

            try
            {
                // Both lookups are added with the same flag and the StDeletedRow.Show option.
                ds.Tables.Add(GetHilfsDaten("Verrechnungsstatus", true, eCDataLib.StDeletedRow.Show));
                ds.Tables.Add(GetHilfsDaten("Prioritaet", true, eCDataLib.StDeletedRow.Show));
            }
            catch (Exception ex)
            {
                throw ex;

            }
        }
        /// <summary>
        /// Reads every order state and names the table hilAuftragsstatus; only GetDaten calls it,
        /// and it puts the table into DsDaten rather than DsMeta.
        /// </summary>
        private DataTable GetAuftragsstatus()
        {
            DataTable dt = new DataTable();

            try
            {
                IDataAccessObject objAccess = getDataAccessObject("Get_AlleAuftragsstatus");
                objAccess.Sprache = Sprache;
                objAccess.User = User;

                dt = objAccess.GetDaten(new string[] { });
                dt.TableName = "hilAuftragsstatus";
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return dt;
        }
        /// <summary>
        /// Runs the same search as GetDaten but returns the table to the caller and leaves DsDaten
        /// unchanged.
        /// </summary>
        public DataTable GetDatenDt(string[] param)
        {
            DataTable dtTable = new DataTable();

            try
            {
                IDataAccessObject objAccess = getDataAccessObject("AuftragSucheProjekt");
                objAccess.Sprache = Sprache;
                objAccess.User = User;
                dtTable = objAccess.GetDaten(param);
                // The table is renamed AuftragSucheProjekt, whatever name the query gave it.
                dtTable.TableName = "AuftragSucheProjekt";
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return dtTable;
        }
        public void GetDaten(string[] param)
        {
            DataSet dsAction = new DataSet();

            try
            {
                IDataAccessObject objAccess = getDataAccessObject("AuftragSucheProjekt");
                objAccess.Sprache = Sprache;
                objAccess.User = User;
                // The search result is the first of three tables staged locally, so DsDaten only
                // changes once all three queries have succeeded.
                dsAction.Tables.Add(objAccess.GetDaten(param));

                dsAction.Tables.Add(GetAlleAuftragsarten(false));
                dsAction.Tables.Add(GetAuftragsstatus());

                // Clear drops rows but keeps the tables, and Merge refills them, so each call
                // replaces the previous search.
                DsDaten.Clear();
                DsDaten.Merge(dsAction);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public void Update()
        {
            try
            {
                BeginnTran();


                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }
        #endregion Functions
    }
}
