/*
 * Forwards each IActiveDirectoryAccess member to the instance passed to the constructor, with its
 * arguments and result unchanged. It adds no logic, caching or error handling of its own, so any
 * exception from the wrapped instance reaches the caller as it is. The only state is that one
 * reference, which all members share, and ToString also goes through it.
 */
using ValnoVio.eCInterfaces.DataContracts;
using System.Collections.Generic;

namespace Midetec.ActiveDirectoryAccessClient
{
    /// <summary>
    /// Wraps the WCF channel to the AD access service (see ActiveDirectoryAccessClient.CreateServiceObject):
    /// every call goes to the service in the session the channel holds, so the domain set with
    /// SetDomain stays in force on the service side.
    /// </summary>
    public class ActiveDirectoryAccessServiceDecorator : IActiveDirectoryAccess
    {
        /// <summary>
        /// Set once in the constructor and never replaced; every member, ToString included, calls
        /// through it.
        /// </summary>
        private readonly IActiveDirectoryAccess iActiveDirectoryAccess;

        /// <summary>
        /// No null check is made here; a null argument only shows up as a NullReferenceException at
        /// the first forwarded call.
        /// </summary>
        public ActiveDirectoryAccessServiceDecorator(IActiveDirectoryAccess iActiveDirectoryAccess)
        {
            this.iActiveDirectoryAccess = iActiveDirectoryAccess;
        }

        public bool IsAlive()
        {
            return this.iActiveDirectoryAccess.IsAlive();
        }

        /// <summary>
        /// Returns nothing, so a caller can read back the domain now in use only through GetDomain.
        /// </summary>
        public void SetDomain(Domain domain)
        {
            this.iActiveDirectoryAccess.SetDomain(domain);
        }

        public Domain GetDomain()
        {
            return this.iActiveDirectoryAccess.GetDomain();
        }

        public bool CreateUserAccount(User user)
        {
            return this.iActiveDirectoryAccess.CreateUserAccount(user);
        }

        public bool SaveUserAccount(User user)
        {
            return this.iActiveDirectoryAccess.SaveUserAccount(user);
        }

        public bool DeleteUserAccount(User user)
        {
            return this.iActiveDirectoryAccess.DeleteUserAccount(user);
        }

        /// <summary>
        /// checkWholeDomain is handed on untouched; what it changes is decided by the wrapped
        /// instance.
        /// </summary>
        public User GetUserAccount(string userDn, bool checkWholeDomain)
        {
            return this.iActiveDirectoryAccess.GetUserAccount(userDn, checkWholeDomain);
        }

        public List<User> GetUserAccounts(bool checkWholeDomain)
        {
            return this.iActiveDirectoryAccess.GetUserAccounts(checkWholeDomain);
        }

        /// <summary>
        /// Unlike GetUserAccounts, this returns a string, which the wrapped instance passes back as
        /// it is.
        /// </summary>
        public string TryGetUserAccounts()
        {
            return this.iActiveDirectoryAccess.TryGetUserAccounts();
        }

        public bool UserToGroup(User user, Group group)
        {
            return this.iActiveDirectoryAccess.UserToGroup(user, group);
        }

        public bool UserRemoveGroup(User user, Group group)
        {
            return this.iActiveDirectoryAccess.UserRemoveGroup(user, group);
        }

        public bool Login(User user)
        {
            return this.iActiveDirectoryAccess.Login(user);
        }

        public TryLoginResult TryLogin(User user)
        {
            return this.iActiveDirectoryAccess.TryLogin(user);
        }

        /// <summary>
        /// The password goes to the wrapped instance as a plain string argument, and its
        /// TryResetPasswordResult comes back unchanged.
        /// </summary>
        public TryResetPasswordResult SetPassword(User user, string password)
        {
            return this.iActiveDirectoryAccess.SetPassword(user, password);
        }

        public bool SetUserActive(User user)
        {
            return this.iActiveDirectoryAccess.SetUserActive(user);
        }

        public bool SetUserInactive(User user)
        {
            return this.iActiveDirectoryAccess.SetUserInactive(user);
        }

        public bool CheckUserActive(string userDn)
        {
            return this.iActiveDirectoryAccess.CheckUserActive(userDn);
        }

        public bool CheckDomainForUser(string userDn, bool checkWholeDomain)
        {
            return this.iActiveDirectoryAccess.CheckDomainForUser(userDn, checkWholeDomain);
        }

        public bool CheckDomain()
        {
            return this.iActiveDirectoryAccess.CheckDomain();
        }

        public bool CheckDomainPath()
        {
            return this.iActiveDirectoryAccess.CheckDomainPath();
        }

        public string GetDomainInformation()
        {
            return this.iActiveDirectoryAccess.GetDomainInformation();
        }

        public string GetDomainPathInformation()
        {
            return this.iActiveDirectoryAccess.GetDomainPathInformation();
        }

        public string GetLdapAccessorInformation()
        {
            return this.iActiveDirectoryAccess.GetLdapAccessorInformation();
        }

        /// <summary>
        /// The accessor text of the service's domain, as LocalActiveDirectoryAccess.ToString gives it
        /// in local mode (ActiveDirectoryAccessClient.ToString reads it).
        /// </summary>
        public override string ToString()
        {
            // Calls the wrapped instance every time ToString runs, so when that instance is a
            // service channel, even logging this object or showing it in a debugger makes a
            // service call; the text matches what GetLdapAccessorInformation returns.
            return this.iActiveDirectoryAccess.GetLdapAccessorInformation();
        }
    }
}
