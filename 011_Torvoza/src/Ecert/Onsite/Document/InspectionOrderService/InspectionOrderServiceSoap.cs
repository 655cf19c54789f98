namespace Ecert.Onsite.Document.InspectionOrderService {
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="InspectionOrderService.InspectionOrderServiceSoap")]
    public interface InspectionOrderServiceSoap {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EcertWebInspectionServiceConnectionExists", ReplyAction="*")]
        EcertWebInspectionServiceConnectionExistsResponse EcertWebInspectionServiceConnectionExists(EcertWebInspectionServiceConnectionExistsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetPersonContactInfo", ReplyAction="*")]
        GetPersonContactInfoResponse GetPersonContactInfo(GetPersonContactInfoRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetOrders", ReplyAction="*")]
        GetOrdersResponse GetOrders(GetOrdersRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetDocuments", ReplyAction="*")]
        GetDocumentsResponse GetDocuments(GetDocumentsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetDocumentInformation", ReplyAction="*")]
        GetDocumentInformationResponse GetDocumentInformation(GetDocumentInformationRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IsSessionValid", ReplyAction="*")]
        bool IsSessionValid(System.Guid sessionId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetInspectors", ReplyAction="*")]
        GetInspectorsResponse GetInspectors(GetInspectorsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetFolderContents", ReplyAction="*")]
        GetFolderContentsResponse GetFolderContents(GetFolderContentsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/DownloadOrder_MKII", ReplyAction="*")]
        DownloadOrder_MKIIResponse DownloadOrder_MKII(DownloadOrder_MKIIRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/DownloadOrderEnd", ReplyAction="*")]
        DownloadOrderEndResponse DownloadOrderEnd(DownloadOrderEndRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/DownloadLocalization", ReplyAction="*")]
        DownloadLocalizationResponse DownloadLocalization(DownloadLocalizationRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/DownloadSpellCheckDictionary", ReplyAction="*")]
        DownloadSpellCheckDictionaryResponse DownloadSpellCheckDictionary(DownloadSpellCheckDictionaryRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/DownloadSystemSettings", ReplyAction="*")]
        DownloadSystemSettingsResponse DownloadSystemSettings(DownloadSystemSettingsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/DownloadReports", ReplyAction="*")]
        DownloadReportsResponse DownloadReports(DownloadReportsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/DownloadReport", ReplyAction="*")]
        DownloadReportResponse DownloadReport(DownloadReportRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/UploadOrder", ReplyAction="*")]
        UploadOrderResponse UploadOrder(UploadOrderRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/UploadOrderEnd", ReplyAction="*")]
        UploadOrderEndResponse UploadOrderEnd(UploadOrderEndRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/UploadDocumentsEnd", ReplyAction="*")]
        UploadDocumentsEndResponse UploadDocumentsEnd(UploadDocumentsEndRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/UploadDocumentsEndSetOnline", ReplyAction="*")]
        UploadDocumentsEndSetOnlineResponse UploadDocumentsEndSetOnline(UploadDocumentsEndSetOnlineRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ConfirmDocumentsUploadOrderEnd", ReplyAction="*")]
        ConfirmDocumentsUploadOrderEndResponse ConfirmDocumentsUploadOrderEnd(ConfirmDocumentsUploadOrderEndRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/CheckFremdLoginProvider", ReplyAction="*")]
        CheckFremdLoginProviderResponse CheckFremdLoginProvider(CheckFremdLoginProviderRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Login", ReplyAction="*")]
        LoginResponse Login(LoginRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetVersion", ReplyAction="*")]
        GetVersionResponse GetVersion(GetVersionRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/UploadDocument", ReplyAction="*")]
        UploadDocumentResponse UploadDocument(UploadDocumentRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/DownloadDocument", ReplyAction="*")]
        DownloadDocumentResponse DownloadDocument(DownloadDocumentRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/DocumentPartLength", ReplyAction="*")]
        int DocumentPartLength();
    }
}
