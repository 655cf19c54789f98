/*
 * Sets up the application's base layer: Attach adds the core services to ServiceManager.Current,
 * registers the ImportSystemFiles command and builds an Extras popup menu on the host form's
 * toolbar. After startup, OnStartupReady checks the configuration flags and which system files are
 * missing. It offers to run the import for those files, then applies the browser setting through
 * WebBrowserFix. The four update buttons differ only in the flags they pass to the same
 * "ImportSystemFiles" command. About opens a modal dialog. The ResourceForm field supplies the
 * menu image and is closed in Dispose.
 */
using System;
using System.Windows.Forms;

using ValnoVio.Shared;
using Midetec.Core.Diagnostics;
using Ecert.Onsite.Core.Services;
using Ecert.Onsite.Core.Services.Reporting;
using Ecert.Onsite.Core;
using Ecert.Onsite.Core.Commands;
using Ecert.Onsite.Core.Host;
using Ecert.Onsite.Modules.Base.ServiceImpl;
using Ecert.Onsite.UI;
using Ecert.Onsite.UI.Commands;

using Infragistics.Win.UltraWinToolbars;
using System.Configuration;
using Ecert.Onsite.Core.Data;

#pragma warning disable 1591

namespace Ecert.Onsite.Modules.Base
{
    /// <summary>
    /// Module entry class for the base module
    /// </summary>
    public class ModuleImpl : Ecert.Onsite.Core.Modules.IModule, IDisposable, Ecert.Onsite.Core.Modules.ICoreModule
    {
        /// <summary>
        /// Used here only as a holder for the ImageList that supplies toolbar images; it is created
        /// with the module and closed in Dispose.
        /// </summary>
        private ResourceForm m_resources = new ResourceForm();

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>The name.</value>
        public string Name
        {
            get { return "Base module"; }
        }

        /// <summary>
        /// Registers the base services the host and the other modules use, the system-file import
        /// command and the Extras menu (updates and About). It runs before the other modules are
        /// attached, and after the host is registered as IRuntimeService: every service
        /// constructor reads the runtime's data directory or events.
        /// </summary>
        public void Attach(IModuleHost host)
        {
            // The order of these adds matters at least for the command provider: it must be
            // registered before the next statement fetches it back from the manager to add the
            // command.
            ServiceManager.Current.AddService<IHostProviderService>(new HostProviderService(host));
            ServiceManager.Current.AddService<IUserSettingsService>(new UserSettingsService());
            ServiceManager.Current.AddService<ISystemSettingsService>(new SystemSettingsService());
            ServiceManager.Current.AddService<ILocalizationService>(new LocalizationService());
            ServiceManager.Current.AddService<IZipExtractionService>(new ZipExtractionService());
            ServiceManager.Current.AddService<ICommandProviderService>(new CommandProviderService());

            // The click handlers and OnStartupReady later execute this command by the name
            // "ImportSystemFiles" rather than holding a reference to it.
            ServiceManager.Current.GetService<ICommandProviderService>().Add(new ImportSystemFilesCommand());

            // The menu is on HostForm's toolbar manager, so the host must be a HostForm.
            HostForm hostForm = (HostForm)host;
            // Each button must exist in the manager's shared Tools collection before the Extras
            // menu below can add an instance of it by key.
            this.AddTool(hostForm, "UpdateAll", "Update all", this.UpdateAllClick);
            this.AddTool(hostForm, "UpdateLocalization", "Update localization", this.UpdateLocalizationClick);
            this.AddTool(hostForm, "UpdateSettings", "Update settings", this.UpdateSettingsClick);
            this.AddTool(hostForm, "UpdateReports", "Update reports", this.UpdateReportsClick);
            this.AddTool(hostForm, "About", "About", this.AboutClick);
            // Only UpdateAll gets an icon, looked up by the key "Upload" in the resource form's
            // image list.
            hostForm.ToolbarMgr.Tools["UpdateAll"].SharedProps.AppearancesSmall.Appearance.Image = m_resources.ImageList.Images["Upload"];

            hostForm.ToolbarMgr.Tools.Add(new PopupMenuTool("Extras"));
            hostForm.ToolbarMgr.Tools["Extras"].SharedProps.Caption = "Extras";
            // Last on the main menu bar; modules attached later insert their menus before it.
            hostForm.ToolbarMgr.Toolbars[0].Tools.AddTool("Extras");
            // The shared-collection indexer returns the base tool type, so a cast to PopupMenuTool
            // is needed to reach the menu's own Tools collection.
            PopupMenuTool extras = (PopupMenuTool)hostForm.ToolbarMgr.Tools["Extras"];
            extras.Tools.AddTool("UpdateAll");
            extras.Tools.AddTool("UpdateLocalization");
            extras.Tools.AddTool("UpdateSettings");
            extras.Tools.AddTool("UpdateReports");
            // IsFirstInGroup draws a separator above About, setting it apart from the four update
            // entries.
            extras.Tools.AddTool("About").InstanceProps.IsFirstInGroup = true;
        }

        /// <summary>
        /// Creates a ButtonTool under the given key, sets its caption and wires its click handler;
        /// the key is what the Extras menu later uses to place the button.
        /// </summary>
        private void AddTool(HostForm hostForm, string key, string caption, ToolClickEventHandler click)
        {
            hostForm.ToolbarMgr.Tools.Add(new ButtonTool(key));
            hostForm.ToolbarMgr.Tools[key].SharedProps.Caption = caption;
            hostForm.ToolbarMgr.Tools[key].ToolClick += click;
        }

