/*
 * Looks up persons by name through Sel_OutlookServiceCheckPerson and sets a key on the result.
 * Insert, update and delete each point at a stored procedure of their own, but none is given
 * parameters.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using DataAccessLayerBase;


namespace Midetec.eCDal
{
    public class OutlookServiceCheckPerson : Dal
    {
        public OutlookServiceCheckPerson()
        {
        }

        /// <summary>
        /// With the parameter lists cleared and nothing added, each write procedure is called for a
        /// changed row without any of that row's values.
        /// </summary>
        protected override void InitUpdateCommands()
        {
            //InsertCommand
            DataAdapter.InsertCommand.Parameters.Clear();
            DataAdapter.InsertCommand.CommandText = "Ins_OutlookServiceCheckPerson";
            DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;

            //UpdateCommand
            DataAdapter.UpdateCommand.Parameters.Clear();
            DataAdapter.UpdateCommand.CommandText = "UP_OutlookServiceCheckPerson";
            DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;

            //DeleteCommand
            DataAdapter.DeleteCommand.Parameters.Clear();
            DataAdapter.DeleteCommand.CommandText = "Del_OutlookServiceCheckPerson";
            DataAdapter.DeleteCommand.CommandType = CommandType.StoredProcedure;

        }

        public override DataTable GetDaten(string[] param)
        {
            DataTable table = new DataTable();
            try
            {
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_OutlookServiceCheckPerson";
                // param[0] is the name passed to @Name. An empty param array throws
                // IndexOutOfRangeException, which is rethrown after CleanUp.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Name", param[0]);
                DataAccessBaseObject.FillData(DataAdapter, table);
                table.TableName = "OutlookServiceCheckPerson";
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
