/*
 * Loads the CheckDocument and CheckDocumentGruppe rows for a parameter set into DsDaten, together
 * with DsMetaDaten, for reading. Update has no body, so nothing is written back from here.
 */
using System;
using System.Data;
using IDataAccessLayerBase;
using BusinessLayerBase;
using ValnoVio.DocumentManagerBase;
using ValnoVio.DocumentManager.DataLib;

namespace ValnoVio.DocumentManager.DataLib
{
    /// <summary>
    /// Klasse für die Manipulierung der MetaDaten 
    /// </summary>
    public class CheckDocument : ValnoVio.DocumentManager.DataLib.DocumentManagerBaseDataLib, IDocumentManagerDataLib
    {
        #region Override Properties

        /// <summary>
        /// Static, so all CheckDocument instances share one meta DataSet.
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

        public CheckDocument(){}
        /// <summary>
        /// Liest die MetaDaten aus
        /// </summary>
        public override void GetMetaDaten()
        {
            // Replaces the meta DataSet with a new empty one.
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

            IDataAccessObject daoCheckDocument = getDataAccessObject("CheckDocument");
            IDataAccessObject daoCheckDocumentGruppe = getDataAccessObject("CheckDocumentGruppe");

            // When a transaction is already running, writes a note and the current stack trace to
            // the debug output; Debug.WriteLine calls are compiled only when DEBUG is defined. The
            // load continues in either case.
            var t = this.Trans;
            if ((t != null) && t.isRunning)
            {
                System.Diagnostics.Debug.WriteLine("ChecDocument in Transaction");
                System.Diagnostics.Debug.WriteLine(Environment.StackTrace);
            }

            ds.Tables.Add(daoCheckDocument.GetDaten(param));
            ds.Tables.Add(daoCheckDocumentGruppe.GetDaten(param));

            // Clearing first keeps the rows of an earlier load from mixing with this one.
            DsDaten.Clear();

            DsDaten.Merge(ds);

            DsDaten.Merge(DsMetaDaten);
        }

        public void Update()
        {

        }
    }
}
