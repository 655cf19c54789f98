/*
 * Runs the Onsite program through ProgramStartTests.RunProgram with a fresh profile and a
 * "job:name" argument; inside the program, Probe does that job on the HostForm, and its string is
 * what RunProgram returns to the test. The language tests write Localization DataSets (Objects,
 * Attributes and a relation between them) into the profile's data folder. The settings test runs
 * the program twice: first to save settings, then with a job name Probe does not know, which reads
 * them back. The zip tests call ZipExtractionService directly, without the program.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Ecert.Onsite.Core.Services;
using Ecert.Onsite.Modules.Base.ServiceImpl;
using Ecert.Onsite.UI;
using ICSharpCode.SharpZipLib.Zip;
using Midetec.Core.Net;
using Xunit;

namespace Tests.EcertOnsite
{
    /// <summary>
    /// The Onsite program's jobs on local files: switching the UI language, keeping the settings
    /// across a restart, extracting system files from a zip. The program runs as in
    /// ProgramStartTests (under Xvfb); the probe "job:&lt;name&gt;" does the job in the window.
    /// </summary>
    public class ProgramJobsTests
    {
        /// <summary>
        /// Any job name other than the three cases falls to default, which reports the stored
        /// settings.
        /// </summary>
        internal static string Probe(string job, HostForm host)
        {
            switch (job)
            {
                case "language":
                    // Clicks German in the status bar's language menu.
                    string before = host.ToolbarMgr.Tools["Options"].SharedProps.Caption;
                    ToolStripDropDownButton languages = host.Controls.OfType<StatusStrip>().SelectMany(s => s.Items.OfType<ToolStripDropDownButton>())
                        .First(b => b.Name == "LanguageToolstripButton");
                    // Picks the menu item by its Tag; an item without a Tag would throw
                    // NullReferenceException here.
                    languages.DropDownItems.Cast<ToolStripItem>().First(i => i.Tag.ToString() == "de-DE").PerformClick();
                    return before + ";" + host.ToolbarMgr.Tools["Options"].SharedProps.Caption;
                case "status-language":
                    // The status text comes from the localization data only (no caption rule).
                    Probe("language", host);
                    // Single requires exactly one StatusStrip on the host.
                    return host.Controls.OfType<StatusStrip>().Single().Items["StatusLabel"].Text;
                case "save-settings":
                    using (var settings = new MemoryStream())
                    {
                        var data = new DataSet("SystemSettings");
                        data.Tables.Add("Settings").Columns.Add("Name");
                        data.Tables["Settings"].Columns.Add("Value");
                        // The name is stored as documentpartlength, and the default branch reads
                        // DocumentPartLength and gets 4096, so case does not matter to the lookup.
                        data.Tables["Settings"].Rows.Add("documentpartlength", "4096");
                        data.WriteXml(settings, XmlWriteMode.WriteSchema);
                        // Rewinds the stream after writing so ImportFile reads it from the start.
                        settings.Position = 0;
                        ServiceManager.Current.GetService<ISystemSettingsService>().ImportFile(settings);
                    }
                    // Set before OK so the restart restores this place as {X=40,Y=30}.
                    host.Location = new Point(40, 30);
                    using (var options = new OptionsForm())
                    {
                        // Shown modelessly with the host as owner, so the controls exist and
                        // PerformClick runs the OK handler.
                        options.Show(host);
                        ((RadioButton)options.Controls.Find("rbtUseCustomProxy", true)[0]).Checked = true;
                        options.Controls.Find("txtProxyAddress", true)[0].Text = "http://127.0.0.1:3128/";
                        ((CheckBox)options.Controls.Find("chkTabletMode", true)[0]).Checked = true;
                        // The restart question is closed (not answered Yes) once it shows.
                        var timer = new Timer { Interval = 500 };
                        timer.Tick += delegate
                        {
                            // ToArray copies the open forms so that closing them does not change
                            // the collection being looped over.
                            foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f != host && f != options).ToArray())
                                form.Close();
                        };
                        timer.Start();
                        ((Button)options.Controls.Find("btnOK", true)[0]).PerformClick();
                        timer.Stop();
                        // The test expects "OK" here, so the options dialog ended with OK even
                        // though the restart question was closed.
                        return options.DialogResult.ToString();
                    }
                default:
                    // Joins the system setting, tablet mode, window place and the proxy chosen for
                    // a sample address in the order the test expects.
                    return string.Join(";",
                        ServiceManager.Current.GetService<ISystemSettingsService>().GetSetting("DocumentPartLength", 0),
                        ServiceManager.Current.GetService<IUserSettingsService>().GetSetting("IsTabletMode", false),
                        host.Location,
                        new ConfigurableWebProxy().GetProxy(new Uri("http://example.org/")));
            }
        }

        [Fact]
        public void ClickingALanguageInTheStatusBarShowsTheHostInItsTexts()
        {
            // A new profile keeps each test's data apart from the others.
            string profile = ProgramStartTests.NewProfileName();
            try
            {
                // A German localization file in the program's data folder, as the service imports it.
                var data = new DataSet("Localization");
                DataTable objects = data.Tables.Add("Objects");
                objects.Columns.Add("Name");
                DataTable attributes = data.Tables.Add("Attributes");
                attributes.Columns.Add("Object");
                foreach (string column in new[] { "Bezeichnung", "Text", "Tooltip" })
                    attributes.Columns.Add(column);
                attributes.Columns.Add("Enabled", typeof(bool));
                attributes.Columns.Add("Visible", typeof(bool));
                data.Relations.Add("Objects_Attributes", objects.Columns["Name"], attributes.Columns["Object"]);
                objects.Rows.Add("OfflineLight.HostForm");
                // The values fill Object, Bezeichnung, Text, Tooltip, Enabled and Visible in that
                // order; the Bezeichnung names the Options tool's text.
                attributes.Rows.Add("OfflineLight.HostForm", "ToolbarMgr.Tools.Options.Text", "Optionen", "", true, true);
                Directory.CreateDirectory(Path.Combine(ProgramStartTests.ProfileDataPath(profile), "Localization"));
                // The .de in the file name ties it to German, the language the probe clicks.
                data.WriteXml(Path.Combine(ProgramStartTests.ProfileDataPath(profile), "Localization", "Localization.de.xml"), XmlWriteMode.WriteSchema);

                // The first run shows the untranslated caption and the second the German one.
                Assert.Equal("Options;Optionen", ProgramStartTests.RunProgram(profile, "job:language"));
            }
            finally
            {
                ProgramStartTests.DeleteProfileData(profile);
            }
        }

        [Fact]
        public void TheLanguagesOwnLocalizationFileOverridesTheGeneralOne()
        {
            string profile = ProgramStartTests.NewProfileName();
            try
            {
                // The general file (loaded for every language) and the German one name the same text.
                var data = new DataSet("Localization");
                data.Tables.Add("Objects").Columns.Add("Name");
                DataTable attributes = data.Tables.Add("Attributes");
                foreach (string column in new[] { "Object", "Bezeichnung", "Text", "Tooltip" })
                    attributes.Columns.Add(column);
                attributes.Columns.Add("Enabled", typeof(bool));
                attributes.Columns.Add("Visible", typeof(bool));
                data.Relations.Add("Objects_Attributes", data.Tables["Objects"].Columns["Name"], attributes.Columns["Object"]);
                data.Tables["Objects"].Rows.Add("OfflineLight.HostForm");
                attributes.Rows.Add("OfflineLight.HostForm", "statusStrip1.Items.StatusLabel.Text", "Ready (general)", "", true, true);
                string folder = Directory.CreateDirectory(Path.Combine(ProgramStartTests.ProfileDataPath(profile), "Localization")).FullName;
                data.WriteXml(Path.Combine(folder, "Localization.xml"), XmlWriteMode.WriteSchema);
                // The same DataSet is written again with only this text changed, so both files
                // name the same key with different texts.
                attributes.Rows[0]["Text"] = "Bereit";
                data.WriteXml(Path.Combine(folder, "Localization.de.xml"), XmlWriteMode.WriteSchema);

                // German is chosen, so the German file's text wins over the general one.
                Assert.Equal("Bereit", ProgramStartTests.RunProgram(profile, "job:status-language"));
            }
            finally
            {
                ProgramStartTests.DeleteProfileData(profile);
            }
        }

        [Fact]
        public void SettingsAndTheProxyChosenInTheOptionsAreKeptAcrossARestart()
        {
            string profile = ProgramStartTests.NewProfileName();
            try
            {
                // The first run saves the settings and ends; the second run starts afresh in the
                // same profile and reads them back.
                Assert.Equal("OK", ProgramStartTests.RunProgram(profile, "job:save-settings"));
                // System setting, tablet mode (user setting), window place (SettingsManager), proxy
                Assert.Equal("4096;True;{X=40,Y=30};http://127.0.0.1:3128/", ProgramStartTests.RunProgram(profile, "job:read-settings"));
            }
            finally
            {
                ProgramStartTests.DeleteProfileData(profile);
                // The proxy settings file lies outside the profile, so it is deleted separately.
                File.Delete(ConfigurableWebProxy.ConfigFilePath);
            }
        }

        [Fact]
        public void AZipOfSystemFilesIsExtractedWithItsFolders()
        {
            string temp = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(temp);
            try
            {
                string zip = Path.Combine(temp, "SystemFiles.zip");
                using (var output = new ZipOutputStream(File.Create(zip)))
                {
                    // The second entry has a folder in its name, which must come back as a real
                    // subfolder.
                    foreach (string name in new[] { "SystemSettings.xml", "Reports/Order.rpt" })
                    {
                        output.PutNextEntry(new ZipEntry(name));
                        byte[] bytes = System.Text.Encoding.UTF8.GetBytes("content of " + name);
                        output.Write(bytes, 0, bytes.Length);
                    }
                }

                // ExtractedFiles come back in the zip's entry order, as the assert below relies
                // on, and TempDirectory keeps the folder tree.
                ExtractionResult result = new ZipExtractionService().Extract(new[] { new FileInfo(zip) }, temp);

                Assert.Equal(new[] { "content of SystemSettings.xml", "content of Reports/Order.rpt" },
                    result.ExtractedFiles.Select(f => File.ReadAllText(f.FullName)));
                Assert.True(File.Exists(Path.Combine(result.TempDirectory.FullName, "Reports", "Order.rpt")));
            }
            finally
            {
                Directory.Delete(temp, true);
            }
        }

        [Fact]
        public void AZipWrittenWithoutEntrySizesIsExtracted()
        {
            string temp = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(temp);
            try
            {
                // Written to a stream that cannot seek back (as through a pipe), the entry headers
                // carry no sizes.
                var zip = new UnseekableStream();
                // IsStreamOwner false leaves the MemoryStream open after the zip is finished.
                using (var output = new ZipOutputStream(zip) { IsStreamOwner = false })
                {
                    output.PutNextEntry(new ZipEntry("Order.xml"));
                    byte[] bytes = System.Text.Encoding.UTF8.GetBytes("<Order />");
                    output.Write(bytes, 0, bytes.Length);
                }
                // ToArray copies the written bytes without seeking.
                File.WriteAllBytes(Path.Combine(temp, "Orders.zip"), zip.ToArray());

                ExtractionResult result = new ZipExtractionService().Extract(new[] { new FileInfo(Path.Combine(temp, "Orders.zip")) }, temp);

                Assert.Equal("<Order />", File.ReadAllText(result.ExtractedFiles.Single().FullName));
            }
            finally
            {
                Directory.Delete(temp, true);
            }
        }

        /// <summary>
        /// Only CanSeek is overridden; the stream could still seek, but reporting false makes
        /// ZipOutputStream write the entry without sizes in its header.
        /// </summary>
        private class UnseekableStream : MemoryStream
        {
            public override bool CanSeek { get { return false; } }
        }
    }
}
