/*
 * Binds the Probenerfassung table to its Ins_Probenerfassung, UP_Probenerfassung and
 * Del_Probenerfassung stored procedures, and loads a single record by key through
 * Sel_Probenerfassung. InitUpdateCommands prepares the adapter's three update commands. Saving a
 * changed table then sends each row's columns by name, passes TimeStamp both ways and uses a user
 * id fixed at setup time. GetDaten clears and rebuilds the select command on every call and cleans
 * up in a finally block. The Proben class loads the rows that point back to a record here through
 * FK_Probenerfassung.
 */
using System;

namespace Midetec.eCDal
{
	public class Probenerfassung : Dal
	{
        #region Methods
        public Probenerfassung()
        {
        }

        /// <summary>
        /// Rebuilds insert, update and delete from empty parameter lists. With size 0, each string
        /// parameter takes its length from the row value it carries.
        /// </summary>
        protected override void InitUpdateCommands()
        {
            //---- Insert
            DataAdapter.InsertCommand.Parameters.Clear();
            DataAdapter.InsertCommand.CommandText = "Ins_Probenerfassung";
            DataAdapter.InsertCommand.CommandType = System.Data.CommandType.StoredProcedure;
            // The key is an input taken from the row, so the caller supplies the Guid before
            // insert.
            DataAdapter.InsertCommand.Parameters.Add("@PK_Probenerfassung", System.Data.SqlDbType.UniqueIdentifier, 0, "PK_Probenerfassung");
            DataAdapter.InsertCommand.Parameters.Add("@FK_KonZertSammelauftrag", System.Data.SqlDbType.UniqueIdentifier, 0, "FK_KonZertSammelauftrag");
            DataAdapter.InsertCommand.Parameters.Add("@UhrzeitProbe", System.Data.SqlDbType.DateTime, 0, "UhrzeitProbe");
            DataAdapter.InsertCommand.Parameters.Add("@FK_PersonBetriebsstaette", System.Data.SqlDbType.UniqueIdentifier, 0, "FK_PersonBetriebsstaette");
            DataAdapter.InsertCommand.Parameters.Add("@FK_PersonProbennahmeDurch", System.Data.SqlDbType.UniqueIdentifier, 0, "FK_PersonProbennahmeDurch");
            DataAdapter.InsertCommand.Parameters.Add("@Anmerkung", System.Data.SqlDbType.NVarChar, 0, "Anmerkung");
            DataAdapter.InsertCommand.Parameters.Add("@FK_SubjektiveBeurteilung", System.Data.SqlDbType.Int, 0, "FK_SubjektiveBeurteilung");
            DataAdapter.InsertCommand.Parameters.Add("@FK_Document", System.Data.SqlDbType.UniqueIdentifier, 0, "FK_Document");
            DataAdapter.InsertCommand.Parameters.Add("@Del", System.Data.SqlDbType.Bit, 0, "Del");
            // InputOutput, so the stamp the procedure returns is copied back into the row after
            // the insert runs.
            DataAdapter.InsertCommand.Parameters.Add("@TimeStamp", System.Data.SqlDbType.DateTime, 0, "TimeStamp").Direction = System.Data.ParameterDirection.InputOutput;
            // User is captured as a value now; a later change to it needs another call to this
            // method.
            DataAdapter.InsertCommand.Parameters.AddWithValue("@FK_User", User);


            //---- Update
            DataAdapter.UpdateCommand.Parameters.Clear();
            // Update mirrors insert. The adapter uses this command only for rows whose state is
            // Modified.
            DataAdapter.UpdateCommand.CommandText = "UP_Probenerfassung";
            DataAdapter.UpdateCommand.CommandType = System.Data.CommandType.StoredProcedure;
            DataAdapter.UpdateCommand.Parameters.Add("@PK_Probenerfassung", System.Data.SqlDbType.UniqueIdentifier, 0, "PK_Probenerfassung");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_KonZertSammelauftrag", System.Data.SqlDbType.UniqueIdentifier, 0, "FK_KonZertSammelauftrag");
            DataAdapter.UpdateCommand.Parameters.Add("@UhrzeitProbe", System.Data.SqlDbType.DateTime, 0, "UhrzeitProbe");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_PersonBetriebsstaette", System.Data.SqlDbType.UniqueIdentifier, 0, "FK_PersonBetriebsstaette");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_PersonProbennahmeDurch", System.Data.SqlDbType.UniqueIdentifier, 0, "FK_PersonProbennahmeDurch");
            DataAdapter.UpdateCommand.Parameters.Add("@Anmerkung", System.Data.SqlDbType.NVarChar, 0, "Anmerkung");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_SubjektiveBeurteilung", System.Data.SqlDbType.Int, 0, "FK_SubjektiveBeurteilung");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_Document", System.Data.SqlDbType.UniqueIdentifier, 0, "FK_Document");
            DataAdapter.UpdateCommand.Parameters.Add("@Del", System.Data.SqlDbType.Bit, 0, "Del");
            DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", System.Data.SqlDbType.DateTime, 0, "TimeStamp").Direction = System.Data.ParameterDirection.InputOutput;
            DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", User);


            //---- Delete
            DataAdapter.DeleteCommand.Parameters.Clear();
            DataAdapter.DeleteCommand.CommandText = "Del_Probenerfassung";
            DataAdapter.DeleteCommand.CommandType = System.Data.CommandType.StoredProcedure;
            // Deleted rows run this command with just the key and the user id.
            DataAdapter.DeleteCommand.Parameters.Add("@PK_Probenerfassung", System.Data.SqlDbType.UniqueIdentifier, 0, "PK_Probenerfassung");
            DataAdapter.DeleteCommand.Parameters.AddWithValue("@FK_User", User);
        }

        /// <summary>
        /// param[0] is the record key, passed as a string. An empty array throws
        /// IndexOutOfRangeException, which the catch passes on.
        /// </summary>
        public override System.Data.DataTable GetDaten(string[] param)
        {
            System.Data.DataTable table = new System.Data.DataTable();
            try
            {
                // The select command is reused across calls, so clearing comes first; without it,
                // the parameters of an earlier GetDaten call would still be attached.
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = System.Data.CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_Probenerfassung";
                DataAdapter.SelectCommand.Parameters.AddWithValue("@PK_Probenerfassung", param[0]);
                FillData(DataAdapter, table);
                table.TableName = "Probenerfassung";
                SetPK(table);

            }
            catch (Exception e)
            {
                // Passes the failure on; CleanUp below still runs.
                throw e;
            }
            finally
            {
                CleanUp();
            }
            return table;
        }

		#endregion
	}
	
}
