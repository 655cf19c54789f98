using System;
using System.CodeDom.Compiler;
using System.Xml;
using System.Xml.Serialization;

namespace Ecert.Onsite.Core.InspectionOrderService
{
    [GeneratedCode("System.Xml", "4.7.3056.0"), Serializable, XmlType(Namespace="http://tempuri.org/")]
    public enum DocumentInfoTransferMode
    {
        TransferInOne,
        TransferInPeaces
    }
}
