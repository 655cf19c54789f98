/*
 * Authenticates a login against the database through Anmelden and builds a User from the returned
 * row. Passwords are hashed from the trimmed login followed by the password, using the given
 * algorithm and the configured hashing mode. When the configured algorithm is not SHA512, a match
 * with the stored SHA512 or supplied hash triggers an update to the new algorithm's hash. NT users
 * are not hashed and pass the fixed marker "ntuser_authentication" instead. Columns of the matched
 * row fill the user's identity, customer, language settings and flags.
 */
using System;
using System.Data;
using ValnoVio.CypherLib;
using BusinessLayerBase.Authentication;
using Anmelden = Midetec.eCLib.Anmelden;
using IBusinessLayerBase;
using IDataAccessLayerBase;
namespace Midetec.eCLib.Ticket
{
    // Inside the namespace, so that it wins over the class Midetec.eCLib.User.
    using User = BusinessLayerBase.Authentication.User;
    public class UserFactory
    {
        public static User CreateInstance(string login, string password, bool ntUser = false, string hashed_password = null)
        {
            // Both stay null outside a web application. Otherwise version becomes "Web" and is
            // passed on to AuthenticateUser.
            string version = null;
            string webProject = null;
            IsWebApplication(ref version, ref webProject);

            string passwordInput = null;
            var hashingAlgorithm = new HashingAlgorithm();
            var algo = hashingAlgorithm.GetHashingAlgorithm();
            User user = new User(login);

            // Hashed password is not set because the user login for the first time via simple login. 
            //So here the users hashed password wiould be generated to save on database and for the 
            //next time hashed password will be used for login from web.
            if (hashed_password == null)
                passwordInput = (ntUser || password == "ntuser_authentication") ? "ntuser_authentication" : GenerateHashedPassword(login, password); // Passwort wird verschlüsselt!
            else
                passwordInput = hashed_password;

            var rowUser = new Anmelden().AuthenticateUser(login, password, passwordInput, version, true);
            // Migration path for a configured algorithm other than SHA512. The login is first
            // tried with that algorithm's hash. If that fails but passwordInput (the SHA512 hash
            // or the supplied hashed_password) matches, the new hash is stored, so the next login
            // matches on the first attempt.
            if (algo != HashingAlgorithmEnum.SHA512)
            {
                var hashAlgo = new Hashing(algo);
                var hased_passwordAlgo = (ntUser || password == "ntuser_authentication") ? "ntuser_authentication" : GenerateHashedPassword(login, password, algo); // Passwort wird verschlüsselt!
                rowUser = new Anmelden().AuthenticateUser(login, password, hased_passwordAlgo, version, true);
                if (rowUser == null)
                {
                    rowUser = new Anmelden().AuthenticateUser(login, password, passwordInput, version, true);
                    if (rowUser != null)
                    {
                        var pk_user = rowUser.Field<Guid>("PK_Person");
                        Anmelden anmeldenObj = new Anmelden();
                        anmeldenObj.UpdateHashAlgorithms(pk_user, password, hased_passwordAlgo);
                    }
                }
            }
            else
            {
                // With SHA512 configured, passwordInput is the only value tried.
                rowUser = new Anmelden().AuthenticateUser(login, password, passwordInput, version, true);
            }

            // A null row means no match with any of the tried hashes, and the method returns null.
            if (rowUser != null)
            {
                user.PK_User = rowUser.Field<Guid>("PK_Person").ToString();
                user.FK_Person = rowUser.Field<Guid>("PK_Person").ToString(); 
                // FK_Kunde is optional both as a column and as a value, and PK_Kunde is set only
                // when it is present and not DBNull.
                if (rowUser.Table.Columns.Contains("FK_Kunde") && (rowUser["FK_Kunde"] != System.DBNull.Value))
                    user.PK_Kunde = rowUser.Field<Guid>("FK_Kunde");

                // The user's language falls back to "EN-GB" when Sprache is DBNull.
                UserSettingsLoader.LoadUserSettings(user, user.PK_Person,rowUser["Sprache"] != System.DBNull.Value ? rowUser.Field<string>("Sprache") : "EN-GB");

                // Nachname, Vorname, IsSystemAdmin and the two group flags are read without
                // checks. These columns must be present, and the boolean ones must not be DBNull,
                // or Field<bool> throws.
                user.Nachname = rowUser.Field<string>("Nachname");
                user.Vorname = rowUser.Field<string>("Vorname");
                user.IsSystemAdmin = rowUser.Field<bool>("IsSystemAdmin");
                if (rowUser.Table.Columns.Contains("OverrideReleaseMode"))
                    user.OverrideReleaseMode = rowUser.Field<bool>("OverrideReleaseMode");
                if (rowUser.Table.Columns.Contains("ReleaseMode"))
                    user.IsReleaseMode = rowUser.Field<bool>("ReleaseMode");
                user.IsUserGruppenFilterErgebnis = rowUser.Field<bool>("IsUserGruppenFilterErgebnis");
                user.IsUserGroupRelevant = rowUser.Field<bool>("IsUserGroupRelevant");
                // The value must be a boxed int, because the direct cast throws for any other type
                // or DBNull.
                if (rowUser.Table.Columns.Contains("FK_LogUserLogin"))
                    user.FK_LogUserLogin = (int)rowUser["FK_LogUserLogin"];
                return user;
            }
            else
                return null;
        }

        public static string GenerateHashedPasswordOnSite(string login, string password, ValnoVio.CypherLib.HashingAlgorithmEnum hashingAlgorithm = HashingAlgorithmEnum.SHA512)
        {
            return GenerateHashedPassword(login, password, hashingAlgorithm);
        }


        private static string GenerateHashedPassword(string login, string password, ValnoVio.CypherLib.HashingAlgorithmEnum hashingAlgorithm = HashingAlgorithmEnum.SHA512)
        {
            // REHASH is the fallback when the stored mode cannot be parsed into HashingModeEnum or
            // reading it throws. The error is swallowed.
            HashingModeEnum hashingMode = HashingModeEnum.REHASH;
            //get the hashing mode 
            try
            {
                hashingMode = (HashingModeEnum)Enum.Parse(typeof(HashingModeEnum), new Anmelden().HashingMode());
            }
            catch
            {

            }
            

            return EncryptLogin(login, password, hashingMode, hashingAlgorithm);

        }

        public static string EncryptLogin(string login, string password, HashingModeEnum hashingMode, HashingAlgorithmEnum hashingAlgorithm = HashingAlgorithmEnum.SHA512)
        {
            var crypto = new Hashing(hashingAlgorithm);
            // Only the login is trimmed. For example, login " user1 " with password "pw" hashes
            // the string "user1pw".
            return crypto.Compute(login.Trim() + password, hashingMode);
        }

        private static void IsWebApplication(ref string version, ref string webProject)
        {
            // For non-web applications both ref arguments keep their values.
            if (!ApplicationSettings.IsWebApp) return;
            version = "Web";
            webProject = WebApplicationSettings.WebProject;
        }
    }
}
