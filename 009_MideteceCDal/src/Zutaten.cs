/*
 * Reads and saves ingredient records through the shared data adapter, all by stored procedures.
 * InitUpdateCommands maps the insert and update procedures to the same eleven row columns plus a
 * fixed user value, and maps the delete procedure to the key and that user. GetDaten reads the
 * records filtered by param[0], names the table and calls SetPKConstraints on it. Each method
 * clears a command's parameters before adding new ones, because the adapter is reused across
 * calls.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using DataAccessLayerBase;

namespace Midetec.eCDal
{
    /// <summary>
    /// Lädt die Zutaten von der Datenbank 'eCert'.
    /// </summary>
    public class Zutaten : Dal
    {
        /// <summary>
        /// Initialisiert eine neue Instanz der Dal-Klasse.
        /// </summary>
        public Zutaten()
        {
        }

        /// <summary>
        /// Initialisiert alle Datenbankbefehle zum Einfügen, Aktualisieren und Entfernen.
        /// </summary>
        protected override void InitUpdateCommands()
        {
            // Einfügen
            //-----------------------
            DataAdapter.InsertCommand.Parameters.Clear();
            DataAdapter.InsertCommand.CommandText = "Ins_Zutaten";
            DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;
            // The key is an input taken from the row, not a value returned by the procedure, so a
            // new row must carry its PK_Zutaten before the adapter inserts it.
            DataAdapter.InsertCommand.Parameters.Add("@PK_Zutaten", SqlDbType.UniqueIdentifier, 0, "PK_Zutaten");
            // Text columns use NVarChar with size 0, so the parameter's length is inferred from
            // each value sent.
            DataAdapter.InsertCommand.Parameters.Add("@Code", SqlDbType.NVarChar, 0, "Code");
            DataAdapter.InsertCommand.Parameters.Add("@Bezeichnung", SqlDbType.NVarChar, 0, "Bezeichnung");
            DataAdapter.InsertCommand.Parameters.Add("@FK_LieferantZuZutaten", SqlDbType.UniqueIdentifier, 0, "FK_LieferantZuZutaten");
            DataAdapter.InsertCommand.Parameters.Add("@ErfasstAm", SqlDbType.DateTime, 0, "ErfasstAm");
            DataAdapter.InsertCommand.Parameters.Add("@FK_ErfasstDurch", SqlDbType.UniqueIdentifier, 0, "FK_ErfasstDurch");
            // The inactive date and user are plain inputs from the row, like the capture fields
            // above them. Empty cells are sent as database nulls.
            DataAdapter.InsertCommand.Parameters.Add("@NichtAktivSeit", SqlDbType.DateTime, 0, "NichtAktivSeit");
            DataAdapter.InsertCommand.Parameters.Add("@FK_NichtAktivDurch", SqlDbType.UniqueIdentifier, 0, "FK_NichtAktivDurch");
            DataAdapter.InsertCommand.Parameters.Add("@Anmerkung", SqlDbType.NVarChar, 0, "Anmerkung");
            DataAdapter.InsertCommand.Parameters.Add("@Del", SqlDbType.Bit, 0, "Del");
            // InputOutput lets the procedure return a new TimeStamp, which the adapter writes back
            // into the row after the insert.
            DataAdapter.InsertCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
            // FK_User holds the value of User at the time this method runs, so a later
            // reassignment of User is not seen until the commands are set up again.
            DataAdapter.InsertCommand.Parameters.AddWithValue("@FK_User", User);

            // Aktualisieren
            //-----------------------
            DataAdapter.UpdateCommand.Parameters.Clear();
            DataAdapter.UpdateCommand.CommandText = "UP_Zutaten";
            DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;
            // The update list mirrors the insert list one for one, so a new column has to be added
            // to both lists.
            DataAdapter.UpdateCommand.Parameters.Add("@PK_Zutaten", SqlDbType.UniqueIdentifier, 0, "PK_Zutaten");
            DataAdapter.UpdateCommand.Parameters.Add("@Code", SqlDbType.NVarChar, 0, "Code");
            DataAdapter.UpdateCommand.Parameters.Add("@Bezeichnung", SqlDbType.NVarChar, 0, "Bezeichnung");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_LieferantZuZutaten", SqlDbType.UniqueIdentifier, 0, "FK_LieferantZuZutaten");
            DataAdapter.UpdateCommand.Parameters.Add("@ErfasstAm", SqlDbType.DateTime, 0, "ErfasstAm");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_ErfasstDurch", SqlDbType.UniqueIdentifier, 0, "FK_ErfasstDurch");
            DataAdapter.UpdateCommand.Parameters.Add("@NichtAktivSeit", SqlDbType.DateTime, 0, "NichtAktivSeit");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_NichtAktivDurch", SqlDbType.UniqueIdentifier, 0, "FK_NichtAktivDurch");
            DataAdapter.UpdateCommand.Parameters.Add("@Anmerkung", SqlDbType.NVarChar, 0, "Anmerkung");
            DataAdapter.UpdateCommand.Parameters.Add("@Del", SqlDbType.Bit, 0, "Del");
            // The row's old TimeStamp is sent and the returned one is written back, which keeps
            // the row's value current for its next save.
            DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
            DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", User);

            // Entfernen
            //-----------------------
            DataAdapter.DeleteCommand.Parameters.Clear();
            DataAdapter.DeleteCommand.CommandText = "Del_Zutaten";
            DataAdapter.DeleteCommand.CommandType = CommandType.StoredProcedure;
            // Delete identifies the record by PK_Zutaten alone and adds the same fixed user value.
            DataAdapter.DeleteCommand.Parameters.Add("@PK_Zutaten", SqlDbType.UniqueIdentifier, 0, "PK_Zutaten");
            DataAdapter.DeleteCommand.Parameters.AddWithValue("@FK_User", User);
        }

        /// <summary>
        /// Liest von der Datenbank die Daten ein.
        /// </summary>
        /// <param name="param">Es werden nachfolgende Parameter benötigt.
        /// - param[0] = PK_Zutaten
        /// </param>
        /// <returns>Ein DataTable-Objekt mit Datensätzen</returns>
        public override DataTable GetDaten(string[] param)
        {
            DataTable returnTabelle = new DataTable();

            try
            {

                //Lesen der Zutaten in die Tabelle Zutaten
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_Zutaten";

                // param[0] is the key filter and is sent as a string. A null or empty param array
                // throws inside the try.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@PK_Zutaten", param[0]);

                // Fills the new, empty table with the rows the procedure returns.
                DataAccessLayerBase.DataAccessBaseObject.FillData(DataAdapter, returnTabelle);

                returnTabelle.TableName = "Zutaten";

                // This class calls SetPKConstraints rather than SetPK on the filled table.
                SetPKConstraints(returnTabelle);

            }
            catch (Exception Fehler)
            {
                // The exception goes on to the caller, so no table is returned when reading fails.
                throw Fehler;
            }
            finally
            {
                // CleanUp runs whether the fill succeeded or threw.
                CleanUp();
            }
            // Returns the filled table, which has no rows if nothing matches the key.
            return returnTabelle;
        }
    }
}
