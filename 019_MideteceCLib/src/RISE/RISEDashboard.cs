/*
 * Supplies the RISE dashboard data class with its metadata DataSet. The DataSet is kept in a
 * static field, so every RISEDashboard instance shares one, and GetMetaDaten replaces it with a
 * new empty DataSet through DsMeta.
 */
using System.Data;
using ValnoVio.Shared;

namespace Midetec.eCLib.RISE
{
    public class RISEDashboard : eCDataLib
    {
        #region private vars
        private static System.Data.DataSet _dsMeta;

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
        #endregion

        #region public methodes

        public override void GetMetaDaten()
        {
            DataSet ds = DsMeta = new DataSet();
        }

        #endregion
    }
}
