using System;
using System.Configuration;
using System.Data;
using System.Net.Mail;
using System.Threading;
using Midetec.eCLib.Reminder;

namespace eCert.TimerService
{
    /// <summary>
    /// The timer service: reads the job list (ReminderSettings) through BL_TimerService, hands it
    /// to TimerManager and checks every few seconds which jobs are due, until Ctrl+C.
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            var manager = new TimerManager(SendMail);
            manager.TimeoutSeconds = int.Parse(ConfigurationManager.AppSettings["TimerSeconds"] ?? "30");
            manager.Logged += (s, text) => Console.WriteLine("{0:u} {1}", DateTime.Now, text);

            string err = manager.LoadJobs(new BL_TimerService());
            if (!string.IsNullOrEmpty(err))
            {
                Console.Error.WriteLine("The job list could not be read: " + err);
                return 1;
            }
            Console.WriteLine("{0} active jobs loaded; checking every {1} s. Ctrl+C stops.", manager.GetJobs().Length, manager.TimeoutSeconds);

            var stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
            manager.Start();
            stop.WaitOne();
            manager.Stop();
            return 0;
        }

        /// <summary>Sends one reminder row as a mail (columns EMail/Empfaenger, Betreff/Subject, Text/Body).</summary>
        private static bool SendMail(DataRow dr, out string msg)
        {
            try
            {
                string to = Column(dr, "EMail", "Empfaenger", "To");
                if (string.IsNullOrEmpty(to)) { msg = "no recipient"; return false; }
                using (var client = new SmtpClient(ConfigurationManager.AppSettings["SmtpServer"] ?? "127.0.0.1",
                    int.Parse(ConfigurationManager.AppSettings["SmtpPort"] ?? "25")))
                using (var mail = new MailMessage(ConfigurationManager.AppSettings["MailFrom"] ?? "timerservice@localhost", to,
                    Column(dr, "Betreff", "Subject"), Column(dr, "Text", "Body")) { IsBodyHtml = true })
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

        private static string Column(DataRow dr, params string[] names)
        {
            foreach (string n in names)
                if (dr.Table.Columns.Contains(n) && !dr.IsNull(n)) return dr[n].ToString();
            return null;
        }
    }
}
