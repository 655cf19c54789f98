namespace WebApp.ControlModel
{
    using Midetec.Core;
	using Midetec.Core.Data;
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Data;
	using System.Linq;

	/// <summary>
	/// Databinded model for a multi selection dropdown list
	/// </summary>
	public class MultiDropdownModel : DropDownModel
	{
		#region Fields

		private const string _separator = ",";
		private string _detailParentColumn;
		private string _detailTable;
		private string _detailValueColumn;
		private string _parentTable;
		private string _parentValueColumn;

		#endregion Fields // Fields

		#region Properties

		/// <summary>
		/// Returns the column of the detailtable that has a FK realtion to the <see cref="ParentTable"/>
		/// </summary>
		[DefaultValue(null)]
		[Browsable(true)]
		[Category("DataBinding")]
		public string DetailParentColumn
		{
			get
			{
				return this._detailParentColumn;
			}
			set
			{
				this.SetField(ref this._detailParentColumn, value);
			}
		}

		/// <summary>
		/// Returns the table with the real values of the multiselection
		/// </summary>
		[DefaultValue(null)]
		[Browsable(true)]
		[Category("DataBinding")]
		public string DetailTable
		{
			get
			{
				return this._detailTable;
			}
			set
			{
				this.SetField(ref this._detailTable, value);
			}
		}

		/// <summary>
		/// Returns the column containing the real value(s) of the <see cref="DetailTable"/>
		/// </summary>
		[DefaultValue(null)]
		[Browsable(true)]
		[Category("DataBinding")]
		public string DetailValueColumn
		{
			get
			{
				return this._detailValueColumn;
			}
			set
			{
				this.SetField(ref this._detailValueColumn, value);
			}
		}

		/// <summary>
		/// Returns the instance of the parent table
		/// </summary>
		[DefaultValue(null)]
		[Browsable(true)]
		[Category("DataBinding")]
		public string ParentTable
		{
			get
			{
				if (string.IsNullOrEmpty(_parentTable))
					if (!string.IsNullOrEmpty(_detailParentColumn))
						_parentTable = _detailParentColumn.Replace("FK_", "");

				return _parentTable;
			}
			set
			{
				this.SetField(ref this._parentTable, value);
			}
		}

		/// <summary>
		/// Returns the instance of the parent value column
		/// </summary>
		[DefaultValue(null)]
		[Browsable(true)]
		[Category("DataBinding")]
		public string ParentValueColumn
		{
			get
			{
				if (string.IsNullOrEmpty(_parentValueColumn))
					if (!string.IsNullOrEmpty(_detailParentColumn))
						_parentValueColumn = _detailParentColumn.Replace("FK_", "PK_");
				return _parentValueColumn;
			}
			set
			{
				this.SetField(ref this._parentValueColumn, value);
			}
		}

		#endregion Properties

		#region Member Functions

		/// <summary>
		/// Verarbeitung des Postbacks.
		/// </summary>
		/// <param name="daten">Dataset in das die vom Postback neu übermittelten Werte übernommen werden sollen.</param>
		protected override void doProcessPostback(DataSet daten)
		{
			if (WebControl.PostData == null) return;
			// The posted value replaces Value first, so the detail rows are synced to the client's
			// selection.
			this.Value = WebControl.PostData.getValue();
			if (!string.IsNullOrEmpty(DetailTable))
			{
				//update table
				var vals = this.GetValueArr();
				// A null parent key means rows from every parent are matched, not just one.
				object id = GetParentPkValue(daten);
				var dt = daten.GetTable(DetailTable);
				if (dt == null) return;
				string filt = null;
				if (!string.IsNullOrEmpty(dt.DefaultView.RowFilter)) filt = dt.DefaultView.RowFilter;
				var r = new List<DataRow>();
				var dtRows = dt.Select(filt);
				foreach (DataRow d in dtRows)
				{
					// Rows already deleted, or flagged in a "Del" column, count as not selected
					// and are left alone.
					if (d.RowState == DataRowState.Deleted) continue;
					if (dt.Columns.Contains("Del") && d["Del"] != DBNull.Value && Convert.ToBoolean(d["Del"])) continue;
					if (id != null)
						if (d[this.DetailParentColumn].ToString() != id.ToString()) continue;
					// delete rows that are not in selection
					var fk = d[DetailValueColumn].ToString();
					// Rows are collected first and deleted after the loop so the array is not
					// changed while it is read.
					if (!vals.Contains(fk)) r.Add(d);
				}
				for (int i = r.Count - 1; i >= 0; i--)
					r[i].Delete();
				// add rows
				foreach (var v in vals)
				{
                    // Quotes are doubled so a value holding ' cannot break the Select filter
                    // expression.
                    var filter = string.Format("{0} = '{1}'",DetailValueColumn, v.Replace("'", "''"));
                    if (id != null && !string.IsNullOrEmpty(id.ToString()))
                        filter += string.Format(" AND {0} = '{1}' ", DetailParentColumn, id.ToString().Replace("'", "''"));
					// A value already present for this parent is not added again, so repeated
					// postbacks create no duplicates.
					if (dt.Select(filter).Any()) continue;
					if (v.Trim().Length > 0)
					{
						var newrow = dt.NewRow();
						// A Guid primary key gets a new comb Guid; other key types are left to the
						// table's own defaults.
						if (dt.PrimaryKey.Length > 0 && dt.PrimaryKey[0].DataType == typeof(Guid))
						    newrow[dt.PrimaryKey[0].ColumnName] = GuidEx.NewCombGuid();
						if (id != null && !string.IsNullOrEmpty(id.ToString()))
							newrow.SetField(DetailParentColumn, id);
						newrow.SetField(DetailValueColumn, v);
						dt.Rows.Add(newrow);
					}
				}
			}

			if (!string.IsNullOrEmpty(DataObjekt) && !string.IsNullOrEmpty(DataAttribute))
				this.doValuePostback(daten);
		}

		private object GetParentPkValue(DataSet dsDaten)
		{
			object id = null;
			var dtParent = dsDaten.GetTable(this.ParentTable);
			if (dtParent != null && dtParent.CheckColumns(ParentValueColumn))
			{
				if (BindToTable)
					id = dtParent.FieldWithCheck<object>(ParentValueColumn, getPosition(dtParent));
				else
					id = dtParent.DefaultView.FieldWithCheck<object>(ParentValueColumn, getPosition(dtParent));
			}
			return id;
		}

		protected override void doDataBind(DataSet dsDaten, DataSet dsMetaDaten)
		{
			if (!string.IsNullOrEmpty(DataObjekt) && !string.IsNullOrEmpty(DataAttribute)) this.doValueDatabind(dsDaten);
			var dtItems = dsDaten.GetTable(DataItemObjekt, dsMetaDaten);
			if (dtItems != null && dtItems.CheckColumns(ValueMember, DisplayMember))
			{
				if (!MetaDataSource.ContainsKey(DataItemObjekt))
					MetaDataSource.Add(DataItemObjekt, dtItems);
			}

			if (!string.IsNullOrEmpty(DetailTable))
			{
				//read values from table
				var parentid = GetParentPkValue(dsDaten);
				var dt = dsDaten.GetTable(DetailTable);
				if (dt == null) return;
				string value = "";
				string filt = null;
				if (!string.IsNullOrEmpty(dt.DefaultView.RowFilter)) filt = dt.DefaultView.RowFilter;
				DataRow[] rows = dt.Select(filt);
				foreach (DataRow d in rows)
				{
					if (d.RowState == DataRowState.Deleted) continue;
					if (dt.Columns.Contains("Del") && d["Del"] != DBNull.Value && Convert.ToBoolean(d["Del"])) continue;
					if (parentid != null)
						if (d[this.DetailParentColumn].ToString() != parentid.ToString()) continue;
					object fk = d[DetailValueColumn];
					// Selected values are joined with commas in row order, e.g. rows 3 and 7 give
					// "3,7".
					if (value.Length > 0) value += _separator;
					value += fk.ToString();
				}

				// An empty selection is stored as null rather than an empty string.
				if (value.Length > 0) Value = value;
				else Value = null;
			}
		}

		/// <summary>
		/// Returns all the selected <see cref="DropDownListItem"/>'s 
		/// </summary>
		/// <returns></returns>
		public System.Collections.Generic.IEnumerable<DropDownListItem> GetSelectedItems()
		{
			var items = GetItems();
			var vals = GetValueArr();
			foreach (var val in vals)
				foreach (var item in items)
					if ((item.Key.IsNull() ? string.Empty : item.Key.ToString()).Equals(val, StringComparison.InvariantCultureIgnoreCase))
						yield return item;
		}

		/// <summary>
		/// Returns all the selected Values
		/// </summary>
		/// <returns></returns>
		public string[] GetValueArr() => (CompareEx.IsNull(this.Value) ? string.Empty : this.Value.ToString()).Split(_separator.ToCharArray(), System.StringSplitOptions.RemoveEmptyEntries);


		/// <summary>
		/// Returns all the selected Values converted to int
		/// </summary>
		public System.Collections.Generic.IEnumerable<int> GetValuesInt()
		{
			var strs = GetValueArr();
			for (int i = 0; i < strs.Length; i++)
			{
				int result;
				var val = strs[i];
				if (!string.IsNullOrEmpty(val))
					if (int.TryParse(val, out result))
						yield return result;
			}
		}

		/// <summary>
		/// Returns all the selected Values converted to Guid
		/// </summary>
		public System.Collections.Generic.IEnumerable<Guid> GetValuesGuid()
		{
			var strs = GetValueArr();
			for (int i = 0; i < strs.Length; i++)
			{
				Guid result;
				var val = strs[i];
				if (!string.IsNullOrEmpty(val))
					if (Guid.TryParse(val, out result))
						yield return result;
			}
		}

		/// <summary>
		/// <see cref="MultiDropdownModel.GetSelectedItems"/>
		/// </summary>
		/// <returns></returns>
		public List<DropDownListItem> SelectedItems => this.GetSelectedItems().ToList();

		#endregion Member Functions
	} // end of class
} // end of namesapce
