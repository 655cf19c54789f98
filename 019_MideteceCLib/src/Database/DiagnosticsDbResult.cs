using Midetec.Core.Data;
using Midetec.eCDal;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;
using System;
using System.Collections.Generic;
using System.Data;

namespace Midetec.eCLib.Database
{
	// *** Comments *** //
	//STR: SQL-Table-Name, DT: ADO.NET Table-Name, DC: ADO.NET Column-Name, DR: ADO.NET Row, DS: ADO.NET DataSet
	//Meta: Meta-Data, Daten: Data
	//PK: Primary Key, FK: Foreign Key
	//Variables: LeerString.", lowerCase
	//Private Variables: _leerString
	//Construct::: STR_Datei, DT_Datei, DC_Datei_PK, DR_Datei, DS_Datei_GetMeta
	//IDO_Overrides: STR_DsKey, GetMetaDaten, SetDaten
	//Public: TT_matConfirmed = DsDaten.Tables(STR_matConfirmed), RW_matConfirmed = DT_matConfirmed.Rows(0)
	//Property-Definitions: No need for comments
	//SQLStatements: No need for comments

	/// <summary>
	/// Encapsulation of a datalayer that does both Massschneider and E-G naming conventions
	/// </summary>
	public class DiagnosticsDbResult : eCDataLib
	{
		#region Table Names

		/// <summary>
		/// The data table name for excluded procedures from the diagnostics db request
		/// </summary>
		private const string DataTableNameExcludedProcedures = "DiagnosticsDbResultExcludedProcedures";
		/// <summary>
		/// The data table name for the diagnostics db request
		/// </summary>
		private const string DataTableName = "DiagnosticsDbResult";

		#endregion

		#region Data Tables

		/// <summary>
		/// Encapsulated DataTable containing excluded procedures
		/// </summary>
		public DataTable DtExcludedProcedures => GetDataTable(DataTableNameExcludedProcedures, metaDaten: true);


		/// <summary>
		/// Encapsulated DataTable containing the diagnostics db result version "elch_2.1", this is the only supported result surrently.
		/// </summary>
		public DataTable DtDbResult => GetDataTable(DataTableName, metaDaten: false);

		#endregion

		/// <summary>
		/// Built lazily on the first IsProcedureAllowed call and never refreshed afterwards, so
		/// later changes to the excluded table are not seen by this instance.
		/// </summary>
		public List<string> LiExcludedProcedures { get; private set; }

		#region eCDataLib

		/// <summary>
		/// The DataSet meta data table for the diagnostics db request
		/// </summary>
		static private DataSet _dsMeta;

		/// <summary>
		/// See in Base Class
		/// </summary>
		protected override DataSet _DsMeta { get { return _dsMeta; } set { _dsMeta = value; } }

		/// <summary>
		/// Get the meta data for this data layer.
		/// </summary>
		public override void GetMetaDaten()
		{
			// The metadata DataSet is static and shared, so the excluded procedures are loaded
			// into it once for all instances.
			DataSet dsMeta = this.DsMeta = new DataSet();

			IDataAccessObject dataAccessObject = this.getDataAccessObject(DataTableNameExcludedProcedures);
			DataTable dtExcludedProcedures = dataAccessObject.GetDaten();
			dsMeta.Tables.Add(dtExcludedProcedures);
		}

		#endregion

		/// <summary>
		/// Check if a particular SQL-procedure (via its name) is to be executed. Returns true if instruction for triggering this procedure is allowed to take place, otherwise false.
		/// </summary>
		/// <param name="procedureName">The name of the SQL-procedure</param>
		/// <returns>True, if procedure may be triggered, otherwise false.</returns>
		public bool IsProcedureAllowed(string procedureName)
		{
			if (LiExcludedProcedures == null)
			{
				LiExcludedProcedures = new List<string>();
				// Names are stored in lower case so that the check below ignores case.
				foreach (DataRow rowExcludedProcedure in DtExcludedProcedures.Rows)
					LiExcludedProcedures.Add(rowExcludedProcedure.FieldI<string>("ProcedureName").ToLower());
			}

			// Throws when procedureName is null.
			procedureName = procedureName.ToLower();

			if (LiExcludedProcedures.Contains(procedureName))
				return false;
			else
				return true;
		}

		/// <summary>
		/// Execute the SQL text and bring in the result to the corresponding result DataTable.
		/// </summary>
		/// <param name="sqlProcedureText">SQL text to be executed.</param>
		public void ExecuteResult(string sqlProcedureText)
		{
			MetaDaten md = new MetaDaten(IDataAccessLayerBase.ApplicationSettings.IsWebApp);
			// The result table is renamed so that DtDbResult finds it under the fixed table name.
			DataTable dtResult = md.ExecuteSqlTextAndGetResult(sqlProcedureText);
			dtResult.TableName = DataTableName;
			addDsTable(dtResult);
		}

	}
}
