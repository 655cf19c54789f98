/*
 * Fetches a schema table for a report name through a stored procedure, using SQL Server login
 * details taken from a Connection, and merges it into DsDaten as a table named Schema.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace Midetec.eCLib
{
    public class CrystalReport : eCDataLib
    {
        private Connection connection;

        public CrystalReport(Connection connection)
        {
            this.connection = connection;
        }

        public void GetDaten(string[] param)
        {
            SqlConnectionStringBuilder conString = new SqlConnectionStringBuilder();
            conString.DataSource = connection.ServerName;
            conString.InitialCatalog = connection.DatabaseName;
            conString.UserID = connection.UserID;
            conString.Password = connection.Password;

            // The using block closes the connection afterwards; Fill opens it itself when it is
            // closed.
            using (SqlConnection con = new SqlConnection(conString.ConnectionString))
            {
                SqlCommand cmd = new SqlCommand("eCert_GetSchema@Sel", con);
                cmd.CommandType = CommandType.StoredProcedure;
                // param must hold a non-null first element. Everything from the last semicolon on
                // is dropped, so 'a;b;c' becomes 'a;b', and a name without a semicolon is passed
                // unchanged.
                string name = param[0];
                if (param[0].IndexOf(";") != -1) name = param[0].Substring(0, param[0].LastIndexOf(";"));
                cmd.Parameters.Add(new SqlParameter("@Name", name));
                SqlDataAdapter adapter = new SqlDataAdapter(cmd);
                DataTable table = new DataTable("Schema");
                adapter.Fill(table);
                DsDaten.Merge(table);
            }
        }
    }
    public class Connection
    {
        public string ServerName
        {
            get;
            set;
        }

        public string DatabaseName
        {
            get;
            set;
        }

        public string UserID
        {
            get;
            set;
        }

        public string Password
        {
            get;
            set;
        }
    }
}
