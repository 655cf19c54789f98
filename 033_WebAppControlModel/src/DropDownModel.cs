using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Runtime.Serialization;

using Midetec.Core.Data;

namespace WebApp.ControlModel
{
	/// <summary>
	/// Client Model für das DropDown-Control.
	/// </summary>
	[Serializable()]
	public class DropDownModel : ControlModelBase
	{
		public DropDownModel()
		{
			
		}


		/// <summary>
		/// Wenn false, wird der RowFilter der DefaultView übernommen.
		/// </summary>
		[DefaultValue(false)]
		[Browsable(true)]
		[Category("DataBinding")]
		public bool BindItemsToTable { get; set; }


		private string _dataItemObjekt;
		/// <summary>
		/// Name der Objektes bzw. MetaDataSource das die Itemliste enthält.
		/// </summary>
		[DefaultValue(null)]
		[Browsable(true)]
		[Category("DataBinding")]
		public string DataItemObjekt
		{
			get { return _dataItemObjekt; }
			set { SetField(ref _dataItemObjekt, value, "DataItemObjekt"); }
		}


		private string _valueMember;
		/// <summary>
		/// Name der Spalte die als Wert im Item stehen soll.
		/// </summary>
		[DefaultValue(null)]
		[Browsable(true)]
		[Category("DataBinding")]
		public string ValueMember
		{
			get { return _valueMember; }
			set { SetField(ref _valueMember, value, "ValueMember"); }
		}


		private string _dataAttributeForMissingValue;
		/// <summary>
		/// Datenbankattribut aus dem dsDaten, dessen Wert angezeigt wird, wenn das Item, auf das der Wert zeigt nicht in der Liste vorhanden ist
		/// </summary>
		[DefaultValue(null)]
		[Browsable(true)]
		[Category("DataBinding")]
		public string DataAttributeForMissingValue
		{
			get { return _dataAttributeForMissingValue; }
			set { SetField(ref _dataAttributeForMissingValue, value, "DataAttributeForMissingValue"); }
		}


		private string _valueMember2;
		/// <summary>
		/// Name einer zweiten Spalte die als Wert im Item stehen soll.
		/// </summary>
		[DefaultValue(null)]
		[Browsable(true)]
		[Category("DataBinding")]
		public string ValueMember2
		{
			get { return _valueMember2; }
			set { SetField(ref _valueMember2, value, "ValueMember2"); }
		}

		private string _displayMember;
		/// <summary>
		/// Name der Spalte die als Text im Item stehen soll.
		/// </summary>
		[DefaultValue(null)]
		[Browsable(true)]
		[Category("DataBinding")]
		public string DisplayMember
		{
			get { return _displayMember; }
			set { SetField(ref _displayMember, value, "DisplayMember"); }
		}

		private string _itemRowFilter;
		/// <summary>
		/// Row-Filter der DataTable
		/// </summary>
		[DefaultValue(null)]
		[Browsable(true)]
		[Category("DataBinding")]
		[Description("Row-Filer der DataTable")]
		public string ItemRowFilter
		{
			get { return _itemRowFilter; }
			set { _itemRowFilter = value; }
		}


		private bool _defaultSortByDisplayMember;
		/// <summary>
		/// Sort der DataTable
		/// </summary>
		[DefaultValue(false)]
		[Browsable(true)]
		[Category("DataBinding")]
		[Description("Sort der DataTable")]
		public bool DefaultSortByDisplayMember
		{
			get { return _defaultSortByDisplayMember; }
			set { _defaultSortByDisplayMember = value; }
		}

		private string _itemSort;
		/// <summary>
		/// Sort der DataTable
		/// </summary>
		[DefaultValue(null)]
		[Browsable(true)]
		[Category("DataBinding")]
		[Description("Sort der DataTable")]
		public string ItemSort
		{
			get { return _itemSort; }
			set { _itemSort = value; }
		}

