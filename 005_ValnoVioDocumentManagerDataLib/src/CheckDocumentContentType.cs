/*
 * Loads the CheckDocumentContenttype rows for a parameter set into DsDaten, merged with
 * DsMetaDaten. Update begins and commits a transaction with no write in between.
 */
using System;
using System.Data;
using IDataAccessLayerBase;
using ValnoVio.DocumentManager.DataLib;


namespace ValnoVio.DocumentManager.DataLib
{
    /// <summary>
    /// Klasse für die Manipulierung der MetaDaten 
    /// </summary>
    public class CheckDocumentContentType: ValnoVio.DocumentManager.DataLib.DocumentManagerBaseDataLib, IDocumentManagerDataLib
    {
        #region Override Properties

        /// <summary>
        /// Static, so all instances of this class share one meta DataSet.
        /// </summary>
        private static System.Data.DataSet _dsMeta;

        protected override System.Data.DataSet _DsMeta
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

        public CheckDocumentContentType(){}
        /// <summary>
        /// Liest die MetaDaten aus
        /// </summary>
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet _DsMeta = DsMeta;


            try
            {

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Holt die Daten aus der DB
        /// </summary>
        /// <param name="param"></param>
        public void GetDaten(string[] param)
        {
            DataSet ds = new DataSet();
 
            IDataAccessObject daoCheckDocumentContentType = getDataAccessObject("CheckDocumentContenttype");
            
            // A single table is loaded; the parameter array is passed on unchanged.
            ds.Tables.Add(daoCheckDocumentContentType.GetDaten(param));

            // Clearing first drops rows from any earlier load before the new table and DsMetaDaten
            // are merged in.
            DsDaten.Clear();

            DsDaten.Merge(ds);

            DsDaten.Merge(DsMetaDaten);

        }

        public void Update()
        {
            IDataAccessObject daoObjektGruppe = getDataAccessObject("CheckDocumentContenttype");

            try
            {
                // Nothing is written between begin and commit; on failure the transaction is
                // rolled back and the exception rethrown.
                this.BeginnTran();
                this.CommitTran();

            }
            catch (Exception ex)
            {
                this.RollBackTran();
                throw ex;
            }

        }
    }
}
