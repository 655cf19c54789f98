/*
 * Reads the rows of Sel_KulturkategorienZuOrgan for one @FK_Organ and the inherited Sprache. It
 * also prepares the adapter so that changed rows are written back through
 * UP_KulturkategorienZuOrgan. Insert and delete point at Ins_Dummy and Del_Dummy with no
 * parameters, so only the update command carries row values.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web.Services;
using System.Resources;

namespace Midetec.eCDal
{
	/// <summary>
	/// Summary description for KulturkategorienZuOrgan.
	/// </summary>
	public class KulturkategorienZuOrgan : Dal
	{
		public KulturkategorienZuOrgan()
		{
		}

		#region Methoden
		protected override void InitUpdateCommands()
		{
			// DUMMY INSERTPROC (NOT ALLOWED...
			DataAdapter.InsertCommand.Parameters.Clear();
			DataAdapter.InsertCommand.CommandText = "Ins_Dummy";
			DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;
			
			// UPDATE KulturkategorienZuOrgan
			DataAdapter.UpdateCommand.Parameters.Clear();
			DataAdapter.UpdateCommand.CommandText = "UP_KulturkategorienZuOrgan";
			DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;
			// Each Add binds to the same-named column of the row being saved. The size of 0 is
			// ignored for these fixed-size types.
			DataAdapter.UpdateCommand.Parameters.Add("@JaNein", SqlDbType.Bit, 0, "JaNein");
			DataAdapter.UpdateCommand.Parameters.Add("@FK_Organ", SqlDbType.UniqueIdentifier, 0, "FK_Organ");
			DataAdapter.UpdateCommand.Parameters.Add("@FK_ST", SqlDbType.Int, 0, "FK_ST");

			// InputOutput sends the row's TimeStamp and copies the value the procedure returns
			// back into that column, so a later update of the same row sends the new value.
			DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
			// AddWithValue stores the value User has when InitUpdateCommands runs. It is not read
			// again for each row.
			DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", User);
			
			// DUMMY DELETEPROC (NOT ALLOWED...
			DataAdapter.DeleteCommand.Parameters.Clear();
			DataAdapter.DeleteCommand.CommandText = "Del_Dummy";
			DataAdapter.DeleteCommand.CommandType = CommandType.StoredProcedure;
		}
		
		public override DataTable GetDaten(string[] param)
		{
			DataTable dtDaten = new DataTable();

			try
			{
				DataAdapter.SelectCommand.Parameters.Clear();
				DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_KulturkategorienZuOrgan";
				DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Organ", param[0]);
				DataAdapter.SelectCommand.Parameters.AddWithValue("@Sprache", Sprache);
				DataAccessLayerBase.DataAccessBaseObject.FillData(DataAdapter, dtDaten);
				dtDaten.TableName = "KulturkategorienZuOrgan";
				SetPKConstraints(dtDaten); //FK-Constraints haben wir hier leider nicht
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
