using System.ServiceModel;

namespace Midetec.ActiveDirectoryAccess
{
    /// <summary>
    /// The class the host service ("eCertHostService") offers as ActiveDirectoryAccessService. One
    /// instance per session, so the domain given by SetDomain holds for the session's later calls;
    /// the work is done by the local access.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession)]
    public class ActiveDirectoryAccessService : LocalActiveDirectoryAccess
    {
    }
}
