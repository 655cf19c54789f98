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
            // Keys must be unique and non-null. SortedDictionary.Add throws on a duplicate key and
            // on a null key. The whole source is consumed at the first MoveNext.
            SortedDictionary<TKey, TSource> sortSource = new SortedDictionary<TKey, TSource>();
            foreach (TSource item in source)
            {
                sortSource.Add(keySelector(item), item);
            }

            foreach (TSource item in sortSource.Values)
            {
                yield return item;
            }
        }

        public static IEnumerable<TSource> Orderbydescending<TSource, TKey>(IEnumerable<TSource> source, Func<TSource, TKey> keySelector) where TKey : System.IComparable
        {
            // The comparer swaps its arguments to reverse the order, e.g. keys 1, 3, 2 yield items
            // for 3, 2, 1. The same unique-key rule applies.
            SortedDictionary<TKey, TSource> sortSource = new SortedDictionary<TKey, TSource>(Comparer<TKey>.Create((x, y) => y.CompareTo(x)));
            foreach (TSource item in source)
            {
                sortSource.Add(keySelector(item), item);
            }

            foreach (TSource item in sortSource.Values)
            {
                yield return item;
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
