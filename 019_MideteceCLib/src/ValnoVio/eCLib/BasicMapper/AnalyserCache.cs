/*
 * Holds one process-wide map from Type to its AnalysedClass, reached through CreateInstance, which
 * creates the single instance on first call. Put keeps the first entry stored for a type and
 * ignores later ones. Get returns null for an unknown type, while Find reports only whether the
 * key is present. Remove and Clear drop entries, so the next analysis rebuilds them.
 */
using System;
using System.Collections.Generic;

namespace ValnoVio.eCLib.BasicMapper
{
    public class AnalyserCache
    {
        private static AnalyserCache analyserCache;
        private Dictionary<Type, AnalysedClass> analyserClasses;

        private AnalyserCache()
        {
            analyserClasses = new Dictionary<Type,AnalysedClass>();
        }
        public static AnalyserCache CreateInstance()
        {
            if (analyserCache == null)
            {
                analyserCache = new AnalyserCache();
            }
            return analyserCache;
        }

        public bool Find(Type keyType)
        {
            AnalysedClass ac;
            return analyserClasses.TryGetValue(keyType, out ac);
        }
        public AnalysedClass Get(Type keyType)
        {
            AnalysedClass ac;
            bool found = analyserClasses.TryGetValue(keyType, out ac);
            if (found)
            {
                return ac;
            }
            return null;
        }

        public void Put(Type keyType, AnalysedClass analyserClass)
        {
            AnalysedClass ac;
            bool found = analyserClasses.TryGetValue(keyType, out ac);
            // Stored entries are never replaced; an unconditional Add would throw on a duplicate
            // key.
            if (!found)
            {
                analyserClasses.Add(keyType, analyserClass);
            }
        }

        public void Remove(Type keyType)
        {

            analyserClasses.Remove(keyType);
        }

        public void Clear()
        {
            analyserClasses.Clear();
        }

    }
}
