/*
 * Loads and saves all person-to-user links. GetMetaDaten only creates an empty meta DataSet with
 * constraints off. GetDaten clears DsDaten and merges the PersonZuUserAll query result. Update
 * writes the first table of DsDaten without a transaction, and the catch block rethrows whatever
 * the update raised.
 */
using System;
using System.Data;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
    public class PersonZuUserAll : eCDataLib, IDataLib
    {
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta { get { return _dsMeta; } set { _dsMeta = value; } }

        public PersonZuUserAll() { }

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DsMeta.EnforceConstraints = false;
        }

        public void GetDaten(string[] param)
        {
            DsDaten.Clear();

            var dalPersonZuUser = getDataAccessObject("PersonZuUserAll");
            DsDaten.Merge(dalPersonZuUser.GetDaten(param));
        }

        public void Update()
        {
            var dalPersonZuUser = getDataAccessObject("PersonZuUserAll", false);

            try
            {
                dalPersonZuUser.Update(DsDaten.Tables[0]);
            }
            catch (Exception o)
            {
                throw o;
            }
        }
    }
}
