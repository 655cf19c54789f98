/*
 * Defines list items and two list fields built on them. The single-choice dropdown produces
 * integer results taken from item values, and the multi-choice dropdown produces string results.
 * Both expose each item's localizable text under a generated key and report a "required" validator
 * only when Required is set.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Xml.Serialization;

namespace ValnoVio.Shared.CustomFields
{
	/// <summary>
	/// A selectable entry with an optional integer value, an optional code, and localizable text
	/// that starts as "New Item".
	/// </summary>
	[DataContract( Name = "ListItem" ), XmlSerializerFormat]
	[TypeDescriptionProvider( typeof( LocalizedTypeDescriptionProvider<CustomListItem> ) )]
	public class CustomListItem
	{
		#region Constructors

        public CustomListItem()
		{
			this.Text = new LocalizableProperty( "New Item" );
		}

		#endregion
		
		
		#region Properties

		[DataMember( Name = "val", EmitDefaultValue = false ), XmlAttribute( AttributeName = "val", DataType = "int" )]
        [DefaultValue( null )]
		[Browsable( false )]
		public int? Value { get; set; }

		[DataMember]
		public LocalizableProperty Text { get; set; }

		[DataMember( Name = "code", EmitDefaultValue = false ), XmlAttribute( AttributeName = "code", DataType = "string" )]
        [DefaultValue( null )]
        public string Code { get; set; }

		#endregion
		
		
		#region Methods

		/// <summary>
		/// Falls back to the base ToString, which gives the type name, when the default text is
		/// null or empty, so list editors still show something.
		/// </summary>
		public override string ToString()
		{
            return string.IsNullOrEmpty( this.Text.DefaultText ) ? base.ToString() : this.Text.DefaultText;
		}

		#endregion
	}

	[DataContract( Name = "Drowdowm" ), XmlSerializerFormat]
	[TypeDescriptionProvider( typeof( LocalizedTypeDescriptionProvider<CustomField_Dropdown> ) )]
	public class CustomField_Dropdown : CustomField, ICollectionEditorController
	{
		#region Constructors

		public CustomField_Dropdown() : base( CustomFieldEnum.Dropdown )
		{
			this.Items = new CustomListItemCollection();
		}

		#endregion
		
		
		#region Properties

        [Browsable( false )]
		[DataMember( Name = "val", EmitDefaultValue = false ), XmlAttribute( AttributeName = "val", DataType = "int" )]
        [DefaultValue( null )]
        public int? Value { get; set; }

		[DataMember]
		[Editor( typeof( ExtendedCollectionEditor ), typeof( System.Drawing.Design.UITypeEditor ) )]
		public CustomListItemCollection Items { get; set; }

		[DataMember( EmitDefaultValue = false, IsRequired = false )]
		[DefaultValue( false )]
		public bool ShowEmptyValue { get; set; }

		#endregion
		
		
		#region Methods

		public override object GetValue()
		{
			return Value;
		}

		/// <summary>
		/// Each item's text is added under a key built from its value and text. When that key is
		/// taken, a counter starting at 1 is appended, so a second identical item gets the key plus
		/// 1 and a third gets the key plus 2.
		/// </summary>
		public override Dictionary<string, LocalizableProperty> GetLocalizableProperties()
		{
            var properties = new Dictionary<string, LocalizableProperty>( base.GetLocalizableProperties() );

            foreach ( CustomListItem item in this.Items )
            {
                string key = "Value " + item.Value + " Text: " + item.Text;
                int counter = 1;
                while ( properties.ContainsKey( key ) )
                {
                    key = "Value " + item.Value + " Text: " + item.Text + counter;
                    counter++;
                }

                properties.Add( key, item.Text );
            }

            return properties;
		}

        /// <summary>
        /// Explicit interface member that makes list items editable for every property name it is
        /// asked about.
        /// </summary>
        CollectionEditorSettings ICollectionEditorController.GetSettings( string property )
        {
			return new CollectionEditorSettings { IsReadOnly = false };
        }

		/// <summary>
		/// Seeds the integer result from the default. If there is no default and no empty entry is
		/// offered, the first item's value is used instead, and that value may itself be null.
		/// </summary>
		public override CustomFieldResult CreateResult( CustomFieldResultSet resultSet, CustomFieldResult defaultResult )
		{
			var result = new CustomFieldResult_Int( resultSet, this );

			object value = defaultResult != null ? defaultResult.GetResult() : null;

			// set to first value of options if there is no default value and no empty value is shown
            if ( value == null && !this.ShowEmptyValue && this.Items.Count > 0 )
            {
				value = this.Items[0].Value;
			}

			result.SetResult( value );

			return result;
		}

		public override bool ValidateResult( IHaveACustomFieldResult result )
		{
			bool valid = true;

			// get the result
            int? number = (int?)result.GetResult();

            // validate the result
            if ( this.Required )
            {
                valid &= number.HasValue;
            }

			return valid;
		}

		/// <summary>
		/// Returns null instead of an empty dictionary when no rule applies.
		/// </summary>
		public override Dictionary<string, object> GetValidatorDictionary()
		{
            var valid = new Dictionary<string, object>();

            if ( Required )
            {
                valid.Add( "required", true );
            }

			return valid.Count == 0 ? null : valid;
		}

		#endregion
	}

	/// <summary>
	/// Multi-choice list field. Its result is a single string, and no item is preselected when
	/// there is no default.
	/// </summary>
	[DataContract( Name = "MultiDrowdowm" ), XmlSerializerFormat]
	[TypeDescriptionProvider( typeof( LocalizedTypeDescriptionProvider<CustomField_MultiDropdown> ) )]
	public class CustomField_MultiDropdown : CustomField
	{
		#region Constructors

		public CustomField_MultiDropdown() : base( CustomFieldEnum.MultiDropdown )
		{
			this.Items = new CustomListItemCollection();
		}

		#endregion
		

		#region Properties

		[DataMember]
		[Editor( typeof( ExtendedCollectionEditor ), typeof( System.Drawing.Design.UITypeEditor ) )]
		public CustomListItemCollection Items { get; set; }

		#endregion
		
		
		#region Methods

		/// <summary>
		/// Uses the same key scheme as the single dropdown, including the counter for duplicate
		/// keys.
		/// </summary>
		public override Dictionary<string, LocalizableProperty> GetLocalizableProperties()
		{
            var properties = new Dictionary<string, LocalizableProperty>( base.GetLocalizableProperties() );

            foreach ( CustomListItem item in this.Items )
            {
                string key = "Value " + item.Value + " Text: " + item.Text;
                int counter = 1;
                while ( properties.ContainsKey( key ) )
                {
                    key = "Value " + item.Value + " Text: " + item.Text + counter;
                    counter++;
                }

                properties.Add( key, item.Text );
            }

            return properties;
		}

		public override CustomFieldResult CreateResult( CustomFieldResultSet resultSet, CustomFieldResult defaultResult )
		{
			var result = new CustomFieldResult_String( resultSet, this );
			result.SetResult( defaultResult != null ? defaultResult . GetResult() : null );
			return result;
		}

		/// <summary>
		/// Required means a non-null, non-empty string. Whitespace-only text passes because it is
		/// not trimmed.
		/// </summary>
		public override bool ValidateResult( IHaveACustomFieldResult result )
		{
			bool valid = true;

			// get the result
			string text = (string)result.GetResult();

			// validate the result
			if ( Required )
			{
				valid &= !string.IsNullOrEmpty( text );
			}

			return valid;
		}

		public override Dictionary<string, object> GetValidatorDictionary()
		{
            var valid = new Dictionary<string, object>();

            if ( Required )
            {
                valid.Add( "required", true );
            }

			return valid.Count == 0 ? null : valid;
		}

		#endregion
	}
}
