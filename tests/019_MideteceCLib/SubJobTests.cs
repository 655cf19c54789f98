using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Midetec.eCLib;
using Midetec.eCLib.eCLibBuilder.BusinessObjectCompiler;
using Midetec.eCLib.EventCal;
using Midetec.eCLib.Filters;
using Midetec.eCLib.Filters.Types;
using Midetec.eCLib.Reminder;
using Xunit;

namespace Tests.ECLibSub
{
    public class SubJobTests
    {
        /// <summary>
        /// Creates an object with the program's shared lookup cache (ST types and entries) filled
        /// as after its first load, and empties the cache again afterwards.
        /// </summary>
        internal static T WithLookupCache<T>(Func<T> create)
        {
            IDataAccessLayerBase.ApplicationSettings.IsDesignMode = false;   // as the running program: metadata is loaded
            var cache = new Midetec.eCLib.ZertAuftrag.Zertauftrag();
            var arten = new DataTable("BaseSTArtAll");
            arten.Columns.Add("PK_START", typeof(int)); arten.Columns.Add("Name", typeof(string));
            arten.Columns.Add("AlphaReihung", typeof(bool));
            var eintraege = new DataTable("BaseSTAll");
            eintraege.Columns.Add("PK_ST", typeof(int)); eintraege.Columns.Add("Bezeichnung", typeof(string));
            eintraege.Columns.Add("FK_STArt", typeof(int)); eintraege.Columns.Add("Reihung", typeof(int));
            eintraege.Columns.Add("Del", typeof(bool));
            cache.DtSTartAll = arten;
            cache.DtSTAll = eintraege;
            try { return create(); }
            finally { cache.DtSTAll = null; cache.DtSTartAll = null; }
        }

        [Fact]
        public void ICal_export_renders_an_all_day_event_with_exclusive_end()
        {
            var dt = new DataTable();
            dt.Columns.Add("AllDay", typeof(bool)); dt.Columns.Add("Title", typeof(string));
            dt.Columns.Add("Description", typeof(string)); dt.Columns.Add("PK_EventCal", typeof(Guid));
            dt.Columns.Add("DtStart", typeof(DateTime)); dt.Columns.Add("DtEnd", typeof(DateTime));
            dt.Columns.Add("TimeStamp", typeof(DateTime)); dt.Columns.Add("TimeStampAnl", typeof(DateTime));
            dt.Columns.Add("Location", typeof(string)); dt.Columns.Add("FK_EventCalType", typeof(int));
            Guid pk = Guid.NewGuid();
            dt.Rows.Add(true, "Audit", "Zeile 1\r\nZeile 2", pk, new DateTime(2026, 3, 4), new DateTime(2026, 3, 5),
                DateTime.Now, DateTime.Now, "Hof", (int)EventCal.EventCalType.Unavailability);

            // The exporter's EventCal takes its lookups from the shared lookup cache, as after the
            // program's first load; without it they would come from SQL Server.
            EventCaliCalExporter exp = WithLookupCache(
                () => new EventCaliCalExporter(EventCaliCalExporter.EventCaliCalExporterMode.AsCalendar, "abc"));
            exp.AddEventCalTable(dt);
            string[] lines = exp.ExportAsString().Split(new[] { Environment.NewLine }, StringSplitOptions.None);

            Assert.Contains("X-WR-RELCALID:eCert-abc", lines);
            Assert.Contains("SUMMARY:Audit", lines);
            Assert.Contains("DESCRIPTION:Zeile 1\\n Zeile 2", lines);
            Assert.Contains("DTEND:20260306T000000", lines);
            Assert.Contains("UID:" + pk, lines);
        }

        [Fact]
        public void Filter_items_become_procedure_parameters()
        {
            var template = new FilterTemplate();
            template.AddItem(new FilterTemplateItem { FilterDefinitionID = new Guid("4A0FEBBA-3A7B-4E36-9D2C-894E792A045F"), Key = "Name" });
            template.AddItem(new FilterTemplateItem { FilterDefinitionID = new Guid("F46FCF11-B475-4C39-A638-C9010E560481"), Key = "Menge" });
            var instance = new FilterInstance(template);
            ((TextFilterItem)instance.Items[0]).Value = "";
            ((NumericFilterItem)instance.Items[1]).Value = 5;

            var pars = new FilterFactory().GetParameters(instance, true).ToDictionary(p => p.Name, p => p.Value);

            Assert.Equal(new[] { "@Name", "@Menge", "@Init" }, pars.Keys.ToArray());
            Assert.Equal(DBNull.Value, pars["@Name"]);   // an empty text is no criterion
            Assert.Equal(5, pars["@Menge"]);
            Assert.Equal(true, pars["@Init"]);
        }

