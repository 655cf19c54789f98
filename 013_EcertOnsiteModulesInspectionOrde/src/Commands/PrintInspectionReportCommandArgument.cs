/*
 * Extends the report-opening argument with the inspection order storage items that both print
 * commands iterate.
 */
using Ecert.Onsite.Core.Commands.Reporting;

namespace Ecert.Onsite.Modules.InspectionOrder.Commands
{
    public class PrintInspectionReportCommandArgument : OpenReportCommandArgument
    {
        public PrintInspectionReportCommandArgument(InspectionOrderStorageItem[] items)
        {
            Items = items; 
        }

        public InspectionOrderStorageItem[] Items { get; set; }
    }
}
