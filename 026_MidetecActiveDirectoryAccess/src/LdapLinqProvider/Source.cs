/*
 * Declares an empty generic type Source<T> and two extension methods on it that take plain
 * delegates: Where returns nothing and Select returns null.
 */
using System;
using System.Collections.Generic;

namespace Midetec.ActiveDirectoryAccess.LdapLinqProvider
{
    public class Source<T>
    {
    }

    public static class SourceExtention
    {
        public static void Where<T>(this Source<T> source, Func<T, Boolean> predicate)
        {
        }

        public static IEnumerable<TResult> Select<T, TResult>(this Source<T> source, Func<T, TResult> predicate)
        {
            return null;
        }
    }
}
