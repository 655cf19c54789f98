/*
 * Loads rows from the Sel_ObjektEdit stored procedure for an object, attribute and mode, and
 * points the adapter's insert, update and delete commands at stored procedures so that edited rows
 * can be written back. GetDaten fills a new DataTable through the shared DataAdapter, names it and
 * sets a key on it. InitUpdateCommands binds the update parameters to that table's columns, so the
 * selected result must carry every source column named there.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using DataAccessLayerBase;

namespace Midetec.eCDal
{
    public class ObjektEdit : Dal
    {
        public ObjektEdit()
        {

        }

        /// <summary>
        /// Insert and delete get only a procedure name and no parameters, so those procedures
        /// receive no row values. Only the update passes the row's columns.
        /// </summary>
        protected override void InitUpdateCommands()
        {
            //InsertCommand
            DataAdapter.InsertCommand.Parameters.Clear();
            DataAdapter.InsertCommand.CommandText = "Ins_ObjektEdit";
            DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;


            //UpdateCommand
            DataAdapter.UpdateCommand.CommandText = "Up_AttributLocalisierungEdit";
            DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;
            DataAdapter.UpdateCommand.Parameters.Add("@PK", SqlDbType.Int,0, "PK");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_Attribut", SqlDbType.Int, 0, "FK_Attribut");
            DataAdapter.UpdateCommand.Parameters.Add("@Sprache", SqlDbType.NVarChar, 0, "Sprache");
            DataAdapter.UpdateCommand.Parameters.Add("@Bezeichnung", SqlDbType.NVarChar, 0, "Bezeichnung");
            DataAdapter.UpdateCommand.Parameters.Add("@ToolTip", SqlDbType.NVarChar, 0, "ToolTip");
            DataAdapter.UpdateCommand.Parameters.Add("@Locked", SqlDbType.Bit, 0, "Locked");
            DataAdapter.UpdateCommand.Parameters.Add("@HilfeText", SqlDbType.NVarChar, 0, "HilfeText");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_ModusZuObjekt", SqlDbType.UniqueIdentifier, 0, "FK_ModusZuObjekt");
            // InputOutput lets the procedure send back a new TimeStamp, which the adapter can
            // write into the row so that a later update of the same row carries the current value.
            DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
            // Unlike the column-bound parameters, this value is read once when the commands are
            // built, so every row sent in one update carries the same user.
            DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", User);

            //DeleteCommand
            DataAdapter.DeleteCommand.Parameters.Clear();
            DataAdapter.DeleteCommand.CommandText = "Del_ObjektEdit";
            DataAdapter.DeleteCommand.CommandType = CommandType.StoredProcedure;

        }

        public override DataTable GetDaten(string[] param)
        {
            DataTable table = new DataTable();
            try
            {
                // Clearing first keeps a repeated call on the same adapter from sending a second
                // set of parameters.
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_ObjektEdit";
                // param needs at least three entries. A shorter array throws
                // IndexOutOfRangeException, which is rethrown after CleanUp runs in finally.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Object", param[0]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Attribut", param[1]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Modus", param[2]);
                DataAccessBaseObject.FillData(DataAdapter, table);
                table.TableName = "ObjektEdit";
                SetPK(table);

            }
            catch (Exception ex)
            {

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
