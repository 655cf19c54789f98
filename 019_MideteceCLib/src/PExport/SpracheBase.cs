/*
 * Parameter type for a Sprache value, id 13, SQL nvarchar(10) mapped to string. Any object whose
 * ToString succeeds is accepted and used as text.
 */
using System;

namespace Midetec.eCLib.PExport
{
    public class SpracheBase : ParameterTypeBase, IParameterTypBase
    {
        #region Konstruktor
        public SpracheBase()
            : base(13, "Sprache", "nvarchar(10)", typeof(string))
        {

        }
        #endregion

        #region Schnittstellen-Implementierung IParameterTypBase

        #region Prüfen auf Richtigkeit
        /// <summary>
        /// Returns false only when ToString throws, which includes a null Value.
        /// </summary>
        public bool CheckValue(object Value)
        {
            string temp;
            try
            {
                temp = Value.ToString();
            }
            catch
            {
                return false;
            }

            return true;
        }
        #endregion

        #region Wert als Object abfragen
        /// <summary>
        /// Returns the ToString text, or null for null input or a throwing ToString.
        /// </summary>
        public object GetValue(object Value)
        {
            if (Value == null)
                return null;

            string temp;
            try
            {
                temp = Value.ToString();
            }
            catch
            {
                return null;
            }

            return temp;
        }
        #endregion

        #region Wert als SQL-String abfragen
        /// <summary>
        /// Single quotes are doubled to build the SQL literal, so O'x becomes 'O''x'; null input
        /// gives the SQL word null.
        /// </summary>
        public string GetValueAsSQLString(object Value)
        {
            if (Value == null)
                return "null";

            string temp;
            try
            {
                temp = Value.ToString();

            }
            catch
            {
                return null;
            }

            return "'" + (temp ?? string.Empty).Replace("'", "''") + "'";
        }
        #endregion

        #endregion
    }
}
