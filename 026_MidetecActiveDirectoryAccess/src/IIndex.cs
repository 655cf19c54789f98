/*
 * Declares a key-to-elements lookup that can also be enumerated as one grouping per key.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Midetec.ActiveDirectoryAccess
{
    public interface IIndex<TKey, TElement> : IEnumerable<IGrouping<TKey, TElement>>
    {
        bool Contains(TKey key);
        IEnumerable<TElement> this[TKey key] { get; }
    }
}
