namespace Ecert.Onsite.Modules.InspectionOrder.Documents
{
    /// <summary>
    ///     The access mode.
    /// </summary>
    public enum AccessMode
    {
        /// <summary>
        ///     The read only.
        /// </summary>
        ReadOnly = 0, 

        /// <summary>
        ///     The visible.
        /// </summary>
        Visible = 1, 

        /// <summary>
        ///     The editable.
        /// </summary>
        Editable = 2
    }
}
