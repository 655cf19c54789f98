/*
 * Appends one line per document-service event to a fixed text file. Each line records the event,
 * the entry type, the extra message, the database mode, the Mode's type when one is set, and the
 * productive and release paths. Nothing is written when the target directory does not exist. Both
 * WriteEventLog overloads funnel into WriteLogging, and the readWrite argument is passed along but
 * does not appear in the line.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using IDataAccessLayerBase;

namespace DocumentServer
{
	/// <summary>
	/// Zusammenfassung für TextDocumentLogger.
	/// </summary>
	public class TextDocumentLogger : IDocumentLogger
	{
		#region IDocumentLogger Members
		public IDataAccessLayerBase.DatabaseModeEnum DatabaseMode { get; set; }
		public DocumentDienst.Mode Mode { get; set; }
		public string ProductivePath { get; set; }
		public string ReleasePath { get; set; }
		#endregion IDocumentLogger Members

		#region IDocumentLogger Members

		public void WriteEventLog(DocumentServiceEvents documentServiceEvent, EventLogEntryType eventLogEntryType, ReadWrite readWrite = ReadWrite.Read)
		{
			this.WriteLogging(documentServiceEvent, eventLogEntryType, string.Empty, readWrite);
		}

		public void WriteEventLog(DocumentServiceEvents documentServiceEvent, EventLogEntryType eventLogEntryType, string additionalMessage, ReadWrite readWrite = ReadWrite.Read)
		{
			this.WriteLogging(documentServiceEvent, eventLogEntryType, additionalMessage, readWrite);
		}

		

		#endregion IDocumentLogger Members
		
		#region Private Members
		private void WriteLogging(DocumentServiceEvents documentServiceEvent, EventLogEntryType eventLogEntryType, string additionalMessage = "", ReadWrite readWrite = ReadWrite.Read)
		{
			// Enum.GetName yields null for a value with no named member, which concatenates as an
			// empty string.
			string databaseMode = Enum.GetName(typeof(DatabaseModeEnum), this.DatabaseMode);
			string path = @"C:\Temp\";
			string filename = @"DocumentServer.txt";

			if (new DirectoryInfo(path).Exists)
			{
				// FileMode.Append creates the file if needed and positions at its end;
				// FileShare.Write lets other writers open it at the same time.
				using (FileStream fileStream = new FileStream(path + filename, FileMode.Append, FileAccess.Write, FileShare.Write))
				{
					// The null-conditional gives null when no Mode is assigned, which selects the
					// line without a Mode field.
					if (this.Mode?.GetType() == null)
					{
						string writeEntry = "Event: " + Enum.GetName(typeof(DocumentServiceEvents), documentServiceEvent) + " LogEntry: " + Enum.GetName(typeof(EventLogEntryType), eventLogEntryType) + " AdditionalMessage: " + additionalMessage + " DatabaseMode: " + databaseMode + " ProdukivPath: " + this.ProductivePath + " ReleasePath: " + this.ReleasePath + Environment.NewLine;
						// UnicodeEncoding encodes UTF-16 little-endian, and GetBytes adds no byte
						// order mark, so the file holds bare UTF-16 text.
						byte[] info = new UnicodeEncoding().GetBytes(writeEntry);
						fileStream.Write(info, 0, info.Length);
					}
					else
					{
						string writeEntry = "Event: " + Enum.GetName(typeof(DocumentServiceEvents), documentServiceEvent) + " LogEntry: " + Enum.GetName(typeof(EventLogEntryType), eventLogEntryType) + " AdditionalMessage: " + additionalMessage + " DatabaseMode: " + databaseMode + " Mode: " + this.Mode?.GetType() + " ProdukivPath: " + this.ProductivePath + " ReleasePath: " + this.ReleasePath + Environment.NewLine;
						byte[] info = new UnicodeEncoding().GetBytes(writeEntry);
						fileStream.Write(info, 0, info.Length);
					}
				}
			}
		}

		#endregion Private Members
	}
}
