using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace Ecert.Onsite.Core.InspectionOrderService
{
    /// <summary>
    /// Client of the Onsite InspectionOrderService.asmx (document/literal SOAP, namespace
    /// http://tempuri.org/), in the form wsdl.exe gives it, with the synchronous operations the
    /// loader calls. The address defaults to the application setting and is set per profile by the
    /// loader.
    /// </summary>
    [GeneratedCode("System.Web.Services", "4.7.3056.0"), DebuggerStepThrough, DesignerCategory("code")]
    [WebServiceBinding(Name = "InspectionOrderServiceSoap", Namespace = "http://tempuri.org/")]
    public partial class InspectionOrderService : SoapHttpClientProtocol
    {
        private const string Ns = "http://tempuri.org/";

        public InspectionOrderService()
        {
            this.Url = global::Ecert.Onsite.Core.Properties.Settings.Default.eCert_Offline_Core_InspectionOrderService_InspectionOrderService;
        }

        [SoapDocumentMethod(Ns + "GetPreLoginSettings", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public PreLoginSettingsServiceResult GetPreLoginSettings()
        {
            object[] results = this.Invoke("GetPreLoginSettings", new object[0]);
            return (PreLoginSettingsServiceResult)results[0];
        }

        [SoapDocumentMethod(Ns + "Login", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public LoginServiceResult Login(string username, string password, HashingModeEnum hashingMode, int hashingAlgorithmInt, string version)
        {
            object[] results = this.Invoke("Login", new object[] { username, password, hashingMode, hashingAlgorithmInt, version });
            return (LoginServiceResult)results[0];
        }

        [SoapDocumentMethod(Ns + "IsSessionValid", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public bool IsSessionValid(Guid sessionId)
        {
            object[] results = this.Invoke("IsSessionValid", new object[] { sessionId });
            return (bool)results[0];
        }

        [SoapDocumentMethod(Ns + "GetInspectors", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public DataServiceResult GetInspectors(Guid sessionId)
        {
            object[] results = this.Invoke("GetInspectors", new object[] { sessionId });
            return (DataServiceResult)results[0];
        }

        [SoapDocumentMethod(Ns + "GetOrders", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public DataServiceResult GetOrders(Guid sessionId, Guid FK_User, string language)
        {
            object[] results = this.Invoke("GetOrders", new object[] { sessionId, FK_User, language });
            return (DataServiceResult)results[0];
        }

        [SoapDocumentMethod(Ns + "GetPersonContactInfo", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public DataServiceResult GetPersonContactInfo(Guid sessionId, Guid PK_KonzertSammelauftrag, string language)
        {
            object[] results = this.Invoke("GetPersonContactInfo", new object[] { sessionId, PK_KonzertSammelauftrag, language });
            return (DataServiceResult)results[0];
        }

        [SoapDocumentMethod(Ns + "GetDocuments", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public DataServiceResult GetDocuments(Guid sessionId, Guid orderId, string language)
        {
            object[] results = this.Invoke("GetDocuments", new object[] { sessionId, orderId, language });
            return (DataServiceResult)results[0];
        }

        [SoapDocumentMethod(Ns + "GetOnlineReports", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public DataServiceResult GetOnlineReports(Guid sessionId, Guid FK_KZA, Guid FK_User, string language)
        {
            object[] results = this.Invoke("GetOnlineReports", new object[] { sessionId, FK_KZA, FK_User, language });
            return (DataServiceResult)results[0];
        }

        [SoapDocumentMethod(Ns + "PrintOnlineReport", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public PrintReportResult PrintOnlineReport(Guid sessionId, PrintReportParameters parameters)
        {
            object[] results = this.Invoke("PrintOnlineReport", new object[] { sessionId, parameters });
            return (PrintReportResult)results[0];
        }

        [SoapDocumentMethod(Ns + "GetFolderContents", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public FolderContentResult GetFolderContents(Guid sessionId, string folder, string filter, bool includeData, bool recursive)
        {
            object[] results = this.Invoke("GetFolderContents", new object[] { sessionId, folder, filter, includeData, recursive });
            return (FolderContentResult)results[0];
        }

        [SoapDocumentMethod(Ns + "DownloadOrder_MKII", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public DataServiceResult DownloadOrder_MKII(Guid sessionId, Guid orderId, string language)
        {
            object[] results = this.Invoke("DownloadOrder_MKII", new object[] { sessionId, orderId, language });
            return (DataServiceResult)results[0];
        }

        [SoapDocumentMethod(Ns + "DownloadOperatorSummary", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public DataServiceResult DownloadOperatorSummary(Guid sessionId, Guid orderId, string language)
        {
            object[] results = this.Invoke("DownloadOperatorSummary", new object[] { sessionId, orderId, language });
            return (DataServiceResult)results[0];
        }

        [SoapDocumentMethod(Ns + "DownloadOrderEnd", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public DownloadServiceResult DownloadOrderEnd(Guid sessionId, Guid orderId)
        {
            object[] results = this.Invoke("DownloadOrderEnd", new object[] { sessionId, orderId });
            return (DownloadServiceResult)results[0];
        }

        [SoapDocumentMethod(Ns + "EcertWebInspectionServiceConnectionExists", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public EcertWebInspectionServiceConnectionResult EcertWebInspectionServiceConnectionExists(Guid sessionId, string language)
        {
            object[] results = this.Invoke("EcertWebInspectionServiceConnectionExists", new object[] { sessionId, language });
            return (EcertWebInspectionServiceConnectionResult)results[0];
        }

        [SoapDocumentMethod(Ns + "DownloadLocalization", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public DataServiceResult DownloadLocalization(Guid sessionId, string language)
        {
            object[] results = this.Invoke("DownloadLocalization", new object[] { sessionId, language });
            return (DataServiceResult)results[0];
        }

        [SoapDocumentMethod(Ns + "DownloadSpellCheckDictionary", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public DataServiceResult DownloadSpellCheckDictionary(Guid sessionId, string language)
        {
            object[] results = this.Invoke("DownloadSpellCheckDictionary", new object[] { sessionId, language });
            return (DataServiceResult)results[0];
        }

        [SoapDocumentMethod(Ns + "DownloadSystemSettings", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public DataServiceResult DownloadSystemSettings(Guid sessionId)
        {
            object[] results = this.Invoke("DownloadSystemSettings", new object[] { sessionId });
            return (DataServiceResult)results[0];
        }

        [SoapDocumentMethod(Ns + "DownloadReports", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public DataServiceResult DownloadReports(Guid sessionId)
        {
            object[] results = this.Invoke("DownloadReports", new object[] { sessionId });
            return (DataServiceResult)results[0];
        }

        [SoapDocumentMethod(Ns + "DownloadReport", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement(DataType = "base64Binary")]
        public byte[] DownloadReport(Guid sessionId, string filename)
        {
            object[] results = this.Invoke("DownloadReport", new object[] { sessionId, filename });
            return (byte[])results[0];
        }

        [SoapDocumentMethod(Ns + "GetDocumentInformation", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public DocumentInfoResult GetDocumentInformation(Guid sessionId, Guid DocumentId, string language)
        {
            object[] results = this.Invoke("GetDocumentInformation", new object[] { sessionId, DocumentId, language });
            return (DocumentInfoResult)results[0];
        }

        [SoapDocumentMethod(Ns + "DocumentPartLength", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public int DocumentPartLength()
        {
            object[] results = this.Invoke("DocumentPartLength", new object[0]);
            return (int)results[0];
        }

        [SoapDocumentMethod(Ns + "DownloadDocument", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public DataServiceResult DownloadDocument(Guid sessionId, DocumentInfo documentInfo, DocumentServiceTransferProtocol fileServiceTransferProtocol)
        {
            object[] results = this.Invoke("DownloadDocument", new object[] { sessionId, documentInfo, fileServiceTransferProtocol });
            return (DataServiceResult)results[0];
        }

        [SoapDocumentMethod(Ns + "UploadDocument", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public DataServiceResult UploadDocument(Guid sessionId, DocumentInfo documentInfo, [XmlElement(DataType = "base64Binary")] byte[] fileData, DocumentServiceTransferProtocol fileServiceTransferProtocol)
        {
            object[] results = this.Invoke("UploadDocument", new object[] { sessionId, documentInfo, fileData, fileServiceTransferProtocol });
            return (DataServiceResult)results[0];
        }

        [SoapDocumentMethod(Ns + "UploadOrder", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public UploadServiceResult UploadOrder(Guid sessionId, Guid orderID, [XmlElement(DataType = "base64Binary")] byte[] data, bool isIntermediateCheckin, bool isComplete)
        {
            object[] results = this.Invoke("UploadOrder", new object[] { sessionId, orderID, data, isIntermediateCheckin, isComplete });
            return (UploadServiceResult)results[0];
        }

        [SoapDocumentMethod(Ns + "UploadOrderEnd", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public UploadServiceResult UploadOrderEnd(Guid sessionId, Guid orderID, bool isIntermediateCheckin, bool isComplete)
        {
            object[] results = this.Invoke("UploadOrderEnd", new object[] { sessionId, orderID, isIntermediateCheckin, isComplete });
            return (UploadServiceResult)results[0];
        }

        [SoapDocumentMethod(Ns + "UploadDocumentsEndSetOnline", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public UploadServiceResult UploadDocumentsEndSetOnline(Guid sessionId, Guid orderID, Guid FK_User)
        {
            object[] results = this.Invoke("UploadDocumentsEndSetOnline", new object[] { sessionId, orderID, FK_User });
            return (UploadServiceResult)results[0];
        }
    }
}
