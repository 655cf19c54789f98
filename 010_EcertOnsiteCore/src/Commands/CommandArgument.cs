/*
 * Empty abstract base from which every argument passed to Command.Execute derives.
 */
namespace Ecert.Onsite.Core.Commands
{
    public abstract class CommandArgument
  {
  }
}
