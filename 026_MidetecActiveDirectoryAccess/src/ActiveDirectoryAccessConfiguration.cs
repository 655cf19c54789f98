/*
 * Reads the activeDirectoryAccess section from the application configuration and keeps the domain
 * entry whose name equals the requested one, ignoring case. The section exposes a collection of
 * domain elements keyed by domainName, and each element returns its attributes through read-only
 * properties, with defaults for the optional ones. Callers only see the matching LdapInformation,
 * which stays null when nothing matches.
 */
using System;
using System.Configuration;

namespace Midetec.ActiveDirectoryAccess
{
    /// <summary>
    /// The LDAP settings of one domain, read from the application configuration:
    /// <code>
    /// &lt;section name="activeDirectoryAccess" type="Midetec.ActiveDirectoryAccess.ActiveDirectoryAccessSection, Midetec.ActiveDirectoryAccess" /&gt;
    /// &lt;activeDirectoryAccess&gt;&lt;domains&gt;
    ///   &lt;domain domainName="corp.example" domainController="dc01" username="..." password="..." /&gt;
    /// &lt;/domains&gt;&lt;/activeDirectoryAccess&gt;
    /// </code>
    /// LdapInformation is null when the domain is not configured.
    /// </summary>
    public class ActiveDirectoryAccessConfiguration
    {
        public const string SectionName = "activeDirectoryAccess";

        public ActiveDirectoryAccessConfiguration(string domainName)
        {
            var section = ConfigurationManager.GetSection(SectionName) as ActiveDirectoryAccessSection;
            // A missing section, a section of another type (the as cast gives null) or a null
            // domain name all leave LdapInformation null rather than throwing.
            if (section != null && domainName != null)
            {
                foreach (LdapInformation domain in section.Domains)
                {
                    // The loop does not stop at a match, so if several entries match ignoring
                    // case, the last one in the collection is kept.
                    if (string.Equals(domain.DomainName, domainName, StringComparison.OrdinalIgnoreCase))
                        LdapInformation = domain;
                }
            }
        }

        public LdapInformation LdapInformation { get; private set; }
    }

    /// <summary>
    /// The configuration section holding the domains.
    /// </summary>
    public class ActiveDirectoryAccessSection : ConfigurationSection
    {
        [ConfigurationProperty("domains")]
        [ConfigurationCollection(typeof(LdapInformation), AddItemName = "domain")]
        public LdapInformationCollection Domains
        {
            // The element is created through LdapInformationCollection, whose entries are written
            // as domain elements, as the AddItemName above sets.
            get { return (LdapInformationCollection)this["domains"]; }
        }
    }

    public class LdapInformationCollection : ConfigurationElementCollection
    {
        protected override ConfigurationElement CreateNewElement()
        {
            return new LdapInformation();
        }

        /// <summary>
        /// Entries are keyed by their domainName, the attribute marked as the required key on
        /// LdapInformation.
        /// </summary>
        protected override object GetElementKey(ConfigurationElement element)
        {
            return ((LdapInformation)element).DomainName;
        }
    }

    /// <summary>
    /// Domain name, domain controller (host or host:port), optional organisational unit path
    /// ("Parent/Child") and the service account the directory is accessed with.
    /// </summary>
    public class LdapInformation : ConfigurationElement
    {
        [ConfigurationProperty("domainName", IsRequired = true, IsKey = true)]
        public string DomainName { get { return (string)this["domainName"]; } }

        [ConfigurationProperty("domainController", IsRequired = true)]
        public string DomainController { get { return (string)this["domainController"]; } }

        /// <summary>
        /// Optional text attributes default to empty strings, so an absent path or account reads as
        /// "" rather than null.
        /// </summary>
        [ConfigurationProperty("domainOrganisationUnitPath", DefaultValue = "")]
        public string DomainOrganisationUnitPath { get { return (string)this["domainOrganisationUnitPath"]; } }

        [ConfigurationProperty("username", DefaultValue = "")]
        public string Username { get { return (string)this["username"]; } }

        [ConfigurationProperty("password", DefaultValue = "")]
        public string Password { get { return (string)this["password"]; } }

        /// <summary>
        /// Each of the three switches reads as false when its attribute is left out.
        /// </summary>
        [ConfigurationProperty("useDomainControllerAndDomainNameForLdapAccess", DefaultValue = false)]
        public bool UseDomainControllerAndDomainNameForLdapAccess { get { return (bool)this["useDomainControllerAndDomainNameForLdapAccess"]; } }

        [ConfigurationProperty("allowUserAuthenticationInWholeDomain", DefaultValue = false)]
        public bool AllowUserAuthenticationInWholeDomain { get { return (bool)this["allowUserAuthenticationInWholeDomain"]; } }

        [ConfigurationProperty("accessViaService", DefaultValue = false)]
        public bool AccessViaService { get { return (bool)this["accessViaService"]; } }
    }
}
