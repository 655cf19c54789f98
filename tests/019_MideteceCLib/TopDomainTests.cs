using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using BusinessLayerBase;
using BusinessLayerBase.Authentication;
using DataAccessLayerBase;
using IDataAccessLayerBase;
using Midetec.Core.Diagnostics;
using Midetec.eCLib;
using Xunit;

namespace Tests.ECLibTop
{
    /// <summary>
    /// Business objects of the eCLib top level (guides, persons, deadlines, mail, processed
    /// products, certificate printing, licence fees, web lists). No SQL Server runs here
    /// (App.config: 127.0.0.1), so the jobs end at the call they build or the error they report.
    /// </summary>
    public class TopDomainTests
    {
        static readonly Guid PkUser = Guid.NewGuid();

        /// <summary>Logs in and marks the metadata of the given objects as loaded (as after a first use).</summary>
        static void Login(params Type[] objects)
        {
            ApplicationSettings.IsDesignMode = false;
            DBConnectionInfo.SetConnection(DBConnectionInfo.DefaultDBConnection);
            BusinessBaseObject.Ticket = new TicketExt(PkUser, "de-DE");
            foreach (Type t in objects)
                MetadatenBroker.CheckMetadaten(t.FullName);
        }

        /// <summary>Runs the job with tracing on and returns the last database call it sent.</summary>
        static DbCallTrace Traced(Action job)
        {
            RuntimeTracing.IsEnabled = true;
            try
            {
                Assert.Throws<SqlException>(job);
            }
            finally
            {
                RuntimeTracing.IsEnabled = false;
            }
            return RuntimeTracing.GetDbCalls().Last();
        }

        static DataTable Table(string name, params string[] columns)
        {
            var dt = new DataTable(name);
            foreach (string c in columns)
                dt.Columns.Add(c.Split(':')[0], c.EndsWith(":g") ? typeof(Guid) : c.EndsWith(":b") ? typeof(bool) : c.EndsWith(":d") ? typeof(DateTime) : c.EndsWith(":i") ? typeof(int) : typeof(string));
            return dt;
        }

        /// <summary>Answers every load with one row per call, keyed by the first value.</summary>
        class RowPerCallDao : DataAccessBaseObject
        {
            readonly string name;
            public RowPerCallDao(string name) { this.name = name; }
            public override DataTable GetDaten(params string[] param)
            {
                var dt = new DataTable(name);
                dt.Columns.Add("PK_Item", typeof(string));
                dt.Columns.Add("FK_CustomFieldSet", typeof(string));
                dt.Rows.Add(Guid.NewGuid().ToString(), param[0]);
                setPK(dt);
                return dt;
            }
        }

        class GroupsWithHistory : PersonCustomFieldGroups
        {
            protected override IDataAccessObject getDataAccessObject(string name) { return new RowPerCallDao(name); }
        }

        [Fact]
        public void Custom_field_history_gathers_the_items_of_every_group_in_one_table()
        {
            Login(typeof(GroupsWithHistory));
            var groups = Table("PersonCustomFieldGroups", "Name", "PK_CustomFieldSet:g", "FK_Objekt:g", "FK_ObjektModus:i");
            Guid a = Guid.NewGuid(), b = Guid.NewGuid();
            groups.Rows.Add("B", b, Guid.NewGuid(), 0);
            groups.Rows.Add("A", a, Guid.NewGuid(), 0);

            var bo = new GroupsWithHistory();
            bo.ReLoadAllHistoryItems(groups);
            bo.ReLoadAllHistoryItems(groups);   // a reload starts again from an empty table

            var items = bo.DtCustomFieldResultHistoryItems.Rows.Cast<DataRow>().Select(r => (string)r["FK_CustomFieldSet"]).ToArray();
            Assert.Equal(new[] { a.ToString(), b.ToString() }.OrderBy(x => x), items.OrderBy(x => x));
        }

