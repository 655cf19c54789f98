/*
 * Connects the Projekt table to stored procedures. Inserts and updates both go through
 * InsUp_Projekt with identical parameter lists, deletes go through Del_Projekt, and GetDaten loads
 * one project by key through Sel_Projekt. InitUpdateCommands prepares these commands on the
 * adapter from Dal and maps each parameter to the same-named row column. GetDaten rebuilds the
 * select command on every call. Because one procedure serves both insert and update, any change to
 * its parameters must be made in both blocks.
 */
namespace Midetec.eCDal
{
	public class Projekt : Dal
	{
        #region Methods
        public Projekt()
        {
        }

        /// <summary>
        /// The insert and update blocks list the same parameters because they call one procedure.
        /// Unlike the other tables, no Del column appears among them.
        /// </summary>
        protected override void InitUpdateCommands()
        {
            //---- Insert
            DataAdapter.InsertCommand.Parameters.Clear();
            // The same procedure serves new rows here and modified rows in the update block below.
            DataAdapter.InsertCommand.CommandText = "InsUp_Projekt";
            DataAdapter.InsertCommand.CommandType = System.Data.CommandType.StoredProcedure;
            // The row supplies the key, so a new row needs its Guid set before insert.
            DataAdapter.InsertCommand.Parameters.Add("@PK_Projekt", System.Data.SqlDbType.UniqueIdentifier, 0, "PK_Projekt");
            DataAdapter.InsertCommand.Parameters.Add("@Nummer", System.Data.SqlDbType.NVarChar, 0, "Nummer");
            DataAdapter.InsertCommand.Parameters.Add("@Projekt", System.Data.SqlDbType.NVarChar, 0, "Projekt");
            DataAdapter.InsertCommand.Parameters.Add("@FK_Person", System.Data.SqlDbType.UniqueIdentifier, 0, "FK_Person");
            DataAdapter.InsertCommand.Parameters.Add("@FK_ProjektStatus", System.Data.SqlDbType.Int, 0, "FK_ProjektStatus");
            DataAdapter.InsertCommand.Parameters.Add("@FK_Kostentraeger", System.Data.SqlDbType.UniqueIdentifier, 0, "FK_Kostentraeger");
            DataAdapter.InsertCommand.Parameters.Add("@Kommentar", System.Data.SqlDbType.NVarChar, 0, "Kommentar");
            DataAdapter.InsertCommand.Parameters.Add("@DatumVon", System.Data.SqlDbType.DateTime, 0, "DatumVon");
            DataAdapter.InsertCommand.Parameters.Add("@DatumBis", System.Data.SqlDbType.DateTime, 0, "DatumBis");
            // TimeStamp goes in and comes back, and the adapter writes the returned value into the
            // row's TimeStamp column.
            DataAdapter.InsertCommand.Parameters.Add("@TimeStamp", System.Data.SqlDbType.DateTime, 0, "TimeStamp").Direction = System.Data.ParameterDirection.InputOutput;
            // FK_User is fixed to the value User has at the moment this method runs.
            DataAdapter.InsertCommand.Parameters.AddWithValue("@FK_User", User);


            //---- Update
            DataAdapter.UpdateCommand.Parameters.Clear();
            // Same procedure as insert. The adapter picks this command for Modified rows and the
            // insert command for Added rows.
            DataAdapter.UpdateCommand.CommandText = "InsUp_Projekt";
            DataAdapter.UpdateCommand.CommandType = System.Data.CommandType.StoredProcedure;
            DataAdapter.UpdateCommand.Parameters.Add("@PK_Projekt", System.Data.SqlDbType.UniqueIdentifier, 0, "PK_Projekt");
            DataAdapter.UpdateCommand.Parameters.Add("@Nummer", System.Data.SqlDbType.NVarChar, 0, "Nummer");
            DataAdapter.UpdateCommand.Parameters.Add("@Projekt", System.Data.SqlDbType.NVarChar, 0, "Projekt");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_Person", System.Data.SqlDbType.UniqueIdentifier, 0, "FK_Person");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_ProjektStatus", System.Data.SqlDbType.Int, 0, "FK_ProjektStatus");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_Kostentraeger", System.Data.SqlDbType.UniqueIdentifier, 0, "FK_Kostentraeger");
            DataAdapter.UpdateCommand.Parameters.Add("@Kommentar", System.Data.SqlDbType.NVarChar, 0, "Kommentar");
            DataAdapter.UpdateCommand.Parameters.Add("@DatumVon", System.Data.SqlDbType.DateTime, 0, "DatumVon");
            DataAdapter.UpdateCommand.Parameters.Add("@DatumBis", System.Data.SqlDbType.DateTime, 0, "DatumBis");
            DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", System.Data.SqlDbType.DateTime, 0, "TimeStamp").Direction = System.Data.ParameterDirection.InputOutput;
            DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", User);


            //---- Delete
            DataAdapter.DeleteCommand.Parameters.Clear();
            DataAdapter.DeleteCommand.CommandText = "Del_Projekt";
            DataAdapter.DeleteCommand.CommandType = System.Data.CommandType.StoredProcedure;
            DataAdapter.DeleteCommand.Parameters.Add("@PK_Projekt", System.Data.SqlDbType.UniqueIdentifier, 0, "PK_Projekt");
            // Unlike insert and update, the delete command takes FK_User from the deleted row's
            // FK_User column instead of from the User value.
            DataAdapter.DeleteCommand.Parameters.Add("@FK_User", System.Data.SqlDbType.UniqueIdentifier, 0, "FK_User");
        }

        /// <summary>
        /// Loads one project; param[0] is the key string and must be present, or the index error
        /// reaches the caller after CleanUp.
        /// </summary>
        public override System.Data.DataTable GetDaten(string[] param)
        {
            System.Data.DataTable table = new System.Data.DataTable();
            try
            {
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = System.Data.CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_Projekt";
                DataAdapter.SelectCommand.Parameters.AddWithValue("@PK_Projekt", param[0]);
                FillData(DataAdapter, table);
                table.TableName = "Projekt";
                SetPK(table);

            }
            catch (System.Exception e)
            {
                throw e;
            }
            finally
            {
                // Runs whether the fill succeeded or threw.
                CleanUp();
            }
            return table;
        }

		#endregion
	}
	
}
