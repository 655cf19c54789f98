/*
 * Plugs the inspection order feature into the host window. Attach registers five commands with the
 * shared command provider, adds an Overview button, a Document Manager button and an "Inspection
 * orders" popup menu to the host's toolbar manager, and appends buttons to its main tool strip.
 * Tool entries are created under string keys and then looked up by the same keys, so those strings
 * must match across the add, caption, image, handler and menu calls. The click handlers open the
 * welcome form or the document manager as MDI children, or run the download command. The
 * constructor publishes the module through the static Instance.
 */
using Ecert.Onsite.Core.Commands;
using Ecert.Onsite.Core.Host;
using Ecert.Onsite.Core.Modules;
using Ecert.Onsite.Core.Services;
using Ecert.Onsite.Modules.InspectionOrder.Commands;
using Ecert.Onsite.UI;
using torvoZa;
using Infragistics.Win.UltraWinToolbars;
using System;
using System.Windows.Forms;

namespace Ecert.Onsite.Modules.InspectionOrder
{
    public class ModuleImpl : IModule
    {
        #region private members
        /// <summary>
        /// Set by every constructor call, so Instance returns the most recently created module, or
        /// null before any exists.
        /// </summary>
        private static ModuleImpl m_instance;
        /// <summary>
        /// Created with the module and used here for the download button image; Dispose closes it.
        /// </summary>
        private ResourceForm m_resources = new ResourceForm();
        #endregion

        #region constructors
        public ModuleImpl()
        {
            m_instance = this;
        }
        #endregion

        #region properties
        internal static ModuleImpl Instance
        {
            get { return m_instance; }
        }
        #endregion

        #region IModule Members
        public void Attach(IModuleHost host)
        {
            // Throws InvalidCastException if the host is any IModuleHost other than a HostForm,
            // because the toolbar calls below need the concrete form.
            HostForm hostForm = (HostForm)host;

            // register our commands
            ServiceManager.Current.GetService<ICommandProviderService>().Add(new PrintInspectionReportCommand());
            ServiceManager.Current.GetService<ICommandProviderService>().Add(new PrintOnlineInspectionReport());
            ServiceManager.Current.GetService<ICommandProviderService>().Add(new DownloadOrderCommand());
            ServiceManager.Current.GetService<ICommandProviderService>().Add(new UploadOrderCommand());
            ServiceManager.Current.GetService<ICommandProviderService>().Add(new ShowDocumentManagerCommand());

            //register our new menu and buttons
            hostForm.ToolbarMgr.Tools.Add(new ButtonTool("OverviewPage"));
            // The indexer finds the tool by the key passed to ButtonTool above, so a different
            // string here would fail the lookup.
            hostForm.ToolbarMgr.Tools["OverviewPage"].SharedProps.Caption = "Overview";
            hostForm.ToolbarMgr.Tools["OverviewPage"].SharedProps.AppearancesSmall.Appearance.Image = eCert.Resources.ResourceManager.GetImage(eCert.Resources.ResourceRepository.Common, "InspectionOrders", eCert.Resources.ImageSize.Size16x16);
            hostForm.ToolbarMgr.Tools["OverviewPage"].ToolClick += new ToolClickEventHandler(OverviewPageClick);

            hostForm.ToolbarMgr.Tools.Add(new ButtonTool("DocumentManager"));
            hostForm.ToolbarMgr.Tools["DocumentManager"].SharedProps.Caption = "Document Manager";
            hostForm.ToolbarMgr.Tools["DocumentManager"].SharedProps.AppearancesSmall.Appearance.Image = eCert.Resources.ResourceManager.GetImage(eCert.Resources.ResourceRepository.DocumentManager, "document_manager", eCert.Resources.ImageSize.Size16x16);
            hostForm.ToolbarMgr.Tools["DocumentManager"].ToolClick += new ToolClickEventHandler(DocumentManagerClick);

            hostForm.ToolbarMgr.Tools.Add(new PopupMenuTool("Inspection orders"));
            hostForm.ToolbarMgr.Tools["Inspection orders"].SharedProps.Caption = "Inspection orders";
            // Inserts the menu before the last tool of the first toolbar: with 4 tools it goes to
            // index 3, and the former last tool stays at the end. This needs the manager to have
            // at least one toolbar.
            hostForm.ToolbarMgr.Toolbars[0].Tools.InsertTool(hostForm.ToolbarMgr.Toolbars[0].Tools.Count - 1, "Inspection orders");

            ((PopupMenuTool)hostForm.ToolbarMgr.Tools["Inspection orders"]).Tools.AddTool("OverviewPage");
            ((PopupMenuTool)hostForm.ToolbarMgr.Tools["Inspection orders"]).Tools.AddTool("DocumentManager");

            //main toolbar
            ToolStripButton overviewPage = new ToolStripButton((System.Drawing.Image)hostForm.ToolbarMgr.Tools["OverviewPage"].SharedProps.AppearancesSmall.Appearance.Image);
            overviewPage.Name = "tsbOverview";
            overviewPage.Click += new System.EventHandler(OverviewClick);

            ToolStripButton document = new ToolStripButton((System.Drawing.Image)hostForm.ToolbarMgr.Tools["DocumentManager"].SharedProps.AppearancesSmall.Appearance.Image);
            document.Name = "tsbDocumentManager";
            document.Click += new System.EventHandler(DocumentClick);

            // The image is looked up by the key "Download" in the resource form's image list.
            ToolStripButton download = new ToolStripButton(m_resources.ImageList.Images["Download"]);
            download.Name = "tsbDownload";
            download.Click += new System.EventHandler(DownloadClick);

            ToolStripSeparator separator = new ToolStripSeparator();

            // Separator, Overview and Download are appended in this order after the strip's
            // existing items.
            hostForm.MainToolbar.Items.Add(separator);
            hostForm.MainToolbar.Items.Add(overviewPage);
            hostForm.MainToolbar.Items.Add(download);

           
            // Opens the overview page once at attach time. The handler ignores its arguments, so
            // the nulls reach nothing.
            OverviewPageClick(null, null);
        }

