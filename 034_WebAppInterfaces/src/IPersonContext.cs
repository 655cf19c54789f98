/*
 * Read-only person context: an index plus the person key as string and as Guid.
 */
using System;
namespace WebApp.Interfaces
{
    public interface IPersonContext
    {
        int PersonContextIndex { get; }
        string PK_Person { get; }
        Guid PK_PersonUI { get; }
    }
}