        [Fact]
        public void Deadline_due_date_is_the_maximum_date_else_the_span_from_its_start()
        {
            Login(typeof(SanktionUndFristenManagement), typeof(FristenFilter));
            var sf = new SanktionUndFristenManagement(Guid.NewGuid().ToString(), PkUser.ToString(), null, ValnoVio.eCInterfaces.Checkliste.KontrollModusEnum.None);
            var dt = Table("Frist", "MaxDatum:d", "FristVonDatum:d", "Frist:i", "Zeiteinheit", "FaelligAm:d");
            var von = new DateTime(2024, 1, 31);

            DataRow max = dt.Rows.Add(new DateTime(2024, 5, 1), von, 3, "W");
            DataRow weeks = dt.Rows.Add(null, von, 3, "W");
            DataRow months = dt.Rows.Add(null, von, 1, "M");
            DataRow noUnit = dt.Rows.Add(null, von, 3, null, new DateTime(2024, 3, 3));
            foreach (DataRow r in dt.Rows)
                sf.UpdateFaelligkeitsdatum(r);

            Assert.Equal(new DateTime(2024, 5, 1), max["FaelligAm"]);
            Assert.Equal(new DateTime(2024, 2, 21), weeks["FaelligAm"]);
            Assert.Equal(new DateTime(2024, 2, 29), months["FaelligAm"]);
            Assert.Equal(new DateTime(2024, 3, 3), noUnit["FaelligAm"]);
        }

        [Fact]
        public void Deadline_is_loaded_through_the_Fristenmanagement_procedure()
        {
            Login(typeof(SanktionUndFristenManagement), typeof(FristenFilter));
            var sf = new SanktionUndFristenManagement(Guid.NewGuid().ToString(), PkUser.ToString(), null, ValnoVio.eCInterfaces.Checkliste.KontrollModusEnum.None);

            var call = Traced(() => sf.GetDatenFrist(Guid.NewGuid()));

            Assert.Equal("exec eCert_Fristenmanagement@Sel", call.SqlCall);
        }

        [Fact]
        public void Master_checklist_takes_a_child_guide_once_and_a_failed_release_leaves_it_not_current()
        {
            Login(typeof(MasterCL));
            var master = new MasterCL();
            var children = Table("MasterCLZuChildLeitfaden", "PK_MasterCLZuChildLeitfaden:g", "FK_LeitfadenChild:g", "FK_MasterCL:g", "LeitfadenChild");
            children.PrimaryKey = new[] { children.Columns[0] };
            var version = Table("MasterCL", "PK_MasterCL:g", "ID_MasterCL:g", "FK_LeitfadenMaster:g", "FK_SanktionsStufenModell:g", "IsAktuell:b", "FK_FreigabeDurch:g", "FreigabeDurch", "FreigabeAm:d");
            Guid pkMaster = Guid.NewGuid(), child = Guid.NewGuid();
            version.Rows.Add(pkMaster, Guid.NewGuid(), Guid.NewGuid(), Guid.NewGuid(), false);
            version.AcceptChanges();
            master.DsDaten.Tables.Add(children);
            master.DsDaten.Tables.Add(version);
            master.ReadIDs();

            master.AddChildLeitfaden(child, "Kapitel");
            master.AddChildLeitfaden(child, "Kapitel");
            Assert.Equal(pkMaster, children.Rows.Cast<DataRow>().Single()["FK_MasterCL"]);

            Assert.Throws<SqlException>(() => master.VersionFreigeben());
            Assert.False(master._IsAktuell);
            Assert.Equal(PkUser, version.Rows[0]["FK_FreigabeDurch"]);
        }

