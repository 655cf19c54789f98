using System;
using System.Text.RegularExpressions;

namespace Midetec.Core
{
    /// <summary>
    /// Was <see cref="CompareEx.IsGuid(object, GuidComparison)"/> außer der Lesbarkeit prüft.
    /// </summary>
    public enum GuidComparison
    {
        /// <summary>Jede lesbare Guid, auch Guid.Empty.</summary>
        None,
        /// <summary>Lesbar und nicht Guid.Empty.</summary>
        NotEmpty,
        /// <summary>Lesbar und ungleich Guid.Empty.</summary>
        NotEquals
    }

    /// <summary>
    /// Vergleiche, die null und DBNull gleich behandeln.
    /// </summary>
    public static class CompareEx
    {
        private static readonly Regex EmailRegex = new Regex(
            @"^[A-Za-z0-9!#$%&'*+/=?^_`{|}~-]+(\.[A-Za-z0-9!#$%&'*+/=?^_`{|}~-]+)*@([A-Za-z0-9]([A-Za-z0-9-]*[A-Za-z0-9])?\.)+[A-Za-z]{2,}$",
            RegexOptions.Compiled);

        /// <summary>
        /// true bei null oder DBNull.
        /// </summary>
        public static bool IsNull(this object value)
        {
            return value == null || value == DBNull.Value;
        }

        /// <summary>
        /// true, wenn der Wert weder null noch DBNull ist.
        /// </summary>
        public static bool IsNotNull(this object value)
        {
            return !IsNull(value);
        }

        /// <summary>
        /// true, wenn der Wert eine Guid ist oder als Guid gelesen werden kann (und comparison erfüllt).
        /// </summary>
        public static bool IsGuid(this object value, GuidComparison comparison = GuidComparison.None)
        {
            if (IsNull(value))
                return false;
            Guid guid;
            if (value is Guid)
                guid = (Guid)value;
            else if (!Guid.TryParse(value.ToString().Trim(), out guid))
                return false;
            return comparison == GuidComparison.None || guid != Guid.Empty;
        }

        /// <summary>
        /// Gleichheit zweier Werte: null und DBNull sind gleich, Zahlen verschiedener Typen werden nach Wert verglichen.
        /// </summary>
        public static bool IsEqual(this object value1, object value2)
        {
            if (IsNull(value1) || IsNull(value2))
                return IsNull(value1) && IsNull(value2);
            if (value1.Equals(value2))
                return true;
            if (IsNumber(value1) && IsNumber(value2))
                return Convert.ToDecimal(value1) == Convert.ToDecimal(value2);
            return false;
        }

        /// <summary>
        /// true, wenn der Text eine syntaktisch gültige E-Mail-Adresse ist (Leerzeichen am Rand werden ignoriert).
        /// </summary>
        public static bool IsEmail(string email)
        {
            return email != null && EmailRegex.IsMatch(email.Trim());
        }

        private static bool IsNumber(object value)
        {
            switch (Type.GetTypeCode(value.GetType()))
            {
                case TypeCode.Byte: case TypeCode.SByte: case TypeCode.Int16: case TypeCode.UInt16:
                case TypeCode.Int32: case TypeCode.UInt32: case TypeCode.Int64: case TypeCode.UInt64:
                case TypeCode.Decimal:
                    return true;
                default:
                    return false;
            }
        }
    }
}
