/*
 * Base for sales calculations: converts database values to decimal, using a caller-supplied
 * fallback for DBNull, and passes currency conversion with rounding on to
 * ProduktUmsatzDeklaration.Umrechnen.
 */
namespace Midetec.eCLib.UmsatzDeklarationLizenzen
{
    using System;
    using System.Collections.Concurrent;
    using System.Data.Common;

    public class UmsatzCalcBase
    {
        protected decimal ToDecimal(object val, decimal nullVal)
        {
            return _ToDecimal(val,nullVal);
        }

        public static decimal _ToDecimal(object val, decimal nullVal)
        {
            // Only DBNull gets nullVal; a plain null goes to Convert.ToDecimal, which returns 0.
            return (DBNull.Value.Equals(val) ? nullVal : Convert.ToDecimal(val));            
        }



        public decimal Umrechnen(decimal wert, decimal buchkursVon, decimal buchkursNach, int kommaStellen, out decimal rundungsDiff)
        {
            return ProduktUmsatzDeklaration.Umrechnen(wert, buchkursVon, buchkursNach, kommaStellen, out rundungsDiff);
        }

      
    }
}
