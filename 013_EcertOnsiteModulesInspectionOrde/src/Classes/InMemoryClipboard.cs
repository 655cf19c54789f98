/*
 * Keeps three process-wide clipboards of copied DataRows. Each clipboard creates its DataSet on
 * first use and holds one table per source table name. Add copies the source table's schema the
 * first time it sees a table name, optionally adds a boolean "Selected" column that defaults to
 * true, and then copies the row in unless a row with the same primary key value is already stored.
 * Clear disposes the DataSet, and both Clear and every row actually added raise ClipboardChanged.
 */
namespace Ecert.Onsite.Modules.InspectionOrder.Classes {
    using System;
    using System.Collections.Generic;
    using System.Data;

    public abstract class InMemoryClipboard {
        static InMemoryClipboard() {
            // Only this clipboard gets the Selected column, so the two quotation clipboards return
            // every current row from GetSelectedClipboardRows.
            SanktionUndFristenManagementClipboard = new InMemoryDataSetClipboard(true);
            QuotationClipboard = new InMemoryDataSetClipboard(false);
            QuotationBillingItemClipboard = new InMemoryDataSetClipboard(false);
        }

        public static InMemoryDataSetClipboard SanktionUndFristenManagementClipboard {
            get;
            private set;
        }

        public static InMemoryDataSetClipboard QuotationBillingItemClipboard {
            get;
            private set;
        }

        public static InMemoryDataSetClipboard QuotationClipboard {
            get;
            private set;
        }

        /// <summary>
        /// The event is per instance, so a subscriber must attach to the specific static clipboard
        /// it watches.
        /// </summary>
        public event EventHandler ClipboardChanged;

        public abstract bool IsEmpty {
            get;
        }

        public abstract void Clear();

        protected void OnClipboardChanged() {
            // The handler is copied to a local first, so an unsubscribe between the null check and
            // the call cannot lead to calling null. The sender is a new object, not the clipboard,
            // so handlers cannot tell which clipboard changed from the sender.
            EventHandler handler = ClipboardChanged;
            if (handler != null) {
                handler(new object(), EventArgs.Empty);
            }
        }
    }

    public class InMemoryDataSetClipboard : InMemoryClipboard {
        private bool addSelectedColumn;

        private DataSet clipboardDataSet;

        public InMemoryDataSetClipboard(bool addSelectedColumn) {
            this.addSelectedColumn = addSelectedColumn;
        }

        public DataSet ClipboardDataSet {
            get {
                return this.clipboardDataSet;
            }
        }

        public override bool IsEmpty {
            get {
                // Only tables are checked, not rows: this is true before the first Add and after
                // Clear.
                return this.clipboardDataSet == null || this.clipboardDataSet.Tables.Count == 0;
            }
        }

        /// <summary>
        /// ClipboardChanged is raised even when nothing was stored.
        /// </summary>
        public override void Clear() {
            if (this.clipboardDataSet != null) {
                this.clipboardDataSet.Dispose();
                this.clipboardDataSet = null;
            }

            this.OnClipboardChanged();
        }

        /// <summary>
        /// Each added row raises its own ClipboardChanged, and duplicate rows are skipped without
        /// notice.
        /// </summary>
        public void AddRange(IEnumerable<DataRow> items) {
            foreach (DataRow item in items) {
                this.Add(item);
            }
        }

        public void Add(DataRow item) {
            if (this.clipboardDataSet == null) {
                this.clipboardDataSet = new DataSet();
            }

            string tableName = item.Table.TableName;
            if (!this.clipboardDataSet.Tables.Contains(tableName)) {
                // Clone copies the columns and the primary key without data, and Rows.Find below
                // needs that primary key.
                DataTable tableToAdd = item.Table.Clone();
                if (this.addSelectedColumn) {
                    tableToAdd.Columns.Add("Selected", typeof(bool));
                    // The source row has no Selected column, so the copy loop leaves this default
                    // and each pasted row starts as selected.
                    tableToAdd.Columns["Selected"].DefaultValue = true;
                }

                this.clipboardDataSet.Tables.Add(tableToAdd);
            }

            DataTable table = this.clipboardDataSet.Tables[tableName];
            // The source table must define a single-column primary key: only its first key column
            // is read, and its value is what Find looks up.
            DataColumn primaryKey = item.Table.PrimaryKey[0];
            object id = item[primaryKey];
            
            // only add if row is not in dataset
            if (table.Rows.Find(id) != null) {
                return;
            }

            DataRow newRow = table.NewRow();
            foreach (DataColumn dataColumn in newRow.Table.Columns) {
                // Values are copied by column name, so columns the clipboard table has but the
                // source lacks keep their default values.
                if (item.Table.Columns.Contains(dataColumn.ColumnName)) {
                    newRow[dataColumn] = item[dataColumn.ColumnName];
                }
            }

            table.Rows.Add(newRow);
            this.OnClipboardChanged();
        }

        public DataRow[] GetSelectedClipboardRows(DataTable table) {
            if (table == null) {
                // A null table yields an empty array rather than an exception.
                return new DataRow[0];
            }

            if (this.addSelectedColumn) {
                // CurrentRows excludes deleted rows; the empty filter in the else branch returns
                // all of them.
                return table.Select("Selected = true", string.Empty, DataViewRowState.CurrentRows);
            } else {
                return table.Select(string.Empty, string.Empty, DataViewRowState.CurrentRows);
            }
        }
    }
}
