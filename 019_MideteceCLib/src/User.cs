/*
 * Provides static access to the signed-in user's session state, kept almost entirely in the shared
 * authentication ticket of BusinessBaseObject. Most properties read a keyed slot of the ticket
 * and, when set, also copy the value onto Ticket.User. The static constructor makes sure a ticket
 * exists and seeds default slots, so the casting getters find values. The concert season is kept
 * in a ticket slot and in two cached static fields, and changing it raises KonzertSaisonChanged.
 * Role checks either ask the ticket user directly or use a role table that is loaded lazily and
 * cached until ResetUserRollen clears it.
 */
using System;
using System.Linq;
using System.Data;
using System.Windows.Forms;
using System.Text.RegularExpressions;

using ValnoVio.eCInterfaces;
using Midetec.eCLib.eCLibBuilder;

using IBusinessLayerBase.Authentication;
using BusinessLayerBase;
using BusinessLayerBase.Authentication;
using Midetec.eCDal;
using IDataAccessLayerBase;

namespace Midetec.eCLib
{
    /// <summary>
    /// Every member is static, so the whole application domain shares one user context.
    /// </summary>
    public class User
    {
        #region Constants

        /// <summary>
        /// Role key accepted as a fallback by both admin-role properties below. Unlike its
        /// neighbours it is a static field rather than a constant, so it can be reassigned at
        /// runtime.
        /// </summary>
        public static string RolleAdministrator = "2C569637-616A-49D4-B105-79821F1492EC";

        /// <summary>
        /// Role key checked by IsUserKontrollstellenAdminRolle.
        /// </summary>
        public const string RolleKontrollstelleWechselAllowed = "724b56e9-fc5a-402d-8002-26490c8dc029";

        /// <summary>
        /// Role key checked by IsUserPublicFilterAdminRolle.
        /// </summary>
        public const string RollePublicFilterAdminAllowed = "E800A85A-10E4-4204-91A5-49E8F1AD0AE0";

        //-----------------------Common themes-------------
        /// <summary>
        /// Theme name
        /// </summary>
        public const string ThemeSilverName = "Office2007Silver";

        /// <summary>
        /// Theme name
        /// </summary>
        public const string ThemeBlueName = "Office2007Blue";

        /// <summary>
        /// Theme name
        /// Used in previous release
        /// </summary>
        public const string ThemeOliveName = "";
        //---------------------------------------------------

        #endregion

        #region Fields

        public static ITicket Ticket
        {
            // Delegates to BusinessBaseObject.Ticket, so this class holds no copy and sees any
            // ticket other code assigns there.
            get
            {
                return BusinessBaseObject.Ticket;
            }
            // Private setter; within this class only the static constructor assigns a ticket.
            private set
            {
                BusinessBaseObject.Ticket = value;
            }
        }

        /// <summary>
        /// Online-Verbindung
        /// </summary>
        private static bool isOnline = true;

        /// <summary>
        /// Cached info for the selected season. It is rebuilt by the FK_KonzertSaisonGuid setter,
        /// and by the KonzertSaison getter when its key no longer matches.
        /// </summary>
        private static KonzertSaisonInfo _SaisonInfo;

        /// <summary>
        /// Season collection whose current entry is moved by SetCurrent in the FK_KonzertSaisonGuid
        /// setter.
        /// </summary>
        private static KonzertSaisons _SaisonInfos = new KonzertSaisons();

        /// <summary>
        /// Cached role rows of the current person; null means not loaded yet. Filled by HasRolle
        /// and cleared by ResetUserRollen.
        /// </summary>
        private static DataTable _rollen;

        #endregion

        #region Public Events

        /// <summary>
        /// Eventdelegate for the KonzertSaisonChanged-Event
        /// </summary>
        public delegate void KonzertSaisonChangedEventHandler(KonzertSaisonInfo Saison);

        /// <summary>
        /// KonzertSaisonChanged-Event
        /// </summary>
        public static event KonzertSaisonChangedEventHandler KonzertSaisonChanged;

