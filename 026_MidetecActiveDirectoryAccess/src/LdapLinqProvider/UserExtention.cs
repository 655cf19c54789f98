using System.Linq;

namespace Midetec.ActiveDirectoryAccess.LdapLinqProvider
{
    /// <summary>
    /// adds several methods to user object.
    /// </summary>
    public static class UserExtention
    {
        /// <summary>
        /// adds the user to a group.
        /// </summary>
        /// <param name="user"></param>
        /// <param name="groupDn"></param>
        public static void AddToGroup(this ValnoVio.eCInterfaces.DataContracts.User user, string groupDn)
        {
        }

        /// <summary>
        /// removes a user from a group.
        /// </summary>
        /// <param name="user"></param>
        /// <param name="groupDn"></param>
        public static void RemoveFromGroup(this ValnoVio.eCInterfaces.DataContracts.User user, string groupDn)
        {
        }
    }
}
