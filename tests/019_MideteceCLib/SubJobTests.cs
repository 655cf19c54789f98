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
