namespace Ecert.Onsite.UI.Commands
{
    /// <summary>
    /// Result class for the import system files command
    /// </summary>
    public class ImportSystemFilesCommandResult : Ecert.Onsite.Core.Commands.CommandResult
    {
    }
}
