/*
 * Builds an empty meta set, and its GetDaten and Update do nothing, so an instance loads and saves
 * no data. It exists only to meet the base class and IDataLib contract, and shares its static meta
 * set across instances.
 */
using ValnoVio.eCInterfaces;
using System;
using System.Data;

namespace Midetec.eCLib
{
    public class AZSpesenForm : eCDataLib, IDataLib
    {
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta { get => _dsMeta; set => _dsMeta = value; }

        public override void GetMetaDaten()
        {
            this.DsMeta = new DataSet();
            var ds = DsMeta;
            try
            {
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        public void GetDaten(string[] param)
        {
        }

        public void Update()
        {
        }
    }
}
