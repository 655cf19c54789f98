using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Configuration;
using System.IO;
using Ecert.Onsite.Core.Services;
using Ecert.Onsite.Core;
using Midetec.Core.IO;
using torvoZa.UI.Localization;

namespace Ecert.Onsite.Modules.Base.ServiceImpl {
	public class LocalizationService : ILocalizationService {

		#region Variables
		Dictionary<string, LocalizedObject> m_localizedObjects = new Dictionary<string, LocalizedObject>();
		/// <summary>
		/// Both cultures start as EN-GB until SetCultureUI or SetCultureSpellCheck is called.
		/// </summary>
		CultureInfo m_cultureUI = new CultureInfo("EN-GB");
		CultureInfo m_cultureSpellCheck = new CultureInfo("EN-GB");
		String version;
		DirectoryInfo m_directory;
		/// <summary>
		/// Null until SetCultureUI runs for the first time.
		/// </summary>
		LocalizationDataSet m_data;
		#endregion

		#region Events
		/// <summary>
		/// Event fired after the GUI culture was set
		/// </summary>
		public event EventHandler CultureChanged;
		/// <summary>
		/// Event fired after the spell-check culture was set
		/// </summary>
		public event EventHandler SpellCheckCultureChanged;
		/// <summary>
		/// Event fired when the service should be refreshed.
		/// </summary>
		public event EventHandler ServiceRefresh;
		#endregion

		#region Constructor
		/// <summary>
		/// Ctor
		/// </summary>
		public LocalizationService() {
			IRuntimeService runtime = ServiceManager.Current.GetService<IRuntimeService>();

			version = runtime.ApplicationVersion.ToString();
			// Localization and dictionary files live in a "Localization" folder under the
			// application data directory, created on first use.
			m_directory = new DirectoryInfo(Path.Combine(runtime.ApplicationDataDirectory.FullName, "Localization"));
			if (!m_directory.Exists) {
				m_directory.Create();
			}
		}
		#endregion

		#region Public properties
		public CultureInfo CurrentCultureUI {
			get { return m_cultureUI; }
		}
		public CultureInfo CurrentCultureSpellCheck {
			get { return m_cultureSpellCheck; }
		}
		public CultureInfo CurrentCultureSystem {
			// The system culture always mirrors the UI culture; SetCultureSystem changes nothing.
			get { return m_cultureUI; }
		}

		/// <summary>
		/// Holds the localization data from all loaded files
		/// </summary>
		public LocalizationDataSet Data {
			get { return m_data; }
		}
		#endregion

		#region Public methods
		/// <summary>
		/// True only when at least one language file exists and the version file's first line
		/// matches the running application version, ignoring case.
		/// </summary>
		public bool HasLocalizationFile() {

			// get the loacalization files
			FileInfo[] files = m_directory.GetFiles("Localization.*.xml");
			
			if (files.Length == 0){
				return false;
			}
			
			// get the localization version file
			files = m_directory.GetFiles("LocalizationVersion.txt");
			if (files.Length == 0){
				return false;
			}
			
			// get the version of the localization-data
			using (FileStream stream = files[0].OpenRead()) {
				using (StreamReader reader = new StreamReader(stream)) {
					string line = reader.ReadLine();
					if (!version.Equals(line, StringComparison.CurrentCultureIgnoreCase)) {
						return false;
					}

				}
			}            
			
			return true;
		}
		

		public void Reset() {
			// This pattern also matches Localization.xml without a language part, and files that
			// cannot be deleted are skipped silently.
			foreach (FileInfo fileInfo in m_directory.GetFiles("Localization*.xml")) {
				try {
					fileInfo.Delete();
				}
				catch {
				}
			}
		}
		
		public void ImportFile(Stream stream, string language) {
			// The version stamp is written before the data, so the stamp counts as current even
			// when the data copy that follows fails.
			using (FileStream versionFile = new TransactionalFileStream(
				Path.Combine(m_directory.FullName,"LocalizationVersion.txt"), FileMode.Create, FileAccess.Write)) {

				using (StreamWriter versionWriter = new StreamWriter(versionFile)) {

					versionWriter.WriteLine(version);
				}
			}

			using (FileStream data = new TransactionalFileStream(
				Path.Combine(m_directory.FullName, "Localization." + language + ".xml"), FileMode.Create, FileAccess.Write)) {

				byte[] buffer = new byte[1024];
				int bytes;
				// Copies until Read returns 0; the caller's stream is read from its current
				// position and is left open.
				while ((bytes = stream.Read(buffer, 0, 1024)) > 0) {
					data.Write(buffer, 0, bytes);
				}
			}
		}

