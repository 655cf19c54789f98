/*
 * Exception with an optional message; adds nothing beyond Exception.
 */
using System;

namespace Midetec.eCLib.Reminder
{
    public class TaskDetailExecutorException : Exception
    {
        public TaskDetailExecutorException() { }

        public TaskDetailExecutorException(string message) : base(message) { }
    }
}
