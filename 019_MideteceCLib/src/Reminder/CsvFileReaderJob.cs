/*
 * Runs one CSV import by logging the start and picking an import implementation from the factory
 * according to whether the data is tree-structured. It then hands that implementation the data
 * table, target table, procedure, file name and file key.
 */
using Midetec.eCLib.Allgemein.Logging;
using System;
using Midetec.Core.Diagnostics;
using System.Data;
using ValnoVio.Shared;

namespace Midetec.eCLib.Reminder
{
    public class CsvFileReaderJob : BaseTimerJob
    {
        public CsvFileReaderJob(ReminderSettingsInfo data) : base(data) {}

        /// <summary>
        /// Returns true once Import finishes. Any exception is logged with the user, language and
        /// category and becomes false, so callers never see it.
        /// </summary>
        public bool doJob(DataTable dataTableImportDaten, string importTableName, string importProcedureName, string importFilename, Guid FK_CsvImportFiles, bool treeStructure)
        {
            Log.InfoFormat("Start {0}", new LogData() { { "user", User.PK_Person }, { "sprache", Data.SpracheDefault }, { "kategorie", Data.Bezeichnung } }, Data.Bezeichnung);
            try
            {
                CsvImport _import = CsvImportFactory.CreateInstance(treeStructure);
                _import.Import(dataTableImportDaten, importTableName, importProcedureName, importFilename, FK_CsvImportFiles);
                return true;
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message, ex, new LogData() { { "user", User.PK_Person }, { "sprache", Data.SpracheDefault }, { "kategorie", Data.Bezeichnung } });
            }
            return false;
        }
    }
}
