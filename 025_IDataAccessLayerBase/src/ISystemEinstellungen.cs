/*
 * A string-to-string settings dictionary that re-declares lookup, count and indexer and adds a
 * snapshot of all pairs plus module checks by name or by Guid.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace IDataAccessLayerBase
{
    public interface ISystemEinstellungen : IDictionary<string, string>
    {
        bool ContainsKey(string key);
        int Count { get; }
        string this[string key] { get; set; }
        KeyValuePair<string, string>[] getAllValues();
        bool isModulSet(string modul);
        bool isModulSet(Guid pk_Modul);
        IEnumerable<KeyValuePair<Guid, string>> getAllModules();
    }
}
