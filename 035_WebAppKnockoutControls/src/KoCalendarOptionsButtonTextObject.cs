/*
 * Holds optional caption texts for the calendar toolbar buttons. Each property maps to the
 * lowercase or camel-case key that the calendar script reads. With EmitDefaultValue = false, a
 * property left null is left out of the output, so the calendar keeps its own caption for that
 * button.
 */
using System;
using System.Runtime.Serialization;
using System.ComponentModel;

namespace WebApp.KnockoutControls
{
    public class KoCalendarOptionsButtonTextObject
    {
        /// <summary>
        /// fullcalendar calls this like: options.buttonText.prev
        /// So this binding needs lowercase.
        /// </summary>
        [DataMember(Name = "prev", EmitDefaultValue = false)]
        [DefaultValue(null)]
        public String PrevText { get; set; }

        /// <summary>
        /// fullcalendar calls this like: options.buttonText.next
        /// So this binding needs lowercase.
        /// </summary>
        [DataMember(Name = "next", EmitDefaultValue = false)]
        [DefaultValue(null)]
        public String NextText { get; set; }

        [DataMember(Name = "prevYear", EmitDefaultValue = false)]
        [DefaultValue(null)]
        public String PrevYearText { get; set; }

        [DataMember(Name = "nextYear", EmitDefaultValue = false)]
        [DefaultValue(null)]
        public String NextYearText { get; set; }

        /// <summary>
        /// Today, month, week and day follow the same rule: set one only to override that single
        /// button's caption.
        /// </summary>
        [DataMember(Name = "today", EmitDefaultValue = false)]
        [DefaultValue(null)]
        public String TodayText { get; set; }

        [DataMember(Name = "month", EmitDefaultValue = false)]
        [DefaultValue(null)]
        public String MonthText { get; set; }

        [DataMember(Name = "week", EmitDefaultValue = false)]
        [DefaultValue(null)]
        public String WeekText { get; set; }

        [DataMember(Name = "day", EmitDefaultValue = false)]
        [DefaultValue(null)]
        public String DayText { get; set; }
    }
}
