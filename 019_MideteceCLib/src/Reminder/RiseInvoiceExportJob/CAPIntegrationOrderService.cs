// Client of the Dynamics AX AIF service "CAPIntegrationOrderService" (document
// http://schemas.microsoft.com/dynamics/2008/01/documents/CAPIntegrationOrder), in the form svcutil
// gives it; the service contract and the enums are in src/Reference.cs. Used by RiseInvoiceJob.
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Xml.Serialization;

[System.Serializable]
[XmlType(Namespace = "http://schemas.microsoft.com/dynamics/2008/01/documents/CAPIntegrationOrder")]
public partial class AxdCAPIntegrationOrder
{
    /// <summary>
    /// Order fixes each element's position in the XML, so DocPurpose is written before SenderId and
    /// both before the order entities; a new property needs its own Order value.
    /// </summary>
    [XmlElement(Order = 0)]
    public string DocPurpose { get; set; }

    [XmlElement(Order = 1)]
    public string SenderId { get; set; }

    /// <summary>
    /// Because this is XmlElement rather than XmlArray, each entity is written as a repeated
    /// CAPIntegrationOrder element directly under the document, with no wrapper element; a null
    /// array writes none.
    /// </summary>
    [XmlElement("CAPIntegrationOrder", Order = 2)]
    public AxdEntity_CAPIntegrationOrder[] CAPIntegrationOrder { get; set; }
}

[System.Serializable]
[XmlType(Namespace = "http://schemas.microsoft.com/dynamics/2008/01/documents/CAPIntegrationOrder")]
public partial class AxdEntity_CAPIntegrationOrder
{
    /// <summary>
    /// Every field is a string, including dates, amounts and GUIDs, so the caller formats the
    /// values and the serializer writes them unchanged.
    /// </summary>
    [XmlElement(Order = 0)] public string AXProjectID { get; set; }
    [XmlElement(Order = 1)] public string Company { get; set; }
    [XmlElement(Order = 2)] public string Currency { get; set; }
    [XmlElement(Order = 3)] public string CustomerGUID { get; set; }
    [XmlElement(Order = 4)] public string CustomerReference { get; set; }
    [XmlElement(Order = 5)] public string DeliveryCountry { get; set; }
    [XmlElement(Order = 6)] public string DeliveryName { get; set; }
    [XmlElement(Order = 7)] public string DeliveryStreet { get; set; }
    [XmlElement(Order = 8)] public string DeliveryZipCode { get; set; }
    [XmlElement(Order = 9)] public string Description { get; set; }
    [XmlElement(Order = 10)] public string MessageId { get; set; }
    [XmlElement(Order = 11)] public string OrderDate { get; set; }
    [XmlElement(Order = 12)] public string OrderGUID { get; set; }
    [XmlElement(Order = 13)] public string OrderReference { get; set; }
    [XmlElement(Order = 14)] public string SystemOrigin { get; set; }
    [XmlElement(Order = 15)] public string UserId { get; set; }
    /// <summary>
    /// Order lines are likewise repeated CAPIntegrationOrderLine elements inside their order, with
    /// no wrapper element.
    /// </summary>
    [XmlElement("CAPIntegrationOrderLine", Order = 16)] public AxdEntity_CAPIntegrationOrderLine[] CAPIntegrationOrderLine { get; set; }

    /// <summary>
    /// Each new instance starts with class="entity", so this attribute is written unless the caller
    /// changes it or sets it to null.
    /// </summary>
    [XmlAttribute("class")] public string @class { get; set; } = "entity";
    /// <summary>
    /// action is written only when actionSpecified is true; that flag starts false, so the
    /// attribute is left out unless the caller sets both.
    /// </summary>
    [XmlAttribute] public AxdEnum_AxdEntityAction action { get; set; }
    /// <summary>
    /// XmlIgnore keeps the flag out of the XML; XmlSerializer reads the name pattern
    /// memberSpecified to decide whether to write action.
    /// </summary>
    [XmlIgnore] public bool actionSpecified { get; set; }
}

[System.Serializable]
[XmlType(Namespace = "http://schemas.microsoft.com/dynamics/2008/01/documents/CAPIntegrationOrder")]
public partial class AxdEntity_CAPIntegrationOrderLine
{
    [XmlElement(Order = 0)] public string ItemId { get; set; }
    [XmlElement(Order = 1)] public string LinePercent { get; set; }
    [XmlElement(Order = 2)] public string MessageId { get; set; }
    [XmlElement(Order = 3)] public string OrderLineGUID { get; set; }
    [XmlElement(Order = 4)] public string Qty { get; set; }
    [XmlElement(Order = 5)] public string ReadyForInvoice { get; set; }
    [XmlElement(Order = 6)] public string RequestedEndDate { get; set; }
    [XmlElement(Order = 7)] public string SalesPrice { get; set; }
    [XmlElement(Order = 8)] public string SalesUnit { get; set; }
    [XmlElement(Order = 9)] public string Text { get; set; }

    /// <summary>
    /// As with the order entity, every line carries class="entity" by default.
    /// </summary>
    [XmlAttribute("class")] public string @class { get; set; } = "entity";
}

/// <summary>Key of a record AX created (field/value pairs).</summary>
[System.Serializable]
[XmlType(Namespace = "http://schemas.microsoft.com/dynamics/2006/02/documents/EntityKey")]
public partial class EntityKey
{
    /// <summary>
    /// KeyData is a wrapper element holding one KeyField element per pair; IsNullable = false means
    /// null items produce no element at all.
    /// </summary>
    [XmlArray(Order = 0)]
    [XmlArrayItem("KeyField", IsNullable = false)]
    public KeyField[] KeyData { get; set; }
}

