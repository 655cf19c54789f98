/*
 * Converts a value for an SQL parameter into the CLR type that matches its SqlDbType.
 * SafeConvertValue looks up the target with GetClrType and returns the value unchanged if it
 * already has that type or the type is not mapped. Otherwise it sends strings to Parse and handles
 * other values with a few special cases before falling back to Convert.ChangeType. The class keeps
 * no state, so every call stands alone.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;

namespace Midetec.Core.Data.SqlClient
{
    /// <summary>
    /// Wandelt Parameterwerte (meist Strings aus string[]-Parametern) in den CLR-Typ des SqlDbType.
    /// </summary>
    public static class SqlParameterUtils
    {
        /// <summary>
        /// Wert für den Parameter param; siehe <see cref="SafeConvertValue(SqlDbType, object)"/>.
        /// </summary>
        public static object SafeConvertValue(this SqlParameter param, object dataValue)
        {
            // Reads only SqlDbType from the parameter, so a null param throws a
            // NullReferenceException here.
            return SafeConvertValue(param.SqlDbType, dataValue);
        }

        /// <summary>
        /// Konvertiert dataValue in den CLR-Typ von type. null, DBNull und (außer bei Texttypen) ein leerer
        /// String werden DBNull.Value. Zahlen und Datum werden invariant, sonst mit der aktuellen Kultur gelesen;
        /// bit akzeptiert "1"/"0" und "true"/"false". Ein nicht lesbarer Wert wirft eine FormatException.
        /// </summary>
        public static object SafeConvertValue(SqlDbType type, object dataValue)
        {
            if (CompareEx.IsNull(dataValue))
                return DBNull.Value;

            // A null target means an unmapped SqlDbType, such as Variant, Udt or Structured, and
            // the value passes through unchanged.
            Type target = GetClrType(type);
            if (target == null || target.IsInstanceOfType(dataValue))
                return dataValue;

            string text = dataValue as string;
            // A string bound for a text type has already returned above, so it keeps its spaces
            // and an empty string stays empty. Only non-text targets are trimmed, and for them a
            // blank string means no value.
            if (text != null && target != typeof(string))
            {
                text = text.Trim();
                if (text.Length == 0)
                    return DBNull.Value;
                return Parse(text, target);
            }

            // A DateTime becomes the sortable "s" pattern, which has no fractional seconds, so
            // milliseconds are lost.
            if (target == typeof(string))
                return dataValue is DateTime ? ((DateTime)dataValue).ToString("s", CultureInfo.InvariantCulture) : Convert.ToString(dataValue, CultureInfo.InvariantCulture);
            if (target == typeof(Guid))
                return new Guid(dataValue.ToString());
            // new DateTimeOffset(DateTime) takes its offset from the DateTime's Kind: Utc gives
            // zero, and Local or Unspecified gives the local offset.
            if (target == typeof(DateTimeOffset) && dataValue is DateTime)
                return new DateTimeOffset((DateTime)dataValue);
            if (target == typeof(TimeSpan) && dataValue is DateTime)
                return ((DateTime)dataValue).TimeOfDay;
            // Covers numeric widening and narrowing, such as long to int, which throws
            // OverflowException if the value is out of range. byte[] is excluded because
            // ChangeType cannot produce arrays.
            if (dataValue is IConvertible && target != typeof(byte[]))
                return Convert.ChangeType(dataValue, target, CultureInfo.InvariantCulture);
            return dataValue;
        }

        private static object Parse(string text, Type target)
        {
            if (target == typeof(Guid))
                return new Guid(text);
            // "1" gives true and "0" gives false. Anything else goes to bool.Parse, which accepts
            // "true" or "false" in any case and throws FormatException for other text.
            if (target == typeof(bool))
                return text == "1" || (text != "0" && bool.Parse(text));
            if (target == typeof(DateTime))
            {
                DateTime date;
                // The invariant culture is tried first, so an ambiguous text it accepts is never
                // read with the current culture.
                if (DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out date)
                    || DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.None, out date))
                    return date;
                throw new FormatException("Ungültiges Datum: " + text);
            }
            if (target == typeof(DateTimeOffset))
                return DateTimeOffset.Parse(text, CultureInfo.InvariantCulture);
            if (target == typeof(TimeSpan))
                return TimeSpan.Parse(text, CultureInfo.InvariantCulture);
            if (target == typeof(byte[]))
                return Convert.FromBase64String(text);
            if (target == typeof(decimal) || target == typeof(double) || target == typeof(float))
            {
                // Ein Komma ohne Punkt ist ein Dezimaltrennzeichen der Benutzerkultur ("1,5").
                CultureInfo culture = text.IndexOf(',') >= 0 && text.IndexOf('.') < 0 ? CultureInfo.CurrentCulture : CultureInfo.InvariantCulture;
                // Parsing goes through decimal even for double and float, so "1e3" gives 1000, and
                // a value outside decimal's range throws OverflowException. "1,234.5" contains a
                // point, so it is read invariantly with the comma as a group separator and gives
                // 1234.5.
                return Convert.ChangeType(decimal.Parse(text, NumberStyles.Number | NumberStyles.AllowExponent, culture), target, CultureInfo.InvariantCulture);
            }
            // Integer types are parsed invariantly, so "12.0" for int throws FormatException and
            // "300" for byte throws OverflowException.
            return Convert.ChangeType(text, target, CultureInfo.InvariantCulture);
        }

        private static Type GetClrType(SqlDbType type)
        {
            switch (type)
            {
                case SqlDbType.BigInt: return typeof(long);
                case SqlDbType.Int: return typeof(int);
                case SqlDbType.SmallInt: return typeof(short);
                case SqlDbType.TinyInt: return typeof(byte);
                case SqlDbType.Bit: return typeof(bool);
                case SqlDbType.Decimal:
                case SqlDbType.Money:
                case SqlDbType.SmallMoney: return typeof(decimal);
                case SqlDbType.Float: return typeof(double);
                case SqlDbType.Real: return typeof(float);
                case SqlDbType.Date:
                case SqlDbType.DateTime:
                case SqlDbType.DateTime2:
                case SqlDbType.SmallDateTime: return typeof(DateTime);
                case SqlDbType.DateTimeOffset: return typeof(DateTimeOffset);
                case SqlDbType.Time: return typeof(TimeSpan);
                case SqlDbType.UniqueIdentifier: return typeof(Guid);
                case SqlDbType.Binary:
                case SqlDbType.VarBinary:
                case SqlDbType.Image:
                case SqlDbType.Timestamp: return typeof(byte[]);
                case SqlDbType.Char:
                case SqlDbType.NChar:
                case SqlDbType.VarChar:
                case SqlDbType.NVarChar:
                case SqlDbType.Text:
                case SqlDbType.NText:
                case SqlDbType.Xml: return typeof(string);
                default: return null;
            }
        }
    }
}
