using System;
using System.Collections.Generic;
using System.Linq;
using Midetec.ActiveDirectoryAccess.LdapLinqProvider;
using ValnoVio.eCInterfaces.DataContracts;

namespace Midetec.ActiveDirectoryAccess
{

    /// <summary>
    /// The local active directory access factory.
    /// </summary>
    public class LocalActiveDirectoryAccessFactory : ActiveDirectoryAccessFactory
    {
        /// <summary>
        /// Builds an accessor that works against the directory from this process for the given
        /// domain.
        /// </summary>
        public override IActiveDirectoryAccess Create(Domain domain)
        {
            return new LocalActiveDirectoryAccess(domain);
        }
    }

    /// <summary>
    /// The password cant be set execption.
    /// </summary>
    public class PasswordCantbeSetExecption : Exception
    {
        /// <summary>
        /// The m e s s a g e
        /// </summary>
        private readonly string MESSAGE = " Password cant be set.";
        /// <summary>
        /// Always returns this fixed text; any message passed to the base exception is not used.
        /// </summary>
        public override string Message { get { return MESSAGE; } }

    }

    /// <summary>
    /// The path to ldap path converter.
    /// </summary>
    public class PathToLdapPathConverter
    {
        // Zwischenspeichert den Pfad.
        private static System.Collections.Stack stack;

        /// <summary>
        /// The convert.
        /// </summary>
        /// <param name="path">
        /// The path.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public static string Convert(string path)
        {
            // The static stack is replaced on every call, so nothing from an earlier conversion
            // carries over.
            stack = new System.Collections.Stack();
            // Split keeps empty segments, so "/Users" or "Users//Sales" produce an "OU=" entry
            // with no name.
            string[] pathParts = path.Split(new char[] { '/' });
            System.Text.StringBuilder ldapPath;

            // Pushing every segment and popping them afterwards reverses the order, so the
            // innermost unit comes first as in a distinguished name. For example, "Users/Sales"
            // becomes "OU=Sales,OU=Users".
            foreach (string str in pathParts)
            {
                stack.Push(str);
            }

            ldapPath = new System.Text.StringBuilder();

            while (stack.Count > 0)
            {
                string i = stack.Pop() as string;
                ldapPath.Append(string.Format("OU={0},", i));
            }

            // Drops the trailing comma left by the last segment. Split always returns at least one
            // part, so there is always a comma to remove; an empty path gives "OU=".
            ldapPath.Remove(ldapPath.Length - 1, 1);

            return ldapPath.ToString();
        }
    }

    /// <summary>
    /// The remote active directory access factory.
    /// </summary>
    public class RemoteActiveDirectoryAccessFactory : ActiveDirectoryAccessFactory
    {
        public override IActiveDirectoryAccess Create(Domain domain)
        {
            // The domain is set before the service is returned, so callers get a service already
            // bound to it.
            var service = new ActiveDirectoryAccessService();

            service.SetDomain(domain);

            return service;
        }
    }

    /// <summary>
    /// The timeout configurator.
    /// </summary>
    public static class TimeoutConfigurator
    {
        // Constant
        private static readonly int standardTimeoutinSeconds = 10;

        /// <summary>
        /// Gets the timeout.
        /// </summary>
        public static TimeSpan Timeout
        {
            get
            {
                // Read on every access, so a changed "DomainClientTimeout" setting applies to the
                // next search. The value counts seconds, and 10 is passed as the default.
                return TimeSpan.FromSeconds(ActiveDirectoryAccessLib.ActiveDirectoryAccessBaseDataLib.LoadEinstellung<int>(
                                      "DomainClientTimeout",
                                      standardTimeoutinSeconds));
            }
        }
    }

    /// <summary>
    /// The user account cr eator.
    /// </summary>
    public class UserAccountCreator
    {
        // Fields
        private LdapAccessor ldapAccessor;

        /// <summary>
        /// The s e t p a s s w o r d.
        /// </summary>
        private readonly string SETPASSWORD = "SetPassword";

        /// <summary>
        /// The c n p r a e f i x.
        /// </summary>
        private readonly string CNPRAEFIX = "CN=";

        /// <summary>
        /// The u s e r.
        /// </summary>
        private readonly string USER = "user";

