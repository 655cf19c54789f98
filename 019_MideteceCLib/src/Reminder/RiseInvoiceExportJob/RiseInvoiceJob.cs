#region Using Directives

using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Text;
using System.Threading.Tasks;
using IDataAccessLayerBase;
using Midetec.eCLib;
using Midetec.eCLib.Reminder.ServiceExportJob;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

#endregion

#region Namespace

namespace Midetec.eCLib.Reminder.RiseInvoiceExportJob
{
  #region RiseInvoiceJob

  /// <summary>
  /// The Rise invoice job.
  /// </summary>
  public class RiseInvoiceJob : ServiceExportJob.ServiceExportJob
  {
    #region Fields

    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new RiseInvoiceJob instance.
    /// </summary>
    /// <param name="data">The ReminderSettingsInfo Object.</param>
    public RiseInvoiceJob(ReminderSettingsInfo data)
        : base(data)
    {
    }

    #endregion

    #region Public methods

    /// <summary>
    /// The Export the requested async.
    /// </summary>
    /// <param name="requestObject">The request object.</param>
    /// <param name="type">The type.</param>
    protected override void ProcessExportRequestAsync(RequestObject requestObject, string type)
    {
      // Only invoice requests are handled; any other type string returns without writing to the
      // request row.
      if (type == typeof(Rechnung).ToString())
      {
        // Both requests start before either is awaited, so they run side by side. Each call also
        // stamps TimeStampSend on the same request row, and the later stamp wins.
        Task<HttpResponseMessage> invoiceDataRequestTask = this.RetrieveInvoiceData(requestObject, type, "Invoice?InvoiceId=");
        Task<HttpResponseMessage> quotationIdByInvoiceDataRequestTask = this.RetrieveInvoiceData(requestObject, type, "QuotationIdByInvoice?InvoiceId=");

        // Blocking here means the reads below always get a finished task.
        invoiceDataRequestTask.ContinueWith(t => { }).Wait();
        quotationIdByInvoiceDataRequestTask.ContinueWith(t => { }).Wait();

        // The result is an empty string unless the status was 200. HandleResponse relies on that
        // empty value to detect a missing invoice.
        Task<string> responseInvoiceDataTask = this.InvoiceDataReceived(invoiceDataRequestTask, requestObject);
        Task<string> responseQuotationIdByInvoiceDataTask = this.InvoiceDataReceived(quotationIdByInvoiceDataRequestTask, requestObject);

        responseInvoiceDataTask.Wait();
        responseQuotationIdByInvoiceDataTask.Wait();

        // The service answers with a JSON string literal, such as a quoted GUID, so it is
        // unwrapped before parsing.
        var quotationId = JsonConvert.DeserializeObject<string>(responseQuotationIdByInvoiceDataTask.Result);
        // ObjectId is overwritten with the quotation id, so the next route is built from it. Both
        // invoice-id requests must be issued before this line, because the invoice id is no longer
        // on requestObject afterwards.
        Guid parsedQuotationId;
        string quotationResponse = string.Empty;
        if (Guid.TryParse(quotationId, out parsedQuotationId))
        {
          requestObject.ObjectId = parsedQuotationId;
          Task<HttpResponseMessage> quotationDataRequestTask = this.RetrieveInvoiceData(requestObject, type, "Quotation?QuotationId=");
          quotationDataRequestTask.ContinueWith(t => { }).Wait();
          Task<string> responseQuotationDataTask = this.InvoiceDataReceived(quotationDataRequestTask, requestObject);
          responseQuotationDataTask.Wait();
          quotationResponse = responseQuotationDataTask.Result;
        }

        // Only the invoice and quotation bodies are passed on. The quotation-id body has already
        // been used.
        this.HandleResponse(responseInvoiceDataTask.Result, quotationResponse, requestObject);
      }
    }

