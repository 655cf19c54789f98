/*
 * Event data that carries one CommandResult. The result is fixed at construction and exposed
 * read-only through Result.
 */
using Ecert.Onsite.Core.Commands;
using System;

namespace Ecert.Onsite.Core.Services
{
    public class ExecuteEventArgs : EventArgs
    {
        private CommandResult m_result;

        public ExecuteEventArgs(CommandResult result)
        {
            m_result = result;
        }

        public CommandResult Result
        {
            get { return m_result; }
        }
    }
}
