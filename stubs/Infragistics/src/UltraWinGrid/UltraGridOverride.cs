// Stand-in for Infragistics' UltraGridOverride (Infragistics is not available here): the grid-wide
// settings; editing, adding, deleting, row selectors, selection, row height and the header, cell and
// selected-row colours are applied to the DataGridView, the other appearances are kept.
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinGrid
{
    public partial class UltraGridOverride
    {
        readonly UltraGrid m_grid;
        AllowAddNew m_allowAddNew;
        DefaultableBoolean m_allowDelete;
        DefaultableBoolean m_allowUpdate;
        DefaultableBoolean m_rowSelectors;
        SelectType m_selectTypeRow;
        int m_defaultRowHeight;
        int m_minRowHeight;
        Appearance m_cellAppearance = new Appearance();
        CellClickAction m_cellClickAction;
        HeaderClickAction m_headerClickAction;

        internal UltraGridOverride(UltraGrid grid)
        {
            m_grid = grid;
            this.HeaderAppearance.Changed += delegate { Apply(); };
            this.SelectedRowAppearance.Changed += delegate { Apply(); };
            this.ActiveRowAppearance.Changed += delegate { Apply(); };
            m_cellAppearance.Changed += delegate { Apply(); };
        }

        public AllowAddNew AllowAddNew
        {
            get { return m_allowAddNew; }
            set { m_allowAddNew = value; Apply(); }
        }

        public DefaultableBoolean AllowDelete
        {
            get { return m_allowDelete; }
            set { m_allowDelete = value; Apply(); }
        }

        public DefaultableBoolean AllowUpdate
        {
            get { return m_allowUpdate; }
            set { m_allowUpdate = value; Apply(); }
        }

        public DefaultableBoolean RowSelectors
        {
            get { return m_rowSelectors; }
            set { m_rowSelectors = value; Apply(); }
        }

        public SelectType SelectTypeRow
        {
            get { return m_selectTypeRow; }
            set { m_selectTypeRow = value; Apply(); }
        }

        /// <summary>
        /// SelectTypeCell and SelectTypeCol are only stored and never reach the DataGridView,
        /// whereas the library's grid uses them to decide how cells and columns can be selected.
        /// </summary>
        public SelectType SelectTypeCell { get; set; }

        public CellClickAction CellClickAction
        {
            get { return m_cellClickAction; }
            set { m_cellClickAction = value; Apply(); }
        }

        public HeaderClickAction HeaderClickAction
        {
            get { return m_headerClickAction; }
            set { m_headerClickAction = value; Apply(); }
        }

        public SelectType SelectTypeCol { get; set; }

        public int DefaultRowHeight
        {
            get { return m_defaultRowHeight; }
            set { m_defaultRowHeight = value; Apply(); }
        }

        public int MinRowHeight
        {
            get { return m_minRowHeight; }
            set { m_minRowHeight = value; Apply(); }
        }

        public Appearance CellAppearance
        {
            get { return m_cellAppearance; }
            set
            {
                m_cellAppearance = value ?? new Appearance();
                m_cellAppearance.Changed += delegate { Apply(); };
                Apply();
            }
        }

        /// <summary>
        /// The header style and the header, cell and row selector border styles are only stored
        /// here; the library's grid draws its headers and borders by them.
        /// </summary>
        public HeaderStyle HeaderStyle { get; set; }
        public UIElementBorderStyle BorderStyleHeader { get; set; }
        public UIElementBorderStyle BorderStyleCell { get; set; }
        public UIElementBorderStyle BorderStyleRowSelector { get; set; }

        public Appearance HeaderAppearance { get; set; } = new Appearance();
        public Appearance HotTrackHeaderAppearance { get; } = new Appearance();
        public Appearance RowAppearance { get; set; } = new Appearance();
        public Appearance RowSelectorAppearance { get; } = new Appearance();
        public Appearance ActiveRowAppearance { get; set; } = new Appearance();
        public Appearance HotTrackRowCellAppearance { get; } = new Appearance();
        public Appearance HotTrackRowAppearance { get; } = new Appearance();
        public Appearance HotTrackCellAppearance { get; } = new Appearance();
        public Appearance SelectedRowAppearance { get; } = new Appearance();
        public Appearance GroupByRowAppearance { get; set; } = new Appearance();

        internal void Apply()
        {
            if (m_grid == null)
                return;
            m_grid.AllowUserToAddRows = m_allowAddNew != AllowAddNew.No;
            m_grid.AllowUserToDeleteRows = m_allowDelete != DefaultableBoolean.False;
            m_grid.ReadOnly = m_allowUpdate == DefaultableBoolean.False;
            m_grid.RowHeadersVisible = m_rowSelectors != DefaultableBoolean.False;
            // Selection is always whole rows in this stub, whatever SelectTypeRow holds, even
            // None, which in the library's grid allows no row selection.
            m_grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            m_grid.MultiSelect = m_selectTypeRow == SelectType.Extended || m_selectTypeRow == SelectType.Default;
            // A click on a cell edits it unless the click selects the row or the cell.
            m_grid.EditMode = m_cellClickAction == CellClickAction.Edit || m_cellClickAction == CellClickAction.EditAndSelectText
                ? DataGridViewEditMode.EditOnEnter : DataGridViewEditMode.EditOnKeystrokeOrF2;
            if (m_headerClickAction != HeaderClickAction.Default)
            {
                // Only the sort actions sort on a header click.
                bool sort = m_headerClickAction == HeaderClickAction.SortSingle || m_headerClickAction == HeaderClickAction.SortMulti;
                foreach (DataGridViewColumn column in m_grid.Columns)
                    column.SortMode = sort ? DataGridViewColumnSortMode.Automatic : DataGridViewColumnSortMode.NotSortable;
            }
            int height = System.Math.Max(m_defaultRowHeight, m_minRowHeight);
            if (height > 0)
            {
                m_grid.RowTemplate.Height = height;
                foreach (DataGridViewRow row in m_grid.GridRows)
                    row.Height = height;
            }
            if (!this.HeaderAppearance.BackColor.IsEmpty)
            {
                m_grid.EnableHeadersVisualStyles = false;
                m_grid.ColumnHeadersDefaultCellStyle.BackColor = this.HeaderAppearance.BackColor;
            }
            if (!this.HeaderAppearance.ForeColor.IsEmpty)
                m_grid.ColumnHeadersDefaultCellStyle.ForeColor = this.HeaderAppearance.ForeColor;
            Appearance selected = this.SelectedRowAppearance.BackColor.IsEmpty ? this.ActiveRowAppearance : this.SelectedRowAppearance;
            if (!selected.BackColor.IsEmpty)
                m_grid.DefaultCellStyle.SelectionBackColor = selected.BackColor;
            if (!selected.ForeColor.IsEmpty)
                m_grid.DefaultCellStyle.SelectionForeColor = selected.ForeColor;
            if (m_cellAppearance.TextHAlign != HAlign.Default || m_cellAppearance.TextVAlign != VAlign.Default)
                m_grid.DefaultCellStyle.Alignment = Align(m_cellAppearance.TextHAlign, m_cellAppearance.TextVAlign);
        }

        static DataGridViewContentAlignment Align(HAlign h, VAlign v)
        {
            int column = h == HAlign.Center ? 1 : h == HAlign.Right ? 2 : 0;
            int row = v == VAlign.Top ? 0 : v == VAlign.Bottom ? 2 : 1;
            DataGridViewContentAlignment[,] map =
            {
                { DataGridViewContentAlignment.TopLeft, DataGridViewContentAlignment.TopCenter, DataGridViewContentAlignment.TopRight },
                { DataGridViewContentAlignment.MiddleLeft, DataGridViewContentAlignment.MiddleCenter, DataGridViewContentAlignment.MiddleRight },
                { DataGridViewContentAlignment.BottomLeft, DataGridViewContentAlignment.BottomCenter, DataGridViewContentAlignment.BottomRight }
            };
            return map[row, column];
        }
    }

    public enum AllowAddNew
    {
        Default,
        No,
        Yes,
        TemplateOnBottom,
        TemplateOnTop,
        FixedAddRowOnTop,
        FixedAddRowOnBottom
    }

    public enum SelectType
    {
        Default,
        None,
        Single,
        Extended,
        SingleAutoDrag,
        ExtendedAutoDrag
    }

    public enum CellClickAction
    {
        Default,
        Edit,
        EditAndSelectText,
        RowSelect,
        CellSelect,
    }

    public enum HeaderClickAction
    {
        Default,
        Select,
        SortSingle,
        SortMulti,
        ExternalSortSingle,
        ExternalSortMulti,
    }
}
