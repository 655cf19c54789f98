/*
 * Applies the application's colour scheme to standard WinForms controls, project controls and
 * third-party grids, tabs, toolbars and dock managers. ApplyStyle(object, bool) checks the runtime
 * type, casts, and hands the object to the matching typed overload. Each typed overload sets fixed
 * colours or EcertColors values on that object. With recursion on, the walk also scans the private
 * fields of forms and user controls and then descends through each Controls collection. The class
 * holds no fields; the only lasting link it creates is the set of selection and dispose handlers
 * it attaches to each UltraGrid.
 */
using System;
using System.Windows.Forms;
using Ecert.Onsite.UI.Controls;
using System.Reflection;
using Infragistics.Win.UltraWinExplorerBar;
using C1.Win.C1FlexGrid;
using Infragistics.Win.UltraWinTabControl;
using Infragistics.Win.UltraWinTabbedMdi;
using Infragistics.Win.UltraWinToolbars;
using Infragistics.Win.UltraWinDock;
using Infragistics.Win.UltraWinProgressBar;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.Misc;
using System.Drawing;

namespace Ecert.Onsite.UI.Styles
{
    /// <summary>
    /// All public members share the name ApplyStyle. An argument whose static type is a known
    /// control binds to its typed overload at compile time. An argument typed as object goes
    /// through the runtime dispatcher instead.
    /// </summary>
    public static class StyleManager
    {
        /// <summary>
        /// Styles only the object passed in. Its children and fields are left untouched.
        /// </summary>
        public static void ApplyStyle(object control)
        {
            ApplyStyle(control, false);
        }
        /// <summary>
        /// Only the first matching type test is styled. A type that derives from another tested
        /// type must therefore be tested before its base, or it gets the base style instead.
        /// MidetecPanel needs no branch of its own because the Panel overload handles it. Objects
        /// that match no test, including plain values found by the field scan, fall through without
        /// any change.
        /// </summary>
        public static void ApplyStyle(object control, bool recursive)
        {
            // Apply style to passed control
            if (control is Form)
            {
                // The cast is what selects the typed overload. Passing control uncast would bind
                // back to ApplyStyle(object) and loop through here without end; every branch below
                // depends on the same cast.
                ApplyStyle((Form)control);
            }
            else if (control is UserControl)
            {
                ApplyStyle((UserControl)control);
            }
            else if (control is MidetecHeadingLabel)
            {
                ApplyStyle((MidetecHeadingLabel)control);
            }
            else if (control is Button)
            {
                ApplyStyle((Button)control);
            }
            else if (control is MidetecTextBox)
            {
                ApplyStyle((MidetecTextBox)control);
            }
            else if (control is MidetecComboBox)
            {
                ApplyStyle((MidetecComboBox)control);
            }
            else if (control is Panel)
            {
                ApplyStyle((Panel)control);
            }
            else if (control is MidetecDateTimePicker)
            {
                ApplyStyle((MidetecDateTimePicker)control);
            }
            else if (control is ToolBar)
            {
                ApplyStyle((ToolBar)control);
            }
            else if (control is ToolStrip)
            {
                ApplyStyle((ToolStrip)control);
            }
            else if (control is C1FlexGrid)
            {
                ApplyStyle((C1FlexGrid)control);
            }
            else if (control is Infragistics.Win.UltraWinProgressBar.UltraProgressBar)
            {
                ApplyStyle((Infragistics.Win.UltraWinProgressBar.UltraProgressBar)control);
            }
            else if (control is Infragistics.Win.UltraWinExplorerBar.UltraExplorerBar)
            {
                ApplyStyle((Infragistics.Win.UltraWinExplorerBar.UltraExplorerBar)control);
            }
            else if (control is Infragistics.Win.UltraWinTabControl.UltraTabControl)
            {
                ApplyStyle((Infragistics.Win.UltraWinTabControl.UltraTabControl)control);
            }
            else if (control is Infragistics.Win.UltraWinTabbedMdi.UltraTabbedMdiManager)
            {
                // Manager branches run when the object is passed in directly or found by the field
                // scan below. That scan is the only route here for objects that are not Controls.
                ApplyStyle((Infragistics.Win.UltraWinTabbedMdi.UltraTabbedMdiManager)control);
            }
            else if (control is Infragistics.Win.UltraWinToolbars.UltraToolbarsManager)
            {
                ApplyStyle((Infragistics.Win.UltraWinToolbars.UltraToolbarsManager)control);
            }
            else if (control is Infragistics.Win.UltraWinDock.UltraDockManager)
            {
                ApplyStyle((Infragistics.Win.UltraWinDock.UltraDockManager)control);
            }
            else if (control is Infragistics.Win.UltraWinGrid.UltraGrid)
            {
                ApplyStyle((Infragistics.Win.UltraWinGrid.UltraGrid)control);
            }
            else if (control is Infragistics.Win.Misc.UltraGroupBox)
            {
                ApplyStyle((Infragistics.Win.Misc.UltraGroupBox)control);
            }

            // Process all control children recursively (optionally)
            if (control is Control && recursive)
            {
                // First, check the control's declared fields and examine for style
                // This is needed to handle ultracontrols which are not children of the passed control
                if (control is Form || control is UserControl)
                {
                    // DeclaredOnly plus NonPublic limits the scan to private, protected and
                    // internal instance fields declared on the runtime type itself. A manager held
                    // in a field of a base form class, or in a public field, is not found here.
                    FieldInfo[] fieldInfo = control.GetType().GetFields(BindingFlags.DeclaredOnly | BindingFlags.NonPublic | BindingFlags.Instance); ;
                    foreach (FieldInfo i in fieldInfo)
                    {
                        // Fields are read at call time, so a field that is still null, for example
                        // before the designer code has run, is skipped and never styled.
                        object fieldObject = i.GetValue(control);
                        // Controls are skipped here because the Controls walk below reaches the
                        // ones in the tree, which keeps them from being styled twice. A control
                        // stored in a field but never added to any Controls collection is not
                        // styled at all.
                        if (fieldObject != null && !(fieldObject is Control))
                        {
                            // fieldObject is never a Control here, so the recursive flag has no
                            // further effect and only its type branch runs. Strings, collections
                            // and other plain fields match nothing and are ignored.
                            ApplyStyle(fieldObject, recursive);
                        }
                    }
                }

                // Next, handle the passed control
                foreach (Control c in ((Control)control).Controls)
                {
                    // The walk is depth-first and styles each child after its parent. A child that
                    // is itself a Form or UserControl gets its own field scan when its turn comes.
                    ApplyStyle(c, recursive);
                }
            }
        }
        public static void ApplyStyle(UserControl userControl)
        {
            // Only the background changes; border and child styling come from the other overloads.
            userControl.BackColor = EcertColors.FormBackColor;
        }
        public static void ApplyStyle(Form form)
        {
            form.BackColor = EcertColors.FormBackColor;

            // The property is looked up by name on the runtime type. Any form class that exposes a
            // public BorderColor picks up the border colour without this code naming its type, and
            // forms without one skip the step.
            PropertyInfo prop = form.GetType().GetProperty("BorderColor");
            if (prop != null)
            {
                prop.SetValue(form, EcertColors.BorderColor, null);
            }
        }
        public static void ApplyStyle(MidetecHeadingLabel label)
        {
            label.ForeColor = EcertColors.MainColor;
        }
        public static void ApplyStyle(Button button)
        {
            // A button with no Tag always gets styled. Any Tag object whose ToString returns
            // exactly "NoStyle" opts the button out and leaves its colours as designed.
            if (button.Tag != null)
            {
            // Allow button style to be explicitly overridden
            if (button.Tag.ToString() == "NoStyle")
                return;
            }

            button.BackColor = EcertColors.ButtonBackColor;
            // FlatAppearance.BorderColor is shown only while FlatStyle is Flat, so the border
            // colour below depends on this line.
            button.FlatStyle = FlatStyle.Flat;
            button.FlatAppearance.BorderColor = EcertColors.BorderColor;
        }
        public static void ApplyStyle(Panel panel)
        {
            if (panel is MidetecPanel)
            {
                ((MidetecPanel)panel).BorderColor = EcertColors.BorderColor;
            }
            // Only a panel still on the default system Control colour is switched to white. A
            // panel given any other back colour at design time keeps it.
            if (panel.BackColor == Color.FromKnownColor( KnownColor.Control))
            {
                panel.BackColor = Color.White;
            }
        }
        public static void ApplyStyle(ToolStrip toolbar)
        {
            // Only the back colour is set; the strip's renderer and items keep their own
            // appearance.
            toolbar.BackColor = Color.White; 
        }
        public static void ApplyStyle(ToolBar toolbar)
        {
            toolbar.BackColor = Color.White;
        }
        public static void ApplyStyle(MidetecTextBox textbox)
        {
            // FixedSingle gives the box a single-line border for BorderColor to colour.
            textbox.BorderStyle = BorderStyle.FixedSingle;
            textbox.BorderColor = EcertColors.BorderColor;
        }
        public static void ApplyStyle(MidetecComboBox combobox)
        {
            // It's not possible to override the base combobox control in order to implement a
            // more stylish border. A border color of control is closest, but doesn't clean up the
            // focus effect. Bonk!

            combobox.BorderColor = EcertColors.BorderColor;
            combobox.FlatStyle = FlatStyle.Flat;
        }
        public static void ApplyStyle(MidetecDateTimePicker dateTimePicker)
        {
            dateTimePicker.BorderColor = EcertColors.BorderColor;
            // FlatStyle on this control is a bool, unlike the enum used by the combo box above.
            dateTimePicker.FlatStyle = true;
        }
        public static void ApplyStyle(UltraDockManager dockMgr)
        {
            // Flat mode is turned on and app styling and OS themes are turned off before the
            // appearances below are set.
            dockMgr.UseAppStyling = false;
            dockMgr.UseFlatMode = Infragistics.Win.DefaultableBoolean.True;
            dockMgr.UseOsThemes = Infragistics.Win.DefaultableBoolean.False;


            // Scheme for panes: the inactive caption is white with MainColor text, and the active
            // caption is MainColorLight. The active tab is MainColor with white text, and the
            // other tabs are white with black text. Each BackColor2 matches its BackColor, so no
            // gradient shows.
            dockMgr.DefaultGroupSettings.TabAreaAppearance.BackColor = Color.White;
            dockMgr.DefaultPaneSettings.BorderStylePane= Infragistics.Win.UIElementBorderStyle.None;
            dockMgr.DefaultPaneSettings.BorderStyleCaption = Infragistics.Win.UIElementBorderStyle.Solid;
            dockMgr.DefaultPaneSettings.CaptionAppearance.BackColor = Color.White;
            dockMgr.DefaultPaneSettings.CaptionAppearance.BackColor2 = Color.White;
            dockMgr.DefaultPaneSettings.CaptionAppearance.ForeColor = EcertColors.MainColor;
            dockMgr.DefaultPaneSettings.CaptionAppearance.BorderColor = EcertColors.MainColor;
            dockMgr.DefaultPaneSettings.ActiveCaptionAppearance.BackColor = EcertColors.MainColorLight;
            dockMgr.DefaultPaneSettings.ActiveCaptionAppearance.BackColor2 = EcertColors.MainColorLight;
            dockMgr.DefaultPaneSettings.ActiveCaptionAppearance.ForeColor = EcertColors.MainColor;
            dockMgr.DefaultPaneSettings.ActiveCaptionAppearance.BorderColor = EcertColors.MainColorLight;
            dockMgr.DefaultPaneSettings.ActiveTabAppearance.BackColor = EcertColors.MainColor;
            dockMgr.DefaultPaneSettings.ActiveTabAppearance.BackColor2 = EcertColors.MainColor;
            dockMgr.DefaultPaneSettings.ActiveTabAppearance.ForeColor = Color.White;
            dockMgr.DefaultPaneSettings.ActiveTabAppearance.BorderColor = EcertColors.MainColor;
            dockMgr.DefaultPaneSettings.TabAppearance.BackColor = Color.White;
            dockMgr.DefaultPaneSettings.TabAppearance.BackColor2 = Color.White;
            dockMgr.DefaultPaneSettings.TabAppearance.BorderColor = Color.White;
            dockMgr.DefaultPaneSettings.TabAppearance.ForeColor = Color.Black;
        }
        public static void ApplyStyle(Infragistics.Win.UltraWinToolbars.UltraToolbarsManager toolbar)
        {
            // Set general style
            toolbar.UseAppStyling = false;
            // Flat mode is set and Office 2007 UI compatibility is turned off before the ribbon
            // appearances are set.
            toolbar.UseFlatMode = Infragistics.Win.DefaultableBoolean.True;
            toolbar.Office2007UICompatibility = false;

            // Ribbon settings
            toolbar.Ribbon.TabAreaAppearance.BackColor = Color.White;
            toolbar.Ribbon.TabAreaAppearance.BackColor2 = Color.White;
            toolbar.Ribbon.GroupSettings.Appearance.BackColor = Color.White;
            toolbar.Ribbon.GroupSettings.Appearance.BackColor2 = Color.White;
            toolbar.Ribbon.TabSettings.Appearance.BackColor = Color.White;
            toolbar.Ribbon.TabSettings.Appearance.BackColor2 = Color.White;
            toolbar.Ribbon.TabSettings.Appearance.BorderColor = EcertColors.MainColorLight;
            toolbar.Ribbon.TabSettings.TabItemAppearance.BorderColor = EcertColors.MainColorLight;
            toolbar.Ribbon.TabSettings.TabItemAppearance.BorderColor2 = EcertColors.MainColorLight;
            toolbar.Ribbon.TabSettings.TabItemAppearance.BorderColor3DBase = Color.Transparent;
            toolbar.Ribbon.GroupSettings.Appearance.BorderColor = EcertColors.BorderColor;
            toolbar.Ribbon.GroupSettings.Appearance.BorderColor2 = EcertColors.BorderColor;
            toolbar.Ribbon.GroupSettings.CaptionAppearance.BackColor = EcertColors.MainColor;
            toolbar.Ribbon.GroupSettings.CaptionAppearance.BackColor2 = EcertColors.MainColor;
            toolbar.Ribbon.GroupSettings.CaptionAppearance.ForeColor = Color.White;
            toolbar.Ribbon.TabSettings.HotTrackTabItemAppearance.BackColor = Color.White;
            toolbar.Ribbon.TabSettings.HotTrackTabItemAppearance.BackColor2 = Color.White;
            toolbar.Ribbon.TabSettings.HotTrackTabItemAppearance.ForeColor = EcertColors.MainColor;
            // The hot-tracked selected tab gets the same colours as the selected tab, so hovering
            // over the current tab does not change its look.
            toolbar.Ribbon.TabSettings.HotTrackSelectedTabItemAppearance.BorderColor = EcertColors.MainColor;
            toolbar.Ribbon.TabSettings.HotTrackSelectedTabItemAppearance.BorderColor2 = EcertColors.MainColor;
            toolbar.Ribbon.TabSettings.HotTrackSelectedTabItemAppearance.BackColor = EcertColors.MainColor;
            toolbar.Ribbon.TabSettings.HotTrackSelectedTabItemAppearance.BackColor2 = EcertColors.MainColor;
            toolbar.Ribbon.TabSettings.HotTrackSelectedTabItemAppearance.ForeColor = Color.White;
            toolbar.Ribbon.TabSettings.SelectedTabItemAppearance.BackColor = EcertColors.MainColor;
            toolbar.Ribbon.TabSettings.SelectedTabItemAppearance.BackColor2 = EcertColors.MainColor;
            toolbar.Ribbon.TabSettings.SelectedTabItemAppearance.BorderColor = EcertColors.MainColor;
            toolbar.Ribbon.TabSettings.SelectedTabItemAppearance.BorderColor3DBase = Color.Transparent;
            toolbar.Ribbon.TabSettings.SelectedTabItemAppearance.BorderAlpha = Infragistics.Win.Alpha.Opaque;
            toolbar.Ribbon.TabSettings.SelectedTabItemAppearance.BorderColor2 = EcertColors.MainColor;
            toolbar.Ribbon.TabSettings.SelectedTabItemAppearance.ForeColor = Color.White;
            toolbar.Ribbon.GroupSettings.PressedAppearance.BackColor = EcertColors.MainColorLight;
            toolbar.Ribbon.GroupSettings.PressedAppearance.BackColor2 = EcertColors.MainColorLight;
            toolbar.Ribbon.GroupSettings.PressedAppearance.BorderColor = EcertColors.MainColorLight;
            toolbar.Ribbon.GroupSettings.PressedAppearance.BorderColor2 = EcertColors.MainColorLight;
            toolbar.Ribbon.GroupSettings.HotTrackAppearance.BackColor = EcertColors.MainColorLight;
            toolbar.Ribbon.GroupSettings.HotTrackAppearance.BackColor2 = EcertColors.MainColorLight;
            toolbar.Ribbon.GroupSettings.HotTrackAppearance.BorderColor = EcertColors.MainColorLight;
            toolbar.Ribbon.GroupSettings.HotTrackAppearance.BorderColor2 = EcertColors.MainColorLight;
            // The toolbar style is set after all the ribbon appearances.
            toolbar.Style = ToolbarStyle.VisualStudio2005;
        }
        public static void ApplyStyle(Infragistics.Win.UltraWinTabControl.UltraTabControl tab)
        {
            // Hot tracking is off, so tabs have no hover colour; only the active and selected
            // states differ from the white resting tabs.
            tab.UseAppStyling = false;
            tab.UseFlatMode = Infragistics.Win.DefaultableBoolean.True;
            tab.UseOsThemes = Infragistics.Win.DefaultableBoolean.False;
            tab.UseHotTracking = Infragistics.Win.DefaultableBoolean.False;

            // Active and selected tabs get identical colours, so the two states look the same.
            tab.ActiveTabAppearance.BackColor = EcertColors.MainColor;
            tab.ActiveTabAppearance.BackColor2 = EcertColors.MainColor;
            tab.ActiveTabAppearance.BorderColor = EcertColors.MainColor;
            tab.ActiveTabAppearance.ForeColor = Color.White;

            tab.SelectedTabAppearance.BackColor = EcertColors.MainColor;
            tab.SelectedTabAppearance.BackColor2 = EcertColors.MainColor;
            tab.SelectedTabAppearance.BorderColor = EcertColors.MainColor;
            tab.SelectedTabAppearance.ForeColor = Color.White;

            // Resting tabs are white with white borders, so they blend into the white header area
            // set below.
            tab.Appearance.BorderColor = Color.White;
            tab.Appearance.BackColor = Color.White;
            tab.Appearance.BackColor2 = Color.White;
            tab.Appearance.ForeColor = Color.Black;

            // The client area keeps a border in the shared BorderColor around a white body.
            tab.ClientAreaAppearance.BorderColor = EcertColors.BorderColor;
            tab.ClientAreaAppearance.BackColor = Color.White;
            tab.ClientAreaAppearance.BackColor2 = Color.White;
            
            tab.TabHeaderAreaAppearance.BackColor = Color.White;
            tab.TabHeaderAreaAppearance.BackColor2 = Color.White;
            // The tab style is set after all the appearances.
            tab.Style = UltraTabControlStyle.VisualStudio;
        }
        public static void ApplyStyle(Infragistics.Win.UltraWinProgressBar.UltraProgressBar progressBar)
        {
            // Only the border and fill are coloured; the unfilled part keeps the control's own
            // background.
            progressBar.UseAppStyling = false;
            progressBar.UseOsThemes = Infragistics.Win.DefaultableBoolean.False;
            progressBar.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            progressBar.Appearance.BorderColor = EcertColors.BorderColor;
            // The fill is a vertical gradient from MainColor at one edge to MainColorLight at the
            // other, since BackGradientStyle is Vertical.
            progressBar.FillAppearance.BackColor = EcertColors.MainColor;
            progressBar.FillAppearance.BackColor2 = EcertColors.MainColorLight;
            progressBar.FillAppearance.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
        }
        public static void ApplyStyle(Infragistics.Win.UltraWinExplorerBar.UltraExplorerBar explorerBar)
        {
            // A solid border in BorderColor on a white background is set before the header
            // colours.
            explorerBar.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            explorerBar.UseAppStyling = false;
            explorerBar.Appearance.BorderColor = EcertColors.BorderColor;
            explorerBar.Appearance.BackColor = Color.White;
            // The header colours depend on the Style already set on the bar, so Style must be
            // assigned before this call. Changing it afterwards leaves the headers on the other
            // scheme.
            if (explorerBar.Style == UltraExplorerBarStyle.VisualStudio2005Toolbox || 
                explorerBar.Style == UltraExplorerBarStyle.ExplorerBar)
            {
                explorerBar.GroupSettings.AppearancesSmall.HeaderAppearance.BackColor = EcertColors.MainColor;
                explorerBar.GroupSettings.AppearancesSmall.HeaderAppearance.BackColor2 = EcertColors.MainColor;
                explorerBar.GroupSettings.AppearancesSmall.HeaderAppearance.ForeColor = Color.White;

            }
            else
            {
                // For all other styles, resting group headers take the button colours with the
                // normal text colour and no inverted look.
                explorerBar.GroupSettings.AppearancesSmall.HeaderAppearance.BackColor = EcertColors.ButtonBackColor;
                explorerBar.GroupSettings.AppearancesSmall.HeaderAppearance.BackColor2 = EcertColors.ButtonBackColor;
                explorerBar.GroupSettings.AppearancesSmall.HeaderAppearance.ForeColor = EcertColors.TextForeColor;
            }
            // The rest applies to every style. Active, selected and navigation-pane headers are
            // MainColor with white text, and hot-tracked headers are MainColorLight.
            explorerBar.NavigationOverflowButtonAreaAppearance.BackColor = EcertColors.ButtonBackColor;
            explorerBar.NavigationOverflowButtonAreaAppearance.BackColor2 = EcertColors.ButtonBackColor;
            explorerBar.GroupSettings.AppearancesSmall.ActiveHeaderAppearance.BackColor = EcertColors.MainColor;
            explorerBar.GroupSettings.AppearancesSmall.ActiveHeaderAppearance.BackColor2 = EcertColors.MainColor;
            explorerBar.GroupSettings.AppearancesSmall.ActiveHeaderAppearance.ForeColor = Color.White;
            explorerBar.GroupSettings.AppearancesSmall.SelectedHeaderAppearance.BackColor = EcertColors.MainColor;
            explorerBar.GroupSettings.AppearancesSmall.SelectedHeaderAppearance.BackColor2 = EcertColors.MainColor;
            explorerBar.GroupSettings.AppearancesSmall.SelectedHeaderAppearance.ForeColor = Color.White;
            explorerBar.GroupSettings.AppearancesSmall.HeaderHotTrackAppearance.BackColor = EcertColors.MainColorLight;
            explorerBar.GroupSettings.AppearancesSmall.HeaderHotTrackAppearance.BackColor2 = EcertColors.MainColorLight;
            explorerBar.GroupSettings.AppearancesSmall.HeaderHotTrackAppearance.ForeColor = EcertColors.TextForeColor;

            explorerBar.GroupSettings.AppearancesSmall.NavigationPaneHeaderAppearance.BackColor = EcertColors.MainColor;
            explorerBar.GroupSettings.AppearancesSmall.NavigationPaneHeaderAppearance.BackColor2 = EcertColors.MainColor;
            explorerBar.GroupSettings.AppearancesSmall.NavigationPaneHeaderAppearance.ForeColor = Color.White;
            

            // The active item is shown in bold MainColor text on white, and hovered items get the
            // light main colour with black text.
            explorerBar.ItemSettings.AppearancesSmall.ActiveAppearance.ForeColor = EcertColors.MainColor;
            explorerBar.ItemSettings.AppearancesSmall.ActiveAppearance.BackColor = Color.White;
            explorerBar.ItemSettings.AppearancesSmall.ActiveAppearance.FontData.Bold = Infragistics.Win.DefaultableBoolean.True;

            explorerBar.ItemSettings.AppearancesSmall.HotTrackAppearance.BackColor = EcertColors.MainColorLight;
            explorerBar.ItemSettings.AppearancesSmall.HotTrackAppearance.BackColor2 = EcertColors.MainColorLight;
            explorerBar.ItemSettings.AppearancesSmall.HotTrackAppearance.ForeColor = Color.Black;

            // Item borders are set to white so they do not show against the white background.
            explorerBar.ItemSettings.AppearancesSmall.Appearance.BorderColor = Color.White;
            explorerBar.ItemSettings.AppearancesSmall.Appearance.BorderColor2 = Color.White;

            explorerBar.NavigationSplitterAppearance.BackColor = Color.White;
            explorerBar.NavigationSplitterAppearance.BackColor2 = Color.White;

            explorerBar.NavigationSplitterAppearance.BorderColor = EcertColors.BorderColor;
            // Item tooltips are turned off, and the bar background is set to white again at the
            // end with a matching BackColor2.
            explorerBar.ItemSettings.ShowToolTips = Infragistics.Win.DefaultableBoolean.False;
            explorerBar.Appearance.BackColor = Color.White;
            explorerBar.Appearance.BackColor2 = Color.White;
        }
        public static void ApplyStyle(C1FlexGrid grid)
        {
            // Custom visual style is set first so the style colours and borders below are used
            // instead of a built-in theme.
            grid.VisualStyle = VisualStyle.Custom;
            grid.BorderStyle = C1.Win.C1FlexGrid.Util.BaseControls.BorderStyleEnum.None;
            // Every cell style gets the same grid line colour. Text uses the system WindowText
            // colour, and the empty area past the last row uses EmptyBackColor.
            grid.Styles.Normal.Border.Color = EcertColors.GridLineColor;
            grid.Styles.NewRow.Border.Color = EcertColors.GridLineColor;
            grid.Styles.EmptyArea.Border.Color = EcertColors.GridLineColor;
            grid.Styles.Fixed.Border.Color = EcertColors.GridLineColor;
            grid.Styles.Highlight.Border.Color = EcertColors.GridLineColor;
            grid.Styles.Focus.Border.Color = EcertColors.GridLineColor;
            grid.Styles.Normal.ForeColor = Color.FromKnownColor( KnownColor.WindowText);
            grid.Styles.NewRow.ForeColor = Color.FromKnownColor(KnownColor.WindowText);
            grid.Styles.EmptyArea.ForeColor = Color.FromKnownColor(KnownColor.WindowText);
            grid.Styles.Highlight.ForeColor = Color.FromKnownColor(KnownColor.WindowText);
            grid.Styles.Focus.ForeColor = Color.FromKnownColor(KnownColor.WindowText);
            grid.Styles.EmptyArea.BackColor = EcertColors.EmptyBackColor;
            // Fixed cells get a flat border with white text, while the other cell styles get
            // dotted borders.
            grid.Styles.Fixed.Border.Style = BorderStyleEnum.Flat;
            grid.Styles.Fixed.ForeColor = Color.White;
            grid.Styles.Normal.Border.Style = BorderStyleEnum.Dotted;
            grid.Styles.NewRow.Border.Style = BorderStyleEnum.Dotted;
            grid.Styles.EmptyArea.Border.Style = BorderStyleEnum.Dotted;
            grid.Styles.Fixed.Border.Style = BorderStyleEnum.Flat;
            grid.Styles.Highlight.Border.Style = BorderStyleEnum.Dotted;
            grid.Styles.Focus.Border.Style = BorderStyleEnum.Dotted;
            // New rows default to 20 pixels high. Row 0 is set to 21 only when the grid already
            // has rows, so on an empty grid nothing is indexed.
            grid.Rows.DefaultSize = 20;
            if (grid.Rows.Count > 0)
            {
                grid.Rows[0].Height = 21;
            }

            // A new renderer instance replaces whatever renderer the grid had on each call.
            grid.Renderer = new StyledC1FlexGridRenderer();
        }
        public static void ApplyStyle(Infragistics.Win.UltraWinTabbedMdi.UltraTabbedMdiManager mdiMgr)
        {
            // Flat mode is on and app styling is off before the tab appearances are set.
            mdiMgr.UseAppStyling = false;
            mdiMgr.UseFlatMode = Infragistics.Win.DefaultableBoolean.True;

            // The active MDI tab is MainColor with white text. Resting and hot-tracked tabs are
            // white with white borders, and hovering changes only the text to MainColor.
            mdiMgr.TabSettings.ActiveTabAppearance.BackColor = EcertColors.MainColor;
            mdiMgr.TabSettings.ActiveTabAppearance.BackColor2 = EcertColors.MainColor;
            mdiMgr.TabSettings.ActiveTabAppearance.BorderColor = EcertColors.MainColor;
            mdiMgr.TabSettings.ActiveTabAppearance.ForeColor = Color.White;
            mdiMgr.TabSettings.HotTrackTabAppearance.BackColor = Color.White;
            mdiMgr.TabSettings.HotTrackTabAppearance.BackColor2 = Color.White;
            mdiMgr.TabSettings.HotTrackTabAppearance.BorderColor = Color.White;
            mdiMgr.TabSettings.HotTrackTabAppearance.ForeColor = EcertColors.MainColor;
            mdiMgr.TabSettings.TabAppearance.BackColor = Color.White;
            mdiMgr.TabSettings.TabAppearance.BackColor2 = Color.White;
            mdiMgr.TabSettings.TabAppearance.BorderColor = Color.White;
            mdiMgr.TabGroupSettings.TabAreaAppearance.BackColor = Color.White;
            mdiMgr.Appearance.BorderColor = EcertColors.BorderColor;
            // The border colour is set on both the appearance and the manager, while the MDI
            // client border style itself is None.
            mdiMgr.BorderColor = EcertColors.BorderColor;
            mdiMgr.BorderStyle = Infragistics.Win.UltraWinTabbedMdi.MdiClientBorderStyle.None;
            // Tab height is fixed at 25 pixels with the VisualStudio2005 tab style.
            mdiMgr.TabGroupSettings.TabHeight = 25;
            mdiMgr.TabGroupSettings.TabStyle = Infragistics.Win.UltraWinTabs.TabStyle.VisualStudio2005;
        }
        public static void ApplyStyle(Infragistics.Win.Misc.UltraGroupBox groupBox)
        {
            // Only the header is recoloured, as MainColor with white text; the body keeps its own
            // appearance.
            groupBox.UseAppStyling = false;
            groupBox.HeaderAppearance.BackColor = EcertColors.MainColor;
            groupBox.HeaderAppearance.BackColor2 = EcertColors.MainColor;
            groupBox.HeaderAppearance.ForeColor = Color.White;
        }
        public static void ApplyStyle(Infragistics.Win.UltraWinGrid.UltraGrid grid)
        {
            // App styling is turned off and the grid background is set to EmptyBackColor before
            // the overrides below.
            grid.UseAppStyling = false;
            grid.DisplayLayout.Appearance.BackColor = EcertColors.EmptyBackColor;
            // Headers are MainColor with white text and keep the same colours when hot-tracked.
            // Cells have dotted borders in GridLineColor and left, vertically centred text.
            grid.DisplayLayout.Override.HeaderAppearance.BackColor = EcertColors.MainColor;
            grid.DisplayLayout.Override.HeaderAppearance.BackColor2 = EcertColors.MainColor;
            grid.DisplayLayout.Override.HeaderAppearance.ForeColor = Color.White;
            grid.DisplayLayout.Override.HeaderAppearance.BorderColor = EcertColors.BorderColor;
            grid.DisplayLayout.Override.HeaderStyle = Infragistics.Win.HeaderStyle.Standard;
            grid.DisplayLayout.Override.BorderStyleHeader = Infragistics.Win.UIElementBorderStyle.Solid;
            grid.DisplayLayout.Override.BorderStyleCell = Infragistics.Win.UIElementBorderStyle.Dotted;
            grid.DisplayLayout.Override.HotTrackHeaderAppearance.BackColor = EcertColors.MainColor;
            grid.DisplayLayout.Override.HotTrackHeaderAppearance.BackColor2 = EcertColors.MainColor;
            grid.DisplayLayout.Override.HotTrackHeaderAppearance.ForeColor = Color.White;
            grid.DisplayLayout.Override.BorderStyleRowSelector = Infragistics.Win.UIElementBorderStyle.Solid;
            grid.DisplayLayout.Override.CellAppearance.BorderColor = EcertColors.GridLineColor;
            grid.DisplayLayout.Override.CellAppearance.TextHAlign = Infragistics.Win.HAlign.Left;
            grid.DisplayLayout.Override.CellAppearance.TextVAlign = Infragistics.Win.VAlign.Middle;
            grid.DisplayLayout.Override.RowAppearance.BorderColor = EcertColors.GridLineColor;
            grid.DisplayLayout.Override.RowSelectorAppearance.BorderColor = EcertColors.BorderColor;
            // ButtonBackColor is the resting row-selector colour, and grid_BeforeSelectChange
            // restores it to rows that are losing selection.
            grid.DisplayLayout.Override.RowSelectorAppearance.BackColor = EcertColors.ButtonBackColor;
            grid.DisplayLayout.Override.RowSelectorAppearance.BackColor2 = EcertColors.ButtonBackColor;
            // Active, hot-tracked and selected rows and cells all get MainColorLight with black
            // text, so these states look alike.
            grid.DisplayLayout.Override.ActiveRowAppearance.BackColor = EcertColors.MainColorLight;
            grid.DisplayLayout.Override.ActiveRowAppearance.BackColor2 = EcertColors.MainColorLight;
            grid.DisplayLayout.Override.ActiveRowAppearance.ForeColor = Color.Black;
            grid.DisplayLayout.Override.HotTrackRowCellAppearance.BackColor = EcertColors.MainColorLight;
            grid.DisplayLayout.Override.HotTrackRowCellAppearance.BackColor2 = EcertColors.MainColorLight;
            grid.DisplayLayout.Override.HotTrackRowCellAppearance.ForeColor = Color.Black;
            grid.DisplayLayout.Override.HotTrackRowAppearance.BackColor = EcertColors.MainColorLight;
            grid.DisplayLayout.Override.HotTrackRowAppearance.BackColor2 = EcertColors.MainColorLight;
            grid.DisplayLayout.Override.HotTrackRowAppearance.ForeColor = Color.Black;
            grid.DisplayLayout.Override.HotTrackCellAppearance.BackColor = EcertColors.MainColorLight;
            grid.DisplayLayout.Override.HotTrackCellAppearance.BackColor2 = EcertColors.MainColorLight;
            grid.DisplayLayout.Override.HotTrackCellAppearance.ForeColor = Color.Black;
            grid.DisplayLayout.Override.SelectedRowAppearance.BackColor = EcertColors.MainColorLight;
            grid.DisplayLayout.Override.SelectedRowAppearance.BackColor2 = EcertColors.MainColorLight;
            grid.DisplayLayout.Override.SelectedRowAppearance.ForeColor = Color.Black;
            // Clearing ActiveRowImage removes the image from the active row's selector.
            grid.DisplayLayout.RowSelectorImages.ActiveRowImage = null;
            grid.DisplayLayout.Override.DefaultRowHeight = 20;
            grid.DisplayLayout.GroupByBox.Appearance.BackColor = EcertColors.EmptyBackColor;
            // BackColor2 is read back from BackColor just set, so both are EmptyBackColor and the
            // group-by box shows no gradient.
            grid.DisplayLayout.GroupByBox.Appearance.BackColor2 = grid.DisplayLayout.GroupByBox.Appearance.BackColor;
            grid.DisplayLayout.GroupByBox.Appearance.BorderColor = EcertColors.BorderColor;
            grid.DisplayLayout.GroupByBox.PromptAppearance.BackColor = Color.Transparent;
            grid.DisplayLayout.GroupByBox.PromptAppearance.BackColor2 = Color.Transparent;
            grid.DisplayLayout.GroupByBox.PromptAppearance.ForeColor = Color.Black;
            grid.DisplayLayout.GroupByBox.ButtonBorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            grid.DisplayLayout.GroupByBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
            grid.DisplayLayout.GroupByBox.Style = Infragistics.Win.UltraWinGrid.GroupByBoxStyle.Full;
            grid.DisplayLayout.Override.GroupByRowAppearance.ForeColor = EcertColors.MainColor;
            grid.DisplayLayout.Override.GroupByRowAppearance.BackColor = Color.White;
            grid.DisplayLayout.Override.GroupByRowAppearance.BackColor2 = Color.White;
            // Each call adds one more subscription of each handler. Calling this overload twice on
            // the same grid runs each handler twice per event, and one dispose removes only one of
            // each.
            grid.Disposed += new EventHandler(grid_Disposed);
            grid.BeforeSelectChange += new BeforeSelectChangeEventHandler(grid_BeforeSelectChange);
            grid.AfterSelectChange += new AfterSelectChangeEventHandler(grid_AfterSelectChange);
        }
        /// <summary>
        /// Runs after the selection has changed and paints the selector of each selected row in
        /// GridSelectorColor. Only row selections are covered; selected cells or columns are not
        /// recoloured.
        /// </summary>
        private static void grid_AfterSelectChange(object sender, Infragistics.Win.UltraWinGrid.AfterSelectChangeEventArgs e)
        {
            foreach (UltraGridRow row in ((UltraGrid)sender).Selected.Rows)
            {
                row.RowSelectorAppearance.BackColor = EcertColors.GridSelectorColor;
            }
        }
        /// <summary>
        /// Runs before the selection changes and returns the rows still selected to the resting
        /// selector colour. Together with the after-change handler, only rows in the new selection
        /// keep the highlight.
        /// </summary>
        private static void grid_BeforeSelectChange(object sender, Infragistics.Win.UltraWinGrid.BeforeSelectChangeEventArgs e)
        {
            foreach (UltraGridRow row in ((UltraGrid)sender).Selected.Rows)
            {
                row.RowSelectorAppearance.BackColor = EcertColors.ButtonBackColor;
            }
        }
        /// <summary>
        /// Detaches one subscription of each of the three handlers attached by
        /// ApplyStyle(UltraGrid) when the grid is disposed.
        /// </summary>
        private static void grid_Disposed(object sender, EventArgs e)
        {
            ((UltraGrid)sender).Disposed -= new EventHandler(grid_Disposed);
            ((UltraGrid)sender).BeforeSelectChange -= new BeforeSelectChangeEventHandler(grid_BeforeSelectChange);
            ((UltraGrid)sender).AfterSelectChange -= new AfterSelectChangeEventHandler(grid_AfterSelectChange);
        }
    }
}
