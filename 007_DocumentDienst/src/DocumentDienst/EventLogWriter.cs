/*
 * Writes a message to the Windows event log "Document Server", creating the source on first use;
 * if writing the entry throws, the log is cleared.
 */
using System.Diagnostics;

namespace DocumentDienst
{
	/// <summary>
	/// Zusammenfassung für EventLogWriter.
	/// </summary>
	internal static class EventLogWriter
	{

		public static void Write(string message)
		{
			string source = "Document Server";
			string log = "Document Server";

			if (!EventLog.SourceExists(source))
			{
				EventLog.CreateEventSource(source, log);
			}
			EventLog eventLog = new EventLog(log);

			try
			{
				EventLog.WriteEntry(source, message);
			}
			catch
			{
				eventLog.Clear();
			}
		}
	}
}
