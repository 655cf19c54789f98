using ValnoVio.eCInterfaces.DataContracts;

namespace Midetec.ActiveDirectoryAccess
{
    /// <summary>
    /// Creates the directory access for a domain: in process (LocalActiveDirectoryAccessFactory) or
    /// as the service class (RemoteActiveDirectoryAccessFactory).
    /// </summary>
    public abstract class ActiveDirectoryAccessFactory
    {
        public abstract IActiveDirectoryAccess Create(Domain domain);
    }
}