        [Fact]
        public void Batch_mail_row_is_owned_and_numbered_on_save_and_a_template_loads_its_texts_first()
        {
            Login(typeof(Postsammelausgang));
            var batch = new Postsammelausgang();
            var rows = Table("PostSammelausgang", "PK_Postsammelausgang:g", "ST_Prioritaet:i", "LfdNr", "ST_Art:i", "Ausgangsdatum:d", "Betreff", "MemoHtml", "TimeStamp:d", "AccessMode:i", "MailMerge:b", "FK_Vorlage:g");
            batch.DsDaten.Tables.Add(rows);

            batch.CreatePostsammelausgangRow(Guid.NewGuid(), Guid.Empty, null);
            DataRow row = rows.Rows.Cast<DataRow>().Single();
            Assert.Equal((int)PostAccessMode.Owner, row["AccessMode"]);
            Assert.Equal((int)PosteintragTyp.Postsammelausgang, row["ST_Art"]);
            Assert.Equal("", row["LfdNr"]);
            Assert.Equal("", row["Betreff"]);

            var call = Traced(() => batch.CreatePostsammelausgangRow(Guid.NewGuid(), Guid.NewGuid(), "fr"));
            Assert.Equal("exec eCert_VorlagenTexte@Sel", call.SqlCall);
            Assert.Single(rows.Rows);
        }

        [Fact]
        public void Processed_product_brands_load_through_their_procedure_and_missing_notes_block_saving()
        {
            Login(typeof(VerarbeitungsproduktZuBrands));
            var brands = new VerarbeitungsproduktZuBrands();
            Assert.Equal("exec eCert_VerarbeitungsproduktZuBrands@Sel", Traced(() => brands.GetDaten(Guid.NewGuid())).SqlCall);

            var brand = Table("Brand", "PK_Brand:g", "Bezeichnung");
            brand.PrimaryKey = new[] { brand.Columns[0] };
            var links = Table("VerarbeitungsproduktZuBrands", "FK_Brand:g", "AnmerkungErforderlich:b", "Anmerkung");
            Guid bio = Guid.NewGuid(), demeter = Guid.NewGuid(), frei = Guid.NewGuid();
            brand.Rows.Add(bio, "Bio"); brand.Rows.Add(demeter, "Demeter"); brand.Rows.Add(frei, "Frei");
            links.Rows.Add(bio, true, null);
            links.Rows.Add(demeter, true, "");
            links.Rows.Add(frei, false, null);
            brands.DsDaten.Tables.Add(brand);
            brands.DsDaten.Tables.Add(links);

            Assert.Equal("Bio, Demeter", brands.checkCanSave());
            links.Rows[0]["Anmerkung"] = "geprüft";
            Assert.Equal("Demeter", brands.checkCanSave());
        }

        [Fact]
        public void Certificate_print_reads_its_services_in_the_old_joined_and_the_separated_form()
        {
            Login(typeof(ZertifikatDruck));
            var druck = new ZertifikatDruck();
            var dt = Table("ZertifizierungDruck", "FK_KonZertDienstleistungen");
            druck.DsDaten.Tables.Add(dt);
            Guid a = Guid.NewGuid(), b = Guid.NewGuid();

            dt.Rows.Add(a.ToString() + b + a);
            Assert.Equal(new[] { a, b }, druck.ReadKDLsFromDataRow());
            dt.Rows[0][0] = b + "|" + a + "|";
            Assert.Equal(new[] { b, a }, druck.ReadKDLsFromDataRow());
        }

        [Fact]
        public void Turnover_automation_loads_all_rules_and_takes_a_responsibility_once_and_can_take_it_again_after_removal()
        {
            Login(typeof(UmsatzDeklarationAutomation));
            var auto = new UmsatzDeklarationAutomation();
            Assert.Equal("exec eCert_UmsatzDeklarationAutomation@Sel", Traced(() => auto.GetDaten()).SqlCall);
            var recipients = Table(UmsatzDeklarationAutomation.UMSATZDEKLARATIONAUTOMATIONEMPFAENGER, "PK_UmsatzDeklarationAutomationEmpfaenger:g", "FK_UmsatzDeklarationAutomation:g", "FK_Objekt:g", "ObjektTyp:i");
            auto.DsDaten.Tables.Add(recipients);
            Guid rule = Guid.NewGuid(), resp = Guid.NewGuid();

            auto.AddVerantwortlichkeit(rule, resp, "QS");
            auto.AddVerantwortlichkeit(rule, resp, "QS");
            Assert.Equal((int)VerantwortlichkeitObjektTyp.Kategorie, recipients.Rows.Cast<DataRow>().Single()["ObjektTyp"]);

            recipients.AcceptChanges();
            auto.RemoveVerantwortlichkeit(rule, resp, "QS");
            Assert.False(auto.HasVerantwortlichkeit(rule, resp));
            auto.AddVerantwortlichkeit(rule, resp, "QS");
            Assert.True(auto.HasVerantwortlichkeit(rule, resp));
        }

