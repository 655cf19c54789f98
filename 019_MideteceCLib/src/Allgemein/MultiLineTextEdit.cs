/*
 * Supplies an eCDataLib whose GetMetaDaten only installs an empty DataSet in the static metadata
 * field that all instances share; loading and updating are no-ops.
 */
using ValnoVio.eCInterfaces;
using System.Data;

namespace Midetec.eCLib.Allgemein
{
    public class MultiLineTextEdit : eCDataLib, IDataLib
    {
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

        public MultiLineTextEdit()
        {
        }

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
        }

        public void GetDaten(string[] param)
        {

        }

        public void Update()
        {

        }
    }
}
