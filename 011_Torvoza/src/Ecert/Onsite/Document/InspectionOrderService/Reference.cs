namespace Ecert.Onsite.Document.InspectionOrderService {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class UploadDocumentRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public System.Guid sessionId;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public Ecert.Onsite.Document.InspectionOrderService.DocumentInfo documentInfo;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public byte[] fileData;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=3)]
        public Ecert.Onsite.Document.InspectionOrderService.DocumentServiceTransferProtocol fileServiceTransferProtocol;
        
        public UploadDocumentRequestBody() {
        }
        
        public UploadDocumentRequestBody(System.Guid sessionId, Ecert.Onsite.Document.InspectionOrderService.DocumentInfo documentInfo, byte[] fileData, Ecert.Onsite.Document.InspectionOrderService.DocumentServiceTransferProtocol fileServiceTransferProtocol) {
            this.sessionId = sessionId;
            this.documentInfo = documentInfo;
            this.fileData = fileData;
            this.fileServiceTransferProtocol = fileServiceTransferProtocol;
        }
    }
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class InspectionOrderServiceSoapClient : System.ServiceModel.ClientBase<InspectionOrderServiceSoap>, InspectionOrderServiceSoap {
        
        public InspectionOrderServiceSoapClient() {
        }
        
        public InspectionOrderServiceSoapClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public InspectionOrderServiceSoapClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public InspectionOrderServiceSoapClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public InspectionOrderServiceSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Ecert.Onsite.Document.InspectionOrderService.EcertWebInspectionServiceConnectionExistsResponse Ecert.Onsite.Document.InspectionOrderService.InspectionOrderServiceSoap.EcertWebInspectionServiceConnectionExists(Ecert.Onsite.Document.InspectionOrderService.EcertWebInspectionServiceConnectionExistsRequest request) {
            return base.Channel.EcertWebInspectionServiceConnectionExists(request);
        }
        
        public Ecert.Onsite.Document.InspectionOrderService.EcertWebInspectionServiceConnectionResult EcertWebInspectionServiceConnectionExists(System.Guid sessionId, string language) {
            Ecert.Onsite.Document.InspectionOrderService.EcertWebInspectionServiceConnectionExistsRequest inValue = new Ecert.Onsite.Document.InspectionOrderService.EcertWebInspectionServiceConnectionExistsRequest();
            inValue.Body = new Ecert.Onsite.Document.InspectionOrderService.EcertWebInspectionServiceConnectionExistsRequestBody();
            inValue.Body.sessionId = sessionId;
            inValue.Body.language = language;
            Ecert.Onsite.Document.InspectionOrderService.EcertWebInspectionServiceConnectionExistsResponse retVal = ((Ecert.Onsite.Document.InspectionOrderService.InspectionOrderServiceSoap)(this)).EcertWebInspectionServiceConnectionExists(inValue);
            return retVal.Body.EcertWebInspectionServiceConnectionExistsResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Ecert.Onsite.Document.InspectionOrderService.GetPersonContactInfoResponse Ecert.Onsite.Document.InspectionOrderService.InspectionOrderServiceSoap.GetPersonContactInfo(Ecert.Onsite.Document.InspectionOrderService.GetPersonContactInfoRequest request) {
            return base.Channel.GetPersonContactInfo(request);
        }
        
        public Ecert.Onsite.Document.InspectionOrderService.DataServiceResult GetPersonContactInfo(System.Guid sessionId, System.Guid PK_KonzertSammelauftrag, string language) {
            Ecert.Onsite.Document.InspectionOrderService.GetPersonContactInfoRequest inValue = new Ecert.Onsite.Document.InspectionOrderService.GetPersonContactInfoRequest();
            inValue.Body = new Ecert.Onsite.Document.InspectionOrderService.GetPersonContactInfoRequestBody();
            inValue.Body.sessionId = sessionId;
            inValue.Body.PK_KonzertSammelauftrag = PK_KonzertSammelauftrag;
            inValue.Body.language = language;
            Ecert.Onsite.Document.InspectionOrderService.GetPersonContactInfoResponse retVal = ((Ecert.Onsite.Document.InspectionOrderService.InspectionOrderServiceSoap)(this)).GetPersonContactInfo(inValue);
            return retVal.Body.GetPersonContactInfoResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Ecert.Onsite.Document.InspectionOrderService.GetOrdersResponse Ecert.Onsite.Document.InspectionOrderService.InspectionOrderServiceSoap.GetOrders(Ecert.Onsite.Document.InspectionOrderService.GetOrdersRequest request) {
            return base.Channel.GetOrders(request);
        }
        
        public Ecert.Onsite.Document.InspectionOrderService.DataServiceResult GetOrders(System.Guid sessionId, System.Guid FK_User, string language) {
            Ecert.Onsite.Document.InspectionOrderService.GetOrdersRequest inValue = new Ecert.Onsite.Document.InspectionOrderService.GetOrdersRequest();
            inValue.Body = new Ecert.Onsite.Document.InspectionOrderService.GetOrdersRequestBody();
            inValue.Body.sessionId = sessionId;
            inValue.Body.FK_User = FK_User;
            inValue.Body.language = language;
            Ecert.Onsite.Document.InspectionOrderService.GetOrdersResponse retVal = ((Ecert.Onsite.Document.InspectionOrderService.InspectionOrderServiceSoap)(this)).GetOrders(inValue);
            return retVal.Body.GetOrdersResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Ecert.Onsite.Document.InspectionOrderService.GetDocumentsResponse Ecert.Onsite.Document.InspectionOrderService.InspectionOrderServiceSoap.GetDocuments(Ecert.Onsite.Document.InspectionOrderService.GetDocumentsRequest request) {
            return base.Channel.GetDocuments(request);
        }
        
        public Ecert.Onsite.Document.InspectionOrderService.DataServiceResult GetDocuments(System.Guid sessionId, System.Guid orderId, string language) {
            Ecert.Onsite.Document.InspectionOrderService.GetDocumentsRequest inValue = new Ecert.Onsite.Document.InspectionOrderService.GetDocumentsRequest();
            inValue.Body = new Ecert.Onsite.Document.InspectionOrderService.GetDocumentsRequestBody();
            inValue.Body.sessionId = sessionId;
            inValue.Body.orderId = orderId;
            inValue.Body.language = language;
            Ecert.Onsite.Document.InspectionOrderService.GetDocumentsResponse retVal = ((Ecert.Onsite.Document.InspectionOrderService.InspectionOrderServiceSoap)(this)).GetDocuments(inValue);
            return retVal.Body.GetDocumentsResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Ecert.Onsite.Document.InspectionOrderService.GetDocumentInformationResponse Ecert.Onsite.Document.InspectionOrderService.InspectionOrderServiceSoap.GetDocumentInformation(Ecert.Onsite.Document.InspectionOrderService.GetDocumentInformationRequest request) {
            return base.Channel.GetDocumentInformation(request);
        }
        
        public Ecert.Onsite.Document.InspectionOrderService.DocumentInfoResult GetDocumentInformation(System.Guid sessionId, System.Guid DocumentId, string language) {
            Ecert.Onsite.Document.InspectionOrderService.GetDocumentInformationRequest inValue = new Ecert.Onsite.Document.InspectionOrderService.GetDocumentInformationRequest();
            inValue.Body = new Ecert.Onsite.Document.InspectionOrderService.GetDocumentInformationRequestBody();
            inValue.Body.sessionId = sessionId;
            inValue.Body.DocumentId = DocumentId;
            inValue.Body.language = language;
            Ecert.Onsite.Document.InspectionOrderService.GetDocumentInformationResponse retVal = ((Ecert.Onsite.Document.InspectionOrderService.InspectionOrderServiceSoap)(this)).GetDocumentInformation(inValue);
            return retVal.Body.GetDocumentInformationResult;
        }
        
        public bool IsSessionValid(System.Guid sessionId) {
            return base.Channel.IsSessionValid(sessionId);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Ecert.Onsite.Document.InspectionOrderService.GetInspectorsResponse Ecert.Onsite.Document.InspectionOrderService.InspectionOrderServiceSoap.GetInspectors(Ecert.Onsite.Document.InspectionOrderService.GetInspectorsRequest request) {
            return base.Channel.GetInspectors(request);
        }
        
        public Ecert.Onsite.Document.InspectionOrderService.DataServiceResult GetInspectors(System.Guid sessionId) {
            Ecert.Onsite.Document.InspectionOrderService.GetInspectorsRequest inValue = new Ecert.Onsite.Document.InspectionOrderService.GetInspectorsRequest();
            inValue.Body = new Ecert.Onsite.Document.InspectionOrderService.GetInspectorsRequestBody();
            inValue.Body.sessionId = sessionId;
            Ecert.Onsite.Document.InspectionOrderService.GetInspectorsResponse retVal = ((Ecert.Onsite.Document.InspectionOrderService.InspectionOrderServiceSoap)(this)).GetInspectors(inValue);
            return retVal.Body.GetInspectorsResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Ecert.Onsite.Document.InspectionOrderService.GetFolderContentsResponse Ecert.Onsite.Document.InspectionOrderService.InspectionOrderServiceSoap.GetFolderContents(Ecert.Onsite.Document.InspectionOrderService.GetFolderContentsRequest request) {
            return base.Channel.GetFolderContents(request);
        }
        
        public Ecert.Onsite.Document.InspectionOrderService.FolderContentResult GetFolderContents(System.Guid sessionId, string folder, string filter, bool includeData, bool recursive) {
            Ecert.Onsite.Document.InspectionOrderService.GetFolderContentsRequest inValue = new Ecert.Onsite.Document.InspectionOrderService.GetFolderContentsRequest();
            inValue.Body = new Ecert.Onsite.Document.InspectionOrderService.GetFolderContentsRequestBody();
            inValue.Body.sessionId = sessionId;
            inValue.Body.folder = folder;
            inValue.Body.filter = filter;
            inValue.Body.includeData = includeData;
            inValue.Body.recursive = recursive;
            Ecert.Onsite.Document.InspectionOrderService.GetFolderContentsResponse retVal = ((Ecert.Onsite.Document.InspectionOrderService.InspectionOrderServiceSoap)(this)).GetFolderContents(inValue);
            return retVal.Body.GetFolderContentsResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Ecert.Onsite.Document.InspectionOrderService.DownloadOrder_MKIIResponse Ecert.Onsite.Document.InspectionOrderService.InspectionOrderServiceSoap.DownloadOrder_MKII(Ecert.Onsite.Document.InspectionOrderService.DownloadOrder_MKIIRequest request) {
            return base.Channel.DownloadOrder_MKII(request);
        }
        
        public Ecert.Onsite.Document.InspectionOrderService.DataServiceResult DownloadOrder_MKII(System.Guid sessionId, System.Guid orderId, string language) {
            Ecert.Onsite.Document.InspectionOrderService.DownloadOrder_MKIIRequest inValue = new Ecert.Onsite.Document.InspectionOrderService.DownloadOrder_MKIIRequest();
            inValue.Body = new Ecert.Onsite.Document.InspectionOrderService.DownloadOrder_MKIIRequestBody();
            inValue.Body.sessionId = sessionId;
            inValue.Body.orderId = orderId;
            inValue.Body.language = language;
            Ecert.Onsite.Document.InspectionOrderService.DownloadOrder_MKIIResponse retVal = ((Ecert.Onsite.Document.InspectionOrderService.InspectionOrderServiceSoap)(this)).DownloadOrder_MKII(inValue);
            return retVal.Body.DownloadOrder_MKIIResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Ecert.Onsite.Document.InspectionOrderService.DownloadOrderEndResponse Ecert.Onsite.Document.InspectionOrderService.InspectionOrderServiceSoap.DownloadOrderEnd(Ecert.Onsite.Document.InspectionOrderService.DownloadOrderEndRequest request) {
            return base.Channel.DownloadOrderEnd(request);
        }
        
        public Ecert.Onsite.Document.InspectionOrderService.DownloadServiceResult DownloadOrderEnd(System.Guid sessionId, System.Guid orderId) {
            Ecert.Onsite.Document.InspectionOrderService.DownloadOrderEndRequest inValue = new Ecert.Onsite.Document.InspectionOrderService.DownloadOrderEndRequest();
            inValue.Body = new Ecert.Onsite.Document.InspectionOrderService.DownloadOrderEndRequestBody();
            inValue.Body.sessionId = sessionId;
            inValue.Body.orderId = orderId;
            Ecert.Onsite.Document.InspectionOrderService.DownloadOrderEndResponse retVal = ((Ecert.Onsite.Document.InspectionOrderService.InspectionOrderServiceSoap)(this)).DownloadOrderEnd(inValue);
            return retVal.Body.DownloadOrderEndResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Ecert.Onsite.Document.InspectionOrderService.DownloadLocalizationResponse Ecert.Onsite.Document.InspectionOrderService.InspectionOrderServiceSoap.DownloadLocalization(Ecert.Onsite.Document.InspectionOrderService.DownloadLocalizationRequest request) {
            return base.Channel.DownloadLocalization(request);
        }
        
        public Ecert.Onsite.Document.InspectionOrderService.DataServiceResult DownloadLocalization(System.Guid sessionId, string language) {
            Ecert.Onsite.Document.InspectionOrderService.DownloadLocalizationRequest inValue = new Ecert.Onsite.Document.InspectionOrderService.DownloadLocalizationRequest();
            inValue.Body = new Ecert.Onsite.Document.InspectionOrderService.DownloadLocalizationRequestBody();
            inValue.Body.sessionId = sessionId;
            inValue.Body.language = language;
            Ecert.Onsite.Document.InspectionOrderService.DownloadLocalizationResponse retVal = ((Ecert.Onsite.Document.InspectionOrderService.InspectionOrderServiceSoap)(this)).DownloadLocalization(inValue);
            return retVal.Body.DownloadLocalizationResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Ecert.Onsite.Document.InspectionOrderService.DownloadSpellCheckDictionaryResponse Ecert.Onsite.Document.InspectionOrderService.InspectionOrderServiceSoap.DownloadSpellCheckDictionary(Ecert.Onsite.Document.InspectionOrderService.DownloadSpellCheckDictionaryRequest request) {
            return base.Channel.DownloadSpellCheckDictionary(request);
        }
        
        public Ecert.Onsite.Document.InspectionOrderService.DataServiceResult DownloadSpellCheckDictionary(System.Guid sessionId, string language) {
            Ecert.Onsite.Document.InspectionOrderService.DownloadSpellCheckDictionaryRequest inValue = new Ecert.Onsite.Document.InspectionOrderService.DownloadSpellCheckDictionaryRequest();
            inValue.Body = new Ecert.Onsite.Document.InspectionOrderService.DownloadSpellCheckDictionaryRequestBody();
            inValue.Body.sessionId = sessionId;
            inValue.Body.language = language;
            Ecert.Onsite.Document.InspectionOrderService.DownloadSpellCheckDictionaryResponse retVal = ((Ecert.Onsite.Document.InspectionOrderService.InspectionOrderServiceSoap)(this)).DownloadSpellCheckDictionary(inValue);
            return retVal.Body.DownloadSpellCheckDictionaryResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Ecert.Onsite.Document.InspectionOrderService.DownloadSystemSettingsResponse Ecert.Onsite.Document.InspectionOrderService.InspectionOrderServiceSoap.DownloadSystemSettings(Ecert.Onsite.Document.InspectionOrderService.DownloadSystemSettingsRequest request) {
            return base.Channel.DownloadSystemSettings(request);
        }
        
        public Ecert.Onsite.Document.InspectionOrderService.DataServiceResult DownloadSystemSettings(System.Guid sessionId) {
            Ecert.Onsite.Document.InspectionOrderService.DownloadSystemSettingsRequest inValue = new Ecert.Onsite.Document.InspectionOrderService.DownloadSystemSettingsRequest();
            inValue.Body = new Ecert.Onsite.Document.InspectionOrderService.DownloadSystemSettingsRequestBody();
            inValue.Body.sessionId = sessionId;
            Ecert.Onsite.Document.InspectionOrderService.DownloadSystemSettingsResponse retVal = ((Ecert.Onsite.Document.InspectionOrderService.InspectionOrderServiceSoap)(this)).DownloadSystemSettings(inValue);
            return retVal.Body.DownloadSystemSettingsResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Ecert.Onsite.Document.InspectionOrderService.DownloadReportsResponse Ecert.Onsite.Document.InspectionOrderService.InspectionOrderServiceSoap.DownloadReports(Ecert.Onsite.Document.InspectionOrderService.DownloadReportsRequest request) {
            return base.Channel.DownloadReports(request);
        }
        
        public Ecert.Onsite.Document.InspectionOrderService.DataServiceResult DownloadReports(System.Guid sessionId) {
            Ecert.Onsite.Document.InspectionOrderService.DownloadReportsRequest inValue = new Ecert.Onsite.Document.InspectionOrderService.DownloadReportsRequest();
            inValue.Body = new Ecert.Onsite.Document.InspectionOrderService.DownloadReportsRequestBody();
            inValue.Body.sessionId = sessionId;
            Ecert.Onsite.Document.InspectionOrderService.DownloadReportsResponse retVal = ((Ecert.Onsite.Document.InspectionOrderService.InspectionOrderServiceSoap)(this)).DownloadReports(inValue);
            return retVal.Body.DownloadReportsResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Ecert.Onsite.Document.InspectionOrderService.DownloadReportResponse Ecert.Onsite.Document.InspectionOrderService.InspectionOrderServiceSoap.DownloadReport(Ecert.Onsite.Document.InspectionOrderService.DownloadReportRequest request) {
            return base.Channel.DownloadReport(request);
        }
        
        public byte[] DownloadReport(System.Guid sessionId, string filename) {
            Ecert.Onsite.Document.InspectionOrderService.DownloadReportRequest inValue = new Ecert.Onsite.Document.InspectionOrderService.DownloadReportRequest();
            inValue.Body = new Ecert.Onsite.Document.InspectionOrderService.DownloadReportRequestBody();
            inValue.Body.sessionId = sessionId;
            inValue.Body.filename = filename;
            Ecert.Onsite.Document.InspectionOrderService.DownloadReportResponse retVal = ((Ecert.Onsite.Document.InspectionOrderService.InspectionOrderServiceSoap)(this)).DownloadReport(inValue);
            return retVal.Body.DownloadReportResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Ecert.Onsite.Document.InspectionOrderService.UploadOrderResponse Ecert.Onsite.Document.InspectionOrderService.InspectionOrderServiceSoap.UploadOrder(Ecert.Onsite.Document.InspectionOrderService.UploadOrderRequest request) {
            return base.Channel.UploadOrder(request);
        }
        
        public Ecert.Onsite.Document.InspectionOrderService.UploadServiceResult UploadOrder(System.Guid sessionId, System.Guid orderID, byte[] data) {
            Ecert.Onsite.Document.InspectionOrderService.UploadOrderRequest inValue = new Ecert.Onsite.Document.InspectionOrderService.UploadOrderRequest();
            inValue.Body = new Ecert.Onsite.Document.InspectionOrderService.UploadOrderRequestBody();
            inValue.Body.sessionId = sessionId;
            inValue.Body.orderID = orderID;
            inValue.Body.data = data;
            Ecert.Onsite.Document.InspectionOrderService.UploadOrderResponse retVal = ((Ecert.Onsite.Document.InspectionOrderService.InspectionOrderServiceSoap)(this)).UploadOrder(inValue);
            return retVal.Body.UploadOrderResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Ecert.Onsite.Document.InspectionOrderService.UploadOrderEndResponse Ecert.Onsite.Document.InspectionOrderService.InspectionOrderServiceSoap.UploadOrderEnd(Ecert.Onsite.Document.InspectionOrderService.UploadOrderEndRequest request) {
            return base.Channel.UploadOrderEnd(request);
        }
        
        public Ecert.Onsite.Document.InspectionOrderService.UploadServiceResult UploadOrderEnd(System.Guid sessionId, System.Guid orderID) {
            Ecert.Onsite.Document.InspectionOrderService.UploadOrderEndRequest inValue = new Ecert.Onsite.Document.InspectionOrderService.UploadOrderEndRequest();
            inValue.Body = new Ecert.Onsite.Document.InspectionOrderService.UploadOrderEndRequestBody();
            inValue.Body.sessionId = sessionId;
            inValue.Body.orderID = orderID;
            Ecert.Onsite.Document.InspectionOrderService.UploadOrderEndResponse retVal = ((Ecert.Onsite.Document.InspectionOrderService.InspectionOrderServiceSoap)(this)).UploadOrderEnd(inValue);
            return retVal.Body.UploadOrderEndResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Ecert.Onsite.Document.InspectionOrderService.UploadDocumentsEndResponse Ecert.Onsite.Document.InspectionOrderService.InspectionOrderServiceSoap.UploadDocumentsEnd(Ecert.Onsite.Document.InspectionOrderService.UploadDocumentsEndRequest request) {
            return base.Channel.UploadDocumentsEnd(request);
        }
        
        public Ecert.Onsite.Document.InspectionOrderService.UploadServiceResult UploadDocumentsEnd(System.Guid sessionId, System.Guid orderID, System.Guid FK_User) {
            Ecert.Onsite.Document.InspectionOrderService.UploadDocumentsEndRequest inValue = new Ecert.Onsite.Document.InspectionOrderService.UploadDocumentsEndRequest();
            inValue.Body = new Ecert.Onsite.Document.InspectionOrderService.UploadDocumentsEndRequestBody();
            inValue.Body.sessionId = sessionId;
            inValue.Body.orderID = orderID;
            inValue.Body.FK_User = FK_User;
            Ecert.Onsite.Document.InspectionOrderService.UploadDocumentsEndResponse retVal = ((Ecert.Onsite.Document.InspectionOrderService.InspectionOrderServiceSoap)(this)).UploadDocumentsEnd(inValue);
            return retVal.Body.UploadDocumentsEndResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Ecert.Onsite.Document.InspectionOrderService.UploadDocumentsEndSetOnlineResponse Ecert.Onsite.Document.InspectionOrderService.InspectionOrderServiceSoap.UploadDocumentsEndSetOnline(Ecert.Onsite.Document.InspectionOrderService.UploadDocumentsEndSetOnlineRequest request) {
            return base.Channel.UploadDocumentsEndSetOnline(request);
        }
        
        public Ecert.Onsite.Document.InspectionOrderService.UploadServiceResult UploadDocumentsEndSetOnline(System.Guid sessionId, System.Guid orderID, System.Guid FK_User) {
            Ecert.Onsite.Document.InspectionOrderService.UploadDocumentsEndSetOnlineRequest inValue = new Ecert.Onsite.Document.InspectionOrderService.UploadDocumentsEndSetOnlineRequest();
            inValue.Body = new Ecert.Onsite.Document.InspectionOrderService.UploadDocumentsEndSetOnlineRequestBody();
            inValue.Body.sessionId = sessionId;
            inValue.Body.orderID = orderID;
            inValue.Body.FK_User = FK_User;
            Ecert.Onsite.Document.InspectionOrderService.UploadDocumentsEndSetOnlineResponse retVal = ((Ecert.Onsite.Document.InspectionOrderService.InspectionOrderServiceSoap)(this)).UploadDocumentsEndSetOnline(inValue);
            return retVal.Body.UploadDocumentsEndSetOnlineResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Ecert.Onsite.Document.InspectionOrderService.ConfirmDocumentsUploadOrderEndResponse Ecert.Onsite.Document.InspectionOrderService.InspectionOrderServiceSoap.ConfirmDocumentsUploadOrderEnd(Ecert.Onsite.Document.InspectionOrderService.ConfirmDocumentsUploadOrderEndRequest request) {
            return base.Channel.ConfirmDocumentsUploadOrderEnd(request);
        }
        
        public Ecert.Onsite.Document.InspectionOrderService.UploadServiceResult ConfirmDocumentsUploadOrderEnd(System.Guid sessionId, System.Guid orderID) {
            Ecert.Onsite.Document.InspectionOrderService.ConfirmDocumentsUploadOrderEndRequest inValue = new Ecert.Onsite.Document.InspectionOrderService.ConfirmDocumentsUploadOrderEndRequest();
            inValue.Body = new Ecert.Onsite.Document.InspectionOrderService.ConfirmDocumentsUploadOrderEndRequestBody();
            inValue.Body.sessionId = sessionId;
            inValue.Body.orderID = orderID;
            Ecert.Onsite.Document.InspectionOrderService.ConfirmDocumentsUploadOrderEndResponse retVal = ((Ecert.Onsite.Document.InspectionOrderService.InspectionOrderServiceSoap)(this)).ConfirmDocumentsUploadOrderEnd(inValue);
            return retVal.Body.ConfirmDocumentsUploadOrderEndResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Ecert.Onsite.Document.InspectionOrderService.CheckFremdLoginProviderResponse Ecert.Onsite.Document.InspectionOrderService.InspectionOrderServiceSoap.CheckFremdLoginProvider(Ecert.Onsite.Document.InspectionOrderService.CheckFremdLoginProviderRequest request) {
            return base.Channel.CheckFremdLoginProvider(request);
        }
        
        public Ecert.Onsite.Document.InspectionOrderService.WebProjectUrlServiceResult CheckFremdLoginProvider() {
            Ecert.Onsite.Document.InspectionOrderService.CheckFremdLoginProviderRequest inValue = new Ecert.Onsite.Document.InspectionOrderService.CheckFremdLoginProviderRequest();
            inValue.Body = new Ecert.Onsite.Document.InspectionOrderService.CheckFremdLoginProviderRequestBody();
            Ecert.Onsite.Document.InspectionOrderService.CheckFremdLoginProviderResponse retVal = ((Ecert.Onsite.Document.InspectionOrderService.InspectionOrderServiceSoap)(this)).CheckFremdLoginProvider(inValue);
            return retVal.Body.CheckFremdLoginProviderResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Ecert.Onsite.Document.InspectionOrderService.LoginResponse Ecert.Onsite.Document.InspectionOrderService.InspectionOrderServiceSoap.Login(Ecert.Onsite.Document.InspectionOrderService.LoginRequest request) {
            return base.Channel.Login(request);
        }
        
        public Ecert.Onsite.Document.InspectionOrderService.LoginServiceResult Login(string username, string password, Ecert.Onsite.Document.InspectionOrderService.HashingModeEnum hashingMode, string version) {
            Ecert.Onsite.Document.InspectionOrderService.LoginRequest inValue = new Ecert.Onsite.Document.InspectionOrderService.LoginRequest();
            inValue.Body = new Ecert.Onsite.Document.InspectionOrderService.LoginRequestBody();
            inValue.Body.username = username;
            inValue.Body.password = password;
            inValue.Body.hashingMode = hashingMode;
            inValue.Body.version = version;
            Ecert.Onsite.Document.InspectionOrderService.LoginResponse retVal = ((Ecert.Onsite.Document.InspectionOrderService.InspectionOrderServiceSoap)(this)).Login(inValue);
            return retVal.Body.LoginResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Ecert.Onsite.Document.InspectionOrderService.GetVersionResponse Ecert.Onsite.Document.InspectionOrderService.InspectionOrderServiceSoap.GetVersion(Ecert.Onsite.Document.InspectionOrderService.GetVersionRequest request) {
            return base.Channel.GetVersion(request);
        }
        
        public string GetVersion() {
            Ecert.Onsite.Document.InspectionOrderService.GetVersionRequest inValue = new Ecert.Onsite.Document.InspectionOrderService.GetVersionRequest();
            inValue.Body = new Ecert.Onsite.Document.InspectionOrderService.GetVersionRequestBody();
            Ecert.Onsite.Document.InspectionOrderService.GetVersionResponse retVal = ((Ecert.Onsite.Document.InspectionOrderService.InspectionOrderServiceSoap)(this)).GetVersion(inValue);
            return retVal.Body.GetVersionResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Ecert.Onsite.Document.InspectionOrderService.UploadDocumentResponse Ecert.Onsite.Document.InspectionOrderService.InspectionOrderServiceSoap.UploadDocument(Ecert.Onsite.Document.InspectionOrderService.UploadDocumentRequest request) {
            return base.Channel.UploadDocument(request);
        }
        
        public Ecert.Onsite.Document.InspectionOrderService.DataServiceResult UploadDocument(System.Guid sessionId, Ecert.Onsite.Document.InspectionOrderService.DocumentInfo documentInfo, byte[] fileData, Ecert.Onsite.Document.InspectionOrderService.DocumentServiceTransferProtocol fileServiceTransferProtocol) {
            Ecert.Onsite.Document.InspectionOrderService.UploadDocumentRequest inValue = new Ecert.Onsite.Document.InspectionOrderService.UploadDocumentRequest();
            inValue.Body = new Ecert.Onsite.Document.InspectionOrderService.UploadDocumentRequestBody();
            inValue.Body.sessionId = sessionId;
            inValue.Body.documentInfo = documentInfo;
            inValue.Body.fileData = fileData;
            inValue.Body.fileServiceTransferProtocol = fileServiceTransferProtocol;
            Ecert.Onsite.Document.InspectionOrderService.UploadDocumentResponse retVal = ((Ecert.Onsite.Document.InspectionOrderService.InspectionOrderServiceSoap)(this)).UploadDocument(inValue);
            return retVal.Body.UploadDocumentResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Ecert.Onsite.Document.InspectionOrderService.DownloadDocumentResponse Ecert.Onsite.Document.InspectionOrderService.InspectionOrderServiceSoap.DownloadDocument(Ecert.Onsite.Document.InspectionOrderService.DownloadDocumentRequest request) {
            return base.Channel.DownloadDocument(request);
        }
        
        public Ecert.Onsite.Document.InspectionOrderService.DataServiceResult DownloadDocument(System.Guid sessionId, Ecert.Onsite.Document.InspectionOrderService.DocumentInfo documentInfo, Ecert.Onsite.Document.InspectionOrderService.DocumentServiceTransferProtocol fileServiceTransferProtocol) {
            Ecert.Onsite.Document.InspectionOrderService.DownloadDocumentRequest inValue = new Ecert.Onsite.Document.InspectionOrderService.DownloadDocumentRequest();
            inValue.Body = new Ecert.Onsite.Document.InspectionOrderService.DownloadDocumentRequestBody();
            inValue.Body.sessionId = sessionId;
            inValue.Body.documentInfo = documentInfo;
            inValue.Body.fileServiceTransferProtocol = fileServiceTransferProtocol;
            Ecert.Onsite.Document.InspectionOrderService.DownloadDocumentResponse retVal = ((Ecert.Onsite.Document.InspectionOrderService.InspectionOrderServiceSoap)(this)).DownloadDocument(inValue);
            return retVal.Body.DownloadDocumentResult;
        }
        
        public int DocumentPartLength() {
            return base.Channel.DocumentPartLength();
        }
    }
}
