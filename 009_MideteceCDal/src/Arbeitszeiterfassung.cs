/*
 * Loads and saves time-recording entries through stored procedures. A single procedure,
 * InsUp_Arbeitszeiterfassung, receives both new and modified rows with the same 27 parameters.
 * Most of those parameters are bound to like-named columns of the row being saved, and @FK_User is
 * bound to the inherited User value. GetDaten fills a new table from Sel_Arbeitszeiterfassung
 * using five caller-supplied values plus the inherited Sprache. It then names the table and passes
 * it to SetPK, and it always runs CleanUp afterwards.
 */
using System;
using System.Data;
using Midetec.Core;

namespace Midetec.eCDal
{
    public class Arbeitszeiterfassung : Dal
    {
        public Arbeitszeiterfassung() { }

        protected override void InitUpdateCommands()
        {
            // Clearing first means a repeated call rebuilds the parameter list instead of
            // duplicating every name.
            DataAdapter.InsertCommand.Parameters.Clear();
            DataAdapter.InsertCommand.CommandText = "InsUp_Arbeitszeiterfassung";
            DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;
            // PK_AZ is the row key; Del_Arbeitszeiterfassung also uses it to pick the row to
            // delete.
            DataAdapter.InsertCommand.Parameters.Add("@PK_AZ", SqlDbType.UniqueIdentifier, 0, "PK_AZ");
            DataAdapter.InsertCommand.Parameters.Add("@FK_Auftrag", SqlDbType.UniqueIdentifier, 0, "FK_Auftrag");
            DataAdapter.InsertCommand.Parameters.Add("@FK_PersonMa", SqlDbType.UniqueIdentifier, 0, "FK_PersonMa");
            DataAdapter.InsertCommand.Parameters.Add("@FK_AuftragZuArbeitspaket", SqlDbType.UniqueIdentifier, 0, "FK_AuftragZuArbeitspaket");
            DataAdapter.InsertCommand.Parameters.Add("@FK_AuftragZuTaetigkeit", SqlDbType.UniqueIdentifier, 0, "FK_AuftragZuTaetigkeit");
            // The entry can reference an order, an employee and three link records, each read as a
            // UniqueIdentifier column of the row.
            DataAdapter.InsertCommand.Parameters.Add("@FK_ArbeitspaketZuTaetigkeit", SqlDbType.UniqueIdentifier, 0, "FK_ArbeitspaketZuTaetigkeit");
            DataAdapter.InsertCommand.Parameters.Add("@Beschreibung", SqlDbType.NVarChar, 0, "Beschreibung");
            DataAdapter.InsertCommand.Parameters.Add("@Ort", SqlDbType.NVarChar, 0, "Ort");
            DataAdapter.InsertCommand.Parameters.Add("@Datum", SqlDbType.DateTime, 0, "Datum");
            DataAdapter.InsertCommand.Parameters.Add("@ZeitVon", SqlDbType.DateTime, 0, "ZeitVon");
            DataAdapter.InsertCommand.Parameters.Add("@ZeitBis", SqlDbType.DateTime, 0, "ZeitBis");
            // Durations are passed as separate integer hour and minute columns, alongside the
            // ZeitVon and ZeitBis DateTime columns; nothing is derived here, so each value is sent
            // as the row holds it.
            DataAdapter.InsertCommand.Parameters.Add("@ZeitH", SqlDbType.Int, 0, "ZeitH");
            DataAdapter.InsertCommand.Parameters.Add("@ZeitMin", SqlDbType.Int, 0, "ZeitMin");
            DataAdapter.InsertCommand.Parameters.Add("@FahrtZeitH", SqlDbType.Int, 0, "FahrtZeitH");
            DataAdapter.InsertCommand.Parameters.Add("@FahrtZeitMin", SqlDbType.Int, 0, "FahrtZeitMin");
            DataAdapter.InsertCommand.Parameters.Add("@Km", SqlDbType.Int, 0, "Km");
            DataAdapter.InsertCommand.Parameters.Add("@Del", SqlDbType.Bit, 0, "Del");
            // InputOutput lets the adapter write the TimeStamp the procedure returns back into the
            // row after saving.
            DataAdapter.InsertCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
            // @FK_User takes the User value rather than a row column, so every row sent with this
            // command carries the same user.
            DataAdapter.InsertCommand.Parameters.AddWithValue("@FK_User", User);
            DataAdapter.InsertCommand.Parameters.Add("@ZeitHVer", SqlDbType.Int, 0, "ZeitHVer");
            DataAdapter.InsertCommand.Parameters.Add("@ZeitMinVer", SqlDbType.Int, 0, "ZeitMinVer");
            DataAdapter.InsertCommand.Parameters.Add("@FK_AZHerkunft", SqlDbType.Int, 0, "FK_AZHerkunft");
            // FK_AZZuschlag is sent as Bit, unlike FK_AZHerkunft and FK_Mandant, which are Int.
            DataAdapter.InsertCommand.Parameters.Add("@FK_AZZuschlag", SqlDbType.Bit, 0, "FK_AZZuschlag");
            DataAdapter.InsertCommand.Parameters.Add("@FK_Mandant", SqlDbType.Int, 0, "FK_Mandant");
            DataAdapter.InsertCommand.Parameters.Add("@PauseDavor", SqlDbType.Int, 0, "PauseDavor");
            DataAdapter.InsertCommand.Parameters.Add("@Umbuchen", SqlDbType.Int, 0, "Umbuchen");
            DataAdapter.InsertCommand.Parameters.Add("@InstructedOvertime", SqlDbType.Int, 0, "InstructedOvertime");

            DataAdapter.UpdateCommand.Parameters.Clear();
            // Update uses the same procedure with the same parameters in the same order; keep both
            // lists identical when a column is added.
            DataAdapter.UpdateCommand.CommandText = "InsUp_Arbeitszeiterfassung";
            DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;
;
            DataAdapter.UpdateCommand.Parameters.Add("@PK_AZ", SqlDbType.UniqueIdentifier, 0, "PK_AZ");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_Auftrag", SqlDbType.UniqueIdentifier, 0, "FK_Auftrag");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_PersonMa", SqlDbType.UniqueIdentifier, 0, "FK_PersonMa");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_AuftragZuArbeitspaket", SqlDbType.UniqueIdentifier, 0, "FK_AuftragZuArbeitspaket");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_AuftragZuTaetigkeit", SqlDbType.UniqueIdentifier, 0, "FK_AuftragZuTaetigkeit");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_ArbeitspaketZuTaetigkeit", SqlDbType.UniqueIdentifier, 0, "FK_ArbeitspaketZuTaetigkeit");
            DataAdapter.UpdateCommand.Parameters.Add("@Beschreibung", SqlDbType.NVarChar, 0, "Beschreibung");
            DataAdapter.UpdateCommand.Parameters.Add("@Ort", SqlDbType.NVarChar, 0, "Ort");
            DataAdapter.UpdateCommand.Parameters.Add("@Datum", SqlDbType.DateTime, 0, "Datum");
            DataAdapter.UpdateCommand.Parameters.Add("@ZeitVon", SqlDbType.DateTime, 0, "ZeitVon");
            DataAdapter.UpdateCommand.Parameters.Add("@ZeitBis", SqlDbType.DateTime, 0, "ZeitBis");
            DataAdapter.UpdateCommand.Parameters.Add("@ZeitH", SqlDbType.Int, 0, "ZeitH");
            DataAdapter.UpdateCommand.Parameters.Add("@ZeitMin", SqlDbType.Int, 0, "ZeitMin");
            DataAdapter.UpdateCommand.Parameters.Add("@FahrtZeitH", SqlDbType.Int, 0, "FahrtZeitH");
            DataAdapter.UpdateCommand.Parameters.Add("@FahrtZeitMin", SqlDbType.Int, 0, "FahrtZeitMin");
            DataAdapter.UpdateCommand.Parameters.Add("@Km", SqlDbType.Int, 0, "Km");
            DataAdapter.UpdateCommand.Parameters.Add("@Del", SqlDbType.Bit, 0, "Del");
            DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
            DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", User);
            DataAdapter.UpdateCommand.Parameters.Add("@ZeitHVer", SqlDbType.Int, 0, "ZeitHVer");
            DataAdapter.UpdateCommand.Parameters.Add("@ZeitMinVer", SqlDbType.Int, 0, "ZeitMinVer");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_AZHerkunft", SqlDbType.Int, 0, "FK_AZHerkunft");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_AZZuschlag", SqlDbType.Bit, 0, "FK_AZZuschlag");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_Mandant", SqlDbType.Int, 0, "FK_Mandant");
            DataAdapter.UpdateCommand.Parameters.Add("@PauseDavor", SqlDbType.Int, 0, "PauseDavor");
            DataAdapter.UpdateCommand.Parameters.Add("@Umbuchen", SqlDbType.Int, 0, "Umbuchen");
            DataAdapter.UpdateCommand.Parameters.Add("@InstructedOvertime", SqlDbType.Int, 0, "InstructedOvertime");

            DataAdapter.DeleteCommand.Parameters.Clear();
            DataAdapter.DeleteCommand.CommandText = "Del_Arbeitszeiterfassung";
            DataAdapter.DeleteCommand.CommandType = CommandType.StoredProcedure;
            DataAdapter.DeleteCommand.Parameters.Add("@PK_AZ", SqlDbType.UniqueIdentifier, 0, "PK_AZ");
            // Unlike insert and update, the delete reads @FK_User from the row's FK_User column,
            // so deleted rows must carry that column.
            DataAdapter.DeleteCommand.Parameters.Add("@FK_User", SqlDbType.UniqueIdentifier, 0, "FK_User");
        }

        public override DataTable GetDaten(string[] param)
        {
            var tbl = new DataTable();
            try
            {
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_Arbeitszeiterfassung";

                // GetDaten needs at least five entries in param. For example, indexes 0 to 3 go to
                // @FK_PersonMa, @Datum, @AusserAZHerkunft and @filterAZHerkunft, and index 4 goes
                // to @FK_Mandant. With only four entries, reading param[4] throws
                // IndexOutOfRangeException after the earlier parameters are added.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_PersonMa", param[0]);
                // AddWithValue with a string sends NVarChar, so the date in param[1] must be text
                // that SQL Server can convert to the procedure's @Datum type.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Datum", param[1]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@AusserAZHerkunft", param[2]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@filterAZHerkunft", param[3]);
                // @Sprache comes from the inherited Sprache member, not from param, so param has
                // no slot for it.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Sprache", Sprache);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Mandant", param[4]);
                

                // The table is named and passed to SetPK only after FillData returns, and CleanUp
                // runs in finally on both success and failure.
                DataAccessLayerBase.DataAccessBaseObject.FillData(DataAdapter, tbl);
                tbl.TableName = "Arbeitszeiterfassung";
                SetPK(tbl); 
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                CleanUp();
            }
            return tbl;
        }
    }

}
