/*
 * Gives static access to the shared AnalyserCache and fills it on demand with Analyser results.
 */
using System;

namespace ValnoVio.eCLib.BasicMapper
{
    public static class AnalyserCacheAccessor
    {
        private static AnalyserCache analyserCache;

        static AnalyserCacheAccessor()
        {
            analyserCache = AnalyserCache.CreateInstance();

        }

        /// <summary>
        /// The first call for a type analyses it and stores the result. Every later call returns
        /// that same AnalysedClass instance until the cache entry is removed.
        /// </summary>
        public static AnalysedClass Analyse(Type type)
        {
            if (analyserCache.Find(type))
            {
                return analyserCache.Get(type);
            }
            else
            {
                Analyser analyse = new Analyser();
                AnalysedClass ac = analyse.Analyse(type);
                analyserCache.Put(type, ac);
                return ac;
            }

        }
    }
}
