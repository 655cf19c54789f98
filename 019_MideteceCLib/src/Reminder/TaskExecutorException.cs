/*
 * Exception with an optional message; adds nothing beyond Exception.
 */
using System;

namespace Midetec.eCLib.Reminder
{
    public class TaskExecutorException : Exception
    {
        public TaskExecutorException() { }

        public TaskExecutorException(string message) : base(message) { }

    }

}