		public void ImportSpellCheck(string language, byte[] spellCheckData) {
			using (FileStream dict = new TransactionalFileStream(
			Path.Combine(m_directory.FullName,"Dictionary_"+ language+ ".dict"), FileMode.Create, FileAccess.Write)) {
				dict.Write(spellCheckData, 0, spellCheckData.Length);
			}
		}

		public void ImportFile(FileInfo file) {
			// Overwrites an existing file with the same name; the file is not checked against any
			// naming pattern.
			file.CopyTo(Path.Combine(m_directory.FullName, file.Name), true);
		}

		/// <summary>
		/// Returns a list of supported spell-check-languages
		/// </summary>
		/// <param name="filterExistingFiles">if true, only those languages are returned where a spell-check-dictionary exists</param>
		/// <returns></returns>
		public CultureInfo[] GetSupportedSpellCheckLanguages(bool filterExistingFiles) {
			// get the defined culture infos for the defined languages
			if (ConfigurationManager.AppSettings["SupportedSpellCheckLanguages"] == null) {
				return new CultureInfo[] { };
			}

			// The setting is a pipe-separated list, for example "en-GB|de-DE"; empty entries are
			// dropped.
			string[] languages =
				ConfigurationManager.AppSettings["SupportedSpellCheckLanguages"].Split(
				"|".ToCharArray(),
				StringSplitOptions.RemoveEmptyEntries
			);
			List<CultureInfo> cultureInfos = new List<CultureInfo>();
			foreach (string language in languages) {
                try {
                    // Languages without a dictionary file are skipped only when filtering is
                    // requested.
                    if (filterExistingFiles && !File.Exists(GetSpellCheckDictionary(language)))
                        continue;

					// Unknown culture names throw here and are skipped by the empty catch.
					CultureInfo cultureInfo = new CultureInfo(language);
					cultureInfos.Add(cultureInfo);
				}
				catch {
				}
			}
			return cultureInfos.ToArray();
		}

		public string GetSpellCheckDictionary(string language) {
			// The culture name is used exactly as given, so "en-GB" and "en-gb" name different
			// dictionary files.
			return Path.Combine(m_directory.FullName, "Dictionary_" + language + ".dict");
		}

		/// <summary>
		/// Returns a list of supported languages
		/// </summary>
		/// <returns></returns>
		public CultureInfo[] GetSupportedLanguages() {
			// get the defined culture infos for the defined languages
			string[] languages = (ConfigurationManager.AppSettings["SupportedLanguages"] ?? "").Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
			List<CultureInfo> cultureInfos = new List<CultureInfo>();
			foreach (string language in languages) {
				try {
					CultureInfo cultureInfo = new CultureInfo(language);
					cultureInfos.Add(cultureInfo);
				}
				catch {
				}
			}
			// Always returns at least one culture, falling back to EN-GB when nothing valid is
			// configured.
			if (cultureInfos.Count == 0) {
				cultureInfos.Add(new CultureInfo("EN-GB"));
			}
			return cultureInfos.ToArray();
		}

		public void SetCultureSystem(CultureInfo culture) {
		}

		public void SetCultureSpellCheck(CultureInfo culture) {
			// set the new culture info
			m_cultureSpellCheck = culture;

			// fire culture changed event
			if (SpellCheckCultureChanged != null) {
				SpellCheckCultureChanged(this, EventArgs.Empty);
			}

		}

		public void SetCultureUI(CultureInfo culture) {
			m_cultureUI = culture;
			// All objects and data from the previous culture are discarded before reloading.
			m_localizedObjects.Clear();

			m_data = new LocalizationDataSet();

			try {
				// object to find the directory and the extiontion
				string filenameRaw = Path.Combine(m_directory.FullName, ("Localization{0}.xml"));
				string filename;

				// full culture info i.E: Localization.en.us.xml
				string language = culture.Name;

				// first load default "Localization.xml"
                filename = String.Format(filenameRaw, "");
                if (File.Exists(filename)) { MergeLocalizationData(new FileInfo(filename), culture.Name); }

				// now load default for specified language i.E: Localization.en.xml
                filename = String.Format(filenameRaw, "." + culture.TwoLetterISOLanguageName);
                if (File.Exists(filename)) { MergeLocalizationData(new FileInfo(filename), culture.Name); }

				// finally load the localized strings i.E Localization.en.us.xml
				// (importand to load this string last/ that there is an override for them)
                filename = String.Format(filenameRaw, "." + language);
                // Loaded last so that its attributes, added after the earlier ones, can override
                // them.
                if (File.Exists(filename)) { MergeLocalizationData(new FileInfo(filename), culture.Name); }

			}
			catch (Exception ex) {
				// A failing file stops the files after it from loading, but CultureChanged is
				// still raised with whatever data was merged.
				Exceptions.Handle(ex, "Error loading localization");
			}

			if (CultureChanged != null) {
				CultureChanged(this, EventArgs.Empty);
			}
		}

