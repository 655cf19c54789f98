/*
 * Reads and writes saved web-grid layouts. Each layout is one master row per grid and page context
 * in GridEinstellungenWeb, with its column rows in GridEinstellungenWebSpalten; the class also has
 * user-scoped variants of both tables and three helper tables built in memory for editing forms.
 * The Get methods fill DsDaten through addDsTable. DbToObject turns a master row and its column
 * rows into a GridEinstellungenWebObject, while WriteObjectToDb and DeleteObjectFromDb go the
 * other way and then call Update or UpdateDelete, which push both tables inside one transaction.
 * Editing modes are stored as Type 0, 1 or 2 and translated by ModeToDbType and DbTypeToMode.
 * GetMetaDaten builds the list of editing modes the current user may choose.
 */
namespace Midetec.eCLib.GridEinstellungenWeb
{
	using System;
	using System.Data;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Linq;
	using Midetec.Core;
	using Midetec.Core.Data;

	/// <summary>Die Klasse GridEinstellungenWeb.</summary>
	public class GridEinstellungenWeb : eCDataLib, ValnoVio.eCInterfaces.IDataLib
	{
		#region Konstante
		/// <summary>Dataset  GridEinstellungenWeb</summary>
		public const string _GridEinstellungenWeb = "GridEinstellungenWeb";
		/// <summary>Dataset  GridEinstellungenWebUser </summary>
		public const string _GridEinstellungenWebUser = "GridEinstellungenWebUser";
		/// <summary>Dataset  GridEinstellungenWebSpalten </summary>
		public const string _GridEinstellungenWebSpalten = "GridEinstellungenWebSpalten";
		/// <summary>Dataset  GridEinstellungenWebSpaltenUser </summary>
		public const string _GridEinstellungenWebSpaltenUser = "GridEinstellungenWebSpaltenUser";
		/// <summary>Dataset  GridEinstellungenRepeater </summary>
		public const string _GridEinstellungenRepeater = "GridEinstellungenRepeater";
		/// <summary> Page Settings  </summary>
		public const string _GridEinstellungenPaging = "GridEinstellungenPaging";
		/// <summary> Data Settings </summary>
		public const string _GridEinstellungenData = "GridEinstellungenData";
		#endregion

		/// <summary>
		/// Editing scopes for a grid layout. The numeric values are the keys GetMetaDaten looks up
		/// in the mode lookup table, while the database column Type stores 0 to 2 instead (see
		/// ModeToDbType).
		/// </summary>
		public enum GridEinstellungenWebEditingModeEnum
		{
			/// <summary>
			/// NotSet has no database value: ModeToDbType returns null for it, and DbTypeToMode
			/// falls back to it for any unknown Type.
			/// </summary>
			NotSet = -1,
			User = 3142194,
			Global = 3142195,
			Admin = 3142196
		};

		/// <summary>
		/// Static, so one meta dataset is shared by every instance of this class through _DsMeta.
		/// </summary>
		private static DataSet _dsMeta;
		protected override DataSet _DsMeta { get { return _dsMeta; } set { _dsMeta = value; } }
		/// <summary>
		/// Loads the editing-mode lookup table and trims it to the modes the current user may pick.
		/// Admin is removed unless the user is a system admin, and Global is removed unless the
		/// GlobalSettings attribute of BenutzereinstellungenWeb is both visible and enabled.
		/// Rows.Find needs the table to be keyed by the enum's numeric values.
		/// </summary>
		public override void GetMetaDaten()
		{
			DataSet ds =  DsMeta = new DataSet();

			DataTable dt = GetHilfsDaten("GridEinstellungenWebEditingMode", StDeletedRow.Show);
			ds.Tables.Add(dt);

			if (!BusinessLayerBase.BusinessBaseObject.Ticket.User.IsSystemAdmin
				&& dt.Rows.Find((int)GridEinstellungenWebEditingModeEnum.Admin) != null)
					dt.Rows.Find((int)GridEinstellungenWebEditingModeEnum.Admin).Delete();
			// #22144 - remove Global-Item
			if ((!AttributIsVisible("BenutzereinstellungenWeb", "GlobalSettings")
				|| !AttributIsEnabled("BenutzereinstellungenWeb", "GlobalSettings"))
				&& dt.Rows.Find((int)GridEinstellungenWebEditingModeEnum.Global) != null)
				dt.Rows.Find((int)GridEinstellungenWebEditingModeEnum.Global).Delete();

			// Delete only marks unchanged rows as Deleted; AcceptChanges then removes them from
			// the table, so readers of the list no longer see the trimmed modes.
			dt.AcceptChanges();

		}
		#region Property for Datatables
		/// <summary>
		/// Each of these table properties returns null until a table of that name has been added to
		/// DsDaten.
		/// </summary>
		public DataTable DtGridEinstellungenWeb
		{
			get
			{
				return DsDaten.Tables[_GridEinstellungenWeb];
			}
		}
		public DataTable DtGridEinstellungenWebUser
		{
			get
			{
				return DsDaten.Tables[_GridEinstellungenWebUser];
			}
		}


