namespace DocumentServer.Logger
{
    /// <summary>
    /// Aufzählung der verschiedenen Loggertypen.
    /// </summary>
    public enum DocumentLoggerType : int
    {
        /// <summary>
        /// Event-Logger
        /// </summary>
        EventLogger,

        /// <summary>
        /// File-Logger
        /// </summary>
        TextDocumentLogger,

        /// <summary>
        ///  Dummy-Logger -> Es wird nicht geloggt
        /// </summary>
        DummyLogger
    }
}
