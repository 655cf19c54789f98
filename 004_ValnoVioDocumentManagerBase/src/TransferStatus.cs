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
        FileCorrupted = 6
    }
}
