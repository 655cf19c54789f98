/*
 * Lets the user edit one free text per requirement of the general company data, storing the texts
 * in the inspection order's tables. DataBind loads the requirement rows ordered by Reihung into
 * cmbItems, merges in the undeleted texts, and makes that list the combo box data source. While
 * the page is in use, texts live only on the list entries: the selected entry is held in
 * currentItem, and edits to the text box are copied onto it on every change. The entry can be
 * chosen by the combo box, the back and forward buttons, Ctrl+Left/Right, or by typing part of a
 * code. EndEdit writes all entries back into Dt_AllgemeineBetriebsAngaben.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using Ecert.Onsite.Core.Data.Classes;
using Midetec.Core;
using Midetec.Core.Data;
using Ecert.Onsite.Core.Services;

namespace Ecert.Onsite.Modules.InspectionOrder.InspectionPages
{
    public partial class GeneralCompanyDataPage : InspectionPageBase
    {
        /// <summary>
        /// Entry whose text is shown in txtAngabenText and receives edits; null when nothing is
        /// selected, in which case edits are not stored.
        /// </summary>
        private BAComboEintrag currentItem;
        /// <summary>
        /// Set while code fills the text boxes, so their TextChanged handlers do not treat the
        /// change as user input and write it back to the wrong entry or start a code search.
        /// </summary>
        private bool textChanging;
        /// <summary>
        /// Same list instance serves as the combo box DataSource, so index positions in the combo
        /// box match positions here; DataBind replaces it.
        /// </summary>
        private List<BAComboEintrag> cmbItems = new List<BAComboEintrag>();

        public GeneralCompanyDataPage()
        {
            InitializeComponent();

            // OwnerDrawFixed is required for the combo box to raise DrawItem, which colours
            // entries that already have text.
            cmbSTAllgemeineBetriebsAngaben_Bezeichnung.DrawMode = DrawMode.OwnerDrawFixed;
            cmbSTAllgemeineBetriebsAngaben_Bezeichnung.DrawItem += cmbSTAllgemeineBetriebsAngaben_Bezeichnung_DrawItem;

            txtAngabenText.Leave += this.txtAngabenText_Leave;
            txtAngabenText.TextChanged += txtAngabenText_TextChanged;
            txtAngabenText.KeyUp += txtAngabenText_KeyUp;
            txtAllgemeineBetriebsAngaben_Code.KeyUp += txtAllgemeineBetriebsAngaben_Code_KeyUp;
            txtAllgemeineBetriebsAngaben_Code.Enter += txtAllgemeineBetriebsAngaben_Code_Enter;
            txtAllgemeineBetriebsAngaben_Code.TextChanged += txtAllgemeineBetriebsAngaben_Code_TextChanged;
            cmbSTAllgemeineBetriebsAngaben_Bezeichnung.SelectionChangeCommitted += cmbSTAllgemeineBetriebsAngaben_Bezeichnung_SelectionChangeCommitted;
        }

        #region InspectionPageBase ------------------------------------------
		/// <summary>
		/// Runs once per entry: an entry with existing rows updates the first row in "Del DESC"
		/// order, setting Del when the entry has no non-whitespace text, so clearing a text flags
		/// the row instead of removing it. An entry without any row gets a new row, for example
		/// PK_ST 7 yields FK_Anforderung 7 with Del 0 and a null text stored as an empty string.
		/// The rows are in the table before base.EndEdit runs.
		/// </summary>
		internal override void EndEdit()
		{
			DataTable table = this.InspectionOrder.Storage.Dt_AllgemeineBetriebsAngaben;
			for(int i = 0; i < cmbItems.Count; i++)
			{
				BAComboEintrag b = cmbItems[i];
				DataRow[] ra = table.Select(string.Format("FK_Anforderung = {0}", b.PK_ST.ToString()), "Del DESC");
				if(ra.Length > 0)
				{
					DataRow r = ra[0];
					r.SetFieldI("Del", !b.TextExists, true);
					r.SetFieldI("AngabenText", b.Text, true);
				}
				else
				{
					DataRow r = table.NewRow();
					r["PK_AllgemeineBetriebsAngaben"] = GuidEx.NewCombGuid();
					r["FK_KonzertSammelAuftrag"] = this.InspectionOrder.IDKonzertSammelauftrag;
					r["FK_Anforderung"] = b.PK_ST;
					r["AngabenText"] = b.Text ?? string.Empty;
					r["Del"] = 0;
					r["TimeStamp"] = DateTime.Now;
					table.Rows.Add(r);
				}
			}

			base.EndEdit();
		}
		#endregion

		#region InspectionPageBase ------------------------------------------
		/// <summary>
		/// The base call comes first, and the combo box is bound only after all texts are merged,
		/// so the first DrawItem already sees which entries have text.
		/// </summary>
		internal override void DataBind(Core.Data.Classes.InspectionOrder inspectionOrder)
		{
			base.DataBind(inspectionOrder);

			// The empty filter takes every requirement row, and the sort on Reihung fixes the
			// order used by the combo box, the code search and the navigation buttons.
			DataRow[] ra = inspectionOrder.m_DataStorage.Dt_STAllgemeineBetriebsAngaben.Select(string.Empty, "Reihung");
			cmbItems = new List<BAComboEintrag>();
			var l = ra.Select(r => new BAComboEintrag()
			{
				PK_ST = r.Field<int>("PK_ST"),
				Bezeichnung = r["Bezeichnung"].ToString(),
				Reihung = r.FieldI<int>("Reihung", 0),
				Code = r["Code"].ToString()
			});
			cmbItems.AddRange(l);

			// Texte dazumischen
			DataRow[] texts = inspectionOrder.m_DataStorage.Dt_AllgemeineBetriebsAngaben.Select("Del = 0");
			// Only rows with Del = 0 are merged; each is given to the first entry with the same
			// PK_ST, a later row for the same requirement overwrites an earlier one, and rows
			// matching no entry are ignored.
			for(int i = 0; i < texts.Length; i++)
			{
				int PK_ST = texts[i].FieldI("FK_Anforderung", 0);
				string text = texts[i]["AngabenText"].ToString();
				for(int n = 0; n < cmbItems.Count; n++)
				{
					BAComboEintrag b = cmbItems[n];
					if(b.PK_ST == PK_ST)
					{
						b.Text = text;
						break;
					}
				}
			}

			// Init the Combobox
			cmbSTAllgemeineBetriebsAngaben_Bezeichnung.DisplayMember = "Bezeichnung";
			cmbSTAllgemeineBetriebsAngaben_Bezeichnung.ValueMember = "PK_ST";
			cmbSTAllgemeineBetriebsAngaben_Bezeichnung.DataSource = cmbItems;
			// Setting DataSource from code does not raise SelectionChangeCommitted, so it is
			// called directly to fill the text boxes and set currentItem for the first entry.
			cmbSTAllgemeineBetriebsAngaben_Bezeichnung_SelectionChangeCommitted(cmbSTAllgemeineBetriebsAngaben_Bezeichnung, EventArgs.Empty);
		}
		#endregion

        private void cmbSTAllgemeineBetriebsAngaben_Bezeichnung_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // SelectedItem is null for an empty list; the else branch then clears both boxes and
            // locks the text box.
            BAComboEintrag item = cmbSTAllgemeineBetriebsAngaben_Bezeichnung.SelectedItem as BAComboEintrag;
            try
            {
                textChanging = true;
                if(item != null)
                {
                    txtAngabenText.Text = item.Text;
                    txtAngabenText.ReadOnly = !this.InspectionOrder.CanEdit;
                    txtAllgemeineBetriebsAngaben_Code.Text = item.Code;
                }
                else
                {
                    txtAngabenText.Text = string.Empty;
                    txtAngabenText.ReadOnly = true;
                    txtAllgemeineBetriebsAngaben_Code.Text = string.Empty;
                }
            }
            finally
            {
                textChanging = false;
            }
            // Assigned only after the boxes are filled, so the previous entry stays current while
            // the new values are written under the textChanging guard.
            currentItem = item;
        }

		/// <summary>
		/// Copies the box text onto currentItem; nothing is stored when the box is read-only or no
		/// entry is current.
		/// </summary>
		private void txtAngabenText_Leave(object sender, EventArgs e)
		{
			if(currentItem != null && !txtAngabenText.ReadOnly)
			{
				string oldText = currentItem.Text;
				string newText = txtAngabenText.Text;
				currentItem.Text = newText;

				if(newText != oldText)
				{
					// Only a change between empty and non-empty can flip TextExists and with it
					// the colour drawn in DrawItem; nudging the width forces the combo box to
					// repaint both its list and its edit part.
					if(string.IsNullOrEmpty(oldText) || string.IsNullOrEmpty(newText))
					{
						// Refresh the List to change the color in both places
						var w = cmbSTAllgemeineBetriebsAngaben_Bezeichnung.Width;
						cmbSTAllgemeineBetriebsAngaben_Bezeichnung.Width = w + 1;
						cmbSTAllgemeineBetriebsAngaben_Bezeichnung.Width = w;
					}
				}
			}
		}

        /// <summary>
        /// Stores each change immediately, so switching entries by code or buttons never loses text
        /// typed since the last Leave.
        /// </summary>
        private void txtAngabenText_TextChanged(object sender, EventArgs e)
        {
            if(textChanging || txtAngabenText.ReadOnly) return;
            txtAngabenText_Leave(sender, e);
        }

        private void txtAngabenText_KeyUp(object sender, KeyEventArgs e)
        {
            if(textChanging || txtAngabenText.ReadOnly) return;
            // Ctrl combinations, arrow keys and Escape change no text; Ctrl+Left/Right are handled
            // as navigation by the page's KeyDown.
            if(e.Control || e.KeyCode == Keys.Left || e.KeyCode == Keys.Right || e.KeyCode == Keys.Escape) return;
            txtAngabenText_Leave(sender, e); // Result speichern
        }

        /// <summary>
        /// Case-insensitive substring search over the codes in Reihung order; the first match wins,
        /// so typing "2" selects an entry with code "12" if it comes before one with code "2".
        /// Return and Ctrl combinations are ignored, as is blank input.
        /// </summary>
        private void txtAllgemeineBetriebsAngaben_Code_KeyUp(object sender, KeyEventArgs e)
        {
            Keys k = e.KeyCode;
            string s = ((TextBox)sender).Text;

            if(!string.IsNullOrWhiteSpace(s) && k != Keys.Return && !e.Control)
            {
                for(int i = 0; i < cmbItems.Count; i++)
                {
                    string c = cmbItems[i].Code;
                    if(c != null && c.ToLowerInvariant().Contains(s.ToLowerInvariant()))
                    {
                        // Das ist der Treffer
                        if(cmbSTAllgemeineBetriebsAngaben_Bezeichnung.SelectedItem == cmbItems[i]) break; // Sofort beenden, Eintrag ist schon richtig gewählt

                        cmbSTAllgemeineBetriebsAngaben_Bezeichnung.SelectedItem = cmbItems[i];
                        try
                        {
                            textChanging = true;
                            txtAngabenText.Text = cmbItems[i].Text;
                        }
                        finally { textChanging = false; }
                        break; // Sofort beenden, gefunden
                    }
                }
            }
        }

        /// <summary>
        /// Runs the same search as the KeyUp handler on every text change, but also updates the
        /// read-only state and currentItem so later edits go to the found entry. Blank input keeps
        /// the current selection.
        /// </summary>
        private void txtAllgemeineBetriebsAngaben_Code_TextChanged(object sender, EventArgs e)
        {
            if(textChanging) return;
            // Texteingabe im Code-Textfeld
            var s = ((TextBox)sender).Text;

            if(!string.IsNullOrWhiteSpace(s))
            {
                for(int i = 0; i < cmbItems.Count; i++)
                {
                    string c = cmbItems[i].Code;
                    if(c != null && c.ToLowerInvariant().Contains(s.ToLowerInvariant()))
                    {
                        // Das ist der Treffer
                        if(cmbSTAllgemeineBetriebsAngaben_Bezeichnung.SelectedItem != cmbItems[i])
                        {
                            cmbSTAllgemeineBetriebsAngaben_Bezeichnung.SelectedItem = cmbItems[i];
                        }
                        // Assigning SelectedItem in code does not raise SelectionChangeCommitted,
                        // so the text and current item are refreshed here, leaving the typed code as is.
                        try
                        {
                            textChanging = true;
                            txtAngabenText.Text = cmbItems[i].Text;
                            txtAngabenText.ReadOnly = !this.InspectionOrder.CanEdit;
                        }
                        finally { textChanging = false; }
                        currentItem = cmbItems[i];
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Selecting the whole code on focus lets a new code replace the old one instead of being
        /// appended to it.
        /// </summary>
        private void txtAllgemeineBetriebsAngaben_Code_Enter(object sender, EventArgs e)
        {
            TextBox t = (TextBox)sender;
            t.SelectionStart = 0;
            t.SelectionLength = t.Text.Length;
        }

        /// <summary>
        /// Finds the entry at e.Index by walking the items; an index of -1, as for an empty edit
        /// part, matches nothing and nothing is drawn. Entries with non-whitespace text are drawn
        /// dark red, all others black.
        /// </summary>
        private void cmbSTAllgemeineBetriebsAngaben_Bezeichnung_DrawItem(object sender, DrawItemEventArgs e)
        {
            ComboBox cmb = (ComboBox)sender;
            // By using Sender, one method could handle multiple ComboBoxes
            int index = -1;
            BAComboEintrag item = null;
            foreach(var i in cmb.Items)
            {
                index++;
                if(index == e.Index)
                {
                    item = (BAComboEintrag)i;
                    break;
                }
            }
            if(item == null) return;
            Font f = cmb.Font;
            Brush b;
            if(item.TextExists)
            {
                b = Brushes.DarkRed;
            }
            else
            {
                b = Brushes.Black;
            }
            e.Graphics.DrawString(item.Bezeichnung, f, b, e.Bounds);
            e.DrawFocusRectangle();
        }

        internal override void Activate()
        {
           
            base.Activate();
        }

        #region Localization -------------
        /// <summary>
        /// Looks up the label text under the object "AllgemeineBetriebsAngaben" and key
        /// "Anforderungen", passing the designer text as the second argument.
        /// </summary>
        public override void Localize()
        {
            LocalizedObject o = ServiceManager.Current.GetService<ILocalizationService>().GetObject("AllgemeineBetriebsAngaben");
            lblAllgemeineBetriebsAngaben_Anforderungen.Text = o.GetText("Anforderungen", lblAllgemeineBetriebsAngaben_Anforderungen.Text);
            base.Localize();
        }
        #endregion
        #region Stateübergangs-Buttons --------
        /// <summary>
        /// Moves to the previous entry only when the index is above 0, so index 0 or -1 does
        /// nothing. Setting SelectedIndex from code raises no SelectionChangeCommitted, hence the
        /// direct call.
        /// </summary>
        private void btnBack_Click(object sender, EventArgs e)
        {
            int i = cmbSTAllgemeineBetriebsAngaben_Bezeichnung.SelectedIndex;
            if(i > 0)
            {
                cmbSTAllgemeineBetriebsAngaben_Bezeichnung.SelectedIndex = i - 1;
                cmbSTAllgemeineBetriebsAngaben_Bezeichnung_SelectionChangeCommitted(cmbSTAllgemeineBetriebsAngaben_Bezeichnung, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Moves on only while the index is below Count - 1: with 5 entries index 4 stays put, and
        /// an empty list gives -1 &lt; -1, which is false.
        /// </summary>
        private void btnForwrd_Click(object sender, EventArgs e)
        {
            int i = cmbSTAllgemeineBetriebsAngaben_Bezeichnung.SelectedIndex;
            if(i < cmbSTAllgemeineBetriebsAngaben_Bezeichnung.Items.Count - 1)
            {
                cmbSTAllgemeineBetriebsAngaben_Bezeichnung.SelectedIndex = i + 1;
                cmbSTAllgemeineBetriebsAngaben_Bezeichnung_SelectionChangeCommitted(cmbSTAllgemeineBetriebsAngaben_Bezeichnung, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Ctrl+Left and Ctrl+Right act like the back and forward buttons; other keys are left to
        /// the focused control.
        /// </summary>
        private void GeneralCompanyDataPage_KeyDown(object sender, KeyEventArgs e)
        {
            Keys k = e.KeyCode;

            if(k == Keys.Left)
            {
                if(e.Control)
                {
                    // Pfeil links + Ctrl
                    btnBack.PerformClick();
                    e.Handled = true;
                    e.SuppressKeyPress = false;
                }
            }
            else if(k == Keys.Right)
            {
                if(e.Control)
                {
                    // Pfeil Rechts + Ctrl
                    btnForwrd.PerformClick();
                    e.Handled = true;
                    e.SuppressKeyPress = false;
                }
            }
        }
        #endregion
    }
    #region Classes -------------------------------------------------------
    /// <summary>
    /// One requirement row plus the text edited for it; CompareTo orders entries by Reihung.
    /// </summary>
    class BAComboEintrag : IComparable<BAComboEintrag>
    {
        public int PK_ST { get; set; }
        public string Code { get; set; }
        public string Bezeichnung { get; set; }
        public int Reihung { get; set; }
        /// <summary>
        /// Drives both the colour in DrawItem and the Del flag written in EndEdit; whitespace-only
        /// text counts as no text.
        /// </summary>
        public bool TextExists { get { return !string.IsNullOrWhiteSpace(Text); } }
        public string Text { get; set; }

        public int CompareTo(BAComboEintrag other)
        {
            return this.Reihung.CompareTo(other.Reihung);
        }
    }
    #endregion
}
