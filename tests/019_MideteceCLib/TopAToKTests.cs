using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using BusinessLayerBase;
using BusinessLayerBase.Authentication;
using IDataAccessLayerBase;
using Midetec.Core.Diagnostics;
using Midetec.eCLib;
using Midetec.eCLib.UmsatzDeklarationLizenzen;
using ValnoVio.eCInterfaces.Checkliste;
using Xunit;

namespace Tests.ECLibTop
{
    /// <summary>
    /// Top-level eCLib objects Arbeitszeiterfassung … KonZertWorkFlow: each job builds its data
    /// access and fails on the connection to 127.0.0.1 (tests/App.config), where no SQL Server runs.
    /// </summary>
    public class TopAToKTests
    {
        /// <summary>Logs in and creates the object with its lookups marked as loaded (the broker's own flag).</summary>
        static T Bo<T>() where T : new()
        {
            Login(typeof(T));
            return new T();
        }

        static void Login(Type bo)
        {
            ApplicationSettings.IsDesignMode = false;
            DBConnectionInfo.SetConnection(DBConnectionInfo.DefaultDBConnection);
            BusinessBaseObject.Ticket = new TicketExt(Guid.NewGuid(), "de-DE");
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
            int before = RuntimeTracing.GetDbCalls().Count();
            RuntimeTracing.IsEnabled = true;
            try
            {
                failure = Assert.Throws<SqlException>(job);
            }
            finally
            {
                RuntimeTracing.IsEnabled = false;
            }
            return RuntimeTracing.GetDbCalls().Skip(before).Select(c => c.SqlCall).ToArray();
        }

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
            Assert.Empty(Calls(() => az.GetDaten(new[] { Guid.NewGuid().ToString(), "20240305", null, null, "1" }), out failure));
            Assert.Contains("Midetec.eCDal.Arbeitszeiterfassung.GetDaten", failure.StackTrace);
        }

        [Fact]
        public void Open_charges_of_an_invoice_template_are_asked_for_through_their_procedure()
        {
            var konto = Bo<KontoPosition>();
            var calls = Calls(() => konto.checkKontoPositionenZuRechnung(Guid.NewGuid(), Guid.NewGuid(), 1));
            Assert.Equal("exec eCert_KontoPositionZuVorlageRechnung@Sel", calls.Single());
        }

        [Fact]
        public void Checkpoint_text_loads_through_the_layers_CheckListeText_object()
        {
            var cl = Bo<CheckListe>();
            SqlException failure;
            Assert.Empty(Calls(() => cl.ChangeCheckListe(Guid.NewGuid().ToString(), Guid.NewGuid().ToString()), out failure));
            Assert.Contains("Midetec.eCDal.CheckListeText.GetDaten", failure.StackTrace);
        }

        [Fact]
        public void Fishery_assessment_loads_its_row_first()
        {
            var fa = Bo<FisheryAssessment2017>();
            var calls = Calls(() => fa.GetDaten(Guid.NewGuid()));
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
            var calls = Calls(() => val.validataKonZertSammelAuftragSingleMenu("ADRESSE", Guid.NewGuid(), KontrollModusEnum.Kontrolle,
                Guid.NewGuid(), Guid.NewGuid(), null));
            Assert.Equal("exec eCert_KZAValidatinos@Sel", calls.Single());
        }

        [Fact]
        public void Turnover_declaration_mail_recipients_load_through_their_procedure()
        {
            Login(typeof(FileDownLoadMail));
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
            Login(typeof(EinstellungZuModul));
            var hashing = Bo<HashingAlgorithm>();
            Assert.Equal(ValnoVio.CypherLib.HashingAlgorithmEnum.SHA1, hashing.GetHashingAlgorithm());
        }

        [Fact]
        public void Bundling_deadlines_goes_through_the_named_procedure_call()
        {
            var cluster = Bo<FristenManagementCluster>();
            SqlException failure;
            Assert.Empty(Calls(() => cluster.CreateCluster(Guid.NewGuid(), Guid.NewGuid(), Guid.NewGuid() + "|" + Guid.NewGuid()), out failure));
            Assert.Contains("Midetec.eCDal.MetaDaten.ExecuteProcedur", failure.StackTrace);
        }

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

        static string[] Keys(DataSet ds, string table)
        {
            return ds.Tables[table].Rows.Cast<DataRow>().Select(r => (string)r[0]).OrderBy(k => k).ToArray();
        }

        [Fact]
        public void Copying_an_inspections_data_clears_only_the_named_tables_when_asked()
        {
            var dest = Set("Kontrolle", "alt");
            dest.Merge(Set("Andere", "bleibt"));

            Kontrolle.CopyDataSet(Set("Kontrolle", "neu"), dest, true, "Kontrolle", "FehltInQuelle");
            Assert.Equal(new[] { "neu" }, Keys(dest, "Kontrolle"));
            Assert.Equal(new[] { "bleibt" }, Keys(dest, "Andere"));

            // Copying back (doClear false) merges: the clone's rows join the ones there.
            Kontrolle.CopyDataSet(Set("Kontrolle", "zurueck"), dest, false, "Kontrolle");
            Assert.Equal(new[] { "neu", "zurueck" }, Keys(dest, "Kontrolle"));

            // Without table names the whole set is cleared and merged.
            Kontrolle.CopyDataSet(Set("Kontrolle", "ganz"), dest, true);
            Assert.Equal(new[] { "ganz" }, Keys(dest, "Kontrolle"));
            Assert.Empty(Keys(dest, "Andere"));
        }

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
            ret.addResult(Results(true, new object[] { "k1", "T", "Datum", true }, new object[] { "k2", "T", "Ort", false }),
                Info("Adresse", "Adressen", "Fehlt: {0}"), kza);
            ret.addResult(Results(false, new object[] { "k3", "T", "Plz" }), Info("ADRESSE", "Adressen2", "Prüfen"), kza);
            ret.addResult(Results(false, new object[] { "k4", "T", "Name" }), Info("Person", "Personen", ""), kza);

            Assert.Equal(3, ret.ErrorCount);
            Assert.Equal(1, ret.OtherCount);
            Assert.Equal(new[] { "Fehlt: Datum", "Fehlt: Ort", "Prüfen Plz", "Name" }, ret.Select(e => e.Message).ToArray());
            Assert.Equal(new[] { 1, 3, 1, 1 }, ret.Source.Rows.Cast<DataRow>().Select(r => (int)r["Img"]).ToArray());
            Assert.Same(ret[1], ret.findByPK((Guid)ret.Source.Rows[1]["PK"]));

            // One entry per section key, case-insensitive, with the form of its first error.
            var val = Bo<KontrollWorkflowValidation>();
            val.KontrollValidationReturnTemp = ret;
            var names = val.GetDistinctErrorItemNames();
            Assert.Equal(2, names.Count);
            Assert.Equal("Adressen", names["adresse"]);
            Assert.Equal("Personen", names["person"]);
        }
    }
}
