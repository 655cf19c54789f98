/*
 * Logs in through static helpers and then checks business objects in one of two ways. The first
 * runs a job with runtime tracing on, expects a SqlException because no database answers, and
 * inspects the traced procedure calls or the failure's stack trace. The second overrides
 * getDataAccessObject in a nested subclass so the object gets a data access object that serves
 * fixed tables or records what reaches Update. All tests share static state: ApplicationSettings,
 * the connection, BusinessBaseObject.Ticket, the broker table MetadatenBroker._ht and the
 * RuntimeTracing log. So Login must run before an object is built, and any global a test changes
 * must be put back.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using BusinessLayerBase;
using BusinessLayerBase.Authentication;
using DataAccessLayerBase;
using IDataAccessLayerBase;
using Midetec.Core.Diagnostics;
using Midetec.eCLib;
using Midetec.eCLib.UmsatzDeklarationLizenzen;
using ValnoVio.eCInterfaces.Checkliste;
using Xunit;

namespace Tests.ECLibTop
{
    /// <summary>
    /// Top-level eCLib objects AlleGruppenZuPerson … KonZertWorkFlow: most jobs build their data
    /// access and fail on the connection to 127.0.0.1 (tests/App.config), where no SQL Server runs;
    /// the others run on a stand-in data access object or on tables set up here.
    /// </summary>
    public class TopAToKTests
    {
        /// <summary>Logs in and creates the object with its lookups marked as loaded (the broker's own flag).</summary>
        static T Bo<T>() where T : new()
        {
            // Login comes before new T(), so the ticket and the broker entry for T are already set
            // when the constructor runs.
            Login(typeof(T));
            return new T();
        }

        /// <summary>Logs in; the lookups of the objects given count as loaded.</summary>
        static void Login(params Type[] bos)
        {
            // Every test resets these globals itself, because xUnit may run the tests of this
            // class in any order.
            ApplicationSettings.IsDesignMode = false;
            DBConnectionInfo.SetConnection(DBConnectionInfo.DefaultDBConnection);
            // Each login installs a new ticket with a fresh id and the "de-DE" culture, replacing
            // whatever an earlier test left, including its system settings.
            BusinessBaseObject.Ticket = new TicketExt(Guid.NewGuid(), "de-DE");
            // A type is added to the broker only if its full name is not yet a key, so logging in
            // twice for the same type adds nothing. Login() with no types marks nothing as loaded.
            foreach (Type bo in bos)
                if (!MetadatenBroker._ht.ContainsKey(bo.FullName))
                    MetadatenBroker.AddMetadaten(bo.FullName);
        }

        /// <summary>
        /// Runs the job with tracing on; it must fail on the connection. Returns the procedure calls
        /// it made (the generic data access traces each; a data-access class of 009 fails on opening
        /// its connection before it names its procedure, so its failure is returned instead).
        /// </summary>
        static string[] Calls(Action job, out SqlException failure)
        {
            // The trace log keeps entries from earlier tests, so its length is taken first. For
            // example, with 5 entries already there and 1 added by the job, Skip(5) returns just
            // that 1.
            int before = RuntimeTracing.GetDbCalls().Count();
            // Tracing is on only while the job runs, so the calls made while the test prepares its
            // object are not counted.
            RuntimeTracing.IsEnabled = true;
            try
            {
                // Assert.Throws fails the test if the job returns normally or throws any other
                // exception type, since xUnit requires the exact type.
                failure = Assert.Throws<SqlException>(job);
            }
            finally
            {
                // Turning tracing off in finally keeps it from staying on for other tests when the
                // assertion fails.
                RuntimeTracing.IsEnabled = false;
            }
            // Returns the SQL text of each new trace entry in the order the calls were made.
            return RuntimeTracing.GetDbCalls().Skip(before).Select(c => c.SqlCall).ToArray();
        }

        /// <summary>
        /// Same as the overload above, for tests that only look at the traced calls and ignore the
        /// failure.
        /// </summary>
        static string[] Calls(Action job)
        {
            SqlException failure;
            return Calls(job, out failure);
        }

        [Fact]
        public void Working_time_day_loads_through_the_layers_Arbeitszeiterfassung_object()
        {
            var az = Bo<Arbeitszeiterfassung>();
            SqlException failure;
            // No call is traced because the failure comes before the procedure is named. The stack
            // trace therefore shows whether the load went through the data-access class's
            // GetDaten.
            Assert.Empty(Calls(() => az.GetDaten(new[] { Guid.NewGuid().ToString(), "20240305", null, null, "1" }), out failure));
            Assert.Contains("Midetec.eCDal.Arbeitszeiterfassung.GetDaten", failure.StackTrace);
        }

        [Fact]
        public void Open_charges_of_an_invoice_template_are_asked_for_through_their_procedure()
        {
            var konto = Bo<KontoPosition>();
            var calls = Calls(() => konto.checkKontoPositionenZuRechnung(Guid.NewGuid(), Guid.NewGuid(), 1));
            // Single also checks that exactly one procedure was called before the connection
            // failed.
            Assert.Equal("exec eCert_KontoPositionZuVorlageRechnung@Sel", calls.Single());
        }

        [Fact]
        public void Checkpoint_text_loads_through_the_layers_CheckListeText_object()
        {
            var cl = Bo<CheckListe>();
            SqlException failure;
            Assert.Empty(Calls(() => cl.ChangeCheckListe(Guid.NewGuid().ToString(), Guid.NewGuid().ToString()), out failure));
            // The checklist change has to reach the text class's GetDaten; the empty trace shows
            // the failure came before any procedure was named.
            Assert.Contains("Midetec.eCDal.CheckListeText.GetDaten", failure.StackTrace);
        }

        [Fact]
        public void Fishery_assessment_loads_its_row_first()
        {
            var fa = Bo<FisheryAssessment2017>();
            var calls = Calls(() => fa.GetDaten(Guid.NewGuid()));
            // Only the first call is checked, so a load that goes on to further calls would still
            // pass.
            Assert.Equal("exec eCert_FisheryAssessment@Sel", calls[0]);
        }

        [Fact]
        public void Inspection_service_loads_its_row_by_key()
        {
            var kdl = Bo<KonZertDienstleistung>();
            var calls = Calls(() => kdl.GetDaten(Guid.NewGuid()));
            Assert.Equal("exec eCert_KonZertDienstleistung@Sel", calls[0]);
        }

        [Fact]
        public void Single_menu_validation_first_reads_the_orders_configured_validations()
        {
            var val = Bo<KontrollWorkflowValidation>();
            // Passes the section name "ADRESSE", the inspection mode and null as the last
            // argument; the only call expected is the read of the order's validations.
            var calls = Calls(() => val.validataKonZertSammelAuftragSingleMenu("ADRESSE", Guid.NewGuid(), KontrollModusEnum.Kontrolle,
                Guid.NewGuid(), Guid.NewGuid(), null));
            Assert.Equal("exec eCert_KZAValidatinos@Sel", calls.Single());
        }

        [Fact]
        public void Turnover_declaration_mail_recipients_load_through_their_procedure()
        {
            // The object is built with constructor arguments, which Bo cannot do, so the login is
            // done separately.
            Login(typeof(FileDownLoadMail));
            // The same key list is given to the constructor and to GetDaten.
            var keys = new System.Collections.Generic.List<Guid> { Guid.NewGuid() };
            var mail = new FileDownLoadMail(keys, UmsatzDeklarationLizenzGebuehrenBearbeitungsStatus.Unbearbeitet);
            var calls = Calls(() => mail.GetDaten(keys, true, Guid.NewGuid(), Guid.NewGuid(),
                UmsatzDeklarationLizenzGebuehrenBearbeitungsStatus.Unbearbeitet, false, Guid.Empty, Guid.Empty));
            Assert.Equal("exec eCert_UmsatzDeklaraionFileDownLoadMail@Sel", calls.Single());
        }

        [Fact]
        public void Inspection_number_of_an_order_loads_through_its_procedure()
        {
            var kontrolle = Bo<Kontrolle>();
            var calls = Calls(() => kontrolle.GetInspectionNumber(Guid.NewGuid()));
            Assert.Equal("exec eCert_KonZertSammelauftragInspectionNumber@Sel", calls.Single());
        }

        [Fact]
        public void Password_hashing_falls_back_to_SHA1_when_its_setting_cannot_be_read()
        {
            // Marks the settings lookup as loaded before the hashing object is created; Bo then
            // logs in again with a fresh ticket but leaves the broker entry in place.
            Login(typeof(EinstellungZuModul));
            var hashing = Bo<HashingAlgorithm>();
            // With no database reachable, SHA1 is the value expected back.
            Assert.Equal(ValnoVio.CypherLib.HashingAlgorithmEnum.SHA1, hashing.GetHashingAlgorithm());
        }

        [Fact]
        public void Bundling_deadlines_goes_through_the_named_procedure_call()
        {
            var cluster = Bo<FristenManagementCluster>();
            SqlException failure;
            // The third argument is two keys joined by "|". The failure passing through
            // ExecuteProcedur shows the procedure is called by name rather than traced.
            Assert.Empty(Calls(() => cluster.CreateCluster(Guid.NewGuid(), Guid.NewGuid(), Guid.NewGuid() + "|" + Guid.NewGuid()), out failure));
            Assert.Contains("Midetec.eCDal.MetaDaten.ExecuteProcedur", failure.StackTrace);
        }

        /// <summary>
        /// Builds a set with one table holding a single string key column "PK" and one row per
        /// value. Because of that key, a repeated value would make Rows.Add throw
        /// ConstraintException.
        /// </summary>
        static DataSet Set(string table, params string[] values)
        {
            var ds = new DataSet();
            var dt = ds.Tables.Add(table);
            dt.Columns.Add("PK", typeof(string));
            dt.PrimaryKey = new[] { dt.Columns[0] };
            foreach (var v in values)
                dt.Rows.Add(v);
            return ds;
        }

        /// <summary>
        /// Reads the first column of every row, sorted, so the assertions do not depend on the row
        /// order a merge leaves. A table that is not in the set makes this throw.
        /// </summary>
        static string[] Keys(DataSet ds, string table)
        {
            return ds.Tables[table].Rows.Cast<DataRow>().Select(r => (string)r[0]).OrderBy(k => k).ToArray();
        }

        [Fact]
        public void Copying_an_inspections_data_clears_only_the_named_tables_when_asked()
        {
            // Destination holds two tables: "Kontrolle" with "alt" and, merged in, "Andere" with
            // "bleibt".
            var dest = Set("Kontrolle", "alt");
            dest.Merge(Set("Andere", "bleibt"));

            // "FehltInQuelle" is in neither set; the call must still succeed, replace the rows of
            // "Kontrolle" and leave "Andere" as it was.
            Kontrolle.CopyDataSet(Set("Kontrolle", "neu"), dest, true, "Kontrolle", "FehltInQuelle");
            Assert.Equal(new[] { "neu" }, Keys(dest, "Kontrolle"));
            Assert.Equal(new[] { "bleibt" }, Keys(dest, "Andere"));

            // Copying back (doClear false) merges: the clone's rows join the ones there.
            Kontrolle.CopyDataSet(Set("Kontrolle", "zurueck"), dest, false, "Kontrolle");
            // The keys differ, so merging adds a row; a key already present would be merged into
            // its existing row instead of adding one.
            Assert.Equal(new[] { "neu", "zurueck" }, Keys(dest, "Kontrolle"));

            // Without table names the whole set is cleared and merged.
            Kontrolle.CopyDataSet(Set("Kontrolle", "ganz"), dest, true);
            // The whole-set clear empties "Andere" but keeps the table itself, since Keys on a
            // missing table would fail instead of returning empty.
            Assert.Equal(new[] { "ganz" }, Keys(dest, "Kontrolle"));
            Assert.Empty(Keys(dest, "Andere"));
        }

        /// <summary>
        /// Builds a result table with Key, Type and Text, plus a bool Verbindlich column only when
        /// asked. Each row's values are taken in column order.
        /// </summary>
        static DataTable Results(bool withVerbindlich, params object[][] rows)
        {
            var dt = new DataTable();
            dt.Columns.Add("Key", typeof(string));
            dt.Columns.Add("Type", typeof(string));
            dt.Columns.Add("Text", typeof(string));
            if (withVerbindlich)
                dt.Columns.Add("Verbindlich", typeof(bool));
            foreach (var r in rows)
                dt.Rows.Add(r);
            return dt;
        }

        /// <summary>
        /// Returns the one row of a new table with the section's item name, menu text and
        /// validation text; Rows.Add returns the row it created.
        /// </summary>
        static DataRow Info(string item, string menu, string text)
        {
            var dt = new DataTable();
            dt.Columns.Add("ItemName", typeof(string));
            dt.Columns.Add("MenueText", typeof(string));
            dt.Columns.Add("ValidierungsText", typeof(string));
            return dt.Rows.Add(item, menu, text);
        }

        [Fact]
        public void Validation_results_count_binding_rows_as_errors_and_fill_the_text_in()
        {
            var kza = Guid.NewGuid();
            var ret = new KontrollValidationReturn();
            // First batch: "Fehlt: {0}" is used as a format for each Text, and one row is binding,
            // one not.
            ret.addResult(Results(true, new object[] { "k1", "T", "Datum", true }, new object[] { "k2", "T", "Ort", false }),
                Info("Adresse", "Adressen", "Fehlt: {0}"), kza);
            // Second batch: no Verbindlich column, and the text "Prüfen" has no placeholder, so it
            // is put in front of the Text with a space.
            ret.addResult(Results(false, new object[] { "k3", "T", "Plz" }), Info("ADRESSE", "Adressen2", "Prüfen"), kza);
            // Third batch: with an empty validation text the message is the Text alone.
            ret.addResult(Results(false, new object[] { "k4", "T", "Name" }), Info("Person", "Personen", ""), kza);

            // Worked count: k1 is binding, and k3 and k4 come from tables without a Verbindlich
            // column, so they count as errors too, giving 3. Only k2, marked false, is counted as
            // other.
            Assert.Equal(3, ret.ErrorCount);
            Assert.Equal(1, ret.OtherCount);
            Assert.Equal(new[] { "Fehlt: Datum", "Fehlt: Ort", "Prüfen Plz", "Name" }, ret.Select(e => e.Message).ToArray());
            // The Img column mirrors the counts: 1 for the three errors and 3 for the one
            // non-binding row, in the order the rows were added.
            Assert.Equal(new[] { 1, 3, 1, 1 }, ret.Source.Rows.Cast<DataRow>().Select(r => (int)r["Img"]).ToArray());
            // Entries and Source rows share one order, and each Source row carries a Guid PK that
            // findByPK maps back to its own entry.
            Assert.Same(ret[1], ret.findByPK((Guid)ret.Source.Rows[1]["PK"]));

            // One entry per section key, case-insensitive, with the form of its first error.
            var val = Bo<KontrollWorkflowValidation>();
            // Sets the result directly so the item names can be read without a validation run
            // against the database.
            val.KontrollValidationReturnTemp = ret;
            var names = val.GetDistinctErrorItemNames();
            // "Adresse" and "ADRESSE" fall into one entry, so three errors give two names.
            Assert.Equal(2, names.Count);
            // The key is the lowercased item name and the value is the menu text of its first
            // error, "Adressen", not the second batch's "Adressen2".
            Assert.Equal("Adressen", names["adresse"]);
            Assert.Equal("Personen", names["person"]);
        }

        /// <summary>Answers with one system group (81) and one free group (82) of the person asked for.</summary>
        class GroupsOfPerson : DataAccessBaseObject
        {
            /// <summary>
            /// Every load answers with two rows, FK_ST 81 and 82, both with AnzeigePersonTab true,
            /// each carrying the person it was asked for. A call without parameters would fail on
            /// param[0].
            /// </summary>
            public override DataTable GetDaten(params string[] param)
            {
                var dt = new DataTable("AlleGruppenZuPerson");
                dt.Columns.Add("FK_ST", typeof(int));
                dt.Columns.Add("AnzeigePersonTab", typeof(bool));
                dt.Columns.Add("Person", typeof(string));
                dt.Rows.Add(81, true, param[0]);
                dt.Rows.Add(82, true, param[0]);
                return dt;
            }
        }

        class Groups : AlleGruppenZuPerson
        {
            /// <summary>
            /// Every data access object the groups object asks for, whatever its name, is this
            /// fixed one.
            /// </summary>
            protected override IDataAccessObject getDataAccessObject(string name) { return new GroupsOfPerson(); }
        }

        [Fact]
        public void Loading_another_person_shows_only_that_persons_groups()
        {
            // Login with no types: only the ticket and connection are set up here.
            Login();
            var groups = new Groups();
            groups.GetDaten("A");
            // The second load must replace the first person's rows rather than add to them; if
            // rows piled up, "A" would still be listed.
            groups.GetDaten("B");

            // Reads the Person column of every row of the named table of the loaded data.
            Func<string, string[]> persons = t => groups.DsDaten.Tables[t].Rows.Cast<DataRow>().Select(r => (string)r["Person"]).ToArray();
            Assert.Equal(new[] { "B" }, persons("SystemGruppenZuPerson"));
            Assert.Equal(new[] { "B" }, persons("FreieGruppenZuPerson"));
        }

        [Fact]
        public void A_code_of_no_component_on_a_row_of_no_component_empties_the_row()
        {
            // The components table gets a key column of its own name plus Code, Group,
            // ChemicalFamily and Bezeichnung as string columns.
            var services = Bo<AnalysisServices>();
            Func<string, string, DataTable> components = (name, key) =>
            {
                var dt = new DataTable(name);
                dt.Columns.Add(key, typeof(Guid));
                foreach (string c in new[] { "Code", "Group", "ChemicalFamily", "Bezeichnung" })
                    dt.Columns.Add(c);
                return dt;
            };
            DataTable lookup = components("hilActiveComponents", "PK_ActiveComponents");
            // The lookup is keyed on its component key and holds a single code, "C1".
            lookup.PrimaryKey = new[] { lookup.Columns[0] };
            lookup.Rows.Add(Guid.NewGuid(), "C1", "G", "F", "Wirkstoff");
            services.DsMetaDaten.Tables.Add(lookup);
            DataTable linked = components("AnalysisServicesZuActiveComponents", "FK_ActiveComponents");
            services.DsDaten.Tables.Add(linked);
            // The linked row carries code "X9", which the lookup does not contain.
            DataRow row = linked.Rows.Add(Guid.NewGuid(), "X9", "G", "F", "alt");

            // With no lookup row for "X9", the row's key, code and name are all set to null; Group
            // and ChemicalFamily are not checked here.
            services.SetActiveComponentFromCode(row, "X9");

            Assert.True(row.IsNull("FK_ActiveComponents") && row.IsNull("Code") && row.IsNull("Bezeichnung"));
        }

        // The lookups as GetMetaDaten leaves them (it needs the database).
        class Articles : Artikelverwaltung { public void Loaded(DataSet ds) { DsMeta = ds; } }
        /// <summary>
        /// Loaded writes the protected DsMeta directly, so these classes get lookups without
        /// running GetMetaDaten.
        /// </summary>
        class InvoiceArticles : ArtikelverwaltungEingangsrechnung { public void Loaded(DataSet ds) { DsMeta = ds; } }

        [Fact]
        public void Article_management_opened_again_keeps_its_lookups_beside_the_incoming_invoice_ones()
        {
            // Marks both classes as loaded, so the objects created below do not look for their
            // lookups.
            Login(typeof(Articles), typeof(InvoiceArticles));
            new Articles().Loaded(new DataSet("Artikel"));
            new InvoiceArticles().Loaded(new DataSet("Eingangsrechnung"));

            // A new instance still sees the set its class loaded earlier. The lookups therefore
            // outlive the instance that set them, and the two classes do not share one set.
            Assert.Equal("Artikel", new Articles().DsMetaDaten.DataSetName);
            Assert.Equal("Eingangsrechnung", new InvoiceArticles().DsMetaDaten.DataSetName);
        }

        /// <summary>Keeps the names of the supply-chain rows as they reach the save.</summary>
        class SavedNames : DataAccessBaseObject
        {
            /// <summary>
            /// List owned by the report; every data access object created for it appends to the
            /// same list.
            /// </summary>
            readonly List<string> names;
            public SavedNames(List<string> names) { this.names = names; }
            public override void Update(DataTable daten)
            {
                // Only rows of the base supply-chain table are recorded, whatever their state;
                // other tables and a null table are ignored.
                if (daten != null && daten.TableName == "AuditReportSupplyChainTC")
                    foreach (DataRow r in daten.Rows)
                        names.Add((string)r["Name"]);
            }
        }

        class Report : AuditReport
        {
            public readonly List<string> Saved = new List<string>();
            /// <summary>
            /// Each save gets a new recorder, but all of them write into the report's one Saved
            /// list.
            /// </summary>
            protected override IDataAccessObject getDataAccessObject(string name, bool t1) { return new SavedNames(Saved); }
        }

        [Fact]
        public void An_edited_purchase_row_of_the_supply_chain_is_saved_with_its_edit()
        {
            var report = Bo<Report>();
            // Adds an empty table for each name the report saves, so Update can go through all of
            // them.
            foreach (string name in AuditReport.TableNames)
                report.DsDaten.Tables.Add(name);

            // As GetDaten leaves it: the base table and a purchase and a sale copy of all its rows.
            DataTable chain = report.DsDaten.Tables["AuditReportSupplyChainTC"];
            chain.Columns.Add("PK", typeof(Guid));
            chain.Columns.Add("Art", typeof(string));
            chain.Columns.Add("Name", typeof(string));
            chain.PrimaryKey = new[] { chain.Columns[0] };
            chain.Rows.Add(Guid.NewGuid(), "P", "Einkauf");
            chain.Rows.Add(Guid.NewGuid(), "S", "Verkauf");
            // AcceptChanges marks both rows Unchanged before the copies are made, so only the
            // later edit is a change.
            chain.AcceptChanges();
            foreach (string copy in new[] { "AuditReportSupplyChainTCPurchase", "AuditReportSupplyChainTCSale" })
            {
                // Copy takes the schema, the rows and their states, so each copy holds the same
                // keys as the base table.
                DataTable dt = chain.Copy();
                dt.TableName = copy;
                report.DsDaten.Tables.Add(dt);
            }

            // Only the purchase copy is edited. The base table receives "Einkauf neu" only if
            // Update carries edits from the copy back to it before saving.
            report.DsDaten.Tables["AuditReportSupplyChainTCPurchase"].Rows[0]["Name"] = "Einkauf neu";
            report.Update();

            // The sale row arrives unchanged, and the order follows the base table's rows.
            Assert.Equal(new[] { "Einkauf neu", "Verkauf" }, report.Saved.ToArray());
        }

        [Fact]
        public void A_body_filter_with_every_season_shows_the_certifiers_of_that_body()
        {
            var auswertung = Bo<AuswertungGlobal>();
            auswertung.DsDaten = new DataSet();
            DataTable dt = auswertung.DsDaten.Tables.Add("AuswertungZertifizierer");
            dt.Columns.Add("FK_Kontrollstelle", typeof(string));
            dt.Columns.Add("Checked", typeof(bool));
            dt.Rows.Add("A", true);
            // Both certifiers start out checked.
            dt.Rows.Add("B", true);

            // "1=1" is the season list's "all seasons".
            auswertung.GetZertifizierer("FK_Kontrollstelle = 'A'", "1=1");

            // The body filter becomes the view's row filter, so only body "A" stays visible.
            Assert.Equal(1, dt.DefaultView.Count);
            // Certifier "B", now outside the filter, is also unchecked.
            Assert.False((bool)dt.Rows[1]["Checked"]);
        }

        [Fact]
        public void A_price_row_without_a_client_price_keeps_the_list_price()
        {
            Login(typeof(BuchhaltungFinanzen));
            var dt = new DataTable("KundenArtikelPreis");
            // All price columns are decimals, so the row can be recalculated without conversions.
            foreach (string c in new[] { "ArtikelPreis", "Preis", "Prozent", "CalculatedModification", "InvoicedClientPrice" })
                dt.Columns.Add(c, typeof(decimal));
            dt.Columns.Add("UseDefaultPrice", typeof(bool));
            // List price 100 and no client price (Preis is null), with the invoiced price already
            // 100 and the default price in use.
            dt.Rows.Add(100m, DBNull.Value, 0m, 0m, 100m, true);
            // Accepting the changes first makes any write by the recalculation show up as a
            // changed row state.
            dt.AcceptChanges();

            new BuchhaltungFinanzen().RecalculateArtikel(dt.DefaultView[0]);

            Assert.True((bool)dt.Rows[0]["UseDefaultPrice"]);
            // The row must still be Unchanged: a row without a client price is left as it is.
            Assert.Equal(DataRowState.Unchanged, dt.Rows[0].RowState);
        }

        [Fact]
        public void A_failed_load_of_the_products_is_reported()
        {
            Login(typeof(COCToProduct));
            // The load must let the database error through instead of ending quietly.
            Assert.Throws<SqlException>(() => new COCToProduct().GetDaten(Guid.NewGuid().ToString()));
        }

        class FeedbackDao : DataAccessBaseObject
        {
            /// <summary>
            /// Every load answers with an empty feedback table that has only its key column.
            /// </summary>
            public override DataTable GetDaten(params string[] param)
            {
                var dt = new DataTable("CertificateHolderFeedback");
                dt.Columns.Add("PK_CertificateHolderFeedback", typeof(Guid));
                return dt;
            }
        }

        class Feedback : CertificateHolderFeedback
        {
            protected override IDataAccessObject getDataAccessObject(string name) { return new FeedbackDao(); }
        }

        [Fact]
        public void A_second_feedback_opens_in_the_same_object()
        {
            Login();
            var feedback = new Feedback();
            // The loaded table has no rows, so any row found afterwards was created by the object
            // itself.
            feedback.GetDaten(new[] { Guid.NewGuid().ToString() });

            feedback.GetDaten(new[] { Guid.NewGuid().ToString() });

            // After two loads with different keys exactly one row must remain: the second feedback
            // does not add to the first.
            Assert.Single(feedback.DsDaten.Tables["CertificateHolderFeedback"].Rows);
        }

        class ClipBoardDao : DataAccessBaseObject
        {
            readonly string name;
            public ClipBoardDao(string name) { this.name = name; }
            /// <summary>
            /// The call without arguments goes to the same table as the call with parameters.
            /// </summary>
            public override DataTable GetDaten() { return GetDaten(new string[0]); }
            public override DataTable GetDaten(params string[] param)
            {
                // The table takes the name it was asked for, with key column "PK_" plus that name,
                // a type reference and a name. It always holds one row, "Standard".
                var dt = new DataTable(name);
                dt.Columns.Add("PK_" + name, typeof(Guid));
                dt.Columns.Add("FK_ClipBoardTypes", typeof(Guid));
                dt.Columns.Add("Name", typeof(string));
                dt.Rows.Add(Guid.Empty, Guid.Empty, "Standard");
                setPK(dt);
                return dt;
            }
        }

        class Admin : ClipBoardAdmin
        {
            /// <summary>
            /// Each table the editor loads comes from its own ClipBoardDao, named after that table.
            /// </summary>
            protected override IDataAccessObject getDataAccessObject(string name) { return new ClipBoardDao(name); }
        }

        [Fact]
        public void The_clipboard_editor_reloads_its_types_and_items()
        {
            Login();
            var admin = new Admin();
            admin.GetDaten(null);

            // Reloading must replace the first load's rows, so the items still hold a single row.
            admin.GetDaten(null);

            Assert.Single(admin.DsDaten.Tables["ClipBoardItemsZuClipBoardTypes"].Rows);
        }

        [Fact]
        public void A_missing_import_file_is_reported_as_an_error_row_and_the_read_goes_on()
        {
            var import = Bo<FileImportSELROREL>();
            DataTable definitions = import.DsDaten.Tables.Add("FileImportSuche");
            definitions.Columns.Add("PK_FileImport", typeof(Guid));
            definitions.Columns.Add("MultiImportMaster", typeof(bool));
            definitions.Columns.Add("FileDatenTableName", typeof(string));
            definitions.Columns.Add("Pfad", typeof(string));
            definitions.Columns.Add("SheetName", typeof(string));
            // A fresh name in the temp folder, so the file cannot exist.
            string missing = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid() + ".txt");
            definitions.Rows.Add(Guid.NewGuid(), false, "ImportSEL", missing, "SEL");
            // Both definitions point at the same missing file and differ only in their target
            // table and sheet name.
            definitions.Rows.Add(Guid.NewGuid(), false, "ImportROREL", missing, "ROREL");

            import.ReadAllGemBoxFiles(Guid.NewGuid());

            // One error row per definition, in definition order, named by its sheet. The first
            // failure therefore does not stop the second read.
            Assert.Equal(new[] { "SEL", "ROREL" }, import.Error.Rows.Cast<DataRow>().Select(r => (string)r["File"]).ToArray());
        }

        /// <summary>Fails the save as the database does when it refuses a row.</summary>
        class RefusedSave : DataAccessBaseObject
        {
            /// <summary>
            /// Every save of any table throws, as a refused row does.
            /// </summary>
            public override void Update(DataTable daten) { throw new DBConcurrencyException("Gesuch"); }
        }

        class Request : Gesuch
        {
            protected override IDataAccessObject getDataAccessObject(string name, bool t1) { return new RefusedSave(); }
        }

        [Fact]
        public void A_request_whose_save_fails_reports_the_failure()
        {
            var request = Bo<Request>();
            request.DsDaten.Tables.Add("Gesuch");

            // Update must pass the concurrency failure on to the caller.
            Assert.Throws<DBConcurrencyException>(() => request.Update());
        }

        [Fact]
        public void Searching_the_pages_of_a_group_for_a_percent_finds_that_text()
        {
            var gruppe = Bo<Gruppe>();
            DataTable dt = gruppe.DsDaten.Tables.Add("GruppeZuPageZuContext");
            foreach (string c in new[] { "ParentMenue", "MenuName", "PageName", "PageTitle" })
                dt.Columns.Add(c, typeof(string));
            // Only the first row's title contains the literal text "50% Bio".
            dt.Rows.Add("Zertifikate", "Bio-Anteil", "Anteil.aspx", "Anteil 50% Bio");
            dt.Rows.Add("Zertifikate", "Anteil", "Anteil2.aspx", "Anteil 50 Bio");

            // "%" is a wildcard in a DataView LIKE filter; here it has to be matched as a plain
            // character.
            gruppe.FilterGruppeZuPageZuContext("50% Bio");

            // The second row, "Anteil 50 Bio", must not match, so the percent sign is not taken as
            // a wildcard.
            Assert.Equal(new[] { "Anteil.aspx" }, dt.DefaultView.Cast<DataRowView>().Select(r => (string)r["PageName"]).ToArray());
        }

        /// <summary>Serves an empty store of grid settings and keeps the state of each setting row that reaches the save.</summary>
        class GridSettingsStore : DataAccessBaseObject
        {
            readonly string name;
            readonly List<DataRowState> saved;
            public GridSettingsStore(string name, List<DataRowState> saved) { this.name = name; this.saved = saved; }
            /// <summary>
            /// Returns an empty table whose columns depend on the name: settings columns for
            /// "GridEinstellung" and column-setting columns for anything else. In both cases the
            /// first column is the key.
            /// </summary>
            public override DataTable GetDaten(params string[] param)
            {
                var dt = new DataTable(name);
                if (name == "GridEinstellung")
                {
                    dt.Columns.Add("PK_GridEinstellung", typeof(Guid));
                    dt.Columns.Add("FK_Person", typeof(Guid));
                    dt.Columns.Add("FK_GridEinstellungRef", typeof(Guid));
                    dt.Columns.Add("Grid", typeof(string));
                    dt.Columns.Add("Name", typeof(string));
                    foreach (string c in new[] { "UserDefault", "ProgDefault", "IsPublic", "Temp", "SaveGroup", "SaveSort", "SaveFilter", "Collapsed" })
                        dt.Columns.Add(c, typeof(bool));
                    dt.Columns.Add("UltraGrid", typeof(byte[]));
                }
                else
                {
                    dt.Columns.Add("PK_GridSpalten", typeof(Guid));
                    dt.Columns.Add("FK_GridEinstellung", typeof(Guid));
                    dt.Columns.Add("Spalte", typeof(string));
                    dt.Columns.Add("Visible", typeof(bool));
                    dt.Columns.Add("Position", typeof(int));
                    dt.Columns.Add("Size", typeof(int));
                    dt.Columns.Add("Sort", typeof(string));
                }
                dt.PrimaryKey = new[] { dt.Columns[0] };
                return dt;
            }
            /// <summary>
            /// Only settings rows are recorded, by state; a null table would fail on TableName.
            /// </summary>
            public override void Update(DataTable daten)
            {
                if (daten.TableName == "GridEinstellung")
                    foreach (DataRow r in daten.Rows)
                        saved.Add(r.RowState);
            }
        }

        class GridSettings : GridEinstellung
        {
            public readonly List<DataRowState> Saved = new List<DataRowState>();
            /// <summary>
            /// Every table of the settings object is served by a store bound to its name and to the
            /// shared Saved list.
            /// </summary>
            protected override IDataAccessObject getDataAccessObject(string name) { return new GridSettingsStore(name, Saved); }
        }

        [Fact]
        public void A_new_grid_setting_of_a_user_is_saved_as_a_new_row()
        {
            var settings = Bo<GridSettings>();
            // Loads empty settings and column tables, so the new setting cannot match an existing
            // one.
            settings.GetDaten(null);
            // Clone copies the column table's schema without rows, giving the setting one column.
            DataTable cols = settings.DsDaten.Tables["GridSpalten"].Clone();
            cols.Rows.Add(Guid.NewGuid(), Guid.Empty, "Name", true, 0, 120, "");

            settings.SaveUserGridEinstellung(Guid.Empty, "Betriebe", cols, false, false, "Meine Ansicht",
                false, false, false, false, null, null, false);

            // Exactly one settings row reaches the save, and it is in the Added state.
            Assert.Equal(new[] { DataRowState.Added }, settings.Saved.ToArray());
        }

        /// <summary>Answers with the contacts of the person asked for: none yet.</summary>
        class ContactsDao : DataAccessBaseObject
        {
            /// <summary>
            /// Returns the empty contacts table with PK_Kontakt as key, which lets Rows.Find work
            /// below.
            /// </summary>
            public override DataTable GetDaten(params string[] param)
            {
                var dt = new DataTable("Kontakte");
                dt.Columns.Add("PK_Kontakt", typeof(Guid));
                dt.Columns.Add("FK_Person", typeof(Guid));
                dt.Columns.Add("FK_ST", typeof(int));
                dt.Columns.Add("Kontakte", typeof(string));
                dt.Columns.Add("Public", typeof(bool));
                dt.PrimaryKey = new[] { dt.Columns[0] };
                return dt;
            }
        }

        class Contacts : Kontakte
        {
            protected override IDataAccessObject getDataAccessObject(string name) { return new ContactsDao(); }
        }

        /// <summary>The system settings as loaded from a database that sets none of them.</summary>
        static void NoSettingsSet()
        {
            // Sets the private isLoaded flag of the current ticket's settings, so they count as
            // loaded without a database. This must run after Login, which replaces the ticket. If
            // the field is not found, GetField returns null and the call throws.
            typeof(SystemEinstellungen).GetField("isLoaded", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .SetValue(BusinessBaseObject.Ticket.SysEinstellungen, true);
        }

        [Fact]
        public void A_contact_is_added_to_the_contacts_loaded_for_the_person()
        {
            Login(typeof(Contacts));
            NoSettingsSet();
            var contacts = new Contacts();
            var person = Guid.NewGuid();
            contacts.GetDaten(person);

            // NewRow returns the key of the row it added to the loaded contacts.
            Guid pk = contacts.NewRow(person);

            DataRow row = contacts.DsDaten.Tables[Kontakte._KontaktDaten].Rows.Find(pk);
            Assert.Equal(person, (Guid)row["FK_Person"]);
        }

        /// <summary>Keeps the values sent for the orders of the quick entry; every load answers with no rows.</summary>
        class QuickEntryDao : DataAccessBaseObject
        {
            readonly string name;
            readonly List<string> sent;
            public QuickEntryDao(string name, List<string> sent) { this.name = name; this.sent = sent; }
            public override DataTable GetDaten(params string[] param)
            {
                // Only the main table's load records its values; the other tables' loads answer
                // without recording.
                if (name == "KontrollenSchnellerfassung")
                    sent.AddRange(param);
                var dt = new DataTable(name);
                dt.Columns.Add("PK", typeof(Guid));
                dt.Columns.Add("Name", typeof(string));
                return dt;
            }
        }

        class QuickEntry : KontrollenSchnellerfassung
        {
            public readonly List<string> Sent = new List<string>();
            protected override IDataAccessObject getDataAccessObject(string name) { return new QuickEntryDao(name, Sent); }
        }

        [Fact]
        public void Quick_entry_of_an_order_sends_its_certification_order_and_its_application_each_in_its_own_place()
        {
            Login(typeof(QuickEntry));
            NoSettingsSet();
            var entry = new QuickEntry();
            // Sets one service key before loading.
            entry.setKDLs(new[] { Guid.NewGuid().ToString() });
            Guid[] keys = { Guid.NewGuid(), Guid.NewGuid(), Guid.NewGuid(), Guid.NewGuid(), Guid.NewGuid() };

            entry.GetDaten(keys[0], keys[1], keys[2], keys[3], keys[4]);

            // All five keys must arrive as strings, in the order GetDaten was given them, with
            // nothing between or around them.
            Assert.Equal(keys.Select(k => k.ToString()).ToArray(), entry.Sent.ToArray());
        }

        /// <summary>Finds the order of any inspection number or barcode.</summary>
        class ScanDao : DataAccessBaseObject
        {
            readonly Guid order;
            public ScanDao(Guid order) { this.order = order; }
            /// <summary>
            /// Whatever is searched for, the answer is one row pointing at the same order.
            /// </summary>
            public override DataTable GetDaten(params string[] param)
            {
                var dt = new DataTable("KzaZuStandortSuche");
                dt.Columns.Add("FK_KonZertSammelauftrag", typeof(Guid));
                dt.Rows.Add(order);
                return dt;
            }
        }

        class Scanner : KzaZuStandort
        {
            public readonly Guid Order = Guid.NewGuid();
            protected override IDataAccessObject getDataAccessObject(string name) { return new ScanDao(Order); }
        }

        [Fact]
        public void The_first_scan_of_an_order_enters_it_in_the_scan_list_and_a_second_scan_finds_it_there()
        {
            Login(typeof(Scanner));
            var scanner = new Scanner();

            // The first scan, by inspection number, enters the order and reports OK.
            Assert.Equal(ScanStatus.OK, scanner.GetDatenKzaZuStandortByInspectionNumber("4711"));
            // The second scan, by the order's own key, finds the order already in the list.
            Assert.Equal(ScanStatus.SchonVorhanden, scanner.GetDatenKzaZuStandortByPK(scanner.Order.ToString()));
            // The repeated scan must not add a second row.
            Assert.Single(scanner.DsDaten.Tables["KzaZuStandortSuche"].Rows);
        }

        /// <summary>Keeps the values each load was given, by the name of its data access object.</summary>
        class ParamsDao : DataAccessBaseObject
        {
            readonly string name;
            readonly Dictionary<string, string[]> sent;
            public ParamsDao(string name, Dictionary<string, string[]> sent) { this.name = name; this.sent = sent; }
            public override DataTable GetDaten(params string[] param)
            {
                // A later load of the same name overwrites the values kept from an earlier one.
                sent[name] = param;
                return new DataTable(name);
            }
        }

        class Modules : ConformationModules
        {
            public readonly Dictionary<string, string[]> Sent = new Dictionary<string, string[]>();
            protected override IDataAccessObject getDataAccessObject(string name) { return new ParamsDao(name, Sent); }
        }

        [Fact]
        public void Conformation_journal_of_the_modules_gets_the_web_project_in_front_of_the_callers_values()
        {
            Login(typeof(Modules));
            var modules = new Modules();
            string kunde = Guid.NewGuid().ToString();

            modules.GetDaten(new[] { kunde });

            Assert.Equal(new[] { kunde }, modules.Sent["ConformationModulesLogging"]);
            // The journal gets "0" in front of the caller's values, while the modules log gets
            // them unchanged.
            Assert.Equal(new[] { "0", kunde }, modules.Sent["ConformationJournalLogging"]);
        }

        /// <summary>Answers with the unit's one row, "heute" now and "damals" for a history date.</summary>
        class UnitDao : DataAccessBaseObject
        {
            /// <summary>
            /// The key is static, so every load of either class returns a row with the same key,
            /// and a new load meets the row of the previous one.
            /// </summary>
            static readonly Guid Pk = Guid.NewGuid();
            readonly string table;
            public UnitDao(string table) { this.table = table; }
            public override DataTable GetDaten(params string[] param)
            {
                var dt = new DataTable(table);
                dt.Columns.Add("PK", typeof(Guid));
                foreach (string c in new[] { "FK_ForestManagementUnit", "Stand", "Del", "RowStateID", "GesamtFlaeche", "Flaeche1", "Flaeche2", "Flaeche3", "FK_Sorte", "SortenName", "CodeSorte", "Anmerkung" })
                    dt.Columns.Add(c, typeof(string));
                dt.Columns.Add("TimeStamp", typeof(DateTime));
                dt.PrimaryKey = new[] { dt.Columns[0] };
                // Fills PK, FK_ForestManagementUnit with the first parameter, and Stand with
                // "damals" when a history date is passed as a second parameter or "heute"
                // otherwise.
                dt.Rows.Add(Pk, param[0], param.Length > 1 ? "damals" : "heute");
                return dt;
            }
            /// <summary>
            /// Saves of rows do nothing.
            /// </summary>
            public override void Update(DataRow[] daten) { }
        }

        class Categories : FMUToAAFCategory
        {
            /// <summary>
            /// Both overloads return the same store, whether or not a transaction is asked for.
            /// </summary>
            protected override IDataAccessObject getDataAccessObject(string name) { return new UnitDao("FMUToAAFCategory"); }
            protected override IDataAccessObject getDataAccessObject(string name, bool tran) { return new UnitDao("FMUToAAFCategory"); }
        }

        class Areas : FMUToFlaeche
        {
            protected override IDataAccessObject getDataAccessObject(string name) { return new UnitDao("FMUToFlaeche"); }
            protected override IDataAccessObject getDataAccessObject(string name, bool tran) { return new UnitDao("FMUToFlaeche"); }
        }

        [Fact]
        public void A_unit_shown_for_a_history_date_and_then_again_now_shows_the_rows_of_each_time()
        {
            Login(typeof(Categories), typeof(Areas));
            var categories = new Categories();
            var areas = new Areas();
            string unit = Guid.NewGuid().ToString();
            // Categories are read through the default view and areas through the first row, so
            // both the view and the rows are checked.
            Func<string> category = () => (string)categories.DsDaten.Tables["FMUToAAFCategory"].DefaultView[0]["Stand"];
            Func<string> area = () => (string)areas.DsDaten.Tables["FMUToFlaeche"].Rows[0]["Stand"];

            categories.GetDaten(unit);
            areas.GetDaten(unit);
            Assert.Equal("heute", category());
            categories.GetDaten(unit, new DateTime(2020, 1, 1));
            areas.GetDaten(unit, new DateTime(2020, 1, 1));
            Assert.Equal("damals", category());
            Assert.Equal("damals", area());
            // Going back to the present must replace the history rows in both objects, not keep
            // them.
            categories.GetDaten(unit);
            areas.GetDaten(unit);
            Assert.Equal("heute", category());
            Assert.Equal("heute", area());
        }

        [Fact]
        public void Preparing_an_export_not_yet_loaded_loads_its_settings()
        {
            var export = Bo<Export>();
            string[] calls = Calls(() => export.prepareExport(Guid.NewGuid(), Guid.NewGuid(), new System.IO.FileInfo("export.xml")));
            // StartsWith allows for whatever follows the procedure name in the traced call.
            Assert.StartsWith("exec eCert_ExportExportParameter@Sel", calls[0]);
        }

        /// <summary>Keeps, for each table saved, whether the save ran inside the object's transaction.</summary>
        class PropertiesStore : DataAccessBaseObject
        {
            readonly List<bool> inTransaction;
            public PropertiesStore(List<bool> inTransaction) { this.inTransaction = inTransaction; }
            /// <summary>
            /// Records true only when this store was given a transaction and that transaction is
            /// open at the time of the save.
            /// </summary>
            public override void Update(DataTable daten) { inTransaction.Add(Trans != null && Trans.IsInTransaction); }
        }

        class FileProperties : FileEigenschaften
        {
            public readonly List<bool> InTransaction = new List<bool>();
            /// <summary>
            /// The object's transaction is passed on only when the save asks for one; otherwise the
            /// store gets none and records false.
            /// </summary>
            protected override IDataAccessObject getDataAccessObject(string name, bool t1) { return new PropertiesStore(InTransaction) { Trans = t1 ? Trans : null }; }
        }

        [Fact]
        public void The_properties_of_a_file_its_categories_and_mails_are_saved_in_one_transaction()
        {
            var file = Bo<FileProperties>();
            // One empty table for the properties, the categories and the mail recipients.
            foreach (string table in new[] { "FileEigenschaften", "Kategorien", "FileEigenschaftenPerson" })
                file.DsDaten.Tables.Add(table);

            file.Update();

            // Exactly three saves, all inside the object's transaction.
            Assert.Equal(new[] { true, true, true }, file.InTransaction);
        }

        /// <summary>Serves a workflow whose one row has no service; the other tables come with such a row too.</summary>
        class WorkflowDao : DataAccessBaseObject
        {
            readonly string name;
            public WorkflowDao(string name) { this.name = name; }
            public override DataTable GetDaten(params string[] param)
            {
                // Each table has a service key column and one row whose key is null.
                var dt = new DataTable(name);
                dt.Columns.Add("FK_Konzertdienstleistung", typeof(Guid));
                dt.Rows.Add(DBNull.Value);
                return dt;
            }
        }

        class Workflow : KonZertAuftragStatusWorkFlow
        {
            protected override IDataAccessObject getDataAccessObject(string name) { return new WorkflowDao(name); }
        }

        [Fact]
        public void The_web_application_loads_a_workflow_none_of_whose_rows_has_a_service()
        {
            var workflow = Bo<Workflow>();
            // The mode is static, so it is set back in finally to keep later tests in client mode
            // even when this one fails.
            ApplicationSettings.AppMode = ApplicationMode.Web;
            try
            {
                workflow.GetDaten(Guid.NewGuid(), Guid.NewGuid(), KontrollModusEnum.Kontrolle, false);

                // With no service on any row, the guideline table is expected to come back empty.
                Assert.Empty(workflow.DsDaten.Tables["hilLeitfaden"].Rows);
            }
            finally
            {
                ApplicationSettings.AppMode = ApplicationMode.Client;
            }
        }
    }
}
