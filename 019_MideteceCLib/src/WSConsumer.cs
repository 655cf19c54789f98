/*
 * Loads the WSConsumer table into DsDaten and writes it back through the same named data access
 * object in one transaction.
 */
using System.Data;

namespace Midetec.eCLib
{
    public class WSConsumer : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public WSConsumer()
            : base()
        {
        }

        public void GetDaten(string[] param)
        {
            // DsDaten is cleared only after the read succeeds, so a failed read leaves the earlier
            // rows in place.
            DataSet ds = new DataSet();
            try
            {
                IDataAccessLayerBase.IDataAccessObject dao = this.getDataAccessObject("WSConsumer");
                ds.Tables.Add(dao.GetDaten(param));
                DsDaten.Clear();
                DsDaten.Merge(ds);
            }
            catch (System.Exception ex) { throw ex; }
        }

        public void Update()
        {
            // Writing uses the same name as reading, which differs from the calculation classes.
            // The object is obtained before any transaction starts.
            IDataAccessLayerBase.IDataAccessObject dao = this.getDataAccessObject("WSConsumer", true);
            try
            {
                BeginnTran();
                dao.Update(DsDaten.Tables["WSConsumer"]);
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
