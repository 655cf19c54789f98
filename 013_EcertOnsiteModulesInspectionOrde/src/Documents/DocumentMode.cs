namespace Ecert.Onsite.Modules.InspectionOrder.Documents
{
    /// <summary>
    ///     The document mode.
    /// </summary>
    public enum DocumentMode
    {
        /// <summary>
        ///     The standard.
        /// </summary>
        Standard = 0, 

        /// <summary>
        ///     The read only.
        /// </summary>
        ReadOnly = 1
    }
}
