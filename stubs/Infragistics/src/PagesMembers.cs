// Stand-in for Infragistics (not available here): the members the inspection-order pages (013) call
// on the grid, dock manager, tile panel and appearances. Layout and look settings are kept as set;
// rows, cells, value lists and panes do their work on the framework controls the stand-in is built on.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;

namespace Infragistics.Win
{
    public enum TextTrimming { Default, None, Character, Word, EllipsisCharacter, EllipsisWord, EllipsisPath }

    public enum GradientAlignment { Default, Element, Client, Form, Container }

    public enum SaveSettingsFormat { Binary, Xml }

    public enum ScaleImage { Never, OnlyWhenNeeded, Always }

    public partial class Appearance
    {
        public TextTrimming TextTrimming { get; set; }

        public GradientAlignment BackGradientAlignment { get; set; }
    }

    /// <summary>
    /// Draws a cell's value as an image.
    /// </summary>
    public class EmbeddableImageRenderer
    {
        public ScaleImage ScaleImage { get; set; }

        public bool DrawBorderShadow { get; set; }
    }

    /// <summary>
    /// A list of values with display texts, shown in a grid column's drop-down.
    /// </summary>
    public class ValueList
    {
        public ValueList(string key)
        {
            Key = key;
            ValueListItems = new ValueListItemsCollection();
        }

        public string Key { get; private set; }

        public ValueListItemsCollection ValueListItems { get; private set; }

        public string DisplayText(object value)
        {
            ValueListItem item = ValueListItems.FirstOrDefault(i => Equals(i.DataValue, value));
            return item == null ? null : item.DisplayText;
        }
    }

    public partial class ValueListItem
    {
        public ValueListItem(object dataValue, string displayText)
        {
            DataValue = dataValue;
            DisplayText = displayText;
        }

        public object DataValue { get; set; }

        public string DisplayText { get; set; }
    }

    public partial class ValueListItemsCollection : List<ValueListItem>
    {
        public ValueListItem Add(object dataValue, string displayText)
        {
            ValueListItem item = new ValueListItem(dataValue, displayText);
            base.Add(item);
            return item;
        }
    }

    public class ValueListsCollection : List<ValueList>
    {
        public ValueList this[string key]
        {
            get { return this.FirstOrDefault(v => v.Key == key); }
        }

        public bool Exists(string key)
        {
            return this[key] != null;
        }

        public ValueList Add(string key)
        {
            ValueList list = new ValueList(key);
            base.Add(list);
            return list;
        }
    }
}

namespace Infragistics.Win.UltraWinGrid
{
    public enum ColumnStyle { Default, Edit, EditButton, CheckBox, DropDown, DropDownList, DropDownValidate, Button, Date, DateWithoutDropDown, Time, Integer, Double, Currency, FormattedText }

    public enum AllowMultiCellOperation { None, Copy, Cut, Delete, Paste, Undo, Redo, All }

    public enum RowSelectorHeaderStyle { Default, None, ExtendFirstColumn, SeparateElement, ColumnChooserButton }

    public enum FixedHeaderIndicator { Default, Button, None, InSwapDropDown }

    public enum RefreshRow { RefreshDisplay, FireInitializeRow, ReloadData }

    /// <summary>
    /// A grid shown as a column's drop-down: its rows are the values to choose from.
    /// </summary>
    public class UltraDropDown : UltraGrid
    {
        public string ValueMember { get; set; }

        public string DisplayMember { get; set; }
    }

    public partial class UltraGridLayout
    {
        public UIElementBorderStyle BorderStyle { get; set; }

        public DefaultableBoolean CaptionVisible { get; set; }

        public int MaxBandDepth { get; set; }

        readonly Infragistics.Win.ValueListsCollection m_valueLists = new Infragistics.Win.ValueListsCollection();

        public Infragistics.Win.ValueListsCollection ValueLists
        {
            get { return m_valueLists; }
        }

        /// <summary>
        /// The grid's rows.
        /// </summary>
        public RowsCollection Rows
        {
            get { return m_grid.Rows; }
        }
    }

    public partial class UltraGridOverride
    {
        public Appearance ActiveCellAppearance { get; set; } = new Appearance();
        public Appearance CardAreaAppearance { get; set; } = new Appearance();
        public Appearance TemplateAddRowAppearance { get; set; } = new Appearance();
        public AllowMultiCellOperation AllowMultiCellOperations { get; set; }
        public DefaultableBoolean AllowRowFiltering { get; set; }
        public UIElementBorderStyle BorderStyleRow { get; set; }
        public int CellPadding { get; set; }
        public int MaxSelectedRows { get; set; }
        public RowSelectorHeaderStyle RowSelectorHeaderStyle { get; set; }
        public HeaderStyle RowSelectorStyle { get; set; }
    }

    public partial class GroupByBox
    {
        public Appearance BandLabelAppearance { get; set; } = new Appearance();
    }

