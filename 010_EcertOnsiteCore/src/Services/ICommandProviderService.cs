/*
 * Service that registers commands and runs them by name. It raises a cancelable BeforeExecute
 * event and an AfterExecute event, and refreshes contextual commands on request.
 */
using System;
using System.ComponentModel;

using Ecert.Onsite.Core.Commands;

namespace Ecert.Onsite.Core.Services
{
    public interface ICommandProviderService
    {
        event CancelEventHandler BeforeExecute;
        event EventHandler<ExecuteEventArgs> AfterExecute;

        void Add(Command cmd);
        void RefreshContextualCommands();
        CommandResult Execute(string name, CommandArgument args);
    }
}
