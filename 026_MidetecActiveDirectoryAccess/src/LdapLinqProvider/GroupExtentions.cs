using ValnoVio.eCInterfaces.DataContracts;

namespace Midetec.ActiveDirectoryAccess.LdapLinqProvider
{
    using System.Linq.Expressions;

    /// <summary>
    /// The group extentions.
    /// </summary>
    public static class GroupExtentions
    {
        /// <summary>
        /// The add user.
        /// </summary>
        /// <param name="group">
        /// The group.
        /// </param>
        /// <param name="user">
        /// The user.
        /// </param>
        public static void AddUser(this Group group, User user)
        {
        }

        /// <summary>
        /// The remove user.
        /// </summary>
        /// <param name="group">
        /// The group.
        /// </param>
        /// <param name="user">
        /// The user.
        /// </param>
        public static void RemoveUser(this Group group, User user)
        {
        }
    }
}
