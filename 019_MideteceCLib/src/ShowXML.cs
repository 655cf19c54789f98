using System;
using System.Data;

using DataAccessLayerBase;
using IDataAccessLayerBase;

namespace Midetec.eCLib
{
    /// <summary>
    /// Business Layer Klasse für die Anzeige von XML-Schemadateien im Web-Service und der Eintragsdaten.
    /// </summary>
    /// 
    public class ShowXML : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {

        private static DataSet _dsMeta;

        #region Konstruktor und Destruktor

        /// <summary>
        /// Konstruktor
        /// </summary>
        public ShowXML()
        {
        }
        #endregion


        #region property deklarieren

        /// <summary>
        /// stellt die Metadaten der anzuzeigenden Daten zur Verfügung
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


        #region Methoden der IDataLib

        /// <summary>
        /// Laden der Metadaten
        /// </summary>
        /// 
        public override void GetMetaDaten()
        {
            // Only resets the shared static metadata; no lookup tables are loaded.
            DsMeta = new DataSet();
            DataSet ds = DsMeta;

            try
            {

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Methode zur Datenabfrage, die die XML-Schemata der Methoden und die
        /// Protokolldaten in das DatenDataSet schreibt
        /// </summary>
        /// <param name="param">Abfrageparameter</param>
        public void GetDaten(string[] param)
        {
            DataSet ds = new DataSet();

            try
            {
                IDataAccessObject dao = getDataAccessObject("WSXSDSchemaMethodes");
                IDataAccessObject daoLogging = getDataAccessObject("WSLogging");

                ds.Tables.Add(dao.GetDaten(param));
                // Both queries get the same parameters; the whole DsDaten is then replaced by the
                // two tables.
                ds.Tables.Add(daoLogging.GetDaten(param));

                DsDaten.Clear();
                DsDaten.Merge(ds);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }






        /// <summary>
        /// Saves only the schema table; the log rows are loaded but never written back.
        /// </summary>
        public void Update()
        {
            IDataAccessObject dao = getDataAccessObject("WSXSDSchemaMethodes", true);
            try
            {
                this.BeginnTran();
                dao.Update(DsDaten.Tables["WSXSDSchemaMethodes"]);

                this.CommitTran();

            }
            catch (Exception ex)
            {
                this.RollBackTran();
                throw ex;
            }
        }
        #endregion



    }
}
