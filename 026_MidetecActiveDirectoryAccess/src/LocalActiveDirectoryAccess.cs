using ValnoVio.CypherLib;
using Midetec.ActiveDirectoryAccess.LdapLinqProvider;
using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.DirectoryServices.AccountManagement;
using System.Linq;
using ValnoVio.eCInterfaces.DataContracts;
using ValnoVio.CypherLib.PasswordComplexityChecker;

namespace Midetec.ActiveDirectoryAccess
{
    /// <summary>
    /// Directory access for one configured domain. Every operation builds a fresh LdapAccessor from
    /// the current domain, so a SetDomain call takes effect on the next operation.
    /// </summary>
    public class LocalActiveDirectoryAccess : IActiveDirectoryAccessLocal, ValnoVio.eCInterfaces.DataContracts.IActiveDirectoryAccess
    {
        /// <summary>
        /// Takes the current integer value of an attribute and returns the value to write back.
        /// This lets callers set or clear single bits of userAccountControl.
        /// </summary>
        private delegate int AttributeValueSetter(int val);

        private ValnoVio.eCInterfaces.DataContracts.Domain domain ;
        /// <summary>
        /// The {0} placeholder receives a full clause built from CNUSERSTRING or
        /// SAMACCOUNTNAMEUSERSTRING, with its own parentheses. For example,
        /// "(&amp;(objectClass=user)(cn=jdoe))".
        /// </summary>
        private readonly string OBJECTCLASSUSERSTRING = "(&(objectClass=user){0})";
        private readonly string OBJECTCLASSGROUPSTRING = "(&(objectClass=group){0})";
        private readonly string CNUSERSTRING = "(cn={0})";
        private readonly string SAMACCOUNTNAMEUSERSTRING = "(samAccountname={0})";

        /// <summary>
        /// These are ADSI method names passed to DirectoryEntry.Invoke. They must match the names
        /// the provider exposes.
        /// </summary>
        private readonly string SETPASSWORD = "SetPassword";
        private readonly string ADDGROUP = "Add";
        private readonly string REMOVEGROUP = "Remove";

        /// <summary>
        /// Creates an instance of LocalActiveDirectoryAccess without domain information
        /// </summary>
        public LocalActiveDirectoryAccess()
        {

        }

        /// <summary>
        /// Creates an instance of LocalActiveDirectoryAccess
        /// </summary>
        /// <param name="domain">domain containing the information for Ldap access</param>
        public LocalActiveDirectoryAccess(ValnoVio.eCInterfaces.DataContracts.Domain domain)
        {
            this.domain = domain ;
        }

        /// <summary>
        /// Checks if the component is alive
        /// </summary>
        /// <returns>true if ALIVE</returns>
        public bool IsAlive()
        {
            return true;
        }

        /// <summary>
        /// Sets the domain for the active directory access component
        /// </summary>
        /// <param name="domain">domain containing the information for Ldap access</param>
        public void SetDomain(ValnoVio.eCInterfaces.DataContracts.Domain domain)
        {
            this.domain = domain;
        }

        /// <summary>
        /// Gets the domain of the active directory access component
        /// </summary>
        /// <returns>the domain containing the information for Ldap access</returns>
        public ValnoVio.eCInterfaces.DataContracts.Domain GetDomain()
        {
            return domain;
        }

        /// <summary>
        /// Creates a active directory account for a user object
        /// </summary>
        /// <param name="user">the user which the active directory account will be create for</param>
        /// <returns>true if created</returns>
        public bool CreateUserAccount(ValnoVio.eCInterfaces.DataContracts.User user)
        {
            LdapAccessor ldapAccessor = LdapAccessorFactory.CreateInstance(domain);
            UserAccountCreator userAccountCreator = new UserAccountCreator(ldapAccessor);
            // The user is stamped with the configured domain name before creation, so the creator
            // always sees this accessor's domain.
            user.Domain = domain.DomainName;

            return userAccountCreator.CreateUserAccount(user);
        }

        /// <summary>
        /// Escapes a value for use inside an ldap search filter
        /// </summary>
        /// <param name="value">the value to escape</param>
        /// <returns>the escaped value</returns>
        private static string EscapeLdapFilterValue(string value)
        {
            // Null and empty values are returned as they are, and the calling filter then has an
            // empty value.
            if (string.IsNullOrEmpty(value))
                return value;

            // Each character is checked on its own and replaced by a backslash and two hex digits,
            // following the LDAP filter escaping rules. For example, "a*b(c)" becomes
            // "a\2ab\28c\29". Without this, a name containing "*" would act as a wildcard, and
            // parentheses would change the filter's structure.
            var builder = new System.Text.StringBuilder();
            foreach (char c in value)
            {
                switch (c)
                {
                    case '\\': builder.Append("\\5c"); break;
                    case '*': builder.Append("\\2a"); break;
                    case '(': builder.Append("\\28"); break;
                    case ')': builder.Append("\\29"); break;
                    case '\0': builder.Append("\\00"); break;
                    default: builder.Append(c); break;
                }
            }
            return builder.ToString();
        }

