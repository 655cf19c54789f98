/*
 * Loads, edits and saves one processed product assigned to a processor, together with its many
 * child tables, all held in the base class DataSet DsDaten. GetMetaDaten fills the lookup tables
 * and reads the unit settings into static fields, so every instance shares the values of the last
 * call. GetDaten clears the data tables and reloads them for one product key, then sets column
 * defaults through SetDefaults, rebuilds four DataRelations and merges the metadata in.
 * NewRowVerarbeitungsProduktZuVerarbeiter creates a new main row plus its service and sales rows.
 * Update writes the main table and then every child table inside one transaction, and may start
 * certification updates through CheckUpdateZert before committing. BuildDropDownSource and the
 * scope order methods build helper tables that the editing UI binds to.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;

using Midetec.eCLib.OptionsFormulare;
using Midetec.eCLib;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;
using System.Windows.Forms;
using ValnoVio.eCLib.Gruppen;
using Midetec.Core.Data;
using Midetec.Core;
using BusinessLayerBase.Authentication;
using BusinessLayerBase;

namespace Midetec.eCLib
{
    /// <summary>
    /// Stellt die Daten aus Produkt Erstellung/Erfassung zur verfügung
    /// </summary>
    public class VerarbeitungsproduktZuVerarbeiter : eCDataLib, IDataLib
    {
        /// <summary>
        /// The numeric values are cast to int and passed as the kind argument to
        /// ProduktStammSuche.GetDaten in BuildDropDownSource, which selects the product master
        /// level to query.
        /// </summary>
        public enum ProduktStammArtEnum
        {
            Zertifikatsgruppe = 1026310,
            Produktkategorie = 1026312,
            Sachbezeichnung = 1026308,
        }

        /// <summary>
        /// The DataTableCollection string indexer returns null when no table has that name, so this
        /// is null until GetDaten has run or a DataSet holding the table was passed to the
        /// constructor.
        /// </summary>
        public System.Data.DataTable Dt_VerarbeitungsproduktZuVerarbeiter
        {
            get
            {
                return DsDaten.Tables[_VerarbeitungsproduktZuVerarbeiter];
            }
        }

        /// <summary>
        /// This table and the sourcing history table below are filled by
        /// GetSourcingAndSpeciesHistoryDaten and written back by UpdateActiveFromHistoryDate.
        /// </summary>
        public System.Data.DataTable Dt_VerarbeitungsproduktZuSpeciesHistory
        {
            get
            {
                return DsDaten.Tables["VerarbeitungsproduktZuSpeciesHistory"];
            }
        }

        public System.Data.DataTable Dt_VerarbeitungsproduktZuSourcingHistory
        {
            get
            {
                return DsDaten.Tables["VerarbeitungsproduktZuSourcingHistory"];
            }
        }

        /// <summary>
        /// These constants serve both as table names in DsDaten and as the names given to
        /// getDataAccessObject. Renaming one changes the table lookup and the data access object
        /// that is chosen.
        /// </summary>
        public const string ANTEIL = "VerarbeitungsProduktZuSTAnteil"; // Zutaten
        public const string _VerarbeitungsproduktZuVerarbeiter = "VerarbeitungsproduktZuVerarbeiter";
        public const string _VerarbeitungsproduktZuIngredients = "VerarbeitungsproduktZuIngredients";
        public const string _LohnVerarbeiterZuVerProdukt = "LohnVerarbeiterZuVerProdukt";
        public const string _VerarbeitungsproduktZutaten = "VerarbeitungsproduktZutaten";
        public const string _VerarbeitungsProduktZuProduktionsMenge = "VerarbeitungsProduktZuProduktionsMenge";
        public const string _Etiketten = "Etiketten";
        public const string GebindeZuVerProduktZuVerarbeiter = "GebindeZuVerProduktZuVerarbeiter";
        public const string VerarbeitungsproduktZuLand = "VerarbeitungsproduktZuLand";
        /// <summary>
        /// The value is the name of the category dropdown table that BuildDropDownSource builds.
        /// </summary>
        public const string VerarbeitungsProduktZuProduktstamm = "ProduktStamm";
        /// <summary>
        /// These three are static, so they are shared by all instances. They stay -1 until
        /// GetMetaDaten loads them from settings, and Calc and DtEinheit read them.
        /// </summary>
        static int _EinheitArt = -1;
        static int _Faktor1 = -1;
        static int _Faktor2 = -1;

        public int EinheitArt
        {
            get { return _EinheitArt; }
        }

        public int Faktor1
        {
            get { return _Faktor1; }
        }

        public int Faktor2
        {
            get { return _Faktor2; }
        }

        /// <summary>
        /// Taken from the FK_PersonVerarbeiter column of the first main row by the DataSet
        /// constructor, by GetDaten, and by Update when it is still empty. Update runs the
        /// certification check only when this value is not Guid.Empty.
        /// </summary>
        public System.Guid FK_Person { get; set; }

        /// <summary>
        /// CheckUpdateZert passes this value into each UpdateZertifizierungProdukte call and stores
        /// the result back, so successive calls are chained through it.
        /// </summary>
        public DateTime? DateTimeZert { get; set; }

        public Guid ActRow_PK_Product { get; set; }

        /// <summary>
        /// CheckUpdateZert compares this with "L" to choose the land variant of the certification
        /// object type. BuildDropDownSource passes it to every product master query. Update fills
        /// it from the Art column only when FK_Person was still empty.
        /// </summary>
        public string Art { get; set; }

        // Die Property betrifft allein das Umrechnen der Produktionsmenge, die Einheiten in zukünftigen Modulen werden anders organisiert werden.
        OptionsFormulare.EinheitFaktorToCurrentModules objEinheit = new OptionsFormulare.EinheitFaktorToCurrentModules();
        /// <summary>
        /// The instance can be replaced. DtEinheit and Calc delegate to whatever object is set
        /// here.
        /// </summary>
        public OptionsFormulare.EinheitFaktorToCurrentModules ObjEinheit
        {
            set { objEinheit = value; }
            get { return objEinheit; }
        }

        /// <summary>
        /// Speichert die Umrechnungseinheiten ab eCert 12.2013
        /// </summary>
        /// <returns>Einheiten für die Produktionsmenge</returns>
        public DataTable DtEinheit
        {
            // Uses the static unit kind, which is -1 until GetMetaDaten has read the setting.
            get
            {
                return objEinheit.DtEinheiten(_EinheitArt);
            }
        }

        /// <summary>
        /// Backed by the static _dsMeta field, so every instance of this class reads and replaces
        /// the same metadata set.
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


        private static DataSet _dsMeta = null;
        /// <summary>
        /// False only when the setting "Handelsbezeichnung setzen" reads "false" or "flase", in any
        /// letter case. When the setting is missing or holds any other value, it is true.
        /// </summary>
        private static bool setHanteldbezeichnung;
        public bool SetHanteldbezeichnung
        {
            get { return VerarbeitungsproduktZuVerarbeiter.setHanteldbezeichnung; }
        }


        public VerarbeitungsproduktZuVerarbeiter()
        {

        }


        /// <summary>
        /// Wraps an existing DataSet without loading anything. FK_Person is read only when the main
        /// table exists and has at least one row; otherwise it stays Guid.Empty.
        /// </summary>
        public VerarbeitungsproduktZuVerarbeiter(DataSet daten)
            : this()
        {
            Daten = daten;
            DataTable dt = daten.Tables[_VerarbeitungsproduktZuVerarbeiter];
            if (dt != null && dt.Rows.Count > 0)
                this.FK_Person = ConvertEx.GuidFromValue(dt.Rows[0]["FK_PersonVerarbeiter"]);
        }

        public VerarbeitungsproduktZuBrands ObjBrands { set; get; }
        public VerarbeitungsproduktAdditionalProductCategories ObjAdditionalProductCategories { set; get; }
        /// <summary>
        /// Created on first use by CheckProductIDUnique when nothing has been assigned.
        /// </summary>
        public VerarbeitungsproduktSuche ObjVerarbeitungsproduktSuche { set; get; }


        ///<summary>
        ///Holt die Metadaten für die Erstellende/Erfassende Produkte-Klasse
        ///</summary>
        public override void GetMetaDaten()
        {
            // The previous metadata set is disposed before a fresh one is assigned, so tables
            // taken from the old set should not be used afterwards.
            if (DsMeta != null)
                DsMeta.Dispose();

            // ds and DsMeta refer to the same new set. Every table added below through ds ends up
            // in the metadata.
            DataSet ds = this.DsMeta = new DataSet();


            // Each setting falls back to -1 when it is not stored. Calc and DtEinheit then work
            // with -1.
            _EinheitArt = this.LoadEinstellung<int>("VerarbeitungsProduktZuProduktionsMenge.EinheitArt", -1);
            _Faktor1 = this.LoadEinstellung<int>("VerarbeitungsProduktZuProduktionsMenge.Faktor1", -1);
            _Faktor2 = this.LoadEinstellung<int>("VerarbeitungsProduktZuProduktionsMenge.Faktor2", -1);


            // The string passed to each loader becomes the table name that the rest of the code
            // and any bindings look up.
            ds.Tables.Add(GetAlleRohprodukte("Rohprodukt"));
            ds.Tables.Add(GetAlleProdukte("Produkte"));
            ds.Tables.Add(GetKonZertSaison(new string[] { "KonZertSaison" }, true));
            ds.Tables.Add(GetHilfsDatenLeer("Lohnverarbeitungsschritt", eCDataLib.StDeletedRow.Show));
            ds.Tables.Add(GetHilfsDatenLeer("Einheit", eCDataLib.StDeletedRow.Show));
            ds.Tables.Add(GetHilfsDaten("GebindeArt", eCDataLib.StDeletedRow.Show));
            ds.Tables.Add(GetHilfsDaten("GebindeEinheit", eCDataLib.StDeletedRow.Show));
            ds.Tables.Add(GetHilfsDaten("PackageCodeType", eCDataLib.StDeletedRow.Show));
            ds.Tables.Add(GetHilfsDaten("ReasonOfPackageRemoval", eCDataLib.StDeletedRow.Show));
            ds.Tables.Add(GetHilfsDaten("ScopeOrder", eCDataLib.StDeletedRow.Show));

            // An extra row for "nothing selected" is inserted before the table is added.
            // AcceptChanges then marks it Unchanged, so it does not count as a pending insert.
            DataTable tblIC = GetHilfsDaten("IngredientsCertification", eCDataLib.StDeletedRow.Show); // baustein

            InsertRowForNothingSelected(tblIC);
            tblIC.AcceptChanges();

            ds.Tables.Add(tblIC);
            // The same setting decides SetHanteldbezeichnung for every instance, because the field
            // it writes is static.
            string value = LoadEinstellung("Handelsbezeichnung setzen");
            if (value != null &&
                (value.ToLower() == "flase" || value.ToLower() == "false"))
                setHanteldbezeichnung = false;
            else
                setHanteldbezeichnung = true;

            DataTable tblptlc = GetHilfsDatenLeer("Packing", eCDataLib.StDeletedRow.Show);
            ds.Tables.Add(tblptlc);
            ds.Tables.Add(GetAlleKulturen("Kultur", true));
            ds.Tables.Add(GetAlleSorten("Sorte"));

            // The continents are loaded with the argument "1" and get the same "nothing selected"
            // row, accepted as Unchanged. The country table gets no such row.
            IDataAccessObject dalKontinent = getDataAccessObject("AlleKontinente");
            DataTable tblKontinent = dalKontinent.GetDaten("1");
            InsertRowForNothingSelected(tblKontinent);
            tblKontinent.AcceptChanges();
            ds.Tables.Add(tblKontinent);

            IDataAccessObject dalLaender = getDataAccessObject("AlleLaender");

            DataTable tblLaender = dalLaender.GetDaten();

            ds.Tables.Add(tblLaender);
            ds.Tables.Add(GetHilfsDaten("LabelVersion", eCDataLib.StDeletedRow.Show));


            // The product master level table is added under the name the data access object gives
            // it.
            IDataAccessObject dalProduktStammEbene = getDataAccessObject("ProduktStammEbene");

            DataTable tblKategorie = dalProduktStammEbene.GetDaten("1");


            ds.Tables.Add(tblKategorie);

            // This result is renamed to Zertifikatsgruppe but added only further down, after the
            // currency and inspection body tables.
            IDataAccessObject objOrgaZertGrp = getDataAccessObject("ProduktStammSuche");

            DataTable tblZertifikatsgruppe = objOrgaZertGrp.GetDaten("", "", "540", null, null);
            tblZertifikatsgruppe.TableName = "Zertifikatsgruppe";

            IDataAccessObject dalWaehrung = getDataAccessObject("Waehrung");

            // The currency table is requested under the name hilWaehrung. The empty string array
            // is passed as the parameter list.
            ds.Tables.Add(dalWaehrung.GetDaten(new string[] { }, "hilWaehrung"));

            IDataAccessObject dalConformationKontrollstelle = getDataAccessObject("ConformationKontrollstelle");
            ds.Tables.Add(dalConformationKontrollstelle.GetDaten());

            // This must run before the variable tblZertifikatsgruppe is reused for the revenue
            // category table, or the certification group table would never be added.
            ds.Tables.Add(tblZertifikatsgruppe);

            ds.Tables.Add(GetHilfsDatenLeer("ProduktInaktiv", eCDataLib.StDeletedRow.Show));

            IDataAccessObject dalEinheiten = getDataAccessObject("EinheitFaktorToCurrentModules");
            ds.Tables.Add(dalEinheiten.GetDaten());

            ds.Tables.Add(GetHilfsDatenLeer("ProductStatus", eCDataLib.StDeletedRow.Show));

            IDataAccessObject dalKDProdSt = getDataAccessObject("KonzertDienstleistungZuProduktStatus");

            ds.Tables.Add(dalKDProdSt.GetDaten());
            // The table is renamed after it is added. The new name is what
            // NewRowVerarbeitungsProduktZuVerarbeiter and other readers look up.
            ds.Tables["KonzertDienstleistungZuProduktStatus"].TableName = "hilKonzertDienstleistungZuProduktStatus";

            // The variable is reused for an unrelated table. Its name
            // hilUmsatzDeklarationProduktKategorieCmb is what
            // NewRowVerarbeitungsProduktZuVerarbeiter searches in DsMetaDaten.
            tblZertifikatsgruppe = getDataAccessObject("UmsatzDeklarationProduktKategorieCmb").GetDaten();
            tblZertifikatsgruppe.TableName = "hilUmsatzDeklarationProduktKategorieCmb";
            ds.Tables.Add(tblZertifikatsgruppe);
        }

        /// <summary>
        /// Loads the current species and sourcing rows of one product together with their history
        /// tables, each through its own data access object keyed by the same product key.
        /// </summary>
        public void GetSourcingAndSpeciesHistoryDaten(string pk_verarbeitungsProduktZuVerarbeiter)
        {
            IDataAccessObject dalSourcingHistory = getDataAccessObject("VerarbeitungsproduktZuSourcingHistory");
            IDataAccessObject dalSpeciesHistory = getDataAccessObject("VerarbeitungsproduktZuSpeciesHistory");
            IDataAccessObject dalSourcing = getDataAccessObject("VerarbeitungsproduktZuSourcing");
            IDataAccessObject dalSpecies = getDataAccessObject("VerarbeitungsproduktZuSpecies");

            addDsTable(dalSpeciesHistory.GetDaten(pk_verarbeitungsProduktZuVerarbeiter), true, false, false);
            addDsTable(dalSourcingHistory.GetDaten(pk_verarbeitungsProduktZuVerarbeiter), true, false, false);
            addDsTable(dalSpecies.GetDaten(pk_verarbeitungsProduktZuVerarbeiter), true, false, false);
            addDsTable(dalSourcing.GetDaten(pk_verarbeitungsProduktZuVerarbeiter), true, false, false);
        }

        /// <summary>
        /// Writes back only the two history tables. It needs GetSourcingAndSpeciesHistoryDaten to
        /// have run first, because the Dt_ properties return null for tables that were never
        /// loaded.
        /// </summary>
        public void UpdateActiveFromHistoryDate()
        {
            IDataAccessObject dalSourcingHistory = this.getDataAccessObject("VerarbeitungsproduktZuSourcingHistory");
            IDataAccessObject dalSpeciesHistory = this.getDataAccessObject("VerarbeitungsproduktZuSpeciesHistory");

            dalSourcingHistory.Update(Dt_VerarbeitungsproduktZuSourcingHistory);
            dalSpeciesHistory.Update(Dt_VerarbeitungsproduktZuSpeciesHistory);
        }



        /// <param name="param">param[0] = pk_Verarbeitungsprodukt, param[1] = fk_Verarbeiter , param[2] = pk_Person</param>
        public void GetDaten(string[] param)
        {
            // DataSet.Clear removes the rows of every table but keeps the tables and their
            // columns. The four relations are then dropped and are rebuilt near the end once every
            // table they link has been reloaded; their names must match the Add calls below.
            DsDaten.Clear();

            if (DsDaten.Relations.Contains("FK_VerarbeitungsproduktRezepturen_VerarbeitungsproduktZuVerarbeiter"))
                DsDaten.Relations.Remove("FK_VerarbeitungsproduktRezepturen_VerarbeitungsproduktZuVerarbeiter");

            if (DsDaten.Relations.Contains("FK_VerarbeitungsproduktZutaten_VerarbeitungsproduktRezepturen"))
                DsDaten.Relations.Remove("FK_VerarbeitungsproduktZutaten_VerarbeitungsproduktRezepturen");

            if (DsDaten.Relations.Contains("FK_LieferantZuVerZutaten_VerarbeitungsproduktZutaten"))
                DsDaten.Relations.Remove("FK_LieferantZuVerZutaten_VerarbeitungsproduktZutaten");

            if (DsDaten.Relations.Contains("FK_Etiketten_VerarbeitungsproduktZuVerarbeiter"))
                DsDaten.Relations.Remove("FK_Etiketten_VerarbeitungsproduktZuVerarbeiter");

            // isEcDal is true here, so these loaders also receive the language and user. The whole
            // param array is passed on, not only the product key.
            foreach (string name in new string[] { "VerarbeitungsproduktRezepturen", "VerarbeitungsproduktZutatenMarkenZeichen", "LieferantZuVerZutaten" })
            {
                mergeDsTable(name, true, param);
            }

            // Each table in this list is loaded by product key param[0] alone.
            foreach (string name in new string[] { "VerarbeitungsproduktZuVerarbeiterHistory", "VerarbeitungsproduktZuLabelType", "VerarbeitungsproduktZuOutlet", "VerarbeitungsproduktZuTypeOfCorporate",
                "VerarbeitungsproduktZuTypeOfMaterial", "VerarbeitungsproduktZuLand", "VerarbeitungsproduktZuCOCPresentation", "VerarbeitungsproduktZuCOCStorage", "VerarbeitungsproduktZuCOCScopeform", 
                "VerarbeitungsproduktZuProcessingActivity", "VerarbeitungsproduktZuProductform", "VerarbeitungsproduktZuSales",
                 _VerarbeitungsProduktZuProduktionsMenge, ANTEIL, _VerarbeitungsproduktZutaten, _VerarbeitungsproduktZuIngredients, GebindeZuVerProduktZuVerarbeiter})
            {
                addDsTable(name, param[0]);
            }
            // These tables are loaded again and the result is handed to RegisterAutoSetPK.
            // VerarbeitungsproduktZuLand and the Gebinde table also appear in the list above.
            foreach (string name in new string[] { "LohnVerarbeiterZuVerProdukt", "VerarbeitungsproduktZuSpecies", 
                "VerarbeitungsproduktZuSourcing", "VerarbeitungsproduktZuBarcode", "VerarbeitungsproduktZuLand", GebindeZuVerProduktZuVerarbeiter
            })
            {
                RegisterAutoSetPK(addDsTable(name, param[0]));
            }

            // Setting the product key as the default lets rows added later in the UI carry the
            // current product without code filling it in.
            foreach (string name in new string[] {"VerarbeitungsproduktZuSourcing",  
                "VerarbeitungsproduktZuSpecies", "VerarbeitungsproduktZuBarcode", "VerarbeitungsproduktZuLand", GebindeZuVerProduktZuVerarbeiter
            })
            {
                DsDaten.Tables[name].Columns["FK_VerarbeitungsproduktZuVerarbeiter"].DefaultValue = param[0];
            }


            // New country rows start with FK_Kontinent "-1".
            DsDaten.Tables[VerarbeitungsproduktZuLand].Columns["FK_Kontinent"].DefaultValue = "-1";

            // new Guid throws FormatException if param[0] is not a Guid string. loadGebinde
            // reloads the Gebinde table and sets its defaults.
            loadGebinde(new Guid(param[0]));

            // With a processor key the service table is loaded by product, current season and
            // processor; otherwise only by product and season.
            if (param.Length > 1)
                mergeDsTable("VerarbeitungsproduktZuKonzertDienstleistung", false, param[0], Midetec.eCLib.User.KonzertSaison.PK_KonzertSaison.ToString(), param[1]);
            else
                mergeDsTable("VerarbeitungsproduktZuKonzertDienstleistung", false, param[0], Midetec.eCLib.User.KonzertSaison.PK_KonzertSaison.ToString());

            mergeDsTable(_Etiketten, false, param[0]);

            // The share source is loaded a second time into a table named
            // VerarbeitungsProduktZuSTAnteilSelected, with product key param[0] and the extra
            // argument "1".
            addDsTable(ANTEIL, "VerarbeitungsProduktZuSTAnteilSelected", true, param[0], "1");
            

            //Felder die im Zertsystem genutzt werden
            IDataAccessObject dalPersonCOCToProduct = getDataAccessObject("PersonCOCToProduct");
            // The person COC fields are loaded only when a third parameter, the person key, was
            // given. DataSet.Merge adds the result to DsDaten.
            if (param.Length > 2)
                DsDaten.Merge(dalPersonCOCToProduct.GetDaten(param[2]));

            // The main table is loaded after its child tables, by product and current season.
            DataTable tblDaten = mergeDsTable(_VerarbeitungsproduktZuVerarbeiter, false, param[0], Midetec.eCLib.User.KonzertSaison.PK_KonzertSaison.ToString());

            if (tblDaten.Rows.Count > 0)
                this.FK_Person = ConvertEx.GuidFromValue(tblDaten.Rows[0]["FK_PersonVerarbeiter"]);
            // New main rows get CountHbTranslations 0 instead of DBNull.
            DsDaten.Tables[_VerarbeitungsproduktZuVerarbeiter].Columns["CountHbTranslations"].DefaultValue = 0;





            // Array.Resize makes a new local array, so a one-element param becomes { pk, null }.
            // When the caller passed two or more entries, the assignment to param[1] below writes
            // into the caller's own array.
            if (param.Length < 2)
                Array.Resize(ref param, 2);
            // When no processor was given, it is read from FK_Verarbeiter through FieldWithCheck,
            // with default(Guid) as the fallback, and stored as a string for SetDefaults.
            if (param[1] == null)
                param[1] = DsDaten.Tables[_VerarbeitungsproduktZuVerarbeiter].FieldWithCheck<Guid>("FK_Verarbeiter", 0, default(Guid)).ToString();

            // SetDefaults parses both param[0] and param[1] with new Guid, so both must be valid
            // Guid strings at this point.
            SetDefaults(param);

            // Data Relations
            if (!DsDaten.Relations.Contains("FK_VerarbeitungsproduktRezepturen_VerarbeitungsproduktZuVerarbeiter"))
                DsDaten.Relations.Add("FK_VerarbeitungsproduktRezepturen_VerarbeitungsproduktZuVerarbeiter",
                    DsDaten.Tables[_VerarbeitungsproduktZuVerarbeiter].Columns["PK_VerarbeitungsproduktZuVerarbeiter"],
                    DsDaten.Tables["VerarbeitungsproduktRezepturen"].Columns["FK_Verarbeitungsprodukt"], false);
            // Each relation is added with createConstraints false. It gives parent to child
            // navigation between the tables but enforces no foreign key or unique constraint on
            // them.
            if (!DsDaten.Relations.Contains("FK_VerarbeitungsproduktZutaten_VerarbeitungsproduktRezepturen"))
                DsDaten.Relations.Add("FK_VerarbeitungsproduktZutaten_VerarbeitungsproduktRezepturen",
                    DsDaten.Tables["VerarbeitungsproduktRezepturen"].Columns["PK_VerarbeitungsproduktRezepturen"],
                    DsDaten.Tables[_VerarbeitungsproduktZutaten].Columns["FK_VerarbeitungsproduktRezepturen"], false);
            if (!DsDaten.Relations.Contains("FK_LieferantZuVerZutaten_VerarbeitungsproduktZutaten"))
                DsDaten.Relations.Add("FK_LieferantZuVerZutaten_VerarbeitungsproduktZutaten",
                    DsDaten.Tables[_VerarbeitungsproduktZutaten].Columns["PK_VerarbeitungsProduktZutaten"],
                    DsDaten.Tables["LieferantZuVerZutaten"].Columns["FK_VerarbeitungsProduktZutaten"], false);

            if (!DsDaten.Relations.Contains("FK_Etiketten_VerarbeitungsproduktZuVerarbeiter"))
                DsDaten.Relations.Add("FK_Etiketten_VerarbeitungsproduktZuVerarbeiter",
                    DsDaten.Tables[_VerarbeitungsproduktZuVerarbeiter].Columns["PK_VerarbeitungsproduktZuVerarbeiter"],
                    DsDaten.Tables[_Etiketten].Columns["FK_Verarbeitungsprodukt"], false);

            // The metadata is merged only when DsDaten does not yet hold the first metadata table,
            // so repeated GetDaten calls do not merge it again. DsMetaDaten must contain at least
            // one table.
            if (!DsDaten.Tables.Contains(DsMetaDaten.Tables[0].TableName))
                DsDaten.Merge(DsMetaDaten);

            mergeMetadatenToDsDaten();
        }

        public void GetDatenCertificationNumbers(string fk_VerarbeitungsProduktZuVerarbeiter)
        {
            // Loads the certification numbers of one product key into DsDaten.
            addDsTable("VerarbeitungesProduktZuCertificationNumbers", fk_VerarbeitungsProduktZuVerarbeiter.ToString());
        }

        /// <summary>
        /// Reloads the container table for one product. The key and Groesse defaults apply only to
        /// rows created afterwards.
        /// </summary>
        public DataTable loadGebinde(Guid fk_VerarbeitungsProduktZuVerarbeiter)
        {
            // The Guid is turned into a string for the loader, while the column default below
            // keeps it as a Guid.
            DataTable tblGebinde = addDsTable(GebindeZuVerProduktZuVerarbeiter, fk_VerarbeitungsProduktZuVerarbeiter.ToString());
            tblGebinde.Columns["FK_VerarbeitungsproduktZuVerarbeiter"].DefaultValue = fk_VerarbeitungsProduktZuVerarbeiter;
            tblGebinde.Columns["Groesse"].DefaultValue = 0;
            return tblGebinde;
        }

        ///<summary>
        ///Hinterlegt Daufaultwerte fürs Tabellen im Dset
        ///param: Stringarray param[0] = pk_Verarbeitungsprodukt und param[1] = fk_Verarbeiter
        ///</summary>
        public void SetDefaults(string[] param)
        {
            // Every table used here must already be in DsDaten from GetDaten; a missing table
            // makes the Columns access throw.
            DataColumnCollection colls = DsDaten.Tables[_VerarbeitungsProduktZuProduktionsMenge].Columns;

            colls["FK_VerarbeitungsproduktZuVerarbeiter"].DefaultValue = new Guid(param[0]);
            colls["FK_Verarbeiter"].DefaultValue = new Guid(param[1]);
            // The season key is turned into a string and parsed back into a Guid, so the column
            // default is a Guid value.
            colls["FK_Saison"].DefaultValue = new Guid(Midetec.eCLib.User.KonzertSaison.PK_KonzertSaison.ToString());
            // Unit and quantity columns start at 0, so new production quantity rows never hold
            // DBNull there.
            colls["WMEinheit"].DefaultValue = 0;
            colls["PMEinheit"].DefaultValue = 0;
            colls["WirklicheMenge"].DefaultValue = 0;
            colls["PrognoseMenge"].DefaultValue = 0;
            colls["FolgeJahrMenge"].DefaultValue = 0;
            //--------------------------------
            colls = DsDaten.Tables[_VerarbeitungsproduktZutaten].Columns;

            colls["AnteilProzent"].DefaultValue = 0;

            //--------------------------------
            colls = DsDaten.Tables[_LohnVerarbeiterZuVerProdukt].Columns;

            // PK_ST and Code allow DBNull, yet both get defaults ("---" and 0 below), so only an
            // explicit DBNull leaves them empty.
            colls["PK_ST"].AllowDBNull = true;

            colls["Code"].AllowDBNull = true;
            colls["Code"].DefaultValue = "---";


            colls["PK_ST"].DefaultValue = 0;
            colls["Del"].DefaultValue = 0;
            // DateTime.Now is evaluated once here. Every row added later gets the time SetDefaults
            // ran, not its own creation time.
            colls["TimeStamp"].DefaultValue = DateTime.Now;
            colls["FK_VerarbeitungsproduktZuVerarbeiter"].DefaultValue = new Guid(param[0]);
            // DatumVon defaults to today's date with time 00:00, taken when SetDefaults runs.
            // DatumBis may stay empty.
            colls["DatumVon"].DefaultValue = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
            colls["DatumBis"].AllowDBNull = true;

            //Set Defaults for VerarbeitungsproduktZuLand
            colls = DsDaten.Tables["VerarbeitungsProduktZuLand"].Columns;
            // The name differs in letter case from the VerarbeitungsproduktZuLand constant.
            // DataTableCollection still finds the table because its lookup falls back to a
            // case-insensitive match when exactly one table fits.
            colls["FK_STLaender"].AllowDBNull = true;

            colls["FK_VerarbeitungsproduktZuVerarbeiter"].DefaultValue = new Guid(param[0]);


            // Default kulturen
            colls = DsDaten.Tables["VerarbeitungsProduktZuSpecies"].Columns;

            // Species rows must name a species. If the column already holds DBNull values, setting
            // AllowDBNull to false throws.
            colls["FK_Kulturstamm"].AllowDBNull = false;
        }

        #region Daten holen

        /// <summary>
        /// Returns the table instance held in DsDaten. When the table already exists it is cleared
        /// and the fresh data merged in, so any binding or relation that refers to that DataTable
        /// object stays attached; otherwise the loaded table itself is added.
        /// </summary>
        private DataTable mergeDsTable(string name, bool isEcDal, params string[] param)
        {
            DataTable tbl = null;
            IDataAccessObject dal = getDataAccessObject(name);
            // Language and user are handed to the data access object only for loaders flagged as
            // isEcDal.
            if (isEcDal)
            {
                dal.Sprache = Sprache;
                dal.User = base.User;
            }

            if (DsDaten.Tables.Contains(name))
            {
                tbl = DsDaten.Tables[name];
                tbl.Clear();
                tbl.Merge(dal.GetDaten(param));
            }
            else
            {
                tbl = dal.GetDaten(param);
                DsDaten.Tables.Add(tbl);
            }
            return tbl;
        }




        /// <summary>
        /// Neuen DataRow erzeugen und dem Set_DsDaten hinzufügen
        /// </summary>
        /// PK_VerarbeitungsproduktZuVerarbeiter, FK_Verarbeiter, FK_KonzertSaison, FK_FreigabeDurch, FreigabeDurchName
        /// <param name="fk_Verarbeiter"></param>
        public DataRow NewRowVerarbeitungsProduktZuVerarbeiter(Guid pk_VerarbeitungsproduktZuVerarbeiter, Guid fk_Verarbeiter, Guid fk_Saison, Guid fk_UserFreigabe, string userNameFreigabe)
        {
            // Needs the main table from GetDaten. The row is filled completely before it is added
            // to the table.
            DataTable tbl = Dt_VerarbeitungsproduktZuVerarbeiter;
            DataRow dr = tbl.NewRow();
            dr["PK_VerarbeitungsproduktZuVerarbeiter"] = pk_VerarbeitungsproduktZuVerarbeiter;
            dr["FK_Verarbeiter"] = fk_Verarbeiter;
            dr["FK_KonzertSaison"] = fk_Saison;
            // The release starts today at 00:00 and has no end date.
            dr["FreigabeAm"] = DateTime.Today;
            dr["EndeFreigabeAm"] = DBNull.Value;
            dr["FK_FreigabeDurch"] = fk_UserFreigabe;
            dr["FreigabeDurchName"] = userNameFreigabe;

            dr["Del"] = 0;
            dr["TimeStamp"] = DateTime.Now;
            // FK_User comes from the logged-in ticket, not from the fk_UserFreigabe argument.
            dr["FK_User"] = BusinessBaseObject.Ticket.User.PK_User;
            // Template values are copied before the revenue category logic below. For a CF, EDU or
            // NCF category, the ImportProdukt value set below replaces the template's
            // Importprodukt, because DataRow column names are matched case-insensitively.
            setDefaultProduktValues(dr);

            // HB: Umsatzdeklaration
            DataTable hilPkUmsatzAbsatzProduktKategorieCmb = DsMetaDaten.Tables["hilUmsatzDeklarationProduktKategorieCmb"];

            // The default revenue category is the one with code CF. If there is none, the first
            // row with Activ = 1 in Reihung order is used. If neither exists, the column keeps its
            // value.
            if (hilPkUmsatzAbsatzProduktKategorieCmb != null && hilPkUmsatzAbsatzProduktKategorieCmb.Rows.Count > 0)
            {
                DataRow[] curDefaultRowsAbsatzKat = hilPkUmsatzAbsatzProduktKategorieCmb.Select("Kuerzel = 'CF'");
                if (curDefaultRowsAbsatzKat.Length == 0) // Verwende das erste "aktiv" Element in der CB
                    curDefaultRowsAbsatzKat = hilPkUmsatzAbsatzProduktKategorieCmb.Select("Activ = 1", "Reihung");

                if (curDefaultRowsAbsatzKat.Length != 0)
                {
                    dr["FK_UmsatzDeklarationAbsatzPosten"] = curDefaultRowsAbsatzKat[0]["PK_UmsatzDeklarationAbsatzPosten"];

                    // For example, a chosen row with code EDU sets ImportProdukt to true and one
                    // with NCF sets it to false. Any other code leaves the template value in
                    // place.
                    switch (curDefaultRowsAbsatzKat[0]["Kuerzel"].ToString())
                    {
                        case "CF":
                        case "EDU":
                            dr["ImportProdukt"] = true;
                            break;

                        case "NCF":
                            dr["ImportProdukt"] = false;
                            break;
                    }
                }
            }
            // The main row is added before the service table is loaded for the new key.
            tbl.Rows.Add(dr);




            // The service assignments for the new product, season and processor are loaded into
            // DsDaten, replacing any rows held before.
            DataTable tblKDL = mergeDsTable("VerarbeitungsproduktZuKonzertDienstleistung", false, pk_VerarbeitungsproduktZuVerarbeiter.ToString(), fk_Saison.ToString(), fk_Verarbeiter.ToString());
            // This setting defaults to true when it is not stored. Its value is written into
            // JaNein of each service row.
            bool autoAssignKDLVerProd = this.LoadEinstellung<bool>("AutoAssignKDLVerarbeitungsProdukt", true);
            foreach (DataRow drKDL in tblKDL.Rows)
            {
                // Rows already marked as deleted are left alone.
                if (drKDL.RowState == DataRowState.Deleted)
                    continue;
                // Ticket 1875: Beim neu anlegen nur aktivierte Freischaltung hinzufügen
                drKDL.SetFieldI("JaNein", (object)autoAssignKDLVerProd, true);
            } // foreach drKDL in tblKDL.Rows 

            // // HB- Sales-Daten

            DataTable tblSales = DsDaten.Tables["VerarbeitungsproduktZuSales"];
            // Each new product gets exactly one sales row with a fresh key, linked to the new main
            // row. It is saved by Update with the other tables.
            DataRow drSales = tblSales.NewRow();
            drSales["PK_VerarbeitungsproduktZuSales"] = Guid.NewGuid();
            drSales["FK_VerarbeitungsproduktZuVerarbeiter"] = pk_VerarbeitungsproduktZuVerarbeiter;
            drSales["TimeStamp"] = DateTime.Now;
            drSales["FK_User"] = BusinessBaseObject.Ticket.User.PK_User;
            tblSales.Rows.Add(drSales);



            return dr;
        }

        /// <summary>
        /// Returns the given key as is.
        /// </summary>
        public Guid NewRowMain(string fkVerarbeiter, Guid pk)
        {
            return pk;
        }

        // neue Produktanlagen-Eigenschaften
        public void setDefaultProduktValues(DataRow dr)
        {
            // The template table is disposed when the block ends. Only the first row marked
            // VorlageNeuesProdukt = 1 is used; with no such row, dr stays unchanged.
            using (DataTable tblDefaults = getDataAccessObject("DefaultVerarbeitungsprodukt").GetDaten())
            {
                DataRow[] drs = tblDefaults.Select("VorlageNeuesProdukt = 1");
                if (drs.Length > 0)
                {
                    string[] cols = { "Eigenesprodukt", "Handelsprodukt", "Markenproduktion", "Importprodukt", "WelvoVia", "Info1", "Info2" };
                    for (int i = 0; i < cols.Length; i++)
                    {
                        // Template columns holding DBNull are skipped, so the target row keeps its
                        // own value for them.
                        if (drs[0][cols[i]] != System.DBNull.Value)
                        {
                            dr[cols[i]] = drs[0][cols[i]];
                        }
                    }
                }
            }
        }

        #endregion



        /// <summary>
        /// faktor1or2 == 2 picks the second factor and any other value picks the first. For
        /// example, Calc(10, 3, 2) calls objEinheit.Calc(10, unit kind, 3, second factor), and both
        /// settings come from GetMetaDaten.
        /// </summary>
        public decimal Calc(decimal wert, int fkEinheitVon, int faktor1or2)
        {
            return objEinheit.Calc(wert, _EinheitArt, fkEinheitVon, faktor1or2 == 2 ? _Faktor2 : _Faktor1);
        }

        public void UpdaterAutoGeneratedGroups(Guid fk_personVerarbeiter)
        {
            // The Guid.Empty arguments are passed to UpdateAutoGeneratedGroups along with the
            // given processor key.
            IDataAccessObject dal = getDataAccessObject("GruppeZuProduktInfoUpd", true);

            GruppeZuProduktInfo.UpdateAutoGeneratedGroups(dal, Guid.Empty, Guid.Empty, fk_personVerarbeiter);
        }

        public void Update()
        {
            try
            {
                // Both keys come from the first main row, so Update throws when the main table is
                // empty. The Original version is read when the row has one, so a key edited in the
                // current version is ignored. For a new row the current value is used. Column 0 is
                // taken as the product key.
                Guid pk_verarbeitungsprodukt = Guid.Empty;
                Guid fk_verarbeiter = Guid.Empty;

                if (DsDaten.Tables[_VerarbeitungsproduktZuVerarbeiter].Rows[0].HasVersion(DataRowVersion.Original))
                    pk_verarbeitungsprodukt = (Guid)DsDaten.Tables[_VerarbeitungsproduktZuVerarbeiter].Rows[0][0, DataRowVersion.Original];
                else
                    pk_verarbeitungsprodukt = (Guid)DsDaten.Tables[_VerarbeitungsproduktZuVerarbeiter].Rows[0][0];

                if (DsDaten.Tables[_VerarbeitungsproduktZuVerarbeiter].Rows[0].HasVersion(DataRowVersion.Original))
                    fk_verarbeiter = (Guid)DsDaten.Tables[_VerarbeitungsproduktZuVerarbeiter].Rows[0]["FK_Verarbeiter", DataRowVersion.Original];
                else
                    fk_verarbeiter = (Guid)DsDaten.Tables[_VerarbeitungsproduktZuVerarbeiter].Rows[0]["FK_Verarbeiter"];
                // Contract processor rows with no person are passed to DeleteRows before any table
                // is saved.
                DeleteRows(DsDaten.Tables[_LohnVerarbeiterZuVerProdukt], "FK_Person is null");
                IDataAccessObject dalVerarbeitungsproduktZuVerarbeiter = getDataAccessObject(_VerarbeitungsproduktZuVerarbeiter, true);
                IDataAccessObject dalLohnVerarbeiterZuVerProdukt = getDataAccessObject(_LohnVerarbeiterZuVerProdukt, true);
                IDataAccessObject dalVerarbeitungsproduktZuKonzertDienstleistung = getDataAccessObject("VerarbeitungsproduktZuKonzertDienstleistung", true);
                IDataAccessObject dalVerarbeitungsproduktRezepturen = getDataAccessObject("VerarbeitungsproduktRezepturen", true);
                IDataAccessObject dalVerarbeitungsproduktZutaten = getDataAccessObject(_VerarbeitungsproduktZutaten, true);
                IDataAccessObject dalVerarbeitungsproduktZutatenMarkenZeichen = getDataAccessObject("VerarbeitungsproduktZutatenMarkenZeichen", true);
                IDataAccessObject dalLieferantZuVerZutaten = getDataAccessObject("LieferantZuVerZutaten", true);
                IDataAccessObject dalEtiketten = getDataAccessObject(_Etiketten, true);
                IDataAccessObject dalVerarbeitungsProduktZuProduktionsMenge = getDataAccessObject(_VerarbeitungsProduktZuProduktionsMenge, true);
                IDataAccessObject dalVerarbeitungsproduktZuSourcing = getDataAccessObject("VerarbeitungsproduktZuSourcing", true);
                IDataAccessObject dalVerarbeitungsproduktZuSales = getDataAccessObject("VerarbeitungsproduktZuSales", true);
                IDataAccessObject dalVerarbeitungsproduktZuSpecies = getDataAccessObject("VerarbeitungsproduktZuSpecies", true);
                IDataAccessObject dalVerarbeitungsproduktZuProductform = getDataAccessObject("VerarbeitungsproduktZuProductform", true);
                IDataAccessObject dalVerarbeitungsproduktZuProcessingActivity = getDataAccessObject("VerarbeitungsproduktZuProcessingActivity", true);

                IDataAccessObject dalVerarbeitungsproduktZuLand = getDataAccessObject(VerarbeitungsproduktZuLand, true);
                #region NEU
                IDataAccessObject dalVerarbeitungsproduktZuOutlet = getDataAccessObject("VerarbeitungsproduktZuOutlet", true);
                IDataAccessObject dalVerarbeitungsproduktZuLT = getDataAccessObject("VerarbeitungsproduktZuLabelType", true);
                IDataAccessObject dalVerarbeitungsproduktZuMT = getDataAccessObject("VerarbeitungsproduktZuTypeOfMaterial", true);
                IDataAccessObject dalVerarbeitungsproduktZuTOC = getDataAccessObject("VerarbeitungsproduktZuTypeOfCorporate", true);

                IDataAccessObject dalVerarbeitungsproduktZuCOCP = getDataAccessObject("VerarbeitungsproduktZuCOCPresentation", true);
                IDataAccessObject dalVerarbeitungsproduktZuCOCSF = getDataAccessObject("VerarbeitungsproduktZuCOCScopeform", true);
                IDataAccessObject dalVerarbeitungsproduktZuCOCST = getDataAccessObject("VerarbeitungsproduktZuCOCStorage", true);
                #endregion
                IDataAccessObject dalVerarbeitungsproduktZuGebinde = getDataAccessObject(GebindeZuVerProduktZuVerarbeiter, true);
                IDataAccessObject dalVerarbeitungsproduktZuBarcode = getDataAccessObject("VerarbeitungsproduktZuBarcode", true);
                IDataAccessObject dalVerarbeitungsproduktZuIngredients = getDataAccessObject(_VerarbeitungsproduktZuIngredients, true);
                IDataAccessObject dalVerarbeitungsproduktZuBrands = getDataAccessObject("VerarbeitungsproduktZuBrands", true);

                // A second data access object for the Gebinde table; it writes the same table
                // again after the ingredients table.
                IDataAccessObject dalVerarbeitungsproduktZuGebinde_ = getDataAccessObject(GebindeZuVerProduktZuVerarbeiter, true);

                bool updZert = false;
                // Change detection runs only when AutoUpdateZertProdukte is set, with "false" as
                // the default here. Convert.ToBoolean throws for any value other than true or
                // false.
                if (Convert.ToBoolean(LoadEinstellung("AutoUpdateZertProdukte", "false")))
                {
                    // Any deleted or modified row in any table of DsDaten is taken as relevant for
                    // certification.
                    if (DsDaten.Tables.Cast<DataTable>().Any(dt => dt.Select("", "", DataViewRowState.Deleted | DataViewRowState.ModifiedCurrent).Length > 0))
                        updZert = true; // Änderungen können prinzipiell zertifizierungsrelevant sein

                    // With no deletions or edits, only added rows in the tables listed in tnr
                    // count. At present that is VerarbeitungsproduktZuBrands alone, so a new
                    // product whose only added rows are in other tables does not set updZert.
                    if (updZert == false)
                    {
                        List<string> tnr = new List<string>() { "VerarbeitungsproduktZuBrands" };
                        // geloopt wird bis eine zertifizierungsrelevante Änderung gefunden wird

                        foreach (System.Data.DataTable dt in DsDaten.Tables)
                        {
                            if (String.IsNullOrEmpty(dt.TableName))
                            {
                                continue;
                            }
                            if (!tnr.Contains(dt.TableName))
                            {
                                continue;
                            }

                            if (dt.Select("", "", DataViewRowState.Added).Length > 0)
                            {
                                updZert = true;
                                break;
                            }
                        }

                    }
                }


                // Change detection runs before the transaction and before any save, because it
                // reads row states that the saves below may change.
                BeginnTran();
                DataTable tbl = DsDaten.Tables[_VerarbeitungsproduktZuVerarbeiter];
                // The main table is written first, before the child tables that refer to its key.
                dalVerarbeitungsproduktZuVerarbeiter.Update(tbl);
                List<Guid> fk_zu_updZert = new List<Guid>();

                if (DsDaten.Tables.Contains(_LohnVerarbeiterZuVerProdukt))
                {
                    // OriginalRows covers unchanged, deleted and the original values of modified
                    // rows but not added ones. It is read before saving, so contract processors
                    // that are removed or replaced are still collected.
                    DataRow[] drLV = DsDaten.Tables[_LohnVerarbeiterZuVerProdukt].Select("", "", DataViewRowState.OriginalRows);
                    foreach (var dr in drLV)
                    {
                        Guid personFZ = (Guid)dr["FK_Person", DataRowVersion.Original];
                        if (personFZ != Guid.Empty && !fk_zu_updZert.Contains(personFZ))
                            fk_zu_updZert.Add(personFZ);
                    }
                }

                // The child tables are saved in a fixed order: contract processors, services,
                // recipes, ingredients, trademarks and suppliers, then labels, production
                // quantities and the remaining assignment tables.
                dalLohnVerarbeiterZuVerProdukt.Update(DsDaten.Tables[_LohnVerarbeiterZuVerProdukt]);
                dalVerarbeitungsproduktZuKonzertDienstleistung.Update(DsDaten.Tables["VerarbeitungsproduktZuKonzertDienstleistung"]);
                dalVerarbeitungsproduktRezepturen.Update(DsDaten.Tables["VerarbeitungsproduktRezepturen"]);
                dalVerarbeitungsproduktZutaten.Update(DsDaten.Tables[_VerarbeitungsproduktZutaten]);
                dalVerarbeitungsproduktZutatenMarkenZeichen.Update(DsDaten.Tables["VerarbeitungsproduktZutatenMarkenZeichen"]);
                dalLieferantZuVerZutaten.Update(DsDaten.Tables["LieferantZuVerZutaten"]);
                dalEtiketten.Update(DsDaten.Tables[_Etiketten]);
                dalVerarbeitungsProduktZuProduktionsMenge.Update(DsDaten.Tables[_VerarbeitungsProduktZuProduktionsMenge]);
                dalVerarbeitungsproduktZuSourcing.Update(DsDaten.Tables["VerarbeitungsproduktZuSourcing"]);
                #region NEU
                dalVerarbeitungsproduktZuSales.Update(DsDaten.Tables["VerarbeitungsproduktZuSales"]);
                dalVerarbeitungsproduktZuSpecies.Update(DsDaten.Tables["VerarbeitungsproduktZuSpecies"]);

                dalVerarbeitungsproduktZuProductform.Update(DsDaten.Tables["VerarbeitungsproduktZuProductform"]);
                dalVerarbeitungsproduktZuProcessingActivity.Update(DsDaten.Tables["VerarbeitungsproduktZuProcessingActivity"]);
                dalVerarbeitungsproduktZuLand.Update(DsDaten.Tables[VerarbeitungsproduktZuLand]);

                dalVerarbeitungsproduktZuOutlet.Update(DsDaten.Tables["VerarbeitungsproduktZuOutlet"]);
                dalVerarbeitungsproduktZuLT.Update(DsDaten.Tables["VerarbeitungsproduktZuLabelType"]);
                dalVerarbeitungsproduktZuMT.Update(DsDaten.Tables["VerarbeitungsproduktZuTypeOfMaterial"]);
                dalVerarbeitungsproduktZuTOC.Update(DsDaten.Tables["VerarbeitungsproduktZuTypeOfCorporate"]);
                dalVerarbeitungsproduktZuCOCP.Update(DsDaten.Tables["VerarbeitungsproduktZuCOCPresentation"]);
                dalVerarbeitungsproduktZuCOCSF.Update(DsDaten.Tables["VerarbeitungsproduktZuCOCScopeform"]);
                dalVerarbeitungsproduktZuCOCST.Update(DsDaten.Tables["VerarbeitungsproduktZuCOCStorage"]);
                #endregion
                dalVerarbeitungsproduktZuGebinde.Update(DsDaten.Tables[GebindeZuVerProduktZuVerarbeiter]);
                dalVerarbeitungsproduktZuBarcode.Update(DsDaten.Tables["VerarbeitungsproduktZuBarcode"]);
                dalVerarbeitungsproduktZuIngredients.Update(DsDaten.Tables[_VerarbeitungsproduktZuIngredients]);
                dalVerarbeitungsproduktZuGebinde_.Update(DsDaten.Tables[GebindeZuVerProduktZuVerarbeiter]);

                // Brands are saved only when the brand table was loaded.
                if (DsDaten.Tables.Contains("VerarbeitungsproduktZuBrands"))
                    dalVerarbeitungsproduktZuBrands.Update(DsDaten.Tables["VerarbeitungsproduktZuBrands"]);

                getDataAccessObject(ANTEIL, true).Update(DsDaten.Tables[ANTEIL]);
                // When FK_Person is empty it is taken from the saved main row, and only in that
                // case is Art refreshed as well.
                if (FK_Person == Guid.Empty && tbl.Rows.Count > 0)
                {
                    FK_Person = ConvertEx.GuidFromValue(tbl.Rows[0]["FK_PersonVerarbeiter"]);
                    Art = tbl.Rows[0]["Art"].ToString();
                }

                if (FK_Person != Guid.Empty)
                {
                    // DataTable.Select without arguments returns current rows and excludes deleted
                    // ones. This list of persons after the save is joined with the one collected
                    // before it. For example, replacing contract processor A with B yields { A, B
                    // }, and both get a certification update.
                    DataTable tblLV = DsDaten.Tables[_LohnVerarbeiterZuVerProdukt] ?? addDsTable(_LohnVerarbeiterZuVerProdukt, _LohnVerarbeiterZuVerProdukt, true, false, pk_verarbeitungsprodukt.ToString());

                    DataRow[] drLV = tblLV.Select();
                    for (int i = 0; i < drLV.Length; i++)
                    {
                        Guid personFZ = (Guid)drLV[i]["FK_Person"];
                        if (personFZ != Guid.Empty && !fk_zu_updZert.Contains(personFZ))
                            fk_zu_updZert.Add(personFZ);
                    }

                    // The certification update runs inside the open transaction, so a failure
                    // there also rolls back the table saves.
                    CheckUpdateZert(updZert, FK_Person, Art, fk_zu_updZert, pk_verarbeitungsprodukt);
                }

                // After commit, the service table is reloaded with the keys taken at the start,
                // and the certificate monitor is reorganized for this product.
                CommitTran();

                mergeDsTable("VerarbeitungsproduktZuKonzertDienstleistung", false,
                    pk_verarbeitungsprodukt.ToString(), Midetec.eCLib.User.KonzertSaison.PK_KonzertSaison.ToString(), fk_verarbeiter.ToString());

                SCM.SCMDenorm.ReorgCertMonitor(SCM.SCMDenormReorgArgs.ReorgProdukte(Guid.Empty, pk_verarbeitungsprodukt));
            }
            catch (Exception)
            {
                // Any failure rolls the transaction back, and throw; rethrows the exception with
                // its stack trace unchanged.
                RollBackTran();
                throw;
            }
        }


        ///<summary>
        ///Mark die Tablle als gelöscht, dabei bleiben unter-Tabellen unberührt
        ///</summary>
        public void Delete()
        {
            // Update saves every table, so any other pending change in DsDaten is written together
            // with the deletion mark.
            setDel(_VerarbeitungsproduktZuVerarbeiter);

            Update();
        }
        private Guid getPK_KonzertSaison()
        {
            // new Guid throws FormatException when the current season value is not a Guid string.
            return new Guid(Midetec.eCLib.User.AktuelleKonzertSaison);
        }

        #region Procedure Kaskadiertes Löschen

        /// <summary>
        /// Beinhaltet die Procedurentgültigkeitsdauer und kaskadiertesLöschen
        /// </summary>
        public void VerarbeitungsproduktZuVerarbeiterDeleteAll(Guid PK_VerarbeitungsproduktZuVerarbeiter, Guid fk_Person, Guid FK_KonzertSaison, string art)
        {
            // The procedure receives the product key, season, time and the current user's person
            // key. fk_Person and art are used only for the certification update below.
            IDataAccessLayerBase.ProzedurParameterCollection Parameters = new ProzedurParameterCollection();
            Parameters.Add("@PK_VerarbeitungsproduktZuVerarbeiter", PK_VerarbeitungsproduktZuVerarbeiter);
            Parameters.Add("@FK_KonzertSaison", FK_KonzertSaison);
            Parameters.Add("@TimeStamp", DateTime.Now);
            Parameters.Add("@FK_User", new Guid(Midetec.eCLib.User.PK_Person));

            ExecuteProcedurNonQuery("eCert_VerarbeitungsproduktZuVerarbeiterDeleteAll@Del", Parameters);
            // After the procedure has run, the contract processor rows are loaded again for the
            // product. Each distinct non-empty FK_Person is collected for the certification
            // update.
            DataTable hilPKlv = addDsTable(_LohnVerarbeiterZuVerProdukt, _LohnVerarbeiterZuVerProdukt, true, false, PK_VerarbeitungsproduktZuVerarbeiter.ToString());
            List<Guid> fk_zu_updZert = new List<Guid>();
            DataRow[] drLV = hilPKlv.Select();
            for (int i = 0; i < drLV.Length; i++)
            {
                Guid personFZ = (Guid)drLV[i]["FK_Person"];
                if (personFZ != Guid.Empty && !fk_zu_updZert.Contains(personFZ))
                    fk_zu_updZert.Add(personFZ);
            }
            // updZert is passed as true, so only the AutoUpdateZertProdukte setting (default true)
            // decides whether certification objects are updated.
            CheckUpdateZert(true, fk_Person, art, fk_zu_updZert, PK_VerarbeitungsproduktZuVerarbeiter);

            SCM.SCMDenorm.ReorgCertMonitor(SCM.SCMDenormReorgArgs.ReorgProdukte(Guid.Empty, PK_VerarbeitungsproduktZuVerarbeiter));
        }

        #endregion

        /// <summary>
        /// Does nothing unless updZert is true and the setting allows it. Here the setting defaults
        /// to "true", while the check in Update defaults to "false".
        /// </summary>
        public void CheckUpdateZert(bool updZert, Guid fk_Person, string art, List<Guid> fk_LV, Guid fk_Produkt)
        {
            if (updZert && Convert.ToBoolean(LoadEinstellung("AutoUpdateZertProdukte", "true")))
            {
                Zertifizierung objZert = new Zertifizierung();
                // The processor's own object comes first, as VerProduktLand when art is "L" and as
                // VerProdukt otherwise. Each contract processor then gets an LVProdukte update.
                // For example, art "L" with two contract processors gives three calls, each fed
                // the DateTimeZert returned by the previous call.
                this.DateTimeZert = objZert.UpdateZertifizierungProdukte(fk_Person, null, null, Midetec.eCLib.User.KonzertSaison.PK_KonzertSaison, this.DateTimeZert,
                    art == "L" ? Zertifizierung.ZertObjektTypeKat.VerProduktLand : Zertifizierung.ZertObjektTypeKat.VerProdukt, null, null, fk_Produkt, true);

                // A null list skips the contract processors, and Guid.Empty entries in it are
                // skipped too.
                if (fk_LV != null)
                {
                    for (int i = 0; i < fk_LV.Count; i++)
                    {
                        Guid fk_personLV = fk_LV[i];
                        if (fk_personLV != Guid.Empty)
                        {
                            this.DateTimeZert = objZert.UpdateZertifizierungProdukte(fk_personLV,
                                null, null, Midetec.eCLib.User.KonzertSaison.PK_KonzertSaison, this.DateTimeZert,
                                Zertifizierung.ZertObjektTypeKat.LVProdukte, null, null, fk_Produkt, true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Beinhaltet die Procedurentgültigkeitsdauer und Deaktivieren
        /// </summary>
        public void VerarbeitungsproduktZuVerarbeiterDeaktivate(Guid PK_VerarbeitungsproduktZuVerarbeiter, Guid fk_Person, Guid FK_KonzertSaison, string art)
        {
            // Same flow as the delete procedure above, except that the called procedure
            // deactivates the product.
            IDataAccessLayerBase.ProzedurParameterCollection Parameters = new ProzedurParameterCollection();
            Parameters.Add("@PK_VerarbeitungsproduktZuVerarbeiter", PK_VerarbeitungsproduktZuVerarbeiter);
            Parameters.Add("@FK_KonzertSaison", FK_KonzertSaison);
            Parameters.Add("@TimeStamp", DateTime.Now);
            Parameters.Add("@FK_User", new Guid(Midetec.eCLib.User.PK_Person));

            ExecuteProcedurNonQuery("eCert_VerarbeitungsproduktZuVerarbeiterDeaktivate@Del", Parameters);
            DataTable hilPKlv = addDsTable(_LohnVerarbeiterZuVerProdukt, _LohnVerarbeiterZuVerProdukt, true, false, PK_VerarbeitungsproduktZuVerarbeiter.ToString());
            List<Guid> fk_zu_updZert = new List<Guid>();
            DataRow[] drLV = hilPKlv.Select();
            for (int i = 0; i < drLV.Length; i++)
            {
                Guid personFZ = (Guid)drLV[i]["FK_Person"];
                if (personFZ != Guid.Empty && !fk_zu_updZert.Contains(personFZ))
                    fk_zu_updZert.Add(personFZ);
            }
            CheckUpdateZert(true, fk_Person, art, fk_zu_updZert, PK_VerarbeitungsproduktZuVerarbeiter);

            SCM.SCMDenorm.ReorgCertMonitor(SCM.SCMDenormReorgArgs.ReorgProdukte(Guid.Empty, PK_VerarbeitungsproduktZuVerarbeiter));

        }

        /// <summary>
        /// Setzt die verwendeten Lohnverarbeiter Zertifizierungobjekte auf "zu prüfen", das Produkt ändert sich auf geplant und wird FK_Verarbeiter gesetzt.
        /// Der alte Verarbeiter bleibt in den Lohnverarbeitern als passiver Lohnverarbeiter bestehen.
        /// </summary>
        /// <param name="PK_VerarbeitungsproduktZuVerarbeiter"></param>
        /// <param name="fk_Verarbeiter"></param>
        public void VerarbeitungsproduktZuVerarbeiterLohnVerarbeiterZuVerProdukt(Guid PK_VerarbeitungsproduktZuVerarbeiter, Guid fk_Verarbeiter)
        {
            // Only calls the procedure. No table in DsDaten is reloaded, so loaded data does not
            // show the new processor until GetDaten runs again.
            IDataAccessLayerBase.ProzedurParameterCollection Parameters = new ProzedurParameterCollection();
            Parameters.Add("@PK_VerarbeitungsproduktZuVerarbeiter", PK_VerarbeitungsproduktZuVerarbeiter);
            Parameters.Add("@FK_Verarbeiter", fk_Verarbeiter);
            Parameters.Add("@FK_User", new Guid(Midetec.eCLib.User.PK_Person));

            ExecuteProcedurNonQuery("eCert_VerarbeitungsproduktZuVerarbeiterLohnVerarbeiterZuVerProdukt@Upd", Parameters);
        }

        public void ApplyScopeOrder(Guid PK_VerarbeitungsproduktZuKonzertDienstleistung, string name)
        {
            // name is the table built by BuildScopeOrderEditTable, whose Selected and FK_STScope
            // columns are read here.
            DataTable tbl = DsDaten.Tables[name];
            DataRow[] drs = tbl.Select("Selected = true");
            // Rows.Find needs a primary key on the service table. When no row matches the key,
            // nothing is written.
            DataRow drVerarbeitungsproduktZuKonzertDienstleistung = DsDaten.Tables["VerarbeitungsproduktZuKonzertDienstleistung"].Rows.Find(PK_VerarbeitungsproduktZuKonzertDienstleistung);
            if (drVerarbeitungsproduktZuKonzertDienstleistung != null)
            {
                // For example, selected rows (3, "A") and (7, "B") give ScopeOrder "A, B" and
                // ScopeOrderIds "3;7". Both fields are written only when the joined names differ
                // from the stored ones, so an unchanged selection does not mark the row as
                // modified.
                string newScopeOrder = string.Join(", ", drs.Select(r => r["Name"].ToString()));
                if (drVerarbeitungsproduktZuKonzertDienstleistung["ScopeOrder"].ToString() != newScopeOrder)
                {
                    drVerarbeitungsproduktZuKonzertDienstleistung["ScopeOrder"] = newScopeOrder;
                    drVerarbeitungsproduktZuKonzertDienstleistung["ScopeOrderIds"] = string.Join(";", drs.Select(r => r["FK_STScope"].ToString()));
                }
            }
        }

        /// <summary>
        /// Builds a checklist of the scope orders offered for one service and ticks those already
        /// stored in the product's service row. An earlier table of the same name is removed from
        /// DsDaten first, so only one copy exists.
        /// </summary>
        public DataTable BuildScopeOrderEditTable(Guid PK_VerarbeitungsproduktZuKonzertDienstleistung, Guid PK_KonzertDienstleistung, string name)
        {
            DataTable tbl = new DataTable(name);
            if (DsDaten.Tables.Contains(name))
                DsDaten.Tables.Remove(name);
            tbl.Columns.Add("Selected", typeof(bool));
            tbl.Columns.Add("FK_STScope", typeof(int));
            tbl.Columns.Add("Name", typeof(string));
            IDataAccessObject dal = getDataAccessObject("KonzertdienstleistungZuScopeOrder");
            DataTable tblKonzertdienstleistungZuScopeOrder = dal.GetDaten(PK_KonzertDienstleistung.ToString());
            DataRow drVerarbeitungsproduktZuKonzertDienstleistung = DsDaten.Tables["VerarbeitungsproduktZuKonzertDienstleistung"].Rows.Find(PK_VerarbeitungsproduktZuKonzertDienstleistung);
            // The stored ids are split on ';' with empty entries dropped, and each is parsed with
            // int.Parse, which throws on any non-numeric entry. An empty string gives no ids. For
            // example, "3;7" becomes { 3, 7 }.
            int[] curScopeOrderIds = drVerarbeitungsproduktZuKonzertDienstleistung["ScopeOrderIds"].ToString().Split(";".ToCharArray(), StringSplitOptions.RemoveEmptyEntries).Select(s => int.Parse(s)).ToArray();
            // Only entries with JaNein = true are offered, and those flagged DEL_CELL_Bezeichnung
            // are skipped below.
            DataRow[] drs = tblKonzertdienstleistungZuScopeOrder.Select("JaNein = true");
            foreach (DataRow row in drs)
            {
                // The cast needs FK_STScopeOrder to hold an int.
                var isInList = curScopeOrderIds.Any(s => s == (int)row["FK_STScopeOrder"]);

                // eCert-Issue #6044, alte Konzertdienstleistungen (in eCert gelöscht) werden nicht mehr angebotenSoftware Dienstleistungen können im AKT ausgewählt werden
                if ((bool)row["DEL_CELL_Bezeichnung"])
                    continue;
                // LoadDataRow is given false for acceptChanges. The AcceptChanges call after the
                // loop then marks all rows Unchanged, so the later changes in Selected are the
                // only ones the table tracks.
                DataRow drNew = tbl.LoadDataRow(new object[] { false, row["FK_STScopeOrder"], row["Bezeichnung"] }, false);
                if (isInList) // Selektiert
                    drNew["Selected"] = true;
                else
                    drNew["Selected"] = false; // Default 
            }
            tbl.AcceptChanges();
            DsDaten.Tables.Add(tbl);
            return tbl;
        }

        /// <summary>
        /// Only rows in the Added state that point to the given species row are deleted.
        /// DataRow.Delete removes such rows from the table entirely, and sourcing rows already
        /// saved stay.
        /// </summary>
        public void CheckDeleteNewAutoAddedSourcing(string pk_kulturstamm, Guid PK_VerarbeitungsproduktZuSpecies)
        {
            foreach (DataRow row in DsDaten.Tables["VerarbeitungsproduktZuSourcing"]
                .Select("FK_AutoAddedVerarbeitungsproduktZuSpecies = '" + PK_VerarbeitungsproduktZuSpecies + "'", "", DataViewRowState.Added))
                row.Delete();
        }

        public void AddFisheriesZuSpecies(string pk_kulturstamm, Guid PK_VerarbeitungsproduktZuSpecies)
        {
            IDataAccessObject dalSourcingZuSpecies = getDataAccessObject("SourcingZuSpecies");
            // First the unsaved sourcing rows added earlier for this species row are removed, so
            // selecting a species again replaces its automatic rows instead of stacking them.
            DataTable tblSourcingZuSpecies = dalSourcingZuSpecies.GetDaten(pk_kulturstamm);
            CheckDeleteNewAutoAddedSourcing(pk_kulturstamm, PK_VerarbeitungsproduktZuSpecies);
            foreach (DataRow drZusp in tblSourcingZuSpecies.Rows)
            {
                // A person already present in any sourcing row is skipped, so no person is added
                // twice. For example, fisheries A and B where A is already listed add one row for
                // B.
                DataRow[] rows = DsDaten.Tables["VerarbeitungsproduktZuSourcing"].Select("FK_Person = '" +
                        drZusp["PK_Person"] + "'");
                if (rows.Length > 0) continue;
                DataRow dr = DsDaten.Tables["VerarbeitungsproduktZuSourcing"].NewRow();
                dr["FK_Person"] = drZusp["PK_Person"];
                dr["Nr1"] = drZusp["Nr1"];
                dr["PersonSourcing"] = drZusp["PersonSourcing"];
                dr["FisheryCertStatus"] = drZusp["FisheryCertStatus"];
                // Both auto-added keys are recorded so that CheckDeleteNewAutoAddedSourcing can
                // find and remove the row later.
                dr["FK_AutoAddedVerarbeitungsproduktZuSpecies"] = PK_VerarbeitungsproduktZuSpecies;
                dr["FK_AutoAddedSpecies"] = pk_kulturstamm;
                DsDaten.Tables["VerarbeitungsproduktZuSourcing"].Rows.Add(dr);
            }
        }


        public object GetFisheryInfo(string pk_person, string columnName)
        {
            IDataAccessObject dalFisheryInfo = getDataAccessObject("FisheryInfo");
            DataTable tblFisheryInfo = dalFisheryInfo.GetDaten(pk_person);
            // Returns the named column of the first row, or DBNull.Value when nothing was found.
            if (tblFisheryInfo.Rows.Count > 0)
                return tblFisheryInfo.Rows[0][columnName];
            return DBNull.Value;
        }

        /// <summary> 
        /// Überprüft ob die angegebene ID (Produktcode) bereits im System vergeben ist (Stammdatum) 
        /// </summary> 
        public bool CheckProductIDUnique(string ID, string PK_VerarbeitungsprodZuVerarbeiter, string FK_Verarbeiter, bool refreshDataOnSave = false)
        {
            // Debug.Assert is active only in debug builds. In release builds an empty processor
            // key reaches the loader below.
            Debug.Assert(!string.IsNullOrEmpty(FK_Verarbeiter), "FK_Verarbeiter muss gesetzt sein!");
            if (string.IsNullOrEmpty(ID))
                return true; // es macht keinen Sinn, eine Nul-ID (LEER) zu prüfen.

            // The search object is created once and kept for later calls.
            if (ObjVerarbeitungsproduktSuche == null)
            {
                ObjVerarbeitungsproduktSuche = new VerarbeitungsproduktSuche();
            }

            // All products are loaded only when asked to refresh or when the table is missing.
            // Otherwise the cached table is reused, whatever FK_Verarbeiter is passed.
            if (refreshDataOnSave || !ObjVerarbeitungsproduktSuche.DsDaten.Tables.Contains("VerarbeitungsProduktZuVerarbeiterAllProducts"))
            {
                ObjVerarbeitungsproduktSuche.GetDatenVerarbeitungsProduktZuVerarbeiterAllProducts(FK_Verarbeiter);
            }
            return ObjVerarbeitungsproduktSuche.CheckProductIDUnique(ID, PK_VerarbeitungsprodZuVerarbeiter);
        }


        /// <summary>
        /// Builds three cascading dropdown tables: certification groups, categories within the
        /// current group, and descriptions within the current group and category, each filtered by
        /// Art. Each current selection is then added if the filter left it out. The first main row
        /// must exist.
        /// </summary>
        public void BuildDropDownSource()
        {
            ProduktStammSuche pss = new ProduktStammSuche();

            pss.GetDaten(string.Empty, string.Empty, (int)ProduktStammArtEnum.Zertifikatsgruppe, null, null, null, this.Art, false);
            DataTable tbl = pss.DtProduktStammSuche;

            // The current group, category and description keys are read from the first main row
            // through FieldI.
            DataRow drCurrent = this.Dt_VerarbeitungsproduktZuVerarbeiter.Rows[0];
            Guid currentZertGroup = drCurrent.FieldI<Guid>("FK_ProduktStammZertGrp");
            Guid currentProdCat = drCurrent.FieldI<Guid>("FK_ProduktStamm");
            Guid currentSachBez = drCurrent.FieldI<Guid>("FK_ProduktStammSachBez");

            DataTable dtProdStammZertGrp = new DataTable("ProduktStammZertGrp");
            dtProdStammZertGrp.Columns.Add("FK_ProduktStammZertGrp", typeof(Guid));
            // The key column is the primary key, so the Rows.Find checks at the end can look up
            // the current selection.
            dtProdStammZertGrp.PrimaryKey = new DataColumn[] { dtProdStammZertGrp.Columns[0] };

            dtProdStammZertGrp.Columns.Add("Bezeichnung", typeof(string));
            dtProdStammZertGrp.Columns.Add("Zertifizierungsrelevant", typeof(bool));
            dtProdStammZertGrp.Columns.Add("ProduktStammZertGrpCodeGes", typeof(string));
            dtProdStammZertGrp.Columns.Add("ProduktStammZertGrpName", typeof(string));
            foreach (DataRow dr in tbl.Rows)
            {
                DataRow drNew = dtProdStammZertGrp.NewRow();
                drNew["FK_ProduktStammZertGrp"] = dr["FK_Zert"];
                // The display text is the name, plus " - " and the code when a code exists. For
                // example, name "Fruit" with code "A1" gives "Fruit - A1". A non-null code must be
                // a string for the cast.
                drNew["Bezeichnung"] = dr["BezZert"] + (dr["CodeZert"] == DBNull.Value || string.IsNullOrEmpty((string)dr["CodeZert"]) ? "" : " - " + dr["CodeZert"]);
                drNew["Zertifizierungsrelevant"] = dr["Zertifizierungsrelevant"];
                drNew["ProduktStammZertGrpCodeGes"] = dr["CodeZert"];
                drNew["ProduktStammZertGrpName"] = dr["BezZert"];
                dtProdStammZertGrp.Rows.Add(drNew);
            }
            // The table returned by addDsTable is kept in the variable, and the later lookups and
            // additions work on that instance.
            dtProdStammZertGrp = this.addDsTable(dtProdStammZertGrp);


            // Categories are limited to the currently selected certification group.
            pss.GetDaten(string.Empty, string.Empty, (int)ProduktStammArtEnum.Produktkategorie, currentZertGroup, null, null, this.Art, false);
            tbl = pss.DtProduktStammSuche;

            DataTable dtVerarbeitungsProduktZuProduktstamm = new DataTable(VerarbeitungsProduktZuProduktstamm);
            dtVerarbeitungsProduktZuProduktstamm.Columns.Add("FK_ProduktStamm", typeof(Guid));
            dtVerarbeitungsProduktZuProduktstamm.PrimaryKey = new DataColumn[] { dtVerarbeitungsProduktZuProduktstamm.Columns[0] };

            dtVerarbeitungsProduktZuProduktstamm.Columns.Add("Bezeichnung", typeof(string));
            dtVerarbeitungsProduktZuProduktstamm.Columns.Add("Zertifizierungsrelevant", typeof(bool));
            dtVerarbeitungsProduktZuProduktstamm.Columns.Add("ProduktStammCodeGes", typeof(string));
            dtVerarbeitungsProduktZuProduktstamm.Columns.Add("ProduktStammName", typeof(string));
            dtVerarbeitungsProduktZuProduktstamm.Columns.Add("FK_ProduktStammZertGrp", typeof(Guid));
            dtVerarbeitungsProduktZuProduktstamm.Columns.Add("ProduktStammZertGrpCodeGes", typeof(string));
            dtVerarbeitungsProduktZuProduktstamm.Columns.Add("ProduktStammZertGrpName", typeof(string));
            foreach (DataRow dr in tbl.Rows)
            {
                DataRow drNew = dtVerarbeitungsProduktZuProduktstamm.NewRow();
                drNew["FK_ProduktStamm"] = dr["FK_Kat"];
                drNew["Bezeichnung"] = dr["BezKat"] + (dr["CodeKat"] == DBNull.Value || string.IsNullOrEmpty((string)dr["CodeKat"]) ? "" : " - " + dr["CodeKat"]);
                drNew["Zertifizierungsrelevant"] = dr["Zertifizierungsrelevant"];
                drNew["ProduktStammCodeGes"] = dr["CodeKat"];
                drNew["ProduktStammName"] = dr["BezKat"];

                drNew["FK_ProduktStammZertGrp"] = dr["FK_Zert"];
                drNew["ProduktStammZertGrpCodeGes"] = dr["CodeZert"];
                drNew["ProduktStammZertGrpName"] = dr["BezZert"];
                dtVerarbeitungsProduktZuProduktstamm.Rows.Add(drNew);
            }
            dtVerarbeitungsProduktZuProduktstamm = this.addDsTable(dtVerarbeitungsProduktZuProduktstamm);


            // Descriptions are limited to both the current group and the current category.
            pss.GetDaten(string.Empty, string.Empty, (int)ProduktStammArtEnum.Sachbezeichnung, currentZertGroup, currentProdCat, null, this.Art, false);
            tbl = pss.DtProduktStammSuche;

            DataTable dtProdStammSachBez = new DataTable("ProduktStammSachBez");
            dtProdStammSachBez.Columns.Add("FK_ProduktStammSachBez", typeof(Guid));
            dtProdStammSachBez.PrimaryKey = new DataColumn[] { dtProdStammSachBez.Columns[0] };

            dtProdStammSachBez.Columns.Add("Bezeichnung", typeof(string));
            dtProdStammSachBez.Columns.Add("Zertifizierungsrelevant", typeof(bool));
            dtProdStammSachBez.Columns.Add("SachbezeichnungCodeGes", typeof(string));
            dtProdStammSachBez.Columns.Add("Sachbezeichnung", typeof(string));

            dtProdStammSachBez.Columns.Add("FK_ProduktStammZertGrp", typeof(Guid));
            dtProdStammSachBez.Columns.Add("ProduktStammZertGrpCodeGes", typeof(string));
            dtProdStammSachBez.Columns.Add("ProduktStammZertGrpName", typeof(string));

            dtProdStammSachBez.Columns.Add("FK_ProduktStamm", typeof(Guid));
            dtProdStammSachBez.Columns.Add("ProduktStammCodeGes", typeof(string));
            dtProdStammSachBez.Columns.Add("ProduktStammName", typeof(string));
            foreach (DataRow dr in tbl.Rows)
            {
                DataRow drNew = dtProdStammSachBez.NewRow();
                drNew["FK_ProduktStammSachBez"] = dr["FK_Sach"];
                drNew["Bezeichnung"] = dr["BezSach"] + (dr["CodeSach"] == DBNull.Value || string.IsNullOrEmpty((string)dr["CodeSach"]) ? "" : " - " + dr["CodeSach"]);
                drNew["Zertifizierungsrelevant"] = dr["Zertifizierungsrelevant"];
                drNew["SachbezeichnungCodeGes"] = dr["CodeSach"];
                drNew["Sachbezeichnung"] = dr["BezSach"];

                drNew["FK_ProduktStammZertGrp"] = dr["FK_Zert"];
                drNew["ProduktStammZertGrpCodeGes"] = dr["CodeZert"];
                drNew["ProduktStammZertGrpName"] = dr["BezZert"];

                drNew["FK_ProduktStamm"] = dr["FK_Kat"];
                drNew["ProduktStammCodeGes"] = dr["CodeKat"];
                drNew["ProduktStammName"] = dr["BezKat"];
                dtProdStammSachBez.Rows.Add(drNew);
            }
            dtProdStammSachBez = this.addDsTable(dtProdStammSachBez);

            //AktZert
            if (currentZertGroup != Guid.Empty)
            {
                DataTable dt = dtProdStammZertGrp;
                DataRow dr = dt.Rows.Find(currentZertGroup);
                // When the current group is not in the filtered list, a row is added so the saved
                // value still shows. Only the key and Bezeichnung, the first two columns, are
                // filled from the main row, and the other columns stay DBNull.
                if (dr == null)
                {
                    DataRow drNew = dt.NewRow();
                    drNew[0] = drCurrent["FK_ProduktStammZertGrp"];
                    drNew[1] = drCurrent["ProduktStammZertGrpName"] +
                                (!string.IsNullOrEmpty(drCurrent["ProduktStammZertGrpCodeGes"].ToString()) ? " - " + drCurrent["ProduktStammZertGrpCodeGes"] : "");
                    dt.Rows.Add(drNew);
                }
            }
            //AktProdKat
            if (currentProdCat != Guid.Empty)
            {
                // The same check for the current category uses named columns. Only FK_ProduktStamm
                // and Bezeichnung are filled.
                DataTable dt = dtVerarbeitungsProduktZuProduktstamm;
                DataRow dr = dt.Rows.Find(currentProdCat);
                if (dr == null)
                {
                    DataRow drNew = dt.NewRow();
                    drNew["FK_ProduktStamm"] = drCurrent["FK_ProduktStamm"];
                    drNew["Bezeichnung"] = drCurrent["ProduktStammName"] +
                                (!string.IsNullOrEmpty(drCurrent["ProduktStammCodeGes"].ToString()) ? " - " + drCurrent["ProduktStammCodeGes"] : "");
                    dt.Rows.Add(drNew);
                }
            }
            //ZutatendropdownAnfang
            DataTable tblProduktStammZutaten = addDsTable("ProduktStammZutaten");
            // The ingredient master table gets a "nothing selected" row and is merged into
            // DsDaten.
            InsertRowForNothingSelected(tblProduktStammZutaten);
            this.DsDaten.Merge(tblProduktStammZutaten);

            //AktSachbez;
            if (currentSachBez != Guid.Empty)
            {
                // For the current description, as for the group, only column 0 (the key) and
                // column 1 (Bezeichnung) are filled from the main row.
                DataTable dt = dtProdStammSachBez;
                DataRow dr = dt.Rows.Find(currentSachBez);
                if (dr == null)
                {
                    DataRow drNew = dt.NewRow();
                    drNew[0] = drCurrent["FK_ProduktStammSachBez"];
                    drNew[1] = drCurrent["Sachbezeichnung"] +
                                (!string.IsNullOrEmpty(drCurrent["SachbezeichnungCodeGes"].ToString()) ? " - " + drCurrent["SachbezeichnungCodeGes"] : "");
                    dt.Rows.Add(drNew);
                }
            }
        }
    }
}
