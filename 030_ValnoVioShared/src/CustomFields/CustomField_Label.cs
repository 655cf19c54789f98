/*
 * A display-only text field: it never needs a value, cannot be required, and always produces an
 * empty result, ignoring any default.
 */
using System.ComponentModel;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Xml.Serialization;

namespace ValnoVio.Shared.CustomFields
{
	[DataContract( Name = "Text" ), XmlSerializerFormat]
	[TypeDescriptionProvider( typeof( LocalizedTypeDescriptionProvider<CustomField_Label> ) )]
	public class CustomField_Label : CustomField
	{
		#region Constructors

		public CustomField_Label() : base( CustomFieldEnum.Label )
		{
		}

		#endregion


		#region Methods

		public override CustomFieldResult CreateResult( CustomFieldResultSet resultSet, CustomFieldResult defaultResult )
		{
			return new CustomFieldResult_Empty( resultSet, this );
		}

		#endregion


		#region Properties

        /// <summary>
        /// Required always reads false, ignores assignments, and is left out of serialization.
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
	}
}
