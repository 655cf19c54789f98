/*
 * Maps person rows between a DataTable and stored procedures, using the DataAdapter inherited from
 * Dal. InitUpdateCommands first turns on a session setting through the update command's
 * connection. It then rebuilds the insert, update and delete commands so that most parameters take
 * their value from the row column of the same name when the adapter saves changes. GetDaten reuses
 * the adapter's select command to load one person into a table named Person, passing the key along
 * with the current user, language, client id and web flag. InitUpdateCommands executes a statement
 * immediately, so the update command's connection must already be open when it runs.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using DataAccessLayerBase;


namespace Midetec.eCDal 
{
    public class Person:Dal
    {
        public Person()
            : base()
        { }


        /// <summary>
        /// Setup runs in a fixed order: the session setting first, then the three commands.
        /// Parameters added with a source column read that column from each row at save time. The
        /// ones added with AddWithValue are bound to no column, so every row saved through that
        /// command gets the same value.
        /// </summary>
        protected override void InitUpdateCommands()
        {
            SqlCommand cmd = new SqlCommand();

            // SET ARITHABORT ON is a SQL Server session setting, so it stays in force for later
            // commands in the same session, including the procedures configured below.
            cmd.CommandText = "set arithabort on";
            cmd.CommandType = CommandType.Text;


            // Borrowing the update command's connection and transaction runs the statement in the
            // same session and transaction as the saves. ExecuteNonQuery throws if that connection
            // is not open.
            cmd.Connection = DataAdapter.UpdateCommand.Connection;
            cmd.Transaction = DataAdapter.UpdateCommand.Transaction;

            cmd.ExecuteNonQuery();




            // Clearing first keeps a repeated call from appending a second copy of every parameter
            // to the same command.
            DataAdapter.InsertCommand.Parameters.Clear();  // parameter.clear Ins_Person

            DataAdapter.InsertCommand.CommandText = "Ins_Person";
            DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;

            // Size 0 with a variable-length type lets SqlClient size each value from the data
            // itself. The last argument names the DataRow column the value is read from.
            DataAdapter.InsertCommand.Parameters.Add("@PK_Person", SqlDbType.UniqueIdentifier, 0, "PK_Person");
            DataAdapter.InsertCommand.Parameters.Add("@Anrede", SqlDbType.NVarChar, 0, "Anrede");
            DataAdapter.InsertCommand.Parameters.Add("@Titel", SqlDbType.NVarChar, 0, "Titel");
            DataAdapter.InsertCommand.Parameters.Add("@Vorname", SqlDbType.NVarChar, 0, "Vorname");
            DataAdapter.InsertCommand.Parameters.Add("@Nachname", SqlDbType.NVarChar, 0, "Nachname");
            DataAdapter.InsertCommand.Parameters.Add("@Zusatz", SqlDbType.NVarChar, 0, "Zusatz");
            DataAdapter.InsertCommand.Parameters.Add("@Hausname", SqlDbType.NVarChar, 0, "Hausname");
            DataAdapter.InsertCommand.Parameters.Add("@EuVoA", SqlDbType.Bit, 0, "EuVoA");
            DataAdapter.InsertCommand.Parameters.Add("@EuVoB", SqlDbType.Bit, 0, "EuVoB");
            DataAdapter.InsertCommand.Parameters.Add("@EuVoC", SqlDbType.Bit, 0, "EuVoC");
            DataAdapter.InsertCommand.Parameters.Add("@EuVoD", SqlDbType.Bit, 0, "EuVoD");
            DataAdapter.InsertCommand.Parameters.Add("@EuVoE", SqlDbType.Bit, 0, "EuVoE");
            DataAdapter.InsertCommand.Parameters.Add("@FK_Rechtsform", SqlDbType.Int, 0, "FK_Rechtsform");
            DataAdapter.InsertCommand.Parameters.Add("@FK_PersonenStatus", SqlDbType.Int, 0, "FK_PersonenStatus");
            DataAdapter.InsertCommand.Parameters.Add("@FK_Personenart", SqlDbType.Int, 0, "FK_Personenart");
            DataAdapter.InsertCommand.Parameters.Add("@Login", SqlDbType.NVarChar, 0, "Login");
            DataAdapter.InsertCommand.Parameters.Add("@Pwd", SqlDbType.NVarChar, 0, "Pwd");
            // InputOutput lets the value the procedure hands back be copied into the row's
            // AnlageDatum column. AnlageDatum is sent only on insert; the update list has no such
            // parameter.
            DataAdapter.InsertCommand.Parameters.Add("@AnlageDatum", SqlDbType.SmallDateTime, 0, "AnlageDatum").Direction=ParameterDirection.InputOutput;
            DataAdapter.InsertCommand.Parameters.Add("@Sprache", SqlDbType.NVarChar, 0, "Sprache");
            DataAdapter.InsertCommand.Parameters.Add("@Anmerkung", SqlDbType.NVarChar, 0, "Anmerkung");
            DataAdapter.InsertCommand.Parameters.Add("@Del", SqlDbType.Bit, 0, "Del");
            DataAdapter.InsertCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
            
            // On insert FK_User comes from the row's own column, whereas the update and delete
            // commands below pass the User property instead.
            DataAdapter.InsertCommand.Parameters.Add("@FK_User", SqlDbType.UniqueIdentifier, 0, "FK_User");
            DataAdapter.InsertCommand.Parameters.Add("@FK_Org", SqlDbType.Int, 0, "FK_Org");
            DataAdapter.InsertCommand.Parameters.Add("@ShowInWeb", SqlDbType.Bit, 0, "ShowInWeb");

            DataAdapter.InsertCommand.Parameters.Add("@DefaultMandant", SqlDbType.Int, 0, "DefaultMandant");
            DataAdapter.InsertCommand.Parameters.Add("@Kuerzel", SqlDbType.NVarChar, 0, "Kuerzel");
            DataAdapter.InsertCommand.Parameters.Add("@StartDate", SqlDbType.DateTime, 0, "StartDate");
            DataAdapter.InsertCommand.Parameters.Add("@OnlyUser", SqlDbType.Bit, 0, "OnlyUser");

            DataAdapter.InsertCommand.Parameters.Add("@CompanyNameAccount", SqlDbType.VarChar, 0, "CompanyNameAccount");
            DataAdapter.InsertCommand.Parameters.Add("@Anrede2", SqlDbType.VarChar, 0, "Anrede2");


            // The update list matches the insert list, minus AnlageDatum and plus FK_Client and
            // MandantenModusUser. SqlClient binds stored procedure parameters by name, so their
            // position in the list does not matter.
            DataAdapter.UpdateCommand.Parameters.Clear();  // parameter.clear up_Person

            DataAdapter.UpdateCommand.CommandText = "UP_Person";
            DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;

            DataAdapter.UpdateCommand.Parameters.Add("@PK_Person", SqlDbType.UniqueIdentifier, 0, "PK_Person");
            DataAdapter.UpdateCommand.Parameters.Add("@Anrede", SqlDbType.NVarChar, 0, "Anrede");
            DataAdapter.UpdateCommand.Parameters.Add("@Titel", SqlDbType.NVarChar, 0, "Titel");
            DataAdapter.UpdateCommand.Parameters.Add("@Vorname", SqlDbType.NVarChar, 0, "Vorname");
            DataAdapter.UpdateCommand.Parameters.Add("@Nachname", SqlDbType.NVarChar, 0, "Nachname");
            DataAdapter.UpdateCommand.Parameters.Add("@Zusatz", SqlDbType.NVarChar, 0, "Zusatz");
            DataAdapter.UpdateCommand.Parameters.Add("@Hausname", SqlDbType.NVarChar, 0, "Hausname");
            DataAdapter.UpdateCommand.Parameters.Add("@EuVoA", SqlDbType.Bit, 0, "EuVoA");
            DataAdapter.UpdateCommand.Parameters.Add("@EuVoB", SqlDbType.Bit, 0, "EuVoB");
            DataAdapter.UpdateCommand.Parameters.Add("@EuVoC", SqlDbType.Bit, 0, "EuVoC");
            DataAdapter.UpdateCommand.Parameters.Add("@EuVoD", SqlDbType.Bit, 0, "EuVoD");
            DataAdapter.UpdateCommand.Parameters.Add("@EuVoE", SqlDbType.Bit, 0, "EuVoE");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_Rechtsform", SqlDbType.Int, 0, "FK_Rechtsform");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_PersonenStatus", SqlDbType.Int, 0, "FK_PersonenStatus");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_Personenart", SqlDbType.Int, 0, "FK_Personenart");
            DataAdapter.UpdateCommand.Parameters.Add("@Login", SqlDbType.NVarChar, 0, "Login");
            DataAdapter.UpdateCommand.Parameters.Add("@Pwd", SqlDbType.NVarChar, 0, "Pwd");
            DataAdapter.UpdateCommand.Parameters.Add("@Sprache", SqlDbType.NVarChar, 0, "Sprache");
            DataAdapter.UpdateCommand.Parameters.Add("@Anmerkung", SqlDbType.NVarChar, 0, "Anmerkung");
            DataAdapter.UpdateCommand.Parameters.Add("@Del", SqlDbType.Bit, 0, "Del");
            // TimeStamp is sent with the row and read back from the procedure, so the row carries
            // the returned value into its next save.
            DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
            // Not bound to a column, so every updated row reports the same User value.
            DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", User);
            DataAdapter.UpdateCommand.Parameters.Add("@FK_Org", SqlDbType.Int, 0, "FK_Org");
            DataAdapter.UpdateCommand.Parameters.Add("@ShowInWeb", SqlDbType.Bit, 0, "ShowInWeb");

            DataAdapter.UpdateCommand.Parameters.Add("@FK_Client", SqlDbType.Int, 0, "FK_Client");
            DataAdapter.UpdateCommand.Parameters.Add("@MandantenModusUser", SqlDbType.Bit, 0, "MandantenModusUser");
            
            DataAdapter.UpdateCommand.Parameters.Add("@DefaultMandant", SqlDbType.Int, 0, "DefaultMandant");
            DataAdapter.UpdateCommand.Parameters.Add("@Kuerzel", SqlDbType.NVarChar, 0, "Kuerzel");
            DataAdapter.UpdateCommand.Parameters.Add("@StartDate", SqlDbType.DateTime, 0, "StartDate");
            DataAdapter.UpdateCommand.Parameters.Add("@OnlyUser", SqlDbType.Bit, 0, "OnlyUser");

            DataAdapter.UpdateCommand.Parameters.Add("@CompanyNameAccount", SqlDbType.VarChar, 0, "CompanyNameAccount");
            DataAdapter.UpdateCommand.Parameters.Add("@Anrede2", SqlDbType.VarChar, 0, "Anrede2");

            // Deletion passes only the key, a per-row DeleteLinksOnDeleting flag and the user;
            // none of the other person columns reach Del_Person.
            DataAdapter.DeleteCommand.Parameters.Clear();  // parameter.clear Del_Person

            DataAdapter.DeleteCommand.CommandText = "Del_Person";
            DataAdapter.DeleteCommand.CommandType = CommandType.StoredProcedure;

            DataAdapter.DeleteCommand.Parameters.Add("@PK_Person", SqlDbType.UniqueIdentifier, 0, "PK_Person");
            DataAdapter.DeleteCommand.Parameters.Add("@DeleteLinksOnDeleting", SqlDbType.Bit, 0, "DeleteLinksOnDeleting");
            DataAdapter.DeleteCommand.Parameters.AddWithValue("@FK_User", User);

        }


        public void da_RowUpdated(object sender, System.Data.SqlClient.SqlRowUpdatedEventArgs e)
        {
            //unbenutzt
        }


        /// <summary>
        /// param[0] is the person key and must exist. param[1], when present, is parsed as the
        /// client id. For example, {key} sends -1, {key, "7"} sends 7, and {key, "abc"} sends 0,
        /// because int.TryParse writes 0 to its out argument when parsing fails. A null array
        /// throws at param.Length, and an empty one throws at param[0].
        /// </summary>
        public override System.Data.DataTable GetDaten(string[] param)
        {
            int FK_Client = -1;

            if (param.Length >= 2)
                int.TryParse(param[1],out FK_Client);

            
            DataTable dt = new DataTable();

            try
            {
                // The select command is shared across calls, so its parameters, type and text are
                // replaced every time before filling.
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_Person";

                // The key is passed as a string, which AddWithValue sends as NVarChar; the
                // conversion to the procedure's parameter type happens on the server.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@PK_Person", param[0]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_User", User);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Sprache", Sprache);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Client", FK_Client);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@isWeb", this.IsWebApp);

                DataAccessBaseObject.FillData(DataAdapter, dt);

                dt.TableName = "Person";

                // The table is named before its key is applied, and both happen only after a
                // successful fill.
                this.SetPKConstraints(dt);

            }
            catch (System.Exception e)
            {
                throw e;
            }
            finally
            {
                // Runs after a successful fill and after a failure alike, before the table is
                // returned or the exception leaves.
                this.CleanUp();
            }

            return dt;
        }

    }
}
