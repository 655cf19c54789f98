/*
 * Defines a data class that keeps an empty DataSet as metadata in a static field common to all
 * instances, while its GetDaten and Update have no effect.
 */
using ValnoVio.eCInterfaces;
using System.Data;

namespace Midetec.eCLib.Allgemein
{
    public class RecipientAutoComplete : eCDataLib, IDataLib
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

        public RecipientAutoComplete()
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
