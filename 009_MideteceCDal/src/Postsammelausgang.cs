/*
 * Maps Postsammelausgang rows to stored procedures. InitUpdateCommands binds the adapter's insert,
 * update and delete commands to Ins_Postsammelausgang, UP_Postsammelausgang and
 * Del_Postsammelausgang, and each column parameter takes its value from the same-named column of
 * the row being saved. GetDaten fills a new DataTable from Sel_Postsammelausgang for one key. Both
 * methods work on the DataAdapter inherited from Dal, so the update commands must be prepared
 * before the adapter saves a changed table. Each GetDaten call replaces the select parameters left
 * by the call before it. The user id is fixed into every command when it is built.
 */
namespace Midetec.eCDal
{
	/// <summary>
	/// Derives from Dal and overrides InitUpdateCommands and GetDaten; the constructor adds nothing
	/// of its own.
	/// </summary>
	public class Postsammelausgang : Dal
	{
        #region Methods
        public Postsammelausgang()
        {
        }

        /// <summary>
        /// Rebuilds all three update commands from empty parameter lists, so calling this again
        /// does not attach a second set of parameters with the same names. Parameters added with a
        /// source column and size 0 get both their value and their length from the row when the
        /// adapter runs the command.
        /// </summary>
        protected override void InitUpdateCommands()
        {
            //---- Insert
            DataAdapter.InsertCommand.Parameters.Clear();
            // The command text is a procedure name, not SQL, which is why the next line sets
            // CommandType to StoredProcedure so the parameters are passed to it by name.
            DataAdapter.InsertCommand.CommandText = "Ins_Postsammelausgang";
            DataAdapter.InsertCommand.CommandType = System.Data.CommandType.StoredProcedure;
            // The key comes from the row like every other column, so a new row must already hold
            // its Guid before insert; nothing here generates one.
            DataAdapter.InsertCommand.Parameters.Add("@PK_Postsammelausgang", System.Data.SqlDbType.UniqueIdentifier, 0, "PK_Postsammelausgang");
            DataAdapter.InsertCommand.Parameters.Add("@ST_Prioritaet", System.Data.SqlDbType.Int, 0, "ST_Prioritaet");
            DataAdapter.InsertCommand.Parameters.Add("@LfdNr", System.Data.SqlDbType.NVarChar, 0, "LfdNr");
            DataAdapter.InsertCommand.Parameters.Add("@ST_Art", System.Data.SqlDbType.Int, 0, "ST_Art");
            DataAdapter.InsertCommand.Parameters.Add("@Ausgangsdatum", System.Data.SqlDbType.DateTime, 0, "Ausgangsdatum");
            DataAdapter.InsertCommand.Parameters.Add("@Absender", System.Data.SqlDbType.NVarChar, 0, "Absender");
            DataAdapter.InsertCommand.Parameters.Add("@AbsenderAddress", System.Data.SqlDbType.NVarChar, 0, "AbsenderAddress");
            DataAdapter.InsertCommand.Parameters.Add("@FK_Person_Absender", System.Data.SqlDbType.UniqueIdentifier, 0, "FK_Person_Absender");
            DataAdapter.InsertCommand.Parameters.Add("@Absender2", System.Data.SqlDbType.NVarChar, 0, "Absender2");
            DataAdapter.InsertCommand.Parameters.Add("@FK_Person_Absender2", System.Data.SqlDbType.UniqueIdentifier, 0, "FK_Person_Absender2");
            DataAdapter.InsertCommand.Parameters.Add("@Absender2Address", System.Data.SqlDbType.NVarChar, 0, "Absender2Address");
            DataAdapter.InsertCommand.Parameters.Add("@Betreff", System.Data.SqlDbType.NVarChar, 0, "Betreff");
            DataAdapter.InsertCommand.Parameters.Add("@Memo", System.Data.SqlDbType.NText, 0, "Memo");
            DataAdapter.InsertCommand.Parameters.Add("@MemoHtml", System.Data.SqlDbType.NText, 0, "MemoHtml");
            DataAdapter.InsertCommand.Parameters.Add("@FK_Person_Empfaenger", System.Data.SqlDbType.UniqueIdentifier, 0, "FK_Person_Empfaenger");
            DataAdapter.InsertCommand.Parameters.Add("@ST_PostStatus", System.Data.SqlDbType.Int, 0, "ST_PostStatus");
            DataAdapter.InsertCommand.Parameters.Add("@MailMerge", System.Data.SqlDbType.Bit, 0, "MailMerge");
            DataAdapter.InsertCommand.Parameters.Add("@FK_KorrespondenzKategorie", System.Data.SqlDbType.Int, 0, "FK_KorrespondenzKategorie");
            DataAdapter.InsertCommand.Parameters.Add("@FK_Vorlage", System.Data.SqlDbType.UniqueIdentifier, 0, "FK_Vorlage");
            // TimeStamp is a plain input here, unlike the InputOutput stamp in the other classes,
            // so no value from the procedure is copied back into the row through it.
            DataAdapter.InsertCommand.Parameters.Add("@TimeStamp", System.Data.SqlDbType.DateTime, 0, "TimeStamp");
            // FK_User is a fixed value, not a row column. User is read once when this method runs
            // and wrapped in a Guid, so the parameter is sent as uniqueidentifier. A later change
            // to User reaches the command only after this method runs again.
            DataAdapter.InsertCommand.Parameters.AddWithValue("@FK_User", new System.Guid(User));
            DataAdapter.InsertCommand.Parameters.Add("@Del", System.Data.SqlDbType.Bit, 0, "Del");

            //---- Update
            DataAdapter.UpdateCommand.Parameters.Clear();
            // Same parameter list as insert, except that MailMerge is left out, so the update
            // procedure receives no MailMerge value.
            DataAdapter.UpdateCommand.CommandText = "UP_Postsammelausgang";
            DataAdapter.UpdateCommand.CommandType = System.Data.CommandType.StoredProcedure;
            DataAdapter.UpdateCommand.Parameters.Add("@PK_Postsammelausgang", System.Data.SqlDbType.UniqueIdentifier, 0, "PK_Postsammelausgang");
            DataAdapter.UpdateCommand.Parameters.Add("@ST_Prioritaet", System.Data.SqlDbType.Int, 0, "ST_Prioritaet");
            DataAdapter.UpdateCommand.Parameters.Add("@LfdNr", System.Data.SqlDbType.NVarChar, 0, "LfdNr");
            DataAdapter.UpdateCommand.Parameters.Add("@ST_Art", System.Data.SqlDbType.Int, 0, "ST_Art");
            DataAdapter.UpdateCommand.Parameters.Add("@Ausgangsdatum", System.Data.SqlDbType.DateTime, 0, "Ausgangsdatum");
            DataAdapter.UpdateCommand.Parameters.Add("@Absender", System.Data.SqlDbType.NVarChar, 0, "Absender");
            DataAdapter.UpdateCommand.Parameters.Add("@AbsenderAddress", System.Data.SqlDbType.NVarChar, 0, "AbsenderAddress");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_Person_Absender", System.Data.SqlDbType.UniqueIdentifier, 0, "FK_Person_Absender");
            DataAdapter.UpdateCommand.Parameters.Add("@Absender2", System.Data.SqlDbType.NVarChar, 0, "Absender2");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_Person_Absender2", System.Data.SqlDbType.UniqueIdentifier, 0, "FK_Person_Absender2");
            DataAdapter.UpdateCommand.Parameters.Add("@Absender2Address", System.Data.SqlDbType.NVarChar, 0, "Absender2Address");
            DataAdapter.UpdateCommand.Parameters.Add("@Betreff", System.Data.SqlDbType.NVarChar, 0, "Betreff");
            DataAdapter.UpdateCommand.Parameters.Add("@Memo", System.Data.SqlDbType.NText, 0, "Memo");
            DataAdapter.UpdateCommand.Parameters.Add("@MemoHtml", System.Data.SqlDbType.NText, 0, "MemoHtml");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_Person_Empfaenger", System.Data.SqlDbType.UniqueIdentifier, 0, "FK_Person_Empfaenger");
            DataAdapter.UpdateCommand.Parameters.Add("@ST_PostStatus", System.Data.SqlDbType.Int, 0, "ST_PostStatus");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_KorrespondenzKategorie", System.Data.SqlDbType.Int, 0, "FK_KorrespondenzKategorie");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_Vorlage", System.Data.SqlDbType.UniqueIdentifier, 0, "FK_Vorlage");
            DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", System.Data.SqlDbType.DateTime, 0, "TimeStamp");
            DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", new System.Guid(User));
            DataAdapter.UpdateCommand.Parameters.Add("@Del", System.Data.SqlDbType.Bit, 0, "Del");

