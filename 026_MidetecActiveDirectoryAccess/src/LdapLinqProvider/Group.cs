/*
 * Runs LDAP searches against Active Directory and turns each hit into a User or a Group. Execute
 * picks a search root from the accessor, builds an objectClass filter from T or TResult, pages
 * through the results and passes each SearchResult to AttributeConverter. AttributeConverter sends
 * it to FillUser or FillGroup based on T. Those copy attribute values through GetFirstItem and
 * ToType, which bring typed or text values into the target CLR type. Group is the plain container
 * for group hits, and every Process overload of GroupByMethod throws NotSupportedException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.DirectoryServices;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;

using ValnoVio.eCInterfaces.DataContracts;

namespace Midetec.ActiveDirectoryAccess.LdapLinqProvider
{
    /// <summary>
    /// The expression executer.
    /// </summary>
    /// <typeparam name="T">
    /// 
    /// </typeparam>
    /// <typeparam name="TResult">
    /// 
    /// </typeparam>
    public class ExpressionExecuter<T, TResult>
    {
        // Fields
        private const string CN = "cn";
        /// <summary>
        /// These keys are compared with ordinal == in FillGroup, so they must match the exact
        /// casing of the keys in the search result's property collection.
        /// </summary>
        private const string MEMBER = "member";
        private const string WHENCREATED = "whencreated";
        /// <summary>
        /// Supplies both search roots: LdapEntry, the default, and LdapWholeDomainEntry. Execute
        /// and Login read them on each call.
        /// </summary>
        private LdapAccessor ldapAccessor;

        /// <summary>
        /// The check whole domain.
        /// </summary>
        private bool checkWholeDomain;

        // Constructor
        public ExpressionExecuter(LdapAccessor ldapAccessor, bool checkWholeDomain = false)
        {
            this.ldapAccessor = ldapAccessor;
            this.checkWholeDomain = checkWholeDomain;
        }

        /// <summary>
        /// The execute.
        /// </summary>
        /// <param name="query">
        /// The query.
        /// </param>
        /// <returns>
        /// </returns>
        public IEnumerable<T> Execute(string query)
        {
            // Results are buffered here so the searcher and its result collection can be disposed
            // before returning. The caller gets a fully materialised list, not a live enumeration.
            var collection = new List<T>();

            var directoryEntry = ldapAccessor.LdapEntry; //ldap

            // With the flag set, user searches start from the domain-wide entry instead of the
            // default one.
            if(checkWholeDomain) directoryEntry = ldapAccessor.LdapWholeDomainEntry;

            // If neither type argument is User or Group, the filter stays null and the search runs
            // from the default or domain entry without an objectClass clause.
            string filter = null;

            // The filter choice checks both T and TResult, but AttributeConverter later checks
            // only T.
            if (typeof(T) == typeof(User) || typeof(TResult) == typeof(User))
            {
                // "*" means match all: only the objectClass clause is emitted, giving
                // "(&(objectClass=user))".
                if (query == "*")
                {
                    filter = string.Format("(&(objectClass=user))");
                }
                else 
                {
                    // The query must be a bare filter term without outer parentheses, because the
                    // format adds them. For example, "sAMAccountName=jdoe" becomes
                    // "(&(objectClass=user)(sAMAccountName=jdoe))".
                    filter = string.Format("(&(objectClass=user)({0}))", query);
                }
            }
            else if (typeof(T) == typeof(Group) || typeof(TResult) == typeof(Group))
            {
                if (query == "*")
                {
                    filter = string.Format("(&(objectClass=group))");
                }
                else
                {
                    // For example, "cn=Sales" becomes "(&(objectClass=group)(cn=Sales))".
                    filter = string.Format("(&(objectClass=group)({0}))", query);
                }
                // Group searches always run domain-wide, whatever checkWholeDomain says.
                directoryEntry = ldapAccessor.LdapWholeDomainEntry;
            }

            //prepare query
            using (var searcher = new DirectorySearcher(directoryEntry, filter))
            {
                // The client-side timeout comes from the shared TimeoutConfigurator setting, so
                // every search here uses the same limit.
                searcher.ClientTimeout = TimeoutConfigurator.Timeout;
                // A non-zero PageSize makes the searcher request paged results. Result sets larger
                // than the server's size limit then arrive in pages of 1000 instead of being cut
                // off.
                searcher.PageSize = 1000;

                //iterate through answers
                using (var results = searcher.FindAll())
                {
                    foreach (SearchResult answer in results)
                    {
                        collection.Add(AttributeConverter(answer));
                    }
                }
            }
            return collection;
        }

        /// <summary>
        /// Only the first value of a multi-valued attribute is kept. An empty collection yields
        /// default(TResultItem): null for string, 0 for int, DateTime.MinValue for DateTime.
        /// </summary>
        private TResultItem GetFirstItem<TResultItem>(ReadOnlyCollectionBase item)
        {
            foreach (var value in item)
            {
                // Returning inside the loop ends it on the first element after converting it.
                return (TResultItem)ToType(value, typeof(TResultItem));
            };
            return default(TResultItem);
        }

        /// <summary>
        /// Windows (ADSI) hands over integer and date attributes typed; Mono's System.DirectoryServices
        /// hands over every value as text (dates as GeneralizedTime, e.g. 20200101120000Z).
        /// </summary>
        private static object ToType(object value, Type type)
        {
            // Only two text forms are accepted, whole seconds or one fractional digit, each with a
            // trailing Z. Any other form throws FormatException. The styles read the text as UTC
            // and keep the result in UTC.
            if (value is string && type == typeof(DateTime))
                return DateTime.ParseExact((string)value, new[] { "yyyyMMddHHmmss'Z'", "yyyyMMddHHmmss.f'Z'" }, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal);
            // All other values go through Convert.ChangeType with the invariant culture. A value
            // already of the target type passes through, and the text "512" for int becomes 512. A
            // value that cannot be converted throws.
            return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Fills a user from the search result.
        /// </summary>
        /// <param name="result">
        /// The result.
        /// </param>
        /// <returns>
        /// </returns>
        private T FillUser(SearchResult result)
        {
            var userResult = new User();
            // Only the attributes returned by the search are visited. Absent ones leave their
            // properties at defaults: null strings, Active false, and WhenCreated at
            // DateTime.MinValue.
            foreach (DictionaryEntry prop in result.Properties)
            {
                var key = (string)prop.Key;
                // The else-if chain uses ordinal, case-sensitive comparison, and each key fills at
                // most one property. If two constants shared a value, only the first branch would
                // fire.
                if (key == ActiveDirectoryAttributes.City)
                {
                    userResult.City = GetFirstItem<string>((ReadOnlyCollectionBase)prop.Value);
                }
                else if (key == ActiveDirectoryAttributes.Cn)
                {
                    userResult.Name = GetFirstItem<string>((ReadOnlyCollectionBase)prop.Value);
                }
                else if (key == ActiveDirectoryAttributes.Loginname)
                {
                    userResult.Loginname = GetFirstItem<string>((ReadOnlyCollectionBase)prop.Value);
                }
                else if (key == ActiveDirectoryAttributes.SAMAccountname)
                {
                    userResult.SamAccountname = GetFirstItem<string>((ReadOnlyCollectionBase)prop.Value);
                }

                else if (key == ActiveDirectoryAttributes.Company)
                {
                    userResult.Company = GetFirstItem<string>((ReadOnlyCollectionBase)prop.Value);
                }

                else if (key == ActiveDirectoryAttributes.Country)
                {
                    userResult.Country = GetFirstItem<string>((ReadOnlyCollectionBase)prop.Value);
                }

                else if (key == ActiveDirectoryAttributes.Description)
                {
                    userResult.Description = GetFirstItem<string>((ReadOnlyCollectionBase)prop.Value);
                }

                else if (key == ActiveDirectoryAttributes.Fax)
                {
                    userResult.Fax = GetFirstItem<string>((ReadOnlyCollectionBase)prop.Value);
                }

                else if (key == ActiveDirectoryAttributes.FirstName)
                {
                    userResult.FirstName = GetFirstItem<string>((ReadOnlyCollectionBase)prop.Value);
                }

                else if (key == ActiveDirectoryAttributes.Homephone)
                {
                    userResult.Homephone = GetFirstItem<string>((ReadOnlyCollectionBase)prop.Value);
                }

                else if (key == ActiveDirectoryAttributes.LastName)
                {
                    userResult.LastName = GetFirstItem<string>((ReadOnlyCollectionBase)prop.Value);
                }

                else if (key == ActiveDirectoryAttributes.Mobile)
                {
                    userResult.Mobile = GetFirstItem<string>((ReadOnlyCollectionBase)prop.Value);
                }

                else if (key == ActiveDirectoryAttributes.Pager)
                {
                    userResult.Pager = GetFirstItem<string>((ReadOnlyCollectionBase)prop.Value);
                }

                else if (key == ActiveDirectoryAttributes.Postcode)
                {
                    userResult.Postcode = GetFirstItem<string>((ReadOnlyCollectionBase)prop.Value);
                }

                else if (key == ActiveDirectoryAttributes.Province)
                {
                    userResult.Province = GetFirstItem<string>((ReadOnlyCollectionBase)prop.Value);
                }

                else if (key == ActiveDirectoryAttributes.Street)
                {
                    userResult.Street = GetFirstItem<string>((ReadOnlyCollectionBase)prop.Value);
                }

                else if (key == ActiveDirectoryAttributes.Mail)
                {
                    userResult.MailAdresse = GetFirstItem<string>((ReadOnlyCollectionBase)prop.Value);
                }

                else if (key == ActiveDirectoryAttributes.Telephonenumber)
                {
                    userResult.Telephonenumber = GetFirstItem<string>((ReadOnlyCollectionBase)prop.Value);
                }
                else if (key == ActiveDirectoryAttributes.Organisation)
                {
                    userResult.Organisation = GetFirstItem<string>((ReadOnlyCollectionBase)prop.Value);
                }
                else if (key == ActiveDirectoryAttributes.Website)
                {
                    userResult.Website = GetFirstItem<string>((ReadOnlyCollectionBase)prop.Value);
                }
                else if (key == ActiveDirectoryAttributes.Whencreated)
                {
                    userResult.WhenCreated = GetFirstItem<DateTime>((ReadOnlyCollectionBase)prop.Value);
                }
                else if (key == ActiveDirectoryAttributes.UserAccountControl)
                {
                    // Example: 512 (0x200) & 0x0002 = 0, so the account is active. 514 (0x202) &
                    // 0x0002 = 2, so it is inactive.
                    var userAccountControl = GetFirstItem<int>((ReadOnlyCollectionBase)prop.Value);
                    // The account is active unless bit 0x0002 (account disabled) is set
                    if ((userAccountControl & 0x0002) == 0) userResult.Active = true;
                    else userResult.Active = false;
                }
            }
            // The object cast is required because T is generic. It only succeeds when T is User,
            // which AttributeConverter guarantees.
            return (T)(object)userResult;
        }

        /// <summary>
        /// Fills a group from the search result.
        /// </summary>
        /// <param name="result">
        /// The result.
        /// </param>
        /// <returns>
        /// </returns>
        private T FillGroup(SearchResult result)
        {
            Group group = new Group();
            foreach (DictionaryEntry prop in result.Properties)
            {
                var key = (string)prop.Key;
                // Unlike FillUser, these are separate ifs that compare against this class's
                // lowercase constants rather than ActiveDirectoryAttributes.
                if (key == CN)
                {
                    // Each value is assigned in turn, so the last cn value wins. FillUser keeps
                    // the first value instead.
                    foreach (var cn in (ReadOnlyCollectionBase)prop.Value)
                    {
                        group.Name = (string)cn;
                    }
                }
                if (key == MEMBER)
                {
                    // Every value is appended as its ToString() text in result order, and
                    // duplicates are kept.
                    foreach (var loginname in (ResultPropertyValueCollection)prop.Value)
                    {
                        group.Members.Add(loginname.ToString());
                    }
                }
                if (key == WHENCREATED)
                {
                    // The last value wins. ToType accepts both a typed DateTime and a
                    // GeneralizedTime string.
                    foreach (var whencreated in (ResultPropertyValueCollection)prop.Value)
                    {
                        group.CreationDate = (DateTime)ToType(whencreated, typeof(DateTime));
                    }
                }

            }
            return (T)(object)group;
        }

        /// <summary>
        /// The attribute converter.
        /// </summary>
        /// <param name="result">
        /// The result.
        /// </param>
        /// <returns>
        /// </returns>
        public T AttributeConverter(SearchResult result)
        {
            // Dispatch uses only T. Any other T returns default(T), null for reference types, and
            // Execute adds that to its list for each hit.
            if (typeof(T) == typeof(User))
            {
                return FillUser(result);
            }
            else if (typeof(T) == typeof(Group))
            {
                return FillGroup(result);
            }
            return default(T);
        }

        /// <summary>
        /// The login.
        /// </summary>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        public bool Login()
        {
            // Enumerating Children forces a bind and a one-level listing. A connection or
            // credential failure surfaces as an exception from the enumeration, so the method
            // either returns true or throws.
            var directoryEntry = ldapAccessor.LdapEntry; //ldap

            foreach (DirectoryEntry userFolder in directoryEntry.Children)
            {
                var name = userFolder.Name;
            }
            return true;
        }
    }



    /// <summary>
    /// The group.
    /// </summary>
    public class Group
    {
        
        public string Name { get; set; }

        /// <summary>
        /// Members is created in the constructor so FillGroup can call Add without a null check.
        /// The public setter still allows replacing it, including with null.
        /// </summary>
        public List<string> Members { get; set; }
        /// <summary>
        /// This stays at DateTime.MinValue when the search returns no whencreated value.
        /// </summary>
        public DateTime CreationDate { get; set; }

        public Group()
        {
            Members = new List<string>();
        }
    }

    /// <summary>
    /// The group by method.
    /// </summary>
    /// <typeparam name="T">
    /// 
    /// </typeparam>
    public class GroupByMethod<T> : IMethod<T>
    {
        private Expression methodExpression;

        public Expression MethodExpression
        {
            get
            {
                return methodExpression;
            }

            set
            {
                methodExpression = value;
            }
        }

        /// <summary>
        /// This overload and the three below throw NotSupportedException, whatever MethodExpression
        /// holds. Any group-by routed here fails at call time rather than returning results.
        /// </summary>
        public IEnumerable<T> Process()
        {
            throw new NotSupportedException();
        }

        public IEnumerable<T> Process(Expression expression)
        {
            throw new NotSupportedException();
        }

        public IEnumerable<T> Process<TIn>(IEnumerable<TIn> iEnumerable)
        {
            throw new NotSupportedException();
        }

        public IEnumerable<T> Process<TLocalResult>(TLocalResult query)
        {
            throw new NotSupportedException();
        }
    }
}