    public partial class UltraGridBand
    {
        /// <summary>
        /// The stand-in grid has one band, so the band's settings are the layout's.
        /// </summary>
        public UltraGridOverride Override
        {
            get { return m_grid.DisplayLayout.Override; }
        }

        public bool Hidden { get; set; }
    }

    public partial class UltraGridColumn
    {
        public string Format { get; set; }

        public ColumnStyle Style { get; set; }

        public Appearance CellAppearance { get; set; } = new Appearance();

        public object ValueList { get; set; }
    }

    public partial class ColumnHeader
    {
        public FixedHeaderIndicator FixedHeaderIndicator { get; set; }
    }

    public partial class UltraGridRow
    {
        /// <summary>
        /// Every row of this stand-in shows a data item.
        /// </summary>
        public bool IsDataRow
        {
            get { return this.GridRow != null && this.GridRow.Index >= 0; }
        }

        public object GetCellValue(string columnKey)
        {
            return this.Cells[columnKey].Value;
        }

        /// <summary>
        /// Removes the row and its item from the grid's data source.
        /// </summary>
        public bool Delete()
        {
            if (this.GridRow == null || this.GridRow.DataGridView == null || this.GridRow.IsNewRow)
                return false;
            this.GridRow.DataGridView.Rows.Remove(this.GridRow);
            return true;
        }

        /// <summary>
        /// Removes the row (the stand-in asks no question first).
        /// </summary>
        public bool Delete(bool displayPrompt)
        {
            return Delete();
        }

        public void Refresh()
        {
            if (this.GridRow != null && this.GridRow.DataGridView != null && this.GridRow.Index >= 0)
                this.GridRow.DataGridView.InvalidateRow(this.GridRow.Index);
        }

        public void Refresh(RefreshRow action)
        {
            Refresh();
        }
    }

    public partial class UltraGridCell
    {
        public void SetValue(object value, bool storeInUndo)
        {
            this.Value = value;
        }
    }

    public partial class RowsCollection
    {
        /// <summary>
        /// The stand-in groups no rows, so these are all the rows.
        /// </summary>
        public UltraGridRow[] GetAllNonGroupByRows()
        {
            return this.ToArray();
        }
    }
}

namespace Infragistics.Win.UltraWinDock
{
    public enum DockedLocation { Floating, DockedLeft, DockedRight, DockedTop, DockedBottom }

    public enum ChildPaneStyle { HorizontalSplit, VerticalSplit, TabGroup, SlidingGroup }

    public enum AnimationSpeed { StandardSpeed, Fastest, Fast, Slow, NoAnimation }

    public enum DragIndicatorStyle { Default, VisualStudio2005, VisualStudio2008 }

    public enum DragWindowStyle { Default, Outline, LayeredWindow, LayeredWindowWithIndicators }

    public enum WindowStyle { Default, Office2003, Office2007, VisualStudio2005, VisualStudio2008 }

    /// <summary>
    /// A dock area: a group of panes at one side of the host (or floating).
    /// </summary>
    public class DockAreaPane : DockableGroupPane
    {
        public DockAreaPane(DockedLocation location, Guid id)
        {
            DockedLocation = location;
            Id = id;
            Key = id.ToString();
        }

        public DockedLocation DockedLocation { get; private set; }

        public Guid Id { get; private set; }

        /// <summary>
        /// The dock area this one is placed before (designer layout).
        /// </summary>
        public Guid DockedBefore { get; set; }

        public Point FloatingLocation { get; set; }
    }

    /// <summary>
    /// The dock manager's texts: customized ones, else the text's name.
    /// </summary>
    public static class Resources
    {
        static readonly Dictionary<string, string> s_texts = new Dictionary<string, string>();

        public static void SetCustomizedString(string name, string text)
        {
            s_texts[name] = text;
        }

        public static string GetString(string name)
        {
            string text;
            return s_texts.TryGetValue(name, out text) ? text : name;
        }
    }

    public partial class DockableGroupPane
    {
        /// <summary>
        /// The designer's form: the group's id, its floating and docked parents' ids and indexes.
        /// </summary>
        public DockableGroupPane(Guid id, Guid floatingParentId, int floatingIndex, Guid dockedParentId, int dockedIndex)
            : this()
        {
            Key = id.ToString();
        }

        public ChildPaneStyle ChildPaneStyle { get; set; }

        public int SelectedTabIndex { get; set; }
    }

    public partial class DockableControlPane
    {
        /// <summary>
        /// The designer's form: the pane's id, its floating and docked parents' ids and indexes.
        /// </summary>
        public DockableControlPane(Guid id, Guid floatingParentId, int floatingIndex, Guid dockedParentId, int dockedIndex)
            : this(id.ToString(), null, null)
        {
        }

        public Rectangle OriginalControlBounds { get; set; }

        public string TextTab { get; set; }

        public PaneSettings Settings { get; } = new PaneSettings();

        public bool Closed { get; private set; }

        public void Close()
        {
            Close(false);
        }