        [Fact]
        public void Builder_parser_reads_a_data_object_with_table_name_and_a_key()
        {
            var scanner = new Scanner();
            scanner.Scan("do(ArtDaten tn='ArtTab'); key(ArtKey)");
            var parser = new Parser();
            parser.Parse(scanner.Result);

            var seq = Assert.IsType<Sequence>(parser.Result);
            var getDaten = Assert.IsType<GetDatenObject>(seq.FirstStatement);
            Assert.Equal("artdaten", getDaten.ObjectName);
            Assert.Equal("arttab", getDaten.TableName.TableName);
            Assert.Equal("artkey", Assert.IsType<Key>(seq.SecondStatement).KeyName);
        }

        [Theory]
        [InlineData("do(ArtDaten tn 'ArtTab')", "Index Error, = missing.")]
        [InlineData("do(ArtDaten tn=ArtTab)", "Index Error, ' missing.")]
        [InlineData("gibtsnicht(x)", "No Command found")]
        public void Builder_parser_reports_malformed_statements(string text, string message)
        {
            var scanner = new Scanner();
            scanner.Scan(text);
            Assert.Equal(message, Assert.ThrowsAny<Exception>(() => new Parser().Parse(scanner.Result)).Message);
        }

        [Fact]
        public void CryptTools_round_trip_needs_the_same_key()
        {
            string enc = CryptTools.DES3EncryptString("geheim", "schluessel1");
            Assert.NotEqual("geheim", enc);
            Assert.Equal("geheim", CryptTools.DES3DecryptString(enc, "schluessel1"));
            Assert.NotEqual("geheim", Catch(() => CryptTools.DES3DecryptString(enc, "anderer")));
        }

        static string Catch(Func<string> f) { try { return f(); } catch (Exception ex) { return ex.GetType().Name; } }

        static DataTable Settings()
        {
            var dt = new DataTable("ReminderSettings");
            dt.Columns.Add("PK_ReminderSettings", typeof(int)); dt.Columns.Add("Bezeichnung", typeof(string));
            dt.Columns.Add("Active", typeof(bool)); dt.Columns.Add("JobType", typeof(int));
            dt.Columns.Add("ExecProcedure", typeof(string)); dt.Columns.Add("Mail", typeof(bool));
            dt.Rows.Add(1, "Mahnung", true, (int)BL_TimerService.JobType.DefaultJob, "ReminderMahnung", true);
            dt.Rows.Add(2, "Alt", false, (int)BL_TimerService.JobType.DefaultJob, "ReminderAlt", true);
            dt.Rows.Add(3, "Zertifikat", true, (int)BL_TimerService.JobType.CertificateGenJob, "CertGen", false);
            return dt;
        }

        static DataTable Times()
        {
            var dt = new DataTable("ReminderSettingTime");
            dt.Columns.Add("FK_ReminderSettings", typeof(int)); dt.Columns.Add("Zeit", typeof(TimeSpan));
            dt.Rows.Add(1, new TimeSpan(8, 0, 0));
            dt.Rows.Add(2, new TimeSpan(8, 0, 0));
            return dt;
        }

        [Fact]
        public void Timer_service_builds_the_active_jobs_from_the_settings_rows()
        {
            var mgr = new TimerManager((DataRow dr, out string msg) => { msg = ""; return true; });
            mgr.LoadJobs(Settings(), Times());

            ITimerJob job = mgr.GetJobs().Single();
            Assert.IsType<TimerJob>(job);
            Assert.Equal(1, job.PK);
            Assert.Same(mgr, job.Owner);
            Assert.Equal(new[] { new TimeSpan(8, 0, 0) }, job.Data.TimeChecker.ActivationTimes);
        }

        [Fact]
        public void Timer_service_runs_a_job_only_when_it_is_due_and_reports_its_result()
        {
            var mgr = new TimerManager((DataRow dr, out string msg) => { msg = ""; return true; }) { TimeoutSeconds = 30 };
            mgr.LoadJobs(Settings(), Times());

            Assert.Equal(0, mgr.RunDueJobs(DateTime.Today.AddHours(9)));
            Assert.Equal(1, mgr.RunDueJobs(DateTime.Today.AddHours(8).AddSeconds(20)));
            // No SQL Server here: the job's data access fails and its message is kept.
            Assert.False(string.IsNullOrEmpty(mgr.LastMessages[1]));
        }
    }
}
