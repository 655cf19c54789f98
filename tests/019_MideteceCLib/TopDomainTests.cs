/*
 * Tests the eCLib business objects against tables built in memory and small data-access
 * subclasses, with no live database. Each test first calls Login. Login resets the static session
 * (design mode, connection, and a ticket for the fixed PkUser) and checks metadata for the
 * business-object types it names. A test then either fills DsDaten with tables from Table, or
 * overrides getDataAccessObject so that loads return its own tables and saves are recorded in
 * lists. Where a job has to reach SQL Server, Traced expects the SqlException that ends it and
 * returns the last traced call so its procedure text can be compared.
 */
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
        /// <summary>
        /// One user key for the whole class. Login puts it into the ticket, the deadline objects
        /// are built with it, and the release test compares FK_FreigabeDurch against it, so it must
        /// be the same value at login and at assertion.
        /// </summary>
        static readonly Guid PkUser = Guid.NewGuid();

        /// <summary>Logs in and marks the metadata of the given objects as loaded (as after a first use).</summary>
        static void Login(params Type[] objects)
        {
            // The session settings and the ticket are static, so every test sets them again before
            // building objects. xUnit runs the tests of one class one after another, so a running
            // test does not see these values change under it.
            ApplicationSettings.IsDesignMode = false;
            DBConnectionInfo.SetConnection(DBConnectionInfo.DefaultDBConnection);
            // A new ticket per call drops anything an earlier test stored in the old one, such as
            // the season key the conformity-filter test writes. The culture de-DE is what the
            // print-list and guideline tests expect back.
            BusinessBaseObject.Ticket = new TicketExt(PkUser, "de-DE");
            // Types are checked by FullName, so a nested test subclass is checked under its own
            // name (Tests.ECLibTop.TopDomainTests+Name), not under the library class it derives
            // from. Login() with no types checks nothing.
            foreach (Type t in objects)
                MetadatenBroker.CheckMetadaten(t.FullName);
        }

        /// <summary>Runs the job with tracing on and returns the last database call it sent.</summary>
        static DbCallTrace Traced(Action job)
        {
            // Tracing is on only while the job runs. The last traced entry is taken as the call
            // the job was sending when it failed.
            RuntimeTracing.IsEnabled = true;
            try
            {
                // Assert.Throws matches the exact type, so a job that succeeds or fails with any
                // other exception fails the test here. The finally block still switches tracing
                // off so later tests do not trace.
                Assert.Throws<SqlException>(job);
            }
            finally
            {
                RuntimeTracing.IsEnabled = false;
            }
            // Last() throws InvalidOperationException on an empty sequence, so a job that failed
            // before sending anything fails the test instead of returning an unrelated SQL text.
            return RuntimeTracing.GetDbCalls().Last();
        }

        /// <summary>
        /// Builds an empty table from "name:type" specs. The part before the colon is the column
        /// name and the suffix picks the type: g is Guid, b is bool, d is DateTime, i is int, and
        /// no suffix means string. For example, "Frist:i" gives an int column Frist and
        /// "Zeiteinheit" gives a string column. Columns keep the given order, which the positional
        /// Rows.Add calls of the tests rely on; values left off a row stay DBNull.
        /// </summary>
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
            /// <summary>
            /// The table name the business object asked for, so each answer carries that name.
            /// </summary>
            readonly string name;
            public RowPerCallDao(string name) { this.name = name; }
            /// <summary>
            /// Each call builds a fresh table with one row: a new random PK_Item, and the first
            /// parameter as FK_CustomFieldSet. Loading two groups therefore yields two rows whose
            /// FK values tell which group each came from. A call without parameters would fail on
            /// param[0].
            /// </summary>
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

        /// <summary>
        /// Sends every data request of the custom-field groups to RowPerCallDao, so the history
        /// loads need no database.
        /// </summary>
        class GroupsWithHistory : PersonCustomFieldGroups
        {
            protected override IDataAccessObject getDataAccessObject(string name) { return new RowPerCallDao(name); }
        }

        /// <summary>
        /// Both sequences are sorted before comparing, so only the set matters: one item per group.
        /// If the second reload kept the rows of the first pass, the history table would hold four
        /// items and the comparison would fail.
        /// </summary>
        [Fact]
        public void Custom_field_history_gathers_the_items_of_every_group_in_one_table()
        {
            Login(typeof(GroupsWithHistory));
            // The test expects each group's PK_CustomFieldSet to be passed as the load parameter,
            // which RowPerCallDao echoes back into the item row.
            var groups = Table("PersonCustomFieldGroups", "Name", "PK_CustomFieldSet:g", "FK_Objekt:g", "FK_ObjektModus:i");
            Guid a = Guid.NewGuid(), b = Guid.NewGuid();
            groups.Rows.Add("B", b, Guid.NewGuid(), 0);
            groups.Rows.Add("A", a, Guid.NewGuid(), 0);

            var bo = new GroupsWithHistory();
            bo.ReLoadAllHistoryItems(groups);
            bo.ReLoadAllHistoryItems(groups);   // a reload starts again from an empty table

            // The echoed values are strings, because RowPerCallDao stores param[0] in a string
            // column, so the Guids are compared in their ToString form.
            var items = bo.DtCustomFieldResultHistoryItems.Rows.Cast<DataRow>().Select(r => (string)r["FK_CustomFieldSet"]).ToArray();
            Assert.Equal(new[] { a.ToString(), b.ToString() }.OrderBy(x => x), items.OrderBy(x => x));
        }

        /// <summary>
        /// The four rows cover the due-date cases in turn. A set MaxDatum wins over the span. Three
        /// units of W add 3 × 7 = 21 days to FristVonDatum. One unit of M from the 31st is expected
        /// on the 29th, the last day of the shorter month that follows. A row without a unit keeps
        /// the FaelligAm it already has.
        /// </summary>
        [Fact]
        public void Deadline_due_date_is_the_maximum_date_else_the_span_from_its_start()
        {
            Login(typeof(SanktionUndFristenManagement), typeof(FristenFilter));
            var sf = new SanktionUndFristenManagement(Guid.NewGuid().ToString(), PkUser.ToString(), null, ValnoVio.eCInterfaces.Checkliste.KontrollModusEnum.None);
            var dt = Table("Frist", "MaxDatum:d", "FristVonDatum:d", "Frist:i", "Zeiteinheit", "FaelligAm:d");
            var von = new DateTime(2024, 1, 31);

            // Values go in by position: MaxDatum, FristVonDatum, Frist, Zeiteinheit, FaelligAm.
            // Rows that stop after four values leave FaelligAm DBNull until
            // UpdateFaelligkeitsdatum fills it.
            DataRow max = dt.Rows.Add(new DateTime(2024, 5, 1), von, 3, "W");
            DataRow weeks = dt.Rows.Add(null, von, 3, "W");
            DataRow months = dt.Rows.Add(null, von, 1, "M");
            // Zeiteinheit is null here, and the test expects the preset FaelligAm to survive
            // untouched rather than be cleared or recomputed.
            DataRow noUnit = dt.Rows.Add(null, von, 3, null, new DateTime(2024, 3, 3));
            foreach (DataRow r in dt.Rows)
                sf.UpdateFaelligkeitsdatum(r);

            Assert.Equal(new DateTime(2024, 5, 1), max["FaelligAm"]);
            Assert.Equal(new DateTime(2024, 2, 21), weeks["FaelligAm"]);
            Assert.Equal(new DateTime(2024, 2, 29), months["FaelligAm"]);
            Assert.Equal(new DateTime(2024, 3, 3), noUnit["FaelligAm"]);
        }

        /// <summary>
        /// Only the procedure text is compared. The select is expected to be the call the job was
        /// sending when the SqlException stopped it.
        /// </summary>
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
            // The child-link table is keyed on its own Guid and starts empty. The version table
            // below holds one stored version that is not current.
            var children = Table("MasterCLZuChildLeitfaden", "PK_MasterCLZuChildLeitfaden:g", "FK_LeitfadenChild:g", "FK_MasterCL:g", "LeitfadenChild");
            children.PrimaryKey = new[] { children.Columns[0] };
            var version = Table("MasterCL", "PK_MasterCL:g", "ID_MasterCL:g", "FK_LeitfadenMaster:g", "FK_SanktionsStufenModell:g", "IsAktuell:b", "FK_FreigabeDurch:g", "FreigabeDurch", "FreigabeAm:d");
            Guid pkMaster = Guid.NewGuid(), child = Guid.NewGuid();
            version.Rows.Add(pkMaster, Guid.NewGuid(), Guid.NewGuid(), Guid.NewGuid(), false);
            // Accepting the version row makes it Unchanged, as if read from the database, so
            // whatever the release writes shows up as a change to a stored row.
            version.AcceptChanges();
            master.DsDaten.Tables.Add(children);
            master.DsDaten.Tables.Add(version);
            // ReadIDs runs after both tables are in DsDaten, because the test expects the master
            // key pkMaster to reach the child link added next.
            master.ReadIDs();

            // The same child is added twice with the same caption. Single then demands exactly one
            // link, and that link must point at pkMaster.
            master.AddChildLeitfaden(child, "Kapitel");
            master.AddChildLeitfaden(child, "Kapitel");
            Assert.Equal(pkMaster, children.Rows.Cast<DataRow>().Single()["FK_MasterCL"]);

            // The release fails at the database. The test expects the object to stay not current,
            // while the releasing user, the ticket's PkUser, is already written into the version
            // row.
            Assert.Throws<SqlException>(() => master.VersionFreigeben());
            Assert.False(master._IsAktuell);
            Assert.Equal(PkUser, version.Rows[0]["FK_FreigabeDurch"]);
        }

        [Fact]
        public void Batch_mail_row_is_owned_and_numbered_on_save_and_a_template_loads_its_texts_first()
        {
            Login(typeof(Postsammelausgang));
            var batch = new Postsammelausgang();
            // The typed int columns let the assertions compare boxed int enum values. LfdNr and
            // Betreff are string columns, checked for empty text rather than DBNull.
            var rows = Table("PostSammelausgang", "PK_Postsammelausgang:g", "ST_Prioritaet:i", "LfdNr", "ST_Art:i", "Ausgangsdatum:d", "Betreff", "MemoHtml", "TimeStamp:d", "AccessMode:i", "MailMerge:b", "FK_Vorlage:g");
            batch.DsDaten.Tables.Add(rows);

            // With Guid.Empty as template and no language, the row is expected to be built without
            // any database call: owner access, the batch-mail type, and empty number and subject.
            batch.CreatePostsammelausgangRow(Guid.NewGuid(), Guid.Empty, null);
            DataRow row = rows.Rows.Cast<DataRow>().Single();
            Assert.Equal((int)PostAccessMode.Owner, row["AccessMode"]);
            Assert.Equal((int)PosteintragTyp.Postsammelausgang, row["ST_Art"]);
            Assert.Equal("", row["LfdNr"]);
            Assert.Equal("", row["Betreff"]);

            // With a real template key and a language, the template texts are requested first. The
            // SqlException stops the job there, and the table still holding one row shows that the
            // second row was not added before the texts were fetched.
            var call = Traced(() => batch.CreatePostsammelausgangRow(Guid.NewGuid(), Guid.NewGuid(), "fr"));
            Assert.Equal("exec eCert_VorlagenTexte@Sel", call.SqlCall);
            Assert.Single(rows.Rows);
        }

        [Fact]
        public void Processed_product_brands_load_through_their_procedure_and_missing_notes_block_saving()
        {
            Login(typeof(VerarbeitungsproduktZuBrands));
            var brands = new VerarbeitungsproduktZuBrands();
            // GetDaten is expected to reach the brand select procedure; Traced absorbs the
            // SqlException and returns that call.
            Assert.Equal("exec eCert_VerarbeitungsproduktZuBrands@Sel", Traced(() => brands.GetDaten(Guid.NewGuid())).SqlCall);

            var brand = Table("Brand", "PK_Brand:g", "Bezeichnung");
            brand.PrimaryKey = new[] { brand.Columns[0] };
            var links = Table("VerarbeitungsproduktZuBrands", "FK_Brand:g", "AnmerkungErforderlich:b", "Anmerkung");
            Guid bio = Guid.NewGuid(), demeter = Guid.NewGuid(), frei = Guid.NewGuid();
            brand.Rows.Add(bio, "Bio"); brand.Rows.Add(demeter, "Demeter"); brand.Rows.Add(frei, "Frei");
            // Three cases: note required but DBNull, note required but empty text, and no note
            // required. Only the first two are expected in the message, so empty text counts as
            // missing and a link that needs no note is never reported.
            links.Rows.Add(bio, true, null);
            links.Rows.Add(demeter, true, "");
            links.Rows.Add(frei, false, null);
            brands.DsDaten.Tables.Add(brand);
            brands.DsDaten.Tables.Add(links);

            // The expected text joins the brand captions with a comma and a space, in the order of
            // the link rows.
            Assert.Equal("Bio, Demeter", brands.checkCanSave());
            // Giving the first link a note takes it off the list, leaving only the link with empty
            // text.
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

            // Joined form: Guids written back to back with no separator, 36 characters each in
            // ToString form, so a, b, a makes 108 characters. The expected result drops the
            // repeated a and keeps first-seen order.
            dt.Rows.Add(a.ToString() + b + a);
            Assert.Equal(new[] { a, b }, druck.ReadKDLsFromDataRow());
            // Separated form: Guids split by '|' with a trailing separator, which must not yield
            // an empty or extra entry. The order b, a is kept.
            dt.Rows[0][0] = b + "|" + a + "|";
            Assert.Equal(new[] { b, a }, druck.ReadKDLsFromDataRow());
        }

        [Fact]
        public void Turnover_automation_loads_all_rules_and_takes_a_responsibility_once_and_can_take_it_again_after_removal()
        {
            Login(typeof(UmsatzDeklarationAutomation));
            var auto = new UmsatzDeklarationAutomation();
            // Loading all rules takes no key and is expected to reach the
            // UmsatzDeklarationAutomation select.
            Assert.Equal("exec eCert_UmsatzDeklarationAutomation@Sel", Traced(() => auto.GetDaten()).SqlCall);
            // The recipient table takes its name from the class constant, so it carries the name
            // the class declares.
            var recipients = Table(UmsatzDeklarationAutomation.UMSATZDEKLARATIONAUTOMATIONEMPFAENGER, "PK_UmsatzDeklarationAutomationEmpfaenger:g", "FK_UmsatzDeklarationAutomation:g", "FK_Objekt:g", "ObjektTyp:i");
            auto.DsDaten.Tables.Add(recipients);
            Guid rule = Guid.NewGuid(), resp = Guid.NewGuid();

            // Adding the same responsibility to the same rule twice must leave one recipient row,
            // typed as a category.
            auto.AddVerantwortlichkeit(rule, resp, "QS");
            auto.AddVerantwortlichkeit(rule, resp, "QS");
            Assert.Equal((int)VerantwortlichkeitObjektTyp.Kategorie, recipients.Rows.Cast<DataRow>().Single()["ObjektTyp"]);

            // Accepting first turns the recipient into a stored row, so the removal is tested on a
            // row the database would hold. The final add then checks that a removed responsibility
            // can be taken again.
            recipients.AcceptChanges();
            auto.RemoveVerantwortlichkeit(rule, resp, "QS");
            Assert.False(auto.HasVerantwortlichkeit(rule, resp));
            auto.AddVerantwortlichkeit(rule, resp, "QS");
            Assert.True(auto.HasVerantwortlichkeit(rule, resp));
        }

        /// <summary>Answers every load with a copy of the rows stored in the database.</summary>
        class ObjektWithStoredRoles : Objekt
        {
            /// <summary>
            /// The stored roles; TableDao hands out a copy on every load, so the object's in-memory
            /// edits never reach this table.
            /// </summary>
            public DataTable Stored;
            protected override IDataAccessObject getDataAccessObject(string name) { return new TableDao(Stored); }
        }

        /// <summary>
        /// A role is stored, accepted, then deleted in memory. DataTable.Select skips deleted rows
        /// by default, so the first assertion sees only current rows and fails if a reload revived
        /// the role. The second assertion checks that the original row still carries its deletion
        /// for the save.
        /// </summary>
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
            // Attribute 5 is the one the deleted row held, so a reload that ignored the pending
            // deletion would add it back.
            objekt.EnsureObjektRollenLoaded(1, 5, Guid.Empty, "Edit");

            Assert.Empty(roles.Select("FK_Attribute = 5"));
            Assert.Equal(DataRowState.Deleted, roles.Rows[0].RowState);
        }

        [Fact]
        public void A_new_log_file_holds_only_the_new_text()
        {
            // A fresh folder per run: the Guid in N format is 32 hex digits with no dashes, so no
            // file from another run can be in it.
            string folder = Path.Combine(Path.GetTempPath(), "eclib-log-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);

            // The first write leaves content that the second file must not carry over.
            LogFile.WriteLogFile("erster Lauf", folder, ".sql");
            FileInfo log = LogFile.WriteLogFile("zweiter Lauf", folder, ".sql");

            // TrimEnd allows a trailing line break after the text. Any text left from the first
            // write would make the strings differ.
            Assert.Equal("zweiter Lauf", File.ReadAllText(log.FullName).TrimEnd());
        }

        /// <summary>Answers every load with a copy of the given table.</summary>
        class TableDao : DataAccessBaseObject
        {
            /// <summary>
            /// Kept by reference. Both GetDaten overloads return table.Copy(), which copies schema,
            /// rows and row states, so the business object gets its own instance on every load and
            /// two loads never share rows.
            /// </summary>
            readonly DataTable table;
            public TableDao(DataTable table) { this.table = table; }
            public override DataTable GetDaten(params string[] param) { return table.Copy(); }
            public override DataTable GetDaten() { return table.Copy(); }
        }

        /// <summary>
        /// Adds no behaviour to PersonSucheExtendedWeb; Login checks it under its nested full name.
        /// </summary>
        class SearchFilters : PersonSucheExtendedWeb { }

        [Fact]
        public void Saved_search_filter_with_an_apostrophe_in_its_name_is_updated_in_place()
        {
            Login(typeof(SearchFilters));
            var search = new SearchFilters();
            var filters = Table(PersonSucheExtendedWeb.TABLE_NAME, "PK_PersonSucheExtendedWeb:g", "ID", "Temp:b", "Filter", "QuickSearch:b", "FK_User:g");
            search.DsDaten.Tables.Add(filters);

            // The name holds a single quote, a character that must be doubled inside a DataTable
            // filter literal. The second call with the same name must find the first filter and
            // return its key instead of adding another.
            Guid pk = search.UpdateFilter("Müller's Höfe", "Ort=Graz");
            Assert.Equal(pk, search.UpdateFilter("Müller's Höfe", "Ort=Linz"));
            // Single fails if the second call added a row; the one row left must carry the second
            // filter text.
            Assert.Equal("Ort=Linz", filters.Rows.Cast<DataRow>().Single()["Filter"]);
        }

        class BatchMailFromDatabase : Postsammelausgang
        {
            /// <summary>
            /// Each requested table comes back empty with only a Guid key column PK_&lt;name&gt;,
            /// so a load succeeds for whatever tables the object asks for.
            /// </summary>
            protected override IDataAccessObject getDataAccessObject(string name) { return new TableDao(Table(name, "PK_" + name + ":g")); }
        }

        [Fact]
        public void Batch_mail_loads_again_into_the_same_object()
        {
            Login(typeof(BatchMailFromDatabase));
            var batch = new BatchMailFromDatabase();
            string pk = Guid.NewGuid().ToString();

            // DataSet.Tables.Add rejects a second table with an existing name, so loading twice
            // with the same key passes only if the second load does not add its tables again.
            batch.GetDaten(new[] { pk });
            batch.GetDaten(new[] { pk });

            // Ordinal sorting keeps the expected order independent of culture. Postsammelausgaenge
            // comes before Postsammelausgang ('e' sorts before 'n'), and Postsammelausgang comes
            // before the longer PostsammelausgangDokumente. Exactly four names means no duplicate
            // tables under changed names either.
            Assert.Equal(new[] { "Organisation", "Postsammelausgaenge", "Postsammelausgang", "PostsammelausgangDokumente" },
                batch.DsDaten.Tables.Cast<DataTable>().Select(t => t.TableName).OrderBy(n => n, StringComparer.Ordinal));
        }

        class PrintListInTwoLanguages : PrintReportDocumente
        {
            /// <summary>
            /// The report variant that both the report row and the language rows refer to.
            /// </summary>
            public readonly Guid Variante = Guid.NewGuid();
            /// <summary>
            /// Built for de-DE, the same culture Login puts in the ticket.
            /// </summary>
            public PrintListInTwoLanguages() : base("de-DE") { }
            protected override IDataAccessObject getDataAccessObject(string name)
            {
                // TBLPRINT gets one report that is released but not selected. Every other table
                // requested gets two language rows, de and en, for the same variant.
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

            // new string[1] passes one null parameter. Loading twice checks that the language
            // columns from the first load do not clash with the second.
            print.GetDaten(new string[1]);
            print.GetDaten(new string[1]);

            // Single: the report row must not be duplicated by the second load.
            DataRow row = print.DsDaten.Tables[PrintReportDocumente.TBLPRINT].Rows.Cast<DataRow>().Single();
            // de, the language of the constructor and the ticket, is expected Checked and en
            // UnChecked; Selected must turn from the stored false to true.
            Assert.Equal((int)PrintReportDocumente.CheckState.Checked, row["de"]);
            Assert.Equal((int)PrintReportDocumente.CheckState.UnChecked, row["en"]);
            Assert.Equal(true, row["Selected"]);
        }

        class ParameterList : Parametrisieren
        {
            /// <summary>
            /// Every table comes back empty, with Name and Wert string columns.
            /// </summary>
            protected override IDataAccessObject getDataAccessObject(string name) { return new TableDao(Table(name, "Name", "Wert")); }
        }

        [Fact]
        public void Parameter_list_load_leaves_the_shared_lookups_of_later_screens_alone()
        {
            Login(typeof(ParameterList));
            // The load runs on a throwaway instance, then a fresh instance's metadata is checked.
            // A load that put its table into metadata shared between instances would fail this
            // assertion.
            new ParameterList().GetDaten(new string[0]);

            Assert.False(new ParameterList().DsMetaDaten.Tables.Contains("Parametrisieren"));
        }

        /// <summary>Keeps, per saved table, whether it was written inside the running transaction.</summary>
        class SaveLog : DataAccessBaseObject
        {
            /// <summary>
            /// The list the owning object exposes as Saved; every Update appends one entry to it.
            /// </summary>
            readonly List<string> log;
            public SaveLog(List<string> log) { this.log = log; }
            /// <summary>
            /// Logs before it may throw, so the rejected menu table still appears in the log. The "
            /// (outside)" suffix marks a save made while IsInTransaction was false, so comparing
            /// names shows whether each table was written inside a transaction.
            /// </summary>
            public override void Update(DataTable daten)
            {
                log.Add(daten.TableName + (IsInTransaction ? "" : " (outside)"));
                // Only the menu-link table is rejected; it is last in the expected order, so every
                // other table is written before the failure.
                if (daten.TableName == STAktionskategorien.AktKatZuMenue)
                    throw new InvalidOperationException("menu link rejected");
            }
        }

        class Kategorien : STAktionskategorien
        {
            public readonly List<string> Saved = new List<string>();
            /// <summary>
            /// The one-argument request is forwarded with t1 false, which gives a DAO without the
            /// object's transaction; only requests with t1 true share Trans.
            /// </summary>
            protected override IDataAccessObject getDataAccessObject(string name) { return getDataAccessObject(name, false); }
            protected override IDataAccessObject getDataAccessObject(string name, bool t1)
            {
                var dao = new SaveLog(Saved);
                // Sharing Trans is what lets SaveLog report IsInTransaction as true.
                if (t1) dao.Trans = Trans;
                return dao;
            }
        }

        /// <summary>
        /// Five empty tables are added by name. Update must write all five in this order and then
        /// let the menu failure propagate. Because no entry carries " (outside)", each save, the
        /// link tables included, ran inside the transaction.
        /// </summary>
        [Fact]
        public void Action_categories_save_their_links_in_the_one_transaction_and_a_failed_save_is_reported()
        {
            Login(typeof(Kategorien));
            var kat = new Kategorien();
            foreach (string name in new[] { STAktionskategorien.AktKat, "STAktionsKategorienZuAktionen", "AktionsKatZuAktionZuModule", "AktionsKatZuAktionZuRolle", STAktionskategorien.AktKatZuMenue })
                kat.DsDaten.Tables.Add(name);

            // Assert.Throws matches the exact type, so the DAO's exception must come out of Update
            // unwrapped.
            Assert.Throws<InvalidOperationException>(() => kat.Update());
            Assert.Equal(new[] { STAktionskategorien.AktKat, "STAktionsKategorienZuAktionen", "AktionsKatZuAktionZuModule", "AktionsKatZuAktionZuRolle", STAktionskategorien.AktKatZuMenue }, kat.Saved.ToArray());
        }

        /// <summary>Answers every load with an empty table of the customer link columns, named after the object.</summary>
        class CustomerLinkDao : DataAccessBaseObject
        {
            readonly string name;
            public CustomerLinkDao(string name) { this.name = name; }
            /// <summary>
            /// Every load yields an empty table, with only the customer-link schema under the
            /// requested name.
            /// </summary>
            public override DataTable GetDaten(params string[] param)
            {
                return Table(name, "FK_Kunde:g", "DatumVon:d", "Art", "FK_User:g", "TimeStamp:d", "Del:i", "StallNr", "MaxPlaetze:i");
            }
        }

        class Stallsysteme : StallsystemeZuKunde
        {
            /// <summary>
            /// Both customer-link objects read through CustomerLinkDao.
            /// </summary>
            protected override IDataAccessObject getDataAccessObject(string name) { return new CustomerLinkDao(name); }
        }

        class Bruetereien : BruetereienZuKunde
        {
            protected override IDataAccessObject getDataAccessObject(string name) { return new CustomerLinkDao(name); }
        }

        /// <summary>
        /// Each object loads one customer and then another. NewRow fills only column defaults, so
        /// the assertions check that the second load reset those defaults (the customer key, and
        /// for stalls the kind) rather than keeping the first customer's values.
        /// </summary>
        [Fact]
        public void Links_added_after_opening_another_customer_belong_to_that_customer()
        {
            Login(typeof(Stallsysteme), typeof(Bruetereien));
            Guid first = Guid.NewGuid(), second = Guid.NewGuid();

            var stalls = new Stallsysteme();
            // The second argument is the kind of link; the second load changes both customer and
            // kind.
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
                // Reports every key in param[0], split at '|', as changed in the database: a later
                // stamp than the test's row, a user name and a number. new Guid throws
                // FormatException on any part that is not a Guid, including the empty part after a
                // trailing '|'.
                var dt = Table("SanktionUndFristenManagementChangeInfo", "PK_Fristenmanagement:g", "Timestamp:d", "Username", "Number");
                foreach (string pk in param[0].Split('|'))
                    dt.Rows.Add(new Guid(pk), new DateTime(2024, 6, 1), "anna", "F-1");
                return dt;
            }
        }

        class Deadlines : SanktionUndFristenManagement
        {
            /// <summary>
            /// Built with the same arguments as the deadline objects above, but with every request
            /// going to ChangedDeadlinesDao.
            /// </summary>
            public Deadlines() : base(Guid.NewGuid().ToString(), PkUser.ToString(), null, ValnoVio.eCInterfaces.Checkliste.KontrollModusEnum.None) { }
            protected override IDataAccessObject getDataAccessObject(string name) { return new ChangedDeadlinesDao(); }
        }

        /// <summary>
        /// The stored row is accepted with a stamp one month older than the one the DAO reports,
        /// then deleted in memory. The check must still include the deleted row and report the
        /// change made by the other user.
        /// </summary>
        [Fact]
        public void Deleting_a_deadline_changed_meanwhile_by_someone_else_reports_that_change()
        {
            Login(typeof(Deadlines), typeof(FristenFilter));
            var sf = new Deadlines();
            var dt = Table(SanktionUndFristenManagement.SuFMgmt, "PK_Fristenmanagement:g", "Timestamp:d");
            // Keyed on PK_Fristenmanagement, whose value is what the DAO must be asked about.
            dt.PrimaryKey = new[] { dt.Columns[0] };
            dt.Rows.Add(Guid.NewGuid(), new DateTime(2024, 5, 1));
            dt.AcceptChanges();
            sf.DsDaten.Tables.Add(dt);
            dt.Rows[0].Delete();

            var changes = sf.CheckRowsModifiedInDb();

            // Single: one deleted row gives one reported change.
            Assert.Equal("anna", changes.Single().Username);
        }

        /// <summary>Answers the load with one template and keeps the table handed to the save.</summary>
        class TemplateDao : DataAccessBaseObject
        {
            /// <summary>
            /// The very table passed to Update, not a copy, so the assertion sees exactly what the
            /// object handed over.
            /// </summary>
            public DataTable Saved;
            public override DataTable GetDaten(params string[] param)
            {
                // The loaded table is named Vorlagenarten and holds one template caption.
                var dt = Table("Vorlagenarten", "Bezeichnung");
                dt.Rows.Add("Brief");
                return dt;
            }
            public override void Update(DataTable daten) { Saved = daten; }
        }

        class Vorlagenarten : StandardVorlagen
        {
            public readonly TemplateDao Dao = new TemplateDao();
            /// <summary>
            /// The constructor argument names the source. All requests share the one Dao so the
            /// test can read what was saved.
            /// </summary>
            public Vorlagenarten() : base("Vorlagenarten") { }
            protected override IDataAccessObject getDataAccessObject(string name) { return Dao; }
        }

        [Fact]
        public void Standard_templates_of_another_source_save_the_loaded_table()
        {
            Login(typeof(Vorlagenarten));
            var vorlagen = new Vorlagenarten();
            // After the load the data is expected under StandardVorlagen, whatever name the DAO
            // gave it, and the edit made there must reach the save.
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
            // Header columns come first, then the decimal amount columns whose order the header's
            // Rows.Add relies on.
            var head = Table("UmsatzDeklaration", "DeklarationWaehrung", "keineJahresGebuehr:b", "artikelVonAbsatzPosten:b", "FK_Artikel");
            foreach (string c in new[] { "DeklarationBuchKurs", "BuchkursVerr", "Gutschrift", "SummeAkonto", "SummeAkontoVerr", "SummeAkontoRD",
                "SummeUmsatz", "SummeUmsatzVerr", "SummeUmsatzRD", "SummeAbzug", "SummeAbzugRD", "SummeAbzugVerr", "Lizenzgebuehr", "LizenzgebuehrRD",
                "LizenzgebuehrVerr", "LizNachAbzug", "LizNachAbzugRD", "LizNachAbzugVerr", "SchlussRe", "SchlussReRD", "SchlussReVerr",
                "nurSchlussRe", "nurSchlussReRD", "nurSchlussReVerr" })
                head.Columns.Add(c, typeof(decimal));
            // Positional values: EUR as declaration currency, annual fee not waived, article not
            // taken from the sales items, no article, both booking rates 1, and zero credit and
            // advance sums. Every other amount starts as DBNull.
            head.Rows.Add("EUR", false, false, null, 1m, 1m, 0m, 0m, 0m);
            dekl.DsDaten.Tables.Add(head);
            // Turnover items and deductions get the same layout: the item keys and flags, then
            // each amount with its Basis, Verr and RD variants. The Contains check adds each
            // column only once.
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
                // Each tuple is table, posting type, currency, amount and rate. The row has no
                // person or article, useArtikel4Calculation false, the posting type, effect 0 and
                // the currency; the amounts are then set by name.
                DataRow item = ((DataTable)v[0]).Rows.Add(null, null, false, v[1], 0, v[2]);
                item["Gesamtbetrag"] = v[3];
                item["PercentValue"] = 10m;
                item["DeklarationBuchKurs"] = v[4];
            }

            // calcValues works on the tables in DsDaten and returns the header row holding the
            // sums.
            DataRow row = dekl.calcValues(null);

            Assert.Equal(50m, row["SummeUmsatz"]);       // 100 USD considered is 50 EUR
            // 1000 USD × 10 % = 100 USD, and at 2 USD per EUR that is 50 EUR. Verr equals the
            // plain sum because the header's rates are 1, so the item must not be converted a
            // second time.
            Assert.Equal(50m, row["SummeUmsatzVerr"]);
            // 200 EUR × 10 % = 20, taken from the deduction alone.
            Assert.Equal(20m, row["nurSchlussRe"]);
            Assert.Equal(70m, row["SchlussRe"]);         // 50 fee + 20 final-invoice-only deduction
        }

        /// <summary>Answers every load with a copy of the given table and keeps the rows handed to the save.</summary>
        class CopyingDao : TableDao
        {
            /// <summary>
            /// Holds the saved DataRow objects themselves, so a row changed after its save would
            /// show its new value here.
            /// </summary>
            public readonly List<DataRow> Saved = new List<DataRow>();
            public CopyingDao(DataTable table) : base(table) { }
            public override void Update(DataTable daten) { Saved.AddRange(daten.Rows.Cast<DataRow>()); }
        }

        class Formulas : VerarbeitungsproduktRezepturen
        {
            /// <summary>
            /// Formulas read and save through whichever CopyingDao the test supplies.
            /// </summary>
            public CopyingDao Dao;
            protected override IDataAccessObject getDataAccessObject(string name) { return Dao; }
        }

        /// <summary>
        /// The same object copies from one product to two new ones. Saved keeps row references, so
        /// if the second copy reused and re-pointed the first copy's row, both entries would read
        /// second and the comparison would fail.
        /// </summary>
        [Fact]
        public void The_same_object_copies_the_formulas_of_a_product_twice()
        {
            Login(typeof(Formulas));
            var stored = Table("VerarbeitungsproduktRezepturen", "PK_VerarbeitungsproduktRezepturen:g", "FK_Verarbeitungsprodukt:g");
            // One stored formula, so each copy saves exactly one row.
            stored.Rows.Add(Guid.NewGuid(), Guid.NewGuid());
            var formulas = new Formulas { Dao = new CopyingDao(stored) };
            Guid from = Guid.NewGuid(), first = Guid.NewGuid(), second = Guid.NewGuid();

            formulas.CopyFormulasToNewProdukt(from, first);
            formulas.CopyFormulasToNewProdukt(from, second);

            Assert.Equal(new[] { first, second }, formulas.Dao.Saved.Select(r => (Guid)r["FK_Verarbeitungsprodukt"]));
        }

        /// <summary>
        /// Two products are created one after the other for different processors. The rows and
        /// their FK_Verarbeiter must follow the calls, so neither processor may end up on the
        /// other's product.
        /// </summary>
        [Fact]
        public void New_processed_products_belong_to_the_processor_each_was_created_for()
        {
            Login(typeof(VerarbeitungsproduktSuche));
            var suche = new VerarbeitungsproduktSuche();
            var products = Table(VerarbeitungsproduktSuche._VerarbeitungsproduktSuche, "PK_VerarbeitungsproduktZuVerarbeiter:g", "FK_Verarbeiter:g");
            // The table is keyed on the link Guid, so the two new rows need distinct keys; a
            // repeated key would raise a ConstraintException.
            products.PrimaryKey = new[] { products.Columns[0] };
            suche.DsDaten.Tables.Add(products);
            Guid a = Guid.NewGuid(), b = Guid.NewGuid();

            suche.CreateVerarbeitungsprodukt(a);
            suche.CreateVerarbeitungsprodukt(b);

            Assert.Equal(new object[] { a, b }, products.Rows.Cast<DataRow>().Select(r => r["FK_Verarbeiter"]).ToArray());
        }

        class BrandsOfProducts : VerarbeitungsproduktZuBrands
        {
            protected override IDataAccessObject getDataAccessObject(string name)
            {
                // Every table comes back empty with the brand-link columns, so loads succeed for
                // any product key.
                return new TableDao(Table(name, "PK_Brand:g", "Del:b", "FK_Brand:g", "FK_VerarbeitungsproduktZuVerarbeiter:g"));
            }
        }

        [Fact]
        public void Brand_link_added_after_loading_another_product_belongs_to_that_product()
        {
            Login(typeof(BrandsOfProducts));
            var brands = new BrandsOfProducts();
            // Metadata is loaded before the two product loads. NewRow fills only defaults, so the
            // product key must come from the second load.
            brands.GetMetaDaten();
            Guid first = Guid.NewGuid(), second = Guid.NewGuid();

            brands.GetDaten(first);
            brands.GetDaten(second);

            Assert.Equal(second, brands.DsDaten.Tables["VerarbeitungsproduktZuBrands"].NewRow()["FK_VerarbeitungsproduktZuVerarbeiter"]);
        }

        class OutgoingInvoices : VorlageRechnung
        {
            /// <summary>
            /// Write-only access to the inherited DsMeta, so a test can put in its own lookup set.
            /// </summary>
            public DataSet Lookups { set { DsMeta = value; } }
        }

        class IncomingInvoices : VorlageEingangsRechnung
        {
            public DataSet Lookups { set { DsMeta = value; } }
        }

        /// <summary>
        /// Each set happens on a throwaway instance and each read on a new one, so the lookups are
        /// held beyond one instance. The two template classes must each return their own set rather
        /// than whichever was written last.
        /// </summary>
        [Fact]
        public void Outgoing_and_incoming_invoice_templates_keep_their_own_lookups()
        {
            Login(typeof(OutgoingInvoices), typeof(IncomingInvoices));
            new OutgoingInvoices().Lookups = new DataSet("Ausgang");
            new IncomingInvoices().Lookups = new DataSet("Eingang");

            Assert.Equal("Ausgang", new OutgoingInvoices().DsMetaDaten.DataSetName);
            Assert.Equal("Eingang", new IncomingInvoices().DsMetaDaten.DataSetName);
        }

        class RejectedSave : DataAccessBaseObject
        {
            /// <summary>
            /// Fails every save, so a caller's handling of a rejected write can be checked.
            /// </summary>
            public override void Update(DataTable daten) { throw new InvalidOperationException("rejected"); }
        }

        class InvoiceTemplateSearch : VorlageRechnungsSuche
        {
            /// <summary>
            /// Only the two-argument request is overridden; the test expects Update to reach it.
            /// </summary>
            protected override IDataAccessObject getDataAccessObject(string name, bool t1) { return new RejectedSave(); }
        }

        [Fact]
        public void A_failed_save_of_the_invoice_template_search_is_reported()
        {
            Login(typeof(InvoiceTemplateSearch));
            var search = new InvoiceTemplateSearch();
            search.DsDaten.Tables.Add("VorlageRechnungsSuche");

            // The rejection must come out of Update as the same InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => search.Update());
        }

        class ConsumerTest : WSConsumerTest
        {
            public readonly Guid Provider = Guid.NewGuid();
            protected override IDataAccessObject getDataAccessObject(string name)
            {
                // WSProvider gets one row for the test's provider. Every other table, the method
                // assignments included, gets two rows: one for that provider and one for another.
                if (name == "WSProvider")
                {
                    var providers = Table(name, "PK_WSProvider:g");
                    providers.Rows.Add(Provider);
                    return new TableDao(providers);
                }
                var methods = Table(name, "FK_WSProvider:g");
                methods.Rows.Add(Provider);
                methods.Rows.Add(Guid.NewGuid());
                return new TableDao(methods);
            }
        }

        [Fact]
        public void Consumer_test_loads_one_provider_beside_the_method_assignments_of_all()
        {
            Login(typeof(ConsumerTest));
            var test = new ConsumerTest();

            // Loading by the provider key keeps one provider row. The all-methods table keeps both
            // rows, the other provider's included, so that table is not narrowed to the key.
            test.GetDaten(new[] { test.Provider.ToString() });

            Assert.Single(test.DsDaten.Tables["WSProvider"].Rows);
            Assert.Equal(2, test.DsDaten.Tables["WSProviderZuWSMethodesAll"].Rows.Count);
        }

        [Fact]
        public void Import_export_data_given_again_replaces_the_table_in_the_data_set()
        {
            Login(typeof(WSImportExportManager));
            var manager = new WSImportExportManager();
            var first = Table("Import", "Name");
            first.Rows.Add("alt");
            var second = Table("Import", "Name");
            second.Rows.Add("neu");

            // Both tables are named Import, yet the result is read under ImportExportData. The
            // second call must replace the first table, leaving only its row.
            manager.SetImportExportDatatable(first);
            manager.SetImportExportDatatable(second);

            Assert.Equal("neu", manager.DsDaten.Tables["ImportExportData"].Rows.Cast<DataRow>().Single()["Name"]);
        }

        class MethodList : WSMethodList
        {
            public readonly List<string> Saved = new List<string>();
            /// <summary>
            /// Every save request, whatever t1 says, gets a SaveLog sharing the object's
            /// transaction.
            /// </summary>
            protected override IDataAccessObject getDataAccessObject(string name, bool t1) { return new SaveLog(Saved) { Trans = Trans }; }
        }

        class ProviderTakeover : WSProviderTemporaryTakeover
        {
            public readonly List<string> Saved = new List<string>();
            protected override IDataAccessObject getDataAccessObject(string name, bool t1) { return new SaveLog(Saved) { Trans = Trans }; }
        }

        class ConsumerTakeover : WSConsumerTemporaryTakeover
        {
            public readonly List<string> Saved = new List<string>();
            protected override IDataAccessObject getDataAccessObject(string name, bool t1) { return new SaveLog(Saved) { Trans = Trans }; }
        }

        /// <summary>
        /// Each takeover holds more tables than it is expected to save. The method list saves its
        /// one table, and each takeover saves only its login table, not its import-procedures
        /// table. No entry has the " (outside)" suffix, so these saves ran inside the transaction.
        /// </summary>
        [Fact]
        public void Web_service_method_list_and_takeovers_save_the_tables_they_loaded()
        {
            Login(typeof(MethodList), typeof(ProviderTakeover), typeof(ConsumerTakeover));
            var list = new MethodList();
            list.DsDaten.Tables.Add("WSMethodesList");
            var provider = new ProviderTakeover();
            provider.DsDaten.Tables.Add("WSProviderTemporaryTakeoverLogin");
            provider.DsDaten.Tables.Add("WSProviderTemporaryTakeoverImportProcedures");
            var consumer = new ConsumerTakeover();
            consumer.DsDaten.Tables.Add("WSConsumerTemporaryTakeoverLogin");
            consumer.DsDaten.Tables.Add("WSConsumerTemporaryTakeoverImportProcedures");

            list.Update();
            provider.Update();
            consumer.Update();

            Assert.Equal(new[] { "WSMethodesList" }, list.Saved);
            Assert.Equal(new[] { "WSProviderTemporaryTakeoverLogin" }, provider.Saved);
            Assert.Equal(new[] { "WSConsumerTemporaryTakeoverLogin" }, consumer.Saved);
        }
    

        /// <summary>Answers a load for one module with its template, a load for all modules (null) with the templates of A and B.</summary>
        class TemplatesPerModuleDao : DataAccessBaseObject
        {
            public override DataTable GetDaten(params string[] param)
            {
                var dt = Table("ConformationVorlageZuModul", "FK_Module", "Vorlage");
                // A null param[0] asks for all modules and yields rows for A and B; any other
                // value yields one row for that exact value. If the object passed the joined text
                // A|B straight through, the answer would be one row for module A|B and the
                // assertion below would find no B row.
                foreach (string m in param[0] == null ? new[] { "A", "B" } : new[] { param[0] })
                    dt.Rows.Add(m, "Vorlage " + m);
                return dt;
            }
        }

        class ConformationTemplates : WebConformationAccess
        {
            protected override IDataAccessObject getDataAccessObject(string name) { return new TemplatesPerModuleDao(); }
        }

        [Fact]
        public void Conformation_templates_of_several_modules_load_the_modules_an_earlier_call_did_not()
        {
            Login();
            var access = new ConformationTemplates();
            // Module A is loaded alone first; the later request names A and B together and must
            // bring in B's template.
            access.DTConformationVorlageZuModul("A");

            // The quoted literal matches FK_Module exactly, and Single requires B to appear once,
            // not once per load.
            Assert.Single(access.DTConformationVorlageZuModul("A|B").Select("FK_Module = 'B'"));
        }

        /// <summary>Keeps a copy of every table handed to the save.</summary>
        class CopySaveDao : DataAccessBaseObject
        {
            readonly List<DataTable> saved;
            public CopySaveDao(List<DataTable> saved) { this.saved = saved; }
            /// <summary>
            /// daten.Copy() keeps rows with their states, so a deleted row still reads as Deleted
            /// after the save has returned.
            /// </summary>
            public override void Update(DataTable daten) { saved.Add(daten.Copy()); }
        }

        class Projekt : Webproject
        {
            public readonly List<DataTable> Saved = new List<DataTable>();
            /// <summary>
            /// Built for project 7, the key of the Webproject row the test adds, with the second
            /// constructor flag false.
            /// </summary>
            public Projekt() : base(7, false) { }
            protected override IDataAccessObject getDataAccessObject(string name, bool t1) { return new CopySaveDao(Saved); }
        }

        [Fact]
        public void Module_removed_from_a_web_project_is_saved_as_deleted()
        {
            Login(typeof(Projekt));
            var project = new Projekt();
            DataTable row = Table("Webproject", "PK_Webproject:i", "RequiresNoModules:b");
            row.Rows.Add(7, false);
            project.DsDaten.Tables.Add(row);
            // The four link tables share a minimal layout: the project key and a module column.
            foreach (string name in new[] { "ModuleZuWebproject", "ClientZuWebproject", Webproject._SpracheZuWebProject, "FremdProviderZuWebProject" })
                project.DsDaten.Tables.Add(Table(name, "FK_Webproject:i", "FK_Module"));
            project.DsDaten.Tables["ModuleZuWebproject"].Rows.Add(7, "A");
            // Accepting the whole set turns the module link into a stored row, so Delete marks it
            // Deleted instead of removing it as it would an Added row.
            project.DsDaten.AcceptChanges();
            project.DsDaten.Tables["ModuleZuWebproject"].Rows[0].Delete();

            project.Update();

            // RowState stays readable on a deleted row, while reading its values would throw, so
            // only the state is compared.
            Assert.Equal(DataRowState.Deleted, project.Saved.Single(t => t.TableName == "ModuleZuWebproject").Rows[0].RowState);
        }

        class ProductSearch : WelvoViaSearch
        {
            protected override IDataAccessObject getDataAccessObject(string name)
            {
                // Web categories come back empty. The search table holds one unmarked product,
                // keyed on PK_Produkt.
                if (name == "WelvoViaWebKategorie")
                    return new TableDao(Table(name, "PK_WebKategorie:i", "Bezeichnung"));
                var found = Table(name, "PK_Produkt:i", "JaNein:b");
                found.PrimaryKey = new[] { found.Columns[0] };
                found.Rows.Add(1, false);
                return new TableDao(found);
            }
        }

        /// <summary>
        /// Categories are loaded before the search, and the found product is then marked for
        /// printing. Clearing must unmark it in the very table instance the test holds.
        /// </summary>
        [Fact]
        public void Clearing_the_print_list_after_loading_the_web_categories_unmarks_the_found_products()
        {
            Login();
            var search = new ProductSearch();
            search.GetWebKategorien("1");
            // new string[1] passes a single null parameter.
            search.GetDaten(new string[1]);
            DataTable found = search.DsDaten.Tables["WelvoViaSearch"];
            found.Rows[0]["JaNein"] = true;

            search.ClearPrint();

            Assert.Equal(false, found.Rows[0]["JaNein"]);
        }

        /// <summary>Saves like a data adapter, which accepts the saved rows; the alternative codes are rejected.</summary>
        class AcceptingDao : DataAccessBaseObject
        {
            /// <summary>
            /// Accepts each table after writing it, as a data adapter does, so a saved table loses
            /// its pending changes. The alternative-code table is rejected instead.
            /// </summary>
            public override void Update(DataTable daten)
            {
                if (daten.TableName == "AlterNativerCodeZuTable")
                    throw new InvalidOperationException("code rejected");
                daten.AcceptChanges();
            }
        }

        class Wertelisten : WerteListen
        {
            /// <summary>
            /// Every save request gets a fresh AcceptingDao.
            /// </summary>
            protected override IDataAccessObject getDataAccessObject(string name, bool t1) { return new AcceptingDao(); }
        }

        [Fact]
        public void Value_list_edit_stays_pending_when_a_later_table_of_the_save_fails()
        {
            Login(typeof(Wertelisten));
            var listen = new Wertelisten();
            // WerteListen comes before AlterNativerCodeZuTable. The DAO accepts whatever it is
            // handed, so the assertion fails if the live WerteListen table reached the DAO and its
            // acceptance survived the later failure.
            foreach (string name in new[] { "WerteListen", "WerteListenItems", "WerteListenItemsLoc", "AlterNativerCodeZuTable" })
                listen.DsDaten.Tables.Add(Table(name, "PK_StArt:i", "Bezeichnung"));
            DataTable lists = listen.DsDaten.Tables["WerteListen"];
            lists.Rows.Add(1, "Farben");
            lists.AcceptChanges();
            lists.Rows[0]["Bezeichnung"] = "Farbtöne";

            Assert.Throws<InvalidOperationException>(() => listen.Update());
            Assert.Equal(DataRowState.Modified, lists.Rows[0].RowState);
        }

        /// <summary>A history with an optional committed row and one action that sets no validity.</summary>
        static WorkflowProtokoll Protokoll(string committedValidity)
        {
            // Each call logs in again and builds a new WorkflowProtokoll with its own data set.
            Login(typeof(WorkflowProtokoll));
            var protokoll = new WorkflowProtokoll { Daten = new DataSet() };
            // History columns; the committed row fills the first ten by position.
            DataTable history = Table(WorkflowProtokoll.DATATABLENAME, "RowStateID:i", "FK_Objekt:g", "FK_Status", "Status", "StatusValid",
                "PersonUser", "CssPostFix", "FK_Workflow:g", "Del:b", "FK_StatusValid", "AnniversaryDate:d", "IssueDate:d", "expiryDate:d", "FK_Person", "FK_Kontrollstelle");
            // RowStateID 0, status 4 with its texts, not deleted, and the given validity in
            // FK_StatusValid.
            if (committedValidity != null)
                history.Rows.Add(0, null, "4", "Offen", "gültig", null, null, null, false, committedValidity);
            DataTable actions = Table(WorkflowProtokoll.STR_CertificateHolderStatusZuAction, "FK_Status:i", "FK_Action:i", "Action", "FK_StatusValid", "StatusValid");
            // Action 5 for status 5 names neither a validity key nor a validity text.
            actions.Rows.Add(5, 5, "Ändern", null, null);
            protokoll.Daten.Tables.Add(history);
            protokoll.Daten.Tables.Add(actions);
            return protokoll;
        }

        [Fact]
        public void Action_without_its_own_validity_takes_that_of_the_committed_status_and_none_in_a_new_workflow()
        {
            WorkflowProtokoll protokoll = Protokoll("3");
            // With committed validity 3, the action adds a second row that also takes 3. Without a
            // history row, the single row the action adds stays without validity.
            protokoll.setAction("5");
            Assert.Equal(new object[] { "3", "3" }, protokoll.TDProtokoll.Rows.Cast<DataRow>().Select(r => r["FK_StatusValid"]).ToArray());

            protokoll = Protokoll(null);
            protokoll.setAction("5");
            Assert.Equal(DBNull.Value, protokoll.TDProtokoll.Rows.Cast<DataRow>().Single()["FK_StatusValid"]);
        }

        [Fact]
        public void Clearing_the_certification_result_unticks_the_row_and_empties_its_validity()
        {
            Login();
            // Without its constructor, which reads settings, roles and translations from the database.
            var zert = (Zertifizierung)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(Zertifizierung));
            var dt = Table("Zertifizierung", "locked", "RowStateID", "FK_BioStatus:i", "JaNein:b", "GueltigBis:d", "ZertifiziertAm:d", "FK_KonzertDienstleistung:g", "FK_Zertifizierer", "ZertifiziererName");
            DataRow row = dt.Rows.Add("false", "0", 3047001, true, DateTime.Today.AddYears(1), DateTime.Today, Guid.NewGuid(), Guid.NewGuid().ToString(), "Prüfer");
            // The result is cleared first, and setData is then told that FK_BioStatus changed.
            row["FK_BioStatus"] = DBNull.Value;

            // With UpdateZertifizierungGueltigBis true, clearing the result is expected to untick
            // JaNein and to empty GueltigBis, which held a date one year ahead.
            zert.setData(row, new Zertifizierung.SetDataArgs(Guid.Empty, "FK_BioStatus", null, null) { UpdateZertifizierungGueltigBis = true });

            Assert.Equal(false, row["JaNein"]);
            Assert.Equal(DBNull.Value, row["GueltigBis"]);
        }

        [Fact]
        public void Rejected_certifications_keep_their_rows_when_fetched_again()
        {
            Login(typeof(ZertifizierungAbgelehnt));
            var abgelehnt = new ZertifizierungAbgelehnt();
            DataTable dt = Table("ZertifizierungAbgelehnt", "PK_Zertifizierung:g", "Bemerkung");
            dt.Rows.Add(Guid.NewGuid(), "abgelehnt");
            abgelehnt.DsDaten.Tables.Add(dt);

            // Rows already in DsDaten must survive a fetch with no parameters, their remark
            // intact.
            abgelehnt.GetDaten(new string[0]);

            Assert.Equal("abgelehnt", abgelehnt.DsDaten.Tables["ZertifizierungAbgelehnt"].Rows.Cast<DataRow>().Single()["Bemerkung"]);
        }

        [Fact]
        public void Gzip_write_gives_back_a_readable_stream()
        {
            // 2000 pieces of "Zeile i;" give 20890 ASCII characters: 7 fixed characters each, plus
            // 6890 digits for 0 to 1999.
            string text = string.Concat(Enumerable.Range(0, 2000).Select(i => "Zeile " + i + ";"));
            MemoryStream zipped = ZipStreamDecorator.Write(new MemoryStream(System.Text.Encoding.UTF8.GetBytes(text)));
            // Rewound before reading, because decompression starts at the stream's current
            // position.
            zipped.Position = 0;
            // StreamReader decodes UTF-8 by default, matching the encoding used to write the text.
            using (var gzip = new System.IO.Compression.GZipStream(zipped, System.IO.Compression.CompressionMode.Decompress))
                Assert.Equal(text, new StreamReader(gzip).ReadToEnd());
        }

        /// <summary>
        /// Exposes the inherited DsMeta so the test can hand in its own lookup set.
        /// </summary>
        class CertificationOrders : ZertifizierungAuftrag { public void Loaded(DataSet ds) { DsMeta = ds; } }

        [Fact]
        public void Conformity_filter_lists_the_conformity_status_of_a_certification_without_result()
        {
            Login(typeof(CertificationOrders));
            BusinessBaseObject.Ticket["__FK_KonzertSaison"] = Guid.NewGuid().ToString();   // the season chosen at login
            // GetField returns null when the private field is not found, and SetValue would then
            // throw a NullReferenceException.
            typeof(SystemEinstellungen).GetField("isLoaded", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .SetValue(BusinessBaseObject.Ticket.SysEinstellungen, true);                  // settings loaded, none set
            var orders = new CertificationOrders();
            var meta = new DataSet();
            // An empty null-filter lookup table is the only metadata supplied.
            meta.Tables.Add(Table("hilDBNullFilter", "PK:i", "Text"));
            orders.Loaded(meta);
            var zert = Table("Zertifizierung", "FK_StatusK:i", "StatusK", "FK_BioStatus:i", "BioStatus");
            // A certification with a conformity status but no bio result.
            zert.Rows.Add(2, "konform", null, null);
            orders.DsDaten.Tables.Add(zert);

            orders.RefreshErgKoFilter();

            // The filter table hilKoErg is expected to list that conformity status.
            Assert.Contains("konform", orders.DsDaten.Tables["hilKoErg"].Rows.Cast<DataRow>().Select(r => r["StatusK"]));
        }

        [Fact]
        public void Evaluation_loads_again_into_the_same_object()
        {
            Login(typeof(AuswertungBase));
            var auswertung = new AuswertungBase("Suchergebnis", "Ausgabeart");
            // Two lookup tables go into MetaDaten before any load. The two loads must leave
            // Suchergebnis in DsDaten without failing on the second.
            auswertung.MetaDaten.Tables.Add(Table("hilAusgabeart", "PK_ST:i"));
            auswertung.MetaDaten.Tables.Add(Table("Auswertungen", "FK_ST:i", "ControlSettingsEnabled:b"));

            auswertung.GetDaten(new string[0]);
            auswertung.GetDaten(new string[0]);

            Assert.True(auswertung.DsDaten.Tables.Contains("Suchergebnis"));
        }

        class DistributionList : VerteilerListePerson
        {
            public DataTable Stored;
            /// <summary>
            /// Loads copy the stored document rows, so in-memory deletions never change them.
            /// </summary>
            protected override IDataAccessObject getDataAccessObject(string name) { return new TableDao(Stored); }
        }

        [Fact]
        public void Documents_of_a_distribution_link_deleted_in_memory_are_not_loaded_back_before_saving()
        {
            Login(typeof(DistributionList));
            string link = Guid.NewGuid().ToString();
            var docs = Table("VerteilerListePersonZuVerknuepfungenZuDokumente", "PK_Dokument:g", "FK_VerteilerListePersonZuVerknuepfungen");
            docs.PrimaryKey = new[] { docs.Columns[0] };
            docs.Rows.Add(Guid.NewGuid(), link);
            docs.AcceptChanges();
            var list = new DistributionList { Stored = docs.Copy() };
            list.DsDaten.Tables.Add(docs);

            // The link's documents are deleted in memory, then loaded again for the same link. The
            // row must stay Deleted, neither replaced nor revived by the stored copy.
            list.DelVerteilerListePersonZuVerknuepfungenZuDokumente(link);
            list.GetVerteilerListePersonZuVerknuepfungenZuDokumente(link, Guid.NewGuid().ToString());

            Assert.Equal(DataRowState.Deleted, docs.Rows[0].RowState);
        }

        [Fact]
        public void All_row_fills_an_unlimited_caption_column_and_a_date_column()
        {
            // WithLookupCache returns what the body returns, here the lookup table built inside
            // it.
            DataTable lookup = Tests.ECLibSub.SubJobTests.WithLookupCache(() =>
            {
                Login(typeof(ParameterList));
                var lib = new ParameterList();
                // One all-row entry in each of the two lookups, captioned Alle.
                lib.DtSTartAll.Rows.Add(1, "Alle", false);
                lib.DtSTAll.Rows.Add(1, "Alle", 1, 0, false);
                var dt = Table("hilArt", "PK_Art:i", "Bezeichnung", "Seit:d");
                // InsertAllRow is expected to put the --- row at index 0 and addRowAll to add the
                // Alle row after it. Bezeichnung is a string column with the default MaxLength of
                // -1, so no limit cuts the caption, and Seit is the date column.
                lib.InsertAllRow(dt, "Bezeichnung");
                lib.addRowAll(dt, 1);
                return dt;
            });

            Assert.Equal("---", lookup.Rows[0]["Bezeichnung"]);
            Assert.Equal("Alle", lookup.Rows[1]["Bezeichnung"]);
        }

        class DeadlineTemplate : SanktionUndFristenManagementTemplate
        {
            public readonly TemplateDao Dao = new TemplateDao();
            /// <summary>
            /// All requests share one TemplateDao so the saved table can be inspected.
            /// </summary>
            protected override IDataAccessObject getDataAccessObject(string name) { return Dao; }
        }

        [Fact]
        public void Deadline_template_texts_all_cleared_are_saved_empty()
        {
            Login(typeof(DeadlineTemplate));
            var template = new DeadlineTemplate();
            var dt = Table("FristenManagementTemplate", "PK_FristenManagementTemplate:g", "SpracheText", "Anmerkung", "AbweichungText", "MassnahmeText", "MassnahmeBeschreibung", "Erfuellungsmethode");
            dt.Rows.Add(Guid.NewGuid(), "DE", "a", "b", "c", "d", "e");
            dt.AcceptChanges();
            template.DsDaten.Tables.Add(dt);
            // Ordinals 0 and 1 are the key and the language, so the five text columns from
            // Anmerkung onwards are cleared.
            foreach (DataColumn c in dt.Columns)
                if (c.Ordinal > 1) dt.Rows[0][c] = DBNull.Value;

            template.SaveLanguageTexts();

            // Saved is the table handed to Update, and the cleared note must arrive as DBNull.
            Assert.Equal(DBNull.Value, template.Dao.Saved.Rows[0]["Anmerkung"]);
        }

        class Knowledge : SpecialistKnowledge
        {
            protected override IDataAccessObject getDataAccessObject(string name)
            {
                // Every table comes back keyed on FK_ST with one item, 1. The translation table
                // instead holds two translations, of item 1 and of item 2, and no table here has 2
                // as a key.
                var dt = Table(name, "FK_ST:i", "Kontrollor:b", "Zertifizierer:b");
                dt.PrimaryKey = new[] { dt.Columns[0] };
                dt.Rows.Add(1, true, false);
                if (name == SpecialistKnowledge.STR_WerteListenItemsLoc)
                {
                    dt = Table(name, "FK_ST:i", "Sprache", "Bezeichnung");
                    dt.Rows.Add(1, "de", "Bio");
                    dt.Rows.Add(2, "de", "Eintrag einer anderen Liste");
                }
                return new TableDao(dt);
            }
        }

        [Fact]
        public void Specialist_knowledge_loads_beside_translations_of_other_lists()
        {
            Login(typeof(Knowledge));
            var knowledge = new Knowledge();

            // A relation added with constraints checks the rows already present, and item 2's
            // translation has no parent. The test expects the load to succeed anyway, with item 1
            // having exactly one translation through ST_WertelistenItemsLoc.
            knowledge.GetSpecialistKnowledge();

            Assert.Single(knowledge.DT_SpecialistKnowledge.Rows[0].GetChildRows("ST_WertelistenItemsLoc"));
        }

        /// <summary>Answers every load of a guideline with its empty tables and keeps the guideline rows it is asked to save.</summary>
        class GuideStore : DataAccessBaseObject
        {
            readonly string name;
            readonly List<DataRow> saved;
            public GuideStore(string name, List<DataRow> saved) { this.name = name; this.saved = saved; }
            public override DataTable GetDaten(params string[] param)
            {
                // The name picks the layout: LeitFaden gets the guideline columns, and any other
                // table gets a PK_<name> key and a guideline FK.
                return name == "LeitFaden"
                    ? Table(name, "PK_LeitFaden:g", "ID_LeitFaden:g", "Version1:i", "Sprache", "AllowGlobalCorrectiveActions:b")
                    : Table(name, "PK_" + name + ":g", "FK_LeitFaden:g");
            }
            public override void Update(DataTable daten)
            {
                // Only guideline rows are kept. daten.Select() returns current rows, so deleted
                // ones are left out.
                if (daten.TableName == "LeitFaden")
                    saved.AddRange(daten.Select());
            }
        }

        class Guides : LeitFaden
        {
            public readonly List<DataRow> Saved = new List<DataRow>();
            /// <summary>
            /// Both request overloads go to GuideStore, so loads and saves of any table work
            /// without a database.
            /// </summary>
            protected override IDataAccessObject getDataAccessObject(string name) { return new GuideStore(name, Saved); }
            protected override IDataAccessObject getDataAccessObject(string name, bool t1) { return new GuideStore(name, Saved); }
        }

        [Fact]
        public void A_new_guideline_is_saved_in_the_users_language()
        {
            Login();
            // The object is built inside WithLookupCache, after a Code column has been added to
            // the shared lookups.
            Guides guides = Tests.ECLibSub.SubJobTests.WithLookupCache(() =>
            {
                new Midetec.eCLib.ZertAuftrag.Zertauftrag().DtSTAll.Columns.Add("Code");   // the lookups' code column
                return new Guides();
            });

            // No SQL Server here: the language row of the saved guideline is where it stops.
            Assert.Throws<SqlException>(() => guides.InsertLeitfaden(Guid.NewGuid().ToString(), LeitFaden.NeueVersion.Neu));

            // Single: exactly one guideline row reached the save before the failure, and its
            // language is the ticket culture de-DE.
            Assert.Equal("de-DE", guides.Saved.Single()["Sprache"]);
        }

        [Fact]
        public void Inspection_kinds_added_for_a_new_object_type_link_stay_new_when_the_link_is_selected()
        {
            Login(typeof(ZertAuftragType));
            var type = new ZertAuftragType();
            var kinds = Table(ZertAuftragType._ZertAuftragTypeZuZertObjektTypeZuKontrollArt, "FK_ZertAuftragType:i", "FK_ZertObjektType:i", "FK_ZertAuftragTypeZuZertObjektType:i");
            type.DsDaten.Tables.Add(kinds);
            DataRow kind = kinds.Rows.Add(1, 2, null);
            // The link row lives in its own detached table: selected, with key -1 and the same
            // type pair 1 and 2 as the kind row.
            DataRow link = Table("ZertAuftragTypeZuZertObjektType", "Selected:b", "FK_ZertAuftragType:i", "FK_ZertObjektType:i", "PK_ZertAuftragTypeZuZertObjektType:i").Rows.Add(true, 1, 2, -1);

            type.SetKontrollArtToZertAuftragZuZertObjekt(link);

            // The kind row was Added and must stay Added, now pointing at the link's key -1.
            Assert.Equal(DataRowState.Added, kind.RowState);
            Assert.Equal(-1, kind["FK_ZertAuftragTypeZuZertObjektType"]);
        }

        /// <summary>Answers every load with one row of the given certifier.</summary>
        class OrganDao : DataAccessBaseObject
        {
            readonly string name;
            public OrganDao(string name) { this.name = name; }
            public override DataTable GetDaten(params string[] param)
            {
                var dt = Table(name, "FK_Organ", "PK_Zertifizierer");
                // One row whose FK_Organ and PK_Zertifizierer both echo the first parameter,
                // whatever table is asked for.
                dt.Rows.Add(param[0], param[0]);
                return dt;
            }
        }

        class Certifier : Zertifizierer
        {
            protected override IDataAccessObject getDataAccessObject(string name) { return new OrganDao(name); }
        }

        [Fact]
        public void Certifier_keeps_its_service_history_when_its_services_were_loaded_first()
        {
            Login(typeof(Certifier));
            var certifier = new Certifier();
            string[] param = { Guid.NewGuid().ToString(), Guid.NewGuid().ToString() };
            // The services are loaded first, with a null second argument. The later full load must
            // keep the one service-history row, neither duplicating nor dropping it.
            certifier.GetDatenKDLZuOrgan(param, null);

            certifier.GetDaten(param);

            Assert.Single(certifier.DsDaten.Tables["KonzertdienstleistungzuOrganHistory"].Rows);
        }

        class PersonSearch : PersonSearchWeb
        {
            /// <summary>
            /// PersonSearchWeb reads and saves through RejectedSave via the one-argument request.
            /// </summary>
            protected override IDataAccessObject getDataAccessObject(string name) { return new RejectedSave(); }
        }

        [Fact]
        public void A_failed_save_of_the_person_search_ends_its_transaction()
        {
            Login(typeof(PersonSearch));
            var search = new PersonSearch();

            Assert.Throws<InvalidOperationException>(() => search.Update());
            // After the rejected save, IsInTransaction must be false, so no transaction is left
            // open for later work.
            Assert.False(search.Trans.IsInTransaction);
        }

        /// <summary>Names one declaration to recalculate.</summary>
        class OneRecalcDao : DataAccessBaseObject
        {
            public override DataTable GetDaten(params string[] param)
            {
                // One declaration key with sort 1, as the next declaration to recalculate.
                DataTable dt = Table("GetNextProduktUmsatzReCalc", "FK_UmsatzDeklaration:g", "Sort:i");
                dt.Rows.Add(Guid.NewGuid(), 1);
                return dt;
            }
        }

        class FeesToRecalc : Lizenzgebuehren
        {
            protected override IDataAccessObject getDataAccessObject(string name) { return new OneRecalcDao(); }
        }

        [Fact]
        public void Recalculating_licence_fee_declarations_reports_a_declaration_that_could_not_be_loaded()
        {
            // ProduktUmsatzDeklaration's metadata is checked too. The test expects the
            // SqlException from loading that declaration to come out of the recalculation.
            Login(typeof(FeesToRecalc), typeof(Midetec.eCLib.UmsatzDeklarationLizenzen.ProduktUmsatzDeklaration));

            // No SQL Server here: loading the declaration fails.
            Assert.Throws<SqlException>(() => new FeesToRecalc().ProduktUmsatzDeklarationRecalcDeclarations(new List<Guid> { Guid.NewGuid() }));
        }

        /// <summary>Keeps the rows of every save.</summary>
        class LoginStore : DataAccessBaseObject
        {
            readonly List<DataRow> saved;
            public LoginStore(List<DataRow> saved) { this.saved = saved; }
            /// <summary>
            /// Keeps the current rows of every non-null table saved; Select() leaves deleted rows
            /// out.
            /// </summary>
            public override void Update(DataTable daten) { if (daten != null) saved.AddRange(daten.Select()); }
        }

        class Logins : PersonPasswoerter
        {
            public readonly List<DataRow> Saved = new List<DataRow>();
            protected override IDataAccessObject getDataAccessObject(string name, bool t1) { return new LoginStore(Saved); }
        }

        /// <summary>
        /// The trait lets test runs include or exclude the directory tests by the Process value.
        /// </summary>
        [Fact, Trait("Process", "Ldap")]
        public void A_directory_login_whose_new_password_the_directory_rejects_is_not_saved()
        {
            Login(typeof(Logins));
            var logins = new Logins();
            // AuthenticateInActiveDirectory true makes this a directory login.
            DataTable dt = Table("PersonPWD", "Login", "Pwd", "Domain", "MasterPassword", "AuthenticateInActiveDirectory:b");
            logins.DsDaten.Tables.Add(dt);
            dt.Rows.Add("jdoe", "", "corp.example", "", true);   // jdoe of the directory stand-in
            // Accepted first, so the password change is the only pending edit.
            dt.AcceptChanges();
            dt.Rows[0]["Pwd"] = "abc";   // too short for the directory's password rules
            // Web mode is set only for the save. The setting is static, so finally always puts it
            // back to Client for later tests.
            ApplicationSettings.AppMode = ApplicationMode.Web;
            try
            {
                // Assert.Throws checks the exact type, so only a plain Exception passes, not a
                // subclass of it.
                Assert.Throws<Exception>(() => logins.Update());
            }
            finally
            {
                ApplicationSettings.AppMode = ApplicationMode.Client;
            }
            // No rows may reach the save when the directory rejects the password.
            Assert.Empty(logins.Saved);
        }
    }
}