        /// <summary>
        /// LanguageChanged-Event
        /// </summary>
        public static event EventHandler LanguageChanged;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether this instance is user kontrollstellen admin.
        /// Note. System admin will aways expose this role
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is user kontrollstellen admin; otherwise, <c>false</c>.
        /// </value>
        public static bool IsUserKontrollstellenAdminRolle
        {
            get
            {
                // Stays false when no ticket exists, so the check never reaches Ticket.User in
                // that case.
                bool ret = false;
                ITicket ticket = BusinessBaseObject.Ticket;

                if (ticket != null)
                {
                    IUser objTicketUser = ticket.User;

                    // The || chain short-circuits: a system admin needs no role lookup, and the
                    // specific role is tried before the administrator role.
                    ret = objTicketUser.IsSystemAdmin || objTicketUser.IsInRolle(RolleKontrollstelleWechselAllowed) || objTicketUser.IsInRolle(RolleAdministrator);
                } //if

                return ret;
            } //get
        } //IsUserKontrollstellenAdminRolle


        public static bool IsUserPublicFilterAdminRolle
        {
            get
            {
                // Same rule as IsUserKontrollstellenAdminRolle, but with the public-filter role
                // key.
                bool ret = false;
                ITicket ticket = BusinessBaseObject.Ticket;

                if (ticket != null)
                {
                    IUser objTicketUser = ticket.User;

                    ret = objTicketUser.IsSystemAdmin || objTicketUser.IsInRolle(RollePublicFilterAdminAllowed) || objTicketUser.IsInRolle(RolleAdministrator);
                }
                return ret;
            }
        }


        /// <summary>
        /// Fremdschlüssel zur aktuellen Klasse
        /// Wird für die Faststarter-Rolle gebraucht.
        /// </summary>
        public static int FK_Client
        {
            get
            {
                // Passes straight through to Ticket.User; unlike most properties here, there is no
                // keyed ticket slot.
                return Ticket.User.FK_Client;
            }
            set
            {
                Ticket.User.FK_Client = value;
            }
        }

        /// <summary>
        /// Namen der aktuellen Klasse des Benutzers
        /// </summary>
        public static string Client { get; set; }

        /// <summary>
        /// Makes the next HasRolle call reload the roles from the database, for example after the
        /// person or their roles change.
        /// </summary>
        public static void ResetUserRollen()
        {
            _rollen = null;
        }

        /// <summary>
        /// Gibt an, ob bei CRUD-Operationen auf den Stammdaten, ein ReleaseUpdate der IDs gemacht wird.
        /// </summary>
        public static bool EditMode
        {
            get
            {
                // The unboxing cast throws if the slot is null; the static constructor seeds false
                // so this works from the start.
                return (bool)Ticket["__EditMode"];
            }
            set
            {
                Ticket["__EditMode"] = value;
            }
        }

        public static bool UserEditMode
        {
            get
            {
                // Seeded false by the static constructor, like EditMode.
                return (bool)Ticket["__UserEditMode"];
            }
            set
            {
                Ticket["__UserEditMode"] = value;
            }
        }

        public static bool TestMode
        {
            get
            {
                // Seeded false by the static constructor.
                return (bool)Ticket["__TestMode"];
            }
            set
            {
                Ticket["__TestMode"] = value;
            }
        }

        /// <summary>
        /// Indicates Wether Forms should Change to Red as a Warning whenn the User is in Edit Mode
        /// </summary>
        public static bool ColorOnEditMode
        {
            get
            {
                // Seeded true by the static constructor, so the edit-mode colouring is on by
                // default.
                return (bool)Ticket["__ColorOnEditMode"];
            }
            set
            {
                Ticket["__ColorOnEditMode"] = value;
            }
        }

        /// <summary>
        /// Hier befindet sich der Pfad zum Produkt, z.B. '/eCertNet'
        /// </summary>
        public static string ProduktAct
        {
            get
            {
                // Convert.ToString turns a missing slot into an empty string, so this getter does
                // not throw before the value is set.
                return System.Convert.ToString(Ticket["__ProduktAct"]);
            }
            set
            {
                Ticket["__ProduktAct"] = value;
            }
        }

