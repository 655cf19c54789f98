/*
 * Loads, filters and saves a Landwirt's fields, their parcels and the crop and field quick-entry
 * grids as DataTables in the inherited DsDaten/Daten set, with lookup tables kept in a meta set
 * that every instance shares. A caller runs GetMetaDaten and GetDaten for the Landwirt first, then
 * the season loaders. Each season loader either fills through FillDaten (web) or clears the table
 * and merges the data-access result (desktop), then sets column defaults. Update writes every
 * loaded table in one transaction and, when certified rows changed, refreshes certification
 * afterwards. ZertTimeStamp is carried from call to call and sent with the queries.
 */
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using ValnoVio.eCInterfaces;
using Midetec.eCLib.SCM;
using static Midetec.eCLib.User;
using IDataAccessLayerBase;

using BusinessLayerBase;

namespace Midetec.eCLib.FelderKulturen
{
    /// <summary>
    /// "FelderKulturen" LIB Klasse
    /// 
    /// </summary>
    public sealed class FelderKulturen : eCDataLib, IDataLib
    {

        #region Data Tables, Properties, etc

        ///// <summary>
        ///// Für die "Schnelle Eingabe" verwendeter Datensatz
        ///// </summary>
        public const string _FelderSchnellEingabe = "FelderKulturenSchnelleingabe";
        /// <summary>
        /// Each quick-entry name serves both as the data-access object name and as the table name
        /// in DsDaten, so the loaders and Update rely on the two matching.
        /// </summary>
        public const string DataTableNameFelderSchnelleingabe = "FelderKulturenFelderSchnellEingabe";
        public const string DataTableNameKulturenSchnelleingabe = "FelderKulturenKulturenSchnellEingabe";

        private const string DataTableNameFelderKulturenFeldStueckZuKDL = "FelderKulturenFeldStueckZuKDL";

        /// <summary>
        /// Liefert einen Verweis auf die Tabelle "FelderKulturenFeldStueckZuKDL"
        /// </summary>
        public DataTable DtFelderKulturenFeldStueckZuKDL => GetDataTable(DataTableNameFelderKulturenFeldStueckZuKDL, false);

        /// <summary>
        /// Static, so assigning _DsMeta on any instance replaces the lookup set seen by all
        /// instances.
        /// </summary>
        private static DataSet _dsMeta = null;
        /// <summary>
        /// Sent as a query parameter only by the web loaders and the quick-entry metadata queries;
        /// stays 0 unless a caller sets it.
        /// </summary>
        public int FkAlternativeCodeart { get; set; }
        /// <summary>
        /// Set when the object is built, reset by GetDaten, passed as text to the quick-entry and
        /// field queries, and replaced by the certification result in Update.
        /// </summary>
        private DateTime? _ZertTimeStamp = DateTime.Now;

        /// <summary>
        /// Wird beim ersten Aufruf einer Funktion auf dem Server gesetzt und soll bei weiteren
        /// Aufrufen verwendet werden
        /// </summary>
        public DateTime? ZertTimeStamp
        {
            get
            {
                return _ZertTimeStamp;
            }
            set
            {
                _ZertTimeStamp = value;
            }
        }
        protected override System.Data.DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        private Guid _PK_Landwirt;
        /// <summary>
        /// Only GetMetadatenFelderSchnelleingabeForKulturen_Felder reads this key; the other
        /// loaders take the Landwirt key as a parameter.
        /// </summary>
        public Guid PK_Landwirt
        {
            get { return _PK_Landwirt; }
            set { _PK_Landwirt = value; }
        }

        #endregion

        /// <summary>
        /// Konstruktor 1
        /// </summary>
        public FelderKulturen()
        {
        }

        /// <summary>
        /// Konstruktor 2
        /// übernimmt den übergebenen Datensatz
        /// </summary>
        /// <param name="daten"></param>
        public FelderKulturen(DataSet daten)
        {
            Daten = daten;
        }

        /// <summary>
        /// Builds a new lookup set on every call; the tables come back prefixed, for example
        /// "Kultur" becomes "hilKultur" and "Sorte" becomes "hilSorte", and the later steps look
        /// them up under those names.
        /// </summary>
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            // The web app loads cultures of all seasons, the desktop app only those of the current
            // KonzertSaison.
            DsMeta.Tables.Add(ApplicationSettings.IsWebApp
                                  ? GetAlleKulturen("Kultur", true)
                                  : GetAlleKulturen("Kultur", KonzertSaison.Aktuell));

