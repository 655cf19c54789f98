namespace Midetec.ActiveDirectoryAccess.LdapLinqProvider
{
    /// <summary>
    /// The active directory attributes.
    /// </summary>
    public struct ActiveDirectoryAttributes
    {
        // Constant
        private static readonly string cn = "cn";
        /// <summary>
        /// All names are lower case because FillUser compares them with == against the result's
        /// property keys. That comparison is case-sensitive, so a key differing only in case is
        /// ignored.
        /// </summary>
        private static readonly string sAMAccountname = "samaccountname";
        private static readonly string name = "name";
        /// <summary>
        /// The login name maps to userPrincipalName, which SetAttributes fills in the name@domain
        /// form; sAMAccountName is a separate attribute.
        /// </summary>
        private static readonly string loginname = "userprincipalname";
        private static readonly string whencreated = "whencreated";
        private static readonly string firstName = "givenname";
        /// <summary>
        /// "sn" is the directory's surname attribute.
        /// </summary>
        private static readonly string lastName = "sn";
        private static readonly string company = "company";
        private static readonly string description = "description";
        private static readonly string street = "streetaddress";
        /// <summary>
        /// "l", "st" and "c" are the short directory names for locality, state and country.
        /// </summary>
        private static readonly string city = "l";
        private static readonly string province = "st";
        private static readonly string postcode = "postalcode";
        private static readonly string country = "c";
        /// <summary>
        /// Organisation maps to the "title" attribute.
        /// </summary>
        private static readonly string organisation = "title";
        private static readonly string telephonenumber = "telephonenumber";
        private static readonly string homephone = "homephone";
        private static readonly string mobile = "mobile";
        private static readonly string pager = "pager";
        private static readonly string fax = "facsimiletelephonenumber";
        private static readonly string mail = "mail";
        private static readonly string website = "wwwhomepage";
        /// <summary>
        /// Holds an integer bit field rather than text.
        /// </summary>
        private static readonly string userAccountControl = "useraccountcontrol";

        /// <summary>
        /// Gets the cn.
        /// </summary>
        /// <returns>
        /// Use this cn
        /// </returns>
        public static string Cn
        {
            // Every member is static, so no instance is needed to read these names.
            get
            {
                return cn;
            }


        }

        /// <summary>
        /// Gets the sam account name.
        /// </summary>
        public static string SAMAccountname
        {
            get
            {
                return sAMAccountname;
            }


        }

        /// <summary>
        /// Gets the name.
        /// </summary>
        public static string Name
        {
            get
            {
                return name;
            }


        }

        /// <summary>
        /// Gets the loginname.
        /// </summary>
        /// <returns>
        /// Loginname
        /// </returns>
        public static string Loginname
        {
            get
            {
                return loginname;
            }


        }

        /// <summary>
        /// Gets the whencreated.
        /// </summary>
        /// <returns>
        /// When was it created
        /// </returns>
        public static string Whencreated
        {
            get
            {
                return whencreated;
            }


        }

        /// <summary>
        /// Gets the first name.
        /// </summary>
        public static string FirstName
        {
            get
            {
                return firstName;
            }


        }

        /// <summary>
        /// Gets the last name.
        /// </summary>
        public static string LastName
        {
            get
            {
                return lastName;
            }


        }

        /// <summary>
        /// Gets the company.
        /// </summary>
        public static string Company
        {
            get
            {
                return company;
            }


        }

        /// <summary>
        /// Gets the description.
        /// </summary>
        public static string Description
        {
            get
            {
                return description;
            }


        }

        /// <summary>
        /// Gets the street.
        /// </summary>
        public static string Street
        {
            get
            {
                return street;
            }


        }

        /// <summary>
        /// Gets the city.
        /// </summary>
        public static string City
        {
            get
            {
                return city;
            }


        }

        /// <summary>
        /// Gets the province.
        /// </summary>
        public static string Province
        {
            get
            {
                return province;
            }


        }

        /// <summary>
        /// Gets the postcode.
        /// </summary>
        public static string Postcode
        {
            get
            {
                return postcode;
            }


        }

        /// <summary>
        /// Gets the country.
        /// </summary>
        public static string Country
        {
            get
            {
                return country;
            }


        }

        /// <summary>
        /// Gets the organisation.
        /// </summary>
        public static string Organisation
        {
            get
            {
                return organisation;
            }


        }

        /// <summary>
        /// Gets the telephonenumber.
        /// </summary>
        public static string Telephonenumber
        {
            get
            {
                return telephonenumber;
            }


        }

        /// <summary>
        /// Gets the homephone.
        /// </summary>
        public static string Homephone
        {
            get
            {
                return homephone;
            }


        }

        /// <summary>
        /// Gets the mobile.
        /// </summary>
        public static string Mobile
        {
            get
            {
                return mobile;
            }


        }

        /// <summary>
        /// Gets the pager.
        /// </summary>
        public static string Pager
        {
            get
            {
                return pager;
            }


        }

        /// <summary>
        /// Gets the fax.
        /// </summary>
        public static string Fax
        {
            get
            {
                return fax;
            }


        }

        /// <summary>
        /// Gets the mail.
        /// </summary>
        public static string Mail
        {
            get
            {
                return mail;
            }


        }

        /// <summary>
        /// Gets the website.
        /// </summary>
        public static string Website
        {
            get
            {
                return website;
            }


        }

        /// <summary>
        /// Gets the user account control.
        /// </summary>
        /// <returns>
        /// Shows weathers the user is active, disabled or if the password should be updated
        /// </returns>
        public static string UserAccountControl
        {
            // SetAttributes clears bit 0x0002 in this value, while FillUser counts only two exact
            // values as active.
            get
            {
                return userAccountControl;
            }


        }

        /// <summary>
        /// The attributes to load.
        /// </summary>
        /// <returns>
        /// What attributes should be loaded
        /// </returns>
        public static string[] AttributesToLoad()
        {

            // A new array is built on each call, so a caller may change it without affecting other
            // callers. The sAMAccountName name is not in this list.
            return
                new[]
                    {
                        cn,
                        name,
                        loginname,
                        whencreated,
                        firstName,
                        lastName,
                        company,
                        description,
                        street,
                        city,
                        province,
                        postcode,
                        country,
                        organisation,
                        telephonenumber,
                        homephone,
                        mobile,
                        pager,
                        fax,
                        mail,
                        website,
                        userAccountControl
                    };
        }
    }
}
