using System;
using System.Data;


using DataAccessLayerBase;
using IDataAccessLayerBase;
using BusinessLayerBase;

namespace Midetec.eCLib
{
    /// <summary>
    /// Data-layer class for the start number names of the current language and user.
    /// </summary>
    public class StartNumBez : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        #region private variables

        /// <summary>
        /// Static, so the metadata set is shared by every instance of this class.
        /// </summary>
        static private DataSet _dsMeta = null;

        #endregion

        #region protected methods

        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }
        #endregion

        #region public methods
        /// <summary>
        /// Konstruktor
        /// </summary>
        public StartNumBez()
            : base()
        {

        }

        /// <summary>
        /// liefert die statischen Metadaten
        /// </summary>
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet dsMetaDaten = DsMeta; //jetzt erst holen, weil NewMetaTable darauf zugreift

            try
            {
            }
            catch (Exception ex)
            {
                //Fehler werden nach oben gereicht. 
                throw ex;
            }
		}

        /// <summary>
        /// Holt die Daten zum übergebenen Parameter
        /// </summary>
        /// <param name="param"></param>
        public void GetDaten(string[] param)
        {
            DataSet dsSuche = new DataSet();

            try
            {
                #region Suche Ausführen

                // Suche Ausfhühren 
                // Ausführen der DAOs

                IDataAccessLayerBase.IDataAccessObject daoBez = getDataAccessObject("StartNumBez");
                // Language and user are passed to the DAO before the query so the result fits the
                // current session.
                daoBez.Sprache = this.Sprache;
                daoBez.User = this.User;
                dsSuche.Tables.Add(daoBez.GetDaten(param));

                #endregion

                #region DsDaten
                //füge nur die veränderten bzw geänderten Tabellen dazu
                DsDaten.Clear();
                DsDaten.Merge(dsSuche);

                #endregion
            }
            catch (Exception ex)
            {
                throw ex;
            }
            
		}

        /// <summary>
        /// Update
        /// </summary>
        public void Update()
        {
            try
            {
                // Writes nothing; it only opens and commits an empty transaction.
                BeginnTran();
                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }
		#endregion

    }
}
