/*
 * Forwards password checks to a PasswordConvention that is built once per instance. It is built
 * with the given length and category count, which are 8 and 3 when omitted.
 */
using ValnoVio.CypherLib.PasswordComplexityChecker;
using ValnoVio.eCInterfaces.DataContracts;

namespace Midetec.ActiveDirectoryAccessClient
{
    public class PasswordConventionRedirector
    {        
        PasswordConvention passwordConvention;

        public PasswordConventionRedirector(int passwordLength = 8, int mustmatchCategorieNumber = 3)
        {
           passwordConvention = new PasswordConvention(passwordLength, mustmatchCategorieNumber);
        }

        public bool CheckPasswordConvention(string password)
        {
            return passwordConvention.CheckPasswordConvention(password);
        }
    }
}
