using IDataAccessLayerBase;
using Midetec.Core.Data;
using ValnoVio.eCInterfaces;
using System;
using System.Collections.Generic;
using System.Data;

namespace Midetec.eCLib
{
    /// <summary>
    /// Loads and processes Activity Log Data.
    /// </summary>
    public class ActivityLog : eCDataLib, IDataLib
    {
        #region Fields

        /// <summary>
        /// The data table containing the ActivityLog data.
        /// </summary>
        /// <remarks></remarks>
        public const string DataTableActivityLog = "ActivityLog";


        /// <summary>
        /// Different DataTypes of the ActivityLog. They are responsible for the different views / pages the ActivityLog is integrated in.
        /// </summary>
        public enum ActivityLogDataType
        {
            Fristenmanagement = 3152374,
        }
        #endregion

        private static DataSet _dsMeta;
        /// <summary>
        /// Initializes a new instance of the <see cref="ActivityLog"/> class.
        /// </summary>
        /// <remarks></remarks>
        public ActivityLog()
        {
            // The ActivityLog table is listed for automatic clearing, presumably before each load.
            AutoClearDataTables = new[] { DataTableActivityLog };
        }

        public DataTable DtActivityLog => Daten.Tables[DataTableActivityLog];

        public DataTable DtCheckboxesActivityLog => Daten.Tables["CheckboxesActivityLog"];

        #region Methods only

        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public override void GetMetaDaten()
        {
            var ds = DsMeta = new DataSet();
            DsMeta.Tables.Add(GetHilfsDaten("ActivityLogStep", StDeletedRow.Hide));
            DsMeta.Tables.Add(GetHilfsDaten("ActivityLogDataType", StDeletedRow.Hide));
            DsMeta.Tables.Add(GetHilfsDaten("ActivityLogActivity", StDeletedRow.Hide));
        }

        /// <summary>
        /// Hack for webservice (ASP.NET MVC), because webservice forces me to make the method public, but IDataLib forces me to make it private (explicit implementation)
        /// </summary>
        /// <param name="param">The parameter.</param>
        /// <remarks></remarks>
        void IDataLib.GetDaten(string[] param)
        {
        }

        /// <summary>
        /// Processes the ws datatable with the ADO.NET Offline Persistence Pattern.
        /// </summary>
        /// <exception cref="Exception"></exception>
        /// <remarks></remarks>
        public void Update()
        {
            try
            {
                IDataAccessObject dao;

                
                {
                    // Only the first row in the default view is corrected, and only when it has
                    // changes. Other rows are saved as they are.
                    if (DtActivityLog.DefaultView.Count > 0 && DtActivityLog.DefaultView[0].Row.RowState != DataRowState.Unchanged)
                    {
                        var activityRow = DtActivityLog.DefaultView[0].Row;

                        var activityDate = activityRow.FieldNullable<DateTime>("ActivityDate");
                        var activityTime = activityRow.FieldNullable<DateTime>("ActivityTime");
                        var stepDate = activityRow.FieldNullable<DateTime>("StepDate");
                        var stepTime = activityRow.FieldNullable<DateTime>("StepTime");

                        // An empty date arrives as 0001-01-01 and falls outside the range the
                        // database column accepts. Adding 1899 years moves it to 1900-01-01 and
                        // keeps the time of day.
                        var dummyDate = new DateTime(1, 1, 1);

                        // Hack. SQLServer does not allow for saving of 0001-01-01 as smalldatetime.
                        // Because .NET uses this value as default value for empty DateTime fields, an empty field is always 0001-01-01.
                        // Choose from: 0001-01-01 (technically 100% correct) or 1899-12-31 (functionally correct)
                        // (Wert 1-1-01 als DateTime außerhalb der zulässigen Werte)

                        #region Hack 
                        if (activityDate.HasValue && activityDate.Value.Date == dummyDate)
                        {
                            activityDate = activityDate.Value.AddYears(1899);
                            activityRow["ActivityDate"] = activityDate;
                        }

                        if (activityTime.HasValue && activityTime.Value.Date == dummyDate)
                        {
                            activityTime = activityTime.Value.AddYears(1899);
                            activityRow["ActivityTime"] = activityTime;
                        }

                        if (stepDate.HasValue && stepDate.Value.Date == dummyDate)
                        {
                            stepDate = stepDate.Value.AddYears(1899);
                            activityRow["StepDate"] = stepDate;
                        }

                        if (stepTime.HasValue && stepTime.Value.Date == dummyDate)
                        {
                            stepTime = stepTime.Value.AddYears(1899);
                            activityRow["StepTime"] = stepTime;
                        }
                        #endregion

                    }

                    // The access object is looked up before the transaction begins. The Update
                    // then writes all pending rows of the table.
                    dao = getDataAccessObject(DataTableActivityLog, true);
                }

                BeginnTran();
                {
                    dao.Update(DtActivityLog);
                }
                CommitTran();
            }
            catch (Exception exception)
            {
                RollBackTran();
                throw;
            }
        }

