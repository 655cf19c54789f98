/*
 * Keeps metadata in a static DataSet that every Validation instance shares. GetMetaDaten replaces
 * it with an empty DataSet, while GetDaten and Update do nothing.
 */
using Midetec.eCLib;
using ValnoVio.eCInterfaces;
using System.Data;

namespace ValnoVio.eCLib
{
    public class Validation:eCDataLib, IDataLib
    {
        private static DataSet _dsMeta = null;
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }
        public override void GetMetaDaten()
        {
            DataSet dsMeta = new DataSet();
            DsMeta = dsMeta;
        }

        public void GetDaten(string[] param)
        {}
        public void Update()
        { }

    }
}
