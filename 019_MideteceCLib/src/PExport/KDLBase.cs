/*
 * Checks and converts KDL parameter values as Guids parsed from their text, and writes them to SQL
 * as quoted Guid strings.
 */
using System;

namespace Midetec.eCLib.PExport
{
    public class KDLBase : ParameterTypeBase, IParameterTypBase
    {
        public KDLBase() : base((int) ParameterTypeBase.ParameterTypes.KDL, "KDL", "uniqueidentifier", typeof(Guid))
        {
        }

        public bool CheckValue(object Value)
        {
            try
            {
                // Text the Guid constructor rejects, or a null Value whose ToString call throws,
                // makes this return false.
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
            // A null value gives the SQL keyword null, while unparseable text gives a C# null,
            // which the caller must tell apart.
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
            return "'" + val.ToString() + "'";
        }
    }
}
