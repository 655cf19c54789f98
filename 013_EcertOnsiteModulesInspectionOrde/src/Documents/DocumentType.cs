namespace Ecert.Onsite.Modules.InspectionOrder.Documents
{
    /// <summary>
    ///     The document type.
    /// </summary>
    public enum DocumentType
    {
        /// <summary>
        ///     The document.
        /// </summary>
        Document = 0, 

        /// <summary>
        ///     The person document.
        /// </summary>
        PersonDocument = 1
    }
}
