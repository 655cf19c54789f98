namespace Midetec.eCLib.UploadExcel
{
    /// <summary>
    /// Struct with informations about import status.
    /// </summary>
    public struct ImportReport
    {
        /// <summary>
        /// ImportReport status.
        /// </summary>
        public ImportStatus Status { get; set; }
        /// <summary>
        /// Error message.
        /// </summary>
        public string Errormessage { get; set; }
        /// <summary>
        /// Name of the worksheet that has errors.
        /// </summary>
        public string ErrorOnWorksheet { get; set; }
        /// <summary>
        /// Worksheet imported.
        /// </summary>
        public string[] WorkSheetsImported { get; set; }
        /// <summary>
        /// File name.
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// Import status type.
        /// </summary>
        public enum ImportStatus
        {
            ///<summary>
            /// Import start.
            ///</summary>
           Start,
           ///<summary>
            /// Import status ok.
            ///</summary>
           Ok,
           ///<summary>
            /// Import status error.
            ///</summary>
           Error,
           ///<summary>
            /// File type error.
            ///</summary>
            FileTypeError,
            ///<summary>
            /// File contains duplicate data.
            ///</summary>
            DuplicateNameError,
            ///<summary>
            /// Error in a given data type.
            ///</summary>
            DataTypeError,
            /// <summary>
            /// Raised when the rows of an upload do not all have the same number of columns.
            /// </summary>
            CheckEqualNumberOfColumnsError
        }
    }
}