        /// <summary>
        /// Hides the pane's control.
        /// </summary>
        public void Close(bool force)
        {
            Closed = true;
            if (this.Control != null)
                this.Control.Visible = false;
        }

        /// <summary>
        /// Shows the pane's control again and gives it the focus.
        /// </summary>
        public void Activate()
        {
            Closed = false;
            if (this.Control != null)
            {
                this.Control.Visible = true;
                this.Control.Focus();
            }
        }
    }

    public partial class UltraDockManager
    {
        public AnimationSpeed AnimationSpeed { get; set; }

        public DragIndicatorStyle DragIndicatorStyle { get; set; }

        public DragWindowStyle DragWindowStyle { get; set; }

        public WindowStyle WindowStyle { get; set; }

        public SaveSettingsFormat SaveSettingsFormat { get; set; }

        public string SettingsKey { get; set; }

        public ContainerControl HostControl { get; set; }

        /// <summary>
        /// All control panes of all dock areas.
        /// </summary>
        public ControlPanesCollection ControlPanes
        {
            get { return new ControlPanesCollection(this); }
        }

        /// <summary>
        /// The pane showing the control, or null.
        /// </summary>
        public DockableControlPane PaneFromControl(Control control)
        {
            return this.ControlPanes.FirstOrDefault(p => p.Control == control);
        }

        public void ResetDefaultPaneSettings()
        {
            this.DefaultPaneSettings.BorderStylePane = UIElementBorderStyle.Default;
            this.DefaultPaneSettings.BorderStyleCaption = UIElementBorderStyle.Default;
        }

        /// <summary>
        /// Takes the pane texts and sizes saved by SaveAsXML; panes not in the layout stay as they are.
        /// </summary>
        public void LoadFromXML(Stream stream)
        {
            XElement root = XElement.Load(stream);
            foreach (XElement pane in root.Descendants("Pane"))
            {
                string key = (string)pane.Attribute("Key");
                foreach (DockableGroupPane area in this.DockAreas)
                {
                    foreach (DockablePaneBase p in area.Panes.Where(x => x.Key == key))
                    {
                        p.Text = (string)pane.Attribute("Text");
                        p.Size = new Size((int)pane.Attribute("Width"), (int)pane.Attribute("Height"));
                    }
                }
            }
        }
    }

    public class ControlPanesCollection : IEnumerable<DockableControlPane>
    {
        readonly UltraDockManager m_manager;

        internal ControlPanesCollection(UltraDockManager manager)
        {
            m_manager = manager;
        }

        IEnumerable<DockableControlPane> All()
        {
            return m_manager.DockAreas.SelectMany(Flatten);
        }

        static IEnumerable<DockableControlPane> Flatten(DockableGroupPane group)
        {
            foreach (DockablePaneBase pane in group.Panes)
            {
                if (pane is DockableControlPane)
                    yield return (DockableControlPane)pane;
                else if (pane is DockableGroupPane)
                    foreach (DockableControlPane inner in Flatten((DockableGroupPane)pane))
                        yield return inner;
            }
        }

        public int Count
        {
            get { return All().Count(); }
        }

        public DockableControlPane this[int index]
        {
            get { return All().ElementAt(index); }
        }

        /// <summary>
        /// Takes the pane out of its dock area.
        /// </summary>
        public void Remove(DockableControlPane pane)
        {
            foreach (DockableGroupPane area in m_manager.DockAreas)
                Remove(area, pane);
        }

        static void Remove(DockableGroupPane group, DockableControlPane pane)
        {
            group.Panes.Remove(pane);
            foreach (DockableGroupPane inner in group.Panes.OfType<DockableGroupPane>())
                Remove(inner, pane);
        }

        public IEnumerator<DockableControlPane> GetEnumerator()
        {
            return All().ToList().GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public partial class WindowDockingArea
    {
        public UltraDockManager Owner { get; set; }
    }

    public partial class UnpinnedTabArea
    {
        public UltraDockManager Owner { get; set; }
    }

    public partial class DockableWindow
    {
        public UltraDockManager Owner { get; set; }
    }
}

namespace Infragistics.Win.Misc
{
    public enum LargeTilePosition { Top, Bottom, Left, Right }

    public class TileSettings
    {
        public Appearance HeaderAppearance { get; set; } = new Appearance();
    }

    public partial class UltraTilePanel
    {
        public Size NormalModeDimensions { get; set; }

        public LargeTilePosition LargeTilePosition { get; set; }

        public TileSettings TileSettings { get; } = new TileSettings();
    }

    public partial class UltraTile
    {
        public Point PositionInNormalMode { get; set; }

        /// <summary>
        /// The control the tile shows (its only child).
        /// </summary>
        public Control Control
        {
            get { return this.Controls.Count > 0 ? this.Controls[0] : null; }
            set
            {
                this.Controls.Clear();
                if (value != null)
                {
                    value.Dock = DockStyle.Fill;
                    this.Controls.Add(value);
                }
            }
        }
    }
}
