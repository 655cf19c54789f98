/*
 * Stores a time-of-day matrix column result as a nullable DateTime, while the serialized Value
 * property exposes only its TimeOfDay. SetResult accepts null, TimeSpan, DateTime or a string. A
 * TimeSpan is placed on today's date through the Value setter, and GetResult returns the full
 * DateTime.
 */
using System;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Xml.Serialization;

namespace ValnoVio.Shared.CustomFields
{
	[DataContract( Name = "ResultColTime" ), XmlSerializerFormat]
	public class CustomFieldResult_MatrixColumnTime : CustomFieldResult_MatrixColumn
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
            else if ( result is TimeSpan )
            {
				this.Value = (TimeSpan)result;
			}
            else if ( result is DateTime )
            {
				this.value = (DateTime)result;
			}
			else
            {
				TimeSpan time;
				// TimeSpan parsing is tried first, so a string such as "14:30" lands on today's
				// date. Only text that is not a TimeSpan falls back to DateTime parsing, which
				// keeps the parsed date.
				if ( TimeSpan.TryParse( result.ToString(), out time ) )
                {
					this.Value = time;
				}
				else
                {
					DateTime tmp;
					if ( DateTime.TryParse( result.ToString(), out tmp ) )
                    {
						this.value = tmp;
					}
					else
                    {
						return false;
					}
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

		[DataMember( Name = "val", IsRequired = false ), XmlAttribute( AttributeName = "val" )]
		public TimeSpan? Value
		{
            get
            {
				// return the time part only
				DateTime? value = this.value;
				return value == null ? null : (TimeSpan?)value.Value.TimeOfDay;
			}
			set
			{
				// convert Nullable<TimeSpan> to Nullable<DateTime> on today's date
                if ( value == null )
                {
					this.value = null;
				}
				else
                {
					DateTime now = DateTime.Today;
					TimeSpan time = value.Value;
					// Only hours, minutes and seconds are copied, so a TimeSpan of 1.02:30:15.5
					// becomes today at 02:30:15.
					this.value = new DateTime( now.Year, now.Month, now.Day, time.Hours, time.Minutes, time.Seconds );
				}
			}
		}

		#endregion
	}
}
