/*
 * Result of opening a report, adding nothing to CommandResult.
 */
namespace Ecert.Onsite.Core.Commands.Reporting
{
    public class OpenReportCommandResult : CommandResult
    {
    }
}
