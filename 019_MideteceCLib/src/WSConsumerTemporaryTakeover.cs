/*
 * Fills lookup lists and loads the data of a temporary takeover. GetMetaDaten builds a new DsMeta
 * with a processing-status lookup, a method list and a provider list, and puts a placeholder row
 * first in the status and provider lists. GetDaten, GetProcessingMethodesDaten and GetMethod each
 * load into a local DataSet, clear only their own tables in DsDaten and then merge, so tables
 * loaded by the other methods stay in DsDaten. Update writes the login table from GetDaten inside
 * a transaction and rolls back before rethrowing if it fails.
 */
using System;
using System.Data;

using DataAccessLayerBase;
using IDataAccessLayerBase;

using BusinessLayerBase;

namespace Midetec.eCLib
{
    /// <summary>
    /// Business Layer Klasse für die temporäre Übernahme von Daten im Web-Service-Consumer.
    /// </summary>
    ///
    public class WSConsumerTemporaryTakeover : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        /// <summary>
        /// Statisches Feld, das sämtliche Metadaten aller Listen in einem DataSet hält.
        /// </summary>
        private static DataSet _dsMeta;
        /// <summary>
        /// Values for the placeholder rows in the lookup lists; the constructor sets them.
        /// </summary>
        private string leerString;
        private string leerGuid;
        private int leerInt;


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
        public WSConsumerTemporaryTakeover()
        {
            // Shown as the label of each placeholder row.
            leerString = "---";
            // Key of the placeholder provider row, stored in its string form.
            leerGuid = Guid.Empty.ToString();
            leerInt = 0;
        }
        #endregion


        #region Methoden der IDataLib

        /// <summary>
        /// Methode zur Abfrage der Metadaten
        /// </summary>

        public override void GetMetaDaten()
        {
            // A new DataSet is assigned on every call, so lists from an earlier call are dropped.
            DsMeta = new DataSet();

            DataSet ds = DsMeta;

            try
            {
                ds.Tables.Add(GetHilfsDaten("WSProcessingStatus", StDeletedRow.Show));
                // GetHilfsDaten returns the table as hilWSProcessingStatus; after the rename,
                // every later line must use the new name.
                ds.Tables["hilWSProcessingStatus"].TableName = "hilWSCProcessingStatus";
                DataRow rowHilStatus = ds.Tables["hilWSCProcessingStatus"].NewRow();
                rowHilStatus["PK_ST"] = leerInt;
                rowHilStatus["Bezeichnung"] = leerString;
                // InsertAt with index 0 makes the placeholder the first entry, ahead of all loaded
                // statuses.
                ds.Tables["hilWSCProcessingStatus"].Rows.InsertAt(rowHilStatus, 0);

                IDataAccessObject dao = getDataAccessObject("WSCMethodesList");
                // The method list is requested with the single parameter "Sel".
                DataTable dtWSCMethodesList = dao.GetDaten(new string[] { "Sel" });
                // The table keeps its name and gains the "hil" prefix, so a table named X becomes
                // hilX.
                dtWSCMethodesList.TableName = "hil" + dtWSCMethodesList.TableName;
                ds.Tables.Add(dtWSCMethodesList);

                IDataAccessObject daoProvider = getDataAccessObject("WSProvider");
                // The DataTable this returns must be named WSProvider, because the next lines look
                // it up under that name.
                ds.Tables.Add(daoProvider.GetDaten(new string[] { null, null }));
                DataRow rowWSProvider = ds.Tables["WSProvider"].NewRow();
                rowWSProvider["PK_WSProvider"] = leerGuid;
                rowWSProvider["Name"] = leerString;
                ds.Tables["WSProvider"].Rows.InsertAt(rowWSProvider, 0);

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        /// <summary>
        /// Methode zur Datenabfrage, die ein WS Token und Status is 0
        ///  in das DatenDataSet schreibt
        /// <param name="param">WS Token und Status is 0</param>
        /// </summary>

        public void GetDaten(string[] param)
        {
            DataSet ds = new DataSet();

            try
            {
                IDataAccessObject dao = getDataAccessObject("WSConsumerTemporaryTakeoverLogin");
                IDataAccessObject daoTempProc = getDataAccessObject("WSConsumerTemporaryTakeoverImportProcedures");

                ds.Tables.Add(dao.GetDaten(param));
                ds.Tables.Add(daoTempProc.GetDaten(param));

                // By default this DataRelation constructor also creates constraints, so Token must
                // be unique among login rows and each procedure row's Token must match a login
                // row, or Add throws; with no login rows, no relation is added.
                if (ds.Tables["WSConsumerTemporaryTakeoverLogin"].Rows.Count > 0)
                {
                    ds.Relations.Add(new DataRelation("WSConsumerTemporaryTakeover",
                                                      ds.Tables["WSConsumerTemporaryTakeoverLogin"].Columns["Token"],
                                                      ds.Tables["WSConsumerTemporaryTakeoverImportProcedures"].Columns["Token"]));
                }

                // Clearing first keeps the merge from adding to rows left by an earlier call, and
                // other tables in DsDaten are not touched.
                if (DsDaten.Tables.Contains("WSConsumerTemporaryTakeoverImportProcedures"))
                    DsDaten.Tables["WSConsumerTemporaryTakeoverImportProcedures"].Clear();

                if (DsDaten.Tables.Contains("WSConsumerTemporaryTakeoverLogin"))
                    DsDaten.Tables["WSConsumerTemporaryTakeoverLogin"].Clear();

                DsDaten.Merge(ds);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        /// <summary>
        /// Methode zur Datenabfrage, die ein WS Token und Status is 0
        ///  in das DatenDataSet schreibt
        /// <param name="param">WS Token und Status is 0</param>
        /// </summary>

        public void GetProcessingMethodesDaten(string[] param)
        {
            DataSet ds = new DataSet();

            try
            {
                IDataAccessObject daoTempProc = getDataAccessObject("WSConsumerTemporaryProcessingProcedures");

                ds.Tables.Add(daoTempProc.GetDaten(param));

                // Only this table is cleared before the merge, so the login and import tables stay
                // loaded.
                if (DsDaten.Tables.Contains("WSConsumerTemporaryProcessingProcedures"))
                    DsDaten.Tables["WSConsumerTemporaryProcessingProcedures"].Clear();

                DsDaten.Merge(ds);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        /// <summary>
        /// Loads the related-method rows for param into the WSRelatedMethod table in DsDaten and
        /// replaces any rows it held before.
        /// </summary>
        public void GetMethod(string[] param)
        {
            DataSet ds = new DataSet();

            try
            {
                IDataAccessObject daoWsRelatedMethod = getDataAccessObject("WSRelatedMethod");
                ds.Tables.Add(daoWsRelatedMethod.GetDaten(param));

                if (DsDaten.Tables.Contains("WSRelatedMethod"))
                    DsDaten.Tables["WSRelatedMethod"].Clear();

                DsDaten.Merge(ds);
            }

            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Speichert die Änderungen der temporären Übernahme in der Datenbank.
        /// </summary>
        public void Update()
        {
            // Saves the login table loaded by GetDaten.
            IDataAccessObject dao = getDataAccessObject("WSConsumerTemporaryTakeover", true);
            try
            {
                // The login update runs between BeginnTran and CommitTran, so the commit only
                // happens if the update does not throw.
                this.BeginnTran();
                dao.Update(DsDaten.Tables["WSConsumerTemporaryTakeoverLogin"]);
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
