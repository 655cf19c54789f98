/*
 * Signals an unreachable domain with a fixed message, keeping any wrapped exception in its own
 * field that InnerException1 exposes.
 */
using System;

namespace Midetec.ActiveDirectoryAccessClient
{
    public class DomainNotreachableException : Exception
    {
        private Exception innerException = null;
        private string message = " Domain is not reachable. ";

        public Exception InnerException1
        {
            get { return innerException; }
            set { innerException = value; }
        }

        /// <summary>
        /// Overridden so every instance reports the same text, whichever constructor built it.
        /// </summary>
        public override string Message
        {
            get
            {
                return message;
            }
        }

        public DomainNotreachableException()
          : base()
        {

        }

        public DomainNotreachableException(Exception exception)
        {
            this.innerException = exception;
        }
    }
}
