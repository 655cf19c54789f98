namespace Ecert.Onsite.DocumentBase
{
    /// <summary>
    /// Shared by every task serializer: the lock around reading and writing task files, and the
    /// flag the host sets on closing so no task file is written any more.
    /// </summary>
    public static class DocumentTaskSerializerLocking
    {
        public static readonly object LockingObject = new object();

        public static bool UploadDownloadLocked { get; set; }
    }
}
