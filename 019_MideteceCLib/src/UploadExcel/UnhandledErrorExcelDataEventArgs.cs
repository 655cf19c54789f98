using System;

namespace Midetec.eCLib.UploadExcel
{
    /// <summary>
    /// Contains EventArgs for an unhandled error during the Excel data upload.
    /// </summary>
    public class UnhandledErrorExcelDataEventArgs : EventArgs
    {
        /// <summary>
        /// Identifies the upload session and storage slot the error belongs to, so the receiver can
        /// match it to the right run.
        /// </summary>
        public string Username { get; set; }
        public int DataStorageIndex { get; set; }
        public Guid PageToContextKey { get; set; }
        public string SessionId { get; set; }
        
        /// <summary>
        /// Readable text describing the unhandled error.
        /// </summary>
        public string ErrorMessage { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to show wait cursor during import.
        /// </summary>
        public bool ShowImportWaitCursor { get; set; } 
    }
}
