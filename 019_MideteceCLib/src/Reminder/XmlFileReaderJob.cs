/*
 * Hands the given import table to the import class and returns whether it finished without an
 * exception.
 */
using System;
using System.Data;

using Midetec.eCLib.Allgemein.Logging;

namespace Midetec.eCLib.Reminder
{
    public class XmlFileReaderJob : BaseTimerJob
    {
        #region Konstruktor

        public XmlFileReaderJob(ReminderSettingsInfo data) : base(data) { }

        #endregion

        #region Methoden

        public bool doJob(DataTable dataTableImportDaten)
        {
            Log.InfoFormat("Start {0}", new LogData() { { "user", User.PK_Person }, { "sprache", Data.SpracheDefault }, { "kategorie", Data.Bezeichnung } }, Data.Bezeichnung);

            try
            {
                NordetiaImport nordetiaImport = new NordetiaImport();
                nordetiaImport.ImportData(dataTableImportDaten);

                return true;
            }
            catch (Exception ex)
            {
                // Exceptions are logged with the job's log context and turned into a false result;
                // no message reaches the caller.
                Log.Error(ex.Message, ex, new LogData() { { "user", User.PK_Person }, { "sprache", Data.SpracheDefault }, { "kategorie", Data.Bezeichnung } });
            }

            return false;
        }

        #endregion
    }
}
