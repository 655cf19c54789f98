/*
 * Maps rows keyed by PK_Posteingang to the Ins_, Up_ and Del_PosteintragEingang stored procedures
 * for DataAdapter updates, and reads a single entry through Sel_PosteintragEingang.
 * InitUpdateCommands binds each parameter to a same-named source column, so the adapter pulls
 * every value from the row it saves. @FK_User instead holds the User value current when the
 * commands were built. GetDaten clears and rebuilds the select parameters on each call, fills a
 * new table named PosteingangEintrag, passes it to SetPK and runs CleanUp whether or not it
 * succeeded.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using DataAccessLayerBase;




namespace Midetec.eCDal
{
	public class PosteintragEingang : Dal
	{
		/// <summary>
		/// Contructor
		/// </summary>
		public PosteintragEingang()
		{
			
		}


		/// <summary>
		/// Each command is cleared before its procedure and parameters are set, so rebuilding the
		/// commands does not duplicate parameters. Row values come from the columns named in the
		/// last argument of each Add.
		/// </summary>
		protected override void InitUpdateCommands()
		{
                        
			// INSERT
			DataAdapter.InsertCommand.Parameters.Clear();
			DataAdapter.InsertCommand.CommandText = "Ins_PosteintragEingang";
			DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;
			
			DataAdapter.InsertCommand.Parameters.Add("@PK_Posteingang", SqlDbType.UniqueIdentifier, 0, "PK_Posteingang");
			DataAdapter.InsertCommand.Parameters.Add("@ST_Prioritaet", SqlDbType.Int, 0, "ST_Prioritaet");
			// Size 0 on an NVarChar parameter lets SqlClient take the length from the value
			// itself, so these strings are not cut.
			DataAdapter.InsertCommand.Parameters.Add("@LfdNr", SqlDbType.NVarChar, 0, "LfdNr");
			DataAdapter.InsertCommand.Parameters.Add("@ST_Art", SqlDbType.Int, 0, "ST_Art");
			DataAdapter.InsertCommand.Parameters.Add("@ST_PostStatus", SqlDbType.Int, 0, "ST_PostStatus");
			DataAdapter.InsertCommand.Parameters.Add("@Eingangsdatum", SqlDbType.DateTime, 0, "Eingangsdatum");
			DataAdapter.InsertCommand.Parameters.Add("@Absender", SqlDbType.NVarChar, 0, "Absender");
			// AbsenderAddress and Absender2Address are capped at 255 characters, and anything past
			// that is cut off before it reaches the server.
			DataAdapter.InsertCommand.Parameters.Add("@AbsenderAddress", SqlDbType.NVarChar, 255, "AbsenderAddress");
			DataAdapter.InsertCommand.Parameters.Add("@FK_Person_Absender", SqlDbType.UniqueIdentifier, 0, "FK_Person_Absender");
			DataAdapter.InsertCommand.Parameters.Add("@Absender2", SqlDbType.NVarChar, 0, "Absender2");
			DataAdapter.InsertCommand.Parameters.Add("@Absender2Address", SqlDbType.NVarChar, 255, "Absender2Address");
			DataAdapter.InsertCommand.Parameters.Add("@FK_Person_Absender2", SqlDbType.UniqueIdentifier, 0, "FK_Person_Absender2");
			DataAdapter.InsertCommand.Parameters.Add("@Betreff", SqlDbType.NVarChar, 0, "Betreff");
			DataAdapter.InsertCommand.Parameters.Add("@Memo", SqlDbType.NText, 0, "Memo");
			DataAdapter.InsertCommand.Parameters.Add("@MemoHtml", SqlDbType.NText, 0, "MemoHtml");
			DataAdapter.InsertCommand.Parameters.Add("@Empfaenger", SqlDbType.NVarChar, 0, "Empfaenger");
			DataAdapter.InsertCommand.Parameters.Add("@FK_Person_Empfaenger", SqlDbType.UniqueIdentifier, 0, "FK_Person_Empfaenger");
			DataAdapter.InsertCommand.Parameters.Add("@Empfaenger2", SqlDbType.NVarChar, 0, "Empfaenger2");
			DataAdapter.InsertCommand.Parameters.Add("@FK_Person_Empfaenger2", SqlDbType.UniqueIdentifier, 0, "FK_Person_Empfaenger2");
			DataAdapter.InsertCommand.Parameters.Add("@ST_Kategorie", SqlDbType.Int, 0, "ST_Kategorie");
			DataAdapter.InsertCommand.Parameters.Add("@NTUser", SqlDbType.NVarChar, 0, "NTUser");
			DataAdapter.InsertCommand.Parameters.Add("@FK_KorrespondenzKategorie", SqlDbType.Int, 0, "FK_KorrespondenzKategorie");
			DataAdapter.InsertCommand.Parameters.Add("@Accepted", SqlDbType.Bit, 0, "Accepted");
			// InsertContactPerson and the two webservice flags go only to the insert procedure,
			// since the update command binds none of them.
			DataAdapter.InsertCommand.Parameters.Add("@InsertContactPerson", SqlDbType.Bit, 0, "InsertContactPerson");
			DataAdapter.InsertCommand.Parameters.Add("@WebserviceUploaded", SqlDbType.Bit, 0, "WebserviceUploaded");
			DataAdapter.InsertCommand.Parameters.Add("@WebserviceUploadChecked", SqlDbType.Bit, 0, "WebserviceUploadChecked");
			// As InputOutput, @TimeStamp carries the row's value in and brings back what the
			// procedure sets. By default the adapter writes that value into the row's TimeStamp
			// column.
			DataAdapter.InsertCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
			// User is read once here, so rows saved later with these commands all carry this value
			// until InitUpdateCommands runs again.
			DataAdapter.InsertCommand.Parameters.AddWithValue("@FK_User", User);

                



			// UPDATE
			DataAdapter.UpdateCommand.Parameters.Clear();
			// Parameters are matched by name in a stored-procedure call, so order differences from
			// the insert command, such as @FK_User before @TimeStamp, have no effect.
			DataAdapter.UpdateCommand.CommandText = "Up_PosteintragEingang";
			DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;
			
			DataAdapter.UpdateCommand.Parameters.Add("@PK_Posteingang", SqlDbType.UniqueIdentifier, 0, "PK_Posteingang");
			DataAdapter.UpdateCommand.Parameters.Add("@ST_Prioritaet", SqlDbType.Int, 0, "ST_Prioritaet");
			DataAdapter.UpdateCommand.Parameters.Add("@LfdNr", SqlDbType.NVarChar, 0, "LfdNr");
			DataAdapter.UpdateCommand.Parameters.Add("@ST_Art", SqlDbType.Int, 0, "ST_Art");
			DataAdapter.UpdateCommand.Parameters.Add("@ST_PostStatus", SqlDbType.Int, 0, "ST_PostStatus");
			DataAdapter.UpdateCommand.Parameters.Add("@Eingangsdatum", SqlDbType.DateTime, 0, "Eingangsdatum");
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
			DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", User);
			DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
            
			// DELETE
			DataAdapter.DeleteCommand.Parameters.Clear();
			DataAdapter.DeleteCommand.CommandText = "Del_PosteintragEingang";
			DataAdapter.DeleteCommand.CommandType = CommandType.StoredProcedure;
			
			// Deleting sends only the key column of the row.
			DataAdapter.DeleteCommand.Parameters.Add("@PK_Posteingang", SqlDbType.UniqueIdentifier, 0, "PK_Posteingang");

		

		} // protected void InitUpdateCommands()




		/// <summary>
		/// Gibt die Posteingangsdaten als DataSet (DataTable) zurück
		/// </summary>
		/// <param name="param">Parameter für den SelectCommand</param>
		/// <returns>Datenquelle in Form eines Datatables</returns>
		public override DataTable GetDaten(string[] param)
		{			
			// Fills and returns the entry for the key in param[0]. param must hold at least one
			// element, and extra elements are not read.
			DataTable tblPhone = new DataTable();
			try
			{
				// Set Parameters For SP
				DataAdapter.SelectCommand.Parameters.Clear();
				// The adapter's select command is reused, so it is cleared and reset on each call;
				// otherwise stale parameters would be sent again.
				DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
				DataAdapter.SelectCommand.CommandText = "Sel_PosteintragEingang";
                DataAdapter.SelectCommand.Parameters.AddWithValue("@PK_PosteintragEingang", param[0]);
				// When User is null, the string form of Guid.Empty is sent instead, so this
				// parameter always has a value.
				DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_User", (User ?? Guid.Empty.ToString()));


				// Fill Table				
				DataAccessBaseObject.FillData(DataAdapter, tblPhone);
			
				// The table is named and passed to SetPK only after a successful fill.
				tblPhone.TableName = "PosteingangEintrag";
				SetPK(tblPhone);
			}
			catch (Exception exp)
			{
				// The exception is passed on once CleanUp in the finally block has finished.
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
