namespace Ecert.Onsite.Core.eCertWebChecklistService {
    using System.Runtime.Serialization;
    using System;
    
    // Message and data types of the eCertWeb ChecklistService contract (ChecklistServiceSoap), in the
    // form svcutil gives them: wrapped SOAP messages in the namespace http://tempuri.org/.
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Runtime.Serialization.CollectionDataContractAttribute(Name="ArrayOfGuid", Namespace="http://tempuri.org/", ItemName="guid")]
    [System.SerializableAttribute()]
    public class ArrayOfGuid : System.Collections.Generic.List<System.Guid> {
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class GetKontrolleChecklisteLocksOfAllUsersRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetKontrolleChecklisteLocksOfAllUsers", Namespace="http://tempuri.org/", Order=0)]
        public Ecert.Onsite.Core.eCertWebChecklistService.GetKontrolleChecklisteLocksOfAllUsersRequestBody Body;
        
        public GetKontrolleChecklisteLocksOfAllUsersRequest() {
        }
        
        public GetKontrolleChecklisteLocksOfAllUsersRequest(Ecert.Onsite.Core.eCertWebChecklistService.GetKontrolleChecklisteLocksOfAllUsersRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    public class GetKontrolleChecklisteLocksOfAllUsersRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string secretKey;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public System.Guid pkKonZertSammelauftrag;
        
        public GetKontrolleChecklisteLocksOfAllUsersRequestBody() {
        }
        
        public GetKontrolleChecklisteLocksOfAllUsersRequestBody(string secretKey, System.Guid pkKonZertSammelauftrag) {
            this.secretKey = secretKey;
            this.pkKonZertSammelauftrag = pkKonZertSammelauftrag;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class GetKontrolleChecklisteLocksOfAllUsersResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetKontrolleChecklisteLocksOfAllUsersResponse", Namespace="http://tempuri.org/", Order=0)]
        public Ecert.Onsite.Core.eCertWebChecklistService.GetKontrolleChecklisteLocksOfAllUsersResponseBody Body;
        
        public GetKontrolleChecklisteLocksOfAllUsersResponse() {
        }
        
        public GetKontrolleChecklisteLocksOfAllUsersResponse(Ecert.Onsite.Core.eCertWebChecklistService.GetKontrolleChecklisteLocksOfAllUsersResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    public class GetKontrolleChecklisteLocksOfAllUsersResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public Ecert.Onsite.Core.eCertWebChecklistService.ArrayOfGuid GetKontrolleChecklisteLocksOfAllUsersResult;
        
        public GetKontrolleChecklisteLocksOfAllUsersResponseBody() {
        }
        
        public GetKontrolleChecklisteLocksOfAllUsersResponseBody(Ecert.Onsite.Core.eCertWebChecklistService.ArrayOfGuid GetKontrolleChecklisteLocksOfAllUsersResult) {
            this.GetKontrolleChecklisteLocksOfAllUsersResult = GetKontrolleChecklisteLocksOfAllUsersResult;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class GetKonZertSammelauftragWhereUserIsEditingWebRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetKonZertSammelauftragWhereUserIsEditingWeb", Namespace="http://tempuri.org/", Order=0)]
        public Ecert.Onsite.Core.eCertWebChecklistService.GetKonZertSammelauftragWhereUserIsEditingWebRequestBody Body;
        
        public GetKonZertSammelauftragWhereUserIsEditingWebRequest() {
        }
        
        public GetKonZertSammelauftragWhereUserIsEditingWebRequest(Ecert.Onsite.Core.eCertWebChecklistService.GetKonZertSammelauftragWhereUserIsEditingWebRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    public class GetKonZertSammelauftragWhereUserIsEditingWebRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string secretKey;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public System.Guid pkUser;
        
        public GetKonZertSammelauftragWhereUserIsEditingWebRequestBody() {
        }
        
        public GetKonZertSammelauftragWhereUserIsEditingWebRequestBody(string secretKey, System.Guid pkUser) {
            this.secretKey = secretKey;
            this.pkUser = pkUser;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class GetKonZertSammelauftragWhereUserIsEditingWebResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetKonZertSammelauftragWhereUserIsEditingWebResponse", Namespace="http://tempuri.org/", Order=0)]
        public Ecert.Onsite.Core.eCertWebChecklistService.GetKonZertSammelauftragWhereUserIsEditingWebResponseBody Body;
        
        public GetKonZertSammelauftragWhereUserIsEditingWebResponse() {
        }
        
        public GetKonZertSammelauftragWhereUserIsEditingWebResponse(Ecert.Onsite.Core.eCertWebChecklistService.GetKonZertSammelauftragWhereUserIsEditingWebResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    public class GetKonZertSammelauftragWhereUserIsEditingWebResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public Ecert.Onsite.Core.eCertWebChecklistService.ArrayOfGuid GetKonZertSammelauftragWhereUserIsEditingWebResult;
        
        public GetKonZertSammelauftragWhereUserIsEditingWebResponseBody() {
        }
        
        public GetKonZertSammelauftragWhereUserIsEditingWebResponseBody(Ecert.Onsite.Core.eCertWebChecklistService.ArrayOfGuid GetKonZertSammelauftragWhereUserIsEditingWebResult) {
            this.GetKonZertSammelauftragWhereUserIsEditingWebResult = GetKonZertSammelauftragWhereUserIsEditingWebResult;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class SendChecklistLocksToAllUsersRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="SendChecklistLocksToAllUsers", Namespace="http://tempuri.org/", Order=0)]
        public Ecert.Onsite.Core.eCertWebChecklistService.SendChecklistLocksToAllUsersRequestBody Body;
        
        public SendChecklistLocksToAllUsersRequest() {
        }
        
        public SendChecklistLocksToAllUsersRequest(Ecert.Onsite.Core.eCertWebChecklistService.SendChecklistLocksToAllUsersRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class SendChecklistLocksToAllUsersResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="SendChecklistLocksToAllUsersResponse", Namespace="http://tempuri.org/", Order=0)]
        public Ecert.Onsite.Core.eCertWebChecklistService.SendChecklistLocksToAllUsersResponseBody Body;
        
        public SendChecklistLocksToAllUsersResponse() {
        }
        
        public SendChecklistLocksToAllUsersResponse(Ecert.Onsite.Core.eCertWebChecklistService.SendChecklistLocksToAllUsersResponseBody Body) {
            this.Body = Body;
        }
    }
    
    // The operation returns nothing, so its response body has no members.
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute()]
    public class SendChecklistLocksToAllUsersResponseBody {
        
        public SendChecklistLocksToAllUsersResponseBody() {
        }
    }
}
