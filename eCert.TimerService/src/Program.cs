using System;
using System.Configuration;
using System.Threading;
using IDataAccessLayerBase;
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
            // A service of this code: the connection DefaultDBConnection is read from the config
            // file (design mode would leave it empty).
            ApplicationSettings.AppMode = ApplicationMode.Service;
            ApplicationSettings.IsDesignMode = false;

            var manager = new TimerManager();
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
    }
}