        /// <summary>
        /// Application.OpenForms[0] owns the prompt. Example: LoadLanguageOnStartup is true and no
        /// localization file exists, but the report file does. Then only importLoc is set, the
        /// prompt lists only Localization, and Yes runs the import with (true, false, false).
        /// </summary>
        public void OnStartupReady()
        {
            Form form = Application.OpenForms[0];
            ILocalizationService loc = ServiceManager.Current.GetService<ILocalizationService>();
            IReportingService reporting = ServiceManager.Current.GetService<IReportingService>();
            ISystemSettingsService settingsService = ServiceManager.Current.GetService<ISystemSettingsService>();
            LocalizedObject locMain = loc.GetObject("OfflineLight.Common");
            // Lower-casing accepts "True" or "TRUE"; any value other than "true" turns that check
            // off.
            bool updateLocs = ConfigurationManager.AppSettings["LoadLanguageOnStartup"].ToLower() == "true";
            bool updateReports = ConfigurationManager.AppSettings["LoadReportsOnStartup"].ToLower() == "true";
            bool updateSettings = ConfigurationManager.AppSettings["LoadSettingsOnStartup"].ToLower() == "true";
            bool import = false;
            string importItems = "";
            bool importLoc = false;
            bool importReport = false;
            bool importSetting = false;
            if (updateLocs && loc != null)
            {
                // A kind is flagged when its service reports that no file is present; import
                // becomes true if any kind is flagged.
                importLoc = !loc.HasLocalizationFile();
                import |= importLoc;
                if (importLoc)
                {
                    importItems += Environment.NewLine + locMain.GetText("StartupCheckLoadLoc", "Localization");
                }
            }
            if (updateSettings && settingsService != null)
            {
                importSetting = !settingsService.HasSettingFile();
                import |= importSetting;
                if (importSetting)
                {
                    importItems += Environment.NewLine + locMain.GetText("StartupCheckLoadSetting", "Settings");
                }
            }
            if (updateReports && reporting != null)
            {
                importReport = !reporting.HasReportFile();
                import |= importReport;
                if (importReport)
                {
                    importItems += Environment.NewLine + locMain.GetText("StartupCheckLoadReports", "Reports");
                }
            }
            // No prompt appears when nothing is missing; No and Cancel both skip the import, and
            // only Yes starts it.
            if (import && MessageBox.Show(form, locMain.GetText("StartupCheckDownloadQuestion", "The following items need an update, do you want to start it now?") + Environment.NewLine + importItems, Application.ProductName, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                // The flags are ordered localization, settings, reports, matching the update click
                // handlers below.
                ImportSystemFilesCommandArgument args = new ImportSystemFilesCommandArgument(importLoc, importSetting, importReport);
                // The command only starts a background task and returns, so the browser setup
                // below runs at once and does not wait for the downloads.
                ServiceManager.Current.GetService<ICommandProviderService>().Execute("ImportSystemFiles", args);
            }
            // Runs on every startup whether or not an import was started; the empty user-agent
            // default keeps WebBrowserFix's current user agent.
            WebBrowserFix.Install(
                settingsService.GetSetting("WebBrowserFix", "SetSessionOption"),
                settingsService.GetSetting("WebBrowserFix.UserAgent", ""));
        }

        public void Dispose()
        {
            if (m_resources != null)
            {
                m_resources.Close();
            }
        }

        #region ToolClick
        private void ImportSettingsClick(object sender, EventArgs e)
        {
            ServiceManager.Current.GetService<ICommandProviderService>().Execute("ImportSettings", null);
        }

        private void UpdateAllClick(object sender, ToolClickEventArgs e)
        {
            // All three flags set: localization (with spell check), settings and reports are
            // downloaded in that order.
            ImportSystemFilesCommandArgument args = new ImportSystemFilesCommandArgument(true, true, true);
            ServiceManager.Current.GetService<ICommandProviderService>().Execute("ImportSystemFiles", args);
        }

        private void UpdateSettingsClick(object sender, ToolClickEventArgs e)
        {
            ImportSystemFilesCommandArgument args = new ImportSystemFilesCommandArgument(false, true, false);
            ServiceManager.Current.GetService<ICommandProviderService>().Execute("ImportSystemFiles", args);
        }

        private void UpdateLocalizationClick(object sender, ToolClickEventArgs e)
        {
            ImportSystemFilesCommandArgument args = new ImportSystemFilesCommandArgument(true, false, false);
            ServiceManager.Current.GetService<ICommandProviderService>().Execute("ImportSystemFiles", args);
        }

        private void UpdateReportsClick(object sender, ToolClickEventArgs e)
        {
            ImportSystemFilesCommandArgument args = new ImportSystemFilesCommandArgument(false, false, true);
            ServiceManager.Current.GetService<ICommandProviderService>().Execute("ImportSystemFiles", args);
        }

        private void AboutClick(object sender, ToolClickEventArgs e)
        {
            // The using block disposes the About form once the modal dialog returns.
            using (AboutBoxForm abox = new AboutBoxForm())
            {
                ServiceManager.Current.GetService<IRuntimeService>().ShowAsModalDialog(abox);
            }
        }
        #endregion
    }
}
#pragma warning restore 1591
