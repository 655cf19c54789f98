/*
 * Keeps the fields (Feldstuecke) and crop-use rows of one farmer in one season in memory, and
 * keeps the crop quick-entry table (FelderKulturenKulturenSchnellEingabe) in step with the field
 * quick-entry table (FelderKulturenFelderSchnellEingabe). Create must run first: it sets the
 * person, options, farmer key and season that every later call reads. The loaders fill
 * objFelderKulturen.DsDaten, merge in detail tables from objFelderKulturenFelder and snapshot the
 * field quick-entry table into dtFFsCopy. CheckFlaechenKulturenUpdate and
 * CheckFlaechenKulturenDelete compare working rows with that snapshot to relink or create crop
 * rows and to sum their areas. Bulk edits change rows in memory, and UpdateWeb reconciles them
 * before saving.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using Midetec.Core;
using Midetec.Core.Data;
using ValnoVio.eCInterfaces;
using Midetec.eCLib;

namespace Midetec.eCLib.FelderKulturen
{
    /// <summary>
    /// Two data objects share the work: objFelderKulturen owns the DataSet that is saved, and
    /// objFelderKulturenFelder loads per-field detail tables that are merged into it before use and
    /// before saving.
    /// </summary>
    public class FelderKulturenLibObjects : eCDataLib, IDataLib
    {
        // IDataLib: loads the fields and crops; saves them for the current person and season.
        void IDataLib.GetDaten(string[] param) { GetDaten(); }
        /// <summary>
        /// Reads objActPerson and PK_KonZertSaison, so Create must have run before the interface's
        /// Update is called.
        /// </summary>
        void IDataLib.Update() { Update(objActPerson.PK_Kunde, PK_KonZertSaison); }

        #region Felder und Kulturen
        /// <summary>
        /// Owner of DsDaten/Daten; nearly every method reads or writes its tables by name, so it
        /// must be created by Create before anything else runs.
        /// </summary>
        public FelderKulturen objFelderKulturen;
        /// <summary>
        /// Built in Create with a null argument and shared with the calculator; its
        /// ShowAndUseFeldStueckID flag decides whether new or copied fields get the FeldstueckID
        /// string.
        /// </summary>
        public FelderKulturenOptionsHelper objOptions;

        /// <summary>
        /// Table name read by CheckFlaechenKulturenUpdate, RecalcFlaechennutzung,
        /// GetFeldstueckeZuKultur callers and IsFelderKulturenFelderSchnellEingabe; other methods
        /// use the literal table name, so changing this property only redirects the code that reads
        /// it.
        /// </summary>
        private string _dataTableNameFelderSchnelleingabeName = "FelderKulturenFelderSchnellEingabe";
        public PersonUtility objActPerson;
        /// <summary>
        /// Detail loader whose DsDaten is merged into objFelderKulturen.DsDaten in SetFeldstueck
        /// and Update.
        /// </summary>
        public FelderKulturenFelder objFelderKulturenFelder;
        /// <summary>
        /// Only SetStandardAdress uses it, to read the hilBundesland meta table; when it is null
        /// there, a temporary instance is made and dropped again.
        /// </summary>
        public FelderKulturenFeld objFelderKulturenFeld;
        public FelderKulturenCalculator objFelderKulturenCalculator;

        /// <summary>
        /// Snapshot of the field quick-entry table as last reconciled; each reconciliation writes
        /// the processed row back into it and accepts changes, so the next comparison only sees
        /// edits made since.
        /// </summary>
        private System.Data.DataTable dtFFsCopy;
        private Guid _pk_Landwirt;
        /// <summary>
        /// Set in Create from the person's Landwirt key and stamped on every new field, crop and
        /// link row.
        /// </summary>
        public Guid PK_Landwirt
        {
            get => _pk_Landwirt;
            set => _pk_Landwirt = value;
        }
        public bool Reload { get; set; }
        /// <summary>
        /// Season key passed to every load and save and written into new and copied rows.
        /// </summary>
        public Guid PK_KonZertSaison;

        public bool ShowActive { get; set; }
        public bool ShowInactive { get; set; }

        public string DataTableNameFelderSchnelleingabeName
        {
            get => _dataTableNameFelderSchnelleingabeName;
            set => _dataTableNameFelderSchnelleingabeName = value;
        }

        /// <summary>
        /// After this object saves, each entry here is saved with the same customer and season keys
        /// before the saved event fires.
        /// </summary>
        public List<FelderKulturenLibObjects> listDatatransfer = new List<FelderKulturenLibObjects>();

        /// <summary>
        /// Order matters: the farmer key must be on objFelderKulturen before its GetDaten runs with
        /// that key as the only parameter. The detail object is created here but loads nothing
        /// until GetDaten or SetFeldstueck.
        /// </summary>
        public void Create(PersonUtility obj_ActPerson, Guid pk_Konzertsaison)
        {
            objActPerson = obj_ActPerson;
            objActPerson = obj_ActPerson;
            objFelderKulturen = new FelderKulturen();
            objOptions = new FelderKulturenOptionsHelper(null);
            objFelderKulturenCalculator = new FelderKulturenCalculator(objOptions);
            // Resolves the farmer key from the person; every later query filters on this value.
            PK_Landwirt = obj_ActPerson.GetSpezialPKPerson(SystemGruppenEnum.Landwirt);
            objFelderKulturen.PK_Landwirt = this.PK_Landwirt;
            PK_KonZertSaison = pk_Konzertsaison;
            objFelderKulturenFelder = new FelderKulturenFelder();
            
            objFelderKulturen.GetDaten(new string[] { PK_Landwirt.ToString() });
        }

        /// <summary>
        /// Web loading path: all four result sets go into objFelderKulturen (the parcels too,
        /// unlike GetDaten), each loader gets a trailing true and the quick-entry loaders a 0. The
        /// alternative code type is set on the loader before any of the loads.
        /// </summary>
        public void GetDatenWeb(FelderKulturenStartTab loadType, bool readOnly, int fkAlternativerCode)
        {
            objFelderKulturen.FkAlternativeCodeart = fkAlternativerCode;
            objFelderKulturen.GetDatenFeldstuecke(Convert.ToString(PK_Landwirt), Convert.ToString(PK_KonZertSaison), true);
            objFelderKulturen.GetDatenFelderSchnellEingabe(Convert.ToString(PK_Landwirt), Convert.ToString(PK_KonZertSaison), 0, true);
            objFelderKulturen.GetDatenKulturenSchnellEingabe(Convert.ToString(PK_Landwirt), Convert.ToString(PK_KonZertSaison), 0, true);
            objFelderKulturen.GetDatenFelderKulturenFeldStueckParzellen(new string[] { Convert.ToString(PK_Landwirt), Convert.ToString(PK_KonZertSaison) });

            // The snapshot is taken after loading, so the first reconciliation compares edits
            // against the loaded state.
            dtFFsCopy = objFelderKulturen.DsDaten.Tables["FelderKulturenFelderSchnellEingabe"].Copy();

        }

        /// <summary>
        /// Loading path that passes false to the field loader and splits the loads: main tables
        /// into objFelderKulturen, detail tables into objFelderKulturenFelder, to be merged later.
        /// </summary>
        public void GetDaten()
        {
            // alle Feldstuecke für den Landirt und die aktuelle Konzertsaison holen
            objFelderKulturen.GetDatenFeldstuecke(Convert.ToString(PK_Landwirt), Convert.ToString(PK_KonZertSaison), false);

            // den Kulturen-Schnelleingabe-Datensatz holen
            objFelderKulturen.GetDatenKulturenSchnellEingabe(Convert.ToString(PK_Landwirt), Convert.ToString(PK_KonZertSaison));

            //den Felder-Schnelleingabe-Datensatz holen
            objFelderKulturen.GetDatenFelderSchnellEingabe(Convert.ToString(PK_Landwirt), Convert.ToString(PK_KonZertSaison));

            // Both detail loads get the farmer key and the season as a string array in that order.
            objFelderKulturenFelder.GetDaten(new string[] { PK_Landwirt.ToString(), PK_KonZertSaison.ToString() });
            objFelderKulturenFelder.GetDatenFelderKulturenFeldStueckParzellen(new string[] { PK_Landwirt.ToString(), PK_KonZertSaison.ToString() });

            //copyTable für die FF´s 
            dtFFsCopy = objFelderKulturen.DsDaten.Tables["FelderKulturenFelderSchnellEingabe"].Copy();
        }

        /// <summary>
        /// Loads the KDL assignments of one field for this object's season and the given customer.
        /// </summary>
        public void GetDatenKDLZuFeldstueck(Guid fkFeldstueck, string fkKunde)
        {
            objFelderKulturen.GetFelderKulturenFeldStueckZuKDL(fkFeldstueck, PK_KonZertSaison, fkKunde);
        }

        /// <summary>
        /// Prepares one field for editing and returns its link key. An empty key first creates a
        /// new field row, so the return value is then the new key. The field key is read from the
        /// filtered view, the detail tables for that field are loaded and merged, and default
        /// values and filters are set so that rows the user adds attach to that field.
        /// </summary>
        public Guid SetFeldstueck(Guid fkFeldStueckZuLandwirt)
        {
            if (fkFeldStueckZuLandwirt == Guid.Empty)
            {
                // Two separate comb GUIDs: one becomes the link key PK_FeldStueckZuLandwirt, the
                // other the field key PK_FeldStueck.
                fkFeldStueckZuLandwirt = GuidEx.NewCombGuid();
                CreateNewFeldstueck(fkFeldStueckZuLandwirt, GuidEx.NewCombGuid(), "FelderKulturenFeldstuecke");
            }

            // The filter stays on the Feldstuecke view after the method returns, so that view then
            // shows only this field; with no matching row, DefaultView[0] throws.
            objFelderKulturen.DsDaten.Tables["FelderKulturenFeldstuecke"].DefaultView.RowFilter = "PK_FeldStueckZuLandwirt ='" + fkFeldStueckZuLandwirt + "'";
            Guid fkFeldStueck = (Guid)objFelderKulturen.DsDaten.Tables["FelderKulturenFeldstuecke"].DefaultView[0]["PK_Feldstueck"];
            objFelderKulturenFelder.GetDatenFelderKulturenFeldStueckHistory(fkFeldStueck);
            objFelderKulturenFelder.GetParzellenZuFeldStueck(fkFeldStueck);
            objFelderKulturenFelder.GetDatenFelderKulturenFeldStueckZuKDL(fkFeldStueck, PK_KonZertSaison, objActPerson.PK_Kunde, false);
            objFelderKulturenFelder.GetDatenFelderKulturenKulturenHistory(fkFeldStueck);
            objFelderKulturenFelder.GetDatenFelderKulturenZertHistory(fkFeldStueck);

            // The old detail rows are cleared first because Merge only adds or updates rows;
            // without clearing, rows of a field selected earlier would stay next to the new ones.
            if (objFelderKulturen.DsDaten.Tables.Contains("FelderKulturenFeldStueckHistory")) objFelderKulturen.DsDaten.Tables["FelderKulturenFeldStueckHistory"].Clear();
            if (objFelderKulturen.DsDaten.Tables.Contains("FelderKulturenFeldStueckZuKDL")) objFelderKulturen.DsDaten.Tables["FelderKulturenFeldStueckZuKDL"].Clear();
            if (objFelderKulturen.DsDaten.Tables.Contains("FelderKulturenKulturenHistory")) objFelderKulturen.DsDaten.Tables["FelderKulturenKulturenHistory"].Clear();
            if (objFelderKulturen.DsDaten.Tables.Contains("FelderKulturenZertHistory")) objFelderKulturen.DsDaten.Tables["FelderKulturenZertHistory"].Clear();

            // Merge copies the freshly loaded detail tables into the main DataSet, so the UI and
            // the save both work on one set.
            objFelderKulturen.DsDaten.Merge(objFelderKulturenFelder.DsDaten);

            // DefaultValue makes parcel rows created from now on carry this field's key without
            // the caller setting it.
            objFelderKulturen.DsDaten.Tables["FelderKulturenFeldStueckParzellen"].Columns["FK_Feldstueck"].DefaultValue = fkFeldStueck;

            // Shows only this field's quick-entry rows; new ones get both field keys from the
            // default values below.
            objFelderKulturen.DsDaten.Tables["FelderKulturenFelderSchnellEingabe"].DefaultView.RowFilter = $"FK_Feldstueck = '{fkFeldStueck}'";
            objFelderKulturen.DsDaten.Tables["FelderKulturenFelderSchnellEingabe"].Columns["FK_Feldstueck"].DefaultValue = fkFeldStueck;
            objFelderKulturen.DsDaten.Tables["FelderKulturenFelderSchnellEingabe"].Columns["FK_FeldstueckZuLandwirt"].DefaultValue = fkFeldStueckZuLandwirt;
            if (objFelderKulturen.DsDaten.Tables.Contains("FelderKulturenFeldStueckParzellen")) {
                objFelderKulturen.DsDaten.Tables["FelderKulturenFeldStueckParzellen"].DefaultView.RowFilter =
                        $"FK_FeldStueck = '{fkFeldStueck}'";
            }
            return fkFeldStueckZuLandwirt;
        }

        /// <summary>
        /// Adds a new active field owned by the farmer for this season: Zugang now, no Abgang, all
        /// areas 0, empty name and the standard address. The row is left in the Added state and is
        /// saved with the next Update.
        /// </summary>
        public void CreateNewFeldstueck(Guid fk_FeldStueckZuLandwirt, Guid pk_FeldStueck, string destinationTableName = "FelderKulturenFeldstuecke")
        {
            DataRow drNewFeldstueck = objFelderKulturen.DsDaten.Tables[destinationTableName].NewRow();
            drNewFeldstueck["PK_FeldStueck"] = pk_FeldStueck;
            drNewFeldstueck["FK_Landwirt"] = PK_Landwirt;
            drNewFeldstueck["PK_FeldStueckZuLandwirt"] = fk_FeldStueckZuLandwirt;
            drNewFeldstueck["FK_KonzertSaison"] = PK_KonZertSaison;
            drNewFeldstueck["Zugang"] = DateTime.Now;
            drNewFeldstueck["Abgang"] = DBNull.Value;
            drNewFeldstueck["Del"] = 0;
            drNewFeldstueck["Aktiv"] = true;
            drNewFeldstueck["ActOwner"] = true;
            drNewFeldstueck["Flaeche1"] = 0;
            drNewFeldstueck["Flaeche2"] = 0;
            drNewFeldstueck["Flaeche3"] = 0;
            drNewFeldstueck["FeldstueckGroesse"] = 0;
            drNewFeldstueck["FeldstueckBezeichnung"] = string.Empty;
            // FeldstueckID is only filled when the option says the ID is shown and used.
            drNewFeldstueck["FeldstueckID"] = this.objOptions.ShowAndUseFeldStueckID ? this.objOptions.ShowAndUseFeldStueckDBString : null;
            // The address is filled before Rows.Add, so the row enters the table complete.
            SetStandardAdress(drNewFeldstueck);
            objFelderKulturen.DsDaten.Tables[destinationTableName].Rows.Add(drNewFeldstueck);
            drNewFeldstueck.EndEdit();
        }

        /// <summary>
        /// Convenience overload: builds the PersonUtility from the key and runs the main Create.
        /// </summary>
        public void Create(Guid pk_person, Guid pk_Konzertsaison)
        {
            PersonUtility objPerson = new PersonUtility(pk_person);
            this.Create(objPerson, pk_Konzertsaison);
        }
        /// <summary>
        /// Raised at the end of Update and UpdateWeb with a null sender, after all dependent
        /// objects have saved.
        /// </summary>
        public event EventHandler FelderKulturenSaved;

        /// <summary>
        /// Load the FeldstueckZuKdlDetail, not inserting it in the database, for the selected Konzertdienstleistung
        /// </summary>
        public DataRow LoadFeldstueckZuKdlDetail(string selPK, Guid fkFeldStueck)
        {
            // Returns null without touching any filter when no KDL-to-customer rows are loaded.
            if (objFelderKulturen.DsDaten.Tables["FeldstueckKonzertdienstleistungZuKunde"].Rows.Count == 0) 
                return null;

            var tbl = objFelderKulturen.DsDaten.Tables["FeldstueckZuKdlDetail"];
            // When a KDL key is given, the first detail row for that KDL and field is returned; if
            // none exists, a new row with only the two keys is added to the in-memory table.
            // Either way the view is filtered to that pair.
            if (!string.IsNullOrEmpty(selPK))
            {
                var condition = "FK_KonzertdienstleistungZuKunde = '" + selPK + "' and FK_Feldstueck = '" + fkFeldStueck + "'";
                var rows = tbl.Select(condition);
                DataRow row;
                if (rows.Length == 0)
                {
                    var newRow = tbl.NewRow();
                    newRow["FK_Feldstueck"] = fkFeldStueck;
                    newRow["FK_KonzertdienstleistungZuKunde"] = selPK;
                    tbl.Rows.Add(newRow);
                    row = newRow;
                }
                else
                {
                    row = rows[0];
                }
                tbl.DefaultView.RowFilter = condition;
                return row;
            }
            else
            {
                // "1=2" is always false, so the detail view shows no rows when nothing is
                // selected.
                tbl.DefaultView.RowFilter = "1=2";
                return null;
            }
        }


        /// <summary>
        /// Marks matching field rows in a helper column and filters the Feldstuecke view to the
        /// marked ones. A blank name or crop text and DateTime.MinValue bounds switch that test
        /// off. For aktiv, 0 keeps every row, 3019059 keeps rows without Abgang, 3019061 keeps rows
        /// with Abgang, and any other value keeps none.
        /// </summary>
        public void FilterDaten(string name, string kultur, DateTime startVon, DateTime startBis, DateTime endVon, DateTime endBis, int aktiv)
        {
            var dtFelderKulturenFeldstuecke = objFelderKulturen.Daten.Tables["FelderKulturenFeldstuecke"];
            var dtFelderKulturenFelderSchnellEingabe = objFelderKulturen.Daten.Tables["FelderKulturenFelderSchnellEingabe"];

            // The helper column is added once; its default false keeps unmarked and new rows out
            // of the filtered view.
            if (!dtFelderKulturenFeldstuecke.Columns.Contains("ShowAfterFilter")) {
                dtFelderKulturenFeldstuecke.Columns.Add(new DataColumn("ShowAfterFilter", typeof(bool)) {DefaultValue = false});
            }

            // Earlier marks are cleared so that fields from an earlier filter do not stay visible;
            // rows without other pending edits stay unchanged.
            foreach (var tmpDataObject in dtFelderKulturenFeldstuecke.Select("ShowAfterFilter = true"))
            {
                // The RowState is read before the write, because the write itself turns an
                // Unchanged row into Modified.
                var wasUnchanged = tmpDataObject.RowState == DataRowState.Unchanged;
                tmpDataObject["ShowAfterFilter"] = false;
                if (wasUnchanged)
                    tmpDataObject.AcceptChanges();
            }

            // Name test is a case-insensitive substring on Bezeichnung or Nummer, e.g. name "12"
            // matches number "A12". The crop test group-joins the quick-entry rows on the link key
            // and keeps a field when the crop text is blank or any joined row's Kultur contains
            // it, so a field without quick-entry rows drops out as soon as a crop text is given.
            var result = from drFeldstueck in dtFelderKulturenFeldstuecke.AsEnumerable().Where(dr =>
                                    (string.IsNullOrWhiteSpace(name)
                                    || dr.Field<string>("FeldstueckBezeichnung").IndexOf(
                                                    name, StringComparison.OrdinalIgnoreCase) > -1
                                    || dr.Field<string>("FeldstueckNummer").IndexOf(
                                                name, StringComparison.OrdinalIgnoreCase) > -1) &&
                                    // aktiv / inaktiv
                                    (aktiv == 0
                                    || (aktiv == 3019059 && dr.FieldI<DateTime?>("Abgang").HasValue == false)
                                    || (aktiv == 3019061 && dr.FieldI<DateTime?>("Abgang").HasValue))
                                    // + Zugangsdatum
                                    && (startVon == DateTime.MinValue || dr.FieldI<DateTime>("Zugang") >= startVon)
                                    && (startBis == DateTime.MinValue || dr.FieldI<DateTime>("Zugang") <= startBis)
                                    // + Abgangsdatum
                                    && (endVon == DateTime.MinValue || dr.FieldI<DateTime>("Abgang") >= endVon)
                                    && (endBis == DateTime.MinValue || dr.FieldI<DateTime>("Abgang") <= endBis))
                        join drKultur in dtFelderKulturenFelderSchnellEingabe.AsEnumerable().Where(drKultur =>
                                string.IsNullOrWhiteSpace(kultur) ||
                                (drKultur.Field<string>("Kultur") ?? string.Empty).IndexOf(
                                                kultur, StringComparison.OrdinalIgnoreCase) > -1)
                            on drFeldstueck.Field<Guid>("PK_FeldstueckZuLandwirt")
                                equals drKultur.Field<Guid>("FK_FeldstueckZuLandwirt") into drKulturenGroup
                        let objFilter = new { drFeldstueck, drKultur = drKulturenGroup }
                        where string.IsNullOrWhiteSpace(kultur) || objFilter.drKultur.Any()
                        select objFilter.drFeldstueck;

            // Marks each field that passed; a field is selected at most once because the group
            // join yields one result per field row.
            foreach (var drFeldstueck in result)
            {
                var wasUnchanged = drFeldstueck.RowState == DataRowState.Unchanged;
                drFeldstueck["ShowAfterFilter"] = true;
                // AcceptChanges keeps the helper mark from showing up as a user change; it is only
                // called on rows without other pending edits.
                if (wasUnchanged)
                    drFeldstueck.AcceptChanges();
            }

            // The view now shows only rows marked in this call, because earlier marks were reset
            // above.
            objFelderKulturen.Daten.Tables["FelderKulturenFeldstuecke"].DefaultView.RowFilter = "ShowAfterFilter = true";
        }

        /// <summary>
        /// These Is properties report whether a table is already loaded; KulturenKopieren,
        /// CopyFelder and SetKulturenSammelErfassung use them to load only what is missing. A null
        /// data object counts as not loaded.
        /// </summary>
        public bool IsFelderKulturenFeldStueckParzellen
        {
            get { return objFelderKulturenFelder != null && objFelderKulturenFelder.DsDaten.Tables.Contains("FelderKulturenFeldStueckParzellen"); }
        }

        public bool IsFelderKulturenZertHistory
        {
            get { return objFelderKulturenFelder != null && objFelderKulturenFelder.DsDaten.Tables.Contains("FelderKulturenZertHistory"); }
        }

        public bool IsFelderKulturenFeldstuecke
        {
            get { return objFelderKulturen != null && objFelderKulturen.DsDaten.Tables.Contains("FelderKulturenFeldstuecke"); }
        }

        /// <summary>
        /// Unlike the others, this one checks the configurable table name rather than a fixed one.
        /// </summary>
        public bool IsFelderKulturenFelderSchnellEingabe
        {
            get
            {
                return objFelderKulturen != null && objFelderKulturen.DsDaten.Tables.Contains(this.DataTableNameFelderSchnelleingabeName);
            }
        }

        public bool IsFelderKulturenKulturenSchnellEingabe
        {
            get { return objFelderKulturen != null && objFelderKulturen.DsDaten.Tables.Contains("FelderKulturenKulturenSchnellEingabe"); }
        }

        public bool IsFelderKulturenFeldStueckZuKDL
        {
            get { return objFelderKulturenFelder != null && objFelderKulturenFelder.DsDaten.Tables.Contains("FelderKulturenFeldStueckZuKDL"); }
        }



        /// <summary>
        /// One string per Sorte of the crop, in the form key|Code|BezeichnungLng.
        /// </summary>
        public string[] GetArrayFromKulturstamm(Guid PK_KulturStamm)
        {
            return objFelderKulturen.GetSortenZuKultur(PK_KulturStamm).Rows.Cast<System.Data.DataRow>().Select(dr => dr["PK_Sorte"] + "|" + dr["Code"] + "|" + dr["BezeichnungLng"]).ToArray();
        }

        /// <summary>
        /// Uses the season of User.KonzertSaison rather than this object's PK_KonZertSaison, and
        /// returns key|FeldstueckNummer|FeldstueckBezeichnung per active field.
        /// </summary>
        public string[] GetArrayFromFelder()
        {
            string PK_KonzertSaison = Midetec.eCLib.User.KonzertSaison.PK_KonzertSaison.ToString();
            return objFelderKulturen.GetAlleAktivenFelder(PK_Landwirt.ToString(), PK_KonzertSaison).Rows.Cast<System.Data.DataRow>().Select(dr => dr["PK_Feldstueck"] + "|" + dr["FeldstueckNummer"] + "|" + dr["FeldstueckBezeichnung"]).ToArray();
        }

        /// <summary>
        /// Brings the crop row in line with one edited field quick-entry row. The snapshot row
        /// (frOrg) is compared with the working row (frEdit). When the only crop row of a row that
        /// had one is edited, it is rewritten in place and duplicates are merged into it. When only
        /// the area changed, the sums are recalculated. Otherwise the row is linked to a crop row
        /// with equal attributes, or a new crop row is created. Each path ends by writing the
        /// working row into the snapshot.
        /// </summary>
        public void CheckFlaechenKulturenUpdate(Guid pk_FlaechenNutzungZuFeldStueck)
        {
            if (dtFFsCopy == null)
                dtFFsCopy = objFelderKulturen.DsDaten.Tables["FelderKulturenFelderSchnellEingabe"].Copy();

            var frOrg = new FeldstueckSchnelleingabeRow(dtFFsCopy, pk_FlaechenNutzungZuFeldStueck);
            var frEdit = new FeldstueckSchnelleingabeRow(objFelderKulturen.DsDaten.Tables[DataTableNameFelderSchnelleingabeName], pk_FlaechenNutzungZuFeldStueck);

            // not exists -> no flaeche / no feldstueckSchnlleingabe 
            // most of the new created FelderKulturenFelderSchnellEingabe Datarows dont have post column values, so its impossible to get FelderKulturenKulturenSchnellEingabe Datarow
            if (!frEdit.Exists)
                return;

            // Returns when nothing compared differs, areas included; a row absent from the
            // snapshot always goes on.
            if (!CheckRecalculateRequired(frOrg, frEdit, false))
                return;

            // "Modified": the user changed the attached kultur therefore "Flaecheennutzung" must be changed too
            if (frOrg.Exists && frEdit.FK_FlaechenNutzung != Guid.Empty && frOrg.FK_FlaechenNutzungSingleUse())
            {
                // Looks the crop row up by primary key, using the link the working row holds now.
                var drFks = objFelderKulturen.DsDaten.Tables["FelderKulturenKulturenSchnellEingabe"].Rows.
                    Find(frEdit.FK_FlaechenNutzung);

                WriteFeldstueckSchnellEingabeToKulturenSchnelleingabe(drFks, frEdit);

                // Crop rows whose attributes now equal the edited row's; drFks itself is among
                // them after the rewrite, so a length above 1 means duplicates.
                var drFksWithSameKultur = objFelderKulturen.DsDaten.Tables["FelderKulturenKulturenSchnellEingabe"].Select(
                                                frEdit.BuildKulturenFlaechennutzungFilter().ToString());

                if (drFksWithSameKultur.Length > 1)
                {
                    // transfer "Flaeche" used by "drFksWithSameKultur" to "drFks"

                    // redundante Duplikat-Datensätze löschen, 
                    // wobei die FlaeceNutzung in den FFs auf die noch verbleibenden umgehängt wird
                    foreach (var drRedundant in drFksWithSameKultur)
                    {
                        // The kept crop row is skipped; only the others are merged away.
                        if ((Guid)drRedundant["PK_FlaechenNutzung"] == (Guid)drFks["PK_FlaechenNutzung"])
                            continue;

                        foreach (var drFF in objFelderKulturen.DsDaten.Tables[DataTableNameFelderSchnelleingabeName].
                            Select($"FK_FlaechenNutzung = '{drRedundant["PK_FlaechenNutzung"]}'"))
                        {
                            // The previous link is kept so that crop row can be recalculated after
                            // the quick-entry row moves away.
                            var FkFlaechenNutzungOriginal = drFF["FK_FlaechenNutzung"];

                            // update "FlaechenNutzung" im DB-Datensatz "DsDaten.Tables[DataTableNameFelderSchnelleingabeName]" 
                            drFF["FK_FlaechenNutzung"] = drFks["PK_FlaechenNutzung"];
                            // update "FlaechenNutzung" im KopieDatensatz "FelderKulturenFelderSchnellEingabe"
                            var drOriginal = frOrg.drFeldstueckSchnelleingabe.Table.Rows.Find
                                (drFF["PK_FlaechenNutzungZuFeldstueck"]);    
                            // The snapshot row is relinked too, so the next comparison does not
                            // treat the move as a user edit.
                            drOriginal["FK_FlaechenNutzung"] = drFks["PK_FlaechenNutzung"];

                            // Recalculates the kept row with the moved area included, then the
                            // crop row the area left.
                            RecalcFlaechennutzung((Guid) drFF["FK_FlaechenNutzung"]);

                            if (FkFlaechenNutzungOriginal != null && FkFlaechenNutzungOriginal != DBNull.Value)
                                RecalcFlaechennutzung((Guid)FkFlaechenNutzungOriginal);
                        }
                        // Deleted only after every quick-entry row pointing to it has been moved.
                        drRedundant.Delete();
                    }
                }
                WriteFlaechenNutzungZuFeldStueckToCopy(frEdit.drFeldstueckSchnelleingabe, frOrg.drFeldstueckSchnelleingabe, dtFFsCopy);
                return;
            }

            // Only the area changed (the comparison without area finds no difference), so the
            // existing link stays and only its sums are recomputed.
            if (frOrg.Exists && !CheckRecalculateRequired(frOrg, frEdit, true))
            {
                RecalcFlaechennutzung(frEdit.FK_FlaechenNutzung);
                WriteFlaechenNutzungZuFeldStueckToCopy(frEdit.drFeldstueckSchnelleingabe, frOrg.drFeldstueckSchnelleingabe, dtFFsCopy);
                return;
            }


            // Recalculates the crop row the edited row points to at this point, before any
            // relinking below.
            if (frOrg.Exists && frEdit.FK_FlaechenNutzung != Guid.Empty)
            {
                RecalcFlaechennutzung(frEdit.FK_FlaechenNutzung);
            }

            // "Modified": The the user renamed the "Hauptnutzung" or changed "Ferginprozent" to an equal value as an exiting "Flaechennutzung"
            
            var drFksToUse = objFelderKulturen.DsDaten.Tables["FelderKulturenKulturenSchnellEingabe"].Select(
                            frEdit.BuildKulturenFlaechennutzungFilter().ToString());

            // A crop row with equal attributes already exists, so the edited row is linked to the
            // first one instead of creating a duplicate.
            if (drFksToUse.Length > 0)
            {
                // The previous link is kept so its crop row can drop this row's area after the
                // move.
                var currentFlaechennutzung = frEdit.drFeldstueckSchnelleingabe["FK_FlaechenNutzung"];

                frEdit.drFeldstueckSchnelleingabe["FK_FlaechenNutzung"] = drFksToUse[0]["PK_FlaechenNutzung"];
                RecalcFlaechennutzung((Guid) drFksToUse[0]["PK_Flaechennutzung"]);

                // The previous crop row's sums and field numbers are rebuilt without this row.
                if (currentFlaechennutzung != null && currentFlaechennutzung != DBNull.Value)
                    RecalcFlaechennutzung((Guid)currentFlaechennutzung);
            }
            else {
                // brand new FLF and FF
                CreateNewKulturenKulturenSchnellEingabe(frEdit);

                // The crop row matching the old attributes still exists, so its field-number list
                // is rebuilt from the rows that remain linked to the old key.
                if (frOrg.Exists)
                {
                    var tmpDrFKS = objFelderKulturen.DsDaten.Tables["FelderKulturenKulturenSchnellEingabe"].Select(
                            frOrg.BuildKulturenFlaechennutzungFilter().ToString());

                    // no FKs without FFs allowed, recheck FF changes done by user
                    if (tmpDrFKS.Length > 0)
                    {
                        tmpDrFKS[0]["FeldstueckNummer"] = 
                            GetFeldstueckeZuKultur(objFelderKulturen.DsDaten.Tables[DataTableNameFelderSchnelleingabeName], 
                                                            frOrg.FK_FlaechenNutzung);
                    }
                }
            }

            // The snapshot now equals the working row, so later calls compare against this state.
            WriteFlaechenNutzungZuFeldStueckToCopy(frEdit.drFeldstueckSchnelleingabe, frOrg.drFeldstueckSchnelleingabe, dtFFsCopy);
        }

        /// <summary>
        /// Sums Flaeche, Flaeche1, Flaeche2 and Flaeche3 over the quick-entry rows linked to the
        /// crop row and writes the totals and the field-number list into it. Example: linked rows
        /// with Flaeche 2.5 and 1.5 give GesamtFlaeche 4.0.
        /// </summary>
        private void RecalcFlaechennutzung(
                Guid PK_FlaechenNutzung)
        {
            var drFks = objFelderKulturen.DsDaten.Tables["FelderKulturenKulturenSchnellEingabe"].Rows.
                    Find(PK_FlaechenNutzung);

            decimal flaeche = 0;
            decimal flaeche1 = 0;
            decimal flaeche2 = 0;
            decimal flaeche3 = 0;

            // Select with only a filter returns current rows; the RowState check also skips any
            // deleted row.
            foreach (DataRow dr in objFelderKulturen.DsDaten.Tables[DataTableNameFelderSchnelleingabeName].Select($"FK_Flaechennutzung = '{PK_FlaechenNutzung}'"))
            {
                if (dr.RowState == DataRowState.Deleted)
                    continue;

                // A missing value in any area column counts as 0.
                flaeche += dr.FieldI("Flaeche", 0m);
                flaeche1 += dr.FieldI("Flaeche1", 0m);
                flaeche2 += dr.FieldI("Flaeche2", 0m);
                flaeche3 += dr.FieldI("Flaeche3", 0m);
            }

            // Throws before any write, so a negative total such as -1 + 0.5 leaves the crop row
            // unchanged.
            if (flaeche < 0) throw new InvalidOperationException("area must not be below zero");

            drFks["GesamtFlaeche"] = flaeche;
            drFks["Flaeche1"] = flaeche1;
            drFks["Flaeche2"] = flaeche2;
            drFks["Flaeche3"] = flaeche3;

            drFks["FeldstueckNummer"] = GetFeldstueckeZuKultur(objFelderKulturen.DsDaten.Tables[DataTableNameFelderSchnelleingabeName], PK_FlaechenNutzung);
        }

        /// <summary>
        /// Creates a crop row for the quick-entry row, links the row to it and recalculates the
        /// crop row it was linked to before.
        /// </summary>
        private void CreateNewKulturenKulturenSchnellEingabe(FeldstueckSchnelleingabeRow fr1)
        {
            // Uses a plain random GUID, unlike the comb GUIDs used for new fields.
            var newGuid = Guid.NewGuid();
            var oldGuid = fr1.drFeldstueckSchnelleingabe["FK_FlaechenNutzung"];

            var drFks = objFelderKulturen.DsDaten.Tables["FelderKulturenKulturenSchnellEingabe"].NewRow();
            drFks["PK_FlaechenNutzung"] = newGuid;
            drFks["FK_Landwirt"] = PK_Landwirt;
            drFks["FK_Konzertsaison"] = PK_KonZertSaison;

            // set "FK_Flaechennutzung" Reference
            fr1.drFeldstueckSchnelleingabe["FK_FlaechenNutzung"] = newGuid;

            // Copies the quick-entry row's crop attributes and its own areas; the link is set
            // first so the field-number list below already includes this row.
            WriteFeldstueckSchnellEingabeToKulturenSchnelleingabe(drFks, fr1);

            drFks["FeldstueckNummer"] =
                    GetFeldstueckeZuKultur(objFelderKulturen.DsDaten.Tables[DataTableNameFelderSchnelleingabeName], newGuid);

            objFelderKulturen.DsDaten.Tables["FelderKulturenKulturenSchnellEingabe"].Rows.Add(drFks);

            // recacl sum of "Fledstuecke" 
            if (oldGuid != null && oldGuid != DBNull.Value)
                RecalcFlaechennutzung((Guid)oldGuid);
        }

        /// <summary>
        /// Copies crop attributes, units, forecast and yield values from one quick-entry row into a
        /// crop row. GesamtFlaeche takes this single row's Flaeche, not a sum, and FK_Kulturart is
        /// always set to 0.
        /// </summary>
        private static void WriteFeldstueckSchnellEingabeToKulturenSchnelleingabe(DataRow drUpd, FeldstueckSchnelleingabeRow fr1)
        {
            drUpd["FK_Kultur"] = fr1.drFeldstueckSchnelleingabe["FK_Kultur"];
            drUpd["Kultur"] = fr1.drFeldstueckSchnelleingabe["Kultur"];
            drUpd["Kultur"] = fr1.drFeldstueckSchnelleingabe["Kultur"];
            drUpd["Code"] = fr1.drFeldstueckSchnelleingabe["Code"];
            drUpd["Kultur"] = fr1.drFeldstueckSchnelleingabe["Kultur"];
            drUpd["Hauptnutzung"] = fr1.drFeldstueckSchnelleingabe["Hauptnutzung"];
            drUpd["SonstigeNutzung"] = fr1.drFeldstueckSchnelleingabe["SonstigeNutzung"];
            drUpd["FK_Sorte"] = fr1.drFeldstueckSchnelleingabe["FK_Sorte"];
            drUpd["CodeSorte"] = fr1.drFeldstueckSchnelleingabe["CodeSorte"];
            drUpd["SortenName"] = fr1.drFeldstueckSchnelleingabe["SortenName"];
            drUpd["FK_Sorte"] = fr1.drFeldstueckSchnelleingabe["FK_Sorte"];
            drUpd["FK_Kulturart"] = 0;
            drUpd["FK_Kulturkategorie"] = fr1.drFeldstueckSchnelleingabe["FK_Kulturkategorie"];
            drUpd["FK_Zone"] = fr1.drFeldstueckSchnelleingabe["FK_Zone"];
            drUpd["GesamtFlaeche"] = fr1.drFeldstueckSchnelleingabe["Flaeche"];
            drUpd["FLaeche1"] = fr1.drFeldstueckSchnelleingabe["FLaeche1"];
            drUpd["FLaeche2"] = fr1.drFeldstueckSchnelleingabe["FLaeche2"];
            drUpd["FLaeche3"] = fr1.drFeldstueckSchnelleingabe["FLaeche3"];
            drUpd["Prognose"] = fr1.drFeldstueckSchnelleingabe["Prognose"];
            drUpd["PrognoseProz"] = fr1.drFeldstueckSchnelleingabe["PrognoseProz"];
            drUpd["FK_EinheitPrognose"] = fr1.drFeldstueckSchnelleingabe["FK_EinheitPrognose"];
            drUpd["Ertrag"] = fr1.drFeldstueckSchnelleingabe["Ertrag"];
            drUpd["FK_EinheitErtrag"] = fr1.drFeldstueckSchnelleingabe["FK_EinheitErtrag"];
        }

        // In this csae we write back an addtitional excact copy of the showns datatable "FelderKulturenFelderSchnellEingabe"
        // as a "hidden" datatable, but we only do that for the given fields
        private void WriteFlaechenNutzungZuFeldStueckToCopy(DataRow drWork, DataRow drCopy, DataTable dtCopy)
        {
            // A row absent from the snapshot is imported whole; an existing one is overwritten
            // column by column.
            if (drCopy == null)
                dtCopy.ImportRow(drWork);
            else {
                // Copying by ordinal relies on the snapshot and the working table having the same
                // columns in the same order, which holds because the snapshot is made with
                // DataTable.Copy.
                for (int i = 0; i < drCopy.Table.Columns.Count; i++)
                {
                    drCopy[i] = drWork[i];
                }
            }
            // Accepting changes on the whole snapshot leaves its rows Unchanged, so it only serves
            // as a comparison base.
            dtCopy.AcceptChanges();
        }

        /// <summary>
        /// Returns true when a row is missing, the working row has no crop link, or any
        /// crop-defining key differs. The area is compared only when ignoreFlaeche is false.
        /// Example: only Flaeche changed from 2 to 3: with false it returns true, with true it
        /// returns false.
        /// </summary>
        private bool CheckRecalculateRequired(
            FeldstueckSchnelleingabeRow frCopy, 
            FeldstueckSchnelleingabeRow frWork, 
            bool ignoreFlaeche)
        {
            if (!frCopy.Exists)
                return true;

            if (!frWork.Exists)
                return true;

            // A row without a crop link always needs one, so this counts as a change.
            if (frWork.FK_FlaechenNutzung == Guid.Empty)
                return true;

            // Many of the following should be "Required Flags enforced by an internal sql View",
            // but they are not enforced by database neither by a View, therfore the following checks are needed here

            if (frCopy.fk_kultur != frWork.fk_kultur)
                return true;

            if (frCopy.fk_feldStueckZuLandwirt != frWork.fk_feldStueckZuLandwirt)
                return true;

            if (frCopy.fk_sorte != frWork.fk_sorte)
                return true;

            if (frCopy.fk_einheitPrognose != frWork.fk_einheitPrognose)
                return true;

            if (frCopy.fk_zone != frWork.fk_zone)
                return true;

            if (frCopy.hauptnutzung != frWork.hauptnutzung)
                return true;

            if (frCopy.sonstigenutzung != frWork.sonstigenutzung)
                return true;

            if (!ignoreFlaeche && (frCopy.GesamtFlaeche != frWork.GesamtFlaeche))
               return true;

            return false;
        }

        /// <summary>
        /// Works from the snapshot row, because the working row may already be deleted. When that
        /// row's crop row serves it alone, the crop row is deleted; otherwise its sums are
        /// recomputed. The snapshot row is then removed. The working row is not touched; callers
        /// delete it.
        /// </summary>
        public void CheckFlaechenKulturenDelete(Guid pk_FlaechenNutzungZuFeldStueck)
        {
            var fr = new FeldstueckSchnelleingabeRow(dtFFsCopy, pk_FlaechenNutzungZuFeldStueck);

            if (fr.FK_FlaechenNutzungSingleUse())
            {
                var drFks = objFelderKulturen.DsDaten.Tables["FelderKulturenKulturenSchnellEingabe"].Rows.
                        Find(fr.FK_FlaechenNutzung);

                if (drFks != null)
                    drFks.Delete();
            }
            else {
                // The recalculation counts only non-deleted working rows that point to that crop
                // row.
                RecalcFlaechennutzung(fr.FK_FlaechenNutzung);
            }

            // Delete followed by AcceptChanges removes the row from the snapshot for good, so it
            // is never compared again.
            if (fr.drFeldstueckSchnelleingabe != null) {
                fr.drFeldstueckSchnelleingabe.Delete();
                fr.drFeldstueckSchnelleingabe.AcceptChanges();
            }
        }

        /// <summary>
        /// Builds a comma-separated list of distinct, non-empty field numbers from non-deleted rows
        /// linked to the crop row. Example: numbers "3", "5", "3" and "" give "3, 5".
        /// </summary>
        private static StringBuilder GetFeldstueckeZuKultur(DataTable dtFfn, Guid FK_FlaechenNutzung)
        {
            StringBuilder sb = new StringBuilder();

            var query = dtFfn.Rows.Cast<DataRow>()
                .Where(row => row.RowState != DataRowState.Deleted 
                        && row.Field<Guid?>("FK_FlaechenNutzung") == FK_FlaechenNutzung)
                .Select(row => new { FeldNr = row.Field<string>("feldstuecknummer") }).Distinct();

            foreach (var row in query)
            {
                if (string.IsNullOrEmpty(row.FeldNr))
                    continue;

                if (sb.Length == 0)
                    sb.Append(row.FeldNr);
                else
                    sb.Append(", " + row.FeldNr);
            }
            return sb;
        }
        public bool CheckFeldAktiv(object Zugang, object Abgang)
        {
            // null and DBNull both become a missing date; any other value must be a DateTime.
            DateTime? dZugang = Zugang == null || Zugang == DBNull.Value ? null : new DateTime?((DateTime)Zugang);
            DateTime? dAbgang = Abgang == null ||   Abgang == DBNull.Value ? null : new DateTime?((DateTime)Abgang);
            return CheckFeldAktiv(dZugang, dAbgang);
        }

        /// <summary>
        /// Active means Zugang is set and on or before today, and Abgang is missing or after today,
        /// comparing dates only. Example: Zugang yesterday and Abgang today gives false; Zugang
        /// today and no Abgang gives true; no Zugang is always false.
        /// </summary>
        public bool CheckFeldAktiv(DateTime? Zugang, DateTime? Abgang)
        {
            bool feldstatusAktiv = false;
            //Feld-Status bestimmen
            DateTime now_Abgang = System.DateTime.Today;
            DateTime now_Zugang = System.DateTime.Today;

            if (Zugang.HasValue && System.DateTime.Parse(Zugang.Value.ToShortDateString()) <= now_Zugang && (!Abgang.HasValue || System.DateTime.Parse(Abgang.Value.ToShortDateString()) > now_Abgang))
                feldstatusAktiv = true;

            return feldstatusAktiv;
        }

        /// <summary>
        /// True when the field's stored size is at least the sum of its quick-entry areas, e.g.
        /// size 10 against 4 + 5 is true; an unknown field gives false. A missing size counts as 0.
        /// </summary>
        public bool CheckFeldGroesseZuKulturenGroesse(Guid pkFeldstueckZuLandwirt, string checkTableName = "FelderKulturenFeldstuecke",
                                    string dataTableNameFelderSchnelleingabe = "FelderKulturenFelderSchnellEingabe")
        {
            bool feldgroesseOK = false;
            DataRow drFeldSuche = objFelderKulturen.DsDaten.Tables[checkTableName].
                Rows.Find(pkFeldstueckZuLandwirt);

            if (drFeldSuche != null)
            {
                // The calculator is only used as a carrier for the summed area.
                decimal feldGroesse = drFeldSuche.FieldI("FeldStueckGroesse", 0m);
                     FelderKulturenCalculator objCalculator =
                        CalcKulturenGroesse(pkFeldstueckZuLandwirt, dataTableNameFelderSchnelleingabe);
                decimal fleachenSumme = objCalculator.FlaecheSave;
                feldgroesseOK = feldGroesse >= fleachenSumme;
            }

            return feldgroesseOK;
        }
        /// <summary>
        /// Same check against a given crop total; the field's stored size is used when feldSize is
        /// null, and an unknown field gives false.
        /// </summary>
        public bool CheckFeldGroesseZuKulturenGroesse(Guid pkFeldstueckZuLandwirt, decimal kulturenSize, 
                        decimal? feldSize = null)
        {
            bool feldgroesseOK = false;
            DataRow drFeldSuche = objFelderKulturen.DsDaten.Tables["FelderKulturenFeldstuecke"].
                Rows.Find(pkFeldstueckZuLandwirt);

            if (drFeldSuche != null)
            {
                if (feldSize == null)
                    feldSize = drFeldSuche.Field<decimal>("FeldStueckGroesse");

                feldgroesseOK = feldSize >= kulturenSize;
            }

            return feldgroesseOK;
        }

        /// <summary>
        /// Returns a new calculator whose FlaecheSave is the sum of Flaeche over the current
        /// quick-entry rows of one field link; a missing area counts as 0, and no rows give 0.
        /// </summary>
        public FelderKulturenCalculator CalcKulturenGroesse(Guid PK_FeldstueckZuLandwirt,
                                string dataTableNameFelderSchnelleingabe = "FelderKulturenFelderSchnellEingabe")
        {
            DataRow[] drs = objFelderKulturen.DsDaten.Tables[dataTableNameFelderSchnelleingabe].
                Select("FK_FeldstueckZuLandwirt = '" + PK_FeldstueckZuLandwirt + "'");

            FelderKulturenCalculator objCalculator = new FelderKulturenCalculator(objOptions);
            decimal fleachenSumme = 0;
            foreach (DataRow dr in drs)
                fleachenSumme += Convert.ToDecimal(dr.FieldI("Flaeche", (decimal)0));

            objCalculator.FlaecheSave = fleachenSumme;
            return objCalculator;
        }


        /// <summary>
        /// Standardadresse zuordnen
        /// </summary>
        public void SetStandardAdress(DataRow row)
        {
            // Only runs when the person has addresses and all four address columns of the row are
            // empty, so a row that already has an address is never overwritten.
            if (objActPerson.Adressen != null && objActPerson.Adressen.Rows.Count > 0)
            {
                // Convert.ToString turns DBNull into an empty string, so null values count as
                // empty.
                if (Convert.ToString(row["Land"]) == string.Empty && Convert.ToString(row["Ort"]) == string.Empty
                        && Convert.ToString(row["Bundesland"]) == string.Empty && Convert.ToString(row["Bezirk"]) == string.Empty)
                {
                    // The person's first address is the one taken as standard.
                    DataRow drNew = objActPerson.Adressen.Rows[0];
                    row["Land"] = drNew["Land"];
                    row["Ort"] = drNew["Ort"];
                    row["Bundesland"] = drNew["Bundesland"];
                    row["Bezirk"] = drNew["Bezirk"];
                    if (Convert.ToString(drNew["Bundesland"]) != string.Empty)
                    {
                        // The Bundesland table is read once and kept in _dtBundesland for later
                        // rows.
                        if (_dtBundesland == null)
                        {
                            if (objFelderKulturenFeld == null)
                            {
                                objFelderKulturenFeld = new FelderKulturenFeld();
                                _dtBundesland = objFelderKulturenFeld.DsMetaDaten.Tables["hilBundesland"].Copy();
                                objFelderKulturenFeld = null;
                            }
                            else
                            {
                                _dtBundesland = objFelderKulturenFeld.DsMetaDaten.Tables["hilBundesland"].Copy();
                            }
                        }
                        // Doubling single quotes keeps a name with an apostrophe a single string
                        // literal in the filter expression; CodeRegion stays unchanged when no
                        // match is found.
                        DataRow[] drs = _dtBundesland.Select("BundesLand = '" + drNew["Bundesland"].ToString().Replace("'", "''") + "'");
                        if (drs.Length > 0) row["CodeRegion"] = Convert.ToString(drs[0]["Code"]);

                    }
                }
            }
        }

        /// <summary>
        /// Cache for the hilBundesland meta table, filled on first use by SetStandardAdress.
        /// </summary>
        private System.Data.DataTable _dtBundesland= null;

        /// <summary>
        /// Save path: detail tables are merged in first, added quick-entry rows without a crop link
        /// are reconciled so they get one, then the main set is saved, followed by the dependent
        /// objects and the saved event.
        /// </summary>
        public void Update(Guid pk_Kunde, Guid pk_KonZertSaison)
        {
            if (objFelderKulturenFelder != null)
            {
                objFelderKulturen.DsDaten.Merge(objFelderKulturenFelder.DsDaten);
            }
            if (objFelderKulturen != null)
            {
                if (objFelderKulturen.DsDaten.Tables.Contains("FelderKulturenFelderSchnellEingabe"))
                {
                    foreach (DataRow dr in objFelderKulturen.DsDaten.Tables["FelderKulturenFelderSchnellEingabe"].Select("", "", DataViewRowState.Added))
                    {
                        // A link counts as missing when it is DBNull or converts to an empty
                        // string.
                        if (dr["FK_FLaechennutzung"] == DBNull.Value || String.IsNullOrEmpty(Convert.ToString(dr["FK_FLaechennutzung"])))
                        {
                            CheckFlaechenKulturenUpdate((Guid)dr["PK_FlaechenNutzungZuFeldStueck"]);
                        }
                    }
                }
                objFelderKulturen.Update(pk_Kunde, pk_KonZertSaison);
            }
            if (objFelderKulturenFelder != null)
            {
                // The detail set's changes were merged into the main set and saved from there, so
                // they are accepted here.
                objFelderKulturenFelder.DsDaten.AcceptChanges();
            }

            foreach (FelderKulturenLibObjects objDatatransfer in listDatatransfer)
                objDatatransfer.Update(pk_Kunde, pk_KonZertSaison);

            if (FelderKulturenSaved != null) FelderKulturenSaved(null, new EventArgs());
        }

        /// <summary>
        /// When an edit table exists and copyEdit is true, a copy of it is stored under the
        /// Feldstuecke table name and the edit table's changes are accepted; then the normal web
        /// save runs.
        /// </summary>
        public void UpdateWebKoFramework(bool copyEdit = true)
        {
            if (this.objFelderKulturen.Daten.Tables.Contains("FelderKulturenFeldstueckeEdit") && copyEdit)
            {
                DataTable myTable = objFelderKulturen.Daten.Tables["FelderKulturenFeldstueckeEdit"];
                DataTable newTable = myTable.Copy();
                newTable.TableName = "FelderKulturenFeldstuecke";
                objFelderKulturen.addDsTable(newTable, false, false, true);
                objFelderKulturen.Daten.Tables["FelderKulturenFeldstueckeEdit"].AcceptChanges();
            }
            this.UpdateWeb(objActPerson.PK_Kunde, PK_KonZertSaison);
            
        }

        public void UpdateKDLZuFeldstuck()
        {
            objFelderKulturen.UpdateKDLZuFeldstuck();
        }

        /// <summary>
        /// Web save: deleted quick-entry rows are reconciled first, then added and modified ones,
        /// so crop rows left behind by deletions are removed or recomputed before edited rows are
        /// matched. Then the main set saves, the detail set accepts its changes, the dependent
        /// objects save and the event fires.
        /// </summary>
        public void UpdateWeb(Guid pkKunde, Guid pkKonZertSaison)
        {
            if (objFelderKulturen.DsDaten.Tables.Contains("FelderKulturenFelderSchnellEingabe"))
            {
                foreach (DataRow dr in objFelderKulturen.DsDaten.Tables["FelderKulturenFelderSchnellEingabe"].Select("", "", DataViewRowState.Deleted))
                {
                    // A deleted row has no current version, so its key must be read from the
                    // Original version.
                    CheckFlaechenKulturenDelete((Guid)dr["PK_FlaechenNutzungZuFeldStueck", DataRowVersion.Original]);
                }

                // Added together with ModifiedCurrent yields new and changed rows with their
                // current values.
                foreach (DataRow dr in objFelderKulturen.DsDaten.Tables["FelderKulturenFelderSchnellEingabe"].Select("", "", DataViewRowState.Added | DataViewRowState.ModifiedCurrent))
                {
                    CheckFlaechenKulturenUpdate((Guid)dr["PK_FlaechenNutzungZuFeldStueck"]);
                }
            }

            if (objFelderKulturen != null)
                objFelderKulturen.Update(pkKunde, pkKonZertSaison);

            if (objFelderKulturenFelder != null)
                objFelderKulturenFelder.DsDaten.AcceptChanges();

            foreach (FelderKulturenLibObjects objDatatransfer in listDatatransfer)
                objDatatransfer.Update(pkKunde, pkKonZertSaison);

            if (FelderKulturenSaved != null) FelderKulturenSaved(null, new EventArgs());
        }

        /// <summary>
        /// Marks every listed field and its quick-entry rows as deleted, then saves once.
        /// </summary>
        public void DeleteFelderKulturen(IEnumerable<Guid> pkFeldstueck)
        {
            foreach (var pk in pkFeldstueck)
                DeleteFelderKulturen(pk);

            UpdateWeb(objActPerson.PK_Kunde, PK_KonZertSaison);
        }

        /// <summary>
        /// Deletes the first field row whose PK_Feldstueck matches and every quick-entry row of
        /// that field, without saving.
        /// </summary>
        public void DeleteFelderKulturen(Guid guid)
        {
            var feldstuecke = objFelderKulturen.Daten.Tables["FelderKulturenFeldstuecke"].Select($"PK_Feldstueck = '{guid}'");
            if (feldstuecke.Length > 0)
                feldstuecke[0].Delete();

            var ffs = objFelderKulturen.DsDaten.Tables["FelderKulturenFelderSchnellEingabe"].Select($"FK_FeldStueck = '{guid}'");
            foreach (var ff in ffs)
            {
                // Reconciled before the row is deleted, while the snapshot still holds the row;
                // the call removes that snapshot row.
                CheckFlaechenKulturenDelete((Guid)ff["PK_FlaechenNutzungZuFeldStueck"]);
                ff.Delete();
            }
        }

        /// <summary>
        /// Ends fields: an unset date means today. Unknown fields and fields whose Abgang is today
        /// or earlier are skipped. The others get the date, a recomputed Aktiv flag, the crop flag
        /// and the remark, and the fields are saved once at the end.
        /// </summary>
        public void SetFelderKulturenInaktiv(List<Guid> pkFeldstueck, DateTime abgangsdatum, bool withKultures, 
            string abgangsBemerkung, int fkNutzungsart)
        {
            if (abgangsdatum == DateTime.MinValue)
                abgangsdatum = DateTime.Today;

            foreach (var pk in pkFeldstueck)
            {
                var rows = objFelderKulturen.Daten.Tables["FelderKulturenFeldstuecke"].Select($"PK_Feldstueck = '{pk}'");
                if (rows.Length == 0)
                    continue;

                var row = rows[0];
                // A field whose Abgang lies in the future can still get a new date.
                if (row["Abgang"] != DBNull.Value && Convert.ToDateTime(row["Abgang"]) <= DateTime.Today)
                    continue;

                row["Abgang"] = abgangsdatum;
                // An Abgang of today makes the field inactive at once; a later date keeps it
                // active when Zugang is in the past.
                row["Aktiv"] = CheckFeldAktiv(row["Zugang"], row["Abgang"]);
                row["SetKulturenInaktivToo"] = withKultures;
                row["BemerkungAbgang"] = abgangsBemerkung;
                // The usage type is only written for values above 0.
                if (fkNutzungsart > 0)
                    row["FK_NutzungsArt"] = fkNutzungsart;
            }

            UpdateWeb(objActPerson.PK_Kunde, PK_KonZertSaison);
        }

        /// <summary>
        /// Copies crops for every listed field, then saves once.
        /// </summary>
        public void KulturenKopieren(List<Guid> pkFeldstueck)
        {
            foreach (var pk in pkFeldstueck)
                KulturenKopieren(pk);

            UpdateWeb(objActPerson.PK_Kunde, PK_KonZertSaison);
        }

        /// <summary>
        /// Replaces a field's quick-entry rows with those of the last season. Returns false for an
        /// unknown field, and otherwise true when any row was removed or copied. Missing tables are
        /// loaded first.
        /// </summary>
        public bool KulturenKopieren(Guid pkFeld)
        {
            var rows = objFelderKulturen.Daten.Tables["FelderKulturenFeldstuecke"].Select($"PK_Feldstueck = '{pkFeld}'");
            if (rows.Length == 0)
                return false;

            var drFelderKulturenFeldstuecke = rows[0];
            var pkFSzuLW = (Guid)drFelderKulturenFeldstuecke["PK_FeldStueckZuLandwirt"];
            var pkKSaison = PK_KonZertSaison.ToString();

            // dont load if they are allready loaded
            if (!IsFelderKulturenFeldstuecke)
                objFelderKulturen.GetDatenFeldstuecke(PK_Landwirt.ToString(), pkKSaison, false);

            if (!IsFelderKulturenKulturenSchnellEingabe)
                objFelderKulturen.GetDatenKulturenSchnellEingabe(PK_Landwirt.ToString(), pkKSaison);

            if (!IsFelderKulturenFelderSchnellEingabe)
                objFelderKulturen.GetDatenFelderSchnellEingabe(PK_Landwirt.ToString(), pkKSaison);

            var dtFelderKulturenFelderSchnellEingabe = objFelderKulturen.DsDaten.Tables["FelderKulturenFelderSchnellEingabe"];
            var dtFelderKulturenKulturenSchnellEingabe = objFelderKulturen.DsDaten.Tables["FelderKulturenKulturenSchnellEingabe"];
            bool dataCopied = false;
            List<Guid> rowsToDelete = new List<Guid>();

            foreach (var drOld in dtFelderKulturenFelderSchnellEingabe.Select($"FK_FeldStueckZuLandwirt = '{pkFSzuLW}'"))
            {
                // Each existing row is reconciled while still present, so its crop row is deleted
                // or recomputed; the keys are gathered and the rows deleted in a second pass.
                CheckFlaechenKulturenDelete((Guid)drOld["PK_FlaechennutzungZuFeldstueck"]);
                rowsToDelete.Add((Guid)drOld["PK_FlaechennutzungZuFeldstueck"]);
                dataCopied = true;
            }
            foreach (var itemGuid in rowsToDelete)
            {
                dtFelderKulturenFelderSchnellEingabe.Rows.Find(itemGuid).Delete();
            }

            // check last ks or No ks ("Letzte aktive Kulturen kopieren" or "Keine Kulturen anlegen" )
            var dsOld = objFelderKulturen.GetDaten4KulturCopyLastSaison(PK_Landwirt, PK_KonZertSaison);
            // Only the old rows of this field that carry a crop link are copied.
            dsOld.Tables["FelderKulturenFelderSchnellEingabe"].DefaultView.RowFilter = $"FK_Feldstueck = '{pkFeld}' and FK_FlaechenNutzung is not null";
            
            // ToTable gives a separate table of the filtered rows, so the loop is not tied to the
            // view.
            foreach (DataRow drFKNVersionOld in dsOld.Tables["FelderKulturenFelderSchnellEingabe"].DefaultView.ToTable().Rows)
            {
                // Despite its name, this holds the old row's key; it is used to find that row in
                // the old data set when building the filter.
                var pkFVzFSnew = (Guid)drFKNVersionOld["PK_FlaechenNutzungZuFeldstueck"];
                var pkFNVold = (Guid)drFKNVersionOld["FK_FlaechenNutzung"];
                var pkFNnew = GuidEx.NewCombGuid();
                DataRow drKSNew = drFKNVersionOld.CopyDataRow(dtFelderKulturenFelderSchnellEingabe);

                // The copy gets a fresh key and the current season.
                drKSNew["PK_FlaechenNutzungZuFeldStueck"] = GuidEx.NewCombGuid();
                drKSNew["FK_KonzertSaison"] = PK_KonZertSaison;
                FeldstueckSchnelleingabeRow f = new FeldstueckSchnelleingabeRow(dsOld.Tables["FelderKulturenFelderSchnellEingabe"], pkFVzFSnew);
                // Looks for crop rows in the current season whose attributes equal the old row's.
                DataRow[] drs = objFelderKulturen.DsDaten.Tables["FelderKulturenKulturenSchnellEingabe"].Select(f.BuildKulturenFlaechennutzungFilter().ToString());

                // Kulturen exist that are the same as the one we are trying to copy
                if (drs.Length > 0)
                {
                    // The new row is attached to the first matching crop row only, because a
                    // row cannot be added twice.
                    foreach (DataRow dr in drs)
                    {
                        drKSNew["FK_FlaechenNutzung"] = dr["PK_FlaechenNutzung"];
                        dtFelderKulturenFelderSchnellEingabe.Rows.Add(drKSNew);
                        // The new row adds its area to the linked crop row, so that crop row's
                        // sums are rebuilt.
                        RecalcFlaechennutzung((Guid)dr["PK_FlaechenNutzung"]);
                        break;

                    }

                } 
                else
                {
                    // brand new FFzuFN
                    drKSNew["FK_FlaechenNutzung"] = pkFNnew;
                    dtFelderKulturenFelderSchnellEingabe.Rows.Add(drKSNew);

                    // When the old crop row is missing, the new quick-entry row stays linked to a
                    // key with no crop row, and this row does not count as copied.
                    DataRow drFNOld = dsOld.Tables["FelderKulturenKulturenSchnellEingabe"].Rows.Find(pkFNVold);
                    if (drFNOld == null)
                        continue;

                    // The old crop row is copied with the new crop key and the current season,
                    // matching the key just set on the quick-entry row.
                    drKSNew = drFNOld.CopyDataRow(dtFelderKulturenKulturenSchnellEingabe);
                    drKSNew["PK_FlaechenNutzung"] = pkFNnew;
                    drKSNew["FK_KonzertSaison"] = PK_KonZertSaison;
                    dtFelderKulturenKulturenSchnellEingabe.Rows.Add(drKSNew);
                }
                dataCopied = true;
            }

            return dataCopied;
        }

        /// <summary>
        /// Copy the Feldstuecke with their Parzellen, Felder and KDL assignments.
        /// The new Feldstuecke are inserted in FelderKulturenLib, so that the changes are added in the current tab
        /// </summary>
        /// <param name="FeldStuecke">Feldstueck (PKs from FelderKulturenLib)</param>
        /// <param name="Zugangsdatum">Date for the zugang</param>
        public void CopyFelder(List<Guid> FeldStuecke, DateTime Zugangsdatum, Action setProgress, bool immediateUpdate = false)
        {
            foreach (Guid FeldStueck in FeldStuecke)
            {
                List<DataRow> drueckKopien = new List<DataRow>();
                // FeldStueck is used both with Rows.Find here and against FK_FeldStueckZuLandwirt
                // below, so the listed values are link keys. The copy gets new field and link
                // keys, "_Copy" after the name, ".1" after the number and the given Zugang; e.g.
                // number "7" becomes "7.1".
                DataRow drFFOld = objFelderKulturen.DsDaten.Tables["FelderKulturenFeldstuecke"].Rows.Find(FeldStueck).CopyDataRow();
                Guid fkFeldstueckOld = (Guid)drFFOld["PK_Feldstueck"];
                Guid fkFeldstueckNew, fkFeldStueckZuLandwirtNew;
                string feldstueckBezeichnung, feldstueckNummer;
                drFFOld["PK_Feldstueck"] = fkFeldstueckNew = Guid.NewGuid();
                // The FeldstueckID is set from the options or cleared, never copied from the
                // source field.
                if (objOptions.ShowAndUseFeldStueckID)
                    drFFOld["FeldstueckID"] = objOptions.ShowAndUseFeldStueckDBString;
                else
                    drFFOld["FeldstueckID"] = DBNull.Value;

                drFFOld["FeldStueckBezeichnung"] = feldstueckBezeichnung = Convert.ToString(drFFOld["FeldStueckBezeichnung"]) + "_Copy";
                drFFOld["FeldStueckNummer"] = feldstueckNummer = Convert.ToString(drFFOld["FeldStueckNummer"]) + ".1";
                drFFOld["Zugang"] = Zugangsdatum;

                drFFOld["PK_FeldStueckZuLandwirt"] = fkFeldStueckZuLandwirtNew = Guid.NewGuid();
                objFelderKulturen.DsDaten.Tables["FelderKulturenFeldstuecke"].Rows.Add(drFFOld);


                // A matching farmer link row is added with the same name, number and today's
                // transfer date.
                drFFOld = objFelderKulturen.DsDaten.Tables["FelderKulturenFeldstueckeZuLandWirt"].NewRow();

                drFFOld["PK_FeldStueckZuLandwirt"] = fkFeldStueckZuLandwirtNew;
                drFFOld["FK_LandWirt"] = PK_Landwirt;
                drFFOld["FK_FeldStueck"] = fkFeldstueckNew;
                drFFOld["FeldStueckBezeichnung"] = feldstueckBezeichnung;
                drFFOld["FeldStueckNummer"] = feldstueckNummer;
                drFFOld["TransFerDatum"] = DateTime.Today;

                objFelderKulturen.DsDaten.Tables["FelderKulturenFeldstueckeZuLandWirt"].Rows.Add(drFFOld);
                // AcceptChanges leaves this link row Unchanged rather than Added.
                drFFOld.AcceptChanges();

                // Parzellen
                if (!IsFelderKulturenFeldStueckParzellen)
                    objFelderKulturenFelder.GetDatenFelderKulturenFeldStueckParzellen(new string[] { objFelderKulturen.PK_Landwirt.ToString(), PK_KonZertSaison.ToString() });
                // The loop reads the parcel table's DefaultView after this call; each parcel found
                // is copied with the new field key and a new parcel key.
                objFelderKulturenFelder.GetParzellenZuFeldStueck(fkFeldstueckOld);
                foreach (DataRowView drFSPzellen in objFelderKulturenFelder.DsDaten.Tables["FelderKulturenFeldStueckParzellen"].DefaultView)
                {
                    drFFOld = drFSPzellen.Row.CopyDataRow();


                    drFFOld["FK_FeldStueck"] = fkFeldstueckNew;
                    drFFOld["PK_FeldStueckParzelle"] = Guid.NewGuid();
                    objFelderKulturenFelder.DsDaten.Tables["FelderKulturenFeldStueckParzellen"].Rows.Add(drFFOld);
                }

                if (!IsFelderKulturenFelderSchnellEingabe)
                    objFelderKulturen.GetDatenFelderSchnellEingabe(PK_Landwirt.ToString(), PK_KonZertSaison.ToString());

                // Quick-entry rows are first collected in drueckKopien and only added after the
                // Select has finished.
                foreach (DataRow drOldFFS in objFelderKulturen.DsDaten.Tables["FelderKulturenFelderSchnellEingabe"].
                            Select("FK_FeldStueckZuLandwirt='" + FeldStueck + "'"))
                {
                    drFFOld = drOldFFS.CopyDataRow();
                    drFFOld["PK_FlaechenNutzungZuFeldStueck"] = Guid.NewGuid();
                    drFFOld["FK_FeldStueck"] = fkFeldstueckNew;
                    // Copied quick-entry rows get the same suffixes, and their display column
                    // FeldStueck is rebuilt as number, space and name.
                    drFFOld["FeldStueckNummer"] = Convert.ToString(drFFOld["FeldStueckNummer"]) + ".1";
                    drFFOld["FeldStueckBezeichnung"] = Convert.ToString(drFFOld["FeldStueckBezeichnung"]) +  "_Copy";
                  
                    drFFOld["FeldStueck"] = drFFOld["FeldStueckNummer"] + " " + drFFOld["FeldStueckBezeichnung"];
                    drFFOld["FK_FeldStueckZuLandWirt"] = fkFeldStueckZuLandwirtNew;

                    drueckKopien.Add(drFFOld);
                }

                foreach (var drCopy in drueckKopien)
                {
                    objFelderKulturen.DsDaten.Tables["FelderKulturenFelderSchnellEingabe"].Rows.Add(drCopy);
                    // The new row is absent from the snapshot, so reconciliation links it to an
                    // equal crop row or creates one.
                    CheckFlaechenKulturenUpdate((Guid)drCopy["PK_FlaechenNutzungZuFeldStueck"]);
                }
                drueckKopien.Clear();


                // KDL assignments of the old field are loaded and each is copied with the new
                // field key and a new key.
                objFelderKulturenFelder.GetDatenFelderKulturenFeldStueckZuKDL(fkFeldstueckOld, PK_KonZertSaison, objActPerson.PK_Kunde, false);
                foreach (DataRowView drFSzuKdl in objFelderKulturenFelder.DsDaten.Tables["FelderKulturenFeldStueckZuKDL"].DefaultView)
                {
                    drFFOld = drFSzuKdl.Row.CopyDataRow();


                    drFFOld["FK_FeldStueck"] = fkFeldstueckNew;
                    drFFOld["PK_FeldStueckZuKDL"] = Guid.NewGuid();
                    objFelderKulturenFelder.DsDaten.Tables["FelderKulturenFeldStueckZuKDL"].Rows.Add(drFFOld);
                    // AcceptChanges followed by SetModified leaves the new row Modified instead of
                    // Added.
                    drFFOld.AcceptChanges();
                    drFFOld.SetModified();
                }
                // Progress is reported once per copied field.
                if (setProgress != null)
                    setProgress();
            }

            // Without immediateUpdate the copies stay in memory until a later save.
            if (immediateUpdate)
                UpdateWeb(objActPerson.PK_Kunde, PK_KonZertSaison);
        }

        
        /// <summary>
        /// Adds one quick-entry row per listed field, using the field's size and areas, then
        /// reconciles it so it links to an equal crop row or gets a new one. A null Kultur records
        /// the field without a crop; a null Sorte or one with an empty key records no variety.
        /// </summary>
        public void SetKulturenSammelErfassung(List<Guid> FeldStuecke,
                                                DataRow Kultur, DataRow Sorte,
                                                string FK_Zone, string Anmerkung,
                                                bool Hauptnutzung, bool SonstigeNutzung, Action SetProgress, bool immediateUpdate = false)
        {
            foreach (Guid FeldStueck in FeldStuecke)
            {
                DataRow drFF = objFelderKulturen.DsDaten.Tables["FelderKulturenFeldstuecke"].Rows.Find(FeldStueck);
                Guid fkFF = (Guid)drFF["PK_FeldStueck"];

                // laden, falls noch nicht vorhanden
                if (!IsFelderKulturenFelderSchnellEingabe)
                    objFelderKulturen.GetDatenFelderSchnellEingabe(PK_Landwirt.ToString(), Midetec.eCLib.User.FK_KonzertSaisonGuid.ToString());

                // Felder Schnelleingabe eingeben
                DataRow drFFS = objFelderKulturen.DsDaten.Tables["FelderKulturenFelderSchnellEingabe"].NewRow();
                drFFS["PK_FlaechenNutzungZuFeldStueck"] = Guid.NewGuid();
                drFFS["FK_FeldStueck"] = fkFF;
                // The row starts without a crop link; reconciliation then sets one.
                drFFS["FK_FlaechenNutzung"] = DBNull.Value;
                drFFS["FeldstueckNummer"] = drFF["FeldstueckNummer"];
                drFFS["FeldstueckBezeichnung"] = drFF["FeldstueckBezeichnung"];
                drFFS["FeldStueck"] = drFF["FeldstueckNummer"] + " " + drFF["FeldstueckBezeichnung"];
                // The whole field size becomes the row's area.
                drFFS["Flaeche"] = drFF["FeldstueckGroesse"];
                drFFS["Flaeche1"] = drFF["Flaeche1"];
                drFFS["Flaeche2"] = drFF["Flaeche2"];
                drFFS["Flaeche3"] = drFF["Flaeche3"];

                drFFS["FK_FeldStueckZuLandwirt"] = drFF["PK_FeldStueckZuLandwirt"];
                if (FK_Zone != null)
                    drFFS["FK_Zone"] = FK_Zone;
                else
                    drFFS["FK_Zone"] = DBNull.Value;
                if (Anmerkung != null)
                    drFFS["Anmerkung"] = Anmerkung;
                else
                    drFFS["Anmerkung"] = DBNull.Value;

                // Keine Kultur, nur Felder erfassen
                if (Kultur == null)
                {
                    drFFS["FK_Kultur"] = DBNull.Value;
                    drFFS["Code"] = DBNull.Value;
                    drFFS["HauptNutzung"] = DBNull.Value;
                    drFFS["SonstigeNutzung"] = DBNull.Value;
                }
                else
                {
                    drFFS["FK_Kulturkategorie"] = Kultur["FK_Kulturkategorie"];
                    drFFS["FK_Kultur"] = Kultur["PK_KulturStamm"];
                    drFFS["Kultur"] = Kultur["Bezeichnung"];
                    drFFS["Code"] = Kultur["Code"];
                    drFFS["HauptNutzung"] = Hauptnutzung;
                    drFFS["SonstigeNutzung"] = SonstigeNutzung;
                }
                // A Sorte whose key is Guid.Empty is treated like no Sorte.
                if (Sorte == null || (Guid)Sorte["PK_Sorte"] == Guid.Empty)
                {
                    drFFS["FK_Sorte"] = DBNull.Value;
                    drFFS["CodeSorte"] = DBNull.Value;
                    drFFS["SortenName"] = DBNull.Value;
                }
                else
                {
                    drFFS["FK_Sorte"] = Sorte["PK_Sorte"];
                    drFFS["CodeSorte"] = Sorte["Code"];
                    drFFS["SortenName"] = Sorte["Bezeichnung"];
                }

                objFelderKulturen.DsDaten.Tables["FelderKulturenFelderSchnellEingabe"].Rows.Add(drFFS);
                // The new row is absent from the snapshot, so the comparison reports a change and
                // a crop row is matched or created.
                CheckFlaechenKulturenUpdate((Guid)drFFS["PK_FlaechenNutzungZuFeldStueck"]);

                if (SetProgress != null)
                    SetProgress();
            }

            // Without immediateUpdate the new rows stay in memory until a later save.
            if (immediateUpdate)
                UpdateWeb(objActPerson.PK_Kunde, PK_KonZertSaison);
        }

        #endregion
    }
}
