using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using Newtonsoft.Json;


namespace Midetec.eCLib.Filters {
	/// <summary>
	/// Base class of compiled filter object, Must be subclassed to create a type of query condition
	/// </summary>
	public abstract class FilterInstanceItem : INotifyPropertyChanged, IDisposable {
		private JsonSerializerSettings microsoftDateFormatSettings = new JsonSerializerSettings { DateFormatHandling = DateFormatHandling.MicrosoftDateFormat };
		protected FilterInstanceItem(FilterTemplateItem templateItem) {
			this.TemplateItem = templateItem;
			this.Values = new Dictionary<string, string>();
			// LoadDataValues is virtual and runs here before any subclass constructor body, so an
			// override sees subclass fields at their defaults.
			this.DeriveProperties(true);
		}
		[Browsable(false)]
		public bool IsInClientPropertyConfigMode { get; set; }
		[Browsable(false)]
		public Dictionary<string, string> Values { get; private set; }
		// ReSharper disable once InconsistentNaming
		[Browsable(false)]
		public Guid ID { get; set; }
		[Browsable(false)]
		public FilterTemplateItem TemplateItem { get; set; }
		[Browsable(false)]
		public FilterInstance Parent { get; set; }
		[Browsable(false)]
		public int Order { get; set; }
		protected FilterMetaData MetaData { get; private set; }

		/// <summary>
		/// Get the filter parameters
		/// </summary>
		public virtual FilterParameter[] GetParameters() {
			return new FilterParameter[0];
		}
		/// <summary>
		/// Setup metadata to prepare for SQL-Where clause generation
		/// </summary>
		/// <param name="metaData"></param>
		public virtual void InitMetaData(FilterMetaData metaData) {
			this.MetaData = metaData;
		}
		protected void AddMetaDataTable(DataTable table) {
			this.AddMetaDataTables(new[] { table });
		}
		protected void AddMetaDataTables(IEnumerable<DataTable> tables) {
			if (this.MetaData == null) {
				// InitMetaData must be called before tables can be added.
				throw new ArgumentNullException("MetaData");
			}
			foreach (DataTable table in tables) {
				// The caller's table is renamed in place with the template key as suffix, so
				// "Lookup" with key "A1" becomes "Lookup_A1". This keeps lookup tables of
				// different items apart in the shared dataset.
				string name = this.GetMetaDataTableName(table.TableName);
				table.TableName = name;
				// If the name already exists, the existing table stays and the passed one is not
				// added.
				if (!this.MetaData.BusinessObject.DsDaten.Tables.Contains(table.TableName)) {
					this.MetaData.BusinessObject.DsDaten.Tables.Add(table);
				}
			}
		}
		protected DataTable GetMetaDataTable(string table) {
			if (this.MetaData == null) {
				// Before InitMetaData there is no dataset, so null is returned instead of
				// throwing.
				return null;
			} else {
				string name = this.GetMetaDataTableName(table);
				return this.MetaData.BusinessObject.DsDaten.Tables[name];
			}
		}
		protected string GetMetaDataTableName(string table) {
			return table + "_" + this.TemplateItem.Key;
		}
		/// <summary>
		/// The properties which are dynamically generated, refer to <see cref="LoadValues"/> for the usage
		/// </summary>
		protected virtual string[] DerivedProperties {
			get { return new string[0]; }
		}
		#region Value Manipulation

