/*
 * Maintains one article and its dependent tables in DsDaten, with lookup tables in a static DsMeta
 * for each class. GetMetaDaten builds the lookups. GetDaten loads the article, its
 * ArtikelZuRabattArtikel and ArtikelZuVerknuepfung rows, the article list, discount models, USt
 * groups and currencies. The GetDaten loaders for side tables each load once and raise a flag.
 * Update writes the three main tables and then only the flagged side tables, all in one
 * transaction. The Eingangsrechnung subclass sets a flag that changes several queries, and it
 * keeps its own static lookups.
 */
using System;
using System.Data;
using Midetec.eCLib;
using ValnoVio.eCInterfaces;
using Midetec.Core.Data;

namespace Midetec.eCLib
{
    /// <summary>
    /// Differs from the base class only in the eingangsrechnung flag and in its own static lookup
    /// store.
    /// </summary>
    public class ArtikelverwaltungEingangsrechnung : Artikelverwaltung
    {
        // Its own lookups, so that they don't replace those of the normal article management.
        private static DataSet _dsMeta;

        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public ArtikelverwaltungEingangsrechnung()
        {
            eingangsrechnung = true;
        }

        public override void GetMetaDaten()
        {
            // The flag is set again right before the base call, so it is true while the base
            // builds the number range, the calculation types and the other flag-dependent lookups.
            this.eingangsrechnung = true;
            base.GetMetaDaten();
        }
    }

    public class Artikelverwaltung : eCDataLib, IDataLib 
    {
        /// <summary>
        /// Static, so all plain Artikelverwaltung instances share one lookup DataSet; the subclass
        /// overrides _DsMeta to use its own.
        /// </summary>
        private static DataSet _dsMeta;

        /// <summary>
        /// Gibt an ob true, dann ist es eine Eingangsrechnung sonst ist es eine Postrechnung
        /// </summary>
        protected bool eingangsrechnung;

        /// <summary>
        /// Each flag is set only by its loader and is never cleared in this class, so it stays true
        /// for the life of the instance; Update uses it to decide whether that side table is
        /// written.
        /// </summary>
        public bool ContriesDataLoaded { get; private set; }
        public bool SpecificRightsLoaded { get; private set; }
        public bool AuditorRolePercentageLoaded { get; private set; }
        public bool GroupsLoaded { get; private set; }
        public bool FacilityGroupsLoaded { get; private set; }

        #region "Private"

        /// <summary>
        /// returns the Main Artikelverwaltung row, if it exists, and null otherwise
        /// </summary>
        /// <returns></returns>
        private DataRow GetArtikelRow()
        {
            // Throws if the Artikelverwaltung table has not been loaded, because the indexer then
            // yields null; GetDaten must run first.
            if (DsDaten.Tables["Artikelverwaltung"].Rows.Count > 0)
            {
                return DsDaten.Tables["Artikelverwaltung"].Rows[0];
            }
            else
            {
                return null;
            }
        }

        #endregion

        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        #region Public

        /// <summary>
        /// Fragt DataMetaDaten ab
        /// </summary>
        public override void GetMetaDaten()
        {
            this.DsMeta = new DataSet();
            DataSet dsMeta = DsMeta;

            dsMeta.Tables.Add(this.GetBerechnungsartDaten());
            dsMeta.Tables.Add(this.GetEinheitDaten());
            dsMeta.Tables.Add(this.GetNrKreis());
            dsMeta.Tables.Add(this.GetLaender(new object[] { "Land" }));
            dsMeta.Tables.Add(this.GetHilfsDaten("ArtikelGruppe", StDeletedRow.Show));
            dsMeta.Tables.Add(this.GetHilfsDatenLeer("Perioden", StDeletedRow.Show));
            dsMeta.Tables.Add(this.GetHilfsDatenLeer("Abrechnungsart", StDeletedRow.Show));
            dsMeta.Tables.Add(this.GetHilfsDatenLeer("Kostenart", StDeletedRow.Show));
            dsMeta.Tables.Add(this.GetHilfsDatenLeer("ArtikelLevel", StDeletedRow.Show));

            IDataAccessLayerBase.IDataAccessObject dataAccessObject = getDataAccessObject("ArtikelKoncheckZuPerson");
            // Loaded without parameters and renamed before it is added to the lookups.
            DataTable tmpDTable = dataAccessObject.GetDaten();
            tmpDTable.TableName = "hilKoncheckZuPerson";
            dsMeta.Tables.Add(tmpDTable);
        }
         /// <summary>
        ///Nr.Kreise laden, 3038867 = Artikel bzw. 3097226 = Eingangsrechnung
        /// </summary>
        /// <returns>Datatable</returns>
        private DataTable GetNrKreis()
        {
            // Only the flag selects the number range type; both options of GetAlleNrKreisArt are
            // passed as false.
            int fk_nrKreisArt = this.eingangsrechnung ? 3097226 : 3038867;
            
            DataTable myDataTable = GetAlleNrKreisArt(fk_nrKreisArt, false, false);
            myDataTable.TableName = "hilNrKreis";
            return myDataTable;
        }
        /// <summary>
        /// Laden der Daten für die Berechnungsart
        /// </summary>
        /// <returns></returns>
        private DataTable GetBerechnungsartDaten()
        {
            DataTable myDataTable = new DataTable();
            IDataAccessLayerBase.IDataAccessObject dataAccessObject = getDataAccessObject("AlleBerechnungsart");
            
            // The flag is passed as the text "True" or "False".
            myDataTable = dataAccessObject.GetDaten(this.eingangsrechnung.ToString());
            myDataTable.TableName = "hilBerechnungsart";

            InsertRowForNothingSelected(myDataTable, 0);// IK auslassen

            // The row with key 0, if there is one, gets an empty Einheit, so that choice shows no
            // unit.
            DataRow[] drs = myDataTable.Select("PK_Berechnungsart = 0");
            if (drs.Length != 0) drs[0]["Einheit"] = "";

            return myDataTable;
        }

