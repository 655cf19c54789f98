/*
 * Caches system settings, module settings and per-object attribute visibility read through the
 * data loader. System and module settings live in static fields, so the first load on any instance
 * serves every instance for the application's lifetime, while loc objects are cached per instance.
 * Each cache fills lazily on first access; the static ones are filled under a shared lock, and the
 * lookups after the lock read the dictionaries without it. Setting lookups try the exact name
 * first, then its normalized safe name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Midetec.ProzedurAdapter.DataLoader;

namespace Midetec.ProzedurAdapter.Settings
{
    public class ProzedurAdapterSettingsProviderBase : IProzedurAdapterSettingsProvider
    {
        //static = App-Lifetime
        private static readonly object lockObj = new object();
        private static Dictionary<String, String> systemSettings = null;
        /// <summary>
        /// Keys are names passed through getSafeName; filled together with systemSettings in
        /// LoadSettings.
        /// </summary>
        private static Dictionary<String, String> systemSettingsSafeName = null;
        //static = App-Lifetime
        private static Dictionary<Guid, String> moduleSettings;

        private Midetec.ProzedurAdapter.DataLoader.IProzedurAdapterDataLoader loader;
        private Dictionary<String, LocObject> locObjects = new Dictionary<String, LocObject>();

        public Dictionary<String, LocObject> LocObjects
        {
            get { return locObjects; }
        }

        public ProzedurAdapterSettingsProviderBase(Midetec.ProzedurAdapter.DataLoader.IProzedurAdapterDataLoader loader)
        {
            this.loader = loader;
        }

        #region IProzedurAdapterSettingsProvider Members

        public virtual bool HasSysSetting(string key)
        {
            lock (lockObj)
            {
                if (systemSettings == null) LoadSettings();
            }
            // A key that misses exactly can still match via its safe form, e.g. "Mail.Server Host"
            // becomes "mail_server_host".
            return systemSettings.ContainsKey(key) || systemSettingsSafeName.ContainsKey(getSafeName(key));
        }

        public virtual string GetSysSetting(string key)
        {
            lock (lockObj)
            {
                if (systemSettings == null) LoadSettings();
            }
            // Neither form found yields String.Empty, not null, so callers cannot tell a missing
            // setting from an empty value here.
            if (systemSettings.ContainsKey(key)) return systemSettings[key];
            else
            {
                key = getSafeName(key);
                if (systemSettingsSafeName.ContainsKey(key)) return systemSettingsSafeName[key];
                else return String.Empty;
            }
        }



        public virtual bool GetAttributeVisible(string objekt, string attribut)
        {

            // Each object is fetched from the loader only once per instance; later calls hit
            // locObjects.
            if (!locObjects.ContainsKey(objekt)) LoadLoc(objekt);
            if (locObjects.ContainsKey(objekt))
            {
                LocObject obj = locObjects[objekt];
                if (obj.Attributes.ContainsKey(attribut))
                {
                    return obj.Attributes[attribut].Visible;
                }
            }
            // Unknown objects or attributes count as visible.
            return true;

        }

        public bool GetSysSettingModuleSet(object name)
        {
            lock (lockObj)
            {
                if (moduleSettings == null) LoadModuleSettings();
            }
            // A Guid is matched against module keys; any other value is lowercased and compared
            // with the module names, which LoadModuleSettings lowercases too.
            if (name is Guid) return moduleSettings.ContainsKey((Guid)name);
            else return moduleSettings.ContainsValue( name.ToString().ToLowerInvariant());
        }
        #endregion

        private void LoadModuleSettings()
        {
            var loadedModuleSettings = new Dictionary<Guid, string>();
            DataTable dt = loader.GetModuleSettings();

            foreach (DataRow r in dt.Rows)
                loadedModuleSettings[(Guid)r["PK_Module"]] = r["Modul"].ToString().ToLowerInvariant();
            // The dictionary is published only after every row is read, so a failing row leaves
            // moduleSettings null and the next call loads again.
            moduleSettings = loadedModuleSettings;
        }

        private void LoadSettings()
        {
            var loadedSettings = new Dictionary<string, string>();
            var loadedSettingsSafeName = new Dictionary<string, string>();
            DataTable dt = loader.GetSystemSettings();

            foreach (DataRow r in dt.Rows)
            {
                string name = r["Name"].ToString();
                string safeName = getSafeName(name);
                string value = r["Wert"].ToString();

                // Duplicate names keep the first row's value; different names sharing one safe
                // name also keep the first in the safe dictionary.
                if (!loadedSettings.ContainsKey(name)) loadedSettings.Add(name, value);
                if (!loadedSettingsSafeName.ContainsKey(safeName)) loadedSettingsSafeName.Add(safeName, value);
            }
            // The safe-name dictionary is set before systemSettings because callers test only
            // systemSettings for null; in this order a non-null systemSettings means both are
            // ready.
            systemSettingsSafeName = loadedSettingsSafeName;
            systemSettings = loadedSettings;
        }


        //Zeitsparen, einmal objekt soll genügen
        private void LoadLoc(string objekt)
        {
            DataTable dt = loader.GetLocObjekt(objekt);
            var locObject = new LocObject { Name = objekt };
            // The object is registered only after all its rows are read, so a row that throws
            // leaves it unknown and the next call loads it again.
            foreach (DataRow r in dt.Rows)
            {
                var localAttr = new LocAttribute
                {
                    Name = r["Bezeichnung"].ToString(),
                    Visible = (bool)r["Visible"]
                };
                locObject.Attributes.Add(localAttr.Name, localAttr);
            }
            LocObjects.Add(objekt, locObject);
        }

        /// <summary>
        /// Dots and spaces become underscores and the result is lowercased, so lookups through this
        /// form ignore case.
        /// </summary>
        private string getSafeName(string name)
        {
            return name.Replace('.', '_').Replace(' ', '_').ToLower();
        }
    }

    public class LocObject
    {
        public LocObject()
        {
            Attributes = new Dictionary<string, LocAttribute>();
        }
        public string Name { get; set; }
        public Dictionary<string, LocAttribute> Attributes { get; private set; }
    }
    public class LocAttribute
    {
        public LocAttribute()
        {
        }
        public string Name { get; set; }
        public bool Visible { get; set; }
    }
}
