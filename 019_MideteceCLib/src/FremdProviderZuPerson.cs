/*
 * Links people to external login providers and looks up people through such links. Each provider
 * name is turned into its LoginProviderEnum value and passed with the provider key to the
 * PersonZuFremdLoginProvider query through GetDaten. The rows land in DsDaten and are read through
 * dt_PersonZuFremdLoginProvider, where a does_exist value of 1 or 2 selects a message key.
 * Linking, deleting and Update all work on that one table, so each step reloads it before reading
 * or adding rows. When a key is already linked, the request is redirected with the message key and
 * a nonce in the query, to a target that must pass the local-path check.
 */
using System;
using System.Data;
using System.Web;
using BusinessLayerBase;
using DataAccessLayerBase;
using IBusinessLayerBase;
using Midetec.Core;
using Midetec.Core.Data;
using IA = Midetec.ActiveDirectoryAccessClient;
using IGuidEx = Midetec.Core.GuidEx;

namespace Midetec.eCLib
{
    public class FremdProviderZuPerson : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        public class LinkingModel
        {
            public string providedEmail { get; set; }
            public string ProviderName { get; set; }
        }

        public class FremdLoginModel
        {
            public string ProviderName { get; set; }
            public string ProviderKey { get; set; }
            public bool ConfirmAndLink { get; set; }
            public string EmailAddresse { get; set; }
            public string DefaultUserName { get; set; }
        }

        /// <summary>
        /// Holds the login data of a person found by LoadUserZuFremdLogin, which passes the stored
        /// Password column as hashedPassword and null as password.
        /// </summary>
        public class PersonByFremdProvider
        {
            public string login { get; private set; }
            public string password { get; private set; }
            public string hashedPassword { get; private set; }
            public string PK_Person { get; private set; }

            public PersonByFremdProvider(string login, string password, string hashedPassword, string PK_Person)
            {
                this.login = login;
                this.password = password;
                this.hashedPassword = hashedPassword;
                this.PK_Person = PK_Person;
            }
        }


        /// <summary>
        /// getAllowedProviderNames maps stored FK_StFremdLoginProvider values back to these names,
        /// and a stored value with no member gives a null name.
        /// </summary>
        public enum LoginProviderEnum
        {
            Google = 3146775,
            LinkedIn = 3146774,
            Microsoft = 3146856,
            OpenIdConnect = 3153449,
        }

        public LoginProviderEnum loginProvider { get; }

        /// <summary>
        /// Set by LoadUserZuFremdLogin, and keeps its previous value when no linked login is found.
        /// </summary>
        public PersonByFremdProvider _person = null;

        public FremdProviderZuPerson(string objectName) : base(objectName)
        {
        }

        /// <summary>
        /// Returns the name unchanged only if it matches a member name exactly, case included;
        /// anything else becomes OpenIdConnect. For example, "Google" stays "Google", while
        /// "google" or "Unknown" become "OpenIdConnect".
        /// </summary>
        public static string CleanProviderName(string providername)
        {
            var providerNames = Enum.GetNames(typeof(LoginProviderEnum));

            foreach (var provider in providerNames)
                if (provider == providername)
                    return providername;
            
            providername = Enum.GetName(typeof(LoginProviderEnum), LoginProviderEnum.OpenIdConnect);
            return providername;
        }


        public DataTable dt_PersonZuFremdLoginProvider
        {
            get { return this.DsDaten.Tables["PersonZuFremdLoginProvider"]; }
        }

        public DataTable dt_MetaFremdLoginZuPerson
        {
            get { return this.DsMeta.Tables["hilFremdLoginProvider"]; }
        }

        public void LoadUserZuFremdLogin(string ProviderKey, string ProviderName)
        {
            // Enum.Parse throws ArgumentException for a name that is no member; CleanProviderName
            // turns such names into OpenIdConnect.
            int ProviderEnumValue = (int)Enum.Parse(typeof(LoginProviderEnum), ProviderName);

            DataTable dtLinkedLogins = this.FillDaten(
                "GetUserOverFremdLoginProviderLoginInfo",
                new string[]{ProviderKey, ProviderEnumValue.ToString()},
                eCDataLib.SearchMethod.FillDaten
            );

            // When several rows match, each overwrites _person, so the last row wins.
            foreach (DataRow loginRow in dtLinkedLogins.Rows)
            {
                string password = DataRowExtensions.Field<string>(loginRow, "Password");
                string login = DataRowExtensions.Field<string>(loginRow, "Login");
                string PK_Person = DataRowExtensions.Field<Guid>(loginRow, "PK_Person").ToString();

                this._person = new PersonByFremdProvider(login, null, password, PK_Person);
            }
        }