        // Constructor
        public UserAccountCreator(LdapAccessor ldapAccessor)
        {
            this.ldapAccessor = ldapAccessor;
        }

        /// <summary>
        /// The create user account.
        /// </summary>
        /// <param name="user">
        /// The user.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        public bool CreateUserAccount(User user)
        {
            // The steps run in a fixed order: create, then set the password, then set the
            // attributes. Each step rewraps its failure in its own exception, but the outer catch
            // turns all of them into false, so callers never learn which step failed.
            var userDirectoryEntry = ldapAccessor.LdapUserEntry; //ldap

            System.DirectoryServices.DirectoryEntry newUser = null;
            try
            {
                // Any failure here, whatever its cause, is reported as
                // UserAllreadyExistsException, and newUser stays null.
                try
                {
                    //try to create user
                    newUser = CreateUser(user, userDirectoryEntry, newUser);
                }
                catch { throw new UserAllreadyExistsException(); }
                // Setting a password needs an existing entry, so this runs only after CreateUser
                // has committed. On failure the new entry is removed again, so no account is left
                // without the requested password.
                try
                {
                    //try to set password
                    SetPassword(user, newUser);
                }
                catch { userDirectoryEntry.Children.Remove(newUser); throw new PasswordCantbeSetExecption(); }
                // A failure here leaves the created entry, with its password, in the directory.
                try
                {
                    //try to set atributes
                    SetAttributes(user, newUser);
                }
                catch { throw new UserAttributeNotAvailableException(); }
            }
            catch { return false; }//if exception occures return false
            finally
            {
                // Runs on success and on failure; newUser is null only when creation itself
                // failed.
                userDirectoryEntry.Close();
                if (newUser != null)
                    newUser.Close();
            }
            return true;
        }

        /// <summary>
        /// The set attributes.
        /// </summary>
        /// <param name="user">
        /// The user.
        /// </param>
        /// <param name="newUser">
        /// The new user.
        /// </param>
        private void SetAttributes(User user, System.DirectoryServices.DirectoryEntry newUser)
        {

            if (user.Loginname == null || user.Loginname == string.Empty)
            {
                //if loginname is not set change to the login to the username and set the domain
                if (user.Domain != null)
                {
                    newUser.Properties[ActiveDirectoryAttributes.Loginname].Value = user.Name + "@" + user.Domain;
                }
                else
                {
                    //if no domain is set use the username as the loginname
                    newUser.Properties[ActiveDirectoryAttributes.Loginname].Value = user.Name;
                }
                //sam account name is the username withou the domain
                newUser.Properties[ActiveDirectoryAttributes.SAMAccountname].Value = user.Name;
            }
            else
            {
                //if the username should be different from the loginname
                //concat the domain because its set in every account
                if (user.Domain != null)
                {
                    // The principal name carries the domain suffix, while sAMAccountName below
                    // always holds the bare login name.
                    newUser.Properties[ActiveDirectoryAttributes.Loginname].Value = user.Loginname + "@" + user.Domain;
                }
                else
                {
                    newUser.Properties[ActiveDirectoryAttributes.Loginname].Value = user.Loginname;
                }
                newUser.Properties[ActiveDirectoryAttributes.SAMAccountname].Value = user.Loginname;
            }

            // Setting the attributes, if not set it will not set them but create the user
            if(user.FirstName != null && user.FirstName != string.Empty)
            newUser.Properties[ActiveDirectoryAttributes.FirstName].Value = user.FirstName;
            if (user.LastName != null && user.LastName != string.Empty)
                newUser.Properties[ActiveDirectoryAttributes.LastName].Value = user.LastName;
            if (user.Description != null && user.Description != string.Empty)
                newUser.Properties[ActiveDirectoryAttributes.Description].Value = user.Description;
            if (user.Street != null && user.Street != string.Empty)
                newUser.Properties[ActiveDirectoryAttributes.Street].Value = user.Street;
            if (user.City != null && user.City != string.Empty)
                newUser.Properties[ActiveDirectoryAttributes.City].Value = user.City;
            if (user.Province != null && user.Province != string.Empty)
                newUser.Properties[ActiveDirectoryAttributes.Province].Value = user.Province;
            if (user.Postcode != null && user.Postcode != string.Empty)
                newUser.Properties[ActiveDirectoryAttributes.Postcode].Value = user.Postcode;
            if (user.Country != null && user.Country != string.Empty)
                newUser.Properties[ActiveDirectoryAttributes.Country].Value = user.Country;
            if (user.Company != null && user.Company != string.Empty)
                newUser.Properties[ActiveDirectoryAttributes.Company].Value = user.Company;
            if (user.Telephonenumber != null && user.Telephonenumber != string.Empty)
                newUser.Properties[ActiveDirectoryAttributes.Telephonenumber].Value = user.Telephonenumber;
            if (user.Homephone != null && user.Homephone != string.Empty)
                newUser.Properties[ActiveDirectoryAttributes.Homephone].Value = user.Homephone;
            if (user.Mobile != null && user.Mobile != string.Empty)
                newUser.Properties[ActiveDirectoryAttributes.Mobile].Value = user.Mobile;
            if (user.Pager != null && user.Pager != string.Empty)
                newUser.Properties[ActiveDirectoryAttributes.Pager].Value = user.Pager;
            if (user.Fax != null && user.Fax != string.Empty)
                newUser.Properties[ActiveDirectoryAttributes.Fax].Value = user.Fax;
            if (user.MailAdresse != null && user.MailAdresse != string.Empty)
                newUser.Properties[ActiveDirectoryAttributes.Mail].Value = user.MailAdresse;
            if (user.Website != null && user.Website != string.Empty)
                newUser.Properties[ActiveDirectoryAttributes.Website].Value = user.Website;

            // Activates the user by setting the useraccessflags
            if (user.Active)
            {
                // Clearing bit 0x0002 is what activates the account, and all other bits are kept;
                // for example, 546 becomes 544. When Active is false, the value is left as the
                // directory created it.
                int val = System.Convert.ToInt32(newUser.Properties[ActiveDirectoryAttributes.UserAccountControl].Value);
                newUser.Properties[ActiveDirectoryAttributes.UserAccountControl].Value = (val & ~0x0002).ToString();
            }
            // One commit writes all attribute changes together. Null or empty fields were skipped,
            // so they get no value.
            newUser.CommitChanges();
        }