            // A primary key is needed for Rows.Find. AcceptChanges then removes the deleted row
            // for good instead of leaving it pending as a deletion in later merges.
            DsMeta.Tables["hilKultur"].PrimaryKey = new[] { DsMeta.Tables["hilKultur"].Columns["PK_Kulturstamm"] };
            var r = DsMeta.Tables["hilKultur"].Rows.Find(Guid.Empty.ToString());
            if (r != null) r.Delete();
            DsMeta.AcceptChanges();

            // Web gets every season, desktop only the season loaded by GetKonZertSaison.
            DsMeta.Tables.Add(ApplicationSettings.IsWebApp ? GetAlleKonZertSaisonen("KonZertSaison") : GetKonZertSaison("KonZertSaison"));
            DsMeta.Tables.Add(GetHilfsDatenLeer("Kulturkategorie", StDeletedRow.Show));
            DsMeta.Tables.Add(GetHilfsDatenLeer("FeldstueckRechtsverhaeltnis", StDeletedRow.Show));
            DsMeta.Tables.Add(GetHilfsDatenLeer("FeldstueckNutzungsArt", StDeletedRow.Show));
            DsMeta.Tables.Add(GetHilfsDatenLeer("FelderKulturenParcelCompliance", StDeletedRow.Show));
            DsMeta.Tables.Add(GetHilfsDaten("NotizStatus", StDeletedRow.Show));
            
            // The DefaultItem column is added only if missing, so running this again does not fail
            // on a duplicate column.
            DataTable notizstatus = DsMeta.Tables["hilNotizStatus"];
            if (!notizstatus.Columns.Contains("DefaultItem"))
                notizstatus.Columns.Add("DefaultItem", typeof(bool));

            // Marks the row with this fixed key as the default item; if no such row exists,
            // nothing is marked.
            DataRow notizStatusDefaultItem = notizstatus.Rows.Find(3019059);
            if (notizStatusDefaultItem != null)
                notizStatusDefaultItem["DefaultItem"] = true;

            DsMeta.Tables.Add(GetLaender("StLaender"));
            DsMeta.Tables.Add(GetBundeslaender("Bundesland"));
            // Only the default view is filtered; the table itself keeps every Bundesland row.
            DsMeta.Tables["hilBundesland"].DefaultView.RowFilter = "FK_ISOCode ='--'";
            DsMeta.Tables.Add(GetHilfsDaten("Bergbauernzone", true, false, StDeletedRow.Show));
            DsMeta.Tables.Add(GetAlleSorten("Sorte"));
            DsMeta.Tables.Add(GetHilfsDatenLeer("Einheit", StDeletedRow.Show));
            DsMeta.Tables.Add(GetHilfsDatenLeer("CropUse", StDeletedRow.Show));

            // This table is read straight through its data-access object with an empty parameter
            // list and renamed to follow the hil prefix used by the other lookups.
            IDataAccessLayerBase.IDataAccessObject stKulturOptions = getDataAccessObject("STKulturOptions");
            DataTable stKulturOptionsTable = stKulturOptions.GetDaten(new string[0]);
            stKulturOptionsTable.TableName = "hilSTKulturOptions";
            DsMeta.Tables.Add(stKulturOptionsTable);

            int saisonStart;
            // Runs only in the web app and only when the setting parses to a positive year N;
            // seasons whose Von lies before 1 January of year N are then deleted. A year above
            // 9999 makes the DateTime constructor throw.
            if (ApplicationSettings.IsWebApp &&
                int.TryParse(LoadEinstellung("WucFelderKulturen.SeasonStart"), out saisonStart) && saisonStart > 0)
            {
                var dtKonzertSaisons = DsMeta.Tables["hilKonZertSaison"];
                foreach (
                    var buf in
                    dtKonzertSaisons.Rows.Cast<DataRow>()
                                    .Where(dr => dr.Field<DateTime>("Von") < new DateTime(saisonStart, 1, 1)))
                    buf.Delete();
                // Accepting the changes drops the deleted seasons from the table instead of
                // keeping them as pending deletions.
                dtKonzertSaisons.AcceptChanges();
            }

        }
        public void GetDaten(string[] param)
        {
            // Clear empties every table in DsDaten, not only Landwirt, and the certification
            // timestamp restarts. param must hold at least one element, the Landwirt key.
            DsDaten.Clear();
            _ZertTimeStamp = DateTime.Now;
            FillDaten("Landwirt", new[] { param[0] });
        }
        /// <summary>
        /// Zugriff auf DA-Methode, holt Daten für die KulturenSchnelleingabe
        /// </summary>
        /// <param name="pk_Landwirt"></param>
        /// <param name="fk_KonZertSaison"></param>
        public void GetDatenKulturenSchnellEingabe(string pk_Landwirt, string fk_KonZertSaison)
        {
            // Category 0 and the desktop path are used.
            GetDatenKulturenSchnellEingabe(pk_Landwirt, fk_KonZertSaison, 0);
        }

