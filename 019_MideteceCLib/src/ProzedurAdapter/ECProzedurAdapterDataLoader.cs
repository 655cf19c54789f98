using Midetec.ProzedurAdapter.DataLoader;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using IDataAccessLayerBase;
using System.Data.SqlClient;
using System.Collections.Concurrent;
using BusinessLayerBase;
using Midetec.Core.Data.SqlClient;

namespace Midetec.eCLib.ProzedurAdapter
{
	/// <summary>
	/// Stellt Methoden bereit um auf die Datenbank zuzugreifen.
	/// </summary>
    public class ECProzedurAdapterDataLoader : eCDataLib, IProzedurAdapterDataLoader
    {
        private ECDataAccessObjectBridge dataAccessBridge;

        /// <summary>
        /// The bridge is created on first use and then reused for this loader.
        /// </summary>
        private ECDataAccessObjectBridge DataAccessBridge
        {
            get
            {
                if (dataAccessBridge == null)
                    dataAccessBridge = new ECDataAccessObjectBridge();
                return dataAccessBridge;
            }
        }

        public Guid FK_User { get; set; }

        public string Sprache { get; set; }

        /// <summary>
        /// Holt alle Prozedur Adapter aus der Datenbank
        /// </summary>
        /// <returns>Liste aller Prozedur Adapter</returns>
        public DataTable GetProzedurAdapterAll()
        {
            return getDataAccessObject("ProzedurAdapterAll").GetDaten();
        }

        /// <summary>
        /// Holt alle Prozedur Adapter Bedingungen aus der Datenbank
        /// </summary>
        /// <returns>Liste aller Preozedur Adapter Bedingungen</returns>
        public DataTable GetProzedurAdapterBedingungAll()
        {
            return getDataAccessObject("ProzedurAdapterBedingungAll").GetDaten();
        }

        /// <summary>
        /// Holt alle Prozedur Adapter zu Modul Zuordnungen aus der Datenbank
        /// </summary>
        /// <returns>Liste aller Preozedur Adapter zu Modul Zuordnungen</returns>
        public DataTable GetProzedurAdapterZuModulAll()
        {
            return getDataAccessObject("ProzedurAdapterZuModulAll").GetDaten();
        }

        /// <summary>
        /// Holt alle Prozedur Adapter Bedingungen zu Modul Zuordnungen aus der Datenbank
        /// </summary>
        /// <returns>Liste aller Prozedur Adapter Bedingungen zu Modul Zuordnungen</returns>
        public DataTable GetProzedurAdapterBedingungZuModulAll()
        {
            return getDataAccessObject("ProzedurAdapterBedingungZuModulAll").GetDaten();
        }

        /// <summary>
        /// Holt die Lokalisierung einer Seite/eines Objekts in der Sprache des Benutzers
        /// </summary>
        public DataTable GetLocObjekt(string objekt)
        {
            var pars = new Dictionary<string, object>();
            pars.Add("@PageName", objekt);
            pars.Add("@Mode", DBNull.Value);
            pars.Add("@Sprache", Sprache);
            pars.Add("@SpracheUI", Sprache);
            pars.Add("@PK_User", FK_User);
            pars.Add("@ShowOriginalTranslations", false);
            return LoadTable("base_Security@Sel", pars);
        }

        /// <summary>
        /// Holt alle Systemeinstellungen
        /// </summary>
        public DataTable GetSystemSettings()
        {
            return LoadTable("eCert_LoadAlleEinstellungenZuModul@Sel", new Dictionary<string, object>());
        }

        /// <summary>
        /// Holt die geladenen Module
        /// </summary>
        public DataTable GetModuleSettings()
        {
            return LoadTable("eCert_LoadedModule@Sel", new Dictionary<string, object>());
        }

        private DataTable LoadTable(string procedure, Dictionary<string, object> pars)
        {
            var dt = new DataTable();
            using (var reader = ExecuteReader(procedure, System.Data.CommandType.StoredProcedure, pars))
                dt.Load(reader);
            return dt;
        }

