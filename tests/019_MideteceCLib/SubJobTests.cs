/*
 * Tests the timer service and several helpers of the same library. Jobs are built from
 * ReminderSettings rows and their times, checked for due times and run, and mails go to a small
 * SMTP listener on the loopback address. Filters, the builder's scanner, parser and statement
 * builder, the iCal export, the REST JSON writer and the task-detail call records are each checked
 * on small in-memory tables. Many parts read process-wide state, so tests set the design-mode
 * flag, the ticket, the lookup cache or the runtime tracing themselves. The cache, the filter
 * lookups and the tracing are reset in finally blocks. Where a call would reach SQL Server, either
 * a subclass returns its own data-access object, or the test expects the SqlException and reads
 * the last traced database call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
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
            // The cache is reached through the DtSTartAll and DtSTAll properties of a new
            // Zertauftrag. The tables get their columns but no rows, so lookups find empty lists.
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
            // The finally block empties the cache even when create throws, so later tests do not
            // see these tables.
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
            // An all-day event whose stored end is the day after its start; the description holds
            // a CRLF line break.
            dt.Rows.Add(true, "Audit", "Zeile 1\r\nZeile 2", pk, new DateTime(2026, 3, 4), new DateTime(2026, 3, 5),
                DateTime.Now, DateTime.Now, "Hof", (int)EventCal.EventCalType.Unavailability);

            // The exporter's EventCal takes its lookups from the shared lookup cache, as after the
            // program's first load; without it they would come from SQL Server.
            EventCaliCalExporter exp = WithLookupCache(
                () => new EventCaliCalExporter(EventCaliCalExporter.EventCaliCalExporterMode.AsCalendar, "abc"));
            exp.AddEventCalTable(dt);
            // Splitting on Environment.NewLine makes each Contains below compare whole lines, so a
            // value that only begins a longer line does not match.
            string[] lines = exp.ExportAsString().Split(new[] { Environment.NewLine }, StringSplitOptions.None);

            // The relation id is a fixed prefix followed by the "abc" passed to the constructor.
            Assert.Contains("X-WR-RELCALID:eCert-abc", lines);
            Assert.Contains("SUMMARY:Audit", lines);
            // The CRLF inside the description is written as the escape \n followed by a space.
            Assert.Contains("DESCRIPTION:Zeile 1\\n Zeile 2", lines);
            // The end is exclusive. With the stored end one day after the start, DTEND is midnight
            // one further day on, so both days are covered in full.
            Assert.Contains("DTEND:20260306T000000", lines);
            // The UID is the event's primary key as text.
            Assert.Contains("UID:" + pk, lines);
        }

        [Fact]
        public void Filter_items_become_procedure_parameters()
        {
            var template = new FilterTemplate();
            // The casts below need these definition IDs to yield a text item first and a numeric
            // item second, in the order they are added.
            template.AddItem(new FilterTemplateItem { FilterDefinitionID = new Guid("4A0FEBBA-3A7B-4E36-9D2C-894E792A045F"), Key = "Name" });
            template.AddItem(new FilterTemplateItem { FilterDefinitionID = new Guid("F46FCF11-B475-4C39-A638-C9010E560481"), Key = "Menge" });
            var instance = new FilterInstance(template);
            ((TextFilterItem)instance.Items[0]).Value = "";
            ((NumericFilterItem)instance.Items[1]).Value = 5;

            // ToDictionary throws if two items give the same parameter name, so this line also
            // checks that the names are unique.
            var pars = new FilterFactory().GetParameters(instance, true).ToDictionary(p => p.Name, p => p.Value);

            // Each item's Key becomes a parameter name with '@' in front, in item order. Passing
            // true adds @Init at the end.
            Assert.Equal(new[] { "@Name", "@Menge", "@Init" }, pars.Keys.ToArray());
            Assert.Equal(DBNull.Value, pars["@Name"]);   // an empty text is no criterion
            Assert.Equal(5, pars["@Menge"]);
            Assert.Equal(true, pars["@Init"]);
        }

        [Fact]
        public void Builder_parser_reads_a_data_object_with_table_name_and_a_key()
        {
            var scanner = new Scanner();
            // One data-object statement with a quoted table name, then a key statement, separated
            // by ';'.
            scanner.Scan("do(ArtDaten tn='ArtTab'); key(ArtKey)");
            var parser = new Parser();
            parser.Parse(scanner.Result);

            // The two statements are parsed into one Sequence whose first and second parts are
            // checked below.
            var seq = Assert.IsType<Sequence>(parser.Result);
            var getDaten = Assert.IsType<GetDatenObject>(seq.FirstStatement);
            // Names come back in lower case: ArtDaten becomes artdaten and ArtTab becomes arttab.
            Assert.Equal("artdaten", getDaten.ObjectName);
            Assert.Equal("arttab", getDaten.TableName.TableName);
            Assert.Equal("artkey", Assert.IsType<Key>(seq.SecondStatement).KeyName);
        }

        /// <summary>
        /// Each case breaks one rule: the '=' after tn is missing, the quotes around the table name
        /// are missing, or the command word is unknown. ThrowsAny accepts any exception type, so
        /// only the message is compared.
        /// </summary>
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
            // Catch turns an exception into its type name. The check therefore passes both when
            // the wrong key throws and when it decrypts to other text.
            Assert.NotEqual("geheim", Catch(() => CryptTools.DES3DecryptString(enc, "anderer")));
        }

        /// <summary>
        /// Returns the result of f, or the name of the exception type if f throws.
        /// </summary>
        static string Catch(Func<string> f) { try { return f(); } catch (Exception ex) { return ex.GetType().Name; } }

        static DataTable Settings()
        {
            // Three settings rows. Job 1 is active, job 2 is inactive, and job 3 is an active
            // certificate job; only jobs 1 and 2 have Mail set.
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
            // Jobs 1 and 2 get an activation time of 08:00. Job 3 has no row here, so it has no
            // activation time.
            dt.Rows.Add(1, new TimeSpan(8, 0, 0));
            dt.Rows.Add(2, new TimeSpan(8, 0, 0));
            return dt;
        }

        [Fact]
        public void Timer_service_builds_the_active_jobs_from_the_settings_rows()
        {
            // The delegate passed to the constructor returns true with an empty message for every
            // row.
            var mgr = new TimerManager((DataRow dr, out string msg) => { msg = ""; return true; });
            mgr.LoadJobs(Settings(), Times());

            ITimerJob[] jobs = mgr.GetJobs();
            // Job 2 is left out because it is inactive, and the remaining jobs keep the order of
            // the settings rows.
            Assert.Equal(new[] { 1, 3 }, jobs.Select(j => j.PK));
            // The class follows JobType: DefaultJob gives a TimerJob and CertificateGenJob gives a
            // CertificateGenJob.
            Assert.IsType<TimerJob>(jobs[0]);
            Assert.IsType<CertificateGenJob>(jobs[1]);
            Assert.Same(mgr, jobs[0].Owner);
            // Only the time rows carrying job 1's key reach its activation times.
            Assert.Equal(new[] { new TimeSpan(8, 0, 0) }, jobs[0].Data.TimeChecker.ActivationTimes);
        }

        static DataTable OneJob(object jobType, string properties)
        {
            // Keeps the Settings schema, adds a Properties column and drops the rows, leaving one
            // active row with key 7, the given job type and the given properties text.
            var dt = Settings();
            dt.Columns.Add("Properties", typeof(string));
            dt.Rows.Clear();
            dt.Rows.Add(7, "Import", true, jobType, "CsvProc", false, properties);
            return dt;
        }

        [Fact]
        public void Timer_service_logs_the_job_types_it_has_no_class_for_and_creates_none()
        {
            var log = new List<string>();
            var mgr = new TimerManager();
            mgr.Logged += (s, text) => log.Add(text);
            DataTable dt = OneJob((int)BL_TimerService.JobType.ClientDataJob, null);
            dt.Rows.Add(8, "Offerten", true, (int)BL_TimerService.JobType.SAIQuotationGenerateJob, "Q", false, null);
            // 99 matches no JobType member, so the log prints it as a number, as an enum's
            // ToString does for an undefined value.
            dt.Rows.Add(9, "Neu", true, 99, "X", false, null);

            // A null times table is accepted here, since none of these rows ever becomes a job.
            mgr.LoadJobs(dt, null);

            Assert.Empty(mgr.GetJobs());
            // Each unknown or excluded type gives one log line naming the job's key, name and
            // type, and creates no job object.
            Assert.Equal(new[]
            {
                "Job 7 'Import': job type ClientDataJob has no job class; the job is not run.",
                "Job 8 'Offerten': the class of job type SAIQuotationGenerateJob is left out of the build; the job is not run.",
                "Job 9 'Neu': job type 99 has no job class; the job is not run.",
            }, log);
        }

        [Fact]
        public void Timer_service_hands_a_csv_import_job_the_rows_of_the_file_its_settings_name()
        {
            string file = Path.Combine(Path.GetTempPath(), "timer-import-" + Guid.NewGuid() + ".csv");
            // A header line and two data rows, the first with the separator inside a quoted value;
            // the message below expects two rows.
            File.WriteAllText(file, "Artikel;Menge\r\n\"Weizen; Bio\";12\r\nHafer;3\r\n");
            var mgr = new TimerManager();
            // The job's Properties column holds a JSON object naming the file, the target table,
            // the import procedure and a file key.
            mgr.LoadJobs(OneJob((int)BL_TimerService.JobType.CsvFileReaderJob, Newtonsoft.Json.JsonConvert.SerializeObject(new Dictionary<string, string>
            {
                { "importFilename", file }, { "importTableName", "CsvImportArtikel" },
                { "importProcedureName", "eCert_CsvImportArtikel@Import" }, { "FK_CsvImportFiles", Guid.NewGuid().ToString() }
            })), null);
            string msg;
            try
            {
                // No SQL Server here: the import's first write fails after the file was read.
                Assert.False(mgr.Run(mgr.GetJobs().Single(), out msg));
            }
            finally
            {
                // The file is deleted even when Run throws, before the message is checked.
                File.Delete(file);
            }
            // The message counts the data rows without the header and names the file that was
            // read.
            Assert.Equal("2 rows of " + file + " read; the import failed (see the log)", msg);
        }

        /// <summary>A mail server on 127.0.0.1 that takes one mail and returns the dialogue it saw.</summary>
        static string ReceiveOneMail(TcpListener smtp)
        {
            using (TcpClient client = smtp.AcceptTcpClient())
            using (NetworkStream stream = client.GetStream())
            {
                var reader = new StreamReader(stream);
                // AutoFlush sends each reply at once, because the client waits for it before
                // sending its next line. SMTP needs CRLF line ends.
                var writer = new StreamWriter(stream) { AutoFlush = true, NewLine = "\r\n" };
                var seen = new StringBuilder();
                bool data = false;
                // The 220 greeting opens the dialogue; the client sends nothing before it.
                writer.WriteLine("220 test");
                for (string line; (line = reader.ReadLine()) != null;)
                {
                    seen.AppendLine(line);
                    // Between DATA and the lone "." every line is message content. Each line is
                    // recorded but not answered, and the "." ends the content with a 250 reply.
                    if (data)
                    {
                        if (line == ".") { data = false; writer.WriteLine("250 queued"); }
                        continue;
                    }
                    // Only DATA and QUIT are told apart, by their first four letters in upper
                    // case, so case does not matter. Lines shorter than four characters are
                    // compared whole.
                    string command = line.Length < 4 ? line : line.Substring(0, 4).ToUpperInvariant();
                    if (command == "DATA") { data = true; writer.WriteLine("354 go on"); }
                    else if (command == "QUIT") { writer.WriteLine("221 bye"); break; }
                    else writer.WriteLine("250 ok");
                }
                // The dialogue ends at QUIT or when the client closes the connection. The returned
                // text holds every line received, the mail content included.
                return seen.ToString();
            }
        }

        [Fact]
        public void Timer_service_mails_a_reminder_row_to_the_recipient_in_An()
        {
            // Port 0 lets the system pick a free port, which is then given to the manager as
            // SmtpPort.
            var smtp = new TcpListener(IPAddress.Loopback, 0);
            smtp.Start();
            try
            {
                // The server waits on a pool thread, so SendMail can connect from this one.
                System.Threading.Tasks.Task<string> received = System.Threading.Tasks.Task.Run(() => ReceiveOneMail(smtp));
                var mgr = new TimerManager { SmtpPort = ((IPEndPoint)smtp.LocalEndpoint).Port };
                var dt = new DataTable();
                dt.Columns.Add("PK_Mail", typeof(Guid)); dt.Columns.Add("An"); dt.Columns.Add("Betreff"); dt.Columns.Add("Text");
                // The An, Betreff and Text columns give the recipient, the subject and the HTML
                // body.
                DataRow row = dt.Rows.Add(Guid.NewGuid(), "pruefer@example.org", "Frist 2026", "<p>Bitte melden</p>");

                string msg;
                Assert.True(mgr.SendMail(row, out msg), msg);
                // Wait gives the server up to ten seconds to see QUIT or the close. A false result
                // fails the test instead of hanging it.
                Assert.True(received.Wait(10000));
                Assert.Contains("RCPT TO:<pruefer@example.org>", received.Result);
                Assert.Contains("Subject: Frist 2026", received.Result);
                Assert.Contains("<p>Bitte melden</p>", received.Result);

                row["An"] = DBNull.Value;
                // With An empty, SendMail returns false and sets its message to "no recipient".
                Assert.False(mgr.SendMail(row, out msg));
                Assert.Equal("no recipient", msg);
            }
            finally
            {
                // Stopping the listener frees the port even when an assertion fails first.
                smtp.Stop();
            }
        }

        [Fact]
        public void Timer_service_runs_a_job_only_when_it_is_due_and_reports_its_result()
        {
            var mgr = new TimerManager((DataRow dr, out string msg) => { msg = ""; return true; }) { TimeoutSeconds = 30 };
            mgr.LoadJobs(Settings(), Times());

            // At 09:00 RunDueJobs runs nothing and returns 0, an hour after job 1's activation
            // time.
            Assert.Equal(0, mgr.RunDueJobs(DateTime.Today.AddHours(9)));
            // Twenty seconds after 08:00, job 1 is due. Job 2 shares that time but is inactive, so
            // the count is 1. The count includes a job that then fails, as the next line shows.
            Assert.Equal(1, mgr.RunDueJobs(DateTime.Today.AddHours(8).AddSeconds(20)));
            // No SQL Server here: the job's data access fails and its message is kept.
            Assert.False(string.IsNullOrEmpty(mgr.LastMessages[1]));
        }

        [Fact]
        public void Timer_service_report_function_fetches_the_template_of_its_args_from_the_document_manager()
        {
            IDataAccessLayerBase.ApplicationSettings.IsDesignMode = false;
            IDataAccessLayerBase.DBConnectionInfo.SetConnection(IDataAccessLayerBase.DBConnectionInfo.DefaultDBConnection);
            BusinessLayerBase.BusinessBaseObject.Ticket = new BusinessLayerBase.Authentication.TicketExt(Guid.NewGuid(), "de-DE");
            var args = new CocTransfer.GeneratePDFArgs
            {
                fk_Documentvorlage = Guid.NewGuid().ToString(), filename = "CoC.pdf", betreff = "CoC transfer",
                CoCTransferKeys = new CocTransfer.CoCTransferPdf { PK_CoCTransfer = Guid.NewGuid(), FK_PersonCertificateHolder = Guid.NewGuid() }
            };
            // Tracing is on only around the call, so the last recorded database call is one made
            // by CreateCocTransferPdf.
            Midetec.Core.Diagnostics.RuntimeTracing.IsEnabled = true;
            try
            {
                // No SQL Server here: the document manager's check of the template is where it stops.
                Assert.Throws<System.Data.SqlClient.SqlException>(() => new TimerManager().CreateCocTransferPdf(args));
            }
            finally
            {
                Midetec.Core.Diagnostics.RuntimeTracing.IsEnabled = false;
            }
            // The last traced call is the procedure that checks the document template named in the
            // args.
            Assert.Equal("exec eCert_CheckDocument@Sel", Midetec.Core.Diagnostics.RuntimeTracing.GetDbCalls().Last().SqlCall);
        }

        /// <summary>The filter store; the saves reach no database.</summary>
        class FilterStore : DataAccessLayerBase.DataAccessBaseObject
        {
            /// <summary>
            /// Accepts every save and keeps nothing.
            /// </summary>
            public override void Update(DataTable daten) { }
        }

        class StoredFilters : FilterData
        {
            /// <summary>
            /// Each data-access object the filter data asks for is a new FilterStore, whatever its
            /// name, so Update calls reach no database.
            /// </summary>
            protected override IDataAccessLayerBase.IDataAccessObject getDataAccessObject(string name, bool t1) { return new FilterStore(); }
        }

        [Fact]
        public void Deleting_a_copy_of_a_filter_keeps_the_items_of_its_original()
        {
            IDataAccessLayerBase.ApplicationSettings.IsDesignMode = false;
            MetadatenBroker.CheckMetadaten(typeof(StoredFilters).FullName);   // its lookups count as loaded
            var data = new StoredFilters();
            // The tables use FilterData's own name constants, so the factory finds them in
            // DsDaten.
            DataTable instances = data.DsDaten.Tables.Add(FilterData.STR_FilterInstance);
            instances.Columns.Add("PK_FilterInstance", typeof(Guid)); instances.Columns.Add("FK_FilterInstanceOrig", typeof(Guid));
            instances.PrimaryKey = new[] { instances.Columns[0] };
            DataTable items = data.DsDaten.Tables.Add(FilterData.STR_FilterInstanceItem);
            items.Columns.Add("PK_FilterInstanceItem", typeof(Guid)); items.Columns.Add("FK_FilterInstance", typeof(Guid));
            items.PrimaryKey = new[] { items.Columns[0] };
            Guid original = Guid.NewGuid(), copy = Guid.NewGuid(), item = Guid.NewGuid();
            // The original has no origin, and the copy points to it through FK_FilterInstanceOrig.
            // The only item row belongs to the original, not to the copy.
            instances.Rows.Add(original, DBNull.Value);
            DataRow copyRow = instances.Rows.Add(copy, original);
            DataRow itemRow = items.Rows.Add(item, original);
            // AcceptChanges leaves every row Unchanged, so any later change of state comes from
            // the delete.
            data.DsDaten.AcceptChanges();

            // As GetFilterInstance loads a copy: its items are those of the original.
            var template = new FilterTemplate();
            template.AddItem(new FilterTemplateItem { FilterDefinitionID = new Guid("4A0FEBBA-3A7B-4E36-9D2C-894E792A045F"), Key = "Name" });
            var instance = new FilterInstance(template) { ID = copy, IDOrigin = original };
            // The copy's item carries the original's item key, so deleting the copy's items by key
            // would also hit the original's row.
            instance.Items[0].ID = item;

            new FilterFactory().DeleteFilterInstance(instance, data);

            // The copy's row is marked Deleted, while the shared item row must stay Unchanged.
            Assert.Equal(DataRowState.Deleted, copyRow.RowState);
            Assert.Equal(DataRowState.Unchanged, itemRow.RowState);
        }

        [Fact]
        public void Timer_service_runs_a_daily_job_in_the_first_check_after_midnight()
        {
            var mgr = new TimerManager((DataRow dr, out string msg) => { msg = ""; return true; });
            // Neither times nor an interval: the job runs once a day at 00:00.
            mgr.LoadJobs(OneJob((int)BL_TimerService.JobType.DefaultJob, null), null);

            // Twenty seconds after midnight falls in the first check of the day, so job 7 runs and
            // the count is 1.
            Assert.Equal(1, mgr.RunDueJobs(DateTime.Today.AddSeconds(20)));
        }

        [Fact]
        public void Rest_data_json_of_a_table_escapes_quotes_and_writes_key_columns()
        {
            var dt = new DataTable("Betrieb");
            dt.Columns.Add("PK_Person", typeof(Guid)); dt.Columns.Add("Name", typeof(string));
            Guid pk = Guid.NewGuid();
            dt.Rows.Add(pk, "Hof \"Sonnenschein\"");

            // ToJson writes an object with one property named after the table, holding an array
            // with one object per row.
            var json = Newtonsoft.Json.Linq.JObject.Parse(Midetec.eCLib.Reminder.RestDataJob.DataTableToJson.ToJson(dt));

            // The Guid key is written in its string form under its column name.
            Assert.Equal(pk.ToString(), (string)json["Betrieb"][0]["PK_Person"]);
            // The text parses and gives back the embedded quotes, so they were escaped in the
            // JSON.
            Assert.Equal("Hof \"Sonnenschein\"", (string)json["Betrieb"][0]["Name"]);
        }

        /// <summary>
        /// Flattens nested Sequences depth-first into "TypeName ObjectName" strings, and a null
        /// part adds nothing. For example, Sequence(A, Sequence(B, null)) yields the strings for A
        /// and then B.
        /// </summary>
        static IEnumerable<string> Parts(Statement s)
        {
            var seq = s as Sequence;
            if (seq != null) return Parts(seq.FirstStatement).Concat(Parts(seq.SecondStatement));
            return s == null ? new string[0] : new[] { s.GetType().Name + " " + s.GetType().GetProperty("ObjectName").GetValue(s, null) };
        }

        [Fact]
        public void Builder_statement_keeps_every_update_language_and_lookup_object_once()
        {
            // Get objects come first, then update objects.
            Assert.Equal(new[] { "GetDatenObject A", "UpdateDatenObject U" }, Parts(StatementBuilder.BuildStatement(new[] { "A" }, new[] { "U" })));
            // An empty update array adds no statement, and language objects follow the get
            // objects.
            Assert.Equal(new[] { "GetDatenObject A", "GetDatenObject B", "LanguageDatenObject L" }, Parts(StatementBuilder.BuildStatement(new[] { "A", "B" }, new string[0], new[] { "L" })));
            // An empty array of helper objects adds nothing either, so the result equals the get
            // objects alone.
            Assert.Equal(new[] { "GetDatenObject A", "GetDatenObject B" },
                Parts(StatementBuilder.BuildStatement(new[] { "A", "B" }, new string[0], new string[0], new Midetec.eCLib.eCLibBuilder.HilfsDatenObject[0])));

            var model = new Midetec.eCLib.eCLibBuilder.BusinessObjectModel();
            model.GetDatenObjects.Add("A");
            model.LanguageDatenObjects.Add("L");
            model.HilfsDatenObjects.Add(new Midetec.eCLib.eCLibBuilder.HilfsDatenObject("H"));
            // The model overload takes the get, language and helper objects from the model's lists
            // in that order.
            Assert.Equal(new[] { "GetDatenObject A", "LanguageDatenObject L", "HilfsDatenObject H" }, Parts(StatementBuilder.BuildStatement(model)));
        }

        class LibWithLists : Midetec.eCLib.eCLibBuilder.BasicGeneric
        {
            /// <summary>
            /// The table name carries the argument, so the test can tell which value reached each
            /// method.
            /// </summary>
            DataTable Codes(object art) { return new DataTable("hilCodes" + art); }
            /// <summary>
            /// An array parameter receives every configured value, so "B" and "C" give hilKindsBC.
            /// </summary>
            DataTable Kinds(string[] arten) { return new DataTable("hilKinds" + string.Join("", arten)); }
        }

        [Fact]
        public void Builder_lib_calls_its_configured_methods_with_a_derived_value_and_with_several_values_for_an_array()
        {
            MetadatenBroker.CheckMetadaten(typeof(LibWithLists).FullName);
            var lib = new LibWithLists();
            // Each MethodCallObject names a private method of the lib and the values for it. Codes
            // gets "A", and Kinds gets "B" and "C" together as one string array.
            lib.MethodCallObjects = new[] { new Midetec.eCLib.eCLibBuilder.MethodCallObject("Codes", new object[] { "A" }),
                new Midetec.eCLib.eCLibBuilder.MethodCallObject("Kinds", new object[] { "B", "C" }) };

            lib.GetMetaDaten();

            // GetMetaDaten put the table each method returned into DsMetaDaten.
            Assert.True(lib.DsMetaDaten.Tables.Contains("hilCodesA"));
            Assert.True(lib.DsMetaDaten.Tables.Contains("hilKindsBC"));
        }

        [Fact]
        public void A_second_builder_leaves_the_level_of_the_first_alone()
        {
            BusinessLayerBase.BusinessBaseObject.Ticket = new BusinessLayerBase.Authentication.TicketExt(Guid.NewGuid(), "de-DE");
            var basic = new Midetec.eCLib.eCLibBuilder.eCLibBuilder(Midetec.eCLib.eCLibBuilder.BuilderLevelEnum.basic);
            // The second builder is dropped at once; only its effect on shared state matters.
            new Midetec.eCLib.eCLibBuilder.eCLibBuilder(Midetec.eCLib.eCLibBuilder.BuilderLevelEnum.extended);

            // IsType matches the exact type, so a lib of any derived kind fails here.
            Assert.IsType<Midetec.eCLib.eCLibBuilder.BasicGeneric>(basic.Create(new[] { "Art" }));
        }

        class SeasonLookups : FilterData
        {
            /// <summary>
            /// Gives the test write access to DsMeta, which the finally below sets back to null.
            /// </summary>
            public void Set(DataSet meta) { DsMeta = meta; }
        }

        [Fact]
        public void Season_filter_restricted_to_a_season_lists_only_that_season()
        {
            IDataAccessLayerBase.ApplicationSettings.IsDesignMode = false;
            MetadatenBroker.CheckMetadaten(typeof(FilterData).FullName);
            // Both FilterData and this subclass count as loaded, so neither fetches lookups before
            // the seasons are set.
            MetadatenBroker.CheckMetadaten(typeof(SeasonLookups).FullName);
            var seasons = new DataTable("hilKonZertSaisonen");
            seasons.Columns.Add("PK_KonZertSaison", typeof(Guid)); seasons.Columns.Add("Bezeichnung", typeof(string));
            Guid s2025 = Guid.NewGuid(), s2026 = Guid.NewGuid();
            seasons.Rows.Add(s2025, "2025"); seasons.Rows.Add(s2026, "2026");
            var meta = new DataSet();
            meta.Tables.Add(seasons);   // the seasons as loaded with the filters' lookups
            var lookups = new SeasonLookups();
            lookups.Set(meta);
            try
            {
                var templateItem = new FilterTemplateItem { FilterDefinitionID = new Guid("23CCA080-A0BF-4108-B22C-2EEF41678DD6"), Key = "Saison" };
                // RestrictTo holds a JSON array of season keys, and only s2026 is in it.
                templateItem.Properties["RestrictTo"] = Newtonsoft.Json.JsonConvert.SerializeObject(new[] { s2026 });
                var template = new FilterTemplate();
                template.AddItem(templateItem);
                var item = (SeasonFilterItem)new FilterInstance(template).Items[0];

                // The item's lookups come from a new FilterData, so the test relies on the seasons
                // set through lookups reaching that instance as well.
                item.InitMetaData(new FilterMetaData(new FilterData()));

                Assert.Equal(new object[] { "2026" }, item.DT_Seasons.Rows.Cast<DataRow>().Select(r => r["Bezeichnung"]).ToArray());
            }
            finally
            {
                // Clears the seasons again so later tests see no lookup table.
                lookups.Set(null);
            }
        }

        [Fact]
        public void Extended_builder_lib_loads_its_own_object_after_another_lib_was_built()
        {
            IDataAccessLayerBase.ApplicationSettings.IsDesignMode = false;
            IDataAccessLayerBase.DBConnectionInfo.SetConnection(IDataAccessLayerBase.DBConnectionInfo.DefaultDBConnection);
            BusinessLayerBase.BusinessBaseObject.Ticket = new BusinessLayerBase.Authentication.TicketExt(Guid.NewGuid(), "de-DE");
            var builder = new Midetec.eCLib.eCLibBuilder.ExtendedBuilder();
            var first = (Midetec.eCLib.eCLibBuilder.ExtendedGeneric)builder.Create(new[] { "Alpha" });
            // Building a second lib, Beta, must leave the first lib bound to its own data object.
            builder.Create(new[] { "Beta" });
            Midetec.Core.Diagnostics.RuntimeTracing.IsEnabled = true;
            try
            {
                Assert.Throws<System.Data.SqlClient.SqlException>(() => first.GetDaten(new string[0]));
            }
            finally
            {
                Midetec.Core.Diagnostics.RuntimeTracing.IsEnabled = false;
            }
            // The last traced call is the select procedure named after Alpha, not after Beta.
            Assert.Equal("exec eCert_Alpha@Sel", Midetec.Core.Diagnostics.RuntimeTracing.GetDbCalls().Last().SqlCall);
        }

        /// <summary>The store of task-detail calls; like the database, it refuses a key it already holds.</summary>
        class TaskDetailCallStore : DataAccessLayerBase.DataAccessBaseObject
        {
            /// <summary>
            /// Every key saved so far, across all Update calls on this store.
            /// </summary>
            public readonly List<Guid> Keys = new List<Guid>();
            /// <summary>
            /// Returns an empty table with the columns the inserter writes; no database is read.
            /// </summary>
            public override DataTable GetDaten()
            {
                var dt = new DataTable("WSTaskDetailCalls");
                dt.Columns.Add("PK_WSTaskDetailCall", typeof(Guid)); dt.Columns.Add("FK_WSTaskDetails", typeof(Guid));
                dt.Columns.Add("TransactionId", typeof(Guid)); dt.Columns.Add("StatusId", typeof(int));
                return dt;
            }
            public override void Update(DataTable daten)
            {
                foreach (DataRow r in daten.Rows)
                {
                    // A key already saved throws, as a primary key would, so a second call that
                    // reuses the first key fails the test.
                    if (Keys.Contains((Guid)r["PK_WSTaskDetailCall"]))
                        throw new InvalidOperationException("duplicate key");
                    Keys.Add((Guid)r["PK_WSTaskDetailCall"]);
                }
            }
        }

        class StoredTaskDetailCalls : TaskDetailsCallInserter
        {
            public readonly TaskDetailCallStore Store = new TaskDetailCallStore();
            /// <summary>
            /// The same store is returned for every name, so keys collect across both Update calls.
            /// </summary>
            protected override IDataAccessLayerBase.IDataAccessObject getDataAccessObject(string name) { return Store; }
        }

        [Fact]
        public void A_second_call_of_a_task_detail_is_recorded_beside_the_first()
        {
            IDataAccessLayerBase.ApplicationSettings.IsDesignMode = false;
            MetadatenBroker.CheckMetadaten(typeof(StoredTaskDetailCalls).FullName);   // its lookups count as loaded
            var calls = new StoredTaskDetailCalls();
            var detail = new TaskDetails { PK_WSTaskDetails = Guid.NewGuid() };

            // Two calls for the same task detail, with different statuses and transaction ids;
            // each must get a key of its own.
            calls.Update(detail, ExecutionStatus.Error, Guid.NewGuid());
            calls.Update(detail, ExecutionStatus.Executed, Guid.NewGuid());

            Assert.Equal(2, calls.Store.Keys.Count);
        }
    }
}
