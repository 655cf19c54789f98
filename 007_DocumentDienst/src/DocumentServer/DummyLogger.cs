/*
 * No-op IDocumentLogger that Mode uses by default. The properties only store what is assigned, and
 * both WriteEventLog overloads discard every call, so logging costs nothing when it is switched
 * off.
 */
using IDataAccessLayerBase;

namespace DocumentServer
{
	/// <summary>
	/// Zusammenfassung für DummyLogger.
	/// </summary>
	public class DummyLogger : IDocumentLogger
	{

		#region IDocumentLogger Members
		public IDataAccessLayerBase.DatabaseModeEnum DatabaseMode { get; set; }
		public DocumentDienst.Mode Mode { get; set; }
		public string ProductivePath { get; set; }
		public string ReleasePath { get; set; }
		#endregion IDocumentLogger Members
		
		#region IDocumentLogger Members
		public void WriteEventLog(DocumentServiceEvents documentServiceEvent, System.Diagnostics.EventLogEntryType eventLogEntryType, ReadWrite readWrite = ReadWrite.Read)
		{
		}

		public void WriteEventLog(DocumentServiceEvents documentServiceEvent, System.Diagnostics.EventLogEntryType eventLogEntryType, string AdditionalMessage, ReadWrite readWrite = ReadWrite.Read)
		{
		}
		#endregion IDocumentLogger Members
	}
}
