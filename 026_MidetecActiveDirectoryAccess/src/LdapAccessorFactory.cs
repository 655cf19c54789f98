/*
 * Turns a Domain into an LdapAccessor by passing its name, controller, unit path, account and two
 * access flags to the constructor, and rejects a null domain with DomainNotAvailableException.
 */
using ValnoVio.eCInterfaces.DataContracts;

namespace Midetec.ActiveDirectoryAccess
{
    /// <summary>
    /// Builds the LdapAccessor for a domain.
    /// </summary>
    public static class LdapAccessorFactory
    {
        public static LdapAccessor CreateInstance(Domain domain)
        {
            if (domain == null)
                throw new DomainNotAvailableException("domain is null");

            return new LdapAccessor(domain.DomainName, domain.DomainController, domain.DomainOrganisationUnitPath, domain.Username, domain.Password, domain.UseDomainControllerAndDomainNameForLdapAccess, domain.AllowUserAuthenticationInWholeDomain);
        }
    }
}
