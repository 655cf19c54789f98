namespace Ecert.Onsite.Modules.InspectionOrder.Documents
{
    /// <summary>
    ///     The edit document details mode.
    /// </summary>
    public enum EditDocumentDetailsMode
    {
        /// <summary>
        ///     The single selection.
        /// </summary>
        SingleSelection = 0, 

        /// <summary>
        ///     The multi selection.
        /// </summary>
        MultiSelection = 1
    }
}
