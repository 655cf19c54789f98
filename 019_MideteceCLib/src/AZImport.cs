/*
 * Only Update does work: it reads "AZSperren" with a single null parameter and, when rows come
 * back, hands that same table first to the "SSAzAuftraege" and then to the "SSAzImport" data
 * access object. No transaction surrounds the two updates, so the first stays written if the
 * second throws.
 */
using System;
using System.Data;

namespace Midetec.eCLib
{
    public class AZImport : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        public AZImport()
        {
        }

        /// <summary>
        /// Static, so the metadata set is shared by every instance.
        /// </summary>
        static DataSet _dsMeta;
        /// <summary>
        /// Metadaten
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

        #region Methoden

        /// <summary>
        /// Metadaten holen
        /// </summary>
        public override void GetMetaDaten()
        {
       }

        /// <summary>
        /// Daten holen
        /// </summary>
        public void GetDaten(string[] param)
        {
           
           
        }

        /// <summary>
        /// Updaten
        /// </summary>
        public void Update()
        {

            try
            {
                IDataAccessLayerBase.IDataAccessObject da = this.getDataAccessObject("AZSperren");  
                DataTable dt = da.GetDaten(new string[] { null });
                // When "AZSperren" returns no rows, neither update runs.
                if(dt.Rows.Count>0){
                    DataRow row = dt.Rows[0];
                    row.BeginEdit();
                    row.EndEdit();
                    IDataAccessLayerBase.IDataAccessObject daup = this.getDataAccessObject("SSAzAuftraege");  
                    IDataAccessLayerBase.IDataAccessObject daup3rd = this.getDataAccessObject("SSAzImport");  
                    // Both updates receive the same table, so the second sees whatever row state
                    // the first leaves.
                    daup.Update(dt);
                    daup3rd.Update(dt);
                }
                
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion

    }
}
