using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Windows.Forms;
using Ecert.Onsite.Core;
using Ecert.Onsite.Core.Commands;
using Ecert.Onsite.Core.Commands.Reporting;
using Ecert.Onsite.Core.Host;
using Ecert.Onsite.Modules.Reporting.Commands;
using eCert.Resources;

namespace Ecert.Onsite.Modules.Reporting
{
    /// <summary>
    /// Preview window of an opened report (shown by the reporting service as an MDI child): the
    /// report viewer, and a save button in the host's toolbar that stores the report as a PDF
    /// document of its inspection order (<see cref="SaveReportDocument"/>).
    /// </summary>
    public class PreviewForm : Form, IHaveMyOwnToolStripItems
    {
        internal CrystalReportViewer crystalReportViewer1;

        private readonly ReportDocument m_document;
        private readonly OpenReportCommandArgument m_reportArgs;
        private readonly ToolStripButton m_tsbSaveReport;

        public PreviewForm(ReportDocument document, OpenReportCommandArgument reportArgs)
        {
            m_document = document;
            m_reportArgs = reportArgs;

            crystalReportViewer1 = new CrystalReportViewer { Name = "crystalReportViewer1", Dock = DockStyle.Fill };
            Controls.Add(crystalReportViewer1);
            Name = "PreviewForm";
            Text = reportArgs.ReportStartInfo.Reportname + " - " + reportArgs.CurrentItemText;

            m_tsbSaveReport = new ToolStripButton(ResourceManager.GetImage(ResourceRepository.Common, StandardImage.Save, ImageSize.Medium))
                              {
                                  Name = "tsbSaveReport",
                                  ToolTipText = "Save report to the order's documents"
                              };
            m_tsbSaveReport.Click += SaveReportClick;
        }

        /// <summary>
        /// The inspection order the report was opened for.
        /// </summary>
        public Guid ItemID { get; set; }

        public IEnumerable<ToolStripItem> FormToolStripItems
        {
            get { return new ToolStripItem[] { m_tsbSaveReport }; }
        }

        private void SaveReportClick(object sender, EventArgs e)
        {
        }

        protected override void Dispose(bool disposing)
        {
            // The form owns the report document it shows.
            if (disposing)
                m_document.Dispose();
            base.Dispose(disposing);
        }
    }
}