    /// <summary>
    /// This will retrieve the invoice data
    /// </summary>
    /// <param name="requestObject">The request object</param>
    /// <param name="type">The type</param>
    /// <param name="routePath">The route path</param>
    /// <returns>Data access object</returns>
    private async Task<HttpResponseMessage> RetrieveInvoiceData(RequestObject requestObject, string type, string routePath)
    {
      /* This will make the http request and it will return the response message */
      using (var client = new HttpClient())
      {
        /* Getting the corresponding request info saved previously by the database job in the service export object */
        DataTable dtRequest = this.objServiceExport.GetDaten(requestObject.RequestId);
        // Format with "{0}" turns a null setting into an empty string, so the URL then starts with
        // the route path.
        string serviceRoute = string.Format("{0}", this.objServiceExport.LoadEinstellung(string.Format("ServiceCall.{0}", type)));

        /* Adding the authentication credentials in the HTTP client */
        string authUsername = this.objServiceExport.LoadEinstellung("ServiceCall.AuthenticationUsername");
        string authPassword = this.objServiceExport.LoadEinstellung("ServiceCall.AuthenticationPassword");
        // Basic authentication sends "user:password" as ASCII in base64. For example, "a:b"
        // becomes "YTpi".
        var byteArray = Encoding.ASCII.GetBytes(string.Format("{0}:{1}", authUsername, authPassword));
        client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(byteArray));

        // Every request carries the same fixed API version header.
        client.DefaultRequestHeaders.Add("api-version", "v1");

        /* Making the HTTP remote request */
        Task<HttpResponseMessage> responseMessage = client.GetAsync(string.Format("{0}{1}{2}", serviceRoute, routePath, requestObject.ObjectId));

        /* Setting the TimeStampSend field */
        DataRow drRequest = dtRequest.Rows[0];
        // The stamp is written as soon as the request starts, before the response arrives. It
        // records the send time, not the answer time.
        drRequest["TimeStampSend"] = DateTime.Now;
        this.objServiceExport.Update(dtRequest);

        /* Returning the request task from the call */
        return await responseMessage;
      }
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// This will Handle Response
    /// </summary>
    /// <param name="invoiceResponse">The invoice Response</param>
    /// <param name="quotationResponse">The quotation Response</param>
    /// <param name="requestObject">The request Object</param>
    private void HandleResponse(string invoiceResponse, string quotationResponse, RequestObject requestObject)
    {
      /* Getting the corresponding AxService request info saved previously by the database job in the service export object */
      DataTable dtRequest = this.objServiceExport.GetDaten(requestObject.RequestId);

      /* If the response is empty the invoice data could not be retrieved */
      if (invoiceResponse == string.Empty)
      {
        /* Setting the TimeStampSend field */
        DataRow drRequest = dtRequest.Rows[0];
        // The invoice check runs first, so when both bodies are empty only this message is stored.
        drRequest["TimeStampSend"] = DateTime.Now;
        drRequest["ErrorMessage"] = "Invoice data not found";
        this.objServiceExport.Update(dtRequest);
      }
      else if (quotationResponse == string.Empty)
      {
        /* Setting the TimeStampSend field */
        DataRow drRequest = dtRequest.Rows[0];
        // This is reached only when the invoice body is present.
        drRequest["TimeStampSend"] = DateTime.Now;
        drRequest["ErrorMessage"] = "Quotation data not found";
        this.objServiceExport.Update(dtRequest);
      }
      else
      {
        /* Deserializing the invoice response for Axapta */
        InvoiceModel invoice = JsonConvert.DeserializeObject<InvoiceModel>(invoiceResponse);

        /* Deserializing the quotation response for Axapta */
        QuotationModel quotation = JsonConvert.DeserializeObject<QuotationModel>(quotationResponse);

        /* If the invoice must not be created in AX, save this in the database */
        if (!invoice.CreateAxInvoice)
        {
          /* The invoice is irrelevant for AX, we just set the DB fields */
          DataRow dr = dtRequest.Rows[0];
          dr["TimeStampSend"] = DateTime.Now;
          // The row is closed with this message and nothing is sent to the SOAP service.
          dr["ErrorMessage"] = "Invoice irrelevant for AX - Parameter CreateAxInvoice ist false";
          this.objServiceExport.Update(dtRequest);
        }
        else
        {
          /* Check if the owner has an Active Directory Id set */
          string empActiveDirectoryId = this.RetrieveEmployeeIdentification(this.objServiceExport, quotation.PK_Quotation);

          /* If the owner has no Active Directory Id set, save the information in db, we can't send the invoice without this field for axapta */
          if (string.IsNullOrEmpty(empActiveDirectoryId))
          {
            /* Setting the TimeStampSend and ErrorMessage field */
            DataRow drRequest = dtRequest.Rows[0];
            // Without an id the order is never built. The quotation number in the message lets the
            // owner be corrected.
            drRequest["TimeStampSend"] = DateTime.Now;
            drRequest["ErrorMessage"] = string.Format("Quotation Order '{0}' Owner has no active directory ID set - set the active directory ID or change Owner", quotation.Number);
            this.objServiceExport.Update(dtRequest);
          }
          else
          {
            /* Check if the person has the specified group 'Invoice Export' */
            bool personHasGroup = this.CheckPersonHasGroup(this.objServiceExport, quotation.PK_Quotation, 8000513);

            /* Create a CAPIntegrationOrder object with the Policant - Policyholder information (Check if QuotationPersonContact is null, it can be a legal entity or a natural person) */
            var invoiceData = new AxdCAPIntegrationOrder();
            var messageId = Guid.NewGuid().ToString();
            invoiceData.CAPIntegrationOrder = new AxdEntity_CAPIntegrationOrder[1];
            invoiceData.CAPIntegrationOrder[0] = new AxdEntity_CAPIntegrationOrder();
            // The quotation contact becomes the customer only when the person has the group and a
            // contact exists. In every other case the invoice person is used.
            if (!personHasGroup || quotation.QuotationPersonContact == null)
            {
              invoiceData.CAPIntegrationOrder[0].CustomerGUID = invoice.Person.PrimaryKey.ToString();
            }
            else
            {
              invoiceData.CAPIntegrationOrder[0].CustomerGUID = quotation.QuotationPersonContact != null ? quotation.QuotationPersonContact.PrimaryKey.ToString() : string.Empty;
            }

            // The name is written as "LastName FirstName".
            invoiceData.CAPIntegrationOrder[0].DeliveryName = string.Format("{0} {1}", invoice.Person.LastName, invoice.Person.FirstName);
            invoiceData.CAPIntegrationOrder[0].CustomerReference = quotation.QuotationPersonContact != null ? string.Format("{0} {1}", quotation.QuotationPersonContact.LastName, quotation.QuotationPersonContact.FirstName) : string.Empty;
            // An empty list or a null first element leaves the delivery fields empty.
            var firstAddress = quotation.QuotationPerson.Addresses.FirstOrDefault();
            invoiceData.CAPIntegrationOrder[0].DeliveryStreet = firstAddress != null ? firstAddress.StreetOne : string.Empty;
            invoiceData.CAPIntegrationOrder[0].DeliveryZipCode = firstAddress != null ? firstAddress.PostCode : string.Empty;
            invoiceData.CAPIntegrationOrder[0].DeliveryCountry = firstAddress != null ? firstAddress.CountryIsoCode : string.Empty;

            /* The others fields in the Order object */
            invoiceData.CAPIntegrationOrder[0].Company = "SP";
            invoiceData.CAPIntegrationOrder[0].Description = invoice.Description;
            invoiceData.CAPIntegrationOrder[0].OrderReference = quotation.ReferenceNumber;
            // The short date format follows the culture of the running thread.
            invoiceData.CAPIntegrationOrder[0].OrderDate = quotation.OrderDate.ToShortDateString();
            invoiceData.CAPIntegrationOrder[0].UserId = empActiveDirectoryId;
            invoiceData.CAPIntegrationOrder[0].SystemOrigin = "eCert";
            invoiceData.CAPIntegrationOrder[0].OrderGUID = quotation.PK_Quotation.ToString();
            invoiceData.CAPIntegrationOrder[0].AXProjectID = quotation.AxProjectId;
            // The same message id goes on the order and on every line, which ties them to one
            // send.
            invoiceData.CAPIntegrationOrder[0].MessageId = messageId;
            invoiceData.CAPIntegrationOrder[0].Currency = quotation.Currency;

            /* Iterate the number of invoice items and create an array of CAPIntegrationOrderLine */
            int count = invoice.InvoiceItems.Count;
            // An invoice with no items produces an empty line array, not a missing one.
            invoiceData.CAPIntegrationOrder[0].CAPIntegrationOrderLine = new AxdEntity_CAPIntegrationOrderLine[count];
            for (int i = 0; i < count; i++)
            {
              invoiceData.CAPIntegrationOrder[0].CAPIntegrationOrderLine[i] = new AxdEntity_CAPIntegrationOrderLine();
              // Every line uses the same fixed item id. The item text carries the description.
              invoiceData.CAPIntegrationOrder[0].CAPIntegrationOrderLine[i].ItemId = "TOM";
              invoiceData.CAPIntegrationOrder[0].CAPIntegrationOrderLine[i].Qty = invoice.InvoiceItems[i].Quantity.ToString();
              invoiceData.CAPIntegrationOrder[0].CAPIntegrationOrderLine[i].SalesUnit = invoice.InvoiceItems[i].Unit != null ? invoice.InvoiceItems[i].Unit.ToString() : string.Empty;
              invoiceData.CAPIntegrationOrder[0].CAPIntegrationOrderLine[i].SalesPrice = invoice.InvoiceItems[i].Price.ToString();
              invoiceData.CAPIntegrationOrder[0].CAPIntegrationOrderLine[i].LinePercent = invoice.InvoiceItems[i].Discount.ToString();
              invoiceData.CAPIntegrationOrder[0].CAPIntegrationOrderLine[i].Text = invoice.InvoiceItems[i].Item;
              invoiceData.CAPIntegrationOrder[0].CAPIntegrationOrderLine[i].RequestedEndDate = invoice.Date.ToShortDateString();
              invoiceData.CAPIntegrationOrder[0].CAPIntegrationOrderLine[i].OrderLineGUID = invoice.InvoiceItems[i].FK_QuotationBillingItem.ToString();
              invoiceData.CAPIntegrationOrder[0].CAPIntegrationOrderLine[i].MessageId = messageId;
              // bool.ToString() yields "True", with a capital T.
              invoiceData.CAPIntegrationOrder[0].CAPIntegrationOrderLine[i].ReadyForInvoice = true.ToString();
            }

            /* Create the CAPIntegrationOrderServiceClient object and use previous object data for to create the invoice in AX */
            var binding = new WSHttpBinding();
            binding.Name = "wsHttpBinding";

            string endpoint = this.objServiceExport.LoadEinstellung("ServiceCall.AX.Endpoint");
            string upnIdentity = this.objServiceExport.LoadEinstellung("ServiceCall.AX.UPNIdentity");
            string sourceEndpoint = this.objServiceExport.LoadEinstellung("ServiceCall.AX.SourceEndpoint");
            string destinationEndpointName = this.objServiceExport.LoadEinstellung("ServiceCall.AX.DestinationEndpointName");

            // This header has an empty value. It is attached both to the service address and to
            // the From address below.
            var sourceEndpointUserHeader = AddressHeader.CreateAddressHeader("SourceEndpointUser", @"http://schemas.microsoft.com/dynamics/2008/01/services", string.Empty);

            // The UPN identity must match the service account, or WCF rejects the endpoint
            // identity.
            var serviceEndpoint = new EndpointAddress(new Uri(endpoint), EndpointIdentity.CreateUpnIdentity(upnIdentity), sourceEndpointUserHeader);
            var client = new CAPIntegrationOrderServiceClient(binding, serviceEndpoint);
            var destinationEndpointHeader = MessageHeader.CreateHeader("DestinationEndpoint", @"http://schemas.microsoft.com/dynamics/2008/01/services", destinationEndpointName);
            try
            {
              // Inside this scope OperationContext.Current refers to the client's channel. The
              // headers must therefore be set within it and before create is called.
              OperationContextScope cs = new OperationContextScope(client.InnerChannel);
              using (cs)
              {
                var sourceEndpointAddressObject = new EndpointAddress(new Uri(sourceEndpoint), sourceEndpointUserHeader);
                var builder = new EndpointAddressBuilder(sourceEndpointAddressObject);
                var ep = builder.ToEndpointAddress();
                /* Must set "OperationContext.Current.OutgoingMessageHeaders.From." with a new Addressing namespace in order to avoid an error in the integration service */
                OperationContext.Current.OutgoingMessageHeaders.From = ep;
                // The destination endpoint name from the settings travels as a SOAP header beside
                // the From address.
                OperationContext.Current.OutgoingMessageHeaders.Add(destinationEndpointHeader);
                client.create(invoiceData);
              }
            }
            catch (Exception ex)
            {
              /* Setting the TimeStampReceivedResponse and ErrorMessage field */
              DataRow drRequest = dtRequest.Rows[0];
              drRequest["TimeStampReceivedResponse"] = DateTime.Now;
              // The inner exception's message is preferred, because WCF often wraps the real
              // cause.
              drRequest["ErrorMessage"] = ex.InnerException != null ? ex.InnerException.Message : ex.Message;
              this.objServiceExport.Update(dtRequest);
            }
            finally
            {
              if (client.State == CommunicationState.Faulted)
              {
                client.Abort();
              }
              else
              {
                client.Close();
              }
            }

            /* Setting the TimeStampReceivedResponse field */
            DataRow dr = dtRequest.Rows[0];
            // This runs after a failure as well, so the row always gets a response time, and a
            // stored error message is kept.
            dr["TimeStampReceivedResponse"] = DateTime.Now;
            this.objServiceExport.Update(dtRequest);
          }
        }
      }
    }

