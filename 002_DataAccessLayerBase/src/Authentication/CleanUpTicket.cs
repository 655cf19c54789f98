/*
 * Runs one stored procedure with a timeout value and returns the rows it yields as a table named
 * CleanUpTicket.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace DataAccessLayerBase.Authentication
{
    public class CleanUpTicket : DataAccessBaseObject
    {
        public override DataTable GetDaten(string[] param)
        {
            DataTable tabCleanUpTicket = new DataTable();
            try
            {
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Base_Sel_CleanUpTicket";
                // Only param[0] is read and it is bound as a string. An empty array throws
                // IndexOutOfRangeException before Fill, and the finally block still runs CleanUp.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Timeout", param[0]);
                DataAdapter.Fill(tabCleanUpTicket);
                tabCleanUpTicket.TableName = "CleanUpTicket";
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                CleanUp();
            }
            return (tabCleanUpTicket);
        }
    }
}
