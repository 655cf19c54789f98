/*
 * Loads, creates and saves person records through DataSet tables and named data-access objects,
 * and calls stored procedures for related records such as applicants, farms, group sites and
 * lookups. Lookup tables sit in a static meta set shared by every Person instance. The GetDaten
 * overloads load the person row and merge those lookups into DsDaten. newRow adds a new person row
 * to the loaded Person table. Update or UpdateWithPostActions writes that table back; the second
 * runs the procedures listed in SavePostDbActions inside the same transaction. ShowAkten and
 * SortTabs read static settings that GetMetaDaten fills.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Midetec.Core;
using ValnoVio.eCInterfaces;
using Midetec.Core.Data;
using IDataAccessLayerBase;
using BusinessLayerBase;
using IBusinessLayerBase.Authentication;

namespace Midetec.eCLib
{
    /// <summary>
    /// Several members keep state across calls: the static meta set and settings are shared by all
    /// instances, _dtSysGruppe is replaced on each system-group reload, and IsNew changes only in
    /// the constructor and newRow.
    /// </summary>
    public class Person : eCDataLib, IDataLib
    {
        #region enums

        /// <summary>
        /// UpdateWithPostActions casts each value to int and looks it up by primary key in the
        /// PersonSavePostActionList table to find a procedure name. A value with no matching row
        /// there is skipped silently.
        /// </summary>
        public enum PersonSaveDbPostActions
        {
            CreateInspector = 1,
            CreateWebAccessUser = 2,
            CreateSubcontractor = 3,
            CreateSite = 4,
            CreateNr1 = 5,
            SetMandant = 6
        }

        /// <summary>
        /// Dient für die Ausfürung einer Stored-Procedure, welche nach der Erstellung der Person aufgerufen werden soll.
        /// Der Personen-PK wird als Parameter übergeben
        /// </summary>
        public enum PersonSaveDalPostActions
        {
            /// <summary>
            /// Erstellt einen Applicant aus der Personen-ID
            /// </summary>
            CreateApplicant = 1,

            /// <summary>
            /// Erstellt einen FischereiClient aus der Personen-ID
            /// </summary>
            CreateFisheryClient = 2
        }

        public enum PersonenStatus
        {
            /// <summary>
            /// Erstellung aus Excel
            /// </summary>
            Excel = 3142113,
            /// <summary>
            /// Erstellung aus XML
            /// </summary>
            Xml = 3142114,
            /// <summary>
            /// Erstellung über HCBO
            /// </summary>
            Custom = 3142115
        }

        #endregion

        #region Felder

        /// <summary>
        /// All Person objects read and write this one static set through the _DsMeta override, so
        /// meta tables loaded by one instance are seen by every other instance.
        /// </summary>
        private static DataSet _dsMeta;
        public const string _PersonWeb = "PersonWeb";
        public const string _Person = "Person";
        /// <summary>
        /// The lock object belongs to each instance, so the lock in GetDaten(string[]) only
        /// serializes calls made on the same Person object.
        /// </summary>
        private object lockObj = new object();
        /// <summary>
        /// objSystemGruppe is created on first use by ReloadSystemGruppen. _dtSysGruppe holds only
        /// the result of the most recent reload and is overwritten on each call.
        /// </summary>
        public SystemGruppe objSystemGruppe = null;
        public DataTable _dtSysGruppe = null;
        /// <summary>
        /// UpdateWithPostActions reads this list after the person table is saved and runs its
        /// entries in list order.
        /// </summary>
        public List<PersonSaveDbPostActions> SavePostDbActions = new List<PersonSaveDbPostActions>();
        public List<PersonSaveDalPostActions> SavePostDalActions = null;
        /// <summary>
        /// Both statics are written by GetMetaDaten and shared by all instances. _showAkten stays
        /// null and _sortTabs stays false until a load with a valid, non-guest ticket has run.
        /// </summary>
        private static string _showAkten = null;
        private static bool _sortTabs = false;

        #endregion

        #region Konstruktoren

        /// <summary>
        /// IsNew starts false and only newRow sets it to true.
        /// </summary>
        public Person()
            : base()
        {
            IsNew = false;
        }

        /// <summary>
        /// The data set is assigned after the parameterless constructor has run, so IsNew is
        /// already false.
        /// </summary>
        public Person(DataSet daten)
            : this()
        {
            this.Daten = daten;
        }

        #endregion

        #region Properties

        public bool IsNew
        {
            get;
            set;
        }

        /// <summary>
        /// Redirects the base class's meta storage to the static field, which makes the meta set
        /// shared and not kept per instance.
        /// </summary>
        protected override DataSet _DsMeta
        {
            get { return Midetec.eCLib.Person._dsMeta; }
            set { Midetec.eCLib.Person._dsMeta = value; }
        }
        #endregion

        /// <summary>
        /// Returns the static value from the last successful GetMetaDaten. It is null before that
        /// load, or if only guest or ticketless loads have run.
        /// </summary>
        public string ShowAkten
        {
            get { return _showAkten; }
        }

        public DataTable DtPerson
        {
            get { return this.DsDaten.Tables[Person._Person]; }
        }

        /// <summary>
        /// Needs a loaded or newly added person row. An empty Person table throws
        /// IndexOutOfRangeException, and a missing table causes a null dereference.
        /// </summary>
        public DataRow DrPerson
        {
            get { return this.DsDaten.Tables[Person._Person].Rows[0]; }
        }

        public DataTable DtPersonStandards
        {
            get { return this.DsDaten.Tables["PersonStandards"]; }
        }

        /// <summary>
        /// Each call starts a new meta set with EnforceConstraints off. If there is no ticket or
        /// the user is the guest, the method returns before any table is added, so the set stays
        /// empty and ShowAkten and SortTabs keep their earlier values.
        /// </summary>
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DsMeta.EnforceConstraints = false;


            DataSet dsMeta = DsMeta;

            // ohne Ticket oder als Gast werden keine Metadaten geladen
            if (BusinessBaseObject.Ticket == null || ((IUserLight)BusinessBaseObject.Ticket.User).UserName == "guest")
                return;

            // Three lookup tables are added: person types with deleted rows shown, salutations in
            // the current Sprache, and languages.
            dsMeta.Tables.Add(this.GetHilfsDaten("Personenart", eCDataLib.StDeletedRow.Show));
            dsMeta.Tables.Add(this.GetAnreden("Anrede", Sprache));
            dsMeta.Tables.Add(GetSprache("Sprache"));

            // This overwrites the static setting for all instances. The next line uses TryParse,
            // which sets _sortTabs to false when the stored text is not a valid boolean.
            _showAkten = this.LoadEinstellung("ShowAktenAtGroup");

            // Sortierung der Tabs ist einstellbar
            bool.TryParse(this.LoadEinstellung("SortTabPages", "true"), out _sortTabs);

        }

        /// <summary>
        /// Holt die Vertragsdaten der Person (oder die der primären Person
        /// </summary>
        /// <param name="pk_Person">People.Person.PK_Person</param>
        public void GetPersonContractData(string pk_Person)
        {
            // Loads the ContractDataFromPrimaryService table for the given key into the instance
            // data set through addDsTable. Nothing is returned.
            this.addDsTable("ContractDataFromPrimaryService", pk_Person);

        }

        /// <summary>
        ///  Personendaten holen
        /// </summary>
        /// <param name="isBaseForm">bei true werden Rechtsformen und Anreden nicht nachgeladen</param>
        /// <param name="param">Parameter für die Abfrage der Person</param>
        public void GetDaten(bool isBaseForm, string[] param)
        {
            // The check is on the name hilRechtsForm, so the legal-form lookup is fetched only
            // while no table of that name is in the meta set. With isBaseForm true, both lookups
            // are skipped.
            if (!isBaseForm && !DsMetaDaten.Tables.Contains("hilRechtsForm"))
                DsMetaDaten.Tables.Add(this.GetHilfsDaten("RechtsForm", eCDataLib.StDeletedRow.Show));

            if (!isBaseForm && !DsMetaDaten.Tables.Contains("hilAnrede"))
                DsMetaDaten.Tables.Add(this.GetAnreden("Anrede", Sprache));

            // The data-access object gets the current language and user before the query runs. The
            // table it returns is added to the data set through addDsTable.
            IDataAccessObject dbObj = getDataAccessObject(_Person);
            dbObj.Sprache = Sprache;
            dbObj.User = User;
            DataTable dt = addDsTable(dbObj.GetDaten(param));

            // Setting AllowDBNull to false fails if a loaded row already holds null in one of
            // these four columns. After this, every new or edited person row must fill them before
            // it is accepted.
            dt.Columns["Anrede"].AllowDBNull = false;
            dt.Columns["Titel"].AllowDBNull = false;
            dt.Columns["Vorname"].AllowDBNull = false;
            dt.Columns["Zusatz"].AllowDBNull = false;

            // The lookup tables are merged in so that the person tables and the meta tables share
            // one data set, for example for bindings.
            DsDaten.Merge(DsMetaDaten);

        }

        /// <summary>
        /// Passes the key as its standard Guid text to the string-array overload.
        /// </summary>
        public void GetDaten(Guid pkPerson)
        {
            GetDaten(new string[] { pkPerson.ToString() });
        }

        /// <summary>
        /// Unlike the bool overload, this one always ensures both lookups. It also calls
        /// GetHilfsDaten with an extra true argument. The check-then-add runs under the instance
        /// lock so that two calls on the same object cannot both add the same table.
        /// </summary>
        public void GetDaten(string[] param)
        {
            lock (lockObj)
            {
                if (!DsMetaDaten.Tables.Contains("hilRechtsForm"))
                    DsMetaDaten.Tables.Add(this.GetHilfsDaten("RechtsForm", true, eCDataLib.StDeletedRow.Show));

                if (!DsMetaDaten.Tables.Contains("hilAnrede"))
                    DsMetaDaten.Tables.Add(this.GetAnreden("Anrede", Sprache));
            }

            IDataAccessObject dbObj = getDataAccessObject(_Person);
            dbObj.Sprache = Sprache;
            dbObj.User = User;
                
            DataTable dt = addDsTable(dbObj.GetDaten(param));

            dt.Columns["Anrede"].AllowDBNull = false;
            dt.Columns["Titel"].AllowDBNull = false;
            dt.Columns["Vorname"].AllowDBNull = false;
            dt.Columns["Zusatz"].AllowDBNull = false;

            DsDaten.Merge(DsMetaDaten);

        }

        /// <summary>
        /// Prüft anhand der übergebenen PK von Person ob der aktuelle Mandant auf diese Person zugreifen darf und
        /// umgekehrt.
        /// </summary>
        /// <param name="PK_Person"></param>
        /// <returns></returns>
        public bool IsMandantValid(Guid PK_Person)
        {
            // The procedure receives the person key and the current user's client. The unboxing
            // cast throws if the procedure returns null or DBNull, or any type other than bool.
            object pMycheck = ExecuteProcedurScalar("eCert_PersonZuMandantCheck@Sel",
                                                    new ProzedurParameter("@PK_Person", PK_Person),
                                                    new ProzedurParameter("@FK_Client", Midetec.eCLib.User.FK_Client));

            return ((bool)pMycheck); //return whether PK_Person is valid or not
        }


        #region Personenstandards

        /// <summary>
        /// Holt die Personenstandards, sowie Kontaktpersonen
        /// Die Kontaktpersonen werden dann im NamedParamater verknuepfungsarten gefunden, wenn verknuepfungsarten angegeben werden
        /// </summary>
        /// <param name="pkPerson"></param>
        /// <param name="verknuepfungsarten"></param>
        public void getDatenPersonStandards(Guid pkPerson,
                                            List<Guid> verknuepfungsarten = null,
                                            bool nurHierarchie2 = false)
        {
            // Loads the PersonStandards table for the person, then merges the meta tables into
            // DsDaten.
            FillDaten("PersonStandards", pkPerson);
            DsDaten.Merge(DsMetaDaten);
            // Contact persons are built only when a list of link types is given and the grdKPS
            // attribute of PersonPanel is visible.
            if (verknuepfungsarten != null && AttributIsVisible("PersonPanel", "grdKPS"))
                getDatenPersonStandardsKonktaktpersonen(pkPerson, verknuepfungsarten, nurHierarchie2);
            // Erschaffung einer vereinfachten Adresse für den HB der US
            if (!DsDaten.Tables["PersonStandards"].Columns.Contains("AdressOrderedUS")) DsDaten.Tables["PersonStandards"].Columns.Add("AdressOrderedUS", typeof(string));
            // Only the first PersonStandards row is filled, as city, comma, state and postcode.
            // For example Ort "Springfield", Bundesland "IL" and PLZ "62701" give "Springfield, IL
            // 62701".
            if (EinstellungenProModul.SysEinstellungen["PersonAdressReorder"] == "reOrderAdressUS")
            {

                if (Daten.Tables["PersonStandards"].Rows.Count > 0)
                {
                    var row = Daten.Tables["PersonStandards"].Rows[0];
                    row["AdressOrderedUS"] = row.FieldI<string>("Ort") + ", " +
                                             row.FieldI<string>("Bundesland") + " " +
                                             row.FieldI<string>("PLZ");



                }
            }
        }
        /// <summary>
        /// Calls Get_NextNr with an empty first parameter and the number range as text. It returns
        /// the Nr column of the first row, with null passed as the fallback.
        /// </summary>
        public string GetNextAufNr(int nummernkreis)
        {
            string[] parameters = new string[] { "", nummernkreis.ToString() };

            DataTable dt = new DataTable();
            IDataAccessObject dbObj = getDataAccessObject("Get_NextNr");
            dbObj.Sprache = Sprache;
            dbObj.User = User;
            dt = dbObj.GetDaten(parameters);

            // The renamed table is local to this method and is not added to the data set.
            dt.TableName = "hilNextNr";

            return dt.FieldWithCheck<string>("Nr", 0, null);
        }

        /// <summary>
        /// Holt die Daten zu einer Person
        /// </summary>
        /// <param name="pk_person">PK Person</param>
        /// <param name="pk_NummerArt">PK NummerArt</param>
        public string getDatenNumberTypeStatus(Guid pk_person, Guid pk_NummerArt)
        {
            // Builds a space-separated set of style tokens for the person's number type. An active
            // status or no status row gives "". Inactive, struck through and "red" gives "
            // Inactive  Inactive--Line-Through  Inactive--Red ".
            string drStatusNr = "";

            DataTable dtStatusZuNummerart = addDsTable("StatusZuNummerart", pk_person.ToString(), pk_NummerArt.ToString());

            if (dtStatusZuNummerart.Rows.Count > 0)
            {
                // Field<bool> throws if Aktiv or InaktivDurchgestrichen is DBNull.
                if (!dtStatusZuNummerart.Rows[0].Field<bool>("Aktiv"))
                {
                    drStatusNr = " Inactive ";
                    if (dtStatusZuNummerart.Rows[0].Field<bool>("InaktivDurchgestrichen"))
                        drStatusNr += " Inactive--Line-Through ";
                    // Formatting with {0} turns null or DBNull into an empty string. That empty
                    // string, like any colour other than red or gray, adds no colour token.
                    switch (string.Format("{0}", dtStatusZuNummerart.Rows[0]["InaktivFarbe"]))
                    {
                        case "red":
                            drStatusNr += " Inactive--Red ";
                            break;
                        case "gray":
                            drStatusNr += " Inactive--Gray ";
                            break;
                    }
                }
            }
            return drStatusNr;
        }

        /// <summary>
        /// Same rules as getDatenNumberTypeStatus, but the tokens are joined without spaces. An
        /// inactive, struck-through, gray status gives "NrInactiveLTGray".
        /// </summary>
        public string getDatenNumberTypeStatusOLD(Guid pk_person, Guid pk_NummerArt)
        {
            string drStatusNr = "";

            DataTable dtStatusZuNummerart = addDsTable("StatusZuNummerart", pk_person.ToString(), pk_NummerArt.ToString());

            if (dtStatusZuNummerart.Rows.Count > 0)
            {
                if (!dtStatusZuNummerart.Rows[0].Field<bool>("Aktiv"))
                {
                    drStatusNr = "NrInactive";
                    if (dtStatusZuNummerart.Rows[0].Field<bool>("InaktivDurchgestrichen"))
                        drStatusNr += "LT";
                    switch (string.Format("{0}", dtStatusZuNummerart.Rows[0]["InaktivFarbe"]))
                    {
                        case "red":
                            drStatusNr += "Red";
                            break;
                        case "gray":
                            drStatusNr += "Gray";
                            break;
                    }
                }
            }
            return drStatusNr;
        }
        /// <summary>
        /// Builds KontaktpersonenZuPersonStandards from VerknuepfungZuPersonWeb, which holds three
        /// levels. Level 0 rows carry a link type in FK_VerknuepfungsartZuPerson. Level 1 rows
        /// point to a level 0 row through that column holding its PK_VerknuepfungZuPersonWeb. Level
        /// 2 rows point to a level 1 row in the same way.
        /// </summary>
        private void getDatenPersonStandardsKonktaktpersonen(Guid pkPerson,
                                                             List<Guid> verknuepfungsarten,
                                                             bool nurHierarchie2)
        {
            // 1 hole die relevanten Verknüpfungsarten als Datatable
            FillDaten("VerknuepfungZuPersonWeb", pkPerson);
            var dt = Daten.Tables["VerknuepfungZuPersonWeb"];

            DataTable dtKPS;
            // The table is created once, with PK as its primary key, and reused on later calls, so
            // rows from earlier calls stay in it.
            if (!Daten.Tables.Contains("KontaktpersonenZuPersonStandards"))
            {
                // iii erstelle Datatable (KPS) mit passender Struktur
                dtKPS = new DataTable("KontaktpersonenZuPersonStandards");
                dtKPS.Columns.Add("PK", typeof(Guid));
                dtKPS.PrimaryKey = new DataColumn[] { dtKPS.Columns["PK"] };
                dtKPS.Columns.Add("Reihung", typeof(int));
                dtKPS.Columns.Add("Kontaktart", typeof(string));
                dtKPS.Columns.Add("Name", typeof(string));
                dtKPS.Columns.Add("Telefon", typeof(string));
                dtKPS.Columns.Add("Email", typeof(string));
                Daten.Tables.Add(dtKPS);
            }
            else
                dtKPS = Daten.Tables["KontaktpersonenZuPersonStandards"];
            // Keeps level 0 rows whose link type is in the list. Because this is a join, a Guid
            // listed twice returns the same row twice.
            var q = dt.AsEnumerable().Where(row => row.Field<int>("Ebene") == 0).
                    Join(verknuepfungsarten, row => row.Field<Guid>("FK_VerknuepfungsartZuPerson"), f => f, (row, r) => row);
            foreach (var drVerknuepfung1 in q)
            {
                Guid fkdr1 = drVerknuepfung1.Field<Guid>("PK_VerknuepfungZuPersonWeb");

                // 2 Hole alle Personen, die in die Verknüpfungsart eingebettet sind (Ebene 1) 
                foreach (DataRow drkp in dt.Select(string.Format("FK_VerknuepfungsartZuPerson='{0}' and Ebene = 1", fkdr1.ToString())))
                {
                    Guid fkdrKP = drkp.Field<Guid>("PK_VerknuepfungZuPersonWeb");
                    string kontaktart = drVerknuepfung1.Field<string>("Bez");
                    // 3 Hole alle Personen (Telefon und Email), die in den Personen der Ebene 1 eingebettet sind (Ebene 2)
                    var dr2 = dt.Select(string.Format("FK_VerknuepfungsartZuPerson='{0}' and Ebene = 2", fkdrKP.ToString()));
                    // A level 1 row without children is added itself. Otherwise only its level 2
                    // children are added, and the label is extended with the level 1 name, for
                    // example "Billing" becomes "Billing (Office)".
                    if (dr2.Length == 0)
                    {
                        addRowKPS(dtKPS, fkdrKP, drkp, kontaktart, nurHierarchie2);
                    }
                    else
                    {
                        kontaktart += string.Format(" ({0})", drkp.Field<string>("Bez"));
                        foreach (var dr in dr2)
                        {
                            // Every level-2 row is stored under its own PK.
                            addRowKPS(dtKPS, dr.Field<Guid>("PK_VerknuepfungZuPersonWeb"), dr, kontaktart, nurHierarchie2);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// With nurHierarchie2 set, only rows whose KontaktHierarchie is 2 are added. FieldI with
        /// default 0 makes a missing or null value count as not 2. Field&lt;int&gt; on Reihung
        /// throws if that cell is DBNull.
        /// </summary>
        private void addRowKPS(DataTable dtKPS, Guid fkdr1, DataRow drPerson, string kontaktart, bool nurHierarchie2)
        {
            bool nurHierarchieRang2 = drPerson.FieldI<int>("KontaktHierarchie", 0) == 2;
            if (nurHierarchie2 && !nurHierarchieRang2) return;
            DataRow drkps = newRow(dtKPS);
            drkps["PK"] = fkdr1;
            drkps["Reihung"] = drPerson.Field<int>("Reihung");
            drkps["Kontaktart"] = kontaktart;
            drkps["Name"] = drPerson.Field<string>("Bez");
            drkps["Telefon"] = drPerson.Field<string>("Telefon");
            drkps["Email"] = drPerson.Field<string>("Email");
        }
        #endregion

        /// <summary>
        /// Writes the enum's integer only when its text differs from the stored FK_Personenart
        /// text, so an equal value leaves the row untouched. The first row of the Person table must
        /// exist.
        /// </summary>
        public void SetPersonenart(Personenart art)
        {
            object value = DBNull.Value;
            value = (int)art;

            if (value.ToString() != DsDaten.Tables[Person._Person].Rows[0]["FK_Personenart"].ToString())
            {
                DsDaten.Tables[Person._Person].Rows[0]["FK_Personenart"] = value;
            }
        }

        /// <summary>
        /// Firma maps to "Firma" and Kontaktperson to "Kontakt", with "Import" appended when
        /// isImported is set, for example "KontaktImport". Every other type returns null whatever
        /// isImported is.
        /// </summary>
        public string GetModus(Personenart art, bool isImported = false)
        {
            string modus = string.Empty;
            switch (art)
            {
                case Personenart.Firma:
                    modus = "Firma";
                    break;
                case Personenart.Kontaktperson:
                    modus = "Kontakt";
                    break;
                default:
                    //Person es spielt keine Rolle
                    return null;
            }
            return (isImported) ? string.Format("{0}Import", modus) : modus;
        }


        /// <summary>
        /// Loads the ImportedObjects table for the given key through the base FillDaten and returns
        /// it.
        /// </summary>
        public DataTable GetImportedObject(string pk_object)
        {
            IDataAccessObject dbObj = getDataAccessObject("ImportedObjects");
            return base.FillDaten(dbObj, "ImportedObjects", new string[] { pk_object.ToString() });
        }


        /// <summary>
        /// Nummernzuakkreditierung
        /// </summary>
        /// <param name="fk_Person"></param>
        /// <param name="fk_Akkreditierung"></param>
        public void GetNummerzuAkkreditierung(string fk_Person, string fk_Akkreditierung)
        {
            // The result is stored in the data set as NummerzuAkkreditierung. Nothing is returned.
            IDataAccessObject dbObj = getDataAccessObject("NummerzuAkkreditierung");
            base.FillDaten(dbObj, "NummerzuAkkreditierung", new string[] { fk_Person, fk_Akkreditierung });
        }


        /// <summary>
        /// Holt die konforme Kundenadresse aus dem ID zu einer Person
        /// </summary>
        /// <param name="identifier"></param>
        public DataRow GetRecipientRow(object identifier)
        {
            // A row is returned only when the procedure yields exactly one. Zero rows or several
            // rows give null.
            DataTable dt = this.ExecuteProcedur("eCert_GetRecipientAddressFromID@Sel",
                                                                new ProzedurParameter("@identifier",
                                                                                                    identifier));
            if (dt.Rows.Count == 1)
                return dt.Rows[0];

            return null;
        }

        public DataTable GetNummerZuClient(string fk_Person)
        {
            // The table is added to the data set and also returned.
            return addDsTable("MandantenPersonNummer", fk_Person);
        }

        public DataTable GetPersonFromNr(string nr, string fk_gruppe)
        {
            // Returns the table straight from the data-access object without adding it to the data
            // set.
            IDataAccessObject dbObj = getDataAccessObject("PersonFromNr");
            return dbObj.GetDaten(nr, fk_gruppe);
        }

        /// <summary>
        /// Returns the first row's PK_Person when there are several, and Guid.Empty when there are
        /// none.
        /// </summary>
        public Guid GetPKPersonFromNr(string nr, string fk_gruppe)
        {
            var dt = GetPersonFromNr(nr, fk_gruppe);
            if (dt.Rows.Count > 0)
                return (Guid)dt.Rows[0]["PK_Person"];
            return Guid.Empty;
        }

        /// <summary>
        /// Adds one person row to the already loaded Person table and returns its key as text. If
        /// the person-type lookup exists, has rows, and lacks the requested type, the first lookup
        /// row's PK_ST is used instead, or 0 when that value is null. Rows.Find requires a primary
        /// key on that lookup.
        /// </summary>
        public string newRow(Personenart art = Personenart.Person, Guid? newPK_Person = null, bool showInWeb = false)
        {
            // ist die Personenart nicht verfügbar, wird die erste verfügbare eingesetzt
            var helDtPersonArt = DsMetaDaten.Tables["hilPersonenArt"];
            if (helDtPersonArt != null)
            {
                int pkpersonart = (int)art;
                if (helDtPersonArt.Rows.Count > 0 && helDtPersonArt.Rows.Find(pkpersonart) == null)
                    art = (Personenart)helDtPersonArt.Rows[0].FieldI<int>("PK_ST", 0);
            }

            DataTable dtPerson = this.DtPerson;
            DataRow drPerson = dtPerson.NewRow();

            // A supplied key is used as given. A missing key, or Guid.Empty, is replaced by a comb
            // Guid built from the same timestamp written to AnlageDatum and TimeStamp.
            Guid pkPersonen = newPK_Person == null ? Guid.Empty : (Guid)newPK_Person;
            DateTime now = DateTime.Now;

            if (pkPersonen == Guid.Empty)
                pkPersonen = GuidEx.NewCombGuid(now);



            // IsNew is set before the row is filled and added, so it is already true if a later
            // step throws.
            this.IsNew = true;

            drPerson["PK_Person"] = pkPersonen;
            drPerson["AnlageDatum"] = now;
            drPerson["TimeStamp"] = now;
            // Unlike GetMetaDaten, there is no ticket check here, so a null Ticket throws a null
            // dereference.
            drPerson["Sprache"] = ((IUserLight)BusinessBaseObject.Ticket.User).Sprache;
            drPerson["ShowInWeb"] = showInWeb; // Show in Web lediglich relevant bei JETS; im OS wird bei der Speicherung aber auf eine gültige Rechtsform geprüft; somit sonst eher nicht erkennbar

            // The legal form is set to 101 when there is no legal-form lookup or when the lookup
            // contains key 101. It is set to DBNull only when the lookup exists without that key.
            if (DsMetaDaten.Tables["hilRechtsForm"] != null &&
                DsMetaDaten.Tables["hilRechtsForm"].Rows.Find(101) == null)

                drPerson.SetFieldI("FK_Rechtsform", DBNull.Value, false);
            else
                drPerson["FK_Rechtsform"] = 101;

            // The ticket user's PK_Person is parsed as a Guid, which throws FormatException if it
            // is not Guid text.
            drPerson["FK_User"] = new Guid((((BusinessBaseObject.Ticket.User)).PK_Person));
            drPerson["FK_Personenart"] = (int)art;
            dtPerson.Rows.Add(drPerson);

            return pkPersonen.ToString();
        }


        /// <summary>
        /// Erstellt eine Kopie der angegebenen Person inkl. Adresse, Kommunikation und zugeordneten Gruppenzuordnungen
        /// </summary>
        /// <param name="fk_PersonSource"></param>
        /// <param name="copyAddress"></param>
        /// <param name="copyContact"></param>
        /// <param name="copyFreeGroups"></param>
        /// <param name="copySysGroups"></param>
        /// <returns></returns>
        public Guid CreateCopy(Guid fk_PersonSource, Guid fk_PersonNew, bool copyAddress = true, bool copyContact = true, bool copyFreeGroups = false, bool copySysGroups = false, string copyText = " - COPY")
        {
            // The four copy flags are passed as "1" or "0" strings with the copy suffix. An empty
            // target key is passed as null. The first result row's PK_Person is returned, so an
            // empty result throws, and the table is disposed afterwards.
            string copyProcedure = "PersonCopy";
                int copyAdress = copyAddress ? 1 : 0;
                int copyComm = copyContact ? 1 : 0;
                int copyFreeGroup = copyFreeGroups ? 1 : 0;
                int copySysGroup = copySysGroups ? 1 : 0;

                using (var dt = getDataAccessObject(copyProcedure).GetDaten(fk_PersonSource.ToString(),
                                                       copyAdress.ToString(), copyComm.ToString(),
                                                       copyFreeGroup.ToString(), copySysGroup.ToString(),
                                                       copyText,
                                                       fk_PersonNew == Guid.Empty ? null : fk_PersonNew.ToString()))
                {
                    return (Guid)dt.Rows[0]["PK_Person"];
                }
        }

        /// <summary>
        /// Lädt die PK des Kunden zu einer Person; ohne Kundenzuordnung wird eine neue PK erzeugt
        /// </summary>
        /// <param name="FK_Person">FK_Person, zu der der Kunde ausgelesen werden soll</param>
        /// <returns></returns>        
        public string GetPK_Kunde(string FK_Person)
        {
            // Returns the first column of the first Get_KundeZuPerson row as text. With no row, a
            // new random Guid is returned, which this method does not store anywhere.
            string pkkunde;
            Guid emptyGuid = Guid.Empty;
            pkkunde = emptyGuid.ToString();

            IDataAccessObject dbObj = getDataAccessObject("Get_KundeZuPerson");
            dbObj.Sprache = Sprache;
            dbObj.User = User;

            using (DataTable dt = dbObj.GetDaten(FK_Person))
            {
                if (dt.Rows.Count > 0)
                {
                    pkkunde = Convert.ToString(dt.Rows[0][0]);
                }
                else /* Keine Kundenzuordnung vorhanden */
                    pkkunde = Convert.ToString(Guid.NewGuid());
            }
            return pkkunde;
        }


        /// <summary>
        /// Wie <see cref="GetPK_Kunde(string)"/>, nur das hier gleich der Guid-Type zurückgegeben wird
        /// </summary>
        /// <param name="fk_Person"></param>
        /// <returns></returns>
        public Guid GetPK_Kunde(Guid fk_Person)
        {
            // Unlike the string overload, no row gives Guid.Empty. The cast requires the first
            // column to hold a Guid.
            Guid pkKunde= Guid.Empty;

            IDataAccessObject dbObj = getDataAccessObject("Get_KundeZuPerson");
            dbObj.Sprache = Sprache;
            dbObj.User = User;

            using (DataTable dt = dbObj.GetDaten(fk_Person.ToString()))
            {
                if (dt.Rows.Count > 0)
                {
                    pkKunde = (Guid)dt.Rows[0][0];
                }
            }
            return pkKunde;
        }

        /// <summary>
        /// Pk Kunde holen
        /// </summary>
        /// <param name="FK_Person">FK_Person</param>
        /// <returns>PK Kunde</returns>        
        public string GetPK_KundeNoNewPK(string FK_Person)
        {
            // Same query as GetPK_Kunde(string), but with no row it returns Guid.Empty as text
            // instead of a new Guid.
            DataTable dt = new DataTable();
            string pkkunde;
            Guid emptyGuid = Guid.Empty;
            pkkunde = emptyGuid.ToString();

            IDataAccessObject dbObj = getDataAccessObject("Get_KundeZuPerson");
            dbObj.Sprache = Sprache;
            dbObj.User = User;

            dt = dbObj.GetDaten(FK_Person);

            if (dt.Rows.Count > 0)
            {
                pkkunde = Convert.ToString(dt.Rows[0][0]);
            }
            else /* Keine Kundenzuordnung vorhanden und somit alles leer*/
            {
                Guid emptyGuid2 = Guid.Empty;
                pkkunde = emptyGuid2.ToString();
            }

            return pkkunde;
        }


        /// <summary>
        /// Holt die relevanten Kontrollstellen für einen Nutzer, zugeordnet über Berater (AkkNeu)
        /// </summary>
        /// <returns></returns>
        #region Kontrollstelle

        public Guid[] GetKontrollStelleZuUser()
        {
            // Queries ConformationKontrollstelle with no parameters and returns each non-null
            // FK_Kontrollstelle once. No matching rows give an empty array.
            IDataAccessObject dbObj = getDataAccessObject("ConformationKontrollstelle");
            DataTable dt = dbObj.GetDaten();
            return (from dr in dt.Select("FK_Kontrollstelle is not null")
                    select (Guid)dr["FK_Kontrollstelle"]).Distinct().ToArray<Guid>();

        }
        /// <summary>
        /// Pk Person holen (eCert- Person)
        /// </summary>
        /// <param name="pkKontrollstelle">PK Person in Kontrollstelle</param>
        /// <returns>PK Person</returns>        
        public Guid GetPersonKontrollstelle(Guid pkKontrollstelle)
        {

            // Returns the first row's PK_Person, or Guid.Empty as the passed fallback.
            DataTable dt = FillDaten("PersonKontrollstelle", pkKontrollstelle);
            return dt.FieldWithCheck<Guid>("PK_Person", 0, Guid.Empty);

        }

        /// <summary>
        /// Holt die PK (PK_ZuKST) der KST der Person mit PK pkPersonKontrollstelle
        /// </summary>
        /// <param name="pkPersonKontrollstelle">PK_PersonKontrollStellen</param>
        /// <returns>PK der Kontrollstelle</returns>
        public Guid GetKontrollstelleZuPerson(Guid pkPersonKontrollstelle)
        {
            // Queries KontrollStellenPerson and returns the first row's FK_Kontrollstelle with
            // Guid.Empty as fallback. GetKontrollstelleNameZuPerson runs the same query again for
            // the Name column.
            DataTable dt = FillDaten("KontrollStellenPerson", pkPersonKontrollstelle);
            return dt.FieldWithCheck<Guid>("FK_Kontrollstelle", 0, Guid.Empty);

        }

        /// <summary>
        /// Holt den Namen der KST der Person mit PersonKST-ID pkPersonKontrollstelle
        /// </summary>
        /// <param name="pkPersonKontrollstelle">PK_PersonKontrollstelle</param>
        /// <returns>Name</returns>
        public string GetKontrollstelleNameZuPerson(Guid pkPersonKontrollstelle)
        {
            DataTable dt = FillDaten("KontrollStellenPerson", pkPersonKontrollstelle);
            return dt.FieldWithCheck<string>("Name", 0);

        }

        /// <summary>
        /// Holt den Namen für die Kontrollstelle(n) einer Person
        /// </summary>
        /// <param name="pkPerson"></param>
        /// <returns></returns>
        public string GetKontrollstellenNameForPerson(Guid pkPerson)
        {
            // Returns KontrollstelleName from the first row of KontrollstelleForPerson.
            DataTable dt = FillDaten("KontrollstelleForPerson", pkPerson);
            return dt.FieldWithCheck<string>("KontrollstelleName", 0);

        }

        #endregion

        #region Update

        /// <summary>
        /// Saves the Person table without an explicit transaction. Exceptions reach the caller
        /// unchanged.
        /// </summary>
        public void Update()
        {
            try
            {
                IDataAccessObject dbObj = getDataAccessObject(Person._Person);
                dbObj.User = User;
                dbObj.Update(DtPerson);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// The person update and all post-action procedures share one transaction, so a failure in
        /// any of them also rolls back the person update. Post actions run only when
        /// SavePostDbActions is non-empty and the Person table holds exactly one row.
        /// </summary>
        public void UpdateWithPostActions(Guid fkPersonInContext, int fk_ClientInContext)
        {
            try
            {
                IDataAccessObject dbObj = getDataAccessObject(Person._Person, true);
                dbObj.User = User;

                BeginnTran();
                dbObj.Update(DtPerson);

                
                if (this.SavePostDbActions != null && this.SavePostDbActions.Count > 0
                   && DtPerson.Rows.Count == 1)

                {
                    var fkPerson = DtPerson.Rows[0].FieldI<Guid>("PK_Person");

                    // Loads the action-to-procedure list with no parameters. Each enum value is
                    // looked up in it by primary key.
                    FillDaten("PersonSavePostActionList", new string[0]);
                    var persSavePostActions = Daten.Tables["PersonSavePostActionList"];

                    // Builds a one-row parameter table with the saved person key, the person in
                    // context and the client in context. The same row is sent to every post-action
                    // procedure.
                    DataTable dtPostActionData = new DataTable();
                    AddColumnWithValuesToDataTable(dtPostActionData, "FK_Person", typeof(Guid), fkPerson);
                    AddColumnWithValuesToDataTable(dtPostActionData, "FK_PersonInContext", typeof(Guid), fkPersonInContext);
                    AddColumnWithValuesToDataTable(dtPostActionData, "FK_Client", typeof(int), fk_ClientInContext);

                    dtPostActionData.Rows.Add(dtPostActionData.NewRow());

                    foreach (var postAction in this.SavePostDbActions)
                    {
                        int postActionNumer = (int)postAction;
                        if (persSavePostActions.Rows.Find(postActionNumer) != null)
                        {
                            string postActionProcName = persSavePostActions.Rows.Find(postActionNumer).FieldI<string>("ProcedureName");


                            // AcceptChanges clears the row's changed state before each call, and
                            // SetMod is then applied to the same table before it is passed to that
                            // procedure's Update.
                            dtPostActionData.AcceptChanges();
                            this.SetMod(dtPostActionData);

                            IDataAccessObject dbObjPA = getDataAccessObject(postActionProcName, true);
                            dbObjPA.Update(dtPostActionData);
                        }
                    }
                }

                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }

        public void RunPersonTrigger(Guid pk_Person)
        {
            bool triggerActive = LoadEinstellung("Person.Trigger", false);

            if (triggerActive == true)
            {
                string triggerStrings = "";

                triggerStrings = LoadEinstellung("Person.Trigger.Procedures", "");

                var procedures = triggerStrings.Split(";".ToCharArray());

                for (int i = 0; i < procedures.Length; i++)
                {
                    // Empty segments, such as one after a trailing ";", are skipped, as are
                    // segments whose name part is empty.
                    if (procedures[i] != "")
                    {

                        string[] triggerObjectParams = procedures[i].Split("|".ToCharArray());

                        if (triggerObjectParams.Length > 0 && triggerObjectParams[0] != "")
                        {
                            ProzedurParameterCollection proParColl = new ProzedurParameterCollection();
                            proParColl.Add("@PK_Person", pk_Person);
                            proParColl.Add("@FK_User", User);

                            for (int j = 1; j < triggerObjectParams.Length; j++)
                            {
                                // A leading "@" is trimmed and added again, so "Mode" and "@Mode"
                                // both become "@Mode". A pair without ":" throws
                                // IndexOutOfRangeException.
                                string[] newParam = triggerObjectParams[j].Split(":".ToCharArray());
                                proParColl.Add("@" + newParam[0].Trim().TrimStart("@".ToCharArray()), newParam[1].Trim());
                            }

                            // Each procedure runs on its own call, with no transaction in this
                            // method, so procedures that already ran stay applied if a later one
                            // fails.
                            base.ExecuteProcedurNonQuery(triggerObjectParams[0].Trim(), "", proParColl, Midetec.eCLib.User.Sprache);

                        }

                    }

                }
            }
        }

        #endregion

        #region Antragsstellerfunktionen

        /// <summary>
        /// Passes isLicenceHolder false and no group, and keeps the certificate code.
        /// </summary>
        public void CreateApplicant(string fkPerson, string fkPersonKst, string fkKonZertDienstleistung, string fkZertifikatsTyp, string certificateCode)
        {
            CreateApplicant(fkPerson, fkPersonKst, fkKonZertDienstleistung, fkZertifikatsTyp, false, null, certificateCode);
        }

        #region eCert
        /// <summary>
        /// Runs eCert_CreateApplicant@Upd in its own transaction. The licence flag is sent as "1"
        /// or "0". Optional parameters are added only when given: group and certificate code when
        /// not null or empty, and the transfer code and transfer person when not blank. Any failure
        /// rolls back and rethrows.
        /// </summary>
        public void CreateApplicant(string fkPerson, string fkPersonKst, string fkKonZertDienstleistung, string fkZertifikatsTyp, bool isLicenceHolder, string gruppe = null, string certificateCode = null, int? transferCertificate = null, string TransferCertificate_Code = null, string FK_Person_TransferCertificate = null)
        {
            //siehe comment zu prozedur "Create_Applicant": z.B. ffür "UP00005877"
            try
            {
                BeginnTran();

                ProzedurParameterCollection proParColl = new ProzedurParameterCollection
                {
                    { "@FK_Person", fkPerson },
                    { "@FK_PersonKontrollStelle", fkPersonKst },
                    { "@FK_KDL", fkKonZertDienstleistung },
                    { "@FK_Zertifikatstyp", fkZertifikatsTyp },
                    { "@LicenceHolder", (isLicenceHolder ? "1" : "0")}
                };
                if(transferCertificate != null)
                    proParColl.Add("@FK_TransferCertificate", (int)transferCertificate);
                if(!string.IsNullOrEmpty(gruppe))
                    proParColl.Add("@FK_GruppeApplicant", gruppe);
                if (!string.IsNullOrEmpty(certificateCode))
                    proParColl.Add("@CertificateCode", certificateCode);
                if(!string.IsNullOrWhiteSpace(TransferCertificate_Code))
                    proParColl.Add("@TransferCertificate_Code", TransferCertificate_Code);
                if(!string.IsNullOrWhiteSpace(FK_Person_TransferCertificate))
                    proParColl.Add("@FK_Person_TransferCertificate", FK_Person_TransferCertificate);
                // User must be Guid text here, otherwise new Guid throws FormatException before
                // the procedure runs.
                proParColl.Add("@FK_User", new Guid(User));

                ExecuteProcedurNonQuery("eCert_CreateApplicant@Upd", proParColl);

                CommitTran();
            }
            catch (Exception e)
            {
                RollBackTran();
                throw e;
            }
        }

        /// <summary>
        /// Sends only the person, the control-body person and the user, and opens no transaction of
        /// its own.
        /// </summary>
        public void CreateApplicant(string fkPerson, string fkPersonKst)
        {
            //siehe comment zu prozedur "Create_Applicant": z.B. ffür "UP00005877"
            ProzedurParameterCollection proParColl = new ProzedurParameterCollection
            {
                { "@FK_Person", fkPerson },
                { "@FK_PersonKontrollStelle", fkPersonKst },
                { "@FK_User", new Guid(User) }
            };

            ExecuteProcedurNonQuery("eCert_CreateApplicant@Upd", proParColl);
        }

        /// <summary>
        /// Erstellt eine Besitzer-Seite
        /// </summary>
        /// <param name="FK_GroupManager"></param>
        /// <param name="FK_Person"></param>
        /// <param name="art"></param>
        public void CreateGroupSite(string FK_GroupManager, string FK_Person, string art)
        {
            // Passes the group manager, person, kind and user to eCert_CreateGroupSite@Upd without
            // a transaction.
            ProzedurParameterCollection proParColl = new ProzedurParameterCollection
            {
                { "@FK_GroupManager", FK_GroupManager },
                { "@FK_Person", FK_Person },
                { "@Art", art },
                { "@FK_User", new Guid(User) }
            };

            ExecuteProcedurNonQuery("eCert_CreateGroupSite@Upd", proParColl);
        }
        #endregion

        #region eFish
        public void CreateFarm()
        {
            // The key comes from the first row of the loaded Person table, so the person data must
            // be loaded before this is called.
            Guid pkPerson = Daten.Tables[_Person].FieldWithCheck<Guid>("PK_Person", 0);


            ProzedurParameterCollection proParColl = new ProzedurParameterCollection
            {
                { "@FK_Person", pkPerson },
                { "@FK_User", new Guid(User) }
            };

            ExecuteProcedurNonQuery("Ecert_CreateFarm@Ins", proParColl);
        }
        #endregion

        #endregion

        /// <summary>
        /// Any exception, including one from a missing ticket, is caught, and "" is returned.
        /// Otherwise the LoginError column of the procedure result is returned.
        /// </summary>
        public string GetLoginErrorDetail(string loginName, string webProject)
        {
            ProzedurParameterCollection proParColl;
            string result;

            try
            {
                proParColl = new ProzedurParameterCollection
                {
                    {  "@Login", loginName },
                    {  "@WebProject", webProject },
                    {  "@Sprache", ((IUserLight)BusinessBaseObject.Ticket.User).Sprache }
                };
                result = this.StringFromColumn(ExecuteProcedur("eCert_CheckLoginError@Sel", proParColl), "LoginError");
            }
            catch (Exception)
            {
                result = "";
            }

            return result;



        }


        /// <summary>
        /// The setter writes the static field, so it changes the value for every Person instance.
        /// </summary>
        public bool SortTabs
        {
            get { return _sortTabs; }
            set { _sortTabs = value; }
        }

        public void ReloadSubforms(Guid pkPerson)
        {
            // Reloads the PersonSubFormFormulare table for the person into the data set.
            addDsTable("PersonSubFormFormulare", Midetec.Core.GuidEx.ToSelParamStr(pkPerson));
        }

        #region SystemGruppen

        public void ReloadSystemGruppen(Guid pkPerson)
        {
            // Each call queries again and replaces _dtSysGruppe with the new result.
            if (objSystemGruppe == null) objSystemGruppe = new SystemGruppe();
            _dtSysGruppe = objSystemGruppe.SystemGruppePerson(pkPerson.ToString());
        }

        /// <summary>
        /// Gibt die FK_Gruppe und die spezialPK der ersten Systemgruppenzuordnung der Person zurück.
        /// Ohne Zuordnung werden 0 und Guid.Empty zurückgegeben.
        /// </summary>
        /// <param name="pkPerson"></param>
        /// <returns></returns>
        public Tuple<int, Guid> GetSpezialPKPerson(Guid pkPerson)
        {
            // Reloads first, then takes the first row whose FK is not null. With no such row, the
            // result is (0, Guid.Empty). The casts require FK to hold a Guid and FK_Gruppe an int.
            ReloadSystemGruppen(pkPerson);
            Guid spezialPK = Guid.Empty;
            int fk_gruppe = 0;
            if (_dtSysGruppe != null)
            {
                var g = _dtSysGruppe.Select("FK is not null");
                // die Abfrage kann mehrere Einträge liefern, daher wird der erste verwendet
                var dr = g.FirstOrDefault();

                if (dr != null)
                {
                    spezialPK = (Guid)dr["FK"];
                    fk_gruppe = (int)dr["FK_Gruppe"];
                }
            }
            return new Tuple<int, Guid>(fk_gruppe, spezialPK);
        }

        /// <summary>
        /// Gibt die fnktionspezifischePK der übergebenen Funktion zurück
        /// </summary>
        /// <param name="sysGruppe"></param>
        /// <param name="pkPerson"></param>
        /// <returns></returns>
        public Guid GetSpezialPKPerson(Midetec.eCLib.eCDataLib.SystemGruppenEnum sysGruppe, Guid pkPerson)
        {
            // Only the first row for the given group number is checked. A missing row, a DBNull FK
            // or Guid.Empty all give Guid.Empty.
            ReloadSystemGruppen(pkPerson);
            Guid spezialPK = Guid.Empty;
            if (_dtSysGruppe != null)
            {
                int funGruppe = (int)sysGruppe;
                var g = _dtSysGruppe.Select("FK_Gruppe=" + funGruppe.ToString());
                if (g.Length != 0 && g[0]["FK"] != DBNull.Value && (Guid)g[0]["FK"] != Guid.Empty)
                    spezialPK = (Guid)g[0]["FK"];
            }
            return spezialPK;
        }


        #endregion


        public void GetRechnungGoodStanding(string pkPerson)
        {
            // Loads the RechnungGoodStanding table for the person into the data set. Nothing is
            // returned.
            FillDaten("RechnungGoodStanding", new string[] { pkPerson });
        }
    }
}