        /// <summary>
        /// Laden der Daten für die Einheiten
        /// </summary>
        /// <returns></returns>
        private DataTable GetEinheitDaten()
        {
            DataTable myDataTable = new DataTable();
            IDataAccessLayerBase.IDataAccessObject dataAccessObject = getDataAccessObject("Get_AlleEinheit");

            dataAccessObject.Sprache = Sprache;
            dataAccessObject.User = this.User;
            myDataTable = dataAccessObject.GetDaten();
            myDataTable.TableName = "hilEinheit";
            addRowAll(myDataTable);
            return myDataTable;
        }

        /// <summary>
        /// Laden der Daten für die Nr.Kreis
        /// </summary>
        /// <returns></returns>
        private DataTable GetNrKreisDaten()
        {
            DataTable myDataTable = new DataTable();
            IDataAccessLayerBase.IDataAccessObject dataAccessObject = getDataAccessObject("Get_AlleNrKreis");

            dataAccessObject.Sprache = Sprache;
            dataAccessObject.User = this.User;
            myDataTable = dataAccessObject.GetDaten();
            myDataTable.TableName = "hilNrKreis";
            return myDataTable;
        }

        /// <summary>
        /// Laden der Daten für die USt-Gruppen
        /// </summary>
        /// <returns></returns>
        public DataTable GetUStGruppeDaten(int[] mandantenFilter)
        {
            string dabas_comma_sprtrennt = null;

            // An existing hilUStGruppe table is put into load mode, so refilling it suspends
            // notifications, index maintenance and constraint checks until EndLoadData.
            DataTable tomerge = this.DsDaten.Tables["hilUStGruppe"];
            if(tomerge!= null) tomerge.BeginLoadData();

            if (mandantenFilter != null && mandantenFilter.Length > 0)
            {
                // Mandant ids are joined with "-", so {3, 7} gives "3-7"; a null or empty array
                // passes null.
                dabas_comma_sprtrennt = string.Join("-", mandantenFilter);
            }

            tomerge = this.addDsTable("AlleUStGruppe", "hilUStGruppe", true, false, dabas_comma_sprtrennt, this.eingangsrechnung.ToString());
            // EndLoadData runs on the table returned by addDsTable, which turns constraint
            // checking back on.
            tomerge.EndLoadData();
            return tomerge;
        }

        /// <summary>
        /// Laden der Daten für die Discount Modelle
        /// </summary>
        /// <returns></returns>
        public DataTable GetDiscountModelDaten()
        {
            IDataAccessLayerBase.IDataAccessObject dataAccessObject = getDataAccessObject("DiscountModel");
            // The "---" row with Guid.Empty as its key is appended after the loaded rows and
            // serves as the empty choice.
            DataTable myDataTable = dataAccessObject.GetDaten((string)null, "1");
            DataRow newRow = myDataTable.NewRow();
            newRow["Bezeichnung"] = "---";
            newRow["PK_DiscountModel"] = System.Guid.Empty;
            myDataTable.Rows.Add(newRow);
            myDataTable.TableName = "hilDiscountModel";
            return myDataTable;
        }

