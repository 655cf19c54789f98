/*
 * Keeps adapter lookups in three Ticket slots. Two slots hold nested integer-keyed dictionaries,
 * one with module and one without, and are stored and fetched whole. The third holds a name-keyed
 * dictionary of ad-hoc adapters that is edited entry by entry. The getters use "as", so a missing
 * or differently typed slot comes back as null.
 */
using System.Collections.Generic;
using Midetec.ProzedurAdapter;
using Midetec.ProzedurAdapter.Cache;

namespace BusinessLayerBase.PA
{
    public class ProzedurAdapterCache : BusinessBaseObject, IProzedurAdapterCache
    {
        public void Clear()
        {
            Ticket["__adapterMitModul"] = null;
            Ticket["__adapterOhneModul"] = null;
            Ticket["__adapterAdhoc"] = null;
        }

        public Dictionary<int, Dictionary<int, Dictionary<int, IDataAccessProzedurAdapter>>> GetAdapterOhneModul()
        {
            return Ticket["__adapterOhneModul"] as Dictionary<int, Dictionary<int, Dictionary<int, IDataAccessProzedurAdapter>>>;
        }

        public void SetAdapterOhneModul(Dictionary<int, Dictionary<int, Dictionary<int, IDataAccessProzedurAdapter>>> value)
        {
            Ticket["__adapterOhneModul"] = value;
        }

        public Dictionary<int, Dictionary<int, Dictionary<int, IDataAccessProzedurAdapter>>> GetAdapterMitModul()
        {
            return Ticket["__adapterMitModul"] as Dictionary<int, Dictionary<int, Dictionary<int, IDataAccessProzedurAdapter>>>;
        }

        public void SetAdapterMitModul(Dictionary<int, Dictionary<int, Dictionary<int, IDataAccessProzedurAdapter>>> value)
        {
            Ticket["__adapterMitModul"] = value;
        }

        /// <summary>
        /// Returns null when no ad-hoc dictionary exists yet or the name is absent. A null name
        /// makes ContainsKey throw ArgumentNullException.
        /// </summary>
        public IDataAccessProzedurAdapter GetAdhocAdapter(string name)
        {
            var dict = Ticket["__adapterAdhoc"] as Dictionary<string, IDataAccessProzedurAdapter>;

            if (dict != null)
            {
                if (dict.ContainsKey(name))
                    return dict[name];
            }

            return null;
        }

        public void SetAdhocAdapter(string name, IDataAccessProzedurAdapter value)
        {
            var dict = Ticket["__adapterAdhoc"] as Dictionary<string, IDataAccessProzedurAdapter>;
            if (dict == null)
                dict = new Dictionary<string, IDataAccessProzedurAdapter>();

            // Remove followed by Add replaces an existing entry instead of throwing on a duplicate
            // name. The dictionary is written back to Ticket so that a newly created one is
            // stored.
            dict.Remove(name);
            dict.Add(name, value);

            Ticket["__adapterAdhoc"] = dict;
        }
    }
}
