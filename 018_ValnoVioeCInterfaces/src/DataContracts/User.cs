using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security;
using System.Security.Cryptography.X509Certificates;


namespace ValnoVio.eCInterfaces.DataContracts
{
    #region User
    /// <summary>
    /// Userdata
    /// </summary>
    [Serializable]
    [DataContract(Name = "User")]
    public class User
    {
        /// <summary>
        /// Empty constructor
        /// </summary>
        public User()
        {
            // New users default to active; the data contract serializer does not call this
            // constructor, so deserialized users take Active from the data.
            Active = true;
        }

        /// <summary>
        /// Gets or sets the name of the user.
        /// </summary>
        /// <value>
        /// The name of the user.
        /// </value>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the domain.
        /// </summary>
        /// <value>
        /// The domain.
        /// </value>
        [DataMember]
        public string Domain { get; set; }

        /// <summary>
        /// Gets or sets the password.
        /// </summary>
        /// <value>
        /// The password.
        /// </value>
        [DataMember]
        public string Password { get; set; }

        /// <summary>
        /// Gets or sets the Loginname.
        /// </summary>
        /// <value>
        /// The Loginname.
        /// </value>
        [DataMember]
        public string Loginname { get; set; }

        /// <summary>
        /// Gets or sets the SamAccountname.
        /// </summary>
        /// <value>
        /// The SamAccountname.
        /// </value>
        [DataMember]
        public string SamAccountname { get; set; }

        /// <summary>
        /// Gets or sets the firstname.
        /// </summary>
        /// <value>
        /// The firstname.
        /// </value>
        [DataMember]
        public string FirstName { get; set; }

        /// <summary>
        /// Gets or sets the last name.
        /// </summary>
        /// <value>
        /// The last name.
        /// </value>
        [DataMember]
        public string LastName { get; set; }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>
        /// The description.
        /// </value>
        [DataMember]
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the street.
        /// </summary>
        /// <value>
        /// The street.
        /// </value>
        [DataMember]
        public string Street { get; set; }

        /// <summary>
        /// Gets or sets the city.
        /// </summary>
        /// <value>
        /// The city.
        /// </value>
        [DataMember]
        public string City { get; set; }

        /// <summary>
        /// Gets or sets the province.
        /// </summary>
        /// <value>
        /// The province.
        /// </value>
        [DataMember]
        public string Province { get; set; }

        /// <summary>
        /// Gets or sets the postcode.
        /// </summary>
        /// <value>
        /// The postcode.
        /// </value>
        [DataMember]
        public string Postcode { get; set; }

        /// <summary>
        /// Gets or sets the country.
        /// </summary>
        /// <value>
        /// The country.
        /// </value>
        [DataMember]
        public string Country { get; set; }

        /// <summary>
        /// Gets or sets the organisation.
        /// </summary>
        /// <value>
        /// The organisation.
        /// </value>
        [DataMember]
        public string Organisation { get; set; }

        /// <summary>
        /// Gets or sets the telephonenumber.
        /// </summary>
        /// <value>
        /// The telephonenumber.
        /// </value>
        [DataMember]
        public string Telephonenumber { get; set; }

        /// <summary>
        /// Gets or sets the mobile.
        /// </summary>
        /// <value>
        /// The mobile.
        /// </value>
        [DataMember]
        public string Mobile { get; set; }

        /// <summary>
        /// Gets or sets the homephone.
        /// </summary>
        /// <value>
        /// The homephone.
        /// </value>
        [DataMember]
        public string Homephone { get; set; }

        /// <summary>
        /// Gets or sets the pager.
        /// </summary>
        /// <value>
        /// The pager.
        /// </value>
        [DataMember]
        public string Pager { get; set; }

        /// <summary>
        /// Gets or sets the fax.
        /// </summary>
        /// <value>
        /// The fax.
        /// </value>
        [DataMember]
        public string Fax { get; set; }

        /// <summary>
        /// Gets or sets the mail adresse.
        /// </summary>
        /// <value>
        /// The mail adresse.
        /// </value>
        [DataMember]
        public string MailAdresse { get; set; }

        /// <summary>
        /// Gets or sets the website.
        /// </summary>
        /// <value>
        /// The website.
        /// </value>
        [DataMember]
        public string Website { get; set; }

        /// <summary>
        /// Gets or sets the company.
        /// </summary>
        /// <value>
        /// The company.
        /// </value>
        [DataMember]
        public string Company { get; set; }

        /// <summary>
        /// Gets or sets when created.
        /// </summary>
        /// <value>
        /// When created.
        /// </value>
        [DataMember]
        public DateTime WhenCreated { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="User"/> is active.
        /// </summary>
        /// <value> <c>true</c> if active; otherwise, <c>false</c>.</value>
        [DataMember]
        public bool Active { get; set; }

        /// <summary>
        /// Is this user Password Encrypted
        /// </summary>
        [DataMember]
        public bool IsEncrypted { get; set; }
    }
    #endregion

    #region Group
    /// <summary>
    /// Groupdata
    /// </summary>
    [Serializable]
    [DataContract(Name = "Group")]
    public class Group
    {
        /// <summary>
        /// Empty constructor creates the Memberlist
        /// </summary>
        public Group()
        {
            // Deserialized groups get Members from the data, because the data contract serializer
            // skips this constructor.
            Members = new List<User>();
        }

        /// <summary>
        /// Name of the group
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Domaincontroller and OU joined up.
        /// </summary>
        [DataMember]
        public string Domain { get; set; }

        /// <summary>
        /// List of the Users that are part of the group
        /// </summary>
        [DataMember]
        public List<User> Members { get; set; }

        /// <summary>
        /// Creationdate of the group
        /// </summary>
        [DataMember]
        public DateTime CreationDate { get; set; }

    }
    #endregion

}