		private bool _nullAllowed;
		/// <summary>
		/// Null-Wert wird als Erstes gerendert
		/// </summary>
		[DefaultValue(false)]
		[Browsable(true)]
		[Category("DataBinding")]
		[Description("Null-Wert wird als Erstes gerendert")]
		public bool NullAllowed
		{
			get { return _nullAllowed; }
			set { _nullAllowed = value; }
		}

		private bool _writeFirstValueIfNull;
		/// <summary>
		/// wenn nicht NullAllowed und gebunden und kein Wert im DataMember, dann wird der erste geschrieben
		/// </summary>
		[DefaultValue(false)]
		[Browsable(true)]
		[Category("DataBinding")]
		[Description("wenn nicht NullAllowed und gebunden und kein Wert im DataMember, dann wird der erste geschrieben")]
		public bool WriteFirstValueIfNull
		{
			// The getter, not the setter, enforces the rule, so a value set before NullAllowed is
			// turned on is ignored while it is on, and comes back when it is turned off.
			get { return NullAllowed ? false : _writeFirstValueIfNull; }
			set { _writeFirstValueIfNull = value; }
		}

		/// <summary>
		/// Holt die zuschreibenden Items aus der Metadatentabelle.
		/// </summary>
		/// <returns></returns>
		public IEnumerable<DropDownListItem> GetItems()
		{
			if (string.IsNullOrEmpty(DataItemObjekt) || MetaDataSource.ContainsKey(DataItemObjekt) == false)
				yield break;

			DataTable dtItems = MetaDataSource[DataItemObjekt];

			// Holds the value of an empty entry already present in the first table row, so the
			// loops below can skip rows with that value and the empty entry is not listed twice;
			// it stays null when a new empty entry was created.
			object jumpEmptyRow = null;
			if (_nullAllowed)
			{
				DropDownListItem emptyItem = null;
				// The empty entry is yielded before any table row, so with NullAllowed it is
				// always first, whatever filter or sort applies to the rest.
				jumpEmptyRow = DropDownModel.getEmptyDropDownListItem(
					dt: dtItems,
					emptyItem: ref emptyItem,
					valueMember: ValueMember,
					displayMember: DisplayMember
				);

				if (emptyItem != null)
				{
					yield return emptyItem;
				}
			}

			// gibbet noch Sortdings?
			string filter = string.Empty;
			if (String.IsNullOrEmpty(_itemRowFilter) == false)
			{
				filter = _itemRowFilter;
			}
			else if (BindItemsToTable == false)
			{
				filter = dtItems.DefaultView.RowFilter;
			}

			// Sort order: ItemSort overrides the DefaultView sort; if both are empty,
			// DisplayMember is used, either through DefaultSortByDisplayMember or through the
			// default rule below.
			string sort = dtItems.DefaultView.Sort;
			if (String.IsNullOrEmpty(_itemSort) == false)
			{
				sort = _itemSort;
			}

			if (String.IsNullOrEmpty(sort) && _defaultSortByDisplayMember)
			{
				sort = DisplayMember;
			}

			// Default-Sorting nach DisplayMember, außer das ValueMember ist "pk_st"
			if (String.IsNullOrEmpty(sort) && ValueMember.ToLowerInvariant() != "pk_st")
			{
				sort = DisplayMember;
			}

			// kein Filter/Sort: Schleife ohne Select
			if (String.IsNullOrEmpty(filter) && String.IsNullOrEmpty(sort) == true)
			{
				for (int i = 0; i < dtItems.Rows.Count; i++)
				{
					// jumpEmptyRow ist der Wert, wenn in der Tabelle bereits ein Leereintrag vorhanden ist; dieser wird nicht noch einmal ausgegeben
					var dtRowValue = dtItems.Rows[i].FieldI<object>(ValueMember);
					// Values are compared as strings, so an empty entry with key -1 also hides a
					// row whose value converts to "-1", whatever the column type.
					if (jumpEmptyRow == null || // es gibt keinen Leereintrag in der Tabelle
						dtRowValue == null || // aktuelle zeile enthält keinen wert
						Midetec.Core.ConvertEx.ToString(dtRowValue) != Midetec.Core.ConvertEx.ToString(jumpEmptyRow)) // der wert ist nicht gleich wie der Leereintrag
					{
						yield return CreateDropDownListItem(dtItems.Rows[i]);
					}
				}
			}
			else
			{
				// Select with CurrentRows leaves out deleted rows; a filter string that DataTable
				// cannot parse raises an exception during enumeration.
				DataRow[] rows = dtItems.Select(filter, sort, DataViewRowState.CurrentRows);
				for (int i = 0; i < rows.Length; i++)
				{
					// jumpEmptyRow ist der Wert, wenn in der Tabelle bereits ein Leereintrag vorhanden ist; dieser wird nicht noch einmal ausgegeben
					var dtRowValue = rows[i].FieldI<object>(ValueMember);
					if (jumpEmptyRow == null || // es gibt keinen Leereintrag in der Tabelle
						dtRowValue == null || // aktuelle zeile enthält keinen wert
						Midetec.Core.ConvertEx.ToString(dtRowValue) != Midetec.Core.ConvertEx.ToString(jumpEmptyRow)) // der wert ist nicht gleich wie der Leereintrag
					{
						yield return CreateDropDownListItem(rows[i]);
					}
				}
			}
		}

