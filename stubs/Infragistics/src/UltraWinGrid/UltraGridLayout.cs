// Stand-in for Infragistics' UltraGridLayout (Infragistics is not available here): the stand-in grid
// has one band, the grid's own rows and columns. The layout's settings drive the DataGridView; its
// columns, filters and sorting are saved to and loaded from XML. A layout made with new holds what
// it loads until it is applied to a grid.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml.Linq;

namespace Infragistics.Win.UltraWinGrid
{
    public partial class UltraGridLayout
    {
        readonly UltraGrid m_grid;
        readonly List<UltraGridBand> m_bands = new List<UltraGridBand>();
        AutoFitStyle m_autoFitStyle;

        public UltraGridLayout()
        {
            this.Override = new UltraGridOverride(null);
            this.GroupByBox = new GroupByBox();
            this.Appearance = new Appearance();
            this.RowSelectorImages = new RowSelectorImages();
        }

        internal UltraGridLayout(UltraGrid grid)
        {
            m_grid = grid;
            m_bands.Add(new UltraGridBand(grid, 0));
            this.Override = new UltraGridOverride(grid);
            this.GroupByBox = new GroupByBox();
            this.Appearance = new Appearance();
            this.Appearance.Changed += delegate
            {
                // Only the appearance's back color reaches the grid in this stub, and an empty one
                // leaves the grid's color as it was; in Infragistics the layout's appearance also
                // carries its fore color, font and other appearance settings to the grid.
                if (!this.Appearance.BackColor.IsEmpty)
                    grid.BackgroundColor = this.Appearance.BackColor;
            };
            this.RowSelectorImages = new RowSelectorImages();
        }

        public BandsCollection Bands
        {
            get { return new BandsCollection(m_bands); }
        }

        public UltraGridOverride Override { get; private set; }

        public GroupByBox GroupByBox { get; private set; }

        public Appearance Appearance { get; set; }

        public RowSelectorImages RowSelectorImages { get; private set; }

        // Scroll regions and band view style have no counterpart in the DataGridView; they are kept.
        public int MaxColScrollRegions { get; set; }

        public int MaxRowScrollRegions { get; set; }

        public ScrollBounds ScrollBounds { get; set; }

        public ScrollStyle ScrollStyle { get; set; }

        public ViewStyleBand ViewStyleBand { get; set; }

        /// <summary>
        /// ExtendLastColumn lets the last column fill the grid's width; ResizeAllColumns shares the
        /// width among all columns.
        /// </summary>
        public AutoFitStyle AutoFitStyle
        {
            get { return m_autoFitStyle; }
            set
            {
                m_autoFitStyle = value;
                if (m_grid != null)
                    m_grid.ApplyAutoFit();
            }
        }

        public void PerformAutoResizeColumns(bool sizeHiddenColumns, PerformAutoSizeType autoSizeType)
        {
            if (m_grid == null)
                return;
            // sizeHiddenColumns is ignored in this stub, unlike Infragistics, where it decides
            // whether hidden columns are sized too; None and VisibleRows both size by the
            // displayed cells only.
            m_grid.AutoResizeColumns(autoSizeType == PerformAutoSizeType.AllRowsInBand
                ? DataGridViewAutoSizeColumnsMode.AllCells
                : DataGridViewAutoSizeColumnsMode.DisplayedCells);
            m_grid.ApplyAutoFit();
        }

        public void SaveAsXml(Stream stream)
        {
            XElement root = new XElement("Layout");
            foreach (UltraGridBand band in m_bands)
            {
                XElement bandElement = new XElement("Band", new XAttribute("Index", band.Index));
                foreach (UltraGridColumn column in band.Columns)
                {
                    bandElement.Add(new XElement("Column",
                        new XAttribute("Key", column.Key),
                        new XAttribute("Width", column.Width),
                        new XAttribute("Hidden", column.Hidden),
                        new XAttribute("VisiblePosition", column.Header.VisiblePosition),
                        new XAttribute("Fixed", column.Header.Fixed),
                        new XAttribute("ExcludeFromColumnChooser", column.ExcludeFromColumnChooser)));
                }
                foreach (ColumnFilter filter in band.ColumnFilters)
                {
                    XElement filterElement = new XElement("Filter",
                        new XAttribute("Key", filter.Column.Key),
                        new XAttribute("LogicalOperator", filter.LogicalOperator));
                    foreach (FilterCondition condition in filter.FilterConditions)
                    {
                        filterElement.Add(new XElement("Condition",
                            new XAttribute("Operator", condition.ComparisionOperator),
                            new XAttribute("Value", Convert.ToString(condition.CompareValue))));
                    }
                    bandElement.Add(filterElement);
                }
                foreach (UltraGridColumn column in band.SortedColumns)
                {
                    bandElement.Add(new XElement("Sorted",
                        new XAttribute("Key", column.Key),
                        new XAttribute("SortIndicator", column.SortIndicator),
                        new XAttribute("GroupBy", column.IsGroupByColumn)));
                }
                root.Add(bandElement);
            }
            root.Save(stream);
        }