		public DataTable DtGridEinstellungenWebSpalten
		{
			get
			{
				return DsDaten.Tables[_GridEinstellungenWebSpalten];
			}
		}
		public DataTable DtGridEinstellungenWebSpaltenUser
		{
			get
			{
				return DsDaten.Tables[_GridEinstellungenWebSpaltenUser];
			}
		}

		public DataTable DtGridEinstellungenRepeater
		{
			get
			{
				return DsDaten.Tables[_GridEinstellungenRepeater];
			}
		}

		public DataTable DtGridEinstellungenPaging
		{
			get
			{
				return DsDaten.Tables[_GridEinstellungenPaging];
			}
		}

		public DataTable DtGridEinstellungenData
		{
			get
			{
				return DsDaten.Tables[_GridEinstellungenData];
			}
		}

		public bool DeleteButtonEnabled { get; set; }

		void ValnoVio.eCInterfaces.IDataLib.GetDaten(string[] param)
		{
		}
		#endregion Property for Datatables

		// Hole Daten
		public void GetDaten(Guid pk_GridEinstellungenWeb)
		{
			// 1. Daten abholen
			DataTable dtWeb = this.addDsTable(_GridEinstellungenWeb, pk_GridEinstellungenWeb.ToString());
			// The column table is requested with the same key as the master table, so the two
			// tables stay paired for DbToObject.
			DataTable dtSp = this.addDsTable(_GridEinstellungenWebSpalten, pk_GridEinstellungenWeb.ToString());
		}

		// Hole Daten nach Benutzer....
		public void GetDatenUser(Guid FK_PageZuContext)
		{
			// These are the user-scoped tables keyed by page context;
			// GridEinstellungenWebObjectStore.LoadCurrent reads them and clears them afterwards.
			DataTable dtWeb = this.addDsTable(_GridEinstellungenWebUser, FK_PageZuContext.ToString());
			DataTable dtSp = this.addDsTable(_GridEinstellungenWebSpaltenUser, FK_PageZuContext.ToString());
		}

		// Hole Daten nach Grid und Modus....
		public void GetDatenForGridMode(Guid FK_PageZuContext, string gridid, GridEinstellungenWebEditingModeEnum mode)
		{
			// 1. Daten abholen
			DataTable dtWeb = this.addDsTable(_GridEinstellungenWeb, null, FK_PageZuContext.ToString(), gridid, ModeToDbType(mode).ToString());
			// Both tables are requested by page context, grid id and the numeric Type for the
			// mode, e.g. Global passes "1".
			DataTable dtSp = this.addDsTable(_GridEinstellungenWebSpalten, null, FK_PageZuContext.ToString(), gridid, ModeToDbType(mode).ToString());
		}

