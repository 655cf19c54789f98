/*
 * Checks a user's Active Directory login and resets a user's password, each time building a new
 * ActiveDirectoryAccessClient from the domain name carried on the user. If that constructor throws
 * DomainNotreachableException, the login check returns false and the reset returns NotReachable.
 * The backend operation runs only after CheckDomainForUser finds the user's name in the domain. It
 * searches the whole domain when the loaded domain's AllowUserAuthenticationInWholeDomain is set.
 * After a successful construction, the login check copies the client's address, domain and access
 * mode into this object's properties.
 */
using Midetec.ActiveDirectoryAccess;
using ValnoVio.eCInterfaces.DataContracts;
using System;

namespace Midetec.ActiveDirectoryAccessClient
{
    public class AccessActiveDirectoy
    {
        /// <summary>
        /// Assigned by CheckAnmeldungActiveDirectory from the client it built, and null until then.
        /// In local mode the copied address is null, because only the client's service path assigns
        /// one.
        /// </summary>
        public Uri Address_ { get; private set; }
        public Domain Domain_ { get; private set; }
        public ActiveDirectoryAccessMode ActiveDirectoryAccessMode_ { get; private set; }

        public AccessActiveDirectoy()
        {            
        }

        public bool CheckAnmeldungActiveDirectory(User user)
        {                       
            ActiveDirectoryAccessClient activeDirectoryAccessClient = null;
            bool domainIsReachable = false;
            try
            {
                activeDirectoryAccessClient = new ActiveDirectoryAccessClient(user.Domain);
                domainIsReachable = true;

                Address_ = activeDirectoryAccessClient.Address;
                Domain_ = activeDirectoryAccessClient.Domain;
                this.ActiveDirectoryAccessMode_ = activeDirectoryAccessClient.ActiveDirectoryAccessMode_;                
            }
            catch (DomainNotreachableException)
            {
                domainIsReachable = false;
                if (activeDirectoryAccessClient != null && activeDirectoryAccessClient.Address != null)
                {
                    this.Address_ = activeDirectoryAccessClient.Address;
                }
                if (activeDirectoryAccessClient != null && activeDirectoryAccessClient.Domain != null)
                {
                    this.Domain_ = activeDirectoryAccessClient.Domain;
                }
                if (activeDirectoryAccessClient != null)
                {
                    this.ActiveDirectoryAccessMode_ = activeDirectoryAccessClient.ActiveDirectoryAccessMode_;
                }                
            }

            // The short-circuit keeps the client from being used when construction failed. A user
            // not found in the domain also yields false, without any login attempt.
            if (domainIsReachable && activeDirectoryAccessClient.CheckDomainForUser(user.Name, activeDirectoryAccessClient.Domain.AllowUserAuthenticationInWholeDomain))
            {
                return activeDirectoryAccessClient.Login(user);
            }
            else
            {
                return false;
            }
        }

        public TryResetPasswordResult ResetLoginPasswordActiveDirectory(User user, string password)
        {
            ActiveDirectoryAccessClient activeDirectoryAccessClient = null;
            bool domainIsReachable = false;
            try
            {
                activeDirectoryAccessClient = new ActiveDirectoryAccessClient(user.Domain);
                domainIsReachable = true;
            }
            catch (DomainNotreachableException)
            {
                domainIsReachable = false;
            }

            // NotReachable is returned both when the domain could not be reached and when the user
            // is not found in it, so a caller cannot tell these two cases apart.
            if (domainIsReachable && activeDirectoryAccessClient.CheckDomainForUser(user.Name, activeDirectoryAccessClient.Domain.AllowUserAuthenticationInWholeDomain))
            {
                return activeDirectoryAccessClient.SetPassword(user, password);
            }
            else
            {                
                return TryResetPasswordResult.NotReachable;
            }        
        }     
    }
}
