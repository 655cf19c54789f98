/*
 * Reads and saves the price entries that link an article to zones, through the shared data adapter
 * whose commands all call stored procedures. InitUpdateCommands binds the insert, update and
 * delete procedures to table columns, so that an adapter update can send each changed row.
 * GetDaten points the select command at the read procedure, fills a new table for one article and
 * names it. Both methods clear a command's parameters before adding new ones, so repeated calls on
 * the reused adapter do not stack duplicate parameters.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using DataAccessLayerBase;

namespace Midetec.eCDal
{
    /// <summary>
    /// Lädt alle Zonen zu einem Artikel von der Datenbank 'eCert'.
    /// </summary>
    public class Zone : Dal
    {
        /// <summary>
        /// Initialisiert eine neue Instanz der Dal-Klasse.
        /// </summary>
        public Zone()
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
            // Insert, update and delete all call the procedures for the article-zone link, not
            // procedures named after Zone.
            DataAdapter.InsertCommand.CommandText = "Ins_ArtikelZone";

            DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;
            // Each Add with a source column makes the adapter take the value from that column of
            // the row being saved. Size 0 leaves the length unset. FK_Zone is an Int, while the
            // other keys are UniqueIdentifier.
            DataAdapter.InsertCommand.Parameters.Add("@PK_ArtikelZone", SqlDbType.UniqueIdentifier, 0, "PK_ArtikelZone");
            DataAdapter.InsertCommand.Parameters.Add("@FK_Artikel", SqlDbType.UniqueIdentifier, 0, "FK_Artikel");
            DataAdapter.InsertCommand.Parameters.Add("@FK_Zone", SqlDbType.Int, 0, "FK_Zone");
            DataAdapter.InsertCommand.Parameters.Add("@Preis", SqlDbType.Money, 0, "Preis");
            // InputOutput sends the row's TimeStamp and writes the value the procedure returns
            // back into that column, so after saving the row holds the server's value.
            DataAdapter.InsertCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
            // FK_User is not a column but the value of User when this method runs, so every
            // inserted row is sent with the same user.
            DataAdapter.InsertCommand.Parameters.AddWithValue("@FK_User", User);

            // Aktualisieren
            //-----------------------

            DataAdapter.UpdateCommand.Parameters.Clear();
            DataAdapter.UpdateCommand.CommandText = "Up_ArtikelZone";
           
            DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;
            // Update sends the same six parameters as insert, so the insert and update lists must
            // be changed together.
            DataAdapter.UpdateCommand.Parameters.Add("@PK_ArtikelZone", SqlDbType.UniqueIdentifier, 0, "PK_ArtikelZone");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_Artikel", SqlDbType.UniqueIdentifier, 0, "FK_Artikel");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_Zone", SqlDbType.Int, 0, "FK_Zone");
            DataAdapter.UpdateCommand.Parameters.Add("@Preis", SqlDbType.Money, 0, "Preis");
            DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
            DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", User);

            // Entfernen
            //-----------------------

            DataAdapter.DeleteCommand.Parameters.Clear();
            DataAdapter.DeleteCommand.CommandText = "Del_ArtikelZone";

            DataAdapter.DeleteCommand.CommandType = CommandType.StoredProcedure;
            // Delete sends only the key and a user value, and both are bound to columns of the
            // deleted row.
            DataAdapter.DeleteCommand.Parameters.Add("@PK_ArtikelZone", SqlDbType.UniqueIdentifier, 0, "PK_ArtikelZone");
            DataAdapter.DeleteCommand.Parameters.Add("@FK_User", SqlDbType.UniqueIdentifier, 0, "FK_User");
        }

        /// <summary>
         /// Liest von der Datenbank die Daten ein.
         /// </summary>
         /// <param name="param">Es werden nachfolgende Parameter benötigt.
                /// - param[0] = FK_Artikel
        /// </param>
        /// <returns>Ein DataTable-Objekt mit Datensätzen</returns>
        public override DataTable GetDaten(string[] param)
        {
            DataTable returnTabelle = new DataTable();

            try
            {

                //Lesen der Zonen zum Artikel in die Tabelle Zone
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_ArtikelZone";

                // param[0] is the article key. A null or empty param array throws here, inside the
                // try, so CleanUp still runs.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Artikel", param[0]);

                // The table is new and empty, so it holds only the rows this call returns.
                DataAccessLayerBase.DataAccessBaseObject.FillData(DataAdapter, returnTabelle);

                returnTabelle.TableName = "Zone";

                SetPK(returnTabelle);
            }
            catch (Exception Fehler)
            {
                // Any failure, including a missing param[0], goes on to the caller, and no partly
                // filled table is returned.
                throw Fehler;
            }
            finally
            {
                // Runs on both success and failure, so the adapter is cleaned up before control
                // leaves the method.
                CleanUp();
            }
            return returnTabelle;
        }
    }
}
