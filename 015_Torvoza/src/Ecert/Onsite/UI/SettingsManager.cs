/*
 * Saves and restores per-user UI state for WinForms controls through the IUserSettingsService
 * registered with ServiceManager. SettingsHolder puts a prefix in front of every key.
 * SettingsManager sends each control to a save or load routine chosen by its type, and builds
 * prefixes from the nearest enclosing Form or UserControl type plus the control's name. It can
 * also walk child controls recursively. Save and load use matching key names ("Location", "Size",
 * "WindowState", "Distance", "Settings", column name + ".VisiblePosition" or ".Width"), so a load
 * only finds values a previous save wrote, and both entry points return at once when no settings
 * service is registered.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using C1.Win.C1FlexGrid;
using Ecert.Onsite.Core.Services;
using Ecert.Onsite.UI.Controls;
using Ecert.Onsite.UI.Properties;
using Infragistics.Win.UltraWinDock;
using Infragistics.Win.UltraWinGrid;

namespace Ecert.Onsite.UI
{
    /// <summary>
    /// Places a prefix and a dot in front of each key before calling the settings service. For
    /// example, a prefix of "N.MainForm" and a name of "Size" give the key "N.MainForm.Size".
    /// </summary>
    public class SettingsHolder
    {
        public SettingsHolder(Type type)
        {
            Prefix = type.FullName + '.';
            var service = ServiceManager.Current.GetService<IUserSettingsService>();
            Service = service;
        }

        public SettingsHolder(string prefix)
        {
            Prefix = prefix + '.';
            var service = ServiceManager.Current.GetService<IUserSettingsService>();
            Service = service;
        }

        private IUserSettingsService Service { get; set; }

        public string Prefix { get; set; }

        /// <summary>
        /// With no service registered, the caller's default comes back unchanged, so loading simply
        /// keeps the control's current values.
        /// </summary>
        public T GetSetting<T>(string name, T defaultValue)
        {
            if (Service == null)
                return defaultValue;
            return Service.GetSetting(Prefix + name, defaultValue);
        }

        public void SetSetting<T>(string name, T value)
        {
            Service.SetSetting(Prefix + name, value);
        }
    }

    public static class SettingsManager
    {
        #region Save/Load Settings

        public static void SaveSettings(Control control)
        {
            SaveSettings(control, false);
        }

        /// <summary>
        /// Saves the layout of the dock manager as a setting of the parent control.
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="dockMgr"></param>
        /// <param name="name"></param>
        public static void SaveControlSettings(Control parent,UltraDockManager dockMgr, string name)
        {
            // The key is the parent's prefix plus the caller's name (the field name when called
            // from SaveSettings), so several dock managers on one form each get their own setting.
            var holder = new SettingsHolder(GetPrefix(parent));
            using (var stream = new MemoryStream())
            { //Save it as xml
                dockMgr.SaveAsXML(stream);
                // Rewinding is needed because SaveAsXML leaves the stream at its end, and
                // ReadToEnd would otherwise read nothing.
                stream.Position = 0;
                using (var reader = new StreamReader(stream))
                { //finally save as Application setting for user
                    holder.SetSetting(name, reader.ReadToEnd());
                }
            } 
            
        }

        public static void SaveSettings(Control control, bool recursive)
        {
            if (ServiceManager.Current.GetService<IUserSettingsService>() == null)
                return;

            // Only the first matching type runs, and IHandleCustomSettings is checked separately
            // afterwards, so a control can have both its built-in state and its custom state
            // saved.
            if (control is Form)
              SaveControlSettings((Form)control);
            else if (control is ECUltraGrid)
              SaveControlSettings((ECUltraGrid)control);
            else if (control is ECFlexGrid)
              SaveControlSettings((ECFlexGrid)control);
            else if (control is SplitContainer)
              SaveControlSettings((SplitContainer)control);

            if (control is IHandleCustomSettings)
            {              
                var holder = new SettingsHolder(GetPrefix(control));
                ((IHandleCustomSettings)control).SaveCustomSettings(holder);
            }
            if (recursive)
            {              
                if (control != null && ((control is Form) || (control is UserControl)))
                { //This is required to save the setting for UltraDockManager
                    // Only private instance fields declared directly on the form or user control's
                    // own type are scanned, not those of base classes. Fields holding controls are
                    // skipped because those are reached by the Controls recursion below, and each
                    // UltraDockManager found is saved under its field name.
                    foreach (var field in control.GetType().GetFields(System.Reflection.BindingFlags.DeclaredOnly |
                        System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic))
                    {
                        object value = field.GetValue(control); 
                        if (value != null && value is Control)
                            continue;
                        if (value != null && value is UltraDockManager)
                        {
                            SaveControlSettings(control, ((UltraDockManager)value), field.Name);
                        }
                    }
                }
                // Each child is saved with the same recursive flag, so the whole control tree
                // below is visited.
                foreach (Control childControl in control.Controls)
                    SaveSettings(childControl, recursive);
            }
        }

        public static void LoadSettings(Control control)
        {
            LoadSettings(control, false);
        }

        /// <summary>
        /// Mirrors SaveSettings, but the recursion only visits child controls: dock manager layouts
        /// saved by the reflection scan are not read back here.
        /// </summary>
        public static void LoadSettings(Control control, bool recursive)
        {
            if (ServiceManager.Current.GetService<IUserSettingsService>() == null)
                return;

            if (control is Form)
                LoadControlSettings((Form)control);
            else if (control is ECUltraGrid)
                LoadControlSettings((ECUltraGrid)control);
            else if (control is ECFlexGrid)
                LoadControlSettings((ECFlexGrid)control);
            else if (control is SplitContainer)
                LoadControlSettings((SplitContainer)control);

            if (control is IHandleCustomSettings)
            {
                var holder = new SettingsHolder(GetPrefix(control));
                ((IHandleCustomSettings)control).LoadCustomSettings(holder);
            }

            if (recursive)
                foreach (Control childControl in control.Controls)
                    LoadSettings(childControl, recursive);
        }

        static void LoadControlSettings(Form form)
        {
            // MDI children are skipped, matching SaveControlSettings(Form), because their position
            // belongs to the MDI parent.
            if (form.MdiParent != null)
                return;

            var holder = new SettingsHolder(form.GetType());
            Point location = holder.GetSetting(
                "Location", Point.Empty);
            // Point.Empty marks "nothing saved", so a saved location of exactly (0,0) is treated
            // as unset and not applied.
            if (!location.IsEmpty)
            {
                form.StartPosition = FormStartPosition.Manual;
                form.Location = location;
            }

            // Size is only restored for resizable borders, the same condition under which it was
            // saved.
            if (form.FormBorderStyle == FormBorderStyle.Sizable ||
                form.FormBorderStyle == FormBorderStyle.SizableToolWindow)
            {
                Size size = holder.GetSetting("Size", Size.Empty);
                if (!size.IsEmpty)
                    form.Size = size;
            }

            // If less than 20% of the restored bounds lies on any screen's working area, the form
            // is centred instead. Example: an 800x600 form (480000 px²) needs at least 96000 px²
            // visible.
            int minPercentOnScreen = 20;
            if (!IsOnScreen(new Rectangle(form.Location, form.Size), (minPercentOnScreen / 100d)))
            {
                form.StartPosition = FormStartPosition.CenterScreen;
                form.Location = new Point(0,0);
            }



            // The saved state is only applied when the form has a minimize or maximize box, with
            // the current state as the default.
            if (form.MaximizeBox || form.MinimizeBox)
                form.WindowState = holder.GetSetting("WindowState", form.WindowState);
        }

        /// <summary>
        /// Adds up the area where the rectangle overlaps each screen's working area and compares
        /// the total with the requested fraction of the rectangle's own area.
        /// </summary>
        private static bool IsOnScreen(Rectangle Rec, double MinPercentOnScreen = 0.2)
        {
            double intArea = 0;
            foreach (Screen screen in Screen.AllScreens)
            {
                Rectangle intersection = Rectangle.Intersect(Rec, screen.WorkingArea);
                //only perform calculation if there's an intersection
                if ((intersection.Width != 0 & intersection.Height != 0))
                {
                    intArea += (intersection.Width * intersection.Height);
                }
            }

            // Example: a 1000x500 rectangle with 150x500 on screen has 75000 of 500000 px², which
            // is 15% and fails the default 0.2. A zero-size rectangle always passes, since 0 >= 0.
            return (intArea >= Rec.Width * Rec.Height*MinPercentOnScreen);
        }

        static void SaveControlSettings(Form form)
        {
            if (form.MdiParent != null)
                return;

            var holder = new SettingsHolder(form.GetType());
            holder.SetSetting("Location", form.Location);

            if (form.FormBorderStyle == FormBorderStyle.Sizable ||
                form.FormBorderStyle == FormBorderStyle.SizableToolWindow)
                holder.SetSetting("Size", form.Size);

            if (form.MaximizeBox || form.MinimizeBox)
                holder.SetSetting("WindowState", form.WindowState);
        }

        static void LoadControlSettings(SplitContainer control)
        {
            var holder = new SettingsHolder(GetPrefix(control));
            // The current splitter distance is the default, so an unsaved control keeps its
            // designer value.
            control.SplitterDistance = holder.GetSetting("Distance", control.SplitterDistance);
        }

        static void LoadControlSettings(ECUltraGrid control)
        {
            var holder = new SettingsHolder(GetPrefix(control));
            // The layout is stored as an XML string; an empty string means nothing was saved and
            // the grid is left untouched.
            var settings = holder.GetSetting("Settings", "");
          
            if (!string.IsNullOrEmpty(settings))
            {
                var layout = new UltraGridLayout();
                try
                {
                    using (var stream = new MemoryStream())
                    using (var writer = new StreamWriter(stream))
                    {
                        // The string is written to a memory stream and rewound so LoadFromXml can
                        // read it. The loaded layout is then copied over selectively by
                        // ApplyLayout rather than replacing the grid's layout.
                        writer.Write(settings);
                        writer.Flush();
                        stream.Position = 0;
                        layout.LoadFromXml(stream);
                        ApplyLayout(control, layout);
                    }
                }
                catch { }
                finally
                {
                    // Runs whether or not loading or applying threw, since any exception above is
                    // swallowed.
                    control.RefreshRowFilterStyle();
                }
            }
        }

        /// <summary>
        /// Copies saved column widths, positions, visibility, filters and sorting onto the live
        /// grid. Bands are matched by index and columns by key, and nothing is applied if the band
        /// counts differ.
        /// </summary>
        private static void ApplyLayout(UltraGrid grid, UltraGridLayout layout)
        {
            try
            {
                if (layout.Bands.Count != grid.DisplayLayout.Bands.Count)
                    return;
                foreach (UltraGridBand band in layout.Bands)
                {
                    UltraGridBand currentBand = grid.DisplayLayout.Bands[band.Index];
                    foreach (UltraGridColumn column in band.Columns)
                    {
                        if (!currentBand.Columns.Exists(column.Key)) continue;
                        UltraGridColumn currentColumn = currentBand.Columns[column.Key];
                        currentColumn.Width = column.Width;
                        currentColumn.Header.VisiblePosition = column.Header.VisiblePosition;
                        currentColumn.Hidden = column.Hidden;

                        //there's just one issue, the ExcludeFromColumnChooser is specified by developers. By
                        //loading user's layout, it could potentially overwrite it.

                        if ((!currentColumn.Header.Fixed) && 
                            (currentColumn.ExcludeFromColumnChooser != column.ExcludeFromColumnChooser) &&
                            (currentColumn.ExcludeFromColumnChooser == ExcludeFromColumnChooser.True) &&
                            !currentColumn.Hidden)
                        {
                            // A non-fixed column that the current grid excludes from the column
                            // chooser, where the saved layout had a different exclusion value, is
                            // kept hidden. This stops an older layout from making such a column
                            // visible again.
                            currentColumn.Hidden = true;
                        }

                    }

                    //apply filter only if the column exists
                    foreach (ColumnFilter columnFilter in band.ColumnFilters)
                    {
                        // Filters are matched by column key, and the target's conditions are
                        // cleared first so the saved conditions replace them rather than add to
                        // them.
                        if (!currentBand.ColumnFilters.Exists(columnFilter.Column.Key)) continue;
                        ColumnFilter targetFilter = currentBand.ColumnFilters[columnFilter.Column.Key];
                        targetFilter.ClearFilterConditions();
                        targetFilter.LogicalOperator = columnFilter.LogicalOperator;
                        if (columnFilter.FilterConditions.Count != 0)
                            foreach (FilterCondition fc in columnFilter.FilterConditions)
                                targetFilter.FilterConditions.Add(fc.ComparisionOperator, fc.CompareValue);
                    }

                    //apply sorting -- we need to clear out the collection before adding it
                    currentBand.SortedColumns.Clear();

                    // Sorted columns are added back in their saved order. Descending is the
                    // inverse of an ascending indicator, and group-by status is kept.
                    foreach (UltraGridColumn sortedColumn in band.SortedColumns)
                    {
                        if (!currentBand.Columns.Exists(sortedColumn.Key)) continue;

                        UltraGridColumn currentSortedColumn = currentBand.Columns[sortedColumn.Key];
                        currentBand.SortedColumns.Add(sortedColumn.Key, sortedColumn.SortIndicator == SortIndicator.Ascending, sortedColumn.IsGroupByColumn);
                    }
                }


            }
            catch { }
        }


        static void LoadControlSettings(ECFlexGrid control)
        {
            // Positions are collected first and moved after the loop, so Cols is not reordered
            // while it is being enumerated. A saved position that is out of range (at or beyond
            // Cols.Count) is dropped.
            var holder = new SettingsHolder(GetPrefix(control));
            Dictionary<Column, int> columnPositions = new Dictionary<Column, int>();
            foreach (Column column in control.Cols)
            {

                int visiblePosition = holder.GetSetting(column.Name + ".VisiblePosition", column.Index);

                if (control.Cols.Count > visiblePosition)
                    columnPositions.Add(column, visiblePosition);

                // Width defaults to the current width when no value was saved.
                column.Width = holder.GetSetting(column.Name + ".Width", column.Width);
            }

            foreach (var visiblePosition in columnPositions.Keys)
                visiblePosition.Move(columnPositions[visiblePosition]);
        }

        static void SaveControlSettings(ECUltraGrid control)
        {
            var holder = new SettingsHolder(GetPrefix(control));
            using (var stream = new MemoryStream())
            {
                // The grid's full display layout is saved as XML under the single key "Settings",
                // which LoadControlSettings(ECUltraGrid) reads back.
                control.DisplayLayout.SaveAsXml(stream);
                stream.Position = 0;
                using (var reader = new StreamReader(stream))
                {
                    holder.SetSetting("Settings", reader.ReadToEnd());
                }
            }
        }

        static void SaveControlSettings(SplitContainer control)
        {
            var holder = new SettingsHolder(GetPrefix(control));
            using (var stream = new MemoryStream())
            {

                // Only SplitterDistance is stored, under "Distance".
                holder.SetSetting("Distance", control.SplitterDistance);
            }
        }

        static void SaveControlSettings(ECFlexGrid control)
        {
            var holder = new SettingsHolder(GetPrefix(control));
            foreach (Column column in control.Cols)
            {
                // The column's current index is stored as its visible position, and keys are built
                // from column names, so columns need distinct names to keep separate settings.
                holder.SetSetting(column.Name + ".VisiblePosition", column.Index);
                holder.SetSetting(column.Name + ".Width", column.Width);
            }
        }

        #endregion
        #region Utils

        /// <summary>
        /// Example: a control named "grid1" inside a form of type N.MainForm gives
        /// "N.MainForm.grid1", and SettingsHolder then adds a dot. Without an enclosing Form or
        /// UserControl, only the name is used.
        /// </summary>
        static string GetPrefix(Control control)
        {
            var formOrControl = GetParentControl(control);
            if (formOrControl != null)
                return formOrControl.GetType().FullName + '.' + control.Name;
            return control.Name;
        }

        /// <summary>
        /// Starts from the control itself, so a Form or UserControl is its own parent here. Returns
        /// null when no ancestor qualifies.
        /// </summary>
        static Control GetParentControl(Control control)
        {
            var current = control;
            while (current != null)
            {
                if (current is Form || current is UserControl)
                    break;
                current = current.Parent;
            }

            return current;
        }

        #endregion

    }
}
