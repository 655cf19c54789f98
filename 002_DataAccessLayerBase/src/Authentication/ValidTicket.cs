/*
 * Looks up a ticket by id through one stored procedure, optionally narrowed by a host address. The
 * typed overload builds the string array that the override reads by position, so both entry points
 * end in the same query.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;

namespace DataAccessLayerBase.Authentication
{
    public class ValidTicket : DataAccessBaseObject
    {
        public DataTable GetDaten(Guid ticketId, string userHostAddress = null)
        {
            // Guid.ToString gives the hyphenated form. A null or empty host address is left out,
            // so the array then holds just one entry.
            List<string> parameters = new List<string>() { ticketId.ToString() };
            if (!string.IsNullOrEmpty(userHostAddress))
                parameters.Add(userHostAddress);

            return GetDaten(parameters.ToArray());
        }

        #region GetMethods
        public override DataTable GetDaten(string[] param)
        {
            DataTable tabValidTicket = new DataTable();
            try
            {
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Base_Sel_ValidTicket";
                DataAdapter.SelectCommand.Parameters.AddWithValue("@TicketID", param[0]);
                // A missing second entry is sent as DBNull rather than left out, so the procedure
                // receives @UserHostAddress on every call.
                if (param.Length > 1)
                    DataAdapter.SelectCommand.Parameters.AddWithValue("@UserHostAddress", param[1]);
                else
                    DataAdapter.SelectCommand.Parameters.AddWithValue("@UserHostAddress", DBNull.Value);
                // The result is named ValidTicket and passed to setPK before it is returned.
                DataAdapter.Fill(tabValidTicket);
                tabValidTicket.TableName = "ValidTicket";
                setPK(tabValidTicket);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                CleanUp();
            }
            return (tabValidTicket);
        }
        #endregion
    }
}
