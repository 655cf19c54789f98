/*
 * Keeps named user settings in an in-memory dictionary keyed by name and stores them with
 * BinaryFormatter in one file in a "Settings" folder under the runtime service's application data
 * directory. The constructor creates that folder if needed and loads the file through Refresh, so
 * settings can be read as soon as the service exists. GetSetting, SetSetting and Clear work on the
 * dictionary only. Nothing reaches disk until Save is called, and Save does nothing while
 * SaveSettingsOnClose is false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Reflection;
using Ecert.Onsite.Core;
using Ecert.Onsite.Core.Services;
using Midetec.Core.IO;

namespace Ecert.Onsite.Modules.Base.ServiceImpl
{
    public class UserSettingsService : IUserSettingsService, IDisposable
    {
        private DirectoryInfo m_directory;
        private string m_settingsFilename = "UserSettings.xml";
        private SettingsHolder m_settingsHolder = new SettingsHolder();

        public UserSettingsService()
        {
            // Saving is on by default; setting this to false makes Save return without writing.
            this.SaveSettingsOnClose = true;

            // IRuntimeService must already be registered with ServiceManager, because the folder
            // path is built from its application data directory.
            IRuntimeService runtime = ServiceManager.Current.GetService<IRuntimeService>();
            m_directory = new DirectoryInfo(Path.Combine(runtime.ApplicationDataDirectory.FullName, "Settings"));
            if (!m_directory.Exists) m_directory.Create();

            this.Refresh();
        }

        #region IUserSettingsService members

        public bool SaveSettingsOnClose { get; set; }

        /// <summary>
        /// Names are key prefixes. With no include prefixes every key is a candidate, and exclude
        /// prefixes win over includes. Example: include {"Grid."} and exclude {"Grid.Layout"}
        /// removes "Grid.Width" but keeps "Grid.LayoutMain". Null or empty for both removes every
        /// setting.
        /// </summary>
        public void Clear(string[] includeNames = null, string[] excludeNames = null)
        {
            List<String> includeNameList = new List<string>();
            if (includeNames != null) includeNameList.AddRange(includeNames);
            List<String> excludeNameList = new List<string>();
            if (excludeNames != null) excludeNameList.AddRange(excludeNames);

            IEnumerable<string> keysToRemove = null;
            // ToArray takes a copy of the keys, so the removal loop never changes the dictionary
            // while the dictionary is being enumerated.
            if (includeNameList.Any()) keysToRemove = m_settingsHolder.Settings.Keys.Where(k => includeNameList.Any(i => k.StartsWith(i))).ToArray();
            else keysToRemove = m_settingsHolder.Settings.Keys.ToArray();
            if (excludeNameList.Any()) keysToRemove = keysToRemove.Where(k => !excludeNameList.Any(e => k.StartsWith(e))).ToArray();
            foreach (var key in keysToRemove) m_settingsHolder.Settings.Remove(key);
        }

        public void Save()
        {
            if (!this.SaveSettingsOnClose) return;

            // Stamps the entry assembly's current version into the holder, so the file records
            // which version last saved it.
            m_settingsHolder.AppVersion = Assembly.GetEntryAssembly().GetName().Version;

            Setting[] settings = new Setting[m_settingsHolder.Settings.Count];
            m_settingsHolder.Settings.Values.CopyTo(settings, 0);

            try
            {
                string filepath = Path.Combine(m_directory.FullName, m_settingsFilename);

                BinaryFormatter bf = new BinaryFormatter();
                using (FileStream stream = new TransactionalFileStream(filepath, FileMode.OpenOrCreate, FileAccess.Write))
                {
                    bf.Serialize(stream, m_settingsHolder);
                }
            }
            catch (Exception ex)
            {
                // Errors go to the shared exception handler and are not thrown back to the caller.
                Ecert.Onsite.Core.Exceptions.Handle(ex, "Error saving user settings");
            }
        }

        public void Refresh()
        {
            try
            {
                // The settings are cleared first. If the file is missing, empty or fails to load,
                // the service ends with no settings, and the empty catch hides any exception.
                m_settingsHolder.Settings.Clear();

                FileInfo[] files = m_directory.GetFiles(m_settingsFilename);
                // Matching the exact file name yields at most one file. A zero-length file counts
                // as having no settings.
                if (files.Length == 1 && files[0].Length > 0)
                {
                    BinaryFormatter bf = new BinaryFormatter();
                    using (FileStream stream = new TransactionalFileStream(files[0].FullName, FileMode.Open, FileAccess.Read))
                    {
                        SettingsHolder settingsHolder = (SettingsHolder)bf.Deserialize(stream);
                        foreach (var setting in settingsHolder.Settings.Values)
                        {
                            // Entries are keyed again by each Setting's own Name. A duplicate name
                            // makes Add throw, and the catch leaves only the settings added before
                            // it.
                            m_settingsHolder.Settings.Add(setting.Name, setting);
                        }
                    }
                }
            }
            catch (Exception)
            { }
        }

        public T GetSetting<T>(string name, T defaultValue)
        {
            if (!m_settingsHolder.Settings.ContainsKey(name)) return defaultValue;
            // The name must hold a value of type T, or the cast throws. The default is returned
            // only when the name is absent.
            return (T)m_settingsHolder.Settings[name].Value;
        }

        public void SetSetting<T>(string name, T value)
        {
            // An existing Setting object is updated in place instead of being replaced.
            if (m_settingsHolder.Settings.ContainsKey(name)) m_settingsHolder.Settings[name].Value = value;
            else m_settingsHolder.Settings.Add(name, new Setting(name, value));
        }

        public void Dispose()
        {
        }

        #endregion
    }

    [Serializable]
    public class SettingsHolder
    {
        public SettingsHolder()
        {
            this.Settings = new Dictionary<string, Setting>();
            // This version is set again by Save before each write.
            this.AppVersion = Assembly.GetEntryAssembly().GetName().Version;
        }

        public Version AppVersion { get; set; }
        public Dictionary<string, Setting> Settings { get; set; }
    }
}
