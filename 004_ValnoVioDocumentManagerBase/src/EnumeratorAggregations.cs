using System;
using System.Collections.Generic;

namespace ValnoVio.DocumentManagerBase
{
    public class EnumeratorAggregations
    {
        public EnumeratorAggregations()
        {
        }

        /// <summary>
        /// netten und einfachen Versuch des Entwurfes einer C# Aggretation,
        /// also im Prinzip: eine C#-nachempfundene C IteratorAggregation
        /// </summary>
        public int Count<TSource>(IEnumerable<TSource> source)
        {
            // Always enumerates the whole source, even when it is a collection that knows its
            // count.
            int count = 0;
            foreach (TSource item in source)
            {
                ++count;
            }

            return count;
        }

        /// <summary>
        /// gibt das genannte Maximum zurück
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public TSource Max <TSource>(IEnumerable<TSource> source) where TSource: System.IComparable
        {
            // An empty source returns default(TSource), e.g. 0 for int or null for a reference
            // type, which looks the same as a real result.
            TSource maxItem = default(TSource);
            bool first = true;
            foreach (TSource item in source)
            {
                // The first flag makes the first item the seed, so default(TSource) is never
                // compared. On ties the earlier item is kept.
                if (first || item.CompareTo(maxItem) > 0)
                {
                    maxItem = item;
                    first = false;
                }
            }

            return maxItem;
        }

        public TSource Min <TSource>(IEnumerable<TSource> source) where TSource : System.IComparable
        {
            TSource minItem = default(TSource);
            bool first = true;
            foreach (TSource item in source)
            {
                // Same seeding as Max. An empty source returns default(TSource).
                if (first || item.CompareTo(minItem) < 0)
                {
                    minItem = item;
                    first = false;
                }
            }

            return minItem;
        }

        public TSource Sum<TSource>(IEnumerable<TSource> source) where TSource: ISummable<TSource>
        {
            // The first item is the seed, as in Max, so Add is never called on default(TSource).
            // An empty source returns default(TSource).
            TSource sum = default(TSource);
            bool first = true;
            foreach (TSource item in source)
            {
                sum = first ? item : sum.Add(item);
                first = false;
            }

            return sum;
        }
   }
}
