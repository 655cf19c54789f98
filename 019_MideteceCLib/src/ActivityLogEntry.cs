/*
 * Holds a single activity log entry in memory. The parameterless constructor adds an empty table
 * with the entry's columns to Daten. The second constructor builds on it by adding one row with a
 * new key, the object key and the data type code, then loads the step, data type and activity
 * lookup tables into the meta data. GetDaten and Update have empty bodies, so nothing is loaded
 * from or saved to the database here.
 */
using IDataAccessLayerBase;
using Midetec.Core;
using ValnoVio.eCInterfaces;
using System.Data;

namespace Midetec.eCLib
{
    public class ActivityLogEntry : eCDataLib, IDataLib
    {
        private const string ActivityLogEntryTableName = "ActivityLogEntry";

        public ActivityLogEntry()
        {
            var dtActivityLogEntry = new DataTable();

            dtActivityLogEntry.Columns.Add("PK_ActivityLog", typeof(System.Guid));
            dtActivityLogEntry.Columns.Add("FK_Object", typeof(System.Guid));
            dtActivityLogEntry.Columns.Add("FK_StActivityLogActivity", typeof(int));
            dtActivityLogEntry.Columns.Add("FK_StActivityLogDataType", typeof(int));
            dtActivityLogEntry.Columns.Add("FK_StActivityLogStep", typeof(int));
            dtActivityLogEntry.Columns.Add("Comment", typeof(string));
            dtActivityLogEntry.Columns.Add("ActivityDate", typeof(System.DateTime));
            dtActivityLogEntry.Columns.Add("ActivityTime", typeof(System.DateTime));
            dtActivityLogEntry.Columns.Add("StepDate", typeof(System.DateTime));
            dtActivityLogEntry.Columns.Add("StepTime", typeof(System.DateTime));

            // The name must be set before the second constructor looks the table up by
            // ActivityLogEntryTableName.
            dtActivityLogEntry.TableName = ActivityLogEntryTableName;

            Daten.Tables.Add(dtActivityLogEntry);
        }

        public ActivityLogEntry(System.Guid fkObject, ActivityLog.ActivityLogDataType activityLogDataType) : this()
        {
            var drActivityLogEntry = Daten.Tables[ActivityLogEntryTableName].NewRow();

            drActivityLogEntry["PK_ActivityLog"] = GuidEx.NewCombGuid();
            drActivityLogEntry["FK_Object"] = fkObject;
            // The data type is taken from the activityLogDataType passed in.
            drActivityLogEntry["FK_StActivityLogDataType"] = (int) activityLogDataType;

            Daten.Tables[ActivityLogEntryTableName].Rows.Add(drActivityLogEntry);

            // Loads the lookups only while the meta data has no tables, so a second entry does not
            // add the same tables again; the parameterless constructor alone never loads them.
            if (DsMetaDaten.Tables.Count == 0)
                GetMetaDaten();
        }

        public override void GetMetaDaten()
        {
            DsMetaDaten.Tables.Add(GetHilfsDatenLeer("ActivityLogStep", StDeletedRow.Hide));
            DsMetaDaten.Tables.Add(GetHilfsDaten("ActivityLogDataType", StDeletedRow.Hide));
            DsMetaDaten.Tables.Add(GetHilfsDaten("ActivityLogActivity", StDeletedRow.Hide));
        }

        public void GetDaten(string[] param)
        {
        }

        public void Update()
        {
        }
    }
}
