/*
 * Caches the current user's grid layouts per page context, with one store kept per
 * BusinessBaseObject.Ticket object. The indexer loads all user layouts of a page on first access
 * through GridEinstellungenWeb.GetDatenUser and builds GridEinstellungenWebObject instances from
 * the rows. For a grid that has nothing stored, it creates an empty object. RefreshGrid drops one
 * cached grid and reloads only that grid.
 */
namespace Midetec.eCLib.GridEinstellungenWeb
{
	using BusinessLayerBase;
	using Midetec.Core.Data;
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Diagnostics;
	using System.Linq;


	public class GridEinstellungenWebObjectStore : IBusinessLayerBase.IGridEinstellungenWebObjectStore
	{
		private GridEinstellungenWeb _objGridEinstellungenWeb;

		private readonly Dictionary<Guid, List<GridEinstellungenWebObject>> _gridSettingsObjects = new Dictionary<Guid, List<GridEinstellungenWebObject>>();

		private GridEinstellungenWebObjectStore()
		{
			_objGridEinstellungenWeb = new GridEinstellungenWeb();
		}

		/// <summary>
		/// Returns the store kept in the Ticket under the class name, creating it on the first
		/// call; without a Ticket it returns null, so callers must check.
		/// </summary>
		public static GridEinstellungenWebObjectStore GetInstance()
		{
			Debug.Assert(BusinessLayerBase.BusinessBaseObject.Ticket != null, "No Ticket, No GridSettings");
			if (BusinessLayerBase.BusinessBaseObject.Ticket != null)
			{
				if (BusinessLayerBase.BusinessBaseObject.Ticket[typeof(GridEinstellungenWebObjectStore).Name] == null)
					BusinessLayerBase.BusinessBaseObject.Ticket[typeof (GridEinstellungenWebObjectStore).Name] =
						new GridEinstellungenWebObjectStore();
				return
					(GridEinstellungenWebObjectStore) BusinessLayerBase.BusinessBaseObject.Ticket[typeof (GridEinstellungenWebObjectStore).Name];
			}
			else
				return null;
		}

		public Dictionary<Guid, List<GridEinstellungenWebObject>> GridSettingsObjects
		{
			get { return _gridSettingsObjects; }
		}

		/// <summary>
		/// A page is loaded once and then stays cached. A grid not found there gets a new object
		/// with Type -1 and no ID, which is added to the cache but not written to the database.
		/// </summary>
		public IBusinessLayerBase.IGridEinstellungenWebObject this[Guid fkPageZuContext, string gridid]
		{
			get
			{
				// load if not in store
				if (!_gridSettingsObjects.ContainsKey(fkPageZuContext))
					this.LoadCurrent(fkPageZuContext);

				List<GridEinstellungenWebObject> objs;
				GridEinstellungenWebObject obj;

				// found in established
				if (_gridSettingsObjects.TryGetValue(fkPageZuContext, out objs))
					if ((obj = objs.Find(o => o.Gridid == gridid)) != null)
						return obj;

				// create, store und return
				obj = new GridEinstellungenWebObject(gridid, fkPageZuContext);
				Add(fkPageZuContext, obj);
				return obj;
			}
		}

