using System;
using System.Collections.Generic;
using System.Data;

namespace Midetec.eCLib.Reminder.ClientDataJob
{
    /// <summary>
    /// Helpers for the rows the REST data jobs read (imported with <c>using static</c>).
    /// </summary>
    public static class DataRowExtension
    {
        /// <summary>Runs the action for every row of the sequence.</summary>
        public static void ForEach(this IEnumerable<DataRow> rows, Action<DataRow> action)
        {
            foreach (DataRow row in rows)
                action(row);
        }
    }
}
