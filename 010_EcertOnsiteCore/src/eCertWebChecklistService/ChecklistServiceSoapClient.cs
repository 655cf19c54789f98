namespace Ecert.Onsite.Core.eCertWebChecklistService {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    public class SendChecklistLocksToAllUsersRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string secretKey;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public System.Guid pkKonZertSammelauftrag;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=2)]
        public System.Guid pkUser;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public Ecert.Onsite.Core.eCertWebChecklistService.ArrayOfGuid liPkKontrolleCheckliste;
        
        public SendChecklistLocksToAllUsersRequestBody() {
        }
        
        public SendChecklistLocksToAllUsersRequestBody(string secretKey, System.Guid pkKonZertSammelauftrag, System.Guid pkUser, Ecert.Onsite.Core.eCertWebChecklistService.ArrayOfGuid liPkKontrolleCheckliste) {
            this.secretKey = secretKey;
            this.pkKonZertSammelauftrag = pkKonZertSammelauftrag;
            this.pkUser = pkUser;
            this.liPkKontrolleCheckliste = liPkKontrolleCheckliste;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class ChecklistServiceSoapClient : System.ServiceModel.ClientBase<Ecert.Onsite.Core.eCertWebChecklistService.ChecklistServiceSoap>, Ecert.Onsite.Core.eCertWebChecklistService.ChecklistServiceSoap {
        
        public ChecklistServiceSoapClient() {
        }
        
        public ChecklistServiceSoapClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public ChecklistServiceSoapClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public ChecklistServiceSoapClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public ChecklistServiceSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Ecert.Onsite.Core.eCertWebChecklistService.GetKontrolleChecklisteLocksOfAllUsersResponse Ecert.Onsite.Core.eCertWebChecklistService.ChecklistServiceSoap.GetKontrolleChecklisteLocksOfAllUsers(Ecert.Onsite.Core.eCertWebChecklistService.GetKontrolleChecklisteLocksOfAllUsersRequest request) {
            return base.Channel.GetKontrolleChecklisteLocksOfAllUsers(request);
        }
        
        public Ecert.Onsite.Core.eCertWebChecklistService.ArrayOfGuid GetKontrolleChecklisteLocksOfAllUsers(string secretKey, System.Guid pkKonZertSammelauftrag) {
            Ecert.Onsite.Core.eCertWebChecklistService.GetKontrolleChecklisteLocksOfAllUsersRequest inValue = new Ecert.Onsite.Core.eCertWebChecklistService.GetKontrolleChecklisteLocksOfAllUsersRequest();
            inValue.Body = new Ecert.Onsite.Core.eCertWebChecklistService.GetKontrolleChecklisteLocksOfAllUsersRequestBody();
            inValue.Body.secretKey = secretKey;
            inValue.Body.pkKonZertSammelauftrag = pkKonZertSammelauftrag;
            Ecert.Onsite.Core.eCertWebChecklistService.GetKontrolleChecklisteLocksOfAllUsersResponse retVal = ((Ecert.Onsite.Core.eCertWebChecklistService.ChecklistServiceSoap)(this)).GetKontrolleChecklisteLocksOfAllUsers(inValue);
            return retVal.Body.GetKontrolleChecklisteLocksOfAllUsersResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<Ecert.Onsite.Core.eCertWebChecklistService.GetKontrolleChecklisteLocksOfAllUsersResponse> Ecert.Onsite.Core.eCertWebChecklistService.ChecklistServiceSoap.GetKontrolleChecklisteLocksOfAllUsersAsync(Ecert.Onsite.Core.eCertWebChecklistService.GetKontrolleChecklisteLocksOfAllUsersRequest request) {
            return base.Channel.GetKontrolleChecklisteLocksOfAllUsersAsync(request);
        }
        
        public System.Threading.Tasks.Task<Ecert.Onsite.Core.eCertWebChecklistService.GetKontrolleChecklisteLocksOfAllUsersResponse> GetKontrolleChecklisteLocksOfAllUsersAsync(string secretKey, System.Guid pkKonZertSammelauftrag) {
            Ecert.Onsite.Core.eCertWebChecklistService.GetKontrolleChecklisteLocksOfAllUsersRequest inValue = new Ecert.Onsite.Core.eCertWebChecklistService.GetKontrolleChecklisteLocksOfAllUsersRequest();
            inValue.Body = new Ecert.Onsite.Core.eCertWebChecklistService.GetKontrolleChecklisteLocksOfAllUsersRequestBody();
            inValue.Body.secretKey = secretKey;
            inValue.Body.pkKonZertSammelauftrag = pkKonZertSammelauftrag;
            return ((Ecert.Onsite.Core.eCertWebChecklistService.ChecklistServiceSoap)(this)).GetKontrolleChecklisteLocksOfAllUsersAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Ecert.Onsite.Core.eCertWebChecklistService.GetKonZertSammelauftragWhereUserIsEditingWebResponse Ecert.Onsite.Core.eCertWebChecklistService.ChecklistServiceSoap.GetKonZertSammelauftragWhereUserIsEditingWeb(Ecert.Onsite.Core.eCertWebChecklistService.GetKonZertSammelauftragWhereUserIsEditingWebRequest request) {
            return base.Channel.GetKonZertSammelauftragWhereUserIsEditingWeb(request);
        }
        
        public Ecert.Onsite.Core.eCertWebChecklistService.ArrayOfGuid GetKonZertSammelauftragWhereUserIsEditingWeb(string secretKey, System.Guid pkUser) {
            Ecert.Onsite.Core.eCertWebChecklistService.GetKonZertSammelauftragWhereUserIsEditingWebRequest inValue = new Ecert.Onsite.Core.eCertWebChecklistService.GetKonZertSammelauftragWhereUserIsEditingWebRequest();
            inValue.Body = new Ecert.Onsite.Core.eCertWebChecklistService.GetKonZertSammelauftragWhereUserIsEditingWebRequestBody();
            inValue.Body.secretKey = secretKey;
            inValue.Body.pkUser = pkUser;
            Ecert.Onsite.Core.eCertWebChecklistService.GetKonZertSammelauftragWhereUserIsEditingWebResponse retVal = ((Ecert.Onsite.Core.eCertWebChecklistService.ChecklistServiceSoap)(this)).GetKonZertSammelauftragWhereUserIsEditingWeb(inValue);
            return retVal.Body.GetKonZertSammelauftragWhereUserIsEditingWebResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<Ecert.Onsite.Core.eCertWebChecklistService.GetKonZertSammelauftragWhereUserIsEditingWebResponse> Ecert.Onsite.Core.eCertWebChecklistService.ChecklistServiceSoap.GetKonZertSammelauftragWhereUserIsEditingWebAsync(Ecert.Onsite.Core.eCertWebChecklistService.GetKonZertSammelauftragWhereUserIsEditingWebRequest request) {
            return base.Channel.GetKonZertSammelauftragWhereUserIsEditingWebAsync(request);
        }
        
        public System.Threading.Tasks.Task<Ecert.Onsite.Core.eCertWebChecklistService.GetKonZertSammelauftragWhereUserIsEditingWebResponse> GetKonZertSammelauftragWhereUserIsEditingWebAsync(string secretKey, System.Guid pkUser) {
            Ecert.Onsite.Core.eCertWebChecklistService.GetKonZertSammelauftragWhereUserIsEditingWebRequest inValue = new Ecert.Onsite.Core.eCertWebChecklistService.GetKonZertSammelauftragWhereUserIsEditingWebRequest();
            inValue.Body = new Ecert.Onsite.Core.eCertWebChecklistService.GetKonZertSammelauftragWhereUserIsEditingWebRequestBody();
            inValue.Body.secretKey = secretKey;
            inValue.Body.pkUser = pkUser;
            return ((Ecert.Onsite.Core.eCertWebChecklistService.ChecklistServiceSoap)(this)).GetKonZertSammelauftragWhereUserIsEditingWebAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Ecert.Onsite.Core.eCertWebChecklistService.SendChecklistLocksToAllUsersResponse Ecert.Onsite.Core.eCertWebChecklistService.ChecklistServiceSoap.SendChecklistLocksToAllUsers(Ecert.Onsite.Core.eCertWebChecklistService.SendChecklistLocksToAllUsersRequest request) {
            return base.Channel.SendChecklistLocksToAllUsers(request);
        }
        
        public void SendChecklistLocksToAllUsers(string secretKey, System.Guid pkKonZertSammelauftrag, System.Guid pkUser, Ecert.Onsite.Core.eCertWebChecklistService.ArrayOfGuid liPkKontrolleCheckliste) {
            Ecert.Onsite.Core.eCertWebChecklistService.SendChecklistLocksToAllUsersRequest inValue = new Ecert.Onsite.Core.eCertWebChecklistService.SendChecklistLocksToAllUsersRequest();
            inValue.Body = new Ecert.Onsite.Core.eCertWebChecklistService.SendChecklistLocksToAllUsersRequestBody();
            inValue.Body.secretKey = secretKey;
            inValue.Body.pkKonZertSammelauftrag = pkKonZertSammelauftrag;
            inValue.Body.pkUser = pkUser;
            inValue.Body.liPkKontrolleCheckliste = liPkKontrolleCheckliste;
            ((Ecert.Onsite.Core.eCertWebChecklistService.ChecklistServiceSoap)(this)).SendChecklistLocksToAllUsers(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<Ecert.Onsite.Core.eCertWebChecklistService.SendChecklistLocksToAllUsersResponse> Ecert.Onsite.Core.eCertWebChecklistService.ChecklistServiceSoap.SendChecklistLocksToAllUsersAsync(Ecert.Onsite.Core.eCertWebChecklistService.SendChecklistLocksToAllUsersRequest request) {
            return base.Channel.SendChecklistLocksToAllUsersAsync(request);
        }
        
        public System.Threading.Tasks.Task<Ecert.Onsite.Core.eCertWebChecklistService.SendChecklistLocksToAllUsersResponse> SendChecklistLocksToAllUsersAsync(string secretKey, System.Guid pkKonZertSammelauftrag, System.Guid pkUser, Ecert.Onsite.Core.eCertWebChecklistService.ArrayOfGuid liPkKontrolleCheckliste) {
            Ecert.Onsite.Core.eCertWebChecklistService.SendChecklistLocksToAllUsersRequest inValue = new Ecert.Onsite.Core.eCertWebChecklistService.SendChecklistLocksToAllUsersRequest();
            inValue.Body = new Ecert.Onsite.Core.eCertWebChecklistService.SendChecklistLocksToAllUsersRequestBody();
            inValue.Body.secretKey = secretKey;
            inValue.Body.pkKonZertSammelauftrag = pkKonZertSammelauftrag;
            inValue.Body.pkUser = pkUser;
            inValue.Body.liPkKontrolleCheckliste = liPkKontrolleCheckliste;
            return ((Ecert.Onsite.Core.eCertWebChecklistService.ChecklistServiceSoap)(this)).SendChecklistLocksToAllUsersAsync(inValue);
        }
        
        public bool IsAlive() {
            return base.Channel.IsAlive();
        }
        
        public System.Threading.Tasks.Task<bool> IsAliveAsync() {
            return base.Channel.IsAliveAsync();
        }
    }
}
