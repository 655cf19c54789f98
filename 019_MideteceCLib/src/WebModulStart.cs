/*
 * Exposes a module start table. GetDaten adds the ModulStart result for the given parameters to
 * DsDaten through addDsTable, the metadata stays an empty set, and Update writes nothing.
 */
using System.Data;
using IDataAccessLayerBase;
using DataAccessLayerBase;
using ValnoVio.eCInterfaces;


namespace Midetec.eCLib
{
    public class WebModulStart : eCLib.eCDataLib, IDataLib
    {
        #region Metadaten
        /// <summary>
        /// Static, so all instances share one metadata DataSet.
        /// </summary>
        private static DataSet _dsMeta = null;
        /// <summary>
        /// Metadaten-Dataset
        /// </summary>
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set
            {
                _dsMeta = value;
            }
        }

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
        }
        #endregion

        /// <summary>
        /// fk_womtomc = param[0]
        /// </summary>
        /// <param name="param"></param>
        public void GetDaten(string[] param)
        {
            addDsTable("ModulStart", param);
        }

        public void Update()
        {
        }
    }
}
