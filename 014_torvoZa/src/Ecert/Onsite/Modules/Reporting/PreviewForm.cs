using System;
using System.Windows.Forms;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Windows.Forms;
using Ecert.Onsite.Core.Commands.Reporting;

namespace Ecert.Onsite.Modules.Reporting
{
    /// <summary>
    /// Preview window of an opened report (shown by the reporting service as an MDI child): the
    /// report viewer; PreviewForm.Save.cs adds the button that saves the report to the order.
    /// </summary>
    public partial class PreviewForm : Form
    {
        internal CrystalReportViewer crystalReportViewer1;

        private readonly ReportDocument m_document;
        private readonly OpenReportCommandArgument m_reportArgs;

        public PreviewForm(ReportDocument document, OpenReportCommandArgument reportArgs)
        {
            m_document = document;
            m_reportArgs = reportArgs;

            crystalReportViewer1 = new CrystalReportViewer { Name = "crystalReportViewer1", Dock = DockStyle.Fill };
            Controls.Add(crystalReportViewer1);
            Name = "PreviewForm";
            Text = reportArgs.ReportStartInfo.Reportname + " - " + reportArgs.CurrentItemText;

            AddSaveButton();
        }

        partial void AddSaveButton();

        /// <summary>
        /// The inspection order the report was opened for.
        /// </summary>
        public Guid ItemID { get; set; }

        protected override void Dispose(bool disposing)
        {
            // The form owns the report document it shows.
            if (disposing)
                m_document.Dispose();
            base.Dispose(disposing);
        }
    }
}
