/*
 * Implements the system-file import: after a login check it shows a progress form and starts a
 * background task. The task downloads localization and spell-check data, system settings and
 * report files through the runtime's InspectionOrderLoader and imports each into its service.
 * Execute returns as soon as the task starts, so callers get an empty result before anything is
 * downloaded. The m_isRunning flag is set on entry and cleared at the end of the task, so a call
 * made during a run returns null. Report files are written beneath the reporting service's
 * directory after a path check.
 */
using System;
using System.IO;
using System.Windows.Forms;

using Ecert.Onsite.Core;
using Ecert.Onsite.Core.Commands;
using Ecert.Onsite.Core.Services;
using Ecert.Onsite.Core.Services.Reporting;

using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.Zip;

using ValnoVio.Shared;
using System.Data;
using Ecert.Onsite.Core.Data;

namespace Ecert.Onsite.UI.Commands
{
    /// <summary>
    /// Import system files
    /// </summary>
    public class ImportSystemFilesCommand : Ecert.Onsite.Core.Commands.Command
    {
        /// <summary>
        /// Set by Execute; cleared when login fails or in DownloadFiles' finally block, which runs
        /// on every exit from the task.
        /// </summary>
        private bool m_isRunning;

        /// <summary>
        /// Execute the ImportSystemFilesCommand
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        public override Ecert.Onsite.Core.Commands.CommandResult Execute(Ecert.Onsite.Core.Commands.CommandArgument args)
        {
            if (m_isRunning)
            {
                // Null rather than an empty result marks the call that was refused because a run
                // is already active.
                return null;
            }
            m_isRunning = true;
            ImportSystemFilesCommandResult result = new ImportSystemFilesCommandResult();
            // A direct cast: an argument of any other type throws InvalidCastException before any
            // work starts.
            ImportSystemFilesCommandArgument cmdArgs = (ImportSystemFilesCommandArgument)args;
            IRuntimeService runtimeService = ServiceManager.Current.GetService<IRuntimeService>();
            ISystemSettingsService settingsService = ServiceManager.Current.GetService<ISystemSettingsService>();
            // A null login result ends the command with an empty result, and no download starts.
            if (runtimeService.RequestLogin(false) == null)
            {
                m_isRunning = false;
                return result;
            }
            ILocalizationService locService = ServiceManager.Current.GetService<ILocalizationService>();
            LocalizedObject locMain = locService.GetObject("OfflineLight.Common");
            ProgressForm downloadProgress = new ProgressForm();
            downloadProgress.ProgressStep = 0;
            downloadProgress.ShowProgressAll = false;
            downloadProgress.Title = locMain.GetText("UpdateProgressCaption", "Update");
            downloadProgress.OperationStep = locMain.GetText("UpdateProgressStart", "Starting update...");
            downloadProgress.Text = locMain.GetText("UpdateProgressTitle", "In progress...");
            downloadProgress.StartupLocation = ProgressFormLocation.Manual;
            // Shown modeless with the runtime as owner, so the runtime service must also be a
            // Form; Refresh paints it before the background work begins.
            downloadProgress.Show((Form)runtimeService);
            downloadProgress.Refresh();

            // Runs on a thread-pool thread; Execute does not wait for it, and the result is
            // returned immediately.
            System.Threading.Tasks.Task.Factory.StartNew(() => {
                DownloadFiles(cmdArgs, downloadProgress);
            });
            
            return result;
        }