        public void linkUserZuFremdLogin(FremdLoginModel fremdlogin, string FK_User)
        {
            addPersonZuProvider(FK_User, fremdlogin);
        }

        public override void GetMetaDaten()
        {
            // Replaces the shared lookup set with a new one holding the FremdLoginProvider helper
            // data.
            this.DsMeta = new DataSet();

            try
            {
                this.DsMeta.Tables.Add(this.GetHilfsDaten("FremdLoginProvider", StDeletedRow.Show));
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Loads the link rows for the provider with the fixed key "Invalid", deletes the first
        /// returned row by its key and saves. With no row returned, Rows[0] throws.
        /// </summary>
        public void deleteLinkage(string ProviderName)
        {
            int ProviderEnumValue = (int)Enum.Parse(typeof(LoginProviderEnum), ProviderName);
            this.GetDaten(new string[] { null, "Invalid", ProviderEnumValue.ToString() });
            this.dt_PersonZuFremdLoginProvider.DeleteRow(DataRowExtensions.Field<Guid>(dt_PersonZuFremdLoginProvider.Rows[0], "PK_PersonZuFremdLoginProvider").ToString());
            this.Update();
        }

        /// <summary>
        /// Checks whether this provider key is already linked. Without ConfirmAndLink, an existing
        /// link ends the request with a redirect that carries the message key. With ConfirmAndLink,
        /// the old link is deleted first. Both paths that go on reload the table with a single null
        /// parameter before the new link row is added and saved.
        /// </summary>
        private void addPersonZuProvider(string FK_User, FremdLoginModel fremdlogin)
        {
            int ProviderEnumValue = (int)Enum.Parse(typeof(LoginProviderEnum), fremdlogin.ProviderName);

            this.GetDaten(new string[] { null, fremdlogin.ProviderKey, ProviderEnumValue.ToString() });
            DataRowCollection userZuFremdLoginModels = this.dt_PersonZuFremdLoginProvider.Rows;
            string error_message = null;

            if (userZuFremdLoginModels.Count > 0)
            {
                error_message = printMessage(userZuFremdLoginModels);
                if (!fremdlogin.ConfirmAndLink)
                {
                    // When the provider gave no e-mail, the address falls back to DefaultUserName;
                    // the new row below stores the same fallback.
                    BusinessBaseObject.Ticket["providerEmailInUse"] = fremdlogin.EmailAddresse ?? fremdlogin.DefaultUserName;
                    // Response.Redirect with only a URL ends the response, so the new link is not
                    // added on this path.
                    HttpContext.Current.Response.Redirect(this.generateRedirectUrl(error_message, null));
                }
                else
                {
                    this.deleteLinkage(fremdlogin.ProviderName);
                    this.GetDaten(new string[1]);
                }
            }
            else
            {
                this.GetDaten(new string[1]);
            }


            // A COMB GUID becomes the new link's key, and FK_Person and FK_User both receive the
            // same user key.
            Guid guid = IGuidEx.NewCombGuid();
            DataTable linkedFremdLoginProviderTable = this.dt_PersonZuFremdLoginProvider;
            DataRow linkedFremdLoginProviderRow = linkedFremdLoginProviderTable.NewRow();
            linkedFremdLoginProviderRow["PK_PersonZuFremdloginProvider"] = guid;
            linkedFremdLoginProviderRow["FK_StFremdLoginProvider"] = ProviderEnumValue;
            linkedFremdLoginProviderRow["EmailAddresse"] = fremdlogin.EmailAddresse ?? fremdlogin.DefaultUserName;
            linkedFremdLoginProviderRow["FremdloginKey"] = fremdlogin.ProviderKey;
            linkedFremdLoginProviderRow["FK_Person"] = FK_User;
            linkedFremdLoginProviderRow["FK_User"] = FK_User;


            linkedFremdLoginProviderTable.Rows.Add(linkedFremdLoginProviderRow);
            this.Update();
        }

        public bool isUserLinkedTo(LinkingModel userLinkage)
        {
            // Queries with the key "InValid" and the provider, and any returned row counts as
            // linked. Only when does_exist is 1 is the e-mail copied into userLinkage, with a
            // localized text used when the Email column is null.
            int ProviderEnumValue = (int)Enum.Parse(typeof(LoginProviderEnum), userLinkage.ProviderName);
            this.GetDaten(new string[] { null, "InValid", ProviderEnumValue.ToString() });
            DataRowCollection linkage = this.dt_PersonZuFremdLoginProvider.Rows;

            if (linkage.Count > 0)
            {
                var row = linkage[0];
                if (DataRowExtensions.Field<int>(row, "does_exist")== 1)
                    userLinkage.providedEmail = DataRowExtensions.Field<string>(row, "Email") ?? LocObjectStoreProvider.Instance["Password"]["FremdLoginProviderNoEmailProvided"].Text;
                return true;
            }

            return false;
        }

        public void removeProviderOrErrorMessage(string ProviderName, string FremdLoginKey, string ProviderNonce)
        {
            // Any existing row for this key and provider redirects with its message key, and the
            // redirect ends the request. ProviderNonce is used only when the query string carries
            // no nonce. With no row the method just returns.
            int ProviderEnumValue = (int)Enum.Parse(typeof(LoginProviderEnum), ProviderName);
            this.GetDaten(new string[] { null, FremdLoginKey, ProviderEnumValue.ToString() });
            if (dt_PersonZuFremdLoginProvider.Rows.Count>0)
            {
                string errorMessage = printMessage(dt_PersonZuFremdLoginProvider.Rows);
                HttpContext.Current.Response.Redirect(this.generateRedirectUrl(errorMessage, ProviderNonce));
            }
        }

        /// <summary>
        /// is Fremd Provider Key already in use
        /// </summary>
        /// <param name="ProviderName">external Provider Name</param>
        /// <param name="FremdLoginKey">Fremd Login Key</param>
        /// <param name="FK_Person">FK Person is given if passed current person edits his own credentials</param>
        public int checkProvider(string ProviderName, string FremdLoginKey, string FK_Person)
        {
            // FK_Person is passed as a fourth query parameter. Returns does_exist of the first
            // row, or 0 when nothing matches; a result of 2 also stores the in-use message key in
            // the session.
            int ProviderEnumValue = (int)Enum.Parse(typeof(LoginProviderEnum), ProviderName);
            GetDaten(new string[] { null, FremdLoginKey, ProviderEnumValue.ToString(), FK_Person });
            DataRowCollection linkage = dt_PersonZuFremdLoginProvider.Rows;

            if (linkage.Count > 0)
            {
                if (DataRowExtensions.Field<int>(linkage[0], "does_exist") == 2)
                    HttpContext.Current.Session["FremdLoginProviderError"] = this.printMessage(dt_PersonZuFremdLoginProvider.Rows);
                return DataRowExtensions.Field<int>(linkage[0], "does_exist");
            }
                
            return 0;
        }

        public bool isAutomaticPassword(string PK_Person)
        {
            // Reads AutomaticPassword from the first returned row. No row makes Rows[0] throw, and
            // a null flag makes Field<bool> throw.
            DataTable PersonData = this.FillDaten("GetAutomaticFlagByPKPerson", new string[] { PK_Person }, SearchMethod.FillDaten);
            var row = PersonData.Rows[0];

            return DataRowExtensions.Field<bool>(row, "AutomaticPassword");
        }

        /// <summary>
        /// Maps does_exist of the first row to a message key: 1 gives FremdLoginProviderDelete, 2
        /// gives FremdLoginProviderinUse, and any other value gives null. The collection must hold
        /// at least one row.
        /// </summary>
        private string printMessage(DataRowCollection isUserAllowed)
        {
            var row = isUserAllowed[0];
            string message = null;

            if (DataRowExtensions.Field<int>(row, "does_exist") == 1)
                message = "FremdLoginProviderDelete";
            else if (DataRowExtensions.Field<int>(row, "does_exist") == 2)
                message = "FremdLoginProviderinUse";

            return message;
        }

        //redirect url with request provider nonce
        private string generateRedirectUrl(string error_message, string ProviderNonce)
        {
            // The target starts as the redirectUrl query value, with dtstrg appended when both are
            // present. A request referrer, when there is one, replaces it entirely.
            string ReqeustedSite = HttpContext.Current.Request.QueryString["redirectUrl"];
            string hiddenExtension = HttpContext.Current.Request.QueryString["dtstrg"];
            string nonce = HttpContext.Current.Request.QueryString["nonce"];

            if (string.IsNullOrEmpty(nonce))
            {
                nonce = ProviderNonce;
            }
            if (!string.IsNullOrEmpty(ReqeustedSite) && !string.IsNullOrEmpty(hiddenExtension))
                ReqeustedSite += "&dtstrg=" + hiddenExtension;

            if (HttpContext.Current.Request.UrlReferrer != null)
                ReqeustedSite = HttpContext.Current.Request.UrlReferrer.PathAndQuery;

            // A target that IsLocalUrl rejects is dropped, so the result is only the appended
            // query, for example "?error=FremdLoginProviderinUse&nonce=abc".
            if (!IsLocalUrl(ReqeustedSite))
                ReqeustedSite = string.Empty;

            // Parameters are appended with "?" when the target has no query yet, otherwise with "&", e.g.
            // "?error=FremdLoginProviderinUse&nonce=abc".
            ReqeustedSite = ReqeustedSite ?? string.Empty;
            string separator = ReqeustedSite.Contains("?") ? "&" : "?";
            ReqeustedSite = ReqeustedSite + separator + "error=" + HttpUtility.UrlEncode(error_message) + "&nonce=" + HttpUtility.UrlEncode(nonce);
            
            return ReqeustedSite;
        }

        private static bool IsLocalUrl(string url)
        {
            if (string.IsNullOrEmpty(url))
                return true;

            foreach (char c in url)
                if (char.IsControl(c))
                    return false;

            string trimmed = url.TrimStart();
            if (trimmed.StartsWith("//") || trimmed.StartsWith("/\\") || trimmed.StartsWith("\\"))
                return false;

            Uri absolute;
            return !Uri.TryCreate(trimmed, UriKind.Absolute, out absolute);
        }

        /// <summary>
        /// Returns the member names for the provider keys stored for the web project, in query
        /// order; a key with no member adds null.
        /// </summary>
        public System.Collections.Generic.IEnumerable<string> getAllowedProviderNames(string PK_WebProject)
        {
            var availableProviders = new System.Collections.Generic.List<string>();
            var dtProviders = this.FillDaten("getFremdProviderPkByWebProjectPk", new[] { PK_WebProject }, SearchMethod.FillDaten);
            foreach (DataRow provider in dtProviders.Rows)
            {
                var providerEnum = DataRowExtensions.Field<int>(provider, "FK_StFremdLoginProvider");
                availableProviders.Add(Enum.GetName(typeof(LoginProviderEnum), providerEnum));
            }

            return availableProviders;
        }


        /// <summary>
        /// Callers pass null, the provider key and the provider value as parameters, and
        /// checkProvider adds a person key as a fourth.
        /// </summary>
        public void GetDaten(string[] param)
        {
            this.addDsTable("PersonZuFremdLoginProvider", param);
        }

        /// <summary>
        /// Writes every pending change of the link table in one transaction and rolls back on
        /// failure.
        /// </summary>
        public void Update()
        {
            IDataAccessLayerBase.IDataAccessObject dao = this.getDataAccessObject("PersonZuFremdLoginProvider", true);

            try
            {
                this.BeginnTran();
                dao.Update(this.DsDaten.Tables["PersonZuFremdLoginProvider"]);
                this.CommitTran();
            }
            catch (Exception ex)
            {
                this.RollBackTran();
                throw ex;
            }
        }
    }
}
