/*
 * Processes each row returned by the job's procedure in four steps: export the row's file, update
 * the row inside a transaction, send the reminder mail through the caller's delegate, then commit.
 * Opening the transaction before the mail lets a failed send roll back the row update, so only
 * rows whose mail went out keep their update. Row failures are collected in msg and logged, and
 * processing moves on to the next row.
 */
using System;
using System.Data;

using Midetec.eCLib.Allgemein.Logging;

namespace Midetec.eCLib.Reminder
{
    /// <summary>
    /// Exportiert Dateien, aktualisiert den Datensatz und versendet die zugehörige Reminder-Mail
    /// </summary>
    public class FileDownloadMailJob : BaseTimerJob
    {
        #region Konstruktor

        public FileDownloadMailJob(ReminderSettingsInfo data) : base(data) { }

        #endregion

        #region delegate

        /// <summary>
        /// Signature for the mail sender that doJob calls once per row after the row update; it
        /// returns false with a message when the mail was not sent.
        /// </summary>
        public delegate bool sendUmsatzReminderMailDelegate(DataRow drMail, out string msg);

        #endregion

        #region Methoden

        public bool doJob(sendUmsatzReminderMailDelegate sendUmsatzReminderMail, out string msg)
        {
            Log.InfoFormat("Start {0}", new LogData() { { "user", User.PK_Person }, { "sprache", Data.SpracheDefault }, { "kategorie", Data.Bezeichnung } }, Data.Bezeichnung);

            msg = null;
            BL_TimerService ts = new BL_TimerService();

            using (DataTable dt = ts.executeJob(Data))
            {
                Log.InfoFormat("Executed {0}", new LogData() { { "user", User.PK_Person }, { "sprache", Data.SpracheDefault }, { "kategorie", Data.Bezeichnung } }, Data.ExecProcedure);

                DataRow[] rows = dt.Select();
                string keyColumn = "FK_Object";

                for (int i = 0; i < rows.Length; i++)
                {
                    string rowMsg;
                    DataRow row = rows[i];

                    // objectKey is only used in log text. It stays "nA" when the FK_Object column
                    // is missing, and a DBNull value passes the null check and becomes an empty
                    // string.
                    string objectKey = "nA";
                    if (row != null && row.Table.Columns.Contains(keyColumn) && row[keyColumn] != null)
                        objectKey = row[keyColumn].ToString();

                    if (exportFileAndSendToSourceSafer(row, out rowMsg))
                    {
                        if (ts.updateJobRowBeginTran(row, Data.ExecProcedure, out rowMsg))
                        {
                            if (sendUmsatzReminderMail(row, out rowMsg))
                            {
                                if (ts.commitLastUpdate(out rowMsg))
                                {
                                    Log.InfoFormat("Automated update and Reminder for {0} with pk '{1}'", new LogData() { { "user", User.PK_Person }, { "sprache", Data.SpracheDefault }, { "kategorie", Data.Bezeichnung } }, row["NameEmpfaenger"], objectKey);
                                }
                                else
                                {
                                    // A failed commit is only logged; its message is not added to
                                    // msg and no rollback is issued here.
                                    Log.ErrorFormat("Error: {0} on {1}", new LogData() { { "user", User.PK_Person }, { "sprache", Data.SpracheDefault }, { "kategorie", Data.Bezeichnung } }, rowMsg, objectKey);
                                }
                            }
                            else
                            {
                                msg = msg + rowMsg;
                                Log.ErrorFormat("Error: {0} on {1}", new LogData() { { "user", User.PK_Person }, { "sprache", Data.SpracheDefault }, { "kategorie", Data.Bezeichnung } }, rowMsg, objectKey);
                                // rowMsg was already appended to msg, so the rollback's own
                                // message is dropped.
                                ts.rollbackLastUpdate(out rowMsg);
                            }
                        }
                        else
                        {
                            msg = msg + rowMsg;
                            Log.ErrorFormat("Error: {0} on {1}", new LogData() { { "user", User.PK_Person }, { "sprache", Data.SpracheDefault }, { "kategorie", Data.Bezeichnung } }, rowMsg, objectKey);
                        }
                    }
                    else
                    {
                        msg = msg + rowMsg;
                        Log.ErrorFormat("Error: {0} on {1}", new LogData() { { "user", User.PK_Person }, { "sprache", Data.SpracheDefault }, { "kategorie", Data.Bezeichnung } }, rowMsg, objectKey);
                    }
                }

                // The result is true even when rows failed; callers see failures only through msg
                // and the log.
                return true;
            }
        }

        /// <summary>
        /// Treats the export as successful only when no message came back and the returned export
        /// id is not Guid.Empty.
        /// </summary>
        private bool exportFileAndSendToSourceSafer(DataRow dr, out string msg)
        {
            Guid exportId = FileDownLoadMail.exportFileToSourceSafer(dr, out msg);
            return string.IsNullOrEmpty(msg) && Guid.Empty != exportId;
        }

        #endregion
    }
}
