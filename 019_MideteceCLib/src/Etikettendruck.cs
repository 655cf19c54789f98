using System;
using System.Data;

namespace Midetec.eCLib
{
    /// <summary>
    /// Objekt für Etikettendruck
    /// </summary>
    public class Etikettendruck : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {

        #region StaticDatasets

        /// <summary>
        /// Static, shared by all Etikettendruck instances.
        /// </summary>
        private static DataSet _dsMeta;
        /// <summary>
        /// statisches DataSet
        /// </summary>
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        #endregion StaticDatasets

        #region constructors

        public Etikettendruck()
            : base()
        { }

        #endregion constructors

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();

            DataSet dsMeta = DsMeta;

            try
            {
                // Address types including deleted entries, for the label selection.
                dsMeta.Tables.Add(GetHilfsDaten("AdressArt", StDeletedRow.Show));

                // Number types for the labels, passed as an object array.
                dsMeta.Tables.Add(GetNummerArt(new object[] { "NummernArt", true, false }));
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Liefert die DatenTable
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public void GetDaten(string[] param)
        {
            DataSet dsTemp = new DataSet();

            try
            {
                IDataAccessLayerBase.IDataAccessObject dalTemp = getDataAccessObject("Etikettendruck");
                

                DsDaten.Clear();
                // dsTemp is empty, so only metadata tables reach DsDaten.
                DsDaten.Merge(dsTemp); //Merge ist wichtig, denn nach dem Update wird das DS gelöscht, das Schema bleibt aber erhalten.
                DsDaten.Merge(DsMetaDaten);
            }
            catch (Exception e)
            {
                throw e;
            }

        }

        /// <summary>
        /// Aktualisiert die Daten in der DB.
        /// </summary>
        public void Update()
        {
            //kann man weglassen
            try
            {



            }
            catch (Exception e)
            {
                RollBackTran();

                throw e;
            }
        }
    }
}
