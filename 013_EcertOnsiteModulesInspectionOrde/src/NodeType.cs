namespace Ecert.Onsite.Modules.InspectionOrder
{
    /// <summary>
    /// The node type.
    /// </summary>
    internal enum NodeType
    {
        /// <summary>
        /// The none.
        /// </summary>
        None,

        /// <summary>
        /// The dienstleistung.
        /// </summary>
        Dienstleistung,

        /// <summary>
        /// The checklistenpunkt.
        /// </summary>
        Checklistenpunkt
    }
}
