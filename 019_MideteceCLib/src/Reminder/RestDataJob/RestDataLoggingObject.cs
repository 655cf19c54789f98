/*
 * Holds one REST call log entry that RestDataLogging writes as a row.
 */
using System;

namespace Midetec.eCLib.Reminder.RestDataJob
{
    public class RestDataLoggingObject
    {
        public RestDataLoggingObject()
        {
            // SqlDateTime.MinValue is the earliest value a SQL Server datetime column accepts;
            // DateTime's default lies before it.
            TimeStamp = System.Data.SqlTypes.SqlDateTime.MinValue.Value;
        }

        public Guid PK_RestLogging { get; set; }
        public string Call { get; set; }
        public string Result { get; set; }
        public int FK_RestData { get; set; }
        public DateTime TimeStamp { get; set; }
    }
}
