/*
 * Holds a single in-memory GeocodeResolve table in DsDaten. GetDaten obtains it through addDsTable
 * and makes PK_GeocodeResolve an auto-increment primary key, while the IDataLib GetDaten(string[])
 * and Update do nothing. The metadata set lives in a static field shared by every instance, and
 * GetMetaDaten replaces it with an empty DataSet.
 */
using System.Data;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib.MidetecGoogleMaps
{
    public class GeocodeResolve : eCDataLib, IDataLib
    {
        #region Private

        #region VarsPrivate

        public const string _GeocodeResolve = "GeocodeResolve";

        #endregion
         
        #region Methods

        /// <summary>
        /// Hides a base member of the same name; it returns null until a table named GeocodeResolve
        /// is in DsDaten.
        /// </summary>
        public new DataTable DtGeocodeResolve
        {
            get
            {
                return DsDaten.Tables[_GeocodeResolve];
            }
        }

        #endregion

        #endregion

        #region Overrides

        private static DataSet _dsMeta = null;

        protected override DataSet _DsMeta
        {
            get
            {
                return GeocodeResolve._dsMeta;
            }
            set
            {
                GeocodeResolve._dsMeta = value;
            }
        }

        public override void GetMetaDaten()
        {
            DataSet dstmp = DsMeta = new DataSet();
        }

        #endregion

        #region IDataLib Members

        void IDataLib.GetDaten(string[] param)
        {}

        public void GetDaten()
        {
            DataTable dt = addDsTable(_GeocodeResolve);

            dt.Columns["PK_GeocodeResolve"].AutoIncrement = true;
            dt.PrimaryKey = new DataColumn[] { dt.Columns["PK_GeocodeResolve"] };
        }

        public void Update()
        {}

        #endregion
    }
}
