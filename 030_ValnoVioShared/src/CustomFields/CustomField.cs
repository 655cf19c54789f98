/*
 * Defines the base of a custom form field: identity, type, width, sort position, name and a
 * localizable label, serialized both as a data contract and as XML attributes. The virtual members
 * return neutral answers here, and derived types can override them to supply widths, values,
 * results, validation rules and localizable properties. Validate reads sibling fields through
 * FieldSet, so that back-reference must be assigned before it is called. Ordering between fields
 * goes through Sort in the IComparable implementation.
 */
using Midetec.Core;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Text.RegularExpressions;
using System.Xml.Serialization;

namespace ValnoVio.Shared.CustomFields
{
    [DataContract(Name="Field")]
    [XmlSerializerFormat]
    public class CustomField : IComparable<CustomField>, IExtensibleDataObject, ICustomFieldObject, ILocalizablePropertyProvider
    {
        // der Konstruktor ist protected damit die abgeleiteten Klassen den Konstruktor vor den setzen der Eigenschaften aufrufen 
        protected CustomField(CustomFieldEnum type)
        {
            // Each instance gets a new identifier from GuidEx; the public setter on IDCustomField
            // lets it be replaced afterwards.
            this.IDCustomField = GuidEx.NewCombGuid();
            this.FieldEnum = type;
            // GetFieldWidths is virtual, so a derived override runs here before the derived
            // constructor body. Its first entry becomes the default width, which is Full for the
            // base list.
            this.FieldWidth = this.GetFieldWidths()[0];
            this.Label = new LocalizableProperty("Label");
        }

        private string name;

        [Browsable(false)]
        [DefaultValue(false)]
        [XmlIgnore]
        [IgnoreDataMember]
        public bool IsTemplate
        {
            get;
            set;
        }

        /// <summary>
        /// Back-reference to the owning set, kept out of every serializer shown; Validate requires
        /// it to be assigned.
        /// </summary>
        [Browsable(false)]
        [IgnoreDataMember]
        [XmlIgnore]
        [System.Web.Script.Serialization.ScriptIgnore]
        public CustomFieldSet FieldSet
        {
            get;
            set;
        }

        [DataMember(Name = "idField")]
        [XmlAttribute(AttributeName = "idField", DataType="string")]
        [Browsable(false)]
        public Guid IDCustomField
        {
            get;
            set;
        }

        /// <summary>
        /// Excluded from serialization; Type exposes the same value as an int, so that is what gets
        /// written and read back.
        /// </summary>
        [IgnoreDataMember]
        [XmlIgnore]
        [Browsable(false)]
        public CustomFieldEnum FieldEnum
        {
            get;
            private set;
        }

        [DataMember(Name = "width")]
        [XmlAttribute(AttributeName = "width", DataType = "int")]
        [TypeConverter(typeof(FieldWidthConverter))]
        [DefaultValue(FieldWidthEnum.None)]
        public FieldWidthEnum FieldWidth
        {
            get;
            set;
        }

        [DataMember(Name = "type")]
        [XmlAttribute(AttributeName = "type", DataType="int")]
        [Browsable(false)]
        public int Type
        {
            get { return (int)this.FieldEnum; }
            set { this.FieldEnum = (CustomFieldEnum)value; }

        }

        /// <summary>
        /// Ordering key for CompareTo; fields with equal Sort compare as equal.
        /// </summary>
        [DataMember(Name = "sort")]
        [XmlAttribute(AttributeName = "sort")]
        [Browsable(false)]
        public int Sort
        {
            get;
            set;
        }

        [DataMember(Name = "name")]
        [XmlAttribute(AttributeName = "name", DataType="string")]
        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }

        
        [DataMember(Name = "label")]
        public LocalizableProperty Label
        {
            get;
            set;
        }

        [DataMember(Name = "required", EmitDefaultValue = false)]
        [XmlAttribute(AttributeName = "required", DataType = "boolean")]
        [DefaultValue(false)]
        public virtual bool Required
        {
            get;
            set;
        }

        [IgnoreDataMember]
        [XmlIgnore]
        [Browsable(false)]
        public ExtensionDataObject ExtensionData
        {
            get;
            set;
        }

        /// <summary>
        /// Template fields return an empty map, so their label is not offered for localization;
        /// other fields register the label under the key Label, the same name the constructor gives
        /// it.
        /// </summary>
        public virtual Dictionary<string, LocalizableProperty> GetLocalizableProperties()
        {
            if (this.IsTemplate)
            {
                return new Dictionary<string, LocalizableProperty>();
            }

            return new Dictionary<string, LocalizableProperty>()
            {
                { "Label", this.Label }
            };
        }

        public virtual object GetValue()
        {
            return null;
        }

        #region IComparable<Field> Members

        int IComparable<CustomField>.CompareTo(CustomField other)
        {
            return this.Sort.CompareTo(other.Sort);
        }

        #endregion

        public virtual FieldWidthEnum[] GetFieldWidths()
        {
            return new FieldWidthEnum[]{
                FieldWidthEnum.Full,
                FieldWidthEnum.Half,
                FieldWidthEnum.Quarter
            };
        }

        /// <summary>
        /// The base ignores defaultResult and returns an empty result bound to this field and the
        /// given set.
        /// </summary>
        public virtual CustomFieldResult CreateResult(CustomFieldResultSet resultSet, CustomFieldResult defaultResult)
        {
            return new CustomFieldResult_Empty(resultSet, this);
        }

        /// <summary>
        /// The base accepts every result.
        /// </summary>
        public virtual bool ValidateResult(IHaveACustomFieldResult result)
        {
            return true;
        }

        /// <summary>
        /// Falls back to the type name from object.ToString when Name is null or empty.
        /// </summary>
        public override string ToString()
        {
            if (string.IsNullOrEmpty(Name))
            {
                return base.ToString();
            }

            return $"{Name}";
        }

        /// <summary>
        /// Nothing is ever added to the new dictionary, so the count check always returns null for
        /// the base field.
        /// </summary>
        public virtual Dictionary<string, object> GetValidatorDictionary()
        {
            var properties = new Dictionary<string, object>();

            if (properties.Count == 0)
            {
                return null;
            }

            return properties;
        }

        /// <summary>
        /// Both checks report through RaiseValidationError. Regex.IsMatch rejects a null input, so
        /// Name must not be null. Because the pattern uses *, an empty name passes the character
        /// check.
        /// </summary>
        public virtual void Validate()
        {
            // Compares against every other field in the set with ignoreCase true, so names such as
            // Total and TOTAL collide.
            if (this.FieldSet.Fields.Any(f=>f != this && (string.Compare(f.Name, this.Name, true) == 0)))
            {
                CustomFieldPropertyValidation.RaiseValidationError("ERROR.NameNotUnique", "Name {0} is not unique", new object[] { Name });
            }
            if (!Regex.IsMatch(Name,"^[a-zA-Z0-9_]*$"))
            {
                CustomFieldPropertyValidation.RaiseValidationError("ERROR.NameInvalidChars", "Invalid characters in name {0}", new object[] { Name });
            }
        }

    }

}
