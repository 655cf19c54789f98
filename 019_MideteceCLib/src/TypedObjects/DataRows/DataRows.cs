using Midetec.eCLib;
using Midetec.Core.Data;
using System;
using System.Data;
using System.Linq;

namespace Midetec.eCLib.TypedObjects.DataRows
{
    // must be in the namespace
    using static Midetec.eCLib.XmlImport.XmlUpload;
    using System.Web.UI;
    using System.Xml.Serialization;
    using OMU = Midetec.eCLib.XmlImport.XmlUpload;

    /// <summary>
    /// Contains usefull extensions for person rows
    /// </summary>
    public class PersonRow : IDisposable
    {
        /// <summary>
        /// Gets the row.
        /// </summary>
        /// <value>The row.</value>
        public DataRow Row { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="PersonRow"/> class.
        /// </summary>
        /// <param name="row">The row.</param>
        public PersonRow(DataRow row)
        {
            // The row is kept by reference. The wrapper holds no other state, so several wrappers
            // over one row all see the same values.
            this.Row = row;
        }

        /// <summary>
        /// Disposes this instance.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Gets or sets the PK_ person.
        /// </summary>
        /// <value>The PK_ person.</value>
        public Guid PK_Person
        {
            get
            {
                // Guid.Empty is the fallback, so an absent key reads as the all-zero Guid.
                return Row.FieldI("PK_Person", Guid.Empty);
            }
            set
            {
                Row.SetFieldI("PK_Person", value);
            }
        }

        /// <summary>
        /// Gets or sets the anrede.
        /// </summary>
        /// <value>The anrede.</value>
        public string Anrede
        {
            get
            {
                return Row.FieldI<string>("Anrede", null);
            }
            set
            {
                Row.SetFieldI("Anrede", value);
            }
        }

        /// <summary>
        /// Gets or sets the anrede2.
        /// </summary>
        /// <value>The anrede2.</value>
        public string Anrede2
        {
            get
            {
                return Row.FieldI<string>("Anrede2", null);
            }
            set
            {
                Row.SetFieldI("Anrede2", value);
            }
        }

        /// <summary>
        /// Gets or sets the titel.
        /// </summary>
        /// <value>The titel.</value>
        public string Titel
        {
            get
            {
                return Row.FieldI<string>("Titel", null);
            }
            set
            {
                Row.SetFieldI("Titel", value);
            }
        }

        /// <summary>
        /// Gets or sets the vorname.
        /// </summary>
        /// <value>The vorname.</value>
        public string Vorname
        {
            get
            {
                return Row.FieldI<string>("Vorname", null);
            }
            set
            {
                Row.SetFieldI("Vorname", value);
            }
        }

        /// <summary>
        /// Gets or sets the nachname.
        /// </summary>
        /// <value>The nachname.</value>
        public string Nachname
        {
            get
            {
                return Row.FieldI<string>("Nachname", null);
            }
            set
            {
                Row.SetFieldI("Nachname", value);
            }
        }

        /// <summary>
        /// Gets or sets the zusatz.
        /// </summary>
        /// <value>The zusatz.</value>
        public string Zusatz
        {
            get
            {
                return Row.FieldI<string>("Zusatz", null);
            }
            set
            {
                Row.SetFieldI("Zusatz", value);
            }
        }

        /// <summary>
        /// Gets or sets the hausname.
        /// </summary>
        /// <value>The hausname.</value>
        public string Hausname
        {
            get
            {
                return Row.FieldI<string>("Hausname", null);
            }
            set
            {
                Row.SetFieldI("Hausname", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [eu vo A].
        /// </summary>
        /// <value><c>true</c> if [eu vo A]; otherwise, <c>false</c>.</value>
        public bool? EuVoA
        {
            get
            {
                // This is a three-state flag: null is returned when no value is present, so false
                // means explicitly false.
                return Row.FieldI<bool?>("EuVoA", null);
            }
            set
            {
                Row.SetFieldI("EuVoA", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [eu vo B].
        /// </summary>
        /// <value><c>true</c> if [eu vo B]; otherwise, <c>false</c>.</value>
        public bool? EuVoB
        {
            get
            {
                return Row.FieldI<bool?>("EuVoB", null);
            }
            set
            {
                Row.SetFieldI("EuVoB", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [eu vo C].
        /// </summary>
        /// <value><c>true</c> if [eu vo C]; otherwise, <c>false</c>.</value>
        public bool? EuVoC
        {
            get
            {
                return Row.FieldI<bool?>("EuVoC", null);
            }
            set
            {
                Row.SetFieldI("EuVoC", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [eu vo D].
        /// </summary>
        /// <value><c>true</c> if [eu vo D]; otherwise, <c>false</c>.</value>
        public bool? EuVoD
        {
            get
            {
                return Row.FieldI<bool?>("EuVoD", null);
            }
            set
            {
                Row.SetFieldI("EuVoD", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [eu vo E].
        /// </summary>
        /// <value><c>true</c> if [eu vo E]; otherwise, <c>false</c>.</value>
        public bool? EuVoE
        {
            get
            {
                return Row.FieldI<bool?>("EuVoE", null);
            }
            set
            {
                Row.SetFieldI("EuVoE", value);
            }
        }

        /// <summary>
        /// Gets or sets the FK_ personenart.
        /// </summary>
        /// <value>The FK_ personenart.</value>
        public int FK_Personenart
        {
            get
            {
                // Non-nullable with fallback 0, unlike FK_Rechtsform and FK_PersonenStatus. A
                // missing value reads as 0.
                return Row.FieldI<int>("FK_Personenart", 0);
            }
            set
            {
                Row.SetFieldI("FK_Personenart", value);
            }
        }

        /// <summary>
        /// Gets or sets the FK_ rechtsform.
        /// </summary>
        /// <value>The FK_ rechtsform.</value>
        public int? FK_Rechtsform
        {
            get
            {
                return Row.FieldI<int?>("FK_Rechtsform", null);
            }
            set
            {
                Row.SetFieldI("FK_Rechtsform", value);
            }
        }

        /// <summary>
        /// Gets or sets the FK_ personen status.
        /// </summary>
        /// <value>The FK_ personen status.</value>
        public int? FK_PersonenStatus
        {
            get
            {
                // Written as the numeric value of Person.PersonenStatus by SetPersonenStatus. Null
                // means no status.
                return Row.FieldI<int?>("FK_PersonenStatus", null);
            }
            set
            {
                Row.SetFieldI("FK_PersonenStatus", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is del.
        /// </summary>
        /// <value><c>true</c> if this instance is del; otherwise, <c>false</c>.</value>
        public bool? Del
        {
            get
            {
                // This is nullable, so a row can be neither flagged deleted nor explicitly not
                // deleted. Null is the fallback.
                return Row.FieldI<bool?>("Del", null);
            }
            set
            {
                Row.SetFieldI("Del", value);
            }
        }

        /// <summary>
        /// Gets or sets the login.
        /// </summary>
        /// <value>The login.</value>
        public string Login
        {
            get
            {
                return Row.FieldI<string>("Login", null);
            }
            set
            {
                Row.SetFieldI("Login", value);
            }
        }

        /// <summary>
        /// Gets or sets the PWD.
        /// </summary>
        /// <value>The PWD.</value>
        public string Pwd
        {
            get
            {
                // Pwd and Password are separate columns. Writing one does not update the other.
                return Row.FieldI<string>("Pwd", null);
            }
            set
            {
                Row.SetFieldI("Pwd", value);
            }
        }

        /// <summary>
        /// Gets or sets the anlage datum.
        /// </summary>
        /// <value>The anlage datum.</value>
        public DateTime AnlageDatum
        {
            get
            {
                // The fallback new DateTime() is DateTime.MinValue, not null. Callers cannot tell
                // "unset" from that date.
                return Row.FieldI<DateTime>("AnlageDatum", new DateTime());
            }
            set
            {
                Row.SetFieldI("AnlageDatum", value);
            }
        }

        /// <summary>
        /// Gets or sets the sprache.
        /// </summary>
        /// <value>The sprache.</value>
        public string Sprache
        {
            get
            {
                return Row.FieldI<string>("Sprache", null);
            }
            set
            {
                Row.SetFieldI("Sprache", value);
            }
        }

        /// <summary>
        /// Gets or sets the geschlecht.
        /// </summary>
        /// <value>The geschlecht.</value>
        public string Geschlecht
        {
            get
            {
                return Row.FieldI<string>("Geschlecht", null);
            }
            set
            {
                Row.SetFieldI("Geschlecht", value);
            }
        }

        /// <summary>
        /// Gets or sets the anmerkung.
        /// </summary>
        /// <value>The anmerkung.</value>
        public string Anmerkung
        {
            get
            {
                return Row.FieldI<string>("Anmerkung", null);
            }
            set
            {
                Row.SetFieldI("Anmerkung", value);
            }
        }

        /// <summary>
        /// Gets or sets the time stamp.
        /// </summary>
        /// <value>The time stamp.</value>
        public DateTime TimeStamp
        {
            get
            {
                // new DateTime() is DateTime.MinValue. A missing timestamp therefore sorts before
                // every real one.
                return Row.FieldI<DateTime>("TimeStamp", new DateTime());
            }
            set
            {
                Row.SetFieldI("TimeStamp", value);
            }
        }

        /// <summary>
        /// Gets or sets the FK_ user.
        /// </summary>
        /// <value>The FK_ user.</value>
        public Guid FK_User
        {
            get
            {
                // Guid.Empty is the fallback, so a missing user reads as the all-zero Guid rather
                // than null.
                return Row.FieldI("FK_User", Guid.Empty);
            }
            set
            {
                Row.SetFieldI("FK_User", value);
            }
        }

        /// <summary>
        /// Gets or sets the FK_ org.
        /// </summary>
        /// <value>The FK_ org.</value>
        public int? FK_Org
        {
            get
            {
                return Row.FieldI<int?>("FK_Org", null);
            }
            set
            {
                Row.SetFieldI("FK_Org", value);
            }
        }

        /// <summary>
        /// Gets or sets the PWD changed at.
        /// </summary>
        /// <value>The PWD changed at.</value>
        public DateTime? PwdChangedAt
        {
            get
            {
                // Null is the fallback, so "never changed" is separate from any real timestamp.
                return Row.FieldI<DateTime?>("PwdChangedAt", null);
            }
            set
            {
                Row.SetFieldI("PwdChangedAt", value);
            }
        }

        /// <summary>
        /// Gets or sets the sperre.
        /// </summary>
        /// <value>The sperre.</value>
        public DateTime? Sperre
        {
            get
            {
                return Row.FieldI<DateTime?>("Sperre", null);
            }
            set
            {
                Row.SetFieldI("Sperre", value);
            }
        }

        /// <summary>
        /// Gets or sets the time stamp anl.
        /// </summary>
        /// <value>The time stamp anl.</value>
        public DateTime TimeStampAnl
        {
            get
            {
                // new DateTime() is DateTime.MinValue (0001-01-01). Callers comparing dates should
                // treat that as "not set".
                return Row.FieldI<DateTime>("TimeStampAnl", new DateTime());
            }
            set
            {
                Row.SetFieldI("TimeStampAnl", value);
            }
        }

        /// <summary>
        /// Gets or sets the FK_ user anl.
        /// </summary>
        /// <value>The FK_ user anl.</value>
        public Guid? FK_UserAnl
        {
            get
            {
                // This is nullable, unlike FK_User, so a missing creator reads as null rather than
                // Guid.Empty.
                return Row.FieldI<Guid?>("FK_UserAnl", default(Guid?));
            }
            set
            {
                Row.SetFieldI("FK_UserAnl", value);
            }
        }

        /// <summary>
        /// Gets or sets the id int.
        /// </summary>
        /// <value>The id int.</value>
        public int idInt
        {
            get
            {
                // The fallback 0 cannot be distinguished from a stored id of 0.
                return Row.FieldI<int>("idInt", default(int));
            }
            set
            {
                Row.SetFieldI("idInt", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [show in web].
        /// </summary>
        /// <value><c>true</c> if [show in web]; otherwise, <c>false</c>.</value>
        public bool ShowInWeb
        {
            get
            {
                // False is the fallback when the column holds no value.
                return Row.FieldI<bool>("ShowInWeb", default(bool));
            }
            set
            {
                Row.SetFieldI("ShowInWeb", value);
            }
        }

        /// <summary>
        /// Gets or sets the V name.
        /// </summary>
        /// <value>The V name.</value>
        public string VName
        {
            get
            {
                return Row.FieldI<string>("VName", null);
            }
            set
            {
                Row.SetFieldI("VName", value);
            }
        }

        /// <summary>
        /// Gets or sets the standard iso code.
        /// </summary>
        /// <value>The standard iso code.</value>
        public string StandardIsoCode
        {
            get
            {
                return Row.FieldI<string>("StandardIsoCode", null);
            }
            set
            {
                Row.SetFieldI("StandardIsoCode", value);
            }
        }

        /// <summary>
        /// Gets or sets the master password.
        /// </summary>
        /// <value>The master password.</value>
        public string MasterPassword
        {
            get
            {
                // Stored and returned as plain text by this wrapper. No transformation happens
                // here.
                return Row.FieldI<string>("MasterPassword", null);
            }
            set
            {
                Row.SetFieldI("MasterPassword", value);
            }
        }

        /// <summary>
        /// Gets or sets the lease time master password.
        /// </summary>
        /// <value>The lease time master password.</value>
        public DateTime? LeaseTimeMasterPassword
        {
            get
            {
                // Null is the fallback, so the absence of a lease date is distinct from any actual
                // date.
                return Row.FieldI<DateTime?>("LeaseTimeMasterPassword", null);
            }
            set
            {
                Row.SetFieldI("LeaseTimeMasterPassword", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [mandanten modus].
        /// </summary>
        /// <value><c>true</c> if [mandanten modus]; otherwise, <c>false</c>.</value>
        public bool MandantenModus
        {
            get
            {
                // False is the fallback, so a missing value reads as mode off.
                return Row.FieldI<bool>("MandantenModus", false);
            }
            set
            {
                Row.SetFieldI("MandantenModus", value);
            }
        }

        /// <summary>
        /// Gets or sets the FK_ client.
        /// </summary>
        /// <value>The FK_ client.</value>
        public int? FK_Client
        {
            get
            {
                return Row.FieldI<int?>("FK_Client", null);
            }
            set
            {
                Row.SetFieldI("FK_Client", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [mandanten modus user].
        /// </summary>
        /// <value><c>true</c> if [mandanten modus user]; otherwise, <c>false</c>.</value>
        public bool MandantenModusUser
        {
            get
            {
                return Row.FieldI<bool>("MandantenModusUser", false);
            }
            set
            {
                Row.SetFieldI("MandantenModusUser", value);
            }
        }

        /// <summary>
        /// Gets or sets the password.
        /// </summary>
        /// <value>The password.</value>
        public string Password
        {
            get
            {
                return Row.FieldI<string>("Password", null);
            }
            set
            {
                Row.SetFieldI("Password", value);
            }
        }

        /// <summary>
        /// Gets or sets the kuerzel.
        /// </summary>
        /// <value>The kuerzel.</value>
        public string Kuerzel
        {
            get
            {
                return Row.FieldI<string>("Kuerzel", null);
            }
            set
            {
                Row.SetFieldI("Kuerzel", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this user does not consume a licence.
        /// </summary>
        /// <value><c>true</c> if this user does not consume a licence; otherwise, <c>false</c>.</value>
        public bool DoesNotConsumeLicence
        {
            get
            {
                // False is the fallback, so a row without a value is treated as consuming a
                // licence.
                return Row.FieldI<bool>("DoesNotConsumeLicence", false);
            }
            set
            {
                Row.SetFieldI("DoesNotConsumeLicence", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [override auto close idle time].
        /// </summary>
        /// <value><c>true</c> if [override auto close idle time]; otherwise, <c>false</c>.</value>
        public bool OverrideAutoCloseIdleTime
        {
            get
            {
                return Row.FieldI<bool>("OverrideAutoCloseIdleTime", false);
            }
            set
            {
                Row.SetFieldI("OverrideAutoCloseIdleTime", value);
            }
        }

        /// <summary>
        /// Gets or sets the auto close idle time.
        /// </summary>
        /// <value>The auto close idle time.</value>
        public string AutoCloseIdleTime
        {
            get
            {
                return Row.FieldI<string>("AutoCloseIdleTime", null);
            }
            set
            {
                Row.SetFieldI("AutoCloseIdleTime", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [authenticate in active directory].
        /// </summary>
        /// <value><c>true</c> if [authenticate in active directory]; otherwise, <c>false</c>.</value>
        public bool AuthenticateInActiveDirectory
        {
            get
            {
                return Row.FieldI<bool>("AuthenticateInActiveDirectory", false);
            }
            set
            {
                Row.SetFieldI("AuthenticateInActiveDirectory", value);
            }
        }

        /// <summary>
        /// Gets or sets the domain.
        /// </summary>
        /// <value>The domain.</value>
        public string Domain
        {
            get
            {
                return Row.FieldI<string>("Domain", null);
            }
            set
            {
                Row.SetFieldI("Domain", value);
            }
        }

        /// <summary>
        /// Gets or sets the n name.
        /// </summary>
        /// <value>The n name.</value>
        public string NName
        {
            get
            {
                return Row.FieldI<string>("NName", null);
            }
            set
            {
                Row.SetFieldI("NName", value);
            }
        }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        public string Name
        {
            get
            {
                return Row.FieldI<string>("Name", null);
            }
            set
            {
                Row.SetFieldI("Name", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [override release mode].
        /// </summary>
        /// <value><c>true</c> if [override release mode]; otherwise, <c>false</c>.</value>
        public bool OverrideReleaseMode
        {
            get
            {
                return Row.FieldI<bool>("OverrideReleaseMode", false);
            }
            set
            {
                Row.SetFieldI("OverrideReleaseMode", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [reset user settings].
        /// </summary>
        /// <value><c>true</c> if [reset user settings]; otherwise, <c>false</c>.</value>
        public bool ResetUserSettings
        {
            get
            {
                return Row.FieldI<bool>("ResetUserSettings", false);
            }
            set
            {
                Row.SetFieldI("ResetUserSettings", value);
            }
        }

        /// <summary>
        /// Gets or sets the sprache UI.
        /// </summary>
        /// <value>The sprache UI.</value>
        public string SpracheUI
        {
            get
            {
                return Row.FieldI<string>("SpracheUI", null);
            }
            set
            {
                Row.SetFieldI("SpracheUI", value);
            }
        }

        /// <summary>
        /// Gets or sets the sprache system.
        /// </summary>
        /// <value>The sprache system.</value>
        public string SpracheSystem
        {
            get
            {
                return Row.FieldI<string>("SpracheSystem", null);
            }
            set
            {
                Row.SetFieldI("SpracheSystem", value);
            }
        }

        /// <summary>
        /// Gets or sets the sprache daten.
        /// </summary>
        /// <value>The sprache daten.</value>
        public string SpracheDaten
        {
            get
            {
                return Row.FieldI<string>("SpracheDaten", null);
            }
            set
            {
                Row.SetFieldI("SpracheDaten", value);
            }
        }

        /// <summary>
        /// Gets or sets the sprache spell check.
        /// </summary>
        /// <value>The sprache spell check.</value>
        public string SpracheSpellCheck
        {
            get
            {
                return Row.FieldI<string>("SpracheSpellCheck", null);
            }
            set
            {
                Row.SetFieldI("SpracheSpellCheck", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [login enabled].
        /// </summary>
        /// <value><c>true</c> if [login enabled]; otherwise, <c>false</c>.</value>
        public bool LoginEnabled
        {
            get
            {
                return Row.FieldI<bool>("LoginEnabled", false);
            }
            set
            {
                Row.SetFieldI("LoginEnabled", value);
            }
        }

        /// <summary>
        /// Gets or sets the fk_ copied from person.
        /// </summary>
        /// <value>The fk_ copied from person.</value>
        public Guid? FK_CopiedFromPerson
        {
            get
            {
                return Row.FieldI<Guid?>("FK_CopiedFromPerson", null);
            }
            set
            {
                Row.SetFieldI("FK_CopiedFromPerson", value);
            }
        }

        /// <summary>
        /// Gets or sets the copied date.
        /// </summary>
        /// <value>The copied date.</value>
        public DateTime? CopiedDate
        {
            get
            {
                return Row.FieldI<DateTime?>("CopiedDate", null);
            }
            set
            {
                Row.SetFieldI("CopiedDate", value);
            }
        }

        /// <summary>
        /// Gets or sets the fk_ user copied.
        /// </summary>
        /// <value>The fk_ user copied.</value>
        public Guid? FK_UserCopied
        {
            get
            {
                return Row.FieldI<Guid?>("FK_UserCopied", null);
            }
            set
            {
                Row.SetFieldI("FK_UserCopied", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [allow create WI].
        /// </summary>
        /// <value><c>true</c> if [allow create WI]; otherwise, <c>false</c>.</value>
        public bool AllowCreateWI
        {
            get
            {
                return Row.FieldI<bool>("AllowCreateWI", false);
            }
            set
            {
                Row.SetFieldI("AllowCreateWI", value);
            }
        }

        /// <summary>
        /// Gets or sets the start date.
        /// </summary>
        /// <value>The start date.</value>
        public DateTime? StartDate
        {
            get
            {
                return Row.FieldI<DateTime?>("StartDate", null);
            }
            set
            {
                Row.SetFieldI("StartDate", value);
            }
        }

        /// <summary>
        /// Gets or sets the FK_ TFS user.
        /// </summary>
        /// <value>The FK_ TFS user.</value>
        public int? FK_TfsUser
        {
            get
            {
                return Row.FieldI<int?>("FK_TfsUser", null);
            }
            set
            {
                Row.SetFieldI("FK_TfsUser", value);
            }
        }

        /// <summary>
        /// Gets or sets the id cert monitor public profile.
        /// </summary>
        /// <value>The id cert monitor public profile.</value>
        public Guid? ID_CertMonitorPublicProfile
        {
            get
            {
                // This is nullable, and null is the fallback when no profile is linked.
                return Row.FieldI<Guid?>("ID_CertMonitorPublicProfile", null);
            }
            set
            {
                Row.SetFieldI("ID_CertMonitorPublicProfile", value);
            }
        }

        /// <summary>
        /// Gets or sets the filter.
        /// </summary>
        /// <value>The filter.</value>
        public string Filter
        {
            get
            {
                return Row.FieldI<string>("Filter", null);
            }
            set
            {
                Row.SetFieldI("Filter", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [only user].
        /// </summary>
        /// <value><c>true</c> if [only user]; otherwise, <c>false</c>.</value>
        public bool OnlyUser
        {
            get
            {
                return Row.FieldI<bool>("OnlyUser", false);
            }
            set
            {
                Row.SetFieldI("OnlyUser", value);
            }
        }

        /// <summary>
        /// Gets or sets the name of the company.
        /// </summary>
        /// <value>The name of the company.</value>
        public string CompanyNameAccount
        {
            get
            {
                return Row.FieldI<string>("CompanyNameAccount", null);
            }
            set
            {
                Row.SetFieldI("CompanyNameAccount", value);
            }
        }

        /// <summary>
        /// Sets the personen status.
        /// </summary>
        /// <param name="status">The status.</param>
        public void SetPersonenStatus(Person.PersonenStatus status) { this.FK_PersonenStatus = (int)status; }
    }

    /// <summary>
    /// Provides simple access to the import jounal table
    /// The columns of the import journal table are interfaced as properties
    /// </summary>
    public class XmlImportJournalRow
    {
        /// <summary>
        /// Gets the underlying data row.
        /// </summary>
        /// <value>The underlying data row.</value>
        public DataRow Row { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="XmlImportJournalRow"/> class.
        /// </summary>
        /// <param name="row">The underlying data row.</param>
        public XmlImportJournalRow(DataRow row)
        {
            // The row is kept by reference, and every property reads and writes this DataRow
            // directly.
            this.Row = row;
        }

        /// <summary>
        /// Gets or sets the journale ID.
        /// </summary>
        /// <value>The journal pk.</value>
        public Guid PK_XmlImportJournal
        {
            get
            {
                return Row.FieldI("PK_XmlImportJournal", default(Guid));
            }
            set
            {
                Row.SetFieldI("PK_XmlImportJournal", value);
            }
        }

        /// <summary>
        /// Gets or sets the import id.
        /// </summary>
        /// <value>The import id.</value>
        public Guid FK_XmlImport
        {
            get
            {
                // This links the journal entry to its XmlImportRow. Guid.Empty is returned when
                // the value is absent.
                return Row.FieldI("FK_XmlImport", default(Guid));
            }
            set
            {
                Row.SetFieldI("FK_XmlImport", value);
            }
        }

        /// <summary>
        /// Gets or sets the import session ID.
        /// </summary>
        /// <value>The import session ID.</value>
        public Guid? ImportSessionID
        {
            get
            {
                // Nullable here, although XmlImportRow.ImportSessionID is not. A journal entry may
                // exist without a session.
                return Row.FieldI<Guid?>("ImportSessionID", null);
            }
            set
            {
                Row.SetFieldI("ImportSessionID", value);
            }
        }

        /// <summary>
        /// Gets or sets the time stamp.
        /// </summary>
        /// <value>The time stamp.</value>
        public DateTime TimeStamp
        {
            get
            {
                return Row.FieldI<DateTime>("TimeStamp", new DateTime());
            }
            set
            {
                Row.SetFieldI("TimeStamp", value);
            }
        }

        /// <summary>
        /// Gets or sets the status.
        /// </summary>
        /// <value>The status.</value>
        public int Status
        {
            get
            {
                // Written through SetStatus as the numeric value of XmlImportStatus. Reordering
                // that enum changes the meaning of stored journal rows.
                return Row.FieldI<int>("Status", 0);
            }
            set
            {
                Row.SetFieldI("Status", value);
            }
        }

        /// <summary>
        /// Gets or sets the status text.
        /// </summary>
        /// <value>The status text.</value>
        public string StatusText
        {
            get
            {
                return Row.FieldI<string>("StatusText", null);
            }
            set
            {
                Row.SetFieldI("StatusText", value);
            }
        }

        /// <summary>
        /// Gets or sets the status code.
        /// </summary>
        /// <value>The status code.</value>
        public int? StatusCode
        {
            get
            {
                return Row.FieldI<int?>("StatusCode", null);
            }
            set
            {
                Row.SetFieldI("StatusCode", value);
            }
        }

        /// <summary>
        /// Gets or sets the status text code.
        /// </summary>
        /// <value>The status text code.</value>
        public string StatusTextCode
        {
            get
            {
                return Row.FieldI<string>("StatusTextCode", null);
            }
            set
            {
                Row.SetFieldI("StatusTextCode", value);
            }
        }

        /// <summary>
        /// Gets or sets the reference number.
        /// </summary>
        /// <value>The reference number.</value>
        public string ReferenceNumber
        {
            get
            {
                return Row.FieldI<string>("ReferenceNumber", null);
            }
            set
            {
                Row.SetFieldI("ReferenceNumber", value);
            }
        }

        /// <summary>
        /// Gets or sets the message type.
        /// </summary>
        /// <value>The message type.</value>
        public Int32 FK_XmlImportMessageType
        {
            get
            {
                // Stored as the numeric value of XmlImportMessageType via SetXmlImportMessageType.
                // The fallback 0 reads the same as a member with value 0.
                return Row.FieldI<Int32>("FK_XmlImportMessageType", 0);
            }
            set
            {
                Row.SetFieldI("FK_XmlImportMessageType", value);
            }
        }

        /// <summary>
        /// Gets or sets the error detail.
        /// </summary>
        /// <value>The error detail.</value>
        public object ErrorDetail
        {
            get
            {
                // The value is stored and returned as object without conversion.
                return Row.FieldI<object>("ErrorDetail", default(object));
            }
            set
            {
                Row.SetFieldI("ErrorDetail", value);
            }
        }

        /// <summary>
        /// Sets the type of the XML import message.
        /// </summary>
        /// <param name="type">The type.</param>
        public void SetXmlImportMessageType(XmlImportMessageType type) { this.FK_XmlImportMessageType = (int)type; }

        /// <summary>
        /// Sets the status.
        /// </summary>
        /// <param name="status">The status.</param>
        public void SetStatus(XmlImportStatus status) { this.Status = (int)status; }
    }

    /// <summary>
    /// Exposes access to the file import log table. Columns are exposed as properties.
    /// </summary>
    public class XmlImportRow
    {
        /// <summary>
        /// Gets the underlying datarow.
        /// </summary>
        /// <value>The underlying data row.</value>
        public DataRow Row { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="XmlImportRow"/> class.
        /// </summary>
        /// <param name="row">The underlying datarow.</param>
        public XmlImportRow(DataRow row)
        {
            // The row is kept by reference. Setters modify this DataRow directly, and persisting
            // it is left to whoever owns the table.
            this.Row = row;
        }

        /// <summary>
        /// Gets or sets the import ID.
        /// </summary>
        /// <value>The import ID.</value>
        public Guid PK_XmlImport
        {
            get
            {
                // Guid.Empty is the fallback, so an unset key reads as an all-zero Guid rather
                // than failing.
                return Row.FieldI("PK_XmlImport", default(Guid));
            }
            set
            {
                Row.SetFieldI("PK_XmlImport", value);
            }
        }

        /// <summary>
        /// Gets or sets the import session ID.
        /// </summary>
        /// <value>The import session ID.</value>
        public Guid ImportSessionID
        {
            get
            {
                // Unlike the journal's nullable ImportSessionID, this one is non-nullable and
                // falls back to Guid.Empty.
                return Row.FieldI("ImportSessionID", default(Guid));
            }
            set
            {
                Row.SetFieldI("ImportSessionID", value);
            }
        }

        /// <summary>
        /// Gets or sets the user ID.
        /// </summary>
        /// <value>The user ID.</value>
        public Guid FK_User
        {
            get
            {
                return Row.FieldI("FK_User", default(Guid));
            }
            set
            {
                Row.SetFieldI("FK_User", value);
            }
        }

        /// <summary>
        /// Gets or sets the config id.
        /// </summary>
        /// <value>The config id.</value>
        public int ConfigId
        {
            get
            {
                // The fallback 0 cannot be told apart from a real config id of 0.
                return Row.FieldI("ConfigId", default(int));
            }
            set
            {
                Row.SetFieldI("ConfigId", value);
            }
        }

        /// <summary>
        /// Gets or sets the XML data.
        /// </summary>
        /// <value>The XML data.</value>
        public object XmlData
        {
            get
            {
                // The XML payload is exposed as object. Callers cast it themselves, and the getter
                // does no conversion.
                return Row.FieldI<object>("XmlData", null);
            }
            set
            {
                Row.SetFieldI("XmlData", value);
            }
        }

        /// <summary>
        /// Gets or sets the timestamp anl.
        /// </summary>
        /// <value>The timestamp anl.</value>
        public DateTime? TimestampAnl
        {
            get
            {
                // This is nullable, unlike the non-nullable TimeStampAnl on PersonRow, so a
                // missing value reads as null rather than DateTime.MinValue.
                return Row.FieldI<DateTime?>("TimestampAnl", default(DateTime?));
            }
            set
            {
                Row.SetFieldI("TimestampAnl", value);
            }
        }

        /// <summary>
        /// Gets or sets the name of the file.
        /// </summary>
        /// <value>The name of the file.</value>
        public string FileName
        {
            get
            {
                return Row.FieldI<string>("FileName", null);
            }
            set
            {
                Row.SetFieldI("FileName", value);
            }
        }

        /// <summary>
        /// Gets or sets the status.
        /// </summary>
        /// <value>The status.</value>
        public int Status
        {
            get
            {
                // The fallback 0 is indistinguishable from an XmlImportStatus member whose value
                // is 0.
                return Row.FieldI("Status", default(int));
            }
            set
            {
                Row.SetFieldI("Status", value);
            }
        }

        /// <summary>
        /// Gets or sets the status text.
        /// </summary>
        /// <value>The status text.</value>
        public string StatusText
        {
            get
            {
                return Row.FieldI<string>("StatusText", null);
            }
            set
            {
                Row.SetFieldI("StatusText", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether an error occurred.
        /// </summary>
        /// <value><c>true</c> if an error occurred; otherwise, <c>false</c>.</value>
        public bool Error
        {
            get
            {
                return Row.FieldI<bool>("Error", default(bool));
            }
            set
            {
                Row.SetFieldI("Error", value);
            }
        }

        /// <summary>
        /// Gets or sets the error detail.
        /// </summary>
        /// <value>The error detail.</value>
        public object ErrorDetail
        {
            get
            {
                return Row.FieldI<object>("ErrorDetail", default(object));
            }
            set
            {
                // The value is passed through as object, so whatever type the caller stores is
                // written unchanged into the column.
                Row.SetFieldI("ErrorDetail", value);
            }
        }

        /// <summary>
        /// Gets or sets the step of the service broker process.
        /// </summary>
        /// <value>The step.</value>
        public int? FK_ServiceBrokerProcessStep
        {
            // Null here means no step has been recorded. A caller cannot tell this apart from a
            // step whose numeric value happens to be absent in the enumeration.
            get { return this.Row.FieldI<int?>("FK_ServiceBrokerProcessStep", null); }
            set { this.Row.SetFieldI("FK_ServiceBrokerProcessStep", value); }
        }

        /// <summary>
        /// Gets or sets the percentage of the service broker process has been finished.
        /// </summary>
        /// <value>The percentage of the service broker process that has been finished.</value>
        public decimal? PercentFinished
        {
            // This is nullable, so "no progress recorded" (null) is distinct from 0 percent
            // finished.
            get { return this.Row.FieldI<decimal?>("PercentFinished", null); }
            set { this.Row.SetFieldI("PercentFinished", value); }
        }

        /// <summary>
        /// This is the person this import runs on behalf of. Null is the fallback when no person is
        /// set.
        /// </summary>
        public Guid? FK_PersonInContext
        {
            get { return Row.FieldI<Guid?>("FK_PersonInContext", null); }
            set { Row.SetFieldI("FK_PersonInContext", value); }
        }

        /// <summary>
        /// Gets or sets the FK_ client.
        /// </summary>
        /// <value>The FK_ client.</value>
        public int? FK_Client
        {
            get
            {
                return Row.FieldI<int?>("FK_Client", null);
            }
            set
            {
                Row.SetFieldI("FK_Client", value);
            }
        }

        /// <summary>
        /// Gets or sets the import type.
        /// </summary>
        /// <value>The import type.</value>
        public string ImportType
        {
            // The fallback is null, so callers must handle a missing import type before parsing it
            // back to XmlImportType.
            get { return this.Row.FieldI<string>("ImportType", null); }
            // When set through SetImportType, the column holds the enum member name as text, not
            // its number. Renaming a member of XmlImportType breaks matching against rows already
            // stored.
            set { this.Row.SetFieldI("ImportType", value); }
        }

        /// <summary>
        /// Sets the step of the service broker process.
        /// </summary>
        /// <param name="step">The step.</param>
        public void SetServiceBrokerStep(XmlImport.XmlImport.ServiceBrokerProcessStep step)
        {
            // The enum is stored by its numeric value. Renumbering a member of
            // ServiceBrokerProcessStep changes what existing rows mean.
            this.FK_ServiceBrokerProcessStep = (int)step;
        }

        /// <summary>
        /// Sets the status.
        /// </summary>
        /// <param name="status">The status.</param>
        public void SetStatus(XmlImportStatus status) { this.Status = (int)status; }

        /// <summary>
        /// Sets the type of the import.
        /// </summary>
        /// <param name="type">The type.</param>
        public void SetImportType(XmlImportType type) { this.ImportType = type.ToString(); }

        /// <summary>
        /// This overload writes the same FK_ServiceBrokerProcessStep column as the
        /// XmlImport.XmlImport.ServiceBrokerProcessStep overload. Both enumerations must therefore
        /// agree on the numeric value of each step, or one writer will record a step the other
        /// reads differently.
        /// </summary>
        public void SetServiceBrokerStep(ServiceBrokerImportStep step)
        {
            this.FK_ServiceBrokerProcessStep = (int)step;
        }
    }
}