        public void GetDatenKulturenSchnellEingabe(string pk_Landwirt, string fk_KonZertSaison, int fkKulturKategorie, bool isWeb = false)
        {
            // The web path adds FkAlternativeCodeart as a fifth parameter. The desktop path clears
            // the old rows first so the merge does not mix them with the new season.
            if (isWeb)
            {
                FillDaten("FelderKulturenKulturenSchnellEingabeWeb",
                    new[] { pk_Landwirt, fk_KonZertSaison, fkKulturKategorie.ToString(CultureInfo.InvariantCulture), _ZertTimeStamp.ToString(), FkAlternativeCodeart.ToString() },
                    BusinessBaseObject.SearchMethod.Equal,
                    DataTableNameKulturenSchnelleingabe);
            }
            else
            {
                var daObj = getDataAccessObject(DataTableNameKulturenSchnelleingabe);
                if (DsDaten.Tables.Contains(DataTableNameKulturenSchnelleingabe))
                    DsDaten.Tables[DataTableNameKulturenSchnelleingabe].Clear();
                DsDaten.Merge(daObj.GetDaten(new[] { pk_Landwirt, fk_KonZertSaison, fkKulturKategorie.ToString(CultureInfo.InvariantCulture), _ZertTimeStamp.ToString() }));
            }

            var dt = (DsDaten.Tables[DataTableNameKulturenSchnelleingabe]);
            // Defaults come from the first Landwirt row, so GetDaten must have loaded the Landwirt
            // table; with no rows, FK_Zone and FK_Landwirt get no default.
            if (DsDaten.Tables["Landwirt"].Rows.Count > 0)
            {
                dt.Columns["FK_Zone"].DefaultValue = DsDaten.Tables["Landwirt"].Rows[0]["FK_Zone"];
                dt.Columns["FK_Landwirt"].DefaultValue = DsDaten.Tables["Landwirt"].Rows[0]["PK_Landwirt"];
            }
            // Zero defaults let rows added in the grid start with numeric areas and forecasts
            // instead of DBNull.
            dt.Columns["Flaeche1"].DefaultValue = 0;
            dt.Columns["Flaeche2"].DefaultValue = 0;
            dt.Columns["Flaeche3"].DefaultValue = 0;
            dt.Columns["GesamtFlaeche"].DefaultValue = 0;
            dt.Columns["Prognose"].DefaultValue = 0;
            dt.Columns["PrognoseProz"].DefaultValue = 0;
            dt.Columns["Ertrag"].DefaultValue = 0;
        }
        /// <summary>
        /// von einem Feldstück werden mit dieser Methode die zugeordneten Kunden ermittelt
        /// </summary>
        /// <param name="fkFeldstueck">Pk des Feldstücks</param>
        /// <param name="pkKonZertSaison"></param>
        /// <param name="fkKunde"></param>
        public void GetFelderKulturenFeldStueckZuKDL(Guid fkFeldstueck, Guid pkKonZertSaison, string fkKunde)
        {
            // The three keys are passed in this order, with fkKunde as given.
            FillDaten(DataTableNameFelderKulturenFeldStueckZuKDL, new[] { fkFeldstueck.ToString(), pkKonZertSaison.ToString(), fkKunde });
        }

        public void GetFelderKulturenKulturenHistory(Guid fkFeldstueck)
        {
            // Delegates the history query to FelderKulturenFelder, passing this object's Daten.
            var felderKulturenFelder = new FelderKulturenFelder(Daten);
            felderKulturenFelder.GetDatenFelderKulturenKulturenHistory(fkFeldstueck);
        }

        /// <summary>
        /// Zugriff auf DA-Methode, holt Daten für die FelderSchnelleingabe
        /// </summary>
        /// <param name="pk_Landwirt"></param>
        /// <param name="fk_KonZertSaison"></param>
        public void GetDatenFelderSchnellEingabe(string pk_Landwirt, string fk_KonZertSaison)
        {
            GetDatenFelderSchnellEingabe(pk_Landwirt, fk_KonZertSaison, 0);
        }

