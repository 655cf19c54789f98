using System;
using System.Runtime.Serialization;
namespace ValnoVio.eCInterfaces.DataContracts
{
    /// <summary>
    /// Domaindata for an ApacheDirectory
    /// </summary>
    [Serializable]
    [DataContract(Name = "Domain")]
    public class Domain
    {
        /// <summary>
        /// Empty constructor
        /// </summary>
        public Domain()
        {
        }

        /// <summary>
        /// Name of the Domain
        /// </summary>
        [DataMember]
        public string DomainName { get; set; }

        /// <summary>
        /// Ipadress or hostname of the Domain Controller
        /// </summary>
        [DataMember]
        public string DomainController { get; set; }

        /// <summary>
        /// Path of the Domain OrganisationUnit
        /// </summary>
        /// <remarks>
        /// Is this is null, we are using the standardpath
        /// </remarks>
        [DataMember]
        public string DomainOrganisationUnitPath { get; set; }

        /// <summary>
        /// Username of the User that has access to the Domain or Organisationunit
        /// </summary>
        [DataMember]
        public string Username { get; set; }

        /// <summary>
        /// Password of User that has acces rights
        /// </summary>
        [DataMember]
        public string Password { get; set; }

        /// <summary>
        /// if this is true, we use the LDAP access string for Ldap communication (use only if there is no other way)
        /// </summary>
        [DataMember]
        public bool UseDomainControllerAndDomainNameForLdapAccess { get; set; }

        /// <summary>
        /// Something like LDAP://localhost/CN=User,CN=System,DC=xy
        /// </summary>
        [DataMember]
        public string LdapAccessString { get; set; }

        /// <summary>
        /// if this variable is true, the ecert-Domain-Controller was able to make contact
        /// to the Domain
        /// </summary>
        [DataMember]
        public bool IsReachable { get; set; }

        /// <summary>
        /// Property wich specifies that a user from a different (child) organisational unit within the same legal entity (domain) has the possibility to log on to any other organisational unit (child or parent) of that domain.
        /// Doesn't work with sub-OUs. That's why allowUserAuthenticationInWholeDomain has to be true - because than the user is searched in the root OU of the domain
        /// </summary>
        [DataMember]
        public bool AllowUserAuthenticationInWholeDomain { get; set; }

        /// <summary>
        /// Text representation of the Domaindata
        /// </summary>
        /// <returns>Domaindata as a string</returns>
        public override string ToString()
        {
	        // The output masks the Password value.
	        return string.Format(" {0} / {1} / {2} / {3} / {4} / {5} ", DomainName, DomainController, DomainOrganisationUnitPath, UseDomainControllerAndDomainNameForLdapAccess.ToString(), Username, "****");
	
        }
    }
}
