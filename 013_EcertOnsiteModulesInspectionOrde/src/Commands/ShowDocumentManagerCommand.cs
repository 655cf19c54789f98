/*
 * Opens the document manager window as an MDI child of the main window, under the DOCUMENTMANAGER
 * command context.
 */
using System;
using Ecert.Onsite.Core.Commands;
using Ecert.Onsite.Core.Services;
using Ecert.Onsite.Document;

namespace Ecert.Onsite.Modules.InspectionOrder.Commands
{
    public class ShowDocumentManagerCommand : ContextualCommand
    {
        public ShowDocumentManagerCommand()
        {
            // The context ties this command to the document manager.
            Context = new CommandContext("DOCUMENTMANAGER");
        }

        public override CommandResult Execute(CommandArgument args)
        {
            // The instance is created with standard closing behaviour. Execute then shows it
            // through the static documentManager field.
            DocumentManagerFormObject.CreateInstance(ClosingBehaviour.Standard);
            ServiceManager.Current.GetService<IRuntimeService>().ShowAsMdiChildWithoutEvents(DocumentManagerFormObject.documentManager);
            return null;
        }

        public override Type ArgumentType
        {
            get { return null; }
        }

        public override Type ResultType
        {
            get { return null; }
        }
    }
}
