/*
 * Sends each pending export trigger to a service by HTTP POST and writes the send and response
 * times back to the trigger row. doJob loads all triggers and hands each one to
 * ProcessExportRequestAsync, which works in a background task: it starts the POST, stamps
 * TimeStampSend, waits, then lets HandleResponseFromMiddleware record the outcome. These tasks all
 * share objServiceExport and reload their row by key rather than using the table doJob iterated.
 */
using Midetec.Core;
using System;
using System.Data;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using System.Net;

namespace Midetec.eCLib.Reminder.ServiceExportJob
{
    public class ServiceExportJob : BaseTimerJob
    {
        protected static readonly HttpClient client = new HttpClient();
        protected ServiceExport objServiceExport;

        public ServiceExportJob(ReminderSettingsInfo data) : base(data)
        {
            objServiceExport = new ServiceExport();
        }

        /// <summary>
        /// Returns true with "Request sent" once every request has been scheduled, and also for an
        /// empty table; results arrive later, so this says nothing about success.
        /// </summary>
        public bool doJob(out string msg)
        {
            objServiceExport.GetDaten();
            DataTable requestTable = objServiceExport.DT_InterfaceExportTriggerData;

            foreach (DataRow row in requestTable.Rows)
            {
                var requestId = row.Field<Guid>("PK_InterfaceExportTriggerData");
                var objectId = row.Field<Guid>("FK_Objekt");
                var type = row.Field<string>("Type");
                var route = row.Field<string>("RestRoute");

                RequestObject rqObject = new RequestObject() { RequestId = requestId, ObjectId = objectId, Route = route};

                ProcessExportRequestAsync(rqObject, type);
            }
            msg = "Request sent";
            return true;
        }

        protected virtual void ProcessExportRequestAsync(RequestObject requestObject, string type)
        {
            // The route is appended to the ServiceCall.<type> setting without a separator, so
            // setting "base/" and route "run" give "base/run".
            var serviceRoute = $"{ objServiceExport.LoadEinstellung($"ServiceCall.{type}")}{requestObject.Route}";

            var sendRequest = System.Threading.Tasks.Task.Run(() =>
            {
                // The POST starts before TimeStampSend is written, so sending and the row update
                // overlap.
                var requestTask = ExecuteRequestAsync(requestObject, serviceRoute);

                var requestTable = objServiceExport.GetDaten(requestObject.RequestId);
                var requestRow = requestTable.Rows[0];
                requestRow["TimeStampSend"] = DateTime.Now;
                objServiceExport.Update(requestTable);

                // Wait rethrows a failed POST as AggregateException; catching it lets the handler
                // still run.
                try
                {
                    requestTask.Wait();
                }
                catch (AggregateException)
                {
                    // The failure stays on requestTask and is recorded by the handler.
                }

                HandleResponseFromMiddleware(requestTask, requestObject);
            });
        }

        /// <summary>
        /// Adds Basic authentication only when both settings are non-empty, with user "a" and
        /// password "b" becoming the Base64 of "a:b". The body is the Json.NET serialization of the
        /// RequestObject, and the local client is disposed once the response has arrived.
        /// </summary>
        protected virtual async Task<HttpResponseMessage> ExecuteRequestAsync(RequestObject requestObject, string serviceRoute)
        {
            using (HttpClient client = new HttpClient())
            {
                var authUsername = objServiceExport.LoadEinstellung("ServiceCall.AuthenticationUsername");
                var authPassword = objServiceExport.LoadEinstellung("ServiceCall.AuthenticationPassword");

                if (!string.IsNullOrEmpty(authPassword) && !string.IsNullOrEmpty(authUsername))
                {
                    var byteArray = Encoding.ASCII.GetBytes(string.Format("{0}:{1}", authUsername, authPassword));
                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(byteArray));
                }

                return await client.PostAsync(serviceRoute, new StringContent(JsonConvert.SerializeObject(requestObject), Encoding.UTF8, "application/json"));
            }
        }

        /// <summary>
        /// Reloads the trigger and records nothing unless exactly one row matches. OK and Accepted
        /// set only TimeStampReceivedResponse; any other status or a fault also resets
        /// TimeStampSend and fills ErrorMessage with the reason phrase or the exception. A canceled
        /// task matches neither branch, so the row is saved unchanged.
        /// </summary>
        protected virtual void HandleResponseFromMiddleware(Task<HttpResponseMessage> requestTask, RequestObject requestObject)
        {
            var requestTable = objServiceExport.GetDaten(requestObject.RequestId);

            if (requestTable.Rows.Count == 0 || requestTable.Rows.Count > 1) return;

            var requestRow = requestTable.Rows[0];

            if (requestTask.Status == TaskStatus.RanToCompletion)
            {
                switch (requestTask.Result.StatusCode)
                {
                    case HttpStatusCode.OK:
                    case HttpStatusCode.Accepted:
                        requestRow["TimeStampReceivedResponse"] = DateTime.Now;
                        break;
                    default:
                        requestRow["TimeStampSend"] = DateTime.Now;
                        requestRow["TimeStampReceivedResponse"] = DateTime.Now;
                        requestRow["ErrorMessage"] = requestTask.Result.ReasonPhrase;
                        break;
                }
            }

            if(requestTask.IsFaulted)
            {
                requestRow["TimeStampSend"] = DateTime.Now;
                requestRow["TimeStampReceivedResponse"] = DateTime.Now;
                requestRow["ErrorMessage"] = requestTask.Exception;
            }

            objServiceExport.Update(requestTable);
        }

    }
}
