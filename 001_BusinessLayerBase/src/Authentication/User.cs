/*
 * Represents a logged-in user: it authenticates credentials against a data-access lookup, then
 * loads profile, group, role and foreign-key data on demand. The password constructor reads the
 * hashing mode and algorithm from settings, hashes the trimmed login plus password, and requires
 * exactly one matching row before it fills the keys, names and language. Most collections and the
 * e-mail address are loaded on first access and cached in private fields. PK_User, PK_Person and
 * PK_UserUI all read the same PKUser field, so every lazy loader that is keyed by user needs that
 * key set first.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Security.Principal;

using Midetec.Core;
using ValnoVio.CypherLib;
using IBusinessLayerBase;
using IBusinessLayerBase.Authentication;

using IDataAccessLayerBase;
using DataAccessLayerBase;

namespace BusinessLayerBase.Authentication
{
    public class User : BusinessBaseObject, IUser, IIdentity, IUserLight
    {
        /// <summary>
        /// Only stores the name and does no database lookup, so PK_User stays null until it is set
        /// some other way.
        /// </summary>
        public User(string userName): base()
       {
           UserName = userName;
       }
       protected User(): base()
       {
       }
       /// <summary>
       /// Builds an already identified user from known values without authenticating. Assigning
       /// through the sprache setter also fills any empty UI, system and spell-check languages.
       /// </summary>
       internal User(string userName, string pkUser, string sprache)
           : this(userName)
       {
           ApplicationSettings.IsDesignMode = false;
           PK_User = pkUser;
           this.sprache = sprache;
       }
       
       /// <summary>
       /// Authenticates during construction and throws an Exception carrying UserNotValidMessage
       /// when the lookup fails, so a user object built this way always has its key fields filled.
       /// </summary>
       public User(string userName, string password)
            : this(userName)
        {
            ApplicationSettings.IsDesignMode = false;
            string version = null;
            string webProject = null;
          
            IsWebApplication(ref version, ref webProject);

            if (!


 authenticate(userName, password, webProject, version)
                )
            {
                throw new Exception(UserNotValidMessage);
            }
            
        }

        /// <summary>
        /// Leaves both ref values null outside a web application; in a web application it sets
        /// version to "Web" and webProject to the configured web project.
        /// </summary>
        private static void IsWebApplication(ref string version, ref string webProject)
        {
            if (!ApplicationSettings.IsWebApp)
                return;
            version = "Web";
            webProject = WebApplicationSettings.WebProject;
        }


        /// <summary>
        /// Returns true and fills PK_User, FK_Person, language and names only when the lookup
        /// returns a single row; otherwise it returns false and leaves those fields untouched.
        /// </summary>
        private bool authenticate(string userName, string password, string webProject, string version, string spracheDefault = null)
        {
            IDataAccessObject dao = getDataAccessObject("DataAccessLayerBase.Authentication.UserAuthentication,DataAccessLayerBase");

            // These defaults stay in effect when a setting has no row, has no "Wert" column, or
            // holds a name that Enum.Parse rejects, because the exception is swallowed.
            HashingModeEnum hashingMode = HashingModeEnum.Original;
            try
            {
                hashingMode= (HashingModeEnum)Enum.Parse(typeof(HashingModeEnum), this.getDataAccessObject("LoadEinstellungModul").GetDaten("HashingMode").Rows[0]["Wert"].ToString());
            }
            catch
            {
            }

            HashingAlgorithmEnum alg = HashingAlgorithmEnum.MD5;
            try
            {
                alg = (HashingAlgorithmEnum)Enum.Parse(typeof(HashingAlgorithmEnum), this.getDataAccessObject("LoadEinstellungModul").GetDaten("HashingAlgorithm").Rows[0]["Wert"].ToString());
            }
            catch
            {
            }
            
            // The stored credential is compared as the hash of the trimmed user name followed by
            // the password, using the mode and algorithm read above.
            DataTable dgUser = dao.GetDaten(userName, encryptLogin(userName, password,hashingMode,alg), webProject, version);
            if (dgUser.Rows.Count != 1)
            {
                dgUser.Dispose();
                dgUser = dao.GetDaten(userName, password, webProject, version);
            }
            // Zero rows or more than one row both count as failure.
            if (dgUser.Rows.Count != 1)
            {

                return false;
            }

            PK_User = dgUser.Rows[0]["PK_User"].ToString();
            FK_Person = dgUser.Rows[0]["FK_Person"].ToString();

            // Language precedence runs from an explicit spracheDefault, to the "Sprache" column
            // when it is not DBNull, and otherwise keeps the current value, which is "de-DE" by
            // default.
            if (spracheDefault != null)
                sprache = spracheDefault;
            else if (dgUser.Rows[0]["Sprache"] != DBNull.Value)
                sprache = dgUser.Rows[0]["Sprache"].ToString();
            Nachname = StringFromColumn(dgUser, "Nachname");
            Vorname = StringFromColumn(dgUser, "Vorname");
            // The login-log key is read only when the lookup returns that column; otherwise
            // FK_LogUserLogin keeps its default of 0.
            if (dgUser.Columns.Contains("FK_LogUserLogin"))
                this.FK_LogUserLogin = (int)dgUser.Rows[0]["FK_LogUserLogin"];
            dgUser.Dispose();
            return true;
        }
        public int FK_LogUserLogin { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public bool IsReleaseMode { get; set; }
        /// <summary>
        /// bei True wird der Releases Mode ignoriert
        /// true nur für Entwickler möglich
        /// </summary>
        public bool OverrideReleaseMode { get; set; }

        /// <summary>
        /// Parses the string key on every read, so it reflects any later change to PK_User.
        /// </summary>
        public Guid PK_UserUI
        {
            get { return ConvertEx.GuidFromString(PK_User); }
        }

        public string PK_User
        {
            get { return PKUser; }
            set { PKUser = value; }
        }


        /// <summary>
        /// reale Benutzer, der im Normalfall die Filter erstellt hat
        /// Reale Personen/Gruppen sind nur dann ungleich null sofern die Property PK_Person
        /// nicht dem eingeloggten User entsprach.
        /// Bedeutung: konnte angegeben werden, dass die Überprüfung bzgl Rechte so erfolgen können,
        /// als wären man als anderer User angemeldet.
        /// </summary>
        public UserInfo UserConformationParent
        {
            // The first read loads both the group and the role conformation lists and replaces any
            // lists already cached by their own properties. The parent user is taken only from the
            // group query, so it stays null when that query returns no rows.
            get
            {
                if (!_userParentInitialized)
                {
                    LoadGruppenConformation();
                    LoadRollenConformation();
                    _userParentInitialized = true;
                    
                }
                return _userConformationParent;
                
            }
        }

        /// <summary>
        /// The backing field starts at -1, which serves as the value before a client is assigned.
        /// </summary>
        public int FK_Client
        {
            get { return _FK_Client; }
            set { _FK_Client = value; }
        }
        public string MandantClientName { get; set; }
        public string Sprache
        {
            get { return sprache; }
            set { sprache = value; }
        }
        public string SpracheUI
        {
            get { return _spracheUI; }
            set { _spracheUI = value; }
        }
        public string SpracheSpellCheck
        {
            get { return _spracheSpellCheck; }
            set { _spracheSpellCheck = value; }
        }

        public string SpracheSystem
        {
            get { return _spracheSystem; }
            set { _spracheSystem = value; }
        }

        /// <summary>
        /// Writes the main language and copies it only into the derived languages that are still
        /// empty. For example, setting "en-US" first makes all three "en-US"; setting "fr-FR"
        /// afterwards changes only this value.
        /// </summary>
        public string sprache
        {
            get
            {
                return _sprache;
            }
            set
            {
                _sprache = value;
                if (string.IsNullOrEmpty(_spracheUI))
                    _spracheUI = value;
                if (string.IsNullOrEmpty(_spracheSystem))
                    _spracheSystem = value;
                if (string.IsNullOrEmpty(_spracheSpellCheck))
                    _spracheSpellCheck = value;
            }
        }
        public bool IsUserGroupRelevant { get; set; }
        public bool IsUserGruppenFilterErgebnis { get; set; }
        /// <summary>
        /// Zuschaltbare Option(OriginalTexte ohne Übersetzungen anzeigen)
        /// </summary>
        public bool ShowOriginalTranslations { get; set; }
        public bool AuthenticateInActiveDirectory { get; set; }
        //Option, die das Kommunikationskonsole sichtbar macht
        public bool IsSystemAdmin { get; set; }
        // nur für die Anmeldung am Windows_Modus, wird weder angezeigt noh gespeichert
        public string Domain { get; set; }
		/// <summary>
		/// The field initializer bypasses the setter, so the UI, system and spell-check languages
		/// start empty, not "de-DE".
		/// </summary>
		protected string _sprache = "de-DE";
        protected string _spracheUI = "";
        protected string _spracheSystem = "";
        protected string _spracheSpellCheck = "";
		private string eMail = null;
		#region Gruppen und Konzertsaison

        /// <summary>
        /// A null field triggers the load. The loader stores "" when no address is found, so it
        /// runs only once, and assigning null forces a reload.
        /// </summary>
        public string EMail
        {
            get { if (eMail == null) LoadEmailUser(); return eMail; }
            set { eMail = value; }
        }
        //in der Anzeige der Kundendaten einer Gruppe kann man die Benutzer einer Gruppe über dieses DataTable erhalten.
        public DataTable Gruppen
        {
            // Loaded once, keyed by PKUser; a user without a key loads with a null argument.
            get { if (_dtGruppen == null) LoadGruppen(); return _dtGruppen; }

        }
        public DataTable Rollen
        {
            get { if (_dtRollen == null) LoadRollen(); return _dtRollen; }

        }
        public List<GruppeZuPersonObject> GruppenConformation
        {
            get { if (_gruppenConformation == null) LoadGruppenConformation(); return _gruppenConformation; }
        }


        public List<RolleZuPersonObject> RollenConformation
        {
            get { if (_rollenConformation == null) LoadRollenConformation(); return _rollenConformation; }
        }


        /// <summary>
        /// Alias of PK_User. Reading or writing it changes the same PKUser field.
        /// </summary>
        public string PK_Person
        {
            get
            {
                return PK_User;
            }
            set
            {
                PK_User = value;
            }
        }

        public Guid PK_Kunde { get; set; }
        public string FK_Person { get; set; }

        public string Nachname { get; set; }

        public string PK_Land { get; set; }
        public string Land { get; set; }
        public string IsoCode { get; set; }

        public string Vorname { get; set; }
        private string _NameOrder = "LF";
        private int _FK_Client = -1;

        public string NameOrder { get { return _NameOrder; } set { _NameOrder = value; } }
        public string FK_Org { get; set; }
        public string Organisation { get; set; }
        public string Produkt { get; set; }
        private string _FK_KonzertSaison = null;
        private string _AktuelleKonzertSaison = null;

        public string FK_KonzertSaison
        {
            get { return _FK_KonzertSaison; }
            set { _FK_KonzertSaison = value; }
        }

        public string AktuelleKonzertSaison
        {
            get { return _AktuelleKonzertSaison; }
            set { _AktuelleKonzertSaison = value; }
        }

        public bool IsAktuelleSaison
        {
            // Plain string equality, so it is also true when both values are still null.
            get { return (_FK_KonzertSaison == _AktuelleKonzertSaison); }
        }

        public string FullName
        {
            // Orders the surname before the given name and trims the result. For example, with
            // Nachname "X" and a null Vorname, Format gives "X " and the result is "X".
            get { return string.Format("{0} {1}", Nachname, Vorname).Trim(); }
        }



        private DataTable _dtGruppen;


        private DataTable _dtRollen;
        private List<GruppeZuPersonObject> _gruppenConformation;
        private List<RolleZuPersonObject> _rollenConformation;
        private DataTable _dtForeignKeys;
        private bool _userParentInitialized;
        private UserInfo _userConformationParent;

        // Identify Interface
        public DatabaseModeEnum DatabaseMode
        {
            get
            {
                return DBConnectionInfo.DatabaseMode;
            }
        }
        
        public string AuthenticationType
        {
            get
            {
                return null;
            }
        }

        public bool IsAuthenticated
        {
            get
            {
                // Always true once an instance exists, and AuthenticationType is always null.
                return true;
            }
        }

        public string Name
        {
            get
            {
                return UserName;
            }
        }

        #endregion

        public string Theme { get; set; }

        /// <summary>
        /// Reads only the first row of the cached foreign-key table. It returns null when the table
        /// is empty, the column is missing, or the value is DBNull.
        /// </summary>
        public string GetForeignKeyValue(string keyName)
        {
            EnsureKeysLoaded();
            if (_dtForeignKeys.Rows.Count == 0)
                return null;
            else if (_dtForeignKeys.Columns.Contains(keyName) && _dtForeignKeys.Rows[0][keyName] != DBNull.Value)
                return  _dtForeignKeys.Rows[0][keyName].ToString();
            return null;
        }

        /// <summary>
        /// Mandant: ist der User in einer übergebenen Mandanten-Gruppe
        /// </summary>
        /// <param name="gruppe"></param>
        /// <returns></returns>
        public bool IsInGruppe(int gruppe)
        {
            DataTable dt = Gruppen;
            // Uses a DataTable filter expression; for example, gruppe 5 becomes "PK_Gruppe = 5".
            return (dt.Select(string.Format("PK_Gruppe = {0}", gruppe)).Length != 0);
        }

        /// <summary>
        /// Mandant: ist der User in einer übergebenen Mandanten-Gruppe
        /// </summary>
        /// <param name="gruppe"></param>
        /// <returns></returns>
        public bool IsInGruppe(string gruppe)
        {
            DataTable dt = Gruppen;
            // Matches either the group name or the ID column. Quotes are doubled first, so "a'b"
            // filters as 'a''b'.
            return (dt.Select(string.Format("Gruppe = '{0}' or ID = '{0}'", EscapeFilterValue(gruppe))).Length != 0);
        }

        /// <summary>
        /// Mandant: ist der User in einer Rolle
        /// </summary>
        /// <param name="pk_rolle"></param>
        /// <returns></returns>
        public bool IsInRolle(string pk_rolle)
        {
            // Matches the role key against FK_Rolle in the lazily loaded role table.
            return Rollen.Select("FK_Rolle = '" + EscapeFilterValue(pk_rolle) + "'").Length != 0;
        }

        /// <summary>
        /// Doubles single quotes so the value stays inside a quoted filter literal. A null value
        /// passes through and is formatted as an empty literal.
        /// </summary>
        private static string EscapeFilterValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }


        /// <summary>
        /// Only the login is trimmed, not the password. For example, login " abc " with password
        /// "pw" hashes "abcpw".
        /// </summary>
        public static string encryptLogin(string login, string password,HashingModeEnum hashingMode,HashingAlgorithmEnum hashingAlgorithm)
        {
            Hashing lh = new Hashing(hashingAlgorithm);
            return lh.Compute( login.Trim()  + password, hashingMode);
        }



     
        #region Init
        /// <summary>
        /// Loads the foreign-key table once per instance; later calls reuse the cached table.
        /// </summary>
        private void EnsureKeysLoaded()
        {
            if (_dtForeignKeys == null)
                LoadForeignKeyValues();
        }
        private void LoadGruppen()
        {
            IDataAccessObject dao = getDataAccessObject("DataAccessLayerBase.GruppeZuPerson, DataAccessLayerBase");
            _dtGruppen = dao.GetDaten(PKUser);
        }

        private void LoadRollen()
        {
            _dtRollen = FillDaten(DALName.eCert,"PersonRollen", new string[]{PKUser}, SearchMethod.SelSuche);
        }

        private void LoadGruppenConformation()
        {
            // Each row becomes one group entry that carries its integer key, GUID key, name and
            // parent user.
            var dt = base.FillDaten(DALName.eCert, "GruppeZuPersonConformation");
            _gruppenConformation = new List<GruppeZuPersonObject>(dt.Rows.Count);
            bool initialized = false;
            foreach (DataRow row in dt.Rows)
            {
                _gruppenConformation.Add(new GruppeZuPersonObject(row.Field<int>("PK_GruppeInt"), 
                                                                   row.Field<Guid>("PK_Gruppe"), 
                                                                   row.Field<string>("Gruppe"),
                                                                   row.Field<Guid>("FK_UserParent")));
                // Only the first row supplies the parent user's key and names; later rows are
                // added to the list only.
                if (!initialized)
                {
                    _userConformationParent = new UserInfo()
                                               {
                                                    PkUser = row.Field<Guid>("FK_UserParent"),
                                                   Nachname = row.Field<string>("Nachname"),
                                                   Vorname = row.Field<string>("Vorname"),
                                                   Name = row.Field<string>("Name")
                                               };
                    initialized = true;
                }
            }
            
        }

        private void LoadRollenConformation()
        {
            // Uses the same row-to-object mapping as the groups, but without a parent UserInfo.
            var dt = FillDaten(DALName.eCert, "RolleZuPersonConformation", new string[]{PKUser});
            _rollenConformation = new List<RolleZuPersonObject>(dt.Rows.Count);
            foreach (DataRow row in dt.Rows)
            {
                _rollenConformation.Add(new RolleZuPersonObject()
                 {
                     Bezeichnung =row.Field<string>("Rolle"), 
                     PkRolleGuid = row.Field<Guid>("FK_Rolle"),
                     FkUserParent = row.Field<Guid>("FK_UserParent")
                 });
            }
        }
        #endregion
        private void LoadForeignKeyValues()
        {
            IDataAccessObject dao = getDataAccessObject("DataAccessLayerNutri.UserForeignKeys, DataAccessLayerNutri" );
            _dtForeignKeys = dao.GetDaten(PKUser);
        }
        private void LoadEmailUser()
        {
            IDataAccessObject dao = getDataAccessObject("DataAccessLayerNutri.EmailAdresseUser,  DataAccessLayerNutri");
            DataTable dtAdresse = dao.GetDaten();
            // Takes the "Kontakt" value of the first row, or "" when no row is returned.
            eMail = dtAdresse.Rows.Count > 0 ? dtAdresse.Rows[0]["Kontakt"].ToString() : "";
        }

        public bool SupportDatabase
        {
            get { return false; }
        }
       
        protected string PKUser = null;
        public bool HasIssuedConformationForModule(string module)
        {
            var retValue = false;
            // Queries the database on every call, with no caching.
            var dt = FillDaten(DALName.eCert, "IssuedModulesFromUser", new string[] {this.PKUser});
            // True only when exactly one row matches, so duplicate rows for a module give false.
            if (dt.Select("Module = '" + EscapeFilterValue(module) + "'").Count() == 1)
                retValue = true;

            return retValue;
        }
        /// <summary>
        /// das ist der Benutzer, der höherer (administrative) Rechte hat, und die Berechtigungen anderer Person aus seiner
        /// Sicht angeschaut hat
        /// </summary>
        /// <param name="fk_Gruppe">Mandant-Gruppenpk</param>
        /// <param name="fk_PersonGruppe">der Benutzer, der als Mandant zugewiesen ist</param>
        /// <returns></returns>
        public bool IsUserInGruppeConformation(int fk_Gruppe, out Guid fk_PersonGruppe)
        {
            bool retValue = false;
            fk_PersonGruppe = Guid.Empty;
         
            // Checks the ticket's current user, not this instance. System administrators always
            // get false and an empty Guid.
            if (BusinessBaseObject.Ticket.User.IsSystemAdmin)
            {
                retValue = false;
                return retValue;
            }
            if (BusinessBaseObject.Ticket.User.IsInGruppe(fk_Gruppe))
            {
                retValue = true;
                // Direct membership returns the current user's own key; new Guid throws if
                // PK_Person is not in GUID format.
                fk_PersonGruppe = new Guid(BusinessBaseObject.Ticket.User.PK_Person);
            }
            else
            {
                // Falls back to the first conformation entry with the matching integer group key
                // and returns that entry's parent user.
                var row = BusinessBaseObject.Ticket.User.GruppenConformation.AsEnumerable().Where(myRow => myRow.PkGruppe == fk_Gruppe).FirstOrDefault();
                if (row != null)
                {
                    retValue = true;
                    fk_PersonGruppe = row.FkUserParent;
                }
            }
            return retValue;

        }
        /// <summary>
        /// Thrown by the authenticating constructor when the lookup fails.
        /// </summary>
        protected static string UserNotValidMessage = "User not valid!";


    }
}
