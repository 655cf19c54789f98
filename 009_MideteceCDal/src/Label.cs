/*
 * Reads all rows of Sel_Label for the inherited Sprache and prepares procedures for writing rows
 * back. Ins_Label handles new rows, UP_Label changed rows and Del_Label deleted rows. GetDaten
 * reads nothing from param, so any array, even null, may be passed. Insert and update send the
 * same five row columns plus TimeStamp and User; delete sends only PK_Label and User.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web.Services;
using System.Resources;

namespace Midetec.eCDal
{
	/// <summary>
	/// Summary description for Label.
	/// </summary>
	public class Label : Dal
	{
		#region Felder
		
		#endregion

		#region "Constructors"

		public Label() 
		{

		}

		#endregion

		protected override void InitUpdateCommands()
		{
			
            #region "Insert"
			//Hier wird der InsertCommand initialisiert..
			DataAdapter.InsertCommand.Parameters.Clear();
			DataAdapter.InsertCommand.CommandText = "Ins_Label";
			DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;
			// Each parameter takes its value from the same-named column of the row being written.
			// A size of 0 leaves the size to the provider.
			DataAdapter.InsertCommand.Parameters.Add("@PK_Label", SqlDbType.UniqueIdentifier, 0, "PK_Label");
			DataAdapter.InsertCommand.Parameters.Add("@FK_Person", SqlDbType.UniqueIdentifier, 0, "FK_Person");
			DataAdapter.InsertCommand.Parameters.Add("@Code", SqlDbType.NVarChar, 0, "Code");
			DataAdapter.InsertCommand.Parameters.Add("@Bezeichnung", SqlDbType.NVarChar, 0, "Bezeichnung");
			DataAdapter.InsertCommand.Parameters.Add("@Del", SqlDbType.Bit, 0, "Del");
			// InputOutput copies the TimeStamp the procedure returns back into the row, so the
			// next update of that row sends the new value.
			DataAdapter.InsertCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
			// User is captured when InitUpdateCommands runs and is the same for every row in one
			// save.
			DataAdapter.InsertCommand.Parameters.AddWithValue("@FK_User", User);
            #endregion

            #region "Update"
			//Hier wird der UpdateCommand initialisiert..
			DataAdapter.UpdateCommand.Parameters.Clear();
			DataAdapter.UpdateCommand.CommandText = "UP_Label";
			DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;
			DataAdapter.UpdateCommand.Parameters.Add("@PK_Label", SqlDbType.UniqueIdentifier, 0, "PK_Label");
			DataAdapter.UpdateCommand.Parameters.Add("@FK_Person", SqlDbType.UniqueIdentifier, 0, "FK_Person");
			DataAdapter.UpdateCommand.Parameters.Add("@Code", SqlDbType.NVarChar, 0, "Code");
			DataAdapter.UpdateCommand.Parameters.Add("@Bezeichnung", SqlDbType.NVarChar, 0, "Bezeichnung");
			DataAdapter.UpdateCommand.Parameters.Add("@Del", SqlDbType.Bit, 0, "Del");

			DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
			DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", User);
			#endregion

			#region "Delete"
			//Hier wird der DeleteCommand initialisiert..
			DataAdapter.DeleteCommand.Parameters.Clear();
			DataAdapter.DeleteCommand.CommandText = "Del_Label";
			DataAdapter.DeleteCommand.CommandType = CommandType.StoredProcedure;
			// A deleted row sends only its PK_Label; none of its other columns are passed.
			DataAdapter.DeleteCommand.Parameters.Add("@PK_Label", SqlDbType.UniqueIdentifier, 0, "PK_Label");
			DataAdapter.DeleteCommand.Parameters.AddWithValue("@FK_User", User);
			#endregion
		}

		public override DataTable GetDaten(string[] param)
		{
			DataTable dtDaten = new DataTable();

			try
			{
				DataAdapter.SelectCommand.Parameters.Clear();
				DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
				// @Sprache is the only select parameter, so the contents of param have no effect
				// on the result.
				DataAdapter.SelectCommand.Parameters.AddWithValue("@Sprache", Sprache);
                DataAdapter.SelectCommand.CommandText = "Sel_Label";
				DataAccessLayerBase.DataAccessBaseObject.FillData(DataAdapter, dtDaten);
				dtDaten.TableName = "Label";

				SetPK(dtDaten);
			}
			catch(Exception ex)
			{
				throw ex; //hier wird die Exception bis zum DAL-Konsument geworfen.
			}

			finally
			{
				CleanUp(); // cleanup resources
			}
			
			return dtDaten;
		}
	}
}