        /// <summary>
        /// Stages run in this order: localization, spell check, settings, reports, each only if its
        /// flag is set. Cancel is checked between stages. A failure inside a localization,
        /// spell-check or settings step is reported and ends the whole run, and the finally block
        /// still runs.
        /// </summary>
        private void DownloadFiles(ImportSystemFilesCommandArgument cmdArgs, ProgressForm downloadProgress)
        {
            IRuntimeService runtimeService = ServiceManager.Current.GetService<IRuntimeService>();
            ISystemSettingsService settingsService = ServiceManager.Current.GetService<ISystemSettingsService>();
            IReportingService reportingService = ServiceManager.Current.GetService<IReportingService>();
            ILocalizationService locService = ServiceManager.Current.GetService<ILocalizationService>();
            LocalizedObject locMain = locService.GetObject("OfflineLight.Common");

            try
            {
                if (cmdArgs.IncludeLocalization)
                {
                    System.Globalization.CultureInfo[] langs = locService.GetSupportedLanguages();
                    for (int i = 0; i < langs.Length; i++)
                    {
                        if (downloadProgress.Canceled)
                        {
                            break;
                        }
                        // The counter shown is one-based: for 3 languages the steps read 1/3, 2/3
                        // and 3/3.
                        downloadProgress.OperationStep = string.Format(locMain.GetText("UpdateProgressUpdateLoc", "Updating localization {0}/{1} ({2})"), i + 1, langs.Length, langs[i].DisplayName);
                        try
                        {
                            // Each language's DataSet is written as XML with its schema into
                            // memory, then rewound to position 0 so ImportFile reads from the
                            // start.
                            using (DataSet locData = ((InspectionOrderLoader)runtimeService.Loader).DownloadLocalization(langs[i].Name))
                            {
                                using (MemoryStream stream = new MemoryStream())
                                {
                                    DataSetWriter.WriteXml(locData, stream, XmlWriteMode.WriteSchema);
                                    stream.Position = 0;
                                    locService.ImportFile(stream, langs[i].Name);
                                }
                            }
                        }
                        catch (Exception exp)
                        {
                            Exceptions.Handle(exp, locMain.GetText("UpdateError", "Error during update"));
                            return;
                        }
                        // Integer division: with 3 languages, progress reads 33, 66 and then 100
                        // after each import.
                        downloadProgress.ProgressStep = (i + 1) * 100 / langs.Length;
                    }

                    // The spell-check loop restarts the progress bar at its own 0 to 100 scale.
                    langs = locService.GetSupportedSpellCheckLanguages(false);
                    for (int i = 0; i < langs.Length; i++)
                    {
                        if (downloadProgress.Canceled)
                        {
                            break;
                        }
                        downloadProgress.OperationStep = string.Format(locMain.GetText("UpdateProgressUpdateSpellCheck", "Updating spell check {0}/{1} ({2})"), i + 1, langs.Length, langs[i].DisplayName);
                        try
                        {
                            byte[] dict = ((InspectionOrderLoader)runtimeService.Loader).DownloadSpellCheckDictionary(langs[i].Name);
                            // A null or empty dictionary is skipped rather than imported.
                            if (dict != null && dict.Length > 0)
                            {
                                locService.ImportSpellCheck(langs[i].Name, dict);
                            }
                        }
                        catch (Exception exp)
                        {
                            Exceptions.Handle(exp, locMain.GetText("UpdateError", "Error during update"));
                            return;
                        }
                        downloadProgress.ProgressStep = (i + 1) * 100 / langs.Length;
                    }

                    ((Form)runtimeService).Invoke(new Action(() => locService.Refresh()));
                }
                // Canceling skips the remaining stages; the finally block still closes the
                // progress form.
                if (downloadProgress.Canceled)
                {
                    return;
                }
                if (cmdArgs.IncludeSettings)
                {
                    downloadProgress.OperationStep = string.Format(locMain.GetText("UpdateProgressUpdateSettings", "Downloading settings..."));
                    try
                    {
                        using (DataSet settings = ((InspectionOrderLoader)runtimeService.Loader).DownloadSystemSettings())
                        {
                            using (MemoryStream stream = new MemoryStream())
                            {
                                DataSetWriter.WriteXml(settings, stream, XmlWriteMode.WriteSchema);
                                stream.Position = 0;
                                settingsService.ImportFile(stream);
                            }
                        }
                    }
                    catch (Exception exp)
                    {
                        Exceptions.Handle(exp, locMain.GetText("UpdateError", "Error during update"));
                        return;
                    }
                    // Settings are a single download, so progress jumps straight to 100.
                    downloadProgress.ProgressStep = 100;
                    ((Form)runtimeService).Invoke(new Action(() => settingsService.Refresh()));
                }
                if (downloadProgress.Canceled)
                {
                    return;
                }
                if (cmdArgs.IncludeReports)
                {
                    downloadProgress.OperationStep = locMain.GetText("UpdateProgressUpdateReports", "Updating reports");

                    // The existing report configuration is cleared and recreated before
                    // downloading, so reports are rebuilt from what the server returns.
                    reportingService.Clear();
                    reportingService.CreateEmptyConfig();

                    // Each top-level entry is imported relative to the reporting directory; errors
                    // in this stage are handled by the outer catch.
                    foreach (FolderContent fc in ((InspectionOrderLoader)runtimeService.Loader).GetFolderContent("Reports", "*.*", true, true).Contents)
                    {
                        ImportReportContents(reportingService, fc, reportingService.Directory.FullName);
                    }

                    reportingService.ImportFilesFinished();
                    reportingService.Refresh();
                }
            }
            catch (Exception exp)
            {
                Exceptions.Handle(exp, locMain.GetText("UpdateError", "Error during update"));
            }
            finally
            {
                // Both UI calls go through Invoke because this code runs on the background thread.
                downloadProgress.Invoke(new Action(() => downloadProgress.ForceClose()));
                ((Form)runtimeService).Invoke(new Action(() => settingsService.Refresh()));
                m_isRunning = false;
            }
        }

