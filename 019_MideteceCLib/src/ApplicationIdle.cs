/*
 * Does no data access. GetMetaDaten resets the shared static meta set to an empty DataSet,
 * GetDaten empties DsDaten and merges DsMetaDaten into it, and Update does nothing.
 */
using ValnoVio.eCInterfaces;
using System.Data;

namespace Midetec.eCLib
{
    public class ApplicationIdle : eCDataLib, IDataLib
    {
        private static DataSet _dsMeta;

        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public ApplicationIdle()
        {
        }

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();

            DataSet dsMeta = DsMeta;
        }

        public void GetDaten(string[] param)
        {
            DsDaten.Clear();
            DsDaten.Merge(DsMetaDaten);
        }

        public void Update()
        {
        }
    }
}
