namespace Midetec.eCLib.Allgemein
{
    /// <summary>
    /// Base class for implementing the <see cref="IHostableService"/> interface.
    /// </summary>
    /// <seealso cref="IHostableService" />
    public abstract class HostableService : IHostableService
    {
        /// <summary>
        /// Gets a value indicating whether this instance is running.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is running; otherwise, <c>false</c>.
        /// </value>
        public abstract bool Running { get; }

        /// <summary>
        /// Called when the Service should be stopped.
        /// </summary>
        public virtual void Stop()
        {
        }

        /// <summary>
        /// Called when the Service should be paused.
        /// </summary>
        public virtual void Pause()
        {
        }

        /// <summary>
        /// Called when the Service should continue after being paused.
        /// </summary>
        public virtual void Continue()
        {
        }

        /// <summary>
        /// Called when the Service should be started.
        /// </summary>
        /// <param name="arguments">The startup arguments of the Service</param>
        public virtual void Start(string[] arguments)
        {
        }
    }
}
