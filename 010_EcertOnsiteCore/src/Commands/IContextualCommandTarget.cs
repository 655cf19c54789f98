/*
 * Lets an object say whether it accepts a CommandContext and act on it.
 */
namespace Ecert.Onsite.Core.Commands
{
    public interface IContextualCommandTarget
    {
        bool AcceptsContext(CommandContext context);

        void ExecuteContext(CommandContext context);
    }
}
