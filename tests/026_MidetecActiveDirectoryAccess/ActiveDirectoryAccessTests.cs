/*
 * Runs the directory access library against the LDAP server configured for corp.example. It covers
 * the LINQ provider's filtering, ordering and mapping, reading and writing accounts, enabling,
 * disabling, deleting and creating them, and password resets. Every test builds its Domain from
 * the configuration through LoadDomain. It then reaches the directory either through the factory's
 * IActiveDirectoryAccess or through a QuerableContext over an LDAP accessor. Assertions rest on
 * the seeded entries, and tests that change an account each use a different seeded one. The
 * ObjectConverter test works on a DataView alone, without the server.
 */
using System;
using System.Data;
using System.Linq;
using Midetec.ActiveDirectoryAccess;
using Midetec.ActiveDirectoryAccess.LinqExtentions;
using Midetec.ActiveDirectoryAccess.LdapLinqProvider;
using ValnoVio.eCInterfaces.DataContracts;
using Xunit;
using Group = Midetec.ActiveDirectoryAccess.LdapLinqProvider.Group;

namespace Tests.ActiveDirectoryAccessTests
{
    // Against the Active Directory stand-in (stubs/ActiveDirectory/slapd.sh start, domain corp.example
    // from Tests.dll.config). Each changing test works on its own seed user.
    // Mono's LDAP connections misbehave when finalized beside other tests (an AppDomain unload
    // then hangs), so these run in a test process of their own (build-and-test.sh).
    [Trait("Process", "Ldap")]
    public class ActiveDirectoryAccessTests
    {
        // The domain as the client (027) builds it from the configuration, in local mode.
        private static Domain LoadDomain(string domainName)
        {
            // Copies the configured LDAP settings into a new Domain contract, so a test can alter
            // its copy (domain name, unit path, whole-domain search) without touching what other
            // tests load.
            LdapInformation ldap = new ActiveDirectoryAccessConfiguration(domainName).LdapInformation;
            return new Domain
            {
                DomainName = ldap.DomainName,
                DomainController = ldap.DomainController,
                DomainOrganisationUnitPath = ldap.DomainOrganisationUnitPath,
                UseDomainControllerAndDomainNameForLdapAccess = ldap.UseDomainControllerAndDomainNameForLdapAccess,
                AllowUserAuthenticationInWholeDomain = ldap.AllowUserAuthenticationInWholeDomain,
                Username = ldap.Username,
                Password = ldap.Password
            };
        }

        /// <summary>
        /// Gives a fresh access object per call, so tests that call Access() more than once get
        /// separate instances over the same configured domain.
        /// </summary>
        private static IActiveDirectoryAccess Access()
        {
            return new LocalActiveDirectoryAccessFactory().Create(LoadDomain("corp.example"));
        }

        /// <summary>
        /// The LINQ side goes through an accessor made by LdapAccessorFactory rather than the
        /// access factory, and each call gives a new provider context.
        /// </summary>
        private static QuerableProviderContext Provider()
        {
            return new QuerableProviderContext(LdapAccessorFactory.CreateInstance(LoadDomain("corp.example")));
        }

        [Fact]
        public void LinqProvider_FiltersUsersOnTheServerAndOrdersThem()
        {
            // Two seeded accounts have a sAMAccountName starting with j; ordering by last name
            // must put Doe before Smith whatever order the server returns them in.
            var users = from u in new QuerableContext<User>(Provider())
                        where u.SamAccountname.StartsWith("j")
                        orderby u.LastName
                        select u;
            Assert.Equal(new[] { "Doe", "Smith" }, users.AsEnumerable().Select(u => u.LastName).ToArray());

            // An equality filter that matches no entry must give an empty sequence, not null or an
            // exception.
            var byName = from u in new QuerableContext<User>(Provider())
                         where u.SamAccountname == "nobody"
                         select u;
            Assert.Empty(byName.AsEnumerable().ToList());
        }

        [Fact]
        public void LinqProvider_ListsGroupsWithMembersAndCreationDate()
        {
            // Without a where clause both seeded groups come back, and Members holds the members'
            // distinguished names.
            var groups = (from g in new QuerableContext<Group>(Provider()) select g).AsEnumerable().ToList();

            Group inspectors = groups.Single(g => g.Name == "Inspectors");
            Assert.Equal(new[] { "cn=jdoe,cn=Users,dc=corp,dc=example" }, inspectors.Members);
            Assert.Equal(new DateTime(2020, 1, 1, 12, 0, 0), inspectors.CreationDate);
            Assert.Contains(groups, g => g.Name == "Auditors");

            // A filter on the group name narrows the result to exactly one entry.
            var one = from g in new QuerableContext<Group>(Provider()) where g.Name == "Auditors" select g;
            Assert.Equal("Auditors", one.AsEnumerable().Single().Name);
        }