        public DataRow AddNewRow(System.Guid pkActivityLogNew, ActivityLogDataType type, System.Guid fkObject)
        {
            // creates a new row and fills the fields that are used to query the data by default. the activitylog user control processes the given data
            DataRow dr = DtActivityLog.NewRow();
            // Only the key, the type and the object are set here. The user control fills in the
            // other fields.
            dr.SetFieldI("PK_ActivityLog", pkActivityLogNew, false);
            dr.SetFieldI("FK_StActivityLogDataType", (int)type, false);
            dr.SetFieldI("FK_Object", fkObject, false);
            DtActivityLog.Rows.Add(dr);
            return dr;

        }

        public DataRow AddNewRowCopy(System.Guid pkActivityLogNew, ActivityLogDataType type, System.Guid fkObject, DataRow TemplateToCopy)
        {
            // creates a new row and fills the fields that are used to query the data by default. the activitylog user control processes the given data
            DataRow dr = DtActivityLog.NewRow();
            dr.SetFieldI("PK_ActivityLog", pkActivityLogNew, false);
            dr.SetFieldI("FK_StActivityLogDataType", (int)type, false);
            dr.SetFieldI("FK_Object", fkObject, false);
            DtActivityLog.Rows.Add(dr);
            // The row is added before copying, and forceAll copies every field whatever the
            // checkbox settings.
            CopyValues(TemplateToCopy, dr, true);

            return dr;
        }

        public DataRow LoadRowAndCopy(System.Guid pkActivityLog, ActivityLogDataType type, System.Guid fkObject, DataRow TemplateToCopy)
        {
            // Loads the data with the type passed in. Find needs a primary key on DtActivityLog
            // and returns null if the row is not found.
            DataTable dt = GetDatenMerge(pkActivityLog, fkObject, type);
            DataRow drTarget = DtActivityLog.Rows.Find(pkActivityLog);
            CopyValues(TemplateToCopy, drTarget, false);
            return drTarget;
        }

        private void CopyValues(DataRow source, DataRow target, bool forceAll = false)
        {
            var drCollection = new string[] { "FK_StActivityLogActivity", "ActivityDate", "ActivityTime", "FK_StActivityLogStep", "StepDate", "StepTime", "Comment" };

            foreach (string st in drCollection)
                if (forceAll || CopyColAllowed(st))
                    target[st] = source[st];

        }

        private bool CopyColAllowed(string columnname)
        {
            // CreateTmpCheckboxesTable must have run first so that this row exists.
            var drChkBox = DtCheckboxesActivityLog.Rows[0];
            switch (columnname)
            {
                case "FK_StActivityLogActivity":
                    return drChkBox.FieldI<bool>("chkActivity", false); 
                case "ActivityDate":
                case "ActivityTime":
                    return drChkBox.FieldI<bool>("chkActivityDate", false); 
                case "FK_StActivityLogStep":
                    return drChkBox.FieldI<bool>("chkStep", false);
                case "StepDate":
                case "StepTime":
                    return drChkBox.FieldI<bool>("chkStepDate", false);
                case "Comment":
                    return drChkBox.FieldI<bool>("chkComment", false);
                // Unknown columns are never copied unless the copy is forced.
                default:
                    return false;
            }
        }

        public DataTable GetDaten(System.Guid pkActivityLog, System.Guid fkObject, ActivityLogDataType type)
        {
            DataTable dt = FetchData(pkActivityLog, fkObject, type);
            dt = addDsTable(dt);
            return dt;
        }


        public DataTable GetDatenMerge(System.Guid pkActivityLog, System.Guid fkObject, ActivityLogDataType type)
        {
            DataTable dt = FetchData(pkActivityLog, fkObject, type);
            DtActivityLog.Merge(dt);
            return dt;
        }

        private DataTable FetchData(System.Guid pkActivityLog, System.Guid fkObject, ActivityLogDataType type)
        {
            var param = new List<ProzedurParameter>();
            param.Add(new ProzedurParameter("@PK_ActivityLog", pkActivityLog));
            param.Add(new ProzedurParameter("@FK_Object", fkObject));
            param.Add(new ProzedurParameter("@Type", (int)type));
            IDataAccessObject dao = getDataAccessObjectPA(DataTableActivityLog); // benutze sp aus modul
            DataTable dt = dao.GetDaten(param.ToArray());
            return dt;
        }

        /// <summary>
        /// Add a DataRow for all actions, not including new/copy
        /// </summary>
        public void CreateTmpCheckboxesTable()
        {
            // Any previous checkbox table is removed, so every action starts with all boxes
            // cleared.
            if (DsDaten.Tables.Contains("CheckboxesActivityLog")) DsDaten.Tables.Remove("CheckboxesActivityLog");
            DataTable dt = new DataTable("CheckboxesActivityLog");
            
            dt.Columns.Add(new DataColumn("chkActivity", typeof(bool)) { DefaultValue = false });
            dt.Columns.Add(new DataColumn("chkActivityDate", typeof(bool)) { DefaultValue = false });
            dt.Columns.Add(new DataColumn("chkStep", typeof(bool)) { DefaultValue = false });
            dt.Columns.Add(new DataColumn("chkStepDate", typeof(bool)) { DefaultValue = false });
            dt.Columns.Add(new DataColumn("chkComment", typeof(bool)) { DefaultValue = false });
            DsDaten.Tables.Add(dt);
            // The single row takes the column defaults, so every checkbox starts as false.
            dt.AddRow();
        }
        #endregion
    }
}
