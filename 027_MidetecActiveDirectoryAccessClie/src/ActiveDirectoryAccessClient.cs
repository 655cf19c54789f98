/*
 * Wraps one IActiveDirectoryAccess backend and forwards each interface call to it, so callers get
 * the same operations whether the directory is reached through a remote service or locally. An
 * access mode chooses the backend. Service builds a WCF channel over WSHttpBinding to a configured
 * address, wraps it in ActiveDirectoryAccessServiceDecorator and hands it the domain, while Local
 * asks LocalActiveDirectoryAccessFactory for an implementation bound to the domain. The domain and
 * mode either come from the caller or are read from ActiveDirectoryAccessConfiguration by domain
 * name. Changing the mode later rebuilds the backend from the current domain, while changing the
 * domain only pushes it to the existing backend.
 */
using Midetec.ActiveDirectoryAccess;
using ValnoVio.eCInterfaces.DataContracts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace Midetec.ActiveDirectoryAccessClient
{
    /// <summary>
    /// When an instance is hosted by WCF, PerSession gives each client session its own instance,
    /// and Single concurrency lets only one call run on that instance at a time.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, ConcurrencyMode = ConcurrencyMode.Single)]
    public class ActiveDirectoryAccessClient : IActiveDirectoryAccess
    {
        /// <summary>
        /// The backend that the forwarding methods call: the decorated service channel in Service
        /// mode, or the factory's object in Local mode. It stays null when the mode matches neither
        /// branch.
        /// </summary>
        protected IActiveDirectoryAccess iActiveDirectoryAccess;

        /// <summary>
        /// Each constructor overwrites this default, assigning the mode either from its argument or
        /// from configuration.
        /// </summary>
        private ActiveDirectoryAccessMode activeDirectoryAccessMode = ActiveDirectoryAccessMode.Service;

        public ActiveDirectoryAccessMode ActiveDirectoryAccessMode_
        {
            get
            {
                return this.activeDirectoryAccessMode;
            }

            // Assigning a mode replaces the backend rather than adjusting it. The new mode is
            // stored first, so in Service mode a DomainNotreachableException from opening the
            // channel comes after the mode has already changed. The address is refreshed only on
            // the Service path, so after switching to Local it still holds the earlier service
            // address.
            set
            {
                this.activeDirectoryAccessMode = value;
                if (this.activeDirectoryAccessMode == ActiveDirectoryAccessMode.Service)
                {
                    this.CreateServiceObject(this.domain);

                }
                else if (this.activeDirectoryAccessMode == ActiveDirectoryAccessMode.Local)
                {
                    LocalActiveDirectoryAccessFactory localActiveDirectoryAccessFactory = new LocalActiveDirectoryAccessFactory();
                    this.iActiveDirectoryAccess = localActiveDirectoryAccessFactory.Create(this.domain);
                }
            }
        }

        /// <summary>
        /// Gets or sets the domain.
        /// </summary>
        /// <value>The domain.</value>
        public Domain Domain
        {
            get
            {
                return this.domain;
            }

            // Needs an existing backend, because the new domain is passed straight to it; in
            // Service mode it goes through the decorator. The backend is not rebuilt, so the
            // service address and mode stay as they were.
            set
            {
                this.domain = value;
                this.iActiveDirectoryAccess.SetDomain(this.domain);
            }
        }

        private string ACTIVEDIRECTORYACCESS = "/ActiveDirectoryAccessService";
        private Domain domain;
        /// <summary>
        /// Assigned only by CreateServiceObject or the Address setter, so it stays null for a
        /// client built in Local mode.
        /// </summary>
        private Uri address;

        public Uri Address
        {
            get { return this.address; }
            set { this.address = value; }
        }

        /// <summary>
        /// Uses the given domain as is, without reading configuration. The mode decides which
        /// backend is built, and Service mode throws DomainNotreachableException if the service
        /// does not answer.
        /// </summary>
        public ActiveDirectoryAccessClient(ActiveDirectoryAccessMode activeDirectoryAccessMode, Domain domain)
        {
            this.activeDirectoryAccessMode = activeDirectoryAccessMode;
            this.domain = domain;
            if (activeDirectoryAccessMode == ActiveDirectoryAccessMode.Service)
            {
                this.CreateServiceObject(domain);
            }
            else if (activeDirectoryAccessMode == ActiveDirectoryAccessMode.Local)
            {
                LocalActiveDirectoryAccessFactory localActiveDirectoryAccessFactory = new LocalActiveDirectoryAccessFactory();
                this.iActiveDirectoryAccess = localActiveDirectoryAccessFactory.Create(domain);
            }            
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ActiveDirectoryAccessClient" /> class.
        /// </summary>
        /// <param name="activeDirectoryAccessMode">The active directory access mode.</param>
        /// <param name="domainName">Name of the domain.</param>
        public ActiveDirectoryAccessClient(ActiveDirectoryAccessMode activeDirectoryAccessMode, string domainName)
        {
            this.activeDirectoryAccessMode = activeDirectoryAccessMode;
            this.domain = LoadDomain(domainName);
            if (activeDirectoryAccessMode == ActiveDirectoryAccessMode.Service)
            {
                this.CreateServiceObject(domain);
            }
            else if (activeDirectoryAccessMode == ActiveDirectoryAccessMode.Local)
            {
                LocalActiveDirectoryAccessFactory localActiveDirectoryAccessFactory = new LocalActiveDirectoryAccessFactory();
                this.iActiveDirectoryAccess = localActiveDirectoryAccessFactory.Create(domain);
            }
        }

        /// <summary>
        /// Reads both the domain and the mode from the configuration for domainName. Each of the
        /// two helpers creates its own ActiveDirectoryAccessConfiguration, so the configuration is
        /// read twice. AccessActiveDirectoy uses this constructor.
        /// </summary>
        public ActiveDirectoryAccessClient(string domainName)
        {
            this.domain = LoadDomain(domainName);
            this.activeDirectoryAccessMode = LoadActiveDirectoryAccessMode(domainName);
            if (activeDirectoryAccessMode == ActiveDirectoryAccessMode.Service)
            {
                this.CreateServiceObject(domain);
            }
            else if (activeDirectoryAccessMode == ActiveDirectoryAccessMode.Local)
            {
                LocalActiveDirectoryAccessFactory localActiveDirectoryAccessFactory = new LocalActiveDirectoryAccessFactory();
                this.iActiveDirectoryAccess = localActiveDirectoryAccessFactory.Create(domain);
            }
        }

        /// <summary>
        /// Copies seven LDAP settings from the configuration into a new Domain, including the bind
        /// username and password. No value is checked, so empty settings pass through unchanged.
        /// </summary>
        private static Domain LoadDomain(string domainName)
        {
            Domain newDomain = new Domain();
            ActiveDirectoryAccess.ActiveDirectoryAccessConfiguration activeDirectoryAccessConfiguration = new ActiveDirectoryAccess.ActiveDirectoryAccessConfiguration(domainName);

            newDomain.DomainName = activeDirectoryAccessConfiguration.LdapInformation.DomainName;
            newDomain.DomainController = activeDirectoryAccessConfiguration.LdapInformation.DomainController;
            newDomain.DomainOrganisationUnitPath = activeDirectoryAccessConfiguration.LdapInformation.DomainOrganisationUnitPath;
            newDomain.UseDomainControllerAndDomainNameForLdapAccess = activeDirectoryAccessConfiguration.LdapInformation.UseDomainControllerAndDomainNameForLdapAccess;
            newDomain.AllowUserAuthenticationInWholeDomain = activeDirectoryAccessConfiguration.LdapInformation.AllowUserAuthenticationInWholeDomain;
            newDomain.Username = activeDirectoryAccessConfiguration.LdapInformation.Username;
            newDomain.Password = activeDirectoryAccessConfiguration.LdapInformation.Password;

            return newDomain;
        }

        /// <summary>
        /// Only an AccessViaService value equal to true selects Service; every other value selects
        /// Local.
        /// </summary>
        private static ActiveDirectoryAccessMode LoadActiveDirectoryAccessMode(string domainName)
        {
            Domain newDomain = new Domain();
            ActiveDirectoryAccess.ActiveDirectoryAccessConfiguration activeDirectoryAccessConfiguration = new ActiveDirectoryAccess.ActiveDirectoryAccessConfiguration(domainName);
            if (activeDirectoryAccessConfiguration.LdapInformation.AccessViaService == true)
            {
                return ActiveDirectoryAccessMode.Service;
            }
            else
            {
                return ActiveDirectoryAccessMode.Local;
            }
        }

        /// <summary>
        /// Creates the service object.
        /// </summary>
        /// <param name="domain">The domain.</param>
        /// <exception cref="System.Exception"></exception>
        private void CreateServiceObject(Domain domain)
        {
            // The base address is loaded and stored before the try block. A failure while loading
            // it therefore propagates as it is, not as DomainNotreachableException, and if a later
            // step fails the field already holds the new address.
            LoadServiceConfiguration loadServiceConfiguration = new LoadServiceConfiguration();
            address = loadServiceConfiguration.Load();
            WSHttpBinding wsHttpBinding = new System.ServiceModel.WSHttpBinding();
            // Accepts replies of up to 6553600 bytes (6553600 / 1048576 = 6.25 MiB). The binding
            // uses no transport or message security and turns on reliable sessions. Opening,
            // sending and closing may each take up to ten minutes before timing out.
            wsHttpBinding.MaxReceivedMessageSize = 6553600;
            wsHttpBinding.Security.Mode = SecurityMode.None;
            wsHttpBinding.ReliableSession.Enabled = true;
            wsHttpBinding.CloseTimeout = new TimeSpan(0, 10, 0);
            wsHttpBinding.OpenTimeout = new TimeSpan(0, 10, 0);
            wsHttpBinding.SendTimeout = new TimeSpan(0, 10, 0);

            EndpointAddress endpointAddress = new EndpointAddress(this.address + ACTIVEDIRECTORYACCESS);
            try
            {
                ChannelFactory<IActiveDirectoryAccess> channelFactory = new ChannelFactory<IActiveDirectoryAccess>(wsHttpBinding, endpointAddress);
                // The raw proxy is stored in the field before the liveness call. The Faulted
                // handler is attached through the proxy's IChannel view.
                this.iActiveDirectoryAccess = channelFactory.CreateChannel();
                ((IChannel)this.iActiveDirectoryAccess).Faulted += Channel_Faulted;

                // IsAlive is a real call to the service, so an endpoint that is down or wrong
                // throws here, possibly only after the ten-minute open or send timeout. The catch
                // below turns that exception into DomainNotreachableException.
                bool isAlive = this.iActiveDirectoryAccess.IsAlive();

                // Later operations go through the decorator, which receives the domain once here.
                // Storing the decorator is the last step in the try block, so it becomes the
                // backend only after the liveness call and SetDomain have both succeeded.
                ActiveDirectoryAccessServiceDecorator aDAS = new ActiveDirectoryAccessServiceDecorator(iActiveDirectoryAccess);
                aDAS.SetDomain(domain);

                this.iActiveDirectoryAccess = aDAS;
            }
            catch (Exception exception)
            {
                // The callers (AccessActiveDirectoy, 019's PasswortAendern) catch this when the service is not reachable.
                throw new DomainNotreachableException(exception);
            }            
        }

        /// <summary>
        /// Used to detected if an error occurs in communication between client and service
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void Channel_Faulted(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// CheckConnection from Service
        /// </summary>      
        public bool IsAlive()
        {
            // In Service mode this travels through the decorator to the service on every call, so
            // it reflects the service at call time rather than at construction. In Local mode it
            // asks the local implementation.
            return this.iActiveDirectoryAccess.IsAlive();
        }

        /// <summary>
        /// Sets the domain.
        /// </summary>
        /// <param name="domain">The domain.</param>
        public virtual void SetDomain(Domain domain)
        {
            // Changes the domain on the backend only. Unlike the Domain property setter, it leaves
            // this client's domain field unchanged, so Domain can afterwards report a different
            // domain than the one the backend uses.
            this.iActiveDirectoryAccess.SetDomain(domain);
        }

        /// <summary>
        /// Gets the domain.
        /// </summary>
        /// <returns></returns>
        public virtual Domain GetDomain()
        {
            // Asks the backend, so the result can differ from the Domain property, which returns
            // the field held by this client.
            return iActiveDirectoryAccess.GetDomain();
        }

        /// <summary>
        /// Creates the user account.
        /// </summary>
        /// <param name="user">The user.</param>
        /// <returns></returns>
        /// <exception cref="System.Exception"></exception>
        public virtual bool CreateUserAccount(User user)
        {
            try
            {
                // Like each forwarding method below, this catches any exception from the backend
                // and throws the same exception object again. Callers therefore see the backend's
                // own exception type, for example a WCF communication exception in Service mode.
                return this.iActiveDirectoryAccess.CreateUserAccount(user);
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        /// <summary>
        /// Saves the user account.
        /// </summary>
        /// <param name="user">The user.</param>
        /// <returns></returns>
        /// <exception cref="System.Exception"></exception>
        public virtual bool SaveUserAccount(User user)
        {
            try
            {
                return this.iActiveDirectoryAccess.SaveUserAccount(user);
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        /// <summary>
        /// Deletes the user account.
        /// </summary>
        /// <param name="user">The user.</param>
        /// <returns></returns>
        /// <exception cref="System.Exception"></exception>
        public virtual bool DeleteUserAccount(User user)
        {
            try
            {
                return this.iActiveDirectoryAccess.DeleteUserAccount(user);
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        /// <summary>
        /// Gets the user account.
        /// </summary>
        /// <param name="userDn">The user dn.</param>
        /// <param name="checkWholeDomain">if set to <c>true</c> [check whole domain].</param>
        /// <returns></returns>
        /// <exception cref="System.Exception"></exception>
        public virtual User GetUserAccount(string userDn, bool checkWholeDomain = false)
        {
            try
            {
                // The flag is passed through unchanged; callers that omit it send false.
                return this.iActiveDirectoryAccess.GetUserAccount(userDn, checkWholeDomain);
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        /// <summary>
        /// Gets the user accounts.
        /// </summary>
        /// <param name="checkWholeDomain">if set to <c>true</c> [check whole domain].</param>
        /// <returns></returns>
        /// <exception cref="System.Exception"></exception>
        public virtual List<User> GetUserAccounts(bool checkWholeDomain = false)
        {
            try
            {
                // Returns whatever list the backend produces; this wrapper neither copies nor
                // filters it.
                return this.iActiveDirectoryAccess.GetUserAccounts(checkWholeDomain);
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        /// <summary>
        /// Tries the get user accounts.
        /// </summary>
        /// <returns></returns>
        /// <exception cref="System.Exception"></exception>
        public virtual string TryGetUserAccounts()
        {
            try
            {
                return this.iActiveDirectoryAccess.TryGetUserAccounts();
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        /// <summary>
        /// Users the remove group.
        /// </summary>
        /// <param name="user">The user.</param>
        /// <param name="group">The group.</param>
        /// <returns></returns>
        /// <exception cref="System.Exception"></exception>        
        public virtual bool UserRemoveGroup(User user, Group group)
        {
            try
            {
                return this.iActiveDirectoryAccess.UserRemoveGroup(user, group);
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        /// <summary>
        /// Users to group.
        /// </summary>
        /// <param name="user">The user.</param>
        /// <param name="group">The group.</param>
        /// <returns></returns>
        /// <exception cref="System.Exception"></exception>
        public virtual bool UserToGroup(User user, Group group)
        {
            try
            {
                return this.iActiveDirectoryAccess.UserToGroup(user, group);
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        /// <summary>
        /// Logins the specified user.
        /// </summary>
        /// <param name="user">The user.</param>
        /// <returns></returns>
        /// <exception cref="System.Exception"></exception>
        public virtual bool Login(User user)
        {
            try
            {
                // AccessActiveDirectoy returns this value directly as the result of its login
                // check.
                return this.iActiveDirectoryAccess.Login(user);
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        /// <summary>
        /// Sets the password.
        /// </summary>
        /// <param name="user">The user.</param>
        /// <param name="password">The password.</param>
        /// <returns></returns>
        /// <exception cref="System.Exception"></exception>
        public virtual TryResetPasswordResult SetPassword(User user, string password)
        {
            try
            {
                // Returns the backend's TryResetPasswordResult unchanged. AccessActiveDirectoy
                // produces its own NotReachable result only in the cases where it does not call
                // this method.
                return this.iActiveDirectoryAccess.SetPassword(user, password);
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        /// <summary>
        /// Sets the user active.
        /// </summary>
        /// <param name="user">The user.</param>
        /// <returns></returns>
        /// <exception cref="System.Exception"></exception>
        public virtual bool SetUserActive(User user)
        {
            try
            {
                return this.iActiveDirectoryAccess.SetUserActive(user);
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        /// <summary>
        /// Sets the user inactive.
        /// </summary>
        /// <param name="user">The user.</param>
        /// <returns></returns>
        /// <exception cref="System.Exception"></exception>
        public virtual bool SetUserInactive(User user)
        {
            try
            {
                return this.iActiveDirectoryAccess.SetUserInactive(user);
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        /// <summary>
        /// Checks the user active.
        /// </summary>
        /// <param name="userDn">The user dn.</param>
        /// <returns></returns>
        /// <exception cref="System.Exception"></exception>
        public virtual bool CheckUserActive(string userDn)
        {
            try
            {
                return this.iActiveDirectoryAccess.CheckUserActive(userDn);
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        /// <summary>
        /// Checks the domain for user.
        /// </summary>
        /// <param name="userDn">The user dn.</param>
        /// <param name="checkWholeDomain">if set to <c>true</c> [check whole domain].</param>
        /// <returns></returns>
        /// <exception cref="System.Exception"></exception>
        public virtual bool CheckDomainForUser(string userDn, bool checkWholeDomain = false)
        {
            try
            {
                // AccessActiveDirectoy passes the user's name as userDn and the domain's
                // AllowUserAuthenticationInWholeDomain as checkWholeDomain. It goes on to Login or
                // SetPassword only when this returns true.
                return this.iActiveDirectoryAccess.CheckDomainForUser(userDn, checkWholeDomain);
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        /// <summary>
        /// Checks the domain.
        /// </summary>
        /// <returns></returns>
        /// <exception cref="System.Exception"></exception>
        public bool CheckDomain()
        {
            // Unlike most operations here, this method and the three domain-information methods
            // after it are not virtual, so a subclass cannot override them.
            try
            {
                return this.iActiveDirectoryAccess.CheckDomain();
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        /// <summary>
        /// Checks the domain path.
        /// </summary>
        /// <returns></returns>
        /// <exception cref="System.Exception"></exception>
        public bool CheckDomainPath()
        {
            try
            {
                return this.iActiveDirectoryAccess.CheckDomainPath();
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        /// <summary>
        /// Gets the domain information.
        /// </summary>
        /// <returns></returns>
        /// <exception cref="System.Exception"></exception>
        public string GetDomainInformation()
        {
            try
            {
                return this.iActiveDirectoryAccess.GetDomainInformation();
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        /// <summary>
        /// Gets the domain path information.
        /// </summary>
        /// <returns></returns>
        /// <exception cref="System.Exception"></exception>
        public string GetDomainPathInformation()
        {
            try
            {
                return this.iActiveDirectoryAccess.GetDomainPathInformation();
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        /// <summary>
        /// Gets the LDAP accessor information.
        /// </summary>
        /// <returns></returns>
        /// <exception cref="System.Exception"></exception>
        public string GetLdapAccessorInformation()
        {
            try
            {
                return this.iActiveDirectoryAccess.GetLdapAccessorInformation();
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        /// <summary>
        /// Tries the login.
        /// </summary>
        /// <param name="user">The user.</param>
        /// <returns></returns>
        /// <exception cref="System.Exception"></exception>
        public virtual TryLoginResult TryLogin(User user)
        {
            try
            {
                // Unlike Login, which returns only a bool, this returns the backend's
                // TryLoginResult.
                return this.iActiveDirectoryAccess.TryLogin(user);
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        public override string ToString()
        {
            // Describes the backend, not this wrapper; in Service mode that is the decorator's
            // ToString.
            return this.iActiveDirectoryAccess.ToString();
        }
    }
}
