// Stand-in for the Onsite InspectionOrderService.asmx server: the data types of its SOAP contract
// (XML names in namespace http://tempuri.org/, as the Onsite client reads and sends them).
using System;
using System.Xml.Serialization;

namespace InspectionOrderServiceStub
{
    public enum HashingModeEnum { Standard, ToLower }

    public enum DocumentInfoTransferMode { TransferInOne, TransferInPeaces }

    public enum DocumentServiceTransferProtocol { Soap, SoapZip, notSet }

    public abstract class ServiceResult
    {
        public bool Success { get; set; }
        public string Message { get; set; }
    }

    public class DataServiceResult : ServiceResult
    {
        [XmlElement(DataType = "base64Binary")]
        public byte[] Data { get; set; }
    }

    public class UploadServiceResult : ServiceResult
    {
        public bool MergeConflict { get; set; }
    }

    public class DownloadServiceResult : ServiceResult
    {
    }

    public class LoginServiceResult : ServiceResult
    {
        public Guid SessionID { get; set; }
        public Guid FK_User { get; set; }
        public string Username { get; set; }
    }

    public class PreLoginSettingsServiceResult : ServiceResult
    {
        public bool FremdloginUseWeb { get; set; }
        public string FremdloginWebUrl { get; set; }
        public int SettingHashingAlgorithmInt { get; set; }
    }

    public class EcertWebInspectionServiceConnectionResult : ServiceResult
    {
        public bool CheckoutAllowedBySeveralUsers { get; set; }
        public bool EcertWebIsConnected { get; set; }
    }

    public class FolderContentResult : ServiceResult
    {
        public FolderContent[] Contents { get; set; }
    }

    public class FolderContent
    {
        public string Name { get; set; }
        public bool IsDirectory { get; set; }
        [XmlElement(DataType = "base64Binary")]
        public byte[] Data { get; set; }
        public FolderContent[] Items { get; set; }
    }

    public class DocumentInfoResult : ServiceResult
    {
        public DocumentInfo DocumentInfo_ { get; set; }
    }

    public class DocumentInfo
    {
        public Guid PK_Document { get; set; }
        public Guid Id { get; set; }
        public string Filename { get; set; }
        public int Filelength { get; set; }
        [XmlElement(DataType = "base64Binary")]
        public byte[] HashCode { get; set; }
        public int TransferPositionInDocument { get; set; }
        public DocumentInfoTransferMode DocumentInfoTransferMode { get; set; }
        public DocumentServiceTransferProtocol DocumentServiceTransferProtocol { get; set; }
        public Guid FK_DocumentHistory { get; set; }
        public int SystemFileArt { get; set; }
    }

    public class PrintReportParameters
    {
        public string ReportFileName { get; set; }
        public Guid ReportId { get; set; }
        public ReportParameter[] Parameters { get; set; }
    }

    public class ReportParameter
    {
        public string Name { get; set; }
        public object Value { get; set; }
    }

    public class PrintReportResult : ServiceResult
    {
        [XmlElement(DataType = "base64Binary")]
        public byte[] FileData { get; set; }
        public ReportParameter[] Parameters { get; set; }
    }
}
