/*
 * Tests business objects from many domain libraries in two ways. Some run a load or save against a
 * database that cannot be reached, then read the procedure call it tried from the runtime trace.
 * Others override getDataAccessObject in a small subclass so that a stub serves prepared tables or
 * records what a save sends, then check the rows, filters, defaults or keys that come out. The
 * ticket, design mode, connection and tracing are static state shared by the whole process, so
 * each test sets the parts it needs before it builds its object. LookupsLoaded runs before
 * construction for the objects that need their lookups counted as loaded.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using BusinessLayerBase;
using BusinessLayerBase.Authentication;
using DataAccessLayerBase;
using IDataAccessLayerBase;
using Midetec.Core.Diagnostics;
using Midetec.eCLib;
using Midetec.eCLib.Allgemein;
using Midetec.eCLib.AutoFill;
using Midetec.eCLib.FelderKulturen;
using Midetec.eCLib.FenleVex.ImportProduct;
using Midetec.eCLib.MandantenVerwaltung;
using Midetec.eCLib.OptionsFormulare;
using Midetec.eCLib.QMHandbuch;
using Midetec.eCLib.Quotation;
using Midetec.eCLib.Rollen;
using Midetec.eCLib.SCM;
using Midetec.eCLib.SelfAssessment;
using Midetec.eCLib.SupplierManagement;
using ValnoVio.eCLib.CO2;
using ValnoVio.eCLib.Exchange;
using ValnoVio.eCLib.MSC;
using Xunit;

namespace Tests.ECLibSub
{
    /// <summary>
    /// One business object per domain: its load or save builds the data-access object and the
    /// procedure call; SQL Server is not here, so the call ends in the connection error, which the
    /// run-time trace keeps together with the call.
    /// </summary>
    public class SubDomainTests
    {
        /// <summary>
        /// Runs the work with tracing on and requires it to throw SqlException. It then returns the
        /// SQL text of the last traced call and checks that this call's log holds the exception.
        /// The ticket, design mode and connection stay set after it returns. Only tracing is
        /// switched off again.
        /// </summary>
        static string LastCall(Action work)
        {
            // These settings are static, so they are set again on every call rather than trusted
            // from an earlier test.
            ApplicationSettings.IsDesignMode = false;
            BusinessBaseObject.Ticket = new TicketExt(Guid.NewGuid(), "de-DE");
            DBConnectionInfo.SetConnection(DBConnectionInfo.DefaultDBConnection); // 127.0.0.1 in App.config
            RuntimeTracing.IsEnabled = true;
            // Tracing is on only for the work, so the calls of other tests cannot become the last
            // traced entry.
            try
            {
                // Fails the test if the work succeeds or throws any other exception type. Either
                // way the finally block still runs.
                Assert.Throws<SqlException>(work);
            }
            finally
            {
                // Runs even when the assertion fails, so tracing never stays on for later tests.
                RuntimeTracing.IsEnabled = false;
            }
            // The exception ends the work, so the failing call is the last one traced. Last throws
            // if nothing was traced at all.
            DbCallTrace call = RuntimeTracing.GetDbCalls().Last();
            // Ties the returned call to the connection error, so a call traced without reaching
            // the database would not count.
            Assert.Contains("SqlException", call.Log);
            return call.SqlCall;
        }

        /// <summary>The program loads an object's lookups once per process; here they count as loaded.</summary>
        static void LookupsLoaded<T>() { MetadatenBroker.CheckMetadaten(typeof(T).FullName); }

        [Fact]
        public void Purchase_transaction_loads_its_header_by_key()
        {
            LookupsLoaded<PurchaseTransaction>();
            // Passing a key to the constructor makes it load the header at once, so the
            // constructor itself is the traced work.
            Assert.Equal("exec eCert_SupplierManagementPurchaseTransaction@Sel", LastCall(() => new PurchaseTransaction(Guid.NewGuid())));
        }

        [Fact]
        public void Quotation_search_loads_through_the_search_procedure()
        {
            LookupsLoaded<QuotationSearch>();
            var search = new QuotationSearch();
            // Searches with an empty second key and a null third argument. Only the procedure the
            // search reaches is checked.
            Assert.Equal("exec eCert_QuotationSearch@Sel", LastCall(() => search.Search(Guid.NewGuid(), Guid.Empty, null, QuotationType.Quotation, 1)));
        }

        [Fact]
        public void Supply_chain_customer_search_loads_by_name()
        {
            // The name text is only a search term. The test checks which procedure the search
            // uses, not what it finds.
            Assert.Equal("exec eCert_SCMKundenSuche@Sel", LastCall(() => new SCMKundenSuche().GetDaten("Hof")));
        }

        [Fact]
        public void Self_assessment_import_loads_the_rows_of_the_named_business_object()
        {
            var import = new SelfAssessmentDataImport { FK_SelfAssessmentAuftrag = Guid.NewGuid() };
            // Every expected call has the form exec eCert_ plus a name plus @Sel. Here the name
            // equals the second argument, the business object name, while the first argument names
            // the table.
            Assert.Equal("exec eCert_SelfAssessmentBetrieb@Sel", LastCall(() => import.GetDatenCompareRows("Betrieb", "SelfAssessmentBetrieb")));
        }

        [Fact]
        public void Quality_documents_load_through_their_procedure()
        {
            // Gives one key, as a string, in the parameter array.
            Assert.Equal("exec eCert_QMHandbuchQualitaetsdokumente@Sel", LastCall(() => new QMHandbuchQualitaetsdokumente().GetDaten(new[] { Guid.NewGuid().ToString() })));
        }

        [Fact]
        public void CO2_export_prepares_its_job_rows_in_the_export_process_table()
        {
            // Starts from an empty DataSet. The first database access of the export is loading its
            // process table.
            Assert.Equal("exec eCert_CO2ExportProcess@Sel", LastCall(() => new CO2ProcessExport(new DataSet()).PrepareExport()));
        }

        [Fact]
        public void Login_starts_with_the_configured_hashing_algorithm()
        {
            // The login reads module settings before anything else, and that read is the call that
            // fails.
            Assert.Equal("exec eCert_LoadEinstellungModul@Sel", LastCall(() => Midetec.eCLib.Ticket.TicketFactory.CreateInstance("anna", "geheim", "127.0.0.1")));
        }

        [Fact]
        public void Export_starts_by_loading_the_tables_of_the_users_export_definition()
        {
            // The export properties carry only a new user key. The first thing StartExport loads
            // is that user's table list.
            var exporter = new Midetec.eCLib.PExport.ExporterBase(new Midetec.eCLib.PExport.ExportPropertiesBase { PK_ExportUser = Guid.NewGuid() });
            Assert.Equal("exec eCert_ExportExportTabellen@Sel", LastCall(() => exporter.StartExport()));
        }

        [Fact]
        public void Data_service_is_loaded_from_its_stored_configuration()
        {
            // LoadService with a key that does not exist still reaches the procedure before
            // failing.
            Assert.Equal("exec eCert_DataServices@Sel", LastCall(() => ValnoVio.eCLib.DataServices.DataService.LoadService(Guid.NewGuid())));
        }

        [Fact]
        public void Filtering_fields_by_crop_keeps_pending_edits_and_passes_crops_without_a_name()
        {
            // Both the library object and the object it wraps construct their own lookups, so both
            // are marked loaded.
            LookupsLoaded<FelderKulturenLibObjects>();
            LookupsLoaded<FelderKulturen>();
            var lib = new FelderKulturenLibObjects { objFelderKulturen = new FelderKulturen() };
            DataTable fields = lib.objFelderKulturen.DsDaten.Tables.Add("FelderKulturenFeldstuecke");
            fields.Columns.Add("PK_FeldstueckZuLandwirt", typeof(Guid));
            fields.Columns.Add("FeldstueckBezeichnung", typeof(string));
            fields.Columns.Add("FeldstueckNummer", typeof(string));
            DataTable crops = lib.objFelderKulturen.DsDaten.Tables.Add("FelderKulturenFelderSchnellEingabe");
            crops.Columns.Add("FK_FeldstueckZuLandwirt", typeof(Guid));
            crops.Columns.Add("Kultur", typeof(string));
            foreach (var field in new[] { new { Nr = "1", Kultur = "Weizen" }, new { Nr = "2", Kultur = "Winterweizen" }, new { Nr = "3", Kultur = (string)null } })
            {
                // The same key links each field row to its crop row through
                // FK_FeldstueckZuLandwirt.
                Guid pk = Guid.NewGuid();
                fields.Rows.Add(pk, "Acker", field.Nr);
                crops.Rows.Add(pk, field.Kultur);
            }
            // All rows start Unchanged. Then one field gets a pending edit, so its state is
            // Modified before filtering.
            lib.objFelderKulturen.DsDaten.AcceptChanges();
            fields.Rows[0]["FeldstueckBezeichnung"] = "Acker Nord";

            // The same filter applied again (e.g. on a refresh) must not turn its marks into edits.
            lib.FilterDaten(null, "weizen", DateTime.MinValue, DateTime.MinValue, DateTime.MinValue, DateTime.MinValue, 0);
            // Running the same filter twice checks that it does not build up changes to the rows.
            lib.FilterDaten(null, "weizen", DateTime.MinValue, DateTime.MinValue, DateTime.MinValue, DateTime.MinValue, 0);

            // Trace: the crops are Weizen, Winterweizen and null, and the filter text is lowercase
            // weizen. Fields 1 and 2 match without regard to case and as a part of the text. Field
            // 3 has no crop: it must not throw and is left out.
            Assert.Equal(new[] { "1", "2" }, fields.DefaultView.Cast<DataRowView>().Select(r => (string)r["FeldstueckNummer"]).ToArray());
            // Field 1 keeps its user edit as Modified. Fields 2 and 3 stay Unchanged after both
            // filter runs.
            Assert.Equal(new[] { DataRowState.Modified, DataRowState.Unchanged, DataRowState.Unchanged }, fields.Rows.Cast<DataRow>().Select(r => r.RowState).ToArray());
        }

        [Fact]
        public void A_crop_row_without_its_use_flags_gives_the_filter_for_main_use_false()
        {
            var dt = new DataTable("FelderKulturenFelderSchnellEingabe");
            dt.Columns.Add("PK_FlaechenNutzungZuFeldStueck", typeof(Guid));
            foreach (string c in new[] { "FK_Sorte", "fk_kultur" })
                dt.Columns.Add(c, typeof(Guid));
            foreach (string c in new[] { "fk_zone", "fk_einheitPrognose" })
                dt.Columns.Add(c, typeof(int));
            foreach (string c in new[] { "hauptnutzung", "sonstigenutzung" })
                dt.Columns.Add(c, typeof(bool));
            // Sets a primary key on the first column, the key the row object below is built with.
            dt.PrimaryKey = new[] { dt.Columns[0] };
            Guid pk = Guid.NewGuid(), kultur = Guid.NewGuid();
            // Column order is key, FK_Sorte, fk_kultur, fk_zone, fk_einheitPrognose, hauptnutzung,
            // sonstigenutzung. Only the crop is set. Every other value is DBNull.
            dt.Rows.Add(pk, DBNull.Value, kultur, DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value);

            string filter = new FeldstueckSchnelleingabeRow(dt, pk).BuildKulturenFlaechennutzungFilter().ToString();

            // This is an exact substring check, so it includes the two spaces after or and the
            // trailing space. A null zone becomes is null or 0, and the null use flags are written
            // as false.
            Assert.Contains("and fk_kultur = '" + kultur + "' and (fk_zone is null or  fk_zone = 0) and HauptNutzung = false and SonstigeNutzung = false ", filter);
        }

        /// <summary>
        /// Subclass whose only job is to let the test set DsMeta, the season lookup data, through
        /// Loaded.
        /// </summary>
        class Season : ImportProduct
        {
            public Season() : base(new ImportProduktInfo()) { }
            public void Loaded(DataSet ds) { DsMeta = ds; }
        }

        [Fact]
        public void A_transaction_booked_during_the_last_day_of_a_season_lies_in_that_season()
        {
            LookupsLoaded<Season>();
            var import = new Season();
            var meta = new DataSet();
            DataTable seasons = meta.Tables.Add("hilKonZertSaison");
            seasons.Columns.Add("PK_KonZertSaison", typeof(Guid));
            seasons.Columns.Add("Von", typeof(DateTime));
            seasons.Columns.Add("Bis", typeof(DateTime));
            seasons.Columns.Add("CertificationDenorm", typeof(bool));
            // One season marked CertificationDenorm, whose Bis value holds midnight at the start
            // of its last day.
            seasons.Rows.Add(Guid.NewGuid(), new DateTime(2024, 1, 1), new DateTime(2024, 12, 31), true);
            import.Loaded(meta);
            DataTable transaction = import.DsDaten.Tables.Add(ImportProduct._ImportProduct);
            transaction.Columns.Add("BookingDate", typeof(DateTime));
            // A new transaction is booked with the current time of day.
            transaction.Rows.Add(new DateTime(2024, 12, 31, 14, 30, 0));

            // Valid only if the check counts Bis as covering the whole last day and does not
            // compare it with the full timestamp.
            Assert.True(import.CheckTimestampForSeasonIsValid());
        }

        /// <summary>Serves two finance imports and keeps the keys of the import rows deleted at the save.</summary>
        class FinanceImportStore : DataAccessLayerBase.DataAccessBaseObject
        {
            /// <summary>
            /// Shared keys, so the test can name the import it deletes and the one that must
            /// survive.
            /// </summary>
            public static readonly Guid First = Guid.NewGuid(), Second = Guid.NewGuid();
            readonly string name;
            readonly System.Collections.Generic.List<Guid> deleted;
            public FinanceImportStore(string name, System.Collections.Generic.List<Guid> deleted) { this.name = name; this.deleted = deleted; }
            /// <summary>
            /// Only the FinanceImportKey table gets a primary key and the two import rows. Every
            /// other table comes back empty, with just the key column.
            /// </summary>
            public override DataTable GetDaten(params string[] param)
            {
                var dt = new DataTable(name);
                dt.Columns.Add("PK_FinanceImport", typeof(Guid));
                if (name == "FinanceImportKey")
                {
                    dt.PrimaryKey = new[] { dt.Columns[0] };
                    dt.Rows.Add(First);
                    dt.Rows.Add(Second);
                }
                // Unchanged rows become Deleted when removed. Added rows would be dropped from the
                // table outright and would never reach Update.
                dt.AcceptChanges();   // as loaded from the database
                return dt;
            }
            public override void Update(DataTable daten)
            {
                // The key of a deleted row is read from its Original version, because reading the
                // current values of a Deleted row throws.
                foreach (DataRow r in daten.Rows)
                    if (r.RowState == DataRowState.Deleted)
                        deleted.Add((Guid)r["PK_FinanceImport", DataRowVersion.Original]);
            }
        }

        class FinanceImports : Midetec.eCLib.FinanceImport.FinanceImportData
        {
            /// <summary>
            /// Both data-access overloads give stores that share this list, so deletions are
            /// recorded whichever save path is used.
            /// </summary>
            public readonly System.Collections.Generic.List<Guid> Deleted = new System.Collections.Generic.List<Guid>();
            protected override IDataAccessObject getDataAccessObject(string name) { return new FinanceImportStore(name, Deleted); }
            protected override IDataAccessObject getDataAccessObject(string name, bool t1) { return new FinanceImportStore(name, Deleted); }
        }

        [Fact]
        public void Deleting_a_finance_import_deletes_only_that_import()
        {
            ApplicationSettings.IsDesignMode = false;
            BusinessBaseObject.Ticket = new TicketExt(Guid.NewGuid(), "de-DE");
            LookupsLoaded<FinanceImports>();
            var imports = new FinanceImports();
            // Loads every table through the store, including the two keyed imports.
            imports.GetDaten(new string[0]);

            imports.DeleteFinanceImportData(FinanceImportStore.First);

            // Only First may be deleted. Any extra key, such as Second, would show that the delete
            // reached other imports.
            Assert.Equal(new[] { FinanceImportStore.First }, imports.Deleted.ToArray());
        }

        /// <summary>Answers every load with the rows of a module or a client table as stored; unit types and factors have none.</summary>
        class StoredDao : DataAccessBaseObject
        {
            readonly string name;
            public StoredDao(string name) { this.name = name; }
            /// <summary>
            /// Forwards to the table-name overload with the name given at construction, so both
            /// load paths give the same schema.
            /// </summary>
            public override DataTable GetDaten(params string[] param) { return GetDaten(param, name); }
            public override DataTable GetDaten(string[] param, string tableName)
            {
                var dt = new DataTable(tableName);
                dt.Columns.Add("FK_Module", typeof(Guid));
                dt.Columns.Add("FK_EinheitArt", typeof(int));
                dt.Columns.Add("PK_Client", typeof(int));
                dt.Columns.Add("Name", typeof(string));
                dt.Columns.Add("Selected", typeof(bool));
                dt.Columns.Add("RechnungsMandant", typeof(bool));
                // Any table name that starts with this gets clients 1 to 3, all billing clients,
                // and only client 3 Selected. The null values are stored as DBNull.
                if (tableName.StartsWith("ClientToMandantTable"))
                    for (int i = 1; i <= 3; i++)
                        dt.Rows.Add(null, null, i, "Mandant " + i, i == 3, true);
                return dt;
            }
        }

        class StoredUnits : EinheitFaktorZuModul
        {
            protected override IDataAccessObject getDataAccessObject(string name) { return new StoredDao(name); }
        }

        class StoredClientTables : ClientToMandantTable
        {
            protected override IDataAccessObject getDataAccessObject(string name) { return new StoredDao(name); }
        }

        [Fact]
        public void Module_without_unit_types_shows_no_unit_type_and_no_factors_while_another_module_is_loaded()
        {
            LookupsLoaded<StoredUnits>();
            var units = new StoredUnits();
            // One unit type, linked to a module other than the one selected below.
            var arten = new DataTable(EinheitFaktorZuModul.STR_EinheitArtZuModul);
            arten.Columns.Add("FK_Module", typeof(Guid));
            arten.Columns.Add("FK_EinheitArt", typeof(int));
            arten.Rows.Add(Guid.NewGuid(), 1);
            units.DsDaten.Tables.Add(arten);

            // Selects a new module that has no unit types in the table.
            DataTable shown = units.setToModul(Guid.NewGuid());

            // The shown unit types and the factors must both be empty, rather than still showing
            // the other module's rows.
            Assert.Equal(0, shown.DefaultView.Count);
            Assert.Equal(0, units.DtEinheitFaktorZuModul.DefaultView.Count);
        }

        [Fact]
        public void Switching_the_client_table_keeps_every_client_selected_in_the_previous_one()
        {
            LookupsLoaded<StoredClientTables>();
            var clients = new StoredClientTables();
            // After this load clients 1 to 3 are stored, with only client 3 selected.
            clients.GetDaten(Guid.NewGuid(), "Alt", false);
            // Switches the selection, so clients 1 and 2 are marked and client 3 is not.
            foreach (DataRow row in clients.DtClientToMandantTable.Rows)
                row["Selected"] = (int)row["PK_Client"] < 3;

            bool keep = true;
            // keep is passed by reference, together with the previous table name. The load can
            // change it, and the test expects it to stay true.
            clients.GetDaten(Guid.NewGuid(), "Neu", false, ref keep, "Alt");

            Assert.True(keep);
            // The new load again stores only client 3 as selected. The expected set 1 and 2 shows
            // that the previous table's marks replace it.
            Assert.Equal(new[] { 1, 2 }, clients.DtClientToMandantTable.Select("Selected = true").Select(r => (int)r["PK_Client"]).OrderBy(k => k).ToArray());
        }

        [Fact]
        public void Job_description_deletes_and_saves_the_selected_version()
        {
            ApplicationSettings.IsDesignMode = false;
            LookupsLoaded<Stellenbeschreibung>();
            BusinessBaseObject.Ticket = new TicketExt(Guid.NewGuid(), "de-DE");
            DBConnectionInfo.SetConnection(DBConnectionInfo.DefaultDBConnection);
            var ds = new DataSet();
            DataTable dt = ds.Tables.Add(Stellenbeschreibung.STELLENBESCHREIBUNG);
            dt.Columns.Add("FK_Position", typeof(int)); dt.Columns.Add("Version", typeof(string));
            dt.Rows.Add(4, "2.0.0"); dt.Rows.Add(7, "2.1.0");
            dt.AcceptChanges();
            // position is a row index, not an FK_Position value: 1 picks the second row, whose
            // FK_Position is 7.
            var stelle = new Stellenbeschreibung(ds) { position = 1 };   // the newer version is selected

            // No SQL Server here: the transaction of the save fails after the row was marked.
            Assert.Throws<SqlException>(() => stelle.DeleteRow());

            // The other version must stay as loaded. Only the selected row is marked Deleted
            // before the save fails.
            Assert.Equal(DataRowState.Unchanged, dt.Rows[0].RowState);
            Assert.Equal(DataRowState.Deleted, dt.Rows[1].RowState);
        }

        [Fact]
        public void File_manager_form_search_takes_a_text_with_an_apostrophe()
        {
            LookupsLoaded<FilemanagerFormRollen>();
            var rollen = new FilemanagerFormRollen();
            DataTable dt = rollen.DsDaten.Tables.Add(FilemanagerFormRollen._FilemanagerFormUser);
            dt.Columns.Add("FilemangerFormKey"); dt.Columns.Add("FilemangerFormKeyOriginal"); dt.Columns.Add("PlaceForm");
            // Only the first row's key holds an apostrophe.
            dt.Rows.Add("Farmer's documents", "Betrieb", "Kunde");
            dt.Rows.Add("Audit", "Audit", "Kontrolle");

            // In a DataView row filter a single quote inside a text literal has to be doubled.
            // Otherwise the filter expression would not parse.
            rollen.filterFilemanagerFormUser("farmer's");

            // Search text and key differ in case and still match, which leaves exactly one row in
            // the view.
            Assert.Equal("Farmer's documents", Assert.Single(dt.DefaultView.Cast<DataRowView>())["FilemangerFormKey"]);
        }

        [Fact]
        public void Product_search_text_shows_only_rows_of_the_shown_master_data_types()
        {
            LookupsLoaded<SCMHinzufuegen>();
            var add = new SCMHinzufuegen();
            // The category switch table, with its flags for which master data types are shown, is
            // filled by this metadata load.
            add.GetMetaDaten();
            // Hides the animal master data type.
            add.DsDaten.Tables["hilCategorySwitch"].Rows[0]["showTierstamm"] = false;
            var dt = add.DsDaten.Tables.Add(SCMHinzufuegen._SCMProduktsuche);
            foreach (string c in new[] { "BezeichnungZertGruppe", "BezeichnungKategorie", "SachBezeichnung" })
                dt.Columns.Add(c);
            foreach (string c in new[] { "FK_StammdatenTyp", "Add", "Sort" })
                dt.Columns.Add(c, typeof(int));
            dt.Columns.Add("FilterOK", typeof(bool));
            DataRow product = dt.Rows.Add("Bio", "Obst", "Apfel", SCMHinzufuegen._ProduktstammST, 0, 1, true);
            // Both rows contain the search text Bio, and both start with FilterOK true.
            DataRow animal = dt.Rows.Add("Bio", "Rinder", "Kuh", SCMHinzufuegen._TierstammST, 0, 2, true);

            add.FilterDaten("Bio");

            // The product row passes. The animal row matches the text but must fail because its
            // type is hidden.
            Assert.True((bool)product["FilterOK"]);
            Assert.False((bool)animal["FilterOK"]);
        }

        [Fact]
        public void Fishing_operator_moved_to_a_new_key_still_inserts_added_and_deletes_removed_catching_details()
        {
            LookupsLoaded<FishingOperator>();
            var op = new FishingOperator();
            Guid old = Guid.NewGuid(), pk = Guid.NewGuid();
            var head = op.DsDaten.Tables.Add("FishingOperator");
            head.Columns.Add("PK_Person", typeof(Guid));
            head.Rows.Add(old);
            var details = op.DsDaten.Tables.Add("FishingOperatorCatchingDetail");
            details.Columns.Add("PK_FishingOperatorCatchingDetail", typeof(Guid));
            details.Columns.Add("FK_Person", typeof(Guid));
            DataRow kept = details.Rows.Add(Guid.NewGuid(), old);
            DataRow removed = details.Rows.Add(Guid.NewGuid(), old);
            // Both detail rows start Unchanged. Then one is marked Deleted and a third is added,
            // which gives one row in each state.
            op.DsDaten.AcceptChanges();
            removed.Delete();
            DataRow added = details.Rows.Add(Guid.NewGuid(), old);

            // Setting the operator key moves the detail rows to the new person key.
            op.PK_FishingOp = pk;

            // The added row takes the new key but stays Added, so it is still inserted rather than
            // updated.
            Assert.Equal(DataRowState.Added, added.RowState);
            Assert.Equal(pk, added["FK_Person"]);
            // The deleted row is left alone and stays Deleted. Writing to a Deleted row would
            // throw.
            Assert.Equal(DataRowState.Deleted, removed.RowState);
            // The unchanged row becomes Modified and carries the new key.
            Assert.Equal(DataRowState.Modified, kept.RowState);
            Assert.Equal(pk, kept["FK_Person"]);
        }

        /// <summary>Answers every load with an empty table of the Exchange profile or item schema.</summary>
        class ExchangeDao : DataAccessBaseObject
        {
            readonly string name;
            public ExchangeDao(string name) { this.name = name; }
            /// <summary>
            /// The items table gets only its two key columns. Every other name gets the profile
            /// schema. No rows are returned, so the user has no stored profile yet.
            /// </summary>
            public override DataTable GetDaten(params string[] param)
            {
                var dt = new DataTable(name);
                if (name == "ExchangeSyncItems")
                {
                    dt.Columns.Add("PK_ExchangeSyncItems", typeof(Guid));
                    dt.Columns.Add("FK_ExchangeSyncSetting", typeof(Guid));
                    return dt;
                }
                dt.Columns.Add("PK_ExchangeSyncSetting", typeof(Guid));
                dt.Columns.Add("FK_Person", typeof(Guid));
                dt.Columns.Add("Enabled", typeof(bool));
                dt.Columns.Add("SyncInterval", typeof(int));
                foreach (string c in new[] { "Username", "Password", "PasswordEdit", "Domain" })
                    dt.Columns.Add(c, typeof(string));
                return dt;
            }
        }

        class ExchangeSettingsOfNewUser : ExchangeSyncSetting
        {
            protected override IDataAccessObject getDataAccessObject(string name) { return new ExchangeDao(name); }
        }

        [Fact]
        public void Exchange_profile_created_on_first_load_gets_its_items_and_can_be_made_active()
        {
            LookupsLoaded<ExchangeSettingsOfNewUser>();
            var settings = new ExchangeSettingsOfNewUser();
            Guid person = Guid.NewGuid();

            // With no stored profile, the load is expected to create one. Its key is read back
            // from row 0 below.
            settings.GetDaten(person, true);
            settings.SetActiveProfile(person);

            // The items table's foreign key column must default to the new profile's key, so item
            // rows created later are linked to it without setting it.
            Assert.Equal(settings.DsDaten.Tables["ExchangeSyncSetting"].Rows[0]["PK_ExchangeSyncSetting"],
                settings.DsDaten.Tables["ExchangeSyncItems"].Columns["FK_ExchangeSyncSetting"].DefaultValue);
        }

        /// <summary>Answers every load with the one stored row of the source product and keeps the product of each row saved.</summary>
        class CopyDao : DataAccessBaseObject
        {
            /// <summary>
            /// One stored row with random keys, standing for the source product's data.
            /// </summary>
            readonly DataTable stored = new DataTable();
            readonly string fk;
            public readonly System.Collections.Generic.List<Guid> SavedFor = new System.Collections.Generic.List<Guid>();
            public CopyDao(string pk, string fk)
            {
                this.fk = fk;
                stored.Columns.Add(pk, typeof(Guid));
                stored.Columns.Add(fk, typeof(Guid));
                stored.Rows.Add(Guid.NewGuid(), Guid.NewGuid());
            }
            /// <summary>
            /// Returns a copy, so edits to the rows of one load never change the row the next copy
            /// starts from.
            /// </summary>
            public override DataTable GetDaten(params string[] param) { return stored.Copy(); }
            /// <summary>
            /// Records the product key of every row sent to a save, in the order they are sent.
            /// </summary>
            public override void Update(DataTable daten) { SavedFor.AddRange(daten.Rows.Cast<DataRow>().Select(r => (Guid)r[fk])); }
        }

        class Ingredients : Midetec.eCLib.VerarbeitungsProdukt.VerarbeitungsproduktZuIngridients
        {
            /// <summary>
            /// A single data-access object serves every load and save of this instance, so SavedFor
            /// gathers both copies.
            /// </summary>
            public readonly CopyDao Dao = new CopyDao("PK_VerarbeitungsproduktZuIngredients", "FK_VerarbeitungproduktZuVerarbeiter");
            protected override IDataAccessObject getDataAccessObject(string name) { return Dao; }
        }

        class Labels : Midetec.eCLib.VerarbeitungsProdukt.VerarbeitungsproduktZuLabels
        {
            public readonly CopyDao Dao = new CopyDao("PK_Etiketten", "FK_Verarbeitungsprodukt");
            protected override IDataAccessObject getDataAccessObject(string name) { return Dao; }
        }

        [Fact]
        public void The_same_object_copies_the_ingredients_and_labels_of_a_product_twice()
        {
            ApplicationSettings.IsDesignMode = false;
            BusinessBaseObject.Ticket = new TicketExt(Guid.NewGuid(), "de-DE");
            LookupsLoaded<Ingredients>();
            LookupsLoaded<Labels>();
            Guid from = Guid.NewGuid(), first = Guid.NewGuid(), second = Guid.NewGuid();

            var ingredients = new Ingredients();
            ingredients.CopyIngridientsToProduct(from, first);
            ingredients.CopyIngridientsToProduct(from, second);
            var labels = new Labels();
            labels.CopyLabelsToProduct(from, first);
            labels.CopyLabelsToProduct(from, second);

            // Expects exactly one saved row for each target, in call order. Rows or keys left over
            // from the first copy would add entries or repeat the first key.
            Assert.Equal(new[] { first, second }, ingredients.Dao.SavedFor);
            Assert.Equal(new[] { first, second }, labels.Dao.SavedFor);
        }

        /// <summary>
        /// Serializes the object graph with BinaryFormatter and returns the bytes. This is the
        /// stored form that AutoFillNamedSet.Load reads.
        /// </summary>
        static byte[] Stored(object graph)
        {
            using (var ms = new MemoryStream())
            {
                new BinaryFormatter().Serialize(ms, graph);
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Adds the role rights table to the edit mode's data, with a role key and four nullable
        /// flags, and returns it for the test to fill.
        /// </summary>
        static DataTable RoleRights(EditMode editMode)
        {
            var dt = new DataTable("EditModeAttributeRollenEdit");
            dt.Columns.Add("FK_Rolle", typeof(Guid));
            foreach (string right in new[] { "Visible", "Enabled", "Required", "NotSet" })
                dt.Columns.Add(right, typeof(bool));
            editMode.DsDaten.Tables.Add(dt);
            return dt;
        }

        [Fact]
        public void Edit_mode_rights_kept_as_an_AutoFill_set_load_back_while_other_stored_objects_do_not()
        {
            ApplicationSettings.IsDesignMode = false;
            BusinessBaseObject.Ticket = new TicketExt(Guid.NewGuid(), "de-DE");
            LookupsLoaded<EditMode>();
            Guid role = Guid.NewGuid();
            var source = new EditMode();
            // Source rights: Visible true, Enabled false, Required null, NotSet false.
            RoleRights(source).Rows.Add(role, true, false, DBNull.Value, false);
            var set = new AutoFillNamedSet { ID = Guid.NewGuid(), Name = "Rechte", OwnerKey = "EditMode", CreateDate = DateTime.Today };
            source.SaveRightSettings(set);

            var target = new EditMode();
            DataTable rights = RoleRights(target);
            // The target starts with the opposite values, so every column has to be overwritten
            // for the assertion to pass.
            rights.Rows.Add(role, false, true, true, true);
            target.ApplyRightSettings(AutoFillNamedSet.Load(Stored(set)), false, false);
            // After loading the set from bytes and applying it, the target row equals the source
            // row, except that the null Required comes back as false.
            Assert.Equal(new object[] { role, true, false, false, false }, rights.Rows[0].ItemArray);

            // A stored object that is not an AutoFill set must be refused with
            // SerializationException, not loaded.
            Assert.Throws<SerializationException>(() => AutoFillNamedSet.Load(Stored(new System.Collections.ArrayList { "Rechte" })));
        }

        /// <summary>Gives the release row on the first load; later loads go to the database, which is not reachable here.</summary>
        class Release : ReleaseMode
        {
            int loads;
            public Release() : base("Test") { }
            protected override IDataAccessObject getDataAccessObject(string name)
            {
                // Post-increment compares the old count, so only the first data-access object is
                // the stub. Later ones are the base object, which tries the real connection.
                return loads++ == 0 ? new ReleaseRowDao() : base.getDataAccessObject(name);
            }
        }

        class ReleaseRowDao : DataAccessBaseObject
        {
            public override DataTable GetDaten(params string[] param)
            {
                var dt = new DataTable("ReleaseMode");
                dt.Columns.Add("ReleaseMode", typeof(bool)); dt.Columns.Add("ReleasePlanDate", typeof(DateTime));
                dt.Columns.Add("WarningTimeMinutes", typeof(int)); dt.Columns.Add("RemindInMinutes", typeof(int));
                // IsReleaseMode reads true, a plan date, a warning time of 10 and a reminder time
                // of 2 minutes.
                dt.Rows.Add(true, new DateTime(2030, 1, 1), 10, 2);
                return dt;
            }
        }

        [Fact]
        public void Release_mode_keeps_its_values_when_a_refresh_cannot_reach_the_database()
        {
            ApplicationSettings.IsDesignMode = false;
            BusinessBaseObject.Ticket = new TicketExt(Guid.NewGuid(), "de-DE");
            DBConnectionInfo.SetConnection(DBConnectionInfo.DefaultDBConnection); // 127.0.0.1 in App.config
            LookupsLoaded<Release>();
            var release = new Release();
            // The first refresh loads the stub row.
            release.Refresh();

            // The second refresh cannot reach the database. It must return normally, without the
            // exception, for the assertions to run.
            release.Refresh();

            Assert.True(release.IsReleaseMode);
            Assert.Equal(new DateTime(2030, 1, 1), release.ReleasePlanDate);
            // The values loaded by the first refresh must survive the failed one.
            Assert.Equal(2, release.RemindInMinutes);
        }

        /// <summary>Keeps the name of each table in the order the tables are saved.</summary>
        class SaveOrderDao : DataAccessBaseObject
        {
            readonly System.Collections.Generic.List<string> saved;
            public SaveOrderDao(System.Collections.Generic.List<string> saved) { this.saved = saved; }
            /// <summary>
            /// A null table is recorded as a null name.
            /// </summary>
            public override void Update(DataTable daten) { saved.Add(daten?.TableName); }
        }

        class Dwh : Midetec.eCLib.Dwh.DwhAdmin
        {
            public readonly System.Collections.Generic.List<string> Saved = new System.Collections.Generic.List<string>();
            /// <summary>
            /// Every transactional data-access object records into the same list, so the list shows
            /// the save order across all tables.
            /// </summary>
            protected override IDataAccessObject getDataAccessObject(string name, bool tran) { return new SaveOrderDao(Saved); }
        }

        [Fact]
        public void A_module_package_link_is_saved_after_its_module_and_its_package()
        {
            ApplicationSettings.IsDesignMode = false;
            BusinessBaseObject.Ticket = new TicketExt(Guid.NewGuid(), "de-DE");
            LookupsLoaded<Dwh>();
            var dwh = new Dwh();
            // Empty tables are enough, because only the order of the save calls is checked.
            foreach (string table in new[] { "DwhModule", "DwhPackage", "DwhModulePackage" })
                dwh.DsDaten.Tables.Add(table);

            dwh.Update();

            int link = dwh.Saved.IndexOf("DwhModulePackage");
            // The message lists the recorded order, so a failure shows the sequence that was
            // actually saved.
            Assert.True(link > dwh.Saved.IndexOf("DwhModule") && link > dwh.Saved.IndexOf("DwhPackage"), string.Join(", ", dwh.Saved));
        }

        /// <summary>Keeps what each save sends and accepts the rows, as the data adapter does.</summary>
        class CertificateStore : DataAccessBaseObject
        {
            public byte[] Stored;
            public override void Update(DataTable daten)
            {
                // Keeps the bytes of the first row as sent to the store.
                Stored = (byte[])daten.Rows[0]["FileData"];
                // Accepting the rows makes the second save see a row that was only changed
                // afterwards.
                daten.AcceptChanges();
            }
        }

        class Certificates : Midetec.eCLib.Signatur.Signatur
        {
            public readonly CertificateStore Dao = new CertificateStore();
            protected override IDataAccessObject getDataAccessObject(string name, bool t1) { return Dao; }
        }

        [Fact]
        public void Certificate_saved_twice_is_stored_encrypted_once()
        {
            ApplicationSettings.IsDesignMode = false;
            BusinessBaseObject.Ticket = new TicketExt(Guid.NewGuid(), "de-DE");
            MetadatenBroker.CheckMetadaten(string.Empty);   // the object's name while no certificate is loaded
            var certificates = new Certificates();
            DataTable dt = certificates.DsDaten.Tables.Add(certificates.X509CertificateData);
            dt.Columns.Add("FileData", typeof(byte[]));
            dt.Columns.Add("Certificatefilename");
            // Plain file bytes before any save.
            byte[] file = { 1, 2, 3, 4, 5 };
            dt.Rows.Add(file, "a.pfx");

            certificates.Update();
            // A change to another column, so the second save sends the row again with its bytes
            // already processed once.
            dt.Rows[0]["Certificatefilename"] = "b.pfx";
            certificates.Update();

            // Decrypting the stored bytes once must give the file back. A second encryption on the
            // second save would leave encrypted data here.
            Assert.Equal(file, new ValnoVio.CypherLib.Cypher().Decrypt(certificates.Dao.Stored));
            // After both saves the row in memory holds the plain bytes again.
            Assert.Equal(file, dt.Rows[0]["FileData"]);
        }

        /// <summary>Answers the article with one row in its unit, its emission tables with none.</summary>
        class ArticleDao : DataAccessBaseObject
        {
            readonly string name;
            public ArticleDao(string name) { this.name = name; }
            public override DataTable GetDaten(params string[] param)
            {
                var dt = new DataTable(name);
                // The article table is keyed by PK_CO2Artikel. The emission tables carry
                // FK_CO2Article in the same first position, followed by the unit columns.
                dt.Columns.Add(name == CO2Article.DATATABLENAME ? "PK_CO2Artikel" : "FK_CO2Article", typeof(Guid));
                foreach (string c in new[] { "FK_Unit", "RoundDigitsCO2" })
                    dt.Columns.Add(c, typeof(int));
                dt.Columns.Add("UnitCO2"); dt.Columns.Add("FactorCO2", typeof(decimal));
                if (name == CO2Article.DATATABLENAME)
                    dt.Rows.Add(new Guid(param[0]), 7, 2, "t", 1000m);
                return dt;
            }
        }

        class Article : CO2Article
        {
            protected override IDataAccessObject getDataAccessObject(string name) { return new ArticleDao(name); }
            protected override IDataAccessObject getDataAccessObject(string name, bool t1) { return new ArticleDao(name); }
        }

        [Fact]
        public void CO2_article_loads_and_gives_new_emission_rows_its_unit()
        {
            ApplicationSettings.IsDesignMode = false;
            BusinessBaseObject.Ticket = new TicketExt(Guid.NewGuid(), "de-DE");
            LookupsLoaded<Article>();
            var article = new Article();

            article.GetDaten(new[] { Guid.NewGuid().ToString() });

            // NewRow fills columns from their default values, so this row shows what the load set
            // up.
            DataRow emission = article.DsDaten.Tables[CO2Article.DATATABLENAMECountryEmissions].NewRow();
            // Skips the article key column and expects the article's unit, rounding, unit text and
            // factor as the defaults, in column order.
            Assert.Equal(new object[] { 7, 2, "t", 1000m }, emission.ItemArray.Skip(1).ToArray());
        }

        [Fact]
        public void Mapper_session_ends_its_transaction_by_flush_or_close()
        {
            // There are no assertions: the test passes if no call throws. A second
            // BeginTransaction is allowed after Flush, and Close ends the second transaction.
            var session = new ValnoVio.eCLib.BasicMapper.Session();
            session.BeginTransaction();
            session.Flush();
            session.BeginTransaction();
            session.Close();
        }

        class RejectedAuditTypes : SelectAuditTypes
        {
            /// <summary>
            /// Every save goes to a data-access object that rejects it.
            /// </summary>
            protected override IDataAccessObject getDataAccessObject(string name, bool t1) { return new AuditTypesRejected(); }
        }

        class AuditTypesRejected : DataAccessBaseObject
        {
            public override void Update(DataTable daten) { throw new InvalidOperationException("rejected"); }
        }

        [Fact]
        public void A_failed_save_of_the_audit_type_selection_ends_its_transaction()
        {
            ApplicationSettings.IsDesignMode = false;
            BusinessBaseObject.Ticket = new TicketExt(Guid.NewGuid(), "de-DE");
            LookupsLoaded<RejectedAuditTypes>();
            var types = new RejectedAuditTypes();

            Assert.Throws<InvalidOperationException>(() => types.Update());
            // After the rejected save, the transaction must have ended rather than been left open.
            Assert.False(types.Trans.IsInTransaction);
        }

        /// <summary>
        /// Answers a monitoring user not stored yet, the monitor combo with one monitor and an empty
        /// product search; keeps the names of the saved users.
        /// </summary>
        class MonitorUserDao : DataAccessBaseObject
        {
            /// <summary>
            /// The monitor key, shared so the test can name the monitor the user is created for.
            /// </summary>
            public static readonly Guid Monitor = Guid.NewGuid();
            readonly string name;
            readonly System.Collections.Generic.List<object> saved;
            public MonitorUserDao(string name, System.Collections.Generic.List<object> saved) { this.name = name; this.saved = saved; }
            public override DataTable GetDaten(params string[] param)
            {
                var dt = new DataTable(name);
                // The product search gets a schema with no rows.
                if (name == SCMHinzufuegen._SCMProduktsuche)
                {
                    dt.Columns.Add("PK_Stammdaten", typeof(Guid));
                    foreach (string c in new[] { "Selected", "Sort", "Ebene", "Add" })
                        dt.Columns.Add(c, typeof(int));
                    dt.Columns.Add("Monitoring", typeof(bool));
                    return dt;
                }
                foreach (string c in new[] { "PK_CertMonitorUser", "FK_Person", "PK_CertMonitor" })
                    dt.Columns.Add(c, typeof(Guid));
                foreach (string c in new[] { "CertMonitor", "Bezeichnung" })
                    dt.Columns.Add(c, typeof(string));
                foreach (string c in new[] { "AllowMonitoring", "AutoMonitoring", "AllowCustomFilters", "CustomizeFilter" })
                    dt.Columns.Add(c, typeof(bool));
                // The combo table has a primary key on the monitor key, so the monitor can be
                // found by it. Its row has the name Bio-Monitor in CertMonitor, a null
                // Bezeichnung, and automatic monitoring on.
                if (name == SCMHinzufuegen._CertMonitorCmb)
                {
                    dt.PrimaryKey = new[] { dt.Columns["PK_CertMonitor"] };
                    dt.Rows.Add(null, null, Monitor, "Bio-Monitor", null, true, true, false, false);
                }
                return dt;
            }
            public override void Update(DataTable daten)
            {
                // Records only the names in monitoring user saves. Saves of other tables are
                // ignored.
                if (daten.TableName == SCMHinzufuegen._CertMonitorUser)
                    foreach (DataRow r in daten.Rows)
                        saved.Add(r["Bezeichnung"]);
            }
        }

        class StoredMonitorUsers : SCMHinzufuegen
        {
            public readonly System.Collections.Generic.List<object> Saved = new System.Collections.Generic.List<object>();
            /// <summary>
            /// Both data-access overloads record into the same list.
            /// </summary>
            protected override IDataAccessObject getDataAccessObject(string name) { return new MonitorUserDao(name, Saved); }
            protected override IDataAccessObject getDataAccessObject(string name, bool t1) { return new MonitorUserDao(name, Saved); }
        }

        [Fact]
        public void Monitoring_user_created_automatically_is_saved_with_the_name_of_its_monitor()
        {
            ApplicationSettings.IsDesignMode = false;
            LookupsLoaded<StoredMonitorUsers>();
            var add = new StoredMonitorUsers();

            // Creates a user automatically for a new person and a new company key, for the single
            // monitor in the combo.
            add.AuoCreateCertMonitorUser(Guid.NewGuid(), Guid.NewGuid(), true, MonitorUserDao.Monitor);

            // Exactly one user is saved. Its Bezeichnung was null in the combo row, so Bio-Monitor
            // shows that the name was taken from the monitor's CertMonitor column.
            Assert.Equal(new object[] { "Bio-Monitor" }, add.Saved.ToArray());
        }
    }
}
