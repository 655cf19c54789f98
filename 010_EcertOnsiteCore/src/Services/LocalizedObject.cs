/*
 * Stores the localized attributes of one named object in a dictionary keyed by the lowercased
 * attribute name. Every lookup and AddAttribute lowercase the name, so they are case-insensitive.
 * A missing name gives null from the indexer, the given default for text and tooltip, and true for
 * visible and enabled.
 */
using System;
using System.Collections.Generic;

namespace Ecert.Onsite.Core.Services
{
	public class LocalizedObject : IEnumerable<LocalizedAttribute>
	{
		#region Fields
		/// <summary>
		/// Returns a fresh instance on each call, so changes to one Empty never show up in another.
		/// </summary>
		static public LocalizedObject Empty
		{
			get { return new LocalizedObject(); }
		}

		String m_name = "";

		public Dictionary<String, LocalizedAttribute> Attributes
		{
			get { return m_attributes; }
			// Lookups lowercase their key, so a dictionary set here with mixed-case keys hides
			// those entries.
			set { m_attributes = value; }
		}
		private Dictionary<String, LocalizedAttribute> m_attributes =
						new Dictionary<String, LocalizedAttribute>();

		public String Name
		{
			get { return m_name; }
			set { m_name = value; }
		}

		//Indexer für Felder/Attribute
		public LocalizedAttribute this[String name]
		{
			get
			{
				// GetAttribute
				if (m_attributes.ContainsKey(name.ToLower()))
					return m_attributes[name.ToLower()];
				else
					return null;
			}
		}

		public bool Contains(string attribute)
		{
			return m_attributes.ContainsKey(attribute.ToLower());
		}
		#endregion

		#region API
		public string GetTooltip(string name, string defaultValue)
		{
			if (!m_attributes.ContainsKey(name.ToLower()))
				return defaultValue;

			// A present attribute wins over the default even when its value is null:
			// GetTooltip("Save", "x") with key "save" holding a null Tooltip returns null.
			return m_attributes[name.ToLower()].Tooltip;
		}

		public string GetText(string name, string defaultValue)
		{
			if (!m_attributes.ContainsKey(name.ToLower()))
				return defaultValue;

			return m_attributes[name.ToLower()].Text;
		}

		public bool GetVisible(string name)
		{
			if (!m_attributes.ContainsKey(name.ToLower()))
				return true;

			return m_attributes[name.ToLower()].Visible;
		}

		public bool GetEnabled(string name)
		{
			if (!m_attributes.ContainsKey(name.ToLower()))
				return true;

			return m_attributes[name.ToLower()].Enabled;
		}

		public void AddAttribute(LocalizedAttribute attribute)
		{
			if (m_attributes.ContainsKey(attribute.Name.ToLower()))
				m_attributes.Remove(attribute.Name.ToLower());

			m_attributes.Add(attribute.Name.ToLower(), attribute);
		}
		#endregion

		#region IEnumerable<LocalizedAttribute> Members

		public IEnumerator<LocalizedAttribute> GetEnumerator()
		{
			return m_attributes.Values.GetEnumerator();
		}

		#endregion

		#region IEnumerable Members

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}

		#endregion
	}
}
