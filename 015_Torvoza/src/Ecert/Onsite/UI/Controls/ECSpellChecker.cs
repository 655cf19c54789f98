/*
 * Adds as-you-type spell checking, built on the Infragistics UltraSpellChecker, to text boxes and
 * to the cell editors of C1FlexGrid and UltraGrid, with one shared right-click menu of
 * suggestions. SetSpellChecking creates the checker on first use, loads dictionaries from the
 * localization service, then attaches or detaches handlers for one control. Grids are not checked
 * directly: their editor text box is attached when editing starts and detached when it ends. A
 * mouse-down on a checked text box records the control and the error under the pointer, and the
 * menu is rebuilt from that error each time it opens. Dispose unhooks the culture event, detaches
 * each listed control that is not yet disposed, and releases the menu and the checker.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using C1.Win.C1FlexGrid;
using Ecert.Onsite.Core.Services;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinSpellChecker;

namespace Ecert.Onsite.UI.Controls
{
    public class ECSpellChecker : Component
    {
        /// <summary>
        /// Caps suggestion items; with eight suggestions only the first five appear, because the
        /// loop in the Popup handler breaks at i == 5.
        /// </summary>
        private const int MaxSuggestionsInContextMenu = 5;
        
        /// <summary>
        /// One instance is shared by every attached text box, so its items are rebuilt on each
        /// Popup rather than per control.
        /// </summary>
        private ContextMenu spellingContextMenu;
        /// <summary>
        /// Error under the pointer at the last mouse-down, or null when that click was not on a
        /// flagged word; the Popup and click handlers all read it.
        /// </summary>
        private Infragistics.Win.UltraWinSpellChecker.Error lastClickedError;
        private object lastClickedControl;
        /// <summary>
        /// Editor of the UltraGrid cell currently being edited, kept so it can be detached when
        /// edit mode ends.
        /// </summary>
        private TextBox gridEditorTextBox;

        private UltraSpellChecker spellChecker;
        /// <summary>
        /// Controls currently attached, walked by Dispose; Add does not check for duplicates, so
        /// attaching a control twice lists it twice and subscribes its handlers twice.
        /// </summary>
        private List<Control> spellCheckControls = new List<Control>();

        public ECSpellChecker()
        {
            this.spellingContextMenu = new ContextMenu();
            this.spellingContextMenu.Popup += new EventHandler(this.spellContextMenu_Popup);
        }

        #region Public Methods

        /// <summary>
        /// If no main dictionary file was found, this returns without touching the control, whether
        /// active is true or false.
        /// </summary>
        public void SetSpellChecking(Control control, bool active)
        {
            // Must come first: the checker is null until this creates it, and its Dictionary is
            // read on the next line.
            this.EnsureSpellChecker();

            if (this.spellChecker.Dictionary == null)
                return;

            if (active)
                this.AttachHandlers(control);
            else
                this.DetachHandlers(control);
        }
        #endregion
        #region Private Methods

        private void AttachHandlers(Control control)
        {
            // Text boxes get the shared menu, replacing any menu they had, plus the mouse-down
            // hook that feeds it.
            if (control is TextBoxBase)
            {
                TextBoxBase textBox = (TextBoxBase)control;
                textBox.MouseDown += new MouseEventHandler(this.Control_MouseDown);
                textBox.ContextMenu = this.spellingContextMenu;
                this.spellChecker.SetSpellCheckerSettings(textBox, new SpellCheckerSettings(true));
            }
            else if (control is C1FlexGrid)
            {
                C1FlexGrid flexGrid = (C1FlexGrid)control;
                flexGrid.StartEdit += Grid_StartEdit;
                flexGrid.LeaveEdit += Grid_LeaveEdit;
            }
            else if (control is UltraGrid)
            {
                UltraGrid ultraGrid = (UltraGrid)control;
                ultraGrid.AfterEnterEditMode += this.UG_AfterEnterEditMode;
                ultraGrid.AfterExitEditMode += this.UG_AfterExitEditMode;
            }

            this.spellCheckControls.Add(control);
        }

        private void DetachHandlers(Control control)
        {
            if (control is TextBoxBase)
            {
                TextBoxBase textBox = (TextBoxBase)control;
                // Removing a newly built delegate works because delegate equality compares target
                // and method.
                textBox.MouseDown -= new MouseEventHandler(this.Control_MouseDown);
                textBox.ContextMenu = null;
                this.spellChecker.SetSpellCheckerSettings(textBox, new SpellCheckerSettings(false));
            }
            else if (control is C1FlexGrid)
            {
                C1FlexGrid flexGrid = (C1FlexGrid)control;
                flexGrid.StartEdit -= new RowColEventHandler(this.Grid_StartEdit);
                flexGrid.LeaveEdit -= new RowColEventHandler(this.Grid_LeaveEdit);
            }
            else if (control is UltraGrid)
            {
                UltraGrid ultraGrid = (UltraGrid)control;
                ultraGrid.AfterEnterEditMode -= this.UG_AfterEnterEditMode;
                ultraGrid.AfterExitEditMode -= this.UG_AfterExitEditMode;
            }

            this.spellCheckControls.Remove(control);
        }


        /// <summary>
        /// Creates the checker once; later calls do nothing. The culture-change subscription made
        /// here makes the dictionaries reload whenever the spell-check culture changes.
        /// </summary>
        private void EnsureSpellChecker()
        {
            if (this.spellChecker == null)
            {
                this.spellChecker = new UltraSpellChecker();
                this.spellChecker.Mode = SpellCheckingMode.AsTyped;
                ILocalizationService service = ServiceManager.Current.GetService<ILocalizationService>();
                service.SpellCheckCultureChanged += new EventHandler(this.service_SpellCheckCultureChanged);
                this.RefreshSpellCheckDict();
            }
        }

        private void service_SpellCheckCultureChanged(object sender, EventArgs e)
        {
            this.RefreshSpellCheckDict();
        }

        /// <summary>
        /// Uses the dictionary for the current spell-check culture, else the de-de one; if neither
        /// file exists, Dictionary keeps its earlier value, which is null on the first load. The
        /// user dictionary is set regardless, e.g. Localization\UserDict_en-US.dict under the
        /// application data directory for culture "en-US". With no current culture nothing changes.
        /// </summary>
        private void RefreshSpellCheckDict()
        {
            ILocalizationService service = ServiceManager.Current.GetService<ILocalizationService>();
            IRuntimeService runtimeService = ServiceManager.Current.GetService<IRuntimeService>();
            if (service.CurrentCultureSpellCheck != null)
            {
                string cultureDict = service.GetSpellCheckDictionary(service.CurrentCultureSpellCheck.Name);
                string fallbackCultureDict = service.GetSpellCheckDictionary("de-de");

                if (System.IO.File.Exists(cultureDict))
                {
                    this.spellChecker.Dictionary = cultureDict;
                }
                else if (System.IO.File.Exists(fallbackCultureDict))
                {
                    this.spellChecker.Dictionary = fallbackCultureDict;
                }

                string userDict = System.IO.Path.Combine(runtimeService.ApplicationDataDirectory.FullName,
                    "Localization", "UserDict_" + service.CurrentCultureSpellCheck.Name + ".dict");
                this.spellChecker.UserDictionary = userDict;
            }
        }

        #endregion
        #region IDisposable Members

        /// <summary>
        /// Runs the same cleanup whatever the value of disposing.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            ILocalizationService langService = ServiceManager.Current.GetService<ILocalizationService>();

            if (langService != null)
            {
                langService.SpellCheckCultureChanged -= new EventHandler(this.service_SpellCheckCultureChanged);
            }

            // Iterates a copy because DetachHandlers removes entries from the list; disposed
            // controls are skipped and stay listed.
            foreach (Control control in this.spellCheckControls.ToArray())
            {
                if (control.IsDisposed == false)
                {
                    this.DetachHandlers(control);
                }
            }

            this.spellingContextMenu.Popup -= new EventHandler(this.spellContextMenu_Popup);
            this.spellingContextMenu.Dispose();

            if (this.spellChecker != null)
            {
                this.spellChecker.Dispose();
            }
            this.spellChecker = null;
            base.Dispose(disposing);
        }

        #endregion
        #region Event Handlers

        /// <summary>
        /// A right-click raises MouseDown before the menu opens, so the menu sees this click's
        /// error; left clicks update it too.
        /// </summary>
        private void Control_MouseDown(object sender, MouseEventArgs e)
        {
            this.lastClickedControl = sender;
            Point point = new Point(e.X, e.Y);
            this.lastClickedError = this.spellChecker.GetErrorAtPoint(this.lastClickedControl, point);
        }

        /// <summary>
        /// Only the cell editor is detached; the grid's own edit-mode handlers stay in place.
        /// </summary>
        private void UG_AfterExitEditMode(object sender, EventArgs e)
        {
            if (this.gridEditorTextBox != null)
            {
                this.DetachHandlers(this.gridEditorTextBox);
                this.gridEditorTextBox = null;
            }
        }

        private void UG_AfterEnterEditMode(object sender, EventArgs e)
        {
            UltraGrid ug = (UltraGrid)sender;

            if (ug.ActiveCell != null)
            {
                if (ug.ActiveCell.IsInEditMode)
                {
                    if (ug.ActiveCell.EditorResolved is EditorWithText)
                    {
                        // Unhooks mouse-down from an earlier editor box still recorded when a new
                        // cell enters edit mode.
                        if (this.gridEditorTextBox != null)
                        {
                            this.gridEditorTextBox.MouseDown -= new MouseEventHandler(this.Control_MouseDown);
                        }
                        this.gridEditorTextBox = ((EditorWithText)ug.ActiveCell.EditorResolved).TextBox;

                        if (this.gridEditorTextBox.Multiline == false)
                        {
                            this.gridEditorTextBox.Multiline = true;
                        }

                        this.AttachHandlers(this.gridEditorTextBox);
                    }
                }
            }
        }

        /// <summary>
        /// Editor may be a non-text control, such as a combo; then there is nothing to detach.
        /// </summary>
        private void Grid_LeaveEdit(object sender, RowColEventArgs e)
        {
            TextBoxBase textBox = ((C1FlexGrid)sender).Editor as TextBoxBase;

            if (textBox != null)
            {
                this.DetachHandlers(textBox);
            }
        }

        /// <summary>
        /// Attaches the text editor for the duration of this edit only; Grid_LeaveEdit undoes it.
        /// </summary>
        private void Grid_StartEdit(object sender, RowColEventArgs e)
        {
            TextBoxBase textBox = ((C1FlexGrid)sender).Editor as TextBoxBase;

            if (textBox != null)
            {
                this.AttachHandlers(textBox);
            }
        }

        /// <summary>
        /// With no error under the last click, the menu is left empty. Otherwise it shows up to
        /// five suggestions, or a disabled "No suggestions" entry, then a separator, "Add to
        /// dictionary" and "Ignore".
        /// </summary>
        private void spellContextMenu_Popup(object sender, EventArgs e)
        {
            // Copies the items first so each can be disposed before the collection is cleared.
            foreach (MenuItem item in new System.Collections.ArrayList(this.spellingContextMenu.MenuItems))
            {
                if (item != null)
                    item.Dispose();
            }
            this.spellingContextMenu.MenuItems.Clear();

            if (this.lastClickedError != null)
            {
                if (this.lastClickedError.Suggestions.Count == 0)
                {
                    this.spellingContextMenu.MenuItems.Add("No suggestions").Enabled = false;
                }
                else
                {
                    for (int i = 0; i < this.lastClickedError.Suggestions.Count; i++)
                    {

                        if (i >= MaxSuggestionsInContextMenu)
                            break;

                        this.spellingContextMenu.MenuItems.Add(this.lastClickedError.Suggestions[i], new EventHandler(this.contextMenuSuggestion_Click));
                    }
                }

                // A "-" caption makes a separator line.
                this.spellingContextMenu.MenuItems.Add("-");
                this.spellingContextMenu.MenuItems.Add("Add to dictionary", new EventHandler(this.contextMenuAddToDictionary_Click));
                this.spellingContextMenu.MenuItems.Add("Ignore", new EventHandler(this.contextMenuIgnoreAll_Click));
            }
        }

        private void contextMenuAddToDictionary_Click(object sender, EventArgs e)
        {
            // Acts on the word from the last mouse-down, not on the current selection.
            this.spellChecker.AddWordToUserDictionary(this.lastClickedError.CheckedWord);
        }

        private void contextMenuIgnoreAll_Click(object sender, EventArgs e)
        {
            // Acts on the same word as the previous handler, through IgnoreAll.
            this.spellChecker.IgnoreAll(this.lastClickedError.CheckedWord);
        }

        /// <summary>
        /// Replaces the clicked word with the caption of the chosen item, only in an enabled,
        /// editable text box.
        /// </summary>
        private void contextMenuSuggestion_Click(object sender, EventArgs e)
        {
            MenuItem suggestion = (MenuItem)sender;

            if (this.lastClickedControl is TextBoxBase)
            {
                TextBoxBase textBox = (TextBoxBase)this.lastClickedControl;

                if (textBox.Enabled == true && textBox.ReadOnly == false)
                {
                    // EndIndex is treated as inclusive: a word spanning 4..8 selects 8 - 4 + 1 = 5
                    // characters starting at index 4.
                    textBox.Select(this.lastClickedError.StartIndex, this.lastClickedError.EndIndex - this.lastClickedError.StartIndex + 1);
                    textBox.SelectedText = suggestion.Text;
                }
            }
        }

        #endregion
    }
}
