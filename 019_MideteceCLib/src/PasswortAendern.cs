/*
 * Handles password changes and Active Directory checks for a login. Checkpassword writes the login
 * and the encryptLogin results for the old and new passwords into the first PasswortAendern row,
 * saves it through Update in a transaction and returns that row's erg flag, so GetDaten must have
 * loaded the row first. The Anmelden data supplies per-login settings such as AD use and the
 * domain. The remaining methods fill a User contract from the login and hand it to an
 * ActiveDirectoryAccessClient for domain, login or password operations.
 */
using System;
using System.Linq;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;
using BusinessLayerBase;
using Midetec.eCDal;
using System.Data;
using Midetec.ActiveDirectoryAccessClient;
using BusinessLayerBase.Authentication;

namespace Midetec.eCLib
{
    public class PasswortAendern : eCDataLib, IDataLib
    {
        #region Public Declarations

        /// <summary>
        /// Static, so the metadata set stored through _DsMeta is shared by every PasswortAendern
        /// instance.
        /// </summary>
        private static DataSet _dsMeta;
        /// <summary>
        /// Metadaten-DataSet
        /// </summary>
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }



        #endregion

        #region Public Methods

        #region IDataLib Members

        /// <summary>
        /// Metadatenset anlegen
        /// </summary>
        public override void GetMetaDaten()
        {
            //Metadatenset anlegen und zuweisen
            DsMeta = new DataSet();
            DataSet _dsTemp = DsMeta;

            try
            {
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// neu
        /// </summary>
        /// <param name="param"></param>
        public void GetDaten(string[] param)
        {
            //Temporäres Dataset mit Tabelle anlegen
            DataSet _dsTemp = new DataSet();

            try
            {
                IDataAccessObject doa = getDataAccessObject("PasswortAendern");
                _dsTemp.Tables.Add(doa.GetDaten(param));
                //Vorhandene Daten löschen
                DsDaten.Clear();

                // The Clear just before empties every table, so no rows from an earlier load
                // remain beside the new ones.
                DsDaten.Merge(_dsTemp);
                DsDaten.Merge(DsMetaDaten);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Update der Datentabelle (_sDaten wird benötigt für die Transaktion)
        /// </summary>
        public void Update()
        {
            //Dataaccessobject anlegen
            IDataAccessObject doa = getDataAccessObject("PasswortAendern", true);

            try
            {
                BeginnTran();

                // Checkpassword relies on this write to send its prepared row to the database.
                doa.Update(DsDaten.Tables["PasswortAendern"]);
                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }

        /// <summary>
        /// Checks if user with this login has field 'AuthenticateInActiveDirectory' equals true in DB
        /// </summary>
        /// <param name="login">User login without domain prefix</param>
        /// <returns>true if user must be authenticated on AD</returns>
        public bool AuthenticateInActiveDirectory(string login)
        {
            //Dataaccessobject anlegen
            IDataAccessObject doa = getDataAccessObject("Anmelden");
            // The login goes in with an empty second parameter; only exactly one matching row
            // counts, so zero or several matches give false.
            DataTable dt = doa.GetDaten(new string[] { login, string.Empty });
            if (dt.Rows.Count == 1)
            {
                // A result without this column also yields false instead of an error.
                if (dt.Columns.Contains("AuthenticateInActiveDirectory"))
                {
                    // Field<bool> throws if the stored value is DBNull.
                    return dt.Rows[0].Field<bool>("AuthenticateInActiveDirectory");
                }
            }

            return false;
        }

        /// <summary>
        /// Returns Domain for given user. Must be only one domain
        /// </summary>
        /// <param name="login"></param>
        /// <returns></returns>
        public string Domain(string login)
        {
            //Dataaccessobject anlegen
            IDataAccessObject doa = getDataAccessObject("Anmelden");
            DataTable dt = doa.GetDaten(new string[] { login, string.Empty });
            // Same lookup and conditions as AuthenticateInActiveDirectory: exactly one row and
            // that column present, otherwise an empty string.
            if (dt.Rows.Count == 1)
            {
                if (dt.Columns.Contains("AuthenticateInActiveDirectory"))
                {
                    // A DBNull domain comes back as null, not as an empty string.
                    return dt.Rows[0].Field<string>("Domain");
                }
            }

            return string.Empty;
        }

        public bool CheckDomain(string domain)
        {
            // Any exception from building the client or checking the domain is swallowed and
            // reported as false, so an unreachable domain and a failed check look the same.
            try
            {
                ActiveDirectoryAccessClient.ActiveDirectoryAccessClient adacClient = new ActiveDirectoryAccessClient.ActiveDirectoryAccessClient(domain);
                return adacClient.CheckDomain();
            }
            catch { }
            return false;
        }

        private bool ChangePasswordInDomain(ValnoVio.eCInterfaces.DataContracts.User user, string newPassword)
        {
            ActiveDirectoryAccessClient.ActiveDirectoryAccessClient adacClient = null;
            bool isDomainReachable = false;
            // Only DomainNotreachableException is caught; other exceptions from the constructor
            // reach the caller.
            try
            {
                adacClient = new ActiveDirectoryAccessClient.ActiveDirectoryAccessClient(user.Domain);
                isDomainReachable = true;
            }
            catch (DomainNotreachableException)
            {
                isDomainReachable = false;
            }

            // The && stops adacClient from being used when construction failed; otherwise the user
            // must be found in the domain, with the domain's AllowUserAuthenticationInWholeDomain
            // setting passed along, before SetPassword runs.
            if (isDomainReachable && adacClient.CheckDomainForUser(user.SamAccountname, adacClient.Domain.AllowUserAuthenticationInWholeDomain))
            {
                ValnoVio.eCInterfaces.DataContracts.TryResetPasswordResult resetResult = adacClient.SetPassword(user, newPassword);
                // Any reset result other than PasswordSuccessfulChanged ends in false.
                if (resetResult == ValnoVio.eCInterfaces.DataContracts.TryResetPasswordResult.PasswordSuccessfulChanged)
                {
                    return true;
                }
            }

            return false;
        }

        public ValnoVio.eCInterfaces.DataContracts.TryLoginResult TryLogin(string domain, string login, string password)
        {
            // Unlike CheckUserWithPasswordInDomain, errors while creating the client are not
            // caught here.
            ActiveDirectoryAccessClient.ActiveDirectoryAccessClient adacClient = new ActiveDirectoryAccessClient.ActiveDirectoryAccessClient(domain);
            ValnoVio.eCInterfaces.DataContracts.User user = new ValnoVio.eCInterfaces.DataContracts.User();
            user.Domain = domain;
            user.Name = login;
            user.Loginname = login;
            // The one login string fills Name, Loginname and SamAccountname alike.
            user.SamAccountname = login;
            user.Password = password;
            return adacClient.TryLogin(user);
        }

        public bool CheckUserWithPasswordInDomain(string domain, string login, string password)
        {
            ActiveDirectoryAccessClient.ActiveDirectoryAccessClient adacClient = null;
            bool isDomainReachable = false;
            ValnoVio.eCInterfaces.DataContracts.User user = new ValnoVio.eCInterfaces.DataContracts.User();
            user.Domain = domain;
            user.Name = login;
            user.Loginname = login;
            user.SamAccountname = login;
            user.Password = password;
            try
            {
                adacClient = new ActiveDirectoryAccessClient.ActiveDirectoryAccessClient(user.Domain);
                isDomainReachable = true;
            }
            catch (DomainNotreachableException)
            {
                isDomainReachable = false;
            }

            // An unreachable domain and rejected credentials both give false.
            if (isDomainReachable && adacClient.Login(user))
            {
                return true;
            }

            return false;
        }

        public bool ChangeActiveDirectoryPassword(string login, string newPassword, string domain)
        {
            ValnoVio.eCInterfaces.DataContracts.User user = new ValnoVio.eCInterfaces.DataContracts.User();
            user.Loginname = login;
            user.Domain = domain;

            user.Name = login;
            user.SamAccountname = login;

            // The user carries no password; the new one travels separately to
            // ChangePasswordInDomain.
            return ChangePasswordInDomain(user, newPassword);
        }

        /// <summary>
        /// Verschlüsseltes altes und neues Passwort speichern und das Ergebnis der Prüfung liefern.
        /// </summary>
        /// <param name="login"></param>
        /// <param name="password"></param>
        /// <param name="neuesPassword"></param>
        public bool Checkpassword(string login, string password, string neuesPassword)
        {
            DataTable dtCypherPrefix = DsDaten.Tables["PasswortAendern"];

            // Only the first row is used; if GetDaten loaded none, this indexer throws.
            DataRow dr = dtCypherPrefix.Rows[0];

            // The columns are made writable first, since assigning to a read-only column of a row
            // in the table throws.
            dtCypherPrefix.Columns["login"].ReadOnly = false;
            dtCypherPrefix.Columns["PasswordCrypt"].ReadOnly = false;
            dtCypherPrefix.Columns["neuesPasswordCrypt"].ReadOnly = false;
            dr["login"] = login;

            // Mode and algorithm are fetched once, so both passwords go through encryptLogin with
            // the same login and settings.
            var hashingMode = new HashingMode();
            var hashModeEnum = hashingMode.GetHashingMode();

            var hashingAlgorithm = new HashingAlgorithm();
            var hashAlgorithmEnum = hashingAlgorithm.GetHashingAlgorithm();

            dr["PasswordCrypt"] = BusinessLayerBase.Authentication.User.encryptLogin(login, password, hashModeEnum, hashAlgorithmEnum);
            dr["neuesPassword"] = BusinessLayerBase.Authentication.User.encryptLogin(login, neuesPassword, hashModeEnum, hashAlgorithmEnum);

            // Update writes the row inside a transaction; the outcome is read afterwards from the
            // same row.
            Update();

            // The cast throws if erg is DBNull when the update returns.
            return (bool) dr["erg"];
        }


        #endregion


        #endregion
    }
}
