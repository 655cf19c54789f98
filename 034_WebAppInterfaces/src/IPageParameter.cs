/*
 * Read-only page parameter: a Guid key, an opener string and a data-access object key.
 */
using System;

namespace WebApp.Interfaces
{
    public interface IPageParameter
    {
        Guid Key { get; }
        string Opener { get; }
        Guid DataAccessObjektKey { get; }
    }
}
