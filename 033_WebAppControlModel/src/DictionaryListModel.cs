/*
 * Turns rows of a metadata table into one dictionary per row for a list control, and holds the
 * text, data and key-value item definitions that localization adjusts. doDataBind stores the
 * DataItemObjekt table in MetaDataSource and restores a page index kept in the table's extended
 * properties. GetItems later filters and sorts that table and maps each row through
 * CreateDictionary. SetPageIndex writes the index under a key built from the control ID, so a
 * later doDataBind on the same data set reads it back. doLocSecBind applies localized texts,
 * tooltips, visibility and enabled state to every item that AllDataItems yields.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using IBusinessLayerBase;
using Midetec.Core;
using Midetec.Core.Data;

namespace WebApp.ControlModel
{
    public class DictionaryListModel : ListModelBase<Dictionary<string, object>>
    {
        /// <summary>
        /// When true, CreateDictionary copies every column of the row; when false, it copies only
        /// the configured DataItems.
        /// </summary>
        private bool autoImport;
        private string rowFilter = null;
        private string rowSort = null;
        private bool _VirtualScrolling = false;
        private bool _paging = false;
        private int _pageSize = 10;
        private int _pageIndex = 0;
        private bool _LazyLoading = false;
        private int? _calcMatchCount = null;
        private string noRecords;
        private readonly KoListTemplateDataItemList textItems = new KoListTemplateDataItemList();
        private readonly KoListTemplateDataItemList _DataItems = new KoListTemplateDataItemList();
        private readonly KoListTemplateKeyValueListItemList _KeyValueListItems = new KoListTemplateKeyValueListItemList();


        [DefaultValue(false)]
        [Browsable(true)]
        [Category("DataBinding")]
        public bool AutoImport
        {
            get { return autoImport; }
            set { this.SetField(ref autoImport, value, nameof(AutoImport)); }
        }

        [DefaultValue(null)]
        [Browsable(true)]
        [Category("DataBinding")]
        public string RowFilter
        {
            get { return rowFilter; }
            set { this.SetField(ref rowFilter, value, nameof(RowFilter)); }
        }

        [DefaultValue(null)]
        [Browsable(true)]
        [Category("DataBinding")]
        public string RowSort
        {
            get { return rowSort; }
            set { this.SetField(ref rowSort, value, nameof(RowSort)); }
        }

        [DefaultValue(false)]
        [Browsable(true)]
        [Category("DataBinding")]
        public bool VirtualScrolling
        {
            get { return _VirtualScrolling; }
            set { this.SetField(ref _VirtualScrolling, value, nameof(VirtualScrolling)); }
        }

        [DefaultValue(false)]
        [Browsable(true)]
        [Category("DataBinding")]
        public bool Paging
        {
            get { return _paging; }
            set { this.SetField(ref _paging, value, nameof(Paging)); }
        }

        [DefaultValue(10)]
        [Browsable(true)]
        [Category("DataBinding")]
        public int PageSize
        {
            get { return _pageSize; }
            set { this.SetField(ref _pageSize, value, nameof(PageSize)); }
        }

        [DefaultValue(0)]
        [Browsable(true)]
        [Category("DataBinding")]
        public int PageIndex
        {
            get { return _pageIndex; }
            set { this.SetField(ref _pageIndex, value, nameof(PageIndex)); }
        }

        /// <summary>
        /// LazyLoading and CalculatedMatchCount assign their fields directly and bypass SetField,
        /// unlike the other properties.
        /// </summary>
        [DefaultValue(false)]
        [Browsable(true)]
        [Category("DataBinding")]
        public bool LazyLoading
        {
            get { return _LazyLoading; }
            set { _LazyLoading = value; }
        }

        [DefaultValue(null)]
        [Browsable(true)]
        [Category("DataBinding")]
        public int? CalculatedMatchCount
        {
            get { return _calcMatchCount; }
            set { _calcMatchCount = value; }
        }

        /// <summary>
        /// Yields items in a fixed order: text items, then data items, then each key-value item
        /// followed by its own data items. Localization visits them in this order.
        /// </summary>
        public IEnumerable<DataItem> AllDataItems()
        {
            for (int i = 0; i < this.TextItems.Count; i++)
                yield return this.TextItems[i];
            for (int i = 0; i < this.DataItems.Count; i++)
                yield return this.DataItems[i];
            for (int i = 0; i < this.KeyValueListItems.Count; i++)
            {
                KeyValueListItem kv = KeyValueListItems[i];
                yield return kv;
                for (int j = 0; j < kv.DataItems.Count; j++)
                    yield return kv.DataItems[j];
            }
        }

        public KoListTemplateDataItemList TextItems
        {
            get { return this.textItems; }
        }

        public KoListTemplateDataItemList DataItems
        {
            get { return this._DataItems; }
        }

        public KoListTemplateKeyValueListItemList KeyValueListItems
        {
            get { return this._KeyValueListItems; }
        }

        /// <summary>
        /// noRecords stays null until doLocSecBind sets it, so this built-in text is used before
        /// localization.
        /// </summary>
        public string GetNoRecordsText()
        {
            return noRecords ?? "No records found";
        }

        /// <summary>
        /// The filter comes from the RowFilter property if set; otherwise from the view's filter,
        /// unless BindItemsToTable clears it. Example: view filter "A=1", BindItemsToTable true and
        /// no RowFilter gives a null filter, so all current rows are returned. The sort comes from
        /// RowSort, or else from the view. Select with CurrentRows leaves out deleted rows. As an
        /// iterator, this runs only when enumerated, against the table at that time.
        /// </summary>
        public override IEnumerable<Dictionary<string, object>> GetItems()
        {
            if (string.IsNullOrEmpty(DataItemObjekt))
                yield break;
            if (!MetaDataSource.ContainsKey(DataItemObjekt) || MetaDataSource[DataItemObjekt] == null)
                yield break;
            var dt = MetaDataSource[DataItemObjekt];
            var filter = dt.DefaultView.RowFilter;
            if (BindItemsToTable)
                filter = null;
            if (!string.IsNullOrEmpty(rowFilter))
                filter = rowFilter;
            string sort;
            if (!string.IsNullOrEmpty(RowSort))
                sort = RowSort;
            else
                sort = dt.DefaultView.Sort;
            var rows = dt.Select(filter, sort, DataViewRowState.CurrentRows);
            for (int i = 0; i < rows.Length; i++)
                yield return CreateDictionary(rows[i]);
        }

        public IEnumerable<Dictionary<string, object>> BuildItems(IEnumerable<DataRow> rows)
        {
            foreach (var dataRow in rows)
                yield return CreateDictionary(dataRow);
        }

        /// <summary>
        /// Column values that are DBNull become null in the dictionary. Items that are neither
        /// required nor visible are skipped, as are attributes that have no column in the row's
        /// table. Items sharing an attribute write the same key, so the later one overwrites the
        /// earlier.
        /// </summary>
        private Dictionary<string, object> CreateDictionary(DataRow row)
        {
            var ret = new Dictionary<string, object>();
            if (autoImport)
            {
                foreach (DataColumn col in row.Table.Columns)
                    ret[col.ColumnName] = row.IsNull(col) ? (object)null : row[col];
            }
            else
            {
                for (int i = 0; i < this._DataItems.Count; i++)
                {
                    var dataitem = _DataItems[i];
                    if (!dataitem.Required && !dataitem.Visible)
                        continue;
                    bool dataItemAvailable = true;
                    var tbl = row.Table;
                    if (!tbl.Columns.Contains(dataitem.Attribute))
                        dataItemAvailable = false;
                    if (dataItemAvailable)
                        ret[dataitem.Attribute] = row[dataitem.Attribute].IsNull() ? (object)null : row[dataitem.Attribute];
                }
            }
            return ret;
        }

        /// <summary>
        /// The key includes the control ID, so several lists bound to one table keep separate page
        /// indexes. Without data or a table, only the field changes.
        /// </summary>
        public void SetPageIndex(DataSet daten, int pageIndex)
        {
            this._pageIndex = pageIndex;
            if (daten != null)
            {
                DataTable dtItems = daten.GetTable(DataItemObjekt);
                if (dtItems != null)
                    dtItems.ExtendedProperties[WebControl.ID + "tplIndex"] = this._pageIndex;
            }
        }

        /// <summary>
        /// Postbacks write nothing back to the data set for this list.
        /// </summary>
        protected override void doProcessPostback(DataSet daten)
        {
        }

        protected override void doDataBind(DataSet dsDaten, DataSet dsMetaDaten)
        {
            DataTable dataTable = dsDaten.GetTable(DataItemObjekt, dsMetaDaten);
            if (dataTable != null)
            {
                // The stored value is unboxed to int, which matches what SetPageIndex stores.
                if (dataTable.ExtendedProperties.Contains(WebControl.ID + "tplIndex"))
                    this._pageIndex = (int)dataTable.ExtendedProperties[WebControl.ID + "tplIndex"];
                this.MetaDataSource[this.DataItemObjekt] = dataTable;
            }
            // A key-value item gets a source table only if it is visible, has an object name and
            // both member names, and the table contains both columns; otherwise its ItemSource is
            // left unchanged.
            for (int index = 0; index < this.KeyValueListItems.Count; ++index)
            {
                KeyValueListItem keyValueListItem = this.KeyValueListItems[index];
                string objekt = keyValueListItem.DataItemObjekt;
                if (keyValueListItem.Visible && !string.IsNullOrEmpty(objekt) && !string.IsNullOrEmpty(keyValueListItem.ValueMember) && !string.IsNullOrEmpty(keyValueListItem.DisplayMember))
                {
                    dataTable = dsDaten.GetTable(keyValueListItem.DataItemObjekt, dsMetaDaten);
                    if (dataTable != null && dataTable.Columns.Contains(keyValueListItem.ValueMember) && dataTable.Columns.Contains(keyValueListItem.DisplayMember))
                        keyValueListItem.ItemSource = dataTable;
                }
            }
        }

        protected override void doLocSecBind(ILocObject locObj, ILocObjectStore locObjects, string objectName, string modus)
        {
            base.doLocSecBind(locObj, locObjects, objectName, modus);
            // The "NoRecords" text from the control's own loc object is used if it was entered;
            // otherwise the entry in "StandardTexte" is used.
            ILocAttribute locAttribute = locObj.Get("NoRecords");
            if (!locAttribute.LocEntered)
                locAttribute = locObjects["StandardTexte"].Get("NoRecords");
            this.noRecords = locAttribute.Text;
            foreach (DataItem item in this.AllDataItems())
            {
                if (!item.IgnoreLocalisation)
                {
                    ILocObject locObject1 = locObj;
                    if (!string.IsNullOrEmpty(item.LocObjekt))
                    {
                        // An item's LocObjekt overrides the control's loc object only when that
                        // object is found.
                        ILocObject locObject2 = locObjects[item.LocObjekt, modus];
                        if (locObject2 != null)
                            locObject1 = locObject2;
                    }
                    string name = item.LocAttribut ?? item.Attribute;
                    ILocAttribute locAttribute1 = locObject1.TryGet(name);
                    // Key columns fall back to the name without their prefix. Example: "FK_Kunde"
                    // with no entry of its own is looked up as "Kunde".
                    if (locAttribute1 == null && name != null && (name.StartsWith("PK_", StringComparison.InvariantCultureIgnoreCase) || name.StartsWith("FK_", StringComparison.InvariantCultureIgnoreCase)))
                        locAttribute1 = locObject1.TryGet(name.Substring(3));
                    if (locAttribute1 != null)
                    {
                        // Visible and Enabled are ANDed, so localization can hide or disable an
                        // item but never re-enable it; Text and ToolTip are replaced outright.
                        item.Visible &= locAttribute1.Visible;
                        item.Text = locAttribute1.Text;
                        item.ToolTip = locAttribute1.ToolTip;
                        item.Enabled &= locAttribute1.Enabled;
                    }
                }
            }
        }
    }
}