        /// <summary>
        /// Reads a layout written by SaveAsXml into this (new) layout.
        /// </summary>
        public void LoadFromXml(Stream stream)
        {
            XElement root = XElement.Load(stream);
            m_bands.Clear();
            foreach (XElement bandElement in root.Elements("Band"))
            {
                UltraGridBand band = new UltraGridBand(null, (int)bandElement.Attribute("Index"));
                foreach (XElement columnElement in bandElement.Elements("Column"))
                {
                    UltraGridColumn column = new UltraGridColumn((string)columnElement.Attribute("Key"));
                    column.Width = (int)columnElement.Attribute("Width");
                    column.Hidden = (bool)columnElement.Attribute("Hidden");
                    column.Header.VisiblePosition = (int)columnElement.Attribute("VisiblePosition");
                    column.Header.Fixed = (bool)columnElement.Attribute("Fixed");
                    column.ExcludeFromColumnChooser = (ExcludeFromColumnChooser)Enum.Parse(typeof(ExcludeFromColumnChooser), (string)columnElement.Attribute("ExcludeFromColumnChooser"));
                    band.AddDetachedColumn(column);
                }
                foreach (XElement filterElement in bandElement.Elements("Filter"))
                {
                    ColumnFilter filter = band.ColumnFilters[(string)filterElement.Attribute("Key")];
                    filter.LogicalOperator = (FilterLogicalOperator)Enum.Parse(typeof(FilterLogicalOperator), (string)filterElement.Attribute("LogicalOperator"));
                    foreach (XElement conditionElement in filterElement.Elements("Condition"))
                    {
                        filter.FilterConditions.Add(
                            (FilterComparisionOperator)Enum.Parse(typeof(FilterComparisionOperator), (string)conditionElement.Attribute("Operator")),
                            (string)conditionElement.Attribute("Value"));
                    }
                }
                foreach (XElement sortedElement in bandElement.Elements("Sorted"))
                {
                    UltraGridColumn column = band.Columns[(string)sortedElement.Attribute("Key")];
                    column.SortIndicator = (SortIndicator)Enum.Parse(typeof(SortIndicator), (string)sortedElement.Attribute("SortIndicator"));
                    column.IsGroupByColumn = (bool)sortedElement.Attribute("GroupBy");
                    band.SortedColumns.AddDetached(column);
                }
                m_bands.Add(band);
            }
        }
    }

    public class BandsCollection : IEnumerable<UltraGridBand>
    {
        readonly List<UltraGridBand> m_bands;

        internal BandsCollection(List<UltraGridBand> bands)
        {
            m_bands = bands;
        }

        public int Count
        {
            get { return m_bands.Count; }
        }

        public UltraGridBand this[int index]
        {
            get { return m_bands[index]; }
        }

        public IEnumerator<UltraGridBand> GetEnumerator()
        {
            return m_bands.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// The group-by box; the stand-in grid does not group, so it shows nothing of it.
    /// </summary>
    public partial class GroupByBox
    {
        public GroupByBox()
        {
            this.Prompt = "Drag a column header here to group by that column.";
            this.Appearance = new Appearance();
            this.PromptAppearance = new Appearance();
            this.Hidden = true;
        }

        public string Prompt { get; set; }
        public bool Hidden { get; set; }
        public Appearance Appearance { get; set; }
        public Appearance PromptAppearance { get; set; }
        public UIElementBorderStyle ButtonBorderStyle { get; set; }
        public UIElementBorderStyle BorderStyle { get; set; }
        public GroupByBoxStyle Style { get; set; }
    }

    public class RowSelectorImages
    {
        public Image ActiveRowImage { get; set; }
    }

    public enum AutoFitStyle
    {
        None,
        ResizeAllColumns,
        ExtendLastColumn
    }

    public enum PerformAutoSizeType
    {
        None,
        VisibleRows,
        AllRowsInBand
    }

    public enum GroupByBoxStyle
    {
        Default,
        Full,
        Compact
    }

    public enum ScrollBounds
    {
        ScrollToLastItem,
        ScrollToFill,
    }

    public enum ScrollStyle
    {
        Deferred,
        Immediate,
    }

    public enum ViewStyleBand
    {
        Vertical,
        Horizontal,
        OutlookGroupBy,
    }
}
