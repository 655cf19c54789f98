using System;
using System.Data;

using BusinessLayerBase;
using BusinessLayerBase.PA;

using DataAccessLayerBase;
using IDataAccessLayerBase;

namespace Midetec.eCLib
{
    /// <summary>
    /// Business Layer Klasse für die Protokollierung im Web-Service.
    /// </summary>
    ///
    public class WSLogging : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        #region Attribute

        /// <summary>
        /// Meta-Daten für das Formular
        /// </summary>
        private static DataSet _dsMeta;
        /// <summary>
        /// These table names decide which data access objects are used; the consumer constructor
        /// changes them to the consumer tables.
        /// </summary>
        public string TableLogging = "WSLogging";
        /// <summary>
        /// The detail table name is the same in both modes; the consumer constructor does not
        /// change it.
        /// </summary>
        public string TableLoggingDetail = "WSLoggingDetail";
        public string TableError = "WSError";

        #endregion

        #region Enum

        /// <summary>
        /// Modi des Formulars
        /// </summary>
        public enum FormModes
        {
            Consumer,
            Provider,
        };

        #endregion
        
        #region Methoden

        #region Ueberschriebene Eigenschaft zur Sicherstellung von statischen Metadaten für Steuerelemente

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


        #endregion

        /// <summary>
        /// Loads the methods of the current user as the "hilWSMethods" lookup list, with an entry
        /// for "nothing selected".
        /// </summary>
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            WSRelatedMethod dao = new WSRelatedMethod();
            // The third parameter is the user's person key; the other filters are left null.
            dao.GetDaten(new string[] { null, null, Midetec.eCLib.User.PK_Person.ToString(), null });
            DataTable dtWSMethods = dao.DsDaten.Tables["WSRelatedMethod"];
            // The placeholder row has to be inserted before the rename and the merge, so it
            // appears in the lookup table too.
            this.InsertRowForNothingSelected(dtWSMethods);
            dtWSMethods.TableName = "hilWSMethods";