        /// <summary>
        /// Returns the user search result row in the active directory
        /// </summary>
        /// <param name="user">user object for which the result will be searched</param>
        /// <returns>SearchResult</returns>
        private SearchResult GetSearchResult(ValnoVio.eCInterfaces.DataContracts.User user)
        {

            // The lookup tries sAMAccountName first and falls back to cn. Each filter must match
            // exactly one entry. Zero or several matches move on to the next filter, and after the
            // last one null is returned.
            LdapAccessor ldapAccessor = LdapAccessorFactory.CreateInstance(domain);
            DirectoryEntry entry = ldapAccessor.LdapEntry;

            string ldapfilter = string.Format(OBJECTCLASSUSERSTRING, string.Format(SAMACCOUNTNAMEUSERSTRING, EscapeLdapFilterValue(user.Name)));
            var directorySearche = new DirectorySearcher(entry, ldapfilter) { ClientTimeout = TimeoutConfigurator.Timeout };

            // FindAll is used only to count the matches. FindOne then runs the same search again
            // to get the single entry.
            if (directorySearche.FindAll().Count == 1)
            {
                return directorySearche.FindOne();
            }
            else
            {
                string ldapfilter2 = string.Format(OBJECTCLASSUSERSTRING, string.Format(CNUSERSTRING, EscapeLdapFilterValue(user.Name)));
                directorySearche = new DirectorySearcher(entry, ldapfilter2) { ClientTimeout = TimeoutConfigurator.Timeout };

                if (directorySearche.FindAll().Count == 1)
                {
                    return directorySearche.FindOne();
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Saves a modified user object to the users active directory account (only the specific active directory attributes are written)
        /// </summary>
        /// <param name="user">the user object to be saved</param>
        /// <returns>true if saved</returns>
        public bool SaveUserAccount(ValnoVio.eCInterfaces.DataContracts.User user)
        {
                // The user must resolve through the LINQ provider by sAMAccountName or Name before
                // anything is written. If it does not, nothing is changed and false is returned.
                User user_ = GetUser(user.Name);
                if (user_ != null)
                {
                    SearchResult sr = GetSearchResult(user);
                    if (sr != null)
                    {
                        LdapAccessor ldapAccessor = LdapAccessorFactory.CreateInstance(domain);
                        DirectoryEntry localdirectoryEntry = sr.GetDirectoryEntry();

                        
                        try
                        {
                            // A null or empty field clears the matching directory attribute, so
                            // every listed attribute is overwritten with the contract's current
                            // value.
                            SetProperty(localdirectoryEntry, user.City, ActiveDirectoryAttributes.City);
                            SetProperty(localdirectoryEntry, user.Company, ActiveDirectoryAttributes.Company);
                            SetProperty(localdirectoryEntry, user.Organisation, ActiveDirectoryAttributes.Organisation);
                            SetProperty(localdirectoryEntry, user.Country, ActiveDirectoryAttributes.Country);
                            SetProperty(localdirectoryEntry, user.Description, ActiveDirectoryAttributes.Description);
                            SetProperty(localdirectoryEntry, user.Fax, ActiveDirectoryAttributes.Fax);
                            SetProperty(localdirectoryEntry, user.FirstName, ActiveDirectoryAttributes.FirstName);
                            SetProperty(localdirectoryEntry, user.Homephone, ActiveDirectoryAttributes.Homephone);
                            SetProperty(localdirectoryEntry, user.LastName, ActiveDirectoryAttributes.LastName);
                            // This runs after the plain LastName write and overrides its clearing.
                            // When LastName is empty, the attribute receives user.Name instead, so
                            // the last name is never left blank here.
                            SetPropertyAlternative(localdirectoryEntry, user.LastName, user.Name, ActiveDirectoryAttributes.LastName);
                            SetProperty(localdirectoryEntry, user.MailAdresse, ActiveDirectoryAttributes.Mail);
                            SetProperty(localdirectoryEntry, user.Mobile, ActiveDirectoryAttributes.Mobile);
                            SetProperty(localdirectoryEntry, user.Pager, ActiveDirectoryAttributes.Pager);                        
                            SetProperty(localdirectoryEntry, user.Postcode, ActiveDirectoryAttributes.Postcode);
                            SetProperty(localdirectoryEntry, user.Province, ActiveDirectoryAttributes.Province);
                            SetProperty(localdirectoryEntry, user.Street, ActiveDirectoryAttributes.Street);
                            SetProperty(localdirectoryEntry, user.Telephonenumber, ActiveDirectoryAttributes.Telephonenumber);
                            SetProperty(localdirectoryEntry, user.Website, ActiveDirectoryAttributes.Website);
                            // The attribute changes are committed first. The userAccountControl
                            // update below re-reads its value from the entry and commits on its
                            // own.
                            localdirectoryEntry.CommitChanges();
                            // Bit 0x0002 of userAccountControl is the account-disabled flag. For
                            // example, 512 becomes 514 when disabled and 514 becomes 512 when
                            // enabled. All other bits are kept.
                            if (user.Active)
                                SetUserAttribute(localdirectoryEntry, ActiveDirectoryAttributes.UserAccountControl, (int val) => val &= ~0x0002);
                            else
                                SetUserAttribute(localdirectoryEntry, ActiveDirectoryAttributes.UserAccountControl, (int val) => val |= 0x0002);
                        }
                        catch (Exception ex)
                        {
                           throw ex;
                        }
                        return true;
                    }
                }
                return false;
        }


        /// <summary>
        /// sets a properties of a user directory entry 
        /// </summary>
        /// <param name="localdirectoryEntry"> directory entry for the user</param>
        /// <param name="userAttribute"> the value needs to be set to userattribute</param>
        /// <param name="activeDirectoryAttribute"> creates new or modifies an existent active directory attribute</param>
        private void SetProperty(DirectoryEntry localdirectoryEntry, string userAttribute, string activeDirectoryAttribute)
        {
            // The value is replaced when the attribute exists and added when it does not. A null
            // or empty value clears it in both cases.
            if (localdirectoryEntry.Properties.Contains(activeDirectoryAttribute))
            {
                if (!string.IsNullOrEmpty(userAttribute))
                    localdirectoryEntry.Properties[activeDirectoryAttribute].Value = userAttribute;
                else
                    localdirectoryEntry.Properties[activeDirectoryAttribute].Clear();
            }
            else
            {
                if (!string.IsNullOrEmpty(userAttribute))
                    localdirectoryEntry.Properties[activeDirectoryAttribute].Add(userAttribute);
                else
                    localdirectoryEntry.Properties[activeDirectoryAttribute].Clear();
            }
        }

        /// <summary>
        /// sets a properties of a user directory entry 
        /// </summary>
        /// <param name="localdirectoryEntry"> directory entry for the user</param>
        /// <param name="userAttribute"> the value needs to be set to userattribute</param>
        /// <param name="userAlternativeAttribute"> the value used when userAttribute is empty</param>
        /// <param name="activeDirectoryAttribute"> creates new or modifies an existent active directory attribute</param>
        private void SetPropertyAlternative(DirectoryEntry localdirectoryEntry, string userAttribute, string userAlternativeAttribute ,string activeDirectoryAttribute)
        {
            // The rules match SetProperty, with one difference. An empty userAttribute falls back
            // to userAlternativeAttribute instead of clearing the attribute.
            if (localdirectoryEntry.Properties.Contains(activeDirectoryAttribute))
            {
                if ((userAttribute == null) || userAttribute == string.Empty)
                {
                    // Here the attribute already exists, so the alternative is written even if it
                    // is null or empty.
                    localdirectoryEntry.Properties[activeDirectoryAttribute].Value = userAlternativeAttribute;
                }
                else
                {
                    localdirectoryEntry.Properties[activeDirectoryAttribute].Value = userAttribute ?? string.Empty;
                }

                    
            }
            else
            {
                // Here the attribute does not exist yet, so nothing is added when both values are
                // empty. The attribute stays absent.
                if ((userAttribute == null) || userAttribute == string.Empty)
                {
                    if (!string.IsNullOrEmpty(userAlternativeAttribute))
                        localdirectoryEntry.Properties[activeDirectoryAttribute].Add(userAlternativeAttribute ?? string.Empty);
                }
                else
                {
                    if (!string.IsNullOrEmpty(userAttribute))
                        localdirectoryEntry.Properties[activeDirectoryAttribute].Add(userAttribute ?? string.Empty);
                }
               
            }
        }

        /// <summary>
        /// Deletes the active directory account of a user
        /// </summary>
        /// <param name="user">user that needs to be deleted</param>
        /// <returns>true if deleted</returns>
        public bool DeleteUserAccount(ValnoVio.eCInterfaces.DataContracts.User user)
        {
            // The entry is removed from the children of LdapUserEntry, so the account found by the
            // search must sit directly under that container for Remove to succeed.
            LdapAccessor ldapAccessor = LdapAccessorFactory.CreateInstance(domain);
            DirectoryEntry localdirectoryEntry = ldapAccessor.LdapUserEntry;
            // An empty name returns false without searching the directory.
            if (!string.IsNullOrEmpty(user.Name))
            {
                SearchResult sr = GetSearchResult(user);
                if (sr != null)
                {

                    DirectoryEntry deletingEntry = sr.GetDirectoryEntry();
                    try
                    {
                        localdirectoryEntry.Children.Remove(deletingEntry);
                        deletingEntry.CommitChanges();
                        return true;
                    }
                    catch
                    {
                        return false;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// tries to authenticate a user on Ldap with name and password
        /// </summary>
        /// <param name="user">user credential object</param>
        /// <returns>true if login to Ldap was successfull</returns>
        public bool Login(ValnoVio.eCInterfaces.DataContracts.User user)
        {
            // Authentication uses the service account from the accessor to bind.
            // ValidateCredentials then checks the user's own password.
            LdapAccessor ldapAccessor = LdapAccessorFactory.CreateInstance(domain);
            try
            {
                // When whole-domain authentication is off, the context is limited to the
                // configured organisational unit path. Users outside that unit then fail to
                // validate.
                if (!ldapAccessor.AllowUserAuthenticationInWholeDomain)
                {
                    // Negotiate with Signing and Sealing asks for an authenticated, signed and
                    // encrypted bind for the credential check.
                    using (var pc = new PrincipalContext(ContextType.Domain, ldapAccessor.DomainLdapAccess, ldapAccessor.DomainOrganisationUnitPath_, ContextOptions.Negotiate | ContextOptions.Signing | ContextOptions.Sealing, ldapAccessor.Username_, ldapAccessor.Password_))
                    {
                        try
                        {
                            // The display name is tried first, then the sAMAccountName. A user may
                            // log in with either, and the second check runs only if the first
                            // fails.
                            bool result = pc.ValidateCredentials(user.Name, user.Password);
                            if (!result)
                            {
                                result = pc.ValidateCredentials(user.SamAccountname, user.Password);
                            }
                            return result;
                        }
                        catch
                        {
                            return false;
                        }
                    }
                }
                else
                {
                    // An empty container string means the whole domain is searched for the user.
                    using (var pc = new PrincipalContext(ContextType.Domain, ldapAccessor.DomainLdapAccess, string.Empty, ContextOptions.Negotiate | ContextOptions.Signing | ContextOptions.Sealing, ldapAccessor.Username_, ldapAccessor.Password_))
                    {
                        try
                        {
                            bool result = pc.ValidateCredentials(user.Name, user.Password);
                            if (!result)
                            {
                                result = pc.ValidateCredentials(user.SamAccountname, user.Password);
                            }
                            return result;
                        }
                        catch
                        {
                            return false;
                        }
                    }
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// tries to reset  a user account password
        /// </summary>
        /// <param name="user">user object</param>
        /// <param name="password">the new password</param>
        /// <returns>the result of the password reset on Ldap</returns>
        public TryResetPasswordResult SetPassword(ValnoVio.eCInterfaces.DataContracts.User user, string password)
        {

            // The order is: resolve the user, then check password complexity, then write to the
            // directory. A password that fails the convention never reaches the directory.
            User user_ = GetUser(user.Name);
            if (user_ != null)
            {
                LdapAccessor ldapAccessor = LdapAccessorFactory.CreateInstance(domain);
                // PasswordConvention is built with the arguments 8 and 3, and
                // CheckPasswordConvention decides whether the password is accepted.
                ValnoVio.CypherLib.PasswordComplexityChecker.PasswordConvention passwordConvention = new PasswordConvention(8, 3);
                if (passwordConvention.CheckPasswordConvention(password))
                {
                    DirectoryEntry localdirectoryEntry = ldapAccessor.LdapEntry;
                    // With whole-domain authentication the search base widens from LdapEntry to
                    // the whole domain, so accounts outside the unit can have their password set.
                    if (ldapAccessor.AllowUserAuthenticationInWholeDomain)
                    {
                        localdirectoryEntry = ldapAccessor.LdapWholeDomainEntry;
                    }

                    string ldapfilter = string.Format(OBJECTCLASSUSERSTRING, string.Format(SAMACCOUNTNAMEUSERSTRING, EscapeLdapFilterValue(user.Name)));
                    var directorySearche = new DirectorySearcher(localdirectoryEntry, ldapfilter) { ClientTimeout = TimeoutConfigurator.Timeout };
                    if (directorySearche.FindAll().Count == 1)
                    {
                        SearchResult sr = directorySearche.FindOne();
                        DirectoryEntry deletingEntry = sr.GetDirectoryEntry();
                        try
                        {
                            // SetPassword is invoked through ADSI and sets the new password
                            // without the old one. Any failure from the provider maps to
                            // PasswordResetFromLdapConnectorFailed.
                            deletingEntry.Invoke(SETPASSWORD, new object[] { password });
                            deletingEntry.CommitChanges();
                        }
                        catch
                        {
                            return TryResetPasswordResult.PasswordResetFromLdapConnectorFailed;
                        }
                    }
                    else
                    {
                        // The cn fallback uses the Name of the user resolved from the directory,
                        // not the name the caller passed in.
                        string ldapfilter2 = string.Format(OBJECTCLASSUSERSTRING, string.Format(CNUSERSTRING, EscapeLdapFilterValue(user_.Name)));
                        directorySearche = new DirectorySearcher(localdirectoryEntry, ldapfilter2) { ClientTimeout = TimeoutConfigurator.Timeout };
                        if (directorySearche.FindAll().Count == 1)
                        {
                            SearchResult sr = directorySearche.FindOne();
                            DirectoryEntry deletingEntry = sr.GetDirectoryEntry();
                            try
                            {
                                deletingEntry.Invoke(SETPASSWORD, new object[] { password });
                                deletingEntry.CommitChanges();
                            }
                            catch
                            {
                                return TryResetPasswordResult.PasswordResetFromLdapConnectorFailed;
                            }
                        }
                        else
                            return TryResetPasswordResult.UserNotFound;
                    }
                    // This result is reached only after the password was set.
                    return TryResetPasswordResult.Ok;
                }
                else
                    return TryResetPasswordResult.InvalidPasswordEntered;
                }
                else
                    return TryResetPasswordResult.UserNotFound;
        }

        /// <summary>
        /// gets a user object from ldap for a specific ldap path
        /// </summary>
        /// <param name="userDn">the user dn like cn=[user],ou=[organisationunit],dc=[example],dc=[net]</param>
        /// <param name="checkWholeDomain">true if user should be searched for in all domains, otherwise false</param>
        /// <returns>the user object</returns>
        public User GetUserAccount(string userDn, bool checkWholeDomain = false)
        {
            // The lookup uses the same sAMAccountName-then-Name rules as GetUser. It returns null
            // unless exactly one user matches.
            return GetUser(userDn, checkWholeDomain);
        }

        /// <summary>
        /// This is a diagnostic method. It enumerates every user in the configured scope and
        /// returns a count text, or the exception message on failure. It never throws.
        /// </summary>
        public string TryGetUserAccounts()
        {
            try
            {
                LdapAccessor ldapAccessor = LdapAccessorFactory.CreateInstance(domain);
                // The second argument false limits the query to the configured scope, not the
                // whole domain.
                QuerableProviderContext context = new QuerableProviderContext(ldapAccessor, false);
                var contextOfUser = new QuerableContext<User>(context);
                var users = from p in contextOfUser
                            select p;

                var userList = users.AsEnumerable().ToList();

                return "User count: " + userList.Count;
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// The query runs only when ToList enumerates it. Errors from the directory are rethrown to
        /// the caller.
        /// </summary>
        public List<User> GetUserAccounts(bool checkWholeDomain = false)
        {
            LdapAccessor ldapAccessor = LdapAccessorFactory.CreateInstance(domain);
            QuerableProviderContext context = new QuerableProviderContext(ldapAccessor, checkWholeDomain);
            var contextOfUser = new QuerableContext<User>(context);
            var users = from p in contextOfUser
                        select p;
            try
            {
                return users.AsEnumerable().ToList();
            }

            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Sets a specific attribute to a user active directory object
        /// </summary>
        /// <param name="user">user object to set an attribute on</param>
        /// <param name="attribute">the attribute to set</param>
        /// <param name="attributeValueSetter">the operation to set the value, for example add, remove or set</param>
        /// <param name="ldapAccessor">the ldap accessor object</param>
        /// <returns>true if the attribute was set</returns>
        private bool SetUserAttribute(User user, string attribute, AttributeValueSetter attributeValueSetter, LdapAccessor ldapAccessor)
        {

            try
            {
                // The user is searched again by name through GetSearchResult. If it is not found,
                // nothing is written and the method returns false.
                DirectoryEntry entry = ldapAccessor.LdapEntry;
                SearchResult sr = GetSearchResult(user);
                if (sr != null)
                {
                    DirectoryEntry deletingEntry = sr.GetDirectoryEntry();
                    // The cast assumes the attribute holds an integer. If the attribute is missing
                    // or of another type, the cast throws and the method returns false.
                    int val = Convert.ToInt32(deletingEntry.Properties[attribute].Value);
                    deletingEntry.Properties[attribute].Value = attributeValueSetter(val).ToString();
                    deletingEntry.CommitChanges();
                }
                return sr != null;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Sets a specific attribute to a user active directory object
        /// </summary>
        /// <param name="directoryEntry">user directory entry to set an attribute on</param>
        /// <param name="attribute">the attribute to set</param>
        /// <param name="attributeValueSetter">the operation to set the value, for example add, remove or set</param>
        /// <returns>true if the attribute was set</returns>
        private bool SetUserAttribute(DirectoryEntry directoryEntry, string attribute, AttributeValueSetter attributeValueSetter)
        {

            try
            {
                // The value is read, transformed and committed immediately. Earlier uncommitted
                // property changes on the same entry are committed along with it.
                int val = Convert.ToInt32(directoryEntry.Properties[attribute].Value);
                directoryEntry.Properties[attribute].Value = attributeValueSetter(val).ToString();
                directoryEntry.CommitChanges();
                return true;
            }
            catch
            {
                return false;
            }
        }

        
        /// <summary>
        /// Removes a user from a group
        /// </summary>
        /// <param name="userDirectoryEntry">user directory entry to remove from the group</param>
        /// <param name="group">the group object to remove the user from</param>
        /// <returns>true if the removal was successful, otherwise false</returns>
        private bool UserRemoveGroup(DirectoryEntry userDirectoryEntry, ValnoVio.eCInterfaces.DataContracts.Group group)
        {
            // The group must match exactly one entry by Name in the LINQ provider. It is then
            // searched by cn across the whole domain to get a writable entry.
            LdapAccessor ldapAccessor = LdapAccessorFactory.CreateInstance(domain);
            QuerableProviderContext context = new QuerableProviderContext(ldapAccessor, false);
                var contextOfGroup = new QuerableContext<Midetec.ActiveDirectoryAccess.LdapLinqProvider.Group>(context);
            var groupname = group.Name;
            var groups = from p in contextOfGroup
                            where p.Name == groupname
                            select p;

            var groupList = groups.AsEnumerable().ToList();

            if (groupList.Count() == 1)
            {
                DirectoryEntry localdirectoryEntry = ldapAccessor.LdapWholeDomainEntry;

                // The group's name from the provider is escaped before it is placed in the cn
                // filter.
                string ldapfilterGroup = string.Format(OBJECTCLASSGROUPSTRING, string.Format(CNUSERSTRING, EscapeLdapFilterValue(groupList.First().Name)));
                var directoryGroupSearche = new DirectorySearcher(localdirectoryEntry, ldapfilterGroup) { ClientTimeout = TimeoutConfigurator.Timeout };
                try
                {
                    // FindOne returns the first group with that cn in the domain. A missing group
                    // returns false.
                    SearchResult simpleGrouoSearch = directoryGroupSearche.FindOne();
                    if (simpleGrouoSearch != null)
                    {
                        DirectoryEntry addingToGroupEntry = simpleGrouoSearch.GetDirectoryEntry();
                        // The IADsGroup Remove method takes the member's ADsPath, so the user
                        // entry's full Path is passed. Any provider error maps to false.
                        addingToGroupEntry.Invoke(REMOVEGROUP, new object[] { userDirectoryEntry.Path.ToString() });
                        addingToGroupEntry.CommitChanges();
                    }
                    else { return false; }
                }
                catch
                {
                    return false;
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// Adds a user to a group
        /// </summary>
        /// <param name="userDirectoryEntry">user directory entry to add to the group</param>
        /// <param name="group">the group object to add the user to</param>
        /// <returns>true if the addition was successful, otherwise false</returns>
        private bool UserToGroup(DirectoryEntry userDirectoryEntry, ValnoVio.eCInterfaces.DataContracts.Group group)
        {
            // This follows the same steps as UserRemoveGroup: a unique name in the provider, then
            // a cn search across the whole domain. The difference is that the user's path is added
            // through ADSI.
            LdapAccessor ldapAccessor = LdapAccessorFactory.CreateInstance(domain);
            QuerableProviderContext context = new QuerableProviderContext(ldapAccessor, false);
            var contextOfGroup = new QuerableContext<Midetec.ActiveDirectoryAccess.LdapLinqProvider.Group>(context);
            var groupname = group.Name;
            var groups = from p in contextOfGroup
                         where p.Name == groupname
                         select p;

            var groupList = groups.AsEnumerable().ToList();

            if (groupList.Count() == 1)
            {
                DirectoryEntry localdirectoryEntry = ldapAccessor.LdapWholeDomainEntry;

                string ldapfilterGroup = string.Format(OBJECTCLASSGROUPSTRING, string.Format(CNUSERSTRING, EscapeLdapFilterValue(groupList.First().Name)));
                var directoryGroupSearche = new DirectorySearcher(localdirectoryEntry, ldapfilterGroup) { ClientTimeout = TimeoutConfigurator.Timeout };
                try
                {
                    SearchResult simpleGrouoSearch = directoryGroupSearche.FindOne();
                    if (simpleGrouoSearch != null)
                    {
                        DirectoryEntry addingToGroupEntry = simpleGrouoSearch.GetDirectoryEntry();
                        // The IADsGroup Add method takes the member's ADsPath. Adding a member
                        // that is already present raises an error, which is returned as false.
                        addingToGroupEntry.Invoke(ADDGROUP, new object[] { userDirectoryEntry.Path.ToString() });
                        addingToGroupEntry.CommitChanges();
                    }
                    else { return false; }
                }
                catch
                {
                    return false;
                }
                return true;
            }

           return false;
        }
        /// <summary>
        /// Adds a user to a group
        /// </summary>
        /// <param name="user">user object to be added to the group</param>
        /// <param name="group">group object to contain the user</param>
        /// <returns>true if the addition was successful, otherwise false</returns>
        public bool UserToGroup(User user, ValnoVio.eCInterfaces.DataContracts.Group group)
        {
            // The caller's name is matched against both Name and SamAccountname, and exactly one
            // user must match. The cn search below then uses the Name stored in the directory.
            LdapAccessor ldapAccessor = LdapAccessorFactory.CreateInstance(domain);
            QuerableProviderContext context = new QuerableProviderContext(ldapAccessor, false);
                var contextOfUser = new QuerableContext<User>(context);
            var username = user.Name;
            var users = from p in contextOfUser
                            where p.Name == username  || p.SamAccountname == username
                            select p;

            var userList = users.AsEnumerable().ToList();
            
            if (userList.Count() == 1)
            {
                DirectoryEntry localdirectoryEntry = ldapAccessor.LdapEntry;
                
                    // The user entry is searched only under LdapEntry, while the group is searched
                    // across the whole domain. A user outside the configured unit therefore
                    // returns false.
                    string ldapfilter = string.Format(OBJECTCLASSUSERSTRING, string.Format(CNUSERSTRING, EscapeLdapFilterValue(userList.First().Name)));
                    var directorySearche = new DirectorySearcher(localdirectoryEntry, ldapfilter) { ClientTimeout = TimeoutConfigurator.Timeout };
                    
                    if (directorySearche.FindAll().Count == 1)
                    {
                        SearchResult sr = directorySearche.FindOne();
                        DirectoryEntry userEntry = sr.GetDirectoryEntry();
                        try
                        {
                            return UserToGroup(userEntry, group);
                        }
                        catch
                        {
                            return false;
                        }
                    }

            }
            return false;
        }
        /// <summary>
        /// Removes a user from a group
        /// </summary>
        /// <param name="user">user object to removed from the group</param>
        /// <param name="group">group object to removed the user from</param>
        /// <returns>true if the removal was successful, otherwise false</returns>
        public bool UserRemoveGroup(User user, ValnoVio.eCInterfaces.DataContracts.Group group)
        {
            // This uses the same user resolution as UserToGroup: one match by Name or
            // SamAccountname, then a unique cn match under LdapEntry.
            LdapAccessor ldapAccessor = LdapAccessorFactory.CreateInstance(domain);
            QuerableProviderContext context = new QuerableProviderContext(ldapAccessor, false);
                var contextOfUser = new QuerableContext<User>(context);
            var username = user.Name;
            var users = from p in contextOfUser
                            where p.Name == username || p.SamAccountname == username
                            select p;

            var userList = users.AsEnumerable().ToList();

            if (userList.Count() == 1)
            {
                DirectoryEntry localdirectoryEntry = ldapAccessor.LdapEntry;

                string ldapfilter = string.Format(OBJECTCLASSUSERSTRING, string.Format(CNUSERSTRING, EscapeLdapFilterValue(userList.First().Name)));
                var directorySearche = new DirectorySearcher(localdirectoryEntry, ldapfilter) { ClientTimeout = TimeoutConfigurator.Timeout };

                if (directorySearche.FindAll().Count == 1)
                {
                    SearchResult sr = directorySearche.FindOne();
                    DirectoryEntry userEntry = sr.GetDirectoryEntry();
                    try
                    {
                        return UserRemoveGroup(userEntry, group);
                    }
                    catch
                    {
                        return false;
                    }
                }

            }
            return false;
        }
        /// <summary>
        /// gets a user object from ldap for a specific ldap path
        /// </summary>
        /// <param name="username">the user dn like or simply the username</param>
        /// <returns>the user object</returns>
        private User GetUser(string username, bool checkWholeDomain = false)
        {
            // The sAMAccountName is tried first, then Name. Each query must return exactly one
            // user, so duplicates on a key count as not found.
            LdapAccessor ldapAccessor = LdapAccessorFactory.CreateInstance(domain);

            QuerableProviderContext context = new QuerableProviderContext(ldapAccessor, checkWholeDomain);

            var contextOfUser = new QuerableContext<User>(context);
            var users = from p in contextOfUser
                        where p.SamAccountname == username
                        select p;

            var userList = users.AsEnumerable().ToList();

            if (userList.Count() == 1)
            {
                return userList.First();
            }
            else
            {
                // A new provider context is created for the second query, not reused from the
                // first.
                context = new QuerableProviderContext(ldapAccessor, checkWholeDomain);
                contextOfUser = new QuerableContext<User>(context);
                var users2 = from p in contextOfUser
                            where p.Name == username
                            select p;

                var userList2 = users2.AsEnumerable().ToList();

                if (userList2.Count() == 1)
                {
                    return userList2.First();
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Sets the user active, searches the user to set the attribute
        /// </summary>
        /// <param name="user">user object that needs to be active</param>
        /// <returns>true if set</returns>
        public bool SetUserActive(ValnoVio.eCInterfaces.DataContracts.User user)
        {
            // The user must resolve first. The attribute is then written through a second lookup
            // in GetSearchResult.
            User user_ = GetUser(user.Name);
            if (user_ != null)
            {
                LdapAccessor ldapAccessor = LdapAccessorFactory.CreateInstance(domain);
                // This clears the disabled bit 0x0002 and keeps all other flags. For example, 514
                // becomes 512.
                return SetUserAttribute(user_, ActiveDirectoryAttributes.UserAccountControl, (int val) => val &= ~0x0002, ldapAccessor);
            }
            else
                return false;
        }

        /// <summary>
        /// Sets the user inactive, searches the user to set the attribute
        /// </summary>
        /// <param name="user">user object that needs to be inactivated</param>
        /// <returns>true if set</returns>
        public bool SetUserInactive(ValnoVio.eCInterfaces.DataContracts.User user)
        {
            User user_ = GetUser(user.Name);
            if (user_ != null)
            {
                LdapAccessor ldapAccessor = LdapAccessorFactory.CreateInstance(domain);
                // This sets the disabled bit 0x0002. For example, 512 becomes 514. Setting it
                // again leaves the value unchanged.
                return SetUserAttribute(user_, ActiveDirectoryAttributes.UserAccountControl, (int val) => val |= 0x0002, ldapAccessor);
            }
            else
                return false;
        }

        /// <summary>
        /// Checks if user is active and known in ldap active directory
        /// </summary>
        /// <param name="userDn">user name </param>
        /// <returns>true if user is known in ldap active directory</returns>
        public bool CheckUserActive(string userDn)
        {
            // The search is limited to the configured scope. It matches by sAMAccountName first,
            // then by Name, and in both cases the user must be active. Exactly one match is
            // required.
            LdapAccessor ldapAccessor = LdapAccessorFactory.CreateInstance(domain);
            QuerableProviderContext context = new QuerableProviderContext(ldapAccessor, false);
            var contextOfUser = new QuerableContext<User>(context);
            var users = from p in contextOfUser
                        where p.SamAccountname == userDn && p.Active == true
                        select p;

            var userList = users.AsEnumerable();

            if(userList.Count() == 1)
                return true;
            else
            {
                context = new QuerableProviderContext(ldapAccessor, false);
                contextOfUser = new QuerableContext<User>(context);
                var users2 = from p in contextOfUser
                             where p.Name == userDn && p.Active == true
                             select p;

                var userList2 = users2.AsEnumerable().ToList();

                if (userList2.Count() == 1)
                    return true;
                else
                {
                    return false;
                }
            }


        }

        /// <summary>
        /// Checks if user is known in ldap active directory, extracts the user 
        /// </summary>
        /// <param name="userDn">user name</param>
        /// <param name="checkWholeDomain">true if user should be searched for in all domains, otherwise false</param>
        /// <returns>true if user is known in ldap active directory</returns>
        public bool CheckDomainForUser(string userDn, bool checkWholeDomain = false)
        {
            // This returns true only when GetUser finds exactly one match.
            User user_ = GetUser(userDn, checkWholeDomain);
            if (user_ != null)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Checks the validity of the configured default domain
        /// </summary>
        /// <returns>true if valid</returns>
        public bool CheckDomain()
        {
            // A null domain is turned into an exception that the catch below converts to false, so
            // this method never throws.
            try
            {
                if (domain == null)
                {
                    DomainNotAvailableException ex = new DomainNotAvailableException("domain is null");
                    throw ex;
                }

                // The accessor is built directly from the configuration for the domain name, not
                // through LdapAccessorFactory. Configuration without LDAP information returns
                // false.
                ActiveDirectoryAccessConfiguration configuration = new ActiveDirectoryAccessConfiguration(domain.DomainName);
                if (configuration.LdapInformation != null)
                {
                    LdapAccessor ldapAccessor = new LdapAccessor(configuration.LdapInformation.DomainName, configuration.LdapInformation.DomainController, configuration.LdapInformation.DomainOrganisationUnitPath, configuration.LdapInformation.Username, configuration.LdapInformation.Password, configuration.LdapInformation.UseDomainControllerAndDomainNameForLdapAccess, false);
                    return ldapAccessor.CheckDomain();
                }
                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Checks the domain path of the configured default domain
        /// </summary>
        /// <returns>true if valid</returns>
        public bool CheckDomainPath()
        {
            try
            {
                if (domain == null)
                {
                    DomainNotAvailableException ex = new DomainNotAvailableException("domain is null");
                    throw ex;
                }

                // This uses the same configuration path as CheckDomain, but checks the path
                // instead of the connection.
                ActiveDirectoryAccessConfiguration configuration = new ActiveDirectoryAccessConfiguration(domain.DomainName);
                if (configuration.LdapInformation != null)
                {
                    LdapAccessor ldapAccessor = new LdapAccessor(configuration.LdapInformation.DomainName, configuration.LdapInformation.DomainController, configuration.LdapInformation.DomainOrganisationUnitPath, configuration.LdapInformation.Username, configuration.LdapInformation.Password, configuration.LdapInformation.UseDomainControllerAndDomainNameForLdapAccess, false);
                    return ldapAccessor.CheckDomainPath();
                }
                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Gets the default domain information
        /// </summary>
        /// <returns>ldap domain information</returns>
        public string GetDomainInformation()
        {
            // Every error becomes a readable text. The domain name is included only when a domain
            // is set.
            try
            {
                if (domain == null)
                {
                    DomainNotAvailableException ex = new DomainNotAvailableException("domain is null");
                    throw ex;
                }

                ActiveDirectoryAccessConfiguration configuration = new ActiveDirectoryAccessConfiguration(domain.DomainName);
                if (configuration.LdapInformation != null)
                {
                    LdapAccessor ldapAccessor = new LdapAccessor(configuration.LdapInformation.DomainName, configuration.LdapInformation.DomainController, configuration.LdapInformation.DomainOrganisationUnitPath, configuration.LdapInformation.Username, configuration.LdapInformation.Password, configuration.LdapInformation.UseDomainControllerAndDomainNameForLdapAccess, false);
                    return ldapAccessor.GetDomainInformation();
                }
                return "Ldap Information Error";
            }
            catch(Exception ex)
            {
                if (domain != null)
                    return string.Format("{0} / {1} / Domainname: {2}", "Ldap Information Error", ex.Message, domain.DomainName) ;
                else
                    return string.Format("{0} / {1}", "Ldap Information Error", ex.Message);
            }
        }

        /// <summary>
        /// Gets the ldap information for current domain
        /// </summary>
        /// <returns>ldap domain information</returns>
        public string GetLdapAccessorInformation()
        {
            // This returns the accessor's ToString text for the configured domain, or an error
            // text. It never throws.
            try
            {
                if (domain == null)
                {
                    DomainNotAvailableException ex = new DomainNotAvailableException("domain is null");
                    throw ex;
                }

                ActiveDirectoryAccessConfiguration configuration = new ActiveDirectoryAccessConfiguration(domain.DomainName);
                if (configuration.LdapInformation != null)
                {
                    LdapAccessor ldapAccessor = new LdapAccessor(configuration.LdapInformation.DomainName, configuration.LdapInformation.DomainController, configuration.LdapInformation.DomainOrganisationUnitPath, configuration.LdapInformation.Username, configuration.LdapInformation.Password, configuration.LdapInformation.UseDomainControllerAndDomainNameForLdapAccess, false);
                    return ldapAccessor.ToString();
                }
                return "Ldap Information Error";
            }
            catch (Exception ex)
            {
                if (domain != null)
                    return string.Format("{0} / {1} / Domainname: {2}", "Ldap Information Error", ex.Message, domain.DomainName);
                else
                    return string.Format("{0} / {1}", "Ldap Information Error", ex.Message);
            }
        }

        /// <summary>
        /// Gets the ldap information for current domain including the path
        /// </summary>
        /// <returns>ldap domain information</returns>
        public string GetDomainPathInformation()
        {
            // This returns the accessor's path information, or an error text that includes the
            // exception message.
            try
            {
                if (domain == null)
                {
                    DomainNotAvailableException ex = new DomainNotAvailableException("domain is null");
                    throw ex;
                }

                ActiveDirectoryAccessConfiguration configuration = new ActiveDirectoryAccessConfiguration(domain.DomainName);
                if (configuration.LdapInformation != null)
                {
                    LdapAccessor ldapAccessor = new LdapAccessor(configuration.LdapInformation.DomainName, configuration.LdapInformation.DomainController, configuration.LdapInformation.DomainOrganisationUnitPath, configuration.LdapInformation.Username, configuration.LdapInformation.Password, configuration.LdapInformation.UseDomainControllerAndDomainNameForLdapAccess, false);
                    return ldapAccessor.GetDomainPathInformation();
                }
                return "Ldap Information Error";
            }
            catch (Exception ex)
            {
                if (domain != null)
                    return string.Format("{0} / {1} / Domainname: {2}", "Ldap Information Error", ex.Message, domain.DomainName);
                else
                    return string.Format("{0} / {1}", "Ldap Information Error", ex.Message);
            }
        }

        /// <summary>
        /// Trys a login a user via ldap authentication
        /// </summary>
        /// <param name="user">user object that has to be authenticated</param>
        /// <returns>returns login state</returns>
        public TryLoginResult TryLogin(ValnoVio.eCInterfaces.DataContracts.User user)
        {
            // Unlike Login, this binds with the domain name and organisational unit path and sets
            // no explicit context options.
            LdapAccessor ldapAccessor = LdapAccessorFactory.CreateInstance(domain);
            try
            {
                using (var pc = new PrincipalContext(ContextType.Domain, ldapAccessor.DomainName_ , ldapAccessor.DomainOrganisationUnitPath_, ldapAccessor.Username_, ldapAccessor.Password_))
                {
                    try
                    {
                        // The display name is tried first, then the sAMAccountName. The second
                        // check runs only if the first fails.
                        bool result = pc.ValidateCredentials(user.Name, user.Password);
                        if (!result)
                        {
                            result = pc.ValidateCredentials(user.SamAccountname, user.Password);
                        }
                        
                        // Rejected credentials map to UserLocked. Only exceptions map to
                        // LoginFailed.
                        if (result)
                        {
                            return TryLoginResult.Ok;
                        }
                        else
                        {
                            return TryLoginResult.UserLocked;
                        }
                    }
                    catch
                    {
                        return TryLoginResult.LoginFailed;
                    }
                }
            }
            catch
            {
                return TryLoginResult.LoginFailed;
            }
        }

        /// <summary>
        /// returns ldap domain information
        /// </summary>
        /// <returns>ldap domain information</returns>
        public override string ToString()
        {
            // The description is built from a fresh accessor for the current domain.
            LdapAccessor ldapAccessor = LdapAccessorFactory.CreateInstance(domain);
            return ldapAccessor.ToString();
        }

    }
}
