/*
 * Runs a login procedure with a login name, a password and an optional version, and returns the
 * result as a table named Anmelden. Added rows trigger Up_UserSperren with their Login column.
 * Modified and deleted rows go to dummy procedures.
 */
using System;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.Data;

namespace Midetec.eCDal
{
	public class Anmelden : Dal
	{
		public Anmelden(){}

		protected override void InitUpdateCommands()
		{
			DataAdapter.InsertCommand.Parameters.Clear();
			DataAdapter.InsertCommand.CommandText = "Up_UserSperren";
			DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;
			// Login is the only column an added row sends.
			DataAdapter.InsertCommand.Parameters.Add("@Login", SqlDbType.NVarChar, 0, "Login");

			DataAdapter.UpdateCommand.Parameters.Clear();
			// The update and delete commands run dummy procedures without parameters.
			DataAdapter.UpdateCommand.CommandText = "Up_Dummy";
			DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;

			DataAdapter.DeleteCommand.Parameters.Clear();
			DataAdapter.DeleteCommand.CommandText = "Del_Dummy";
			DataAdapter.DeleteCommand.CommandType = CommandType.StoredProcedure;
		}

		public override DataTable GetDaten(string[] param)
		{
			DataTable o = new DataTable();
			try
			{
				DataAdapter.SelectCommand.Parameters.Clear();
				DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
				DataAdapter.SelectCommand.CommandText = "Base_Anmelden@Sel";
				DataAdapter.SelectCommand.Parameters.AddWithValue("@login", param[0]);
				DataAdapter.SelectCommand.Parameters.AddWithValue("@pwd", param[1]);
				// {login, pwd} sends two parameters, and {login, pwd, v} sends three. Elements
				// after the third are ignored, and fewer than two throws IndexOutOfRangeException.
				if(param.Length > 2)
					DataAdapter.SelectCommand.Parameters.AddWithValue("@Version", param[2]);

				DataAccessLayerBase.DataAccessBaseObject.FillData(DataAdapter,o);

				o.TableName = "Anmelden";
				SetPK(o);
			}
			catch(Exception e)
			{
				throw e;
			}
			finally
			{
				CleanUp();
			}
			return o;
		}
	}
}