        /// <summary>
        /// Works like the culture quick entry, but only FK_Zone is defaulted from Landwirt, and
        /// FK_FeldStueck is required while FK_Kultur and Code may stay empty.
        /// </summary>
        public void GetDatenFelderSchnellEingabe(string pk_Landwirt, string fk_KonZertSaison, int fkKulturKategorie, bool isWeb = false)
        {
            if (isWeb)
            {
                FillDaten("FelderKulturenFelderSchnellEingabeWeb",
                          new[] { pk_Landwirt, fk_KonZertSaison, fkKulturKategorie.ToString(CultureInfo.InvariantCulture), _ZertTimeStamp.ToString(), FkAlternativeCodeart.ToString() },
                          BusinessBaseObject.SearchMethod.Equal,
                          DataTableNameFelderSchnelleingabe);
            }
            else
            {
                var daObj = getDataAccessObject(DataTableNameFelderSchnelleingabe);
                if (DsDaten.Tables.Contains(DataTableNameFelderSchnelleingabe))
                    DsDaten.Tables[DataTableNameFelderSchnelleingabe].Clear();
                DsDaten.Merge(daObj.GetDaten(new[] { pk_Landwirt, fk_KonZertSaison, fkKulturKategorie.ToString(CultureInfo.InvariantCulture), _ZertTimeStamp.ToString() }));
            }

            var dt = (DsDaten.Tables[DataTableNameFelderSchnelleingabe]);
            if (DsDaten.Tables["Landwirt"].Rows.Count > 0)
                dt.Columns["FK_Zone"].DefaultValue = DsDaten.Tables["Landwirt"].Rows[0]["FK_Zone"];
            dt.Columns["Flaeche1"].DefaultValue = 0;
            dt.Columns["Flaeche2"].DefaultValue = 0;
            dt.Columns["Flaeche3"].DefaultValue = 0;
            dt.Columns["Flaeche"].DefaultValue = 0;
            dt.Columns["FK_Kultur"].AllowDBNull = true; // meistens wird nur eine Fläche eingegeben
            dt.Columns["Code"].AllowDBNull = true; // meistens wird nur eine Fläche eingegeben
            dt.Columns["FK_FeldStueck"].AllowDBNull = false;
            dt.Columns["HarvestIncluded"].DefaultValue = false;
            dt.Columns["ProductHandling"].DefaultValue = false;
            dt.Columns["ParallelProduction"].DefaultValue = false;
            dt.Columns["ParallelOwnership"].DefaultValue = false;

            // In the web app the lookup tables are merged into DsDaten so they travel with the
            // data.
            if (ApplicationSettings.IsWebApp)
                DsDaten.Merge(DsMeta);
        }

        /// <summary>
        /// Holt Felder und Kulturen der Vorjahressaison
        /// </summary>
        /// <param name="pk_Landwirt"></param>
        /// <param name="fk_saison"></param>
        /// <returns></returns>
        public DataSet GetDaten4KulturCopyLastSaison(Guid pk_Landwirt, Guid fk_saison)
        {
            // Returns a separate DataSet and leaves DsDaten untouched. Only the Landwirt key and
            // the previous season's key are passed, without category or timestamp.
            var dsKulturVorjahr = new DataSet();
            var saisonVorjahr = GetSaisonVorJahr(fk_saison);

            IDataAccessObject daFelderVorjahr = getDataAccessObject(DataTableNameFelderSchnelleingabe);
            dsKulturVorjahr.Merge(daFelderVorjahr.GetDaten(new[] { pk_Landwirt.ToString(), saisonVorjahr.PK_KonzertSaison.ToString() }));

            IDataAccessObject daKulturVorjahr = getDataAccessObject(DataTableNameKulturenSchnelleingabe);
            dsKulturVorjahr.Merge(daKulturVorjahr.GetDaten(new[] { pk_Landwirt.ToString(), saisonVorjahr.PK_KonzertSaison.ToString() }));

            return dsKulturVorjahr;
        }


