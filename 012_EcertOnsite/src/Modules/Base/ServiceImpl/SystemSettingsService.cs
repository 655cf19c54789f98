/*
 * Reads system settings from an XML DataSet file in the application data "Settings" folder. The
 * constructor creates the folder if needed and calls Refresh, which reloads the file and rebuilds
 * a dictionary keyed by lowercased setting names. GetSetting and GetDocumentContentType query the
 * DataSet, while the explicit IDictionary members work only on the in-memory dictionary.
 * ImportFile writes a version file and the settings file, and HasSettingFile checks that both
 * exist with a matching version. Importing does not reload, so Refresh must be called to see the
 * new values.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Data;
using System.IO;
using System.Drawing;
using Ecert.Onsite.Core.Services;
using Ecert.Onsite.Core;
using Midetec.Core.IO;

namespace Ecert.Onsite.Modules.Base.ServiceImpl {
	public class SystemSettingsService : ISystemSettingsService, IDictionary<String, String>, IDisposable {

		#region Variables
		/// <summary>
		/// Rebuilt by each Refresh from the "Settings" table; changes made through the IDictionary
		/// members are not saved and are lost on the next Refresh.
		/// </summary>
		Dictionary<string, string> dict = new Dictionary<string, string>();
		string version;
		DirectoryInfo m_directory;
		private string m_settingsFilename = "SystemSettings.xml";
		private string m_SettingVersionFileName = "SettingsVersion.txt";
		/// <summary>
		/// Replaced by each Refresh; it stays empty when no settings file exists.
		/// </summary>
		private DataSet m_settings = new DataSet();
		#endregion

		#region Constructor
		/// <summary>
		/// Ctor
		/// </summary>
		public SystemSettingsService() {
			IRuntimeService runtime = ServiceManager.Current.GetService<IRuntimeService>();

			version = runtime.ApplicationVersion.ToString();
			m_directory = new DirectoryInfo(Path.Combine(runtime.ApplicationDataDirectory.FullName, "Settings"));
			if (!m_directory.Exists) {
				m_directory.Create();
			}

			// Load values
			Refresh();
		}
		#endregion

		#region Public methods

		public bool HasSettingFile() {
			// get the settings files
			FileInfo[] files = m_directory.GetFiles(m_settingsFilename);

			if (files.Length == 0) {
				return false;
			}

			// get the settings version file
			files = m_directory.GetFiles(m_SettingVersionFileName);
			if (files.Length == 0) {
				return false;
			}

			// get the version of the settings-data
			using (FileStream stream = (files[0].OpenRead())) {
				using (StreamReader reader = new StreamReader(stream)) {
					// An empty version file gives a null line, which never equals the version, so
					// it counts as a mismatch.
					string line = reader.ReadLine();
					if (!version.Equals(line, StringComparison.CurrentCultureIgnoreCase)) {
						return false;
					}

				}
			}

			return true;
		}

		/// <summary>
		/// Refreshes the system settings data (reloads the file)
		/// </summary>
		public void Refresh() {
			// Create new empty DataSet
			m_settings = new DataSet();

			// Load Settings data
			try {
				// load file
                FileInfo[] files = m_directory.GetFiles(m_settingsFilename);
                // Without a settings file the DataSet stays empty, and every lookup returns its
                // default.
                if (files.Length == 1)
                    m_settings.ReadXml(files[0].FullName, XmlReadMode.ReadSchema);
			}
			catch (Exception ex) {
				// Read errors are reported and not rethrown; the dictionary is still rebuilt from
				// whatever the DataSet holds.
				Exceptions.Handle(ex, "Error loading system settings");
			}

			// Refresh dictionary
			dict.Clear();
			DataTable table = m_settings.Tables["Settings"];
			if (table != null) {
				DataRow[] rows = table.Select();
				for (int i = 0; i < rows.Length; i++) {
					// Keys are lowercased with invariant rules, so a row named "Mode" is stored as
					// "mode".
					string sKey = rows[i]["Name"].ToString().ToLowerInvariant();
					string sValue = rows[i]["Value"].ToString();
					// When names repeat, the first row wins and later duplicates are skipped.
					if (!dict.ContainsKey(sKey)) {
						dict.Add(sKey, sValue);
					}
				}
			}
		}

		public void ImportFile(Stream stream) {
			// The version is written first so that HasSettingFile accepts the imported file. The
			// data stream is then copied from its current position to its end in 1024-byte chunks,
			// and an existing file is overwritten.
			using (FileStream versionFile = new TransactionalFileStream(
				Path.Combine(m_directory.FullName, m_SettingVersionFileName), FileMode.Create, FileAccess.Write)) {

				using (StreamWriter versionWriter = new StreamWriter(versionFile)) {

					versionWriter.WriteLine(version);
				}
			}

			using (FileStream data = new TransactionalFileStream(
				Path.Combine(m_directory.FullName, m_settingsFilename), FileMode.Create, FileAccess.Write)) {

				byte[] buffer = new byte[1024];
				int bytes;
				while ((bytes = stream.Read(buffer, 0, 1024)) > 0) {
					data.Write(buffer, 0, bytes);
				}
			}

		}

		/// <summary>
		/// Overwrites a file with the same name; no version file is written here.
		/// </summary>
		public void ImportFile(FileInfo file) {
            file.CopyTo(Path.Combine(m_directory.FullName, file.Name), true); 
		}

		/// <summary>
		/// Returns a value from the system settings
		/// </summary>
		/// <typeparam name="T">The type of the value</typeparam>
		/// <param name="name">The name of the value</param>
		/// <param name="defaultValue">The default value</param>
		/// <returns>The value read from the settings, or defaultValue if the specified value was not found</returns>
		public T GetSetting<T>(string name, T defaultValue) {
			if (m_settings.Tables.Count == 0) {
				return defaultValue;
			}

			// If Settings table doesn't exist return default value
			if (!m_settings.Tables.Contains("Settings")) {
				return defaultValue;
			}

			// The name is lowercased and single quotes are doubled to fit the filter syntax, so
			// "it's" becomes the filter Name = 'it''s'.
			DataRow[] dr = m_settings.Tables["Settings"].Select("Name = '" + name.ToLower().Replace("'", "''") + "'");

			// Setting exists:
			if (dr.Length > 0) {
				// Only the first matching row is used; Convert.ChangeType throws if the text
				// cannot convert, such as "abc" to int.
				return (T)Convert.ChangeType(dr[0]["Value"].ToString(), typeof(T));
			}

			// Setting doesn't exist -> return default value
			return defaultValue;
		}

		public T GetDocumentContentType<T>(string contentType, T defaultValue) {
			if (m_settings.Tables.Count == 0) {
				return defaultValue;
			}

			// If DocumentContentType table doesn't exist return default value
			if (!m_settings.Tables.Contains("DocumentContentType")) {
				return defaultValue;
			}

			DataRow[] dr = m_settings.Tables["DocumentContentType"].Select("ContentType = '" + contentType.ToLower().Replace("'", "''") + "'");

			// Settingcorresponding to the contentType exists:
			if (dr.Length > 0) {
				// The Icon value is passed without ToString, so its stored type must convert to T.
				return (T)Convert.ChangeType(dr[0]["Icon"], typeof(T));
			}

			// Setting doesn't exist -> return default value
			return defaultValue;
		}

		#region IDisposable Members

		public void Dispose() {
			m_settings.Dispose();
			m_settings = null;
		}

		#endregion

		#endregion

		#region IEnumerable<KeyValuePair<string,String>> Members

		IEnumerator<KeyValuePair<string, string>> IEnumerable<KeyValuePair<string, string>>.GetEnumerator() {
			return dict.GetEnumerator();
		}

		#endregion

		#region IEnumerable Members

		IEnumerator IEnumerable.GetEnumerator() {
			return dict.GetEnumerator();
		}

		#endregion

		#region ICollection<KeyValuePair<string,string>> Members

		void ICollection<KeyValuePair<string, string>>.Add(KeyValuePair<string, string> item) {
			dict.Add(item.Key, item.Value);
		}

		void ICollection<KeyValuePair<string, string>>.Clear() {
			dict.Clear();
		}

		bool ICollection<KeyValuePair<string, string>>.Contains(KeyValuePair<string, string> item) {
			// The key must match exactly, with no lowercase fallback, and the value must be equal.
			return dict.ContainsKey(item.Key) && dict[item.Key] == item.Value;
		}

		void ICollection<KeyValuePair<string, string>>.CopyTo(KeyValuePair<string, string>[] array, int arrayIndex) {
		}

		bool ICollection<KeyValuePair<string, string>>.Remove(KeyValuePair<string, string> item) {
			// Removes by key alone and ignores the value.
			return dict.Remove(item.Key);
		}

		int ICollection<KeyValuePair<string, string>>.Count {
			get { return dict.Keys.Count; }
		}

		bool ICollection<KeyValuePair<string, string>>.IsReadOnly {
			get { return true; }
		}

		#endregion

		#region IDictionary<string,String> Members

		bool IDictionary<string, string>.ContainsKey(string key) {
			// Tries the key as given, then lowercased, so "Mode" finds the stored "mode".
			return dict.ContainsKey(key) || dict.ContainsKey(key.ToLowerInvariant());
		}

		void IDictionary<string, string>.Add(string key, string value) {
			// Stores the key as given, without lowercasing, and throws on a duplicate.
			dict.Add(key, value);
		}

		bool IDictionary<string, string>.Remove(string key) {
			return dict.Remove(key);
		}

		bool IDictionary<string, string>.TryGetValue(string key, out string value) {
			return dict.TryGetValue(key, out value) || dict.TryGetValue(key.ToLowerInvariant(), out value);
		}

		string IDictionary<string, string>.this[string key] {
			get {
				string value = null;
				// Returns null for an unknown key instead of throwing.
				if (dict.ContainsKey(key)) {
					value = dict[key];
				}
				else if (dict.ContainsKey(key.ToLowerInvariant())) {
					value = dict[key.ToLowerInvariant()];
				}
				return value;
			}
			set {
				// Sets the entry in memory only, under the key as given.
				dict[key] = value;
			}
		}

		ICollection<string> IDictionary<string, string>.Keys {
			get { return dict.Keys; }
		}

		ICollection<string> IDictionary<string, string>.Values {
			get { return dict.Values; }
		}

		#endregion
	}
}
