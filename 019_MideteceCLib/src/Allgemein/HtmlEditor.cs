/*
 * Provides a data class whose metadata is a new, empty DataSet held in a static field shared by
 * all instances; its GetDaten and Update do nothing.
 */
using ValnoVio.eCInterfaces;
using System.Data;

namespace Midetec.eCLib.Allgemein
{
    public class HtmlEditor : eCDataLib, IDataLib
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

        public HtmlEditor()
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
