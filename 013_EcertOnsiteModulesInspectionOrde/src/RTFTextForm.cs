/*
 * Shows rich text either as an editable box driven by the Content, RTContent, ReadOnly, zoom and
 * length properties, or as a read-only summary built from RTFTextFormItem entries. The items
 * constructor writes each part by inserting at the caret with a chosen font and colour, and joins
 * item codes or headers into the window title. The window closes on Escape and, when
 * CloseOnLostFocus is set, once neither it nor the text box has focus. Spell checking is attached
 * when the window is first shown.
 */
using Ecert.Onsite.UI.Controls;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace Ecert.Onsite.Modules.InspectionOrder
{
    public partial class RTFTextForm : Form
    {
        public RTFTextForm()
        {
            InitializeComponent();
            // The form and the text box both report lost focus to one handler, which closes the
            // window only when neither holds focus.
            this.LostFocus += new EventHandler(RTFTextForm_LostFocus);
            rtfContent.LostFocus += new EventHandler(RTFTextForm_LostFocus);
        }

        public RTFTextForm(IEnumerable<RTFTextFormItem> textItems) : this()
        {
            // Set on the control directly, so the LightGray background that the ReadOnly property
            // applies is not used here.
            this.rtfContent.ReadOnly = true;
            // Clearing the text leaves the caret in an empty box. Each SelectedText assignment
            // below then appends at the end, using the font and colour set just before it.
            this.rtfContent.Text = "";
            bool first = true;
            StringBuilder title = new StringBuilder();
            foreach (RTFTextFormItem item in textItems)
            {
                if (!first)
                {
                    // A rule line goes between items but not before the first. It takes whatever
                    // font and colour the previous item left, for example black after a Text part.
                    this.rtfContent.SelectedText = "_____________________" + Environment.NewLine + Environment.NewLine;
                }
                if (!first)
                {
                    title.Append(", ");
                }
                // The title uses Code when it is non-empty, otherwise Header. Items (Code "A1")
                // and (Code "", Header "Intro") give "A1, Intro". A Code made only of spaces still
                // goes into the title, though the body check below skips it.
                if (!String.IsNullOrEmpty(item.Code))
                {
                    title.Append(item.Code);
                }
                else
                {
                    title.Append(item.Header);
                }
                // Parts appear in the order Header, Code, Header2 in dark blue, then Text in
                // black, each followed by a blank line. Null or blank parts are left out.
                if (!String.IsNullOrWhiteSpace(item.Header))
                {
                    this.rtfContent.SelectionFont = new Font("Microsoft Sans Serif", 9, FontStyle.Regular);
                    this.rtfContent.SelectionColor = Color.DarkBlue;
                    this.rtfContent.SelectedText = item.Header + Environment.NewLine + Environment.NewLine;
                }
                if (!String.IsNullOrWhiteSpace(item.Code))
                {
                    this.rtfContent.SelectionFont = new Font("Microsoft Sans Serif", 9, FontStyle.Regular);
                    this.rtfContent.SelectionColor = Color.DarkBlue;
                    this.rtfContent.SelectedText = item.Code + Environment.NewLine + Environment.NewLine;
                }
                if (!String.IsNullOrWhiteSpace(item.Header2))
                {
                    this.rtfContent.SelectionFont = new Font("Microsoft Sans Serif", 9, FontStyle.Regular);
                    this.rtfContent.SelectionColor = Color.DarkBlue;
                    this.rtfContent.SelectedText = item.Header2 + Environment.NewLine + Environment.NewLine;
                }
                if (!String.IsNullOrWhiteSpace(item.Text))
                {
                    this.rtfContent.SelectionFont = new Font("Microsoft Sans Serif", 9, FontStyle.Regular);
                    this.rtfContent.SelectionColor = Color.Black;
                    this.rtfContent.SelectedText = item.Text + Environment.NewLine + Environment.NewLine;
                }
                first = false;
            }
            // An empty sequence leaves both the box and the title empty.
            this.Text = title.ToString();
        }

        /// <summary>
        /// False unless set, so by default losing focus does not close the window.
        /// </summary>
        public bool CloseOnLostFocus { get; set; }

        private void RTFTextForm_LostFocus(object sender, EventArgs e)
        {
            if (this.CloseOnLostFocus && !this.rtfContent.Focused && !this.Focused)
            {
                this.Close();
            }
        }

        /// <summary>
        /// Plain text. Setting it replaces any formatting, while RTContent reads and writes the RTF
        /// markup.
        /// </summary>
        public string Content
        {
            get { return this.rtfContent.Text; }
            set { this.rtfContent.Text = value; }
        }
        public string RTContent
        {
            get { return this.rtfContent.Rtf; }
            set { this.rtfContent.Rtf = value; }
        }

        public bool ReadOnly
        {
            get { return this.rtfContent.ReadOnly; }
            set
            {
                this.rtfContent.ReadOnly = value;
                // Color.Empty returns the box to its default background when editing is allowed.
                if (this.rtfContent.ReadOnly)
                {
                    rtfContent.BackColor = Color.LightGray;
                }
                else
                {
                    rtfContent.BackColor = Color.Empty;
                }
            }
        }

        public float ZoomFactor
        {
            get { return this.rtfContent.ZoomFactor; }
            set { this.rtfContent.ZoomFactor = value; }
        }

        public int EditorTextMaxLenght
        {
            get { return this.rtfContent.MaxLength; }
            set

            {
                // -1 becomes 0, so reading the value back after setting -1 never gives -1. Other
                // negative values go to MaxLength unchanged.
                if (value == -1)
                    this.rtfContent.MaxLength = 0;
                else
                    this.rtfContent.MaxLength = value;
            }
        }

        private void RTFTextForm_KeyUp(object sender, KeyEventArgs e)
        {
            // KeyPreview is on, so Escape closes the window even while the text box has focus.
            if (e.KeyCode == Keys.Escape)
            {
                this.Close();
            }
        }

        private void RTFTextForm_Shown(object sender, EventArgs e)
        {
            // Runs on Shown rather than in the constructor, so the text box is already on screen.
            this.ecSpellChecker1.SetSpellChecking(this.rtfContent, true);
        }
    }

    /// <summary>
    /// Classe para apresentar RTF annotations. Classe específica para o módulo de vistorias.
    /// </summary>
    public class RTFTextFormItem
    {
        /// <summary>
        /// Arguments come in display order: header, code, header2, text. The private setters keep
        /// an item unchanged after construction.
        /// </summary>
        public RTFTextFormItem(String header, String code, String header2, String text)
        {
            this.Code = code;
            this.Text = text;
            this.Header = header;
            this.Header2 = header2;
        }
        public string Code { get; private set; }
        public string Header { get; private set; }
        public string Header2 { get; private set; }
        public string Text { get; private set; }
    }
}
