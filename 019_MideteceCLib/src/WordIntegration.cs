using System;
using System.Data;
using IDataAccessLayerBase;
using ValnoVio.eCInterfaces;
using Midetec.ProzedurAdapter;
using System.ServiceModel;
using System.Net.Http;
using Newtonsoft.Json;

namespace Midetec.eCLib
{
    /// <summary>
    /// Business-Klasse für eCertDataset WordDocument.xsd
    /// Wird von den Dataset-Classen referenziert.
    /// </summary>
    public class WordIntegration : eCDataLib, IDataLib
    {
        #region DSMETA
        // Metadaten, die für die Laufzeit benötigt werden
        private static DataSet _dsMeta;
        /// <summary>
        /// Static, so all instances share the same metadata.
        /// </summary>
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }
        #endregion


        #region CTOR
        public WordIntegration()
        { }
        #endregion

        /// <summary>
        /// ruft die  GetMetaDaten-Methode der Basisklasse auf und metadaten setzen
        /// </summary>
        public override void GetMetaDaten()
        {
            // No lookup tables are loaded; the metadata is only reset to an empty set.
            DsMeta = new DataSet();
            try
            {

            }
            catch (Exception x)
            {
                throw x;
            }
        }

        /// <summary>
        /// GetDaten anhand der mitgegebenen Indexe holen
        /// </summary>
        /// <param name="param">Indexes</param>
        public void GetDaten(string[] param)
        {
            // The table is loaded into a fresh DataSet first because a returned table cannot be
            // added to DsDaten if it belongs to another set.
            DataSet ds = new DataSet();
            try
            {
                IDataAccessLayerBase.IDataAccessObject obj = this.getDataAccessObject("WordIntegration");
                obj.Sprache = Sprache;
                obj.User = User;

                ds.Tables.Add(obj.GetDaten(param));

                // bundle der gelieferten Daten
                DsDaten.Clear();
                // Clearing keeps the schema but drops the rows of the previous call before the
                // merge.
                DsDaten.Merge(ds);
            }
            catch (Exception x)
            {
                throw x;
            }
        }

        /// <summary>
        /// Änderungen in die DB schreiben
        /// </summary>
        public void Update()
        {
            try
            {
                BeginnTran();

                CommitTran();
            }
            catch (Exception x)
            {
                RollBackTran();
                throw x;
            }
        }

    }
}
