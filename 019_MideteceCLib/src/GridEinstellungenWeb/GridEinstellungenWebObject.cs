/*
 * In-memory form of one grid layout: a GridEinstellungenWebObject holds the grid id, page context,
 * page size, Type and a dictionary of GridColumnSettings keyed by column name. Dirty tracking
 * works on two levels: the object's IsDirty is true when its own flag or any column's flag is set,
 * and SetClean and SetDirty change both levels together. The copy constructors duplicate every
 * column, so an edited copy leaves the original's columns untouched.
 */
namespace Midetec.eCLib.GridEinstellungenWeb
{
	using System;
	using System.Collections.Generic;
	using System.Linq;


	public class GridEinstellungenWebObject : IBusinessLayerBase.IGridEinstellungenWebObject
	{
		private bool _isDirty;
		private readonly Dictionary<string, IBusinessLayerBase.IGridColumnSettings> _columns = new Dictionary<string, IBusinessLayerBase.IGridColumnSettings>();

		public Guid ID { get; set; }
		public Guid FK_PageZuContext { get; private set; }
		public string Gridid { get; private set; }

		/// <summary>
		/// Setting false clears only the object's own flag; a dirty column still makes the getter
		/// return true, so use SetClean to reset everything.
		/// </summary>
		public bool IsDirty
		{
			get { return _isDirty || Columns.Values.Any(c => c.IsDirty); }
			set { _isDirty = value; }
		}

		public DateTime TimeStamp { get; set; }
		public int Type { get; set; }
		/// <summary>
		/// With the IDs cleared, GridEinstellungenWeb.WriteObjectToDb treats the object and its
		/// columns as new, giving them fresh IDs and a Type taken from the mode.
		/// </summary>
		public void SetAllIDsToNew()
		{
			ID = Guid.Empty;
			foreach (GridColumnSettings column in Columns.Values)
			{
				column.ID = Guid.Empty;
			}
		}

		public void SetClean()
		{
			IsDirty = false;
			foreach (GridColumnSettings column in Columns.Values)
			{
				column.IsDirty = false;
			}
		}

		public void SetDirty()
		{
			IsDirty = true;
			foreach (GridColumnSettings column in Columns.Values)
			{
				column.IsDirty = true;
			}
		}

		public int? PageSize { get; set; }

		public Dictionary<string, IBusinessLayerBase.IGridColumnSettings> Columns
		{
			get { return _columns; }
		}

		public GridEinstellungenWebObject(string gridid, Guid fkPageZuContext)
		{
			this.Gridid = gridid;
			this.FK_PageZuContext = fkPageZuContext;
			// -1 marks an object whose Type is not yet set; WriteObjectToDb overwrites it when the
			// object has no ID.
			this.Type = -1;
		}

		public GridEinstellungenWebObject(GridEinstellungenWebObject old)
		{
			Gridid = old.Gridid;
			Type = old.Type;
			ID = old.ID;
			FK_PageZuContext = old.FK_PageZuContext;
			TimeStamp = old.TimeStamp;
			PageSize = old.PageSize;
			IsDirty = old.IsDirty;

			foreach (KeyValuePair<string, IBusinessLayerBase.IGridColumnSettings> colKv in old.Columns)
			{
				// Each column must be a GridColumnSettings, otherwise this cast throws.
				GridColumnSettings colNew = new GridColumnSettings((GridColumnSettings)colKv.Value);
				Columns.Add(colNew.Name, colNew);
			}
		}

		public void AddColumn(IBusinessLayerBase.IGridColumnSettings column)
		{
			// Name is the dictionary key, so adding a second column with the same name throws.
			Columns.Add(column.Name, column);
		}

		public IBusinessLayerBase.IGridColumnSettings GetColumn(string name)
		{
			if (Columns.ContainsKey(name))
				return Columns[name];
			return null;
		}

		public IBusinessLayerBase.IGridColumnSettings NewColumn(string name)
		{
			// Creates a column without adding it; call AddColumn to put it into the object.
			return new GridColumnSettings(name);
		}

		public void RemoveColumn(IBusinessLayerBase.IGridColumnSettings column)
		{
			Columns.Remove(column.Name);
		}
	}

	public class GridColumnSettings : IBusinessLayerBase.IGridColumnSettings
	{
		public Guid ID { get; set; }
		public string Name { get; private set; }
		public string TempLocText { get; set; }
		public bool Visible { get; set; }
		public int Sort { get; set; }
		public int Width { get; set; }
		public bool IsDirty { get; set; }
		public bool Inherited { get; set; }
		public bool IsMultiHeaderColumn { get; set; }
		public bool AllowOnlyWidthChange { get; set; }

		public GridColumnSettings(string name)
		{
			this.Name = name;
			this.Visible = true;
		}

		public GridColumnSettings(GridColumnSettings old)
		{
			this.Name = old.Name;
			this.Visible = old.Visible;
			this.ID = old.ID;
			this.Sort = old.Sort;
			this.Width = old.Width;
			this.TempLocText = old.TempLocText;
			this.IsDirty = old.IsDirty;
			this.Inherited = old.Inherited;
			this.IsMultiHeaderColumn = old.IsMultiHeaderColumn;
			this.AllowOnlyWidthChange = old.AllowOnlyWidthChange;
		}
	}
}
