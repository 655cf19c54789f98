using System;
using System.Collections.Generic;


namespace ValnoVio.DocumentManagerBase
{
	public class EnumeratorTools
	{
		public EnumeratorTools()
		{
		}
 
        /// <summary>
        /// A delegate type of this class, used by Where, Orderby and Orderbydescending.
        /// </summary>
        public delegate TResult Func <TSource, TResult>(TSource sourceItem);

        /// <summary>
        /// Filterkomponente, sie filtert die Objekte einer übergebenen IEnumerable (Behälter)
        /// aufgrund des übergebenen predicate.
        /// </summary>
        /// <typeparam name="TSource">type of item in the collection</typeparam>
        /// <param name="source"></param>
        /// <param name="predicate"></param>
        /// <returns></returns>
        public static IEnumerable<TSource> Where<TSource>(IEnumerable<TSource> source, Func<TSource, bool> predicate)
        {
            // Lazy: the source is enumerated and the predicate is called only as the result is
            // iterated.
            foreach (TSource item in source)
            {
                if (predicate(item))
                {
                    yield return item;
                }
            }
        }

        public static IEnumerable<TSource> Orderby<TSource, TKey>(IEnumerable<TSource> source, Func<TSource, TKey> keySelector) where TKey : System.IComparable
        {
            // Keys must be non-null; a null key throws. Items with equal keys keep their source
            // order. The whole source is consumed at the first MoveNext.
            return Sorted(source, keySelector, new SortedDictionary<TKey, List<TSource>>());
        }

        public static IEnumerable<TSource> Orderbydescending<TSource, TKey>(IEnumerable<TSource> source, Func<TSource, TKey> keySelector) where TKey : System.IComparable
        {
            // The comparer swaps its arguments to reverse the order, e.g. keys 1, 3, 2 yield items
            // for 3, 2, 1. The same non-null key rule applies.
            return Sorted(source, keySelector, new SortedDictionary<TKey, List<TSource>>(Comparer<TKey>.Create((x, y) => y.CompareTo(x))));
        }

        private static IEnumerable<TSource> Sorted<TSource, TKey>(IEnumerable<TSource> source, Func<TSource, TKey> keySelector, SortedDictionary<TKey, List<TSource>> sortSource)
        {
            foreach (TSource item in source)
            {
                TKey key = keySelector(item);
                List<TSource> group;
                if (!sortSource.TryGetValue(key, out group))
                {
                    group = new List<TSource>();
                    sortSource.Add(key, group);
                }
                group.Add(item);
            }

            foreach (List<TSource> sortedGroup in sortSource.Values)
            {
                foreach (TSource sortedItem in sortedGroup)
                {
                    yield return sortedItem;
                }
            }
        }
        
        public static bool Contains<TSource>(IEnumerable<TSource> source, TSource item)
        {
            foreach (TSource sourceItem in source)
            {
                // Calls Equals on each source element, so a null element throws
                // NullReferenceException.
                if (sourceItem.Equals(item))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
