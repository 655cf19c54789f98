/*
 * Loads and saves the MailAccountAuthentication table. GetDaten replaces all rows in DsDaten with
 * the query result plus the metadata. Update writes the table in a transaction, rolling back and
 * rethrowing on error.
 */
using System;
using System.Data;
using eCInterfaces = ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
    public class MailAccountAuthentication : eCDataLib, eCInterfaces.IDataLib
    {
        #region getter/Setter für lokale DataTables

        private static DataSet _dsMeta = null;

        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        #endregion

        #region zentrale Methoden

        public MailAccountAuthentication()
        {
        }

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet ds = DsMeta;
        }

        public void GetDaten(string[] param)
        {
            // The result goes into a separate set first, so DsDaten is cleared only after the
            // query has returned.
            DataSet dsDaten = new DataSet();
            try
            {
                IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("MailAccountAuthentication");
                dsDaten.Tables.Add(dao.GetDaten(param));
                // Clear removes the rows of every table in DsDaten but keeps their schema, so
                // earlier data and unsaved changes are discarded before the merges.
                this.DsDaten.Clear();
                this.DsDaten.Merge(dsDaten);
                this.DsDaten.Merge(DsMetaDaten);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void Update()
        {
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("MailAccountAuthentication", true);
            try
            {
                BeginnTran();
                dao.Update(DsDaten.Tables["MailAccountAuthentication"]);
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
