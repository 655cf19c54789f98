using System;
using System.Data;
using System.Windows.Forms;

using IBusinessLayerBase;
using IDataAccessLayerBase;


namespace Midetec.eCLib
{
    /// <summary>
    /// Wraps one person row, with addresses, contacts, system groups and subforms loaded only when
    /// first asked for.
    /// </summary>
    public class PersonUtility : IDisposable
    {
        #region Methoden
        /// <summary>
        /// Returns a new instance of PersonUtility
        /// </summary>
        /// <returns></returns>
        public static PersonUtility GetNewPerson()
        {
            // Goes through the private constructor, which creates a new unsaved person row instead
            // of loading one.
            PersonUtility person = new PersonUtility();
            return person;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Returns the datatable of the person
        /// </summary>
        public System.Data.DataTable PersonenDaten
        {
            // Hands out a copy, so changes made by callers do not reach the row that gets saved.
            get { return _dtPersonenDaten.Copy(); }
        }
        
        /// <summary>
        /// Flag ob die Daten neu nachgeladen wurden.
        /// </summary>
        public bool IsReloaded
        {
            get { return _IsReloaded; }
            set { _IsReloaded = value; }
        }
        #endregion

        #region Member Variablen
        private Person objPerson = new Person();
        private SystemGruppe objSystemGruppe = null;
        private Adresse objAdresse = null;
        private Kontakte objKontakte = null;
        #endregion

        #region Variabeln
        private string _PK_Person = null;
        private Guid _PK_PersonGuid = Guid.Empty;
        private DataTable _dtSysGruppe = null;
        private DataTable _dtPersonenDaten;
        private DataTable _dtSubforms = null;
        private bool _IsReloaded = false;
        private Guid? _PK_Kunde = null;
        private bool _mandantSetLoad = false;
        private int _MandantWork = -1;
        private string _MandantWorkName = "";
        private bool _IsNewPerson = false;
        #endregion

        #region Constructors

        private PersonUtility()
        {
            // The new key is made here and used both for the load and for the new row, so the row
            // and the loaded set share one key.
            _PK_PersonGuid = Guid.NewGuid();
            _PK_Person = _PK_PersonGuid.ToString();
            // Loading with the new, unknown key brings back the table structure with no rows,
            // which the new row is then added to.
            objPerson.GetDaten(new string[] { _PK_Person });
            DataRow Row = objPerson.DsDaten.Tables["Person"].NewRow();
            Row["PK_Person"] = _PK_PersonGuid;
            Row["FK_User"] = User.PK_Person;
            Row["AnlageDatum"] = DateTime.Now;
            Row["TimeStamp"] = DateTime.Now;
            Row["Sprache"] = User.Sprache;
            Row["ShowInWeb"] = 0;
            // Marks persons created from the web application as users only.
            Row["OnlyUser"] = ApplicationSettings.IsWebApp;  
            objPerson.DsDaten.Tables["Person"].Rows.Add(Row);
            _dtPersonenDaten = objPerson.DsDaten.Tables["Person"];
            _IsNewPerson = true;
        }

        public PersonUtility(string PK_Person)
        {
            // A string that is not in Guid format throws a FormatException when it is parsed on
            // the next lines.
            if (PK_Person == null || PK_Person == string.Empty) throw new ArgumentNullException("PK_Person");
            _PK_Person = PK_Person;
            _PK_PersonGuid = new Guid(_PK_Person);
            InitPerson(false);
        }


        public PersonUtility(string PK_Person, bool baseForm)
        {
            if (PK_Person == null || PK_Person == string.Empty) throw new ArgumentNullException("PK_Person");
            _PK_Person = PK_Person;
            _PK_PersonGuid = new Guid(_PK_Person);
            InitPerson(baseForm);
        }

        public PersonUtility(Guid PK_Person)
        {
            if (PK_Person == Guid.Empty) throw new ArgumentNullException("PK_Person");
            _PK_PersonGuid = PK_Person;
            _PK_Person = _PK_PersonGuid.ToString();
            InitPerson(false);
        }
        
        public PersonUtility(string Nr, string FK_Gruppe)
        {
            if (Nr == null || Nr == string.Empty) throw new ArgumentNullException("Nr");
            // A missing group is searched as group "0".
            if (FK_Gruppe == null || FK_Gruppe == string.Empty) FK_Gruppe = "0";
            DataTable dt = objPerson.GetPersonFromNr(Nr, FK_Gruppe);
            // When several persons share the number, the first row returned is used.
            if (dt == null || dt.Rows.Count <= 0) throw new Exception("No Data found on Nr " + Nr + " and Group " + FK_Gruppe + "!");
            _PK_PersonGuid = (Guid)dt.Rows[0]["PK_Person"];
            _PK_Person = _PK_PersonGuid.ToString();
            InitPerson(false);
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets a value indicating whether this instance is new person.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is new person; otherwise, <c>false</c>.
        /// </value>
        public bool IsNewPerson
        {
            get
            {
                return _IsNewPerson;
            }
        }

        /// <summary>
        /// Returns the person class object
        /// </summary>
        public Person PersonLib
        {
            get
            {
                return objPerson;
            }
        }

        /// <summary>
        /// Returns the EMail
        /// </summary>
        public string EMail
        {
            get
            {
                // These getters assume a loaded row; the constructors throw when none is found, so
                // Rows[0] exists after construction.
                return _dtPersonenDaten.Rows[0]["EMail"].ToString();
            }
        }

        /// <summary>
        /// Returns the Nr
        /// </summary>
        public string Nr1
        {
            get
            {
                return _dtPersonenDaten.Rows[0]["Nr"].ToString();
            }
        }

        /// <summary>
        /// Returns the description of the Nr
        /// </summary>
        public string Nr1Bezeichnung
        {
            get
            {
                return _dtPersonenDaten.Rows[0]["NrBezeichnung"].ToString();
            }
        }

        /// <summary>
        /// Returns the Nr 2
        /// </summary>
        public string Nr2
        {
            get
            {
                return _dtPersonenDaten.Rows[0]["Nr2"].ToString();
            }
        }

        public string Nr2Bezeichnung
        {
            get
            {
                return _dtPersonenDaten.Rows[0]["NrBezeichnung2"].ToString();
            }
        }

        /// <summary>
        /// Returns the legal form
        /// </summary>
        public string Rechtsform
        {
            get
            {
                if (!_dtPersonenDaten.Rows[0].IsNull("FK_Rechtsform"))
                {
                    int FK_Rechtsform = (int)_dtPersonenDaten.Rows[0]["FK_Rechtsform"];
                    DataRow dr = null;
                    // The legal form 0 and a missing lookup table both give null instead of a
                    // name.
                    if (objPerson.DsDaten.Tables.Contains("hilRechtsForm") && FK_Rechtsform != 0)
                    {
                        dr = objPerson.DsDaten.Tables["hilRechtsForm"].Rows.Find(FK_Rechtsform);
                        if (dr != null)
                            return dr["Bezeichnung"].ToString();
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Returns the Firstname
        /// </summary>
        public string Vorname
        {
            get
            {
                return _dtPersonenDaten.Rows[0]["Vorname"].ToString();
            }
        }

        /// <summary>
        /// Returns the Lastname
        /// </summary>
        public string Nachname
        {
            get
            {
                return _dtPersonenDaten.Rows[0]["Nachname"].ToString();
            }
        }

        /// <summary>
        /// Returns the Name
        /// </summary>
        public string Name
        {
            get
            {
                return _dtPersonenDaten.Rows[0]["Name"].ToString();
            }
        }

        /// <summary>
        /// Returns the lastname and firstname as one string
        /// </summary>
        public string FullName
        {
            get
            {
                String FullName	= String.Empty;

                // Last name comes first and the space is added only when both parts are present,
                // e.g. "Muster Hans", "Muster" or "Hans".
                if (Nachname != string.Empty) FullName += Nachname;
                if (Vorname != string.Empty) FullName += (FullName != string.Empty ? " " + Vorname : Vorname);
                return FullName;
            }
        }

        /// <summary>
        /// Returns the full name in [] for the window title
        /// </summary>
        public string NameForFormTitel
        {
            get
            {
                return "   [" + FullName + "]";
            }
        }

        /// <summary>
        /// Returns the name of the person for an address
        /// </summary>
        public string HausName
        {
            get
            {
                return _dtPersonenDaten.Rows[0]["HausName"].ToString();
            }
        }
        
        /// <summary>
        /// Returns the PrimaryKey of the Person as a Guid
        /// </summary>
        public Guid PK_PersonGuid
        {
            get
            {
                return _PK_PersonGuid;
            }
        }

        /// <summary>
        /// Returns the PrimaryKey of the person
        /// </summary>
        public string PK_Person
        {
            get 
            {
                // Read from the row, not from the stored key, so it throws once Dispose has run.
                return	_dtPersonenDaten.Rows[0]["PK_Person"].ToString();
            }
        }
        
        /// <summary>
        /// Zeigt ob die Person die nötigen Rechte hat eine WI zu erfassen
        /// </summary>
        public bool AllowCreateWI
        {
            get
            {
                return Convert.ToBoolean(_dtPersonenDaten.Rows[0]["AllowCreateWI"]);
            }
        }

        /// <summary>
        /// Returns the current language of the person
        /// </summary>
        public string Sprache
        {
            get
            {
                return _dtPersonenDaten.Rows[0]["Sprache"].ToString();
            }
        }

        /// <summary>
        /// Returns the standard country
        /// </summary>
        public string StandardIsoCode
        {
            get
            {
                return _dtPersonenDaten.Rows[0]["StandardIsoCode"].ToString();
            }
        }

        /// <summary>
        /// ID des Kunden
        /// </summary>
        public Guid PK_Kunde
        {
            get
            {
                // Looked up once and cached; later changes to the client assignment are not seen
                // by this getter.
                if (!_PK_Kunde.HasValue) _PK_Kunde = new Guid(objPerson.GetPK_KundeNoNewPK(_PK_Person));
                return _PK_Kunde.Value;
            }
        }

        /// <summary>
        /// Gibt die SystemGruppenZuordnung als DataTable zurück
        /// </summary>
        public DataTable SysGruppeTable
        {
            get
            {
                // Loaded on first access; call ReloadSystemGruppen to refresh.
                if (_dtSysGruppe == null)
                {
                    ReloadSystemGruppen();
                }
                return _dtSysGruppe;
            }
        }

        /// <summary>
        /// Gibt alle Subformulare als DataTable zurück
        /// </summary>
        public DataTable SubFormFormulare
        {
            get
            {
                if (_dtSubforms == null)
                {
                    ReloadSubforms();
                }
                return _dtSubforms;
            }
        }

        /// <summary>
        /// Gibt die PersonenDatenTabelle als DataTable zurück
        /// </summary>
        public DataTable PersonDatenTable
        {
            get
            {
                return _dtPersonenDaten;
            }
        }

        /// <summary>
        /// Gibt die AdressenTabelle als DataTable zurück
        /// </summary>
        public DataTable Adressen
        {
            get
            {
                // Addresses are loaded once per instance and not refreshed on later calls.
                if (objAdresse == null)
                {
                    objAdresse = new Adresse();
                    objAdresse.GetDaten(new string[] { PK_Person });
                }
                if (objAdresse.DsDaten.Tables.Contains("Adresse"))
                    return objAdresse.DsDaten.Tables["Adresse"];
                else
                    return null;
            }
        }

        /// <summary>
        /// Gibt die KontaktTabelle als DataTable zurück
        /// </summary>
        public DataTable Kontakte
        {
            get
            {
                if (objKontakte == null)
                {
                    objKontakte = new Kontakte();
                    objKontakte.GetDaten(new string[] { PK_Person });
                }
                if (objKontakte.DsDaten.Tables.Contains("KontaktDaten"))
                    return objKontakte.DsDaten.Tables["KontaktDaten"];
                else
                    return null;
            }
        }

        /// <summary>
        /// Returns or Sets the MandantId
        /// </summary>
        public int MandantWork
        {
            get
            {
                if (!_mandantSetLoad)
                {
                    // A missing client is reported as -1. The value is cached after the first
                    // read, so later changes to the row are seen only through the setter.
                    _MandantWork = Convert.ToInt32(objPerson.DsDaten.Tables["Person"].Rows[0]["FK_Client"] == System.DBNull.Value ? -1  : objPerson.DsDaten.Tables["Person"].Rows[0]["FK_Client"]);
                    _mandantSetLoad = true;
                }
                return _MandantWork;
            }
            set
            {
                _MandantWork = value;
                // The setter also writes to the row, which puts it in the modified state that
                // SaveMandant checks for.
                objPerson.DsDaten.Tables["Person"].Rows[0]["FK_Client"] = value;
            }

        }

        /// <summary>
        /// Returns or Sets the MandantName
        /// </summary>
        public string MandantWorkName
        {
            get { return _MandantWorkName; }
            set { _MandantWorkName = value; }
        }

        #endregion

        /// <summary>
        /// Sets the person type
        /// </summary>
        /// <param name="art">the person type</param>
        public void SetPersonenart(Personenart art)
        {
            if (objPerson != null)
                objPerson.SetPersonenart(art);
        }

        public Personenart FK_Personenart
        {
            get
            {
                return (Personenart)objPerson.DsDaten.Tables["Person"].Rows[0]["FK_Personenart"];
            }
        }

        #region Initialisierung

        /// <summary>
        /// Initializes the person class 
        /// </summary>
        private void InitPerson(bool baseForm)
        {
            // The baseForm flag is passed on to the load; its effect depends on Person.GetDaten.
            objPerson.GetDaten(baseForm, new string[] { _PK_Person });
            if (objPerson.DsDaten.Tables.Contains("Person"))
                _dtPersonenDaten = objPerson.DsDaten.Tables["Person"];
            else
                _dtPersonenDaten = null;
            // Every constructor that loads an existing person fails here when no row comes back,
            // so the getters can rely on Rows[0].
            if (_dtPersonenDaten == null || _dtPersonenDaten.Rows.Count <= 0)
                throw new Exception("No data found for person '" + _PK_Person + "'");
        }

        #endregion

        #region Subformular

        /// <summary>
        /// Lädt die Personendaten neu und gibt diese zurück
        /// </summary>
        /// <returns>DataTable</returns>
        public DataTable ReloadPerson(bool baseForm)
        {
            objPerson.GetDaten(baseForm, new string[] {_PK_Person});
            DataTable tmp = objPerson.DsDaten.Tables["Person"];
            if (tmp != null)
            {
                if (_dtPersonenDaten == null)
                {
                    _dtPersonenDaten = tmp;
                }
                else
                {
                    // Merging into the existing table keeps the references handed out earlier
                    // pointing at current data.
                    _dtPersonenDaten.Merge(tmp);
                }
            }
            return _dtPersonenDaten;
        }


        /// <summary>
        /// Lädt die Subformulardaten neu
        /// </summary>
        public void ReloadSubforms()
        {
            objPerson.ReloadSubforms(PK_PersonGuid);
           _dtSubforms  = objPerson.DsDaten.Tables["PersonSubFormFormulare"];
        }
        #endregion


        #region Systemgruppe

        /// <summary>
        /// Lädt die Systemgruppendaten neu
        /// </summary>
        public void ReloadSystemGruppen()
        {
            objPerson.ReloadSystemGruppen(PK_PersonGuid);
            objSystemGruppe = objPerson.objSystemGruppe;
            _dtSysGruppe = objPerson._dtSysGruppe;
        }

        #endregion


        #region Spezielle Person holen


        /// <summary>
        /// Gibt die PK_Person der einer speziellen Systemgruppenzugehörigkeit zurück
        /// </summary>
        /// <param name="sysGruppe">Systemgrouppe welche benötigt wird</param>
        /// <returns>Guid</returns>
        public Guid GetSpezialPKPerson(eCDataLib.SystemGruppenEnum sysGruppe)
        {
            return objPerson.GetSpezialPKPerson(sysGruppe, _PK_PersonGuid);
        }

        /// <summary>
        /// Gibt die PK_Person der zuerst gefundenen wichtigsten Systemgruppenzugehörigkeit
        /// und die entsprechende Gruppen ID zurück (höchste Priorität, Hierarchie)
        /// </summary>
        /// <returns>Tuple -> msg item && pk person</returns>
        public Tuple<int, Guid> GetSpezialPKPerson()
        {
            return objPerson.GetSpezialPKPerson(_PK_PersonGuid);
        }
        #endregion


        /// <summary>
        /// Gibt alle Angelegten Ressourcen vom Speicher frei
        /// </summary>
        public void  Dispose()
        {
            if (objPerson != null)
            {
                // Only the person data set is disposed; the address and contact objects are left
                // as they are.
                objPerson.DsDaten.Dispose();
                objPerson = null;
            }
            _PK_Person = null;
            _PK_PersonGuid = Guid.Empty;
            if (_dtPersonenDaten != null)
            {
                _dtPersonenDaten.Clear();
                _dtPersonenDaten.Dispose();
                _dtPersonenDaten = null;
            }
        }
        
        /// <summary>
        /// Save Mandant
        /// </summary>
        public void SaveMandant()
        {
            // Saves only when the person row was changed, for example through the MandantWork
            // setter; other states cause no database call.
            if (_dtPersonenDaten.Rows[0].RowState == DataRowState.Modified)
                objPerson.Update();
        }


    }
}
