namespace Ecert.Onsite.Modules.InspectionOrder.Classes
{
    using System;

    /// <summary>
    /// One interrupted up- or download job the <see cref="TaskDisruptionChecker"/> has restarted:
    /// the order it belongs to and how many checks have restarted it so far.
    /// </summary>
    public class UploadDownloadAdept
    {
        /// <summary>
        /// The order (IDKonzertSammelauftrag) of the job.
        /// </summary>
        public Guid ID { get; set; }

        /// <summary>
        /// The number of checks that found the job; past the checker's limit it is left alone.
        /// </summary>
        public int Count { get; set; }
    }
}
