using System;
using System.Data;
using IDataAccessLayerBase;

namespace Midetec.eCLib
{
    /// <summary>
    /// Status eines Exports
    /// </summary>
    public class ExportStatus : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        /// <summary>
        /// Static, so every ExportStatus instance shares one metadata DataSet.
        /// </summary>
        private static DataSet _dsMeta;

        #region Properties
        /// <summary>
        /// DataSet der Metadaten
        /// </summary>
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

        #region Methoden
        #region Konstruktor
        /// <summary>
        /// Default Konstruktor
        /// </summary>
        public ExportStatus()
        {
        }

        #endregion
        public override void GetMetaDaten()
        {
            // Metadata for the status is only an empty DataSet.
            DsMeta = new DataSet();
            DataSet dataSetMeta = DsMeta;

            try
            {
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        
        /// <summary>
        /// Daten vom Backend holen
        /// </summary>
        /// <param name="param">Export_ID</param>
        public void GetDaten(string[] param)
        {
        }

        /// <summary>
        /// Daten ins Backend schreiben
        /// </summary>
        public void Update()
        {
        }

        #endregion
    }
}
