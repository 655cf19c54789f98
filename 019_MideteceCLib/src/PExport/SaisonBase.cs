/*
 * Checks and converts Saison parameter values as Guids parsed from their text, and writes them to
 * SQL as single-quoted Guid strings.
 */
using System;

namespace Midetec.eCLib.PExport
{
    public class SaisonBase : ParameterTypeBase, IParameterTypBase
    {
        public SaisonBase()
            : base((int) ParameterTypeBase.ParameterTypes.Saison, "Saison",
                   "uniqueidentifier", typeof(Guid))
        {
        }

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
            // Returns a boxed Guid rather than the text, so callers get the parsed value;
            // unparseable text gives null.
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
            // Guid.ToString() gives hyphenated lowercase digits, so an uppercase input in braces
            // is emitted in lowercase without braces.
            return "'" + val.ToString() + "'";
        }
    }
}
