using System;
using System.Data;
using System.Data.SqlClient;
using DataAccessLayerBase;

namespace Midetec.eCDal
{
    /// <summary>
    /// Lädt aus der Datenbank "eCert" für ein bestimmten 'Organ' die entsprechenden Warengruppen
    /// </summary>
    public class WarengruppeZuOrgan : Dal
    {
        /// <summary>
        /// Initialisiert eine neue Instanz der Dal-Klasse.
        /// </summary>
        public WarengruppeZuOrgan()
        {
        }

        /// <summary>
        /// Initialisiert alle Datenbankbefehle zum Einfügen, Aktualisieren und Entfernen.
        /// </summary>
        protected override void InitUpdateCommands()
        {
            DataAdapter.InsertCommand.Parameters.Clear();
            DataAdapter.InsertCommand.CommandText = "Ins_dummy";
            DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;

            DataAdapter.UpdateCommand.Parameters.Clear();
            DataAdapter.UpdateCommand.CommandText = "UP_WarengruppeZuOrgan";
            DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;
            // Update parameters are bound by source column name, so the table loaded by GetDaten
            // must contain JaNein, FK_Organ and FK_Warengruppe under exactly these names.
            DataAdapter.UpdateCommand.Parameters.Add("@JaNein", SqlDbType.Bit, 0, "JaNein");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_Organ", SqlDbType.UniqueIdentifier, 0, "FK_Organ");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_Warengruppe", SqlDbType.UniqueIdentifier, 0, "FK_Warengruppe");
            // TimeStamp goes in and comes back from the procedure, so after a successful update
            // the row carries the new value for the next save.
            DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
            // FK_User is bound once by value when the commands are built, not per row, so a later
            // change of User needs the commands rebuilt.
            DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", User);

            DataAdapter.DeleteCommand.Parameters.Clear();
            DataAdapter.DeleteCommand.CommandText = "Del_dummy";
            DataAdapter.DeleteCommand.CommandType = CommandType.StoredProcedure;

        }

        /// <summary>
        /// Liest von der Datenbank die Daten ein.
        /// </summary>
        /// <param name="param">Es werden nachfolgende Parameter benötigt.
        /// - FK_Organ
        /// </param>
        /// <returns>Ein DataTable-Objekt mit Datensätzen</returns>
        public override DataTable GetDaten(string[] param)
        {
            DataTable returnTabelle = new DataTable();

            try
            {
                //************************************************************************
                // Parameter für Warengruppe Zuweisung in die Tabelle Organisationseite
                // Filter: FK_Organ
                //************************************************************************
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_WarengruppeZuOrgan";
                // The key arrives as a string; AddWithValue sends it as text and leaves the
                // conversion to the procedure.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Organ", param[0]); 
                // Sprache is added alongside the key, so the same FK_Organ can return differently
                // labelled rows per language.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Sprache", Sprache);

                DataAccessLayerBase.DataAccessBaseObject.FillData(DataAdapter, returnTabelle);

                returnTabelle.TableName = "WarengruppeZuOrgan";

                // This table uses SetPKConstraints rather than SetPK, unlike most other loaders
                // here.
                SetPKConstraints(returnTabelle);
            }
            catch (Exception Fehler)
            {
                throw Fehler;
            }
            finally
            {
                CleanUp();
            }
            return returnTabelle;
        }
    }
}
