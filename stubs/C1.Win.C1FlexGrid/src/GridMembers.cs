// Stand-in for ComponentOne's C1FlexGrid (not served by any registry): cell images, column formats,
// alignments and image maps, the outline tree settings, the edit events and the combo editor, on
// the DataGridView the stand-in grid is built on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Win.C1FlexGrid
{
    public enum AllowFiltering { None, Default, ByValue, ByCondition, Custom }

    public enum ImageAlignEnum { LeftTop, LeftCenter, LeftBottom, CenterTop, CenterCenter, CenterBottom, RightTop, RightCenter, RightBottom, Scale, Stretch, Tile, Hide, General }

    public enum TextAlignEnum { LeftTop, LeftCenter, LeftBottom, CenterTop, CenterCenter, CenterBottom, RightTop, RightCenter, RightBottom, GeneralTop, GeneralCenter, GeneralBottom }

    [Flags]
    public enum TreeStyleFlags { None = 0, Lines = 1, Symbols = 2, ButtonBar = 4, Leaf = 8, Complete = 3, Simple = 3, CompleteLeaf = 11 }

    /// <summary>
    /// The outline tree: the column showing it and how it is drawn.
    /// </summary>
    public class GridTree
    {
        public int Column { get; set; }

        public TreeStyleFlags Style { get; set; }
    }

    /// <summary>
    /// The combo box a cell is being edited in.
    /// </summary>
    public class ComboBoxEditor
    {
        readonly ComboBox m_combo;

        internal ComboBoxEditor(ComboBox combo)
        {
            m_combo = combo;
        }

        public ComboBox.ObjectCollection Items
        {
            get { return m_combo == null ? new ComboBox.ObjectCollection(new ComboBox()) : m_combo.Items; }
        }

        /// <summary>
        /// The key (DataMap key) of the chosen entry, or null.
        /// </summary>
        public object SelectedKey
        {
            get
            {
                if (m_combo == null)
                    return null;
                object item = m_combo.SelectedItem;
                if (item is DictionaryEntry)
                    return ((DictionaryEntry)item).Key;
                return m_combo.SelectedValue ?? item;
            }
        }

        public int SelectedIndex
        {
            get { return m_combo == null ? -1 : m_combo.SelectedIndex; }
            set { if (m_combo != null) m_combo.SelectedIndex = value; }
        }
    }

    public partial class CellStyle
    {
        public ImageAlignEnum ImageAlign { get; set; }

        bool m_wordWrap;

        public bool WordWrap
        {
            get { return m_wordWrap; }
            set { m_wordWrap = value; Changed(); }
        }
    }

    public partial class CellStyleCollection
    {
        /// <summary>
        /// The style at this position (the built-in styles first, then the added ones).
        /// </summary>
        public CellStyle this[int index]
        {
            get
            {
                int i = 0;
                foreach (CellStyle style in m_styles.Values)
                {
                    if (i++ == index)
                        return style;
                }
                throw new ArgumentOutOfRangeException("index");
            }
        }
    }

    public partial class Column
    {
        /// <summary>
        /// The .NET format string the cells are shown with.
        /// </summary>
        public string Format
        {
            get { return m_column == null ? null : m_column.DefaultCellStyle.Format; }
            set { if (m_column != null) m_column.DefaultCellStyle.Format = value; }
        }

        public string EditMask { get; set; }

        /// <summary>
        /// Values shown as images instead of text (with ImageAndText false).
        /// </summary>
        public IDictionary ImageMap { get; set; }

        public bool ImageAndText { get; set; }

        public ImageAlignEnum ImageAlign { get; set; }

        public TextAlignEnum TextAlign
        {
            get { return m_textAlign; }
            set
            {
                m_textAlign = value;
                if (m_column != null)
                    m_column.DefaultCellStyle.Alignment = ToAlignment(value);
            }
        }

        TextAlignEnum m_textAlign = TextAlignEnum.GeneralCenter;

        static DataGridViewContentAlignment ToAlignment(TextAlignEnum align)
        {
            switch (align)
            {
                case TextAlignEnum.LeftTop: return DataGridViewContentAlignment.TopLeft;
                case TextAlignEnum.LeftBottom: return DataGridViewContentAlignment.BottomLeft;
                case TextAlignEnum.CenterTop: return DataGridViewContentAlignment.TopCenter;
                case TextAlignEnum.CenterCenter: return DataGridViewContentAlignment.MiddleCenter;
                case TextAlignEnum.CenterBottom: return DataGridViewContentAlignment.BottomCenter;
                case TextAlignEnum.RightTop: return DataGridViewContentAlignment.TopRight;
                case TextAlignEnum.RightCenter: return DataGridViewContentAlignment.MiddleRight;
                case TextAlignEnum.RightBottom: return DataGridViewContentAlignment.BottomRight;
                // Every General value lands here, as does LeftCenter. GeneralTop and GeneralBottom
                // therefore lose their vertical part, and numbers come out left-aligned, whereas
                // C1's General alignment puts numbers on the right and text on the left.
                default: return DataGridViewContentAlignment.MiddleLeft;
            }
        }

        CellStyle m_style;

        /// <summary>
        /// The style of the column's cells (made when first asked for, as in C1).
        /// </summary>
        public CellStyle Style
        {
            get { return m_style ?? (m_style = new CellStyle(m_grid, this.Name, null)); }
            set
            {
                m_style = value;
                if (m_column != null && value != null)
                    value.ApplyTo(m_column.DefaultCellStyle);
            }
        }

        public AllowFiltering AllowFiltering { get; set; }

        /// <summary>
        /// The column's left edge in the grid, in pixels.
        /// </summary>
        public int Left
        {
            get
            {
                if (m_column == null)
                    return 0;
                return m_grid.GetColumnDisplayRectangle(m_column.Index, false).Left;
            }
        }
    }

    public partial class Row
    {
        public bool Selected
        {
            get { return m_row != null && m_row.Selected; }
            set { if (m_row != null) m_row.Selected = value; }
        }

        /// <summary>
        /// The row's top edge in the grid, in pixels.
        /// </summary>
        public int Top
        {
            get { return m_row == null ? 0 : m_grid.GetRowDisplayRectangle(m_row.Index, false).Top; }
        }
    }

    public partial class C1FlexGridBase
    {
        readonly Dictionary<DataGridViewCell, Image> m_cellImages = new Dictionary<DataGridViewCell, Image>();

        readonly GridTree m_tree = new GridTree();

        public GridTree Tree
        {
            get { return m_tree; }
        }

        /// <summary>
        /// Column layout in the designer's text form; the stand-in builds its columns in code.
        /// </summary>
        public string ColumnInfo { get; set; }

        /// <summary>
        /// Styles in the designer's text form; the stand-in builds its styles in code.
        /// </summary>
        public string StyleInfo { get; set; }

        public KeyActionEnum KeyActionEnter
        {
            get { return m_keyActionEnter; }
            set { m_keyActionEnter = value; }
        }

        KeyActionEnum m_keyActionEnter = KeyActionEnum.MoveDown;

        public void SetCellImage(int row, int col, Image image)
        {
            DataGridViewCell cell = GetGridCell(row, col);
            if (cell == null)
                return;
            if (image == null)
                m_cellImages.Remove(cell);
            else
                m_cellImages[cell] = image;
            InvalidateCell(cell);
        }

        public Image GetCellImage(int row, int col)
        {
            DataGridViewCell cell = GetGridCell(row, col);
            Image image;
            return cell != null && m_cellImages.TryGetValue(cell, out image) ? image : null;
        }

        /// <summary>
        /// The combo box of the cell being edited (an empty one when the editor is no combo).
        /// </summary>
        public ComboBoxEditor ComboBoxEditor
        {
            get { return new ComboBoxEditor(this.EditingControl as ComboBox); }
        }

        public event RowColEventHandler BeforeEdit;

        public event RowColEventHandler AfterEdit;

        public event RowColEventHandler ComboDropDown;

        public event RowColEventHandler CellButtonClick;

        public event RowColEventHandler MouseEnterCell;

        public event RowColEventHandler MouseLeaveCell;

        public event RowColEventHandler AfterAddRow;

        public event RowColEventHandler CellChanged;

        public event RangeEventHandler AfterSelChange;

        protected override void OnCellValueChanged(DataGridViewCellEventArgs e)
        {
            base.OnCellValueChanged(e);
            if (this.CellChanged != null && e.RowIndex >= 0 && e.ColumnIndex >= 0)
                this.CellChanged(this, new RowColEventArgs(e.RowIndex + this.Rows.Fixed, e.ColumnIndex + this.Cols.Fixed));
        }

        protected override void OnCellBeginEdit(DataGridViewCellCancelEventArgs e)
        {
            if (this.BeforeEdit != null)
            {
                RowColEventArgs args = new RowColEventArgs(e.RowIndex + this.Rows.Fixed, e.ColumnIndex + this.Cols.Fixed);
                this.BeforeEdit(this, args);
                if (args.Cancel)
                {
                    e.Cancel = true;
                    return;
                }
            }
            RaiseStartEdit(e);
        }

        protected override void OnCellEndEdit(DataGridViewCellEventArgs e)
        {
            RaiseLeaveEdit(e);
            if (this.AfterEdit != null)
                this.AfterEdit(this, new RowColEventArgs(e.RowIndex + this.Rows.Fixed, e.ColumnIndex + this.Cols.Fixed));
        }

        protected override void OnUserAddedRow(DataGridViewRowEventArgs e)
        {
            base.OnUserAddedRow(e);
            if (this.AfterAddRow != null)
                this.AfterAddRow(this, new RowColEventArgs(e.Row.Index + this.Rows.Fixed, this.Col));
        }

        protected override void OnSelectionChanged(EventArgs e)
        {
            base.OnSelectionChanged(e);
            if (this.AfterSelChange != null)
                this.AfterSelChange(this, new RangeEventArgs(this.Selection, this.Selection));
        }

        protected override void OnCellMouseEnter(DataGridViewCellEventArgs e)
        {
            base.OnCellMouseEnter(e);
            if (this.MouseEnterCell != null)
                this.MouseEnterCell(this, new RowColEventArgs(e.RowIndex + this.Rows.Fixed, e.ColumnIndex + this.Cols.Fixed));
        }

        protected override void OnCellMouseLeave(DataGridViewCellEventArgs e)
        {
            base.OnCellMouseLeave(e);
            if (this.MouseLeaveCell != null)
                this.MouseLeaveCell(this, new RowColEventArgs(e.RowIndex + this.Rows.Fixed, e.ColumnIndex + this.Cols.Fixed));
        }

        protected override void OnCellContentClick(DataGridViewCellEventArgs e)
        {
            base.OnCellContentClick(e);
            // Raised only for clicks in a DataGridViewButtonColumn, whereas C1 raises
            // CellButtonClick for the ellipsis button of a column whose ComboList asks for one.
            if (this.CellButtonClick != null && e.RowIndex >= 0 && e.ColumnIndex >= 0 && base.Columns[e.ColumnIndex] is DataGridViewButtonColumn)
                this.CellButtonClick(this, new RowColEventArgs(e.RowIndex + this.Rows.Fixed, e.ColumnIndex + this.Cols.Fixed));
        }

        /// <summary>
        /// Draws a cell's image (SetCellImage) at its right.
        /// </summary>
        protected override void OnCellPainting(DataGridViewCellPaintingEventArgs e)
        {
            RaiseCellPainting(e);
            if (e.Handled || e.RowIndex < 0 || e.ColumnIndex < 0)
                return;
            Image image;
            if (!m_cellImages.TryGetValue(base.Rows[e.RowIndex].Cells[e.ColumnIndex], out image))
                return;
            e.Paint(e.ClipBounds, DataGridViewPaintParts.All);
            // The image always sits 2 pixels in from the cell's right edge and is centred
            // vertically; for example, a cell 22 high with an image 16 high puts the image at top
            // + 3. The ImageAlign of the style or column is not consulted, whereas C1 places cell
            // images by the style's ImageAlign.
            e.Graphics.DrawImage(image, e.CellBounds.Right - image.Width - 2, e.CellBounds.Top + Math.Max(0, (e.CellBounds.Height - image.Height) / 2));
            e.Handled = true;
        }

        public bool SetData(int row, string colName, object value, bool coerce)
        {
            return SetData(row, this.Cols[colName].Index, value, coerce);
        }

        public object this[int row, string colName]
        {
            get { return this[row, this.Cols[colName].Index]; }
            set { this[row, this.Cols[colName].Index] = value; }
        }
    }
}
