/*
 * Does the same dispatch as the plain print command but with the "PRINTONLINE" context. The
 * runtime's active document receives the context only when it implements IContextualCommandTarget
 * and AcceptsContext returns true for it.
 */
namespace Ecert.Onsite.Modules.Reporting.Commands
{
    using Ecert.Onsite.Core.Commands;
    using Ecert.Onsite.Core.Services;

    public class PrintOnlineCommand : ContextualCommand
    {
        #region Constructors and Destructors

        public PrintOnlineCommand()
        {
            this.Context = new CommandContext("PRINTONLINE");
        }

        #endregion

        #region Public Methods

        public override CommandResult Execute(CommandArgument args)
        {
            IRuntimeService runtimeService = ServiceManager.Current.GetService<IRuntimeService>();

            // The is-check also fails for a null document, so a missing active document just
            // returns without doing anything.
            if (runtimeService.ActiveDocument != null && runtimeService.ActiveDocument is IContextualCommandTarget)
            {
                IContextualCommandTarget contextualCommandTarget = (IContextualCommandTarget)runtimeService.ActiveDocument;

                if (contextualCommandTarget.AcceptsContext(this.Context))
                {
                    contextualCommandTarget.ExecuteContext(this.Context);
                }
            }

            // Callers get null rather than a CommandResult, and ArgumentType and ResultType are
            // null as well.
            return null;
        }

        #endregion

        #region Public Properties

        public override System.Type ArgumentType
        {
            get { return null; }
        }



        public override System.Type ResultType
        {
            get { return null; }
        }



        #endregion
    }
}
