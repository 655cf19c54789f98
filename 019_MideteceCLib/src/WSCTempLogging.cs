using System;
using System.Data;


using DataAccessLayerBase;
using IDataAccessLayerBase;

namespace Midetec.eCLib
{
    /// <summary>
    /// Business Layer Klasse für die temporären Protokolldaten des Web-Service-Consumers.
    /// </summary>
    ///
    public class WSCTempLogging : eCDataLib, ValnoVio.eCInterfaces.IDataLib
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
        public WSCTempLogging()
        {
        }
        #endregion


        #region Methoden der IDataLib

        /// <summary>
        /// Methode zur Datenabfrage, die eine PK_WSCTemporaryTakeover
        /// in das DatenDataSet schreibt
        /// <param name="param">PK_WSCTemporaryTakeover</param>
        /// </summary>

        public void GetDaten(string[] param)
        {
            DataSet ds = new DataSet();

            try
            {
                IDataAccessObject dao = getDataAccessObject("WSCTempLogging");
                // Only temporary log rows for the given key remain, because the whole DsDaten is
                // cleared first.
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
        /// Methode zur Abfrage der Tabellenstruktur (ohne Zeilen), die ein PK_WSTempLogging
        /// in das DatenDataSet schreibt.
        /// <param name="param">PK_WSTempLogging</param>
        /// </summary>

        public void GetSchemaDaten(string[] param)
        {
            DataSet ds = new DataSet();

            try
            {
                IDataAccessObject dao = getDataAccessObject("WSCTempLoggingSchema");
                ds.Tables.Add(dao.GetDaten(param));

                // The rows are removed and the columns kept, so the caller gets an empty table
                // with the right structure to add new entries to.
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
        /// Saves the "WSCTempLogging" table loaded by GetDaten inside a transaction.
        /// </summary>
        public void Update()
        {
            IDataAccessObject dao = getDataAccessObject("WSCTempLogging", true);
            try
            {
                this.BeginnTran();
                dao.Update(DsDaten.Tables["WSCTempLogging"]);

                this.CommitTran();

            }
            catch (Exception ex)
            {
                this.RollBackTran();
                throw ex;
            }
        }

        /// <summary>
        /// Saves the schema table, whose rows are new entries added after GetSchemaDaten, using the
        /// same "WSCTempLogging" data access object.
        /// </summary>
        public void UpdateSchema()
        {
            IDataAccessObject dao = getDataAccessObject("WSCTempLogging", true);
            try
            {
                this.BeginnTran();
                dao.Update(DsDaten.Tables["WSCTempLoggingSchema"]);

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
