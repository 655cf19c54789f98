/*
 * Runs stored procedures into a DataTable over a SqlConnection that the caller supplies.
 * ConnectionReader lazily creates one shared instance that holds a connection built from the
 * DefaultDBConnection app setting. ExecProcedure opens the connection itself and closes it in
 * finally, on success or failure. The connection must therefore be closed on entry, and it can be
 * reused for the next call.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;

namespace Ecert.Onsite.Core.Data
{
	public class ConnectionReader
	{
		static ConnectionReader connectionReader;
		SqlConnection connection;

		ConnectionReader()
		{
			connection = new SqlConnection(ConfigurationManager.AppSettings["DefaultDBConnection"]);
		}

		public static ConnectionReader CreateInstance()
		{
			if (connectionReader == null)
				connectionReader = new ConnectionReader();

			return connectionReader;

		}

		public SqlConnection Connection
		{
			get
			{
				return connection;
			}
		}
	}

	public class DatabaseHelper
	{
		public static DataTable ExecProcedure(string procedureName,
			SqlConnection sqlCon, Dictionary<string, object> dictParam,
			string tableName = "Table", bool useTransaction = false)
		{
			DataTable datatable = new DataTable(tableName);
			SqlTransaction sqlTransaction = null;
			try
			{
				SqlDataAdapter sqlDataAdapter = new SqlDataAdapter();

				SqlCommand sqlCommand = sqlCon.CreateCommand();
				sqlCommand.CommandText = procedureName;
				sqlCommand.CommandType = CommandType.StoredProcedure;

				// Each dictionary key becomes a parameter name exactly as given, and AddWithValue
				// infers the SQL type from the value.
				foreach (KeyValuePair<string, object> item in dictParam)
				{
					sqlCommand.Parameters.AddWithValue(item.Key, item.Value);
				}

				sqlDataAdapter.SelectCommand = sqlCommand;
				sqlCon.Open();
				if (useTransaction)
				{
					sqlTransaction = sqlCon.BeginTransaction();
					sqlCommand.Transaction = sqlTransaction;
				}
				sqlDataAdapter.Fill(datatable);
				if (useTransaction)
				{
					sqlTransaction.Commit();
				}

				return datatable;
			}
			catch (Exception ex)
			{
				// This is set only when useTransaction is true, so a failure before
				// BeginTransaction rolls nothing back.
				if (sqlTransaction != null)
				{
					sqlTransaction.Rollback();
				}
				throw ex;
			}
			finally
			{
				sqlCon.Close();
			}

		}
	}
}