		/// <summary>
		/// Get Filter Condition, in Serialized format
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="name"></param>
		/// <param name="defaultValue"></param>
		protected T GetValue<T>(string name, T defaultValue) {
			return this.GetValue<T>(name, defaultValue, CultureInfo.CurrentUICulture);
		}
		protected T GetValue<T>(string name, T defaultValue, IFormatProvider formatProvider) {
			if (!this.Values.ContainsKey(name)) {
				return defaultValue;
			} else {
				// A key stored with a null text gives default(T), not the caller's defaultValue.
				if (this.Values[name] == null) {
					return default(T);
				} else {
					T result = default(T);
					try {
						result = (T)JsonConvert.DeserializeObject(this.Values[name], typeof(T), microsoftDateFormatSettings);
					} catch (JsonSerializationException) {
						// A single stored value read as an array is wrapped, so "5" read as int[]
						// gives { 5 }. Other types that fail to deserialize return default(T).
						if (typeof(T) == typeof(Guid[])) {
							Guid? value = (Guid?)JsonConvert.DeserializeObject(this.Values[name], typeof(Guid?));
							result = (T)(value != null ? (object)new Guid[] { value.Value } : default(T));
						} else if (typeof(T) == typeof(int[])) {
							int? value = (int?)JsonConvert.DeserializeObject(this.Values[name], typeof(int?));
							result = (T)(value != null ? (object)new int[] { value.Value } : default(T));
						}
					}

					return result;
				}
			}
		}
		/// <summary>
		/// Set Filter Condition, in Serialized format
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="name"></param>
		/// <param name="value"></param>
		protected void SetValue<T>(string name, T value) {
			this.SetValue<T>(name, value, CultureInfo.CurrentUICulture);
		}
		protected void SetValue<T>(string name, T value, IFormatProvider formatProvider) {
			string serializedValue = JsonConvert.SerializeObject(value, typeof(T), microsoftDateFormatSettings);
			// Remove on a missing key does nothing, so this both adds and overwrites.
			this.Values.Remove(name);
			this.Values.Add(name, serializedValue);
		}
		/// <summary>
		/// Load the filter condition from JSON string
		/// </summary>
		/// <param name="json"></param>
		/// <remarks>Need to derive filter condition. A property called DerivedProperties stores all properties are derived by LoadvalueProperties, for example DynamicValue_String</remarks>
		public void LoadValues(string json) {
			this.Values.Clear();
			// Passes false so LoadDataValues runs only once, after the saved values are merged in
			// below.
			this.DeriveProperties(false);
			Dictionary<string, string> dict = JsonConvert.DeserializeObject<Dictionary<string, string>>(json);
			if (dict != null) {
				List<string> derivedKeys = new List<string>(this.DerivedProperties);
				foreach (KeyValuePair<string, string> item in dict) {
					// A derived key the template already supplied keeps the template value. Every
					// other saved key overwrites the template default or is added.
					if (this.Values.ContainsKey(item.Key) && derivedKeys.Contains(item.Key)) {
						// skip derived properties values
					} else {
						this.Values.Remove(item.Key);
						this.Values.Add(item.Key, item.Value);
					}
				}
			}

			this.LoadDataValues();
		}
		/// <summary>
		/// Save the filter condition to JSON string
		/// </summary>
		public string SaveValues() {
			// Only what SaveDataValues writes is saved, not template defaults. Afterwards Values
			// no longer holds those defaults until the next LoadValues.
			this.Values.Clear();
			this.SaveDataValues();
			return JsonConvert.SerializeObject(this.Values);
		}
		protected virtual void LoadDataValues() {
			// for open implementation
		}
		protected virtual void SaveDataValues() {
			// for open implementation
		}
		/// <summary>
		/// Set dynamic value
		/// </summary>
		/// <param name="dynamicValue"></param>
		/// <remarks>dynamicValue is the dynamic input value.</remarks>
		public virtual void SetDynamicValue(object dynamicValue) { }
		#endregion

		/// <summary>
		/// Returns the text of the template item
		/// </summary>
		public override string ToString() {
			if (this.TemplateItem != null) {
				return this.TemplateItem.ToString();
			} else {
				return base.ToString();
			}
		}
		private void DeriveProperties(bool load) {
			if (this.TemplateItem != null) {
				foreach (KeyValuePair<string, string> item in this.TemplateItem.Properties) {
					// Template properties seed Values as defaults. Add throws on a duplicate key,
					// so Values must be empty first, as it is in the constructor and after the
					// Clear in LoadValues.
					this.Values.Add(item.Key, item.Value);
				}
				if (load) {
					this.LoadDataValues();
				}
			}
		}

		public DataTable FilterTableToTable(DataTable dt, string itemfilter) {
			return eCDataLib.FilterTableToTable(dt, itemfilter, null, null);
		}

		#region Property changed notification
#pragma warning disable 67
		public event PropertyChangedEventHandler PropertyChanged;
#pragma warning restore 67

		protected void OnPropertyChanged(string name) {
			PropertyChangedEventHandler h = this.PropertyChanged;
			if (h != null) {
				h(this, new PropertyChangedEventArgs(name));
			}
		}
		#endregion
		public virtual void Dispose() { }
	}
}
