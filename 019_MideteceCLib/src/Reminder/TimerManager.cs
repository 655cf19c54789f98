using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Text;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
using DocumentManagerBase;
using Microsoft.VisualBasic.FileIO;
using Midetec.Core.Data;
using Oracle.ManagedDataAccess.Client;

namespace Midetec.eCLib.Reminder
{
    /// <summary>
    /// Host of the timer jobs (<see cref="ITimerJobMgr"/>): builds the job list from the
    /// ReminderSettings rows, checks every tick which jobs are due (<see cref="TimeChecker"/>) and
    /// runs them, handing each job what its doJob takes: the mail sender, the report functions,
    /// and the rows of the file or Oracle view its settings (Properties) name.
    /// </summary>
    public class TimerManager : ITimerJobMgr, IDisposable
    {
        private readonly List<ITimerJob> jobs = new List<ITimerJob>();
        private readonly BaseTimerJob.sendMailsDelegate sendMail;
        private System.Timers.Timer timer;

        /// <summary>Mails go through <see cref="SendMail"/>.</summary>
        public TimerManager()
        {
            sendMail = SendMail;
            TimeoutSeconds = 30;
        }

        public TimerManager(BaseTimerJob.sendMailsDelegate sendMail)
        {
            this.sendMail = sendMail;
            TimeoutSeconds = 30;
        }

        /// <summary>Seconds between two checks; TimeChecker matches a window of twice this.</summary>
        public int TimeoutSeconds { get; set; }

        /// <summary>Mail server, port and sender of the reminder mails (appSettings SmtpServer, SmtpPort, MailFrom).</summary>
        public string SmtpServer { get; set; } = ConfigurationManager.AppSettings["SmtpServer"] ?? "127.0.0.1";
        public int SmtpPort { get; set; } = int.Parse(ConfigurationManager.AppSettings["SmtpPort"] ?? "25");
        public string MailFrom { get; set; } = ConfigurationManager.AppSettings["MailFrom"] ?? "timerservice@localhost";

        /// <summary>Result of each job's last run, by PK_ReminderSettings.</summary>
        public Dictionary<int, string> LastMessages { get; } = new Dictionary<int, string>();

        public event EventHandler<string> Logged;

        /// <summary>The active jobs.</summary>
        public ITimerJob[] GetJobs()
        {
            return jobs.Where(j => j.Data.Active).ToArray();
        }

        /// <summary>Reads the job list through the service; returns the error text or an empty string.</summary>
        public string LoadJobs(BL_TimerService service)
        {
            string err;
            DataTable settings = service.getJobs(out err);
            if (settings == null) return err;
            DataTable times = service.getJobTime(out err);
            LoadJobs(settings, times);
            return err ?? string.Empty;
        }

        /// <summary>
        /// Builds the job list from ReminderSettings rows and their ReminderSettingTime rows. A job
        /// type without a job class, or a job whose constructor fails, is logged and left out.
        /// </summary>
        public void LoadJobs(DataTable settings, DataTable times)
        {
            jobs.Clear();
            foreach (DataRow row in settings.Rows)
            {
                var info = new ReminderSettingsInfo(row, times == null ? null : times.Rows.Cast<DataRow>());
                ITimerJob job;
                try
                {
                    job = CreateJob(info);
                }
                catch (Exception ex)
                {
                    Log(string.Format("Job {0} '{1}': the job of type {2} could not be created: {3}", info.PK_ReminderSettings, info.Bezeichnung, info.JobType, ex.Message));
                    continue;
                }
                if (job == null)
                {
                    Log(string.Format(info.JobType == BL_TimerService.JobType.SAIQuotationGenerateJob
                        ? "Job {0} '{1}': the class of job type {2} is left out of the build; the job is not run."
                        : "Job {0} '{1}': job type {2} has no job class; the job is not run.", info.PK_ReminderSettings, info.Bezeichnung, info.JobType));
                    continue;
                }
                job.Owner = this;
                jobs.Add(job);
            }
        }

