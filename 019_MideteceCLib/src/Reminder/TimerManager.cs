using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Midetec.eCLib.Reminder
{
    /// <summary>
    /// Host of the timer jobs (<see cref="ITimerJobMgr"/>): builds the job list from the
    /// ReminderSettings rows, checks every tick which jobs are due (<see cref="TimeChecker"/>) and
    /// runs them. Mails are sent through the delegate the start program supplies.
    /// </summary>
    public class TimerManager : ITimerJobMgr, IDisposable
    {
        private readonly List<ITimerJob> jobs = new List<ITimerJob>();
        private readonly BaseTimerJob.sendMailsDelegate sendMail;
        private System.Timers.Timer timer;

        public TimerManager(BaseTimerJob.sendMailsDelegate sendMail)
        {
            this.sendMail = sendMail;
            TimeoutSeconds = 30;
        }

        /// <summary>Seconds between two checks; TimeChecker matches a window of twice this.</summary>
        public int TimeoutSeconds { get; set; }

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

        /// <summary>Builds the job list from ReminderSettings rows and their ReminderSettingTime rows.</summary>
        public void LoadJobs(DataTable settings, DataTable times)
        {
            jobs.Clear();
            foreach (DataRow row in settings.Rows)
            {
                var info = new ReminderSettingsInfo(row, times == null ? null : times.Rows.Cast<DataRow>());
                ITimerJob job = CreateJob(info);
                if (job == null)
                {
                    Log(string.Format("Job {0} '{1}': job type {2} needs a report host and is not run here.", info.PK_ReminderSettings, info.Bezeichnung, info.JobType));
                    continue;
                }
                job.Owner = this;
                jobs.Add(job);
            }
        }

        /// <summary>
        /// The job object for a job type; null for the jobs that need the report engine of a host
        /// (certificates, CoC transfer, quotations) and for those not built yet (file download mail,
        /// SharePoint import).
        /// </summary>
        protected virtual ITimerJob CreateJob(ReminderSettingsInfo info)
        {
            switch (info.JobType)
            {
                case BL_TimerService.JobType.DefaultJob:
                case BL_TimerService.JobType.MailSystemJob:
                    return new TimerJob(info);
                case BL_TimerService.JobType.OrbisSyncJob:
                    return new OrbisSyncJob(info);
                case BL_TimerService.JobType.WebClientJob:
                    return new WebServiceClientJob(info);
                case BL_TimerService.JobType.ServiceExportJob:
                    return new ServiceExportJob.ServiceExportJob(info);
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

        /// <summary>Runs one job; an exception is reported as its message.</summary>
        public bool Run(ITimerJob job, out string msg)
        {
            try
            {
                if (job is TimerJob) return ((TimerJob)job).doJob(sendMail, out msg);
                if (job is OrbisSyncJob) return ((OrbisSyncJob)job).doJob(sendMail, out msg);
                if (job is WebServiceClientJob) return ((WebServiceClientJob)job).doJob((DataRow dr, out string m) => sendMail(dr, out m), out msg);
                if (job is ServiceExportJob.ServiceExportJob) return ((ServiceExportJob.ServiceExportJob)job).doJob(out msg);
                msg = "unknown job";
                return false;
            }
            catch (Exception ex)
            {
                msg = ex.Message;
                return false;
            }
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
