/*
 * Maps pages to roles. GetDaten loads every PageZuRolle row with no filter. InitUpdateCommands
 * binds insert and update to the same seven columns, and delete to the key and the Del flag.
 * Insert and update send TimeStamp as InputOutput so the procedure can return a new value for the
 * row, and neither passes a user. Rows must carry PK_PageZuRolle, FK_Page, FK_Rolle, Visible,
 * Enabled, TimeStamp and Del for these bindings to resolve.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using DataAccessLayerBase;

namespace Midetec.eCDal
{
    /// <summary>
    /// Data Access Layer für die DataTable (tabelle) PageZuRolle
    /// </summary>
    public class PageZuRolle : Dal
    {
        /// <summary>
        /// Konstruktor der PageZuRolle
        /// </summary>
        public PageZuRolle()
        {

        }

        /// <summary>
        /// überschreibt die UpdateCommands der abstrakten Basisklasse DAL
        /// </summary>
        protected override void InitUpdateCommands()
        {
            #region  INSERT
            //INSERT
            DataAdapter.InsertCommand.Parameters.Clear();
            DataAdapter.InsertCommand.CommandText = "Ins_PageZuRolle";
            DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;
            // The key is taken from the row on insert too, so whatever PK_PageZuRolle holds in a
            // new row, including DBNull, is what the procedure receives.
            DataAdapter.InsertCommand.Parameters.Add("@PK_PageZuRolle", SqlDbType.UniqueIdentifier, 0, "PK_PageZuRolle");
            DataAdapter.InsertCommand.Parameters.Add("@FK_Page", SqlDbType.UniqueIdentifier, 0, "FK_Page");
            DataAdapter.InsertCommand.Parameters.Add("@FK_Rolle", SqlDbType.UniqueIdentifier, 0, "FK_Rolle");
            DataAdapter.InsertCommand.Parameters.Add("@Visible", SqlDbType.Bit, 0, "Visible");
            DataAdapter.InsertCommand.Parameters.Add("@Enabled", SqlDbType.Bit, 0, "Enabled");
            // InputOutput lets Ins_PageZuRolle return a TimeStamp, which the adapter can write
            // into the new row so that a following update sends the stored value.
            DataAdapter.InsertCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
            // Del goes to every write procedure, delete included, so its meaning is decided by the
            // procedures.
            DataAdapter.InsertCommand.Parameters.Add("@Del", SqlDbType.Bit, 0, "Del");
            #endregion

            #region UPDATE
            //UPDATE
            DataAdapter.UpdateCommand.Parameters.Clear();
            DataAdapter.UpdateCommand.CommandText = "UP_PageZuRolle";
            DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;
            DataAdapter.UpdateCommand.Parameters.Add("@PK_PageZuRolle", SqlDbType.UniqueIdentifier, 0, "PK_PageZuRolle");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_Page", SqlDbType.UniqueIdentifier, 0, "FK_Page");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_Rolle", SqlDbType.UniqueIdentifier, 0, "FK_Rolle");
            DataAdapter.UpdateCommand.Parameters.Add("@Visible", SqlDbType.Bit, 0, "Visible");
            DataAdapter.UpdateCommand.Parameters.Add("@Enabled", SqlDbType.Bit, 0, "Enabled");
            DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
            DataAdapter.UpdateCommand.Parameters.Add("@Del", SqlDbType.Bit, 0, "Del");

            #endregion

            #region DELETE

            //DELETE
            DataAdapter.DeleteCommand.Parameters.Clear();
            DataAdapter.DeleteCommand.CommandText = "Del_PageZuRolle";
            DataAdapter.DeleteCommand.CommandType = CommandType.StoredProcedure;
            // Only the key and the Del flag go to Del_PageZuRolle. No TimeStamp is sent, so the
            // delete does not carry the row's version.
            DataAdapter.DeleteCommand.Parameters.Add("@PK_PageZuRolle", SqlDbType.UniqueIdentifier, 0, "PK_PageZuRolle");
            DataAdapter.DeleteCommand.Parameters.Add("@Del", SqlDbType.Bit, 0, "Del");

            #endregion
        }

        /// <summary>
        /// überschreibt die GetDaten der abstrakten Basisklasse DAL
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public override DataTable GetDaten(string[] param)
        {
            DataTable table = new DataTable();
            try
            {
                // Clearing leaves Sel_PageZuRolle without parameters, so every call asks for the
                // same unfiltered set and param is not read.
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_PageZuRolle";
                DataAccessBaseObject.FillData(DataAdapter, table);
                table.TableName = "PageZuRolle";
                SetPKConstraints(table);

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
