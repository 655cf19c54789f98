/*
 * Caches system settings and the module table from the database, loading both at most once per
 * instance on the first read that needs them. Settings live in two dictionaries. One holds the
 * names as stored plus any values added at runtime; the other holds the database values under a
 * normalized name, with dots and spaces turned into underscores and the whole name lowercased. The
 * indexer tries the exact name first, then the normalized one, and falls back to an empty string.
 * Writes, removals, Count and copies touch only the first dictionary, so database values stay
 * reachable under their normalized names even after Remove or Clear.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using IDataAccessLayerBase;

namespace BusinessLayerBase
{
    /// <summary>
    /// Objekt für DB-Verlesung mit Caching.
    /// </summary>
    public class SystemEinstellungen : BusinessBaseObject, ISystemEinstellungen, IDictionary<string, string>
    {
        /// <summary>
        /// Static, so all instances share one lock while each keeps its own isLoaded flag and
        /// caches.
        /// </summary>
        private static readonly object lockMonitor = new object();
        private bool isLoaded;
        /// <summary>
        /// Settings under their original database names, plus values set through Add or the
        /// indexer.
        /// </summary>
        private Dictionary<string, string> dict;
        /// <summary>
        /// Database settings keyed by getSafeName; not changed after loading.
        /// </summary>
        private Dictionary<string, string> dictDB;
        /// <summary>
        /// Maps each module primary key to its lowercase module name; filled by loadAll.
        /// </summary>
        private Dictionary<Guid, string> module;
        
        public SystemEinstellungen()
            :base()
        {
            dict = new Dictionary<string, string>();
            dictDB = new Dictionary<string, string>();
            module = new Dictionary<Guid, string>();
            isLoaded = false;
        }

        /// <summary>
        /// Sicherstellen, dass keine Mikrozugriffe in der DB erfolgen.
        /// </summary>
        private void loadAll()
        {
            lock (lockMonitor)
            {
                // Checked again inside the lock, so concurrent callers load only once per
                // instance.
                if (!isLoaded)
                {
                    using (var allValues = getDataAccessObject(BusinessBaseObject.DALName.eCert, "LoadAlleEinstellungenZuModul").GetDaten())
                    foreach (var row in allValues.Select())
                    {
                        var key = row["Name"].ToString();
                        var safeKey = getSafeName(key);
                        var value = row["Wert"].ToString();
                        // With duplicate names, the first row wins in both dictionaries.
                        if(!dict.ContainsKey(key))
                            dict.Add(key, value);
                        if(!dictDB.ContainsKey(safeKey))
                            dictDB.Add(safeKey, value);
                    }
                    using (var modules = getDataAccessObject(BusinessBaseObject.DALName.eCert, "LoadedModule").GetDaten())
                    foreach (var row in modules.Select())
                    {
                        // Names are lowercased so isModulSet can compare without regard to case; a
                        // repeated module key keeps the last row.
                        module[row.Field<Guid>("PK_Module")] = row.Field<string>("Modul").ToLowerInvariant();
                    }

                    isLoaded = true;
                }
            }
        }

        /// <summary>
        /// Entspricht der Norm, die der Trigger für die DB verwendet.
        /// Wenn runtime am Server gesetzte ENV genutzt werden, dann spiegelt sich der Aufruf nicht in der DB wieder.
        /// </summary>
        /// <param name="name">Name der ENV-Variable</param>
        /// <returns>konvertierter Name</returns>
        public static string getSafeName(string name)
        {
            // e.g. "Mail.Server Host" becomes "mail_server_host".
            return name.Replace('.', '_').Replace(' ', '_').ToLower();
        }

        /// <summary>
        /// Prüfung, ob Modul-Tabelle die Entität kennt. Jedes Projekt bestimmt diese.
        /// Modulnamen sind immer klein in der Ausprägung.
        /// </summary>
        public bool isModulSet(string modul)
        {
            // Holds the module lock while loadAll takes lockMonitor, so the module lock is
            // acquired first on this path.
            lock (module)
            {
                if (!isLoaded)
                    loadAll();
                // The name is lowercased before matching because stored module names are
                // lowercase; null or blank names are never found.
                if (!string.IsNullOrWhiteSpace(modul))
                    if(module.ContainsValue(modul.ToLowerInvariant()))
                        return true;
                return false;
            }
        }

        /// <summary>
        /// Prüfung, ob Modul-Tabelle die Entität kennt. Jedes Projekt bestimmt diese.
        /// </summary>
        public bool isModulSet(Guid pk_Modul)
        {
            lock (module)
            {
                if (!isLoaded)
                    loadAll();
                return module.ContainsKey(pk_Modul);
            }
        }

        public IEnumerable<KeyValuePair<Guid, string>> getAllModules()
        {
            lock (module)
            {
                if (!isLoaded)
                    loadAll();
                return module;
            }
        }

        /// <summary>
        /// <see cref="SetSystemAttribut"/>
        /// Ausnahme: keine GUI Aktualisierung
        /// </summary>
        public new void Add(string key, string value)
        {
            lock (lockMonitor)
            {
                // Overwrites an existing value instead of throwing as Dictionary.Add would, and
                // does not trigger a load.
                if (dict.ContainsKey(key))
                    dict[key] = value;
                else
                    dict.Add(key, value);
            }
        }

        public bool ContainsKey(string key)
        {
            lock (lockMonitor)
            {
                if (!isLoaded)
                    loadAll();
            // The key is looked up unconverted in the normalized dictionary, so it matches there
            // only if it is already in safe form.
            return dict.ContainsKey(key) ||
                dictDB.ContainsKey(key);
            }
        }

        public ICollection<string> Keys
        {
            get { throw new NotSupportedException(); }
        }

        public bool Remove(string key)
        {
            lock (lockMonitor)
            {
                // Removes only the original-name entry; a value under the normalized name still
                // answers the indexer.
                return dict.Remove(key);
            }
        }

        public bool TryGetValue(string key, out string value)
        {
            lock (lockMonitor)
            {
                // This reads only dict, after making sure the settings are loaded.
                if (!isLoaded)
                    loadAll();
                // Values present only under a normalized name are not found here, unlike with the
                // indexer.
                return dict.TryGetValue(key, out value);
            }
        }

        public ICollection<string> Values
        {
            get { throw new NotSupportedException(); }
        }

        /// <summary>
        /// Bei Abfrage über Indexer wird erst in der DB gesucht. Caching findet auf Abfragedauer
        /// der Anwendung statt.
        /// <see cref="SetSystemAttribut"/>
        /// Ausnahme: keine sichere Bestätigung, dass GUI aktualisiert wird
        /// </summary>
        public new string this[string key]
        {
            get
            {
                lock (lockMonitor)
                {
                    if (!isLoaded)
                        loadAll();
                    if(dict.ContainsKey(key))
                        return dict[key];
                    // e.g. "Mail.Server", if not found as given, is retried as "mail_server".
                    key = getSafeName(key);
                    if (dictDB.ContainsKey(key))
                        return dictDB[key];
                    // Missing settings read as an empty string rather than throwing.
                    return string.Empty;
                }
            }
            set
            {
                lock (lockMonitor)
                {
                    // The lock is re-entrant, so Add can take lockMonitor again on the same
                    // thread.
                    Add(key, value);
                }
            }
        }

        public void Add(KeyValuePair<string, string> item)
        {
            lock (lockMonitor)
            {
                Add(item.Key, item.Value);
            }
        }

        public void Clear()
        {
            lock (lockMonitor)
            {
                dict.Clear();
            }
        }

        public bool Contains(KeyValuePair<string, string> item)
        {
            lock (lockMonitor)
            {
                return dict.ContainsKey(item.Key) && dict[item.Key] == item.Value;
            }
        }

        public void CopyTo(KeyValuePair<string, string>[] array, int arrayIndex)
        {
            lock (lockMonitor)
            {
                if (!isLoaded)
                    loadAll();
                int i = arrayIndex;
                foreach (var key in dict.Keys)
                {
                    // Copying stops at the end of the array instead of throwing when the array is
                    // too short.
                    if (i >= array.Length)
                        break;
                    array[i] = new KeyValuePair<string, string>(key, dict[key]);
                    i++;
                }
            }
        }

        public int Count
        {
            get 
            {
                lock (lockMonitor)
                {
                    // Counts only the original-name dictionary and does not trigger a load.
                    return dict.Count;
                }
            }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public bool Remove(KeyValuePair<string, string> item)
        {
            lock (lockMonitor)
            {
                return Remove(item.Key);
            }
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
        {
            throw new NotSupportedException();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// alle aus der Tabelle und andere gecache werte
        /// </summary>
        public KeyValuePair<string, string>[] getAllValues()
        {
            lock (lockMonitor)
            {
                if (!isLoaded)
                    loadAll();
                // Sized after loadAll, so the array holds every entry of the original-name
                // dictionary.
                var values = new KeyValuePair<string, string>[dict.Keys.Count];
                CopyTo(values, 0);
                return values;
            }
        }
    }
}
