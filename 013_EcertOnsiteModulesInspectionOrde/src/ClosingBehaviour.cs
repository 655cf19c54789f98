namespace Ecert.Onsite.Modules.InspectionOrder
{
    /// <summary>
    /// The closing behavior.
    /// </summary>
    public enum ClosingBehaviour
    {
        /// <summary>
        /// No special closing behavior.
        /// </summary>
        Standard,

        /// <summary>
        /// Show a progress bar before hiding instance to background.
        /// </summary>
        ClosingTimer
    }
}
