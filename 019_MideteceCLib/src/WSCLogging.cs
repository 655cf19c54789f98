using System;
using System.Data;


using DataAccessLayerBase;
using IDataAccessLayerBase;

namespace Midetec.eCLib
{
    /// <summary>
    /// Business Layer Klasse für die Protokolldaten des Web-Service-Consumers.
    /// </summary>
    ///
    public class WSCLogging : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        /// <summary>
        /// Statisches Feld, das sämtliche Metadaten aller Listen in einem DataSet hält.
        /// </summary>
        private static DataSet _dsMeta;


        /// <summary>
        /// Ueberschriebene Eigenschaft zur Sicherstellung von statischen
        /// Metadaten für Steuerelemente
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


        #region Konstruktor und Destruktor

        /// <summary>
        /// Konstruktor
        /// </summary>
        public WSCLogging()
        {
        }
        #endregion


        #region Methoden der IDataLib

        /// <summary>
        /// Methode zur Datenabfrage, die eine PK_WSLogging 
        /// in das DatenDataSet schreibt
        /// <param name="param">PK_WSLogging</param>
        /// </summary>

        public void GetDaten(string[] param)
        {
            DataSet ds = new DataSet();

            try
            {
                IDataAccessObject dao = getDataAccessObject("WSCLogging");
                ds.Tables.Add(dao.GetDaten(param));

                DsDaten.Clear();
                DsDaten.Merge(ds);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Methode zur Abfrage der Tabellenstruktur (ohne Zeilen), die ein PK_WSLogging
        /// in das DatenDataSet schreibt.
        /// <param name="param">PK_WSLogging</param>
        /// </summary>

        public void GetSchemaDaten(string[] param)
        {
            DataSet ds = new DataSet();

            try
            {
                IDataAccessObject dao = getDataAccessObject("WSCLoggingSchema");
                ds.Tables.Add(dao.GetDaten(param));

                // Only the column structure is kept, giving an empty table for new log entries.
                ds.Tables[0].Clear();

                DsDaten.Clear();
                DsDaten.Merge(ds);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        /// <summary>
        /// Saves the "WSCLogging" table loaded by GetDaten inside a transaction.
        /// </summary>
        public void Update()
        {
            IDataAccessObject dao = getDataAccessObject("WSCLogging", true);
            try
            {
                this.BeginnTran();
                dao.Update(DsDaten.Tables["WSCLogging"]);

                this.CommitTran();

            }
            catch (Exception ex)
            {
                this.RollBackTran();
                throw ex;
            }
        }

        /// <summary>
        /// Saves the schema table filled with new rows after GetSchemaDaten, using the "WSCLogging"
        /// data access object.
        /// </summary>
        public void UpdateSchema()
        {
            IDataAccessObject dao = getDataAccessObject("WSCLogging", true);
            try
            {
                this.BeginnTran();
                dao.Update(DsDaten.Tables["WSCLoggingSchema"]);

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
