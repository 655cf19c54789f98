namespace Midetec.eCLib.Reminder
{
    /// <summary>
    /// Interface for the job manager.
    /// </summary>
    public interface ITimerJobMgr
    {

        /// <summary>
        /// Get all active jobs of objects in the manager.
        /// As array of ITimerJob.
        /// </summary>
        /// <returns></returns>
        ITimerJob[] GetJobs();
    }
}