        /// <summary>
        /// Gibt an, ob eine Online-Verbindung besteht.
        /// </summary>
        public static bool IsOnline
        {
            // A plain static field, not a ticket slot: it defaults to true and is not carried
            // along with the ticket.
            get { return isOnline; }
            set { isOnline = value; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Static constructor
        /// </summary>
        static User()
        {
            // Runs once, before any static member is first used. An existing ticket is kept; a
            // TicketExt is created only when none exists.
            if (Ticket == null)
            {
                Ticket = new TicketExt();
            }

            // The setters below write through Ticket.User, so the ticket must exist before this
            // point.
            Nachname = "";
            Vorname = "";
            FK_Org = "";
            Organisation = "";
            Produkt = "eCert";
            // Seeding the bool slots keeps their casting getters from throwing; slots such as
            // AutoCloseIdleTime are not seeded here.
            EditMode = false;
            UserEditMode = false;
            TestMode = false;
            ColorOnEditMode = true;
            // Goes through the PK_Person setter, so eCDal.Factory.User also receives the ticket
            // user's key.
            PK_Person = Ticket.User.PK_User;
        }

        #endregion

        #region Public Static Methods

        /// <summary>
        /// Gibt den Namen der Konzertsaison zurück
        /// </summary>
        /// <param name="fk_saison"></param>
        /// <returns></returns>
        [Obsolete("Bitte Property KonzertSaison verwenden! oder direkt die Klasse KonzertSaisonInfo.")]
        public static string Saison(string fk_saison)
        {
            // Looks the name up in the hilKonzertsaison metadata table of a new Start instance;
            // for fk_saison "X" the row filter is "PK_Konzertsaison = 'X'".
            var start = new Midetec.eCLib.Start();
            DataTable dt = start.DsMetaDaten.Tables["hilKonzertsaison"];

            if (dt != null)
            {
                string whereClause = string.Format("PK_Konzertsaison = '{0}'", fk_saison);
                DataRow[] drs = dt.Select(whereClause);

                if (drs.Length > 0)
                {
                    // Only the first matching row's Bezeichnung is used.
                    return drs[0]["Bezeichnung"].ToString();
                }
            }

            // Returned when the table is missing or no row matches.
            return string.Empty;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the PK person.
        /// </summary>
        /// <value>The PK person.</value>
        public static string PK_Person
        {
            get
            {
                // Without a ticket it returns Guid.Empty as text rather than null.
                if (Ticket != null)
                {
                    return Ticket.User.PK_Person;
                }
                else
                    return Guid.Empty.ToString();
            }
            set
            {
                // The same key is handed to the data-access factory, so data access works for the
                // same person as the ticket.
                Ticket.User.PK_Person = value;
                eCDal.Factory.User = value;
            }
        }

        /// <summary>
        /// Vorname + Nachname
        /// </summary>
        public static string FullName
        {
            get
            {
                var fullname = string.Empty;

                // "LF" puts the surname first. Because NameOrder defaults to "LF", that is also
                // the behaviour before a value is set.
                if (NameOrder == "LF")
                    fullname = Nachname + " " + Vorname;
                else
                    fullname = Vorname + " " + Nachname;

                // Trim removes the separating space when a part is empty; with surname "B" and an
                // empty first name, "LF" gives "B " and the result is "B".
                return fullname.Trim();
            }
        }

        public static string Username
        {
            get
            {
                // The getter reads only the ticket slot, so a value written directly to
                // Ticket.User.UserName does not show here. Most paired properties below follow the
                // same rule.
                return (string)Ticket["__UserName"];
            }
            set
            {
                // The value is written to both Ticket.User and the slot, keeping them in step when
                // it goes through this setter.
                Ticket.User.UserName = value;
                Ticket["__UserName"] = value;
            }
        }

        public static string Password
        {
            get
            {
                return (string)Ticket["__Password"];
            }
            set
            {
                Ticket.User.Password = value;
                Ticket["__Password"] = value;
            }
        }

        /// <summary>
        /// Nachname des Benutzers
        /// </summary>
        public static string Nachname
        {
            get
            {
                // The cast throws an InvalidCastException if the slot holds a non-string; a null
                // slot yields null.
                return (string)Ticket["__Nachname"];
            }
            set
            {
                Ticket.User.Nachname = value;
                Ticket["__Nachname"] = value;
            }
        }

        /// <summary>
        /// PK des Landes des Benutzers
        /// </summary>
        public static string PK_Land
        {
            get
            {
                return (string)Ticket["__pk_land"];
            }
            set
            {
                Ticket.User.PK_Land = value;
                Ticket["__pk_land"] = value;
            }
        }

        /// <summary>
        /// Email-Adresse des Benutzers
        /// </summary>
        public static string EMail
        {
            get
            {
                return (string)Ticket["__EMail"];
            }
            set
            {
                Ticket.User.EMail = value;
                Ticket["__EMail"] = value;
            }
        }

        /// <summary>
        /// AuthenticateInActiveDirectory (Ja-/Nein-Switch)
        /// </summary>
        public static bool AuthenticateInActiveDirectory
        {
            get
            {
                return (bool)Ticket["__AuthenticateInActiveDirectory"];
            }
            set
            {
                Ticket.User.AuthenticateInActiveDirectory = value;
                Ticket["__AuthenticateInActiveDirectory"] = value;
            }
        }


        /// <summary>
        /// Setting this Flag to true Will Ovveride all the previous Settings.
        /// </summary>
        public static bool OverrideReleaseMode
        {
            get
            {
                return (bool)Ticket["__OverrideReleaseMode"];
            }
            set
            {
                Ticket.User.OverrideReleaseMode = value;
                Ticket["__OverrideReleaseMode"] = value;
            }
        }

        public static bool IsUserGruppenFilterErgebnis
        {
            get
            {
                return Ticket.User.IsUserGruppenFilterErgebnis;
            }
            set
            {
                Ticket.User.IsUserGruppenFilterErgebnis = value;
            }
        }

        public static bool IsUserGroupRelevant
        {
            get
            {
                return Ticket.User.IsUserGroupRelevant;
            }
            set
            {
                Ticket.User.IsUserGroupRelevant = value;
            }
        }

        /// <summary>
        /// Domäne beim Login
        /// </summary>
        public static string Domain
        {
            get
            {
                // Unlike its neighbours, the getter reads Ticket.User.Domain, not the "__Domain"
                // slot that the setter also writes.
                return Ticket.User.Domain;
            }
            set
            {
                Ticket.User.Domain = value;
                Ticket["__Domain"] = value;
            }
        }

        /// <summary>
        /// Länder-Bezeichnung des Benutzers
        /// </summary>
        public static string Land
        {
            get
            {
                return (string)Ticket["__land"];
            }
            set
            {
                Ticket.User.Land = value;
                Ticket["__land"] = value;
            }
        }

        /// <summary>
        /// ISO-Code
        /// </summary>
        /// <returns></returns>
        public static string IsoCode
        {
            get
            {
                return (string)Ticket["__isocode"];
            }
            set
            {
                Ticket.User.IsoCode = value;
                Ticket["__isocode"] = value;
            }
        }

        /// <summary>
        /// Theme des Benutzers
        /// </summary>
        public static string Theme
        {
            get
            {
                return (string)Ticket["__theme"];
            }
            set
            {
                Ticket.User.Theme = value;
                Ticket["__theme"] = value;
            }
        }

        public static string NameOrder
        {
            get
            {
                // A missing slot falls back to "LF".
                if (Ticket["__NameOrder"] != null)
                    return (string)Ticket["__NameOrder"];
                else
                    return "LF";
            }
            set
            {
                Ticket.User.NameOrder = value;
                Ticket["__NameOrder"] = value;
            }
        }

        /// <summary>
        /// Vorname
        /// </summary>
        public static string Vorname
        {
            get
            {
                return (string)Ticket["__Vorname"];
            }
            set
            {
                Ticket.User.Vorname = value;
                Ticket["__Vorname"] = value;
            }
        }

        /// <summary>
        /// Speichert die aktuellen Benutzereinstellungen in die Datenbank
        /// </summary>
        public static void SaveSettings()
        {
        }

        /// <summary>
        /// Lädt die Benutzereinstellungen aus der Datenbank
        /// </summary>
        public static void LoadSettings(string defaultSprache)
        {
            // Loads settings for the current PK_Person; defaultSprache is passed on unchanged.
            UserSettingsLoader.LoadUserSettings(PK_Person, defaultSprache);
        }

        /// <summary>
        /// Sprache des Benutzers
        /// </summary>
        public static string Sprache
        {
            get
            {
                // Prefers the user's language, falls back to the ticket language when there is no
                // user, and returns "EN-GB" when there is no ticket at all.
                if (Ticket != null)
                {
                    if (Ticket.User != null)
                        return Ticket.User.Sprache;
                    else
                        return Ticket.TicketLanguage;
                }
                return "EN-GB";
            }
            set
            {
                // The setter needs Ticket.User and also pushes the language to the data-access
                // factory before notifying anyone.
                Ticket.User.Sprache = value;
                eCDal.Factory.Sprache = value;

                // Handlers receive the new language string as the sender argument and empty
                // EventArgs.
                if (LanguageChanged != null)
                    LanguageChanged(value, new EventArgs());
            }
        }

        /// <summary>
        /// Gets or sets the SpracheUI (the preferred UI language of the ticket).
        /// </summary>
        /// <value>The SpracheUI.</value>
        public static string SpracheUI
        {
            get
            {
                // SpracheUI, SpracheSystem and SpracheSpellCheck pass straight through to
                // Ticket.User and have no ticket slot.
                return Ticket.User.SpracheUI;
            }
            set
            {
                Ticket.User.SpracheUI = value;
            }
        }

        /// <summary>
        /// Gets or sets the language that was choosen during Desktop installer
        /// </summary>
        /// <value>The SpracheUI.</value>
        public static string SpracheSystem
        {
            get
            {
                return Ticket.User.SpracheSystem;
            }
            set
            {
                Ticket.User.SpracheSystem = value;
            }
        }

        /// <summary>
        /// Gets or sets the language spell check that was choosen during Desktop installer
        /// </summary>
        /// <value>The SpracheUI.</value>
        public static string SpracheSpellCheck
        {
            get
            {
                return Ticket.User.SpracheSpellCheck;
            }
            set
            {
                Ticket.User.SpracheSpellCheck = value;
            }
        }

        /// <summary>
        /// FK der Organisation, für die eCert im Einsatz ist
        /// </summary>
        public static string FK_Org
        {
            get
            {
                return (string)Ticket["__FK_Org"];
            }
            set
            {
                Ticket.User.FK_Org = value;
                Ticket["__FK_Org"] = value;
            }
        }

        /// <summary>
        /// Bezeichnung der Oragnisation, für die eCert im Einsatz ist
        /// </summary>
        public static string Organisation
        {
            get
            {
                return (string)Ticket["__Organisation"];
            }
            set
            {
                Ticket.User.Organisation = value;
                Ticket["__Organisation"] = value;
            }
        }

        /// <summary>
        /// Verwendeter Produktname, z.B. eCert
        /// </summary>
        public static string Produkt
        {
            get
            {
                return (string)Ticket["__Produkt"];
            }
            set
            {
                // Writes only the ticket slot; Ticket.User is not touched.
                Ticket["__Produkt"] = value;
            }
        }

        /// <summary>
        /// Gets or sets if a user specific IdleTime should be used as Customer's SecurityTimeout 
        /// </summary>
        public static bool OverrideAutoCloseIdleTime
        {
            get
            {
                // The unboxing cast throws until this slot has been set, because the static
                // constructor does not seed it.
                return (bool)Ticket["__OverrideAutoCloseIdleTime"];
            }
            set
            {
                Ticket["__OverrideAutoCloseIdleTime"] = value;
            }
        }

        /// <summary>
        /// Gets or sets the user's IdleTime (this a TimeSpan!!!) 
        /// </summary>
        public static TimeSpan AutoCloseIdleTime
        {
            get
            {
                // Throws until a TimeSpan has been stored, since this slot is not seeded.
                return (TimeSpan)Ticket["__AutoCloseIdleTime"];
            }
            set
            {
                Ticket["__AutoCloseIdleTime"] = value;
            }
        }

        /// <summary>
        /// Gets or Sets Computer's info. A ComputerInformation Struct
        /// </summary>
        public static ComputerInformation ComputerInfo
        {
            get
            {
                // Stores a default struct on first read. Because the struct is boxed in the slot,
                // callers get a copy: changing its fields changes nothing until the value is
                // assigned back through the setter.
                if (Ticket["__ComputerInformation"] == null)
                    Ticket["__ComputerInformation"] = new ComputerInformation();

                return (ComputerInformation)Ticket["__ComputerInformation"];
            }
            set
            {
                Ticket["__ComputerInformation"] = value;
            }
        }


        /// <summary>
        /// Gets The DatabaseMode In the Current Connection 
        /// </summary>
        public static DatabaseModeEnum DatabaseMode
        {
            get
            {
                // Read from the current connection on every call; nothing is cached.
                return IDataAccessLayerBase.DBConnectionInfo.CurrentConnection.DbMode;
            }
        }


        public static bool SupportDatabase
        {
            get
            {
                // Worked out once per ticket, then served from the slot, even if the connection
                // string changes later.
                if (Ticket["__SupportDatabase"] == null)
                    Ticket["__SupportDatabase"] = SupportDatabaseValue();

                return (bool)Ticket["__SupportDatabase"];
            }
        }

        private static bool SupportDatabaseValue()
        {
            string connString = IDataAccessLayerBase.DBConnectionInfo.ConnectionString;

            // SqlConnectionStringBuilder throws for a malformed connection string.
            var sqlConnStringBuilder = new System.Data.SqlClient.SqlConnectionStringBuilder(connString);

            string dbName = sqlConnStringBuilder.InitialCatalog;

            // Case-insensitive substring match on the database name: catalog "Test_SUPPORT_1"
            // gives true, "Main" gives false.
            var regexp = new Regex("support", RegexOptions.IgnoreCase);

            Match m = regexp.Match(dbName);

            return m.Success;
        }


        /// <summary>
        /// Wird beim Login gesetzt.
        /// </summary>
        [Obsolete("Bitte Property KonzertSaison verwenden! oder direkt die Klasse KonzertSaisonInfo.")]
        public static string FK_KonzertSaison
        {
            get
            {
                // Goes through KonzertSaison, so reading it may also refresh the cached season
                // info.
                return KonzertSaison.PK_KonzertSaison.ToString();
            }
            set
            {
                // new Guid throws on null or non-GUID text.
                FK_KonzertSaisonGuid = new Guid(value);
            }
        }

        /// <summary>
        /// Wird beim Login gesetzt.
        /// </summary>
        public static Guid FK_KonzertSaisonGuid
        {
            get
            {
                object fks = Ticket["__FK_KonzertSaison"];

                // When no season is stored yet, the current season is fetched and stored through
                // the setter. The first read can therefore raise KonzertSaisonChanged.
                if (fks == null)
                {
                    KonZertSaison objGruppe = new KonZertSaison();
                    Guid pkKonzertsaison = new Guid(objGruppe.Get_FK_AktuelleSaison());

                    FK_KonzertSaisonGuid = pkKonzertsaison;
                    return pkKonzertsaison;
                }
                else
                {
                    // The slot holds the GUID as text, so it is parsed again on every read.
                    return new Guid(fks.ToString());
                }
            }
            set
            {
                // Updates the ticket, the cached info and the collection before raising the event,
                // so handlers already see the new state.
                Ticket.User.FK_KonzertSaison = value.ToString();
                Ticket["__FK_KonzertSaison"] = value.ToString();
                _SaisonInfo = new KonzertSaisonInfo(value);
                _SaisonInfos.SetCurrent(value);

                if (KonzertSaisonChanged != null)
                    KonzertSaisonChanged(_SaisonInfo);
            }
        }

        public static KonzertSaisonInfo KonzertSaison
        {
            get
            {
                // The cache is rebuilt when it is missing or belongs to another season. The
                // rebuild uses the parameterless KonzertSaisonInfo constructor, unlike the setter,
                // which passes the GUID.
                if (_SaisonInfo == null || _SaisonInfo.PK_KonzertSaison != FK_KonzertSaisonGuid)
                    _SaisonInfo = new KonzertSaisonInfo();
                return _SaisonInfo;
            }
        }

        public static KonzertSaisons KonzertSaisons
        {
            get
            {
                return _SaisonInfos;
            }
        }

        public static string AktuelleKonzertSaison
        {
            get
            {
                // A separate slot from "__FK_KonzertSaison"; setting one does not change the
                // other.
                string aktuelleSaison = (string)Ticket["__AktuelleKonzertSaison"];
                // Both a null and an empty value trigger a fresh lookup, whose result is stored in
                // the slot.
                if (String.IsNullOrEmpty(aktuelleSaison))
                {
                    KonZertSaison objGruppe = new KonZertSaison();
                    Ticket["__AktuelleKonzertSaison"] = aktuelleSaison = objGruppe.Get_FK_AktuelleSaison();
                }
                return aktuelleSaison;

            }
            set
            {
                Ticket.User.AktuelleKonzertSaison = value;
                Ticket["__AktuelleKonzertSaison"] = value;
            }
        }

        [Obsolete("Bitte Property KonzertSaison.Aktuell verwenden! oder direkt die Klasse KonzertSaisonInfo.")]
        public static bool IsAktuelleSaison()
        {
            // Delegates to the Aktuell flag of the cached season info.
            return KonzertSaison.Aktuell;
        }

        public static bool IsSystemAdmin
        {
            get
            {
                // Passes through to Ticket.User. Both admin-role properties treat this flag as
                // enough on its own.
                return Ticket.User.IsSystemAdmin;
            }
            set
            {
                Ticket.User.IsSystemAdmin = value;
            }
        }

        /// <summary>
        /// A plain static value, not stored in the ticket.
        /// </summary>
        public static bool HasMultipleClients { get; set; }
        #endregion

        #region Structs

        /// <summary>
        /// A struct containing Computer Information
        /// </summary>
        public struct ComputerInformation
        {
            /// <summary>
            /// The user's PC Name
            /// </summary>
            public string ComputerName;

            /// <summary>
            /// The user's PC IP Address
            /// </summary>
            public string ComputerIP;

            /// <summary>
            /// The user's Domain
            /// </summary>
            public string ComputerDomain;

            /// <summary>
            /// The user's name
            /// </summary>
            public string ComputerUser;

            /// <summary>
            /// Version of eCert
            /// </summary>
            public string eCertVersion;
        }

        #endregion

        public static bool HasRolle(Guid PK_Rolle)
        {
            // Roles are loaded once, for the PK_Person current at that moment. Later calls keep
            // using the cached table, even if PK_Person changes, until ResetUserRollen runs.
            if (_rollen == null)
            {
                var objUserRollen = new PersonRollen();
                objUserRollen.GetDaten(PK_Person);

                _rollen = objUserRollen.DsDaten.Tables["PersonRollen"];
            }

            // Matches FK_Rolle against the GUID's default text form; any matching row means the
            // role is held.
            return _rollen.Select("FK_Rolle = '" + PK_Rolle.ToString() + "'").Length > 0;
        }

        /// <summary>
        /// The parameter hides the static PK_Person property inside this method.
        /// </summary>
        public static bool CanOpenPerson(Guid PK_Person)
        {
            // The group-filter check applies only when IsUserGruppenFilterErgebnis is set;
            // otherwise every person may be opened.
            if (IsUserGruppenFilterErgebnis)
            {
                eCLibBuilder.eCLibBuilder objBuilder = new eCLibBuilder.eCLibBuilder();
                IDataLib objLib = objBuilder.Create("PersonDatenRollenGruppen");

                objLib.GetDaten(new string[] { Convert.ToString(PK_Person) });

                // Needs at least one row, and only the first row's OpenPerson flag decides.
                // Convert.ToBoolean throws if that cell holds DBNull.
                return objLib.DsDaten.Tables["PersonDatenRollenGruppen"].Rows.Count > 0 && Convert.ToBoolean(objLib.DsDaten.Tables["PersonDatenRollenGruppen"].Rows[0]["OpenPerson"]);
            }
            else
            {
                return true;
            }

        }
    }
}