        public void GetDatenFeldstuecke(string pkLandwirt, string fkKonZertSaison, bool isWeb = false)
        {
            if (isWeb)
            {
                // Web loads the fields and the field-to-Landwirt links through FillDaten; the link
                // query gets null as its first parameter and the Landwirt key as its second.
                FillDaten("FelderKulturenFeldstuecke",
                                  new[] { pkLandwirt, fkKonZertSaison, _ZertTimeStamp.ToString() },
                                  BusinessBaseObject.SearchMethod.Equal
                                  );
                FillDaten("FelderKulturenFeldstueckeZuLandWirt",
                    new[] { null, pkLandwirt },
                    BusinessBaseObject.SearchMethod.Equal);
            }
            else
            {
                // Desktop clears both tables before merging, then also loads the KDL detail,
                // KDL-to-customer and per-status totals tables for the same Landwirt and season.
                var daFelderVorjahr = getDataAccessObject("FelderKulturenFeldstuecke");
                var daFeldstueckeZuLandwirt = getDataAccessObject("FelderKulturenFeldstueckeZuLandWirt");

                if (DsDaten.Tables.Contains("FelderKulturenFeldstuecke"))
                    DsDaten.Tables["FelderKulturenFeldstuecke"].Clear();
                if (DsDaten.Tables.Contains("FelderKulturenFeldstueckeZuLandWirt"))
                    DsDaten.Tables["FelderKulturenFeldstueckeZuLandWirt"].Clear();

                DsDaten.Merge(daFelderVorjahr.GetDaten(new[] { pkLandwirt, fkKonZertSaison, _ZertTimeStamp.ToString() }));
                DsDaten.Merge(daFeldstueckeZuLandwirt.GetDaten(new[] { null, pkLandwirt }));

                DsDaten.Merge(addDsTable("FeldstueckZuKdlDetail", new string[] { pkLandwirt, fkKonZertSaison }));
                // RegisterAutoSetPK is applied to the detail table so that its rows can be written
                // back by Update.
                RegisterAutoSetPK(DsDaten.Tables["FeldstueckZuKdlDetail"]);
                DsDaten.Merge(addDsTable("FeldstueckKonzertdienstleistungZuKunde", new string[] { pkLandwirt, fkKonZertSaison }));
                DsDaten.Merge(addDsTable("FelderKulturenFieldTotalsPerStatus", new string[] { pkLandwirt, fkKonZertSaison }));
            }
        }

        public void GetDatenFelderKulturenFeldStueckParzellen(string[] param)
        {
            // Old parcels are cleared first so the merge does not keep rows of another query.
            if (DsDaten.Tables.Contains("FelderKulturenFeldStueckParzellen"))
                DsDaten.Tables["FelderKulturenFeldStueckParzellen"].Clear();
            var daFeld = getDataAccessObject("FelderKulturenFeldStueckParzellen");
            DsDaten.Merge(daFeld.GetDaten(param));
            var dt = DsDaten.Tables["FelderKulturenFeldStueckParzellen"];

            dt.Columns["Flaeche1"].DefaultValue = 0;
            dt.Columns["Flaeche2"].DefaultValue = 0;
            dt.Columns["Flaeche3"].DefaultValue = 0;
            dt.Columns["Parzellenflaeche"].DefaultValue = 0;

            // The view starts filtered on Guid.Empty; GetParzellenZuFeldStueck later switches it
            // to the chosen field.
            GetParzellenZuFeldStueck(Guid.Empty);
        }

        public void GetParzellenZuFeldStueck(Guid PK_FeldStueck)
        {
            if (DsDaten.Tables.Contains("FelderKulturenFeldStueckParzellen"))
            {
                // Only the DefaultView is filtered, and nothing happens if the parcel table is not
                // loaded. A field key k gives the filter FK_FeldStueck = 'k'.
                DsDaten.Tables["FelderKulturenFeldStueckParzellen"].DefaultView.RowFilter =
                   "FK_FeldStueck = '" + PK_FeldStueck.ToString() + "'";
            }
        }

        public DataTable GetSortenZuKultur(Guid pkKultur)
        {
            // Clone copies the schema only; ImportRow then copies the matching rows, so the
            // returned table is detached from the meta set and requires hilSorte to be loaded.
            DataTable dtSortenZuKultur = DsMeta.Tables["hilSorte"].Clone();
            dtSortenZuKultur.TableName = "SortenZuKultur";

            //Kurzform für die Abfrage der Sorte
            DataRow[] SortenzuKultur = DsMeta.Tables["hilSorte"].Select("FK_Kulturstamm = '" + pkKultur.ToString() + "' and SorteZuKulturstammDel = 0");
            foreach (DataRow r in SortenzuKultur)
            {
                dtSortenZuKultur.ImportRow(r);
            }
            return dtSortenZuKultur;
        }

        public void GetMetadatenFelderSchnelleingabeForKulturen_Felder()
        {
            FillDaten("FelderKulturenFelderSchnellEingabe_Felder", new[] { FkAlternativeCodeart.ToString(), PK_Landwirt.ToString() },
          BusinessBaseObject.SearchMethod.Equal);
        }

        public void GetMetadatenFelderSchnelleingabeForKulturen(int fkKulturKategorie, Guid fkKulturstamm)
        {
            // The category list is loaded once per Daten, while the Kulturstamm and Sorte lists
            // are refilled on every call for the chosen category and culture.
            if (!Daten.Tables.Contains("FelderKulturenFelderSchnellEingabe_Kulturkategorie"))
                FillDaten("FelderKulturenFelderSchnellEingabe_Kulturkategorie", new[] { FkAlternativeCodeart.ToString() },
                BusinessBaseObject.SearchMethod.Equal);
            FillDaten("FelderKulturenFelderSchnellEingabe_Kulturstamm", new[] { FkAlternativeCodeart.ToString(), fkKulturKategorie.ToString() },
                BusinessBaseObject.SearchMethod.Equal);
            FillDaten("FelderKulturenFelderSchnellEingabe_Sorte", new[] { FkAlternativeCodeart.ToString(), fkKulturKategorie.ToString(), fkKulturstamm.ToString() },
                BusinessBaseObject.SearchMethod.Equal);
        }

