using System;
using System.Data;

using DataAccessLayerBase;
using IDataAccessLayerBase;


namespace Midetec.eCLib
{
    /// <summary>
    /// Business Layer Klasse für die Verwaltung der Stati des Web-Service-Consumers.
    /// </summary>
    ///
    public class WSCStatus : eCDataLib, ValnoVio.eCInterfaces.IDataLib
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
        public WSCStatus()
        {
        }
        #endregion


        #region Methoden der IDataLib

        /// <summary>
        /// Methode zur Datenabfrage, die einen Status
        /// in das DatenDataSet schreibt
        /// <param name="param">Abfrageparameter des Status</param>
        /// </summary>

        public void GetDaten(string[] param)
        {
            DataSet ds = new DataSet();

            try
            {
                IDataAccessObject dao = getDataAccessObject("WSCStatus");
                ds.Tables.Add(dao.GetDaten(param));

                // The whole DsDaten is cleared, not just the status table, so any other loaded
                // tables lose their rows.
                DsDaten.Clear();
                DsDaten.Merge(ds);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Methode zur Datenabfrage, die alle Stati
        /// in das DatenDataSet schreibt
        /// </summary>

        public void GetDatenAllStatus(string[] param)
        {
            // Loads every status; the contents of param are handed to the data access object
            // unchanged.
            DataSet ds = new DataSet();

            try
            {
                IDataAccessObject dao = getDataAccessObject("WSCAllStatus");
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
        /// Writes changes to the "WSCStatus" table in one transaction; the transaction is rolled
        /// back if the update fails.
        /// </summary>
        public void Update()
        {
            IDataAccessObject dao = getDataAccessObject("WSCStatus", true);
            try
            {
                this.BeginnTran();
                dao.Update(DsDaten.Tables["WSCStatus"]);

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
