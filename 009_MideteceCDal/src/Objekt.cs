/*
 * Reads and writes Objekt rows through Ins_Objekt, UP_Objekt, Del_Objekt and Sel_Objekt. Insert
 * returns the integer key into the row through an InputOutput parameter, and update and delete
 * address rows by that key. GetDaten selects by PK_Objekt and an optional object name, then passes
 * the filled table to SetPK.
 */
using Midetec.Core;
using System;
using System.Data;
using System.Data.SqlClient;

namespace Midetec.eCDal
{
    public class Objekt : Dal
    {

        public Objekt()
        {
        }

        protected override void InitUpdateCommands()
        {
            DataAdapter.InsertCommand.Parameters.Clear();
            DataAdapter.InsertCommand.CommandText = "Ins_Objekt";
            // InputOutput lets the key returned by the procedure be copied into the row's
            // PK_Objekt column, so the row holds its database key after the adapter inserts it;
            // whatever value the row held before is sent in.
            DataAdapter.InsertCommand.Parameters.Add("@PK_Objekt", SqlDbType.Int, 0, "PK_Objekt").Direction = ParameterDirection.InputOutput;
            DataAdapter.InsertCommand.Parameters.Add("@Objekt", SqlDbType.NVarChar, 0, "Objekt");
            DataAdapter.InsertCommand.Parameters.Add("@Beschreibung", SqlDbType.NVarChar, 0, "Beschreibung");
            // This value comes from the row's StandardMethoden column, so the table must carry
            // that column; the update command reads the same one.
            DataAdapter.InsertCommand.Parameters.Add("@StandardMethode", SqlDbType.Bit, 0, "StandardMethoden");
            DataAdapter.InsertCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
            DataAdapter.InsertCommand.Parameters.AddWithValue("@FK_User", User);

            DataAdapter.UpdateCommand.Parameters.Clear();
            DataAdapter.UpdateCommand.CommandText = "UP_Objekt";
            DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;
            // Here the key is input only, so updates use the value already held in the row.
            DataAdapter.UpdateCommand.Parameters.Add("@PK_Objekt", SqlDbType.Int, 0, "PK_Objekt");
            DataAdapter.UpdateCommand.Parameters.Add("@Objekt", SqlDbType.NVarChar, 0, "Objekt");
            DataAdapter.UpdateCommand.Parameters.Add("@Beschreibung", SqlDbType.NVarChar, 0, "Beschreibung");
            DataAdapter.UpdateCommand.Parameters.Add("@StandardMethode", SqlDbType.Bit, 0, "StandardMethoden");
            DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
            DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", User);

            DataAdapter.DeleteCommand.Parameters.Clear();
            DataAdapter.DeleteCommand.CommandText = "Del_Objekt";
            DataAdapter.DeleteCommand.Parameters.Add("@PK_Objekt", SqlDbType.Int, 0, "PK_Objekt");
        }


        public override DataTable GetDaten(string[] param)
        {
            DataTable result = new DataTable();

            try
            {
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = System.Data.CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_Objekt";
                DataAdapter.SelectCommand.Parameters.AddWithValue("@PK_Objekt", param[0]);
                // Without braces, only the next AddWithValue depends on this check. @PK_Objekt is
                // sent on every call, so param needs at least one element.
                if(param.Length > 1)
                DataAdapter.SelectCommand.Parameters.AddWithValue("@ObjektName", param[1]);

                DataAccessLayerBase.DataAccessBaseObject.FillData(DataAdapter, result);
                result.TableName = "Objekt";

                SetPK(result);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return result;
        }
    }
}
