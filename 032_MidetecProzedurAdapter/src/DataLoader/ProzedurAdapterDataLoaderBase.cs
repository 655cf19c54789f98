/*
 * Loads adapter metadata, localisation data and settings from SQL Server by calling stored
 * procedures, each result into a fresh DataTable. Every Get method builds a parameter dictionary,
 * calls ExecuteReader and loads the reader inside a using block; disposing the reader closes the
 * connection ExecuteReader opened for it, so no connection outlives one call. FK_User and Sprache
 * are read at call time, so changing them after construction affects later loads. The four adapter
 * metadata loads and the Execute and GetProcedureParam methods are virtual and can be overridden.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using Midetec.Core.Data.SqlClient;

namespace Midetec.ProzedurAdapter.DataLoader
{
    public class ProzedurAdapterDataLoaderBase : IProzedurAdapterDataLoader
    {
        string connectionString;

        public ProzedurAdapterDataLoaderBase(Guid FK_User, string Sprache, string connectionString)
        {
            this.connectionString = connectionString;
            this.FK_User = FK_User;
            this.Sprache = Sprache;
        }

        #region IProzedurAdapterDataLoader Member

        public Guid FK_User { get; set; }

        public string Sprache { get; set; }

        #endregion IProzedurAdapterDataLoader Member

        #region IDataLoader Member

        /// <summary>
        /// Returns an already opened connection; the caller owns it and must dispose it, or hand it
        /// to a reader opened with CommandBehavior.CloseConnection.
        /// </summary>
        protected SqlConnection GetConnection()
        {
            var cs = new SqlConnection(this.connectionString);
            cs.Open();
            return cs;
        }

        public virtual DataTable GetProzedurAdapterAll()
        {
            var eCertAdaptermetaData = new DataTable();

            var pars = new Dictionary<string, object>();
            pars.Add("@FK_User", FK_User);
            pars.Add("@Sprache", Sprache);

            using (var reader = this.ExecuteReader("eCert_ProzedurAdapterAll@Sel", CommandType.StoredProcedure, pars))
            {
                eCertAdaptermetaData.Load(reader);
            }

            return eCertAdaptermetaData;
        }

        public virtual DataTable GetProzedurAdapterBedingungAll()
        {
            var eCertBedingungenMetaData = new DataTable();

            var pars = new Dictionary<string, object>();
            pars.Add("@FK_User", FK_User);
            pars.Add("@Sprache", Sprache);

            using (var reader = this.ExecuteReader("eCert_ProzedurAdapterBedingungAll@Sel", CommandType.StoredProcedure, pars))
            {
                eCertBedingungenMetaData.Load(reader);
            }

            return eCertBedingungenMetaData;
        }

        public virtual DataTable GetProzedurAdapterZuModulAll()
        {
            var eCertDatenModulAdapterMetaData = new DataTable();

            var pars = new Dictionary<string, object>();
            pars.Add("@FK_User", FK_User);
            pars.Add("@Sprache", Sprache);

            using (var reader = this.ExecuteReader("eCert_ProzedurAdapterZuModulAll@Sel", CommandType.StoredProcedure, pars))
            {
                eCertDatenModulAdapterMetaData.Load(reader);
            }

            return eCertDatenModulAdapterMetaData;
        }

        /// <summary>
        /// Unlike the three loads above, this procedure gets an empty parameter dictionary, so no
        /// user or language is sent; GetSystemSettings and GetModuleSettings do the same.
        /// </summary>
        public virtual DataTable GetProzedurAdapterBedingungZuModulAll()
        {
            var eCertBedingungenModulMetaData = new DataTable();

            var pars = new Dictionary<string, object>();
            using (var reader = this.ExecuteReader("eCert_ProzedurAdapterBedingungZuModulAll@Sel", CommandType.StoredProcedure, pars))
            {
                eCertBedingungenModulMetaData.Load(reader);
            }

            return eCertBedingungenModulMetaData;
        }


        public DataTable GetLocObjekt(string objekt)
        {
            DataTable dt = new DataTable();

            var pars = new Dictionary<string, object>();
            pars.Add("@PageName", objekt);
            pars.Add("@Mode", DBNull.Value);
            pars.Add("@Sprache", Sprache);
            pars.Add("@SpracheUI", Sprache);
            pars.Add("@PK_User", FK_User);
            pars.Add("@ShowOriginalTranslations", false);

            using (var reader = this.ExecuteReader("base_Security@Sel", CommandType.StoredProcedure, pars))
            {
                dt.Load(reader);
            }

            return dt;
        }

        public DataTable GetSystemSettings()
        {
            DataTable dt = new DataTable();

            var pars = new Dictionary<string, object>();

            using (var reader = this.ExecuteReader("eCert_LoadAlleEinstellungenZuModul@Sel", CommandType.StoredProcedure, pars))
            {
                dt.Load(reader);
            }

            return dt;
        }


        public DataTable GetModuleSettings()
        {
            var dt = new DataTable();

            var pars = new Dictionary<string, object>();

            using (var reader = this.ExecuteReader("eCert_LoadedModule@Sel", CommandType.StoredProcedure, pars))
            {
                dt.Load(reader);
            }

            return dt;
        }

        /// <summary>
        /// Connection and command are both disposed when the call ends, also on an exception. A
        /// null dictionary sends no parameters; AddWithValue infers each SQL type from the .NET
        /// value.
        /// </summary>
        public virtual void ExecuteCommandNonQuery(string command, CommandType commandType, Dictionary<string, object> parameters)
        {
            using (var conn = this.GetConnection())
            using (var cmd = new SqlCommand())
            {
                cmd.Connection = conn;
                cmd.CommandText = command;
                cmd.CommandType = commandType;

                if (parameters != null)
                {
                    foreach (var key in parameters.Keys)
                        cmd.Parameters.AddWithValue(key, parameters[key]);
                }

                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// The connection is not in a using block because the returned reader owns it:
        /// CommandBehavior.CloseConnection closes it when the caller disposes the reader. Disposing
        /// the command here does not close the connection.
        /// </summary>
        public virtual SqlDataReader ExecuteReader(string command, CommandType commandType, Dictionary<string, object> parameters)
        {
            var conn = this.GetConnection();

            using (var cmd = new SqlCommand())
            {
                cmd.Connection = conn;
                cmd.CommandText = command;
                cmd.CommandType = commandType;

                if (parameters != null)
                {
                    foreach (var key in parameters.Keys)
                        cmd.Parameters.AddWithValue(key, parameters[key]);
                }

                try
                {
                    return cmd.ExecuteReader(CommandBehavior.CloseConnection);
                }
                catch
                {
                    // If ExecuteReader throws, no reader exists to close the connection, so it is
                    // disposed here before the exception is rethrown unchanged.
                    conn.Dispose();
                    throw;
                }
            }
        }

        public virtual IEnumerable<SqlParameter> GetProcedureParam(string procedureName)
        {
            using (var cnn = this.GetConnection())
            {
                // ToArray finishes the enumeration while the connection is still open, so the
                // returned array no longer needs it once the using block closes it.
                return SqlProcedureParamCache.GetSqlParameters(cnn, procedureName).ToArray();
            }
        }

        #endregion IDataLoader Member
    }
}
