// Stand-in for ComponentOne's C1FlexGrid enums, event arguments and renderer (not served by any
// registry).
using System;
using System.Drawing;

namespace C1.Win.C1FlexGrid
{
    [Flags]
    public enum SortFlags
    {
        None = 0,
        Ascending = 1,
        Descending = 2,
        AsDisplayed = 4,
        IgnoreCase = 8,
        UseColSort = 16
    }

    public enum AllowResizingEnum
    {
        None,
        Columns,
        Rows,
        Both,
        ColumnsUniform,
        RowsUniform,
        BothUniform
    }

    public enum KeyActionEnum
    {
        None,
        MoveDown,
        MoveAcross,
        MoveAcrossOut,
        MoveAcrossIn
    }

    public enum ShowSortPositionEnum
    {
        None,
        Above,
        Below,
        Both,
        Flat,
        UserClick,
        FixedCol
    }

    public enum DrawModeEnum
    {
        Normal,
        OwnerDraw
    }

    public enum VisualStyle
    {
        Custom,
        System,
        Office2007Blue,
        Office2010Blue
    }

    public delegate void RowColEventHandler(object sender, RowColEventArgs e);

    public class RowColEventArgs : EventArgs
    {
        public RowColEventArgs(int row, int col)
        {
            this.Row = row;
            this.Col = col;
        }

        public int Row { get; private set; }

        public int Col { get; private set; }

        public bool Cancel { get; set; }
    }

    public delegate void SortColEventHandler(object sender, SortColEventArgs e);

    public class SortColEventArgs : EventArgs
    {
        public SortColEventArgs(int col, SortFlags order)
        {
            this.Col = col;
            this.Order = order;
        }

        public int Col { get; private set; }

        public SortFlags Order { get; private set; }

        public bool Cancel { get; set; }

        public bool Handled { get; set; }
    }

    /// <summary>
    /// Gives the pens and brushes cells are drawn with; the grid's named styles decide the colours.
    /// </summary>
    public class C1FlexGridRenderer
    {
        public enum CellType
        {
            Normal,
            AlternatingCell,
            Fixed,
            Frozen,
            Selector,
            Button,
            GroupHeader,
            GroupFooter,
            MergedRange,
            HighlightedSearch
        }

        public virtual Pen GetBorderPen(CellType cellType)
        {
            return SystemPens.ControlDark;
        }

        public virtual Brush GetBackgroundBrush(C1FlexGridBase flex, CellType cellType, Rectangle bounds)
        {
            CellStyle style = cellType == CellType.Fixed || cellType == CellType.Selector ? flex.Styles.Fixed
                : cellType == CellType.AlternatingCell ? flex.Styles.Alternate : flex.Styles.Normal;
            return new SolidBrush(style.BackColor.IsEmpty ? flex.DefaultCellStyle.BackColor : style.BackColor);
        }
    }
}

namespace C1.Win.C1FlexGrid.Util
{
    public static class BaseControls
    {
        public enum BorderStyleEnum
        {
            None,
            FixedSingle,
            Fixed3D,
            Light3D,
            XpThemes
        }
    }
}
