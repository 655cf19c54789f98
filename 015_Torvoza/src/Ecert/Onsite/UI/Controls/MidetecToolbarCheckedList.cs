/*
 * Provides a toolbar drop-down button that hosts a checked list box, filled from a DataView's
 * display column, so users can pick several rows by key id. InitListItems binds the view and must
 * run before SelectItem or any refresh, because they read the stored view and column names. Checks
 * take effect when the drop-down closes: MapSelectedItems turns the checked texts back into key
 * ids, updates the button text and raises OnUserSelectionChanged only when the selection differs.
 * When the view changes, the list is rebuilt and the prior ids are checked again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.ComponentModel;
using System.Windows.Forms.Design;
using System.Data;

namespace Ecert.Onsite.UI.Controls
{
    [DefaultProperty("Items")]
    [ToolStripItemDesignerAvailability(ToolStripItemDesignerAvailability.ToolStrip)]
    public class MidetecToolbarCheckedList : ToolStripDropDownButton
    {
        readonly ToolStripControlHost host;
        /// <summary>
        /// Last reported selection, key id to display text; MapSelectedItems compares against it to
        /// decide whether to raise the event.
        /// </summary>
        Dictionary<int, string> SelectedItems = new Dictionary<int, string>();
        public CheckedListBox CheckBoxListBox { get; private set; }
        DataView dtSource;
        string KeyCol;
        string DisplayCol;
        string[] IgnoreValues;
        public MidetecToolbarCheckedList()
        {
            DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            AutoSize = false;
            this.Width = 50;

            CheckBoxListBox = new CheckedListBox();
            CheckBoxListBox.BorderStyle = BorderStyle.None;
            CheckBoxListBox.CheckOnClick = true;
            this.Text = "---";
            this.AutoSize = true;
            // The list box is wrapped in a host item so it can sit inside the drop-down menu.
            host = new ToolStripControlHost(CheckBoxListBox);
            this.DropDownItems.Add(host);
        }
        [DefaultValue("---")]
        public override string Text
        {
            get
            {
                return base.Text;
            }
        }
        public CheckedListBox.ObjectCollection Items
        {
            get
            {
                return this.CheckBoxListBox.Items;
            }
        }
        public void SelectItem(List<int> val)
        {
            if (val == null)
            {
                return;
            }
            // All boxes are cleared first, so the given ids replace the current checks rather than
            // add to them; a null list leaves everything unchanged.
            for (int i = 0; i < this.CheckBoxListBox.Items.Count; i++)
            {
                CheckBoxListBox.SetItemChecked(i, false);
            }
            foreach (int sid in val)
            {
                // Rows.Find searches the table's primary key, and the match back to the list is by
                // display text, so a row missing from the list, for example one hidden by an
                // ignore value, stays unchecked.
                DataRow row = this.dtSource.Table.Rows.Find(sid);

                if (row != null)
                {
                    string text = Convert.ToString(row[DisplayCol]);
                    int index = CheckBoxListBox.FindStringExact(text);
                    if (index >= 0)
                    {
                        CheckBoxListBox.SetItemChecked(index, true);
                    }
                }
            }
            MapSelectedItems();
        }
        private void MapSelectedItems()
        {
            Dictionary<int, string> dict = new Dictionary<int, string>();
            string txt = "";
            if (CheckBoxListBox.CheckedItems.Count > 0)
            {
                foreach (string s in CheckBoxListBox.CheckedItems)
                {
                    txt = txt + s + ", ";
                    // Each checked text is mapped to its row by a filter expression with single
                    // quotes doubled, so O'Neil becomes 'O''Neil'; the key of the first matching
                    // row is used.
                    DataRow[] rows = dtSource.Table.Select(DisplayCol + " = '" + s.Replace("'", "''") + "'");
                    if (rows.Length > 0)
                    {
                        // A repeated key overwrites the same entry, since equal texts resolve to the same first row.
                        dict[Convert.ToInt32(rows[0][KeyCol])] = s;
                    }
                }
                // Drops the trailing comma and space, so checks A and B give "A, B".
                txt = txt.Substring(0, txt.Length - 2);
            }
            else
            {
                txt = "---";
            }
            // Only display texts are compared, in both directions; the text and event update only
            // when the two sets of texts differ.
            if ((!dict.All(x => SelectedItems.Any(y => x.Value == y.Value))) || (!SelectedItems.All(x => dict.Any(y => x.Value == y.Value))))
            {
                this.Text = txt;
                SelectedItems = dict;
                if (OnUserSelectionChanged != null)
                {
                    OnUserSelectionChanged(SelectedItems);
                }
            }
        }
        protected override void OnDropDownClosed(EventArgs e)
        {
            MapSelectedItems();
            base.OnDropDownClosed(e);
        }
        public delegate void UserSelectionChanged(Dictionary<int, string> selectedItems);
        public event UserSelectionChanged OnUserSelectionChanged;
        public void InitListItems(DataView dataTable, string KeyCol, string DisplayCol, params string[] ignoreValues)
        {
            this.dtSource = dataTable;
            this.IgnoreValues = ignoreValues ?? new string[] { };
            this.KeyCol = KeyCol;
            this.DisplayCol = DisplayCol;
            this.dtSource.ListChanged += new ListChangedEventHandler(dtSource_ListChanged);
            foreach (DataRowView dr in this.dtSource)
            {
                this.CheckBoxListBox.Items.Add(dr[DisplayCol], false);
            }
        }
        private void dtSource_ListChanged(object sender, ListChangedEventArgs e)
        {
            // Changes are ignored while the button has no parent; otherwise the rebuild is
            // marshalled onto the parent's UI thread when needed.
            if (this.Parent != null)
            {
                if (this.Parent.InvokeRequired)
                {
                    this.Parent.Invoke(new Action(refreshItems));
                }
                else
                {
                    refreshItems();
                }
            }
        }
        private void refreshItems()
        {
            // Ids are copied before Clear so the previous selection can be checked again by id
            // after rebuilding.
            var selectedStateIds = new List<int>(this.SelectedItems.Keys);
            this.CheckBoxListBox.Items.Clear();
            if (this.dtSource != null)
            {
                foreach (DataRowView item in dtSource)
                {
                    string val = item[DisplayCol].ToString();
                    if (this.IgnoreValues == null || (!this.IgnoreValues.Contains(val)))
                    {
                        CheckBoxListBox.Items.Add(val, false);
                    }
                }
                this.SelectItem(selectedStateIds);
            }
        }
        protected override void Dispose(bool disposing)
        {
            if (this.dtSource != null)
            {
                // A new delegate for the same method and instance still removes the earlier
                // subscription, so the view stops calling back into this item.
                this.dtSource.ListChanged -= new ListChangedEventHandler(dtSource_ListChanged);
                this.dtSource = null;
            }
            base.Dispose(disposing);
        }
    }
}
