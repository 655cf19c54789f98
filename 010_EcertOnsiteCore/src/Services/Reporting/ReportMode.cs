namespace Ecert.Onsite.Core.Services.Reporting
{
    /// <summary>
    /// Modus für einen Report.
    /// </summary>
    public enum ReportMode
    {
        /// <summary>
        /// Vorschau anzeigen.
        /// </summary>
        Preview,

        /// <summary>
        /// Drucken.
        /// </summary>
        Print,

        /// <summary>
        /// Exportieren.
        /// </summary>
        Export
    }
}
