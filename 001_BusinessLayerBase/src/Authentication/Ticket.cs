/*
 * Represents a user's session, either a guest one or one for a signed-in user. The constructors
 * build the user, store optional host, browser and session data, and create a key/value context
 * whose keys are stored in upper case. getTicketIP rebuilds a ticket from the single database row
 * that matches a ticket ID and IP. Database work goes through data access objects chosen by
 * type-name strings, with writes wrapped in BeginnTran/CommitTran/RollBackTran. Log records a new
 * ticket, setTicketInvalid and Kill end one, cleanUp removes ticket rows, and isTicketAuthorised
 * checks a scope against the user's pages and records a visit.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Configuration;
using System.Net;
using System.Security.Principal;
using Midetec.Core;
using Midetec.Core.Data;
using DataAccessLayerBase;
using IDataAccessLayerBase;
using Midetec.ProzedurAdapter;
using IBusinessLayerBase;
using IBusinessLayerBase.Authentication;

namespace BusinessLayerBase.Authentication
{
    public class Ticket : BusinessBaseObject,ITicket
    {

        #region Members
        /// <summary>
        /// Context key for the language: writing it through the indexer in any letter case also
        /// sets user.Sprache.
        /// </summary>
        private const string keySprache = "Sprache";
        private SystemEinstellungen einstellungen = null;
        private ILocObjectStore _locObjectStoreWeb = null;
        /// <summary>
        /// Backing store for the indexer, created by the protected constructor so every ticket has
        /// one; keys are upper-cased with the invariant culture, so "Mode" and "MODE" reach the
        /// same entry.
        /// </summary>
        protected readonly Dictionary<string, Object> _Context = null;
        private ITicketLight _ticketLight;

        public DateTime CreationDate { get; set; }

        public string IP { get; private set; }

        public string Browser { get; private set; }


        public string SessionID { get; private set; }

        public bool IsGuestTicket { get; private set; }

        public string lastLoginUserName { get; set; }

        /// <summary>
        /// Counts per user name; ResetLoginCount sets an entry to 0 and also restarts CreationDate.
        /// </summary>
        public Dictionary<string, int> LoginCounter { get; set; }
        #endregion

        #region CostructorDestructor
        /// <summary>
        /// Every other constructor chains here, so user is still null at this point and callers
        /// must assign it before Sprache or the language branch of the indexer is used.
        /// </summary>
        protected Ticket(string ticketID)
            : base()
        {
            TicketID = ticketID;
            _Context = getContext();
            LoginCounter = new Dictionary<string, int>();
            CreationDate = DateTime.Now;
        }

        /// <summary>
        /// Builds a guest ticket whose restricted flag makes isValid false and whose anonymous flag
        /// makes Log write a "guest" row. TicketLanguage keeps the passed sprache because it is
        /// assigned before any override: with sprache "DE" and a defaultLanguage setting of
        /// "EN-GB", TicketLanguage is "DE" but the user gets "EN-GB".
        /// </summary>
        public Ticket(bool isGuestTicket, string userHostAddress, string browser, string sessionId, string sprache)
            : this(GuidEx.NewCombGuid().ToString())
        {
            restricted = true;
            isAnonymousTicket = true;
            TicketLanguage = sprache;
            IsGuestTicket = isGuestTicket;


            var systemUserPk = new Guid("00000000-0000-0000-0000-000000000011");
            //Pr'fen ob es sich um ein Gustticket handelt

            if (isGuestTicket)
            {
                // The interpolation turns a missing setting (null) into "", so the IsNullOrEmpty
                // check keeps the caller's sprache in that case.
                string _SPRACHE = $"{ConfigurationManager.AppSettings["defaultLanguage"]}";
                if (!string.IsNullOrEmpty(_SPRACHE))
                    sprache = _SPRACHE;
            }

            user = new UserExt(systemUserPk, sprache);

            IP = userHostAddress;
            Browser = browser;
            SessionID = sessionId;
        }

        /// <summary>
        /// Creates a new comb-GUID ticket for a name/password user; unlike the User overload
        /// further down, it does not call Log.
        /// </summary>
        public Ticket(string userName, string password,
            string userHostAddress, string browser = null, string sessionId = null)
            : this(GuidEx.NewCombGuid().ToString(), new User(userName, password), userHostAddress, browser, sessionId)
        {
        }

        public Ticket(User user, string tickedId)
            : this(tickedId, user, null, null, null)
        {
        }

        /// <summary>
        /// Rebuilds a full ticket from a light one by copying its user fields. The light ticket is
        /// kept so that LocObjectStoreWeb returns its store, and the Sprache setter writes through
        /// to user.Sprache, so the light ticket's language replaces the one copied from its user.
        /// </summary>
        public Ticket(ITicketLight objTicketLight)
            : this(new User(objTicketLight.User.UserName)
            {
                Sprache = objTicketLight.User.Sprache,
                SpracheUI = objTicketLight.User.SpracheUI,
                Nachname = objTicketLight.User.Nachname,
                Vorname = objTicketLight.User.Vorname,
                PK_User = objTicketLight.User.PK_User
            },
            objTicketLight.TicketID)
        {
            _ticketLight = objTicketLight;
            this.Sprache = objTicketLight.Sprache;
        }

        /// <summary>
        /// This is the only public constructor that writes the ticket log. Log rethrows on failure,
        /// so a database error makes construction throw.
        /// </summary>
        public Ticket(User user, string userHostAddress, string browser = null, string sessionId = null)
            : this(GuidEx.NewCombGuid().ToString(), user, userHostAddress, browser, sessionId)
        {
            Log();
        }

        /// <summary>
        /// A null host, or a blank browser or session, leaves the matching property null.
        /// </summary>
        private Ticket(string ticketID, User user, string userHostAddress, string browser, string sessionId)
            : this(ticketID)
        {
            IsGuestTicket = false;
            this.user = user;
            if (userHostAddress != null)
                IP = userHostAddress;

            if (!string.IsNullOrWhiteSpace(browser))
                Browser = browser;

            if (!string.IsNullOrWhiteSpace(sessionId))
                SessionID = sessionId;

            if (this[keySprache] != null)
                user.Sprache = (string)this[keySprache];

            // Stores a snapshot of the user's flag at construction; later changes to the user do
            // not update this entry.
            this["__IsUserGruppenFilterErgebnis"] = user.IsUserGruppenFilterErgebnis;
        }
        #endregion

        #region Static Methods
        /// <summary>
        /// A null ID returns null, and a malformed ID throws. Otherwise the ValidTicket query runs
        /// with the ID and IP, and only exactly one row produces a ticket; zero or several rows
        /// return null.
        /// </summary>
        public static Ticket getTicketIP(string ticketID, string ipAdress)
        {
            if (ticketID == null) return null;
            try
            {
                // Parses only to check the format; the parsed value is discarded.
                Guid ticket = new Guid(ticketID);
            }
            catch
            {
                throw new Exception("TicketID not valid!");
            }
            Ticket myTicket = null;
            IDataAccessObject dao = null;

            // myTicket is still null here, so the data access object is obtained without a ticket.
            dao = GetDataAccessObject(DBConnectionInfo.ConnectionString, myTicket, "DataAccessLayerBase.Authentication.ValidTicket, DataAccessLayerBase");
            DataTable dt = dao.GetDaten(
                ticketID,
                ipAdress
                );

            if (dt.Rows.Count == 1)
            {
                // DateRow f"r den Ticketuser
                DataRow dr = dt.Rows[0];
                User user = new User(
                    ConvertEx.ToString(dr["Username"]),
                    ConvertEx.ToString(dr["PK_User"]),
                    ConvertEx.ToString(dr[keySprache])
                    );
                if (dt.Columns.Contains("FK_Person"))
                    user.FK_Person = dr["FK_Person"].ToString();
                // The presence of the FK_Org column gates the names, season, organisation and
                // country fields together.
                if (dt.Columns.Contains("FK_Org"))
                {
                    user.Vorname = dr["Vorname"].ToString();
                    user.Nachname = dr["Nachname"].ToString();
                    user.FK_KonzertSaison = dr["FK_Konzertsaison"].ToString();
                    user.AktuelleKonzertSaison = dr["FK_Konzertsaison"].ToString();
                    user.FK_Org = dr["FK_Org"].ToString();
                    user.IsoCode = dr["Land"].ToString();
                }
                if (dt.Columns.Contains("IsSystemAdmin"))
                    user.IsSystemAdmin = dr.Field<bool>("IsSystemAdmin");

                if (dt.Columns.Contains("OverrideReleaseMode"))
                    user.OverrideReleaseMode = dr.FieldI<bool>("OverrideReleaseMode", false);
                if (dt.Columns.Contains("ReleaseMode"))
                    user.IsReleaseMode = dr.FieldI<bool>("ReleaseMode", false);

                if (dt.Columns.Contains("IsUserGruppenFilterErgebnis"))
                    user.IsUserGruppenFilterErgebnis = dr.FieldI<bool>("IsUserGruppenFilterErgebnis", false);

                if (dt.Columns.Contains("IsUserGroupRelevant"))
                    user.IsUserGroupRelevant = dr.Field<bool>("IsUserGroupRelevant");

                // Passes the queried IP as the host address so IP matches what was looked up.
                myTicket = new Ticket(ticketID, user, ipAdress, null, null);
            }
            return myTicket;
        }

        public void lockUser(string userName)
        {
            System.Data.IDbConnection cn = Trans.GetDbConnection(DBConnectionInfo.ConnectionString);
            System.Data.IDbTransaction tr = Trans.getTransaction(cn);

            using (System.Data.SqlClient.SqlDataAdapter da = new System.Data.SqlClient.SqlDataAdapter())
            {
            System.Data.SqlClient.SqlCommand cd = da.SelectCommand = new System.Data.SqlClient.SqlCommand();
                try
                {
                    da.SelectCommand.Connection = (System.Data.SqlClient.SqlConnection)cn;
                    da.SelectCommand.Transaction = (System.Data.SqlClient.SqlTransaction)tr;
                    da.SelectCommand.CommandType = System.Data.CommandType.StoredProcedure;
                    da.SelectCommand.Parameters.Clear();
                    da.SelectCommand.CommandText = "eCert_LockUser@Upd";
                    da.SelectCommand.Parameters.AddWithValue("@Login", userName);
                    da.SelectCommand.ExecuteNonQuery();
                }
                finally
                {
                    if (cd != null) cd.Dispose();
                }
            }
        }

        /// <summary>
        /// Starts the CleanUpTicket query, with the timeout passed as a string, on a background
        /// task and returns before it finishes; every exception is swallowed, so the caller never
        /// sees a failure.
        /// </summary>
        public static void cleanUp(int ticketTimeout)
        {
            ITicket myTicket = null;
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {

                try
                {
                    IDataAccessObject dao = GetDataAccessObject(DBConnectionInfo.ConnectionString, myTicket, "DataAccessLayerBase.Authentication.CleanUpTicket, DataAccessLayerBase");
                    // The returned table is disposed without being read; the call matters only for
                    // its effect in the database.
                    using (var result = dao.GetDaten(ticketTimeout.ToString()))
                    {

                    }
                }
                catch (Exception)
                {
                }

            });
        }
        #endregion

        #region dies muss via WebServices geschehen
        /// <summary>
        /// Deletes this ticket's row. AcceptChanges marks the new row Unchanged and Delete then
        /// marks it Deleted, so Update sends a delete rather than an insert. Any failure, including
        /// a TicketID that is not a GUID, is rolled back and swallowed.
        /// </summary>
        public void cleanUp(string sessionId)
        {

            IDataAccessObject dao = getDataAccessObject("DataAccessLayerBase.Authentication.CleanUpTicket, DataAccessLayerBase");
            BeginnTran();
            try
            {
                using (DataTable dt = new System.Data.DataTable("CleanUpTicket"))
                {
                    dt.Columns.Add("TicketID", typeof(System.Guid));
                    dt.Columns.Add("SessionId", typeof(string));
                    dt.Rows.Add(new System.Guid(TicketID), sessionId);
                    dt.Rows[0].AcceptChanges();
                    dt.Rows[0].Delete();
                    dao.Update(dt);
                }
                CommitTran();
            }
            catch 
            {
                RollBackTran();
            }  
        }



        /// <summary>
        /// Uses two separate try blocks so that a failure to remove the session wrapper still lets
        /// the hub logout run; a null sessionId does nothing.
        /// </summary>
        public static void SignalRCleanupSession(string sessionId)
        {
            try
            {
                if (sessionId != null)
                {
                    WebApplicationSettings.RemoveSessionWrapper(sessionId);
                }
            }
            catch (System.Exception)
            {

            }

            try
            {
                if (WebApplicationSettings.HubStorageManager != null && sessionId != null)
                {
                    WebApplicationSettings.HubStorageManager.LogoutUserSessionFromAllHubs(sessionId);
                }
            }
            catch (System.Exception ex)
            {
                Debug.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// Returns false after a rollback and then skips the session cleanup; the session is
        /// cleaned only after a successful commit.
        /// </summary>
        public bool setTicketInvalid(string sessionId = null)
        {
            IDataAccessObject dao = getDataAccessObject("DataAccessLayerBase.Authentication.LogTicket, DataAccessLayerBase", true);
            BeginnTran();
            try
            {
                using (DataTable dt = new System.Data.DataTable("LogTicket"))
                {
                    dt.Columns.Add("TicketID", typeof(System.Guid));
                    dt.Columns.Add("FK_Mandant", typeof(int));
                    dt.Rows.Add(new System.Guid(TicketID), user.FK_Client);
                    dt.Rows[0].AcceptChanges();
                    // Reassigning the value after AcceptChanges marks the row Modified, so Update
                    // issues an update for this ticket instead of an insert.
                    dt.Rows[0]["TicketID"] = new System.Guid(TicketID);
                    dao.Update(dt);
                }
                CommitTran();
            }
            catch
            {
                RollBackTran();
                return false;
            }
            SignalRCleanupSession(sessionId);

            return true;
        }


        /// <summary>
        /// Uses the same Modified-row step to store the login and client keys for this ticket;
        /// there is no transaction here and exceptions reach the caller.
        /// </summary>
        public void UpdateLog()
        {
            IDataAccessObject dao = getDataAccessObject("DataAccessLayerBase.Authentication.LogTicketMandant, DataAccessLayerBase");
            using (DataTable dt = new System.Data.DataTable("LogTicket"))
            {
                dt.Columns.Add("TicketID", typeof(System.Guid));
                dt.Columns.Add("FK_LogUserLogin", typeof(int));
                dt.Columns.Add("FK_Mandant", typeof(int));
                dt.Rows.Add(new System.Guid(TicketID), user.FK_LogUserLogin, user.FK_Client);
                dt.Rows[0].AcceptChanges();
                dt.Rows[0]["TicketID"] = new System.Guid(TicketID);
                dao.Update(dt);
            }
        }

        /// <summary>
        /// Authorises a scope that exactly matches a Fullname in the user's page table, or any
        /// scope containing "nutriWebServices.". Single quotes are doubled for the Select filter
        /// syntax, so a scope of a'b becomes Fullname='a''b'. Each authorised scope is recorded
        /// through AddVisit.
        /// </summary>
        public bool isTicketAuthorised(string scope)
        {
            bool isauthorised = false;
            IDataAccessObject dao = getDataAccessObject("DataAccessLayerBase.BaseModule.Page, DataAccessLayerBase");
            // Fills in the user key only if the data access object has none yet.
            if (dao.PK_User == null && User != null)
                dao.PK_User = ((IUserLight)User).PK_User;
            DataTable dt = dao.GetDatenSuche(new string[1]);
            if (dt.Select("Fullname='" + scope?.Replace("'", "''") + "'").Length != 0)
                isauthorised = true;
            // erstmal ein hack, dass WebServices aufgerufen werden koennen.
            if (!isauthorised)
            {
                if (!(scope.IndexOf("nutriWebServices.") == -1))
                    isauthorised = true;
            }

            if (isauthorised)
                AddVisit(scope);

            return isauthorised;
        }

        /// <summary>
        /// The first data access object's table supplies the columns for the new row, and the
        /// second one, requested with true, writes it. Failures are rolled back and swallowed, so a
        /// lost visit record never changes the authorisation result.
        /// </summary>
        private void AddVisit(string scope)
        {
            IDataAccessObject dao = getDataAccessObject("DataAccessLayerBase.Authentication.VisitZuTicket, DataAccessLayerBase");
            DataTable dt = dao.GetDaten(new string[1]);
            dao = getDataAccessObject("DataAccessLayerBase.Authentication.VisitZuTicket, DataAccessLayerBase", true);
            BeginnTran();
            try
            {
                DataRow dr = dt.NewRow();
                dr["PK_VisitZuTicket"] = Guid.NewGuid();
                dr["TicketID"] = new Guid(TicketID);
                dr["Scope"] = scope;
                dr["VisitTime"] = DateTime.Now;
                dr["TimeStamp"] = DateTime.Now;
                dt.Rows.Add(dr);
                dao.Update(dt);
                CommitTran();
            }
            catch (Exception)
            {
                RollBackTran();
            }
        }
        #endregion
        #region Extension zu BusinessBaseObject
        private Dictionary<string, Object> getContext()
        {
            Dictionary<string, Object> dict = new Dictionary<string, Object>();
            return dict;
        }

        public void update()
        {
        }

        #endregion

        #region AnderesZeugs
        /// <summary>
        /// Restarts CreationDate and sets this user's counter to 0, adding the entry if it is
        /// missing.
        /// </summary>
        public void ResetLoginCount(string userName)
        {
            CreationDate = DateTime.Now;
            LoginCounter[userName] = 0;
        }

        /// <summary>
        /// Numbered entries from "0" up to DTSCounter inclusive are cleared, so a DTSCounter of 2
        /// clears "0", "1" and "2". setTicketInvalid must run before TicketID is set to null
        /// because it parses TicketID; its result is ignored, and later calls on this instance that
        /// parse TicketID will throw. Returns 1 in every case.
        /// </summary>
        public int Kill(string urlNutriWeb = null, string sessionId = null)
        {

            for (int i = 0; i <= DTSCounter; i++)
                if (this[i.ToString()] != null)
                    this[i.ToString()] = null;

            if (_Context != null)
            {
                this._Context.Clear();
            }
            setTicketInvalid(sessionId);
            TicketID = null;
            // The remote session cleanup runs on a background task, so Kill does not wait for the
            // HTTP call.
            System.Threading.Tasks.Task.Factory.StartNew(() => cleanUpNutriweb(urlNutriWeb, sessionId));

            return 1;


        }

        /// <summary>
        /// Does nothing unless both arguments are non-null. The page name is appended directly to
        /// the base URL, so that URL needs a trailing slash. The session is sent as the
        /// ASP.NET_SessionId cookie, and all errors are ignored.
        /// </summary>
        private static void cleanUpNutriweb(string urlNutriWeb, string sessionId)
        {
            if (urlNutriWeb != null && sessionId != null)
            {
                try
                {
                    HttpWebRequest req = (HttpWebRequest)HttpWebRequest.Create(urlNutriWeb + "VController.aspx?clearsession=true&stop=true");

                    // session ist immer noch nicht sicher genug, man braucht den Cookie auch
                    req.CookieContainer = new CookieContainer();
                    req.CookieContainer.Add(new Uri(urlNutriWeb), new Cookie("ASP.NET_SessionId", sessionId));
                    HttpWebResponse res = (HttpWebResponse)req.GetResponse();
                    var s = res.GetResponseStream();
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Inserts one row, left in the Added state because AcceptChanges is not called. An
        /// anonymous ticket writes "guest", 0 and -1 in place of the user's name, login key and
        /// client, and a null IP becomes DBNull. Failures are rolled back and rethrown.
        /// </summary>
        public void Log()
        {
            IDataAccessObject dao = getDataAccessObject("DataAccessLayerBase.Authentication.LogTicket, DataAccessLayerBase", true);
            BeginnTran();
            try
            {
                using (DataTable dt = new System.Data.DataTable("LogTicket"))
                {
                    dt.Columns.Add("TicketID", typeof(System.Guid));
                    dt.Columns.Add("UserName", typeof(string));
                    dt.Columns.Add("UserHostAddress", typeof(string));
                    dt.Columns.Add("FK_LogUserLogin", typeof(int));
                    dt.Columns.Add("FK_Mandant", typeof(int));
                    dt.Columns.Add("Browser", typeof(string));
                    dt.Columns.Add("SessionId", typeof(string));
                    if (!isAnonymousTicket)
                    {
                        dt.Rows.Add(new System.Guid(TicketID), ((IUserLight)User).UserName, IP ?? (object)DBNull.Value, user.FK_LogUserLogin, user.FK_Client, Browser, SessionID);
                    }
                    else
                    {
                        dt.Rows.Add(new System.Guid(TicketID), "guest", IP ?? (object)DBNull.Value, 0, -1, Browser, SessionID);
                    }
                    dao.Update(dt);
                }
                CommitTran();
            }
            catch (Exception)
            {
                RollBackTran();
                throw;
            }
        }

        /// <summary>
        /// True only if all four hold: the ticket is not restricted, a user is set, PK_UserUI is
        /// not empty and the identity is authenticated. Guest tickets start restricted, so they
        /// fail until Restricted is cleared.
        /// </summary>
        public bool isValid()
        {
            if (!restricted && User != null && ((IUserLight)User).PK_UserUI != Guid.Empty && ((IIdentity)User).IsAuthenticated)
                return true;
            return false;
        }
        #endregion

        #region ITicket Members
        public System.Security.Principal.IIdentity Identity
        {
            get { return this.User; }
        }

        public bool IsInRole(string role)
        {
            throw new Exception("Method not implemented!");
        }
        #endregion

        #region Propertys
        protected User user = null;
        protected bool pkContextOff = false;
        protected Guid pk_Context = Guid.Empty;
        protected bool restricted = false;
        protected Guid restrictedPage = Guid.Empty;
        /// <summary>
        /// Set only by the guest constructor; it selects the "guest" branch in Log.
        /// </summary>
        private bool isAnonymousTicket = false;

        /// <summary>
        /// Created on first read; Reset discards it so the next read builds a new one.
        /// </summary>
        public IDataAccessLayerBase.ISystemEinstellungen SysEinstellungen
        {
            get
            {
                if (einstellungen == null) einstellungen = new SystemEinstellungen();
                return einstellungen;
            }
        }

        public bool PkContextOff
        {
            get { return pkContextOff; }
            set { pkContextOff = value; }
        }

        public bool Restricted
        {
            get { return restricted; }
            set { restricted = value; }
        }

        public Guid RestrictedPage
        {
            get { return restrictedPage; }
            set { restrictedPage = value; }
        }

        public Guid PK_Context
        {
            get { return pk_Context; }
            set { pk_Context = value; }
        }

        public string TicketID { get; protected set; }

        public IUser User
        {
            get { return user; }
        }

        /// <summary>
        /// Reads and writes user.Sprache directly, so a ticket without a user throws here.
        /// </summary>
        public string Sprache
        {
            get { return user.Sprache; }
            set { user.Sprache = value; }
        }

        public string TicketLanguage { get; set; }

        public string Mode
        {
            // Returns null when the key is absent; a non-string value stored under this key would
            // make the cast throw.
            get { return (string)this["Mode"]; }
            set { this["Mode"] = value; }
        }

        public Dictionary<int, string> MandantenDict
        {
            get { return (Dictionary<int, string>)this["MandantenDict"]; }
            set { this["MandantenDict"] = value; }
        }

        /// <summary>
        /// On only when the user is in release mode and has no override.
        /// </summary>
        public bool IsInReleaseMode
        {
            get
            {
                if (user.IsReleaseMode && !user.OverrideReleaseMode)
                    return true;
                return false;
            }
        }

        public int DTSCounter { get; set; }

        public int ActiveDataStorage { get; set; }

        /// <summary>
        /// A null or empty key fails a Debug assertion; in that case get returns null and set is
        /// ignored. Setting null removes the entry. Removing the language key leaves user.Sprache
        /// unchanged.
        /// </summary>
        public object this[string key]
        {
            get
            {
                string upperKey;
                if (string.IsNullOrEmpty(key))
                {
                    Debug.Fail("null ist kein zulässiger Schlüssel");
                    return null;
                }
                else
                {
                    upperKey = key.ToUpperInvariant();
                    if (_Context.ContainsKey(upperKey))
                        return _Context[upperKey];
                    return null;
                }
            }
            set
            {
                string upperKey;
                if (string.IsNullOrEmpty(key))
                {
                    Debug.Fail("null ist kein zulässiger Schlüssel");
                }
                else
                {
                    upperKey = key.ToUpperInvariant();
                    if (value == null)
                    {
                        if (_Context.ContainsKey(upperKey))
                            _Context.Remove(upperKey);
                    }
                    else
                    {
                        _Context[upperKey] = value;
                        if (upperKey == keySprache.ToUpper())
                            user.Sprache = value.ToString();
                    }
                }
            }
        }
        #endregion

        public void Reset()
        {
            this.einstellungen = null;
        }

        /// <summary>
        /// Prefers the light ticket's store so that both tickets share it; otherwise creates this
        /// ticket's own store on first use.
        /// </summary>
        public ILocObjectStore LocObjectStoreWeb
        {
            get
            {
                if (_ticketLight != null)
                    return _ticketLight.LocObjectStoreWeb;

                if (_locObjectStoreWeb == null)
                    _locObjectStoreWeb = new LocObjectStore();
                return _locObjectStoreWeb;
            }
        }

    }
}
