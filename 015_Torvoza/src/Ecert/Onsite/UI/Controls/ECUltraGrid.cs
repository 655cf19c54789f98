using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;

namespace Ecert.Onsite.UI.Controls
{
    /// <summary>
    /// The application's grid: an UltraGrid set up by modes, with localizable grid texts and a
    /// filter image in the header of every column that has an active filter.
    /// </summary>
    public class ECUltraGrid : UltraGrid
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

        public ECUltraGrid()
        {
            this.ZendaTixltraGridDivTexte = new Dictionary<string, string>();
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
