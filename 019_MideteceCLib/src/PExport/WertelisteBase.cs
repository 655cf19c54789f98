/*
 * Handles value-list parameters stored as two parts joined by a pipe. DatenWert splits the text
 * into FK_StArt and FK_St, and the SQL form is the second part as an integer literal. CheckValue
 * and GetValueAsSQLString both parse through DatenWert, while GetValue returns the raw text
 * without checking it.
 */
using System;
using System.Globalization;

namespace Midetec.eCLib.PExport
{
    public class WerteListeBase : ParameterTypeBase, IParameterTypBase
    {
        public WerteListeBase() : base((int) ParameterTypeBase.ParameterTypes.WerteListe, "Werteliste", "int",
                                       typeof(int))
        {
        }

        /// <summary>
        /// Fails for null and for non-empty text without exactly one pipe; an empty string passes.
        /// </summary>
        public bool CheckValue(object Value)
        {
            try
            {
                string wert = Value.ToString();
                DatenWert dWert = new DatenWert(wert);
            }
            catch
            {
                return false;
            }
            return true;
        }

        public object GetValue(object Value)
        {
            if (Value == null) return null;

            string wert;
            try
            {
                wert = Value.ToString();
            }
            catch
            {
                return null;
            }
            return wert;
        }

        public string GetValueAsSQLString(object Value)
        {
            if (Value == null) return "null";

            string wert;
            DatenWert dWert;

            try
            {
                wert = Value.ToString();
                dWert = new DatenWert(wert);
            }
            catch
            {
                return null;
            }
            // For empty input FK_St is empty, so the result is the SQL null keyword.
            int st;
            if (dWert.FK_St != String.Empty &&
                !int.TryParse(dWert.FK_St, NumberStyles.Integer, CultureInfo.InvariantCulture, out st)) return null;
            // For example, " 3 | 17 " splits and trims to 17, which is emitted as it stands, while
            // "3|x" fails TryParse and gives null.
            return dWert.FK_St == String.Empty ? "null" : dWert.FK_St;
        }

        /// <summary>
        /// This is a value type, so each copy carries its own fields and changing a copy's FK_St
        /// leaves the original unchanged.
        /// </summary>
        public struct DatenWert
        {
            private string wert;
            private string fk_start;
            private string fk_st;

            public DatenWert(string Wert)
            {
                wert = Wert;
                fk_start = String.Empty;
                fk_st = String.Empty;
                ExtractFKs();
            }

            private void ExtractFKs()
            {
                if (wert != null && wert != String.Empty)
                {
                    string[] werte = null;
                    // A missing pipe, or a split into other than two parts as with "1|2|3", throws
                    // ArgumentException.
                    if (wert.IndexOf("|") < 0) throw new ArgumentException("Kein gültiger Wertelistenwert!");
                    werte = wert.Split("|".ToCharArray());

                    if (werte == null || werte.Length != 2) throw new ArgumentException("Kein gültiger Wertelistenwert!");

                    fk_start = werte[0].Trim();
                    fk_st = werte[1].Trim();
                }
            }

            /// <summary>
            /// Rebuilds the combined text after a part changes, so Wert and the two parts stay in
            /// step.
            /// </summary>
            private void SetWert()
            {
                wert = fk_start + "|" + fk_st;
            }

            public string Wert
            {
                get { return wert; }
                // Assigning splits the text again and throws on the same malformed input as the
                // constructor.
                set
                {
                    wert = value;
                    ExtractFKs();
                }
            }

            public string FK_StArt
            {
                get { return fk_start; }
                set
                {
                    fk_start = value;
                    SetWert();
                }
            }

            public string FK_St
            {
                get { return fk_st; }
                set
                {
                    fk_st = value;
                    SetWert();
                }
            }
        }
    }
}