        /// <summary>
        /// The set password.
        /// </summary>
        /// <param name="user">
        /// The user.
        /// </param>
        /// <param name="newUser">
        /// The new user.
        /// </param>
        private void SetPassword(User user, System.DirectoryServices.DirectoryEntry newUser)
        {
            // Calls the directory's SetPassword method on the committed entry, passing the
            // password as given.
            newUser.Invoke(SETPASSWORD, new object[] { user.Password });//ldap crypt password
            newUser.CommitChanges();
        }

        /// <summary>
        /// The create user.
        /// </summary>
        /// <param name="user">
        /// The user.
        /// </param>
        /// <param name="userDirectoryEntry">
        /// The user directory entry.
        /// </param>
        /// <param name="newUser">
        /// The new user.
        /// </param>
        /// <returns>
        /// The <see cref="DirectoryEntry"/>.
        /// </returns>
        private System.DirectoryServices.DirectoryEntry CreateUser(User user, System.DirectoryServices.DirectoryEntry userDirectoryEntry, System.DirectoryServices.DirectoryEntry newUser)
        {
            // The entry is named "CN=" plus the user name under the user container. The incoming
            // newUser argument is overwritten and its value is never read.
            newUser = userDirectoryEntry.Children.Add(CNPRAEFIX + user.Name, USER); //Add user to Userfolder in Ldap
            newUser.Properties["objectClass"].Value = USER; // Mono's Children.Add drops the class name
            // Committing here creates the object, which SetPassword relies on.
            newUser.CommitChanges(); //commit
            return newUser;
        }
    }

    /// <summary>
    /// The user allready exists exception.
    /// </summary>
    public class UserAllreadyExistsException : Exception
    {
        /// <summary>
        /// The m e s s a g e
        /// </summary>
        private readonly string MESSAGE = " User allready exists.";
        public override string Message { get { return MESSAGE; } }

    }

    /// <summary>
    /// The user attribute not available exception.
    /// </summary>
    public class UserAttributeNotAvailableException : Exception
    {
        /// <summary>
        /// The m e s s a g e
        /// </summary>
        private readonly string MESSAGE = " User Attribute is not available.";
        public override string Message { get { return MESSAGE; } }
    }
}
