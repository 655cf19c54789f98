/*
 * Checks a user's login by calling one stored procedure with the positional values in param plus
 * the ApplicationIdentity app setting. It returns the rows as a table named UserAuthentication.
 * Callers must pass at least four values; a fifth and a sixth are optional.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;

namespace DataAccessLayerBase.Authentication
{
    public class UserAuthentication : DataAccessBaseObject
    {
        public override DataTable GetDaten(string[] param)
        {
            DataTable tabUserAuthentication = new DataTable();
            try
            {
                // Read from configuration on each call; a missing key gives null.
                string strApplicationIdentity = ConfigurationManager.AppSettings["ApplicationIdentity"];
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Base_Sel_AuthenticateUser";
                // Only the username is bound as passed; the other caller values go through convert
                // first.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Username", param[0]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Password", convert(param[1]));
                DataAdapter.SelectCommand.Parameters.AddWithValue("@WebProject", convert(param[2]));
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Version", convert(param[3]));
                DataAdapter.SelectCommand.Parameters.AddWithValue("@ApplicationIdentity", strApplicationIdentity);
                // Length checks make positions 4 and 5 optional: with four values neither
                // parameter is added, and with five only @AuthenticateInActiveDirectory is.
                if (param.Length > 4)
                    DataAdapter.SelectCommand.Parameters.AddWithValue("@AuthenticateInActiveDirectory", convert(param[4]));
                if (param.Length > 5)
                    DataAdapter.SelectCommand.Parameters.AddWithValue("@WSProvider", convert(param[5]));
                DataAdapter.Fill(tabUserAuthentication);
                tabUserAuthentication.TableName = "UserAuthentication";
            }
            finally
            {
                // There is no catch block, so an exception leaves the method unchanged after
                // CleanUp runs.
                CleanUp();
            }
            return (tabUserAuthentication);
        }
    }
}
