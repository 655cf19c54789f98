using System.Globalization;

namespace Midetec.Core
{
    /// <summary>
    /// int-Hilfen für SP-Parameter.
    /// </summary>
    public static class IntEx
    {
        /// <summary>
        /// Der Wert als String, wenn er größer als limit ist, sonst null (Parameter nicht gesetzt).
        /// </summary>
        public static string ToString_IFGreater(this int value, int limit)
        {
            return value > limit ? value.ToString(CultureInfo.InvariantCulture) : null;
        }
    }
}
