using System.Runtime.Serialization;

namespace WebApp.KnockoutControls
{
    /// <summary>
    /// our output will be multiplied by prefix "'icon-'".
    /// So just define Icon properties without "icon-" for every Button in the Toolbar
    /// </summary>
    public class KoCalendarOptionsButtonIcons
    {
        /// <summary>
        /// fullcalendar call this like: options.toolbar.buttonIcons.prev
        /// So this binding needs lowercase.
        /// </summary>
        [DataMember(Name = "prev")]
        public string Prev { get; set; }

        /// <summary>
        /// fullcalendar call this like: options.toolbar.buttonIcons.next
        /// So this binding needs lowercase.
        /// </summary>
        [DataMember(Name = "next")]
        public string Next { get; set; }

        /// <summary>
        /// The lowercase key must match the name of the FullCalendar toolbar button it styles.
        /// </summary>
        [DataMember(Name = "prevYear")]
        public string PrevYear { get; set; }

        /// <summary>
        /// The value is only the part after "icon-", because the prefix is added to the output.
        /// </summary>
        [DataMember(Name = "nextYear")]
        public string NextYear { get; set; }
    }
}
