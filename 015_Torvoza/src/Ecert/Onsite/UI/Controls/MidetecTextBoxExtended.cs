/*
 * Restricts a MidetecTextBox to plain, double, signed integer or unsigned integer input, as set by
 * InputType. Each route into the text shown here passes the prospective result through CheckInput:
 * the Text setter clears the box on invalid values, OnKeyPress drops an invalid keystroke, and
 * WndProc drops an invalid text paste. Leaving an empty box writes "0" for the numeric types
 * unless EmptyAllowed is set. Decimals makes the Text setter reformat doubles to a fixed number of
 * places.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

namespace Ecert.Onsite.UI.Controls
{
    /// <summary>
    /// Erweitert die <see cref="MidetecTextBox"/> auf Typen Double, Integer, Unsigned Integer. Es können auch Zeichen verhindert werden.
    /// </summary>
    [ToolboxBitmap(typeof(TextBox))]
    public class MidetecTextBoxExtended : MidetecTextBox
    {
        #region Fields private

        /// <summary>
        /// Defaults to Normal, the first enum value, which accepts any text.
        /// </summary>
        private InputTypeEnum inputType;

        /// <summary>
        /// Runs on Leave and is subscribed in the constructor. The "0" goes through the Text setter
        /// and passes CheckInput for all three numeric types; Normal boxes are left empty.
        /// </summary>
        private void MidetecTextBox_Leave(object sender, EventArgs e)
        {
            // Wurde das Textfeld verlassen und ist das Feld leer, so wird der Wert Nummerisch gefüllt, falls keine Leereingabe erlaubt ist.
            if (Text == string.Empty && !EmptyAllowed)
            {
                switch (inputType)
                {
                    case InputTypeEnum.Double:
                        {
                            Text = "0";
                            break;
                        }
                    case InputTypeEnum.Integer:
                        {
                            Text = "0";
                            break;
                        }
                    case InputTypeEnum.IntegerUnsigned:
                        {
                            Text = "0";
                            break;
                        }
                }
            }
        }

        #endregion

        #region Events
        /// <summary>
        /// Ereignisdelegat für <see cref="MidetecTextBoxExtended.InvalidInput"/>.
        /// </summary>
        public delegate void InvalidInputHandler(string input);

        /// <summary>
        /// Ungültige Eingabe. Der User gibt ein Zeichen ein, das so nicht in die TextBox übernommen werden darf.
        /// </summary>
        public event InvalidInputHandler InvalidInput;
        #endregion

        #region Properties
        /// <summary>
        /// Makes an empty string valid in CheckInput and stops the Leave handler from filling in
        /// "0".
        /// </summary>
        [DefaultValue(false)]
        public bool EmptyAllowed
        { get; set; }


        private int _borderWidth = 1;
        public int BorderWidth
        {
            get { return _borderWidth; }
            set { _borderWidth = value; }
        }


        /// <summary>
        /// Gets or sets the color of the border.
        /// </summary>
        /// <value>The color of the border.</value>
        [DefaultValue(typeof(Color), "ControlDark")]
        public Color BorderColor
        {
            // Forwards to MidetecTextBox.BorderColor, whose setter also invalidates the control.
            get { return base.BorderColor; }
            set { base.BorderColor = value; }
        }


        /// <summary>Initializes a new instance of the <see cref="MidetecTextBoxExtended"/> class.</summary>
        public MidetecTextBoxExtended()
        {
            Leave += MidetecTextBox_Leave;
        }

        /// <summary>
        /// Art der Eingaben, die durch diese TextBox, zugelässig sind (z.B. Integer, Double usw.).
        /// </summary>
        [Category("Behavior")]
        [Description("Gibt an, welche Eingaben die TextBox zulässt")]
        [DefaultValue(InputTypeEnum.Normal)]
        public InputTypeEnum InputType
        {
            get { return inputType; }
            set { inputType = value; }
        }

        /// <summary>
        /// -1, and any other value up to 0, turns formatting off; only a positive count makes the
        /// Text setter reformat doubles.
        /// </summary>
        private int decimals = -1;

        /// <summary>
        /// Anzahl Dezimalstellen
        /// </summary>
        [Category("Behavior")]
        [Description("Anzahl Dezimalstellen")]
        [DefaultValue(-1)]
        public int Decimals
        {
            get { return decimals; }
            set
            {
                decimals = value;
                // Reassigning the current text runs it through the Text setter, so existing
                // content picks up the new precision; e.g. "3.14159" with Decimals 2 becomes
                // "3.14" in a culture that uses '.' as the decimal separator.
                if (!String.IsNullOrEmpty(base.Text))
                {
                    Text = base.Text;
                }
            }
        }
        #endregion

        #region Vererbte Felder

        /// <summary>
        /// Text der innerhalb der TextBox angezeigt wird.
        /// </summary>
        public override string Text
        {
            get { return (base.Text); }
            set
            {
                // Valid values are stored, rounded to Decimals places for doubles; invalid values
                // empty the box rather than keeping the old text. Example: assigning "abc" to an
                // Integer box clears it.
                if (CheckInput(value))
                {
                    if (inputType == InputTypeEnum.Double && decimals > 0 && !String.IsNullOrEmpty(value))
                    {
                        // For Decimals 3 the format string is "0.000", so 2.5 becomes "2.500";
                        // Parse and ToString both use the current culture.
                        base.Text = Double.Parse(value).ToString("0." + "".PadLeft(decimals, '0'));
                    }
                    else
                        base.Text = value;
                }
                else
                {
                    // An already empty box is left untouched.
                    if (!string.IsNullOrEmpty(base.Text))
                    {
                        base.Text = null;
                    }
                }
            }
        }
        #endregion

        #region Funktionen

        protected virtual void OnInvalidInput(string input)
        {
            if (InvalidInput != null)
                InvalidInput(input);
        }
        /// <summary>
        /// Builds the text as it would look after the key: everything before the selection, the
        /// typed character, then everything after the selection. Example: "12" with the caret after
        /// "1" and key "a" gives "1a2", which an Integer box rejects by setting Handled. Control
        /// characters such as Backspace skip the check.
        /// </summary>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (!Char.IsControl(e.KeyChar))
            {
                string strInput = base.Text.Substring(0, this.SelectionStart) + e.KeyChar.ToString() + base.Text.Substring(this.SelectionStart + this.SelectionLength);
                if (!CheckInput(strInput))
                {
                    e.Handled = true;
                }
            }
            base.OnKeyPress(e);
        }
        /// <summary>
        /// Setzt die TextBox bei einem Typ Double und Integer auf 0.
        /// </summary>
        public override void ResetText()
        {
            // Double and Integer boxes with content reset to "0" and return without the base
            // reset. Normal boxes are cleared. IntegerUnsigned boxes and empty boxes fall straight
            // through to the base reset.
            if (Text.Length > 0)
            {
                if (inputType == InputTypeEnum.Double || inputType == InputTypeEnum.Integer)
                {
                    Text = "0";
                    return;
                }
                else if (inputType == InputTypeEnum.Normal)
                {
                    Text = "";
                }
            }
            base.ResetText();
        }

        /// <summary>
        /// Setzt die TextBox auf 0 bzw. Stringempty, wenn dieser Wert übergeben wird.
        /// </summary>
        /// <param name="setEmpty">Wenn <code>true</code> wir die TextBox auf Stringempty, bei <code>false</code> auf die Aktion von <see cref="ResetText()"/> gesetzt.</param>
        public void ResetText(bool setEmpty)
        {
            // Writing base.Text bypasses CheckInput, so the box becomes empty even for numeric
            // types without EmptyAllowed.
            if (setEmpty)
            {
                base.Text = "";
                base.ResetText();
            }
            else
                this.ResetText();
        }

        private bool CheckInput(string input)
        {
            // A lone minus sign is checked as "-0", so typing a negative number can start with the
            // sign.
            if (input != null && input.Equals("-"))
            {
                input = "-0";
            }
            // Without EmptyAllowed, an empty string still returns true for Normal but fails
            // TryParse for the numeric types.
            if (input == String.Empty && EmptyAllowed)
            {
                return true;
            }
            switch (inputType)
            {
                case InputTypeEnum.Double:
                    {
                        double doubleResult;
                        // Each TryParse uses the current culture and the default number styles for
                        // its type.
                        return Double.TryParse(input, out doubleResult);
                    }
                case InputTypeEnum.Integer:
                    {
                        int inputResult;
                        return Int32.TryParse(input, out inputResult);
                    }
                case InputTypeEnum.IntegerUnsigned:
                    {
                        uint inputResult;
                        return uint.TryParse(input, out inputResult);
                    }
                // Normal accepts any input, including null.
                default:
                    {
                        return true;
                    }
            }
        }
        /// <summary>
        /// Aufzählungstypen von Eingabemöglichkeiten.
        /// </summary>
        public enum InputTypeEnum
        {
            Normal,
            Double,
            Integer,
            IntegerUnsigned,
        }
        #endregion

        const int WM_PASTE = 0x0302;
        /// <summary>
        /// The debugger steps over this method, which runs for every window message.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough()]
        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                case WM_PASTE:
                    // The clipboard text is spliced into the current text at the selection, e.g.
                    // "123" with "2" selected and "9" pasted gives "193". The message goes on to
                    // the base only if that result passes CheckInput; otherwise the paste is
                    // dropped.
                    IDataObject dataObject = Clipboard.GetDataObject();
                    if (dataObject.GetDataPresent(DataFormats.Text))
                    {
                        string strPASTE = dataObject.GetData(DataFormats.Text).ToString();
                        string strNeu = Text;
                        if (SelectionLength > 0)
                        {
                            if (SelectionStart == 0)
                            {
                                // With the selection at the start, this is the same splice as the
                                // general case below.
                                strNeu = strPASTE + strNeu.Substring(SelectionLength, strNeu.Length - SelectionLength);
                            }
                            else
                            {
                                strNeu = strNeu.Substring(0, SelectionStart) + strPASTE +
                                         strNeu.Substring(SelectionStart + SelectionLength,
                                                          strNeu.Length - SelectionStart - SelectionLength);
                            }
                        }
                        else
                        {
                            // No selection: the clipboard text is inserted at the caret.
                            strNeu = strNeu.Substring(0, SelectionStart) + strPASTE + strNeu.Substring(SelectionStart, strNeu.Length - SelectionStart);
                        }
                        if (CheckInput(strNeu))
                        {
                            base.WndProc(ref m);
                        }
                    }
                    else // wenn nicht Textformat, dann Einfügen ungeprüft weiterreichen
                        base.WndProc(ref m);
                    break;
                default:
                    // All other messages, including the ones MidetecTextBox uses for its border
                    // painting, go to the base unchanged.
                    base.WndProc(ref m);
                    break;
            }
        }
    }
}
