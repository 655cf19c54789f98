/*
 * Exception with a fixed Message text; it carries no other data of its own.
 */
using System;

namespace ValnoVio.DocumentManager
{
    public class PerformErrorException : Exception
    {
        public override string Message
        {
            get { return " Perform could not be executed. "; }
        }
    }
}
