/*
 * Loads and saves facility-to-person data held in the inherited DsDaten DataSet. GetMetaDaten
 * fills the lookup tables, and the GetDaten overloads run a person search procedure into the
 * FacilityZuPerson table. GetDatenWeb builds on that search: it adds service, status-search and
 * MeldeServiceZertifizierung tables, plus activity, type and KonZertSammelauftragZuFacility detail
 * tables chosen by a detailType bit mask, and treeView regroups the status rows into a three-level
 * tree table. The detail loaders add a table once, merge rows only for a key not yet present, then
 * set DefaultView.RowFilter to that key, so switching between facilities reuses rows already
 * loaded. Update writes whichever of the four facility tables are present in one transaction and,
 * when the FacilityZuPersonHistory setting is on, also writes one history row per changed facility
 * key.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Diagnostics;
using Midetec.eCMessages;
using ValnoVio.eCInterfaces;
using Midetec.Core;
using Midetec.Core.Data;
using ValnoVio.DocumentManagerBase;
using DocUtil;
using BusinessLayerBase.PA;
using IBusinessLayerBase;
using IDataAccessLayerBase;
using BusinessLayerBase;

namespace Midetec.eCLib{
    /// <summary>
    /// Zusammenfassung für FacilitySealUse.
    /// </summary>
    public class FacilitySealUse : eCDataLib, IDataLib
    {
        #region private MemberVariables

       /// <summary>
       /// Backs the _DsMeta override as a static field, so there is one value per type, shared by
       /// every FacilitySealUse instance rather than held per object.
       /// </summary>
       private static DataSet _dsMeta;

        #endregion

        #region const Declaration

       /// <summary>
       /// Name under which GetDatenWeb adds the status search table; treeView reads this table as
       /// its source.
       /// </summary>
       public const string DataTableNameSuche = "KonZertAuftragStatusSuche";

       /// <summary>
       /// Name given to the tree table that treeView builds from the DataTableNameSuche rows.
       /// </summary>
       public const string DataTableNameSucheTree = "KonZertAuftragStatusSucheTree";

       /// <summary>
       /// Auftragsart
       /// </summary>
       public const string Objekt = "FacilitySealUse";

        #endregion

        #region override Members

        /// <summary>
        /// Statisches MetaDataSet
        /// </summary>
        protected override DataSet _DsMeta
       {
           get
           {
               return _dsMeta;
           }
           set
           {
               _dsMeta = value;
           }
        }

        #endregion

        #region Konstruktoren/Destruktoren

       /// <summary>
        /// Standardkonstruktor.
        /// </summary>
        public FacilitySealUse()
            : base()
        {

        }

        /// <summary>
        /// Konstruktor - setzt ein vorhandenes Datenobjekt
        /// </summary>
        public FacilitySealUse(DataSet daten)
            : this()
        {
            // The base constructor runs first; this then points the object at the caller's
            // DataSet, so later loads and updates act on rows the caller already holds.
            Daten = daten;
        }

        #endregion

        #region Properties

        /// <summary>
        /// liefert die Datatable der Profukte zurück
        /// </summary>
        public DataTable DtProdukte
        {
            get
            {
                // Returns null when DsDaten holds no table of this name, because the
                // DataTableCollection indexer yields null for an unknown name.
                return this.DsDaten.Tables["FacilityZuPersonZuVerarbeitungsProdukt"];
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Holen der Stammdaten - für Masken
        /// </summary>
        public override void GetMetaDaten()
        {
            // A new DataSet is created on each call, so tables from any earlier GetMetaDaten call
            // are dropped, not merged.
            this.DsMeta = new DataSet();
            this.DsMeta.Tables.Add(GetHilfsDaten("NotizStatus", StDeletedRow.Show));
            this.DsMeta.Tables.Add(GetHilfsDaten("ProduktionsstättenStatus", StDeletedRow.Show));
            this.DsMeta.Tables.Add(GetHilfsDatenLeer("ProduktionsstättenVerknInternExtern", StDeletedRow.Show));
            this.DsMeta.Tables.Add(GetHilfsDaten("FacilityTypes", StDeletedRow.Show));
            // GetKonZertSaison is called twice with different name arrays; getAktuelleSaison later
            // looks up a table named hilSaison in DsMetaDaten.
            this.DsMeta.Tables.Add(GetKonZertSaison(new string[] {"AllSeasons"}, true));
            this.DsMeta.Tables.Add(GetKonZertSaison(new string[] {"Saison"}, true));
            this.DsMeta.Tables.Add(base.GetHilfsDaten("GroupMemberStatus", StDeletedRow.Show));
            this.DsMeta.Tables.Add(base.GetHilfsDaten("CFOCertificateType", StDeletedRow.Show));
            this.DsMeta.Tables.Add(GetHilfsDatenLeer("KontrolldienstEinstufung", StDeletedRow.Show));
            this.DsMeta.Tables.Add(GetHilfsDatenLeer("KontrollvertragsStatus", StDeletedRow.Show));
            // The loop below expects these two service tables under the names hilMasterservice and
            // hilDienstleistung; if either is missing, the indexer returns null and the loop
            // throws.
            this.DsMeta.Tables.Add(GetAlleKonZertDienstleistungen("Masterservice", true,true,true,true, Midetec.eCLib.User.FK_Client));
            this.DsMeta.Tables.Add(GetAlleKonZertDienstleistungen("Dienstleistung", false, false, true, true, Midetec.eCLib.User.FK_Client));
            // The setting defaults to false when it is absent, and then inactive services are
            // marked deleted as well.
            bool blnAllowEditInActiveKDL = LoadEinstellung("KonZertDienstleistungZuKunde.AllowEditInActiveKDL", false);
            string[] tableNames = { "hilDienstleistung", "hilMasterservice" };
            foreach (string strTableName in tableNames)
            {
                foreach (DataRow dr in this.DsMeta.Tables[strTableName].Rows)
                {
                    // Rows whose key equals LeerGuid are left as they are. Any other row gets Del
                    // = true when Meinmandant is false, or when Aktiv is false and the setting is
                    // off. Example: Meinmandant true and Aktiv false is marked with the setting
                    // off and kept with it on.
                    if (System.Convert.ToString(dr["PK_Konzertdienstleistung"]) != LeerGuid)
                        // den Mandanten als Kunden nicht löschen!
                        if (!(bool)dr["Meinmandant"] || (!blnAllowEditInActiveKDL && (bool)dr["Aktiv"] == false))
                            dr["Del"] = true;
                }
            }
            // Rows[0] requires the country table to have at least one row; the first row is given
            // ISOCode "00".
            DataTable dtCountry = GetAlleLaender("StLaender", true);
            dtCountry.Rows[0]["ISOCode"] = "00";
            // AcceptChanges makes the edited ISOCode the row's original value, so it is not left
            // as a pending modification.
            dtCountry.AcceptChanges();
            DsMeta.Tables.Add(dtCountry);
        }

        #region Save and Update

        #endregion

        /// <summary>
        /// The IDataLib entry point taking a string array loads nothing; data is loaded through the
        /// typed overloads below.
        /// </summary>
        void IDataLib.GetDaten(string[] param)
        {
        }

        /// <summary>
        /// Facility zu Personen laden
        /// </summary>
        /// <param name="pk_Person">PK der Person</param>
        /// 
        public void GetDaten(Guid pk_Person)
        {
            // Delegates with Guid.Empty as the FacilityZuPerson key and no search criteria.
            this.GetDaten(pk_Person, Guid.Empty);
        }

        public DataTable GetDatenEmpty()
        {
            // A freshly generated Guid is passed as the person key, which no stored person is
            // expected to carry; the call still yields the FacilityZuPerson table with its
            // columns, and newRow then appends one row, which is returned to the caller.
            this.GetDaten(Guid.NewGuid());
            newRow(this.Daten.Tables["FacilityZuPerson"]);
            return this.Daten.Tables["FacilityZuPerson"];
        }

        /// <summary>
        /// Personen laden
        /// </summary>
        /// <param name="pk_Person">PK der Person</param>
        /// <param name="pk_FacilityZuPerson">PK der FacilityZuPerson-Tabelle</param>
        /// 
        public void GetDaten(Guid pk_Person, Guid pk_FacilityZuPerson)
        {
            // Passes null for every text criterion and 0 for the type, which reaches the procedure
            // as the string "0".
            GetDaten(pk_Person, pk_FacilityZuPerson, null, null, null, 0, null, null);
        }

        /// <summary>
        /// Personen laden - anhand Suchkriterien z.B. Events>FacilitySealUse>Search
        /// </summary>
        /// <param name="pk_Person">PK der Person</param>
        /// <param name="pk_FacilityZuPerson">PK der FacilityZuPerson-Tabelle</param>
        /// <param name="nr1">Unternehmensnr.</param>
        /// <param name="nr2">Lieferantennummer</param>
        /// <param name="name">Organizationsname</param>
        /// <param name="fk_type">TypProduktionsstätte (FacilityZuPersonZuType)</param>
        /// <param name="fk_Country">FK-Land</param>
        /// <param name="town">Ort</param>
        public void GetDaten(Guid pk_Person, Guid pk_FacilityZuPerson, string nr1, string nr2, string name, int fk_type, string fk_Country, string town)
        {
            // DataSet.Clear removes the rows of every table but keeps the tables, so detail tables
            // cached by earlier calls are still present but empty, and the lazy loaders refetch
            // their rows.
            DsDaten.Clear();

            // Standardsuche
            BusinessLayerBase.PA.DataAccessProzedurAdapter pa = getProzedurAdapter(ProzedurAdapter.ProzedurAdapterModul.PersonenSuche, ProzedurAdapter.ProzedurAdapterKategorie.FacilityZuPerson, ProzedurAdapter.ProzedurAdapterAuspraegung.Standard);

            // Parameters are positional strings and must stay in this order: person,
            // FacilityZuPerson key, nr1, nr2, name, type, country, town. Guids are formatted with
            // ToString, and null criteria are passed on as null.
            DataTable dtHilfsTable = ((DataAccessLayerBase.DataAccessBaseObject)pa).GetDaten(new string[] {pk_Person.ToString(), pk_FacilityZuPerson.ToString(), nr1, nr2, name, fk_type.ToString(), fk_Country, town});
            // The result is renamed before it is added because the rest of the class looks the
            // table up by the name FacilityZuPerson.
            dtHilfsTable.TableName = "FacilityZuPerson";
            this.addDsTable(dtHilfsTable);

            // These defaults apply only to rows created after this point. AppearsOnCert and
            // CheckOK must be present in the result or the indexer returns null and this throws,
            // whereas OpenFacility is checked first because it may be absent.
            dtHilfsTable.Columns["AppearsOnCert"].DefaultValue = true;
            dtHilfsTable.Columns["CheckOK"].DefaultValue = true;
            if (dtHilfsTable.Columns.Contains("OpenFacility"))
                dtHilfsTable.Columns["OpenFacility"].DefaultValue = 0;

            // In the web application the lookup tables are merged into DsDaten, so one DataSet
            // carries both the data and the lookups.
            if (ApplicationSettings.IsWebApp)
                this.DsDaten.Merge(this.DsMetaDaten);
        }

        /// <summary>
        /// Laden der Person für die WebApp - Event Search
        /// </summary>
        /// <param name="pk_person">PK der Person</param>
        public Guid GetDatenWeb(Guid pk_person, Guid fk_FacilityZuPerson, int detailType)
        {
            // Delegates with no search criteria and without the FacilityTypes lookup data.
            return this.GetDatenWeb(pk_person, fk_FacilityZuPerson, detailType, null, null, null, 0, null, null);
        }

        public Guid GetPkFacilityZuPerson(Guid fkPerson, Guid fkPersonFacility, FacilityZuPersonZuType type)
        {
            // The enum is passed as its number, for example Site becomes the string "3129942".
            int intType = (int)type;
            this.FillDaten("FacilityZuPersonFindByPerson", new string[] { fkPerson.ToString(), fkPersonFacility.ToString(), intType.ToString() });
            // Reads PK_FacilityZuPerson from row 0 through FieldWithCheck, with Guid.Empty as the
            // fallback value.
            return this.Daten.Tables["FacilityZuPersonFindByPerson"].FieldWithCheck<Guid>("PK_FacilityZuPerson", 0, Guid.Empty);
        }

        /// <summary>
        /// Laden der Person für die WebApp - Event Search
        /// </summary>
        /// <param name="pk_person">PK der Person</param>
        /// <param name="fk_FacilityZuPerson">PK der Tabelle FacilityZuPerson. Darf beim ersten Aufruf leer sein. Dadurch werden die FacilityWerte (1. Zeile) aus der FacilityZuPerson-Tabelle zurückgegeben.</param>
        /// <param name="nr1"></param>
        /// <param name="nr2"></param>
        /// <param name="name"></param>
        /// <param name="fk_type"></param>
        /// <param name="fk_Country">1. stelliger ISO-Ländercode</param>
        /// <param name="town"></param>
        /// <param name="flagMetaDataFacilityTypes">Metadaten für Selectbox wird mitgeladen (wird nur für Suchmaske benötigt und erst am Schluss angehängt</param>
        /// <returns>PK der FacilityZuPerson der aktuell markierten Zeile</returns>
        public Guid GetDatenWeb(Guid pk_person, Guid fk_FacilityZuPerson, int detailType, string nr1, string nr2, string name, int fk_type, string fk_Country, string town, bool flagMetaDataFacilityTypes = false)
        {
            // With an empty person key no search runs and DsDaten keeps whatever an earlier call
            // loaded, so a caller can switch the selected facility within the existing result.
            if (pk_person != Guid.Empty)
            {
                GetDaten(pk_person, fk_FacilityZuPerson, nr1, nr2, name, fk_type, fk_Country, town);
            }
            // When no key is given, the key is read from the FacilityZuPerson table; if that also
            // yields Guid.Empty, the whole detail block below is skipped.
            if (Guid.Empty.Equals(fk_FacilityZuPerson))
                fk_FacilityZuPerson = ConvertEx.GuidFromString(StringFromColumn(DsDaten.Tables["FacilityZuPerson"], "PK_FacilityZuPerson"));
            if (!Guid.Empty.Equals(fk_FacilityZuPerson))
            {
                // The Guid is compared as a quoted string in the filter expression. If no row
                // matches, fk_Kunde stays Guid.Empty and that value is passed to both loads below.
                DataRow[] dataRows = DsDaten.Tables["FacilityZuPerson"].Select("PK_FacilityZuPerson = '" + fk_FacilityZuPerson.ToString() + "'");
                Guid fk_Kunde = new Guid();
                if (dataRows.Count() > 0)
                    fk_Kunde = dataRows[0].FieldI<Guid>("PK_Kunde");

                // For a current year Y, the window runs from 1 January of Y-10 to 31 December of
                // Y+1; both ends are turned into strings with the current culture's date format.
                DateTime dtFieldDateOfMinConsiderAll = new DateTime(DateTime.Now.Year - 10, 1, 1); // Egal was NULL in Vergangeheit oder wird gesetzt auf 1.1.((Jahr des Datums -10));
                DateTime dtFieldDateOfMaxConsiderAll = new DateTime(DateTime.Now.Year + 1, 12, 31); // Egal was NULL in Zukunft oder wird gesetzt auf 31.12.(Jahr des Datums +1);
                // addDsTable takes the table name and a positional parameter array; the order here
                // must match that load's parameter list.
                addDsTable("KonZertDienstleistungZuKunde", new string[]{fk_Kunde.ToString(),Guid.Empty.ToString(), dtFieldDateOfMinConsiderAll.ToString(),dtFieldDateOfMaxConsiderAll.ToString(),"1","0"});
                // The fourth and fifth positions are passed as null; the same date window as above
                // bounds the status search.
                addDsTable(DataTableNameSuche, new string[]{fk_Kunde.ToString(),(dtFieldDateOfMinConsiderAll).ToString(),(dtFieldDateOfMaxConsiderAll).ToString(),null,null,"0"});
                
                // Metadaten
                IDataAccessObject dac = null;                
                string[] paramMelde = null;

                    // The first parameter is the matched row's FK_PersonFacility, or the empty
                    // Guid string when no row matched; the third is the key chosen by
                    // getAktuelleSaison.
                    dac = getDataAccessObject("MeldeServiceZertifizierung");
                    paramMelde = new string[] { dataRows.Length > 0 ? dataRows[0]["FK_PersonFacility"].ToString() : Guid.Empty.ToString(), "00000000-0000-0000-0000-000000000001", getAktuelleSaison().ToString(), null, "0" };
                // The previous MeldeServiceZertifizierung table is removed first; otherwise Merge
                // would combine the new rows with those of a previously selected facility.
                DataTable dt = DsDaten.Tables["MeldeServiceZertifizierung"];
                if (dt != null)
                    DsDaten.Tables.Remove(dt);
                DsDaten.Merge(dac.GetDaten(paramMelde));

                // Each branch tests one bit of detailType. For example, 5 (Activity | KSA) runs
                // the activity and KSA branches and skips Type, while All (65535) runs all three;
                // the Produkt bit is not tested here.
                if (System.Convert.ToBoolean(detailType & (int)FacilityDetailType.Activity))
                {
                    // Loads from the database only when the table is missing or holds no rows for
                    // this facility; otherwise it just re-points the view filter, so the Activity
                    // summary table is rebuilt only on the load path.
                    if (DsDaten.Tables["FacilityZuPersonZuActivity"] == null 
                        || DsDaten.Tables["FacilityZuPersonZuActivity"].Select(string.Format("FK_FacilityZuPerson = '{0}'", fk_FacilityZuPerson)).Count() == 0)
                        GetActivitiesZuFacility(fk_FacilityZuPerson);
                    else
                        DsDaten.Tables["FacilityZuPersonZuActivity"].DefaultView.RowFilter = string.Format("FK_FacilityZuPerson = '{0}'", fk_FacilityZuPerson);
                }
                if (System.Convert.ToBoolean(detailType & (int)FacilityDetailType.Type))
                {
                    // Same pattern as the activity branch: load when missing or empty for this
                    // facility, otherwise only reset the view filter.
                    if (DsDaten.Tables["FacilityZuPersonZuType"] == null 
                        || DsDaten.Tables["FacilityZuPersonZuType"].Select(string.Format("FK_FacilityZuPerson = '{0}'", fk_FacilityZuPerson)).Count() == 0)
                        GetTypesZuFacility(fk_FacilityZuPerson);
                    else
                        DsDaten.Tables["FacilityZuPersonZuType"].DefaultView.RowFilter = string.Format("FK_FacilityZuPerson = '{0}'", fk_FacilityZuPerson);
                }
                if (System.Convert.ToBoolean(detailType & (int)FacilityDetailType.KSA))
                {
                    // Rows.Find needs a primary key on FacilityZuPerson. The found row's
                    // FK_PersonFacility, not the FacilityZuPerson key, is what keys the
                    // KonZertSammelauftragZuFacility rows.
                    DataRow dr = DsDaten.Tables["FacilityZuPerson"].Rows.Find(fk_FacilityZuPerson);
                    Guid pkPersonFacility = ConvertEx.GuidFromString(StringFromColumn(dr, "FK_PersonFacility"));
                    if (DsDaten.Tables["KonZertSammelauftragZuFacility"] == null 
                        || DsDaten.Tables["KonZertSammelauftragZuFacility"].Select(string.Format("FK_PersonFacility = '{0}'", pkPersonFacility,true)).Count() == 0)
                        GetKontrollenZuFacility(pkPersonFacility);
                    else
                        DsDaten.Tables["KonZertSammelauftragZuFacility"].DefaultView.RowFilter = string.Format("FK_PersonFacility = '{0}'", pkPersonFacility,true);
                    // PopupInfo is added only once, then every loaded row, including rows of other
                    // facilities kept in the table, gets the text "info".
                    if (!DsDaten.Tables["KonZertSammelauftragZuFacility"].Columns.Contains("PopupInfo"))
                        DsDaten.Tables["KonZertSammelauftragZuFacility"].Columns.Add("PopupInfo", typeof(string));
                    foreach (DataRow drKSAZuFacility in DsDaten.Tables["KonZertSammelauftragZuFacility"].Rows)
                    {
                        drKSAZuFacility["PopupInfo"] = "info";
                    }
                    // AcceptChanges makes the PopupInfo assignments original values, so they are
                    // not seen as pending changes by a later save.
                    DsDaten.Tables["KonZertSammelauftragZuFacility"].AcceptChanges();
                }
            }
            // OrderDetails is an expression column with the constant expression "true": it is
            // computed, read-only and true for every row, and it is added only once.
            if (!DsDaten.Tables["FacilityZuPerson"].Columns.Contains("OrderDetails"))
                DsDaten.Tables["FacilityZuPerson"].Columns.Add("OrderDetails", Type.GetType("System.Boolean"), "true");

            // treeView runs even when the detail block was skipped, and it does nothing when the
            // status search table is absent. When flagMetaDataFacilityTypes is set, the distinct
            // type numbers from the search result are then passed with the FacilityTypes and
            // hilFacilityTypes names.
            treeView();

            // Metadatem Selectbox laden für FacilityTypes
            if (flagMetaDataFacilityTypes)
                flagMetadataBySearchResultTable(extractConcatenatedFacilityTypes(), "FacilityTypes", "hilFacilityTypes");
            
            // Returns the key actually used, which may be the one read from the loaded table
            // rather than the one passed in.
            return fk_FacilityZuPerson;
        }

        /// <summary>
        /// Picks the hilSaison row with Aktuell = 1, falls back to the first row when none is
        /// flagged, and returns Guid.Empty when the table is missing or empty; it reads
        /// DsMetaDaten, so the lookup data must be loaded first.
        /// </summary>
        private Guid getAktuelleSaison()
        {
            DataTable dt = DsMetaDaten.Tables["hilSaison"];
            if (dt != null && dt.Rows.Count > 0)
            {
                DataRow[] dr = dt.Select("Aktuell = 1 ");
                if (dr.Length == 0)
                    return (Guid)dt.Rows[0]["PK_KonZertSaison"];
                else
                    return (Guid)dr[0]["PK_KonZertSaison"];
            }
            else
                return Guid.Empty;
        }

        /// <summary>
        /// Loads the KontrollStellenPerson rows by primary key and returns FK_Kontrollstelle of row
        /// 0, with Guid.Empty as the fallback.
        /// </summary>
        public Guid GetKontrollstelleZuPerson(Guid pkPerson)
        {
            DataTable dtProdStaette = this.FillDaten("KontrollStellenPerson", pkPerson, SearchMethod.By_PK);
            return dtProdStaette.FieldWithCheck<Guid>("FK_Kontrollstelle", 0, Guid.Empty);
        }

        /// <summary>
        /// Walks the status rows in DefaultView order and emits a Saison header (Ebene 0), a header
        /// for each new PK_KonZertSammelAuftrag (Ebene 1), then the row itself (Ebene 2). Example:
        /// source rows (S1,K1,a), (S1,K1,b), (S2,K2,c) give S1=0, K1=1, a=2, b=3, S2=4, K2=5, c=6
        /// in Reihung. Rows are not re-sorted, and a header is emitted only on the first sighting
        /// of a key, so the source order decides the grouping.
        /// </summary>
        private void treeView()
        {
            DataTable dt = this.DsDaten.Tables[DataTableNameSuche];
            
            if (dt != null)
            {
                Dictionary<string, string> counterSaison = new Dictionary<string,string>();
                Dictionary<string, string> counterKSA = new Dictionary<string, string>();
                // Clone copies the columns and constraints but no rows.
                DataTable dtTree = dt.Clone();
                dtTree.Columns.Add("Ebene", typeof(int));//Ebenen hinzufügen
                // Data rows are later added from the source ItemArray, which has fewer values than
                // the tree table has columns, so Ebene takes this default of 2 and
                // NichtKontrolliertWeb takes its default image path.
                dtTree.Columns["Ebene"].DefaultValue = 2;
                dtTree.Columns.Add("NichtKontrolliertWeb", typeof(string));
                dtTree.Columns["NichtKontrolliertWeb"].DefaultValue = "images/null.gif";
                dtTree.TableName = DataTableNameSucheTree;
                int reihung = 0;
                foreach (DataRowView drv in dt.DefaultView)//Saisons
                {
                    DataRow dr = drv.Row;
                    String Saison = StringFromColumn(dr, "Saison");
                    string pkKsa = StringFromColumn(dr, "PK_KonZertSammelAuftrag");

                    if (!counterSaison.ContainsKey(Saison))
                    {
                        counterSaison.Add(Saison, Saison);
                        DataRow drSaison = dtTree.NewRow();
                        // Header rows correspond to no stored order, so they get a new random
                        // PK_KonZertAuftrag that does not clash with a data row's key.
                        drSaison["PK_KonZertAuftrag"] = Guid.NewGuid();
                        drSaison["PK_KonZertSammelAuftrag"] = Guid.Empty;
                        drSaison["Saison"] = Saison;
                        drSaison["Reihung"] = reihung++;
                        drSaison["Ebene"] = 0;
                        dtTree.Rows.Add(drSaison);
                    }
                    

                    // The header dictionary is keyed by PK_KonZertSammelAuftrag alone, so a key
                    // seen under one Saison gets no second header under another.
                    if (!counterKSA.ContainsKey(pkKsa))
                    {
                        counterKSA.Add(pkKsa, pkKsa);
                        DataRow drKSA = dtTree.NewRow();
                        drKSA["PK_KonZertAuftrag"] = Guid.NewGuid();
                        // new Guid(string) throws a FormatException when the column text is not a
                        // Guid, for example an empty string.
                        drKSA["PK_KonZertSammelAuftrag"] = new Guid(pkKsa);
                        drKSA["FK_WfInstanz"] = dr["FK_WfInstanz"];
                        drKSA["Saison"] = Saison;
                        drKSA["Reihung"] = reihung++;
                        drKSA["Ebene"] = 1;
                        dtTree.Rows.Add(drKSA);
                    }

                    // Reihung is written into the source row as well, which changes that row in
                    // the status search table before its values are copied.
                    dr["Reihung"] = reihung++;
                    dtTree.Rows.Add(dr.ItemArray);
                }
                foreach (DataRow dr in dtTree.Rows)
                {
                    // The value is compared as text, so only a column that reads exactly "-1"
                    // switches the row to the red icon.
                    if (StringFromColumn(dr, "NichtKontrolliert") == "-1")
                        dr["NichtKontrolliertWeb"] = "images/icon/ampelRed.gif";

                }
                this.addDsTable(dtTree);
            }
        }

        /// <summary>
        /// Returns one row per distinct number found in the pipe-separated FacilityTypes values of
        /// the search result; for example "1|5" and "5|7" give 1, 5 and 7.
        /// </summary>
        private DataTable extractConcatenatedFacilityTypes()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("FacilityTypes", Type.GetType("System.Int32"));

            Dictionary<int, int> dictFacilityTypes = new Dictionary<int, int>();


            // DefaultView.ToTable(true, ...) returns the distinct FacilityTypes strings and
            // honours the view's current RowFilter.
            foreach (DataRow drw in DsDaten.Tables["FacilityZuPerson"].DefaultView.ToTable(true, new string[] { "FacilityTypes" }).Rows)
            {
                // A null field is read as an empty string, and parts that do not parse as int are
                // skipped.
                string[] arr = drw.FieldI<string>("FacilityTypes", "").Split('|');
                int res = 0;
                foreach (string s in arr)
                    if (int.TryParse(s, out res))
                        dictFacilityTypes[res] = res;
            }
            foreach (KeyValuePair<int, int> kv in dictFacilityTypes)
                dt.Rows.Add(new object[] { kv.Value });

            return dt;
        }


        /// <summary>
        /// Activity type number; the trailing comment names the web application where it is used.
        /// </summary>
        public enum ActivityZuFacilityType
        {
            AktivitätenFacilitySealUse = 3034564 //Für Testee in der Webapplikation FacilitySealUse
        }

        /// <summary>
        /// Bit flags combined with | for GetDatenWeb's detailType; All (65535) sets the low 16
        /// bits, which covers every listed flag.
        /// </summary>
        public enum FacilityDetailType
        {
            None = 0,
            Activity = 1,
            Type = 2,
            KSA = 4,
            Produkt = 8,
            All = 65535
        }

        /// <summary>
        /// Facility type numbers, passed as their decimal value in the type parameter of several
        /// procedures.
        /// </summary>
        public enum FacilityZuPersonZuType
        {
            Site = 3129942,
            Subcontractor = 7000301
        } 

        /// <summary>
        /// Aktivitäten (KonZertActivities) zu der FacilityZuPerson holen
        /// </summary>
        /// <param name="fk_FacilityZuPerson"></param>
        /// <param name="rowStateId">Soll nicht in der DB gespeichert werden</param>
        public void GetActivitiesZuFacility(Guid fk_FacilityZuPerson, int rowStateId = 0)
        {
            // The key is turned into a string once and used both as the procedure parameter and in
            // the filter expressions.
            String strPk_FacilityZuPerson = fk_FacilityZuPerson.ToString();
            IDataAccessObject donCarry = this.getDataAccessObject("FacilityZuPersonZuActivity");

            if (DsDaten.Tables.Contains("FacilityZuPersonZuActivity"))
            {
                DataTable dt = DsDaten.Tables["FacilityZuPersonZuActivity"];
                DataRow[] rows = dt.Select("FK_FacilityZuPerson = '" + strPk_FacilityZuPerson + "'");
                // Fetches only when no row for this facility is loaded yet, so rows already edited
                // for it are not overwritten by a refetch.
                if (rows.Length == 0)
                {
                    // rowStateId is passed as the second procedure parameter; the doc comment
                    // describes it as not to be stored in the database.
                    DataTable dtActivityFacilityZuPerson = donCarry.GetDaten(new string[] { strPk_FacilityZuPerson, rowStateId.ToString() });
                    dt.Merge(dtActivityFacilityZuPerson);
                }
            }
            else
                DsDaten.Tables.Add(donCarry.GetDaten(new string[] { strPk_FacilityZuPerson, rowStateId.ToString() }));

            DsDaten.Tables["FacilityZuPersonZuActivity"].DefaultView.RowFilter = "FK_FacilityZuPerson = '" + strPk_FacilityZuPerson + "'";
            String Activites = "";
            // Joins Bezeichnung of rows with JaNein = 1 as "A, B, "; the next step cuts the last
            // two characters, giving "A, B", and with no matches the summary stays an empty
            // string.
            foreach (DataRow dr in DsDaten.Tables["FacilityZuPersonZuActivity"].Select("JaNein = 1"))
            {
                Activites = Activites + dr["Bezeichnung"] + ", ";
            }
            if (Activites.Length > 0)
            {
                Activites = Activites.Substring(0, Activites.Length - 2);
            }
            // A one-row, one-column table named Activity carries the summary text.
            DataTable dtDateColAct = new DataTable("Activity");
            DataColumn colDateAct = new DataColumn("Activities", typeof(string));
            dtDateColAct.Columns.Add(colDateAct);
            DataRow rowDateColAct = dtDateColAct.NewRow();
            rowDateColAct["Activities"] = Activites;
            dtDateColAct.Rows.Add(rowDateColAct);
            this.addDsTable(dtDateColAct);
        }

        /// <summary>
        /// FacilityZuPersonZuType holen
        /// </summary>
        /// <param name="fk_FacilityZuPerson"></param>
        public void GetTypesZuFacility(Guid fk_FacilityZuPerson)
        {
            String strPk_FacilityZuPerson = fk_FacilityZuPerson.ToString();
            IDataAccessObject donCarry = this.getDataAccessObject("FacilityZuPersonZuType");

            // Same load-once pattern as the activity loader, but the type procedure takes only the
            // facility key.
            if (DsDaten.Tables.Contains("FacilityZuPersonZuType"))
            {
                DataTable dt = DsDaten.Tables["FacilityZuPersonZuType"];
                DataRow[] rows = dt.Select("FK_FacilityZuPerson = '" + strPk_FacilityZuPerson + "'");
                if (rows.Length == 0)
                {
                    DataTable dtFacilityType = donCarry.GetDaten(new string[] { strPk_FacilityZuPerson });
                    dt.Merge(dtFacilityType);
                }
            }
            else
                DsDaten.Tables.Add(donCarry.GetDaten(new string[] { strPk_FacilityZuPerson }));

            DsDaten.Tables["FacilityZuPersonZuType"].DefaultView.RowFilter = "FK_FacilityZuPerson = '" + strPk_FacilityZuPerson + "'";
        }
        /// <summary>
        /// KonZertSammelauftragZuFacility holen
        /// </summary>
        /// <param name="fk_PersonFacility"></param>
        public void GetKontrollenZuFacility(Guid fk_PersonFacility)
        {
            // Keyed by the facility-person, not by FacilityZuPerson, because the rows belong to
            // FK_PersonFacility.
            String strPkPersonFacility = fk_PersonFacility.ToString();
            IDataAccessObject donCarry = this.getDataAccessObject("KonZertSammelauftragZuFacility");
            if (DsDaten.Tables.Contains("KonZertSammelauftragZuFacility"))
            {
                DataRow[] rows = DsDaten.Tables["KonZertSammelauftragZuFacility"].Select("FK_PersonFacility = '" + strPkPersonFacility + "'");
                if (rows.Length == 0)
                    DsDaten.Tables["KonZertSammelauftragZuFacility"].Merge(donCarry.GetDaten(new string[] { strPkPersonFacility }));
            }
            else
                DsDaten.Tables.Add(donCarry.GetDaten(new string[] { strPkPersonFacility }));

            DsDaten.Tables["KonZertSammelauftragZuFacility"].DefaultView.RowFilter = "FK_PersonFacility = '" + strPkPersonFacility + "'";
        }


        /// <summary>
        /// FacilityZuPersonDetail holen
        /// </summary>
        public void GetFacilityZuPersonDetail(String fkFacilityZuPerson, int rowStateId)
        {
            IDataAccessObject donCarry = this.getDataAccessObject("FacilityZuPersonDetail");

            if (DsDaten.Tables.Contains("FacilityZuPersonDetail"))
            {
                DataTable dt = DsDaten.Tables["FacilityZuPersonDetail"];
                // The detail table is keyed by PK_FacilityZuPerson, which is the same value as the
                // FacilityZuPerson row's key.
                DataRow[] rows = dt.Select("PK_FacilityZuPerson = '" + fkFacilityZuPerson + "'");
                if (rows.Length == 0)
                {
                    DataTable dtFacilityZuPerson = donCarry.GetDaten(new string[] { fkFacilityZuPerson, rowStateId.ToString() });
                        dt.Merge(dtFacilityZuPerson);
                }
            }
            else
                DsDaten.Tables.Add(donCarry.GetDaten(new string[] { fkFacilityZuPerson.ToString(), rowStateId.ToString() }));

            // The view filter ties the detail view to one facility; the count check below relies
            // on it to see whether that facility has a detail row.
            DsDaten.Tables["FacilityZuPersonDetail"].DefaultView.RowFilter = "PK_FacilityZuPerson = '" + fkFacilityZuPerson + "'";
            // neue, zu speichernde Zeile
            if (DsDaten.Tables["FacilityZuPersonDetail"].DefaultView.Count == 0)
            {
                // When no detail row exists, one is added carrying only the key; its Added state
                // makes Update insert it.
                DataRow dr = DsDaten.Tables["FacilityZuPersonDetail"].NewRow();
                dr["PK_FacilityZuPerson"] = fkFacilityZuPerson;
                DsDaten.Tables["FacilityZuPersonDetail"].Rows.Add(dr);
            }
        }

        public void FacilityZuPersonWithDetailSearch(Guid fkPerson, FacilityZuPersonZuType facilityType)
        {
            int intType = (int)facilityType;
            // Two positional parameters: the person key and the facility type number.
            this.FillDaten("FacilityZuPersonWithDetailSearch", new string[] { fkPerson.ToString(), intType.ToString() });
        }

        public void FacilityZuPersonHistorySearch(Guid fkFacilityZuPerson, FacilityZuPersonZuType facilityType)
        {
            int intType = (int)facilityType;
            // Fills the history table for one FacilityZuPerson key, filtered by the facility type
            // number.
            this.FillDaten("FacilityZuPersonHistory", new string[] { fkFacilityZuPerson.ToString(), intType.ToString() });
        }
        /// <summary>
        /// Update der Facility
        /// </summary>
        public void UpdateFacility()
        {
            // Saves only the FacilityZuPerson table; any error rolls the transaction back and is
            // rethrown to the caller.
            try
            {
                BeginnTran();
                IDataAccessObject dataAccess = this.getDataAccessObject("FacilityZuPerson", true);
                dataAccess.Update(this.DsDaten.Tables["FacilityZuPerson"]);
                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }

        /// <summary>
        /// setzt die Kontrollstelle in die Kunden-Instanz
        /// </summary>
        /// <param name="pkFacilityZuPerson"></param>
        /// <param name="fkKontrollstelleFacility"></param>
        public void UpdateKonZertDienstleistungZuKundeKontrollstelle(Guid pkFacilityZuPerson = default(Guid), Guid fkKontrollstelleFacility = default(Guid))
        {
            // The target row is the row found for the given key, or the only row when no key is
            // given and the table has exactly one row; in every other case the method does
            // nothing.
            DataTable dtFacility = Daten.Tables["FacilityZuPerson"];
            DataRow fDr;
            if (pkFacilityZuPerson != Guid.Empty && dtFacility.Rows.Find(pkFacilityZuPerson) != null)
                fDr = dtFacility.Rows.Find(pkFacilityZuPerson);
            else if (pkFacilityZuPerson == Guid.Empty && dtFacility.Rows.Count == 1)
                fDr = dtFacility.Rows[0];
            else
                return;

            // Nothing changes unless the service assignment table was loaded, for example by
            // GetDatenWeb.
            if (!Daten.Tables.Contains("KonZertDienstleistungZuKunde")) return;

            DataTable dtKdlZuKunde = Daten.Tables["KonZertDienstleistungZuKunde"];
            Guid fkKunde = fDr.FieldI<Guid>("PK_Kunde");
            // When the row lacks PK_Kunde, the customer is looked up from FK_PersonFacility; if
            // that also yields none, Debug.Fail reports it in debug builds and the method returns.
            if (fkKunde == Guid.Empty)
            {
                Person pers = new Person();
                fkKunde = pers.GetPK_Kunde(fDr.FieldI<Guid>("FK_PersonFacility"));
                if (fkKunde == Guid.Empty)
                {
                    Debug.Fail("Kein Kunde gefunden!");
                    return;
                }
            }
            // Without an explicit inspection body, the facility row's FK_KontrollstelleCurrent is
            // used.
            if (fkKontrollstelleFacility == Guid.Empty)
            {
                fkKontrollstelleFacility = fDr.FieldI<Guid>("FK_KontrollstelleCurrent");
            }

            Guid pkKdl = fDr.FieldI<Guid>("FK_KonZertDienstleistungZuKunde");
            // With no linked assignment and a known inspection body, a primary service assignment
            // is reused or created instead.
            if (pkKdl == Guid.Empty)//keine Instanz vorhanden => vielleicht gibt es aber eine ZBD
            {
                if (fkKontrollstelleFacility != Guid.Empty)//nur wenn eine Kontrollstelle SG zugeordnet wird
                {
                    //mit der Instanz überprüfen ob eine ZBD vorhanden ist
                    Guid pkDienstleistung = Guid.Empty;
                    var kdlS = new KonZertDienstleistungSuche();
                    // Loads the service search with empty criteria and takes the first service
                    // flagged PrimaryService; if none is flagged, nothing is created and control
                    // falls through to the Find below.
                    kdlS.GetDaten("", null, null, null, null, null, null, false);
                    foreach (DataRow drDl in kdlS.Daten.Tables["KonZertDienstleistungSuche"].Rows.Cast<DataRow>().Where(drDl => drDl.FieldI<bool>("PrimaryService",false)))
                    {
                        pkDienstleistung = drDl.FieldI<Guid>("PK_KonZertDienstleistung");
                        break;
                    }
                    if (pkDienstleistung != Guid.Empty)
                    {
                        DataRow kdlNeu = null;
                        //check ZBD vorhanden?
                        foreach (DataRow dr in Daten.Tables["KonZertDienstleistungZuKunde"].Rows)
                        {
                            // Deleted rows are skipped, since reading their current values would
                            // throw.
                            if (dr.RowState == DataRowState.Deleted)
                                continue;
                            // An assignment is reused only when it is not flagged Deleted, is a
                            // ZBD master, and matches the user's current season, the customer and
                            // the chosen service.
                            if (!dr.FieldI<bool>("Deleted", false)
                                && dr.FieldI<bool>("IsZBDMaster", false)
                                && dr.FieldI<Guid>("FK_KonZertSaison") == Midetec.eCLib.User.KonzertSaison.PK_KonzertSaison
                                && dr.FieldI<Guid>("FK_Kunde") == fkKunde
                                && dr.FieldI<Guid>("FK_KonZertDienstleistung") == pkDienstleistung)
                            {
                                kdlNeu = dr;
                                break;
                            }
                        }
                        if (kdlNeu == null)
                            kdlNeu = newRow(Daten.Tables["KonZertDienstleistungZuKunde"]);
                        // The same fields are written whether the row is reused or new, which also
                        // moves a reused row to the new inspection body and sets DienstleistungVon
                        // to today.
                        kdlNeu.SetFieldI("FK_Kunde", fkKunde);
                        kdlNeu.SetFieldI("FK_KonZertSaison", Midetec.eCLib.User.KonzertSaison.PK_KonzertSaison);
                        kdlNeu.SetFieldI("FK_Kontrollstelle", fkKontrollstelleFacility);
                        kdlNeu.SetFieldI("FK_KonZertDienstleistung", pkDienstleistung);
                        kdlNeu.SetFieldI("DienstleistungVon", DateTime.Today);
                        kdlNeu.SetFieldI("IsZBDMaster", true);
                        kdlNeu.SetFieldI("PrimaryService", true);
                        // Links the facility row to the assignment, so later calls take the
                        // existing-assignment path below.
                        fDr.SetFieldI("FK_KonZertDienstleistungZuKunde", kdlNeu.FieldI<Guid>("PK_KonZertDienstleistungZuKunde"));

                        // The service assignment object is created on this object's DsDaten and
                        // saves the assignment table, then the method returns without running the
                        // comparison below.
                        var kdlzk = new KonZertDienstleistungZuKunde(DsDaten);
                        kdlzk.UpdateKonZertZuKunde();
                        return;
                    }
                }
            }
            // When the linked key matches no loaded assignment row, nothing changes.
            if (dtKdlZuKunde.Rows.Find(pkKdl) == null)
                return;
            DataRow kdlDr = dtKdlZuKunde.Rows.Find(pkKdl);
            Guid fkKontrollstelle = kdlDr.FieldI<Guid>("FK_Kontrollstelle");
            // The change is applied only when the UpdateKonZertDienstleistungZuKunde column exists
            // and FieldWithCheck reads it as true at row 0, with false as the fallback.
            if (dtFacility.Columns.Contains("UpdateKonZertDienstleistungZuKunde")
                && dtFacility.FieldWithCheck("UpdateKonZertDienstleistungZuKunde", 0, false))
            {
                if (fkKontrollstelleFacility != fkKontrollstelle)
                {
                    var kdlzk = new KonZertDienstleistungZuKunde(DsDaten);
                    object checkFk = DBNull.Value;
                    // An empty inspection body is stored as DBNull, so the assignment's
                    // FK_Kontrollstelle is cleared rather than set to Guid.Empty.
                    if (fkKontrollstelleFacility != Guid.Empty)
                        checkFk = fkKontrollstelleFacility;
                    kdlDr.SetFieldI("FK_Kontrollstelle", checkFk);
                    kdlzk.UpdateKonZertZuKunde();
                }
            }
        }


        /// <summary>
        /// Collects the FacilityZuPerson keys touched in the three tracked tables, without
        /// duplicates, for the history write in Update.
        /// </summary>
        private List<Guid> GetFacilityZuPersonChangesList()
        {
            List<Guid> liPkFacilityZuPerson = new List<Guid>();
            CheckChanges(ref liPkFacilityZuPerson, "FacilityZuPerson");
            CheckChanges(ref liPkFacilityZuPerson, "FacilityZuPersonDetail");
            CheckChanges(ref liPkFacilityZuPerson, "FacilityZuPersonZuActivity");
            return liPkFacilityZuPerson;
        }

        private void CheckChanges(ref List<Guid> liPkFacilityZuPerson, string tableName)
        {
            if (!DsDaten.Tables.Contains(tableName)) return;
            DataTable dtTable = DsDaten.Tables[tableName];
            // The parent table carries PK_FacilityZuPerson and the child tables
            // FK_FacilityZuPerson; this picks whichever column the table has.
            string fieldNamePkFacilityZuPerson = dtTable.Columns.Contains("PK_FacilityZuPerson") ? "PK_FacilityZuPerson" : "FK_FacilityZuPerson";
            // GetChanges returns null when the table holds no added, modified or deleted rows, and
            // then nothing is collected.
            DataTable dt = dtTable.GetChanges();
            if (dt != null)
                foreach (DataRow dr in dt.Rows)
                {
                    if (dr.RowState == DataRowState.Deleted)
                    {
                        // Deleted rows expose only their original values; reading the current
                        // version would throw DeletedRowInaccessibleException.
                        var pkFacilityZuPerson = new Guid(dr[fieldNamePkFacilityZuPerson, DataRowVersion.Original].ToString());
                        if (!liPkFacilityZuPerson.Contains(pkFacilityZuPerson))
                            liPkFacilityZuPerson.Add(pkFacilityZuPerson);
                    }
                    else
                    {
                        // Added or modified rows count only when GetChangedColumns reports at
                        // least one column.
                        var lstChanges = dr.GetChangedColumns().ToList();
                        if (lstChanges.Count > 0)
                        {
                            var pkFacilityZuPerson = dr.FieldI<Guid>(fieldNamePkFacilityZuPerson);
                            if (!liPkFacilityZuPerson.Contains(pkFacilityZuPerson))
                                liPkFacilityZuPerson.Add(pkFacilityZuPerson);
                        }
                    }
                }
        }

        public void Update()
        {
            // The setting is read as a string and compared case-insensitively with "true"; any
            // other value or a missing setting disables the history write.
            bool blnNeedWriteHistory = this.LoadEinstellung("FacilityZuPersonHistory", "false").ToLower() == "true";

            List<Guid> liPkFacilityZuPerson = new List<Guid>();
            if (blnNeedWriteHistory)
                liPkFacilityZuPerson = GetFacilityZuPersonChangesList();
            
            IDataAccessObject daFacility = this.getDataAccessObject("FacilityZuPerson", true);
            IDataAccessObject daActivity = this.getDataAccessObject("FacilityZuPersonZuActivity", true);
            IDataAccessObject daType = this.getDataAccessObject("FacilityZuPersonZuType", true);
            IDataAccessObject daDetail = this.getDataAccessObject("FacilityZuPersonDetail", true);
            IDataAccessObject daHistory = this.getDataAccessObject("FacilityZuPersonHistoryWrite", true);

            try
            {
                // All writes below share one transaction; FacilityZuPerson is written before the
                // tables keyed by FK_FacilityZuPerson.
                BeginnTran();
                String _tableName;
                _tableName = "FacilityZuPerson";
                if (this.DsDaten.Tables.Contains(_tableName))
                {
                    daFacility.Update(DsDaten.Tables[_tableName]);
                }
                _tableName = "FacilityZuPersonZuActivity";
                if (this.DsDaten.Tables.Contains(_tableName))
                {
                    daActivity.Update(DsDaten.Tables[_tableName]);
                }
                _tableName = "FacilityZuPersonZuType";
                if (this.DsDaten.Tables.Contains(_tableName))
                {
                    daType.Update(DsDaten.Tables[_tableName]);
                }
                _tableName = "FacilityZuPersonDetail";
                if (this.DsDaten.Tables.Contains(_tableName))
                {
                    daDetail.Update(DsDaten.Tables[_tableName]);
                }

                if (liPkFacilityZuPerson.Count > 0)
                {
                    // One history row is written per changed key, and all rows share a single
                    // timestamp taken once, so they mark the same save.
                    DataTable dtHistory = new DataTable("FacilityZuPersonHistoryWrite");
                    dtHistory.Columns.Add("PK_FacilityZuPerson", typeof(Guid));
                    dtHistory.Columns.Add("TimestampForUpdate", typeof(DateTime));
                    DateTime dtTimestampForUpdate = DateTime.Now;
                    foreach (Guid pkFacilityZuPerson in liPkFacilityZuPerson)
                    {
                        DataRow drTransfer = dtHistory.NewRow();
                        drTransfer.SetFieldI("PK_FacilityZuPerson", pkFacilityZuPerson);
                        drTransfer.SetFieldI("TimestampForUpdate", dtTimestampForUpdate);
                        dtHistory.Rows.Add(drTransfer);
                    }
                    // AcceptChanges clears the Added state of the new rows before SetMod is
                    // applied and the table is passed to the history writer.
                    dtHistory.AcceptChanges();
                    SetMod(dtHistory);
                    daHistory.Update(dtHistory);
                }
                CommitTran();
            }
            catch (Exception exDal)
            {
                // Any failure rolls back every write above, including the history rows, and the
                // exception is rethrown.
                RollBackTran();
                throw exDal;
            }
        }
        /// <summary>
        /// Empty facility keys are sent as null parameters. The new PK_FacilityLogging is read from
        /// row 0, so an empty result throws, and the using block disposes the returned table.
        /// </summary>
        public Guid FacilityLoggingAdd(Guid fk_Person, Guid fk_PersonFacility, Guid fk_FacilityZuPerson)
        {
            using (DataTable dt = getDataAccessObject("FacilityLoggingAdd")
                .GetDaten(new string[]{   fk_Person.ToString()
                                        , fk_PersonFacility == Guid.Empty ? null : fk_PersonFacility.ToString()
                                        , fk_FacilityZuPerson == Guid.Empty ? null : fk_FacilityZuPerson.ToString()
                                    } ) )
                return (Guid)dt.Rows[0]["PK_FacilityLogging"];
        }
        /// <summary>
        /// Uses the same null mapping as FacilityLoggingAdd; the one-row result is checked only by
        /// Debug.Assert in debug builds.
        /// </summary>
        public void FacilityLoggingUpd(Guid pk_FacilityLogging, Guid pk_PersonFacility, Guid pk_FacilityZuPerson)
        {
            using (DataTable dt = getDataAccessObject("FacilityLoggingUpd")
                .GetDaten(new string[]{   pk_FacilityLogging.ToString()
                                        , pk_PersonFacility == Guid.Empty ? null : pk_PersonFacility.ToString()
                                        , pk_FacilityZuPerson == Guid.Empty ? null : pk_FacilityZuPerson.ToString()
                                    } ) )
                Debug.Assert(dt.Rows.Count == 1);
        }

        /// <summary>
        /// Returns the result of the FacilityZuPersonRulesCheck procedure for the person key as
        /// given, without adding it to DsDaten.
        /// </summary>
        public DataTable CheckFacilities(string FK_Person)
        {
            IDataAccessObject donCarry = getDataAccessObject("FacilityZuPersonRulesCheck");
            DataTable dtFacility = donCarry.GetDaten(new string[] { FK_Person });
            return dtFacility;
        }
        #endregion

    }
}
