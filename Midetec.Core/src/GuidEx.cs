using System;

namespace Midetec.Core
{
    /// <summary>
    /// Guid-Hilfen: fortlaufende COMB-Guids für Primärschlüssel und Guids als SP-Parameter.
    /// </summary>
    public static class GuidEx
    {
        private static readonly DateTime BaseDate = new DateTime(1900, 1, 1);

        /// <summary>
        /// Neue COMB-Guid mit der aktuellen Zeit; in SQL Server aufsteigend sortiert.
        /// </summary>
        public static Guid NewCombGuid()
        {
            return NewCombGuid(DateTime.Now);
        }

        /// <summary>
        /// Neue COMB-Guid zum Zeitpunkt timestamp: die letzten 6 Bytes (die SQL Server zuerst vergleicht)
        /// halten Tage seit 1900 und die Zeit des Tages in 1/300 s, wie ein SQL-datetime.
        /// </summary>
        public static Guid NewCombGuid(DateTime timestamp)
        {
            byte[] guid = Guid.NewGuid().ToByteArray();
            TimeSpan days = new TimeSpan(timestamp.Ticks - BaseDate.Ticks);
            TimeSpan time = timestamp.TimeOfDay;

            byte[] dayBytes = BitConverter.GetBytes(days.Days);
            byte[] timeBytes = BitConverter.GetBytes((long)(time.TotalMilliseconds / 3.333333));
            Array.Reverse(dayBytes);
            Array.Reverse(timeBytes);

            Array.Copy(dayBytes, dayBytes.Length - 2, guid, guid.Length - 6, 2);
            Array.Copy(timeBytes, timeBytes.Length - 4, guid, guid.Length - 4, 4);
            return new Guid(guid);
        }

        /// <summary>
        /// Guid als Parameterstring für Select-Prozeduren: null bei Guid.Empty, sonst ToString().
        /// </summary>
        public static string ToSelParamStr(this Guid value)
        {
            return value == Guid.Empty ? null : value.ToString();
        }

        /// <summary>
        /// Wie <see cref="ToSelParamStr(Guid)"/>; null auch ohne Wert.
        /// </summary>
        public static string ToSelParamStr(this Guid? value)
        {
            return value.HasValue ? ToSelParamStr(value.Value) : null;
        }
    }
}
