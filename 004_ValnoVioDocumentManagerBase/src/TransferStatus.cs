namespace ValnoVio.DocumentManagerBase
{
    /// <summary>Status eines Transfers</summary>
    public enum TransferStatus
    {
        /// <summary>Aktion wurde gestartet</summary>
        Started = 0, 
        /// <summary>Aktion wurde gestoppt</summary>
        Stopped = 1, 
        /// <summary>Aktion wartet auf Bestätigung</summary>
        Waiting = 2, 
        /// <summary>Aktion wurde beendet</summary>
        Finished = 3, 
        /// <summary>Aktion wurde abgebrochen</summary>
        Canceled = 4, 
        /// <summary>Aktion hatte Fehler</summary>
        Error = 5, 
        /// <summary>FileCorrupted</summary>
        FileCorrupted = 6,
        /// <summary>Aktion beendet, aber die Hashcodes fehlen noch</summary>
        SuccessfullyProcessedWithMissingHashCodes = 7,
        /// <summary>Aktion steht in der Warteschlange zur Verarbeitung</summary>
        Running = 8,

        // Further spellings of the states above (same value).
        Start = Started,
        Processing = Started,
        Stop = Stopped,
        Done = Finished,
        Completed = Finished,
        Ok = Finished,
        SuccessfullyProcessed = Finished,
        TRANSFERRED = Finished,
        Closed = Finished,
        Postprocessed = SuccessfullyProcessedWithMissingHashCodes,
        Failed = Error,
        ERROR = Error,
        ProcessingError = Error,
        Unfulfilled = Error
    }
}
