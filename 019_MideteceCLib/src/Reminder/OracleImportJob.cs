/*
 * Runs one import through OracleImport with the given data table, table, procedure and view names.
 * Success returns true. Any exception is logged with user, language and category context and
 * turned into false, so none reaches the caller.
 */
using Midetec.eCLib.Allgemein.Logging;
using System;
using System.Data;
using Midetec.Core.Diagnostics;

namespace Midetec.eCLib.Reminder
{
    public class OracleImportJob : BaseTimerJob
    {
        public OracleImportJob(ReminderSettingsInfo data)
            : base(data)
        {
			
        }

        public bool doJob(DataTable dataTableImportDaten,
            string importTempTablename, string importLastTablename, string importTableName,
            string importProcedureName, string importViewName,
            Guid FK_OracleImportViews)
        {

            OracleImport oracleImport = null;
            try
            {
                oracleImport = new OracleImport();

                // A new OracleImport is created per call, and every argument is passed through
                // unchanged.
                oracleImport.Import(dataTableImportDaten, importTempTablename, importLastTablename,
                    importTableName, importProcedureName, importViewName,
                    FK_OracleImportViews);

                return true;
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message, ex,
                    new LogData { { "user", User.PK_Person }, { "sprache", Data.SpracheDefault }, { "kategorie", Data.Bezeichnung } });
            }

            return false;
        }
    }
}