		public string GetText(string name, string attribute, string defaultValue) {
			// Unknown names fall back to LocalizedObject.Empty, so this does not throw for a
			// missing name.
			return GetObject(name).GetText(attribute, defaultValue);
		}

		public LocalizedObject GetObject(string name) {
			if (!m_localizedObjects.ContainsKey(name)) {
				return LocalizedObject.Empty;
			}
			return m_localizedObjects[name];
		}

		/// <summary>
		/// Reloads all localized objects
		/// </summary>
		public void Refresh() {
			// fire refresh event
			if (ServiceRefresh != null) {
				// Raised before the reload, so handlers still see the old data.
				ServiceRefresh(this, EventArgs.Empty);
			}

			// reload the cultures
			SetCultureUI(m_cultureUI);
			SetCultureSpellCheck(m_cultureSpellCheck);
		}
		#endregion

		#region Private methods
		private void MergeLocalizationData(FileInfo file, string language) {

			DataSet ds = new DataSet();
			// The file must carry an inline schema so that the Objects_Attributes relation and the
			// boolean columns exist.
			ds.ReadXml(file.FullName, XmlReadMode.ReadSchema);

			// load data from dataset into data-list
			if (ds.Tables.Contains("Objects") && ds.Tables.Contains("Attributes")) {
				// LocalizedObject
				foreach (DataRow row in ds.Tables["Objects"].Rows) {
					String name = row["Name"].ToString();
					LocalizedObject loc = null;
					if (m_localizedObjects.ContainsKey(name)) {
						loc = m_localizedObjects[name];
					}
					else {
						loc = new LocalizedObject();
					}
					loc.Name = name;
					foreach (DataRow childRow in row.GetChildRows("Objects_Attributes")) {
						LocalizedAttribute att = new LocalizedAttribute();
						att.Name = childRow["Bezeichnung"].ToString();
						att.Text = childRow["Text"].ToString();
						att.Tooltip = childRow["Tooltip"].ToString();
						// This cast throws if the column holds DBNull or is not boolean, which
						// ends loading for this file and the files after it.
						att.Enabled = (bool)childRow["Enabled"];
						att.Visible = (bool)childRow["Visible"];
						loc.AddAttribute(att);
					}
					if (!m_localizedObjects.ContainsKey(name)) {
						m_localizedObjects.Add(name, loc);
					}
				}

                // Neue Version anhand der alten Version (in gleichem Format)
				foreach (DataRow row in ds.Tables["Objects"].Rows) {
					String name = row["Name"].ToString();
					if (!m_data.Objects.ContainsKey(name)) {
						LocalizationObject obj = new LocalizationObject();
						obj.Name = name;
						m_data.Objects.Add(obj.Name, obj);
					}

					foreach (DataRow childRow in row.GetChildRows("Objects_Attributes")) {
						// Last file wins in the data set: items already present from an earlier
						// file are replaced, like the localized objects above.
						if (m_data.Objects[name].Items.ContainsKey(childRow["Bezeichnung"].ToString())) {
							m_data.Objects[name].Items.Remove(childRow["Bezeichnung"].ToString());
						}
						if (!m_data.Objects[name].Items.ContainsKey(childRow["Bezeichnung"].ToString())) {
							LocalizedDataItem data = new LocalizedDataItem();
							data.Name = childRow["Bezeichnung"].ToString();

							data.Visible = (bool)childRow["Visible"];
							data.Enabled = (bool)childRow["Enabled"];

							data.SetText(language, childRow["Text"].ToString());

							//wenn tooltip nicht da oder noch default ist
							if (data.Name == childRow["Tooltip"].ToString()) {
								data.SetToolTip(language, childRow["Text"].ToString());
							}
							else {
								data.SetToolTip(language, childRow["Tooltip"].ToString());
							}

							m_data.Objects[name].Items.Add(data.Name, data);
						}
					}
				}
			}
		}
		#endregion
	}
}