        [Fact]
        public void CheckDomain_AndTheUsersDomain()
        {
            // CheckDomainForUser answers by whether the account exists in the configured domain;
            // the same false argument is passed for the found and the missing name.
            IActiveDirectoryAccess access = Access();
            Assert.True(access.CheckDomain());
            Assert.True(access.CheckDomainForUser("jdoe", false));
            Assert.False(access.CheckDomainForUser("nobody", false));

            // A domain the configuration does not hold.
            Domain other = LoadDomain("corp.example");
            // Only the name changes while the controller and bind account stay as configured, so
            // the failing check differs from the working one in the domain name alone.
            other.DomainName = "other.example";
            Assert.False(new LocalActiveDirectoryAccess(other).CheckDomain());
        }

        [Fact]
        public void GetLdapAccessorInformation_NamesTheAccountButNotItsPassword()
        {
            // The text must include the bind account's distinguished name and leave out the bind
            // password from the configuration.
            string information = Access().GetLdapAccessorInformation();
            Assert.Contains("cn=admin,dc=corp,dc=example", information);
            Assert.DoesNotContain("ecert-ad-test", information);
        }

        [Fact]
        public void GetUserAccount_ReadsTheAccountData()
        {
            // Each directory attribute lands in one User property; Loginname is expected in the
            // account@domain form.
            User user = Access().GetUserAccount("jdoe", false);

            Assert.Equal("jdoe", user.SamAccountname);
            Assert.Equal("John", user.FirstName);
            Assert.Equal("Doe", user.LastName);
            Assert.Equal("jdoe@corp.example", user.Loginname);
            Assert.Equal("Example Corp", user.Company);
            Assert.Equal("Berlin", user.City);
            Assert.True(user.Active);
            Assert.Equal(new DateTime(2020, 1, 1, 12, 0, 0), user.WhenCreated);
            // The second account is seeded disabled, so Active must come from the account flags
            // rather than default to true; an unknown name gives null.
            Assert.False(Access().GetUserAccount("jsmith", false).Active);
            Assert.Null(Access().GetUserAccount("nobody", false));
        }

        [Fact]
        public void GetUserAccount_ReadsAnOrdinaryEnabledAccountAsActive()
        {
            // userAccountControl 512: a normal account without the disabled bit.
            Assert.True(Access().GetUserAccount("rkoch", false).Active);
        }

        [Fact]
        public void CheckUserActive_BySamAccountNameOrName()
        {
            IActiveDirectoryAccess access = Access();
            // A disabled account gives false, the same as an unknown one below, so false alone
            // does not tell the two apart.
            Assert.True(access.CheckUserActive("jdoe"));
            Assert.False(access.CheckUserActive("jsmith"));
            // Not a sAMAccountName: the second query, by name, finds the user.
            Assert.True(access.CheckUserActive("Eva Schulz"));
            Assert.False(access.CheckUserActive("nobody"));
        }

        [Fact]
        public void SaveUserAccount_WritesTheAttributes()
        {
            IActiveDirectoryAccess access = Access();
            // The account is read first so the save gets a complete User; the reread shows that
            // attributes left alone, such as the last name, survive the write.
            User user = access.GetUserAccount("lwagner", false);
            user.Company = "New Company";
            user.Description = "Inspector";
            user.Telephonenumber = "+49 30 123";
            // Active = false is saved with the other attributes, so the save must write the
            // disabled flag too.
            user.Active = false;

            Assert.True(access.SaveUserAccount(user));

            User saved = access.GetUserAccount("lwagner", false);
            Assert.Equal("New Company", saved.Company);
            Assert.Equal("Inspector", saved.Description);
            Assert.Equal("+49 30 123", saved.Telephonenumber);
            Assert.Equal("Wagner", saved.LastName);
            Assert.False(saved.Active);
        }

        [Fact]
        public void SetUserInactive_ThenActive()
        {
            IActiveDirectoryAccess access = Access();
            // Only Name is set, because the activation methods look the account up by it.
            var user = new User { Name = "mmiller" };

            // Disabling and then enabling leaves the seeded account enabled again, and each step
            // is confirmed through CheckUserActive.
            Assert.True(access.SetUserInactive(user));
            Assert.False(access.CheckUserActive("mmiller"));
            Assert.True(access.SetUserActive(user));
            Assert.True(access.CheckUserActive("mmiller"));
            // An unknown account gives false rather than an exception.
            Assert.False(access.SetUserActive(new User { Name = "nobody" }));
        }

        [Fact]
        public void DeleteUserAccount_RemovesTheAccount()
        {
            IActiveDirectoryAccess access = Access();

            // The first call removes the entry, so the second delete finds nothing and returns
            // false.
            Assert.True(access.DeleteUserAccount(new User { Name = "kbauer" }));
            Assert.Null(access.GetUserAccount("kbauer", false));
            Assert.False(access.DeleteUserAccount(new User { Name = "kbauer" }));
        }

        [Fact]
        public void CreateUserAccount_RemovesTheAccountWhenThePasswordFails()
        {
            IActiveDirectoryAccess access = Access();
            // This precondition matters: if the account already existed, the final check could not
            // show that the failed creation removed it.
            Assert.False(access.CheckDomainForUser("anew", false));

            // Mono's DirectoryEntry has no Invoke("SetPassword"), so the creation fails at the
            // password and the account made for it is removed again.
            Assert.False(access.CreateUserAccount(new User { Name = "anew", FirstName = "Anna", LastName = "Neu", Password = "Neu-Pass123" }));

            Assert.False(access.CheckDomainForUser("anew", false));
        }

