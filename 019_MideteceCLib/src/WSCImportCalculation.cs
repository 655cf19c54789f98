/*
 * Loads the import calculation rows into DsDaten and saves changes through the
 * WSCImportCalculationStatus object in a transaction. Apart from its names, it mirrors the export
 * class.
 */
using System.Data;

namespace Midetec.eCLib
{
    public class WSCImportCalculation : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public WSCImportCalculation()
            : base()
        {
        }

        public void GetDaten(string[] param)
        {
            // The result is wrapped in a new DataSet; DsDaten is cleared only after the read
            // succeeds.
            DataSet ds = new DataSet();
            try
            {
                IDataAccessLayerBase.IDataAccessObject dao = this.getDataAccessObject("WSCImportCalculation");
                ds.Tables.Add(dao.GetDaten(param));
                DsDaten.Clear();
                DsDaten.Merge(ds);
            }
            catch (System.Exception ex) { throw ex; }
        }

        public void Update()
        {
            // Fetched outside the try block, so no rollback is attempted if this fails. Writing
            // goes through the status object, not the read object.
            IDataAccessLayerBase.IDataAccessObject dao = this.getDataAccessObject("WSCImportCalculationStatus", true);
            try
            {
                BeginnTran();
                dao.Update(DsDaten.Tables["WSCImportCalculation"]);
                CommitTran();
            }
            catch (System.Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }
    }
}
