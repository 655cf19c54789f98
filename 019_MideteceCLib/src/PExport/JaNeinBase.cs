/*
 * Checks and converts yes/no parameter values with Boolean.Parse on their text, and writes them to
 * SQL as the bit literal 1 or 0.
 */
using System;

namespace Midetec.eCLib.PExport
{
    public class JaNeinBase : ParameterTypeBase, IParameterTypBase
    {
        public JaNeinBase() : base((int) ParameterTypeBase.ParameterTypes.JaNein, "JaNein", "bit", typeof(Boolean))
        {
        }

        public bool CheckValue(object Value)
        {
            try
            {
                bool val = Boolean.Parse(Value.ToString());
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

            bool val;
            try
            {
                val = Boolean.Parse(Value.ToString());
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
            // An empty string counts as 0 for SQL, although CheckValue and GetValue reject it
            // because Boolean.Parse fails on empty text.
            if (Convert.ToString(Value) == "") return "0";
            bool val;
            try
            {
                val = Boolean.Parse(Value.ToString());
            }
            catch
            {
                return null;
            }
            // Boolean.Parse ignores case and surrounding spaces, so " TRUE " gives 1; text like
            // "1" or "yes" throws and gives null.
            return (val ? "1" : "0");
        }
    }
}