        [Fact]
        public void SetPassword_ChecksUserAndConventionBeforeTheDirectory()
        {
            IActiveDirectoryAccess access = Access();

            // The checks run in order. A missing user is reported before the new password is
            // judged, and a too-short password is reported before any write to the directory.
            Assert.Equal(TryResetPasswordResult.UserNotFound, access.SetPassword(new User { Name = "nobody" }, "Neu-Pass123"));
            Assert.Equal(TryResetPasswordResult.InvalidPasswordEntered, access.SetPassword(new User { Name = "jdoe" }, "abc"));
            // The account is found; Mono's DirectoryEntry has no Invoke("SetPassword"), so the reset
            // ends there as a connector failure.
            Assert.Equal(TryResetPasswordResult.PasswordResetFromLdapConnectorFailed, access.SetPassword(new User { Name = "jdoe" }, "Neu-Pass123"));
        }

        [Fact]
        public void ChangesOfAUserNotFoundOnceWhereTheyAreWrittenFail()
        {
            // Found once in the unit Staff; the whole domain has a second Paul Kern (unit Former).
            Domain domain = LoadDomain("corp.example");
            // Restricting the search to the Staff unit while allowing whole-domain authentication
            // makes the two lookups disagree: one match in the unit, two in the domain.
            domain.DomainOrganisationUnitPath = "Staff";
            domain.AllowUserAuthenticationInWholeDomain = true;

            // With the name not unique across the domain, the reset stops as UserNotFound instead
            // of picking one of the entries.
            Assert.Equal(TryResetPasswordResult.UserNotFound, new LocalActiveDirectoryAccess(domain).SetPassword(new User { Name = "Paul Kern" }, "Neu-Pass123"));
            // pkern is found by account name, but the entry is then looked up by the name twice held.
            Assert.False(Access().SetUserInactive(new User { Name = "pkern" }));
            // Saving a User that names no existing account fails with false.
            Assert.False(Access().SaveUserAccount(new User { Name = "nobody" }));
        }

        [Fact]
        public void LinqProvider_TakesCapturedValuesNegationsAndOtherSortKeys()
        {
            // prefix and active are captured locals, not constants, so the provider must read
            // their current values out of the expression.
            string prefix = "j";
            bool active = true;
            var byActive = from u in new QuerableContext<User>(Provider())
                           where u.SamAccountname.StartsWith(prefix)
                           orderby u.Active
                           select u;
            // Ordering by a bool puts false before true, so the disabled account comes first and
            // the enabled one second.
            Assert.Equal(new[] { "jsmith", "jdoe" }, byActive.AsEnumerable().Select(u => u.SamAccountname).ToArray());

            var activeOnes = from u in new QuerableContext<User>(Provider())
                             where u.SamAccountname.StartsWith("j") && u.Active == active
                             select u;
            // Both conditions of the && must reach the filter; only the enabled j account remains.
            Assert.Equal("jdoe", activeOnes.AsEnumerable().Single().SamAccountname);

            var notDoe = from u in new QuerableContext<User>(Provider())
                         where u.SamAccountname.StartsWith("j") && !u.SamAccountname.Contains("doe")
                         select u;
            // The negated Contains drops the account containing "doe", leaving the other j
            // account.
            Assert.Equal("jsmith", notDoe.AsEnumerable().Single().SamAccountname);
        }

        [Fact]
        public void LinqProvider_KeepsTwoQueriesOfOneContextApart()
        {
            var users = new QuerableContext<User>(Provider());
            // Both queries start from one context, and each Where must build its own expression.
            // If the second filter were added to the first, no account would match.
            var doe = users.Where(u => u.SamAccountname == "jdoe");
            var smith = users.Where(u => u.SamAccountname == "jsmith");

            Assert.Equal("jdoe", doe.AsEnumerable().Single().SamAccountname);
            Assert.Equal("jsmith", smith.AsEnumerable().Single().SamAccountname);
        }

        [Fact]
        public void ObjectConverter_ReadsTheRowsOfTheViewInItsOrder()
        {
            var table = new DataTable();
            table.Columns.Add("Name", typeof(string));
            table.Rows.Add("b");
            table.Rows.Add("x");
            table.Rows.Add("a");
            var view = new DataView(table, "Name <> 'x'", "Name", DataViewRowState.CurrentRows);

            // The converter must follow the view's filter and sort, not the table: the table order
            // is b, x, a; the filter drops x and the sort gives a, b.
            Assert.Equal(new[] { "a", "b" }, new ObjectConverter<Group>().Convert(view).Select(g => g.Name).ToArray());
        }

        [Fact]
        public void CheckDomainPath_AcceptsTheUsersContainerWithoutAnOrganisationUnit()
        {
            // The configured domain has no organisation unit path, and CheckDomainPath must still
            // accept the users container.
            Assert.True(Access().CheckDomainPath());
        }
    }
}
