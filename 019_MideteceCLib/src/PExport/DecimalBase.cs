/*
 * Checks and converts values of the decimal parameter kind by parsing their text with
 * Decimal.Parse in the current culture. The SQL form is the parsed number, the text null for a
 * null value, and a C# null when parsing fails.
 */
using System;

namespace Midetec.eCLib.PExport
{
    public class DecimalBase : ParameterTypeBase, IParameterTypBase
    {
        public DecimalBase()
            : base((int) ParameterTypeBase.ParameterTypes.Dezimal, "Dezimal",
                   "decimal(18,0)", typeof(Decimal))
        {
        }

        public bool CheckValue(object Value)
        {
            try
            {
                decimal val = Decimal.Parse(Value.ToString());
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

            Decimal val;
            try
            {
                val = Decimal.Parse(Value.ToString());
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

            Decimal val;

            try
            {
                val = Decimal.Parse(Value.ToString());
            }
            catch
            {
                return null;
            }
            // Where the culture writes a decimal comma, 12,5 prints as "12,5" and is emitted as
            // 12.5.
            return val.ToString().Replace(",", ".");
        }
    }
}
