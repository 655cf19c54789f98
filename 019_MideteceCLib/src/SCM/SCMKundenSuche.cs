/*
 * Loads customer search results for a name into the shared data set under a fixed table name and
 * exposes them as a table; it has no metadata, and the save step is empty.
 */
using System.Data;
using ValnoVio.eCInterfaces;
using BusinessLayerBase;
using DataAccessLayerBase;

namespace Midetec.eCLib.SCM
{
    public class SCMKundenSuche : eCDataLib, IDataLib
    {
        #region Consts

        public const string _SCMKundenSuche = "SCMKundenSuche";

        #endregion Consts

        #region MetaData

        /// <summary>
        /// Static, so all instances share one metadata set.
        /// </summary>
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

        public override void GetMetaDaten()
        {
            // Replaces the shared metadata with an empty DataSet on every call.
            var dsPK = DsMeta = new DataSet();
        }

        #endregion MetaData

        #region DataTables

        public DataTable DtSCMKundenSuche
        {
            get
            {
                return DsDaten.Tables[_SCMKundenSuche];
            }
        }

        #endregion DataTables

        #region IDataLib

        void IDataLib.GetDaten(string[] param)
        {
        }

        #endregion IDataLib

        public void GetDaten(string name)
        {
            // The loaded table is kept in DsDaten and read back through DtSCMKundenSuche.
            var dt = addDsTable(_SCMKundenSuche, name);
        }

        #region Methods

        public void Update()
        {
        }

        #endregion Methods
    }
}