        /// <summary>
        /// The job object for a job type; null for the types that have no job class
        /// (ClientDataJob, RestClientCallJob, DiagnosticJob, TransmissionCall, RestCallJob,
        /// ExecuteStoredProcedureJob, ExcelExportJob, RestCallSelectJob, WriteFileToPathJob,
        /// FibuExportJob, LanrirenExportWorkingTimeJob) and for SAIQuotationGenerateJob, whose
        /// class is left out of the build.
        /// </summary>
        protected virtual ITimerJob CreateJob(ReminderSettingsInfo info)
        {
            switch (info.JobType)
            {
                case BL_TimerService.JobType.DefaultJob:
                case BL_TimerService.JobType.MailSystemJob:
                    return new TimerJob(info);
                case BL_TimerService.JobType.FileDownloadMailJob:
                    return new FileDownloadMailJob(info);
                case BL_TimerService.JobType.OrbisSyncJob:
                    return new OrbisSyncJob(info);
                case BL_TimerService.JobType.WebClientJob:
                    return new WebServiceClientJob(info);
                case BL_TimerService.JobType.XmlFileReaderJob:
                    return new XmlFileReaderJob(info);
                case BL_TimerService.JobType.CsvFileReaderJob:
                    return new CsvFileReaderJob(info);
                case BL_TimerService.JobType.OracleImportJob:
                    return new OracleImportJob(info);
                case BL_TimerService.JobType.CertificateGenJob:
                    return new CertificateGenJob(info);
                case BL_TimerService.JobType.UsdaCertificationDataImport:
                    return new UsdaCertificationDataImportJob.UsdaCertificationDataImportService(info);
                case BL_TimerService.JobType.NonGMOExcelImportJob:
                    return new NonGMOExcelImportJob.NonGMOExcelImportJob(info);
                case BL_TimerService.JobType.ServiceExportJob:
                    return new ServiceExportJob.ServiceExportJob(info);
                case BL_TimerService.JobType.MSCCoCTransferJob:
                    return new MSCCoCTransferJob(info);
                case BL_TimerService.JobType.SharePointImportJob:
                    return new SharePointJob.SharePointImportJob(info);
                case BL_TimerService.JobType.RiseInvoiceJob:
                    return new RiseInvoiceExportJob.RiseInvoiceJob(info);
                default:
                    return null;
            }
        }

        /// <summary>Runs every active job whose activation time has come; returns how many ran.</summary>
        public int RunDueJobs(DateTime now)
        {
            int count = 0;
            foreach (ITimerJob job in GetJobs())
            {
                if (job.Data.TimeChecker.checkTimeMatchesActivationTime(now, TimeoutSeconds) < 0)
                    continue;
                string msg;
                bool ok = Run(job, out msg);
                LastMessages[job.PK] = msg;
                Log(string.Format("Job {0} '{1}' {2}: {3}", job.PK, job.Data.Bezeichnung, ok ? "done" : "failed", msg));
                count++;
            }
            return count;
        }

        /// <summary>
        /// Runs one job with what its doJob takes; the import jobs get the rows of the file or view
        /// their settings name. An exception is reported as its message.
        /// </summary>
        public bool Run(ITimerJob job, out string msg)
        {
            try
            {
                if (job is TimerJob) return ((TimerJob)job).doJob(sendMail, out msg);
                if (job is FileDownloadMailJob) return ((FileDownloadMailJob)job).doJob((DataRow dr, out string m) => sendMail(dr, out m), out msg);
                if (job is OrbisSyncJob) return ((OrbisSyncJob)job).doJob(sendMail, out msg);
                if (job is WebServiceClientJob) return ((WebServiceClientJob)job).doJob((DataRow dr, out string m) => sendMail(dr, out m), out msg);
                if (job is ServiceExportJob.ServiceExportJob) return ((ServiceExportJob.ServiceExportJob)job).doJob(out msg);
                if (job is SharePointJob.SharePointImportJob) return ((SharePointJob.SharePointImportJob)job).doJob(out msg);
                if (job is CertificateGenJob) return ((CertificateGenJob)job).doJob(CreateCertificatePdf, pk => new Zertifizierung().UpdateQRCode(pk), out msg);
                if (job is MSCCoCTransferJob) return ((MSCCoCTransferJob)job).doJob(CreateCocTransferPdf, out msg);
                if (job is UsdaCertificationDataImportJob.UsdaCertificationDataImportService)
                {
                    var import = new UsdaCertificationDataImportJob.UsdaCertificationDataImport();
                    import.StartImport();
                    msg = import.ErrorMessage;
                    return string.IsNullOrEmpty(msg);
                }
                string file;
                DataTable rows;
                bool ok;
                if (job is XmlFileReaderJob)
                {
                    rows = ReadXml(file = Setting(job, "importFilename"));
                    ok = ((XmlFileReaderJob)job).doJob(rows);
                }
                else if (job is CsvFileReaderJob)
                {
                    rows = ReadCsv(file = Setting(job, "importFilename"));
                    ok = ((CsvFileReaderJob)job).doJob(rows, Setting(job, "importTableName"), Setting(job, "importProcedureName"), file,
                        new Guid(Setting(job, "FK_CsvImportFiles")), job.Data.Properties.ContainsKey("treeStructure") && bool.Parse(job.Data.Properties["treeStructure"]));
                }
                else if (job is OracleImportJob)
                {
                    rows = ReadOracleView(Setting(job, "connectionString"), file = Setting(job, "importViewName"));
                    ok = ((OracleImportJob)job).doJob(rows, Setting(job, "importTempTablename"), Setting(job, "importLastTablename"), Setting(job, "importTableName"),
                        Setting(job, "importProcedureName"), file, new Guid(Setting(job, "FK_OracleImportViews")));
                }
                else if (job is NonGMOExcelImportJob.NonGMOExcelImportJob)
                {
                    file = Setting(job, "importFilename");
                    ok = ((NonGMOExcelImportJob.NonGMOExcelImportJob)job).doJob(new FileInfo(file));
                    msg = ok ? file + " imported" : file + ": the import failed (see the log)";
                    return ok;
                }
                else
                {
                    msg = "unknown job";
                    return false;
                }
                msg = string.Format("{0} rows of {1} {2}", rows.Rows.Count, file, ok ? "imported" : "read; the import failed (see the log)");
                return ok;
            }
            catch (Exception ex)
            {
                msg = ex.Message;
                return false;
            }
        }