		/// <summary>
		/// Holt das Item ohne RowFilter der MetaData als DropDownListItem -> wenn es mit RowFilter geholt wird findet es evt ein nicht mehr in den DropDown vorhandenes Item 
		/// </summary>
		/// <returns></returns>
		public DropDownListItem GetUnavailableItemWithoutRowFilterInMetaData(object value)
		{
			if (String.IsNullOrEmpty(DataItemObjekt) ||
				(MetaDataSource.ContainsKey(DataItemObjekt) == false))
			{
				return null;
			}
			// Without a row filter every row is already in the list, so no missing item can exist
			// and the lookup is skipped.
			if (String.IsNullOrWhiteSpace(ItemRowFilter) &&
				(BindItemsToTable || String.IsNullOrWhiteSpace(MetaDataSource[DataItemObjekt].DefaultView.RowFilter)))
			{
				return null;
			}

			DataTable dt = MetaDataSource[DataItemObjekt];

			if ((String.IsNullOrEmpty(ValueMember)) || (dt.Columns.Contains(ValueMember) == false))
				return null;

			// Rows are scanned without the filter, so a value that the filter hides still gets its
			// display text.
			foreach (DataRow row in dt.Rows)
			{
				try
				{
					if (row.RowState == DataRowState.Deleted) continue;

					// A row whose value is null throws here; the empty catch skips such a row and
					// the scan continues.
					if (row.FieldI<object>(ValueMember, null).ToString() == value.ToString())
					{
						return CreateDropDownListItem(row);
					}
				}
				catch { }
			}

			return null;
		}


		/// <summary>
		/// Holt den bezeichnenden Text zu dem mit GetUnavailableItemWithoutRowFilter geholten nicht vorhandenen Wert
		/// </summary>
		/// <returns></returns>
		public string GetUnavailableItemTextByDataAttributeForMissingValue(object value)
		{
			if (String.IsNullOrEmpty(DataObjekt))
				return "";
			if (DataSource == null)
				return "";

			string strTextAttribute = "";
			//Wenn DataAttributeForMissingValue vorhanden -> DataAttributeForMissingValue
			//ansonsten  -> DataAttribute+"_Bezeichnung"
			if (!String.IsNullOrEmpty(DataAttributeForMissingValue) && DataSource.Columns.Contains(DataAttributeForMissingValue))
				strTextAttribute = DataAttributeForMissingValue;
			else if (!String.IsNullOrEmpty(DataAttribute) && (DataSource.Columns.Contains(DataAttribute + "_Bezeichnung")))
				strTextAttribute = DataAttribute + "_Bezeichnung";
			else
				return "";

			DataTable dt = DataSource;
			int iRow = getPosition(dt);
			return dt.DefaultView[iRow].FieldI<string>(strTextAttribute, null);
		}