		/// <summary>
		/// Builds an object from one master row and its column rows. A repeated ColumnName makes
		/// Columns.Add throw.
		/// </summary>
		public GridEinstellungenWebObject DbToObject(DataRow dataRowGrid, DataRow[] drsColumns)
		{
			GridEinstellungenWebObject gsObject = new GridEinstellungenWebObject((string)dataRowGrid["GridId"], (Guid)dataRowGrid["FK_PageZuContext"]);
			gsObject.ID = (Guid)dataRowGrid["PK_GridEinstellungenWeb"];
			gsObject.PageSize = dataRowGrid.FieldI<int?>("PageSize");
			gsObject.TimeStamp = (DateTime)dataRowGrid["TimeStamp"];
			// Convert.ToInt32 accepts whatever numeric type the Type column holds, where a direct
			// cast from object would need the exact boxed type.
			gsObject.Type = Convert.ToInt32(dataRowGrid["Type"]);

			// Columns get Sort 0, 1, 2 … in the order of drsColumns rather than the stored Sort
			// value, so the caller must pass them already sorted.
			int sort = 0;
			foreach (DataRow dataRowColumn in drsColumns)
			{
				GridColumnSettings gridColumn = new GridColumnSettings((string)dataRowColumn["ColumnName"]);
				gridColumn.ID = (Guid)dataRowColumn["PK_GridEinstellungenWebSpalten"];
				gridColumn.Visible = (bool)dataRowColumn["Visible"];
				gridColumn.Sort = sort++;
				gridColumn.Width = (int)dataRowColumn["Width"];
				gsObject.Columns.Add(gridColumn.Name, gridColumn);
			}

			return gsObject;
		}

		#region Write
		/// <summary>
		/// Persists an object under the given mode; NotSet maps to null and returns without writing
		/// anything. An object without an ID is treated as new: it gets a comb GUID and its Type is
		/// set from the mode (e.g. User stores Type 2). An existing object must already carry the
		/// matching Type.
		/// </summary>
		public void WriteObjectToDb(GridEinstellungenWebObject gsObject, GridEinstellungenWebEditingModeEnum mode)
		{
			int? gridmode = ModeToDbType(mode);
			if (gridmode == null) return;

			if (gsObject.ID == Guid.Empty)
			{
				gsObject.ID = GuidEx.NewCombGuid();
				gsObject.Type = (int)gridmode;
			}
			Debug.Assert(gsObject.Type == (int)gridmode, "Type Issue. stop.");

			// Requests the master and column rows for this ID, so Rows.Find below can locate
			// existing rows and update them instead of adding new ones.
			DataTable dt = this.addDsTable(_GridEinstellungenWeb, gsObject.ID.ToString());

			// 2. Datensätze in Dataset
			
			DataTable dtSp = this.addDsTable(_GridEinstellungenWebSpalten, gsObject.ID.ToString());
			DataRow drMaster = DtGridEinstellungenWeb.Rows.Find(gsObject.ID);
			if (drMaster == null) drMaster = this.newRow(DtGridEinstellungenWeb);

			// 3. Werte aus Objekt in Dataset
			drMaster["GridId"] = gsObject.Gridid;
			drMaster["PK_GridEinstellungenWeb"] = gsObject.ID;
			drMaster["FK_PageZuContext"] = gsObject.FK_PageZuContext;
			drMaster["PageSize"] = gsObject.PageSize ?? (object)DBNull.Value;
			drMaster["Type"] = gsObject.Type;

			// Unchanged inherited columns get no rows of their own. A changed inherited column has
			// an empty ID from loading, so it receives a fresh ID and is stored as a new row.
			foreach (GridColumnSettings column in gsObject.Columns.Values)
			{
				if (column.Inherited && !column.IsDirty)
					continue;

				if (column.ID == Guid.Empty)
				{
					column.ID = GuidEx.NewCombGuid();
				}

				DataRow drChild = DtGridEinstellungenWebSpalten.Rows.Find(column.ID);
				if (drChild == null)
				{
					drChild = this.newRow(DtGridEinstellungenWebSpalten);
				}
                
				drChild["ColumnName"] = column.Name;
				drChild["PK_GridEinstellungenWebSpalten"] = column.ID;
				drChild["FK_GridEinstellungenWeb"] = gsObject.ID;
				drChild["Visible"] = column.Visible;
				drChild["Sort"] = column.Sort;
				drChild["Width"] = column.Width;
			}

			// Any column row whose key is no longer among the object's column IDs is deleted. The
			// loop walks backwards so that a row leaving the collection on Delete does not shift
			// rows still to be visited.
			for (int i = DtGridEinstellungenWebSpalten.Rows.Count - 1; i >= 0; i--)
			{
				DataRow drColumn = DtGridEinstellungenWebSpalten.Rows[i];
				// 'Alle' bis auf die gelöschten
				if (gsObject.Columns.Values.Any(c => ((GridColumnSettings)c).ID == (Guid)drColumn["PK_GridEinstellungenWebSpalten"])) continue;
				drColumn.Delete();
			}
			this.Update();
		}

