/*
 * WCF contract with a liveness check and one transmission call that returns an error object.
 */
using System.ServiceModel;

namespace ValnoVio.eCInterfaces.DataContracts
{
    [ServiceContract(SessionMode = SessionMode.Allowed)]
    public interface ITransmission
    {
        [OperationContract]
        bool IsAlive();

        [OperationContract]
        RemoteTransmissionErrorObject TransmissionCall(RemoteTransmissionDataObject remoteTransmissionDataObject);
    }
}
