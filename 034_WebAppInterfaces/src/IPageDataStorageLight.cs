/*
 * Reduced page-store view: only the counter and the record key as string and Guid.
 */
using System;

namespace WebApp.Interfaces
{
    public interface IPageDataStorageLight
    {
        int Counter { get; }
        string PK { get; set; }
        Guid PKGuid { get; set; }
    }
}
