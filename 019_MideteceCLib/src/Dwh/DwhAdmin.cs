/*
 * Keeps the design-time model of a data warehouse in one shared data set: modules, packages,
 * tables, columns, references, indexes, relations and transformations, all held as related
 * DataTables. GetDatenAdmin must run before any DT_* accessor or edit method, because it creates
 * those tables, their parent-child relations and their column defaults. The SetTo* methods filter
 * each table's DefaultView to the selected parent and preset its foreign key, so new rows join
 * that parent. Import and generate methods fetch source metadata through named data access objects
 * and merge it into the rows. Update then writes every edited table back inside one transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using ValnoVio.eCInterfaces;
using Midetec.Core;
using IBusinessLayerBase;
using IDataAccessLayerBase;
using BusinessLayerBase;

namespace Midetec.eCLib.Dwh
{
	public class DwhAdmin
		: eCDataLib, IDataLib
	{
		public const string STR_DwhModule = "DwhModule";
		public const string STR_DwhPackage = "DwhPackage";
		public const string STR_DwhAssertion = "DwhAssertion";
		public const string STR_DwhTable = "DwhTable";
		public const string STR_DwhTableRef = "DwhTableRef";
		public const string STR_DwhTableIndex = "DwhTableIndex";
		public const string STR_DwhTableIndexColumn = "DwhTableIndexColumn";
		public const string STR_DwhTableRelation = "DwhTableRelation";
		public const string STR_DwhTableRelationColumn = "DwhTableRelationColumn";
		public const string STR_DwhColumn = "DwhColumn";
		public const string STR_DwhTransformation = "DwhTransformation";
		public const string STR_DwhTransformationProperty = "DwhTransformationProperty";
		public const string STR_DwhAvailableTransformation = "DwhAvailableTransformation";
		public const string STR_DwhModulePackage = "DwhModulePackage";
		public const string STR_DwhImportObjects = "DwhImportObjects";

		/// <summary>
		/// Catalogue of the transformations a column or table can use, keyed by name and filled
		/// once in the static constructor; AddTransformation and GetTransformationType index it
		/// directly, so an unknown name throws KeyNotFoundException.
		/// </summary>
		private static Dictionary<string, DwhTransformation> transformations;
		/// <summary>
		/// Language passed to the localisation loader in UpdateTranslations.
		/// </summary>
		private static string defaultTranslationLanguage = "EN-GB";

		static DwhAdmin()
		{
			transformations = new Dictionary<string, DwhTransformation>();
			// Each entry lists the property names that AddTransformation creates as property rows,
			// plus the SQL target type that it copies onto the column.
			transformations.Add("RESOLVE_ST_NAME", new DwhTransformation()
			{
				Name = "RESOLVE_ST_NAME",
				Description = "Value => Werteliste Bezeichnung",
				TargetType = "nvarchar(255)",
				Properties = new DwhTransformationProperty[]
				{
					new DwhTransformationProperty() { Name = "STArt", Description = "PK Start" },
				}
			});
			transformations.Add("RESOLVE_PERSON_NAME", new DwhTransformation()
			{
				Name = "RESOLVE_PERSON_NAME",
				Description = "Value => Name Person",
				TargetType = "nvarchar(255)",
				Properties = new DwhTransformationProperty[]
				{
				}
			});
			transformations.Add("RESOLVE_LOC_NAME", new DwhTransformation()
			{
				Name = "RESOLVE_LOC_NAME",
				Description = "Localization Entry => Name",
				TargetType = "nvarchar(2000)",
				Properties = new DwhTransformationProperty[]
				{
					new DwhTransformationProperty() { Name = "Art", Description = "Localisierungart" },
					new DwhTransformationProperty() { Name = "Table", Description = "Tabellenname" },
					new DwhTransformationProperty() { Name = "TextColumn", Description = "Spalte für Text" },
				}
			});
			transformations.Add("RESOLVE_LOCINT_NAME", new DwhTransformation()
			{
				Name = "RESOLVE_LOCINT_NAME",
				Description = "Int Localization Entry => Name",
				TargetType = "nvarchar(2000)",
				Properties = new DwhTransformationProperty[]
				{
					new DwhTransformationProperty() { Name = "Art", Description = "Localisierungart" },
					new DwhTransformationProperty() { Name = "Table", Description = "Tabellenname" },
					new DwhTransformationProperty() { Name = "TextColumn", Description = "Spalte für Text" },
				}
			});
			transformations.Add("CONVERT_DATETIME_DATE", new DwhTransformation()
			{
				Name = "CONVERT_DATETIME_DATE",
				Description = "DateTime => Date",
				TargetType = "date",
				Properties = new DwhTransformationProperty[]
				{
				}
			});
		}


		/// <summary>
		/// Static backing field, so every DwhAdmin instance reads and replaces the same metadata
		/// set.
		/// </summary>
		private static DataSet _dsMeta;
		protected override DataSet _DsMeta
		{
			get { return _dsMeta; }
			set { _dsMeta = value; }
		}


		public DwhAdmin()
		{
		}


		public override void GetMetaDaten()
		{
			// Starts the metadata with an empty data set and adds no tables to it.
			DataSet dsMeta = DsMeta = new DataSet();
		}

		void IDataLib.GetDaten(string[] param)
		{
		}

		public DataTable DT_DwhPackage { get { return DsDaten.Tables[STR_DwhPackage]; } }
		public DataTable DT_DwhAssertion { get { return DsDaten.Tables[STR_DwhAssertion]; } }
		public DataTable DT_DwhTable { get { return DsDaten.Tables[STR_DwhTable]; } }
		public DataTable DT_DwhTableIndex { get { return DsDaten.Tables[STR_DwhTableIndex]; } }
		public DataTable DT_DwhTableIndexColumn { get { return DsDaten.Tables[STR_DwhTableIndexColumn]; } }
		public DataTable DT_DwhTableRef { get { return DsDaten.Tables[STR_DwhTableRef]; } }
		public DataTable DT_DwhTableRelation { get { return DsDaten.Tables[STR_DwhTableRelation]; } }
		public DataTable DT_DwhTableRelationColumn { get { return DsDaten.Tables[STR_DwhTableRelationColumn]; } }
		public DataTable DT_DwhColumn { get { return DsDaten.Tables[STR_DwhColumn]; } }
		public DataTable DT_DwhModule { get { return DsDaten.Tables[STR_DwhModule]; } }
		public DataTable DT_DwhTransformation { get { return DsDaten.Tables[STR_DwhTransformation]; } }
		public DataTable DT_DwhTransformationProperty { get { return DsDaten.Tables[STR_DwhTransformationProperty]; } }
		public DataTable DT_DwhModulePackage { get { return DsDaten.Tables[STR_DwhModulePackage]; } }
		public DataTable DT_DwhImportObjects { get { return DsDaten.Tables[STR_DwhImportObjects]; } }

		/// <summary>
		/// Builds the working data set, so it must run before any other member that reads the DT_*
		/// tables. Every table except the import list and the transformation catalogue is added and
		/// registered through RegisterAutoSetPK, and the Add* methods read a new row's primary key
		/// right after adding it. The relations link each child's FK column to its parent's PK
		/// column.
		/// </summary>
		public void GetDatenAdmin()
		{
			RegisterAutoSetPK(addDsTable(STR_DwhModule));
			RegisterAutoSetPK(addDsTable(STR_DwhModulePackage));
			RegisterAutoSetPK(addDsTable(STR_DwhPackage));
			RegisterAutoSetPK(addDsTable(STR_DwhAssertion));
			RegisterAutoSetPK(addDsTable(STR_DwhTable));
			RegisterAutoSetPK(addDsTable(STR_DwhTableIndex));
			RegisterAutoSetPK(addDsTable(STR_DwhTableIndexColumn));
			RegisterAutoSetPK(addDsTable(STR_DwhTableRef));
			RegisterAutoSetPK(addDsTable(STR_DwhTableRelation));
			RegisterAutoSetPK(addDsTable(STR_DwhTableRelationColumn));
			RegisterAutoSetPK(addDsTable(STR_DwhColumn));
			RegisterAutoSetPK(addDsTable(STR_DwhTransformation));
			RegisterAutoSetPK(addDsTable(STR_DwhTransformationProperty));

			addRelation(STR_DwhPackage, "PK_DwhPackage", STR_DwhTable, "FK_DwhPackage", true);
			addRelation(STR_DwhPackage, "PK_DwhPackage", STR_DwhModulePackage, "FK_DwhPackage", true);
			addRelation(STR_DwhModule, "PK_DwhModule", STR_DwhModulePackage, "FK_DwhModule", true);
			addRelation(STR_DwhTable, "PK_DwhTable", STR_DwhAssertion, "FK_DwhTable", true);
			addRelation(STR_DwhTable, "PK_DwhTable", STR_DwhColumn, "FK_DwhTable", true);
			addRelation(STR_DwhTable, "PK_DwhTable", STR_DwhTableRef, "FK_DwhTable", true);
			addRelation(STR_DwhTable, "PK_DwhTable", STR_DwhTableIndex, "FK_DwhTable", true);
			addRelation(STR_DwhTable, "PK_DwhTable", STR_DwhTransformation, "FK_DwhTable", true);
			addRelation(STR_DwhColumn, "PK_DwhColumn", STR_DwhTransformation, "FK_DwhColumn", true);
			// The same column table is the parent of both ends of a relation column, once through
			// FK_DwhColumnFrom and once through FK_DwhColumnTo.
			addRelation(STR_DwhColumn, "PK_DwhColumn", STR_DwhTableRelationColumn, "FK_DwhColumnFrom", true);
			addRelation(STR_DwhColumn, "PK_DwhColumn", STR_DwhTableRelationColumn, "FK_DwhColumnTo", true);
			addRelation(STR_DwhColumn, "PK_DwhColumn", STR_DwhTableIndexColumn, "FK_DwhColumn", true);
			addRelation(STR_DwhTransformation, "PK_DwhTransformation", STR_DwhTransformationProperty, "FK_DwhTransformation", true);

			// These defaults fill new rows that leave these fields unset, such as rows made by
			// AddDwhTable and AddDwhColumn.
			DT_DwhPackage.Columns["PackageSchema"].DefaultValue = "dbo";
			DT_DwhTable.Columns["SourceQueryType"].DefaultValue = Midetec.eCLib.Dwh.DwhBuild.SourceQueryType.Table;
			DT_DwhColumn.Columns["ColumnOrder"].DefaultValue = 0;
			DT_DwhColumn.Columns["IsExcluded"].DefaultValue = false;
			DT_DwhColumn.Columns["IsPrimaryKey"].DefaultValue = false;

			// The check keeps a second call from adding the catalogue table twice. Passing true to
			// LoadDataRow accepts each row, so the list shows no pending changes and Update never
			// touches it.
			if (! DsDaten.Tables.Contains(STR_DwhAvailableTransformation))
			{
				var tbl = new DataTable(STR_DwhAvailableTransformation);
				tbl.Columns.Add("Name",typeof(string));
				tbl.Columns.Add("Description",typeof(string));
				foreach (var trans in transformations.Values)
					tbl.LoadDataRow(new object[] { trans.Name, trans.Description }, true);
				DsDaten.Tables.Add(tbl);
			}
		}

		/// <summary>
		/// Adds only the import list table, which Update does not save.
		/// </summary>
		public void GetDatenImport()
		{
			addDsTable(STR_DwhImportObjects);
		}

		public DataTable GetLocalisierungsart()
		{
			IDataAccessObject daoLocal = getDataAccessObject("Localisierungsart");
			var ds = daoLocal.GetDaten();
			return ds;
		}

		/// <summary>
		/// Builds a list for picking a column in a relation, with the text shown as
		/// "Tablename.ColumnName", for example "Person.PK_Person". Only current rows are read, so
		/// deleted columns are left out. It relies on the data set having a relation named
		/// "DwhTable-DwhColumn" to reach each column's table row.
		/// </summary>
		public DataTable CreateRelationComboTable()
		{
			var tbl = new DataTable();
			tbl.Columns.Add("PK_DwhColumn", typeof(Guid));
			tbl.Columns.Add("Name", typeof(string));
			foreach (var col in DT_DwhColumn.Select(null, null, DataViewRowState.CurrentRows))
			{
				var dr = tbl.NewRow();
				dr["PK_DwhColumn"] = col["PK_DwhColumn"];
				var tblRow = col.GetParentRow("DwhTable-DwhColumn");
				dr["Name"] = tblRow["Tablename"] + "." + col["ColumnName"];
				tbl.Rows.Add(dr);
			}
			return tbl;
		}


		/// <summary>
		/// Shows only the chosen package's tables in the default view and presets FK_DwhPackage, so
		/// new table rows join that package.
		/// </summary>
		public void SetToPackage(Guid PK_DwhPackage)
		{
			DT_DwhTable.DefaultView.RowFilter = "FK_DwhPackage = '" + PK_DwhPackage.ToString() + "'";
			DT_DwhTable.Columns["FK_DwhPackage"].DefaultValue = PK_DwhPackage;
		}

		/// <summary>
		/// Scopes all five child views of a table to the chosen table at once. Relations are scoped
		/// through FK_DwhTableFrom, so a relation is listed under the table it starts from.
		/// </summary>
		public void SetToTable(Guid PK_DwhTable)
		{
			DT_DwhColumn.DefaultView.RowFilter = "FK_DwhTable = '" + PK_DwhTable.ToString() + "'";
			DT_DwhColumn.Columns["FK_DwhTable"].DefaultValue = PK_DwhTable;
			DT_DwhTableRef.DefaultView.RowFilter = "FK_DwhTable = '" + PK_DwhTable.ToString() + "'";
			DT_DwhTableRef.Columns["FK_DwhTable"].DefaultValue = PK_DwhTable;
			DT_DwhAssertion.DefaultView.RowFilter = "FK_DwhTable = '" + PK_DwhTable.ToString() + "'";
			DT_DwhAssertion.Columns["FK_DwhTable"].DefaultValue = PK_DwhTable;
			DT_DwhTableIndex.DefaultView.RowFilter = "FK_DwhTable = '" + PK_DwhTable.ToString() + "'";
			DT_DwhTableIndex.Columns["FK_DwhTable"].DefaultValue = PK_DwhTable;
			DT_DwhTableRelation.DefaultView.RowFilter = "FK_DwhTableFrom = '" + PK_DwhTable.ToString() + "'";
			DT_DwhTableRelation.Columns["FK_DwhTableFrom"].DefaultValue = PK_DwhTable;
		}

		public void SetToIndex(Guid PK_DwhTableIndex)
		{
			DT_DwhTableIndexColumn.DefaultView.RowFilter = "FK_DwhTableIndex = '" + PK_DwhTableIndex.ToString() + "'";
			DT_DwhTableIndexColumn.Columns["FK_DwhTableIndex"].DefaultValue = PK_DwhTableIndex;
		}

		public void SetToRelation(Guid PK_DwhTableRelation)
		{
			DT_DwhTableRelationColumn.DefaultView.RowFilter = "FK_DwhTableRelation = '" + PK_DwhTableRelation.ToString() + "'";
			DT_DwhTableRelationColumn.Columns["FK_DwhTableRelation"].DefaultValue = PK_DwhTableRelation;
		}

		/// <summary>
		/// The SetTo* and SetTransformationTo* methods change only DefaultView filters and column
		/// defaults, not Select results, so the generate methods below still see every row.
		/// </summary>
		public void SetToTransformation(Guid PK_DwhTransformation)
		{
			DT_DwhTransformationProperty.DefaultView.RowFilter = "FK_DwhTransformation = '" + PK_DwhTransformation + "'";
			DT_DwhTransformationProperty.Columns["FK_DwhTransformation"].DefaultValue = PK_DwhTransformation;
		}

		/// <summary>
		/// This and SetTransformationToColumn share the same DefaultView, so the later call decides
		/// the filter, and AddTransformation reads the row count from that view.
		/// </summary>
		public void SetTransformationToTable(Guid FK_DwhTable)
		{
			DT_DwhTransformation.DefaultView.RowFilter = "FK_DwhTable = '" + FK_DwhTable + "'";
			DT_DwhTransformation.Columns["FK_DwhTable"].DefaultValue = FK_DwhTable;
		}

		public void SetTransformationToColumn(Guid FK_DwhColumn)
		{
			DT_DwhTransformation.DefaultView.RowFilter = "FK_DwhColumn = '" + FK_DwhColumn + "'";
			DT_DwhTransformation.Columns["FK_DwhColumn"].DefaultValue = FK_DwhColumn;
		}

		/// <summary>
		/// Returns the name of the first current column flagged IsPrimaryKey for the table, or null
		/// when none is flagged, for example before GenerateColumns has added the table's columns.
		/// </summary>
		private string GetPrimaryKeyColumn(Guid PK_DwhTable)
		{
			var rows = DT_DwhColumn.Select(string.Format("FK_DwhTable = '{0}' and IsPrimaryKey = true", PK_DwhTable), null, DataViewRowState.CurrentRows);
			if (rows.Any())
				return rows[0]["ColumnName"].ToString();
			else
				return null;
		}

		/// <summary>
		/// Undoes renaming by copying each current column's SourceColumn back into ColumnName.
		/// </summary>
		public void ResetTranslations(Guid PK_DwhTable)
		{
			var tblRow = DT_DwhTable.Rows.Find(PK_DwhTable);
			foreach (var dr in DT_DwhColumn.Select(string.Format("FK_DwhTable = '{0}'", PK_DwhTable), null, DataViewRowState.CurrentRows))
			{
				dr["ColumnName"] = dr["SourceColumn"];
			}
		}

		/// <summary>
		/// Index entry used by CreateTableDictionary: one table row plus its columns keyed by
		/// PK_DwhColumn.
		/// </summary>
		private class TableDictItem
		{
			public TableDictItem()
			{
				Columns = new Dictionary<Guid, DataRow>();
			}

			public Guid PK_DwhTable { get; set; }
			public DataRow TableRow { get; set; }
			public Dictionary<Guid, DataRow> Columns { get; set; }
		}

		/// <summary>
		/// Select() with no arguments returns no deleted rows, while the column loop skips deleted
		/// rows itself. Every remaining column must belong to a table that is still present, or the
		/// dict[pk] lookup throws KeyNotFoundException.
		/// </summary>
		private Dictionary<Guid, TableDictItem> CreateTableDictionary()
		{
			var dict = new Dictionary<Guid, TableDictItem>();
			foreach(DataRow dr in DT_DwhTable.Select())
			{
				var pk = (Guid)dr["PK_DwhTable"];
				dict.Add(pk, new TableDictItem { PK_DwhTable = pk, TableRow = dr });
			}
			foreach(DataRow dr in DT_DwhColumn.Rows)
			{
				if(dr.RowState == DataRowState.Deleted)
				{ }
				else
				{ 
					var pk = (Guid)dr["FK_DwhTable"];
					dict[pk].Columns.Add((Guid)dr["PK_DwhColumn"], dr);
				}
			}
			return dict;
		}

		/// <summary>
		/// Copies type, size and scale from each change row onto the matching column. dtChanges
		/// needs PK_DwhTable, PK_DwhColumn, typename, max_length and scale columns. The index is
		/// built once before the loop so that each change is two dictionary lookups instead of a
		/// search.
		/// </summary>
		public void ApplyColumnUpdates(DataTable dtChanges)
		{
			var dict = CreateTableDictionary();
			
			foreach (DataRow drChange in dtChanges.Rows)
			{
				var tblDict = dict[(Guid)drChange["PK_DwhTable"]];
				var col = tblDict.Columns[(Guid)drChange["PK_DwhColumn"]];
				col["ColumnType"] = drChange["typename"];	
				col["ColumnSize"] = drChange["max_length"];	
				col["ColumnScale"] = drChange["scale"];	
			}
		}

		/// <summary>
		/// Returns whatever the "DwhUpdateColumns" data access object yields for the filter. Its
		/// column names match what ApplyColumnUpdates reads.
		/// </summary>
		public DataTable GetColumnUpdates(string tableFilter)
		{
			IDataAccessObject daoColumnUpdates = getDataAccessObject("DwhUpdateColumns");
			var dtColumnUpdates = daoColumnUpdates.GetDaten(tableFilter);
			return dtColumnUpdates;
		}

		/// <summary>
		/// Renames every current column of the table to the localised text of its source name,
		/// taken from the localisation object named objectName; with no name it returns early and
		/// changes nothing. Example: "FK_Person" is stripped to "Person", translated, cleaned and
		/// prefixed again, giving "FK_" plus the cleaned text.
		/// </summary>
		public void UpdateTranslations(Guid PK_DwhTable, string objectName)
		{
			var tblRow = DT_DwhTable.Rows.Find(PK_DwhTable);
			if (string.IsNullOrEmpty(objectName)) return;

			LocObjectStoreLoader loader = new LocObjectStoreLoader();
			ILocObject locObject = loader.Load(objectName, null, defaultTranslationLanguage, eCLib.User.PK_Person, false, -1);
			
			foreach (var dr in DT_DwhColumn.Select(string.Format("FK_DwhTable = '{0}'", PK_DwhTable), null, DataViewRowState.CurrentRows))
			{
				var origColumnName = dr["SourceColumn"].ToString();
				bool pk = origColumnName.ToLower().StartsWith("pk_");
				bool fk = origColumnName.ToLower().StartsWith("fk_");

				// The prefix is cut off before lookup so that the text key is the bare name, and
				// it is put back after the translation.
				if (pk || fk) origColumnName = origColumnName.Substring(3);
				var translation = locObject.GetText(origColumnName, origColumnName);
				// These fixed names override the localised text whatever the lookup returned, for
				// example "Timestamp" always becomes "ChangeDate". Matching ignores case.
				if (string.Compare(origColumnName, "User", true) == 0) translation = "ChangedBy";
				if (string.Compare(origColumnName, "UserAnl", true) == 0) translation = "CreatedBy";
				if (string.Compare(origColumnName, "Timestamp", true) == 0) translation = "ChangeDate";
				if (string.Compare(origColumnName, "TimestampAnl", true) == 0) translation = "CreateDate";
				if (string.Compare(origColumnName, "Del", true) == 0) translation = "IsDeleted";
				
				if (string.IsNullOrWhiteSpace(translation)) translation = origColumnName;
				// Keeps only ASCII letters, digits and underscores, so "Created by" becomes
				// "Createdby" and accented letters are dropped.
				translation = Regex.Replace(translation, "[^0-9a-zA-Z_]", "");

				// The prefix is added only when it is missing, so a translation that already
				// starts with "pk_" in any case is kept as is.
				if (pk && !translation.ToLower().StartsWith("pk_")) translation = "PK_" + translation;
				if (fk && !translation.ToLower().StartsWith("fk_")) translation = "FK_" + translation;

				dr["ColumnName"] = translation;
			}
		}

		/// <summary>
		/// Adds one table per selected object unless a current table already uses the same
		/// SourceQuery in any package; such a match is added to ignoredRowsList instead. The order
		/// matters: GenerateColumns must run before GenerateReferences, because the references step
		/// reads the primary key flag set while columns are added.
		/// </summary>
		public void ImportObjects(Guid PK_DwhPackage, DataRow[] objects, List<DataRow> ignoredRowsList)
		{
			foreach (var dr in objects)
			{
				var ignore = DT_DwhTable.Select(string.Format("SourceQuery = '{0}'", dr["SourceQuery"].ToString()), null, DataViewRowState.CurrentRows).FirstOrDefault();
				if (ignore != null)
				{
					ignoredRowsList.Add(ignore);
				}
				else
				{

					var sourceQuery = dr["SourceQuery"].ToString();
					var sourceQueryType = (DwhBuild.SourceQueryType)dr["SourceQueryType"];
					var newRow = AddDwhTable(PK_DwhPackage, sourceQuery, sourceQueryType);
					GenerateColumns((Guid)newRow["PK_DwhTable"], sourceQuery, sourceQueryType);
					GenerateReferences((Guid)newRow["PK_DwhTable"], sourceQuery, sourceQueryType);
				}
			}
		}

		/// <summary>
		/// Brings the table's source references in line with what "DwhGenerateReferences" returns.
		/// Existing references that are no longer returned are deleted. Returned ones that are
		/// missing are added, and existing matches are left untouched.
		/// </summary>
		public void GenerateReferences(Guid PK_DwhTable, string sourceQuery, DwhBuild.SourceQueryType sourceQueryType)
		{
			IDataAccessObject daoRefs = getDataAccessObject("DwhGenerateReferences");
			var refs = daoRefs.GetDaten(sourceQuery, ((byte)sourceQueryType).ToString());

			string matchFilter = string.Format("FK_DwhTable = '{0}'", PK_DwhTable);
			var matchRows = DT_DwhTableRef.Select(matchFilter, null, DataViewRowState.CurrentRows);
			foreach (var dr in matchRows)
			{
				bool exists = refs.Select("SourceObject = '" + dr["SourceObject"].ToString() + "' and SourceObjectType = '" + dr["SourceObjectType"].ToString() + "'").Any();
				if (!exists) dr.Delete();
			}

			foreach (DataRow dr in refs.Rows)
			{
				string matchFilter2 = string.Format("FK_DwhTable = '{0}' and SourceObject = '{1}' and SourceObjectType = '{2}'", PK_DwhTable, dr["SourceObject"].ToString(), dr["SourceObjectType"].ToString());
				var matchRow = DT_DwhTableRef.Select(matchFilter2, null, DataViewRowState.CurrentRows).FirstOrDefault();
				if (matchRow == null)
				{
					string recalcField = null;
					// Only a table-type source that references itself gets a recalculation field.
					// It is the primary key column with a "t." prefix, for example "t.PK_Person",
					// and stays null when no key column is flagged.
					if (dr["SourceObject"].ToString() == sourceQuery && sourceQueryType == DwhBuild.SourceQueryType.Table)
					{
						var pkCol = GetPrimaryKeyColumn(PK_DwhTable);
						if (pkCol != null) recalcField = "t." + pkCol;
					}
					matchRow = AddDwhTableRef(PK_DwhTable, dr["SourceObject"].ToString(), dr["SourceObjectType"].ToString(), (int)dr["SourceObjectOrder"], recalcField);
				}
			}
		}

		/// <summary>
		/// Creates relations from the table's FK_ columns to tables found by name. In a DataTable
		/// filter, LIKE treats only * and % as wildcards, so 'FK_*' matches names that begin with
		/// the literal "FK_".
		/// </summary>
		public void GenerateRelations(Guid PK_DwhTable)
		{
			var tblRow = DT_DwhTable.Rows.Find(PK_DwhTable);

			var cols = DT_DwhColumn.Select(string.Format("FK_DwhTable = '{0}' and ColumnName like 'FK_*'", PK_DwhTable), null, DataViewRowState.CurrentRows);
			foreach (var col in cols)
			{
				var colName = col["ColumnName"].ToString();
				var referenceName = colName.Substring(3);
				var referenceColName = referenceName;

				// With an underscore after the prefix the text splits into table and role.
				// "FK_Person_Owner" gives table "Person" and role "Owner", and "FK_A_B_C" gives
				// table "A" and role "C". Without one, "FK_Person" uses "Person" for both.
				if (referenceName.IndexOf("_") > 0)
				{
					referenceColName = referenceName.Substring(referenceName.LastIndexOf("_") + 1);
					referenceName = referenceName.Substring(0, referenceName.IndexOf("_"));
				}

				var referenceTableRow = DT_DwhTable.Select(string.Format("Tablename = '{0}'", referenceName), null, DataViewRowState.CurrentRows).FirstOrDefault();
				if (referenceTableRow != null)
				{
					// A relation is made only when the target table has a column named PK_ plus
					// the table name. A relation name already in use anywhere blocks a new one, so
					// each table and role pair yields at most one relation.
					var referencePK = DT_DwhColumn.Select(string.Format("FK_DwhTable = '{0}' and ColumnName like 'PK_{1}'", referenceTableRow["PK_DwhTable"], referenceName), null, DataViewRowState.CurrentRows).FirstOrDefault();
					if (referencePK != null)
					{
						var relationName = tblRow["Tablename"] + "_" + referenceColName;
						if (! DT_DwhTableRelation.Select(string.Format("RelationName = '{0}'", relationName), null, DataViewRowState.CurrentRows).Any())
							AddDwhTableRelation(relationName, PK_DwhTable, (Guid)referenceTableRow["PK_DwhTable"], new Guid[] { (Guid)col["PK_DwhColumn"] }, new Guid[] { (Guid)referencePK["PK_DwhColumn"] });
					}
				}
			}
		}

		/// <summary>
		/// Brings the table's columns in line with what "DwhGenerateColumns" returns. Source
		/// columns that have gone away are only marked IsExcluded and never deleted, so their
		/// settings are kept. New columns are added, and every returned column gets its ColumnOrder
		/// from column_id.
		/// </summary>
		public void GenerateColumns(Guid PK_DwhTable, string sourceQuery, DwhBuild.SourceQueryType sourceQueryType)
		{
			IDataAccessObject daoColumns = getDataAccessObject("DwhGenerateColumns");
			var cols = daoColumns.GetDaten(sourceQuery, ((byte)sourceQueryType).ToString());

			string matchFilter = string.Format("FK_DwhTable = '{0}'", PK_DwhTable);
			var matchRows = DT_DwhColumn.Select(matchFilter, null, DataViewRowState.CurrentRows);
			foreach (var col in matchRows)
			{
				if (cols.Select(string.Format("name = '{0}'", col["SourceColumn"])).Any() == false)
					if (! (bool)col["IsExcluded"]) col["IsExcluded"] = true;
			}


			foreach (DataRow dr in cols.Rows)
			{
				string matchFilter2 = string.Format("FK_DwhTable = '{0}' and SourceColumn = '{1}'", PK_DwhTable, dr["name"].ToString());
				var matchRow = DT_DwhColumn.Select(matchFilter2, null, DataViewRowState.CurrentRows).FirstOrDefault();
				if (matchRow == null)
				{
					string typename = dr["typename"].ToString();
					int maxLen = ConvertEx.ToInt32(dr["max_length"]);
					int scale = ConvertEx.ToInt32(dr["scale"]);
					matchRow = AddDwhColumn(PK_DwhTable, dr["name"].ToString(), typename, maxLen, scale);
				}
				matchRow["ColumnOrder"] = dr["column_id"];
			}
		}

		/// <summary>
		/// Maps a .NET column type to a SQL type name and gives an empty string for any type not
		/// listed.
		/// </summary>
		private string ConvertNetTypeToColumnType(DataColumn column)
		{
			if (column.DataType == typeof(bool)) return "bit";
			else if (column.DataType == typeof(byte)) return "tinyint";
			else if (column.DataType == typeof(Int16)) return "smallint";
			else if (column.DataType == typeof(Int16)) return "smallint";
			else if (column.DataType == typeof(DateTime)) return "datetime";
			else if (column.DataType == typeof(TimeSpan)) return "time";
			else if (column.DataType == typeof(decimal)) return "decimal";
			else if (column.DataType == typeof(double)) return "float";
			else if (column.DataType == typeof(Int32)) return "int";
			else if (column.DataType == typeof(Int64)) return "bigint";
			else if (column.DataType == typeof(Guid)) return "uniqueidentifier";
			else if (column.DataType == typeof(string)) return "nvarchar";
			else if (column.DataType == typeof(byte[])) return "varbinary";
			else return "";
		}

		/// <summary>
		/// New tables take the source query as their name. CreateSourceObject is true for every
		/// query type except Table.
		/// </summary>
		public DataRow AddDwhTable(Guid PK_DwhPackage, string sourceQuery, DwhBuild.SourceQueryType sourceQueryType)
		{
			var dr = DT_DwhTable.NewRow();
			dr["FK_DwhPackage"] = PK_DwhPackage;
			dr["Tablename"] = sourceQuery;
			dr["SourceQuery"] = sourceQuery;
			dr["SourceQueryType"] = sourceQueryType;
			dr["CreateSourceObject"] = !(sourceQueryType == DwhBuild.SourceQueryType.Table);

			// The translation object name drops the fixed six-character prefix checked here, then
			// anything from an "@" after the first character. For example, "Person@x" becomes
			// "Person".
			string transObj = sourceQuery;
			if (transObj.StartsWith("eCert_")) transObj = transObj.Substring(6);
			int pos = transObj.IndexOf("@");
			if (pos > 0) transObj = transObj.Substring(0, pos);
			dr["TranslationObject"] = transObj;

			DT_DwhTable.Rows.Add(dr);

			return dr;
		}

		/// <summary>
		/// The relation row is added before its column rows, because each column row copies the key
		/// the new relation row holds after Rows.Add. Both arrays are read at each index i, so
		/// FK_DwhColumnTo must be at least as long as FK_DwhColumnFrom.
		/// </summary>
		public DataRow AddDwhTableRelation(string name, Guid PK_DwhTableFrom, Guid PK_DwhTableTo, Guid[] FK_DwhColumnFrom, Guid[] FK_DwhColumnTo)
		{
			var dr = DT_DwhTableRelation.NewRow();
			dr["FK_DwhTableFrom"] = PK_DwhTableFrom;
			dr["FK_DwhTableTo"] = PK_DwhTableTo;
			dr["RelationName"] = name;
			DT_DwhTableRelation.Rows.Add(dr);

			for(int i = 0; i < FK_DwhColumnFrom.Length; i++)
			{
				var drCol = DT_DwhTableRelationColumn.NewRow();
				drCol["FK_DwhTableRelation"] = dr["PK_DwhTableRelation"];
				drCol["FK_DwhColumnFrom"] = FK_DwhColumnFrom[i];
				drCol["FK_DwhColumnTo"] = FK_DwhColumnTo[i];
				DT_DwhTableRelationColumn.Rows.Add(drCol);
			}

			return dr;
		}

		public DataRow AddDwhTableRef(Guid PK_DwhTable, string sourceObject, string sourceObjectType, int sourceObjectOrder, string recalcField)
		{
			var dr = DT_DwhTableRef.NewRow();
			dr["FK_DwhTable"] = PK_DwhTable;
			dr["SourceObject"] = sourceObject;
			dr["SourceObjectType"] = sourceObjectType;
			dr["SourceObjectOrder"] = sourceObjectOrder;
			dr["RecalcField"] = recalcField;
			DT_DwhTableRef.Rows.Add(dr);

			return dr;
		}

		/// <summary>
		/// Only the table's first column whose source name starts with "PK_" becomes the primary
		/// key; later ones keep the default false. The check counts only columns already added, so
		/// it depends on the order columns arrive in.
		/// </summary>
		public DataRow AddDwhColumn(Guid PK_DwhTable, string sourceColumn, string typename, int maxLen, int scale)
		{
			var dr = DT_DwhColumn.NewRow();
			dr["FK_DwhTable"] = PK_DwhTable;
			dr["ColumnName"] = sourceColumn;
			dr["ColumnType"] = typename;
			dr["ColumnSize"] = maxLen;
			dr["ColumnScale"] = scale;
			dr["SourceColumn"] = sourceColumn;

			if (!string.IsNullOrEmpty(sourceColumn) && sourceColumn.StartsWith("PK_"))
			{
				var pkrows = DT_DwhColumn.Select(string.Format("FK_DwhTable = '{0}' and IsPrimaryKey = true", PK_DwhTable), null, DataViewRowState.CurrentRows);
				if (pkrows.Length == 0)
					dr["IsPrimaryKey"] = true;
			}

			DT_DwhColumn.Rows.Add(dr);

			return dr;
		}

		/// <summary>
		/// Renumbers columns in ColumnOrder order. With no start column every column is renumbered
		/// from orderValue. With a start column, only the columns after it are renumbered, while
		/// the start column and the ones before it keep their values. Example: A0, B1, C2, D3 with
		/// start B and orderValue 5 give C5 and D6.
		/// </summary>
		public void ReorderColumns(Guid FK_DwhTable, Guid? PK_DwhColumnStart, int orderValue = 0)
		{
			var drs = DT_DwhColumn.Select(string.Format("FK_DwhTable = '{0}'", FK_DwhTable), "ColumnOrder", DataViewRowState.CurrentRows);

			bool allways = PK_DwhColumnStart == null;

			for (int i = 0; i < drs.Length; i++)
			{
				var pk = (Guid)drs[i]["PK_DwhColumn"];
				if (PK_DwhColumnStart != null && PK_DwhColumnStart.Value == pk)
					allways = true;
				else
				{
					if (allways)
					{
						drs[i]["ColumnOrder"] = orderValue;
						orderValue++;
					}
				}
			}
		}

		/// <summary>
		/// Adds a transformation row and one property row for each property of the catalogue entry,
		/// filling in values only for names found in properties. It then copies the result onto the
		/// column or table, based on the current DefaultView of the transformation table. A view
		/// count of zero clears the field.
		/// </summary>
		public DataRow AddTransformation(Guid? FK_DwhTable, Guid? FK_DwhColumn, string transformationName, Dictionary<string, string> properties = null)
		{
			var drTrans = DT_DwhTransformation.NewRow();
			drTrans["FK_DwhTable"] = FK_DwhTable.ToDBValue();
			drTrans["FK_DwhColumn"] = FK_DwhColumn.ToDBValue();
			drTrans["Transformation"] = transformationName;
			DT_DwhTransformation.Rows.Add(drTrans);

			var transformation = transformations[transformationName];
			foreach (var prop in transformation.Properties)
			{
				var drProp = DT_DwhTransformationProperty.NewRow();
				drProp["FK_DwhTransformation"] = drTrans["PK_DwhTransformation"];
				drProp["Property"] = prop.Name;
				DT_DwhTransformationProperty.Rows.Add(drProp);

				if (properties != null && properties.ContainsKey(prop.Name))
				{
					drProp["Value"] = properties[prop.Name];
				}
			}

			if (FK_DwhColumn != null)
			{
				if (DT_DwhTransformation.DefaultView.Count == 0)
					DT_DwhColumn.Rows.Find(FK_DwhColumn.Value)["Transformation"] = null;
				else
				{
					DT_DwhColumn.Rows.Find(FK_DwhColumn.Value)["Transformation"] = transformationName;
					string targetType = GetTransformationType(transformationName);
					// Splits a sized target type. "nvarchar(255)" sets ColumnType "nvarchar" and
					// ColumnSize "255", a size of "max" becomes "0", and an unsized type such as
					// "date" sets only ColumnType.
					if (targetType.IndexOf("(") > 0)
					{
						DT_DwhColumn.Rows.Find(FK_DwhColumn.Value)["ColumnType"] = targetType.Substring(0, targetType.IndexOf("("));
						string targetSize = targetType.Substring(targetType.IndexOf("(") + 1).Replace(")", "");
						if (targetSize == "max") targetSize = "0";
						DT_DwhColumn.Rows.Find(FK_DwhColumn.Value)["ColumnSize"] = targetSize;
					}
					else
						DT_DwhColumn.Rows.Find(FK_DwhColumn.Value)["ColumnType"] = targetType;
				}
			}

			if (FK_DwhTable != null)
			{
				if (DT_DwhTransformation.DefaultView.Count == 0)
					DT_DwhTable.Rows.Find(FK_DwhTable.Value)["Transformation"] = null;
				else
					DT_DwhTable.Rows.Find(FK_DwhTable.Value)["Transformation"] = DT_DwhTransformation.DefaultView[0]["Transformation"].ToString();
			}

			return drTrans;
		}

		public string GetTransformationType(string transformationName)
		{
			return transformations[transformationName].TargetType;
		}

		/// <summary>
		/// Saves parent tables before their children, with modules, packages and tables first and
		/// then columns, references, indexes, relations and transformations, all in one
		/// transaction. Any failure rolls back the whole save and rethrows the error to the caller.
		/// </summary>
		public void Update()
		{
			IDataAccessObject daoModule = getDataAccessObject(STR_DwhModule, true);
			IDataAccessObject daoModulePack = getDataAccessObject(STR_DwhModulePackage, true);
			IDataAccessObject daoPack = getDataAccessObject(STR_DwhPackage, true);
			IDataAccessObject daoTable = getDataAccessObject(STR_DwhTable, true);
			IDataAccessObject daoIndex = getDataAccessObject(STR_DwhTableIndex, true);
			IDataAccessObject daoIndexCol = getDataAccessObject(STR_DwhTableIndexColumn, true);
			IDataAccessObject daoAss = getDataAccessObject(STR_DwhAssertion, true);
			IDataAccessObject daoRef = getDataAccessObject(STR_DwhTableRef, true);
			IDataAccessObject daoRelation = getDataAccessObject(STR_DwhTableRelation, true);
			IDataAccessObject daoRelationCol = getDataAccessObject(STR_DwhTableRelationColumn, true);
			IDataAccessObject daoColumn = getDataAccessObject(STR_DwhColumn, true);
			IDataAccessObject daoTrans = getDataAccessObject(STR_DwhTransformation, true);
			IDataAccessObject daoTransProp = getDataAccessObject(STR_DwhTransformationProperty, true);

			try
			{
				BeginnTran();
				daoModule.Update(DT_DwhModule);
				daoPack.Update(DT_DwhPackage);
				daoModulePack.Update(DT_DwhModulePackage);
				daoTable.Update(DT_DwhTable);
				daoColumn.Update(DT_DwhColumn);
				daoAss.Update(DT_DwhAssertion);
				daoRef.Update(DT_DwhTableRef);
				daoIndex.Update(DT_DwhTableIndex);
				daoIndexCol.Update(DT_DwhTableIndexColumn);
				daoRelation.Update(DT_DwhTableRelation);
				daoRelationCol.Update(DT_DwhTableRelationColumn);
				daoTrans.Update(DT_DwhTransformation);
				daoTransProp.Update(DT_DwhTransformationProperty);
				CommitTran();
			}
			catch 
			{
				RollBackTran();
				throw;
			}
		}
	}
}
