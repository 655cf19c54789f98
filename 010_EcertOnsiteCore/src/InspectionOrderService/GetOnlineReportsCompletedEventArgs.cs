using System.CodeDom.Compiler;
using System.Web.Services.Protocols;

namespace Ecert.Onsite.Core.InspectionOrderService
{
    [GeneratedCode("System.Web.Services", "4.7.3056.0")]
    public delegate void GetOnlineReportsCompletedEventHandler(object sender, GetOnlineReportsCompletedEventArgs e);
}
