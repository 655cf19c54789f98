using System;
using System.Data;


using DataAccessLayerBase;
using IDataAccessLayerBase;

namespace Midetec.eCLib
{
    /// <summary>
    /// Business Layer Klasse für die Fehlerdaten im Web-Service.
    /// </summary>
    ///
    public class WSError : eCDataLib, ValnoVio.eCInterfaces.IDataLib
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
        public WSError()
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
                IDataAccessObject dao = getDataAccessObject("WSError");
                ds.Tables.Add(dao.GetDaten(param));

                // Clears the whole DsDaten, so only the errors for the given key remain.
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
                // Fills "WSErrorSchema", which is the table Update saves.
                IDataAccessObject dao = getDataAccessObject("WSErrorSchema");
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
        /// Saves the "WSErrorSchema" table through the "WSError" data access object inside a
        /// transaction.
        /// </summary>
        public void Update()
        {
            IDataAccessObject dao = getDataAccessObject("WSError", true);
            try
            {
                this.BeginnTran();
                dao.Update(DsDaten.Tables["WSErrorSchema"]);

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
