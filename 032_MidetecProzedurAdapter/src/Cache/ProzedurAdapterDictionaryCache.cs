/*
 * Keeps prozedur adapters in memory in one string-keyed dictionary: ad hoc adapters under their
 * own names, and two three-level int-keyed adapter maps under two reserved keys. Each getter
 * returns null when its key is absent, and each setter replaces any earlier entry, so a get after
 * a set returns the same object until Clear empties everything.
 */
using System.Collections.Generic;

namespace Midetec.ProzedurAdapter.Cache
{
    public class ProzedurAdapterDictionaryCache : IProzedurAdapterCache
    {
        /// <summary>
        /// Reserved keys for the two nested maps; ad hoc names share the same dictionary, so a name
        /// equal to one of these would take that map's place and make its getter's cast throw
        /// InvalidCastException.
        /// </summary>
        const string Key_AdapterOhneModul = "__adapterOhneModul";
        const string Key_AdapterMitModul = "__adapterMitModul";


        /// <summary>
        /// Values are typed object so one dictionary can hold adapters and maps alike; each getter
        /// casts back. The default comparer is ordinal and case-sensitive, so "Abc" and "abc" are
        /// separate entries.
        /// </summary>
        Dictionary<string, object> cacheObjects = new Dictionary<string, object>();

        public void Clear()
        {
            cacheObjects.Clear();
        }

        public IDataAccessProzedurAdapter GetAdhocAdapter(string name)
        {
            if (!cacheObjects.ContainsKey(name))
                return null;

            return (IDataAccessProzedurAdapter)cacheObjects[name];
        }

        public void SetAdhocAdapter(string name, IDataAccessProzedurAdapter value)
        {
            // Removing first lets Add replace an existing name instead of throwing
            // ArgumentException for a duplicate key.
            if (cacheObjects.ContainsKey(name))
                cacheObjects.Remove(name);

            cacheObjects.Add(name, value);
        }

        public Dictionary<int, Dictionary<int, Dictionary<int, IDataAccessProzedurAdapter>>> GetAdapterOhneModul()
        {
            if (!cacheObjects.ContainsKey(Key_AdapterOhneModul))
                return null;

            return (Dictionary<int, Dictionary<int, Dictionary<int, IDataAccessProzedurAdapter>>>)cacheObjects[Key_AdapterOhneModul];
        }

        public void SetAdapterOhneModul(Dictionary<int, Dictionary<int, Dictionary<int, IDataAccessProzedurAdapter>>> value)
        {
            if (cacheObjects.ContainsKey(Key_AdapterOhneModul))
                cacheObjects.Remove(Key_AdapterOhneModul);

            cacheObjects.Add(Key_AdapterOhneModul, value);
        }

        public Dictionary<int, Dictionary<int, Dictionary<int, IDataAccessProzedurAdapter>>> GetAdapterMitModul()
        {
            if (!cacheObjects.ContainsKey(Key_AdapterMitModul))
                return null;

            return (Dictionary<int, Dictionary<int, Dictionary<int, IDataAccessProzedurAdapter>>>)cacheObjects[Key_AdapterMitModul];
        }

        public void SetAdapterMitModul(Dictionary<int, Dictionary<int, Dictionary<int, IDataAccessProzedurAdapter>>> value)
        {
            if (cacheObjects.ContainsKey(Key_AdapterMitModul))
                cacheObjects.Remove(Key_AdapterMitModul);

            cacheObjects.Add(Key_AdapterMitModul, value);
        }
    }
}
