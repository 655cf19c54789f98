/*
 * Timer job whose doJob only logs its start with user, language and category context, clears msg
 * and returns true; it performs no report work itself.
 */
using Midetec.eCLib.Allgemein.Logging;
using Midetec.Core.Diagnostics;

namespace Midetec.eCLib.Reminder
{
    public class ReportGenJob : BaseTimerJob
    {

        public ReportGenJob(ReminderSettingsInfo data)
            : base(data)
        {
			
        }

        public bool doJob(out string msg)
        {
            Log.InfoFormat("Start {0}",
                new LogData { { "user", User.PK_Person }, { "sprache", Data.SpracheDefault }, { "kategorie", Data.Bezeichnung } },
                new object[] { Data.Bezeichnung });

            msg = null;
            return true;
        }
    }
}
