/*
 * Carries a string of context data that can be set only through the constructor or by subclasses.
 */
namespace Ecert.Onsite.Core.Commands
{
    public class CommandContext
    {
        public CommandContext(string data)
        {
            Data = data;
        }

        public virtual string Data
        {
            get;
            protected set;
        }
    }
}
