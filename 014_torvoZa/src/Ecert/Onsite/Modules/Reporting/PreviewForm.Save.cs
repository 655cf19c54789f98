/*
 * Adds a save button to the report preview that stores the shown report with its inspection order.
 * The constructor calls AddSaveButton, which builds the button and wires its click; the host gets
 * the button through FormToolStripItems. A click builds a SaveReportDocument command from the
 * form's report document, ItemID and the report's subject, runs it with the open-report arguments,
 * and hands any exception in its result to the exception handler.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Ecert.Onsite.Core;
using Ecert.Onsite.Core.Commands;
using Ecert.Onsite.Core.Host;
using Ecert.Onsite.Modules.Reporting.Commands;
using eCert.Resources;

namespace Ecert.Onsite.Modules.Reporting
{
    /// <summary>
    /// The preview's save button, shown in the host's toolbar: stores the report as a PDF document
    /// of its inspection order (<see cref="SaveReportDocument"/>).
    /// </summary>
    public partial class PreviewForm : IHaveMyOwnToolStripItems
    {
        private ToolStripButton m_tsbSaveReport;

        partial void AddSaveButton()
        {
            m_tsbSaveReport = new ToolStripButton(ResourceManager.GetImage(ResourceRepository.Common, StandardImage.Save, ImageSize.Medium))
                              {
                                  Name = "tsbSaveReport",
                                  ToolTipText = "Save report to the order's documents"
                              };
            m_tsbSaveReport.Click += SaveReportClick;
        }

        public IEnumerable<ToolStripItem> FormToolStripItems
        {
            // A new one-item array is returned on each call.
            get { return new ToolStripItem[] { m_tsbSaveReport }; }
        }

        private void SaveReportClick(object sender, EventArgs e)
        {
            // ItemID is Guid.Empty unless whoever creates the form sets it.
            SaveReportDocument command = new SaveReportDocument(m_document)
                                         {
                                             ItemID = ItemID,
                                             Subject = m_reportArgs.ReportStartInfo.Subject
                                         };
            CommandResult result = command.Execute(m_reportArgs);
            // Only an exception carried in the result is reported. A result without one is taken
            // as success and nothing is shown.
            if (result.Exception != null)
                Exceptions.Handle(result.Exception, "Report error");
        }
    }
}
