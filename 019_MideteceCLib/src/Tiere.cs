/*
 * Manages a farmer's animal groups per season. Tiergruppe holds the stored groups and
 * TiergruppeSchnelleingabe is the table edited in the quick entry; a GetDaten overload loads both
 * into DsDaten together with lookup tables from the metadata. GetMetaDaten fills that lookup
 * DataSet, and a static field shares it across all instances. During editing, getTierstammDetails
 * fetches the factors of an animal stock and writes the derived yearly values into the quick-entry
 * rows. updateTiergruppeSchnelleingabe2Tiergruppe then copies added and changed quick-entry rows
 * into Tiergruppe, deletes groups that are no longer present, saves them through Update and, when
 * certified or deleted groups are involved, refreshes the certification data.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using IDataAccessLayerBase;
using Midetec.Core;
using Midetec.Core.Data;
using Midetec.eCLib.SCM;

namespace Midetec.eCLib
{
	public class Tiere: eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        #region constants

        /// <summary>
        /// These are table names used as keys in DsDaten and passed to addDsTable and
        /// getDataAccessObject.
        /// </summary>
        public const string _Tiere = "Tiere";

        public const string _Tiergruppe = "Tiergruppe";

        public const string _TiergruppeSchnelleingabe = "TiergruppeSchnelleingabe";

        public const string _TiergattungZuTiere = "TiergattungZuTiere";

        #endregion
        #region methodes

        #region construktors

        public Tiere()
        {
            useAlternativeCode = false;
        }

        /// <summary>
        /// Wraps a DataSet that is already loaded by assigning it to Daten; nothing is fetched from
        /// the database here.
        /// </summary>
        public Tiere(DataSet daten)
            : this()
        {
            this.Daten = daten;
        }

        #endregion

        /// <summary>
        /// This flag is set only by the GetDaten overload that takes alternativCode.
        /// </summary>
        public bool UseAlternativCode
        {
            get { return useAlternativeCode; }
        }

        #endregion methodes


        #region IDatalib Members

        /// <summary>
        /// Because the field is static, one metadata DataSet is shared by every Tiere instance, and
        /// each GetMetaDaten call replaces it for all of them.
        /// </summary>
        static DataSet _dsMeta;

        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        private bool useAlternativeCode;

        public override void GetMetaDaten()
        {
            // The new DataSet is assigned to DsMeta before any table is added, so the lookup
            // tables collected below end up in the shared metadata.
            DataSet ds = DsMeta = new DataSet();

            DataTable dtTiere = GetAlleTiere(_Tiere);
            // A primary key on the first column lets later merges and Rows.Find match animal rows
            // by key.
            dtTiere.PrimaryKey = new DataColumn[] { dtTiere.Columns[0] };
            ds.Tables.Add(dtTiere);
            ds.Tables.Add(GetAlleHaltungssystemZuTierstamm("HaltungsSystemZuTierstamm"));
            var tblLKat = GetAlleLeistungskategorien("Leistungskategorien", Guid.Empty.ToString(), Guid.Empty.ToString());
            ds.Tables.Add(tblLKat);
            ds.Tables.Add(GetAlleKonZertSaisonen("KonZertSaison"));
            ds.Tables.Add(GetHilfsDatenLeer("TierGattung", StDeletedRow.Show) );
            ds.Tables.Add(GetHilfsDatenLeer("Einheit", StDeletedRow.Show) );
            // The standard unit per animal stock comes from a separate DAL class that is called
            // with a one-element array holding null, and is stored under the name
            // hilStandardEinheitZuTierstamm.
            var dal = new Midetec.eCDal.Get_StandardEinheitZuTierstamm();
            var tbl = dal.GetDaten(new string[1]);
            tbl.TableName = "hilStandardEinheitZuTierstamm";
            ds.Tables.Add(tbl);
            ds.Tables.Add(this.GetHilfsDatenLeer("TierGruppeGrundInaktiv", StDeletedRow.Show) );

            // The web application needs extra lookup data: a key on the performance categories,
            // the animal-type assignments with a match column, and optionally a trimmed season
            // list.
            if (ApplicationSettings.IsWebApp)
            {
                tblLKat.PrimaryKey = new DataColumn[] { tblLKat.Columns[0] };
                var tbl2 = this.getDataAccessObject(_TiergattungZuTiere).GetDaten();
                tbl2.TableName = $"hil{_TiergattungZuTiere}";
                tbl2.Columns.Add("match", typeof(string));
                // The match column joins type and code with a pipe, for example FK_Tiergattung 3
                // and Code "K1" give "3|K1".
                foreach (DataRow dr in tbl2.Rows) dr["match"] = $"{dr["FK_Tiergattung"]}|{dr["Code"]}";
                // AcceptChanges turns the filled match values into unchanged data, so the lookup
                // table carries no pending modifications.
                tbl2.AcceptChanges();
                ds.Tables.Add(tbl2);

                int saisonStart;
                // The season filter applies only when the setting WucTiere.SeasonStart parses as
                // an integer greater than zero.
                if (int.TryParse(LoadEinstellung("WucTiere.SeasonStart"), out saisonStart) && saisonStart > 0) {
                    var tblk = ds.Tables["hilKonZertSaison"];
                    // Seasons whose Von date lies before 1 January of that year are deleted; with
                    // 2020, a season starting on 2019-10-01 is removed and one starting on
                    // 2020-01-01 is kept. The season table is looked up under the name
                    // hilKonZertSaison.
                    foreach (var dr in tblk.Rows.Cast<DataRow>().Where(dr => dr.Field<DateTime>("Von") < new DateTime(saisonStart, 1, 1))) dr.Delete();
                    // After AcceptChanges the deleted season rows are removed from the table
                    // entirely, instead of staying in it as deleted rows.
                    tblk.AcceptChanges();
                }
            }
        }

        #endregion

        /// <summary>
        /// Calls made through the IDataLib interface with string parameters load nothing; data is
        /// loaded through the Guid overloads.
        /// </summary>
        void ValnoVio.eCInterfaces.IDataLib.GetDaten(string[] param)
        {

        }

        public void GetDaten(System.Guid fkLandwirt, System.Guid fkKonZertSaison)
        {
            // Loads without an animal-type filter and without the ZBD lookup.
            GetDaten(fkLandwirt, fkKonZertSaison, 0, false);
        }

        /// <summary>
        /// Holt die Tiergruppen des Landwirtes zur Saison aus der Datenbank.
        /// </summary>
        /// <param name="fkLandwirt">FK des Landwirtes</param>
        /// <param name="fkKonZertSaison">FK der Saison</param>
        public void GetDaten(Guid fkLandwirt, Guid fkKonZertSaison, int fkTiergattung, bool zbd = false)
        {
            // When zbd is set, LoadZBDMetadaten swaps the animal-type lookup before the metadata
            // is merged into DsDaten, so the merge brings in the swapped version.
            DsDaten.EnforceConstraints = false;

            if (zbd)
                LoadZBDMetadaten();

            mergeMetadatenToDsDaten();

            // An empty season is replaced by the current season from the metadata before it is
            // used as a filter and as a default value.
            fkKonZertSaison = GetFkKonZertSaison(fkKonZertSaison);

            addDsTable(_Tiergruppe, _Tiergruppe, false, fkLandwirt.ToString(), fkKonZertSaison.ToString());
            // The default values make every new group row added to this table belong to the loaded
            // farmer and season without the caller setting them.
            DsDaten.Tables[_Tiergruppe].Columns["FK_Landwirt"].DefaultValue = fkLandwirt;
            DsDaten.Tables[_Tiergruppe].Columns["FK_KonZertSaison"].DefaultValue = fkKonZertSaison;

            // The quick-entry table is loaded with the additional animal-type argument; new rows
            // start without an exit date.
            addDsTable(_TiergruppeSchnelleingabe, _TiergruppeSchnelleingabe, true, fkLandwirt.ToString(), fkKonZertSaison.ToString(), fkTiergattung.ToString());
            DsDaten.Tables[_TiergruppeSchnelleingabe].Columns["AbgangAm"].DefaultValue = DBNull.Value;

            // Der EnforceConstraints muss als letztes kommen, sonst gibt
            // es Fehlermeldungen wegen den Constraints
            DsDaten.EnforceConstraints = true;

            // The filter applies only to DefaultView, so bound views hide rows without a ZBDCode
            // while the table itself still contains them.
            if (zbd)
                DsDaten.Tables[_TiergruppeSchnelleingabe].DefaultView.RowFilter = "ZBDCode is not null";


        }

        /// <summary>
        /// A call with two Guids and one int binds to this overload and not to the fkTiergattung
        /// one, because that one would also need its zbd default filled in. This overload passes
        /// the season through unchanged, so Guid.Empty is not replaced by the current season.
        /// </summary>
        public void GetDaten(Guid fkLandwirt, Guid fkKonZertSaison, int alternativCode = 0)
        {
            DsDaten.EnforceConstraints = false;

            // Any nonzero code sets the flag, but the metadata swap and the view filters below run
            // only for codes greater than zero; with -1 the flag is true and nothing else changes.
            useAlternativeCode = alternativCode == 0 ? false : true;

            if (alternativCode > 0)
                LoadAlternativCodeMetadaten(alternativCode);

            // All animals are loaded into hilAlleTiere, with the code and the text "False" as
            // arguments.
            addDsTable("AlleTiere", "hilAlleTiere", false, alternativCode.ToString(), false.ToString());

            addDsTable(_Tiergruppe, _Tiergruppe, false, fkLandwirt.ToString(), fkKonZertSaison.ToString());
            DsDaten.Tables[_Tiergruppe].Columns["FK_Landwirt"].DefaultValue = fkLandwirt;
            DsDaten.Tables[_Tiergruppe].Columns["FK_KonZertSaison"].DefaultValue = fkKonZertSaison;

            // The animal-type argument is fixed to "0" here, and the alternative code is passed as
            // an extra argument.
            addDsTable(_TiergruppeSchnelleingabe, _TiergruppeSchnelleingabe, true, fkLandwirt.ToString(), fkKonZertSaison.ToString(), "0", alternativCode.ToString());
            DsDaten.Tables[_TiergruppeSchnelleingabe].Columns["AbgangAm"].DefaultValue = DBNull.Value;

            DsDaten.EnforceConstraints = true;

            // Both views then show only rows that carry an alternative code; the tables themselves
            // keep all their rows.
            if (alternativCode > 0)
            {
                DsDaten.Tables["hilAlleTiere"].DefaultView.RowFilter = "alternativCode is not null";
                DsDaten.Tables[_TiergruppeSchnelleingabe].DefaultView.RowFilter = "alternativCode is not null";
            }

        }

        /// <summary>
        /// Replaces the animal-type and animal lookups in the metadata with versions for the given
        /// code, then merges the metadata into Daten.
        /// </summary>
        private void LoadAlternativCodeMetadaten(int code)
        {
            // The old table must be removed first, because DataTableCollection.Add throws when a
            // table with the same name already exists.
            if (DsMetaDaten.Tables.Contains("hilTierGattung"))
            {
                DsMetaDaten.Tables.Remove("hilTierGattung");
            }

            var dtTierGat = getDataAccessObject("alternativCodeTierGattung").GetDaten(code.ToString());
            dtTierGat.TableName = "hilTierGattung";
            DsMetaDaten.Tables.Add(dtTierGat);

            if (DsMetaDaten.Tables.Contains("hilTiere"))
            {
                DsMetaDaten.Tables.Remove("hilTiere");
            }

            var dtTiere = getDataAccessObject("alternativCodeAlleTiere").GetDaten(code.ToString());
            dtTiere.TableName = "hilTiere";
            DsMetaDaten.Tables.Add(dtTiere);

            base.Daten.Merge(DsMetaDaten);
        }

        /// <summary>
        /// The swap happens only for lookup tables that are already present in the metadata. The
        /// merge and the hilTiere view filter run in every case, so hilTiere must exist in Daten
        /// after the merge.
        /// </summary>
        public void LoadZBDMetadaten()
        {
            foreach (var table in new[] { "TierGattung" })
            {
                var tableName = $"hil{table}";

                if (DsMetaDaten.Tables.Contains(tableName))
                {
                    DsMetaDaten.Tables.Remove(tableName);
                    DsMetaDaten.Tables.Add(getDataAccessObject($"ZBD{table}").GetDaten());
                    // InsertRowForNothingSelected is applied to the table found under the name
                    // ZBDTierGattung in the metadata.
                    if (table == "TierGattung") InsertRowForNothingSelected(DsMetaDaten.Tables["ZBDTierGattung"]);
                }
            }

            base.Daten.Merge(DsMetaDaten);

            base.Daten.Tables["hilTiere"].DefaultView.RowFilter = "ZBDCode is not null";
        }

        /// <summary>
        /// A given season is returned unchanged. For Guid.Empty, the first season with Aktuell=1
        /// supplies its first column; if no season is marked, Guid.Empty is returned.
        /// </summary>
        public Guid GetFkKonZertSaison(Guid fkKonZertSaison)
        { 
            // FK der Saison ermitteln 
            // Wenn Saisons=NULL dann hole aktuelle Saison
            if (fkKonZertSaison == System.Guid.Empty)
            {
                DataRow[] drSelSaison = this.DsMetaDaten.Tables["hilKonZertSaison"].Select("Aktuell=1");

                if (drSelSaison.Length != 0)
                    fkKonZertSaison = drSelSaison[0].Field<Guid>(0);
            }

            return fkKonZertSaison;
        }

        #region TierstammDetails

        /// <summary>
        /// Holds the per-group yearly values for one animal stock; each _Korr field is the same
        /// value reduced by the alpine-pasture days.
        /// </summary>
        public struct TierstammDetails
        {
            public string FK_Tierstamm;
            public double FaktorGVE;
            public double FaktorDGVE;
            public double NGesamt_Jahr;
            public double NGesamt_Jahr_Korr;
            public double TS_Jahr;
            public double TS_Jahr_Korr;
            public double GVE_Jahr;
            public double GVE_Jahr_Korr;
            public double DGVE_Jahr;
            public double DGVE_Jahr_Korr;
            public string PK_GVE;
            public int? FK_Tiergattung;
            public int? FK_StandardEinheit;
            public string StandardEinheit;
        }

        /// <summary>
        /// Only the first row returned by Get_TiergruppeTsGveDGve is used. If no row comes back,
        /// the struct keeps its default zeros and nulls and the quick-entry rows are left
        /// unchanged. pkTiergruppe selects which quick-entry rows receive the values.
        /// </summary>
        public Tiere.TierstammDetails getTierstammDetails(Guid pkTiergruppe, Guid fkLandwirt, Guid fkKonZertSaison, Guid fkTierstamm, Guid fkGveFaktor, double anzahlTiere,double tiereTageAlmGes=0)
        {
            TierstammDetails ret=new TierstammDetails();

            IDataAccessLayerBase.IDataAccessObject doa = getDataAccessObject("Get_TiergruppeTsGveDGve");

            DataTable dtValues = doa.GetDaten(fkTierstamm.ToString(), fkLandwirt.ToString(), fkGveFaktor.ToString());
            
            if (dtValues.Rows.Count > 0)
            {  
                //FaktorGVE, 
                //FaktorDGVE, 
                //NGesamt_Jahr, 
                //TS_Jahr, 
                //FK_Tierstamm, 
                //PK_GVE

                double tsJahr = Convert.ToDouble(dtValues.Rows[0]["TS_Jahr"]);
                double nGesamt_Jahr = Convert.ToDouble(dtValues.Rows[0]["NGesamt_Jahr"]);
                    
                ret.FaktorGVE=Convert.ToDouble(dtValues.Rows[0]["FaktorGVE"]);
                ret.FaktorDGVE = Convert.ToDouble(dtValues.Rows[0]["FaktorDGVE"]);
                

                // Each yearly value is the number of animals times the per-animal factor, rounded
                // to four decimals; 10 animals with FaktorGVE 0.8 give GVE_Jahr 8.
                ret.NGesamt_Jahr = Math.Round(anzahlTiere * nGesamt_Jahr,4); 
                ret.TS_Jahr = Math.Round(anzahlTiere * tsJahr,4);
                ret.GVE_Jahr=Math.Round(anzahlTiere * ret.FaktorGVE, 4);
                ret.DGVE_Jahr=Math.Round(anzahlTiere * ret.FaktorDGVE, 4);

                // Korrektur für Almtage
                ret.NGesamt_Jahr_Korr = Math.Round(anzahlTiere * nGesamt_Jahr - (tiereTageAlmGes * nGesamt_Jahr / 365), 4);
                // The corrected value subtracts the share of pasture days in a 365-day year; with
                // 10 animals, FaktorGVE 0.8 and 730 pasture days, GVE_Jahr_Korr is 8 - 730 * 0.8 /
                // 365 = 6.4.
                ret.TS_Jahr_Korr = Math.Round(anzahlTiere * tsJahr - (tiereTageAlmGes * tsJahr) / 365,4);
                ret.GVE_Jahr_Korr = Math.Round(anzahlTiere * ret.FaktorGVE - ((tiereTageAlmGes * ret.FaktorGVE) / 365),4);
                ret.DGVE_Jahr_Korr = Math.Round(anzahlTiere * ret.FaktorDGVE - ((tiereTageAlmGes * ret.FaktorDGVE) / 365),4);

                ret.PK_GVE = dtValues.Rows[0]["PK_GVE"].ToString();
                ret.FK_Tiergattung = dtValues.Rows[0].FieldI<int?>("FK_Tiergattung");
                ret.FK_StandardEinheit = dtValues.Rows[0].FieldI<int?>("FK_StandardEinheit");
                ret.StandardEinheit = dtValues.Rows[0].FieldI<string>("StandardEinheit","");
                ret.FK_Tierstamm = fkTierstamm.ToString();

                // Writing into the quick-entry rows is a side effect of the call; callers also
                // receive the same values in the returned struct.
                updateTiergruppeSchnelleingabeWithTierstammdaten(pkTiergruppe.ToString(), ret);
            }
            
            return ret;
        }
        #endregion
        #region Tiergruppe Update



        /// <summary>
        /// Copies the eight yearly values and the two nullable keys into every quick-entry row of
        /// the group, writing DBNull where a key has no value. The factors, PK_GVE, FK_Tierstamm
        /// and StandardEinheit are not written.
        /// </summary>
        private void updateTiergruppeSchnelleingabeWithTierstammdaten(string pk_Tiergruppe, TierstammDetails tierstammDetails)
        {

            DataTable dt = DsDaten.Tables[_TiergruppeSchnelleingabe];
            DataRow[] rows = dt.Select("PK_Tiergruppe = '" + pk_Tiergruppe + "'");

            foreach (DataRow r in rows)
            {
                r["NGesamt_Jahr"] = tierstammDetails.NGesamt_Jahr;
                r["NGesamt_Jahr_Korr"] = tierstammDetails.NGesamt_Jahr_Korr;
                r["TS_Jahr"] = tierstammDetails.TS_Jahr;
                r["TS_Jahr_Korr"] = tierstammDetails.TS_Jahr_Korr;
                r["GVE_Jahr"] = tierstammDetails.GVE_Jahr;
                r["GVE_Jahr_Korr"] = tierstammDetails.GVE_Jahr_Korr;
                r["DGVE_Jahr"] = tierstammDetails.DGVE_Jahr;
                r["DGVE_Jahr_Korr"] = tierstammDetails.DGVE_Jahr_Korr;
                if (!tierstammDetails.FK_StandardEinheit.HasValue)
                    r["FK_StandardEinheit"] = DBNull.Value;
                else
                    r["FK_StandardEinheit"] = tierstammDetails.FK_StandardEinheit;
                if (!tierstammDetails.FK_Tiergattung.HasValue)
                    r["FK_Tiergattung"] = DBNull.Value;
                else
                    r["FK_Tiergattung"] = tierstammDetails.FK_Tiergattung;
            }
            
        }

    

        /// <summary>
        /// Maps one quick-entry row onto a Tiergruppe row, which involves several column renames
        /// such as NGesamt_Jahr to NGesamt. When addNewRow is false, drTG must be a non-null row to
        /// update; when it is true, a new row is created with the quick-entry key.
        /// </summary>
        public void updateTiergruppe(Guid fk_Landwirt,
                                    Guid fk_KonZertSaison,
                                    DataRow drTGS,
                                    DataRow drTG = null,
                                    bool addNewRow = false)
        {

            if (addNewRow)
            {
                drTG = DsDaten.Tables[_Tiergruppe].NewRow();
                drTG["PK_Tiergruppe"] = drTGS["PK_Tiergruppe"];
            }

            drTG["Del"] = 0;
            drTG["FK_Tier"] = drTGS["FK_Tier"];
            drTG["Anzahl"] = drTGS["Anzahl"];
            drTG["NGesamt"] = drTGS["NGesamt_Jahr"];
            drTG["NGesamtKorr"] = drTGS["NGesamt_Jahr_Korr"];
            drTG["FutterbedarfInDtTS"] = drTGS["TS_Jahr"];
            drTG["FutterbedarfInDtTsKorr"] = drTGS["TS_Jahr_Korr"];
            drTG["GVE"] = drTGS["GVE_Jahr"];
            drTG["GVEKorr"] = drTGS["GVE_Jahr_Korr"];
            drTG["DGVE"] = drTGS["DGVE_Jahr"];
            drTG["DGVEKorr"] = drTGS["DGVE_Jahr_Korr"];
            // DBNull.ToString() returns an empty string, so both empty text and DBNull in the
            // source are stored as DBNull.
            if(string.IsNullOrEmpty(drTGS["Anmerkung"].ToString()))
                drTG["Anmerkung"] = DBNull.Value;
            else
                drTG["Anmerkung"] = drTGS["Anmerkung"];
            if (string.IsNullOrEmpty(drTGS["Anmerkung1"].ToString()))
                drTG["Anmerkung1"] = DBNull.Value;
            else
                drTG["Anmerkung1"] = drTGS["Anmerkung1"];
            if (string.IsNullOrEmpty(drTGS["TextFeld1"].ToString()))
                drTG["TextFeld1"] = DBNull.Value;
            else
                drTG["TextFeld1"] = drTGS["TextFeld1"];
            // A missing entry date defaults to today's date instead of staying empty.
            if (string.IsNullOrEmpty(drTGS["ZugangAm"].ToString()))
                drTG["ZugangAm"] = DateTime.Today;
            else
                drTG["ZugangAm"] = drTGS["ZugangAm"];
            if (string.IsNullOrEmpty(drTGS["AbgangAm"].ToString()))
                drTG["AbgangAm"] = DBNull.Value;
            else
                drTG["AbgangAm"] = drTGS["AbgangAm"];

            if (string.IsNullOrEmpty(drTGS["Einstallung"].ToString()))
                drTG["Einstallung"] = DBNull.Value;
            else
                drTG["Einstallung"] = drTGS["Einstallung"];
            if (string.IsNullOrEmpty(drTGS["Ausstallung"].ToString()))
                drTG["Ausstallung"] = DBNull.Value;
            else
                drTG["Ausstallung"] = drTGS["Ausstallung"];

            if (string.IsNullOrEmpty(drTGS["Stallbezeichnung"].ToString()))
                drTG["Stallbezeichnung"] = DBNull.Value;
            else
                drTG["Stallbezeichnung"] = drTGS["Stallbezeichnung"];

            if (string.IsNullOrEmpty(drTGS["StallNr"].ToString()))
                drTG["StallNr"] = DBNull.Value;
            else
                drTG["StallNr"] = drTGS["StallNr"];
            drTG["DeaktivateTiereZertToo"] = drTGS["DeaktivateTiereZertToo"];
            if (string.IsNullOrEmpty(drTGS["FK_GrundInaktiv"].ToString()) ||
                drTGS["FK_GrundInaktiv"] == DBNull.Value)
            {
                drTG["FK_GrundInaktiv"] = DBNull.Value;
            }
            else
            {
                drTG["FK_GrundInaktiv"] = drTGS["FK_GrundInaktiv"];
            }
         
            if (string.IsNullOrEmpty(drTGS["Ohrmarke"].ToString()))
                drTG["Ohrmarke"] = DBNull.Value;
            else
                drTG["Ohrmarke"] = drTGS["Ohrmarke"];
            drTG["Prognose"] = drTGS["Prognose"];
            drTG["PrognoseProz"] = drTGS["PrognoseProz"];
            drTG["FK_EinheitPrognose"] = drTGS["FK_EinheitPrognose"];
            drTG["Ertrag"] = drTGS["Ertrag"];
            drTG["Zertifiziert"] = drTGS["Zertifiziert"];
            drTG["FK_Konzertsaison"] = fk_KonZertSaison;
            drTG["FK_Landwirt"] = fk_Landwirt;
            // The GVE factor is copied, converted to a Guid, only when an ear tag is present and
            // the factor is not DBNull; otherwise it is cleared.
            if (string.IsNullOrEmpty(drTGS["Ohrmarke"].ToString())
                || drTGS["FK_GVEFaktor"] == DBNull.Value)
                drTG["FK_GVEFaktor"] = DBNull.Value;
            else
            {
                drTG["FK_GVEFaktor"] = new Guid(drTGS["FK_GVEFaktor"].ToString());
            }

            if (ApplicationSettings.IsWebApp)
            {
                // In the web application the FK_HaltungsSystem column is added if it is missing.
                // The three columns are then copied whenever CompareEx.IsNull reports the source
                // value as set, which overrides the earlier FK_GVEFaktor and AbgangAm results.
                if (!drTG.Table.Columns.Contains("FK_HaltungsSystem")) drTG.Table.Columns.Add(new DataColumn("FK_HaltungsSystem", typeof(Guid)));
                foreach (var s in new[] { "FK_GVEFaktor", "FK_HaltungsSystem", "AbgangAm" }) if (!CompareEx.IsNull(drTGS[s])) drTG[s] = drTGS[s];
            }

            // A new row is added only after all columns are filled, so the table checks its
            // constraints against the complete row.
            if (addNewRow)
                DsDaten.Tables[_Tiergruppe].Rows.Add(drTG);
        }

        public void updateTiergruppeSchnelleingabe2Tiergruppe(Guid pk_Kunde, Guid fk_Landwirt, Guid fk_KonZertSaison)
        {
            try
            {
                DataTable dtTiergruppen = DsDaten.Tables[_Tiergruppe];
                DataRow[] arrTGRows;
                bool bSetZertTriggerTiereSession = false;
                // Only added and modified quick-entry rows are processed; each one updates its
                // matching Tiergruppe rows, or a new group row is created when none matches.
                foreach (DataRow drTGS in DsDaten.Tables[_TiergruppeSchnelleingabe].Select("", "", DataViewRowState.Added | DataViewRowState.ModifiedCurrent))
                {
                    bool doInsert = false;
                    if (drTGS.RowState == DataRowState.Deleted)
                    {
                        continue;
                    }

                    // jetzt müssen wir die TG rauspicken und updaten.
                    arrTGRows = dtTiergruppen.Select("PK_Tiergruppe = '" + drTGS["PK_Tiergruppe"] + "'");
                    foreach (DataRow drTG_ in arrTGRows)
                    {
                        updateTiergruppe(fk_Landwirt, fk_KonZertSaison, drTGS, drTG_);
                        doInsert = true;
                    }

                    if (!doInsert)
                        updateTiergruppe(fk_Landwirt, fk_KonZertSaison, drTGS, null, true);
                }

                // jetzt noch deletes bearbeiten
                foreach (DataRow drTG in dtTiergruppen.Rows)
                {
                    // Rows.Find requires a primary key on the quick-entry table; any group whose
                    // first-column key is not found there is deleted.
                    DataRow drCheck2Del = this.Daten.Tables[_TiergruppeSchnelleingabe].Rows.Find(drTG.Field<Guid>(0));
                    if (drCheck2Del == null)
                        drTG.Delete();
                }

                bSetZertTriggerTiereSession = false;
                // The certification check reads the row states before Update runs, while they
                // still mark the pending additions, changes and deletions.
                if (dtTiergruppen.Select("Zertifiziert=true", "", DataViewRowState.Added | DataViewRowState.ModifiedCurrent).Length > 0)
                {
                    bSetZertTriggerTiereSession = true;
                }

                // Löschungen ebenfalls berücksichtigen
                if (dtTiergruppen.Select("", "", DataViewRowState.Deleted).Length > 0)
                {
                    bSetZertTriggerTiereSession = true;
                }

                // This saves only the Tiergruppe table; the quick-entry table reaches the database
                // solely through the rows copied above.
                Update();

                // muß nur ausgeführt werden, wenn wirklich was zert kennzeichnung geändert wurde
                if (bSetZertTriggerTiereSession)
                {
                    Zertifizierung zert = new Zertifizierung();

                    DateTime? dtTriggerTimeStamp = null;
                    
                    // The timestamp kept in the table's ExtendedProperties is passed in and then
                    // replaced by the returned value, so repeated saves on the same table chain
                    // one timestamp.
                    if (dtTiergruppen.ExtendedProperties["dateTimeZert"]!=null)
                        dtTriggerTimeStamp = (DateTime?)dtTiergruppen.ExtendedProperties["dateTimeZert"];

                    dtTriggerTimeStamp = zert.UpdateZertifizierungProdukte(fk_Person:null, fk_Kunde:pk_Kunde, fk_ZertAuftrag:null,
                                            fk_KonzertSaison:fk_KonZertSaison, timestampZert: dtTriggerTimeStamp, 
                                            fk_ZertObjektTypeKat:Zertifizierung.ZertObjektTypeKat.Tiere, fk_Kdl:null, fk_KZA:null, fk_ProduktFilter:null,
                                            nurAktive:true);
                    dtTiergruppen.ExtendedProperties["dateTimeZert"]=dtTriggerTimeStamp;

                    // The certification monitor is reorganised only when a customer key is given.
                    if (pk_Kunde != System.Guid.Empty)
                        SCMDenorm.ReorgCertMonitor(SCMDenormReorgArgs.ReorgTiere(pk_Kunde, Guid.Empty));

                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void Update()
        {
            try
            {
                // zweite Variante mit abgespeckter TableAdapter
                IDataAccessLayerBase.IDataAccessObject doaTiergruppe = getDataAccessObject(_Tiergruppe, true);

                DataTable dtTiergruppe = DsDaten.Tables[_Tiergruppe];
                // Only the Tiergruppe table is written, inside a transaction; on failure it is
                // rolled back and the exception is passed on.
                BeginnTran();

                doaTiergruppe.Update(dtTiergruppe);

                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }

        public void UpdateZbdCode()
        {
            // Only live quick-entry rows that have an animal stock and already carry a ZBDCode are
            // joined, on FK_Tierstamm, with the first column of hilTiere.
            var join = from drFkkse in Daten.Tables[_TiergruppeSchnelleingabe].AsEnumerable()
                                .Where(drFkkse => drFkkse.RowState != DataRowState.Deleted && drFkkse.RowState != DataRowState.Detached && drFkkse["FK_Tierstamm"] != DBNull.Value && drFkkse.Field<string>("ZBDCode") != null)
                       join drKultur in Daten.Tables["hilTiere"].AsEnumerable()
                           on drFkkse.Field<Guid>("FK_Tierstamm")
                           equals drKultur.Field<Guid>(0)
                       select new { drFkkse = drFkkse, code = drKultur.Field<string>("ZBDCode") }
                   ;

        // The code from hilTiere overwrites the row's code; rows without a code are left without
        // one.
        foreach (var x in join) x.drFkkse["ZBDCode"] = x.code;
        }

        /// <summary>
        /// Returns null until a GetDaten overload has created the quick-entry table.
        /// </summary>
        public DataTable DtTiergruppeSchnelleingabe
        {
            get
            {
                return DsDaten.Tables[_TiergruppeSchnelleingabe];
            }
        }
        #endregion
    }
}
