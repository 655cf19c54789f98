/*
 * Builds the lookup tables and filter-input tables behind a person search screen, runs the person
 * search through a procedure adapter, and trims the hits with include and exclude lists of person
 * keys. GetMetaDaten fills a static metadata DataSet that every instance shares. The web app gets
 * only a group list; the desktop with showExSearch gets a large set of extended-search tables.
 * GetDaten clears DsDaten, fills the PersonSuche result table, adds the extended-search input
 * tables on the desktop path, and always merges DsMetaDaten in at the end. CopyTable and
 * GetPersonSucheUnterGruppen read DsMeta directly, so the metadata must be loaded before them.
 * Later calls such as GetPersonSucheEx, GetDocumentsZuKDL and GetKDLZuKST reuse the tables these
 * two methods create, fetch only rows that are missing, and narrow DataView row filters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using IDataAccessLayerBase;
using Midetec.eCLib.ProzedurAdapter;
using MidetecInterfaces = ValnoVio.eCInterfaces;

namespace Midetec.eCLib {

    /// <summary>
    /// Datenlib für US0746
    /// </summary>
    [CLSCompliant(false)]
    public class PersonSuche : eCDataLib, MidetecInterfaces.IDataLib {

        /// <summary>
        /// Name of the main result table in DsDaten. It is also the localisation key cloned in
        /// GetMetaDaten and the data access object name that CreatePersonSucheExtended falls back
        /// to.
        /// </summary>
        public const string _PersonSuche = "PersonSuche";

        /// <summary>
        /// Static field, so every PersonSuche instance reads the same metadata DataSet through the
        /// _DsMeta override below.
        /// </summary>
        private static DataSet _dsMeta = null;

        /// <summary>
        /// Text shown in the "nothing selected" placeholder rows, and the default value of many
        /// string filter columns in GetDaten. AddNewRow falls back to "-" for string columns
        /// shorter than three characters.
        /// </summary>
        private const string LEER = "---";
        /// <summary>
        /// Chooses whether the desktop paths of GetMetaDaten and GetDaten load the extended-search
        /// tables. The web app branches come first in both methods, so there this flag has no
        /// effect.
        /// </summary>
        readonly bool showExSearch = true;

        /// <summary>
        /// Konstruktor
        /// </summary>
        public PersonSuche(bool showExSearch = true) {
            // Both key lists start empty, so FilterSearchResultPersons leaves search results
            // untouched until a caller fills one of them.
            _AddFilterMatchPersonKeys = new List<System.Guid>();
            _AddFilterRemovePersonKeys = new List<System.Guid>();
            this.showExSearch = showExSearch;
        }

        /// <summary>
        /// Konstruktor
        /// </summary>
        public PersonSuche(DataSet daten, bool showExSearch = true)
            : this(showExSearch) {
            // Chains to the first constructor, so the filter lists and showExSearch are set before
            // the supplied DataSet is handed to Daten.
            Daten = daten;
        }

        /// <summary>
        /// Redirects the base class's metadata storage to the static _dsMeta field, which is what
        /// makes the metadata shared across instances.
        /// </summary>
        protected override DataSet _DsMeta {
            get {
                return _dsMeta;
            }
            set {
                _dsMeta = value;
            }
        }

        /// <summary>
        /// Listet zu suchene PersonenGis auf
        /// </summary>
        public List<Guid> _AddFilterMatchPersonKeys { get; set; }
        
        /// <summary>
        /// Listet nicht zu findende PersonenGuid auf
        /// </summary>
        public List<Guid> _AddFilterRemovePersonKeys { get; set; }


        /// <summary>
        /// Set only in the extended-search branch of GetMetaDaten, where each row's FK_Gruppe from
        /// GetVerarbeiterPKs is converted to int; on the web path and without showExSearch it stays
        /// null.
        /// </summary>
        public List<int> verarbeiterPKs { get; private set; }

        /// <summary>
        /// Loads the SuchkriteriumUndOder table once and adds one copy per name, named "hil" + name
        /// + "UndOder" (e.g. "Facility" gives "hilFacilityUndOder"). Renaming the source before
        /// each Copy works because dt belongs to no DataSet, and each copy carries the name current
        /// at that moment.
        /// </summary>
        private DataSet GetUndOderDaten(string[] tableNames) {
            DataSet ds = new DataSet();
            DataTable dt = GetSuchkriterium("SuchkriteriumUndOder");

            foreach (var item in tableNames) {
                dt.TableName = "hil" + item + "UndOder";
                ds.Tables.Add(dt.Copy());
            }
            return ds;
        }

        /// <summary>
        /// MetaDaten filling
        /// </summary>
        public override void GetMetaDaten() {
            // A fresh DataSet on every call, so calling GetMetaDaten again drops all earlier
            // metadata tables. With constraint checking off, the placeholder rows, renames and
            // merges below can go in without constraint checks.
            DsMeta = new DataSet();
            DsMeta.EnforceConstraints = false;
            DataSet ds = DsMeta;
            // The GetHilfsDaten and GetHilfsDatenLeer results are later found as "hil" + name
            // (e.g. "hilStatiKonto"). The renames and lookups further down rely on that prefix and
            // would hit a null table without it.
            ds.Tables.Add(GetSpracheDetail(new object[] { "SprachenDetail", false, true }));
            ds.Tables.Add(GetLaender(new object[] { "ErweiterteSucheStLaender", false, true }));
            ds.Tables.Add(GetBundeslaender(new object[] { "Bundesland", false, true }));
            ds.Tables.Add(GetHilfsDatenLeer("ZustellService", StDeletedRow.Show));
            ds.Tables.Add(GetAlleSprachen("SpracheLoc", false));
            ds.Tables.Add(GetHilfsDatenLeer("Region", StDeletedRow.Show));
            ds.Tables.Add(GetAnreden("Anrede", ""));
            ds.Tables.Add(GetHilfsDatenLeer("RechtsForm", StDeletedRow.Show));
            ds.Tables.Add(GetHilfsDatenLeer("LaenderKontinent", StDeletedRow.Show));
            ds.Tables.Add(GetHilfsDatenLeer("LaenderKategorie", StDeletedRow.Show));



            // Three paths: the web app loads only the group list; the desktop with showExSearch
            // loads the whole extended search; the desktop without it loads neither. All three
            // then add MandantSelect and WordTemplateContentType at the end.
            if (ApplicationSettings.IsWebApp) {
                ds.Tables.Add(GetGruppen("0", "Gruppe", false, false, false));
            } else

                if (showExSearch) {

                    // Registers a copy of the PersonSuche localisation entry under
                    // PersonSucheExtended, the table name that CreatePersonSucheExtended gives the
                    // extended result table.
                    LocObjectStore.AddClone(PersonSuche._PersonSuche, "PersonSucheExtended");

                    ds.Tables.Add(GetHilfsDatenLeer("AdressArt", StDeletedRow.Show));
                    ds.Tables.Add(GetHilfsDatenLeer("ExSearchAdresseSuchArt", StDeletedRow.Show));

                    #region --------------------- Konzertsaison ------------------------
                    DataTable dt;
                    // The season table keeps its own name and is also copied under six
                    // field-specific names. The organ Warengruppe season tables below are copied
                    // from GetAlleKonZertSaisonen instead.
                    DataTable dtKonZertSaison = GetKonZertSaison(new object[] { "Konzertsaison", false, true });
                    ds.Tables.Add(dtKonZertSaison);
                    string[] konzertSaisonTables = { "hilKonzertsaisonFeld", "hilKonzertsaisonTier", "hilKonzertsaisonKontrolle", "hilKonzertsaisonZertifizierung", "hilKonzertsaisonVerrechnungskennzeichen", "hilKonzertsaisonZertifikat" };

                    foreach (string x in konzertSaisonTables) {
                        using (DataTable tbl = dtKonZertSaison.Copy()) {
                            tbl.TableName = x;
                            ds.Tables.Add(tbl);
                        }
                    }
                    // Reusing the variable does not affect the table already added to ds. Every
                    // table in exSearchOrganngSaisonTables gets a copy of this second, differently
                    // loaded season list.
                    dtKonZertSaison = GetAlleKonZertSaisonen("Konzertsaison");
                    string[] exSearchOrganngSaisonTables = { "hilExSearchOrganKOWarengruppeSaison", "hilExSearchOrganZEWarengruppeSaison", "hilExSearchOrganBOWarengruppeSaison", "hilExSearchOrganKOInspectionServiceSaison", "hilExSearchOrganZEInspectionServiceSaison", "hilExSearchOrganREInspectionServiceSaison", "hilExSearchOrganBOInspectionServiceSaison"};
                    
                    foreach (string x in exSearchOrganngSaisonTables) {
                        using (DataTable tbl = dtKonZertSaison.Copy()) {
                            tbl.TableName = x;
                            ds.Tables.Add(tbl);
                        }
                    }                            
                    #endregion

                    ds.Tables.Add(GetHilfsDatenLeer("Personenart", StDeletedRow.Show));
                    ds.Tables.Add(GetHilfsDatenLeer("StatiKonto", StDeletedRow.Show));
                    // Renamed after the add so this status lookup gets a name of its own in the
                    // extended search. The indexer lookup works only because the helper named the
                    // table "hilStatiKonto".
                    ds.Tables["hilStatiKonto"].TableName = "hilErweiterteSucheStatiKonto";
                    ds.Tables.Add(GetHilfsDaten("MailKategorien", StDeletedRow.Show));
                    ds.Tables["hilMailKategorien"].TableName = "hilErweiterteSucheMailKategorienAusgang";
                    // AddNewRow puts a placeholder row at index 0 of this table; PostEinAus below
                    // gets the same treatment after its rename.
                    AddNewRow(ds.Tables["hilErweiterteSucheMailKategorienAusgang"]);
                    
                    ds.Tables.Add(GetHilfsDatenLeer("Anrufart", StDeletedRow.Show));
                    ds.Tables.Add(GetHilfsDaten("PostEinAus", StDeletedRow.Show));
                    ds.Tables["hilPostEinAus"].TableName = "hilErweiterteSuchePostEinAus";
                    AddNewRow(ds.Tables["hilErweiterteSuchePostEinAus"]);

                    ds.Tables.Add(GetHilfsDatenLeer("Kulturkategorie", StDeletedRow.Show));
                    ds.Tables.Add(GetHilfsDatenLeer("TierGattung", StDeletedRow.Show));
                    ds.Tables.Add(GetHilfsDatenLeer("Betriebsverrechnungsstatus", StDeletedRow.Show));
                    ds.Tables.Add(GetHilfsDaten("KorrespondenzKategorie", true, StDeletedRow.Show));

                    ds.Tables.Add(GetAlleKulturen(new object[] { "Kultur", false, false, true }));
                    ds.Tables.Add(GetAlleSorten("Sorte"));
                    ds.Tables.Add(GetHilfsDatenLeer("KulturAusgabe", StDeletedRow.Show));
                    ds.Tables.Add(GetAlleTiere(new object[] { "Tiere", false, true }));
                    ds.Tables.Add(GetHilfsDatenLeer("TierAusgabe", StDeletedRow.Show));

                    // Adds a Selected flag to the product share lookup. Rows marked Del are
                    // deleted and AcceptChanges removes them for good, then every remaining row
                    // gets Selected = false. The second AcceptChanges keeps those defaults from
                    // counting as pending changes. GetDaten later merges this table into DsDaten.
                    ds.Tables.Add(GetHilfsDaten("AnteilProdukt", false, StDeletedRow.Show));
                    ds.Tables["hilAnteilProdukt"].Columns.Add("Selected", typeof(Boolean));

                    foreach (DataRow r in ds.Tables["hilAnteilProdukt"].Select("Del = true"))
                        r.Delete();

                    ds.Tables["hilAnteilProdukt"].AcceptChanges();

                    foreach (DataRow r in ds.Tables["hilAnteilProdukt"].Rows)
                        r["Selected"] = false;

                    ds.Tables["hilAnteilProdukt"].AcceptChanges();

                    ds.Tables.Add(GetHilfsDatenLeer("FilterAktiv", StDeletedRow.Show));

                    // Loads number kinds for the current user's client and keeps only rows with
                    // MeinMandant = true. ToTable copies just the visible rows into a new table
                    // named hilNummerArt, so disposing dtbl at the end of the using block leaves
                    // sortDtbl intact; the placeholder row goes into the copy.
                    using (DataTable dtbl = getDataAccessObject("NummerArtCmb").GetDaten(new string[] { Midetec.eCLib.User.FK_Client.ToString() }, "hilNummerArt")) {
                        dtbl.DefaultView.RowFilter = $"MeinMandant = true";
                        DataTable sortDtbl = dtbl.DefaultView.ToTable("hilNummerArt");
                        InsertRowForNothingSelected(sortDtbl);
                        ds.Tables.Add(sortDtbl);
                    }
                    // The same service list is loaded twice with different flags. The second load
                    // is renamed hilDienstleistungZert and later copied again as
                    // KonZertDienstleistungenZert, the table whose view GetKDLZuKST filters.
                    ds.Tables.Add(GetAlleKonZertDienstleistungen("Dienstleistung", false, true));
                    DataTable dtKonZertDienstLeistung = GetAlleKonZertDienstleistungen("Dienstleistung", true, false);
                    dtKonZertDienstLeistung.TableName = "hilDienstleistungZert";
                    ds.Tables.Add(dtKonZertDienstLeistung);
                    ds.Tables.Add(GetHilfsDaten("KontrollvertragsStatus", true, false, StDeletedRow.Show));
                    // Creates one AND/OR criterion table per name, e.g. hilOrganKOGroupsUndOder
                    // and hilOrganBOWarengruppeUndOder, and merges them all into the metadata in
                    // one step.
                    ds.Merge(GetUndOderDaten(new string[]{ "SystemGruppe", "FreieGruppe", "Artikel", "KulturStamm", "Tierstamm", "Verantwortlichkeiten", "ProduktKat", "ProduktKat1", "ProduktKat2", "Lohnverarbeiter", "KontrolldatenSuche", "LohnVerarbeiter", "Facility", "KonCheck", "Zertifizierung", "ExSearchMemberShip", "ExSearchZertifikate", "Donor", "Kongress", "Spezialgebiet"

                        ,"OrganKOInspectionBody", "OrganZEInspectionBody", "OrganREInspectionBody", "OrganBOInspectionBody"
                        ,"OrganKOInspectionService", "OrganZEInspectionService", "OrganREInspectionService", "OrganBOInspectionService"
                        ,"OrganKOSpecialist", "OrganZESpecialist", "OrganRESpecialist", "OrganBOSpecialist"
                        ,"OrganKOLanguage", "OrganZELanguage", "OrganRELanguage", "OrganBOLanguage"
                        ,"OrganKOProductGroup", "OrganZEProductGroup", "OrganREProductGroup", "OrganBOProductGroup"
                        ,"OrganKOGroups", "OrganZEGroups", "OrganREGroups", "OrganBOGroups"
                        ,"OrganKOInspectionType", "OrganZEInspectionType", "OrganREInspectionType", "OrganBOInspectionType"
                        ,"OrganZEInspectionResult", "OrganREInspectionResult", "OrganBOInspectionResult"
                        ,"OrganZECountryCategory", "OrganRECountryCategory", "OrganBOCountryCategory"
                        ,"OrganKOWarengruppe", "OrganZEWarengruppe", "OrganBOWarengruppe"
                    }));

                    ds.Tables.Add(FillDatenTable("KonZertDienstLeistungZuFK_STAll"));

                    ds.Tables.Add(GetHilfsDatenLeer("ZertStatus", StDeletedRow.Show));
                    ds.Tables.Add(GetHilfsDatenLeer("MembershipDues", StDeletedRow.Hide));
                    ds.Tables.Add(GetHilfsDaten("MembershipCategory", StDeletedRow.Show));
                    ds.Tables.Add(GetHilfsDatenLeer("MembershipReceivingMethod", StDeletedRow.Show));
                    // The Membership data access object returns a table named Membership. It is
                    // renamed to the hil-prefixed form and gets a placeholder row like the other
                    // lookups.
                    IDataAccessObject dao = getDataAccessObject("Membership");
                    ds.Tables.Add(dao.GetDaten());
                    ds.Tables["Membership"].TableName = "hilMembership";
                    InsertRowForNothingSelected(ds.Tables["hilMembership"]);

                    ds.Tables.Add(GetHilfsDatenLeer("KDLAuswertungDatumsOperatoren", StDeletedRow.Show));

                    // Main groups for root "0". The row with PK_Gruppe 0, if present, is
                    // relabelled with LEER and code "-" so it works as the empty choice. If no
                    // such row exists, no placeholder is added.
                    IDataAccessObject dao1 = getDataAccessObject("PersonSucheHauptGruppen");
                    dt = dao1.GetDaten(new string[] { "0" });
                    dt.TableName = "hilGruppe";
                    DataRow[] foundRows = dt.Select("PK_Gruppe = 0");
                    if (foundRows.Length != 0) {
                        foundRows[0]["Gruppe"] = LEER;
                        foundRows[0]["Code"] = "-";
                    }
                    ds.Tables.Add(dt);

                    #region Verantwortlichkeit
                    // The loop starts at 1, so every column except the first is made nullable and
                    // writable. That lets the placeholder row carry only its key and the LEER
                    // label. Column 0 keeps its settings and must accept the LeerGuid value.
                    IDataAccessObject dao2 = getDataAccessObject("Verantwortlichkeit");
                    dt = dao2.GetDaten();
                    dt.TableName = "hilVerantwortlichkeitenArt";
                    DataRow newRow = dt.NewRow();
                    newRow["PK_Verantwortlichkeit"] = new Guid(LeerGuid);
                    for (int i = 1; i < dt.Columns.Count; i++) {
                        dt.Columns[i].AllowDBNull = true;
                        dt.Columns[i].ReadOnly = false;
                    }

                    newRow["Verantwortlich"] = LEER;
                    dt.Rows.InsertAt(newRow, 0);
                    ds.Tables.Add(dt);
                    #endregion

                    #region  KonZertDienstleistungZuMandant
                    // Placeholder client with key Guid.Empty and label LEER, inserted at position
                    // 0 so it appears first.
                    dt = GetAlleMandanten("Mandant", true);
                    newRow = dt.NewRow();
                    newRow["Mandant"] = LEER;
                    newRow["PK_Mandant"] = Guid.Empty;
                    dt.Rows.InsertAt(newRow, 0);
                    ds.Tables.Add(dt);
                    #endregion

                    ds.Tables.Add(GetHilfsDatenLeer("Lohnverarbeitungsschritt", StDeletedRow.Show));

                    // GetPersonSucheUnterGruppen writes into DsMeta, which at this point is ds
                    // itself. So the subgroup table for group "0" lands in the metadata being
                    // built, and the DsMeta assignment above must come first.
                    GetPersonSucheUnterGruppen("0");

                    #region KategorisierungAddOn
                    ds.Tables.Add(GetHilfsDatenLeer("Event", StDeletedRow.Show));
                    ds.Tables.Add(GetHilfsDatenLeer("Raum", StDeletedRow.Show));
                    ds.Tables.Add(GetHilfsDatenLeer("Veranstaltungsart", StDeletedRow.Show));
                    ds.Tables.Add(GetHilfsDatenLeer("Sprecher", StDeletedRow.Show));
                    ds.Tables.Add(GetHilfsDatenLeer("Kongressplanungsstatus", StDeletedRow.Show));
                    ds.Tables.Add(GetHilfsDatenLeer("KongressSprachart", StDeletedRow.Show));
                    ds.Tables.Add(GetHilfsDatenLeer("Vortragsstatus", StDeletedRow.Show));
                    ds.Tables.Add(GetAlleSprachen("Sprachen", true));
                    ds.Tables.Add(GetHilfsDatenLeer("KategorisierungNotizen", StDeletedRow.Show));
                    ds.Tables.Add(GetHilfsDatenLeer("NotizStatus", StDeletedRow.Show));

                    #region KontrollStelle Suche
                    // The three-value ItemArray fills the first three columns in order. The first
                    // two must accept a Guid and the third the LEER text; any further columns take
                    // their defaults.
                    var tblKontrollStelle = GetAlleKontrollstellen("KontrollStelle");
                    var kontrollStelleRow = tblKontrollStelle.NewRow();
                    kontrollStelleRow.ItemArray = new object[] { System.Guid.Empty, System.Guid.Empty, LEER };
                    tblKontrollStelle.Rows.InsertAt(kontrollStelleRow, 0);
                    ds.Tables.Add(tblKontrollStelle);
                    #endregion KontrollStelle Suche

                    #endregion KategorisierungAddOn

                    #region Dienstleistung meta
                    // A copy of hilDienstleistungZert under the name KonZertDienstleistungenZert,
                    // whose default view GetKDLZuKST narrows to the services of one inspection
                    // body.
                    dt = dtKonZertDienstLeistung.Copy();
                    dt.TableName = "KonZertDienstleistungenZert";
                    ds.Tables.Add(dt);

                    // Document list for this form key with a placeholder row; GetDocumentsZuKDL
                    // later sets this table's default view filter.
                    var dt3 = GetAlleDokumente(DocumentManagerBase.FilemanagerFormKey.KonzertTabMittellung);
                    InsertRowForNothingSelected(dt3);
                    dt3.TableName = "hilKonZertDienstleistungenZertDocument";
                    ds.Tables.Add(dt3);
                    #endregion Dienstleistung meta

                    #region Kontrollstelle KDL Suche
                    // The loaded table is named KontrollStelleZuKonZertDienstleistung and is
                    // renamed to the hil-prefixed form. GetKDLZuKST selects from it and merges
                    // more rows into it when an inspection body has none yet.
                    IDataAccessObject daoKSTKDL = getDataAccessObject("KontrollStelleZuKonZertDienstleistung");
                    ds.Tables.Add(daoKSTKDL.GetDaten());
                    ds.Tables["KontrollStelleZuKonZertDienstleistung"].TableName = "hilKontrollStelleZuKonZertDienstleistung";
                    #endregion Kontrollstelle KDL Suche

                    #region Rechnungssuche

                    #region Rechnungsvorlagen
                    // Invoice template lookup, loaded with an empty string and a null as its two
                    // parameters and named hilVorlageRechnungsSuche by the GetDaten overload.
                    IDataAccessObject dao3 = getDataAccessObject("VorlageRechnungsSuche");
                    DataTable dt4 = dao3.GetDaten(new string[] { "", null }, "hilVorlageRechnungsSuche");
                    InsertRowForNothingSelected(dt4);
                    ds.Tables.Add(dt4);
                    #endregion Rechnungsvorlagen

                    #endregion Rechnungssuche

                    #region Tab Kontrolle/Zertifizierung
                    // The base table is renamed with suffix KO, then copied for ZE, RE and BO.
                    // CopyTable finds the KO table in DsMeta because ds is DsMeta here.
                    // AusbildungsArt and AusbildungsStatus below follow the same pattern.
                    ds.Tables.Add(GetHilfsDatenLeer("NegativerKontrollgrund", StDeletedRow.Show));
                    ds.Tables["hilNegativerKontrollgrund"].TableName = "hilNegativerKontrollgrundKO";
                    ds.Tables.Add(CopyTable("hilNegativerKontrollgrundKO", "hilNegativerKontrollgrundZE"));
                    ds.Tables.Add(CopyTable("hilNegativerKontrollgrundKO", "hilNegativerKontrollgrundRE"));
                    ds.Tables.Add(CopyTable("hilNegativerKontrollgrundKO", "hilNegativerKontrollgrundBO"));

                    ds.Tables.Add(GetHilfsDaten("AusbildungsArt", StDeletedRow.Show));
                    // "+=" appends to the current name, so hilAusbildungsArt becomes
                    // hilAusbildungsArtKO before the three copies are taken from it.
                    ds.Tables["hilAusbildungsArt"].TableName += "KO";
                    ds.Tables.Add(CopyTable("hilAusbildungsArtKO", "hilAusbildungsArtZE"));
                    ds.Tables.Add(CopyTable("hilAusbildungsArtKO", "hilAusbildungsArtRE"));
                    ds.Tables.Add(CopyTable("hilAusbildungsArtKO", "hilAusbildungsArtBO"));

                    ds.Tables.Add(GetHilfsDaten("AusbildungsStatus", StDeletedRow.Show));
                    ds.Tables["hilAusbildungsStatus"].TableName += "KO";
                    ds.Tables.Add(CopyTable("hilAusbildungsStatusKO", "hilAusbildungsStatusZE"));
                    ds.Tables.Add(CopyTable("hilAusbildungsStatusKO", "hilAusbildungsStatusRE"));
                    ds.Tables.Add(CopyTable("hilAusbildungsStatusKO", "hilAusbildungsStatusBO"));
                    #endregion Tab Kontrolle/Zertifizierung

                    //ExSearch

                    LocObjectStore["ExSearchOrganKOGeneralData"].MergeTranslation(LocObjectStore["Kontrollor"], true);
                    LocObjectStore["ExSearchOrganZEGeneralData"].MergeTranslation(LocObjectStore["Zertifizierer"], true);
                    LocObjectStore["ExSearchOrganREGeneralData"].MergeTranslation(LocObjectStore["Reviewer"], true);
                    LocObjectStore["ExSearchOrganBOGeneralData"].MergeTranslation(LocObjectStore["BackOffice"], true);

                    // Each ExSearch organ localisation key is combined, via MergeTranslation with
                    // true, with an existing key.
                    LocObjectStore["ExSearchOrganAuditTime"].MergeTranslation(LocObjectStore["KontrollZeitZuOrgan"], true);

                    LocObjectStore["ExSearchOrganClientConflictList"].MergeTranslation(LocObjectStore["NegListePersonZuOrgan"], true);

                    LocObjectStore["ExSearchOrganTraining"].MergeTranslation(LocObjectStore["Ausbildung"], true);

                    LocObjectStore["ExSearchOrganPreferredAreaLaender"].MergeTranslation(LocObjectStore["GebietBevorzugt"], true);
                    LocObjectStore["ExSearchOrganRestrictedAreaLaender"].MergeTranslation(LocObjectStore["GebietEingeschraenkt"], true);
                    LocObjectStore["ExSearchOrganArea"].MergeTranslation(LocObjectStore["GebietBevorzugt"], true);

                    // The four InspectionBody keys here and the five InspectionService keys below
                    // each draw on one shared source key.
                    LocObjectStore["ExSearchOrganKOInspectionBody"].MergeTranslation(LocObjectStore["KontrollStelleZuOrgan"], true);
                    LocObjectStore["ExSearchOrganREInspectionBody"].MergeTranslation(LocObjectStore["KontrollStelleZuOrgan"], true);
                    LocObjectStore["ExSearchOrganZEInspectionBody"].MergeTranslation(LocObjectStore["KontrollStelleZuOrgan"], true);
                    LocObjectStore["ExSearchOrganBOInspectionBody"].MergeTranslation(LocObjectStore["KontrollStelleZuOrgan"], true);

                    LocObjectStore["ExSearchOrganInspectionService"].MergeTranslation(LocObjectStore["KonZertDienstleistungZuOrgan"], true);
                    LocObjectStore["ExSearchOrganKOInspectionService"].MergeTranslation(LocObjectStore["KonZertDienstleistungZuOrgan"], true);
                    LocObjectStore["ExSearchOrganREInspectionService"].MergeTranslation(LocObjectStore["KonZertDienstleistungZuOrgan"], true);
                    LocObjectStore["ExSearchOrganZEInspectionService"].MergeTranslation(LocObjectStore["KonZertDienstleistungZuOrgan"], true);
                    LocObjectStore["ExSearchOrganBOInspectionService"].MergeTranslation(LocObjectStore["KonZertDienstleistungZuOrgan"], true);

                    // Spezialgebiet becomes ExSearchOrganKOSpecialist. The JaNein column is
                    // inserted before the copies are made, so the ZE, RE and BO tables carry it as
                    // well.
                    ds.Tables.Add(GetHilfsDaten("Spezialgebiet", StDeletedRow.Show));
                    ds.Tables["hilSpezialgebiet"].TableName = "ExSearchOrganKOSpecialist";
                    InsertCheckedColumn(ds.Tables["ExSearchOrganKOSpecialist"], "JaNein", 1);
                    ds.Tables.Add(CopyTable("ExSearchOrganKOSpecialist", "ExSearchOrganZESpecialist"));
                    ds.Tables.Add(CopyTable("ExSearchOrganKOSpecialist", "ExSearchOrganRESpecialist"));
                    ds.Tables.Add(CopyTable("ExSearchOrganKOSpecialist", "ExSearchOrganBOSpecialist"));

                    // Builds verarbeiterPKs from GetVerarbeiterPKs. Convert.ToInt32 throws if an
                    // FK_Gruppe value is DBNull or not numeric.
                    IDataAccessObject dao4 = getDataAccessObject("GetVerarbeiterPKs");
                    DataTable dt5 = dao4.GetDaten();
                    verarbeiterPKs = dt5.Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r["FK_Gruppe"])).ToList();
                    

                }

            // Runs on every path, web and desktop alike, after the branch-specific tables.
            ds.Tables.Add(GetMandanten("MandantSelect"));

            ds.Tables.Add(GetHilfsDaten("WordTemplateContentType", StDeletedRow.Show));
        }

        /// <summary>
        /// Looks for the source in DsMeta first, then in DsDaten. If neither holds it, the DsDaten
        /// indexer yields null and Copy throws a NullReferenceException. Copy takes schema, rows
        /// and primary key, so e.g. CopyTable("hilAusbildungsArtKO", "hilAusbildungsArtZE") gives
        /// an independent twin that the caller still has to add.
        /// </summary>
        private DataTable CopyTable(string sourceTable, string newTable) {
            DataTable dt;
            if (DsMeta.Tables.Contains(sourceTable)) {
                dt = DsMeta.Tables[sourceTable].Copy();
            } else {
                dt = DsDaten.Tables[sourceTable].Copy();
            }
            dt.TableName = newTable;
            return dt;
        }

        /// <summary>
        /// Daten-Tabelle für PersonSuche
        /// </summary>
        public System.Data.DataTable DtPersonSuche {
            get {
                // Returns null until GetDaten or GetPersonSucheEx has put the PersonSuche table
                // into DsDaten. The getters below are null in the same way unless GetDaten took
                // the extended-search path.
                return DsDaten.Tables[PersonSuche._PersonSuche];
            }
        }

        /// <summary>
        /// Daten-Tabelle für ErweiterteSucheSystemGruppe
        /// </summary>
        public System.Data.DataTable DtSystemGruppe {
            get {
                return DsDaten.Tables["ErweiterteSucheSystemGruppe"];
            }
        }

        /// <summary>
        /// Daten-Tabelle für ErweiterteSucheFreieGruppe
        /// </summary>
        public System.Data.DataTable DtFreieGruppe {
            get {
                return DsDaten.Tables["ErweiterteSucheFreieGruppe"];
            }
        }

        /// <summary>
        /// Daten-Tabelle für ErweiterteSucheKulturStamm
        /// </summary>
        public System.Data.DataTable DtKulturStamm {
            get {
                return DsDaten.Tables["ErweiterteSucheKulturStamm"];
            }
        }

        /// <summary>
        /// Daten-Tabelle für ErweiterteSucheTierstamm
        /// </summary>
        public System.Data.DataTable DtTierstamm {
            get {
                return DsDaten.Tables["ErweiterteSucheTierstamm"];
            }
        }

        /// <summary>
        /// Daten-Tabelle für ErweiterteSucheVerantwortlichkeiten
        /// </summary>
        public System.Data.DataTable DtVerantwortlichkeiten {
            get {
                return DsDaten.Tables["ErweiterteSucheVerantwortlichkeiten"];
            }
        }

        /// <summary>
        /// Daten-Tabelle für ErweiterteSucheProdukte
        /// </summary>
        public System.Data.DataTable DtProdukte {
            get {
                return DsDaten.Tables["ErweiterteSucheProdukte"];
            }
        }

        /// <summary>
        /// Daten-Tabelle für ErweiterteSucheLohnVerarbeiter
        /// </summary>
        public System.Data.DataTable DtLohnVerarbeiter {
            get {
                return DsDaten.Tables["ErweiterteSucheLohnVerarbeiter"];
            }
        }

        /// <summary>
        /// Daten-Tabelle für Artikel
        /// </summary>
        public System.Data.DataTable DtArtikel {
            get {
                return DsDaten.Tables["Artikel"];
            }
        }

        /// <summary>
        /// Daten-Tabelle für KontrolldatenSuche
        /// </summary>
        public System.Data.DataTable DtKontrolldatenSuche {
            get {
                return DsDaten.Tables["KontrolldatenSuche"];
            }
        }

        /// <summary>
        /// Daten-Tabelle für PersonSucheExtended
        /// </summary>
        public System.Data.DataTable DtPersonSucheExtended {
            get {
                // CreatePersonSucheExtended uses this getter to decide whether to reuse the
                // existing table or build a new one.
                return DsDaten.Tables["PersonSucheExtended"];
            }
        }

        /// <summary>
        /// Daten-Tabelle für ErweiterteSucheFacility
        /// </summary>
        public System.Data.DataTable DtErweiterteSucheFacility {
            get {
                return DsDaten.Tables["ErweiterteSucheFacility"];
            }
        }

        /// <param name="param">Array muss übergeben werden</param>
        public void GetDaten(string[] param) {
            // Defaults match the long GetDaten overload, so a short array gives the same search as
            // calling that overload without those arguments.
            string filtertext = null;
            string fk_gruppe = "0";
            string delFlag = "false";
            string all = "false";
            string selMandant = "-1";
            string rekursiv = "false";
            string pagekey = null;
            string aktiv = "2";

            string fk_PersonRelated = null;
            string checkCustomer = "false";

            // param[0] and param[1] are read without a length check, so the array needs at least
            // two elements. An empty filter text becomes null and a null group stays "0". Index 5
            // maps to selMandant and indices 6 to 10 to rekursiv, pagekey, aktiv, fk_PersonRelated
            // and checkCustomer; e.g. an array of length 3 sets only filtertext, fk_gruppe and
            // delFlag.
            if (param[0] != "")
                filtertext = param[0];

            if (param[1] != null)
                fk_gruppe = param[1];

            if (param.Length > 2)
                delFlag = param[2];

            if (param.Length > 3)
                all = param[3];

            if (param.Length > 5)
                selMandant = param[5];

            if (param.Length > 6)
                rekursiv = param[6];

            if (param.Length > 7)
                pagekey = param[7];

            if (param.Length > 8)
                aktiv = param[8];

            if (param.Length > 9)
                fk_PersonRelated = param[9];

            if (param.Length > 10)
                checkCustomer = param[10];

            // The slot for pageKey receives null, so calls through this overload never take the
            // MSCKontaktPersonSuche branch or the CO2VerarbeiterSuche step.
            GetDaten(filtertext, fk_gruppe, delFlag, all, selMandant, rekursiv,
                pagekey, aktiv, null, null, fk_PersonRelated, checkCustomer);
        }

        public void GetDaten(string filtertext = null, string fk_gruppe = "0", string delFlag = "false", string all = "false", string selMandant = "-1", string rekursiv = "false", string pagekey = null, string aktiv = "2", string pageKey = null, string fk_PersonRelated = null, string JobID = null, string checkCustomer = "false") {
            // Clear empties the rows of every table in DsDaten but keeps the tables and their
            // schemas. makeSureTableExists below therefore finds existing tables on later calls,
            // and old hits do not mix with new ones.
            DsDaten.Clear();
            DataTable dt;
            // pageKey only picks the branch, while pagekey goes into the search itself; a key
            // containing MSCKontaktPersonSuche loads related persons into a table named
            // PersonSuche.
            if (pageKey != null && pageKey.Contains("MSCKontaktPersonSuche")) {
                dt = addDsTable("PersonSucheFSCRelated", _PersonSuche, !ApplicationSettings.IsWebApp, filtertext, fk_gruppe, pagekey, fk_PersonRelated);
            } else {
                // The standard search fills DsDaten's PersonSuche table, which dt then points at.
                GetPersonenPA(filtertext, fk_gruppe, delFlag, all, selMandant, rekursiv, pagekey, aktiv, null, JobID, checkCustomer);
                dt = DsDaten.Tables[_PersonSuche];
            }


            if (ApplicationSettings.IsWebApp) {
                // On the web, the CO2 processor search replaces dt with the subset of hits that
                // checkCO2Verarbeitersuche keeps.
                if (!string.IsNullOrEmpty(pageKey) && pageKey.Contains("CO2VerarbeiterSuche")) dt = checkCO2Verarbeitersuche();
                //Use a new checked Property instead of Sp_Checket that is also used for other purposes...
                if (!dt.Columns.Contains("Checked")) {
                    // Adds a Checked column with default false only when it is missing, so
                    // repeated calls do not throw on a duplicate column.
                    DataColumn dc = new DataColumn("Checked", typeof(Boolean));
                    dc.DefaultValue = false;
                    dt.Columns.Add(dc);
                }
            } else if (showExSearch) {
                // One column layout serves both group filter tables, keyed by PK_Gruppe; each
                // table gets its own columns from the same descriptors.
                DataColumnDescriptor[] groupDescriptor = new DataColumnDescriptor[] { new DataColumnDescriptor("PK_Gruppe", typeof(int)), new DataColumnDescriptor("Gruppe", typeof(string)), new DataColumnDescriptor("GruppeArt", typeof(string)), new DataColumnDescriptor("SucheRekursiv", typeof(bool)), new DataColumnDescriptor("Ausschliessen", typeof(bool)) };
                DataTableDescriptor.makeSureTableExists(DsDaten, "ErweiterteSucheSystemGruppe", "PK_Gruppe", groupDescriptor);
                DataTableDescriptor.makeSureTableExists(DsDaten, "ErweiterteSucheFreieGruppe", "PK_Gruppe", groupDescriptor);
                
                // Each filter input table is created only if missing, with a primary key and
                // per-column defaults. Here a new row starts with LEER codes, Guid.Empty keys and
                // an area range of 0 to 999999999.
                DataTableDescriptor.makeSureTableExists(DsDaten, "ErweiterteSucheKulturStamm", "PK",
                        new DataColumnDescriptor("PK", typeof(Guid)),
                        new DataColumnDescriptor("Code", typeof(string), LEER), 
                        new DataColumnDescriptor("FK_Kultur", typeof(Guid), Guid.Empty),
                        new DataColumnDescriptor("CodeSorte", typeof(string), LEER),
                        new DataColumnDescriptor("FK_Sorte", typeof(Guid), Guid.Empty),
                        new DataColumnDescriptor("Sorte", typeof(string), LEER),
                        new DataColumnDescriptor("FlaecheMin", typeof(int), 0),
                        new DataColumnDescriptor("FlaecheMax", typeof(int), 999999999));

                DataTableDescriptor.makeSureTableExists(DsDaten, "ErweiterteSucheTierstamm", "PK",
                        new DataColumnDescriptor("PK", typeof(Guid)),
                        new DataColumnDescriptor("Code", typeof(string), LEER),
                        new DataColumnDescriptor("FK_Tier", typeof(Guid), Guid.Empty),
                        new DataColumnDescriptor("StueckMin", typeof(int), 0),
                        new DataColumnDescriptor("StueckMax", typeof(int), 999999999));

                DataTableDescriptor.makeSureTableExists(DsDaten, "ErweiterteSucheVerantwortlichkeiten", "PK",
                        new DataColumnDescriptor("PK", typeof(Guid)),
                        new DataColumnDescriptor("FK_Verantwortlichkeit", typeof(Guid), Guid.Empty),
                        new DataColumnDescriptor("FK_Mitarbeiter", typeof(Guid), Guid.Empty),
                        new DataColumnDescriptor("Mitarbeiter", typeof(string), LEER));

                DataTableDescriptor.makeSureTableExists(DsDaten, "ErweiterteSucheProdukte", "PK",
                        new DataColumnDescriptor("PK", typeof(Guid)),
                        new DataColumnDescriptor("CodeZertGruppe", typeof(string), LEER),
                        new DataColumnDescriptor("FK_ZertGruppe", typeof(Guid), Guid.Empty),
                        new DataColumnDescriptor("BezeichnungZertGruppe", typeof(string), LEER),
                        new DataColumnDescriptor("CodeProduktKategorie", typeof(string), LEER),
                        new DataColumnDescriptor("FK_ProduktKategorie", typeof(Guid), Guid.Empty),
                        new DataColumnDescriptor("BezeichnungProduktKategorie", typeof(string), LEER),
                        new DataColumnDescriptor("CodeSachBezeichnung", typeof(string), LEER),
                        new DataColumnDescriptor("FK_SachBezeichnung", typeof(Guid), Guid.Empty),
                        new DataColumnDescriptor("BezeichnungSachBezeichnung", typeof(string), LEER));

                // Billing-flag filter: new rows start with empty season and template keys, status
                // 0 and an empty note.
                DataTableDescriptor.makeSureTableExists(DsDaten, "ErweiterteSucheVerrechnungskennzeichen", "PK_VerrechnungskennzeichenSuche",
                    new DataColumnDescriptor("PK_VerrechnungskennzeichenSuche", typeof(System.Guid)),
                    new DataColumnDescriptor("FK_KonzertSaison", typeof(System.Guid), System.Guid.Empty),
                    new DataColumnDescriptor("FK_Rechnungsvorlage", typeof(System.Guid), System.Guid.Empty),
                    new DataColumnDescriptor("FK_Verrechnungsstatus", typeof(int), 0),
                    new DataColumnDescriptor("Anmerkung", typeof(string), ""));

                DataTableDescriptor.makeSureTableExists(DsDaten, "ErweiterteSucheLohnVerarbeiter", "PK",
                        new DataColumnDescriptor("PK", typeof(Guid)),
                        new DataColumnDescriptor("Code", typeof(string), LEER),
                        new DataColumnDescriptor("FK_Schritt", typeof(int), 0),
                        new DataColumnDescriptor("FK_LohnVerarbeiter", typeof(Guid), Guid.Empty),
                        new DataColumnDescriptor("LohnVerarbeiter", typeof(string), LEER));
                
                // Article and control-data filters have no default values, so their unset columns
                // start as DBNull.
                DataTableDescriptor.makeSureTableExists(DsDaten, "Artikel", "PK_Artikel",
                        new DataColumnDescriptor("PK_Artikel", typeof(Guid)),
                        new DataColumnDescriptor("Nummer", typeof(string)),
						new DataColumnDescriptor("ArtikelSprache", typeof(string)),
                        new DataColumnDescriptor("Beschreibung", typeof(string)));

                DataTableDescriptor.makeSureTableExists(DsDaten, "KontrolldatenSuche", "PK_KonZertDienstleistung",
                        new DataColumnDescriptor("PK_KonZertDienstleistung", typeof(Guid)),
                        new DataColumnDescriptor("FK_Status", typeof(int), 0),
                        new DataColumnDescriptor("FK_Kontrollstelle", typeof(Guid)),
                        new DataColumnDescriptor("KontrollstelleName", typeof(string)),
                        new DataColumnDescriptor("KontrollvertragAm", typeof(System.DateTime)),
                        new DataColumnDescriptor("InaktivAm", typeof(System.DateTime)),
                        new DataColumnDescriptor("DienstleistungAm", typeof(System.DateTime)),
                        new DataColumnDescriptor("UnunterbrochenKundeAm", typeof(System.DateTime))
                        );

                DataTableDescriptor.makeSureTableExists(DsDaten, "ErweiterteSucheFacility", "PK",
                        new DataColumnDescriptor("PK", typeof(Guid)),
                        new DataColumnDescriptor("FK_Person", typeof(Guid), Guid.Empty),
                        new DataColumnDescriptor("Person", typeof(string), LEER));

                DataTableDescriptor.makeSureTableExists(DsDaten, "ErweiterteSucheZertifizierung", "PK",
                        new DataColumnDescriptor("PK", typeof(Guid)),
                        new DataColumnDescriptor("FK_KonZertDienstleistung", typeof(Guid), Guid.Empty),
                        new DataColumnDescriptor("FK_Status", typeof(int), 0));
                
                // Each new row gets its own PK_ZertSuche through RegisterAutoSetPK below.
                DataTableDescriptor.makeSureTableExists(DsDaten, "ExSearchZertifikateFilter", "PK_ZertSuche",
                    new DataColumnDescriptor("PK_ZertSuche", typeof(System.Guid)),
                    new DataColumnDescriptor("FilterActive", typeof(Boolean), true),
                    new DataColumnDescriptor("Including", typeof(Boolean), true),
                    new DataColumnDescriptor("Filtername", typeof(string)));

                DataTableDescriptor.makeSureTableExists(DsDaten, "ErweiterteSucheMemberShip", "PK",
                        new DataColumnDescriptor("PK", typeof(Guid)),
                        new DataColumnDescriptor("FK_MemberShip", typeof(Guid)),
                        new DataColumnDescriptor("FK_STDues", typeof(int), 0),
                        new DataColumnDescriptor("OnlyActive", typeof(bool)),
                        new DataColumnDescriptor("PriceDuesOperator", typeof(int)),
                        new DataColumnDescriptor("PriceDues", typeof(float)),
                        new DataColumnDescriptor("FK_STReceivingMethod", typeof(int), 0),
                        new DataColumnDescriptor("MemberSinceVonOperator", typeof(int)),
                        new DataColumnDescriptor("MemberSinceVon", typeof(DateTime)),
                        new DataColumnDescriptor("MemberSinceBisOperator", typeof(int)),
                        new DataColumnDescriptor("MemberSinceBis", typeof(DateTime)),
                        new DataColumnDescriptor("StartDateVonOperator", typeof(int)),
                        new DataColumnDescriptor("StartDateVon", typeof(DateTime)),
                        new DataColumnDescriptor("StartDateBisOperator", typeof(int)),
                        new DataColumnDescriptor("StartDateBis", typeof(DateTime)),
                        new DataColumnDescriptor("RenewalDateVonOperator", typeof(int)),
                        new DataColumnDescriptor("RenewalDateVon", typeof(DateTime)),
                        new DataColumnDescriptor("RenewalDateBisOperator", typeof(int)),
                        new DataColumnDescriptor("RenewalDateBis", typeof(DateTime)),
                        new DataColumnDescriptor("SubscriptionDateVonOperator", typeof(int)),
                        new DataColumnDescriptor("SubscriptionDateVon", typeof(DateTime)),
                        new DataColumnDescriptor("SubscriptionDateBisOperator", typeof(int)),
                        new DataColumnDescriptor("SubscriptionDateBis", typeof(DateTime)));

                // Set after table creation, so it applies to new rows even when the table already
                // existed from an earlier call.
                DsDaten.Tables["ErweiterteSucheMemberShip"].Columns["OnlyActive"].DefaultValue = true;


                DataTableDescriptor.makeSureTableExists(DsDaten, "ErweiterteSucheMemberShipCategories", "PK",
                    new DataColumnDescriptor("PK", typeof(Guid)),
                    new DataColumnDescriptor("FK", typeof(Guid)),
                    new DataColumnDescriptor("Selected", typeof(bool)),
                    new DataColumnDescriptor("FK_MemberShipCategory", typeof(int), 0),
                    new DataColumnDescriptor("MemberShipCategory", typeof(string)));

                // DBNull defaults leave each certificate criterion unset, rather than false, until
                // the user fills it in.
                DataTableDescriptor.makeSureTableExists(DsDaten, "ExSearchZertifikate", "PK",
                    new DataColumnDescriptor("PK", typeof(Guid)),
                    new DataColumnDescriptor("Saison", typeof(Guid), Guid.Empty),
                    new DataColumnDescriptor("Kontrollstelle", typeof(Guid), Guid.Empty),
                    new DataColumnDescriptor("Dienstleistung", typeof(Guid), Guid.Empty),
                    new DataColumnDescriptor("Dokumentvorlage", typeof(Guid), Guid.Empty),
                    new DataColumnDescriptor("FilterFertig", typeof(bool), DBNull.Value),
                    new DataColumnDescriptor("FilterAktiv", typeof(bool), DBNull.Value),
                    new DataColumnDescriptor("FilterDeaktiviert", typeof(bool), DBNull.Value),
                    new DataColumnDescriptor("GueltigVon", typeof(DateTime), DBNull.Value),
                    new DataColumnDescriptor("GueltigBis", typeof(DateTime), DBNull.Value),
                    new DataColumnDescriptor("Betreff", typeof(string), DBNull.Value),
                    new DataColumnDescriptor("AusstellungVon", typeof(DateTime), DBNull.Value),
                    new DataColumnDescriptor("AusstellungBis", typeof(DateTime), DBNull.Value),
                    new DataColumnDescriptor("ManuellesZertifikat", typeof(bool), DBNull.Value),
                    new DataColumnDescriptor("OriginalGedruckt", typeof(bool), DBNull.Value),
                    new DataColumnDescriptor("DuplikatGedruckt", typeof(bool), DBNull.Value),
                    new DataColumnDescriptor("DuplikatErstellt", typeof(bool), DBNull.Value),
                    new DataColumnDescriptor("ReportErstellt", typeof(bool), DBNull.Value),
                    new DataColumnDescriptor("WebErstellt", typeof(bool), DBNull.Value)
                    );

                #region Extended Search
                // Merges the extended result table, which CreatePersonSucheExtended reuses if it
                // already exists or builds from the PersonSuche schema.
                DsDaten.Merge(CreatePersonSucheExtended());
                

                // Only these two tables are registered here, so only their new rows get keys set
                // automatically.
                RegisterAutoSetPK(DsDaten.Tables["ErweiterteSucheMemberShip"]);
                RegisterAutoSetPK(DsDaten.Tables["ExSearchZertifikateFilter"]);

                // Anteil Produkt
                if (DsMeta != null) {
                    DsDaten.Merge(DsMeta.Tables["hilAnteilProdukt"]);

                    foreach (DataRow r in DsDaten.Tables["hilAnteilProdukt"].Rows)
                        r["Selected"] = false;
                }

                // Nummern-Check
                addDsTable("TempCheckNumbers", "ErweiterteSucheNummernCheck", !ApplicationSettings.IsWebApp, string.Empty, string.Empty);

                //FacilityZuPersonZuActivity
                addDsTable("FacilityZuPersonZuActivity", new string[2]);

                //FacilityZuPersonZuType
                addDsTable("FacilityZuPersonZuType", new string[1]);

                // KonCheck
                addDsTable("ErweiterteSucheKonCheck", new string[] { "" });

                //Kongressplanung
                addDsTable("ExSearchKongressplanungThemenkategorie");

                //MSC Spezialgebiet
                addDsTable("ExSearchSpezialgebiete");

                #region Organisation AreaLaender
                // The preferred-area table is loaded once and copied as the restricted-area table,
                // so both start with the same rows and schema.
                addDsTable("ExSearchAreaLaender", "ExSearchOrganPreferredAreaLaender", true);
                DsDaten.Tables.Add(CopyTable("ExSearchOrganPreferredAreaLaender", "ExSearchOrganRestrictedAreaLaender"));
                #endregion AreaLaender

                #region Organisation InspectionBody
                // Loaded under a neutral name, renamed KO, then copied for ZE, RE and BO.
                // CopyTable checks DsMeta first, so a metadata table of the same name would be
                // copied instead.
                addDsTable("ExSearchOrganInspectionBody");
                DsDaten.Tables["ExSearchOrganInspectionBody"].TableName = "ExSearchOrganKOInspectionBody";
                DsDaten.Tables.Add(CopyTable("ExSearchOrganKOInspectionBody", "ExSearchOrganZEInspectionBody"));
                DsDaten.Tables.Add(CopyTable("ExSearchOrganKOInspectionBody", "ExSearchOrganREInspectionBody"));
                DsDaten.Tables.Add(CopyTable("ExSearchOrganKOInspectionBody", "ExSearchOrganBOInspectionBody"));
                #endregion InspectionBody

                #region Organisation Service
                // The service list gets its JaNein values set through UpdateColumnValue, and
                // Bezeichnung is renamed to Name. Disposing tbl at the end does not touch the
                // tables made from its view, since ToTable builds independent copies.
                using (var tbl = GetAlleKonZertDienstleistungen("ExSearchOrganInspectionService")) {
                    UpdateColumnValue(tbl, "JaNein", false, true);
                    tbl.Columns["Bezeichnung"].ColumnName = "Name";

                    //KO without SelfAssessment Services
                    tbl.DefaultView.RowFilter = $"SelfAssessment = 0";
                    // Rows made by ToTable start in the Added state. AcceptChanges marks them
                    // unchanged, so later change tracking shows only the user's edits.
                    addDsTable(tbl.DefaultView.ToTable("ExSearchOrganInspectionService"));
                    DsDaten.Tables["ExSearchOrganInspectionService"].AcceptChanges();
                    addDsTable(tbl.DefaultView.ToTable("ExSearchOrganZEInspectionService"));
                    DsDaten.Tables["ExSearchOrganZEInspectionService"].AcceptChanges();
                    addDsTable(tbl.DefaultView.ToTable("ExSearchOrganBOInspectionService"));
                    DsDaten.Tables["ExSearchOrganBOInspectionService"].AcceptChanges();
                    //RE only SelfAssessment Services 
                    tbl.DefaultView.RowFilter = $"SelfAssessment = 1";
                    addDsTable(tbl.DefaultView.ToTable("ExSearchOrganREInspectionService"));
                    DsDaten.Tables["ExSearchOrganREInspectionService"].AcceptChanges();
                }
                // Renamed only after the ZE, BO and RE tables were taken from the view, so the KO
                // table ends up with the same naming scheme as the others.
                DsDaten.Tables["ExSearchOrganInspectionService"].TableName = "ExSearchOrganKOInspectionService";
                #endregion

                #region Organisation Language
                addDsTable("ExSearchOrganLanguage");
                // The primary key is set on the pk column before copying; Copy keeps it, so all
                // four language tables are keyed the same way.
                DsDaten.Tables["ExSearchOrganLanguage"].PrimaryKey = new DataColumn[] { DsDaten.Tables["ExSearchOrganLanguage"].Columns["pk"] };
                DsDaten.Tables["ExSearchOrganLanguage"].TableName = "ExSearchOrganKOLanguage";
                DsDaten.Tables.Add(CopyTable("ExSearchOrganKOLanguage", "ExSearchOrganZELanguage"));
                DsDaten.Tables.Add(CopyTable("ExSearchOrganKOLanguage", "ExSearchOrganRELanguage"));
                DsDaten.Tables.Add(CopyTable("ExSearchOrganKOLanguage", "ExSearchOrganBOLanguage"));
                #endregion Language

                #region Organisation ProductGroup
                addDsTable("ExSearchOrganProductGroup");
                DsDaten.Tables["ExSearchOrganProductGroup"].TableName = "ExSearchOrganKOProductGroup";
                DsDaten.Tables.Add(CopyTable("ExSearchOrganKOProductGroup", "ExSearchOrganZEProductGroup"));
                DsDaten.Tables.Add(CopyTable("ExSearchOrganKOProductGroup", "ExSearchOrganREProductGroup"));
                DsDaten.Tables.Add(CopyTable("ExSearchOrganKOProductGroup", "ExSearchOrganBOProductGroup"));
                #endregion ProductGroup

                #region Organisation Groups
                addDsTable("ExSearchOrganGroups");
                DsDaten.Tables["ExSearchOrganGroups"].TableName = "ExSearchOrganKOGroups";
                DsDaten.Tables.Add(CopyTable("ExSearchOrganKOGroups", "ExSearchOrganZEGroups"));
                DsDaten.Tables.Add(CopyTable("ExSearchOrganKOGroups", "ExSearchOrganREGroups"));
                DsDaten.Tables.Add(CopyTable("ExSearchOrganKOGroups", "ExSearchOrganBOGroups"));
                #endregion

                #region Organisation InspectionType
                // GetAlleKontrollArten names its result with the hil prefix, which is why the
                // JaNein column and the rename address hilExSearchOrganInspectionType.
                DsDaten.Tables.Add(GetAlleKontrollArten("ExSearchOrganInspectionType", false));
                InsertCheckedColumn(DsDaten.Tables["hilExSearchOrganInspectionType"], "JaNein");
                DsDaten.Tables["hilExSearchOrganInspectionType"].TableName = "ExSearchOrganKOInspectionType";
                DsDaten.Tables.Add(CopyTable("ExSearchOrganKOInspectionType", "ExSearchOrganZEInspectionType"));
                DsDaten.Tables.Add(CopyTable("ExSearchOrganKOInspectionType", "ExSearchOrganREInspectionType"));
                DsDaten.Tables.Add(CopyTable("ExSearchOrganKOInspectionType", "ExSearchOrganBOInspectionType"));
                #endregion

                #region Organisation InspectionResult
                DsDaten.Tables.Add(GetHilfsDaten("Kontrollergebnis", StDeletedRow.Show));
                InsertCheckedColumn(DsDaten.Tables["hilKontrollergebnis"], "JaNein");
                DsDaten.Tables["hilKontrollergebnis"].TableName = "ExSearchOrganKOInspectionResult";
                DsDaten.Tables.Add(CopyTable("ExSearchOrganKOInspectionResult", "ExSearchOrganZEInspectionResult"));
                DsDaten.Tables.Add(CopyTable("ExSearchOrganKOInspectionResult", "ExSearchOrganREInspectionResult"));
                DsDaten.Tables.Add(CopyTable("ExSearchOrganKOInspectionResult", "ExSearchOrganBOInspectionResult"));
                #endregion InspectionResult

                #region Organisation CountryCategory
                // Country categories exist only for ZE, RE and BO, matching the UndOder tables
                // created in GetMetaDaten.
                DsDaten.Tables.Add(GetHilfsDaten("LaenderKategorie", StDeletedRow.Show));
                InsertCheckedColumn(DsDaten.Tables["hilLaenderKategorie"]);
                DsDaten.Tables["hilLaenderKategorie"].TableName = "ExSearchOrganZECountryCategory";
                DsDaten.Tables.Add(CopyTable("ExSearchOrganZECountryCategory", "ExSearchOrganRECountryCategory"));
                DsDaten.Tables.Add(CopyTable("ExSearchOrganZECountryCategory", "ExSearchOrganBOCountryCategory"));
                #endregion CountryCategory

                #region Organisation Warengruppe
                // Warengruppe services exist for KO, ZE and BO only, each with its JaNein values
                // set before copying.
                DataTable dtOrganisationWargengruppe = GetAlleKonZertDienstleistungen("ExSearchOrganKOWarengruppeKdl", false, false, false, false, true);
                UpdateColumnValue(dtOrganisationWargengruppe, "JaNein", false, true);
                dtOrganisationWargengruppe.TableName = "ExSearchOrganKOWarengruppeKdl";
                DsDaten.Tables.Add(dtOrganisationWargengruppe);
                DsDaten.Tables.Add(CopyTable("ExSearchOrganKOWarengruppeKdl", "ExSearchOrganZEWarengruppeKdl"));
                DsDaten.Tables.Add(CopyTable("ExSearchOrganKOWarengruppeKdl", "ExSearchOrganBOWarengruppeKdl"));

                addDsTable("ExSearchOrganWarengruppeScope");
                DsDaten.Tables["ExSearchOrganWarengruppeScope"].TableName = "ExSearchOrganKOWarengruppeScope";
                DsDaten.Tables.Add(CopyTable("ExSearchOrganKOWarengruppeScope", "ExSearchOrganZEWarengruppeScope"));
                DsDaten.Tables.Add(CopyTable("ExSearchOrganKOWarengruppeScope", "ExSearchOrganBOWarengruppeScope"));
                #endregion Warengruppe

                #endregion
            }

            // Runs on every path, so DsDaten ends each call with the DsMetaDaten tables merged in.
            DsDaten.Merge(DsMetaDaten);
        }

        /// <summary>
        /// ErweiterteSucheKonCheck (erst mal ohne UndOder)
        /// </summary>
        /// <param name="filter">SQL-Filter-String</param>
        public void GetErweiterteSucheKonCheck(string filter) {
            // Clears first because Merge only adds or updates rows by key; rows from an earlier
            // filter would otherwise remain.
            if (DsDaten.Tables.Contains("ErweiterteSucheKonCheck"))
                DsDaten.Tables["ErweiterteSucheKonCheck"].Clear();

            DsDaten.Merge(addDsTable("ErweiterteSucheKonCheck", new string[] { filter }));
        }

        /// <summary>
        /// Update
        /// </summary>
        public void Update() { }

        /// <summary>
        /// Hauptbetreuer (nur KST)
        /// </summary>
        /// <param name="param">Array: (String)vkPK</param>
        public void GetHauptBetreuer(string[] param) {
            // Loads KonZertHauptBetreuer with the given parameters into a table named
            // hilKonZertHauptBetreuer.
            addDsTable("KonZertHauptBetreuer", "hilKonZertHauptBetreuer", !ApplicationSettings.IsWebApp, param);

        }

        /// <summary>
        /// Gruppe
        /// </summary>
        public DataTable GetPersonSucheUnterGruppen(string PK_Gruppe) {
            // Rows.Find needs a primary key on the returned table, and the string "0" is converted
            // to the key type. The found row is removed, which detaches it, then relabelled as the
            // empty choice and put back at index 0. Without such a row, a placeholder is inserted
            // at 0. Any earlier hilUnterGruppe rows in DsMeta are cleared so the merge replaces
            // the subgroup list.
            IDataAccessObject dao = getDataAccessObject("PersonSucheUnterGruppen");
            DataTable dt = dao.GetDaten(new string[] { PK_Gruppe });
            dt.TableName = "hilUnterGruppe";
            DataRow row = dt.Rows.Find("0");
            if (row != null) {
                dt.Rows.Remove(row);
                row["PK_Gruppe"] = 0;
                row["Gruppe"] = LEER;
                row["Code"] = "-";
                dt.Rows.InsertAt(row, 0);
            } else
                InsertRowForNothingSelected(dt, 0);

            if (DsMeta.Tables.Contains("hilUnterGruppe"))
                DsMeta.Tables["hilUnterGruppe"].Clear();

            DsMeta.Merge(dt);
            return dt;
        }

        /// <summary>
        /// Gruppe
        /// </summary>
        public DataTable GetPersonSucheUnterGruppenPopup(string PK_Gruppe) {
            // Same placeholder handling as GetPersonSucheUnterGruppen, but the table is named by
            // the GetDaten overload and only returned, leaving DsMeta untouched.
            IDataAccessObject dao = getDataAccessObject("PersonSucheUnterGruppen");
            DataTable dt = dao.GetDaten(new string[] { PK_Gruppe }, "hilUnterGruppe");
            DataRow row = dt.Rows.Find("0");
            if (row != null) {
                dt.Rows.Remove(row);
                row["PK_Gruppe"] = 0;
                row["Gruppe"] = LEER;
                row["Code"] = "-";
                dt.Rows.InsertAt(row, 0);
            } else
                InsertRowForNothingSelected(dt, 0);

            return dt;
        }

        /// <summary>
        /// Organisationstruktur für den Knoten Organisation
        /// </summary>
        public DataTable GetOrganisation() {
            // Returns the organisation structure renamed to Organisation without adding it to any
            // DataSet.
            IDataAccessObject dao = getDataAccessObject("OrganisationVersion");
            DataTable dt = dao.GetDaten();
            dt.TableName = "Organisation";
            return dt;
        }
        
        #region PersonSucheExtended helper functions
        /// <summary>
        /// Builds a placeholder row and inserts it at index 0. String columns get LEER when
        /// MaxLength is 3 or more or -1 (unlimited), otherwise "-"; e.g. MaxLength 2 gives "-".
        /// Non-nullable Int32, DateTime, Guid and Boolean columns get 0, the current time,
        /// Guid.Empty and false; other non-nullable types are left as they are.
        /// </summary>
        private void AddNewRow(DataTable dt) {
            DataRow dr = dt.NewRow();
            foreach (DataColumn dc in dt.Columns) {
                string dataType = dc.DataType.ToString();
                if (dataType == "System.String")
                    if (dc.MaxLength >= 3 || dc.MaxLength == -1)
                        dr[dc.ColumnName] = LEER;
                    else
                        dr[dc.ColumnName] = "-";

                if (!dc.AllowDBNull) {
                    switch (dataType) {
                        case "System.Int32":
                            dr[dc.ColumnName] = 0;
                            break;
                        case "System.DateTime":
                            dr[dc.ColumnName] = DateTime.Now;
                            break;
                        case "System.Guid":
                            dr[dc.ColumnName] = new Guid(Guid.Empty.ToString());
                            break;
                        case "System.Boolean":
                            dr[dc.ColumnName] = false;
                            break;
                    }
                }
            }

            dt.Rows.InsertAt(dr, 0);
        }

        /// <summary>
        /// Reuses the extended table if DsDaten already has it. Otherwise it clones the PersonSuche
        /// schema, or loads one through the PersonSuche data access object with a fixed filter text
        /// when that table is missing. It then adds PK_Suche and keys the table by PK_Person, so
        /// PK_Person must exist in that schema.
        /// </summary>
        private DataTable CreatePersonSucheExtended() {
            DataTable dt = DtPersonSucheExtended;
            if (dt != null) 
                return dt; 

            dt = DtPersonSuche;
            if (dt == null)
                dt = getDataAccessObject(PersonSuche._PersonSuche).GetDaten(new string[] { "y?123?asda", "0", "false", "false", "false" });
            else
                dt = dt.Clone();

            // Create Schema
            dt.Columns.Add("PK_Suche", typeof(Guid));
            dt.TableName = "PersonSucheExtended";
            dt.PrimaryKey = new DataColumn[] { dt.Columns["PK_Person"] };
            return dt;
        }
        #endregion
        
        /// <summary>
        /// überprüft die fremden Nummern ( wird auch im EditPanel von Person geöffnet - Name von Parameter machen ! )
        /// </summary>
        /// <param name="list"></param>
        public void CheckNummer(SortedList list) {
            // The SortedList is cast to ProzedurParameterCollection, so callers must pass that
            // type or get an InvalidCastException. Old results are cleared before the merge so
            // only the current check's rows remain.
            IDataAccessObject dao = getDataAccessObject("TempCheckNumbers");
            DataTable tbl = dao.GetDaten((ProzedurParameterCollection)list, "ErweiterteSucheNummernCheck");
            if (DsDaten.Tables.Contains("ErweiterteSucheNummernCheck")) {
                DsDaten.Tables["ErweiterteSucheNummernCheck"].Clear();
            }
            DsDaten.Merge(tbl);
        }

        /// <summary>
        /// Same as getAnyDaten with mergeToDsDaten false.
        /// </summary>
        public DataTable getgetAnyDaten(SortedList list, string dataAccessObjectName, string tableName) {
            return getAnyDaten(list, dataAccessObjectName, tableName, false);
        }

        /// <summary>
        /// Runs the named data access object with the parameters, renames the result and returns it
        /// without adding it to DsDaten. The same cast rule as CheckNummer applies to list.
        /// </summary>
        public DataTable getAnyDaten(SortedList list, string dataAccessObjectName, string tableName, bool mergeToDsDaten) {
            IDataAccessObject dao = getDataAccessObject(dataAccessObjectName);
            DataTable tbl = dao.GetDaten((ProzedurParameterCollection)list);
            tbl.TableName = tableName;
            return tbl;
        }

        public void GetPersonDaten(SortedList list) {
            IDataAccessObject dao = getDataAccessObject("TempPersonDaten");
            using (DataTable tbl = dao.GetDaten((ProzedurParameterCollection)list)) {
                tbl.TableName = "PersonSucheExtended";
            }
        }

        /// <summary>
        /// Gruppen
        /// </summary>
        /// <param name="list"></param>
        public void GetPersonGruppen(SortedList list) {
            IDataAccessObject dao = getDataAccessObject("TempPersonGruppen");
            using (DataTable tbl = dao.GetDaten((ProzedurParameterCollection)list)) {
                tbl.TableName = "PersonSucheExtended";
            }
        }

        /// <summary>
        /// getFinanzDaten (Finanz).
        /// </summary>
        /// <param name="list">Suchparameter</param>
        public void GetFinanzDaten(SortedList list) {
            IDataAccessObject dao = getDataAccessObject("TempFinanzDaten");
            using (DataTable tbl = dao.GetDaten((ProzedurParameterCollection)list)) {
                tbl.TableName = "PersonSucheExtended";
            }
        }

        /// <summary>
        /// GetNummerDaten (Nummer).
        /// </summary>
        public void GetNummerDaten(SortedList list) {
            IDataAccessObject dao = getDataAccessObject("TempNummerDaten");
            using (DataTable tbl = dao.GetDaten((ProzedurParameterCollection)list)) {
                tbl.TableName = "PersonSucheExtended";
            }
        }

        /// <summary>
        /// GetKorrenspondenzDaten
        /// </summary>
        public void GetKorrenspondenzDaten(SortedList list) {
            IDataAccessObject dao = getDataAccessObject("TempKorrenspondenzDaten");
            using (DataTable tbl = dao.GetDaten((ProzedurParameterCollection)list)) {
                tbl.TableName = "TempKorrenspondenzDaten";
            }
        }

        /// <summary>
        /// GetFeldStueckDaten (FeldStueck).
        /// </summary>
        public void GetFeldStueckDaten(SortedList list) {
            IDataAccessObject dao = getDataAccessObject("TempFeldStueckDaten");
            using (DataTable tbl = dao.GetDaten((ProzedurParameterCollection)list)) {
                tbl.TableName = "PersonSucheExtended";
            }
        }

        /// <summary>
        /// GetTierStammDaten (TierStamm).
        /// </summary>
        public void GetTierStammDaten(SortedList list) {
            IDataAccessObject dao = getDataAccessObject("TempTierStammDaten");
            using (DataTable tbl = dao.GetDaten((ProzedurParameterCollection)list)) {
                tbl.TableName = "PersonSucheExtended";
            }
        }

        public void GetMemberShipDaten(SortedList list) {
            IDataAccessObject dao = getDataAccessObject("TempMemberShipDaten");
            using (DataTable tbl = dao.GetDaten((ProzedurParameterCollection)list)) {
                tbl.TableName = "PersonSucheExtended";
            }
        }

        public void GetVerrechnungskennzeichenDaten(SortedList list) {
            IDataAccessObject dao = getDataAccessObject("TempVerrechnungskennzeichenDaten");
            using (DataTable tbl = dao.GetDaten((ProzedurParameterCollection)list)) {
                tbl.TableName = "PersonSucheExtended";
            }
        }

        /// <summary>
        /// GetProduktDaten (Produkt).
        /// </summary>
        public void GetProduktDaten(SortedList list) {
            IDataAccessObject dao = getDataAccessObject("TempProduktDaten");
            using (DataTable tbl = dao.GetDaten((ProzedurParameterCollection)list)) {
                tbl.TableName = "TempProduktDaten";
            }
        }

        /// <summary>
        /// GetKontrolldaten (Kontrolldaten)
        /// </summary>
        public void GetKontrolldaten(SortedList list) {
            IDataAccessObject dao = getDataAccessObject("TempKontrollDaten");
            using (DataTable tbl = dao.GetDaten((ProzedurParameterCollection)list)) {
                tbl.TableName = "PersonSucheExtended";
            }
        }

        /// <summary>
        /// GetVerantwortlichkeiten (Verantwortlichkeiten)
        /// </summary>
        public void GetVerantwortlichkeiten(SortedList list) {
            IDataAccessObject dao = getDataAccessObject("TempVerantwortlichkeitenDaten");
            using (DataTable tbl = dao.GetDaten((ProzedurParameterCollection)list)) {
                tbl.TableName = "TempVerantwortlichkeiten";
            }
        }

        /// <summary>
        /// GetLohnVerarbeiter - Lohnverarbeiter, ErweiterteSucheLohnVerarbeiter (Personensuche)
        /// </summary>
        public void GetLohnVerarbeiter(SortedList list) {
            IDataAccessObject dao = getDataAccessObject("TempLohnVerarbeiterDaten");
            using (DataTable tbl = dao.GetDaten((ProzedurParameterCollection)list)) {
                tbl.TableName = "TempLohnVerarbeiter";
            }
        }

        public void GetKonCheck(SortedList list) {
            IDataAccessObject dao = getDataAccessObject("TempKonCheck");
            using (DataTable tbl = dao.GetDaten((ProzedurParameterCollection)list)) {
                tbl.TableName = "TempKonCheck";
            }
        }

        public void GetZertifizierung(SortedList list) {
            IDataAccessObject dao = getDataAccessObject("TempZertifizierung");
            using (DataTable tbl = dao.GetDaten((ProzedurParameterCollection)list)) {
                tbl.TableName = "TempZertifizierung";
            }
        }

        public void GetVerknuepfungen(SortedList list) {
            IDataAccessObject dao = getDataAccessObject("TempVerknuepfungen");
            using (DataTable tbl = dao.GetDaten((ProzedurParameterCollection)list)) {
                tbl.TableName = "TempVerknuepfungen";
            }
        }

        /// <summary>
        /// Extended Search für Kongressplanung
        /// </summary>
        public void GetKongressplanungsDaten(SortedList list) {
            IDataAccessObject dao = getDataAccessObject("TempKongressplanungDaten");
            using (DataTable tbl = dao.GetDaten((ProzedurParameterCollection)list)) {
                tbl.TableName = "TempKongressplanung";
            }
        }

        /// <summary>
        /// Extended Search für Notizen
        /// </summary>
        public void GetNotizDaten(SortedList list) {
            IDataAccessObject dao = getDataAccessObject("TempNotizDaten");
            using (DataTable tbl = dao.GetDaten((ProzedurParameterCollection)list)) {
                tbl.TableName = "TempNotizen";
            }
        }

        /// <summary>
        /// Extended Search für Facilitys
        /// </summary>
        public void GetFacility(SortedList list) {
            IDataAccessObject dao = getDataAccessObject("TempFacilityDaten");
            using (DataTable tbl = dao.GetDaten((ProzedurParameterCollection)list)) {
                tbl.TableName = "TempFacility";
            }
        }


        public void GetZertifikatDaten(SortedList list) {
            IDataAccessObject dao = getDataAccessObject("TempZertifikatDaten");
            using (DataTable tbl = dao.GetDaten((ProzedurParameterCollection)list)) {
                tbl.TableName = "TempZertifikate";
            }
        }


        #region eCert3.2

        /// <summary>
        /// Extended Search für Donor
        /// </summary>
        public void GetDonorDaten(SortedList list) {
            IDataAccessObject dao = getDataAccessObject("TempDonorDaten");
            using (DataTable tbl = dao.GetDaten((ProzedurParameterCollection)list)) {
                tbl.TableName = "TempDonor";
            }
        }

        public void GetSpezialgebietDaten(SortedList list) {
            IDataAccessObject dao = getDataAccessObject("TempSpezialgebietDaten");
            using (DataTable tbl = dao.GetDaten((ProzedurParameterCollection)list)) {
                tbl.TableName = "TempSpezialgebiet";
            }
        }

        /// <summary>
        /// Extended Search für Organisation GeneralData
        /// </summary>
        public void GetOrganGeneralDataDaten(SortedList list, string Art) {
            IDataAccessObject dao = getDataAccessObject("TempOrganGeneralDataDaten");
            using (DataTable tbl = dao.GetDaten((ProzedurParameterCollection)list)) {
                tbl.TableName = "TempOrgan" + Art + "GeneralDataDaten";
            }
        }

        /// <summary>
        /// Extended Search für Organisation AuditTimes
        /// </summary>
        public void GetOrganAuditTimesDaten(SortedList list, string Art) {
            IDataAccessObject dao = getDataAccessObject("TempOrganAuditTimesDaten");
            using (DataTable tbl = dao.GetDaten((ProzedurParameterCollection)list)) {
                tbl.TableName = "TempOrgan" + Art + "AuditTimesDaten";
            }
        }

        /// <summary>
        /// Extended Search für Organisation ClientConflictList
        /// </summary>
        public void GetOrganConflictListDaten(SortedList list, string Art) {
            IDataAccessObject dao = getDataAccessObject("TempOrganClientConflictListDaten");
            using (DataTable tbl = dao.GetDaten((ProzedurParameterCollection)list)) {
                tbl.TableName = "TempOrgan" + Art + "ClientConflictListDaten";
            }
        }

        /// <summary>
        /// Extended Search für Organisation Training
        /// </summary>
        public void GetOrganTrainingDaten(SortedList list, string Art) {
            IDataAccessObject dao = getDataAccessObject("TempOrganTrainingDaten");
            using (DataTable tbl = dao.GetDaten((ProzedurParameterCollection)list)) {
                tbl.TableName = "Temp" + Art + "OrganTrainingDaten";
            }
        }

        /// <summary>
        /// Extended Search für Organisation Area
        /// </summary>
        public void GetOrganArea(SortedList list, bool preferred) {
            IDataAccessObject dao = getDataAccessObject("TempOrganAreaDaten");
            using (DataTable tbl = dao.GetDaten((ProzedurParameterCollection)list)) {
                tbl.TableName = preferred ? "TempOrganPreferredAreaDaten" : "TempOrganRestrictedAreaDaten";
            }
        }

        /// <summary>
        /// Extended Search für Organisation InspectionBody
        /// </summary>
        public void GetOrganInspectionBody(SortedList list, string Art) {
            IDataAccessObject dao = getDataAccessObject("TempOrganInspectionBodyDaten");
            using (DataTable tbl = dao.GetDaten((ProzedurParameterCollection)list)) {
                tbl.TableName = "TempOrgan" + Art + "InspectionBodyDaten";
            }
        }

        /// <summary>
        /// Extended Search für Organisation InspectionService
        /// </summary>
        public void GetOrganInspectionServiceDaten(SortedList list, string Art) {
            IDataAccessObject dao = getDataAccessObject("TempOrganInspectionServiceDaten");
            using (DataTable tbl = dao.GetDaten((ProzedurParameterCollection)list)) {
                tbl.TableName = "TempOrgan" + Art + "InspectionServiceDaten";
            }
        }

        /// <summary>
        /// Extended Search für Organisation Specialist
        /// </summary>
        public void GetOrganSpecialistDaten(SortedList list, string Art) {
            IDataAccessObject dao = getDataAccessObject("TempOrganSpecialistDaten");
            using (DataTable tbl = dao.GetDaten((ProzedurParameterCollection)list)) {
                tbl.TableName = "TempOrgan" + Art + "SpecialistDaten";
            }
        }

        /// <summary>
        /// Extended Search für Organisation Language
        /// </summary>
        public void GetOrganLanguageDaten(SortedList list, string Art) {
            IDataAccessObject dao = getDataAccessObject("TempOrganLanguageDaten");
            using (DataTable tbl = dao.GetDaten((ProzedurParameterCollection)list)) {
                tbl.TableName = "TempOrgan" + Art + "LanguageDaten";
            }
        }

        /// <summary>
        /// Extended Search für Organisation ProductGroup
        /// </summary>
        public void GetOrganProductGroupDaten(SortedList list, string Art) {
            IDataAccessObject dao = getDataAccessObject("TempOrganProductGroupDaten");
            using (DataTable tbl = dao.GetDaten((ProzedurParameterCollection)list)) {
                tbl.TableName = "TempOrgan" + Art + "ProductGroupDaten";
            }
        }

        /// <summary>
        /// Extended Search für Organisation Groups
        /// </summary>
        public void GetOrganGroupsDaten(SortedList list, string Art) {
            IDataAccessObject dao = getDataAccessObject("TempOrganGroupsDaten");
            using (DataTable tbl = dao.GetDaten((ProzedurParameterCollection)list)) {
                tbl.TableName = "TempOrgan" + Art + "GroupsDaten";
            }
        }

        /// <summary>
        /// Extended Search für Organisation InspectionType
        /// </summary>
        public void GetOrganInspectionTypeDaten(SortedList list, string Art) {
            IDataAccessObject dao = getDataAccessObject("TempOrganInspectionTypeDaten");
            using (DataTable tbl = dao.GetDaten((ProzedurParameterCollection)list)) {
                tbl.TableName = "TempOrgan" + Art + "InspectionTypeDaten";
            }
        }

        /// <summary>
        /// Extended Search für Organisation InspectionResult
        /// </summary>
        public void GetOrganInspectionResultDaten(SortedList list, string Art) {
            IDataAccessObject dao = getDataAccessObject("TempOrganInspectionResultDaten");
            using (DataTable tbl = dao.GetDaten((ProzedurParameterCollection)list)) {
                tbl.TableName = "TempOrgan" + Art + "InspectionResultDaten";
            }
        }

        /// <summary>
        /// Extended Search für Organisation CountryCategory
        /// </summary>
        public void GetOrganCountryCategoryDaten(SortedList list, string Art) {
            IDataAccessObject dao = getDataAccessObject("TempOrganCountryCategoryDaten");
            using (DataTable tbl = dao.GetDaten((ProzedurParameterCollection)list)) {
                tbl.TableName = "TempOrgan" + Art + "CountryCategoryDaten";
            }
        }

        /// <summary>
        /// Extended Search für Organisation Warengruppe
        /// </summary>
        public void GetOrganWarengruppeDaten(SortedList list, string Art) {
            IDataAccessObject dao = getDataAccessObject("TempOrganWarengruppeDaten");
            using (DataTable tbl = dao.GetDaten((ProzedurParameterCollection)list)) {
                tbl.TableName = "TempOrgan" + Art + "CountryCategoryDaten";
            }
        }
        #endregion eCert3.2

        /// <summary>
        /// Requires DsDaten to already hold the PersonSuche table, since its rows are cleared
        /// below.
        /// </summary>
        public void GetPersonSucheEx(string PK_Suche, string persDel, bool inAuswSuchen, string selMand, string checkCustomer = "false") {
            // With inAuswSuchen set, each PK_Person in PersonSucheExtended, the search key and the
            // current user are handed to eCert_TempPersonSucheEx@Ins before the query runs. new
            // Guid(PK_Suche) throws a FormatException if PK_Suche is not a Guid string.
            if (inAuswSuchen) {

                var sb = new System.Text.StringBuilder();

                foreach (DataRow row in DtPersonSucheExtended.Rows) {
                    //fk_person, fk_suche, fk_user
                    sb.AppendFormat(" insert TempPersonSucheEx(FK_Person, PK_Suche, FK_User) values('{0}','{1}','{2}')"
                        , row["PK_Person"], PK_Suche, Midetec.eCLib.User.PK_Person);
                }
                var parameter = new ProzedurParameterCollection();
                parameter.Add(new ProzedurParameter("@PK_Suche", new System.Guid(PK_Suche)));
                parameter.Add(new ProzedurParameter("@PrintSql", sb.ToString()));
                ExecuteProcedurNonQuery("eCert_TempPersonSucheEx@Ins", parameter);
            }

            DsDaten.Tables[_PersonSuche].Rows.Clear(); // Tabelle leeren, da diese am Client wächst und wächst.
            IDataAccessObject dao = getDataAccessObject("TempPersonSucheEx");
            ProzedurParameter[] parameter1 = new ProzedurParameter[5];
            parameter1[0] = new ProzedurParameter("PK_Suche", PK_Suche);
            parameter1[1] = new ProzedurParameter("@Del", persDel);
            parameter1[2] = new ProzedurParameter("@InAuswSuchen", inAuswSuchen);
            parameter1[3] = new ProzedurParameter("@MandantWork", selMand);
            parameter1[4] = new ProzedurParameter("@CheckCustomer", checkCustomer);

            // The query's hits are renamed to the PersonSuche table and passed through
            // FilterSearchResultPersons, so the include and exclude key lists apply here too.
            DataTable dt = dao.GetDaten(parameter1);

            dt.TableName = PersonSuche._PersonSuche;
            DsDaten.Merge(FilterSearchResultPersons(dt));
        }

        /// <summary>
        /// Personsuche
        /// </summary>
        /// <param name="filterText">Suchtext, kann null oder "" sein</param>
        /// <param name="fk_gruppe">Gruppen-ID, "0" bei nichts selektiert</param>
        /// <param name="delFlag">"true" - löschen wurde gedrückt, "false" bei ERP-Suchknopf</param>
        /// <param name="all">"true" - Personen werden nach Alter und Sortierung aufgelistet, "false" - Alter und Sortierung werden leer gelassen</param>
        /// <param name="selMandant">PK des Mandanten der Verarbeitet werden soll, "-1" alle Mandanten</param>
        /// <param name="rekursiv">"false" Prozedur sucht custom z. B. rekursiv nach den Unterknoten</param>
        /// <param name="pageKey">Wird für aktuelle Suche gebraucht - falls null, oder Parameter fehlen wird PersonSuche angezeigt</param>
        /// <param name="aktiv">2 alle, 1 aktive, 0 ausgeblendete</param>
        /// <param name="FK_Auswahl">wenn PersonSuche geführt werden soll, null im anderen Fall</param>
        public void GetPersonen(string filterText, string fk_gruppe, string delFlag, string all, string selMandant, string rekursiv, string pageKey, string aktiv, string FK_Auswahl) {
            // Forwards to GetPersonenPA with no job id and checkCustomer "false"; a non-null
            // FK_Auswahl sends the hits to PersonSucheExtended.
            GetPersonenPA(filterText, fk_gruppe, delFlag, all, selMandant, rekursiv, pageKey, aktiv, FK_Auswahl);
        }

        /// <summary>
        /// Alte Personsuche ausgelagert in die PA Methode getPersonenPA
        /// </summary>
        /// <param name="filterText"></param>
        /// <param name="fk_gruppe"></param>
        /// <param name="delFlag"></param>
        /// <param name="all"></param>
        /// <param name="selMandant"></param>
        /// <param name="rekursiv"></param>
        /// <param name="pageKey"></param>
        /// <param name="aktiv"></param>
        /// <param name="FK_Auswahl"></param>
        public void GetPersonenPA(string filterText, string fk_gruppe, string delFlag, string all, string selMandant, string rekursiv, string pageKey, string aktiv, string FK_Auswahl, string jobid = null, string checkCustomer = "false") {
            // Fills in filterInspectionNo false and isUserIncluded true for the full overload.
            GetPersonenPA(filterText, fk_gruppe, delFlag, all, selMandant, rekursiv, pageKey, aktiv, FK_Auswahl, false, true, jobid, checkCustomer);
        }

        public void GetPersonenPA(string filterText, string fk_gruppe, string delFlag, string all, string selMandant, string rekursiv, string pageKey, string aktiv, string FK_Auswahl, bool filterInspectionNo, bool isUserIncluded = true, string jobid = null, string checkCustomer = "false") {
            // Parameter order matters to the adapter: indices 0 to 8 are the arguments, 9 is a
            // fixed "false", 10 and 11 come from the current user's group settings, then
            // filterInspectionNo, isUserIncluded, jobid and checkCustomer.
            var param = new string[] { filterText, fk_gruppe, delFlag, all, selMandant, rekursiv, pageKey, aktiv, FK_Auswahl
                , "false"
            , Midetec.eCLib.User.IsUserGroupRelevant.ToString()    //Gruppen ergebnis filter
            , Midetec.eCLib.User.IsUserGruppenFilterErgebnis.ToString()   //Gruppenfilter ergebnis
                , filterInspectionNo.ToString(),// FilterInspectionNo
                isUserIncluded.ToString(),
                jobid,
                checkCustomer};

            var prozedurAdapterAuspraegung = ProzedurAdapterAuspraegung.Standard;

            var procAdapater = getProzedurAdapter(ProzedurAdapterModul.PersonenSuche, ProzedurAdapterKategorie.PersonenSuche, prozedurAdapterAuspraegung);
            var tableName = _PersonSuche;
            // A non-null FK_Auswahl sends the hits to PersonSucheExtended instead of PersonSuche.
            if(FK_Auswahl!=null) tableName= "PersonSucheExtended";

            if (DsDaten.Tables.Contains(tableName)) DsDaten.Tables[tableName].Clear();//- tabelle am client leere, damit es nicht rechstsaäuft, wird gebraucht, weil sonst neue Daten an alten dranhängt

            // The adapter must be a DataAccessBaseObject for this cast to succeed. The result is
            // named tableName and filtered by the key lists before the merge.
            var dt = ((DataAccessLayerBase.DataAccessBaseObject)procAdapater).GetDaten(param, tableName);
            DsDaten.Merge(FilterSearchResultPersons(dt));
        }

        /// <summary>
        /// Entfernt Personen in Suchergebnis die durch Filter-Forms hinzugefügt werden und einen echten Suchtreffer hätten, aber eigentlich rausgefiltert werden sollen
        /// </summary>
        /// <param name="dtSuchergebnis"></param>
        /// <returns></returns>
        private DataTable FilterSearchResultPersons(DataTable dtSuchergebnis) {
            // Include list first: if it has keys, every row whose PK_Person is not in it is
            // dropped. Then the exclude list drops rows whose key is in it. For example, hits A,
            // B, C with include {A, B} and exclude {B} leave only A. Rows are collected before
            // removal because changing Rows during foreach throws, and Field<Guid> throws on a
            // DBNull PK_Person.
            if (_AddFilterMatchPersonKeys != null && _AddFilterMatchPersonKeys.Count > 0) {
                var deleteList = new List<DataRow>();
                foreach (DataRow row in dtSuchergebnis.Rows) {
                    if(!_AddFilterMatchPersonKeys.Contains(row.Field<Guid>("PK_Person"))) deleteList.Add(row);
                }
                for (int i = 0; i < deleteList.Count; i++) {
                    // Remove detaches rows at once instead of marking them deleted, so the
                    // following Merge never sees them.
                    dtSuchergebnis.Rows.Remove(deleteList[i]);
                }
            }
            if (_AddFilterRemovePersonKeys != null && _AddFilterRemovePersonKeys.Count > 0) {
                var deleteList = new List<DataRow>();
                foreach (DataRow row in dtSuchergebnis.Rows) {
                    if (_AddFilterRemovePersonKeys.Contains(row.Field<Guid>("PK_Person"))) deleteList.Add(row);
                }
                for (int i = 0; i < deleteList.Count; i++) {
                    dtSuchergebnis.Rows.Remove(deleteList[i]);
                }
            }
            return dtSuchergebnis;
        }

        /// <summary>
        /// Ausschecken gab es noch nicht im System,
        /// </summary>
        /// <param name="pk"></param>
        public void AusCheckenRueckgaengig(string pk) {
            // Nur das Zentral ausgecheckte Element rückgängig machen wird immer über den Mandanten 0 abgefragt
            IDataAccessObject dao = getDataAccessObject("OfflineZentral", true);
            // Loads the user's central offline entries and deletes only the one whose PK_Offline
            // equals pk and whose Parent is 1. Update then writes the deletion back.
            // Convert.ToInt32 throws if Parent is DBNull.
            DataTable tbl = dao.GetDaten(new string[] { User.ToString() });
            foreach (DataRow dr in tbl.Rows) {
                if (dr["PK_Offline"].ToString() == pk && Convert.ToInt32(dr["Parent"]) == 1)
                    dr.Delete();
            }

            dao.Update(tbl);
        }

        /// <summary>
        /// PK_KDL und Document in Liste merken für die KDL
        /// </summary>
        /// <param name="PK_KDL"></param>
        public void GetDocumentsZuKDL(string PK_KDL, char art) {
            // With a null, empty or Guid.Empty PK_KDL the filter stays "", and the document view
            // shows all rows.
            string filter = "";
            if (PK_KDL != null && !PK_KDL.Equals("") && !PK_KDL.Equals(Guid.Empty.ToString())) {
                string stFilter = "FK_KonzertDienstleistung = '" + PK_KDL + "' and Art = '" + art + "'";
                DataTable dt = null;
                #region Die richtigen Daten holen und mergen.
                // Document links for this service and kind are fetched only if DsDaten holds none
                // yet, so repeated calls reuse the cached rows.
                if (DsDaten.Tables.Contains("KonZertDienstleistungZuDocument")) {
                    DataRow[] rows = DsDaten.Tables["KonZertDienstleistungZuDocument"].Select(stFilter);
                    if (rows.Length == 0) {
                        IDataAccessObject dao = getDataAccessObject("KonZertDienstleistungZuDocument");
                        dt = dao.GetDaten(new string[] { PK_KDL, art.ToString() });
                        DsDaten.Merge(dt);
                    }
                }
                else {
                    IDataAccessObject dao = getDataAccessObject("KonZertDienstleistungZuDocument");
                    dt = dao.GetDaten(new string[] { PK_KDL, art.ToString() });
                    DsDaten.Merge(dt);
                }
                #endregion Die richtigen Daten holen und mergen.

                // The filter always admits the row keyed Guid.Empty and adds one OR term per
                // linked document. For example, links to d1 and d2 give "PK_Document = '<empty>'
                // OR PK_Document = 'd1' OR PK_Document = 'd2'". The length check also skips
                // DBNull, whose ToString is empty.
                filter = "PK_Document = '" + Guid.Empty.ToString() + "'";
                DataRow[] foundRows = DsDaten.Tables["KonZertDienstleistungZuDocument"].Select(stFilter);
                #region Die Rows mit ihren Daten verarbeiten
                foreach (DataRow dr in foundRows) {
                    if (dr["FK_Document"] != null && dr["FK_Document"].ToString().Length > 0) {
                        //für jede gefundene Zeile wird der Filter erweitert
                        filter = filter + " OR PK_Document = '" + dr["FK_Document"] + "' ";
                    }
                }
                #endregion Die Rows mit ihren Daten verarbeiten
            }
            // Needs the document lookup in DsMetaDaten; the indexer returns null and this line
            // throws if it is missing.
            DsMetaDaten.Tables["hilKonZertDienstleistungenZertDocument"].DefaultView.RowFilter = filter;               
        }

        /// <summary>
        /// PK_KST und KDL die gewählt wurden in DataTable merken
        /// </summary>
        /// <param name="PK_KST"></param>
        public void GetKDLZuKST(string PK_KST) {
            // Null or Guid.Empty leaves the filter empty, so every service is shown. Otherwise the
            // view is limited to the row keyed Guid.Empty plus this body's services.
            string filter = "";
            if (PK_KST != null && PK_KST != Guid.Empty.ToString()) {
                filter = "PK_KonZertDienstleistung = '" + Guid.Empty.ToString() + "'";
                DataRow[] foundRows = DsMetaDaten.Tables["hilKontrollStelleZuKonZertDienstleistung"].Select("FK_Kontrollstelle = '" + PK_KST + "'");
                // Fetches links only when none are cached for this body, keeping only rows with
                // JaNein = 1 before merging them into the metadata table.
                if (foundRows.Length == 0) {
                    IDataAccessObject dao = getDataAccessObject("KontrollStelleZuKonZertDienstleistung");
                    DataTable dt = dao.GetDaten(new string[] { PK_KST });
                    dt.DefaultView.RowFilter = "JaNein = 1";
                    DsMetaDaten.Tables["hilKontrollStelleZuKonZertDienstleistung"].Merge(dt.DefaultView.ToTable());
                }
                foreach (DataRow dr in DsMetaDaten.Tables["hilKontrollStelleZuKonZertDienstleistung"].Select("FK_Kontrollstelle = '" + PK_KST + "'")) {
                    filter = filter + " OR PK_KonZertDienstleistung = '" + dr["FK_KonZertDienstleistung"].ToString() + "'";
                }
            }
            DsMetaDaten.Tables["KonZertDienstleistungenZert"].DefaultView.RowFilter = filter;
        }

        /// <summary>
        /// Keeps only search hits that also appear in the CO2 processor list. Rows.Find needs a
        /// primary key on the PersonSuche table. Each kept row's Anz is set to the CO2 list's full
        /// row count, e.g. 5 CO2 rows with 3 matches give Anz = 5 on all 3.
        /// </summary>
        private DataTable checkCO2Verarbeitersuche() {
            DataTable dtCheckResult = DsDaten.Tables[_PersonSuche];
            DataTable dtCo2Result = getDataAccessObject("CO2VerarbeiterSuche").GetDaten(new string[] { "1" });
            var checkSearchResult = dtCheckResult.Clone();
            foreach (DataRow row in dtCo2Result.Rows) {
                DataRow personResult = dtCheckResult.Rows.Find(row["PK_Person"]);
                if(personResult!=null) {
                    personResult["Anz"] = dtCo2Result.Rows.Count;
                    checkSearchResult.Rows.Add(personResult.ItemArray);
                }
            }
            checkSearchResult.AcceptChanges();
            // Clears every table in DsDaten, not just PersonSuche, before merging the reduced hits
            // back.
            DsDaten.Clear();
            DsDaten.Merge(checkSearchResult);
            return checkSearchResult;
        }
    }
}
