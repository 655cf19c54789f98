/*
 * Thrown by the select executor when a supplied parameter fits no procedure parameter.
 */
using System;

namespace Midetec.eCLib.Reminder
{
    public class ParameterNotFitException : Exception
    {
        public ParameterNotFitException() { }

        public ParameterNotFitException(string message) : base(message) { }
    }
}