            DsMeta.Merge(dtWSMethods);
        }

        #region Konstruktor und Destruktor

        /// <summary>
        /// Konstruktor
        /// </summary>
        public WSLogging()
        {
        }

        /// <summary>
        /// With true, logging and error rows come from the consumer tables "WSCLogging" and
        /// "WSCError"; with false, the provider names stay.
        /// </summary>
        public WSLogging(bool Consumer)
        {
            if (Consumer)
            {
                TableLogging = "WSCLogging";
                TableError = "WSCError";
            }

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
            // Loads log and error rows with the same parameters, then adds the metadata.
            FillDaten(TableLogging, param, BusinessBaseObject.SearchMethod.Fill);
            FillDaten(TableError, param, BusinessBaseObject.SearchMethod.Fill);

            DsDaten.Merge(MetaDaten);
        }

        /// <summary>
        /// Methode zur Datenabfrage, die die Protokolldaten einer Methode im angegebenen
        /// Zeitraum in das DatenDataSet schreibt
        /// <param name="method">Methode</param>
        /// <param name="von">Beginn des Zeitraums</param>
        /// <param name="bis">Ende des Zeitraums</param>
        /// <param name="filter">Filter</param>
        /// </summary>

        public void GetDatenNew(string method, DateTime von, DateTime bis, string filter)
        {
            // The dates are turned into short date strings using the current culture's format, so
            // the time of day is dropped.
            string[] param = new string[] { method, von.ToShortDateString(), bis.ToShortDateString(), filter };

            ProzedurAdapter.ProzedurAdapterAuspraegung PAAuspraegung = ProzedurAdapter.ProzedurAdapterAuspraegung.Standard;

            DataAccessProzedurAdapter myPrAdapter = getProzedurAdapter(ProzedurAdapter.ProzedurAdapterModul.WSLogging, ProzedurAdapter.ProzedurAdapterKategorie.WSLogging, PAAuspraegung);
            String strProcedure = "WSLoggingNew";

            // Only this result table is cleared, so a new query replaces the old result and other
            // tables stay.
            if (DsDaten.Tables.Contains(strProcedure))
                DsDaten.Tables[strProcedure].Clear();

            DataTable dt = myPrAdapter.GetDaten(param, strProcedure);
            DsDaten.Merge(dt);
        }
        
        /// <summary>
        /// Methode zur Datenabfrage, die eine PK_WSLogging oder 0
        /// in das DatenDataSet schreibt
        /// <param name="param">PK_WSLogging oder 0</param>
        /// </summary>

        public void GetDatenLogging(string[] param)
        {
            FillDaten(TableLogging, param, BusinessBaseObject.SearchMethod.Fill);

            DsDaten.Merge(DsMeta);
        }

        /// <summary>
        /// Methode zur Datenabfrage, die die Details zu einer PK_WSLogging 
        /// in das DatenDataSet schreibt
        /// <param name="pkWsLogging">PK_WSLogging</param>
        /// </summary>

        public void GetDatenLoggingDetail(Guid pkWsLogging)
        {
            // Fills the detail table for one log key, using the current logging table name.
            FillDaten(TableLogging, pkWsLogging, BusinessBaseObject.SearchMethod.Fill, TableLoggingDetail);
            DsDaten.Merge(DsMetaDaten);
        }

        /// <summary>
        /// Methode zur Datenabfrage, die eine PK_WSLogging 
        /// in das DatenDataSet schreibt
        /// <param name="param">PK_WSLogging</param>
        /// </summary>

        public void GetDatenError(string[] param)
        {
            FillDaten(TableError, param, BusinessBaseObject.SearchMethod.Fill);

            DsDaten.Merge(DsMetaDaten);
        }

        /// <summary>
        /// Methode zur Datenabfrage, die eine PK_WSLogging 
        /// in das DatenDataSet schreibt
        /// <param name="param">PK_WSLogging</param>
        /// </summary>

        public void GetSchemaDaten(string[] param)
        {
            DataSet ds = new DataSet();

            try
            {
                IDataAccessObject dao = getDataAccessObject("WSLoggingSchema");
                ds.Tables.Add(dao.GetDaten(param));

                // Only the columns are kept, giving an empty table for new log entries.
                ds.Tables[0].Clear();

                DsDaten.Clear();
                DsDaten.Merge(ds);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        public void Update()
        {
            // The data access objects follow the current mode, but the tables saved are always
            // named "WSLogging" and "WSError".
            IDataAccessObject daoLogging = getDataAccessObject(TableLogging, true);
            IDataAccessObject daoError = getDataAccessObject(TableError, true);
            try
            {
                // Log and error rows are saved in one transaction, so if either update fails both
                // are rolled back.
                this.BeginnTran();
                daoLogging.Update(DsDaten.Tables["WSLogging"]);
                daoError.Update(DsDaten.Tables["WSError"]);

                this.CommitTran();

            }
            catch (Exception ex)
            {
                this.RollBackTran();
                throw ex;
            }
        }

        /// <summary>
        /// Saves the empty schema table, once new rows have been added to it, through the data
        /// access object for the current logging table.
        /// </summary>
        public void UpdateLogging()
        {
            IDataAccessObject dao = getDataAccessObject(TableLogging, true);
            try
            {
                this.BeginnTran();
                dao.Update(DsDaten.Tables["WSLoggingSchema"]);

                this.CommitTran();

            }
            catch (Exception ex)
            {
                this.RollBackTran();
                throw ex;
            }
        }


        /// <summary>
        /// Saves only the errors, inside their own transaction.
        /// </summary>
        public void UpdateError()
        {
            IDataAccessObject dao = getDataAccessObject(TableError, true);
            try
            {
                this.BeginnTran();
                dao.Update(DsDaten.Tables["WSError"]);

                this.CommitTran();

            }
            catch (Exception ex)
            {
                this.RollBackTran();
                throw ex;
            }
        }
        #endregion

        #endregion
    }
}
