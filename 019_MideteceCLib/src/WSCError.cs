using System;
using System.Data;


using DataAccessLayerBase;
using IDataAccessLayerBase;

namespace Midetec.eCLib
{
    /// <summary>
    /// Business Layer Klasse für die Fehlerdaten des Web-Service-Consumers.
    /// </summary>
    ///
    public class WSCError : eCDataLib, ValnoVio.eCInterfaces.IDataLib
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
        public WSCError()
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
                IDataAccessObject dao = getDataAccessObject("WSCError");
                ds.Tables.Add(dao.GetDaten(param));

                // Clears the whole DsDaten, so only the error rows for the given key remain after
                // the merge.
                DsDaten.Clear();
                DsDaten.Merge(ds);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Methode zur Datenabfrage der Fehlerinformationen, die ein PK_WSError
        /// in das DatenDataSet schreibt.
        /// <param name="param">PK_WSError</param>
        /// </summary>

        public void GetDatenSchema(string[] param)
        {
            DataSet ds = new DataSet();

            try
            {
                // Fills the "WSCErrorSchema" table, which is the one Update saves.
                IDataAccessObject dao = getDataAccessObject("WSCErrorSchema");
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
        /// Saves the "WSCErrorSchema" table through the "WSCError" data access object inside a
        /// transaction.
        /// </summary>
        public void Update()
        {
            IDataAccessObject dao = getDataAccessObject("WSCError", true);
            try
            {
                this.BeginnTran();
                dao.Update(DsDaten.Tables["WSCErrorSchema"]);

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
