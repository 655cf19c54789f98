using System;

namespace Midetec.eCLib.Reminder
{
    /// <summary>
    /// Declate interface for a timerjob
    /// so each type of BusinessObject inplement this interface.
    /// </summary>
    public interface ITimerJob
    {
        /// <summary>
        /// Property to read the PK of the setting of the BusinessObject.
        /// </summary>
        int PK {get;}
        
        /// <summary>
        /// Property to read FK of the BusinessObject.
        /// </summary>
        Guid FK_Objekt { get;}

        /// <summary>
        /// Property to get or set the Jobmanager.
        /// </summary>
        ITimerJobMgr Owner { get; set;}

        /// <summary>
        /// property to get the settings of the reminder.
        /// </summary>
        ReminderSettingsInfo Data { get; }
    }
}
