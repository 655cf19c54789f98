/*
 * A checkbox field that holds a nullable boolean value, offers quarter and half widths, and
 * produces boolean results seeded from a default result.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Xml.Serialization;

namespace ValnoVio.Shared.CustomFields
{
	[DataContract( Name = "Checkbox" ), XmlSerializerFormat]
	[TypeDescriptionProvider( typeof( LocalizedTypeDescriptionProvider<CustomField_Checkbox> ) )]
	public class CustomField_Checkbox : CustomField
	{
		#region Constructors

		public CustomField_Checkbox() : base( CustomFieldEnum.Checkbox )
		{
		}

		#endregion


		#region Properties

		[DataMember( Name = "val", EmitDefaultValue = false ), XmlAttribute( AttributeName = "val", DataType = "boolean" )]
		[DefaultValue( null )]
		public Nullable<bool> Value { get; set; }

        /// <summary>
        /// Required always reads false and assignments are ignored, so a checkbox can never be
        /// marked as required.
        /// </summary>
        [IgnoreDataMember, XmlIgnore]
		[DefaultValue( false )]
		[Browsable( false )]
		public override bool Required
		{
			get { return false; }
			set { }
		}

		#endregion


		#region Methods

		public override object GetValue()
		{
			return this.Value;
		}

        public override FieldWidthEnum[] GetFieldWidths()
        {
			return new FieldWidthEnum[] { FieldWidthEnum.Quarter, FieldWidthEnum.Half };
        }

		public override CustomFieldResult CreateResult( CustomFieldResultSet resultSet, CustomFieldResult defaultResult )
		{
			// The boolean result starts from the default's value, or null when there is no
			// default.
			var result = new CustomFieldResult_Bool( resultSet, this );
			result.SetResult( defaultResult != null ? defaultResult.GetResult() : null );
			return result;
		}

		/// <summary>
		/// Because Required is fixed to false in this type, the required branch is not taken and
		/// every result validates as true.
		/// </summary>
		public override bool ValidateResult( IHaveACustomFieldResult result )
		{
			bool valid = true;

			if ( Required )
			{
				return result.GetResult() != null;
			}

			return valid;
		}

		#endregion
	}
}
