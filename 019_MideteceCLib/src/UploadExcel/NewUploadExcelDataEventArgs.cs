using System;

namespace Midetec.eCLib.UploadExcel
{
    /// <summary>
    /// Contains EventArgs for NewUploadExcelData event.
    /// </summary>
    public class NewUploadExcelDataEventArgs : EventArgs
    {
        /// <summary>
        /// Progress data for one upload run: Overall is the total row count, Current the rows
        /// processed so far and CurrentErrors the rows that failed.
        /// </summary>
        public string Username { get; set; }
        public int DataStorageIndex { get; set; }
        public Guid PageToContextKey { get; set; }
        public int Overall { get; set; }
        public int Current { get; set; }
        public int CurrentErrors { get; set; }
        public bool ImportFinished { get; set; }
        public DateTime LastCall { get; set; }
        public string SessionId { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to show wait cursor during import.
        /// </summary>
        public bool ShowImportWaitCursor { get; set; } 
    }
}
