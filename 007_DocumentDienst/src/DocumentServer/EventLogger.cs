/*
 * Writes each document-service event to the Windows event log under the source "Document Server",
 * creating that source and its log on first use. The entry text is the event's enum name,
 * optionally followed by a colon and the extra message, and the event ID is the enum's numeric
 * value. Neither the readWrite argument nor the path properties appear in the entry.
 */
using System;
using System.Diagnostics;
using IDataAccessLayerBase;

namespace DocumentServer
{
	/// <summary>
	/// EventLogger creating EventLog
	/// </summary>
	public class EventLogger : IDocumentLogger

	{
		#region Membervariables

		private readonly string CurrentDirectory = Environment.CurrentDirectory;

		private string source = "Document Server";

		private string log = "Document Server";

		#endregion Membervariables

		#region Konstruktor

		#endregion Konstruktor		

		#region IDocumentLogger Members

		public IDataAccessLayerBase.DatabaseModeEnum DatabaseMode { get; set; }
		public DocumentDienst.Mode Mode { get; set; }
		public string ProductivePath { get; set; }
		public string ReleasePath { get; set; }

		#endregion IDocumentLogger Members

		#region IDocumentLogger Members

		public void WriteEventLog(DocumentServiceEvents documentServiceEvent, EventLogEntryType eventLogEntryType, ReadWrite readWrite = ReadWrite.Read)
		{
			this.CheckSourceExists();

			EventLog.WriteEntry(source, Enum.GetName(typeof(DocumentServiceEvents), documentServiceEvent).ToString(), eventLogEntryType, (int)documentServiceEvent);
		}

		public void WriteEventLog(DocumentServiceEvents documentServiceEvent, EventLogEntryType eventLogEntryType, string AdditionalMessage, ReadWrite readWrite = ReadWrite.Read)
		{
			this.CheckSourceExists();

			EventLog.WriteEntry(source, Enum.GetName(typeof(DocumentServiceEvents), documentServiceEvent) + ": " + AdditionalMessage, eventLogEntryType, (int)documentServiceEvent);
		}

		#endregion IDocumentLogger Members

		#region private Members

		/// <summary>
		/// Called before every write so that the source is registered before WriteEntry needs it.
		/// </summary>
		private void CheckSourceExists()
		{
			if (!EventLog.SourceExists(source))
			{
				EventLog.CreateEventSource(source, log);
			}
		}

		#endregion private Members		
	}
}
