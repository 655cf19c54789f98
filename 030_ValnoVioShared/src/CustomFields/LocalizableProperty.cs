/*
 * Text with a default and optional translations for each language. GetLocalizedText picks the
 * translation for a language and falls back to the default. The property-grid collection editor is
 * told to treat the translation list as read-only. LocalizablePropertyInfo pairs a property with
 * the field that owns it. CustomTextLng is one language entry, serialized as a language attribute
 * with text content.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Xml;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Data.SqlClient;
using Midetec.Core;
using System.Linq;

namespace ValnoVio.Shared.CustomFields
{
    [DataContract]
    [XmlSerializerFormat]
    [TypeConverter(typeof(LocalizablePropertyObjectConverter))]
    [TypeDescriptionProvider(typeof(LocalizedTypeDescriptionProvider<LocalizableProperty>))]
    public class LocalizableProperty : ICollectionEditorController
    {

        /// <summary>
        /// Starts with an empty translation list, so Languages is non-null after either
        /// constructor.
        /// </summary>
        public LocalizableProperty()
            : base()
        {
            this.Languages = new List<CustomTextLng>();
        }

        public LocalizableProperty(string defaultText)
            : this()
        {
            this.DefaultText = defaultText;
        }

        [DataMember(Name = "default")]
        [XmlAttribute(AttributeName = "deftxt", DataType = "string")]
        [RefreshProperties(RefreshProperties.All)]
        public string DefaultText { get; set; }

        [Browsable(false)]
        [DataMember(Name = "languages")]
        [XmlArray(ElementName = "languages")]
        public List<CustomTextLng> Languages { get; set; }


        /// <summary>
        /// Returns the first entry whose language matches case-insensitively and whose text is
        /// non-empty. Entries with empty text are skipped, so later matches or DefaultText are
        /// used. A null language returns DefaultText. A null list is replaced with an empty one,
        /// and DefaultText is returned.
        /// </summary>
        public string GetLocalizedText(string lng)
        {
            if (lng != null)
            {
                if (Languages == null)
                {
                    Languages = new List<CustomTextLng>();
                }
                else
                {
                    for (int i = 0; i < Languages.Count; i++)
                    {
                        if (lng.Equals(Languages[i].Language, StringComparison.InvariantCultureIgnoreCase))
                        {
                            if (!String.IsNullOrEmpty(Languages[i].Text))
                            {
                                return Languages[i].Text;
                            }
                        }
                    }
                }
            }
            return DefaultText;
        }

        /// <summary>
        /// Removes only the first case-insensitive match. It expects Languages to be non-null.
        /// </summary>
        public void RemoveLanguage(string lng)
        {
            var lang = Languages.FirstOrDefault(l => String.Compare(l.Language, lng, StringComparison.InvariantCultureIgnoreCase) == 0);
            if (lang != null)
            {
                Languages.Remove(lang);
            }
        }

        /// <summary>
        /// Shows the default text, or the type name when the default text is empty.
        /// </summary>
        public override string ToString()
        {
            if (String.IsNullOrEmpty(this.DefaultText))
            {
                return base.ToString();
            }
            return this.DefaultText;
        }

        /// <summary>
        /// Always returns read-only settings, whichever property is asked about.
        /// </summary>
        CollectionEditorSettings ICollectionEditorController.GetSettings(string property)
        {
            var settings = new CollectionEditorSettings();
            settings.IsReadOnly = true;
            return settings;
        }

    }


    public class LocalizablePropertyInfoCollection : List<LocalizablePropertyInfo>
    {
        public LocalizablePropertyInfoCollection()
        {
        }
    }


    /// <summary>
    /// Pairs a localizable property with the custom field it belongs to.
    /// </summary>
    public class LocalizablePropertyInfo
    {
        public LocalizablePropertyInfo(CustomField owner, LocalizableProperty property)
        {
            this.Owner = owner;
            this.Property = property;
        }

        public CustomField Owner { get; set; }

        public LocalizableProperty Property { get; set; }

    }

    /// <summary>
    /// One translation: the language code as the "lng" attribute and the text as the element
    /// content.
    /// </summary>
    [DataContract]
    [XmlSerializerFormat]
    public class CustomTextLng
    {

        [DataMember(Name = "lng", IsRequired = true)]
        [XmlAttribute(AttributeName = "lng", DataType = "string")]
        public string Language { get; set; }

        [DataMember(Name = "text")]
        [XmlText]
        [DefaultValue(null)]
        public string Text { get; set; }

    }

}
