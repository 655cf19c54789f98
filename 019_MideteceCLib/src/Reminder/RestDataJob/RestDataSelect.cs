/*
 * Loads the setup of a REST import run and records the progress of the run and of each of its
 * services. Select builds one RestDataSelectConfig whose services are keyed by their Order value;
 * each service carries the run key and the column names of its temp table. Each Update overload
 * first touches the run record keyed by FK_RestDataSelectImport, creating it on the first call and
 * stamping its end time on later ones. It then does the same for one service's status record. A
 * new status record's Guid is written back into the passed object, so a repeated Update with that
 * object updates the record instead of inserting another.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ValnoVio.eCInterfaces.DataContracts;
using static Midetec.eCLib.Reminder.ClientDataJob.DataRowExtension;

namespace Midetec.eCLib.Reminder.RestDataJob
{
    public class RestDataSelect : eCDataLib
    {
        public RestDataSelectConfig Select()
        {
            RestDataSelectConfig restDataSelectConfig = new RestDataSelectConfig();
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("RestDataSelectConfig");
            // Each returned config row overwrites the fields of the same object. If several rows
            // come back, the last one's values and service list are what Select returns; with
            // none, the object keeps its defaults and a null service list.
            DataTable dataTable = dao.GetDaten("VOG");
            dataTable.AsEnumerable().ForEach(dataRow =>
            {
                restDataSelectConfig.PK_RestDataSelectConfig = dataRow.Field<Guid>("PK_RestDataSelectConfig");
                restDataSelectConfig.Name = dataRow.Field<string>("Name");
                restDataSelectConfig.ProcedureToExecuteAfter = dataRow.Field<string>("ProcedureToExecuteAfter");
                restDataSelectConfig.TimeStamp = DateTime.Now;

                // The next run key is fetched once per config row and is only taken when exactly
                // one row comes back. Otherwise FK_RestDataSelectImport stays 0, or keeps a value
                // set for an earlier config row.
                IDataAccessLayerBase.IDataAccessObject dao2 = getDataAccessObject("RestDataSelectImportNextKey");
                DataTable dataTable2 = dao2.GetDaten();
                if (dataTable2.Rows.Count == 1) {
                    restDataSelectConfig.FK_RestDataSelectImport = dataTable2.Rows[0].Field<int>("PK");
                }

                // 0 is the Action enum's zero value, whichever member that is; no column is read
                // for it.
                restDataSelectConfig.Action = 0;  // Default
                // Field<bool> throws on a DBNull value, so these flag columns must hold a value.
                restDataSelectConfig.EmailNotificationOnOK = dataRow.Field<bool>("EmailNotificationOnOK");
                restDataSelectConfig.EmailNotificationOnError = dataRow.Field<bool>("EmailNotificationOnError");
                restDataSelectConfig.LoggingJsonActivated = dataRow.Field<bool>("LoggingJsonActivated");

                IDataAccessLayerBase.IDataAccessObject dao1 = getDataAccessObject("RestDataSelectServiceConfig");
                DataTable dataTable1 = dao1.GetDaten(restDataSelectConfig.PK_RestDataSelectConfig.ToString());
                // A new SortedList per config row replaces any list built for an earlier row.
                restDataSelectConfig.RestDataSelectServiceConfigs = new SortedList<int, RestDataSelectServiceConfig>();
                // SortedList keeps its entries sorted by key whatever order they are added in, so
                // rows with Order 3 and 1 are enumerated as 1 then 3. Two rows with the same Order
                // make Add throw ArgumentException.
                dataTable1.AsEnumerable().OrderBy(orderDataRow => orderDataRow.Field<int>("Order")).ForEach(innerDataRow =>
                {
                    RestDataSelectServiceConfig restDataSelectServiceConfig = new RestDataSelectServiceConfig();
                    restDataSelectServiceConfig.PK_RestDataSelectServiceConfig = innerDataRow.Field<Guid>("PK_RestDataSelectServiceConfig");
                    restDataSelectServiceConfig.FK_RestDataSelect = innerDataRow.Field<Guid>("FK_RestDataSelect");
                    restDataSelectServiceConfig.Service = innerDataRow.Field<string>("Service");
                    restDataSelectServiceConfig.TempTable = innerDataRow.Field<string>("TempTable");
                    restDataSelectServiceConfig.ProcedureToExecuteAfter = innerDataRow.Field<string>("ProcedureToExecuteAfter");
                    // Every service takes the run key of its parent config, so all status records
                    // of one run point at the same import record.
                    restDataSelectServiceConfig.FK_RestDataSelectImport = restDataSelectConfig.FK_RestDataSelectImport;

                    restDataSelectServiceConfig.TempTableColumns = new List<string>();
                    IDataAccessLayerBase.IDataAccessObject dao3 = getDataAccessObject("RestDataSelectTempTableColumns");
                    // Column names are looked up by temp table name and kept in the order the
                    // query returns them.
                    DataTable dataTable3 = dao3.GetDaten(restDataSelectServiceConfig.TempTable);
                    dataTable3.AsEnumerable().ForEach(dr =>
                    {
                        restDataSelectServiceConfig.TempTableColumns.Add(dr.Field<string>("Column"));
                    });

                    int order = innerDataRow.Field<int>("Order");
                    restDataSelectConfig.RestDataSelectServiceConfigs.Add(order, restDataSelectServiceConfig);
                });
            });
            return restDataSelectConfig;
        }

        public void Update(RestDataSelectObject restDataSelectObject)
        {
            // Import
            IDataAccessLayerBase.IDataAccessObject daoImport = getDataAccessObject("RestDataSelectImportStatus");
            // The run record is looked up by its int key as text; for example, key 42 is queried
            // as "42".
            DataTable dataTableImport = daoImport.GetDaten(restDataSelectObject.FK_RestDataSelectImport.ToString());
            // The first Update for a run creates its record with the object's TimeStamp as the
            // begin time. Every later call sets EndTimestamp to now, so the end time is that of
            // the latest call.
            if (dataTableImport.Rows.Count == 0)
            {
                DataRow rowImport = dataTableImport.NewRow();
                rowImport["PK_RestDataSelectImport"] = restDataSelectObject.FK_RestDataSelectImport;
                rowImport["FK_RestDataSelectConfig"] = restDataSelectObject.FK_RestDataSelectConfig;
                rowImport["BeginTimestamp"] = restDataSelectObject.TimeStamp;
                dataTableImport.Rows.Add(rowImport);
                daoImport.Update(dataTableImport);
            }
            else
            {
                dataTableImport.Rows[0]["EndTimestamp"] = DateTime.Now;
                daoImport.Update(dataTableImport);
            }

            // Status
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("RestDataSelectStatus");
            // The status record is looked up by the object's own key together with the service
            // config key.
            DataTable dt = dao.GetDaten(restDataSelectObject.PK_RestDataSelect.ToString(), restDataSelectObject.FK_RestDataSelectServiceConfig.ToString());
            if (dt.Rows.Count == 0)
            {
                DataRow row = dt.NewRow();
                // The new key is written back into the caller's object, so a later Update with the
                // same object finds this row and takes the update branch.
                restDataSelectObject.PK_RestDataSelect = Guid.NewGuid();
                row["PK_RestDataSelect"] = restDataSelectObject.PK_RestDataSelect;
                row["FK_RestDataSelectConfig"] = restDataSelectObject.FK_RestDataSelectConfig;
                row["FK_RestDataSelectServiceConfig"] = restDataSelectObject.FK_RestDataSelectServiceConfig;
                row["FK_RestDataSelectImport"] = restDataSelectObject.FK_RestDataSelectImport;
                // JSON is only stored when logging is switched on for the config and there is JSON
                // to store.
                if (restDataSelectObject.LoggingJsonActivated && restDataSelectObject.RestJsonData != null)
                    row["RestJsonData"] = restDataSelectObject.RestJsonData;
                if (restDataSelectObject.ErrorMessage != null)
                    row["ErrorMessage"] = restDataSelectObject.ErrorMessage;
                row["BeginTimestamp"] = restDataSelectObject.TimeStamp;
                // Action is stored as the enum member's name rather than its number.
                row["Action"] = Enum.GetName(typeof(ValnoVio.eCInterfaces.DataContracts.Action), restDataSelectObject.Action);
                dt.Rows.Add(row);
            }
            else
            {
                if (restDataSelectObject.LoggingJsonActivated && restDataSelectObject.RestJsonData != null)
                    dt.Rows[0]["RestJsonData"] = restDataSelectObject.RestJsonData;
                if (restDataSelectObject.ErrorMessage != null)
                    dt.Rows[0]["ErrorMessage"] = restDataSelectObject.ErrorMessage;
                // RestDataTable is only written on the update branch, so a record created by this
                // call gets it on the next Update.
                if (restDataSelectObject.RestDataTable != null)
                    dt.Rows[0]["RestDataTable"] = restDataSelectObject.RestDataTable;
                // The end time is the time of this call, not the object's TimeStamp.
                dt.Rows[0]["EndTimestamp"] = DateTime.Now;
            }
            // One Update writes either the new row or the changes to the found one.
            dao.Update(dt);
        }

        public void Update(RestClientDataSelectObject restClientDataSelectObject)
        {
            // Import
            IDataAccessLayerBase.IDataAccessObject daoImport = getDataAccessObject("RestDataSelectImportStatus");
            DataTable dataTableImport = daoImport.GetDaten(restClientDataSelectObject.FK_RestDataSelectImport.ToString());
            if (dataTableImport.Rows.Count == 0)
            {
                DataRow rowImport = dataTableImport.NewRow();
                rowImport["PK_RestDataSelectImport"] = restClientDataSelectObject.FK_RestDataSelectImport;
                rowImport["FK_RestDataSelectConfig"] = restClientDataSelectObject.FK_RestDataSelectConfig;
                // Unlike the first overload, begin times here come from the clock, not from the
                // object.
                rowImport["BeginTimestamp"] = DateTime.Now;
                dataTableImport.Rows.Add(rowImport);
            }
            else
            {
                dataTableImport.Rows[0]["EndTimestamp"] = DateTime.Now;
            }
            // The run record is saved once, after either branch.
            daoImport.Update(dataTableImport);

            // Status
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("RestDataSelectStatus");
            DataTable dt = dao.GetDaten(restClientDataSelectObject.PK_RestDataSelect.ToString(), restClientDataSelectObject.FK_RestDataSelectServiceConfig.ToString());
            if (dt.Rows.Count == 0)
            {
                DataRow row = dt.NewRow();
                restClientDataSelectObject.PK_RestDataSelect = Guid.NewGuid();
                row["PK_RestDataSelect"] = restClientDataSelectObject.PK_RestDataSelect;
                row["FK_RestDataSelectConfig"] = restClientDataSelectObject.FK_RestDataSelectConfig;
                row["FK_RestDataSelectServiceConfig"] = restClientDataSelectObject.FK_RestDataSelectServiceConfig;
                row["FK_RestDataSelectImport"] = restClientDataSelectObject.FK_RestDataSelectImport;
                row["BeginTimestamp"] = DateTime.Now;
                if (restClientDataSelectObject.Data != null)
                    row["Action"] = Enum.GetName(typeof(ValnoVio.eCInterfaces.DataContracts.Action), restClientDataSelectObject.Data.Action);
                dt.Rows.Add(row);
            }
            else
            {
                // Storing JSON needs both logging switched on and response data; the request table
                // needs only the data.
                if (restClientDataSelectObject.LoggingJsonActivated && restClientDataSelectObject.Data != null)
                    dt.Rows[0]["RestJsonData"] = restClientDataSelectObject.Data.ResponseJsonString;
                if (restClientDataSelectObject.Data != null)
                    dt.Rows[0]["RestDataTable"] = restClientDataSelectObject.Data.RequestDataTable;
                dt.Rows[0]["EndTimestamp"] = DateTime.Now;
            }
            dao.Update(dt);
        }

        public void Update(RestClientSelectErrorObject restClientErrorObject)
        {
            // Import
            IDataAccessLayerBase.IDataAccessObject daoImport = getDataAccessObject("RestDataSelectImportStatus");
            DataTable dataTableImport = daoImport.GetDaten(restClientErrorObject.FK_RestDataSelectImport.ToString());
            // The error path creates the run record with the error's TimeStamp if the run has none
            // yet, and otherwise stamps its end time.
            if (dataTableImport.Rows.Count == 0)
            {
                DataRow rowImport = dataTableImport.NewRow();
                rowImport["PK_RestDataSelectImport"] = restClientErrorObject.FK_RestDataSelectImport;
                rowImport["FK_RestDataSelectConfig"] = restClientErrorObject.FK_RestDataSelectConfig;
                rowImport["BeginTimestamp"] = restClientErrorObject.TimeStamp;
                dataTableImport.Rows.Add(rowImport);
            }
            else
            {
                dataTableImport.Rows[0]["EndTimestamp"] = DateTime.Now;
            }
            daoImport.Update(dataTableImport);

            // Status
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("RestDataSelectStatus");
            DataTable dt = dao.GetDaten(restClientErrorObject.PK_RestDataSelect.ToString(), restClientErrorObject.FK_RestDataSelectServiceConfig.ToString());
            if (dt.Rows.Count == 0)
            {
                DataRow row = dt.NewRow();
                // As in the other overloads, the new key flows back into the error object for
                // later calls.
                restClientErrorObject.PK_RestDataSelect = Guid.NewGuid();
                row["PK_RestDataSelect"] = restClientErrorObject.PK_RestDataSelect;
                row["FK_RestDataSelectConfig"] = restClientErrorObject.FK_RestDataSelectConfig;
                row["FK_RestDataSelectServiceConfig"] = restClientErrorObject.FK_RestDataSelectServiceConfig;
                row["FK_RestDataSelectImport"] = restClientErrorObject.FK_RestDataSelectImport;
                if (restClientErrorObject.LoggingJsonActivated && restClientErrorObject.Data != null)
                    row["RestJsonData"] = restClientErrorObject.Data.ResponseJsonString;
                if (restClientErrorObject.Data != null)
                    row["RestDataTable"] = restClientErrorObject.Data.RequestDataTable;
                // An error status record gets its message, and when present the JSON and request
                // table, as soon as it is created.
                row["ErrorMessage"] = restClientErrorObject.ErrorMessage;
                row["BeginTimestamp"] = restClientErrorObject.TimeStamp;
                if (restClientErrorObject.Data != null)
                    row["Action"] = Enum.GetName(typeof(ValnoVio.eCInterfaces.DataContracts.Action), restClientErrorObject.Data.Action);
                dt.Rows.Add(row);
            }
            else
            {
                // ErrorMessage is written unconditionally here, while the first overload keeps an
                // existing message when the new one is null.
                dt.Rows[0]["ErrorMessage"] = restClientErrorObject.ErrorMessage;
                if (restClientErrorObject.LoggingJsonActivated && restClientErrorObject.Data != null)
                    dt.Rows[0]["RestJsonData"] = restClientErrorObject.Data.ResponseJsonString;
                if (restClientErrorObject.Data != null)
                    dt.Rows[0]["RestDataTable"] = restClientErrorObject.Data.RequestDataTable;
                dt.Rows[0]["EndTimestamp"] = DateTime.Now;
            }
            dao.Update(dt);
        }
    }
}
