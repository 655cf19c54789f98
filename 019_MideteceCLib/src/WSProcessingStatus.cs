using System;
using System.Data;


using DataAccessLayerBase;
using IDataAccessLayerBase;

namespace Midetec.eCLib
{
    /// <summary>
    /// Business Layer Klasse für die Verwaltung der Verarbeitungsstati im Web-Service.
    /// </summary>
    ///
    public class WSProcessingStatus : eCDataLib, ValnoVio.eCInterfaces.IDataLib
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
        public WSProcessingStatus()
        {
        }
        #endregion


        #region Methoden der IDataLib

        /// <summary>
        /// Methode zur Datenabfrage, die eine PK_WSProcessingStatus oder 0
        /// in das DatenDataSet schreibt
        /// <param name="param">PK_WSProcessingStatus oder 0</param>
        /// </summary>

        public void GetDaten(string[] param)
        {
            DataSet ds = new DataSet();

            try
            {
                IDataAccessObject dao = getDataAccessObject("WSProcessingStatus");
                ds.Tables.Add(dao.GetDaten(param));

                // The whole DsDaten is cleared, so only the status rows from this query remain.
                DsDaten.Clear();
                DsDaten.Merge(ds);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Methode zur Datenabfrage, die eine alle PK_WSProcessingStatus
        /// in das DatenDataSet schreibt
        /// <param name="param">PK_WSProcessingStatus oder 0</param>
        /// </summary>

        public void GetDatenWSProcessingStatusAll(string[] param)
        {
            DataSet ds = new DataSet();

            try
            {
                // The "WSProcessingStatusAll" data access object is used, so the table has a
                // different name from the one Update saves.
                IDataAccessObject dao = getDataAccessObject("WSProcessingStatusAll");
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
        /// Saves only the "WSProcessingStatus" table filled by GetDaten inside a transaction.
        /// </summary>
        public void Update()
        {
            IDataAccessObject dao = getDataAccessObject("WSProcessingStatus", true);
            try
            {
                this.BeginnTran();
                dao.Update(DsDaten.Tables["WSProcessingStatus"]);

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
