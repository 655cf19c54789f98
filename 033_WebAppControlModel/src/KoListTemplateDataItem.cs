/*
 * Describes how a single attribute is shown, through its text, tooltip, help, visibility, enabled
 * state and tag. These are serialized under short member names, while the lookup and localization
 * fields are left out. The ParseChildren and PersistChildren attributes let page markup set the
 * items as properties. KoListTemplateDataItemList is a plain list of these items that can also be
 * indexed by attribute name.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Web.UI;

namespace WebApp.ControlModel
{
	[DataContract()]
	[ParseChildren(true)]
	[PersistChildren(false)]
	[Serializable]
	public class DataItem
	{
		/// <summary>
		/// Visible and Enabled start as true. Their members have EmitDefaultValue=false, so a false
		/// value is left out of the serialized output.
		/// </summary>
		public DataItem()
		{
			Visible = true;
			Enabled = true;
		}
		[IgnoreDataMember]
		public string Attribute { get; set; }
		[IgnoreDataMember]
		public string LocObjekt { get; set; }
		[IgnoreDataMember]
		public string LocAttribut { get; set; }
		[IgnoreDataMember]
		public string Alias { get; set; }
		/// <summary>
		/// gibt den Attribut-Schlüssel zurück, der zur Suche einer passende Kontrolle genutzt wird
		/// </summary>
		public string AttributeKey()
		{
			// A non-empty Alias takes precedence over Attribute as the key used to find a matching
			// control.
			if (!string.IsNullOrEmpty(Alias))
				return Alias;
			return Attribute;
		}
		public string getEditmodeText()
		{
			// For example, Attribute "Name" with Text null gives "Name[Name]", and with Text
			// "Titel" it gives "Name[Titel]".
			return string.Format("{0}[{1}]", Attribute, Text ?? Attribute);
		}

		public string getObjekt(string objectDefault) 
		{
			if (!string.IsNullOrEmpty(LocObjekt))
				return LocObjekt;
			else
				return objectDefault; 
		}
		[DataMember(EmitDefaultValue=false, IsRequired=false, Name="text")]
		public string Text { get; set; }
		[DataMember(EmitDefaultValue = false, IsRequired = false, Name = "tt")]
		public string ToolTip { get; set; }
		[DataMember(EmitDefaultValue = false, IsRequired = false, Name = "h")]
		public bool HelpExist { get; set; }
		[DataMember(EmitDefaultValue = false, IsRequired = false, Name = "ht")]
		public string HelplText { get; set; }
		[DataMember(EmitDefaultValue = false, IsRequired = false, Name = "v")]
		public bool Visible { get; set; }
		[DataMember(EmitDefaultValue = false, IsRequired = false, Name = "e")]
		public bool Enabled { get; set; }
        [IgnoreDataMember]
        public bool IgnoreLocalisation { get; set; }
        [IgnoreDataMember]
        public bool Required { get; set; }
        
        [DataMember(EmitDefaultValue = false, IsRequired = false, Name="tag")]
        public string Tag { get; set; }
	}

	[ParseChildren(true)]
	[PersistChildren(false)]
	public class KoListTemplateDataItemList:
		System.Collections.Generic.List<DataItem>
	{

		/// <summary>
		/// Matches on Attribute only, not on Alias. The comparison is case-sensitive and the first
		/// match wins. Get returns null when nothing matches. Set replaces the first match, or
		/// appends the value when there is none.
		/// </summary>
		public DataItem this[string name]
		{
			get
			{
				for (int i = 0; i < this.Count; i++)
				{
					if (this[i].Attribute == name)
					{
						return this[i];
					}
				}
				return null;
			}
			set 
			{
				for (int i = 0; i < this.Count; i++)
				{
					if (this[i].Attribute == name)
					{
						this[i] = value;
						return;
					}
				}
				Add(value);
			}
		}
	}
}
