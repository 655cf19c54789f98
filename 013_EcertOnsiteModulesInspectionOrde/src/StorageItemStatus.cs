namespace Ecert.Onsite.Modules.InspectionOrder
{
    /// <summary>
    /// A DataSet StorageItems Status
    /// </summary>
    public enum StorageItemStatus
    {
        /// <summary>
        /// StorageItem is in the default "Normal" state
        /// </summary>
        Normal = 0,

        /// <summary>
        /// StorageItem uploaded to Server
        /// </summary>
        Uploaded = 1,

        /// <summary>
        /// StorageItem has been modified
        /// </summary>
        Modified = 2,

        /// <summary>
        /// StorageItem is Completed
        /// </summary>
        Finished = 4, 

        /// <summary>
        /// StorageItem has an error, but initial upload
        /// worked.
        /// </summary>
        Error = 8,

        /// <summary>
        /// StorageItem has the wrong version
        /// </summary>
        VersionConflict = 16,

        /// <summary>
        /// Upload is currently in process
        /// </summary>
        Uploading = 32,
    }
}
