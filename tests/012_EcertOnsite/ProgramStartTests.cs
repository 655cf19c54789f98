using System;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using Ecert.Onsite.Core.Services;
using Ecert.Onsite.UI;
using Ecert.Onsite.UI.Commands;
using Xunit;

namespace Tests.EcertOnsite
{
    /// <summary>
    /// The Onsite program's start: Ecert.Onsite.exe's Main runs in its own application domain (so
    /// the exe is the entry assembly, as the Base services expect) with its app.config, and a probe
    /// looks at the shown window and closes it. Needs a display: run under Xvfb.
    /// </summary>
    public class ProgramStartTests
    {
        /// <summary>
        /// Runs Main with the exe's app.config for the given profile, the start-up import question
        /// turned off; the probe (with its argument) runs once the window is idle and its answer
        /// is returned.
        /// </summary>
        private static string RunProgram(string profileName, string probeArgument)
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            string config = Path.Combine(Path.GetTempPath(), profileName + ".config");
            File.WriteAllText(config, File.ReadAllText(Path.Combine(dir, "Ecert.Onsite.exe.config"))
                .Replace("Name=\"Local\"", "Name=\"" + profileName + "\"")
                .Replace("OnStartup\" value=\"true\"", "OnStartup\" value=\"false\""));
            AppDomain domain = AppDomain.CreateDomain(profileName, null, new AppDomainSetup { ApplicationBase = dir, ConfigurationFile = config });
            try
            {
                domain.SetData("probe", probeArgument);
                domain.DoCallBack(Probe.Install);
                domain.ExecuteAssembly(Path.Combine(dir, "Ecert.Onsite.exe"));
                return (string)domain.GetData("answer");
            }
            finally
            {
                AppDomain.Unload(domain);
                File.Delete(config);
            }
        }

        /// <summary>
        /// Runs inside the program's domain.
        /// </summary>
        private static class Probe
        {
            public static void Install()
            {
                Application.Idle += Idle;
            }

            private static void Idle(object sender, EventArgs e)
            {
                Application.Idle -= Idle;
                AppDomain domain = AppDomain.CurrentDomain;
                HostForm host = (HostForm)ServiceManager.Current.GetService<IRuntimeService>();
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
                domain.SetData("answer", string.Join(";",
                    host.Visible,
                    ServiceManager.Current.GetService<IHostProviderService>().GetHost() == host,
                    ServiceManager.Current.GetService<IUserSettingsService>() != null,
                    ServiceManager.Current.GetService<ISystemSettingsService>() != null,
                    ServiceManager.Current.GetService<IZipExtractionService>() != null,
                    importRegistered,
                    host.ToolbarMgr.Toolbars[0].Tools.Exists("Extras"),
                    localization.CurrentCultureUI.Name));

                string language = (string)domain.GetData("probe");
                if (language != null)
                    localization.SetCultureUI(new CultureInfo(language));
                host.Close();
            }
        }

        private static string NewProfileName()
        {
            return "Test" + Guid.NewGuid().ToString("N");
        }

        /// <summary>
        /// The profile's data folder, as HostForm.ApplicationDataDirectory names it.
        /// </summary>
        private static void DeleteProfileData(string profileName)
        {
            var data = new DirectoryInfo(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Example Vendor", "Ecert.Onsite", "Profiles." + profileName));
            if (data.Exists)
                data.Delete(true);
        }

        [Fact]
        public void MainShowsTheHostWithTheBaseModuleAndTheServicesItRegisters()
        {
            string profile = NewProfileName();
            try
            {
                // Shown, host provider, user/system settings, zip, ImportSystemFiles, Extras menu, language
                Assert.Equal("True;True;True;True;True;True;True;en-GB", RunProgram(profile, null));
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
                Assert.EndsWith(";de-DE", RunProgram(profile, null));
            }
            finally
            {
                DeleteProfileData(profile);
            }
        }
    }
}
