/*
 * Defines a multi-line text field and the converter that limits its height choices in a property
 * editor. Whenever either length limit is set, the field keeps MinLength no greater than
 * MaxLength. It checks the trimmed result text against the required flag and the length limits,
 * and describes the same limits in a validator dictionary keyed required, minLength and maxLength.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Xml.Serialization;

namespace ValnoVio.Shared.CustomFields
{
	public class FieldHeightConverter : LocalizedEnumConverter
	{
		public FieldHeightConverter() : base( typeof( FieldHeightEnum ) )
		{
		}

		public override bool GetStandardValuesSupported( ITypeDescriptorContext context )
		{
			return true;
		}

		/// <summary>
		/// Restricts the editor to these five heights, in this order.
		/// </summary>
		public override TypeConverter.StandardValuesCollection GetStandardValues( ITypeDescriptorContext context )
		{
            return new TypeConverter.StandardValuesCollection( new FieldHeightEnum[] { FieldHeightEnum.Default, FieldHeightEnum.ThreeLines, FieldHeightEnum.FiveLines, FieldHeightEnum.SevenLines, FieldHeightEnum.TenLines } );
		}
	}

	[DataContract( Name = "TextArea" ), XmlSerializerFormat]
	[TypeDescriptionProvider( typeof( LocalizedTypeDescriptionProvider<CustomField_TextArea> ) )]
	public class CustomField_TextArea : CustomField
    {
        #region Properties

        /// <summary>
        /// Serialized as an int attribute; the property editor offers only the values that
        /// FieldHeightConverter lists.
        /// </summary>
        [DataMember( Name = "height" ), XmlAttribute( AttributeName = "height", DataType = "int" )]
        [TypeConverter( typeof( FieldHeightConverter ) )]
        [DefaultValue( FieldHeightEnum.Default )]
        public FieldHeightEnum FieldHeight { get; set; }
        #endregion

        #region Fields

        private Nullable<int> minLength;
		private Nullable<int> maxLength;

		#endregion


		#region Constructors

		public CustomField_TextArea() : base( CustomFieldEnum.TextArea )
		{
		}

		#endregion


		#region Properties

        [DataMember( Name = "val", EmitDefaultValue = false ), XmlAttribute( AttributeName = "val", DataType = "string" )]
		[DefaultValue( null )]
		public string Value { get; set; }

		[DataMember( Name = "minLength" ), XmlAttribute( AttributeName = "minLength", DataType = "int" )]
		[TypeConverter( typeof( ValueConverter<int?> ) )]
		[DefaultValue( null )]
		public int? MinLength
		{
			get { return this.minLength; }
			// Raising the minimum above the maximum pulls the maximum up. With MaxLength 5,
			// setting MinLength to 8 leaves both at 8.
			set
			{
				this.minLength = value;
                if ( this.minLength.HasValue && this.maxLength.HasValue )
                {
                    if ( this.minLength > this.maxLength )
                    {
						this.maxLength = this.minLength;
					}
				}
			}
		}

		[DataMember( Name = "maxLength" ), XmlAttribute( AttributeName = "maxLength", DataType = "int" )]
		[TypeConverter( typeof( ValueConverter<int?> ) )]
		[DefaultValue( null )]
		public int? MaxLength
		{
			get { return this.maxLength; }
			// Lowering the maximum to or below the minimum pulls the minimum down. With MinLength
			// 10, setting MaxLength to 4 leaves both at 4.
			set
			{
				this.maxLength = value;
				if ( this.minLength.HasValue && this.maxLength.HasValue )
				{
                    if ( this.maxLength <= this.minLength )
                    {
						this.minLength = this.maxLength;
					}
				}
			}
		}

		#endregion


		#region Methods

		public override object GetValue()
		{
			return this.Value;
		}

        /// <summary>
        /// Text areas offer only full and half widths.
        /// </summary>
        public override FieldWidthEnum[] GetFieldWidths()
        {
			return new FieldWidthEnum[] { FieldWidthEnum.Full, FieldWidthEnum.Half };
        }

		/// <summary>
		/// The string result is seeded from the default's value, or null when there is no default.
		/// </summary>
		public override CustomFieldResult CreateResult( CustomFieldResultSet resultSet, CustomFieldResult defaultResult )
		{
			var result = new CustomFieldResult_String( resultSet, this );
			result.SetResult( defaultResult != null ? defaultResult.GetResult() : null );
			return result;
		}

		public override bool ValidateResult( IHaveACustomFieldResult result )
		{
			bool valid = true;

			// get the results
			string text = (string)result.GetResult();
			// Null counts as empty and surrounding whitespace is ignored, so "  ab  " has length 2
			// and fails a MinLength of 3.
			text = text == null ? string.Empty : text.Trim();

			// validate the results
			if ( Required )
			{
                valid &= !string.IsNullOrEmpty( text );
			}

			// Length checks run only while the text is still valid. An empty text that is not
			// required still fails any MinLength above 0.
			if ( valid )
			{
				if ( this.MinLength.HasValue )
				{
                    valid &= text.Length >= this.MinLength.GetValueOrDefault();
				}
			}

			if ( valid )
			{
				if ( this.MaxLength.HasValue )
				{
                    valid &= text.Length <= this.MaxLength.GetValueOrDefault();
				}
			}

			return valid;
		}

		/// <summary>
		/// Returns null when no rule applies; otherwise it holds only the rules that are set.
		/// </summary>
		public override Dictionary<string, object> GetValidatorDictionary()
		{
            var valid = new Dictionary<string, object>();

            if ( Required )
            {
                valid.Add( "required", true );
            }

			if ( this.MinLength.HasValue )
			{
                valid.Add( "minLength", this.MinLength.Value );
			}

			if ( this.MaxLength.HasValue )
			{
				valid.Add( "maxLength", this.MaxLength.Value );
			}

            return valid.Count == 0 ? null : valid;
		}

		#endregion
	}
}