		/// <summary>
		/// Deletes a stored object together with all of its column rows; an object that was never
		/// stored (empty ID) is left alone.
		/// </summary>
		public void DeleteObjectFromDb(GridEinstellungenWebObject gsObject)
		{
			if (gsObject.ID == Guid.Empty)
			{
				Debug.Assert(gsObject.ID == Guid.Empty, "No ID, No deleting.");
				return;
			}

			DataTable dt = this.addDsTable(_GridEinstellungenWeb, gsObject.ID.ToString());

			// 2. Datensätze in Dataset
			DataTable dtSp = this.addDsTable(_GridEinstellungenWebSpalten, gsObject.ID.ToString());

			for (int i = DtGridEinstellungenWebSpalten.Rows.Count - 1; i >= 0; i--)
			{
				DataRow drColumn = DtGridEinstellungenWebSpalten.Rows[i];
				drColumn.Delete();
			}

			for (int i = DtGridEinstellungenWeb.Rows.Count - 1; i >= 0; i--)
			{
				DataRow drMaster = DtGridEinstellungenWeb.Rows[i];
				drMaster.Delete();
			}

			this.UpdateDelete();
		}

		/// <summary>
		/// Maps a mode to the Type column: Admin 0, Global 1, User 2; NotSet and any other value
		/// give null. DbTypeToMode is the inverse and yields NotSet for any Type outside 0 to 2.
		/// </summary>
		public int? ModeToDbType(GridEinstellungenWebEditingModeEnum mode)
		{
			if (mode == GridEinstellungenWebEditingModeEnum.Admin) return 0;
			else if (mode == GridEinstellungenWebEditingModeEnum.Global) return 1;
			else if (mode == GridEinstellungenWebEditingModeEnum.User) return 2;
			return null;
		}
		public GridEinstellungenWebEditingModeEnum DbTypeToMode(int type)
		{
			if (type == 0) return GridEinstellungenWebEditingModeEnum.Admin;
			else if (type == 1) return GridEinstellungenWebEditingModeEnum.Global;
			else if (type == 2) return GridEinstellungenWebEditingModeEnum.User;
			return GridEinstellungenWebEditingModeEnum.NotSet;
		}





		// This method adds an empty GridEinstellungenRepeater DataTable
		public void GetEmptyDataTableRepeater()
		{
			// Builds an in-memory column list for editing a layout; Update writes only the two
			// layout tables, so this table is never saved.
			DataTable dt = new DataTable(_GridEinstellungenRepeater);
			dt.AddColumn("Name", typeof(string));
			dt.AddColumn("Text", typeof(string));
			dt.AddColumn("Visible", typeof(bool));
			dt.AddColumn("Sort", typeof(Int32));
			dt.AddColumn("Width", typeof(Int32));
			dt.AddColumn("IsDirty", typeof(Boolean));
			dt.AddColumn("AllowOnlyWidthChange", typeof(Boolean));

			// A DataSet rejects two tables with the same name, so an earlier copy is removed
			// before the new one is added.
			if (DsDaten.Tables.Contains(_GridEinstellungenRepeater)) DsDaten.Tables.Remove(_GridEinstellungenRepeater);
			this.addDsTable(dt);
		}

		// This method adds an empty DataTable
		public void GetEmptyDataTablePaging()
		{
			DataTable dt = new DataTable(_GridEinstellungenPaging);
			dt.AddColumn("Name", typeof(string));
			dt.AddColumn("Text", typeof(int));
			
			if (DsDaten.Tables.Contains(_GridEinstellungenPaging)) DsDaten.Tables.Remove(_GridEinstellungenPaging);
			this.addDsTable(dt);
		}

