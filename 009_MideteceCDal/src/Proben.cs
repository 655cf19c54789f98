/*
 * Maps Proben rows to the Ins_Proben, UP_Proben and Del_Proben stored procedures and loads them
 * with Sel_Proben. InitUpdateCommands binds each row column to a same-named procedure parameter on
 * the adapter inherited from Dal. GetDaten fills a fresh DataTable with every row that carries one
 * FK_Probenerfassung value. The other single-record loaders select by their own key, but this
 * select is keyed by the parent reference, and the result goes through SetPKConstraints rather
 * than SetPK.
 */
namespace Midetec.eCDal
{
	public class Proben : Dal
	{
        #region Methods

        public Proben()
        {

        }

        /// <summary>
        /// Each block clears the previous parameters before adding new ones, so running this method
        /// again leaves exactly one set per command.
        /// </summary>
        protected override void InitUpdateCommands()
        {
            //---- Insert
            DataAdapter.InsertCommand.Parameters.Clear();
            DataAdapter.InsertCommand.CommandText = "Ins_Proben";
            DataAdapter.InsertCommand.CommandType = System.Data.CommandType.StoredProcedure;
            // The key is taken from the row, so a new row must carry its Guid before it is
            // inserted.
            DataAdapter.InsertCommand.Parameters.Add("@PK_Proben", System.Data.SqlDbType.UniqueIdentifier, 0, "PK_Proben");
            // Links the row to its Probenerfassung record; GetDaten selects by this same value.
            DataAdapter.InsertCommand.Parameters.Add("@FK_Probenerfassung", System.Data.SqlDbType.UniqueIdentifier, 0, "FK_Probenerfassung");
            DataAdapter.InsertCommand.Parameters.Add("@Probennummer", System.Data.SqlDbType.NVarChar, 0, "Probennummer");
            DataAdapter.InsertCommand.Parameters.Add("@Anzahl", System.Data.SqlDbType.Int, 0, "Anzahl");
            DataAdapter.InsertCommand.Parameters.Add("@FK_ProbenArt", System.Data.SqlDbType.Int, 0, "FK_ProbenArt");
            DataAdapter.InsertCommand.Parameters.Add("@FK_ProduktStamm", System.Data.SqlDbType.UniqueIdentifier, 0, "FK_ProduktStamm");
            DataAdapter.InsertCommand.Parameters.Add("@FK_LagerungGegenprobe", System.Data.SqlDbType.Int, 0, "FK_LagerungGegenprobe");
            DataAdapter.InsertCommand.Parameters.Add("@OrtProbenziehung", System.Data.SqlDbType.NVarChar, 0, "OrtProbenziehung");
            DataAdapter.InsertCommand.Parameters.Add("@FK_PersonLabor", System.Data.SqlDbType.UniqueIdentifier, 0, "FK_PersonLabor");
            DataAdapter.InsertCommand.Parameters.Add("@Verdacht", System.Data.SqlDbType.NVarChar, 0, "Verdacht");
            DataAdapter.InsertCommand.Parameters.Add("@FK_Risikoeinstufung", System.Data.SqlDbType.Int, 0, "FK_Risikoeinstufung");
            DataAdapter.InsertCommand.Parameters.Add("@Anmerkung", System.Data.SqlDbType.NVarChar, 0, "Anmerkung");
            DataAdapter.InsertCommand.Parameters.Add("@Del", System.Data.SqlDbType.Bit, 0, "Del");
            // TimeStamp is InputOutput. The row's current stamp is sent in, and the value the
            // procedure leaves in the parameter is written back into the row's TimeStamp column by
            // the adapter, keeping the row in step for its next update.
            DataAdapter.InsertCommand.Parameters.Add("@TimeStamp", System.Data.SqlDbType.DateTime, 0, "TimeStamp").Direction = System.Data.ParameterDirection.InputOutput;
            // FK_User is a fixed value read from User when this method runs. Here it is passed
            // unconverted, so its SQL type follows User's own type rather than being forced to
            // uniqueidentifier.
            DataAdapter.InsertCommand.Parameters.AddWithValue("@FK_User", User);


            //---- Update
            DataAdapter.UpdateCommand.Parameters.Clear();
            DataAdapter.UpdateCommand.CommandText = "UP_Proben";
            DataAdapter.UpdateCommand.CommandType = System.Data.CommandType.StoredProcedure;
            // The update list matches insert parameter for parameter, including the InputOutput
            // TimeStamp, so a change to one block usually needs the same change in the other.
            DataAdapter.UpdateCommand.Parameters.Add("@PK_Proben", System.Data.SqlDbType.UniqueIdentifier, 0, "PK_Proben");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_Probenerfassung", System.Data.SqlDbType.UniqueIdentifier, 0, "FK_Probenerfassung");
            DataAdapter.UpdateCommand.Parameters.Add("@Probennummer", System.Data.SqlDbType.NVarChar, 0, "Probennummer");
            DataAdapter.UpdateCommand.Parameters.Add("@Anzahl", System.Data.SqlDbType.Int, 0, "Anzahl");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_ProbenArt", System.Data.SqlDbType.Int, 0, "FK_ProbenArt");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_ProduktStamm", System.Data.SqlDbType.UniqueIdentifier, 0, "FK_ProduktStamm");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_LagerungGegenprobe", System.Data.SqlDbType.Int, 0, "FK_LagerungGegenprobe");
            DataAdapter.UpdateCommand.Parameters.Add("@OrtProbenziehung", System.Data.SqlDbType.NVarChar, 0, "OrtProbenziehung");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_PersonLabor", System.Data.SqlDbType.UniqueIdentifier, 0, "FK_PersonLabor");
            DataAdapter.UpdateCommand.Parameters.Add("@Verdacht", System.Data.SqlDbType.NVarChar, 0, "Verdacht");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_Risikoeinstufung", System.Data.SqlDbType.Int, 0, "FK_Risikoeinstufung");
            DataAdapter.UpdateCommand.Parameters.Add("@Anmerkung", System.Data.SqlDbType.NVarChar, 0, "Anmerkung");
            DataAdapter.UpdateCommand.Parameters.Add("@Del", System.Data.SqlDbType.Bit, 0, "Del");
            DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", System.Data.SqlDbType.DateTime, 0, "TimeStamp").Direction = System.Data.ParameterDirection.InputOutput;
            DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", User);


            //---- Delete
            DataAdapter.DeleteCommand.Parameters.Clear();
            DataAdapter.DeleteCommand.CommandText = "Del_Proben";
            DataAdapter.DeleteCommand.CommandType = System.Data.CommandType.StoredProcedure;
            // Delete sends only the key and the user id.
            DataAdapter.DeleteCommand.Parameters.Add("@PK_Proben", System.Data.SqlDbType.UniqueIdentifier, 0, "PK_Proben");
            DataAdapter.DeleteCommand.Parameters.AddWithValue("@FK_User", User);
        }

        /// <summary>
        /// param[0] is the parent key, sent as a string. An empty or null array throws inside the
        /// try, and CleanUp still runs.
        /// </summary>
        public override System.Data.DataTable GetDaten(string[] param)
        {
            System.Data.DataTable table = new System.Data.DataTable();
            try
            {
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = System.Data.CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_Proben";
                // No FK_User is passed to this select, unlike the Postsammelausgang loader.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Probenerfassung", param[0]);
                FillData(DataAdapter, table);
                table.TableName = "Proben";
                SetPKConstraints(table);

            }
            catch (System.Exception e)
            {
                // The exception goes on to the caller after the finally block has run CleanUp.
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