        public void GetDaten(Guid pk_Artikel, int mandantenFilter)
        {
            // Each table is keyed by the article's Guid string, and ArtikelZuRabattArtikel is also
            // filtered by mandant.
            this.addDsTable("Artikelverwaltung", pk_Artikel.ToString());
            this.addDsTable("ArtikelZuRabattArtikel", pk_Artikel.ToString(), mandantenFilter.ToString());
            this.addDsTable("ArtikelZuVerknuepfung", pk_Artikel.ToString());

            // The old discount model rows are cleared first, so the merge below replaces them
            // instead of adding to them across calls.
            if (DsMeta.Tables.Contains("hilDiscountModel"))
            {
                DsMeta.Tables["hilDiscountModel"].Clear();
            }

            this.InsertRowForNothingSelected(this.addDsTable("ArtikelCmb", "hilArtikel", true, false, mandantenFilter.ToString()));

            // Select with an empty filter and the sort "Bezeichnung" returns all rows ordered by
            // name. They merge into hilDiscountModel in DsMeta, which other instances share
            // through the static field.
            DsMeta.Merge(this.GetDiscountModelDaten().Select("", "Bezeichnung"));

            // The single mandant is wrapped in an array, so 5 is passed on as "5".
            GetUStGruppeDaten(new[] { mandantenFilter });

            // Nachträglich laden
            IDataAccessLayerBase.IDataAccessObject dataAccessObject = getDataAccessObject("WaehrungCmb");
            // Renamed to hilWaehrung and merged into DsDaten, not into DsMeta.
            DataTable myDataTable = dataAccessObject.GetDaten(mandantenFilter.ToString());
            myDataTable.TableName = "hilWaehrung";
            DsDaten.Merge(myDataTable);
        }

        public void ReloadArtikelZuRabattArtikel(Guid pk_Artikel, int mandantenFilter)
        {
            // Reloads only the discount article table, through the overload that names the target
            // table explicitly.
            this.addDsTable("ArtikelZuRabattArtikel", "ArtikelZuRabattArtikel", true, false, pk_Artikel.ToString(), mandantenFilter.ToString());
        }

        /// <summary>
        /// Fragt die Daten von Business Layer ab
        /// </summary>
        void IDataLib.GetDaten(string[] param)
        {
        }