        /// <summary>
        /// Führt einen Command auf der Datenbank aus, welche keinen Wert zurückliefert.
        /// </summary>
        /// <param name="command">Führt den Komandotext  aus.</param>
        /// <param name="commandType">Der Datentyp des Komandotext</param>
        /// <param name="parameters">Beinhaltet Paramater welcher für den SQL-Statément benötigt wird.</param>
        public void ExecuteCommandNonQuery(string command, System.Data.CommandType commandType, Dictionary<string, object> parameters)
        {
            // A null parameter dictionary is treated as having no parameters.
            if (parameters == null)
                parameters = new Dictionary<string, object>();

            ExecuteCommandNonQuery(command, commandType, parameters.Select(p => new IDataAccessLayerBase.ProzedurParameter(p.Key, p.Value)).ToArray());
        }

        /// <summary>
        /// Führt einen Command auf der Datenbank aus, welche einen DataReader zurückliefert.
        /// </summary>
        /// <param name="command">Führt den Komandotext  aus.</param>
        /// <param name="commandType">Der Datentyp des Komandotext</param>
        /// <param name="parameters">Beinhaltet Paramater welcher für den SQL-Statément benötigt wird.</param>
        public SqlDataReader ExecuteReader(string command, System.Data.CommandType commandType, Dictionary<string, object> parameters)
        {
            if (parameters == null)
                parameters = new Dictionary<string, object>();

            return ExecuteCommandReader(command, commandType, parameters.Select(p => new IDataAccessLayerBase.ProzedurParameter(p.Key, p.Value)).ToArray());
        }

        /// <summary>
        /// Holt die SQLParameter um die Datenbank auszuführen 
        /// </summary>
        /// <param name="procedureName">Name der Datenbankprozedur</param>
        /// <returns>Eine Auflistung der Param, die benötigt werden, um die Datenbank auszuführen.</returns>
        public IEnumerable<SqlParameter> GetProcedureParam(string procedureName)
        {
            // The connection is cleaned up in finally even when the lookup fails; ToArray
            // materialises the parameters before cleanup so no lazy query runs on a closed
            // connection.
            SqlConnection con = DataAccessBridge.GetConnection();
            try
            {
                return SqlProcedureParamCache.GetSqlParameters(con, procedureName).ToArray();
            }
            finally
            {
                DataAccessBridge.CleanUpConnection(con);
            }
        }

        /// <summary>
        /// Holt die für ECert spezifische Param
        /// </summary>
        /// <param name="loc">Definiert, ob es sich um eine LOC Anwednung handelt</param>
        /// <param name="param">SQLParamete für den Datenbankaufruf</param>
        /// <param name="value">Ermittelter Wert für ECert-Datenbanken</param>
        /// <returns>true, wenn ein spezifischer Wert ermittelt und zurückgeliefert wird, sonst false</returns>
        public bool GetSpecialParamValue(bool loc, System.Data.SqlClient.SqlParameter param, out object value)
        {
            return DataAccessBridge.GetSpecialParamValue(loc, param, out value);
        }
    }

    /// <summary>
    /// Hilfsklasse um auf nicht öffentliche Methoden des DataBaseObjectWrapper zuzugreifen
    /// </summary>
    public class ECDataAccessObjectBridge : DataBaseObjectWrapper
    {
        public ECDataAccessObjectBridge() : base(DBConnectionInfo.ConnectionString, "eCert", "") { }

        /// <summary>
        /// Hands the call through to the base class, which decides whether the parameter gets a
        /// special eCert value; when it returns false, value has no special meaning.
        /// </summary>
        public bool GetSpecialParamValue(bool loc, System.Data.SqlClient.SqlParameter param, out object value)
        {
            return getSpecialParamValue(loc, param, out value);
        }

        public SqlConnection GetConnection()
        {
            return getSqlConnection();
        }

        /// <summary>
        /// Every connection from GetConnection should be returned here.
        /// </summary>
        public void CleanUpConnection(SqlConnection con)
        {
            CleanUp(con);
        }
    }
}