		protected override void doProcessPostback(DataSet daten)
		{
			if (base.WebControl.PostData == null)
				return;

			// The posted value replaces Value before the value postback runs, so doValuePostback
			// sees the client's selection.
			base.Value = base.WebControl.PostData.getValue();
			doValuePostback(daten);
		}


		protected override void doDataBind(DataSet dsDaten, DataSet dsMetaDaten)
		{
			doValueDatabind(dsDaten);
			if (!String.IsNullOrEmpty(DataObjekt) && dsDaten.Tables.Contains(DataObjekt))
				DataSource = dsDaten.Tables[DataObjekt];

			// The item table is looked up in the record data first and only then in the metadata;
			// it is registered only once per DataItemObjekt and only if both ValueMember and
			// DisplayMember exist.
			var table = dsDaten.GetTable(DataItemObjekt, dsMetaDaten);
			if (table == null)
				table = dsMetaDaten.GetTable(DataItemObjekt, dsMetaDaten);

			if (table != null && table.CheckColumns(ValueMember, DisplayMember) == true &&
			(MetaDataSource.ContainsKey(DataItemObjekt) == false))
			{
				MetaDataSource.Add(DataItemObjekt, table);
			}

			//WENN es nicht allowed ist null einzugeben UND das Value null ist
			//UND im gebundenen Feld kein Wert steht -> dann den ersten wert nehmen
			if (WriteFirstValueIfNull && Value == null && !string.IsNullOrEmpty(DataObjekt) 
				&& !string.IsNullOrEmpty(DataAttribute) && dsDaten != null && dsDaten.Tables.Contains(DataObjekt) && dsDaten.Tables[DataObjekt].Columns.Contains(DataAttribute) && dsDaten.Tables[DataObjekt].FieldWithCheck<object>(DataAttribute, 0, null) == null && dsDaten.Tables[DataObjekt].Rows.Count > 0)
			{
				//Hier wird der erste Wert geholt
				IEnumerable<DropDownListItem> controlsInMetatablevalues = GetItems();
				if (controlsInMetatablevalues != null)
				{
					var firstValue = controlsInMetatablevalues.FirstOrDefault();
					if (firstValue != null)
					{
						//bestehende Änderungen merken; gab es keine, wird der geschriebene Wert akzeptiert
						var changes = dsDaten.Tables[DataObjekt].GetChanges();
						dsDaten.Tables[DataObjekt].Rows[0][DataAttribute] = firstValue.Key;
						this.Value = firstValue.Key;
						if (changes == null)
							dsDaten.Tables[DataObjekt].AcceptChanges();
					}
				}
			}
		}
		#region private methods
		private DropDownListItem CreateDropDownListItem(DataRow row)
		{
			// DisplayMember is turned into text with ToString, so DBNull gives an empty text; the
			// key keeps the column's own type.
			return new DropDownListItem(row[ValueMember], row[DisplayMember].ToString(), true);
		}

		/// <summary>
		/// Ermittelt das Leer-Item für das DropDown. Ist die erste Zeile der Tabelle bereits ein Leereintrag,
		/// wird deren Wert zurückgegeben, sonst null.
		/// </summary>
		/// <param name="dt"></param>
		/// <param name="emptyItem"></param>
		/// <param name="valueMember"></param>
		/// <param name="displayMember"></param>
		/// <returns></returns>
		public static object getEmptyDropDownListItem(DataTable dt, ref DropDownListItem emptyItem, string valueMember, string displayMember)
		{
			// Returns the first row's value when that row already serves as the empty entry, and
			// null when a new empty entry was built; emptyItem is set in both cases.
			var valueColumn = dt.Columns[valueMember];
			object emptyItemKey = DropDownModel.GetEmptyEntryDefaultValue(valueColumn);
			object emptyItemValue = DropDownModel.GetEmptyEntryDefaultValue(dt.Columns[displayMember] );

