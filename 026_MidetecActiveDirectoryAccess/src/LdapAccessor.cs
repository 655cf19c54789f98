using System;
using System.Collections.Generic;
using System.Text;
using System.DirectoryServices;
using System.DirectoryServices.ActiveDirectory;

namespace Midetec.ActiveDirectoryAccess
{
    public class LdapAccessor
    {
        /// <summary>
        /// Constants
        /// </summary>
        private const string CONTAINER = "container";
        /// <summary>
        /// Compared with SchemaClassName in CheckDomainPath: an OU path must report this class, and
        /// the CN=Users path must report CONTAINER.
        /// </summary>
        private const string ORGANIZATIONALUNIT = "organizationalUnit";
        
        /// <summary>
        /// Members
        /// </summary>
        private string domainName_;
        /// <summary>
        /// Host name in the form "controller.domain", set by the constructor, for example "dc1" and
        /// "corp.example" give "dc1.corp.example".
        /// </summary>
        private string domainControllerWithDomain_;
        private string[] domainNameParts_;
        private string domainControllerName_;
        /// <summary>
        /// Starts as string.Empty because every branch tests it with != string.Empty, and empty
        /// selects the CN=Users or bare-host paths.
        /// </summary>
        private string domainOrganisationUnitPath_ = string.Empty;        
        /// <summary>
        /// DC chain built by SplitDomainParts, with a leading ", " that the whole-domain path
        /// strips.
        /// </summary>
        private string domainAccessPath;

        private string username_;
        private string password_;

        private string domainLdapAccess;
        
        private bool allowUserAuthenticationInWholeDomain;
        private bool useDomainControllerAndDomainNameForLdapAccess;

        /// <summary>
        /// Properties
        /// </summary>
        public string DomainName_
        {
            get { return domainName_; }
            set 
            { 
                domainName_ = value;

                // Rebuilds the DC chain for the new name, but leaves domainControllerWithDomain_
                // and domainLdapAccess as the constructor set them.
                SplitDomainParts(domainName_);
            }
        }
        public string DomainControllerWithDomain_
        {
            get { return domainControllerWithDomain_; }
            // Setting this after construction does not change domainLdapAccess, which was copied
            // from it when the flag asked for the full host name.
            set { domainControllerWithDomain_ = value; }
        }
        public string DomainControllerName_
        {
            get { return domainControllerName_; }
        }
        public string DomainOrganisationUnitPath_
        {
            get { return domainOrganisationUnitPath_; }
            set { domainOrganisationUnitPath_ = value; }
        }
        public string Username_
        {
            get { return username_; }
            set { username_ = value; }
        }
        public string Password_
        {
            get { return password_; }
            set { password_ = value; }
        }

        /// <summary>
        /// Changing this redirects every path and entry built afterwards to the new host.
        /// </summary>
        public string DomainLdapAccess
        {
            get { return domainLdapAccess; }
            set { domainLdapAccess = value; }
        }

        /// <summary>
        /// Only stored and exposed here; no path or entry in this class reads it.
        /// </summary>
        public bool AllowUserAuthenticationInWholeDomain
        {
            get { return allowUserAuthenticationInWholeDomain; }
            set { allowUserAuthenticationInWholeDomain = value; }
        }

        /// <summary>
        /// Variables
        /// </summary>
        private readonly string LDAPBASESTRING_ = "LDAP://";
        private readonly string USERBASESTRING_ = "/CN=Users";
        private readonly string GROUPBASESTRING_ = "/CN=Groups";

        private readonly string DCSTRING = ", DC = {0} ";
        
        /// <summary>
        ///  Constructor
        /// </summary>
        public LdapAccessor(string domainName, string domainControllerName)
        {
            domainName_ = domainName;
            domainControllerName_ = domainControllerName;

            domainControllerWithDomain_ = domainControllerName + "." + domainName;

            // The DC chain is built from the name once, here, and again only when DomainName_ is
            // set.
            SplitDomainParts(domainName);
        }

        public LdapAccessor(string domainName, string domainControllerName, string username, string password, bool useDomainControllerAndDomainNameForLdapAccess = false, bool allowUserAuthenticationInWholeDomain = false)
            : this(domainName, domainControllerName)
        {
            // The entry code uses anonymous binding only when both values are exactly
            // string.Empty; with this constructor bypassed they stay null, so the credentialed
            // DirectoryEntry overload is taken with null values.
            username_ = username;
            password_ = password;

            this.useDomainControllerAndDomainNameForLdapAccess = useDomainControllerAndDomainNameForLdapAccess;
            this.allowUserAuthenticationInWholeDomain = allowUserAuthenticationInWholeDomain;

            // With the flag, "dc1" and "corp.example" give the host "dc1.corp.example"; without
            // it, the host is just "dc1".
            if(useDomainControllerAndDomainNameForLdapAccess)
            {
                domainLdapAccess = domainControllerWithDomain_;
            }
            else
            {
                domainLdapAccess = domainControllerName_;
            }
        }


