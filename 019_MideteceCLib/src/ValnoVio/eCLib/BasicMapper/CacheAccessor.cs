/*
 * Static entry point to a single Cache<Object>, created once by the static constructor and shared
 * by every caller of Add, which hands each object to Put.
 */
using System;

namespace ValnoVio.eCLib.BasicMapper
{
    public static class CacheAccessor
    {
        private static Cache<Object> cache;

        static CacheAccessor()
        {
            cache = new Cache<Object>();
        }

        public static void Add(Object objectToAdd)
        {
            cache.Put(objectToAdd);
        }
    }
}
