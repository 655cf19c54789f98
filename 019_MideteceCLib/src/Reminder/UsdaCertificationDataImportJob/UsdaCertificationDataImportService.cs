
/*
 * Timer job that hands its reminder settings to BaseTimerJob and adds nothing else.
 */
namespace Midetec.eCLib.Reminder.UsdaCertificationDataImportJob
{
    public class UsdaCertificationDataImportService : BaseTimerJob
    {
        public UsdaCertificationDataImportService(ReminderSettingsInfo data) : base(data)
        {
        }
    }
}
