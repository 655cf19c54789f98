[System.Serializable]
[System.CodeDom.Compiler.GeneratedCode("svcutil", "4.6.1055.0")]
[System.Xml.Serialization.XmlType(Namespace = "http://schemas.microsoft.com/dynamics/2008/01/documents/CAPIntegrationOrder")]
public enum AxdEnum_AifMessageStatus
{
    Created = 0,
    Processed = 1,
    Error = 2,
}

[System.Serializable]
[System.CodeDom.Compiler.GeneratedCode("svcutil", "4.6.1055.0")]
[System.Xml.Serialization.XmlType(Namespace = "http://schemas.microsoft.com/dynamics/2008/01/documents/CAPIntegrationOrder")]
public enum AxdEnum_AxdEntityAction
{
    create = 0,
    update = 1,
    replace = 2,
    delete = 3,
}

[System.Serializable]
[System.CodeDom.Compiler.GeneratedCode("svcutil", "4.6.1055.0")]
[System.Xml.Serialization.XmlType(Namespace = "http://schemas.microsoft.com/dynamics/2008/01/documents/CAPIntegrationOrder")]
public enum AxdEnum_XMLDocPurpose
{
    Original = 0,
    Duplicate = 1,
    Proforma = 2,
}

[System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
[System.ServiceModel.ServiceContract(Namespace = "http://schemas.microsoft.com/dynamics/2008/01/services", ConfigurationName = "CAPIntegrationOrderService")]
public interface CAPIntegrationOrderService
{
    [System.ServiceModel.OperationContract(Action = "http://schemas.microsoft.com/dynamics/2008/01/services/CAPIntegrationOrderService/create", ReplyAction = "http://schemas.microsoft.com/dynamics/2008/01/services/CAPIntegrationOrderService/createResponse")]
    [System.ServiceModel.FaultContract(typeof(schemas.microsoft.com.dynamics._2008._01.documents.Fault.AifFault), Action = "http://schemas.microsoft.com/dynamics/2008/01/services/CAPIntegrationOrderService/createAifFaultFault", Name = "AifFault", Namespace = "http://schemas.microsoft.com/dynamics/2008/01/documents/Fault")]
    [System.ServiceModel.XmlSerializerFormat]
    CAPIntegrationOrderServiceCreateResponse create(CAPIntegrationOrderServiceCreateRequest request);

    [System.ServiceModel.OperationContract(Action = "http://schemas.microsoft.com/dynamics/2008/01/services/CAPIntegrationOrderService/create", ReplyAction = "http://schemas.microsoft.com/dynamics/2008/01/services/CAPIntegrationOrderService/createResponse")]
    System.Threading.Tasks.Task<CAPIntegrationOrderServiceCreateResponse> createAsync(CAPIntegrationOrderServiceCreateRequest request);
}
