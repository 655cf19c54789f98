// Stand-in for Oracle.ManagedDataAccess.Client: no Oracle server can be had here, so a connection
// holds its connection string and Open reports that the server cannot be reached, as the
// real driver does when no listener answers. Commands and parameters are held as given.
using System;
using System.Collections.Generic;
using System.Data;

namespace Oracle.ManagedDataAccess.Client
{
    public enum OracleDbType { Date, Varchar2, NVarchar2, Int32, Int64, Decimal, TimeStamp, Clob, Blob, Char }

    public class OracleException : Exception
    {
        public OracleException(string message) : base(message) { }
    }

    public class OracleConnection : IDisposable
    {
        public OracleConnection(string connectionString) { ConnectionString = connectionString; }
        public string ConnectionString { get; set; }
        public ConnectionState State { get; private set; } = ConnectionState.Closed;

        public void Open()
        {
            throw new OracleException("ORA-12541: TNS:no listener (no Oracle server is reachable for '" + ConnectionString + "')");
        }
        public void Close() { State = ConnectionState.Closed; }
        public void Dispose() { Close(); }
    }

    public class OracleParameter
    {
        public OracleParameter(string name, OracleDbType type, object value, ParameterDirection direction)
        { ParameterName = name; OracleDbType = type; Value = value; Direction = direction; }
        public string ParameterName { get; set; }
        public OracleDbType OracleDbType { get; set; }
        public object Value { get; set; }
        public ParameterDirection Direction { get; set; }
    }

    public class OracleParameterCollection : List<OracleParameter> { }

    public class OracleCommand : IDisposable
    {
        public OracleCommand(string commandText, OracleConnection connection) { CommandText = commandText; Connection = connection; }
        public string CommandText { get; set; }
        public OracleConnection Connection { get; set; }
        public OracleParameterCollection Parameters { get; } = new OracleParameterCollection();
        public void Dispose() { }
    }

    public class OracleDataAdapter : IDisposable
    {
        public OracleCommand SelectCommand { get; set; }

        public int Fill(DataSet dataSet, string srcTable)
        {
            // Unlike the real adapter, which opens a closed connection for Fill and closes it
            // again afterwards, this stub throws when the connection is not open.
            if (SelectCommand == null || SelectCommand.Connection == null || SelectCommand.Connection.State != ConnectionState.Open)
                throw new InvalidOperationException("Fill: the SelectCommand's connection is not open.");
            // The real Fill runs the command and returns the number of rows added. Here nothing
            // runs and nothing is added.
            return 0;
        }
        public void Dispose() { }
    }
}
