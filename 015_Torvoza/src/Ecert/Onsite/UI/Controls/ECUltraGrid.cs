using System;
using System.Collections;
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
    /// The application's grid: an UltraGrid set up by modes, with localizable grid texts and a
    /// filter image in the header of every column that has an active filter.
    /// </summary>
    public partial class ECUltraGrid : UltraGrid
    {
        [Flags]
        public enum GridModes
        {
            None = 0,
            Header = 1,
            Columns = 2,
            HeaderSelection = 4,
            FilterRow = 8,
            FillGrid = 16,
            EditRow = 32,
            ExportApplication = 64,
            LocalizeColumns = 128,
            ColumnChooser = 256,
            ColumnMover = 512,
            OnlyPreDefinedAnzeigen = 1024,
            InspectionOrderView = 2048,
            EditDetailsView = 4096,
            DohcAC = 8192,
            DohcBC = 16384,
            DohcCC = 32768
        }

        private readonly HashSet<string> m_filteredColumns = new HashSet<string>();
        private readonly Dictionary<string, Dictionary<string, Image>> m_valueImages = new Dictionary<string, Dictionary<string, Image>>();
        private readonly HashSet<string> m_keyColumns = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        private string m_checkBoxColumn;
        private string m_checkBoxDisabledColumn;

        public ECUltraGrid()
        {
            this.ZendaTixltraGridDivTexte = new Dictionary<string, string>();
            this.Colors = new List<ColorColDefinition>();
            this.SystemHiddenColumns = new List<string>();
            this.VisibleFKColums = new List<string>();
        }

        /// <summary>
        /// Row colouring rules, applied in the order of their Reihung by CheckForRowColors.
        /// </summary>
        public List<ColorColDefinition> Colors { get; private set; }

        /// <summary>
        /// A bool column: rows where it is true are shown struck out.
        /// </summary>
        public string StrikeoutCol { get; set; }

        /// <summary>
        /// A bool column: rows where it is true are shown in italics.
        /// </summary>
        public string ItalicCol { get; set; }

        /// <summary>
        /// Columns the user never sees (hidden by HideSystemHiddenColums and AutoHideColumns).
        /// </summary>
        public List<string> SystemHiddenColumns { get; private set; }

        /// <summary>
        /// Foreign-key columns that AutoHideColumns leaves shown.
        /// </summary>
        public List<string> VisibleFKColums { get; private set; }

        /// <summary>
        /// Applies the colour rules to every row, then the strikeout and italic columns.
        /// </summary>
        public void CheckForRowColors()
        {
            List<ColorColDefinition> rules = new List<ColorColDefinition>(this.Colors);
            rules.Sort();
            foreach (UltraGridRow row in this.Rows)
            {
                foreach (ColorColDefinition rule in rules)
                    rule.perform(row);

                FontStyle style = FontStyle.Regular;
                if (IsTrue(row, this.StrikeoutCol))
                    style |= FontStyle.Strikeout;
                if (IsTrue(row, this.ItalicCol))
                    style |= FontStyle.Italic;
                ((DataGridView)this).Rows[row.Index].DefaultCellStyle.Font = style == FontStyle.Regular ? null : new Font(this.Font, style);
            }
        }

        private static bool IsTrue(UltraGridRow row, string column)
        {
            if (string.IsNullOrEmpty(column) || row.Cells[column] == null)
                return false;
            object value = row.Cells[column].Value;
            return value != null && value != DBNull.Value && Convert.ToBoolean(value);
        }

        public void HideSystemHiddenColums()
        {
            foreach (UltraGridColumn column in this.DisplayLayout.Bands[0].Columns)
            {
                if (this.SystemHiddenColumns.Contains(column.Key))
                    HideForGood(column);
            }
        }

        /// <summary>
        /// Hides the system columns, the key columns, primary keys ("PK_"), Guid columns and the
        /// foreign keys ("FK_") not listed in VisibleFKColums.
        /// </summary>
        public void AutoHideColumns()
        {
            foreach (UltraGridColumn column in this.DisplayLayout.Bands[0].Columns)
            {
                string key = column.Key;
                bool fk = key.StartsWith("FK_", StringComparison.OrdinalIgnoreCase) && !this.VisibleFKColums.Contains(key);
                if (fk || key.StartsWith("PK_", StringComparison.OrdinalIgnoreCase) || this.SystemHiddenColumns.Contains(key)
                    || m_keyColumns.Contains(key) || this.Columns[key].ValueType == typeof(Guid))
                    HideForGood(column);
            }
        }

        /// <summary>
        /// Marks the columns identifying a row; they are hidden. Keys match without regard to case,
        /// as the grid's and the DataTable's own column lookups do.
        /// </summary>
        public void SetKeyColumns(params string[] columns)
        {
            m_keyColumns.Clear();
            m_keyColumns.UnionWith(columns);
            foreach (UltraGridColumn column in this.DisplayLayout.Bands[0].Columns)
            {
                if (m_keyColumns.Contains(column.Key))
                    HideForGood(column);
            }
        }

        private static void HideForGood(UltraGridColumn column)
        {
            column.Hidden = true;
            column.ExcludeFromColumnChooser = ExcludeFromColumnChooser.True;
        }

        /// <summary>
        /// The selected rows, or the active row when none is selected.
        /// </summary>
        public UltraGridRow[] GetSelectedRows()
        {
            UltraGridRow[] rows = this.Selected.Rows.Where(r => r.Index >= 0).ToArray();
            if (rows.Length == 0 && this.CurrentRow != null && !this.CurrentRow.IsNewRow)
                rows = new[] { this.ActiveRow };
            return rows;
        }

        /// <summary>
        /// The data rows behind GetSelectedRows.
        /// </summary>
        public DataRow[] GetSelectedDataRows()
        {
            return GetSelectedRows().Select(r => r.ListObject as DataRowView).Where(v => v != null).Select(v => v.Row).ToArray();
        }

        /// <summary>
        /// The items of the rows the filters leave shown, in the shown order.
        /// </summary>
        public List<T> GetFilterdObjectList<T>()
        {
            return ((DataGridView)this).Rows.Cast<DataGridViewRow>().Where(r => r.Visible && !r.IsNewRow && r.DataBoundItem is T)
                .Select(r => (T)r.DataBoundItem).ToList();
        }

        /// <summary>
        /// The cell at the point (grid client coordinates), or null.
        /// </summary>
        public UltraGridCell CellFromMousePoint(int x, int y)
        {
            HitTestInfo hit = this.HitTest(x, y);
            if (hit.Type != DataGridViewHitTestType.Cell)
                return null;
            return this.Rows[hit.RowIndex].Cells[this.Columns[hit.ColumnIndex].Name];
        }

        /// <summary>
        /// Shows the column's values as the images given for them (no text).
        /// </summary>
        public void SetColumnTypeImage(string column, Dictionary<object, Image> images)
        {
            SetImageCol(column, images);
        }

        public void SetImageCol<TKey, TImage>(string column, IDictionary<TKey, TImage> images) where TImage : Image
        {
            Dictionary<string, Image> byValue = new Dictionary<string, Image>();
            foreach (KeyValuePair<TKey, TImage> pair in images)
            {
                byValue[ValueKey(pair.Key)] = pair.Value;
                if (pair.Key is Enum)
                    byValue[Convert.ToInt64(pair.Key).ToString()] = pair.Value;
            }
            m_valueImages[column] = byValue;
            this.Invalidate();
        }

        private static string ValueKey(object value)
        {
            return value is Enum ? Convert.ToInt64(value).ToString() : Convert.ToString(value);
        }

        /// <summary>
        /// Puts a check box into the column's header: checking it sets the column in every row
        /// whose disabledColumn is not true, unchecking clears it.
        /// </summary>
        public void ShowCheckBoxInColumnHeader(string column, string disabledColumn)
        {
            m_checkBoxColumn = column;
            m_checkBoxDisabledColumn = disabledColumn;
            if (this.Columns.Contains(column))
                this.Columns[column].SortMode = DataGridViewColumnSortMode.NotSortable;
            this.Invalidate();
        }

        protected override void OnColumnHeaderMouseClick(DataGridViewCellMouseEventArgs e)
        {
            base.OnColumnHeaderMouseClick(e);
            if (m_checkBoxColumn == null || e.ColumnIndex < 0 || this.Columns[e.ColumnIndex].Name != m_checkBoxColumn)
                return;
            bool check = !this.Rows.Where(r => !IsTrue(r, m_checkBoxDisabledColumn)).All(r => IsTrue(r, m_checkBoxColumn));
            this.EndEdit();
            foreach (UltraGridRow row in this.Rows)
            {
                if (!IsTrue(row, m_checkBoxDisabledColumn))
                    row.Cells[m_checkBoxColumn].Value = check;
            }
            this.InvalidateColumn(e.ColumnIndex);
        }

        /// <summary>
        /// Grid texts (group-by prompt, filter texts, …) by name, filled by localization.
        /// </summary>
        public Dictionary<string, string> ZendaTixltraGridDivTexte { get; private set; }

        public GridModes Modes { get; private set; }

        /// <summary>
        /// Sets the grid up for the given modes: columns resizable
        /// (Columns), movable (ColumnMover), sortable by header click (HeaderSelection, FilterRow),
        /// filling the width (FillGrid), rows editable (EditRow).
        /// </summary>
        public void SetModes(GridModes modes)
        {
            this.Modes = modes;
            this.AllowUserToResizeColumns = (modes & GridModes.Columns) != 0 || (modes & GridModes.ColumnChooser) != 0;
            this.AllowUserToOrderColumns = (modes & GridModes.ColumnMover) != 0;
            DataGridViewColumnSortMode sortMode = (modes & (GridModes.HeaderSelection | GridModes.FilterRow)) != 0
                ? DataGridViewColumnSortMode.Automatic : DataGridViewColumnSortMode.NotSortable;
            foreach (DataGridViewColumn column in this.Columns)
                column.SortMode = sortMode;
            if ((modes & GridModes.FillGrid) != 0)
                this.DisplayLayout.AutoFitStyle = AutoFitStyle.ResizeAllColumns;
            if ((modes & GridModes.EditRow) != 0)
                this.DisplayLayout.Override.AllowUpdate = DefaultableBoolean.True;
        }

        /// <summary>
        /// Marks the headers of the columns that have filter conditions with the filter image.
        /// </summary>
        public void RefreshRowFilterStyle()
        {
            m_filteredColumns.Clear();
            foreach (UltraGridBand band in this.DisplayLayout.Bands)
            {
                foreach (ColumnFilter filter in band.ColumnFilters)
                {
                    if (filter.FilterConditions.Count > 0)
                        m_filteredColumns.Add(filter.Column.Key);
                }
            }
            this.Invalidate();
        }

        protected override void OnCellPainting(DataGridViewCellPaintingEventArgs e)
        {
            base.OnCellPainting(e);
            Dictionary<string, Image> images;
            if (!e.Handled && e.RowIndex >= 0 && e.ColumnIndex >= 0 && e.Value != null
                && m_valueImages.TryGetValue(this.Columns[e.ColumnIndex].Name, out images))
            {
                Image valueImage;
                e.Paint(e.ClipBounds, DataGridViewPaintParts.All & ~DataGridViewPaintParts.ContentForeground);
                if (images.TryGetValue(ValueKey(e.Value), out valueImage) && valueImage != null)
                    e.Graphics.DrawImage(valueImage, e.CellBounds.Left + (e.CellBounds.Width - valueImage.Width) / 2,
                        e.CellBounds.Top + (e.CellBounds.Height - valueImage.Height) / 2, valueImage.Width, valueImage.Height);
                e.Handled = true;
                return;
            }
            if (!e.Handled && e.RowIndex == -1 && e.ColumnIndex >= 0 && this.Columns[e.ColumnIndex].Name == m_checkBoxColumn)
            {
                e.Paint(e.ClipBounds, DataGridViewPaintParts.All);
                bool all = this.Rows.Any() && this.Rows.Where(r => !IsTrue(r, m_checkBoxDisabledColumn)).All(r => IsTrue(r, m_checkBoxColumn));
                ControlPaint.DrawCheckBox(e.Graphics, e.CellBounds.Left + 3, e.CellBounds.Top + (e.CellBounds.Height - 13) / 2, 13, 13,
                    all ? ButtonState.Checked : ButtonState.Normal);
                e.Handled = true;
                return;
            }
            if (e.Handled || e.RowIndex != -1 || e.ColumnIndex < 0 || !m_filteredColumns.Contains(this.Columns[e.ColumnIndex].Name))
                return;
            Image image = Properties.Resources.RowFilterEnabledImage;
            e.Paint(e.ClipBounds, DataGridViewPaintParts.All);
            if (image != null)
                e.Graphics.DrawImage(image, e.CellBounds.Right - image.Width - 2, e.CellBounds.Top + (e.CellBounds.Height - image.Height) / 2, image.Width, image.Height);
            e.Handled = true;
        }
    }
}
