using System;
using System.Data;
using System.Data.SqlClient;
using DataAccessLayerBase;

namespace Midetec.eCDal
{
    /// <summary>
    /// Lädt alle Zeiten von der Datenbank 'eCert'.
    /// </summary>
    public class Zeit : Dal
    {
        /// <summary>
        /// Initialisiert eine neue Instanz der Dal-Klasse.
        /// </summary>
        public Zeit()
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
            DataAdapter.InsertCommand.CommandText = "Ins_Zeit";
            DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;
            // Insert sends PK_Arbeitspaket and FK_Artikel from the row, so both columns must be
            // filled before saving.
            DataAdapter.InsertCommand.Parameters.Add("@PK_Arbeitspaket", SqlDbType.UniqueIdentifier, 0, "PK_Arbeitspaket");
            DataAdapter.InsertCommand.Parameters.Add("@FK_Artikel", SqlDbType.UniqueIdentifier, 0, "FK_Artikel");
            // TimeStamp is InputOutput, so the value written by the procedure flows back into the
            // inserted row.
            DataAdapter.InsertCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
            // FK_User is a fixed value captured here, not a column of the row.
            DataAdapter.InsertCommand.Parameters.AddWithValue("@FK_User", User);

            // Entfernen
            //-----------------------
            DataAdapter.DeleteCommand.Parameters.Clear();
            // No update command is set here, so modified rows have no procedure of their own;
            // entries are only added or removed.
            DataAdapter.DeleteCommand.CommandText = "Del_Zeit";
            DataAdapter.DeleteCommand.CommandType = CommandType.StoredProcedure;
            // A row is deleted by the pair PK_Arbeitspaket and FK_Artikel, both of which are taken
            // from the row.
            DataAdapter.DeleteCommand.Parameters.Add("@PK_Arbeitspaket", SqlDbType.UniqueIdentifier, 0, "PK_Arbeitspaket");
            DataAdapter.DeleteCommand.Parameters.Add("@FK_Artikel", SqlDbType.UniqueIdentifier, 0, "FK_Artikel");
            DataAdapter.DeleteCommand.Parameters.AddWithValue("@FK_User", User);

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
                //Lesen der Zeit-Erfassung in der Tabelle Zeit
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_Zeit";

                // All time entries are loaded for the one article in param[0].
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Artikel", param[0]);

                DataAccessLayerBase.DataAccessBaseObject.FillData(DataAdapter, returnTabelle);

                returnTabelle.TableName = "Zeit";

                SetPK(returnTabelle);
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
