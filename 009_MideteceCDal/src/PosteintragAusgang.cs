/*
 * Maps rows keyed by PK_Postausgang to the Ins_, UP_ and Del_PosteintragAusgang stored procedures
 * for DataAdapter updates, and reads one entry through Sel_PosteintragAusgang. InitUpdateCommands
 * binds each procedure parameter to a same-named source column, so when the adapter writes a
 * changed row, each parameter takes that row's value. @FK_User is the exception: it carries the
 * User value present when the commands are built. GetDaten rebuilds the select parameters on each
 * call, fills a new table named PostausgangEintrag, hands it to SetPK and runs CleanUp in every
 * case.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using DataAccessLayerBase;




namespace Midetec.eCDal
{
	public class PosteintragAusgang : Dal
	{
		/// <summary>
		/// Contructor
		/// </summary>
		public PosteintragAusgang()
		{
			
		}


		/// <summary>
		/// Rebuilds the three write commands from scratch, and clearing first keeps a repeated call
		/// from adding each parameter twice. The Add overload used takes name, type, size and
		/// source column. The adapter reads each parameter's value from that source column of the
		/// row it is saving.
		/// </summary>
		protected override void InitUpdateCommands()
		{
                        
			// INSERT
			DataAdapter.InsertCommand.Parameters.Clear();
			DataAdapter.InsertCommand.CommandText = "Ins_PosteintragAusgang";
			DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;
			
			DataAdapter.InsertCommand.Parameters.Add("@PK_Postausgang", SqlDbType.UniqueIdentifier, 0, "PK_Postausgang");
			DataAdapter.InsertCommand.Parameters.Add("@FK_Postsammelausgang", SqlDbType.UniqueIdentifier, 0, "FK_Postsammelausgang");
			DataAdapter.InsertCommand.Parameters.Add("@ST_Prioritaet", SqlDbType.Int, 0, "ST_Prioritaet");
			// A size of 0 on an NVarChar parameter lets SqlClient infer the length from the value,
			// so these strings are sent whole.
			DataAdapter.InsertCommand.Parameters.Add("@LfdNr", SqlDbType.NVarChar, 0, "LfdNr");
			DataAdapter.InsertCommand.Parameters.Add("@ST_Art", SqlDbType.Int, 0, "ST_Art");
			DataAdapter.InsertCommand.Parameters.Add("@ST_PostStatus", SqlDbType.Int, 0, "ST_PostStatus");
			DataAdapter.InsertCommand.Parameters.Add("@Ausgangsdatum", SqlDbType.DateTime, 0, "Ausgangsdatum");
			DataAdapter.InsertCommand.Parameters.Add("@Absender", SqlDbType.NVarChar, 0, "Absender");
			// The two address parameters are capped at 255, so only the first 255 characters of a
			// longer value are sent to the procedure.
			DataAdapter.InsertCommand.Parameters.Add("@AbsenderAddress", SqlDbType.NVarChar, 255, "AbsenderAddress");
			DataAdapter.InsertCommand.Parameters.Add("@FK_Person_Absender", SqlDbType.UniqueIdentifier, 0, "FK_Person_Absender");
			DataAdapter.InsertCommand.Parameters.Add("@Absender2", SqlDbType.NVarChar, 0, "Absender2");
			DataAdapter.InsertCommand.Parameters.Add("@FK_Person_Absender2", SqlDbType.UniqueIdentifier, 0, "FK_Person_Absender2");
			DataAdapter.InsertCommand.Parameters.Add("@Absender2Address", SqlDbType.NVarChar, 255, "Absender2Address");
			DataAdapter.InsertCommand.Parameters.Add("@Betreff", SqlDbType.NVarChar, 0, "Betreff");
			// Memo and MemoHtml use NText with size 0, so their length is likewise taken from the
			// value rather than from a fixed cap.
			DataAdapter.InsertCommand.Parameters.Add("@Memo", SqlDbType.NText, 0, "Memo");
			DataAdapter.InsertCommand.Parameters.Add("@MemoHtml", SqlDbType.NText, 0, "MemoHtml");
			DataAdapter.InsertCommand.Parameters.Add("@Empfaenger", SqlDbType.NVarChar, 0, "Empfaenger");
			DataAdapter.InsertCommand.Parameters.Add("@FK_Person_Empfaenger", SqlDbType.UniqueIdentifier, 0, "FK_Person_Empfaenger");
			DataAdapter.InsertCommand.Parameters.Add("@Empfaenger2", SqlDbType.NVarChar, 0, "Empfaenger2");
			DataAdapter.InsertCommand.Parameters.Add("@FK_Person_Empfaenger2", SqlDbType.UniqueIdentifier, 0, "FK_Person_Empfaenger2");
			DataAdapter.InsertCommand.Parameters.Add("@NTUser", SqlDbType.NVarChar, 0, "NTUser");
			DataAdapter.InsertCommand.Parameters.Add("@ST_Kategorie", SqlDbType.Int, 0, "ST_Kategorie");
			DataAdapter.InsertCommand.Parameters.Add("@FK_KorrespondenzKategorie", SqlDbType.Int, 0, "FK_KorrespondenzKategorie");
			DataAdapter.InsertCommand.Parameters.Add("@Accepted", SqlDbType.Bit, 0, "Accepted");
			DataAdapter.InsertCommand.Parameters.Add("@DeliveryReceipt", SqlDbType.Bit, 0, "DeliveryReceipt");
			DataAdapter.InsertCommand.Parameters.Add("@WebserviceUploaded", SqlDbType.Bit, 0, "WebserviceUploaded");
			DataAdapter.InsertCommand.Parameters.Add("@WebserviceUploadChecked", SqlDbType.Bit, 0, "WebserviceUploadChecked");
			DataAdapter.InsertCommand.Parameters.Add("@LinkMailAttachments", SqlDbType.Bit, 0, "LinkMailAttachments");
			DataAdapter.InsertCommand.Parameters.Add("@IsMailMerge", SqlDbType.Bit, 0, "IsMailMerge");
			DataAdapter.InsertCommand.Parameters.Add("@SubCategory", SqlDbType.Int, 0, "SubCategory");
			// As InputOutput, @TimeStamp sends the row's TimeStamp and receives the value the
			// procedure sets. With the command's default UpdatedRowSource, the adapter copies that
			// value back into the row, so a later update of the same row sends the new value.
			DataAdapter.InsertCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
			// AddWithValue stores User as a fixed value when this method runs, so every row saved
			// by these commands carries that same @FK_User until the commands are rebuilt.
			DataAdapter.InsertCommand.Parameters.AddWithValue("@FK_User", User);



			// UPDATE
			DataAdapter.UpdateCommand.Parameters.Clear();
			// The update command binds MailMergeHasIndividualChanges, which insert does not. It
			// has no NTUser, SubCategory or webservice flag parameters, so those columns reach
			// only the insert procedure.
			DataAdapter.UpdateCommand.CommandText = "UP_PosteintragAusgang";
			DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;
			
			DataAdapter.UpdateCommand.Parameters.Add("@PK_Postausgang", SqlDbType.UniqueIdentifier, 0, "PK_Postausgang");
			DataAdapter.UpdateCommand.Parameters.Add("@FK_PostSammelausgang", SqlDbType.UniqueIdentifier, 0, "FK_PostSammelausgang");
			DataAdapter.UpdateCommand.Parameters.Add("@ST_Prioritaet", SqlDbType.Int, 0, "ST_Prioritaet");
			DataAdapter.UpdateCommand.Parameters.Add("@LfdNr", SqlDbType.NVarChar, 0, "LfdNr");
			DataAdapter.UpdateCommand.Parameters.Add("@ST_Art", SqlDbType.Int, 0, "ST_Art");
			DataAdapter.UpdateCommand.Parameters.Add("@ST_PostStatus", SqlDbType.Int, 0, "ST_PostStatus");
			DataAdapter.UpdateCommand.Parameters.Add("@Ausgangsdatum", SqlDbType.DateTime, 0, "Ausgangsdatum");
			DataAdapter.UpdateCommand.Parameters.Add("@Absender", SqlDbType.NVarChar, 0, "Absender");
			DataAdapter.UpdateCommand.Parameters.Add("@AbsenderAddress", SqlDbType.NVarChar, 255, "AbsenderAddress");
			DataAdapter.UpdateCommand.Parameters.Add("@FK_Person_Absender", SqlDbType.UniqueIdentifier, 0, "FK_Person_Absender");
			DataAdapter.UpdateCommand.Parameters.Add("@Absender2", SqlDbType.NVarChar, 0, "Absender2");
			DataAdapter.UpdateCommand.Parameters.Add("@FK_Person_Absender2", SqlDbType.UniqueIdentifier, 0, "FK_Person_Absender2");
			DataAdapter.UpdateCommand.Parameters.Add("@Absender2Address", SqlDbType.NVarChar, 255, "Absender2Address");
			DataAdapter.UpdateCommand.Parameters.Add("@Betreff", SqlDbType.NVarChar, 0, "Betreff");
			DataAdapter.UpdateCommand.Parameters.Add("@Memo", SqlDbType.NText, 0, "Memo");
			DataAdapter.UpdateCommand.Parameters.Add("@MemoHtml", SqlDbType.NText, 0, "MemoHtml");
			DataAdapter.UpdateCommand.Parameters.Add("@Empfaenger", SqlDbType.NVarChar, 0, "Empfaenger");
			DataAdapter.UpdateCommand.Parameters.Add("@FK_Person_Empfaenger", SqlDbType.UniqueIdentifier, 0, "FK_Person_Empfaenger");
			DataAdapter.UpdateCommand.Parameters.Add("@Empfaenger2", SqlDbType.NVarChar, 0, "Empfaenger2");
			DataAdapter.UpdateCommand.Parameters.Add("@FK_Person_Empfaenger2", SqlDbType.UniqueIdentifier, 0, "FK_Person_Empfaenger2");
			DataAdapter.UpdateCommand.Parameters.Add("@ST_Kategorie", SqlDbType.Int, 0, "ST_Kategorie");
			DataAdapter.UpdateCommand.Parameters.Add("@FK_KorrespondenzKategorie", SqlDbType.Int, 0, "FK_KorrespondenzKategorie");
			DataAdapter.UpdateCommand.Parameters.Add("@Accepted", SqlDbType.Bit, 0, "Accepted");
			DataAdapter.UpdateCommand.Parameters.Add("@DeliveryReceipt", SqlDbType.Bit, 0, "DeliveryReceipt");
			DataAdapter.UpdateCommand.Parameters.Add("@MailMergeHasIndividualChanges", SqlDbType.Bit, 0, "MailMergeHasIndividualChanges");
			DataAdapter.UpdateCommand.Parameters.Add("@LinkMailAttachments", SqlDbType.Bit, 0, "LinkMailAttachments");
			DataAdapter.UpdateCommand.Parameters.Add("@IsMailMerge", SqlDbType.Bit, 0, "IsMailMerge");
			DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", User);
			// SqlClient passes stored-procedure parameters by name, so @FK_User coming before
			// @TimeStamp here, unlike in insert, does not change the call.
			DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;

			// DELETE
			DataAdapter.DeleteCommand.Parameters.Clear();
			DataAdapter.DeleteCommand.CommandText = "Del_PosteintragAusgang";
			DataAdapter.DeleteCommand.CommandType = CommandType.StoredProcedure;
			
			// Only the key column is bound, so the delete procedure receives nothing else of the
			// row being deleted.
			DataAdapter.DeleteCommand.Parameters.Add("@PK_Postausgang", SqlDbType.UniqueIdentifier, 0, "PK_Postausgang");


		} // protected void InitUpdateCommands()




		/// <summary>
		/// Gibt die Postausgangsdaten als DataSet (DataTable) zurück
		/// </summary>
		/// <param name="param">Parameter für den SelectCommand</param>
		/// <returns>Datenquelle in Form eines Datatables</returns>
		public override DataTable GetDaten(string[] param)
		{			
			// Returns the table filled by Sel_PosteintragAusgang for the key in param[0]. Further
			// elements of param are never read. An empty array throws IndexOutOfRangeException,
			// which the catch passes on.
			DataTable tblPhone = new DataTable();
			try
			{
				// Set Parameters For SP
				DataAdapter.SelectCommand.Parameters.Clear();
				// The shared select command is cleared and reset on every call, so parameters from
				// a previous call are not sent again.
				DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
				DataAdapter.SelectCommand.CommandText = "Sel_PosteintragAusgang";
				// param[0] is sent as a string, so any conversion to the procedure's parameter
				// type happens on the server.
				DataAdapter.SelectCommand.Parameters.AddWithValue("@PK_PosteintragAusgang", param[0]);
				// @FK_User comes from the User member rather than from param.
				DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_User", User);

				// Fill Table				
				DataAccessBaseObject.FillData(DataAdapter, tblPhone);
				// The table is named only after the fill, and SetPK runs only when the fill
				// succeeded.
				tblPhone.TableName = "PostausgangEintrag";
				SetPK(tblPhone);
			}
			catch (Exception exp)
			{
				// The exception is rethrown to the caller after CleanUp in the finally block has
				// run.
				throw exp;
			}
			finally
			{
				// Free Resources
				this.CleanUp();
			}
			// Return

			return tblPhone;

		} // public override DataTable GetDaten(string[] param)

	}

}
