/*
 * Checks and converts key parameter values by building a Guid from their text, and writes them to
 * SQL as a quoted Guid string.
 */
using System;

namespace Midetec.eCLib.PExport
{
    public class KeyBase : ParameterTypeBase, IParameterTypBase
    {
        public KeyBase() : base((int) ParameterTypeBase.ParameterTypes.Key, "Key", "uniqueidentifier", typeof(Guid))
        {
        }

        /// <summary>
        /// Returns false for a null Value or for any text the Guid constructor rejects, since both
        /// throw inside the try.
        /// </summary>
        public bool CheckValue(object Value)
        {
            try
            {
                Guid val = new Guid(Value.ToString());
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

            Guid val;
            try
            {
                val = new Guid(Value.ToString());
            }
            catch
            {
                return null;
            }
            return val;
        }

        public string GetValueAsSQLString(object Value)
        {
            if (Value == null) return "null";

            Guid val;
            try
            {
                val = new Guid(Value.ToString());
            }
            catch
            {
                return null;
            }
            // The Guid is rewritten as lowercase hyphenated hex, so braced or hyphen-free input is
            // normalized before quoting.
            return "'" + val.ToString() + "'";
        }
    }
}
