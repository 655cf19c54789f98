using System;
using System.Globalization;

namespace Midetec.eCLib.PExport
{
    public class DatumBase : ParameterTypeBase, IParameterTypBase
    {
        //Constant for datetime conversion into string of sqlserver export files
        public const string DatetimeFormatDBCsharp = "dd.MM.yyyy";

        //constant for datetime conversion for sqlserver export scripts
        public const string DatetimeFormatDB = "SET DATEFORMAT dMy";

        /// <summary>
        /// The SQL type string starts with a space, unlike the other parameter types.
        /// </summary>
        public DatumBase() : base((int) ParameterTypeBase.ParameterTypes.Datum, "Datum", " datetime", typeof(DateTime))
        {
        }

        /// <summary>
        /// Accepts only a boxed DateTime; a date string, even in dd.MM.yyyy form, fails the cast
        /// and is rejected.
        /// </summary>
        public bool CheckValue(object Value)
        {
            try
            {
                DateTime val = (DateTime) Value;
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

            DateTime val;
            try
            {
                val = (DateTime) Value;
            }
            catch
            {
                return null;
            }
            return val;
        }

        /// <summary>
        /// A boxed DateTime is used directly; any other value round-trips through text: its
        /// ToString must parse as dd.MM.yyyy, otherwise null is returned here.
        /// </summary>
        public string GetValueAsSQLString(object Value)
        {
            if (Value == null) return "null";

            DateTime val;
            try
            {
                val = Value is DateTime ? (DateTime) Value : GetDattimeStringDBCsharpFormat(Value.ToString());
            }
            catch
            {
                return null;
            }
            // Renders a quoted literal such as '03.07.2014', which relies on the script's SET
            // DATEFORMAT dMy to be read as day.month.year.
            return "'" + GetDattimeStringDBCsharpFormat(val) + "'";
        }

        /// <summary>
        /// Converts the date into the format used for export files created for importing into sqlserver
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        public static string GetDattimeStringDBCsharpFormat(DateTime date)
        {
            return date.ToString(DatetimeFormatDBCsharp);
        }

        /// <summary>
        /// Converts date given string into a datetime assuming that it is in the 
        /// format used by export files created to be imported into sqlserver
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        public static DateTime GetDattimeStringDBCsharpFormat(string date)
        {
            // With a fixed numeric pattern the culture mostly matters for the date separator
            // token; "." is literal only if escaped, so it is read via the current culture.
            IFormatProvider culture = CultureInfo.CurrentCulture;

            return DateTime.ParseExact(date, DatetimeFormatDBCsharp, culture);
        }
    }
}