        public DataTable GetAlleAktivenFelder(string pk_Landwirt, string fk_KonZertSaison)
        {
            // If the fields are not loaded yet, the desktop loader fills them for the given
            // Landwirt and season.
            if (!DsDaten.Tables.Contains("FelderKulturenFeldstuecke"))
                GetDatenFeldstuecke(pk_Landwirt, fk_KonZertSaison);
            DataTable dtSortenZuKultur = DsDaten.Tables["FelderKulturenFeldstuecke"].Clone();
            dtSortenZuKultur.TableName = "AktiveFelder";

            // Only fields that are active and currently owned are copied into a detached table
            // named AktiveFelder.
            DataRow[] Felder = DsDaten.Tables["FelderKulturenFeldstuecke"].Select("Aktiv = 1 and ActOwner = 1");
            foreach (DataRow r in Felder) dtSortenZuKultur.ImportRow(r);
            return dtSortenZuKultur;
        }

        public DataRow GetPK_FeldStueck(string FeldstueckNummer, Guid fk_landwirt)
        {

            DataTable dtFelder = DsDaten.Tables["FelderKulturenFeldstuecke"];
            DataRow drFeld;
            // Requires FelderKulturenFeldstuecke to be loaded; the number is matched only among
            // active fields.
            DataRow[] rows = dtFelder.Select("FeldstueckNummer = '" + FeldstueckNummer + "' and Aktiv = 1");

            // An existing row is returned only for exactly one match. Zero matches, or two active
            // fields with the same number, both lead to a new row.
            if (rows.Length == 1)
            {
                drFeld = rows[0];
            }
            else
            {
                // The new field gets fresh keys, zero areas, today's Zugang and the current
                // KonzertSaison, and is added to the table so that Update inserts it.
                DataRow r = dtFelder.NewRow();
                r["PK_Feldstueck"] = Guid.NewGuid();
                r["FK_Landwirt"] = fk_landwirt;
                r["PK_FeldStueckZuLandwirt"] = Guid.NewGuid();
                r["Feldstueck"] = FeldstueckNummer;
                r["FeldstueckNummer"] = FeldstueckNummer;
                r["Flaeche1"] = 0;
                r["Flaeche2"] = 0;
                r["Flaeche3"] = 0;
                r["FeldstueckGroesse"] = 0;
                r["FK_KonzertSaison"] = KonzertSaison.PK_KonzertSaison;
                r["Zugang"] = DateTime.Today;
                r["Abgang"] = DBNull.Value;
                r["Del"] = 0;
                r["Aktiv"] = true;
                r["ActOwner"] = true;
                dtFelder.Rows.Add(r);
                drFeld = r;
            }
            return drFeld;
        }
        /// <summary>
        /// Get captions from ZBD Kulturen
        /// </summary>
        public void InitZBDDaten(Guid fkKonzertSaison)
        {
            // The meta tables are merged into Daten only when hilKultur is missing, and the
            // culture view is then limited to cultures with a ZBDCode.
            if (!Daten.Tables.Contains("hilKultur"))
                Daten.Merge(MetaDaten);
            Daten.Tables["hilKultur"].DefaultView.RowFilter = "ZBDCode is not null";

            // The ZBD category list is fetched once, given a nothing-selected row and cached in
            // DsMetaDaten; later calls merge the cached copy.
            if (!DsMetaDaten.Tables.Contains("ZBDKulturkategorie"))
            {
                FillDaten(BusinessBaseObject.DALName.IBL.ToString(), "ZBDKulturkategorie", (string[])null);
                DataTable dt = Daten.Tables["ZBDKulturkategorie"];
                InsertRowForNothingSelected(dt);
                DsMetaDaten.Merge(dt);
            }
            else
                Daten.Merge(DsMetaDaten.Tables["ZBDKulturkategorie"]);

            // The season default and the ZBDCode filter are applied only when the culture
            // quick-entry table is loaded.
            if (!Daten.Tables.Contains(DataTableNameKulturenSchnelleingabe))
                return;

            Daten.Tables[DataTableNameKulturenSchnelleingabe].Columns["FK_KonZertSaison"].DefaultValue = fkKonzertSaison;
            Daten.Tables[DataTableNameKulturenSchnelleingabe].DefaultView.RowFilter = "ZBDCode is not null";
        }

