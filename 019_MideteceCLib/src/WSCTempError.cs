using System;
using System.Data;

using DataAccessLayerBase;
using IDataAccessLayerBase;

namespace Midetec.eCLib
{
    /// <summary>
    /// Business Layer Klasse für die temporären Fehlerdaten des Web-Service-Consumers.
    /// </summary>
    ///
    public class WSCTempError : eCDataLib, ValnoVio.eCInterfaces.IDataLib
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
        public WSCTempError()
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
                IDataAccessObject dao = getDataAccessObject("WSCTempError");
                ds.Tables.Add(dao.GetDaten(param));

                // Clearing the whole DsDaten before the merge means only the error rows from this
                // query remain.
                DsDaten.Clear();
                DsDaten.Merge(ds);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Methode zur Datenabfrage der Fehlerinformationen, die ein PK_WSTempError
        /// in das DatenDataSet schreibt.
        /// <param name="param">PK_WSTempError</param>
        /// </summary>

        public void GetDatenSchema(string[] param)
        {
            // Loads through a separate data access object that fills the "WSCTempErrorSchema"
            // table, which Update then saves.
            DataSet ds = new DataSet();

            try
            {
                IDataAccessObject dao = getDataAccessObject("WSCTempErrorSchema");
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
        /// Saves the "WSCTempErrorSchema" table through the "WSCTempError" data access object, so
        /// this only works after GetDatenSchema has been called.
        /// </summary>
        public void Update()
        {
            IDataAccessObject dao = getDataAccessObject("WSCTempError", true);
            try
            {
                this.BeginnTran();
                dao.Update(DsDaten.Tables["WSCTempErrorSchema"]);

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
