/*
 * Adds reporting to the host application. Attach registers a ReportingService and adds the
 * open-report, print and online-print commands to the command provider service. It then places
 * print, online-print and document-manager buttons on the host's main toolbar. The click handlers
 * do no work of their own: each forwards to the command provider by command name ("Print",
 * "PrintOnline", "ShowDocumentManager"). The enabled state of the two print buttons follows the
 * AvailableChanged events of the two print commands. Attach must run before any click or event
 * arrives, because it creates the buttons those handlers use.
 */
using System;
using Ecert.Onsite.Core.Modules;
using Ecert.Onsite.Core.Host;
using Ecert.Onsite.Modules.Reporting.ServiceImpl;
using Ecert.Onsite.Core.Services.Reporting;
using Ecert.Onsite.Core.Services;
using Ecert.Onsite.Modules.Reporting.Commands;
using Ecert.Onsite.UI;
using Infragistics.Win.UltraWinToolbars;
using Ecert.Onsite.Core.Commands.Reporting;
using eCert.Resources;
using System.Windows.Forms;

namespace Ecert.Onsite.Modules.Reporting
{
    /// <summary>
    /// Reporting module implementation of <see cref="IModule"/>.
    /// </summary>
    public class ModuleImpl : IModule, IDisposable
    {
        private ToolStripButton m_tsbPrint;
        private ToolStripButton m_tsbPrintOnline;
        private ToolStripButton m_tsbDocumentManager;

        /// <summary>
        /// Attaches to the specified host.
        /// </summary>
        public void Attach(IModuleHost host)
        {
            // The service takes the host so that it can later make its preview windows MDI
            // children of it; its constructor also loads the report configuration straight away.
            ServiceManager.Current.AddService<IReportingService>(new ReportingService(host));

            ServiceManager.Current.GetService<ICommandProviderService>().Add(new OpenReportCommand());
            PrintCommand printCommand = new PrintCommand();
            // Both print commands share this one handler, so either command can switch both
            // toolbar buttons.
            printCommand.AvailableChanged += printCommand_AvailableChanged;
            ServiceManager.Current.GetService<ICommandProviderService>().Add(printCommand);
            PrintOnlineCommand printOnlineCommand = new PrintOnlineCommand();
            printOnlineCommand.AvailableChanged += printCommand_AvailableChanged;
            ServiceManager.Current.GetService<ICommandProviderService>().Add(printOnlineCommand);


            // Add toolbar for reporting.
            HostForm host2 = (HostForm) host;


            // The cast above needs the host to be a HostForm, or it throws InvalidCastException.
            // The tool is added under the key "Reports" and then found again by that key to set
            // its caption, so the two strings must match.
            host2.ToolbarMgr.Tools.Add(new ButtonTool("Reports"));
            host2.ToolbarMgr.Tools["Reports"].SharedProps.Caption = "Reports settings";

            m_tsbPrint = new ToolStripButton(eCert.Resources.ResourceManager.GetImage(ResourceRepository.Custom, StandardImage.image_print, ImageSize.Medium)) {Name = "tsbPrint"};
            m_tsbPrint.Click += PrintClick;
            // Inserting at positions 1, 2 and 3 puts the buttons after the toolbar's first
            // existing item, in the order print, online print, document manager.
            host2.MainToolbar.Items.Insert(1, m_tsbPrint);

            m_tsbPrintOnline = new ToolStripButton(eCert.Resources.ResourceManager.GetImage(ResourceRepository.Custom, StandardImage.image_online_print , ImageSize.Medium)) { Name = "tsbPrintOnline" };
            m_tsbPrintOnline.Click += PrintOnlineClick;
            // Button PrintOnline nur anzeigen wenn CheckoutAllowedBySeveralUsers=false ist
            // verhindern, dass mehrere Benutzer denselben Auftrag bearbeiten dürfen
            ISystemSettingsService settings = ServiceManager.Current.GetService<ISystemSettingsService>();
            if (settings != null)
            {
                // This is an exact string comparison. A missing setting falls back to "false" and
                // shows the button, while a stored "False" or "true" hides it. If no settings
                // service is registered, the button is never inserted.
                if (settings.GetSetting("CheckoutAllowedBySeveralUsers", "false") == "false")
                {
                    host2.MainToolbar.Items.Insert(2, m_tsbPrintOnline);
                }
            }

            m_tsbDocumentManager = new ToolStripButton(eCert.Resources.ResourceManager.GetImage(ResourceRepository.InspectionOrder, "document_manager", ImageSize.Medium)) { Name = "tsbDocumentManager" };
            m_tsbDocumentManager.Click += DocumentManagerClick;
            host2.MainToolbar.Items.Insert(3, m_tsbDocumentManager);

        }

        /// <summary>
        /// Gets the module name.
        /// </summary>
        /// <value>The name of the module.</value>
        public string Name
        {
            get { return "Reporting module"; }
        }

        #region IDisposable Members

		/// <summary>
		/// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
		/// </summary>
        public void Dispose()
        {
            m_tsbPrint = null;
        }

        #endregion

        private void PrintClick(object sender, EventArgs e)
        {
            ServiceManager.Current.GetService<ICommandProviderService>().Execute("Print", null);
        }

        private void PrintOnlineClick(object sender, EventArgs e)
        {
            // The setting is read again on every click, so changing it after Attach stops the
            // command from running even though the button stays on the toolbar.
            ISystemSettingsService settings = ServiceManager.Current.GetService<ISystemSettingsService>();
            if (settings != null)
            {
                if (settings.GetSetting("CheckoutAllowedBySeveralUsers", "false") == "false")
                {
                    ServiceManager.Current.GetService<ICommandProviderService>().Execute("PrintOnline", null);
                }
            }
        }

        private void DocumentManagerClick(object sender, EventArgs e)
        {
            ServiceManager.Current.GetService<ICommandProviderService>().Execute("ShowDocumentManager", null);
        }

        private void printCommand_AvailableChanged(object sender, EventArgs e)
        {
            // The sender must be a ContextualCommand. Whichever command raises the event sets both
            // buttons, so the last event wins: if Print becomes unavailable, the online-print
            // button is disabled too.
            Ecert.Onsite.Core.Commands.ContextualCommand c = (Ecert.Onsite.Core.Commands.ContextualCommand) sender;
            m_tsbPrint.Enabled = c.Available;
            m_tsbPrintOnline.Enabled = c.Available;
        }

    }
}
