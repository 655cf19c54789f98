/*
 * WCF contract with a liveness check and two calls, a plain one and a select variant, each
 * returning its own error object type.
 */
using System.ServiceModel;

namespace ValnoVio.eCInterfaces.DataContracts
{
    [ServiceContract(SessionMode = SessionMode.Allowed)]
    public interface IRestCall
    {
        [OperationContract]
        bool IsAlive();

        [OperationContract]
        RestClientErrorObject Call(RestClientDataObject restClientDataObject);

        [OperationContract]
        RestClientSelectErrorObject CallSelect(RestClientDataSelectObject restClientDataSelectObject);
    }
}
