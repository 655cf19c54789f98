/*
 * Result of saving a report, adding nothing to CommandResult.
 */
namespace Ecert.Onsite.Core.Commands.Reporting
{
    public class SaveReportCommandResult : CommandResult
    {
    }
}
