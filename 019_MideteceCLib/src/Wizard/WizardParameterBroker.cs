using System.Collections.Specialized;

namespace Midetec.eCLib.Wizard
{
    /// <summary>
    /// Parameterbroker für die Wizardklassen.
    /// 
    /// Rückgabewerte der Wizardklassen sollten hierher zur Weiterverwendung abgelegt
    /// und aus anderen Wizardklassen wieder abgefragt werden.
    /// </summary>
    public class WizardParameterBroker
    {
        /// <summary>
        /// Maps a parameter name to its stored value; missing keys read as an empty array.
        /// </summary>
        internal HybridDictionary dict = new HybridDictionary(1);

        /// <summary>
        /// Stores the value as a one-element object[];
        /// returns the previous value or an empty array.
        /// </summary>
        public object[] Set(string key, object val)
        {
            object[] d = new object[] { val };
            object[] res = null;
            res = (object[])dict[key];
            dict[key] = d;

            object[] o = (object[])res ?? new object[] { };
            return o;
        }
        /// <summary>
        /// Returns the old values padded with two trailing nulls, e.g. an old pair gives a
        /// four-slot array, then stores the new pair.
        /// </summary>
        public object[] Set(string key, object val1, object val2)
        {
            object[] res = null;
            object[] o = (object[])dict[key] ?? new object[] { };
            res = new object[o.Length + 2]; for (int i = 0; i < o.Length; i++) { res[i] = o[i]; }
            dict[key] = new object[] { val1, val2 };

            o = (object[])res ?? new object[] { };
            return o;
        }
        /// <summary>
        /// Same as the two-value overload but pads with three nulls.
        /// </summary>
        public object[] Set(string key, object val1, object val2, object val3)
        {
            object[] res = null;
            object[] o = (object[])dict[key] ?? new object[] { };
            res = new object[o.Length + 3]; for (int i = 0; i < o.Length; i++) { res[i] = o[i]; }
            dict[key] = new object[] { val1, val2, val3 };

            o = (object[])res ?? new object[] { };
            return o;
        }

        /// <summary>
        /// Never returns null; a missing key gives an empty array.
        /// </summary>
        public object[] Get(string key)
        {
            object[] o = (object[])dict[key] ?? new object[] { };
            return o;
        }

    }
}
