using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Ecert.Onsite.UI.Controls
{
    /// <summary>
    /// Klasse implementiert die farbliche Markierung von Zeilen anhand eines vorgegebenen Kriteriums.
    /// </summary>
    public class ColorColDefinition : IComparable<ColorColDefinition>, IDisposable
    {
        #region Delegates and Events

        /// <summary>
        /// Delegate, ueberprueft, ob die Zeile markiert, also farblich hervorgehoben werden soll.
        /// </summary>
        public delegate bool RowIsColoredDelegate(UltraGridRow row, string colName);

        /// <summary>
        /// Selects which row appearance property perform writes RowColor to. Each value maps to
        /// exactly one case in perform.
        /// </summary>
        public enum AnwendenAufEnum
        {
            Schrift = 0, Hintergrund = 1, HintergrundVerlauf = 2, DisabledHintergrund = 3, DisabledHintergrundVerlauf = 4,
            // The sanctions page colours overdue rows' text by this older name.
            description = Schrift
        }

        private ColorColDefinition.RowIsColoredDelegate isRowColored = null;
        #endregion

        #region Constructors

        /// <summary>
        /// Initialisiert eine neue Instanz dieser Klasse.
        /// </summary>
        /// <param name="colName">Name der Spalte, die fuers Markieren geprueft wird.</param>
        public ColorColDefinition(string colName)
            : this(0, colName)
        {
            
        }
        
        /// <summary>
        /// Initialisiert eine neue Instanz dieser Klasse.
        /// </summary>
        /// <param name="reihung">Reihung der Ergebnisse.</param>
        /// <param name="colName">Name der Spalte, die fuers Markieren geprueft wird.</param>
        /// <param name="isRowColored">Optional: Methode, die aufgerufen wird, wenn zu ueberpruefen ist,
        /// ob die Zeile markiert wird oder nicht.
        /// Wenn diese Methode nicht angegeben wird, wird der Wert der Spalte als Boolsche Variable ausgewertet.</param>
        public ColorColDefinition(int reihung, string colName, RowIsColoredDelegate isRowColored = null)
        {
            Init(reihung, colName, isRowColored);
        }

        /// <summary>
        /// Shared by both constructors; a null delegate falls back to reading the column as a
        /// boolean, so isRowColored is never null after construction.
        /// </summary>
        private void Init(int reihung, string colName, RowIsColoredDelegate isRowColored)
        {
            this.ColName = colName;
            // Standardeinstellung: Textfarbe
            this.RowColor = Control.DefaultForeColor;
            if (isRowColored == null)
            {
                this.isRowColored = isCellValueTrue;
            }
            else
            {
                this.isRowColored = isRowColored;
            }

            this.Reihung = reihung;
        }

        /// <summary>
        /// Default rule: a missing column name, missing cell, null or DBNull value counts as not
        /// coloured. Any other value goes through Convert.ToBoolean, so a string other than "True"
        /// or "False" or a non-convertible type throws here rather than returning false.
        /// </summary>
        private static bool isCellValueTrue(UltraGridRow row, string col)
        {
            if (string.IsNullOrEmpty(col) || row.Cells[col] == null)
            {
                return false;
            }
            object value = row.Cells[col].Value;
            if (value != null && value != DBNull.Value)
            {
                return Convert.ToBoolean(value);
            }
            return false;
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Gibt die Reihung der Zeilen an.
        /// </summary>
        public int Reihung { get; private set; }

        /// <summary>
        /// Name der Spalte, die auf Markierung ueberprueft wird.
        /// </summary>
        public string ColName { get; set; }

        /// <summary>
        /// Farbwert, der beim Markieren verwendet wird.
        /// </summary>
        public System.Drawing.Color RowColor { get; set; }

        /// <summary>
        /// Legt fest, ob die farbliche Markierung invers angewendet wird (NOT Operator)
        /// </summary>
        public bool Invers { get; set; }

        private ColorColDefinition.AnwendenAufEnum _anwendenAuf;

        /// <summary>
        /// Verwendung der Farbe legt fest, wo die Farbe angewendet werden soll.
        /// </summary>
        public AnwendenAufEnum AnwendenAuf
        {
            get { return _anwendenAuf; }
            set { _anwendenAuf = value; }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Evaluates the rule for one row and writes or resets a single appearance colour; returns
        /// the final, possibly inverted, result. Returns false without touching the row once
        /// Dispose has cleared the delegate.
        /// </summary>
        public bool perform(UltraGridRow row)
        {
            if (isRowColored == null) return false;

            bool result = isRowColored(row, ColName);
            // Invers flips the outcome before it is applied, so the colour goes to rows where the
            // rule is false.
            if (Invers) result = !result;

            switch (_anwendenAuf)
            {
                case AnwendenAufEnum.Schrift:
                    {
                        if (result)
                        {
                            // Resetting on false matters because rows are re-evaluated: a row that
                            // stops matching loses its earlier colour instead of keeping it.
                            row.Appearance.ForeColor = RowColor;
                        }
                        else
                        {
                            row.Appearance.ResetForeColor();
                        }

                        break;
                    }
                case AnwendenAufEnum.Hintergrund:
                    {
                        if (result)
                        {
                            row.Appearance.BackColor = RowColor;
                        }
                        else
                        {
                            row.Appearance.ResetBackColor();
                        }

                        break;
                    }
                case AnwendenAufEnum.HintergrundVerlauf:
                    {
                        if (result)
                        {
                            row.Appearance.BackColor2 = RowColor;
                        }
                        else
                        {
                            row.Appearance.ResetBackColor2();
                        }

                        break;
                    }
                case AnwendenAufEnum.DisabledHintergrund:
                    {
                        if (result)
                        {
                            row.Appearance.BackColorDisabled = RowColor;
                        }
                        else
                        {
                            row.Appearance.ResetBackColorDisabled();
                        }

                        break;
                    }
                // Unlike the other cases there is no reset branch, so a colour set here stays on
                // the row after the rule turns false.
                case AnwendenAufEnum.DisabledHintergrundVerlauf:
                    {
                        if (result)
                        {
                            row.Appearance.BackColorDisabled2 = RowColor;
                        }

                        break;
                    }
            }
            return result;
        }

        #endregion

        #region IComparable<ColorColDefinition>

        /// <summary>
        /// Orders definitions by Reihung only; equal Reihung compares as 0. A null other throws.
        /// </summary>
        public int CompareTo(ColorColDefinition other)
        {
            return Reihung.CompareTo(other.Reihung);
        }

        #endregion
        #region IDisposable Members

        /// <summary>
        /// Only drops the delegate; afterwards perform always returns false and leaves rows
        /// unchanged.
        /// </summary>
        public void Dispose()
        {
            isRowColored = null;
        }

        #endregion
    }
}