        /// <summary>
        /// Walks the report tree recursively: directories are created and descended into; file data
        /// is read as a zip archive. Any path that resolves outside the reporting directory is
        /// skipped, and for a directory that includes all of its children. Example: an entry named
        /// "..\x" resolves outside the base and is not created.
        /// </summary>
        private void ImportReportContents(IReportingService reportingService, FolderContent content, string parentDir)
        {
            string baseDir = reportingService.Directory.FullName;
            if (content.IsDirectory)
            {
                parentDir = Path.Combine(parentDir, content.Name);
                if (!IsWithinDirectory(baseDir, parentDir))
                {
                    return;
                }
                Directory.CreateDirectory(parentDir);
                foreach (FolderContent fc in content.Items)
                {
                    ImportReportContents(reportingService, fc, parentDir);
                }
            }
            else
            {
                string targetFile = Path.Combine(parentDir, content.Name);
                if (!IsWithinDirectory(baseDir, targetFile))
                {
                    return;
                }
                using (MemoryStream ms = new MemoryStream(content.Data))
                {
                    // Each entry's decompressed bytes are copied into memory through a 4096-byte
                    // buffer, then written to the target file.
                    ZipInputStream zipStream = new ZipInputStream(ms);
                    var entry = zipStream.GetNextEntry();
                    while (entry != null)
                    {
                        using (MemoryStream ms2 = new MemoryStream())
                        {
                            StreamUtils.Copy(zipStream, ms2, new byte[4096]);
                            System.IO.File.WriteAllBytes(targetFile, ms2.ToArray());
                        }
                        entry = zipStream.GetNextEntry();
                    }
                }
            }
        }

        /// <summary>
        /// Both paths are normalised with GetFullPath, and the root gets exactly one trailing
        /// separator. So for base "C:\Reports", "C:\Reports2\a" does not match, and neither does
        /// "C:\Reports" itself. The comparison ignores case.
        /// </summary>
        private static bool IsWithinDirectory(string baseDir, string path)
        {
            string root = Path.GetFullPath(baseDir).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string full = Path.GetFullPath(path);
            return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }
        /// <summary>
        /// Gets the type of the Argument classs
        /// </summary>
        public override Type ArgumentType
        {
            get { return typeof(ImportSystemFilesCommandArgument); }
        }
        /// <summary>
        /// Gets the type of the Result classs
        /// </summary>
        public override Type ResultType
        {
            get { return typeof(ImportSystemFilesCommandResult); }
        }
    }
}
