/*
 * Stores and queries Textbaustein rows. Insert and update both go through the single procedure
 * InsUp_Textbaustein with identical parameter lists. Delete goes through Del_Textbaustein by
 * PK_Textbaustein. GetDaten filters by three values passed by position in the array. Unlike the
 * other classes in this document, GetDaten applies no primary key setup to its result.
 */
namespace Midetec.eCDal
{
    using System;
    using System.Data;

    using DataAccessLayerBase;


    public class Textbausteine: Dal
    {
        public Textbausteine()
        {
        }

        #region Initialisierung

        /// <summary>
        /// Update-/Insert-/Deletebefehlen zuweisen
        /// </summary>
        protected override void InitUpdateCommands()
        {
            //--> Insert
            DataAdapter.InsertCommand.Parameters.Clear();

            // Insert and update share InsUp_Textbaustein and the same binding list, so a new row
            // and a changed row reach the procedure in the same form. A change to one list belongs
            // in the other too.
            DataAdapter.InsertCommand.CommandText = "InsUp_Textbaustein";
            DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;

            DataAdapter.InsertCommand.Parameters.Add("@PK_Textbaustein", SqlDbType.UniqueIdentifier, 0, "PK_Textbaustein");
            DataAdapter.InsertCommand.Parameters.Add("@Textbaustein_Kuerzel", SqlDbType.NVarChar, 0, "Textbaustein_Kuerzel");
            // Textbaustein is sent as NText and Textbaustein_Kuerzel as NVarChar. Both take their
            // size from the value, because size is 0.
            DataAdapter.InsertCommand.Parameters.Add("@Textbaustein", SqlDbType.NText, 0, "Textbaustein");
            DataAdapter.InsertCommand.Parameters.Add("@Veroeffentlicht", SqlDbType.Bit, 0, "Veroeffentlicht");
            // @FK_Kategorie is fed from the column PK_Kategorie, so the table being saved needs a
            // column with that exact name.
            DataAdapter.InsertCommand.Parameters.Add("@FK_Kategorie", SqlDbType.Int, 0, "PK_Kategorie");
            // The row's TimeStamp goes in, and the procedure's returned value can be written back
            // into it.
            DataAdapter.InsertCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;

            // This is fixed from User when the commands are built, and is the same for every row
            // in one save.
            DataAdapter.InsertCommand.Parameters.AddWithValue("@FK_User", User);
            //<-- Insert

            //--> Update
            DataAdapter.UpdateCommand.Parameters.Clear();

            DataAdapter.UpdateCommand.CommandText = "InsUp_Textbaustein";
            DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;

            DataAdapter.UpdateCommand.Parameters.Add("@PK_Textbaustein", SqlDbType.UniqueIdentifier, 0, "PK_Textbaustein");
            DataAdapter.UpdateCommand.Parameters.Add("@Textbaustein_Kuerzel", SqlDbType.NVarChar, 0, "Textbaustein_Kuerzel");
            DataAdapter.UpdateCommand.Parameters.Add("@Textbaustein", SqlDbType.NText, 0, "Textbaustein");
            DataAdapter.UpdateCommand.Parameters.Add("@Veroeffentlicht", SqlDbType.Bit, 0, "Veroeffentlicht");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_Kategorie", SqlDbType.Int, 0, "PK_Kategorie");
            DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;

            DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", User);
            //<-- Update

            //--> Delete
            DataAdapter.DeleteCommand.Parameters.Clear();

            DataAdapter.DeleteCommand.CommandText = "Del_Textbaustein";
            DataAdapter.DeleteCommand.CommandType = CommandType.StoredProcedure;

            // Deleting needs only the row's PK_Textbaustein.
            DataAdapter.DeleteCommand.Parameters.Add("@PK_Textbaustein", SqlDbType.UniqueIdentifier, 0, "PK_Textbaustein");
            //<-- Delete
        }

        #endregion



        #region Daten

        /// <summary>
        /// Daten holen
        /// </summary>
        /// <param name="param">Eine string[] mit den Parametern welche zum Abfragen der Daten nötig sind</param>
        /// <returns>DataTable</returns>
        public override DataTable GetDaten(string[] param) // System.Guid PK_Kategorie, System.String Textbaustein_Kuerzel, System.Guid PK_Person)
        {
            DataTable d = new DataTable();

            try
            {
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;

                DataAdapter.SelectCommand.CommandText = "Sel_Textbausteine";
                // The array needs at least three elements, in the order PK_Kategorie,
                // Textbaustein_Kuerzel, PK_Person. Fewer elements throw inside the try. A null
                // element gives its parameter a null Value, which ADO.NET does not send as DBNull.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@PK_Kategorie", param[0]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Textbaustein_Kuerzel", param[1]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@PK_Person", param[2]);
                DataAccessBaseObject.FillData(DataAdapter, d);

                // No SetPK call follows, so the table is returned without the key setup the other
                // GetDaten methods apply.
                d.TableName = "Textbausteine";

                return d;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // CleanUp runs on success and failure alike.
                CleanUp();
            }
        }

        #endregion
    }
}