		// This method adds a DataTable with one empty row
		public void GetEmptyDataTableData()
		{
			DataTable dt = new DataTable(_GridEinstellungenData);
			dt.AddColumn("SettingsMode", typeof(int));
			dt.AddColumn("PageSize", typeof(int));
			dt.AddColumn("Width", typeof(int));
			dt.AddColumn("ActiveElement", typeof(string));

			if (DsDaten.Tables.Contains(_GridEinstellungenData)) DsDaten.Tables.Remove(_GridEinstellungenData);
			// Seeds the single row that the Data* properties below read and write through Rows[0].
			dt.Rows.Add(dt.NewRow());
			this.addDsTable(dt);
		}

		#region DataTable GridEinstellungenData
		/// <summary>
		/// These properties need GetEmptyDataTableData to have run first; without the table or its
		/// row they fail.
		/// </summary>
		public GridEinstellungenWebEditingModeEnum DataSettingsMode
		{
			get { return (GridEinstellungenWebEditingModeEnum)DtGridEinstellungenData.Rows[0].FieldI<int>("SettingsMode"); }
			set { DtGridEinstellungenData.Rows[0]["SettingsMode"] = (int)value; }
		}

		public int? DataPageSize
		{
			get { return DtGridEinstellungenData.Rows[0].FieldI<int?>("PageSize"); }
			set { DtGridEinstellungenData.Rows[0]["PageSize"] = value ?? (object)DBNull.Value; }
		}

		public int? DataWidth
		{
			get { return DtGridEinstellungenData.Rows[0].FieldI<int?>("Width"); }
			set { DtGridEinstellungenData.Rows[0]["Width"] = value ?? (object)DBNull.Value; }
		}

		public string DataActiveElement
		{
			get { return DtGridEinstellungenData.Rows[0].FieldI<string>("ActiveElement"); }
			set { DtGridEinstellungenData.Rows[0]["ActiveElement"] = value; }
		}
		#endregion
		#endregion Write


		#region Update

		/// <summary>
		/// Master before child, so new column rows are inserted after the master row they refer to
		/// through FK_GridEinstellungenWeb. A failure in either table rolls both back and is
		/// rethrown.
		/// </summary>
		public void Update()
		{
			IDataAccessLayerBase.IDataAccessObject daoMaster = this.getDataAccessObject(_GridEinstellungenWeb, true);
			IDataAccessLayerBase.IDataAccessObject daoChild = this.getDataAccessObject(_GridEinstellungenWebSpalten, true);
			try
			{
				this.BeginnTran();

				// master
				daoMaster.Update(DtGridEinstellungenWeb);

				// child
				daoChild.Update(DtGridEinstellungenWebSpalten);

				this.CommitTran();
			}
			catch
			{
				this.RollBackTran();
				throw;
			}
		}

		// child, master
		public void UpdateDelete()
		{
			// Reverse order of Update: deleted column rows reach the database before their master
			// row.
			IDataAccessLayerBase.IDataAccessObject daoMaster = this.getDataAccessObject(_GridEinstellungenWeb, true);
			IDataAccessLayerBase.IDataAccessObject daoChild = this.getDataAccessObject(_GridEinstellungenWebSpalten, true);
			try
			{
				this.BeginnTran();

				// child
				daoChild.Update(DtGridEinstellungenWebSpalten);

				//master
				daoMaster.Update(DtGridEinstellungenWeb);

				this.CommitTran();
			}
			catch
			{
				this.RollBackTran();
				throw;
			}
		}

		#endregion
		/// <summary>
		/// Removes all user-level settings for one grid on a page through a stored procedure,
		/// inside its own transaction that is rolled back on error.
		/// </summary>
		public void DeleteAllUserSettings(Guid fkPageZuContext, string gridid)
		{
			try
			{
				this.BeginnTran();

				// 1. Anlegen der Parameters-Objekt
				IDataAccessLayerBase.ProzedurParameterCollection prp = new IDataAccessLayerBase.ProzedurParameterCollection();

				// 2. Zuweisung der benötigten Daten
				prp.Add("@FK_PageZuContext", fkPageZuContext);
				prp.Add("@Gridid", gridid);

				// 3. Ausführung des Proceudres                            
				ExecuteProcedur("eCert_GridEinstellungenWebAllUserSettings@Del", prp);

				this.CommitTran();
			}
			catch (Exception ex)
			{
				this.RollBackTran();
				throw ex;
			}

		}
	}
}
