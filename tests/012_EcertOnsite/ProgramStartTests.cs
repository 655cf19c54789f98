using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Ecert.Onsite.Core.Services;
using Ecert.Onsite.UI;
using Ecert.Onsite.UI.Commands;
using Microsoft.CSharp;
using Xunit;

namespace Tests.EcertOnsite
{
    /// <summary>
    /// The Onsite program's start: Ecert.Onsite.exe's Main runs in a process of its own (started
    /// by a small exe, which is the entry assembly as the Base services expect) with the program's
    /// app.config; a probe looks at the shown window and closes it. Needs a display: run under Xvfb.
    /// </summary>
    public class ProgramStartTests
    {
        /// <summary>
        /// Runs Main with the exe's app.config for the given profile, the start-up import question
        /// turned off; the probe (with its argument) runs once the window is idle and its answer
        /// is returned.
        /// </summary>
        internal static string RunProgram(string profileName, string probeArgument)
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            string exe = Path.Combine(dir, profileName + ".exe");
            var options = new CompilerParameters(new[] { typeof(ProgramStartTests).Assembly.Location }, exe) { GenerateExecutable = true };
            string source = "public static class P { [System.STAThread] public static void Main(string[] a) { Tests.EcertOnsite.ProgramStartTests.ProbeMain(a); } }";
            Assert.Empty(new CSharpCodeProvider().CompileAssemblyFromSource(options, source).Errors);
            File.WriteAllText(exe + ".config", File.ReadAllText(Path.Combine(dir, "Ecert.Onsite.exe.config"))
                .Replace("Name=\"Local\"", "Name=\"" + profileName + "\"")
                .Replace("OnStartup\" value=\"true\"", "OnStartup\" value=\"false\""));
            try
            {
                using (Process process = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" " + probeArgument) { UseShellExecute = false, RedirectStandardOutput = true }))
                {
                    // A program stuck in a dialog is ended; its answer is then empty.
                    if (!process.WaitForExit(60000))
                        process.Kill();
                    return process.StandardOutput.ReadToEnd().Trim();
                }
            }
            finally
            {
                File.Delete(exe);
                File.Delete(exe + ".config");
            }
        }

        private static string s_answer;

        /// <summary>
        /// The probe process: Program.Main with a look at the window once it is idle.
        /// </summary>
        public static void ProbeMain(string[] args)
        {
            string language = args.Length > 0 ? args[0] : null;
            EventHandler idle = null;
            idle = delegate
            {
                Application.Idle -= idle;
                Probe(language);
            };
            Application.Idle += idle;
            Ecert.Onsite.Program.Main();
            Console.WriteLine(s_answer);
        }

        private static void Probe(string language)
        {
            HostForm host = (HostForm)ServiceManager.Current.GetService<IRuntimeService>();
            if (language != null && language.StartsWith("job:"))
            {
                s_answer = ProgramJobsTests.Probe(language.Substring(4), host);
                host.Close();
                return;
            }
            ILocalizationService localization = ServiceManager.Current.GetService<ILocalizationService>();
            bool importRegistered = false;
            try
            {
                ServiceManager.Current.GetService<ICommandProviderService>().Add(new ImportSystemFilesCommand());
            }
            catch (ArgumentException)
            {
                importRegistered = true;
            }
            s_answer = string.Join(";",
                host.Visible,
                ServiceManager.Current.GetService<IHostProviderService>().GetHost() == host,
                ServiceManager.Current.GetService<IUserSettingsService>() != null,
                ServiceManager.Current.GetService<ISystemSettingsService>() != null,
                ServiceManager.Current.GetService<IZipExtractionService>() != null,
                importRegistered,
                host.ToolbarMgr.Toolbars[0].Tools.Exists("Extras"),
                localization.CurrentCultureUI.Name,
                CheckedLanguage(host));

            if (language != null)
                localization.SetCultureUI(new CultureInfo(language));
            host.Close();
        }

        /// <summary>
        /// The culture of the checked item in the status bar's language menu.
        /// </summary>
        private static string CheckedLanguage(HostForm host)
        {
            foreach (StatusStrip strip in host.Controls.OfType<StatusStrip>())
                foreach (ToolStripDropDownButton button in strip.Items.OfType<ToolStripDropDownButton>())
                    foreach (ToolStripMenuItem item in button.DropDownItems.OfType<ToolStripMenuItem>())
                        if (item.Checked && item.Tag is CultureInfo)
                            return ((CultureInfo)item.Tag).Name;
            return null;
        }

        internal static string NewProfileName()
        {
            return "OnsiteTest" + Guid.NewGuid().ToString("N");
        }

        /// <summary>
        /// The profile's data folder, as HostForm.ApplicationDataDirectory names it.
        /// </summary>
        internal static string ProfileDataPath(string profileName)
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Example Vendor", "Ecert.Onsite", "Profiles." + profileName);
        }

        internal static void DeleteProfileData(string profileName)
        {
            var data = new DirectoryInfo(ProfileDataPath(profileName));
            if (data.Exists)
                data.Delete(true);
        }

        [Fact]
        public void MainShowsTheHostWithTheBaseModuleAndTheServicesItRegisters()
        {
            string profile = NewProfileName();
            try
            {
                // Shown, host provider, user/system settings, zip, ImportSystemFiles, Extras menu, language, checked language
                Assert.Equal("True;True;True;True;True;True;True;en-GB;en-GB", RunProgram(profile, null));
            }
            finally
            {
                DeleteProfileData(profile);
            }
        }

        [Fact]
        public void TheLanguageChosenIsSavedInTheUserSettingsAndTakenAtTheNextStart()
        {
            string profile = NewProfileName();
            try
            {
                RunProgram(profile, "de-DE");
                Assert.EndsWith(";de-DE;de-DE", RunProgram(profile, null));
            }
            finally
            {
                DeleteProfileData(profile);
            }
        }
    }
}
