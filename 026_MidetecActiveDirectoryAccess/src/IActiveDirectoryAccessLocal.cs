using ValnoVio.eCInterfaces.DataContracts;

namespace Midetec.ActiveDirectoryAccess
{
    /// <summary>
    /// The directory access that works in this process on System.DirectoryServices (no service
    /// in between).
    /// </summary>
    public interface IActiveDirectoryAccessLocal : IActiveDirectoryAccess
    {
    }
}
