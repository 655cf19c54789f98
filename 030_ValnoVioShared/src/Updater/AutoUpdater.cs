/*
 * Manages an external updater program for one of three applications. ShouldInstallUpdates runs the
 * updater in check mode, retries on one specific exit code, and turns the final code into a yes or
 * no answer plus user messages. InstallUpdates starts the updater in install mode with a request
 * to restart the current executable. ClearUpdateCache deletes downloaded update folders, and
 * LiveUpdateEnabled reads an app setting.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.Configuration;
using System.Diagnostics;
using System.Windows.Forms;
using System.Globalization;
using System.Linq;

namespace ValnoVio.Shared.Updater
{
    public class AutoUpdater
    {
        public enum AutoUpdaterApplication
        {
            Ecert,
            Onsite,
            OutlookPlugin
        }

        private AutoUpdaterApplication application;
        private string programDataRootFolder = "";
        private string updaterExeName = "";

        /// <summary>
        /// Chooses the updater executable name from the application; values outside the enum throw
        /// NotSupportedException.
        /// </summary>
        public AutoUpdater(AutoUpdaterApplication application)
        {
            this.application = application;

            switch (application)
            {
                case AutoUpdaterApplication.Ecert:
                    updaterExeName = "EcertUpdater.exe";
                    break;
                case AutoUpdaterApplication.Onsite:
                    updaterExeName = "EcertOnsiteUpdater.exe";
                    break;
                case AutoUpdaterApplication.OutlookPlugin:
                    updaterExeName = "EcertOutlookPluginUpdater.exe";
                    break;
                default:
                    throw new NotSupportedException("Not supported application!");
            }

            // The root is a fixed vendor folder under the machine-wide application data directory;
            // ClearUpdateCache scans its subfolders.
            programDataRootFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Midetec GmbH");
        }

        public bool LiveUpdateEnabled
        {
            get
            {
                // A missing or empty setting enables updates, while a value that bool.Parse
                // rejects disables them; "TRUE" and "false" parse ignoring case.
                if (string.IsNullOrEmpty(ConfigurationManager.AppSettings["LiveUpdateEnabled"]))
                {
                    return true;
                }

                try
                {
                    return bool.Parse(ConfigurationManager.AppSettings["LiveUpdateEnabled"]);
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Deletes the updates folder in each direct subfolder of the root, whichever product it
        /// belongs to. Deletion failures, such as files in use, are ignored and the loop continues.
        /// </summary>
        public void ClearUpdateCache()
        {
            var programDataDir = new DirectoryInfo(programDataRootFolder);

            if (programDataDir.Exists)
            {
                var programDataSubDirs = programDataDir.GetDirectories();

                foreach (var dir in programDataSubDirs)
                {
                    var updateCacheDir = new DirectoryInfo(Path.Combine(dir.FullName, "updates"));

                    if (updateCacheDir.Exists)
                    {
                        try
                        {
                            updateCacheDir.Delete(true);
                        }
                        catch
                        {
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Starts the updater without waiting for it; launch failures are shown to the user, not
        /// thrown.
        /// </summary>
        public void InstallUpdates()
        {
            var updaterExe = GetUpdaterExe();

            if (!File.Exists(updaterExe))
            {
                ShowMessage(UpdateMessageTexts.UpdateMessageText.UpdaterNotFound, updaterExe, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            try
            {
                // The executable path is quoted so that paths with spaces reach the updater as one
                // argument.
                Process.Start(updaterExe, "/checknow -restartapp \"" + Application.ExecutablePath + "\"");
            }
            catch (Exception ex)
            {
                ShowMessage(UpdateMessageTexts.UpdateMessageText.UpdaterException, ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private bool CheckUpdaterRunning(string updaterPath)
        {
            // The match is by process name only, derived from the updater file name without
            // extension, so an updater started from any folder counts.
            return Process.GetProcessesByName(System.IO.Path.GetFileNameWithoutExtension(updaterExeName)).Any();
        }

        /// <summary>
        /// Looks for another process with the same name whose main module has the same file path.
        /// Processes whose module cannot be read keep an empty path and so never match.
        /// </summary>
        private bool CheckApplicationIsRunning()
        {
            Process thisProc = Process.GetCurrentProcess();

            foreach (var proc in Process.GetProcessesByName(thisProc.ProcessName))
            {
                if (proc.Id != thisProc.Id)
                {
                    string filename = "";
                    try
                    {
                        filename = proc.MainModule.FileName;
                    }
                    catch
                    {
                    }

                    if (filename == thisProc.MainModule.FileName)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Returns true only when the check reports a pending update and no other instance of this
        /// executable is running. A missing updater, an updater already running, an unknown exit
        /// code or an exception all return false.
        /// </summary>
        public bool ShouldInstallUpdates()
        {
            var updaterExe = GetUpdaterExe();

            if (!File.Exists(updaterExe))
            {
                ShowMessage(UpdateMessageTexts.UpdateMessageText.UpdaterNotFound, updaterExe, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            if (CheckUpdaterRunning(updaterExe))
            {
                return false;
            }

            try
            {
                int retry = 0;
                Process UpdateProcess = null;

                // Each attempt waits for the updater to exit. Only exit code 0x79 leads to another
                // try, after a three-second pause, for at most three runs, and the last exit code
                // is used.
                while (retry < 3)
                {
                    UpdateProcess = Process.Start(updaterExe, "/justcheck");
                    UpdateProcess.WaitForExit();

                    if (UpdateProcess.ExitCode != 0x79)
                    {
                        break;
                    }

                    System.Threading.Thread.Sleep(3000);
                    retry++;
                }

                // The cast to uint lets negative exit codes compare with the large constant below;
                // an int exit code of -536870895 becomes 0xE0000011.
                uint result = (uint)UpdateProcess.ExitCode;

                if (result == 0) // 0 = update pending
                {
                    if (CheckApplicationIsRunning())
                    {
                        ShowMessage(UpdateMessageTexts.UpdateMessageText.ApplicationIsRunning, "", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    }

                    ShowMessage(UpdateMessageTexts.UpdateMessageText.UpdatesAvailable, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return true;
                }
                else if (result == 0xE0000011) // no update pending
                {
                    return false;
                }
                else
                {
                    // Unknown exit codes are logged to the event log without telling the user.
                    EventLogWriter.Write(string.Format("Update check for application {0} failed with exit code {1}", application, result), EventLogEntryType.Error);
                    return false;
                }
            }
            catch (Exception ex)
            {
                ShowMessage(UpdateMessageTexts.UpdateMessageText.UpdaterException, ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        /// <summary>
        /// The plug-in resolves the updater next to its own assembly, taken from the CodeBase URI,
        /// and not next to the running executable; other applications use the startup folder.
        /// </summary>
        private string GetUpdaterExe()
        {
            if (application == AutoUpdaterApplication.OutlookPlugin)
            {
                return Path.Combine(System.IO.Path.GetDirectoryName(new Uri(System.Reflection.Assembly.GetExecutingAssembly().CodeBase).LocalPath), updaterExeName);
            }
            else
            {
                return Path.Combine(Application.StartupPath, updaterExeName);
            }
        }

        /// <summary>
        /// Text in the current UI culture's language, with any extra detail, such as a path or
        /// exception message, added after a blank line; the product name is the title.
        /// </summary>
        private DialogResult ShowMessage(UpdateMessageTexts.UpdateMessageText text, string additionalText = "", MessageBoxButtons buttons = MessageBoxButtons.OK, MessageBoxIcon icon = MessageBoxIcon.Information)
        {
            if (!string.IsNullOrEmpty(additionalText))
            {
                return MessageBox.Show(
                    UpdateMessageTexts.GetText(text, CultureInfo.CurrentCulture) + Environment.NewLine + Environment.NewLine + additionalText,
                    Application.ProductName,
                    MessageBoxButtons.OK,
                    icon);
            }
            else
            {
                return MessageBox.Show(
                    UpdateMessageTexts.GetText(text, CultureInfo.CurrentCulture),
                    Application.ProductName,
                    MessageBoxButtons.OK,
                    icon);
            }
        }
    }
}
