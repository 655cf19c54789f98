using System;
using System.ComponentModel;
using System.Globalization;

namespace Midetec.Core
{
    /// <summary>
    /// Tolerante Konvertierungen für Werte aus DataRows, Grids und Parametern:
    /// null und DBNull liefern den Default statt einer Exception.
    /// </summary>
    public static class ConvertEx
    {
        /// <summary>
        /// Guid aus einem Wert (Guid, Guid?, string, byte[16]); Guid.Empty bei null, DBNull oder ungültigem Wert.
        /// </summary>
        public static Guid GuidFromValue(this object value)
        {
            if (value is Guid)
                return (Guid)value;
            if (value is byte[] bytes && bytes.Length == 16)
                return new Guid(bytes);
            if (CompareEx.IsNull(value))
                return Guid.Empty;
            return GuidFromString(value.ToString());
        }

        /// <summary>
        /// Guid aus einem String; Guid.Empty bei null, leer oder ungültig.
        /// </summary>
        public static Guid GuidFromString(this string value)
        {
            Guid result;
            if (string.IsNullOrWhiteSpace(value) || !Guid.TryParse(value.Trim(), out result))
                return Guid.Empty;
            return result;
        }

        /// <summary>
        /// String eines Wertes; null bei null oder DBNull.
        /// </summary>
        public static string ToString(object value)
        {
            if (CompareEx.IsNull(value))
                return null;
            return Convert.ToString(value, CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Int32 eines Wertes; 0 bei null, DBNull oder nicht lesbarem Wert.
        /// </summary>
        public static int ToInt32(this object value)
        {
            bool ok;
            return ToType<int>(value, out ok);
        }

        /// <summary>
        /// Der Wert als T, oder defaultValue bei null, DBNull oder nicht konvertierbarem Wert.
        /// </summary>
        public static T ValueOrDefault<T>(this object value, T defaultValue)
        {
            if (CompareEx.IsNull(value))
                return defaultValue;
            bool ok;
            T result = ToType<T>(value, out ok);
            return ok ? result : defaultValue;
        }

        /// <summary>
        /// Der Text, oder defaultValue bei null oder leerem Text (z. B. ein nicht gesetzter Filter).
        /// </summary>
        public static string ValueOrDefault(this string value, string defaultValue)
        {
            return string.IsNullOrEmpty(value) ? defaultValue : value;
        }

        /// <summary>
        /// Konvertiert den Wert nach T; default(T) wenn das nicht geht.
        /// </summary>
        public static T ToType<T>(this object value)
        {
            bool ok;
            return ToType<T>(value, out ok);
        }

        /// <summary>
        /// Konvertiert den Wert nach T (auch Nullable, Enum, Guid, bool aus "1"/"0").
        /// success ist false, wenn der Wert nicht konvertiert werden konnte; dann wird default(T) geliefert.
        /// null/DBNull gilt nur für Referenztypen und Nullable als Erfolg.
        /// </summary>
        public static T ToType<T>(this object value, out bool success)
        {
            object result;
            success = TryConvert(value, typeof(T), out result);
            return success && result != null ? (T)result : default(T);
        }

        /// <summary>
        /// Wert für einen DB-Parameter: null, DBNull und leere Guid werden zu DBNull.Value.
        /// </summary>
        public static object ToDBValue(this object value)
        {
            if (CompareEx.IsNull(value) || (value is Guid && (Guid)value == Guid.Empty))
                return DBNull.Value;
            return value;
        }

        /// <summary>
        /// Konvertiert value in den Typ type. Kern von ToType und der Field-Methoden.
        /// </summary>
        internal static bool TryConvert(object value, Type type, out object result)
        {
            result = null;
            Type underlying = Nullable.GetUnderlyingType(type);
            bool nullable = !type.IsValueType || underlying != null;
            Type target = underlying ?? type;

            if (CompareEx.IsNull(value))
                return nullable;
            if (target.IsInstanceOfType(value))
            {
                result = value;
                return true;
            }

            string text = value as string;
            if (text != null && text.Trim().Length == 0 && target != typeof(string))
                return nullable;

            try
            {
                if (target == typeof(string))
                    result = Convert.ToString(value, CultureInfo.CurrentCulture);
                else if (target == typeof(Guid))
                {
                    Guid g;
                    if (!Guid.TryParse(value.ToString().Trim(), out g))
                        return false;
                    result = g;
                }
                else if (target == typeof(bool) && text != null)
                {
                    text = text.Trim();
                    if (text == "1" || text == "0")
                        result = text == "1";
                    else
                        result = bool.Parse(text);
                }
                else if (target.IsEnum)
                    result = text != null ? Enum.Parse(target, text.Trim(), true) : Enum.ToObject(target, value);
                else if (target == typeof(TimeSpan) && text != null)
                    result = TimeSpan.Parse(text, CultureInfo.InvariantCulture);
                else if (value is IConvertible)
                    result = ChangeType(value, target);
                else
                {
                    TypeConverter converter = TypeDescriptor.GetConverter(target);
                    if (!converter.CanConvertFrom(value.GetType()))
                        return false;
                    result = converter.ConvertFrom(null, CultureInfo.CurrentCulture, value);
                }
                return true;
            }
            catch (FormatException) { }
            catch (InvalidCastException) { }
            catch (OverflowException) { }
            catch (ArgumentException) { }
            catch (NotSupportedException) { }
            result = null;
            return false;
        }

        /// <summary>
        /// Convert.ChangeType, bei Strings erst mit der aktuellen, dann mit der invarianten Kultur.
        /// </summary>
        private static object ChangeType(object value, Type target)
        {
            if (!(value is string))
                return Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
            try
            {
                return Convert.ChangeType(value, target, CultureInfo.CurrentCulture);
            }
            catch (FormatException)
            {
                return Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
            }
        }
    }
}