        public LdapAccessor(string domainName, string domainControllerName, string domainOrganisationUnitPath, string username, string password, bool useDomainControllerAndDomainNameForLdapAccess = false, bool allowUserAuthenticationInWholeDomain = false)
            : this(domainName, domainControllerName, username, password, useDomainControllerAndDomainNameForLdapAccess, allowUserAuthenticationInWholeDomain)
        {
            // Without an OU path the field stays empty, so the entry properties take the
            // CN=Users / domain root branch.
            if (!string.IsNullOrEmpty(domainOrganisationUnitPath))
                domainOrganisationUnitPath_ = PathToLdapPathConverter.Convert(domainOrganisationUnitPath);
        }

        /// <summary>
        /// Split always yields at least one element, so the loop runs for any non-null name, while
        /// a null name throws. For "corp.example" the chain becomes ", DC = corp , DC = example ",
        /// one formatted DCSTRING per part in order.
        /// </summary>
        private void SplitDomainParts(string domainName)
        {
            //each domain part in domain component has an own domain controller entry
            domainNameParts_ = domainName.Split('.');

            domainAccessPath = string.Empty;

            //create path to domain
            if (domainNameParts_.Length >= 1)
            {
                for (int domainNamePart = 0; domainNamePart < domainNameParts_.Length; domainNamePart++)
                {
                    domainAccessPath += string.Format(DCSTRING, domainNameParts_[domainNamePart]);
                }                
            }            
        }

        private string LdapBaseString
        {
            get { return LDAPBASESTRING_ + domainLdapAccess; }
        }

        private string GetLdapStringWithGroupCN()
        {
            return LdapBaseString + GROUPBASESTRING_ + domainAccessPath;
        }

        private string GetLdapStringWithUserCN()
        {
            return LdapBaseString + USERBASESTRING_ + domainAccessPath;
        }

        private string GetLdapStringWithOrganisationUnit()
        {
            // The OU part comes from PathToLdapPathConverter and is placed between "/" and the DC
            // chain; with an empty OU path this gives "/" followed directly by ", DC = ...".
            return LdapBaseString + "/" + domainOrganisationUnitPath_ + domainAccessPath;
        }

        private string GetLdapStringWithoutOrganisationUnit()
        {
            return LdapBaseString + "/" + domainAccessPath.Remove(0, 1);
        }

        public DirectoryEntry LdapEntry
        {
            get
            {
                DirectoryEntry entry = null;

                // With an OU path the entry binds to the OU; without one it binds to the bare host
                // with no distinguished name.
                if (domainOrganisationUnitPath_ != string.Empty)
                {
                    string ldapString = GetLdapStringWithOrganisationUnit();

                    if (username_ == string.Empty && password_ == string.Empty)
                        entry = new DirectoryEntry(ldapString);
                    else
                        entry = new DirectoryEntry(ldapString, username_, password_, AuthenticationTypes.Secure);

                    return entry;
                }                
                else
                {
                    string ldapString = LdapBaseString;

                    if (username_ == string.Empty && password_ == string.Empty)
                        entry = new DirectoryEntry(ldapString);
                    else
                        entry = new DirectoryEntry(ldapString, username_, password_, AuthenticationTypes.Secure);

                    return entry;
                }              
            }
        }

        public DirectoryEntry LdapWholeDomainEntry
        {
            get
            {
                DirectoryEntry entry = null;
             
                // Always the domain root built from the DC chain, whether or not an OU path is
                // set.
                string ldapString = GetLdapStringWithoutOrganisationUnit();

                    if (username_ == string.Empty && password_ == string.Empty)
                        entry = new DirectoryEntry(ldapString);
                    else
                        entry = new DirectoryEntry(ldapString, username_, password_, AuthenticationTypes.Secure);

                    return entry;               
            }
        }

        public DirectoryEntry LdapUserEntry
        {
            get
            {
                DirectoryEntry entry = null;

                // Users are looked up under the OU when one is configured, otherwise under
                // CN=Users in the domain.
                if (domainOrganisationUnitPath_ != string.Empty)
                {
                    string ldapString = GetLdapStringWithOrganisationUnit();

                    if (username_ == string.Empty && password_ == string.Empty)
                        entry = new DirectoryEntry(ldapString);
                    else
                        entry = new DirectoryEntry(ldapString, username_, password_, AuthenticationTypes.Secure);

                    return entry;
                }                
                else
                {
                    string ldapString = GetLdapStringWithUserCN();

                    if (username_ == string.Empty && password_ == string.Empty)
                        entry = new DirectoryEntry(ldapString);
                    else
                        entry = new DirectoryEntry(ldapString, username_, password_, AuthenticationTypes.Secure);

                    return entry;
                }  
            }
        }

