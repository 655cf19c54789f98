/*
 * Loads the Zeit table and writes it back. The read replaces DsDaten's rows, and the write runs in
 * a transaction that is rolled back on error.
 */
using System;
using ValnoVio.eCInterfaces;
using System.Data;
using Midetec.ActiveDirectoryAccess;
using IDataAccessLayerBase;
using BusinessLayerBase;

namespace Midetec.eCLib
{
    public class Zeit : eCDataLib, IDataLib
    {
        static DataSet _dsMeta;

        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public Zeit() { }

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
        }

        public void GetDaten(string[] param)
        {
            DataSet ds = new DataSet();
            try
            {
                IDataAccessObject oDao = getDataAccessObject("Zeit");
                // The data access object is given this instance's language and user before the
                // query runs.
                oDao.Sprache = this.Sprache;
                oDao.User = this.User;
                ds.Tables.Add(oDao.GetDaten(param));

                // Clear followed by Merge replaces any previous rows, including unsaved changes.
                DsDaten.Clear();
                DsDaten.Merge(ds);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void Update()
        {
            IDataAccessObject _oDaoZeit = getDataAccessObject("Zeit", true);
            try
            {
                BeginnTran();
                // Writes whatever table is first in DsDaten. After GetDaten that is the Zeit
                // result, unless other tables were added before it.
                _oDaoZeit.Update(DsDaten.Tables[0]);
                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }
    }
}