            //---- Delete
            DataAdapter.DeleteCommand.Parameters.Clear();
            DataAdapter.DeleteCommand.CommandText = "Del_Postsammelausgang";
            DataAdapter.DeleteCommand.CommandType = System.Data.CommandType.StoredProcedure;
            // Delete sends only the key and the user id, so no other column of the removed row
            // reaches the procedure.
            DataAdapter.DeleteCommand.Parameters.Add("@PK_Postsammelausgang", System.Data.SqlDbType.UniqueIdentifier, 0, "PK_Postsammelausgang");
            DataAdapter.DeleteCommand.Parameters.AddWithValue("@FK_User", new System.Guid(User));
        }

        /// <summary>
        /// Loads one record. param[0] is the key and is sent as the string it is. A null or empty
        /// array throws inside the try, and CleanUp in the finally block still runs before the
        /// exception reaches the caller.
        /// </summary>
        public override System.Data.DataTable GetDaten(string[] param)
        {
            System.Data.DataTable table = new System.Data.DataTable();
            try
            {
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = System.Data.CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_Postsammelausgang";
                DataAdapter.SelectCommand.Parameters.AddWithValue("@PK_Postsammelausgang", param[0]);
                // Here User goes in as it is, not wrapped in a Guid as in the update commands, so
                // its SQL type is inferred from User's own type.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_User", User);
                FillData(DataAdapter, table);
                table.TableName = "Postsammelausgang";
                SetPK(table);

            }
            catch (System.Exception e)
            {
                // Passes the failure on to the caller unchanged.
                throw e;
            }
            finally
            {
                // Runs after both success and failure, and before the table is returned.
                CleanUp();
            }
            return table;
        }

		#endregion
	}
	
}