[System.Serializable]
[XmlType(Namespace = "http://schemas.microsoft.com/dynamics/2006/02/documents/EntityKey")]
public partial class KeyField
{
    [XmlElement(Order = 0)] public string Field { get; set; }
    [XmlElement(Order = 1)] public string Value { get; set; }
}

[MessageContract(WrapperName = "CAPIntegrationOrderServiceCreateRequest", WrapperNamespace = "http://schemas.microsoft.com/dynamics/2008/01/services", IsWrapped = true)]
public partial class CAPIntegrationOrderServiceCreateRequest
{
    /// <summary>
    /// With IsWrapped the body is a CAPIntegrationOrderServiceCreateRequest element in the services
    /// namespace, and the order document inside it uses the document namespace.
    /// </summary>
    [MessageBodyMember(Namespace = "http://schemas.microsoft.com/dynamics/2008/01/documents/CAPIntegrationOrder", Order = 0)]
    public AxdCAPIntegrationOrder CAPIntegrationOrder;

    public CAPIntegrationOrderServiceCreateRequest() { }
    public CAPIntegrationOrderServiceCreateRequest(AxdCAPIntegrationOrder CAPIntegrationOrder) { this.CAPIntegrationOrder = CAPIntegrationOrder; }
}

[MessageContract(WrapperName = "CAPIntegrationOrderServiceCreateResponse", WrapperNamespace = "http://schemas.microsoft.com/dynamics/2008/01/services", IsWrapped = true)]
public partial class CAPIntegrationOrderServiceCreateResponse
{
    /// <summary>
    /// The response body is an EntityKeyList element in its own namespace whose EntityKey items use
    /// the EntityKey namespace.
    /// </summary>
    [MessageBodyMember(Namespace = "http://schemas.microsoft.com/dynamics/2006/02/documents/EntityKeyList", Order = 0)]
    [XmlArray(Namespace = "http://schemas.microsoft.com/dynamics/2006/02/documents/EntityKeyList")]
    [XmlArrayItem(Namespace = "http://schemas.microsoft.com/dynamics/2006/02/documents/EntityKey", IsNullable = false)]
    public EntityKey[] EntityKeyList;

    public CAPIntegrationOrderServiceCreateResponse() { }
    public CAPIntegrationOrderServiceCreateResponse(EntityKey[] EntityKeyList) { this.EntityKeyList = EntityKeyList; }
}

/// <summary>
/// Joining the contract with IClientChannel lets a ChannelFactory hand out a channel that can be
/// called, opened and closed as one object.
/// </summary>
public interface CAPIntegrationOrderServiceChannel : CAPIntegrationOrderService, IClientChannel { }

public partial class CAPIntegrationOrderServiceClient : ClientBase<CAPIntegrationOrderService>, CAPIntegrationOrderService
{
    /// <summary>
    /// These constructors pass through to ClientBase: without arguments the endpoint comes from
    /// configuration, a name selects a configured endpoint, and binding plus address set it up in
    /// code.
    /// </summary>
    public CAPIntegrationOrderServiceClient() { }
    public CAPIntegrationOrderServiceClient(string endpointConfigurationName) : base(endpointConfigurationName) { }
    public CAPIntegrationOrderServiceClient(Binding binding, EndpointAddress remoteAddress) : base(binding, remoteAddress) { }

    /// <summary>
    /// This explicit implementation sends the wrapped request through the WCF channel; callers
    /// normally use the public create below.
    /// </summary>
    CAPIntegrationOrderServiceCreateResponse CAPIntegrationOrderService.create(CAPIntegrationOrderServiceCreateRequest request)
    {
        return Channel.create(request);
    }

    /// <summary>Creates the order in AX; returns the keys of the created records.</summary>
    public EntityKey[] create(AxdCAPIntegrationOrder CAPIntegrationOrder)
    {
        // Wraps the order document in a request message, sends it and returns only the response's
        // EntityKeyList, dropping the message wrapper.
        return ((CAPIntegrationOrderService)this).create(new CAPIntegrationOrderServiceCreateRequest(CAPIntegrationOrder)).EntityKeyList;
    }

    /// <summary>
    /// The asynchronous call is reachable only through the interface and returns the whole response
    /// message without unwrapping the keys.
    /// </summary>
    System.Threading.Tasks.Task<CAPIntegrationOrderServiceCreateResponse> CAPIntegrationOrderService.createAsync(CAPIntegrationOrderServiceCreateRequest request)
    {
        return Channel.createAsync(request);
    }
}

namespace schemas.microsoft.com.dynamics._2008._01.documents.Fault
{
    /// <summary>Fault the AIF service returns (its messages).</summary>
    [System.Serializable]
    [XmlType(Namespace = "http://schemas.microsoft.com/dynamics/2008/01/documents/Fault")]
    public partial class AifFault
    {
        /// <summary>
        /// CustomDetailXml carries extra detail as raw XML text, and FaultMessageList is a wrapper
        /// element with one FaultMessage per entry.
        /// </summary>
        [XmlElement(Order = 0)] public string CustomDetailXml { get; set; }
        [XmlArray(Order = 1)] [XmlArrayItem("FaultMessage", IsNullable = false)] public FaultMessage[] FaultMessageList { get; set; }
    }

    [System.Serializable]
    [XmlType(Namespace = "http://schemas.microsoft.com/dynamics/2008/01/documents/Fault")]
    public partial class FaultMessage
    {
        /// <summary>
        /// Each fault entry is a pair of a code and its message text.
        /// </summary>
        [XmlElement(Order = 0)] public string Code { get; set; }
        [XmlElement(Order = 1)] public string Message { get; set; }
    }
}
