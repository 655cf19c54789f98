/*
 * Declares a builder contract that gives access to a data loader and a settings provider and does
 * the adapter work: it loads data as a DataTable, fills parameter values, reads conditions, builds
 * and creates procedure SQL, and looks adapters up by module and category. By their types, the
 * ProzedurAdapterValues from FillParameters can pass through CheckBedingungMatch into
 * CreateProcedureSQL, and that SQL text can then go to CreateProcedureInDB.
 */
using Midetec.ProzedurAdapter.Config;
using Midetec.ProzedurAdapter.DataLoader;
using Midetec.ProzedurAdapter.Settings;
using System.Collections.Generic;
using System.Data;

namespace Midetec.ProzedurAdapter.Builder
{
    public interface IProzedurAdapterBuilder
    {
		#region Public Properties

		IProzedurAdapterDataLoader Loader { get; }
		IProzedurAdapterSettingsProvider Settings { get; }

		#endregion Public Properties

		#region Public Methods

		/// <summary>
		/// The two overloads differ only in how parameters arrive: a plain string array here, a
		/// name-to-value dictionary in the next one.
		/// </summary>
		DataTable GetDaten(IDataAccessProzedurAdapter adapter, string[] param, string tableName, string oDataFilter, string oDataSort);
		DataTable GetDaten(IDataAccessProzedurAdapter adapter, Dictionary<string, object> param, string tableName, string oDataFilter, string oDataSort);
		ProzedurAdapterValues FillParameters(IDataAccessProzedurAdapter adapter, string[] param, string oDataFilter, string oDataSort);
		IEnumerable<ProzedurAdapterBedingung> ReadBedingungen(IDataAccessProzedurAdapter adapter);
		void CreateProcedureInDB(string procText, string procName, bool delete);
		string CreateProcedureSQL(IDataAccessProzedurAdapter adapter, ProzedurAdapterValues v);
		ProzedurAdapterValues CheckBedingungMatch(IDataAccessProzedurAdapter adapter, ProzedurAdapterValues v);
		/// <summary>
		/// A caller that leaves out the third argument gets the default value 3082892.
		/// </summary>
		IDataAccessProzedurAdapter GetProzedurAdapter(int modul, int kategorie, int auspraegung = 3082892);
		IDataAccessProzedurAdapter[] GetAllAdapters();
		/// <summary>
		/// Takes the same parameters and default as GetProzedurAdapter.
		/// </summary>
		IDataAccessProzedurAdapter GetProzedurAdapterOhneModul(int modul, int kategorie, int auspraegung = 3082892);
		IDataAccessProzedurAdapter[] GetAllAdaptersOhneModul();

		#endregion Public Methods
	}
}
