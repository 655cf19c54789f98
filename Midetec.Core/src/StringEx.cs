using System;
using System.Globalization;
using System.Text;

namespace Midetec.Core
{
    /// <summary>
    /// Erweiterungen für string, StringBuilder und DateTime.
    /// </summary>
    public static class StringEx
    {
        /// <summary>
        /// Hängt text als Zeile an, wenn er nicht leer ist (nur Leerzeichen zählt als leer).
        /// </summary>
        public static StringBuilder AppendLineIfNotEmpty(this StringBuilder builder, string text)
        {
            if (!string.IsNullOrWhiteSpace(text))
                builder.AppendLine(text);
            return builder;
        }

        /// <summary>
        /// Wandelt Windows-Zeilenumbrüche (CRLF) und einzelne CR in Unix-Umbrüche (LF).
        /// </summary>
        public static string CorrectLineBreaks(this string text)
        {
            if (text == null)
                return null;
            return text.Replace("\r\n", "\n").Replace('\r', '\n');
        }

        /// <summary>
        /// Datum als Parameterstring für Select-Prozeduren (ISO, invariant); null bei DateTime.MinValue.
        /// </summary>
        public static string ToDBSelString(this DateTime value)
        {
            if (value == DateTime.MinValue)
                return null;
            return value.ToString("yyyy-MM-ddTHH:mm:ss.fff", CultureInfo.InvariantCulture);
        }
    }
}
