/*
 * Lookup parameter: path and key Guids plus a settable storage key string.
 */
using System;

namespace WebApp.Interfaces.LookUpParam
{
    public interface ILookUpParameter
    {
        Guid PathKey { get; }
        Guid Key { get; }
        string StorageKey { get; set; }
    }
}
