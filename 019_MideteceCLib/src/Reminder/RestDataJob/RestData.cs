/*
 * Reads queued REST records by status and writes their send results back, all through data access
 * objects from the base class. Select maps each returned row into a RestDataObject, and
 * GetRestData fetches the payload table that the object names. The three Update overloads build
 * rows that are accepted and then marked Modified. Each row therefore reaches dao.Update as a
 * change to an existing record keyed by PK_RestData, not as a new one.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ValnoVio.eCInterfaces.DataContracts;
using static Midetec.eCLib.Reminder.ClientDataJob.DataRowExtension;

namespace Midetec.eCLib.Reminder.RestDataJob
{
    /// <summary>
    /// REST-Data Library
    /// </summary>
    public class RestData : eCDataLib
    {
        public List<RestDataObject> Select(RestDataStatus status)
        {
            List<RestDataObject> wsClientDataObjectList = new List<RestDataObject>();
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("RestDataStatus");
            // The status goes in as its integer text, so a status whose value is 2 is queried as
            // "2".
            DataTable dataTable = dao.GetDaten(((int)status).ToString());
            dataTable.AsEnumerable().ForEach(dataRow =>
            {
                RestDataObject restDataObject = new RestDataObject();
                restDataObject.PK_RestData = dataRow.Field<int>("PK_RestData");
                restDataObject.Status = (RestDataStatus)dataRow.Field<int>("Status");
                restDataObject.ErrorMessage = dataRow.Field<string>("ErrorMessage");
                // Field<T> with a non-nullable type throws InvalidCastException on a DBNull value,
                // so a null GeneratedTime, FK_ClientValue or FK_Object stops the whole Select.
                restDataObject.TimeStamp = dataRow.Field<DateTime>("GeneratedTime");
                restDataObject.FK_Client = dataRow.Field<int>("FK_ClientValue");
                restDataObject.FK_Object = dataRow.Field<Guid>("FK_Object");
                restDataObject.RestDataTable = dataRow.Field<string>("RestDataTable");
                restDataObject.RestJsonData = dataRow.Field<string>("RestJsonData");
                restDataObject.Service = dataRow.Field<string>("Service");
                // Enum.Parse matches the stored text against member names case-sensitively, and
                // throws on an unknown name or a null value.
                restDataObject.Action = (ValnoVio.eCInterfaces.DataContracts.Action)Enum.Parse(typeof(ValnoVio.eCInterfaces.DataContracts.Action), dataRow.Field<string>("Action"));
                wsClientDataObjectList.Add(restDataObject);
            });
            return wsClientDataObjectList;
        }

        public DataTable GetRestData(RestDataObject restDataObject)
        {
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("RestClientData");
            return dao.GetDaten(restDataObject.PK_RestData.ToString(), restDataObject.RestDataTable);
        }

        public void Update(RestDataObject restDataObject)
        {
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("RestDataStatus");
            DataTable dt = dao.GetDaten();
            DataRow row = dt.NewRow();
            row["PK_RestData"] = restDataObject.PK_RestData;
            row["Status"] = restDataObject.Status;
            row["RestJsonData"] = restDataObject.RestJsonData;
            row["ErrorMessage"] = restDataObject.ErrorMessage;
            // Select fills TimeStamp from GeneratedTime, but here it is written to SendTime, so
            // whatever value the caller leaves in TimeStamp becomes the send time.
            row["SendTime"] = restDataObject.TimeStamp;
            row["FK_ClientValue"] = restDataObject.FK_Client;
            dt.Rows.Add(row);
            // AcceptChanges turns the Added row into Unchanged, and SetModified then marks it
            // Modified. A DataAdapter sends Modified rows to its update command, so the record is
            // changed in place instead of inserted.
            row.AcceptChanges();
            row.SetModified();
            dao.Update(dt);
        }

        public void Update(RestClientErrorObject restClientErrorObject)
        {
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("RestDataStatus");
            DataTable dt = dao.GetDaten();
            DataRow row = dt.NewRow();
            row["PK_RestData"] = restClientErrorObject.PK_RestClient;
            row["Status"] = restClientErrorObject.Status;
            if (restClientErrorObject.Data != null)
                row["RestJsonData"] = restClientErrorObject.Data.ResponseJsonString;
            row["ErrorMessage"] = restClientErrorObject.ErrorMessage;
            row["SendTime"] = restClientErrorObject.TimeStamp;
            dt.Rows.Add(row);
            row.AcceptChanges();
            row.SetModified();
            dao.Update(dt);
        }

        public void Update(List<RestDataObject> wsClientDataObjectList)
        {
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("RestDataStatus");
            DataTable dt = dao.GetDaten();
            foreach (RestDataObject restDataObject in wsClientDataObjectList)
            {
                DataRow row = dt.NewRow();
                row["PK_RestData"] = restDataObject.PK_RestData;
                row["Status"] = restDataObject.Status;
                row["RestJsonData"] = restDataObject.RestJsonData;
                row["ErrorMessage"] = restDataObject.ErrorMessage;
                row["SendTime"] = restDataObject.TimeStamp;
                row["FK_ClientValue"] = restDataObject.FK_Client;
                dt.Rows.Add(row);
                row.AcceptChanges();
                row.SetModified();
            }
            // All rows go out in one Update call; an empty list adds no rows.
            dao.Update(dt);
        }
    }
}