		/// <summary>
		/// With no gridid, every user layout of the page is built and stored as the page's list.
		/// With a gridid, only that grid's row is kept and appended to the page's list.
		/// </summary>
		private void LoadCurrent(Guid fkPageZuContext, string gridid = null)
		{
			_objGridEinstellungenWeb.GetDatenUser(fkPageZuContext);
			DataRow[] drGrids = _objGridEinstellungenWeb.DtGridEinstellungenWebUser.Select(string.Format("FK_PageZuContext = '{0}'", fkPageZuContext));

			if (drGrids.Length > 0)
			{
				List<GridEinstellungenWebObject> objs = new List<GridEinstellungenWebObject>();
				foreach (DataRow drGrid in drGrids)
				{
					if (!string.IsNullOrEmpty(gridid) && (string)drGrid["GridId"] != gridid)
					{
						continue;
					}

					GridEinstellungenWebObject obj = new GridEinstellungenWebObject((string)drGrid["GridId"],
						(Guid)drGrid["FK_PageZuContext"]);
					obj.ID = (Guid)drGrid["PK_GridEinstellungenWeb"];
					obj.PageSize = drGrid.FieldI<int?>("PageSize");
					obj.Type = Convert.ToInt32(drGrid["Type"]);
                    obj.TimeStamp = (DateTime)drGrid["TimeStamp"];

					// Columns are taken in stored Sort order and renumbered from 0, e.g. stored
					// Sort values 10, 20, 40 become 0, 1, 2.
					DataRow[] drColumns = _objGridEinstellungenWeb.DtGridEinstellungenWebSpaltenUser.Select(string
						.Format("FK_GridEinstellungenWeb = '{0}'", obj.ID), "Sort");
					int i = 0;
					foreach (DataRow drColumn in drColumns)
					{
						GridColumnSettings gridColumn = new GridColumnSettings((string)drColumn["ColumnName"]);
						gridColumn.ID = (Guid)drColumn["PK_GridEinstellungenWebSpalten"];
						gridColumn.Visible = (bool)drColumn["Visible"];
						gridColumn.Sort = i++;
						gridColumn.Width = (int)drColumn["Width"];
						gridColumn.Inherited = (bool)drColumn["Inherited"];
						// An inherited column gets an empty ID, so a later write assigns it a new
						// ID instead of updating the row it came from.
						if (gridColumn.Inherited)
							gridColumn.ID = Guid.Empty;

						// A repeated column name is written to the traces and skipped, keeping the
						// first occurrence.
						if (obj.Columns.ContainsKey(gridColumn.Name))
						{
							new Allgemein.Traces().WriteExceptionToTraces("WebGridSettings",
								$"PageZuContext: {fkPageZuContext} grid: {gridid} Duplikate Column: {gridColumn.Name}",
								new Exception("Dummy"));
						}
						else
							obj.Columns.Add(gridColumn.Name, gridColumn);
					}

					objs.Add(obj);
				}

				// add all loaded by page
				if (string.IsNullOrEmpty(gridid))
					_gridSettingsObjects.Add(fkPageZuContext, objs);
				// add loaded of grid
				else if (objs.Count == 1)
					Add(fkPageZuContext, objs.First());
			}

			// The user tables are emptied after each load, so rows of this page do not remain in
			// the shared GridEinstellungenWeb instance for the next load.
			_objGridEinstellungenWeb.DtGridEinstellungenWebUser.Clear();
			_objGridEinstellungenWeb.DtGridEinstellungenWebSpaltenUser.Clear();
		}

		private void Add(Guid fkPageZuContext, GridEinstellungenWebObject obj)
		{
			if (!_gridSettingsObjects.ContainsKey(fkPageZuContext))
			{
				_gridSettingsObjects.Add(fkPageZuContext, new List<GridEinstellungenWebObject>());
			}
			List<GridEinstellungenWebObject> objs = _gridSettingsObjects[fkPageZuContext];
			objs.Add(obj);
		}

		/// <summary>
		/// Does nothing for a page that is not cached. Otherwise the grid is removed and reloaded;
		/// if it has no stored row, the next indexer access creates a fresh object.
		/// </summary>
		public void RefreshGrid(Guid fkPageZuContext, string gridid)
		{
			if (_gridSettingsObjects.ContainsKey(fkPageZuContext))
			{
				List<GridEinstellungenWebObject> objs = _gridSettingsObjects[fkPageZuContext];
				GridEinstellungenWebObject grid;
				if ((grid = objs.Find(o => o.Gridid == gridid)) != null)
				{
                    objs.Remove(grid);
				}
				LoadCurrent(fkPageZuContext, gridid);
			}
		}
	}
}
