using System;
using System.CodeDom.Compiler;
using System.Xml;
using System.Xml.Serialization;

namespace Ecert.Onsite.Core.InspectionOrderService
{
    [GeneratedCode("System.Xml", "4.7.3056.0"), XmlType(Namespace="http://tempuri.org/"), Serializable]
    public enum HashingModeEnum
    {
        Standard,
        ToLower
    }
}