        /// <summary>Answers every load with a copy of the rows stored in the database.</summary>
        class ObjektWithStoredRoles : Objekt
        {
            public DataTable Stored;
            protected override IDataAccessObject getDataAccessObject(string name) { return new TableDao(Stored); }
        }

        [Fact]
        public void Object_roles_deleted_in_memory_are_not_loaded_back_before_saving()
        {
            Login(typeof(ObjektWithStoredRoles));
            var roles = Table("ObjekteRollen", "PK_ObjekteRollen:g", "FK_Attribute:i", "FK_ModusZuObjekt:g", "FK_Rolle:g");
            roles.PrimaryKey = new[] { roles.Columns[0] };
            roles.Rows.Add(Guid.NewGuid(), 5, null, Guid.NewGuid());
            roles.AcceptChanges();
            var objekt = new ObjektWithStoredRoles { Stored = roles.Copy() };
            objekt.DsDaten.Tables.Add(roles);

            roles.Rows[0].Delete();
            objekt.EnsureObjektRollenLoaded(1, 5, Guid.Empty, "Edit");

            Assert.Empty(roles.Select("FK_Attribute = 5"));
            Assert.Equal(DataRowState.Deleted, roles.Rows[0].RowState);
        }

        [Fact]
        public void A_new_log_file_holds_only_the_new_text()
        {
            string folder = Path.Combine(Path.GetTempPath(), "eclib-log-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);

            LogFile.WriteLogFile("erster Lauf", folder, ".sql");
            FileInfo log = LogFile.WriteLogFile("zweiter Lauf", folder, ".sql");

            Assert.Equal("zweiter Lauf", File.ReadAllText(log.FullName).TrimEnd());
        }

        /// <summary>Answers every load with a copy of the given table.</summary>
        class TableDao : DataAccessBaseObject
        {
            readonly DataTable table;
            public TableDao(DataTable table) { this.table = table; }
            public override DataTable GetDaten(params string[] param) { return table.Copy(); }
            public override DataTable GetDaten() { return table.Copy(); }
        }

        class SearchFilters : PersonSucheExtendedWeb { }

        [Fact]
        public void Saved_search_filter_with_an_apostrophe_in_its_name_is_updated_in_place()
        {
            Login(typeof(SearchFilters));
            var search = new SearchFilters();
            var filters = Table(PersonSucheExtendedWeb.TABLE_NAME, "PK_PersonSucheExtendedWeb:g", "ID", "Temp:b", "Filter", "QuickSearch:b", "FK_User:g");
            search.DsDaten.Tables.Add(filters);

            Guid pk = search.UpdateFilter("Müller's Höfe", "Ort=Graz");
            Assert.Equal(pk, search.UpdateFilter("Müller's Höfe", "Ort=Linz"));
            Assert.Equal("Ort=Linz", filters.Rows.Cast<DataRow>().Single()["Filter"]);
        }

        class BatchMailFromDatabase : Postsammelausgang
        {
            protected override IDataAccessObject getDataAccessObject(string name) { return new TableDao(Table(name, "PK_" + name + ":g")); }
        }

        [Fact]
        public void Batch_mail_loads_again_into_the_same_object()
        {
            Login(typeof(BatchMailFromDatabase));
            var batch = new BatchMailFromDatabase();
            string pk = Guid.NewGuid().ToString();

            batch.GetDaten(new[] { pk });
            batch.GetDaten(new[] { pk });

            Assert.Equal(new[] { "Organisation", "Postsammelausgaenge", "Postsammelausgang", "PostsammelausgangDokumente" },
                batch.DsDaten.Tables.Cast<DataTable>().Select(t => t.TableName).OrderBy(n => n, StringComparer.Ordinal));
        }

        class PrintListInTwoLanguages : PrintReportDocumente
        {
            public readonly Guid Variante = Guid.NewGuid();
            public PrintListInTwoLanguages() : base("de-DE") { }
            protected override IDataAccessObject getDataAccessObject(string name)
            {
                if (name == TBLPRINT)
                {
                    var reports = Table(name, "PK_ReportDocumentVariante:g", "Selected:b", "Freigegeben:b");
                    reports.Rows.Add(Variante, false, true);
                    return new TableDao(reports);
                }
                var sprachen = Table(name, "PK_ReportDocumentVariante:g", "ReportSprache");
                sprachen.Rows.Add(Variante, "de");
                sprachen.Rows.Add(Variante, "en");
                return new TableDao(sprachen);
            }
        }

        [Fact]
        public void Report_print_list_loads_again_with_one_column_per_language()
        {
            Login(typeof(PrintListInTwoLanguages));
            var print = new PrintListInTwoLanguages();

            print.GetDaten(new string[1]);
            print.GetDaten(new string[1]);

            DataRow row = print.DsDaten.Tables[PrintReportDocumente.TBLPRINT].Rows.Cast<DataRow>().Single();
            Assert.Equal((int)PrintReportDocumente.CheckState.Checked, row["de"]);
            Assert.Equal((int)PrintReportDocumente.CheckState.UnChecked, row["en"]);
            Assert.Equal(true, row["Selected"]);
        }

        class ParameterList : Parametrisieren
        {
            protected override IDataAccessObject getDataAccessObject(string name) { return new TableDao(Table(name, "Name", "Wert")); }
        }

        [Fact]
        public void Parameter_list_load_leaves_the_shared_lookups_of_later_screens_alone()
        {
            Login(typeof(ParameterList));
            new ParameterList().GetDaten(new string[0]);

            Assert.False(new ParameterList().DsMetaDaten.Tables.Contains("Parametrisieren"));
        }

        /// <summary>Keeps, per saved table, whether it was written inside the running transaction.</summary>
        class SaveLog : DataAccessBaseObject
        {
            readonly List<string> log;
            public SaveLog(List<string> log) { this.log = log; }
            public override void Update(DataTable daten)
            {
                log.Add(daten.TableName + (IsInTransaction ? "" : " (outside)"));
                if (daten.TableName == STAktionskategorien.AktKatZuMenue)
                    throw new InvalidOperationException("menu link rejected");
            }
        }

        class Kategorien : STAktionskategorien
        {
            public readonly List<string> Saved = new List<string>();
            protected override IDataAccessObject getDataAccessObject(string name) { return getDataAccessObject(name, false); }
            protected override IDataAccessObject getDataAccessObject(string name, bool t1)
            {
                var dao = new SaveLog(Saved);
                if (t1) dao.Trans = Trans;
                return dao;
            }
        }

        [Fact]
        public void Action_categories_save_their_links_in_the_one_transaction_and_a_failed_save_is_reported()
        {
            Login(typeof(Kategorien));
            var kat = new Kategorien();
            foreach (string name in new[] { STAktionskategorien.AktKat, "STAktionsKategorienZuAktionen", "AktionsKatZuAktionZuModule", "AktionsKatZuAktionZuRolle", STAktionskategorien.AktKatZuMenue })
                kat.DsDaten.Tables.Add(name);

            Assert.Throws<InvalidOperationException>(() => kat.Update());
            Assert.Equal(new[] { STAktionskategorien.AktKat, "STAktionsKategorienZuAktionen", "AktionsKatZuAktionZuModule", "AktionsKatZuAktionZuRolle", STAktionskategorien.AktKatZuMenue }, kat.Saved.ToArray());
        }

        /// <summary>Answers every load with an empty table of the customer link columns, named after the object.</summary>
        class CustomerLinkDao : DataAccessBaseObject
        {
            readonly string name;
            public CustomerLinkDao(string name) { this.name = name; }
            public override DataTable GetDaten(params string[] param)
            {
                return Table(name, "FK_Kunde:g", "DatumVon:d", "Art", "FK_User:g", "TimeStamp:d", "Del:i", "StallNr", "MaxPlaetze:i");
            }
        }

        class Stallsysteme : StallsystemeZuKunde
        {
            protected override IDataAccessObject getDataAccessObject(string name) { return new CustomerLinkDao(name); }
        }

        class Bruetereien : BruetereienZuKunde
        {
            protected override IDataAccessObject getDataAccessObject(string name) { return new CustomerLinkDao(name); }
        }

        [Fact]
        public void Links_added_after_opening_another_customer_belong_to_that_customer()
        {
            Login(typeof(Stallsysteme), typeof(Bruetereien));
            Guid first = Guid.NewGuid(), second = Guid.NewGuid();

            var stalls = new Stallsysteme();
            stalls.GetDaten(first.ToString(), "CnpEi");
            stalls.GetDaten(second.ToString(), "CnpJunghennen");
            DataRow stall = stalls.DsDaten.Tables["StallsystemeZuKunde"].NewRow();
            Assert.Equal(second, stall["FK_Kunde"]);
            Assert.Equal("CnpJunghennen", stall["Art"]);

            var hatcheries = new Bruetereien();
            hatcheries.GetDaten(first.ToString());
            hatcheries.GetDaten(second.ToString());
            Assert.Equal(second, hatcheries.DsDaten.Tables["BruetereienZuKunde"].NewRow()["FK_Kunde"]);
        }

        /// <summary>Reports the database stamp of every deadline asked for as changed by "anna".</summary>
        class ChangedDeadlinesDao : DataAccessBaseObject
        {
            public override DataTable GetDaten(params string[] param)
            {
                var dt = Table("SanktionUndFristenManagementChangeInfo", "PK_Fristenmanagement:g", "Timestamp:d", "Username", "Number");
                foreach (string pk in param[0].Split('|'))
                    dt.Rows.Add(new Guid(pk), new DateTime(2024, 6, 1), "anna", "F-1");
                return dt;
            }
        }

        class Deadlines : SanktionUndFristenManagement
        {
            public Deadlines() : base(Guid.NewGuid().ToString(), PkUser.ToString(), null, ValnoVio.eCInterfaces.Checkliste.KontrollModusEnum.None) { }
            protected override IDataAccessObject getDataAccessObject(string name) { return new ChangedDeadlinesDao(); }
        }

        [Fact]
        public void Deleting_a_deadline_changed_meanwhile_by_someone_else_reports_that_change()
        {
            Login(typeof(Deadlines), typeof(FristenFilter));
            var sf = new Deadlines();
            var dt = Table(SanktionUndFristenManagement.SuFMgmt, "PK_Fristenmanagement:g", "Timestamp:d");
            dt.PrimaryKey = new[] { dt.Columns[0] };
            dt.Rows.Add(Guid.NewGuid(), new DateTime(2024, 5, 1));
            dt.AcceptChanges();
            sf.DsDaten.Tables.Add(dt);
            dt.Rows[0].Delete();

            var changes = sf.CheckRowsModifiedInDb();

            Assert.Equal("anna", changes.Single().Username);
        }

        /// <summary>Answers the load with one template and keeps the table handed to the save.</summary>
        class TemplateDao : DataAccessBaseObject
        {
            public DataTable Saved;
            public override DataTable GetDaten(params string[] param)
            {
                var dt = Table("Vorlagenarten", "Bezeichnung");
                dt.Rows.Add("Brief");
                return dt;
            }
            public override void Update(DataTable daten) { Saved = daten; }
        }

        class Vorlagenarten : StandardVorlagen
        {
            public readonly TemplateDao Dao = new TemplateDao();
            public Vorlagenarten() : base("Vorlagenarten") { }
            protected override IDataAccessObject getDataAccessObject(string name) { return Dao; }
        }

        [Fact]
        public void Standard_templates_of_another_source_save_the_loaded_table()
        {
            Login(typeof(Vorlagenarten));
            var vorlagen = new Vorlagenarten();
            vorlagen.GetDaten(new string[0]);
            vorlagen.DsDaten.Tables["StandardVorlagen"].Rows[0]["Bezeichnung"] = "Mail";

            vorlagen.Update();

            Assert.Equal("Mail", vorlagen.Dao.Saved.Rows[0]["Bezeichnung"]);
        }

        [Fact]
        public void Turnover_declaration_converts_a_foreign_currency_item_once_and_bills_final_invoice_only_deductions()
        {
            Login(typeof(UmsatzDeklaration));
            var dekl = new UmsatzDeklaration(null);
            var head = Table("UmsatzDeklaration", "DeklarationWaehrung", "keineJahresGebuehr:b", "artikelVonAbsatzPosten:b", "FK_Artikel");
            foreach (string c in new[] { "DeklarationBuchKurs", "BuchkursVerr", "Gutschrift", "SummeAkonto", "SummeAkontoVerr", "SummeAkontoRD",
                "SummeUmsatz", "SummeUmsatzVerr", "SummeUmsatzRD", "SummeAbzug", "SummeAbzugRD", "SummeAbzugVerr", "Lizenzgebuehr", "LizenzgebuehrRD",
                "LizenzgebuehrVerr", "LizNachAbzug", "LizNachAbzugRD", "LizNachAbzugVerr", "SchlussRe", "SchlussReRD", "SchlussReVerr",
                "nurSchlussRe", "nurSchlussReRD", "nurSchlussReVerr" })
                head.Columns.Add(c, typeof(decimal));
            head.Rows.Add("EUR", false, false, null, 1m, 1m, 0m, 0m, 0m);
            dekl.DsDaten.Tables.Add(head);
            foreach (string name in new[] { "UmsatzDeklarationUmsatz", "UmsatzDeklarationAbzug" })
            {
                var items = Table(name, "FK_Person", "FK_Artikel", "useArtikel4Calculation:b", "FK_UmsatzDeklarationAbsatzPostenTyp:i", "FK_UmsatzDeklarationAbsatzPostenAuswirkung:i", "DeklarationWaehrung");
                foreach (string c in new[] { "Gesamtbetrag", "PercentValue", "DeklarationBuchKurs", "BeruecksichtigterBetrag", "LizenzGebuehr" })
                    foreach (string suffix in new[] { "", "Basis", "Verr", "RD" })
                        if (!items.Columns.Contains(c + suffix)) items.Columns.Add(c + suffix, typeof(decimal));
                dekl.DsDaten.Tables.Add(items);
            }
            // 1000 USD at 2 USD per EUR with 10 % considered; 200 EUR final-invoice deduction with 10 %
            foreach (object[] v in new[] { new object[] { dekl.DtUmsatzDeklarationUmsatz, 0, "USD", 1000m, 2m }, new object[] { dekl.DtUmsatzDeklarationAbzug, 3047282, "EUR", 200m, 1m } })
            {
                DataRow item = ((DataTable)v[0]).Rows.Add(null, null, false, v[1], 0, v[2]);
                item["Gesamtbetrag"] = v[3];
                item["PercentValue"] = 10m;
                item["DeklarationBuchKurs"] = v[4];
            }

            DataRow row = dekl.calcValues(null);

            Assert.Equal(50m, row["SummeUmsatz"]);       // 100 USD considered is 50 EUR
            Assert.Equal(50m, row["SummeUmsatzVerr"]);
            Assert.Equal(20m, row["nurSchlussRe"]);
            Assert.Equal(70m, row["SchlussRe"]);         // 50 fee + 20 final-invoice-only deduction
        }
    }
}
