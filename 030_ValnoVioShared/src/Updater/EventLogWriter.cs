/*
 * Writes one entry to a fixed event log source, creating the source when missing. Any setup
 * failure, or a failed write after one clear-and-retry, is swallowed, so logging never throws to
 * the caller.
 */
using System;
using System.Diagnostics;

namespace ValnoVio.Shared.Updater
{
    static class EventLogWriter
    {
        public static void Write(string message, EventLogEntryType logType)
        {
            string sEventSource = "Midetec AutoUpdater";
            string sEventLog = "Midetec AutoUpdater";

            EventLog evLog = null;

            try
            {
                if (!EventLog.SourceExists(sEventSource))
                {
                    EventLog.CreateEventSource(sEventSource, sEventLog);
                }

                evLog = new EventLog(sEventLog);
            }
            catch (Exception)
            {
                // If the source cannot be checked or created, the message is dropped.
                return;
            }

            try
            {
                EventLog.WriteEntry(sEventSource, message, logType);
            }
            catch (Exception)
            {
                // Eventlogfile probably full - clear and write again

                try
                {
                    // The whole log is cleared before the single retry, removing all its earlier
                    // entries.
                    evLog.Clear();
                    EventLog.WriteEntry(sEventSource, message, logType);
                }
                catch
                {
                }
            }
        }
    }
}