        #region IDataLib Members

        /// <summary>
        /// "Update" IDataLib Interface-Member
        /// </summary>
        void IDataLib.Update()
        {
        }

        public void Update(Guid fkKunde, Guid fkSaison)
        {
            var daKulturen = getDataAccessObject(DataTableNameKulturenSchnelleingabe, true);
            var daFelder = getDataAccessObject(DataTableNameFelderSchnelleingabe, true);
            var daFelderVorjahr = getDataAccessObject("FelderKulturenFeldstuecke", true);
            var daFeldstueckeZuLandwirt = getDataAccessObject("FelderKulturenFeldstueckeZuLandWirt", true);
            var daFeldstueckKonzertdienstleistungZuKunde = getDataAccessObject("FeldstueckZuKdlDetail", true);
            var daFeldstueckParzellen = getDataAccessObject("FelderKulturenFeldStueckParzellen", true);
            var daFeldstueckKonzertdienstleistungZuKunde1 = getDataAccessObject(DataTableNameFelderKulturenFeldStueckZuKDL, true);

            DataTable dt = DsDaten.Tables["FelderKulturenFeldstuecke"];
            DataTable dtKulturen = DsDaten.Tables[DataTableNameKulturenSchnelleingabe];
            DataTable dtFelder = DsDaten.Tables[DataTableNameFelderSchnelleingabe];
            DataTable dtKdlDetails = DsDaten.Tables[DataTableNameFelderKulturenFeldStueckZuKDL];

            // Checked before saving, while the row states still show the edits. Deleted and
            // modified certified fields count here; added rows do not.
            bool certificationNeedsToBeUpdated = dt != null && dt.Select("Zertifiziert=true", "", DataViewRowState.Deleted | DataViewRowState.ModifiedCurrent).Length > 0;
            if (!certificationNeedsToBeUpdated && dt != null)
            {
                // If no certified field changed itself, a changed KDL detail row of any certified
                // field also requires the certification update.
                foreach (var row in dt.Select("Zertifiziert=true"))
                {
                    if (dtKdlDetails != null && dtKdlDetails.Select(string.Format("FK_Feldstueck='{0}'", row["PK_Feldstueck"]), "", DataViewRowState.Deleted | DataViewRowState.ModifiedCurrent).Length > 0)
                    {
                        certificationNeedsToBeUpdated = true;
                        break;
                    }
                }
            }

            // && binds tighter than ||, so changed certified rows in either quick-entry table, or
            // the field result above, trigger the follow-up work.
            var mustCalcDenorm = (dtKulturen != null && dtKulturen.Select("Zertifiziert=true", "", DataViewRowState.Deleted | DataViewRowState.ModifiedCurrent).Length > 0 ||
                                dtFelder != null && dtFelder.Select("Zertifiziert=true", "", DataViewRowState.Deleted | DataViewRowState.ModifiedCurrent).Length > 0
                               ) || certificationNeedsToBeUpdated;

            try
            {
                // Tables are written in a fixed order inside one transaction, and each only if it
                // is loaded; the field table gets a 400 timeout.
                BeginnTran();

                if (dt != null) { daFelderVorjahr.UpCommandTimeout = 400; daFelderVorjahr.Update(dt); }
                if (dtKulturen != null) daKulturen.Update(dtKulturen);
                if (dtFelder != null) daFelder.Update(dtFelder);
                if (DsDaten.Tables.Contains("FelderKulturenFeldstueckeZuLandWirt")) daFeldstueckeZuLandwirt.Update(DsDaten.Tables["FelderKulturenFeldstueckeZuLandWirt"]);
                if (DsDaten.Tables.Contains("FeldstueckZuKdlDetail")) daFeldstueckKonzertdienstleistungZuKunde.Update(DsDaten.Tables["FeldstueckZuKdlDetail"]);
                if (DsDaten.Tables.Contains("FelderKulturenFeldStueckParzellen")) daFeldstueckParzellen.Update(DsDaten.Tables["FelderKulturenFeldStueckParzellen"]);
                if (dtKdlDetails != null) daFeldstueckKonzertdienstleistungZuKunde1.Update(dtKdlDetails);
                // The facility data-access object is created only when that table is loaded.
                if (DsDaten.Tables.Contains("FeldstueckZuFacility"))
                {
                    var daFeldstueckZuFacility = getDataAccessObject("FeldstueckZuFacility", true);
                    daFeldstueckZuFacility.Update(DsDaten.Tables["FeldstueckZuFacility"]);  
                }

                CommitTran();
            }
            catch
            {
                // Any failure rolls back all tables and rethrows, so the steps after the save do
                // not run.
                RollBackTran();
                throw; // Fehler nach oben durchreichen (an ActionHandler)
            }
            // The following steps run after the commit, outside the transaction; if they fail, the
            // saved data stays saved.
            if (!mustCalcDenorm) return;

            //mustCalcDenorm == true
            System.Diagnostics.Debug.Assert(fkKunde != Guid.Empty);
            System.Diagnostics.Debug.Assert(fkSaison != Guid.Empty);

            var zert = new Zertifizierung();
            // The returned timestamp replaces ZertTimeStamp for later queries.
            _ZertTimeStamp = zert.UpdateZertifizierungProdukte(null, fkKunde, null, fkSaison, _ZertTimeStamp, Zertifizierung.ZertObjektTypeKat.Kulturen);

            SCMDenorm.ReorgCertMonitor(SCMDenormReorgArgs.ReorgKulturen(fkKunde, Guid.Empty, true, true, true));

            // The quantity accounts are recalculated only when the setting reads "true" in any
            // letter case; the default is "false".
            var updateMengenKonto = LoadEinstellung("UpdateMengenkonto", "false");
            if (!string.IsNullOrEmpty(updateMengenKonto) && updateMengenKonto.ToLower() == "true")
            {
                //Neuberechnung der Mengenkontostände
                var mengenKonto = new Mengenkonto();
                mengenKonto.UpdateMengenKontoFreigabeMenge(fkKunde, fkSaison);
            }
        }

