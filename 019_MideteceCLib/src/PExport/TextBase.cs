/*
 * Handles free-text parameter values: any non-null value is taken as its ToString() result and
 * written to SQL as a single-quoted literal.
 */
using System;

namespace Midetec.eCLib.PExport
{
    public class TextBase : ParameterTypeBase, IParameterTypBase
    {
        public TextBase() : base((int) ParameterTypeBase.ParameterTypes.Text, "Text", "nvarchar(2000)", typeof(String))
        {
        }

        /// <summary>
        /// Only a Value whose ToString() throws fails here, and that includes null, since calling
        /// ToString on null throws inside the try.
        /// </summary>
        public bool CheckValue(object Value)
        {
            try
            {
                string val = Value.ToString();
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

            string val;
            try
            {
                val = Value.ToString();
            }
            catch
            {
                return null;
            }
            return val;
        }

        public string GetValueAsSQLString(object Value)
        {
            // A null value becomes the unquoted keyword null, so SQL stores NULL rather than four
            // letters of text.
            if (Value == null) return "null";

            string val;
            try
            {
                val = Value.ToString();
            }
            catch
            {
                return null;
            }
            // Doubling single quotes keeps the literal midetec, e.g. O'Brien becomes 'O''Brien'.
            return "'" + val.Replace("'", "''") + "'";
        }
    }
}