			bool NullAllowedAndnotYetTransfered = true;
			DataRow firstRow = null;
			//Wenn die erste Zeile bereits ein Leereintrag ist, wird kein weiterer eingefügt
			if (dt.Rows.Count > 0 && dt.Rows[0].RowState != DataRowState.Deleted)
			{
				firstRow = dt.Rows[0];
				// A first row counts as the empty entry when its text equals the type default and
				// its value equals the key default or is "0" or "-1".
				if (firstRow[displayMember].ToString() == emptyItemValue.ToString())
				{
					if (firstRow[valueMember].ToString() == emptyItemKey.ToString())
						NullAllowedAndnotYetTransfered = false;
					else
					{
						var columnDataType = valueColumn.DataType;
						if (columnDataType == typeof(System.Int32) && firstRow[valueMember].ToString() == "0" || firstRow[valueMember].ToString() == "-1")
						{
							NullAllowedAndnotYetTransfered = false;
						}
					}
				}
				if (firstRow[valueMember].ToString() == emptyItemKey.ToString() && firstRow[displayMember].ToString() == emptyItemValue.ToString())
					NullAllowedAndnotYetTransfered = false;

				if (NullAllowedAndnotYetTransfered == false)
				{
					emptyItem = new DropDownListItem(
						firstRow[valueMember],
						firstRow[displayMember].ToString(),
						true) { isNullValue = true };
				}
			}
			if (NullAllowedAndnotYetTransfered)
			{
				// The new empty entry uses the type defaults, for example -1 and "---" for an
				// Int32 key with a long string text column.
				emptyItem = new DropDownListItem(emptyItemKey, emptyItemValue.ToString(), true) { isNullValue = true };
				return null;
			}
			return firstRow[valueMember];
		}
		#endregion

		/// <summary>
		/// Liefert den Defaultwert für den Leereintrag je nach Datentyp der Spalte.
		/// </summary>
		/// <param name="dc"></param>
		/// <returns></returns>
		public static object GetEmptyEntryDefaultValue(DataColumn dc)
		{
			// For string columns a key of "---" needs at least three characters; a shorter column
			// gets "-", or DBNull when nulls are allowed. MaxLength -1 means no limit.
			switch (dc.DataType.ToString())
			{
				case "System.String":
					//wenn die Spalte nur einen 1er oder 2er-Character unterstützt
					// -> für "-" bzw. DBNull entscheiden, ansonsten wird es "---"
					if (dc.MaxLength >= 3 || dc.MaxLength == -1) return "---";
					return (dc.AllowDBNull) ? (object)DBNull.Value : "-";
				case "System.Int32":
					return -1;
				case "System.DateTime":
					return DateTime.Now;
				case "System.Guid":
					return Guid.Empty;
				case "System.Boolean":
					return false;
				case "System.Decimal":
					return 0m;
				default:
					return "---";
			}
		}
	}







	/// <summary>
	/// Client DropDownListItem für JSON-Serialisierung
	/// </summary>
	[DataContract]
	public class DropDownListItem
	{
		/// <summary>
		/// The nullAllowed argument is not stored; only key and text are set.
		/// </summary>
		public DropDownListItem(object key, string text, bool nullAllowed)
		{
			Key = key;
			Text = text;
		}
		/// <summary>
		/// The short JSON names "k" and "v" are what the client reads; the key is written even when
		/// it is null.
		/// </summary>
		[DataMember(Name = "k", EmitDefaultValue = true)]
		public object Key { get; set; }
		[DataMember(Name = "v")]
		public string Text { get; set; }
		[DataMember(EmitDefaultValue = false)]
		public bool del { get; set; }
		[DataMember(EmitDefaultValue = false)]
		public string code { get; set; }
		[DataMember(EmitDefaultValue = false)]
		public object fk { get; set; }
		/// <summary>
		/// isNullValue is not sent to the client; it only marks the empty entry on the server.
		/// </summary>
		[IgnoreDataMember]
		public bool isNullValue { get; set; }
	}
}
