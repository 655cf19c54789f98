/*
 * Holds one date value for a matrix column result and converts incoming objects into it: null and
 * DBNull clear it, a DateTime is stored as is, and anything else is parsed from its string form.
 */
using System;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Xml.Serialization;

namespace ValnoVio.Shared.CustomFields
{
	[DataContract( Name = "ResultColDate" ), XmlSerializerFormat]
	public class CustomFieldResult_MatrixColumnDate : CustomFieldResult_MatrixColumn
	{
		#region Fields

		private DateTime? value;

		#endregion

		#region Methods

		public override bool SetResult( object result )
		{
            if ( result == null || result == DBNull.Value )
            {
				this.value = null;
			}
            else if ( result is DateTime )
            {
				this.value = (DateTime)result;
			}
			else
            {
				DateTime tmp;
				// Parsing uses ToString and the current culture. When parsing fails the method
				// returns false and keeps the previous value.
				if ( DateTime.TryParse( result.ToString(), out tmp ) )
                {
					this.value = tmp;
				}
				else
                {
					return false;
				}
			}

			return true;
		}

		public override object GetResult()
		{
			return this.value;
		}

		#endregion

		#region Properties

		[DataMember( Name = "val", IsRequired = false ), XmlAttribute( AttributeName = "val", DataType = "dateTime" )]
		public DateTime? Value
		{
			get { return this.value; }
			set { this.value = value; }
		}

		#endregion
	}
}
