/*
 * Loads once, then caches, a map from each language (the Sprache column) to its
 * AlternativeCompareInfo value. The rows come from the data lib that eCLibBuilder creates under
 * the name "AlternativeCompareInfo". The constructor is private, so CreateInstance is the only way
 * to get the loader.
 */
using System.Collections.Concurrent;
using System.Data;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib.Allgemein
{
    public class AlternativeCompareInfoLoader
    {
        private readonly string ALTERNATIVECOMPAREINFO = "AlternativeCompareInfo";
        private readonly string SPRACHE = "Sprache";
        private static AlternativeCompareInfoLoader alternativeCompareInfoLoader;
        private ConcurrentDictionary<string, string> alternativeCompareInfoDictionary;
        public ConcurrentDictionary<string, string> AlternativeCompareInfoDictionary
        {
            get { return alternativeCompareInfoDictionary; }
        }

        private AlternativeCompareInfoLoader()
        {
            alternativeCompareInfoDictionary = new ConcurrentDictionary<string, string>();
            eCLibBuilder.eCLibBuilder builder = new eCLibBuilder.eCLibBuilder();
            IDataLib alternativeDataLib = builder.Create(ALTERNATIVECOMPAREINFO);
            // The data lib gets an empty parameter array, and its table is then read by the same
            // name it was built with.
            alternativeDataLib.GetDaten(new string[0]);
            foreach (DataRow row in alternativeDataLib.DsDaten.Tables[ALTERNATIVECOMPAREINFO].Rows)
            {
                // TryAdd keeps the first row for a language and ignores later duplicates. A null
                // Sprache value makes ConcurrentDictionary throw.
                alternativeCompareInfoDictionary.TryAdd(row.Field<string>(SPRACHE), row.Field<string>(ALTERNATIVECOMPAREINFO));
            }
        }

        public static AlternativeCompareInfoLoader CreateInstance()
        {
            // Data is read only on the first call. Later calls return the cached loader, so
            // database changes made after that are not seen.
            if (alternativeCompareInfoLoader == null)
            {
                alternativeCompareInfoLoader = new AlternativeCompareInfoLoader();
            }
            return alternativeCompareInfoLoader;
        }
    }
}