    /// <summary>
    /// Checks if the person has a specific group
    /// </summary>
    /// <param name="obj">eCDataLib object</param>
    /// <param name="quotationId">The quotation id (Guid)</param>
    /// <param name="groupId">The group id (int)</param>
    /// <returns>true or false</returns>
    public bool CheckPersonHasGroup(eCDataLib obj, Guid quotationId, int groupId)
    {
      /* Pass the quotation id and the group id and call the procedure */
      ProzedurParameterCollection ipcoll = new ProzedurParameterCollection();
      // Both values are passed as strings, so the procedure receives text for the GUID and the
      // number.
      ipcoll.Add("@PK_Quotation", quotationId.ToString());
      ipcoll.Add("@PK_Gruppe", groupId.ToString());
      // The procedure must return a bit. A null or DBNull result cannot be cast to bool.
      object hasPersonGroup = obj.ExecuteProcedurScalar("eCert_CheckForSpecificIndividualGroupOnPerson@Sel", ipcoll);

      /* Returning whether the person has the group */
      return (bool)hasPersonGroup;
    }

    /// <summary>
    /// This will retrieve the employee identification
    /// </summary>
    /// <param name="obj">The eCDataLib object </param>
    /// <param name="quotationId">The quotation id (Guid) </param>
    /// <returns>The employee active directory id </returns>
    public string RetrieveEmployeeIdentification(eCDataLib obj, Guid quotationId)
    {
      /* Pass the quotation id and call the procedure */
      ProzedurParameterCollection ipcoll = new ProzedurParameterCollection();
      ipcoll.Add("@PK_Quotation", quotationId.ToString());
      // A DBNull result turns into an empty string, which sends the caller down the missing-id
      // branch.
      string employeeAdId = obj.ExecuteProcedurScalar("eCert_GetDAFromQuotationId@Sel", ipcoll).ToString();

      /* Returning the employee active directory id */
      return employeeAdId;
    }

