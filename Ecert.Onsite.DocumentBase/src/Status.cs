namespace Ecert.Onsite.DocumentBase
{
    /// <summary>
    /// State of a document transfer or of a whole order item. Stored by name in the task files and
    /// the document manager's table, and by value in StatusValue.
    /// </summary>
    public enum Status
    {
        Undefined = 0,
        New,
        Accepted,
        AVAILABLE,
        AppendDocuments,
        Locked,
        Waiting,
        Running,
        Paused,
        downloadRequested,
        indirectDownloadRequested,
        Downloading,
        Downloaded,
        downloadFinished,
        uploadRequested,
        indirectUploadRequested,
        Uploading,
        UploadReady,
        uploadFinished,
        /// <summary>
        /// An uploaded document that the server has not yet set online.
        /// </summary>
        TemporaryNotSuccessfull,
        Complete,
        Finished,
        Canceled,
        Modified,
        Obsolete,
        RightLess,
        Error,
        Exception
    }
}