        public string Name
        {
            get { return "Inspection order module"; }
        }
        #endregion

        #region IDisposable Members
        /// <summary>
        /// Closes the resource form that holds the toolbar images and ends the loops of the
        /// document synchronizers the module's commands started. The handlers stay attached
        /// to the host's tools.
        /// </summary>
        public void Dispose()
        {
            if (m_resources != null)
            {
                m_resources.Close();
            }
            Ecert.Onsite.Core.Data.Classes.UploadOrderItemSynchronizer.Quit();
            Ecert.Onsite.Core.Data.Classes.DownloadOrderItemSynchronizer.Quit();
        }
        #endregion

        /// <summary>
        /// Builds a new welcome form on every click and passes it to the runtime service to show as
        /// an MDI child. OverviewClick does the same for the tool strip button, which raises a
        /// plain EventArgs instead of ToolClickEventArgs.
        /// </summary>
        private void OverviewPageClick(object sender, ToolClickEventArgs e)
        {
            InspectionOrderWelcomeForm form = new InspectionOrderWelcomeForm();
            ServiceManager.Current.GetService<IRuntimeService>().ShowAsMdiChild(form);
        }

        private void DocumentManagerClick(object sender, ToolClickEventArgs e)
        {
            // CreateInstance runs before the static documentManager field is read, so the form
            // shown is the one present after that call. It is shown through the variant without
            // events.
            DocumentManagerFormObject.CreateInstance(ClosingBehaviour.Standard);
            ServiceManager.Current.GetService<IRuntimeService>().ShowAsMdiChildWithoutEvents(DocumentManagerFormObject.documentManager);
        }

        /// <summary>
        /// Each click runs the command registered under the name "DownloadOrder" with a new default
        /// argument. The name must match the one the command provider holds.
        /// </summary>
        private void DownloadClick(object sender, System.EventArgs e)
        {
            //publica o comando para executar o download do pedido de vistoria
            ServiceManager.Current.GetService<ICommandProviderService>().Execute("DownloadOrder", new DownloadOrderCommandArgument());
        }

        private void OverviewClick(object sender, System.EventArgs e)
        {
            InspectionOrderWelcomeForm form = new InspectionOrderWelcomeForm();
            ServiceManager.Current.GetService<IRuntimeService>().ShowAsMdiChild(form);
        }

        /// <summary>
        /// Same steps as DocumentManagerClick, but for the tool strip button's Click event.
        /// </summary>
        private void DocumentClick(object sender, System.EventArgs e)
        {
            DocumentManagerFormObject.CreateInstance(ClosingBehaviour.Standard);
            ServiceManager.Current.GetService<IRuntimeService>().ShowAsMdiChildWithoutEvents(DocumentManagerFormObject.documentManager);
        }
    }
}