        /// <summary>
        /// Aktualisiert die Datenbank
        /// </summary> 
        public void Update()
        {
            // The data access objects are created before the try, so a failure here throws without
            // touching the transaction.
            IDataAccessLayerBase.IDataAccessObject dataAccessObject = getDataAccessObject("Artikelverwaltung", true);
            IDataAccessLayerBase.IDataAccessObject dataAccessObjectRabattArtikel = getDataAccessObject("ArtikelZuRabattArtikel", true);
            IDataAccessLayerBase.IDataAccessObject dataAccessObjectVerknuepfung = getDataAccessObject("ArtikelZuVerknuepfung", true);

            try
            {
                BeginnTran();

                // The three main tables are always written, so GetDaten must have loaded them. A
                // side table follows only when its loader has run in this instance.
                dataAccessObject.Update(DsDaten.Tables["Artikelverwaltung"]);
                dataAccessObjectRabattArtikel.Update(DsDaten.Tables["ArtikelZuRabattArtikel"]);
                dataAccessObjectVerknuepfung.Update(DsDaten.Tables["ArtikelZuVerknuepfung"]);

                if (ContriesDataLoaded)
                {
                    IDataAccessLayerBase.IDataAccessObject da = getDataAccessObject("ArtikelZuSTLaender", true);
                    da.Update(DsDaten.Tables["ArtikelZuSTLaender"]);
                }

                if (AuditorRolePercentageLoaded)
                {
                    IDataAccessLayerBase.IDataAccessObject da = getDataAccessObject("ArtikelZuAuditorRolePercentage", true);
                    da.Update(DsDaten.Tables["ArtikelZuAuditorRolePercentage"]);
                }

                if (SpecificRightsLoaded)
                {
                    IDataAccessLayerBase.IDataAccessObject da = getDataAccessObject("ArtikelZuSpecificRights", true);
                    da.Update(DsDaten.Tables["ArtikelZuSpecificRights"]);
                }

                if (GroupsLoaded)
                {
                    IDataAccessLayerBase.IDataAccessObject da = getDataAccessObject("ArtikelZuGroups", true);
                    da.Update(DsDaten.Tables["ArtikelZuGroups"]);
                }

                if (FacilityGroupsLoaded)
                {
                    IDataAccessLayerBase.IDataAccessObject da = getDataAccessObject("ArtikelToFacilityGroup", true);
                    da.Update(DsDaten.Tables["ArtikelToFacilityGroup"]);
                }

                // All writes commit together; any failure rolls all of them back and rethrows with
                // the original stack trace.
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }
        /// <summary>
        /// Prozedur übergeben um die nächste Artikelnummer im entsprechend ausgewählten Nr.Kreis zu holen
        /// </summary>
        public System.Data.DataSet GetNextArtikelNr()
        {
            // Any exception from the query is dropped, and the caller then gets a DataSet with no
            // tables.
            DataSet myDataSet = new DataSet();
            try
            {
                IDataAccessLayerBase.IDataAccessObject dataAccessObject = getDataAccessObject("Get_NextArtikelNr");

                dataAccessObject.Sprache = Sprache;
                dataAccessObject.User = this.User;

                // The Eingangsrechnung flag, as "True" or "False", is the only parameter.
                myDataSet.Tables.Add(dataAccessObject.GetDaten(this.eingangsrechnung.ToString()));
            }
            catch
            {
                
            }
            return myDataSet;
        }
        /// <summary>
        /// Fragt VAT Countries zu einem Artikel ab
        /// </summary> 
        public void GetDatenCountries(Guid PK_Artikel)
        {
            // Returns at once after the first load, even for a different PK_Artikel, so a second
            // article in the same instance keeps the first article's countries; the other
            // side-table loaders below behave the same way.
            if (ContriesDataLoaded) return;

            addDsTable("ArtikelZuSTLaender", PK_Artikel.ToString());
            ContriesDataLoaded = true;
        }

        /// <summary>
        /// Fragt Auditor Role Percentage zu einem Artikel ab
        /// </summary> 
        public void GetDatenAuditorRolePercentage(Guid PK_Artikel)
        {
            if (AuditorRolePercentageLoaded) return;

            addDsTable("ArtikelZuAuditorRolePercentage", PK_Artikel.ToString());
            AuditorRolePercentageLoaded = true;
        }

        /// <summary>
        /// Fragt Specific Rights zu einem Artikel ab
        /// </summary> 
        public void GetDatenSpecificRights(Guid PK_Artikel)
        {
            if (SpecificRightsLoaded) return;

            addDsTable("ArtikelZuSpecificRights", PK_Artikel.ToString());
            SpecificRightsLoaded = true;
        }

        /// <summary>
        /// Fragt Groups zu einem Artikel ab
        /// </summary> 
        public void GetDatenGroups(Guid PK_Artikel)
        {
            if (GroupsLoaded) return;

            addDsTable("ArtikelZuGroups", PK_Artikel.ToString());
            GroupsLoaded = true;
        }

        /// <summary>
        /// Fragt Facility Groups zu einem Artikel ab
        /// </summary> 
        public void GetDatenFacilityGroups(Guid PK_Artikel)
        {
            if (FacilityGroupsLoaded) return;

            addDsTable("ArtikelToFacilityGroup", PK_Artikel.ToString());
            FacilityGroupsLoaded = true;
        }

        /// <summary>
        /// sets the name of the vorlage to print on the invoice
        /// </summary>
        /// <param name="FK_Vorlagen"></param>
        public void SetVorlage(Guid FK_Vorlagen)
        {
            // Does nothing when no article row is loaded.
            DataRow row = GetArtikelRow();
            if (row != null) row["FK_VorlagenBeschreibung"] = FK_Vorlagen;
        }

        /// <summary>
        /// sets the name of the vorlage to print on the internal invoice
        /// </summary>
        /// <param name="FK_Vorlagen"></param>
        public void SetVorlageIntern(Guid FK_Vorlagen)
        {
            DataRow row = GetArtikelRow();
            if (row != null) row["FK_VorlagenBeschreibungIntern"] = FK_Vorlagen;
        }

        /// <summary>
        /// gets the name of the vorlage to print on the invoice
        /// </summary>
        /// <returns></returns>
        public Guid GetVorlage()
        {
            DataRow row = GetArtikelRow();
            if (row == null) return Guid.Empty;

            // Guid.Empty is passed to FieldI as the fallback; a missing row also yields
            // Guid.Empty.
            return row.FieldI<Guid>("FK_VorlagenBeschreibung", Guid.Empty);
        }

        /// <summary>
        /// gets the name of the vorlage to print on the internal invoice
        /// </summary>
        /// <returns></returns>
        public Guid GetVorlageIntern()
        {
            DataRow row = GetArtikelRow();
            if (row == null) return Guid.Empty;

            return row.FieldI<Guid>("FK_VorlagenBeschreibungIntern", Guid.Empty);
        }
        #endregion
    }
}
