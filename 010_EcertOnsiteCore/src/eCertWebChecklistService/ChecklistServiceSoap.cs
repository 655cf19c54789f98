using System.CodeDom.Compiler;
using System.ServiceModel;
using System.Threading.Tasks;
namespace Ecert.Onsite.Core.eCertWebChecklistService
{
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), ServiceContract(ConfigurationName="eCertWebChecklistService.ChecklistServiceSoap")]
    public interface ChecklistServiceSoap
    {
        [OperationContract(Action="http://tempuri.org/GetKontrolleChecklisteLocksOfAllUsers", ReplyAction="*")]
        GetKontrolleChecklisteLocksOfAllUsersResponse GetKontrolleChecklisteLocksOfAllUsers(GetKontrolleChecklisteLocksOfAllUsersRequest request);
        [OperationContract(Action="http://tempuri.org/GetKontrolleChecklisteLocksOfAllUsers", ReplyAction="*")]
        Task<GetKontrolleChecklisteLocksOfAllUsersResponse> GetKontrolleChecklisteLocksOfAllUsersAsync(GetKontrolleChecklisteLocksOfAllUsersRequest request);
        [OperationContract(Action="http://tempuri.org/GetKonZertSammelauftragWhereUserIsEditingWeb", ReplyAction="*")]
        GetKonZertSammelauftragWhereUserIsEditingWebResponse GetKonZertSammelauftragWhereUserIsEditingWeb(GetKonZertSammelauftragWhereUserIsEditingWebRequest request);
        [OperationContract(Action="http://tempuri.org/GetKonZertSammelauftragWhereUserIsEditingWeb", ReplyAction="*")]
        Task<GetKonZertSammelauftragWhereUserIsEditingWebResponse> GetKonZertSammelauftragWhereUserIsEditingWebAsync(GetKonZertSammelauftragWhereUserIsEditingWebRequest request);
        [OperationContract(Action="http://tempuri.org/SendChecklistLocksToAllUsers", ReplyAction="*")]
        SendChecklistLocksToAllUsersResponse SendChecklistLocksToAllUsers(SendChecklistLocksToAllUsersRequest request);
        [OperationContract(Action="http://tempuri.org/SendChecklistLocksToAllUsers", ReplyAction="*")]
        Task<SendChecklistLocksToAllUsersResponse> SendChecklistLocksToAllUsersAsync(SendChecklistLocksToAllUsersRequest request);
        [OperationContract(Action="http://tempuri.org/IsAlive", ReplyAction="*")]
        bool IsAlive();
        [OperationContract(Action="http://tempuri.org/IsAlive", ReplyAction="*")]
        Task<bool> IsAliveAsync();
    }
}
