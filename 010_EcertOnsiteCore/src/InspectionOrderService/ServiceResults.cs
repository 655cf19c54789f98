using System;
using System.CodeDom.Compiler;
using System.Xml.Serialization;

namespace Ecert.Onsite.Core.InspectionOrderService
{
    // Data types of the InspectionOrderService contract, as the SOAP client exchanges them
    // (XML serialisation, namespace http://tempuri.org/).

    [GeneratedCode("System.Xml", "4.7.3056.0"), Serializable, XmlType(Namespace = "http://tempuri.org/")]
    [XmlInclude(typeof(DataServiceResult)), XmlInclude(typeof(UploadServiceResult)), XmlInclude(typeof(DownloadServiceResult))]
    [XmlInclude(typeof(LoginServiceResult)), XmlInclude(typeof(PreLoginSettingsServiceResult)), XmlInclude(typeof(EcertWebInspectionServiceConnectionResult))]
    [XmlInclude(typeof(FolderContentResult)), XmlInclude(typeof(DocumentInfoResult)), XmlInclude(typeof(PrintReportResult))]
    public abstract partial class ServiceResult
    {
        public bool Success { get; set; }
        public string Message { get; set; }
    }

    /// <summary>
    /// Data is a zip of DataSet XML for the DataSet calls, raw bytes for the others.
    /// </summary>
    [GeneratedCode("System.Xml", "4.7.3056.0"), Serializable, XmlType(Namespace = "http://tempuri.org/")]
    public partial class DataServiceResult : ServiceResult
    {
        [XmlElement(DataType = "base64Binary")]
        public byte[] Data { get; set; }
    }

    [GeneratedCode("System.Xml", "4.7.3056.0"), Serializable, XmlType(Namespace = "http://tempuri.org/")]
    public partial class UploadServiceResult : ServiceResult
    {
        public bool MergeConflict { get; set; }
    }

    [GeneratedCode("System.Xml", "4.7.3056.0"), Serializable, XmlType(Namespace = "http://tempuri.org/")]
    public partial class DownloadServiceResult : ServiceResult
    {
    }

    [GeneratedCode("System.Xml", "4.7.3056.0"), Serializable, XmlType(Namespace = "http://tempuri.org/")]
    public partial class LoginServiceResult : ServiceResult
    {
        public Guid SessionID { get; set; }
        public Guid FK_User { get; set; }
        public string Username { get; set; }
    }

    [GeneratedCode("System.Xml", "4.7.3056.0"), Serializable, XmlType(Namespace = "http://tempuri.org/")]
    public partial class PreLoginSettingsServiceResult : ServiceResult
    {
        public bool FremdloginUseWeb { get; set; }
        public string FremdloginWebUrl { get; set; }
        public int SettingHashingAlgorithmInt { get; set; }
    }

    [GeneratedCode("System.Xml", "4.7.3056.0"), Serializable, XmlType(Namespace = "http://tempuri.org/")]
    public partial class EcertWebInspectionServiceConnectionResult : ServiceResult
    {
        public bool CheckoutAllowedBySeveralUsers { get; set; }
        public bool EcertWebIsConnected { get; set; }
    }

    [GeneratedCode("System.Xml", "4.7.3056.0"), Serializable, XmlType(Namespace = "http://tempuri.org/")]
    public partial class FolderContentResult : ServiceResult
    {
        public FolderContent[] Contents { get; set; }
    }

    [GeneratedCode("System.Xml", "4.7.3056.0"), Serializable, XmlType(Namespace = "http://tempuri.org/")]
    public partial class FolderContent
    {
        public string Name { get; set; }
        public bool IsDirectory { get; set; }
        [XmlElement(DataType = "base64Binary")]
        public byte[] Data { get; set; }
        public FolderContent[] Items { get; set; }
    }

    [GeneratedCode("System.Xml", "4.7.3056.0"), Serializable, XmlType(Namespace = "http://tempuri.org/")]
    public partial class DocumentInfoResult : ServiceResult
    {
        public DocumentInfo DocumentInfo_ { get; set; }
    }

    /// <summary>
    /// Transfer metadata of one document; TransferPositionInDocument is the byte offset of the
    /// next chunk.
    /// </summary>
    [GeneratedCode("System.Xml", "4.7.3056.0"), Serializable, XmlType(Namespace = "http://tempuri.org/")]
    public partial class DocumentInfo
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

    [GeneratedCode("System.Xml", "4.7.3056.0"), Serializable, XmlType(Namespace = "http://tempuri.org/")]
    public partial class PrintReportParameters
    {
        public string ReportFileName { get; set; }
        public Guid ReportId { get; set; }
        public ReportParameter[] Parameters { get; set; }
    }

    [GeneratedCode("System.Xml", "4.7.3056.0"), Serializable, XmlType(Namespace = "http://tempuri.org/")]
    public partial class ReportParameter
    {
        public string Name { get; set; }
        public object Value { get; set; }
    }

    /// <summary>
    /// FileData is the zipped report file; Parameters are the values to set on it.
    /// </summary>
    [GeneratedCode("System.Xml", "4.7.3056.0"), Serializable, XmlType(Namespace = "http://tempuri.org/")]
    public partial class PrintReportResult : ServiceResult
    {
        [XmlElement(DataType = "base64Binary")]
        public byte[] FileData { get; set; }
        public ReportParameter[] Parameters { get; set; }
    }
}
