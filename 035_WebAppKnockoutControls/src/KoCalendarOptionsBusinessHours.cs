using System;
using System.Runtime.Serialization;
using System.ComponentModel;

namespace WebApp.KnockoutControls
{
    /// <summary>
    /// Without a DataContract attribute on this class the DataMember names and EmitDefaultValue
    /// only take effect if the serializer in use honours them.
    /// </summary>
    public class KoCalendarOptionsBusinessHours
    {
        /// <summary>
        /// the start time of the KoCalendar's items that are declared as Business - relative to the Day
        /// format hh:mm:ss
        /// </summary>
        [DataMember(Name = "start")]
        [DefaultValue(null)]
        public TimeSpan? Start { get; set; }

        /// <summary>
        /// the end time of the KoCalendar's items that are declared as Business - relative to the Day
        /// format hh:mm:ss
        /// </summary>
        [DataMember(Name = "end")]
        [DefaultValue(null)]
        public TimeSpan? End { get; set; }

        /// <summary>
        /// The days of week that should be included in Businesstime.
        /// Format: Monday=1, Tuesday=2, ..., Sunday=0, Monday to Friday =[1,2,3,4,5]
        /// Note week always starts with Sunday in fullcalendar api
        /// </summary>
        [DataMember(Name = "dow", EmitDefaultValue = false)]
        [DefaultValue(null)]
        public int[] DaysOfWork { get; set; }
    }
}
