/*
 * A data lib with no data of its own. GetMetaDaten sets an empty static metadata set, and GetDaten
 * and Update do nothing.
 */
using System.Data;

using ValnoVio.eCInterfaces;

namespace Midetec.eCLib.Allgemein
{
    using Midetec.eCDal;

    public class Backgroundoperation : eCDataLib, IDataLib
    {
        private static DataSet _dsMeta = null;

        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public Backgroundoperation()
        { }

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
