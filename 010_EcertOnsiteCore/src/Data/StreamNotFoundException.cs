/*
 * Parameterless exception type carrying no message or extra data.
 */
using System;

namespace Ecert.Onsite.Core.Data
{
    public class StreamNotFoundException : Exception
    {
        public StreamNotFoundException()
        {
        }
    }
}
