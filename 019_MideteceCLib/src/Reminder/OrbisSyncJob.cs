/*
 * Runs the import as a single step and reports success as true with an empty message.
 */
using System;
using System.Timers;

using Midetec.eCLib.Allgemein.Logging;

namespace Midetec.eCLib.Reminder
{
    public class OrbisSyncJob : BaseTimerJob
    {
        public OrbisSyncJob(ReminderSettingsInfo data) : base(data){}

        public bool doJob(sendMailsDelegate sendMailRow, out string msg)
        {
            Log.InfoFormat("Start {0}", new LogData() { { "user", User.PK_Person }, { "sprache", Data.SpracheDefault }, { "kategorie", Data.Bezeichnung } }, Data.Bezeichnung);

            try
            {
                var import = new PribebexImport();
                import.ImportData();

                msg = String.Empty;
                return true;
            }
            catch (Exception ex)
            {
                // On failure the optional delegate is called with a null row. Its output message
                // is then replaced by the exception text, which is also logged.
                sendMailRow?.Invoke(null, out msg);
                msg = ex.Message;
                Log.Error(ex.Message, ex, new LogData() { { "user", User.PK_Person }, { "sprache", Data.SpracheDefault }, { "kategorie", Data.Bezeichnung } });
                return false;
            }
        }
    }
}