        /// <summary>Sends one mail row of <see cref="TimerJob"/>: recipient in An, subject in Betreff, HTML text in Text.</summary>
        public bool SendMail(DataRow dr, out string msg)
        {
            try
            {
                string to = dr.FieldI<string>("An");
                if (string.IsNullOrEmpty(to)) { msg = "no recipient"; return false; }
                using (var client = new SmtpClient(SmtpServer, SmtpPort))
                using (var mail = new MailMessage(MailFrom, to, dr.FieldI<string>("Betreff"), dr.FieldI<string>("Text")) { IsBodyHtml = true })
                    client.Send(mail);
                msg = string.Empty;
                return true;
            }
            catch (Exception ex)
            {
                msg = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Report function of the certificate job: the certificate template for the person and
        /// certificate print of the keys, as a PDF in the document manager; returns its key.
        /// </summary>
        public Guid CreateCertificatePdf(Zertifizierung.GeneratePDFArgs args)
        {
            PersonKeys keys = args.alKeys.Values.OfType<PersonKeys>().First();
            int systemfileart;
            int.TryParse(args.systemfileart, out systemfileart);
            return CreateReportDocument(new Guid(args.fk_vorlage), string.IsNullOrEmpty(args.filename) ? args.vorlage : args.filename, args.betreff, systemfileart,
                new Guid(keys.FK_Person), keys.FK_Objekt.Select(o => new Guid(o)).ToArray(), new Dictionary<string, object>
                {
                    { "FK_Person", keys.FK_Person }, { "FK_Objekt", string.Join("|", keys.FK_Objekt) }, { "Sprache", args.sprache }, { "Web", args.web }
                });
        }

        /// <summary>Report function of the CoC transfer job: the transfer report for the certificate holder.</summary>
        public Guid CreateCocTransferPdf(CocTransfer.GeneratePDFArgs args)
        {
            CocTransfer.CoCTransferPdf keys = args.CoCTransferKeys;
            return CreateReportDocument(new Guid(args.fk_Documentvorlage), string.IsNullOrEmpty(args.filename) ? args.vorlage : args.filename, args.betreff, 0,
                keys.FK_PersonCertificateHolder, new[] { keys.PK_CoCTransfer }, new Dictionary<string, object>
                {
                    { "PK_CoCTransfer", keys.PK_CoCTransfer }, { "FK_User", keys.FK_User }, { "FK_PersonCertificateHolder", keys.FK_PersonCertificateHolder }, { "Sprache", keys.Sprache }
                });
        }

        /// <summary>
        /// Fetches the template document, sets the report parameters of the same name, exports the
        /// report as PDF and adds it to the document manager for the person and objects.
        /// </summary>
        private static Guid CreateReportDocument(Guid fk_Vorlage, string filename, string betreff, int systemfileart, Guid fk_Person, Guid[] fk_Objects, IDictionary<string, object> parameters)
        {
            var dm = new ValnoVio.DocumentManager.DocumentManager();
            var template = dm.Transfer<ValnoVio.DocumentManagerBase.Document>(ValnoVio.DocumentManagerBase.TransferArt.GetLatestVersion, fk_Vorlage, FilemanagerFormKey.NotSet);
            if (!template.TotalResult_.Result_.Ok_)
                throw new Exception(string.Format("Report template {0}: {1}", fk_Vorlage, template.TotalResult_.Result_.ResultMessage_));

            string pdf = Path.Combine(Path.GetTempPath(), Path.GetFileNameWithoutExtension(filename) + ".pdf");
            using (var report = new ReportDocument())
            {
                report.Load(template.LocalFileNameWithPath);
                object value;
                foreach (ParameterFieldDefinition field in report.DataDefinition.ParameterFields)
                {
                    if (!parameters.TryGetValue(field.Name, out value)) continue;
                    var values = new ParameterValues();
                    values.Add(new ParameterDiscreteValue { Value = value });
                    field.ApplyCurrentValues(values);
                }
                report.ExportToDisk(ExportFormatType.PortableDocFormat, pdf);
            }

            var document = dm.Transfer<ValnoVio.DocumentManagerBase.Document>(ValnoVio.DocumentManagerBase.TransferArt.AddNew, new FileInfo(pdf), fk_Person, null, fk_Objects, systemfileart, betreff,
                DateTime.Today, null, fk_Vorlage, null);
            if (!document.TotalResult_.Result_.Ok_)
                throw new Exception(string.Format("{0}: {1}", pdf, document.TotalResult_.Result_.ResultMessage_));
            return document.PK ?? Guid.Empty;
        }

        /// <summary>A setting of the job (Properties); a missing one is an error that names it.</summary>
        private static string Setting(ITimerJob job, string name)
        {
            string value;
            if (!job.Data.Properties.TryGetValue(name, out value) || string.IsNullOrEmpty(value))
                throw new InvalidOperationException(string.Format("The job setting '{0}' (Properties) is missing.", name));
            return value;
        }

        /// <summary>The first table of an XML file (with its inline schema, else one inferred).</summary>
        private static DataTable ReadXml(string file)
        {
            var ds = new DataSet();
            ds.ReadXml(file);
            if (ds.Tables.Count == 0)
                throw new InvalidDataException(file + " holds no rows.");
            return ds.Tables[0];
        }

        /// <summary>A CSV file: column names in the first line, the delimiter as UploadExcel detects it.</summary>
        private static DataTable ReadCsv(string file)
        {
            GemBox.Spreadsheet.CsvType type;
            using (var reader = new StreamReader(file, Encoding.Default, true))
                type = UploadExcel.UploadExcel.DetectCsvType(reader);

            var dt = new DataTable(Path.GetFileNameWithoutExtension(file));
            using (var parser = new TextFieldParser(file, Encoding.Default, true) { TextFieldType = FieldType.Delimited, HasFieldsEnclosedInQuotes = true })
            {
                parser.SetDelimiters(type == GemBox.Spreadsheet.CsvType.TabDelimited ? "\t" : type == GemBox.Spreadsheet.CsvType.CommaDelimited ? "," : ";");
                foreach (string name in parser.ReadFields() ?? new string[0])
                    dt.Columns.Add(name);
                while (!parser.EndOfData)
                    dt.Rows.Add(parser.ReadFields());
            }
            return dt;
        }

        /// <summary>All rows of an Oracle view.</summary>
        private static DataTable ReadOracleView(string connectionString, string view)
        {
            var ds = new DataSet();
            using (var connection = new OracleConnection(connectionString))
            {
                connection.Open();
                using (var da = new OracleDataAdapter { SelectCommand = new OracleCommand("select * from " + view, connection) })
                    da.Fill(ds, view);
            }
            return ds.Tables[view];
        }

        /// <summary>Checks for due jobs every TimeoutSeconds until Stop.</summary>
        public void Start()
        {
            timer = new System.Timers.Timer(TimeoutSeconds * 1000.0) { AutoReset = false };
            timer.Elapsed += (s, e) => { RunDueJobs(DateTime.Now); timer?.Start(); };
            timer.Start();
        }

        public void Stop()
        {
            var t = timer; timer = null;
            if (t != null) { t.Stop(); t.Dispose(); }
        }

        public void Dispose() { Stop(); }

        private void Log(string text)
        {
            Logged?.Invoke(this, text);
        }
    }
}
