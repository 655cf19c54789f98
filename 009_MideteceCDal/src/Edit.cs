/*
 * Reads Edit rows for an object and an attribute through Sel_Edit and writes them through
 * Ins_Edit, Up_Edit and Del_Edit, all keyed by the integer column PK_Attribut. Inserts send the
 * full set of columns and get the key back. Updates send only the key and two flags, and deletes
 * send only the key.
 */
#region namespaces

using System;
using System.Data;
using DataAccessLayerBase;

#endregion

namespace Midetec.eCDal
{
    public class Edit : Dal
    {
        #region constructor
        public Edit()
        {

        }
        #endregion

        #region Im- Export

        protected override void InitUpdateCommands()
        {
            DataAdapter.InsertCommand.Parameters.Clear();
            DataAdapter.InsertCommand.CommandText = "Ins_Edit";
            DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;

			// As InputOutput, the row's current key is sent, such as a negative value from setPK's
			// auto-increment when PK_Attribut is the first column. The adapter then copies the
			// value Ins_Edit returns back into PK_Attribut.
			DataAdapter.InsertCommand.Parameters.Add("@PK_Attribut", SqlDbType.Int, 0, "PK_Attribut").Direction = ParameterDirection.InputOutput;
			DataAdapter.InsertCommand.Parameters.Add("@fk_Objekt", SqlDbType.Int, 0, "fk_Objekt");
			DataAdapter.InsertCommand.Parameters.Add("@Bezeichnung", SqlDbType.NVarChar, 0, "Bezeichnung");
			// new Guid(User) parses User when the commands are set up, so a User that is not a
			// Guid string throws FormatException here.
			DataAdapter.InsertCommand.Parameters.AddWithValue("@FK_User", new Guid(User));

			DataAdapter.InsertCommand.Parameters.Add("@Art", SqlDbType.NVarChar, 0, "Art");
			DataAdapter.InsertCommand.Parameters.Add("@AlphaNumSort", SqlDbType.Bit, 0, "AlphaNumSort");
			DataAdapter.InsertCommand.Parameters.Add("@VisibleForSysadmin", SqlDbType.Bit, 0, "VisibleForSysadmin");


            DataAdapter.UpdateCommand.Parameters.Clear();
            DataAdapter.UpdateCommand.CommandText = "Up_Edit";
            DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;

			// Only the key and the two Bit flags are sent, so changes to other columns such as
			// Bezeichnung are not passed to Up_Edit.
			DataAdapter.UpdateCommand.Parameters.Add("@PK_Attribut", SqlDbType.Int, 0, "PK_Attribut");
			DataAdapter.UpdateCommand.Parameters.Add("@AlphaNumSort", SqlDbType.Bit, 0, "AlphaNumSort");
			DataAdapter.UpdateCommand.Parameters.Add("@VisibleForSysadmin", SqlDbType.Bit, 0, "VisibleForSysadmin");

			DataAdapter.DeleteCommand.Parameters.Clear();
			DataAdapter.DeleteCommand.CommandText = "Del_Edit";
			DataAdapter.DeleteCommand.CommandType = CommandType.StoredProcedure;

			// The delete command sends only the key, with no user parameter, unlike the insert
			// command.
			DataAdapter.DeleteCommand.Parameters.Add("@PK_Attribut", SqlDbType.Int, 0, "PK_Attribut");

        }

        public override DataTable GetDaten(string[] param)
        {
            DataTable result = new DataTable();
            try
            {
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
				DataAdapter.SelectCommand.CommandText = "Sel_Edit";
				DataAdapter.SelectCommand.Parameters.AddWithValue("@Object", param[0]);
				DataAdapter.SelectCommand.Parameters.AddWithValue("@Attribut", param[1]);
                DataAccessLayerBase.DataAccessBaseObject.FillData(DataAdapter, result);
				result.TableName = "Edit";
				SetPK(result);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                CleanUp();
            }
            return result;
        }

        #endregion
    }
}
