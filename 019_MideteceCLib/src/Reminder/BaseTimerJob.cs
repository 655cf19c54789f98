using System;
using System.Data;

namespace Midetec.eCLib.Reminder
{
    /// <summary>
    /// Abstrakte Implementation des <see cref="ITimerJob"/>
    /// die alle Propertys bereit stellt und PK sowie IsActive?
    /// </summary>
    public abstract class BaseTimerJob : ITimerJob
    {
        #region Member

        /// <summary>
        /// This logger is static and shared by every derived job, so all log entries go under the
        /// BaseTimerJob type.
        /// </summary>
        protected static Midetec.Core.Diagnostics.ILog Log =
            Midetec.Core.Diagnostics.LogManager.GetLogger(typeof(BaseTimerJob));

        #endregion

        #region Konstruktoren

        public BaseTimerJob(ReminderSettingsInfo data)
        {
            this.Data = data;
        }

        #endregion

        #region Implementation ITimerJob

        public bool isActive
        {
            get
            {
                return this.Data.Active;
            }
        }

        public ReminderSettingsInfo Data
        {
            get;
            private set;
        }

        public ITimerJobMgr Owner
        {
            get;
            set;
        }

        public int PK
        {
            get
            {
                return this.Data.PK_ReminderSettings;
            }
        }

        public Guid FK_Objekt
        {
            get
            {
                return this.Data.FK_Objekt;
            }
        }
        public TimeChecker TimeChecker { get { return Data.TimeChecker; } }

        #endregion

        #region delegate

        // Delegate der von der Klasse genutzt werden kann, um das Senden von Mails zu verlagern
        // Genutzt in:
        // TimerJob
        public delegate bool sendMailsDelegate(DataRow dr, out string msg);

        #endregion
    }
}
