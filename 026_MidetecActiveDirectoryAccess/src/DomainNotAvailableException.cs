using System;

namespace Midetec.ActiveDirectoryAccess
{
    /// <summary>
    /// Thrown when an operation needs a domain and none is set.
    /// </summary>
    public class DomainNotAvailableException : Exception
    {
        public DomainNotAvailableException(string message)
            : base(message)
        {
        }
    }
}
