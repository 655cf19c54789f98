/*
 * Applies edits posted back from a browser grid to an ADO.NET DataTable and acts as the root node
 * of a tree built over the grid's rows. For an edit grid, doProcessPostback hands a JSON list of
 * changes to PostBackData, which updates, deletes or adds rows and passes each column value
 * through a type-specific parser. Columns whose names start with "MultiSelect__" are not written
 * to the row; instead they are queued per detail table in _liMultiSelectPostbacks and committed to
 * that detail table after all rows are processed. doDataBind stores the data sets and checks the
 * table against the chosen tree strategy, and BuildTree later runs that strategy with this model
 * as the root node.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Linq;
using Midetec.Core;
using Midetec.Core.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace WebApp.ControlModel
{
    public class GridModel : ControlModelBase, IGridTreeNode
    {
        public GridModel(){ }

        /// <summary>
        /// Several names share a value, so DataEdit, Edit, EditGrid and Editing are the same member
        /// as far as the switch in doProcessPostback is concerned.
        /// </summary>
        public enum GridType { DataView = 1, DataEdit = 2,
            // Names the controls use: the edit grid under three names, the view grid under one.
            Edit = DataEdit, EditGrid = DataEdit, Editing = DataEdit, ViewGrid = DataView,
            RowSelect = 3, Readonly = 4, Dialog = 5, Save = 6, Search = 7, ResponsiveTable1024 = 8, jqxTreeGrid = 9 }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public GridType Type { get; set; }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        private string selectedItem;
        public string SelectedItem { get{return selectedItem;} set{selectedItem = value;} }
        public bool CheckboxAllSelectedChecked { get; set; }

        /// <summary>
        /// Splits the stored selection on '|' and drops empty parts, so "a||b|" gives ["a","b"] and
        /// a null or empty selection gives an empty array.
        /// </summary>
        public string[] SelectedItems
        {
            get
            {
                var tmp = SelectedItem;
                if (string.IsNullOrEmpty(tmp)) return new string[0];
                return tmp.Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            }
        }

        [DefaultValue(null), Description("Ein Rowfilter in SQL Syntax kann angegeben werden. Es werden nur Zeilen angezeigt, auf die der Filter zutrifft")]
        public string RowFilter { get; set; }

        [DefaultValue(null), Description("Eine Default-Sortierung in SQL Syntax kann angegeben werden.")]
        public string SortExpression { get; set; }

        /// <summary>
        /// Only the view grid and the edit grid react to posted data; every other grid type leaves
        /// the model unchanged.
        /// </summary>
        protected override void doProcessPostback(DataSet daten)
        {
            if (!WebControl.hasPostData)
            {
                return;
            }

            switch (Type)
            {
                case GridType.DataView:
                {
                    // The view grid posts its selection as one string, which SelectedItems later
                    // splits on '|'.
                    SelectedItem = Convert.ToString(WebControl.PostData.getValue());
                    break;
                }
                case GridType.DataEdit:
                {
                    // The edit grid needs both its table in the data set and an extended value
                    // holding the JSON changes; if either is missing nothing is changed.
                    var dt = daten.GetTable(DataObjekt);
                    if (dt != null)
                    {
                        if (WebControl.PostData.hasExtendedValue)
                        {
                            PostBackData(dt,
                                         Convert.ToString(WebControl.PostData.getExtendedValue()));
                        }
                        return;
                    }
                    break;
                }
            }

        }

        /// <summary>
        /// Expects a JSON array of change objects whose "type" is "row", "cell", "deleterow" or
        /// "newrow"; other types are skipped. Rows are matched by the text of their first primary
        /// key column, so the table must have a primary key. Multi-select values collected along
        /// the way are only written to their detail tables by the final commit call, after every
        /// change in the batch has been applied.
        /// </summary>
        public void PostBackData(DataTable dt, string transactions)
        {
            var settings = new JsonSerializerSettings
            { DateTimeZoneHandling = DateTimeZoneHandling.Utc, StringEscapeHandling = StringEscapeHandling.EscapeHtml };
            var rows = (JContainer)JsonConvert.DeserializeObject(transactions, settings);
            if (rows == null) return;
            var primaryKey = dt.PrimaryKey[0];
            var pkName = primaryKey.ColumnName;

            // Only rows visible through the effective filter can be edited or deleted. A bound
            // table uses the grid's RowFilter alone; otherwise the table's default view filter
            // applies unless the grid sets its own RowFilter, which then wins.
            var strRowFilter = string.Empty;
            if (BindToTable)
            {
                strRowFilter = RowFilter;
            }
            else
            {
                strRowFilter = dt.DefaultView.RowFilter;
                if (!string.IsNullOrWhiteSpace(RowFilter)) strRowFilter = RowFilter;
            }
            // Snapshot of candidate rows; new rows are appended to it further down, so a later
            // "cell" or "row" change in the same batch can still find a row that was added earlier
            // in the batch.
            var oldRows = new List<DataRow>(dt.Select(strRowFilter));
            foreach (JContainer changedRow in rows)
            {
                var type = (string)changedRow["type"];
                // A "row" change carries an object of column/value pairs, a "cell" change a single
                // "col" and "value"; both are silently ignored when the row key is not among the
                // filtered rows.
                if (type == "row" || type == "cell")
                {
                    var rowPK = (string)changedRow["rowId"];
                    var row = findRow(oldRows, pkName, rowPK);
                    if (row == null) continue;
                    row.BeginEdit();
                    if (type == "row")
                    {
                        foreach (var k in changedRow["row"])
                        {
                            var col = ((JProperty)k).Name;
                            var value = ((JProperty)k).Value.ToString();
                            processPostBackForColOrMultiTable(dt, row, primaryKey, col, value);
                        }
                    }
                    else
                    {
                        var col = (string)changedRow["col"];
                        var value = changedRow["value"].ToString();
                        processPostBackForColOrMultiTable(dt, row, primaryKey, col, value);
                    }
                    row.EndEdit();
                }
                else if (type == "deleterow")
                {
                    var rowPK = (string)changedRow["rowId"];
                    var row = findRow(oldRows, pkName, rowPK);
                    if (row == null) continue;
                    row.BeginEdit();
                    row.Delete();
                    row.EndEdit();
                }
                else if (type == "newrow")
                {
                    var rowPK = (string)changedRow["rowId"];
                    DataRow row = findRow(oldRows, pkName, rowPK);
                    // A row is only created when its key matches neither a filtered row nor any
                    // row in the whole table; an existing key makes the "newrow" entry a no-op, so
                    // its values are not applied.
                    var isNew = row == null;
                    if (dt.Rows.Find(rowPK) != null) isNew = false;

                    if (isNew)
                    {
                        row = dt.NewRow();
                        row.BeginEdit();

                        //Damit der PK Wert auf jeden Fall vor allen anderen Spalten in die Zeile eingetragen wird, machen wir eine Schleife für den PK und eine für die anderen Spalten
                        foreach (var k in changedRow["row"])
                        {

                            var col = ((JProperty)k).Name;
                            var value = ((JProperty)k).Value.ToString();
                            if (!col.ToLower().StartsWith("pk_")) continue; //Im ersten Durchgang interessieren uns nur die PK Felder
                            processPostBackForColOrMultiTable(dt, row, primaryKey, col, value);
                        }

                        //Unddann noch für die anderen Spalten
                        foreach (var k in changedRow["row"])
                        {

                            var col = ((JProperty)k).Name;
                            var value = ((JProperty)k).Value.ToString();
                            if (col.ToLower().StartsWith("pk_")) continue; //Die PKs wurden bereits im letzten Durchgang eingetragen

                            processPostBackForColOrMultiTable(dt, row, primaryKey, col, value);
                        }
                        row.EndEdit();

                        dt.Rows.Add(row);
                        oldRows.Add(row);
                    }
                }
            }
            // Runs even when no MultiSelect column was posted, in which case the queue is empty
            // and nothing happens.
            processPostBackMultiSelectCommit(dt);
        }

        /// <summary>
        /// Compares keys as strings ignoring case, so a lower-case Guid from the browser matches an
        /// upper-case ToString. Deleted and detached rows are skipped before their values are read,
        /// since reading the current value of a deleted row throws. A null key is treated as empty
        /// and matches only a row whose key text is empty.
        /// </summary>
        DataRow findRow(List<DataRow> rows, string pkName, string rowPK)
        {
            if (rowPK == null) rowPK = string.Empty;
            for (var i = 0; i < rows.Count; i++)
            {
                if (rows[i].RowState == DataRowState.Deleted
                    || rows[i].RowState == DataRowState.Detached) continue;

                var pk = rows[i][pkName].ToString();
                if (rowPK.Equals(pk, StringComparison.InvariantCultureIgnoreCase)) return rows[i];
            }
            return null;
        }

        #region " MultiSelect"
        /// <summary>
        /// Keyed by detail table name; the first MultiSelect column seen for a table fixes its
        /// value and selection columns for the rest of the postback, and the commit clears the
        /// dictionary.
        /// </summary>
        private readonly Dictionary<string, MultiSelectPostback> _liMultiSelectPostbacks = new Dictionary<string, MultiSelectPostback>();

        /// <summary>
        /// Collects, per parent row, the posted list of selected values for one detail table and
        /// later reconciles the detail table's rows with that list.
        /// </summary>
        private class MultiSelectPostback
        {
            private readonly string _detailParentColumnName;
            private readonly string _detailTableName;
            private readonly string _detailValueColumnName;
            private readonly string _selectionColName;
            private readonly DataTable _dtChanges;

            public MultiSelectPostback(string detailTableName, string detailValueColumnName, string detailParentColumnName, string selectionColumnName)
            {
                // Temporary change log: one row per posted value, with an auto-incremented id, the
                // parent key and the comma-separated selection.
                _dtChanges = new DataTable(detailTableName);
                var col = new DataColumn("changeId", typeof(int)) { AutoIncrement = true, AutoIncrementStep = 1 };
                _dtChanges.Columns.Add(col);
                _dtChanges.Columns.Add("FK_ParentTable", typeof(Guid));
                _dtChanges.Columns.Add("ValueChangeString", typeof(string));
                _detailTableName = detailTableName;
                _detailValueColumnName = detailValueColumnName;
                _detailParentColumnName = detailParentColumnName;
                _selectionColName = selectionColumnName;
            }
            public void AddDetailTempData(Guid fkParentTable, string valueChangeString)
            {
                var row = _dtChanges.NewRow();
                row.SetFieldI("FK_ParentTable", fkParentTable, false);
                row.SetFieldI("ValueChangeString", valueChangeString, false);
                _dtChanges.Rows.Add(row);
            }

            /// <summary>
            /// Doubles single quotes so a value can sit inside a quoted DataTable.Select literal,
            /// e.g. O'Neil becomes O''Neil.
            /// </summary>
            private static string escapeFilterValue(string value)
            {
                return value.Replace("'", "''");
            }

            public void ProcessPostbackMultiSelectData(DataTable dt)
            {
                // The detail table is looked up in the grid table's own DataSet, so both tables
                // must belong to the same DataSet.
                var tableGebTbl = dt.DataSet.Tables[_detailTableName];
                // Doppelte löschen.
                var doubles = new List<string>();
                // Walking backwards keeps the last entry posted for each parent and deletes
                // earlier ones; for example, entries for P1 ("a,b"), P2 and P1 again ("c") leave
                // P1 with "c" only. AcceptChanges then removes the deleted rows from the
                // collection.
                for (var i = _dtChanges.Rows.Count - 1; i >= 0; i--)
                {
                    var lkw = _dtChanges.Rows[i]["FK_ParentTable"].ToString();
                    if (doubles.Contains(lkw))
                    {
                        _dtChanges.Rows[i].Delete();
                    }
                    else
                    {
                        doubles.Add(lkw);
                    }
                }
                _dtChanges.AcceptChanges();


                foreach (DataRow row in _dtChanges.Rows)
                {
                    var parentTableId = row["FK_ParentTable"].ToString();

                    var selectionIdString = row.FieldI("ValueChangeString", (string)null);
                    // Example: the detail table holds values A and B for this parent and the
                    // posted string is "B,C". A is not in the list, so it is deleted or, with a
                    // selection column, set to false; B stays and is set to true if needed; C has
                    // no row yet and is added. Matching uses the exact value text.
                    var laRowSelectionIds = selectionIdString.Split(',');

                    var deleteRows = new List<DataRow>();
                    foreach (
                        var laRowExisting in
                            tableGebTbl.Select(_detailParentColumnName + " = '"
                                               + parentTableId + "'"))
                    {
                        var selectionIdExisiting = laRowExisting[_detailValueColumnName].ToString();
                        if (!laRowSelectionIds.Contains(selectionIdExisiting))
                        {
                            deleteRows.Add(laRowExisting);
                        }
                    }
                    // Without a selection column unselected detail rows are deleted; with one they
                    // are kept and only their flag is cleared, so their data survives.
                    for (var i = deleteRows.Count - 1; i >= 0; i--)
                    {
                        if (string.IsNullOrEmpty(_selectionColName))
                        {
                            deleteRows[i].Delete();
                        }
                        else
                        {
                            deleteRows[i].SetFieldI(_selectionColName, false, false);
                        }
                    }

                    foreach (var laExisting in laRowSelectionIds)
                    {
                        // Splitting an empty string yields one empty entry; skipping blanks means
                        // an empty selection only removes or unselects rows.
                        if (laExisting.Trim().Length == 0)
                        {
                            continue;
                        }
                        if (!tableGebTbl.Select(_detailParentColumnName + " = '" + parentTableId
                                                + "' AND " + _detailValueColumnName + "= '"
                                                + escapeFilterValue(laExisting) + "'").Any())
                        {
                            var rowGebTbl = tableGebTbl.NewRow();
                            // Only a Guid primary key is filled automatically, with a comb Guid; a
                            // key of any other type is left to the table's own defaults.
                            if (tableGebTbl.PrimaryKey.Length > 0)
                            {
                                if (tableGebTbl.PrimaryKey[0].DataType == typeof(Guid))
                                {
                                    rowGebTbl[tableGebTbl.PrimaryKey[0].ColumnName] = GuidEx.NewCombGuid();
                                }
                            }

                            // Links the new detail row to its parent through the FK column derived
                            // from the grid's PK name.
                            rowGebTbl.SetField(_detailParentColumnName, parentTableId);
                            rowGebTbl.SetField(_detailValueColumnName, laExisting);
                            if (!string.IsNullOrEmpty(_selectionColName))
                            {
                                rowGebTbl.SetField(_selectionColName, true);
                            }

                            tableGebTbl.Rows.Add(rowGebTbl);
                        }
                        else if (!string.IsNullOrEmpty(_selectionColName))
                        {
                            // The value already has a detail row, so with a selection column it is
                            // marked selected again instead of being added twice.
                            foreach (var laRowExisting in
                            tableGebTbl.Select(_detailParentColumnName + " = '" + parentTableId
                                                + "' AND " + _detailValueColumnName + "= '"
                                                + escapeFilterValue(laExisting) + "'"))
                            {
                                if (!laRowExisting.FieldI(_selectionColName, false))
                                {
                                    laRowExisting.SetField(_selectionColName, true);
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion
        
        /// <summary>
        /// MultiSelect column names have the shape "MultiSelect__&lt;detail table&gt;__&lt;value
        /// column&gt;[__&lt;selection column&gt;]".
        /// </summary>
        public const string MultiSelectPrefix = "MultiSelect";
        public const string MultiSelectDelimiter = "__";

        public DataSet GridModelDataSet { get; set; }
        public DataSet GridModelMetaDataSet { get; set; }

        /// <summary>
        /// Does nothing when the grid's table is missing. The stored data sets stay available to
        /// callers, and the CheckValid call checks the table against the tree strategy chosen in
        /// TreeBuildMode; any other mode skips the check.
        /// </summary>
        protected override void doDataBind(DataSet daten, DataSet dsMetaDaten)
        {
            var dt = daten.GetTable(DataObjekt);
            if (dt == null) return;

            GridModelDataSet = daten;
            GridModelMetaDataSet = dsMetaDaten;

            switch (TreeBuildMode)
            {
                case TreeBuildStrategyEnum.NachReihung:
                    TreeGereiht.CheckValid(dt);
                    break;
                case TreeBuildStrategyEnum.MitFKParent:
                    TreeFK_Parent.CheckValid(dt);
                    break;

            }
        }
        /// <summary>
        /// Returns the strategy that built the tree, or null when the mode selects no strategy or
        /// building fails, so callers can tell whether a tree exists.
        /// </summary>
        public TreeBuildStrategy BuildTree(DataTable dt)
        {
            switch (TreeBuildMode)
            {
                case TreeBuildStrategyEnum.NachReihung:
                    if (TreeGereiht.BuildTree(dt, this)) return TreeGereiht;
                    break;
                case TreeBuildStrategyEnum.MitFKParent:
                    if (TreeFK_Parent.BuildTree(dt, this)) return TreeFK_Parent;
                    break;
            }
            return null;
        }

        public TreeBuildStrategyEnum TreeBuildMode { get; set; }

        /// <summary>
        /// Both strategy instances exist for the model's lifetime; TreeBuildMode only chooses which
        /// one BuildTree and doDataBind use.
        /// </summary>
        private readonly TreeReihungBuildStrategy _gereihterTree = new TreeReihungBuildStrategy();

        public TreeReihungBuildStrategy TreeGereiht
        {
            get
            {
                return _gereihterTree;
            }
        }

        private readonly TreeVorgaengerBuildStrategy _voergaengerTree = new TreeVorgaengerBuildStrategy();

        public TreeVorgaengerBuildStrategy TreeFK_Parent
        {
            get
            {
                return _voergaengerTree;
            }
        }

        #region TreeNode

        /// <summary>
        /// The model is the tree's root node, so it has no parent, no row data and no index; only
        /// its children, level and tree key are kept.
        /// </summary>
        private Guid pk_Tree;

        IGridTreeNode IGridTreeNode.Parent
        {
            get
            {
                return null;
            }
        }

        List<IGridTreeNode> children = new List<IGridTreeNode>();

        ReadOnlyCollection<IGridTreeNode> IGridTreeNode.Children
        {
            get
            {
                return children.AsReadOnly();
            }
        }

        /// <summary>
        /// Replaces the whole child list, whereas Append adds a single node to the existing list.
        /// </summary>
        public void SetTreeChildNodes(IEnumerable<IGridTreeNode> newChildren)
        {
            children.Clear();
            children.AddRange(newChildren);
        }

        IGridTreeNode IGridTreeNode.Append(IGridTreeNode node)
        {
            children.Add(node);
            return node;
        }

        [Bindable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        Guid IGridTreeNode.FK_Parent
        {
            get
            {
                return Guid.Empty;
            }
        }

        public void SetPK_Tree(Guid pk_Tree)
        {
            this.pk_Tree = pk_Tree;
        }

        [Bindable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        Guid IGridTreeNode.PK_Tree
        {
            get
            {
                return pk_Tree;
            }
        }

        [Bindable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        object IGridTreeNode.this[string index]
        {
            get
            {
                return null;
            }
        }

        #endregion // TreeNode

        /// <summary>
        /// Tree level of this root node, set from inside the assembly and exposed as
        /// IGridTreeNode.Ebene.
        /// </summary>
        protected int _ebene;
        internal void setEbene(int ebene)
        {
            _ebene = ebene;
        }
        [Bindable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        int IGridTreeNode.Ebene
        {
            get
            {
                return _ebene;
            }
        }

        [Bindable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        int IGridTreeNode.TreeIndex
        {
            get
            {
                // -1 stands for "no row index", since the root node has no data row behind it.
                return -1;
            }
        }

        [Bindable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        bool IGridTreeNode.hasData
        {
            get
            {
                return false;
            }
        }


        [Bindable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        bool IGridTreeNode.hasChildren
        {
            get
            {
                return children.Count > 0;
            }
        }

        /// <summary>
        /// Example: ("Items", "FK_Value", "Selected") gives
        /// "MultiSelect__Items__FK_Value__Selected"; a null or empty selection column leaves off
        /// the last part.
        /// </summary>
        public static string getColumnNameForMultiSelect(string detailTableName, string detailValueColumn, string selectionColumn)
        {
            var retVal = MultiSelectPrefix + MultiSelectDelimiter + detailTableName + MultiSelectDelimiter + detailValueColumn;
            if (!string.IsNullOrEmpty(selectionColumn))
            {
                retVal += MultiSelectDelimiter + selectionColumn;
            }

            return retVal;
        }

        /// <summary>
        /// Reverses getColumnNameForMultiSelect. All three outputs start empty, so a name without
        /// the prefix, or with fewer parts, leaves the remaining outputs empty.
        /// </summary>
        public static void getColumnNameFromMultiSelect(string columnName, out string detailTableName, out string detailValueColumn, out string selectionColumnName)
        {
            detailTableName = detailValueColumn = selectionColumnName = "";
            if (columnName.StartsWith("MultiSelect__"))
            {
                // Skips the prefix plus the two-character delimiter, i.e. the 13 characters of
                // "MultiSelect__".
                var tmp = columnName.Substring(MultiSelectPrefix.Length + 2);

                var i = 0;
                // Each pass cuts off one "__"-separated part until nothing is left;
                // "Items__FK_Value" gives "Items" then "FK_Value". Parts after the third are read
                // but not stored.
                while (tmp.IndexOf(MultiSelectDelimiter, StringComparison.Ordinal) > 0 || tmp.Length > 0)
                {
                    var ix = tmp.IndexOf(MultiSelectDelimiter, StringComparison.Ordinal);
                    string value;
                    if (ix > -1)
                    {
                        value = tmp.Substring(0, ix);
                        tmp = tmp.Substring(ix + MultiSelectDelimiter.Length);
                    }
                    else
                    {
                        value = tmp;
                        tmp = "";
                    }

                    switch (i)
                    {
                        case 0:
                            detailTableName = value;
                            break;
                        case 1:
                            detailValueColumn = value;
                            break;
                        case 2:
                            selectionColumnName = value;
                            break;
                    }
                    i++;
                }

            }
        }

        /// <summary>
        /// Routes a posted value either to the multi-select queue or to the row column of the same
        /// name; names not in the table are ignored.
        /// </summary>
        private void processPostBackForColOrMultiTable(DataTable dt, DataRow dr, DataColumn pkTable, string columnName, string val)
        {
            if (columnName.StartsWith("MultiSelect__"))
            {
                processPostBackMultiSelectPrepare(dt, dr, pkTable, columnName, val);
            }
            else
            {
                if (!dt.Columns.Contains(columnName)) return;

                // An empty value for a non-nullable, non-string column is skipped so the row keeps
                // its current value; strings go on, since an empty string can be stored.
                if (!dt.Columns[columnName].AllowDBNull
                    && string.IsNullOrEmpty(val)
                    && dt.Columns[columnName].DataType != typeof(string))
                {
                    return;
                }
                var dc = dt.Columns[columnName];
                processPostBackCol(val, dc, dr);
            }
        }

        private void processPostBackMultiSelectPrepare(DataTable dt, DataRow dr, DataColumn pkTable, string columnName, string val)
        {
            string detailTableName, detailValueColumn, selectionColumnName;
            getColumnNameFromMultiSelect(columnName, out detailTableName, out detailValueColumn, out selectionColumnName);

            if (!_liMultiSelectPostbacks.ContainsKey(detailTableName))
            {
                // Derives the detail table's parent column from the grid's key name by swapping
                // "PK_" for "FK_", e.g. PK_Order becomes FK_Order; the replace is case-sensitive.
                var detailParentColumnName = pkTable.ColumnName.Replace("PK_", "FK_");
                var newPostback = new MultiSelectPostback(detailTableName, detailValueColumn,
                                                          detailParentColumnName, selectionColumnName);
                _liMultiSelectPostbacks.Add(detailTableName, newPostback);
            }
            var mspostback = _liMultiSelectPostbacks[detailTableName];
            // The parent key is read from the row being edited, which is why new rows get their PK
            // columns before all other columns.
            mspostback.AddDetailTempData(dr.FieldI(pkTable.ColumnName, default(Guid)), val);
        }

        private void processPostBackMultiSelectCommit(DataTable dtTable)
        {
            foreach (var key in _liMultiSelectPostbacks.Keys)
            {
                _liMultiSelectPostbacks[key].ProcessPostbackMultiSelectData(dtTable);
            }
            _liMultiSelectPostbacks.Clear();
        }

        /// <summary>
        /// Picks a parser by the column's data type; any type not listed is written as a string
        /// value.
        /// </summary>
        private void processPostBackCol(string val, DataColumn dc, DataRow dr)
        {
            if (dc == null) return;
            if (dc.DataType == typeof(Guid))
            {
                processPostBackGuid(val, dc, dr);
            }
            else if (dc.DataType == typeof(string))
            {
                processPostBackString(val, dc, dr);
            }
            else if (dc.DataType == typeof(Boolean))
            {
                processPostBackBool(val, dc, dr);
            }
            else if (dc.DataType == typeof(Int32))
            {
                processPostBackInt(val, dc, dr);
            }
            else if (dc.DataType == typeof(Double))
            {
                processPostBackDouble(val, dc, dr);
            }
            else if (dc.DataType == typeof(Decimal))
            {
                processPostBackDecimal(val, dc, dr);
            }
            else if (dc.DataType == typeof(DateTime))
            {
                processPostBackDateTime(val, dc, dr);
            }
            else if (dc.DataType == typeof(TimeSpan))
            {
                processPostBackTimeSpan(val, dc, dr);
            }
            else
            {
                processPostBackString(val, dc, dr);
            }
        }

        /// <summary>
        /// Text that does not parse as a TimeSpan clears the column to DBNull.
        /// </summary>
        private static void processPostBackTimeSpan(string val, DataColumn dc, DataRow dr)
        {
            TimeSpan time;
            if (TimeSpan.TryParse(val, out time))
            {
                dr.SetFieldI(dc.ColumnName, TimeSpan.Parse(val), true);
            }
            else
            {
                dr.SetFieldI(dc.ColumnName, DBNull.Value, true);
            }
        }

        private static void processPostBackDateTime(string val, DataColumn dc, DataRow dr)
        {
            // A column named exactly "TimeStamp" is never overwritten from the client.
            if (dc.ColumnName == "TimeStamp") return;
            DateTime dt;
            // Parsing uses the current culture; text that is not a date clears the column to
            // DBNull.
            if (DateTime.TryParse(val, out dt))
            {
                dr.SetFieldI(dc.ColumnName, DateTime.Parse(val), true);
            }
            else
            {
                dr.SetFieldI(dc.ColumnName, DBNull.Value, true);
            }
        }

        private static void processPostBackDecimal(string val, DataColumn dc, DataRow dr)
        {
            Decimal dcm;
            // Decimal, Double and Int32 columns follow the same rule: a value that parses is
            // stored, and any other text, including an empty string, becomes DBNull.
            if (Decimal.TryParse(val, out dcm))
            {
                dr.SetFieldI(dc.ColumnName, dcm, true);
            }
            else
            {
                dr.SetFieldI(dc.ColumnName, DBNull.Value, true);
            }
        }

        private static void processPostBackDouble(string val, DataColumn dc, DataRow dr)
        {
            double dbl;
            if (Double.TryParse(val, out dbl))
            {
                dr.SetFieldI(dc.ColumnName, dbl, true);
            }
            else
            {
                dr.SetFieldI(dc.ColumnName, DBNull.Value, true);
            }
        }

        private static void processPostBackInt(string val, DataColumn dc, DataRow dr)
        {
            int i;
            if (Int32.TryParse(val, out i))
            {
                dr.SetFieldI(dc.ColumnName, i, true);
            }
            else
            {
                dr.SetFieldI(dc.ColumnName, DBNull.Value, true);
            }
        }

        private static void processPostBackBool(string val, DataColumn dc, DataRow dr)
        {
            // An HTML checkbox posts "on"; "on" or "true" in any case gives true, and everything
            // else, null included, gives false.
            if (val != null && (val.ToLower() == "on" || val.ToLower() == "true"))
            {
                dr.SetFieldI(dc.ColumnName, true, true);
            }
            else
            {
                dr.SetFieldI(dc.ColumnName, false, true);
            }
        }

        private static void processPostBackString(string val, DataColumn dc, DataRow dr)
        {
            // An empty value becomes DBNull when the column allows it and an empty string
            // otherwise.
            if (string.IsNullOrEmpty(val))
            {
                dr.SetFieldI(dc.ColumnName,
                    dr.Table.Columns[dc.ColumnName].AllowDBNull
                    ? DBNull.Value
                    : (object)string.Empty, true);
                return;
            }
            dr.SetFieldI(dc.ColumnName, val, true);
        }

        private static void processPostBackGuid(string val, DataColumn dc, DataRow dr)
        {
            // Empty, "null" and "[]" all mean no value: DBNull where allowed, otherwise
            // Guid.Empty. Any other text goes to the Guid constructor, which throws when the text
            // is not in a Guid format.
            if (string.IsNullOrEmpty(val) || val.ToLower() == "null" || val.ToLower() == "[]")
            {
                dr.SetFieldI(dc.ColumnName, dr.Table.Columns[dc.ColumnName].AllowDBNull ? DBNull.Value : (object)Guid.Empty, true);
            }
            else
            {
                dr.SetFieldI(dc.ColumnName, new Guid(val.ToLower()), true);
            }
        }
    }
}
