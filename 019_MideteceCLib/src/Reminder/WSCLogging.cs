using System;


namespace Midetec.eCLib.Reminder
{
    public class WSCLogging : eCDataLib
    {
        /// <summary>
        /// Speichert die Ergebnisse des WebService Aufrufs in einer Datenbank
        /// </summary>
        /// <param name="token">eindeutiger Token</param>
        /// <param name="providerInfo">Der Anbieter des Webservices</param>
        /// <param name="taskDetail">Name der internen Methode</param>
        /// <param name="parameter">Parameter die mit dem Webservice Aufruf gesendet werden (als XML Dokument)</param>
        /// <param name="webServiceCalls">Alle Name der aufgerufenen Methoden im Webservice</param>
        public void Update(string token, ProviderInfo providerInfo, TaskDetails taskDetail, System.Xml.XmlDocument parameter, Guid transactionId, string[] webServiceCalls)
        {
            // The schema object only supplies an empty table with the right columns. The row is
            // written through the separate "WSCLogging" object inside its own transaction.
            var comWSCLogging = this.getDataAccessObject("WSCLoggingSchema");
            var dt = comWSCLogging.GetDaten();

            var dr = dt.NewRow();

            string webServiceCallName = string.Empty;
            // Several call names are joined with ", " and the trailing separator is cut off, e.g.
            // {"A","B"} gives "A, B". An empty array leaves the column as an empty string.
            if (webServiceCalls.Length > 1)
            {
                foreach (var s in webServiceCalls)
                    webServiceCallName = webServiceCallName + s + ", ";

                webServiceCallName = webServiceCallName.Remove(webServiceCallName.Length - 2);
            }
            else if (webServiceCalls.Length == 1)
                webServiceCallName = webServiceCalls[0];

            dr["PK_WSCLogging"] = Guid.NewGuid();
            dr["Username"] = providerInfo.Benutzername;
            dr["Token"] = token;
            dr["WebServiceCall"] = webServiceCallName;
            dr["ExternMethodenCall"] = string.Empty;
            dr["InternMethodenCall"] = taskDetail.MethodInfo.MethodName;
            dr["Provider"] = providerInfo.Name;
            dr["XmlParameter"] = parameter.InnerXml;
            dr["TransactionId"] = transactionId;

            dt.Rows.Add(dr);

            try
            {
                var comWSCLoggingDataContainer = this.getDataAccessObject("WSCLogging");
                this.BeginnTran();
                comWSCLoggingDataContainer.Update(dt);
                this.CommitTran();
            }
            catch
            {
                this.RollBackTran();
            }
        }
    }
}