        public void UpdateZbdCode()
        {
            // Joins quick-entry rows that still lack a ZBDCode with hilKultur on FK_Kultur against
            // its first column. AsEnumerable ignores the view filters, and rows without a matching
            // culture keep their value.
            var data = from drFkkse in Daten.Tables[DataTableNameKulturenSchnelleingabe].AsEnumerable()
                       where drFkkse.RowState != DataRowState.Deleted && drFkkse.RowState != DataRowState.Detached && drFkkse.Field<string>("ZBDCode") == null
                       join
                       drKultur in Daten.Tables["hilKultur"].AsEnumerable() on drFkkse.Field<Guid>("FK_Kultur") equals
                           drKultur.Field<Guid>(0)
                       select new { drFkkse, code = drKultur.Field<string>("ZBDCode") };

            foreach (var row in data)
                row.drFkkse["ZBDCode"] = row.code;
        }

        public void GetDatenFeldstueckeWeb()
        {
            // Copy takes schema and rows. PK_Sorte is renamed to FK_Sorte, and a new PK_SorteWeb
            // column is filled for every row before it becomes the primary key.
            var dtSorteWeb = Daten.Tables["hilSorte"].Copy();
            dtSorteWeb.TableName = "hilSorteWeb";
            if (dtSorteWeb.Columns.Contains("PK_Sorte"))
            {
                dtSorteWeb.Columns["PK_Sorte"].ColumnName = "FK_Sorte";
                dtSorteWeb.Columns.Add("PK_SorteWeb", typeof(Guid));
            }

            // generate new ids because the primary key must be also set for existing rows
            foreach (var dr in dtSorteWeb.Select("PK_SorteWeb is null"))
                dr["PK_SorteWeb"] = Guid.NewGuid();

            dtSorteWeb.PrimaryKey = new[] { dtSorteWeb.Columns["PK_SorteWeb"] };

            addDsTable(dtSorteWeb, true, false, false);
        }

        public void SetFeldstueckeWebDefaultValues()
        {
            // Both defaults come from the first visible row of the field view, so that view must
            // contain at least one row or the indexer throws.
            Daten.Tables[DataTableNameFelderSchnelleingabe].Columns["FK_FeldStueckZuLandwirt"].DefaultValue = Daten.Tables["FelderKulturenFeldstuecke"].DefaultView[0]["PK_FeldStueckZuLandwirt"];
            Daten.Tables[DataTableNameFelderSchnelleingabe].Columns["FK_Feldstueck"].DefaultValue = Daten.Tables["FelderKulturenFeldstuecke"].DefaultView[0]["PK_FeldStueck"];
        }

        #endregion

        /// <summary>
        /// Update the Table FelderKulturenFeldstueckZuKDL
        /// </summary>
        public void UpdateKDLZuFeldstuck()
        {
            try
            {
                // Saves only the field-to-KDL table in its own transaction, rolling back and
                // rethrowing on failure.
                IDataAccessObject daFeld = getDataAccessObject(DataTableNameFelderKulturenFeldStueckZuKDL);
                BeginnTran();
                daFeld.Update(DtFelderKulturenFeldStueckZuKDL);
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw; // Fehler nach oben durchreichen (an ActionHandler)
            }
        }
    }
}