        public DirectoryEntry LdapGroupEntry
        {
            get
            {
                DirectoryEntry entry = null;

                    // Always CN=Groups, whether or not an OU path is set.
                    string ldapString = GetLdapStringWithGroupCN();

                    if (username_ == string.Empty && password_ == string.Empty)
                        entry = new DirectoryEntry(ldapString);
                    else
                        entry = new DirectoryEntry(ldapString, username_, password_, AuthenticationTypes.Secure);

                    return entry;
            }
        }

        /// <summary>
        /// Returns true only if a search from the bare host finds at least one object whose
        /// category is user and which has any name; bind, network or timeout failures end in the
        /// catch and give false.
        /// </summary>
        public bool CheckDomain()
        {
            try
            {
                DirectoryEntry entry = null; 
                DirectorySearcher search = null;
                    string ldapString = LdapBaseString;


                    if (username_ == string.Empty && password_ == string.Empty)
                    {
                        entry = new DirectoryEntry(ldapString);
                        search = new DirectorySearcher(entry);
                        // The client-side timeout comes from TimeoutConfigurator so an unreachable
                        // controller cannot block the search indefinitely.
                        search.ClientTimeout = TimeoutConfigurator.Timeout;
                    }
                    else
                    {
                        string ldapString_1 = GetLdapStringWithOrganisationUnit();

                        // The credential branch binds to the same bare-host path as the anonymous
                        // branch; only the credentials differ.
                        entry = new DirectoryEntry(ldapString, username_, password_, AuthenticationTypes.Secure);
                        search = new DirectorySearcher(entry);
                        search.ClientTimeout = TimeoutConfigurator.Timeout;
                    } 

                search.Filter = "(&(objectCategory=user)(name=*))";

                SearchResult result = search.FindOne();

                if (result != null)
                    return true;
                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Checks that the configured location exists with the expected object class;
        /// DirectoryEntry binds lazily, so a bad path or bad credentials surface when
        /// SchemaClassName is read and end in the catch as false.
        /// </summary>
        public bool CheckDomainPath()
        {
            try
            {
                DirectoryEntry entry = null; 
                
                    if (domainOrganisationUnitPath_ != string.Empty)
                    {
                        string ldapString = GetLdapStringWithOrganisationUnit();

                        if (username_ == string.Empty && password_ == string.Empty)
                            entry = new DirectoryEntry(ldapString);
                        else
                            entry = new DirectoryEntry(ldapString, username_, password_, AuthenticationTypes.Secure);

                        // An OU path passes only if the bound object is an organizationalUnit.
                        if (entry.SchemaClassName == ORGANIZATIONALUNIT)
                            return true;
                        return false;
                    }
                    else
                    {
                        // Without an OU, the CN=Users path is checked instead and must report the
                        // container schema class to pass.
                        string ldapString = GetLdapStringWithUserCN();

                        if (username_ == string.Empty && password_ == string.Empty)
                            entry = new DirectoryEntry(ldapString);
                        else
                            entry = new DirectoryEntry(ldapString, username_, password_, AuthenticationTypes.Secure);

                        if (entry.SchemaClassName == CONTAINER)
                            return true;
                        return false;
                    }
            }
            catch
            {
                return false;
            }
        }

        public string GetDomainPathInformation()
        {
            // Declared outside the try and set before binding so the error text can show which
            // path failed.
            string ldapString = string.Empty;

                try
                {
                    DirectoryEntry entry = null;

                    if (domainOrganisationUnitPath_ != string.Empty)
                    {
                        ldapString = GetLdapStringWithOrganisationUnit();

                        if (username_ == string.Empty && password_ == string.Empty)
                            entry = new DirectoryEntry(ldapString);
                        else
                            entry = new DirectoryEntry(ldapString, username_, password_, AuthenticationTypes.Secure);

                        // Reading SchemaEntry forces the bind, so failures appear here and are
                        // formatted as "path / message" by the catch.
                        DirectoryEntry schema = entry.SchemaEntry;

                        return string.Format("Path {0}, Schema {1}", entry.Path, schema.Name);
                    }
                    else
                    {
                        ldapString = GetLdapStringWithUserCN();

                        if (username_ == string.Empty && password_ == string.Empty)
                            entry = new DirectoryEntry(ldapString);
                        else
                            entry = new DirectoryEntry(ldapString, username_, password_, AuthenticationTypes.Secure);

                        DirectoryEntry schema = entry.SchemaEntry;

                        return string.Format("Path {0}, Schema {1}", entry.Path, schema.Name);

                    }    
                }
                catch (Exception exc)
                {
                    return string.Format("{0} / {1}", ldapString, exc.Message);
                }	    
        }

        public string GetDomainInformation()
        {
            // Always reports the OU form of the path, even when no OU path is set.
            return string.Format("LDAPString: {0} ", GetLdapStringWithOrganisationUnit());
        }

        public override string ToString()
        {
            // The password is shown as "****" so the value can be logged without exposing it.
            return string.Format("{0} / {1} / {2} / {3} / {4}", DomainName_,
                                                              DomainControllerName_,
                                                              DomainOrganisationUnitPath_,
                                                              Username_,
                                                              "****");
        }
    }
}
