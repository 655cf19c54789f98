/*
 * Reads and writes configuration parameters. GetDaten fetches the rows for one parameter name from
 * Sel_Parameter. InitUpdateCommands binds insert and update to the same nine values: seven from
 * row columns, TimeStamp as InputOutput and the user as a fixed value. Delete needs only
 * PK_Parameter. The returned table, named Parameter and keyed by SetPK, is what the adapter later
 * writes back, so its columns must match the source column names used here.
 */
using System;
using System.Data;
using DataAccessLayerBase;

namespace Midetec.eCDal
{
    public class Parameter : Dal
    {
        #region CTOR
        public Parameter()
        {
        }
        #endregion
        /// <summary>
        /// Update-, Insert- und delete-Kommandos zuweisen.
        /// </summary>
        protected override void InitUpdateCommands()
        {
            //INSERT
            DataAdapter.InsertCommand.Parameters.Clear();
            DataAdapter.InsertCommand.CommandText = "Ins_Parameter";
            DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;
            // Insert takes the key from the row, so whatever PK_Parameter holds in a new row,
            // including DBNull, is passed to Ins_Parameter.
            DataAdapter.InsertCommand.Parameters.Add("@PK_Parameter", SqlDbType.UniqueIdentifier, 0, "PK_Parameter");
            DataAdapter.InsertCommand.Parameters.Add("@ParLevel", SqlDbType.Int, 0, "ParLevel");
            DataAdapter.InsertCommand.Parameters.Add("@ParName", SqlDbType.NVarChar, 0, "ParName");
            DataAdapter.InsertCommand.Parameters.Add("@ParValue", SqlDbType.NVarChar, 0, "ParValue");
            DataAdapter.InsertCommand.Parameters.Add("@FK_ParDataType", SqlDbType.Int, 0, "FK_ParDataType");
            DataAdapter.InsertCommand.Parameters.Add("@ParDataMask", SqlDbType.NVarChar, 0, "ParDataMask");
            DataAdapter.InsertCommand.Parameters.Add("@Anmerkung", SqlDbType.NVarChar, 0, "Anmerkung");
            // The procedure can return a new TimeStamp here. The adapter can store it in the row
            // so that a later update sends the current value.
            DataAdapter.InsertCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
            // The user is captured when the commands are built, so each row written in one update
            // carries the same value.
            DataAdapter.InsertCommand.Parameters.AddWithValue("@FK_User", User);

            //UPDATE
            DataAdapter.UpdateCommand.Parameters.Clear();
            // Update sends the same list as insert, so a change to the table's columns touches
            // both blocks.
            DataAdapter.UpdateCommand.CommandText = "UP_Parameter";
            DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;
            DataAdapter.UpdateCommand.Parameters.Add("@PK_Parameter", SqlDbType.UniqueIdentifier, 0, "PK_Parameter");
            DataAdapter.UpdateCommand.Parameters.Add("@ParLevel", SqlDbType.Int, 0, "ParLevel");
            DataAdapter.UpdateCommand.Parameters.Add("@ParName", SqlDbType.NVarChar, 0, "ParName");
            DataAdapter.UpdateCommand.Parameters.Add("@ParValue", SqlDbType.NVarChar, 0, "ParValue");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_ParDataType", SqlDbType.Int, 0, "FK_ParDataType");
            DataAdapter.UpdateCommand.Parameters.Add("@ParDataMask", SqlDbType.NVarChar, 0, "ParDataMask");
            DataAdapter.UpdateCommand.Parameters.Add("@Anmerkung", SqlDbType.NVarChar, 0, "Anmerkung");
            DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
            DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", User);

            //DELETE
            DataAdapter.DeleteCommand.Parameters.Clear();
            DataAdapter.DeleteCommand.CommandText = "Del_Parameter";
            DataAdapter.DeleteCommand.CommandType = CommandType.StoredProcedure;
            // Deleting sends only the key; no TimeStamp or user goes to Del_Parameter.
            DataAdapter.DeleteCommand.Parameters.Add("@PK_Parameter", SqlDbType.UniqueIdentifier, 0, "PK_Parameter");
        }

        /// <summary>
        /// Datenübertragungslich an der DAL anfordern
        /// </summary>
        /// <param name="param"></param>
        public override DataTable GetDaten(string[] param)
        {
            DataTable table = new DataTable();
            try
            {
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_Parameter";
                // param[0] filters by name. An empty array throws IndexOutOfRangeException, which
                // the catch rethrows after CleanUp.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@ParName", param[0]);
                DataAccessBaseObject.FillData(DataAdapter, table);
                table.TableName = "Parameter";
                SetPK(table);
            }
            catch (Exception ex)
            {
                // Fehlerbehandlung
                throw ex;
            }
            finally
            {
                CleanUp();
            }
            return table;
        }
    }
}
