/*
 * Writes REST call log entries through the RestDataLogging data access object. Both overloads add
 * one new row per entry to the fetched table and save them with a single Update. The rows are left
 * in the Added state, so they are inserted rather than matched to existing records; the entry's
 * TimeStamp is not written.
 */
using System.Collections.Generic;

namespace Midetec.eCLib.Reminder.RestDataJob
{
    public class RestDataLogging : eCDataLib
    {
        public void Update(RestDataLoggingObject restLoggingObject)
        {
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("RestDataLogging");
            System.Data.DataTable dt = dao.GetDaten();

            System.Data.DataRow row = dt.NewRow();
            row["PK_RestDataLogging"] = restLoggingObject.PK_RestLogging;
            row["Call"] = restLoggingObject.Call;
            row["Result"] = restLoggingObject.Result;
            row["FK_RestData"] = restLoggingObject.FK_RestData;
            dt.Rows.Add(row);

            dao.Update(dt);
        }

        public void Update(List<RestDataLoggingObject> wsClientLoggingObjectList)
        {
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("RestDataLogging");
            System.Data.DataTable dt = dao.GetDaten();

            foreach (RestDataLoggingObject restLoggingObject in wsClientLoggingObjectList)
            {
                System.Data.DataRow row = dt.NewRow();
                row["PK_RestDataLogging"] = restLoggingObject.PK_RestLogging;
                row["Call"] = restLoggingObject.Call;
                row["Result"] = restLoggingObject.Result;
                row["FK_RestData"] = restLoggingObject.FK_RestData;
                dt.Rows.Add(row);
            }
            
            // An empty list adds no rows before this call.
            dao.Update(dt);
        }
    }
}
