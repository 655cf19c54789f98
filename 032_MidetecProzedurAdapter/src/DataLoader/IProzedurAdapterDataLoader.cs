/*
 * Declares the data access under the adapters. It reads whole adapter, condition and module-link
 * tables, plus settings and localisation rows, as DataTables. It also runs commands or readers
 * with a dictionary of named parameters and lists a procedure's SqlParameters, using FK_User and
 * Sprache as settable state.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace Midetec.ProzedurAdapter.DataLoader
{
    public interface IProzedurAdapterDataLoader
    {
		#region Public Properties

		Guid FK_User { get; set; }
		string Sprache { get; set; }

		#endregion Public Properties

		#region Public Methods

		DataTable GetProzedurAdapterAll();
		DataTable GetProzedurAdapterBedingungAll();
		DataTable GetProzedurAdapterZuModulAll();
		DataTable GetProzedurAdapterBedingungZuModulAll();
		DataTable GetLocObjekt(string objekt);
		DataTable GetSystemSettings();
		DataTable GetModuleSettings();
		void ExecuteCommandNonQuery(string command, CommandType commandType, Dictionary<string, object> parameters);
		/// <summary>
		/// A SqlDataReader keeps its connection busy while it is open, so the caller must dispose
		/// of it once it has read the data.
		/// </summary>
		SqlDataReader ExecuteReader(string command, CommandType commandType, Dictionary<string, object> parameters);
		IEnumerable<SqlParameter> GetProcedureParam(string procedureName);

		#endregion Public Methods
	}
}
