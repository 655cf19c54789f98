using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;

namespace Ecert.Onsite.UI.Controls
{
    /// <summary>
    /// Lookup lists for key columns, deleted-row marking, row activation and update bracketing.
    /// </summary>
    public partial class ECUltraGrid
    {
        private int m_updating;

        /// <summary>
        /// Rows grow with their text.
        /// </summary>
        public bool AutoSizeRows
        {
            get { return this.AutoSizeRowsMode != DataGridViewAutoSizeRowsMode.None; }
            set { this.AutoSizeRowsMode = value ? DataGridViewAutoSizeRowsMode.AllCellsExceptHeaders : DataGridViewAutoSizeRowsMode.None; }
        }

        /// <summary>
        /// Column and value that mark a row as deleted: such rows are shown struck out and grey.
        /// </summary>
        public string DeletedCol { get; set; }

        public string DeletedFilter { get; set; }

        public event EventHandler AfterRowActivate;

        public void BeginUpdate()
        {
            if (m_updating++ == 0)
                SuspendLayout();
        }

        public void EndUpdate()
        {
            if (m_updating > 0 && --m_updating == 0)
            {
                ResumeLayout();
                Invalidate();
            }
        }

        /// <summary>
        /// Shows the filter row (row filtering on) or hides it.
        /// </summary>
        public void ShowFilterRow(bool show, bool applyToBand)
        {
            this.DisplayLayout.Override.AllowRowFiltering = show ? DefaultableBoolean.True : DefaultableBoolean.False;
        }

        /// <summary>
        /// A value list of the table's rows (value column, display column), ordered by sort; with
        /// addEmpty an entry (emptyValue, emptyText) comes first.
        /// </summary>
        public ValueList fillFromTable(DataTable table, string valueMember, string displayMember, bool addEmpty, string sort, string emptyText = "", object emptyValue = null)
        {
            ValueList list = new ValueList(table == null ? displayMember : table.TableName);
            if (addEmpty)
                list.ValueListItems.Add(emptyValue ?? DBNull.Value, emptyText);
            if (table == null)
                return list;
            foreach (DataRow row in table.Select("", sort))
                list.ValueListItems.Add(row[valueMember], Convert.ToString(row[displayMember]));
            return list;
        }

        /// <summary>
        /// Shows the column's values by the texts of the list fill builds; null when the grid has
        /// no such column.
        /// </summary>
        public UltraGridColumn SetColumnToList(string column, Func<ValueList> fill)
        {
            if (this.DisplayLayout.Bands.Count == 0 || !this.DisplayLayout.Bands[0].Columns.Exists(column))
                return null;
            UltraGridColumn gridColumn = this.DisplayLayout.Bands[0].Columns[column];
            gridColumn.ValueList = fill();
            this.Invalidate();
            return gridColumn;
        }

        /// <summary>
        /// As SetImageCol, with the column set to the given width.
        /// </summary>
        public void SetImageCol<TKey, TImage>(string column, IDictionary<TKey, TImage> images, int width) where TImage : Image
        {
            SetImageCol(column, images);
            if (this.Columns.Contains(column))
                this.Columns[column].Width = width;
        }

        protected override void OnRowEnter(DataGridViewCellEventArgs e)
        {
            base.OnRowEnter(e);
            if (this.AfterRowActivate != null)
                this.BeginInvokeIfCreated(() => this.AfterRowActivate(this, EventArgs.Empty));
        }

        private void BeginInvokeIfCreated(Action action)
        {
            // The current row is only set once OnRowEnter has returned.
            if (this.IsHandleCreated)
                this.BeginInvoke(action);
            else
                action();
        }

        protected override void OnCellFormatting(DataGridViewCellFormattingEventArgs e)
        {
            base.OnCellFormatting(e);
            if (e.RowIndex < 0 || e.ColumnIndex < 0)
                return;
            string key = this.Columns[e.ColumnIndex].Name;
            if (this.DisplayLayout.Bands.Count > 0 && this.DisplayLayout.Bands[0].Columns.Exists(key))
            {
                ValueList list = this.DisplayLayout.Bands[0].Columns[key].ValueList as ValueList;
                string text = list == null || e.Value == null ? null : list.DisplayText(e.Value);
                if (text != null)
                {
                    e.Value = text;
                    e.FormattingApplied = true;
                }
            }
            if (!string.IsNullOrEmpty(this.DeletedCol) && this.Columns.Contains(this.DeletedCol)
                && Convert.ToString(base.Rows[e.RowIndex].Cells[this.DeletedCol].Value) == this.DeletedFilter)
            {
                e.CellStyle.Font = new Font(e.CellStyle.Font ?? this.Font, FontStyle.Strikeout);
                e.CellStyle.ForeColor = Color.Gray;
            }
        }
    }
}
