/*
 * Works out the workflow actions possible for a certificate holder, and loads a status detail
 * table. EvalPossibleActions fetches rows from the "CertificateHolderWorkflow" data-access object
 * into DsDaten and adds the meta table. It clears earlier rows unless the dontClear path is used.
 * GetDatenDetail fills the detail table that AscOnly reads. GetDaten merges an empty DataSet, so
 * it only clears rows and adds meta data.
 */
using Midetec.Core.Data;
using System;
using System.Data;

namespace Midetec.eCLib
{
    public class CertificateHolderWorkflow : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        #region Declares
        private const string DataTableNameDetail = @"CFHKonZertStatusDetail";
        #endregion Declares

        private static DataSet _dsMeta = null;
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }
        public DataSet DsHistory = new DataSet();
        #region Construction
        public CertificateHolderWorkflow() : base() { }
        #endregion Construction

        #region Properties
        public Guid FK_Kdl
        {
            get;
            set;
        }
        public Int32 WorkflowNr
        {
            get;
            set;
        }

        /// <summary>
        /// Returns null until a load has put a "CertificateHolderWorkflow" table into DsDaten.
        /// </summary>
        public DataTable DtCertificateHolderWorkflow
        {
            get
            {
                return DsDaten.Tables["CertificateHolderWorkflow"];
            }
        }
        #endregion Properties

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet ds = DsMeta;
            try
            {
                ds.Tables.Add(GetHilfsDatenLeer("Kontrollergebnis", eCDataLib.StDeletedRow.Show));
            }
            catch (Exception e)
            { throw e; }
        }
        public void GetDaten(string[] param)
        {
            // daten is never filled, so the merge below adds nothing and the method only empties
            // DsDaten and merges the meta tables.
            DataSet daten = new DataSet();
            try
            {

                DsDaten.Clear();
                DsDaten.Merge(daten);
                DsDaten.Merge(DsMetaDaten);
            }
            catch (Exception e)
            { throw e; }
        }
        public void Update()
        {
            try
            {
                IDataAccessLayerBase.IDataAccessObject daoDaten = getDataAccessObject("", true);
                BeginnTran();
                daoDaten.Update(DsDaten.Tables[""]);
                CommitTran();
            }
            catch (Exception e)
            { RollBackTran(); throw e; }
        }

        /// <summary>
        /// Keeps rows already loaded, so results from several calls add up in DsDaten.
        /// </summary>
        public void EvalPossibleActionsDontClear(string pk_kunde, string lastAction, string fk_kdl, string wfCode)
        {
            EvalPossibleActions(pk_kunde, lastAction, fk_kdl, wfCode, true);
        }

        /// <summary>
        /// Passes no customer key and clears DsDaten first.
        /// </summary>
        public void EvalPossibleActions(string lastAction, string fk_kdl, string wfCode)
        {
            EvalPossibleActions(null, lastAction, fk_kdl, wfCode, false);
        }

        public void EvalPossibleActions(string pk_kunde, string lastAction, string fk_kdl, string wfCode, bool dontClear = false)
        {
            IDataAccessLayerBase.IDataAccessObject daoDaten = getDataAccessObject("CertificateHolderWorkflow");

            // An empty action becomes null, so the query gets null instead of "" as its second
            // parameter.
            if (lastAction == "")
                lastAction = null;
            if(!dontClear)
                DsDaten.Clear();
            // Parameter order is customer, last action, fk_kdl and workflow code.
            DsDaten.Merge(daoDaten.GetDaten(new string[] { pk_kunde, lastAction, fk_kdl, wfCode }));
            DsDaten.Merge(DsMetaDaten);
        }

        public void GetDatenDetail(Guid pkKunde)
        {
            // Fills the detail table with a query keyed by the customer Guid.
            FillDaten(DataTableNameDetail, pkKunde, BusinessLayerBase.BusinessBaseObject.SearchMethod.Query);
        }

        public bool AscOnly
        {
            get
            {
                // Without a loaded detail table the answer is false; otherwise AscOnly is read
                // from its first row, with false as the fallback.
                if (Daten.Tables.Contains(DataTableNameDetail))
                    return Daten.Tables[DataTableNameDetail].FieldWithCheck<bool>("AscOnly", 0, false);
                return false;
            }
        }
    }
}
