using System;
using System.Diagnostics;

namespace DocumentServer
{
    /// <summary>
    /// Numbers are assigned explicitly, so inserting an event in the middle does not shift the
    /// others.
    /// </summary>
    public enum DocumentServiceEvents : int
    {
        InitDocumentServer = 0,
        LoggingActivated = 1,
        DatabaseModeSet = 2,
        OnStart = 3,
        RegisteredChannels = 4,
        Checkfile = 5,
        Exception = 6,
        StartInfo = 7,
        ReadInfo = 8,
        WriteInfo = 9
    }

    public enum ReadWrite : int
    { 
        Read,
        Write
    }

    /// <summary>
    /// Both overloads default readWrite to Read, and DocumentServer never passes it, so all its
    /// entries count as Read. A call with (event, type, ReadWrite.Write) binds to the first
    /// overload, not the one taking a message.
    /// </summary>
    public interface IDocumentLogger
    {

        /// <summary>
        /// Schreibt generische Log-Info in den Event-Log.
        /// </summary>
        /// <param name="documentServiceEvent">Das auslösende Event.</param>
        /// <param name="eventLogEntryType">Typ (Information, Error, Warning).</param>
        void WriteEventLog(DocumentServiceEvents documentServiceEvent, EventLogEntryType eventLogEntryType, ReadWrite readWrite = ReadWrite.Read);

        /// <summary>
        /// Schreibt generische Log-Info in den Event-Log (zusätzliche Nachricht steht zur Verfügung).
        /// </summary>
        /// <param name="documentServiceEvent"></param>
        /// <param name="eventLogEntryType"></param>
        /// <param name="AdditionalMessage"></param>
        void WriteEventLog(DocumentServiceEvents documentServiceEvent, EventLogEntryType eventLogEntryType, string AdditionalMessage, ReadWrite readWrite = ReadWrite.Read);

        /// <summary>
        /// DocumentServer.ActivateLogging sets this and the other properties right after creating
        /// the logger.
        /// </summary>
        IDataAccessLayerBase.DatabaseModeEnum DatabaseMode
        {
            get;
            set;
        }

        DocumentDienst.Mode Mode
        {
            get;
            set;
        }

        string ProductivePath 
        { 
            get; 
            set;
        }

        string ReleasePath
        {
            get;
            set;
        }
    }
}