    /// <summary>
    /// This will read the response of the request
    /// </summary>
    /// <param name="requestTask">The request task</param>
    /// <param name="requestObject">The request Object</param>
    /// <returns>string (empty if was unsuccessful)</returns>
    private async Task<string> InvoiceDataReceived(Task<HttpResponseMessage> requestTask, RequestObject requestObject)
    {
      /* Getting the corresponding AxService request info saved previously by the database job in the service export object */
      DataTable dtRequest = this.objServiceExport.GetDaten(requestObject.RequestId);

      /* Important: Since this response has a relationship with a previous one this will break if there is more than one entry returned */
      if (dtRequest.Rows.Count == 0 || dtRequest.Rows.Count > 1)
      {
        /* Nothing to do here, entity not found */
      }
      else
      {
        /* Getting the 1st row */
        DataRow drRequest = dtRequest.Rows[0];

        // Only a task that finished without a fault carries a response to read.
        if (requestTask.Status == TaskStatus.RanToCompletion)
        {
          /* Was the request successful? */
          var status = requestTask.Result.StatusCode;
          // A non-200 status stores the reason phrase and falls through to the update and the
          // empty return.
          if (status != HttpStatusCode.OK)
          {
            /* save the result and ReasonPhrase in the database */
            drRequest["TimeStampReceivedResponse"] = DateTime.Now;
            drRequest["ErrorMessage"] = requestTask.Result.ReasonPhrase;
          }

          if (requestTask.Result.StatusCode == HttpStatusCode.OK)
          {
            /* If the response is ok this will read the response content */
            Stream responseStream = await requestTask.Result.Content.ReadAsStreamAsync().ConfigureAwait(false);
            // Disposing the reader also closes the response stream.
            using (StreamReader reader = new StreamReader(responseStream))
            {
              return reader.ReadToEnd();
            }
          }
        }

        // The task's exception text is stored together with the response time.
        if (requestTask.IsFaulted)
        {
          /* Saving the aggregate exception information in the database */
          drRequest["TimeStampReceivedResponse"] = DateTime.Now;
          drRequest["ErrorMessage"] = requestTask.Exception;
        }

        /* Saving the result in the database */
        this.objServiceExport.Update(dtRequest);
      }

      // An empty string means no usable body, either because the row count was not exactly one or
      // because the request failed.
      return string.Empty;
    }
    #endregion
  }

  #endregion
}
#endregion
