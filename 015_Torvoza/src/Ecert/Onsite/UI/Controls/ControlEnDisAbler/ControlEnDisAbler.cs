/*
 * Puts a WinForms control tree into a read-only state and later undoes it. DisableControl walks
 * the child controls and hands each enabled child to disableControl. It recurses instead through
 * container types and through children whose names start with cnt or end with cancel or abbrechen.
 * disableControl picks a per-type way to lock a control: ReadOnly for text boxes, edit flags for
 * C1FlexGrid and ECUltraGrid, disabled items for toolbars and tool strips, and Enabled=false
 * otherwise. Every change is recorded in the instance's lists, and EnableControl replays those
 * lists to restore the controls and then clears them, so the same instance must be used for the
 * disable and the matching enable.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using C1.Win.C1FlexGrid;
using ToolBar = System.Windows.Forms.ToolBar;
using ToolBarButton = System.Windows.Forms.ToolBarButton;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using System;
using System.Linq.Expressions;
using System.Linq;
using Infragistics.Win.UltraWinTabControl;

namespace Ecert.Onsite.UI.Controls.ControlEnDisAbler
{
    public class ControlEnDisAbler : IDisposable
    {
        /// <summary>
        /// Controls switched off by the Enabled=false fallback in disableControl; EnableControl
        /// sets each back to true.
        /// </summary>
        protected List<System.Windows.Forms.Control> arControls = new List<Control>();
        /// <summary>
        /// Text boxes that were made ReadOnly; only boxes that were writable before the lock get in
        /// here.
        /// </summary>
        protected List<TextBox> arTextBox = new List<TextBox>();
        /// <summary>
        /// Tool strip items disabled by the lock; items whose name contains lock are never added.
        /// </summary>
        protected List<ToolStripItem> arToolStripItem = new List<ToolStripItem>();
        protected List<ToolBarButton> arToolBarButton = new List<ToolBarButton>();
        /// <summary>
        /// C1FlexGrid columns whose AllowEditing was turned off by the lock.
        /// </summary>
        protected List<Column> arC1Cols = new List<Column>();
        /// <summary>
        /// Each locked C1FlexGrid with its AllowEditing, AllowDelete and AllowAddNew values from
        /// before the lock, as Item2, Item3 and Item4.
        /// </summary>
        protected List<Tuple<C1FlexGrid, bool,bool,bool>> arC1Flex = new List<Tuple<C1FlexGrid, bool, bool, bool>>();
        /// <summary>
        /// UltraGrid columns moved from AllowEdit to ActivateOnly by the lock.
        /// </summary>
        protected List<UltraGridColumn> arUltraCols = new List<UltraGridColumn>();
        /// <summary>
        /// Each locked grid with its prior update, delete and add-new permissions; the same grid
        /// can appear more than once.
        /// </summary>
        protected List<System.Tuple<ECUltraGrid, bool, bool, bool>> arUltraGrids = new List<Tuple<ECUltraGrid, bool, bool, bool>>();

        /// <summary>
        /// Container types that are descended into instead of disabled. Matching is by exact type,
        /// so a class derived from Panel is not found here and is disabled as a whole by the
        /// fallback.
        /// </summary>
        protected static List<Type> nonDisableTypes;

        static ControlEnDisAbler()
        {
            nonDisableTypes = new List<Type>();
            nonDisableTypes.AddRange(new Type[] { typeof(Panel),
                                                  typeof(TabControl),
                                                  typeof(GroupBox),
                                                  typeof(TabPage),
                                                  typeof(Form),
                                                  typeof(UserControl),
                                                  typeof(UltraTabPageControl),
                                                  typeof(UltraTabSharedControlsPage),
                                                  typeof(SplitContainer),
                                                  typeof(SplitterPanel),
                                                  typeof(FlowLayoutPanel),
                                                  typeof(Infragistics.Win.UltraWinDock.WindowDockingArea),
                                                  typeof(Infragistics.Win.UltraWinDock.UnpinnedTabArea),
                                                  typeof(Infragistics.Win.UltraWinDock.DockableControlPane),
                                                  typeof(Infragistics.Win.UltraWinDock.DockableWindow) }
                                                  ); 
        }
        private bool _isDisabled;
        /// <summary>
        /// Set by DisableControl and cleared by EnableControl; writing it directly does not touch
        /// any control.
        /// </summary>
        public bool isDisabled { get { return _isDisabled; } set { _isDisabled = value; } }
        /// <summary>
        /// Creates a new recorder and immediately locks the children of c. Keep the returned
        /// instance and call EnableControl on it later, because the record of what was changed
        /// lives only there.
        /// </summary>
        public static ControlEnDisAbler getDisabler(System.Windows.Forms.Control c)
        {
            ControlEnDisAbler disabler = new ControlEnDisAbler();
            disabler.DisableControl(c);
            return disabler;
        }

        //
        //Makes all Controls added to the arraylists enabled
        //
        public virtual void EnableControl()
        {
            #region Forms and Buttons
            //Buttons and Toolbars
            for (int i = 0; i < arControls.Count; i++)
            {
                arControls[i].Enabled = true;
            }
            // Clearing after the restore makes a second EnableControl call do nothing for these
            // controls.
            arControls.Clear();

            //Textboxes
            for (int i = 0; i < arTextBox.Count; i++)
            {
                arTextBox[i].ReadOnly = false;
            }
            arTextBox.Clear();

            //C1FlexGrid
            for (int i = 0; i < arC1Cols.Count; i++)
            {
                // A recorded column at index 0 is not made editable again on restore.
                if (arC1Cols[i].Index > 0)
                {
                    arC1Cols[i].AllowEditing = true;
                }
            }
            for(int i = 0; i < arC1Flex.Count; i++)
            {
                var t = arC1Flex[i];
                // Grid-level flags come back exactly as recorded, so a grid that had AllowDelete
                // false before the lock still has it false.
                t.Item1.AllowEditing = t.Item2;
                t.Item1.AllowDelete = t.Item3;
                t.Item1.AllowAddNew = t.Item4;
            }

            //ToolStrip
            for (int i = 0; i < arToolStripItem.Count; i++)
            {
                arToolStripItem[i].Enabled = true;
            }
            arToolStripItem.Clear();

            //Toolbar
            for (int i = 0; i < arToolBarButton.Count; i++)
            {
                arToolBarButton[i].Enabled = true;
            }
            arToolBarButton.Clear();

            // The C1 lists are cleared only here, after both restore loops above have used them.
            arC1Cols.Clear();
            arC1Flex.Clear();
            #endregion

            #region UltraGrid
            // Backwards, so a grid locked twice gets the values from before the first lock.
            for (int i = arUltraGrids.Count - 1; i >= 0; i--)
            {
                var g = arUltraGrids[i];
                // Restores plain True or False. A Default value, which disableControl recorded as
                // false, comes back as False rather than Default.
                g.Item1.DisplayLayout.Override.AllowUpdate = g.Item2 ? DefaultableBoolean.True : DefaultableBoolean.False;
                g.Item1.DisplayLayout.Override.AllowDelete = g.Item3 ? DefaultableBoolean.True : DefaultableBoolean.False;
                g.Item1.DisplayLayout.Override.AllowAddNew = g.Item4 ? AllowAddNew.Yes : AllowAddNew.No;
            }
            arUltraGrids.Clear();
            for (int i = 0; i < arUltraCols.Count; i++)
            {
                // Every recorded column gets AllowEdit back, which is the value it had when it was
                // recorded.
                arUltraCols[i].CellActivation = Activation.AllowEdit;
            }
            arUltraCols.Clear();
            #endregion

            _isDisabled = false;
        }

        /// <summary>
        /// Walks only the direct children of c; nested controls are reached through recursive
        /// calls. A child that is already disabled is skipped together with its whole subtree and
        /// nothing is recorded for it, so EnableControl leaves it as it was.
        /// </summary>
        public virtual void DisableControl(System.Windows.Forms.Control c)
        {
            foreach (System.Windows.Forms.Control ci in c.Controls)
            {
                if (ci.Enabled)
                {
                    Type type = ci.GetType();
                    // Lower-casing makes the name tests case-insensitive, so btnCancel and
                    // BTNABBRECHEN both match.
                    var name = ci.Name.ToLower();
                    
                    // A matched control is recursed into rather than disabled. A button named
                    // btnCancel therefore stays usable, and a container named cntSearch stays
                    // enabled while its children are locked.
                    if (nonDisableTypes.Contains(type) ||
                        name.StartsWith("cnt") || 
                        name.EndsWith("cancel") ||
                        name.EndsWith("abbrechen"))
                        DisableControl(ci);
                    else
                        disableControl(ci);
                }
            }
            // Set after the walk even when no child was changed.
            _isDisabled = true;
        }

        /// <summary>
        /// Dispatches on the runtime type. Each branch returns, so only the first match applies.
        /// Unlike DisableControl, this method does not check Enabled first.
        /// </summary>
        public void disableControl(System.Windows.Forms.Control c)
        {
            if (c is TextBox)
            {
                // The cast selects the private TextBox overload; without it this call would
                // re-enter this method.
                disableControl(c as TextBox);
                return;
            }
            
            if (c is C1FlexGrid)
            {
                disableControl(c as C1FlexGrid);
                return;
            }
            
            // Forms and user controls, including derived classes that the exact-type list misses,
            // are walked rather than disabled.
            if (c is System.Windows.Forms.Form || 
                c is System.Windows.Forms.UserControl)
            {
                this.DisableControl(c);
                return;
            }

            if (c is UltraTabControl)
            {
                UltraTabControl tw = c as UltraTabControl;
                for (int i = 0; i < tw.Tabs.Count; i++)
                {
                    // Each tab's page is walked, including pages not currently shown.
                    this.DisableControl(tw.Tabs[i].TabPage);
                }
                return;
            }
            
            if (c is System.Windows.Forms.ToolBar)
            {
                System.Windows.Forms.ToolBar t = c as System.Windows.Forms.ToolBar;
                foreach (System.Windows.Forms.ToolBarButton tb in t.Buttons)
                {
                    // Contains is case-sensitive here, so a button named btnLock is still disabled
                    // while btnUnlock is left enabled.
                    if (!tb.Name.Contains("lock"))
                    {
                        this.arToolBarButton.Add(tb);
                        tb.Enabled = false;
                    }
                }
                return;
            }
            if (c is System.Windows.Forms.ToolStrip)
            {
                ToolStrip t = c as ToolStrip;
                foreach (ToolStripItem tb in t.Items)
                {
                    if (!tb.Name.Contains("lock"))
                    {
                        this.arToolStripItem.Add(tb);
                        tb.Enabled = false;
                    }
                }
                return;
            }
            if(c is Infragistics.Win.Misc.UltraTilePanel)
            {
                Infragistics.Win.Misc.UltraTilePanel ti = c as Infragistics.Win.Misc.UltraTilePanel;
                // Each tile is walked as a container, and the tile panel itself stays enabled.
                foreach(Infragistics.Win.Misc.UltraTile tile in ti.Tiles)
                    this.DisableControl(tile);

                return;
            }

            if (c is ECUltraGrid)
            {
                disableControl(c as ECUltraGrid);
                return;
            }

            // Fallback for every control no branch above claimed: it is disabled and recorded.
            c.Enabled = false;
            this.arControls.Add(c);
        }
        /// <summary>
        /// Unlike the other handlers, this one records the grid on every call, even when the grid
        /// is already locked. AllowUpdate and AllowDelete count as allowed only when exactly True,
        /// while AllowAddNew counts as allowed for anything but No. A grid with Default on all
        /// three is therefore recorded as false, false, true.
        /// </summary>
        private void disableControl(ECUltraGrid grd)
        {
            var allowUpdate = grd.DisplayLayout.Override.AllowUpdate == DefaultableBoolean.True;
            var allowDelete = grd.DisplayLayout.Override.AllowDelete == DefaultableBoolean.True;
            var allowAdd = !(grd.DisplayLayout.Override.AllowAddNew == AllowAddNew.No);
            this.arUltraGrids.Add(new Tuple<ECUltraGrid, bool, bool,bool>(grd, allowUpdate, allowDelete,allowAdd));
            grd.DisplayLayout.Override.AllowUpdate = DefaultableBoolean.False;
            grd.DisplayLayout.Override.AllowDelete = DefaultableBoolean.False;
            grd.DisplayLayout.Override.AllowAddNew = AllowAddNew.No;

            for(int i = 0; i < grd.DisplayLayout.Bands.Count; i++)
            {
                for(int j = 0; j < grd.DisplayLayout.Bands[i].Columns.Count; j++)
                {
                    // Only columns that were editable are switched and recorded, so columns with
                    // any other activation keep their setting after the enable.
                    if (grd.DisplayLayout.Bands[i].Columns[j].CellActivation == Activation.AllowEdit)
                    {
                        grd.DisplayLayout.Bands[i].Columns[j].CellActivation = Activation.ActivateOnly;
                        this.arUltraCols.Add(grd.DisplayLayout.Bands[i].Columns[j]);
                    }
                }
            }
        }
        private void disableControl(System.Windows.Forms.TextBox c)
        {
            // Boxes that are already read-only are not recorded, so EnableControl will not unlock
            // them.
            if (!c.ReadOnly)
            {
                c.ReadOnly = true;
                this.arTextBox.Add(c);
            }
        }
        private void disableControl(C1FlexGrid c)
        {
            // Grids with AllowEditing already false are skipped entirely, including their columns.
            if (c.AllowEditing)
            {
                // Recorded before the flags are cleared below, so the tuple holds the values from
                // before the lock.
                this.arC1Flex.Add(new Tuple<C1FlexGrid, bool, bool, bool>(c, c.AllowEditing, c.AllowDelete, c.AllowAddNew));
                foreach (Column ci in c.Cols)
                {
                    if (ci.AllowEditing)
                    {
                        ci.AllowEditing = false;
                        this.arC1Cols.Add(ci);
                    }
                }
                c.AllowEditing = false;
                c.AllowAddNew = false;
                c.AllowDelete = false;

                  
            }
        }

        #region IDisposable Members

        /// <summary>
        /// Drops three of the record lists without touching any control. A later EnableControl
        /// still restores toolbars, tool strips, C1 grids and UltraGrids, but not plain controls,
        /// text boxes or C1 columns.
        /// </summary>
        public void Dispose()
        {
            arControls.Clear();
            arTextBox.Clear();
            arC1Cols.Clear();
        }

        #endregion
    }
}
