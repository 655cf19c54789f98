/*
 * Argument for opening a report. It bundles a ReportStartInfo, an optional progress form, and the
 * Guid and display text of the current item.
 */
using System;
using Ecert.Onsite.Core.Services.Reporting;
using System.Windows.Forms;

namespace Ecert.Onsite.Core.Commands.Reporting
{
    public class OpenReportCommandArgument : CommandArgument
    {
        /// <summary>
        /// ReportStartInfo starts as a new instance rather than null, so its members can be set
        /// right away.
        /// </summary>
        public OpenReportCommandArgument()
        {
            this.ReportStartInfo = new ReportStartInfo();
        }

        public ReportStartInfo ReportStartInfo
        {
            get;
            set;
        }

        public Form ProgressForm
        {
            get;
            set;
        }

        public Guid CurrentItem
        {
            get;
            set;
        }

        public string CurrentItemText
        {
            get;
            set;
        }
    }
}
