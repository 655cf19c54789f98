/*
 * Shows two document lists for one inspection order, stacked in a split view. Both lists are built
 * from the same two keys but with different settings. Data binding, settings, localization and
 * refreshes are passed on to both lists. When a document opened from the upper list has a link to
 * this order that is not yet editable during the workflow, the link is marked editable and both
 * lists redraw. The order is then saved and the shared storage is refreshed.
 */
namespace Ecert.Onsite.Modules.InspectionOrder.Documents
{
    using System;
    using System.Linq;
    using System.Windows.Forms;

    using Ecert.Onsite.Core.Data.Classes;
    using Ecert.Onsite.UI;

    public partial class DocumentsSplit : DocumentsBase
    {
        private Documents linkedDocuments;
        private Documents kzaDocuments;

        public DocumentsSplit()
        {
            this.InitializeComponent();
        }

        public DocumentsSplit(Guid pk_KonZertSammelAuftragLinked, Guid pk_PersonDocumentLinked)
        {
            this.InitializeComponent();

            // The lists share their keys and mode and differ only in the last two arguments, so
            // the panel each list lands in is set by these values.
            this.linkedDocuments = new Documents(pk_KonZertSammelAuftragLinked, pk_PersonDocumentLinked, DocumentMode.Standard, 33, 1, false);
            this.kzaDocuments = new Documents(pk_KonZertSammelAuftragLinked, pk_PersonDocumentLinked, DocumentMode.Standard, 33, 0, true);
            this.PanelLinkedDocuments.Controls.Add(this.linkedDocuments);
            this.PanelKzaDocuments.Controls.Add(this.kzaDocuments);
            this.linkedDocuments.Dock = DockStyle.Fill;
            this.kzaDocuments.Dock = DockStyle.Fill;

            // Only the upper list's open event is handled, so opening a document from the lower
            // list changes nothing here.
            this.linkedDocuments.DocumentOpen += this.LinkedDocuments_DocumentOpen;
        }

        internal override void Activate()
        {
            base.Activate();

            this.linkedDocuments.RefreshDocuments();
            this.kzaDocuments.RefreshDocuments();
        }

        private void LinkedDocuments_DocumentOpen(object sender, OpenDocumentEventArgs e)
        {
            // Looks up the opened document in the bound order by key. An unknown key, or a
            // document not linked to this order, leaves everything unchanged.
            var document = this.InspectionOrder.Documents.FirstOrDefault(d => d.ID == e.PK_Document);
            if (document != null)
            {
                var documentConnection = document.DocumentGruppe_.FirstOrDefault(dg => dg.ObjektId == this.InspectionOrder.IDKonzertSammelauftrag);
                // Once the flag is set, opening the same document again skips the save and the
                // storage refresh.
                if (documentConnection != null && !documentConnection.EditDuringWorkflow)
                {
                    documentConnection.EditDuringWorkflow = true;
                    // The lists redraw before the save, and the storage refresh runs only after
                    // the save.
                    documentConnection.Source = 0;
                    this.linkedDocuments.RefreshDocuments();
                    this.kzaDocuments.RefreshDocuments();

                    this.InspectionOrder.Save();
                    InspectionOrderStorage.Instance.Refresh();
                }
            }
        }

        internal override void DataBind(Core.Data.Classes.InspectionOrder inspectionOrder)
        {
            base.DataBind(inspectionOrder);

            this.linkedDocuments.DataBind(inspectionOrder);
            this.kzaDocuments.DataBind(inspectionOrder);
        }

        public override void RefreshSettings()
        {
            base.RefreshSettings();

            this.linkedDocuments.RefreshSettings();
            this.kzaDocuments.RefreshSettings();
        }

        public override void Localize()
        {
            base.Localize();

            this.linkedDocuments.Localize();
            this.kzaDocuments.Localize();
        }

        public void RefreshDocuments()
        {
            this.linkedDocuments.RefreshDocuments();
            this.kzaDocuments.RefreshDocuments();
        }
    }
}
