/*
 * Reads the detail rows for one @FK_LeitfadenReihung through Sel_LeitfadenReihungDetail and keys
 * them with SetPK. It also configures Ins_LeitfadenReihungDetail, UP_LeitfadenReihungDetail and
 * Del_LeitfadenReihungDetail for saving. The insert and update parameter lists differ, so the
 * table needs the columns named by whichever command a row is saved with.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web.Services;
using System.Resources;

namespace Midetec.eCDal
{
	public class LeitfadenReihungDetail : Dal
	{
		public LeitfadenReihungDetail()
		{
		}

		#region Methoden
		protected override void InitUpdateCommands()
		{

			#region "Insert/Update"
			//Hier wird der InsertCommand initialisiert..
			DataAdapter.InsertCommand.Parameters.Clear();
			DataAdapter.InsertCommand.CommandText = "Ins_LeitfadenReihungDetail";
			DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;
			DataAdapter.InsertCommand.Parameters.Add("@PK_LeitfadenReihungDetail", SqlDbType.UniqueIdentifier, 0, "PK_LeitfadenReihungDetail");
			DataAdapter.InsertCommand.Parameters.Add("@FK_LeitfadenReihung", SqlDbType.UniqueIdentifier, 0, "FK_LeitfadenReihung");
			DataAdapter.InsertCommand.Parameters.Add("@FK_Vorgaenger", SqlDbType.UniqueIdentifier, 0, "FK_Vorgaenger");
			DataAdapter.InsertCommand.Parameters.Add("@EintragIndex", SqlDbType.Int, 0, "EintragIndex");
			DataAdapter.InsertCommand.Parameters.Add("@ID_Gruppierung", SqlDbType.UniqueIdentifier, 0, "ID_Gruppierung");
			DataAdapter.InsertCommand.Parameters.Add("@FK_ChecklisteText", SqlDbType.UniqueIdentifier, 0, "FK_ChecklisteText");
			DataAdapter.InsertCommand.Parameters.Add("@FK_Checkliste", SqlDbType.UniqueIdentifier, 0, "FK_Checkliste");
			DataAdapter.InsertCommand.Parameters.Add("@GruppeBezeichnung", SqlDbType.NVarChar, 0, "GruppeBezeichnung");
			// InputOutput copies the TimeStamp returned by the procedure back into the row. On
			// insert, this gives the row the value its first update will send.
			DataAdapter.InsertCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
			DataAdapter.InsertCommand.Parameters.AddWithValue("@FK_User", User);
 
			// SaveIndex and SaveIndexDesc are sent only on insert. FK_ChecklisteText and
			// FK_Checkliste likewise appear only in the insert list.
			DataAdapter.InsertCommand.Parameters.Add("@SaveIndex", SqlDbType.Int, 0, "SaveIndex");
			DataAdapter.InsertCommand.Parameters.Add("@SaveIndexDesc", SqlDbType.Int, 0, "SaveIndexDesc");
			
			//Hier wird der UpdateCommand initialisiert..
			DataAdapter.UpdateCommand.Parameters.Clear();
			DataAdapter.UpdateCommand.CommandText = "UP_LeitfadenReihungDetail";
			DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;
			DataAdapter.UpdateCommand.Parameters.Add("@PK_LeitfadenReihungDetail", SqlDbType.UniqueIdentifier, 0, "PK_LeitfadenReihungDetail");
			DataAdapter.UpdateCommand.Parameters.Add("@FK_LeitfadenReihung", SqlDbType.UniqueIdentifier, 0, "FK_LeitfadenReihung");
			// ID_Checkliste and FK_Kriterienart are sent only on update, so an update reads these
			// columns from the row while an insert ignores them.
			DataAdapter.UpdateCommand.Parameters.Add("@ID_Checkliste", SqlDbType.UniqueIdentifier, 0, "ID_Checkliste");
			DataAdapter.UpdateCommand.Parameters.Add("@FK_Vorgaenger", SqlDbType.UniqueIdentifier, 0, "FK_Vorgaenger");
			DataAdapter.UpdateCommand.Parameters.Add("@EintragIndex", SqlDbType.Int, 0, "EintragIndex");
			DataAdapter.UpdateCommand.Parameters.Add("@ID_Gruppierung", SqlDbType.UniqueIdentifier, 0, "ID_Gruppierung");
			DataAdapter.UpdateCommand.Parameters.Add("@FK_Kriterienart", SqlDbType.Int, 0, "FK_Kriterienart");
			DataAdapter.UpdateCommand.Parameters.Add("@GruppeBezeichnung", SqlDbType.NVarChar, 0, "GruppeBezeichnung");
			DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
			// User is captured once, when InitUpdateCommands runs, for both insert and update.
			DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", User);
			#endregion

			#region "Delete"
			//Hier wird der DeleteCommand initialisiert..
			DataAdapter.DeleteCommand.Parameters.Clear();
			DataAdapter.DeleteCommand.CommandText = "Del_LeitfadenReihungDetail";
			DataAdapter.DeleteCommand.CommandType = CommandType.StoredProcedure;
			DataAdapter.DeleteCommand.Parameters.Add("@PK_LeitfadenReihungDetail", SqlDbType.UniqueIdentifier, 0, "PK_LeitfadenReihungDetail");
			// Unlike insert and update, delete takes @FK_User from each row's own FK_User column
			// rather than from User, so a deleted row's table must have that column.
			DataAdapter.DeleteCommand.Parameters.Add("@FK_User", SqlDbType.UniqueIdentifier, 0, "FK_User");
			#endregion
		} 
     
		public override DataTable GetDaten(string[] param)
		{
			DataTable dtDaten = new DataTable();

			try
			{
				DataAdapter.SelectCommand.Parameters.Clear();
				DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_LeitfadenReihungDetail";
				// Only param[0] is read. An empty array throws IndexOutOfRangeException, which is
				// rethrown after CleanUp runs.
				DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_LeitfadenReihung", param[0]);
 				DataAccessLayerBase.DataAccessBaseObject.FillData(DataAdapter, dtDaten);
				dtDaten.TableName = "LeitfadenReihungDetail";
				SetPK(dtDaten);
			}
			catch(Exception ex)
			{
				throw ex;
			}

			finally
			{
				CleanUp(); // cleanup resources
			}
			
			return dtDaten;
		}
		#endregion
    }
}
