/*
 * Loads, edits and saves one import product transaction held in a DataSet. That DataSet holds a
 * single ImportProduct row plus tables for crop years, control body, importers, supply chain
 * persons, templates, communication entries and workflow actions. NewData builds a new row with
 * defaults that depend on the user's role, and GetData loads an existing row or copies it as a new
 * transaction. Both then fill the dependent tables in a fixed order, because the later loaders
 * read keys such as PK_ImportProduct, FK_PersonExporteur and FK_Produktstamm from the row already
 * in the table. Colour results from stored procedures are combined into one transaction colour by
 * UpdateTransactionStatus. The save methods each write through data access objects inside their
 * own database transaction, rolling back and rethrowing on any exception, while lookup data lives
 * in a static DataSet shared by all instances.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Midetec.Core;
using Midetec.Core.Data;
using BusinessLayerBase;
using IDataAccessLayerBase;
using IBusinessLayerBase.Authentication;
using Midetec.eCLib.ZertAuftrag;

namespace Midetec.eCLib.FenleVex.ImportProduct
{
    /// <summary>
    /// Transaktion vom Exporteur
    /// </summary>
    public class ImportProduct : eCDataLib
    {
        #region DataTable-names

        /// <summary>
        /// These names serve both as keys into DsDaten.Tables and as the names handed to FillDaten
        /// and getDataAccessObject, so one constant addresses both the in-memory table and its
        /// loader or saver.
        /// </summary>
        public const string _ImportProduct = "ImportProduct";
        public const string _ImportProductDenorm = "ImportProductDenorm";
        public const string DataTableNameYears = "ImportProductCropYear";
        public const string DataTableNameImporteur = "ImportProductImporteur";
        public const string DataTableNameKontrollstelle = "ImportProductKontrollstelle";
        /// <summary>
        /// The supply chains offered to the exporter (filled by LoadLieferkette); not the same
        /// table as DataTableNameLieferkettePersonen below, which holds the persons of the chosen
        /// chain.
        /// </summary>
        public const string DataTableNameLieferkette = "ImportProduct_CertMonitorUser";
        public const string DataTableNameLieferkettePersonen = "ImportProductCertMonitorUser";
        public const string _ImportProductWorkflowStep = "ImportProductWorkflowStep";
        public const string DataTableNameVerknuepfteAnsprechpersonImporteur = "ImportProduct_VerknuepfteAnsprechpersonImporteur";
        /// <summary>
        /// Only the risk factor methods at the end of the class read or write this table.
        /// </summary>
        private const string DataTableNameRiskFactorCheckStatus = "ImportProduct_RiskFactorManualCheckStatus";
        #endregion

        #region DataSet
        /// <summary>
        /// Static, so the lookup tables built by GetMetaDaten are shared by every ImportProduct
        /// instance; a later GetMetaDaten call replaces the set for all of them.
        /// </summary>
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta { get { return _dsMeta; } set { _dsMeta = value; } }
        /// <summary>
        /// Builds a fresh DataSet, assigns it to DsMeta first and then adds the lookup tables to
        /// it. UpdateExporteurStatus, UpdateTransactionStatus, CheckTimestampForSeasonIsValid and
        /// UpdateWFSchritt read from these tables later.
        /// </summary>
        public override void GetMetaDaten()
        {
            var ds = DsMeta = new DataSet();

            #region Stammdaten

            var daoEUC = getDataAccessObject("EinheitFaktorCmb");
            daoEUC.Sprache = Sprache;

            // Three GetDaten calls are merged into the first result, so one table carries all
            // three unit sets; DataTable.Merge matches rows by primary key when the table has one.
            var hilEinheiten = daoEUC.GetDaten("2");
            hilEinheiten.Merge(daoEUC.GetDaten("3"));
            hilEinheiten.Merge(daoEUC.GetDaten("4"));

            ds.Tables.Add(hilEinheiten);
            ds.Tables.Add(GetLaender("StLaender"));
            ds.Tables.Add(GetHilfsDaten("Farben", eCDataLib.StDeletedRow.Show));
            //Saison filtern auf CertificationDenorm=1
            DataTable hilSaison = GetKonZertSaison("KonZertSaison", true);
            // RowFilter only narrows DefaultView; Rows still holds every season.
            // CheckTimestampForSeasonIsValid iterates the view, so it only sees rows with
            // CertificationDenorm = 1.
            hilSaison.DefaultView.RowFilter = "CertificationDenorm = 1";
            ds.Tables.Add(hilSaison);
            var daoPS = getDataAccessObject("ImportProduct_Produktstamm");
            ds.Tables.Add(daoPS.GetDaten());

            // Steps of the import product workflow; UpdateWFSchritt looks up the step name here
            // with Rows.Find, which needs a primary key on this table.
            DataTable tblWfSchrittCmb = getDataAccessObject("WfSchrittCmb").GetDaten(Workflow.PK_ImportProduct_Workflow.ToString());
            ds.Tables.Add(tblWfSchrittCmb);




            #endregion
        }
        #endregion
        /// <summary>
        /// The user's role flags. Both constructors set it, and LoadLieferketteDetails reads
        /// IsImporteur from it, so it must not be null when data is loaded.
        /// </summary>
        public ImportProduktInfo IPInfo { get; private set; }

        public ImportProduct(ImportProduktInfo info) { IPInfo = info; }

        /// <summary>
        /// Wraps an already filled DataSet, for example one kept between requests, without
        /// reloading anything.
        /// </summary>
        public ImportProduct(DataSet ds, ImportProduktInfo info)
        {
            DsDaten = ds;
            IPInfo = info;
        }

        public DataTable DtCropYears { get { return DsDaten.Tables[ImportProduct.DataTableNameYears]; } }
        public DataTable WfSchrittCmb { get { return DsMetaDaten.Tables["WfSchrittCmb"]; } }
        public DataTable DtImportProduct { get { return DsDaten.Tables[ImportProduct._ImportProduct]; } }
        public DataTable DtImportProductProduktstamm { get { return DsMetaDaten.Tables["ImportProduct_Produktstamm"]; } }
        public DataTable DtImportLieferkettePersonen { get { return DsDaten.Tables[ImportProduct.DataTableNameLieferkettePersonen]; } }
        public DataTable DtImportLieferkette { get { return DsDaten.Tables[ImportProduct.DataTableNameLieferkette]; } }
        public DataTable DtImporteurAnsprechpersonen { get { return DsDaten.Tables[ImportProduct.DataTableNameVerknuepfteAnsprechpersonImporteur]; } }
        public DataTable DtWfAktionen { get { return DsDaten.Tables["WfAktionen"]; } }

        public DataTable DtImportProductWorkflowStep { get { return DsDaten.Tables[ImportProduct._ImportProductWorkflowStep]; } }

        /// <summary>
        /// Null unless the table holds exactly one row, so callers get null both for an empty table
        /// and for an unexpected multi-row result.
        /// </summary>
        public DataRow DrImportProduct { get { return DtImportProduct.Rows.Count == 1 ? DtImportProduct.Rows[0] : null; } }
        /// <summary>
        /// Read from the table on each access, so NewData and GetData can only use it after the
        /// transaction row is in the table.
        /// </summary>
        public Guid PK_ImportProduct { get { return base.Daten.Tables[_ImportProduct].FieldWithCheck<Guid>("PK_ImportProduct"); } }
        public Guid PK_KonZertSammelauftrag { get { return base.Daten.Tables[_ImportProduct].FieldWithCheck<Guid>("FK_KZA"); } }
        /// <summary>
        /// Falls back to Guid.Empty when DrImportProduct is null, i.e. when the table does not hold
        /// exactly one row.
        /// </summary>
        public Guid FK_ImportProductCropYear { get { return DrImportProduct != null ? DrImportProduct.FieldI<Guid>("FK_ImportProductCropYear") : Guid.Empty; } }
        /// <summary>
        /// This and the workflow flags below are copied from the row by GetData for existing
        /// transactions only; after NewData or a template copy they keep their previous or default
        /// values.
        /// </summary>
        public Guid FK_WfSchritt { get; private set; }
        public Guid FK_Workflowinstanz { get; private set; }

        public bool WorkflowImporteur { get; private set; }
        public bool WorkflowLock { get; private set; }
        public bool Unlocked { get; private set; }
        public bool Abgeschlossen { get; private set; }
        public bool AllowUndo { get; private set; }

        /// <summary>
        /// True when ImportProductTemplate.GetDaten, run with this DsDaten in NewData and GetData,
        /// found at least one template row.
        /// </summary>
        public bool IsTemplate { get { return base.Daten.Tables["ImportProductTemplate"].Rows.Count > 0; } }

        public bool QuickEntry { get { return base.Daten.Tables[_ImportProduct].FieldWithCheck<bool>("QuickEntry"); } }




        #region Load Data

        /// <summary>
        /// Die Daten für eine neue Anmeldung erfassen.
        /// </summary>
        /// <param name="pkPerson"></param>
        /// <param name="ip"></param>
        /// <param name="fkExporteurNewTransaction"></param>
        /// <returns></returns>
        public Guid NewData(Guid pkPerson, ImportProduktInfo ip, Guid fkExporteurNewTransaction = new Guid())
        {
            // The key is fixed before any loading, written into the new row and returned to the
            // caller.
            Guid key = GuidEx.NewCombGuid();

            // Filtering on Guid.Empty loads the table before any row for the new key exists; the
            // new row is then built from its columns with NewRow.
            FillDaten(ImportProduct._ImportProduct, new string[1] { Guid.Empty.ToString() }, SearchMethod.ExternFilter);

            //Ermitteln des aktuellen CropYear
            FillDaten(DataTableNameYears, new string[1] { Guid.Empty.ToString() }, SearchMethod.ExternFilter);
            // The first returned row is taken as the current crop year; if the filter returns no
            // rows, Rows[0] throws IndexOutOfRangeException.
            DataRow drCropYear = Daten.Tables[DataTableNameYears].Rows[0];
            var fk_ImportProductCropYear = drCropYear.FieldI<Guid>("PK_ImportProductCropYear");

            ////Daten für ImportProduct

            DataTable dtImportProduct = Daten.Tables[(ImportProduct._ImportProduct)];
            DataRow dr = dtImportProduct.NewRow();

            dr["PK_ImportProduct"] = key;

            Guid fk = Guid.Empty;
            Guid fk_Kontrollstelle = Guid.Empty;
            //QuickEntry oder normal

            #region Default value

            if (ip.IsExporteur)
            {
                fk = ip.PK_PersonExporteur;
                // Argument positions are exporter, control body key, control body person and crop
                // year. Exporters search by their own key, control bodies by their person key, and
                // import admins by both.
                LoadKontrollstelle(fk, Guid.Empty, Guid.Empty, fk_ImportProductCropYear);
                fk_Kontrollstelle = base.Daten.Tables[DataTableNameKontrollstelle].FieldWithCheck<Guid>("PK_Kontrollstelle");
                dr.SetFieldI("CreatedByCB", false);
                dr.SetFieldI("QuickEntry", false);
            }
            else if (ip.IsKontrollstelle)
            {
                fk = fkExporteurNewTransaction;
                LoadKontrollstelle(Guid.Empty, Guid.Empty, ip.PK_PersonKontrollstelle, fk_ImportProductCropYear);
                fk_Kontrollstelle = base.Daten.Tables[DataTableNameKontrollstelle].FieldWithCheck<Guid>("PK_Kontrollstelle");
                dr.SetFieldI("CreatedByCB", true);
                dr.SetFieldI("QuickEntry", false);
            }
            else if (ip.IsImportAdmin)
            {
                fk = fkExporteurNewTransaction;
                LoadKontrollstelle(fk, Guid.Empty, ip.PK_PersonKontrollstelle, fk_ImportProductCropYear);
                fk_Kontrollstelle = base.Daten.Tables[DataTableNameKontrollstelle].FieldWithCheck<Guid>("PK_Kontrollstelle");
                dr.SetFieldI("CreatedByCB", false);
                dr.SetFieldI("QuickEntry", true);
            }

            // Same name and anonymity lookup as GetData. ExporteurIsAnonym records whether the
            // exporter belongs to the Import_anonymisierteSCM group.
            PersonUtility _persUtil = new PersonUtility(fk);
            dr["FK_PersonExporteur"] = fk;
            dr.SetFieldI("PersonNameExporteur", _persUtil.Name);
            GruppeZuPerson gruppeZuPerson = new GruppeZuPerson();
            gruppeZuPerson.GetDaten(fk);
            dr.SetFieldI("ExporteurIsAnonym", gruppeZuPerson.HasGruppe(SystemGruppenEnum.Import_anonymisierteSCM));

            dr["FK_Kontrollstelle"] = fk_Kontrollstelle;
            dr.SetFieldI("PersonNameKontrollstelle", base.Daten.Tables[DataTableNameKontrollstelle].FieldWithCheck<string>("Name"));

            //Default values
            LoadImporteure(dr.FieldI<Guid>("FK_PersonExporteur"));
            // An importer is only preselected when the exporter has exactly one; with none or
            // several the field is left for the user.
            if (Daten.Tables[DataTableNameImporteur].Rows.Count == 1)
            {
                dr.SetFieldI("FK_PersonImporteur", Daten.Tables[DataTableNameImporteur].FieldWithCheck<Guid>("PK_Person"));
            }
            // The chained assignment stores one DateTime.Now value, including the time of day, in
            // both Timestamp and BookingDate.
            dr["Timestamp"] = dr["BookingDate"] = DateTime.Now;
            dr["MultiCropYears"] = dr["DirectExporter"] = false;
            dr["FK_ImportProductCropYear"] = fk_ImportProductCropYear;
            dr["FK_QuantityUnit"] = System.DBNull.Value;


            #endregion

            dr["WorkflowLock"] = false;

            dr["Abgeschlossen"] = false;

            dr["AllowUndo"] = false;


            // The row must be in the table before the loaders below run, because
            // LoadLieferketteDetails, LoadVerknuepfteAnsprechpersonImporteur and the template
            // lookup read PK_ImportProduct and FK_Produktstamm from the table.
            dtImportProduct.Rows.Add(dr);

            LoadLieferkette(fk, Guid.Empty);

            //Default value für FK_CertMonitorUser
            if (Daten.Tables[DataTableNameLieferkette].Rows.Count == 1)
            {
                var fk_CertMonitorUser = Daten.Tables[DataTableNameLieferkette].FieldWithCheck<Guid>("PK_CertMonitorUser");
                dtImportProduct.Rows[0].SetFieldI("FK_CertMonitorUser", fk_CertMonitorUser);
                LoadLieferketteDetails(fk_CertMonitorUser, PK_ImportProduct, true);
            }
            else
            {
                LoadLieferketteDetails(Guid.Empty, PK_ImportProduct, true);
            }

            //Verknüpfte Ansprechperson bei Importeur
            LoadVerknuepfteAnsprechpersonImporteur(Guid.Empty);

            //Template
            var impTpl = new ImportProductTemplate(DsDaten);
            // The ticket's PK_User is parsed with new Guid(string), which throws FormatException
            // if the text is not a valid GUID.
            impTpl.GetDaten(new Guid(((IUserLight)BusinessBaseObject.Ticket.User).PK_User), PK_ImportProduct, Guid.Empty, Guid.Empty, Guid.Empty);

            FillKommunikationData();
            // FK_WfSchritt and FK_Workflowinstanz are still at their defaults here, so
            // communication and workflow actions are loaded for a transaction without a workflow
            // instance.
            LoadWFAktionen(Guid.Empty, Guid.Empty);

            return key;
        }

        /// <summary>
        /// Changes only the in-memory row and the flags; nothing is stored until a save method
        /// runs. Unlocked stays true until WfInstanzJump completes its update.
        /// </summary>
        public void UnlockWorkflow()
        {
            var dt = DtImportProduct;
            if (dt.Rows.Count > 0)
            {
                Unlocked = true;
                dt.Rows[0]["WorkflowLock"] = (WorkflowLock = false);
                dt.Rows[0]["Abgeschlossen"] = Abgeschlossen = false;
            }
        }

        /// <summary>
        /// Rows.Find needs a primary key on the template table and returns null when the template
        /// key is not found. The copy is loaded with readOnly false, so its chain details load in
        /// editing mode unless WorkflowLock is already set on this instance.
        /// </summary>
        public Guid NewFromTemplate(Guid pkImportProductTemplate, Guid pkPerson, ImportProduktInfo ip)
        {
            ImportProductTemplate tpl = new ImportProductTemplate();
            tpl.GetDaten(Guid.Empty, Guid.Empty, pkImportProductTemplate, Guid.Empty, Guid.Empty);
            DataRow drTemplate = tpl.DtImportProductTemplate.Rows.Find(pkImportProductTemplate);
            Guid fkImportProduct = drTemplate.FieldI<Guid>("FK_ImportProduct");
            // The template's own transaction is loaded in copy mode. It receives a new key and is
            // marked Added, so saving inserts a copy and the template itself is left unchanged.
            // The key returned is the new copy's key.
            GetData(fkImportProduct, ip, true, false);

            return PK_ImportProduct;
        }

        /// <summary>
        /// The four filter values must stay in this order; callers pass Guid.Empty for the criteria
        /// their role does not use.
        /// </summary>
        private void LoadKontrollstelle(Guid pkExporteur, Guid pkKontrollstelle, Guid fkPersonKontrollstelle, Guid fkImportProductCropYear)
        {
            FillDaten(DataTableNameKontrollstelle, new string[] { pkExporteur.ToString(), pkKontrollstelle.ToString(), fkPersonKontrollstelle.ToString(), fkImportProductCropYear.ToString()}, SearchMethod.ExternFilter);
        }

        /// <summary>
        /// Passing Guid.Empty as product (as NewData does) loads the chains for the exporter before
        /// a product is chosen.
        /// </summary>
        private void LoadLieferkette(Guid pkExporteur, Guid fkProduktstamm)
        {
            FillDaten(DataTableNameLieferkette, new string[2] { pkExporteur.ToString(), fkProduktstamm.ToString() }, SearchMethod.ExternFilter);
        }

        public void LoadVerknuepfteAnsprechpersonImporteur(Guid pkImporteur)
        {
            FillDaten(DataTableNameVerknuepfteAnsprechpersonImporteur, new string[] { pkImporteur.ToString(), PK_ImportProduct.ToString() }, SearchMethod.ExternFilter);
        }

        /// <summary>
        /// Recomputes colour and status of one supply chain person row after it changed, then
        /// updates the transaction colour. Nothing happens while no product is chosen. Rows.Find
        /// returns null when rowPK is not in the table.
        /// </summary>
        public void LoadLieferketteDetailsOneRow(Guid rowPK)
        {
            DataTable dt = Daten.Tables[_ImportProduct];
            var fkProduktstamm = dt.FieldWithCheck<Guid>("FK_Produktstamm");
            if (fkProduktstamm != Guid.Empty)
            {
                DataTable dtLKale = DsDaten.Tables[DataTableNameLieferkettePersonen];
                DataRow drLKale = dtLKale.Rows.Find(rowPK);
                Guid fkPerson = drLKale.FieldI<Guid>("FK_Person");
                Guid fkKonZertSaison = drLKale.FieldI<Guid>("FK_KonzertSaison");
                ProzedurParameterCollection _procPara = new ProzedurParameterCollection();
                _procPara.Add("@FK_Person", fkPerson);
                _procPara.Add("@FK_KonzertSaison", fkKonZertSaison);
                _procPara.Add("@FK_Produktstamm", fkProduktstamm);
                _procPara.Add("@Sprache", eCLib.User.SpracheUI);

                DataTable colorResults = ExecuteProcedur("eCert_ImportProductCertMonitorUserUpdateRow@Sel", _procPara);

                // The four columns are copied only when the procedure returns exactly one row;
                // otherwise the row keeps its old colour, but the transaction colour is still
                // recalculated.
                if (colorResults.Rows.Count == 1)
                {
                    drLKale["FK_Colour"] = colorResults.Rows[0]["FK_Colour"];
                    drLKale["SetColorOnEbene"] = colorResults.Rows[0]["SetColorOnEbene"];
                    drLKale["StatusName"] = colorResults.Rows[0]["StatusName"];
                    drLKale["ColourReihung"] = colorResults.Rows[0]["ColourReihung"];
                }

                UpdateTransactionStatus();
            }
        }

        /// <summary>
        /// True only when a transaction row exists and its FK_Kontrollstelle is set; a missing
        /// table, an empty table or Guid.Empty all give false.
        /// </summary>
        public bool IsKontrollstelleAvailable()
        {
            if (this.DtImportProduct == null) return false;
            if (this.DtImportProduct.Rows.Count == 0) return false;
            var fkKontrollstelle = DtImportProduct.FieldWithCheck<Guid>("FK_Kontrollstelle");
            if (fkKontrollstelle == Guid.Empty) return false;
            return true;
        }

        /// <summary>
        /// Asks a stored procedure for the exporter's colour over the booking period and writes it
        /// into the transaction row. Closed transactions and rows without BookingDate are left
        /// untouched. A null BookingDateTo is passed on as it is.
        /// </summary>
        public void UpdateExporteurStatus()
        {
            // If Status fixed don't update!
            if (Abgeschlossen) return;

            var drT = DtImportProduct.Rows[0];
            
            var pkT = drT.FieldI<Guid>("PK_ImportProduct");
            var pkP = drT.FieldI<Guid>("FK_Produktstamm");
            var pkE = drT.FieldI<Guid>("FK_PersonExporteur");
            var dtFrom = drT.FieldNullable<DateTime>("BookingDate");
            var dtTo = drT.FieldNullable<DateTime>("BookingDateTo");

            if (!dtFrom.HasValue)
                return;

            ProzedurParameterCollection _procPara = new ProzedurParameterCollection();
            _procPara.Add("@PK_ImportProduct", pkT);
            _procPara.Add("@FK_Produktstamm", pkP);
            _procPara.Add("@FK_Person", pkE);
            _procPara.Add("@BookingDateFrom", dtFrom);
            _procPara.Add("@BookingDateTo", dtTo);

            var colorResults = ExecuteProcedur("eCert_ImportProductExporteurStatus@Sel", _procPara);
            if (colorResults.Rows.Count == 1)
            {
                var fk_Colour = colorResults.Rows[0].FieldI<int>("FK_Colour");
                drT["FK_ColourExporteur"] = fk_Colour;
                // A colour key of 0 or below stores the key but leaves the colour name unchanged,
                // since no lookup row is read for it.
                if (fk_Colour > 0)
                    drT["ColourExporteur"] = DsMeta.Tables["hilFarben"].Rows.Find(fk_Colour).FieldI<string>("Bezeichnung");
                drT["ColourExporteurReihung"] = colorResults.Rows[0]["Reihung"];
                drT["ColourExporteurCode"] = colorResults.Rows[0]["Code"];
            }

            // Runs even when the procedure did not return exactly one row, so the transaction
            // colour is rebuilt from whatever exporter colour the row currently holds.
            UpdateTransactionStatus();
        }

        public void UpdateTransactionStatus()
        {

            // Picks the active supply chain person with the highest ColourReihung; Take(1) yields
            // an empty array when no person is active.
            var colorAr = DsDaten.Tables[DataTableNameLieferkettePersonen].AsEnumerable()
            .Where(r => r.FieldI<bool>("Active"))
            .OrderByDescending(r => r["ColourReihung"]) // DataRow zum int konvertieren ist nicht Möglich
            .Select(r => new { color = r.FieldI<int>("FK_Colour"), reihung = r.FieldI<int>("ColourReihung") })
            .Take(1).ToArray();

            var drTransaction = DtImportProduct.Rows[0];
            var directExporter = drTransaction.FieldI<bool>("DirectExporter");

            // The transaction colour takes whichever side has the higher ColourReihung, with ties
            // going to the supply chain. Example: person rank 2 against exporter rank 5 gives the
            // exporter colour; 5 against 5 gives the person colour. A direct exporter always uses
            // the exporter colour.
            if (directExporter)
            {
                drTransaction["FK_ColourTransaction"] = drTransaction.FieldI<int>("FK_ColourExporteur");
            }
            else if (colorAr.Length > 0)
            {
                if (colorAr[0].reihung < drTransaction.FieldI<int>("ColourExporteurReihung"))
                {
                    drTransaction["FK_ColourTransaction"] = drTransaction.FieldI<int>("FK_ColourExporteur");
                }
                else
                {
                    drTransaction["FK_ColourTransaction"] = colorAr[0].color;
                }
            }
            else
                DtImportProduct.Rows[0]["FK_ColourTransaction"] = 3107208;

            // The colour name is looked up only for keys above 0; Rows.Find on hilFarben needs a
            // primary key and returns null for an unknown key.
            int color = drTransaction.FieldI<int>("FK_ColourTransaction");
            if (color > 0)
                drTransaction["ColourTransaction"] = DsMeta.Tables["hilFarben"].Rows.Find(color).FieldI<string>("Bezeichnung");
        } 

        /// <summary>
        /// Loads the supply chain persons for the transaction. The season defaults to the current
        /// concert season and the date to today. Both are replaced by the crop year's
        /// FK_KonZertSaison and the row's BookingDate when a transaction row exists and those
        /// values are found.
        /// </summary>
        public void LoadLieferketteDetails(Guid fkCertMonitorUser, Guid fkImportProduct, bool editing)
        {
            Guid fkKSaison = KonzertSaisonInfo.AktuelleKonzertSaison.PK_KonzertSaison;
            DateTime timeStamp = DateTime.Today;
            DataTable dt = Daten.Tables[_ImportProduct];
            // Read before the row count check, so it is taken however many rows the table holds.
            var fkProduktstamm = dt.FieldWithCheck<Guid>("FK_Produktstamm");
            if (dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                if (dr["BookingDate"] != System.DBNull.Value)
                {
                    timeStamp = dr.Field<DateTime>("BookingDate");
                }
                DataTable dtProdYear = DtCropYears;
                DataRow drProdYear = dtProdYear.Rows.Find(dr["FK_ImportProductCropYear"]);
                if (drProdYear != null)
                {
                    fkKSaison = ConvertEx.GuidFromValue(drProdYear["FK_KonZertSaison"]);
                }
            }
            // Debug.Assert is compiled out of release builds; there a null IPInfo throws
            // NullReferenceException on the next line.
            System.Diagnostics.Debug.Assert(IPInfo != null, "Anonymisierte Lieferkette für Importeure, wenn Exporteur in spezieller Gruppe.");
            // Positional filter values: importer flag as "1"/"0", chain, transaction, product,
            // editing flag, season and date. The date goes as ToShortDateString, so its text
            // follows the current culture.
            FillDaten(DataTableNameLieferkettePersonen,
                new string[] { 
                    IPInfo.IsImporteur ? "1" : "0",
                    fkCertMonitorUser.ToString(),
                    fkImportProduct.ToString(),
                    fkProduktstamm.ToString(),
                    editing.ToBitStr(),
                    fkKSaison.ToString(),
                    timeStamp.ToShortDateString()
                },
                SearchMethod.ExternFilter);

            SetMod(Daten.Tables[DataTableNameLieferkettePersonen]);
        }

        /// <summary>
        /// Do BookingDateFrom and BookingDateTo are valid?
        /// </summary>
        /// <returns></returns>
        public bool BookingDateFromAndToIsValid()
        {
            DataRow dr = DtImportProduct.Rows[0];
            var from = dr.FieldI<DateTime>("BookingDate");
            var to = dr.FieldI<DateTime>("BookingDateTo");
            if (from == DateTime.MinValue) return false;
            if (to == DateTime.MinValue) return true;
            if (from > to) return false;
            return true;
        }

        /// <summary>
        /// True when BookingDate falls inside at least one season shown in the filtered view with
        /// CertificationDenorm set; the first match ends the loop.
        /// </summary>
        public bool CheckTimestampForSeasonIsValid()
        {
            DataRow dr = DtImportProduct.Rows[0];
            var timestamp = dr.FieldI<DateTime>("BookingDate");
            if (timestamp == DateTime.MinValue) return false; //Or no bookingDate as false
            var drsKonZert = DsMeta.Tables["hilKonZertSaison"].DefaultView;
            var fkKonZertSaison = Guid.Empty;
            foreach (DataRowView drv in drsKonZert)
            {
                DataRow drKonZert = drv.Row;
                var from = drKonZert.FieldI<DateTime>("Von");
                var to = drKonZert.FieldI<DateTime>("Bis");
                // Times are cut off from the season bounds, so the last day counts in full for a
                // BookingDate at any time of day. The Bis day is compared by date only.
                from = new DateTime(from.Year, from.Month, from.Day);
                to = new DateTime(to.Year, to.Month, to.Day);
                var ktCert = drKonZert.FieldI<bool>("CertificationDenorm");
                // The start is compared against the full timestamp. Example: a Von of 1 January
                // 08:00 is cut to 00:00, so a booking on 1 January at 07:00 is accepted.
                if (ktCert && from <= timestamp && to >= timestamp.Date)
                {
                    fkKonZertSaison = drKonZert.FieldI<Guid>("PK_KonZertSaison");
                    break;
                }
            }
            return fkKonZertSaison != Guid.Empty;
        }

        private void LoadImporteure(Guid pkExporteur)
        {
            FillDaten(DataTableNameImporteur, new string[] { pkExporteur.ToString() }, SearchMethod.ExternFilter);
        }

        /// <summary>
        /// Loads a transaction with its dependent tables. When isNewFromTemplate is set, it instead
        /// turns the loaded row into a new, unsaved transaction. The status procedure runs before
        /// the fill, so whatever it writes is part of the loaded data.
        /// </summary>
        public void GetData(Guid pkTransaction, ImportProduktInfo ip, bool isNewFromTemplate, bool readOnly)
        {
            ProzedurParameter _param = new ProzedurParameter("@FK_ImportProduct", pkTransaction);

            ExecuteProcedurNonQuery("eCert_ImportProductSCMStatus@Upd", _param);

            FillDaten(ImportProduct._ImportProduct, new string[1] { pkTransaction.ToString() }, SearchMethod.ExternFilter);

            //Ermitteln des aktuellen CropYear
            FillDaten(DataTableNameYears, new string[1] { Guid.Empty.ToString() }, SearchMethod.ExternFilter);


            DataTable dt = Daten.Tables[_ImportProduct];

            // Template copies get the same role flags as NewData, except that an exporter gets
            // both flags false explicitly.
            if (isNewFromTemplate) //set default values for template
            {
                bool createdByCB = false;
                bool quickEntry = false;
                #region Default Value

                if (ip.IsExporteur)
                {
                }
                else if (ip.IsKontrollstelle)
                {
                    createdByCB = true;
                }
                else if (ip.IsImportAdmin)
                {
                    quickEntry = true;
                }

                // Throws IndexOutOfRangeException if the template's transaction was not found.
                DataRow row = dt.Rows[0];
                row.SetFieldI("PK_ImportProduct", GuidEx.NewCombGuid());
                row.SetFieldI("BookingDate", DateTime.Today);
                row.SetFieldI("BookingDateTo", System.DBNull.Value);
                row.SetFieldI("TransactionID", System.DBNull.Value);
                row.SetFieldI("FK_WorkflowSchritt", System.DBNull.Value);
                row.SetFieldI("WorkflowSchritt", "---");
                row.SetFieldI("FK_Workflowinstanz", System.DBNull.Value);
                row.SetFieldI("FK_StAktionskategorie", System.DBNull.Value);
                row.SetFieldI("FK_KZA", System.DBNull.Value);
                row.SetFieldI("CreatedByCB", createdByCB);
                row.SetFieldI("QuickEntry", quickEntry);
                row.SetFieldI("Quantity", System.DBNull.Value);
                row.SetFieldI("ProductName", System.DBNull.Value);
                row.SetFieldI("Progress", 0);
                // AcceptChanges followed by SetAdded turns the loaded row, with its new key and
                // cleared fields, into a pending insert rather than an update of the source row.
                row.AcceptChanges();
                row.SetAdded();

                #endregion
            }
            else
            {
                // Only existing transactions copy their workflow state into the properties; in
                // template mode they keep their earlier values.
                if (dt.Rows.Count > 0)
                {
                    DataRow dr = dt.Rows[0];
                    FK_WfSchritt = ConvertEx.GuidFromValue(dr["FK_WorkflowSchritt"]);
                    FK_Workflowinstanz = ConvertEx.GuidFromValue(dr["FK_Workflowinstanz"]);
                    WorkflowImporteur = ConvertEx.ToType<bool>(dr["WorkflowImporteur"]);
                    WorkflowExporteur = ConvertEx.ToType<bool>(dr["WorkflowExporteur"]);
                    WorkflowFenleVex = ConvertEx.ToType<bool>(dr["WorkflowFenlevex"]);
                    WorkflowLock = ConvertEx.ToType<bool>(dr["WorkflowLock"]);
                    Abgeschlossen = ConvertEx.ToType<bool>(dr["Abgeschlossen"]);
                    AllowUndo = ConvertEx.ToType<bool>(dr["AllowUndo"]);
                }
            }

            //Template
            var impTpl = new ImportProductTemplate(DsDaten);
            impTpl.GetDaten(new Guid(((IUserLight)BusinessBaseObject.Ticket.User).PK_User), PK_ImportProduct, Guid.Empty, Guid.Empty, Guid.Empty);



            // Throws IndexOutOfRangeException when no transaction row was loaded.
            DataRow drTransaction = Daten.Tables[_ImportProduct].Rows[0];

            var fkP = drTransaction.FieldI<Guid>("FK_PersonExporteur");

            PersonUtility _persUtil = new PersonUtility(fkP);
            drTransaction.SetFieldI("PersonNameExporteur", _persUtil.Name);
            GruppeZuPerson gruppeZuPerson = new GruppeZuPerson();
            gruppeZuPerson.GetDaten(fkP);
            drTransaction.SetFieldI("ExporteurIsAnonym", gruppeZuPerson.HasGruppe(SystemGruppenEnum.Import_anonymisierteSCM));

            LoadImporteure(drTransaction.FieldI<Guid>("FK_PersonExporteur"));

            Guid fk_Produktstamm = Daten.Tables[_ImportProduct].FieldWithCheck<Guid>("FK_Produktstamm");
            Guid fk_CertMonitorUser = Daten.Tables[_ImportProduct].FieldWithCheck<Guid>("FK_CertMonitorUser");

            LoadLieferkette(fkP, fk_Produktstamm);

            // Chain details load in editing mode only when the caller did not ask for read-only
            // and the workflow is not locked.
            var editing = !readOnly && !WorkflowLock;
            // In template mode pkTransaction is still the source transaction's key, so the
            // source's chain persons are loaded. They are re-keyed below.
            LoadLieferketteDetails(fk_CertMonitorUser, pkTransaction, editing);

            if (isNewFromTemplate)
            {
                //Set NewGuids for all LKPs IP
                foreach (DataRow rowLK in Daten.Tables[DataTableNameLieferkettePersonen].Rows)
                {
                    // Each person row gets a new key and points to the new PK_ImportProduct, so
                    // saving inserts copies instead of moving the source rows.
                    rowLK.SetFieldI("PK_ImportProductCertMonitorUser", GuidEx.NewCombGuid());
                    rowLK.SetFieldI("FK_ImportProduct", PK_ImportProduct);
                }

                // AcceptChanges clears the row states after re-keying, before SetMod runs on the
                // table.
                Daten.Tables[DataTableNameLieferkettePersonen].AcceptChanges();
                SetMod(Daten.Tables[DataTableNameLieferkettePersonen]);
            }

            //Verknüpfte Ansprechperson bei Importeur
            LoadVerknuepfteAnsprechpersonImporteur(drTransaction.FieldI<Guid>("FK_PersonImporteur"));
            FillKommunikationData();
            LoadWFAktionen(FK_Workflowinstanz, PK_ImportProduct);
        }

        public bool WorkflowExporteur { get; set; }

        public bool WorkflowFenleVex { get; set; }

        #endregion

        /// <summary>
        /// Creates the communication helper once, on the shared DsDaten, and reloads its entries
        /// for the transaction and current workflow step. Each row gets a Mine flag that compares
        /// FK_User with the ticket's PK_Person as exact text.
        /// </summary>
        public void FillKommunikationData()
        {
            if (_kommunikation == null) _kommunikation = new Kommunikation() { DsDaten = DsDaten };
            _kommunikation.GetDaten(PK_ImportProduct, FK_WfSchritt);
            DataTable dt = _kommunikation.DtKommunikation;
            if (!dt.Columns.Contains("Mine")) dt.Columns.Add("Mine", typeof(bool));
            foreach (DataRow dr in dt.Rows)
            {
                if (dr["FK_User"] != System.DBNull.Value && dr["FK_User"].ToString() == BusinessBaseObject.Ticket.User.PK_Person) dr["Mine"] = true; else dr["Mine"] = false;
            }
            dt.DefaultView.Sort = "TimeStampAnl Asc";
            // AcceptChanges resets row states after Mine was written, so setting that flag alone
            // does not make rows look modified to the next save.
            dt.AcceptChanges();
        }

        /// <summary>
        /// Sets the workflow step key on both the row and FK_WfSchritt. The step name is copied
        /// only when the step is found in WfSchrittCmb, so an unknown key leaves the old name in
        /// place.
        /// </summary>
        public void UpdateWFSchritt(Guid fk_WfSchritt, int fk_AkctionsKategirie)
        {
            DataRow dr = DtImportProduct.Rows[0];
            if (dr != null && dr.RowState != DataRowState.Deleted)
            {
                dr["FK_WorkflowSchritt"] = FK_WfSchritt = fk_WfSchritt;

                DataTable dt = WfSchrittCmb;
                DataRow drN = dt.Rows.Find(fk_WfSchritt);
                if (drN != null)
                {
                    dr["WorkflowSchritt"] = drN["Bezeichnung"];
                }
                dr["FK_StAktionskategorie"] = fk_AkctionsKategirie;
            }
        }

        /// <summary>
        /// Adds the workflow step table for the transaction and the workflow action table to the
        /// data set; only the action table is returned.
        /// </summary>
        public DataTable LoadWFAktionen(Guid fk_WfInstanz, Guid pk_ImportProduct)
        {
            addDsTable(_ImportProductWorkflowStep, _ImportProductWorkflowStep, true, false, new string[] { pk_ImportProduct.ToString() });
            WfAktionen wfAktionen = new WfAktionen("WfAktionen");
            return addDsTable(wfAktionen.GetAktionenTable(fk_WfInstanz, 3117440, false, "1 = 1"));
        }

        /// <summary>
        /// For a transaction row still in state Added the template is not saved here. UpdateData
        /// saves it after the transaction itself is committed.
        /// </summary>
        public void AddAsTemplate(Guid ticketUser, Guid fkPerson)
        {
            var tpl = new ImportProductTemplate(DsDaten);
            tpl.AddTemplate(ticketUser, PK_ImportProduct, fkPerson);
            if (!(DtImportProduct.Rows[0].RowState == DataRowState.Added))
                tpl.UpdateData();
        }

        /// <summary>
        /// Marks the transaction rows with setDel and writes only the ImportProduct table in one
        /// database transaction; other tables in DsDaten are not written here.
        /// </summary>
        public void DeleteData()
        {
            this.setDel(DtImportProduct);

            var dao = getDataAccessObject(ImportProduct._ImportProduct, true);
            BeginnTran();

            try
            {
                dao.Update(DsDaten.Tables[ImportProduct._ImportProduct]);
                CommitTran();
            }
            catch (Exception)
            {
                RollBackTran();
                throw;
            }
        }

        public bool CheckLieferketten()
        {
            return true;
        }

        /// <summary>
        /// Writes the transaction row through the WfInstanzJump data access object. Unlocked is
        /// cleared after the update succeeds but before the commit.
        /// </summary>
        public void WfInstanzJump()
        {
            var dao = getDataAccessObject("WfInstanzJump", true);
            BeginnTran();

            try
            {
                var dt = DtImportProduct;

                dao.Update(dt);

                Unlocked = false;

                CommitTran();
            }
            catch (Exception)
            {
                RollBackTran();
                throw;
            }
        }

        /// <summary>
        /// Daten anzeigen durch Update
        /// </summary>
        /// <param name="updateForImporteur"></param>
        public void UpdateData(bool updateForImporteur = false)
        {
            //Daten anzeigen durch Update
            var daoImportProduct = getDataAccessObject(ImportProduct._ImportProduct, true);
            var daoLke = getDataAccessObject(ImportProduct.DataTableNameLieferkettePersonen, true);
            var daoDenorm = getDataAccessObject(ImportProduct._ImportProductDenorm, true);
            var daoKommunikation = getDataAccessObject("Kommunikation", true);

            BeginnTran();

            try
            {
                var dt = DsDaten.Tables[ImportProduct._ImportProduct];
                daoImportProduct.Update(dt);
                if (!updateForImporteur)
                {
                    if (dt.Rows.Count > 0)
                    {
                        if (!(dt.Rows[0].RowState == DataRowState.Deleted))
                        {
                            // The workflow keys are refreshed from the row after the update, as
                            // long as the row still exists; deleted rows are skipped.
                            FK_WfSchritt = ConvertEx.GuidFromValue(dt.Rows[0]["FK_WorkflowSchritt"]);
                            FK_Workflowinstanz = ConvertEx.GuidFromValue(dt.Rows[0]["FK_Workflowinstanz"]);
                        }
                    }
                    daoLke.Update(DsDaten.Tables[ImportProduct.DataTableNameLieferkettePersonen]);
                    daoKommunikation.Update(DsDaten.Tables["Kommunikation"]);

                    if (DtImportProduct.Rows.Count == 1)
                    {
                        var drTransaktion = DtImportProduct.Rows[0];
                        //for triggers
                        drTransaktion.BeginEdit();
                        drTransaktion.EndEdit();
                        daoDenorm.Update(new DataRow[] { drTransaktion });
                    }
                }

                CommitTran();
            }
            catch (Exception)
            {
                RollBackTran();
                throw;
            }

            // Templates are saved after the commit and outside the transaction, so a failure here
            // leaves the committed transaction data in place.
            var impTpl = new ImportProductTemplate(DsDaten);
            impTpl.UpdateData();


        }

        /// <summary>
        /// Saves only the communication table, in its own database transaction.
        /// </summary>
        public void UpdateKommunikation()
        {
            var daoKommunikation = getDataAccessObject("Kommunikation", true);

            BeginnTran();

            try
            {
                daoKommunikation.Update(DsDaten.Tables["Kommunikation"]);
                CommitTran();
            }
            catch (Exception)
            {
                RollBackTran();
                throw;
            }

        }

        /// <summary>
        /// Deletes an entry in memory only, when the text is a valid GUID, the row exists, and it
        /// belongs to the user or adminAllowed is set. UpdateKommunikation or UpdateData must run
        /// to store the deletion.
        /// </summary>
        public void DeleteKommunikation(string guid, bool adminAllowed)
        {
            Guid pk;
            if (Guid.TryParse(guid, out pk))
            {
                DataRow dr = DsDaten.Tables["Kommunikation"].Rows.Find(pk);
                if (dr != null && ((bool)dr["Mine"] || adminAllowed))
                {
                    dr.Delete();
                }
            }
        }

        /// <summary>
        /// Relies on _kommunikation created by FillKommunikationData; called before that, it throws
        /// NullReferenceException.
        /// </summary>
        public void AddKommunikationRow(string hint)
        {
            DataRow dr = _kommunikation.addNewRow(hint, null);
            if (dr["FK_User"] != System.DBNull.Value && dr["FK_User"].ToString() == BusinessBaseObject.Ticket.User.PK_Person) dr["Mine"] = true; else dr["Mine"] = false;
        }

        /// <summary>
        /// Only the user's own entries can be edited. TimeStampAnl is set only for entries not yet
        /// saved, so the sort order of stored entries does not change; Datum is updated on every
        /// edit.
        /// </summary>
        public void EditKommunikation(string pk, string text)
        {
            Guid _pk;
            if (Guid.TryParse(pk, out _pk))
            {
                DataRow dr = DsDaten.Tables["Kommunikation"].Rows.Find(_pk);
                if (dr != null && ((bool)dr["Mine"]))
                {
                    dr.SetFieldI("Anmerkung", text);
                    DateTime dtNow = DateTime.Now;
                    if (dr.RowState == DataRowState.Added) dr.SetFieldI("TimeStampAnl", dtNow);
                    dr.SetFieldI("Datum", dtNow);
                }
            }
        }

        /// <summary>
        /// Builds the inputs for the checklist procedure from the transaction row, and only when
        /// there is exactly one. The person string starts with the exporter and, when
        /// DirectExporter is false, adds each active chain person. Example: exporter A with active
        /// persons B and C gives "A|B|C" after the trailing pipe is trimmed.
        /// </summary>
        public void RefreshCheckliste()
        {
            DataTable dt = DtImportProduct;

            if (DtImportProduct.Rows.Count == 1)
            {
                string certMonitorPkPersonStr = "";
                if (!(dt.Rows[0].RowState == DataRowState.Deleted))
                {
                    var fk_PersonExporteur = ConvertEx.GuidFromValue(dt.Rows[0]["FK_PersonExporteur"]);
                    if (fk_PersonExporteur != Guid.Empty)
                    {
                        certMonitorPkPersonStr = fk_PersonExporteur.ToString() + "|";
                    }
                }

                if (DtImportLieferkettePersonen.Rows.Count > 0 &&
                    (DtImportProduct.Rows[0]["DirectExporter"] != System.DBNull.Value && !(bool)DtImportProduct.Rows[0]["DirectExporter"]))
                {
                    foreach (DataRow dr in DtImportLieferkettePersonen.Rows)
                    {
                        if (dr["FK_Person"] != System.DBNull.Value && dr["Active"] != System.DBNull.Value && (bool)dr["Active"])
                            certMonitorPkPersonStr = certMonitorPkPersonStr + dr["FK_Person"].ToString() + "|";
                    }
                }

                certMonitorPkPersonStr = certMonitorPkPersonStr.TrimEnd(new char[] { '|' });

                // This is true when DirectExporter is false; it also becomes countryCheckRequired
                // for the procedure.
                var isDirectExporter = !dt.FieldWithCheck<bool>("DirectExporter");
                var liCountries = new List<string>();

                // When DirectExporter is false, countries come from active, non-deleted chain
                // persons, each code once. Otherwise the row's Country is used unless it is empty
                // or "---".
                if (isDirectExporter)
                {
                    //Sammeln der Länder aus den Aktiven Lieferkettenpersonen
                    foreach (DataRow dr in DtImportLieferkettePersonen.Rows)
                    {
                        if (dr.RowState == DataRowState.Deleted)
                            continue;

                        if (dr.FieldI<bool>("Active"))
                        {
                            var countryCode = dr.FieldI<string>("CountryCode");
                            if (!string.IsNullOrEmpty(countryCode) && !liCountries.Contains(countryCode))
                                liCountries.Add(countryCode);
                        }
                    }
                }
                else
                {
                    var pExporter = dt.FieldWithCheck<string>("Country");
                    if (!string.IsNullOrEmpty(pExporter) && pExporter != "---")
                        liCountries.Add(pExporter);
                }

                RefreshCheckliste(
                    dt.FieldWithCheck<Guid>("FK_KZA"),
                    dt.FieldWithCheck<Guid>("FK_Produktstamm"),
                    isDirectExporter,
                    liCountries,
                    dt.FieldWithCheck<Guid>("FK_CertMonitorUser"),
                    certMonitorPkPersonStr
                    );
            }
        }

        /// <summary>
        /// Passes the values to the checklist procedure. Countries are joined with commas, so an
        /// empty list becomes an empty string. Reset is always "0" here, and the current time is
        /// sent as TimeStamp.
        /// </summary>
        public void RefreshCheckliste(Guid fkKza, Guid fkProduktstamm, bool countryCheckRequired,
            List<string> liCountries, Guid fkCertMonitorUser, string certMonitorPkPersonStr)
        {
            ProzedurParameterCollection _procPara = new ProzedurParameterCollection();
            string countryStr = string.Join(",", liCountries);

            _procPara.Add("@FK_KZA", fkKza);
            _procPara.Add("@FK_Produktstamm", fkProduktstamm);
            _procPara.Add("@CountryCheckRequired", countryCheckRequired);
            _procPara.Add("@Countries", countryStr);
            _procPara.Add("@FK_CertMonitorUser", fkCertMonitorUser);
            _procPara.Add("@Reset", "0");
            _procPara.Add("@FK_User", User);
            _procPara.Add("@TimeStamp", DateTime.Now);
            _procPara.Add("@CertMonitorPkPersonStr", certMonitorPkPersonStr);

            ExecuteProcedurNonQuery("eCert_CheckListeTemplateImportProduct@Upd", "", _procPara, eCLib.User.Sprache);
        }

        #region Risk Factor Manual Check
        /// <summary>
        /// Reloads the status row on each call. Returns true only when the manual check status is
        /// Nein and no automatic confirmation date is set yet.
        /// </summary>
        public bool AutoRiskFactorConfirmWillBeExecuted()
        {
            FillDaten(DataTableNameRiskFactorCheckStatus, PK_ImportProduct, SearchMethod.ExternFilter);
            DataTable dt = Daten.Tables[DataTableNameRiskFactorCheckStatus];

            ImportProductRiskFactorManualCheckEnum status = (ImportProductRiskFactorManualCheckEnum)dt.FieldWithCheck<int>("FK_ImportProductRiskFactorManualCheck");
            var riskFactorAutoConfirmed = dt.FieldWithCheck<DateTime?>("RiskFactorAutoConfirmed");

            if (status == ImportProductRiskFactorManualCheckEnum.Nein && riskFactorAutoConfirmed == null)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Reloads the status row and saves the new status in its own database transaction. When no
        /// row exists, nothing is written.
        /// </summary>
        public void UpdateRiskFactorManualCheckStatus(ImportProductRiskFactorManualCheckEnum status)
        {
            FillDaten(DataTableNameRiskFactorCheckStatus, PK_ImportProduct, SearchMethod.ExternFilter);
            DataTable dt = Daten.Tables[DataTableNameRiskFactorCheckStatus];

            if (dt.Rows.Count == 0)
                return;
            dt.Rows[0].SetFieldI<int>("FK_ImportProductRiskFactorManualCheck", (int)status);
            var dao = getDataAccessObject(DataTableNameRiskFactorCheckStatus, true);
            
            BeginnTran();
            try
            {
                dao.Update(dt);
                CommitTran();
            }
            catch (Exception)
            {
                RollBackTran();
                throw;
            }           
        }

        /// <summary>
        /// The values are stored as integers in FK_ImportProductRiskFactorManualCheck and cast back
        /// on reading, so each must equal the stored key.
        /// </summary>
        public enum ImportProductRiskFactorManualCheckEnum
        {
            KeineWahl = 0,
            Nein = 3156464,
            Ja = 3156462,
            Ja_Zufallswahl = 3156463,
            Ja_TransaktionEntsperrt = 3157791
        }
        #endregion

        public enum EbeneType
        {
            Verarbeiter = 1,
            Landwirt = 2
        }
        /// <summary>
        /// Created lazily by FillKommunikationData on the shared DsDaten; AddKommunikationRow
        /// depends on it already existing.
        /// </summary>
        private Kommunikation _kommunikation;
    }
}
