/*
 * Checks and converts values of the whole-number parameter kind by parsing their text with
 * Int32.Parse. Each method turns a parse failure into false or null instead of letting the
 * exception escape.
 */
using System;

namespace Midetec.eCLib.PExport
{
    public class GanzZahlBase : ParameterTypeBase, IParameterTypBase
    {
        public GanzZahlBase()
            : base((int) ParameterTypeBase.ParameterTypes.GanzZahl, "Ganzzahl", "int", typeof(int))
        {
        }

        /// <summary>
        /// A null Value also gives false, since Value.ToString() throws inside the try.
        /// </summary>
        public bool CheckValue(object Value)
        {
            try
            {
                int val = Int32.Parse(Value.ToString());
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

            Int32 val;
            try
            {
                // Out-of-range text such as 3000000000, or a fraction such as 1.5, throws here and
                // gives null.
                val = Int32.Parse(Value.ToString());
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

            Int32 val;
            try
            {
                val = Int32.Parse(Value.ToString());
            }
            catch
            {
                return null;
            }
            return val.ToString();
        }
    }
}
