using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using ValnoVio.eCInterfaces.DataContracts;

namespace Midetec.ActiveDirectoryAccess.LdapLinqProvider
{
    public class Program
    {
        public static void Main(string[] args)
        {
            // The server and the account of the domain come from the configuration (App.config).
            LdapInformation domain = new ActiveDirectoryAccessConfiguration("corp.example").LdapInformation;
            // The final two flags are passed through to LdapAccessor as they stand.
            LdapAccessor ldapAccessor = new LdapAccessor("corp.example", domain.DomainController, domain.Username, domain.Password, false, false);

            QuerableProviderContext context = new QuerableProviderContext(ldapAccessor);

            QuerableContext<Group> q = new QuerableContext<Group>(context);

            IQueryable<Group> query = from g in q select g;

            
            string regexNumber = @"(?=.*\d)";       // must contain one digit from 0-9
            string regexChar = @"(?=.*\w)";          // must contain one word char
            string regexUpperCase = @"(?=.*\p{{Lu}})";     // must contain one uppercase char (braces doubled: the pattern goes through string.Format)
            string regexSpecial = @"(?=.*\W)";       // must contain one special symbol
            int passwordLength = 6;
            string regEpassword = ".{"+ passwordLength + ",}";
            // This needs at least three of the four character classes, then at least six
            // characters. The trailing ".{6,}" follows only the last alternative, so the length
            // rule applies only there.
            Regex regex = new Regex(string.Format("(" + regexNumber + regexChar + regexUpperCase + ")|(" + regexNumber + regexChar + regexSpecial + ")|(" + regexNumber + regexUpperCase + regexSpecial + ")|(" + regexChar + regexUpperCase + regexSpecial + "){0}", regEpassword));
            Match match = regex.Match("abcdAB!§");
            if (match.Success)
            {

            }
            var userinAgs = new List<string>();

            // The result of Select is discarded, and it is never enumerated, so this line has no
            // effect.
            userinAgs.Select(x => x);
            
            // Enumeration drives the provider's Execute, which contacts the directory server.
            foreach (Group group in query)
                Console.WriteLine(group);

            Console.ReadLine();
        }
    }
}
