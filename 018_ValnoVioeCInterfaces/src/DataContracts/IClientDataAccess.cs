/*
 * WCF contract with a liveness check and one call that takes a client data object and returns an
 * error object.
 */
using System.ServiceModel;

namespace ValnoVio.eCInterfaces.DataContracts
{
    [ServiceContract(SessionMode = SessionMode.Allowed)]
    public interface IClientDataAccess
    {
        [OperationContract]
        bool IsAlive();

        [OperationContract]
        RemoteClientErrorObject ClientDataCall(RemoteClientDataObject remoteClientDataObject);
    }
}
