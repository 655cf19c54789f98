using System;
using System.Runtime.Serialization;
using System.Web;

namespace WebApp.KnockoutControls
{
    /// <summary>
    /// Only properties marked DataMember are written, under their lowercase names, which is the
    /// form FullCalendar reads from options.header.
    /// </summary>
    [DataContract(IsReference = false)]
    public class KoCalendarOptionsHeader
    {
        /// <summary>
        /// Defaults put the title on the left, nothing in the center, and the today button plus the
        /// prev/next pair on the right.
        /// </summary>
        public KoCalendarOptionsHeader()
        {
            Left = "title";
            Center = string.Empty;
            // Within one string a comma keeps buttons side by side and a space separates groups,
            // so "today prev,next" gives two groups.
            Right = "today prev,next";
        }

        /// <summary>
        /// fullcalendar calls this like: options.header.left
        /// So apparently we need lowercase.
        /// </summary>
        [DataMember(Name = "left")]
        public string Left { get; set; }

        [DataMember(Name = "center")]
        public string Center { get; set; }

        [DataMember(Name = "right")]
        public string Right { get; set; }

        /// <summary>
        /// u can add or modify these available views.
        /// you could also use multiple views like this: basicWeek,agendaWeek,agendaCustom
        /// follow fullcalendar is description to set those options right
        /// </summary>
        [Flags]
        public enum KoCalendarOptionsHeaderEnum
        {
            title = 0,

            prev = 0x1,

            next = 0x2,

            /// <summary>
            /// Values here run 0 to 0x10 in sequence rather than as single bits, so combining
            /// members with bitwise OR gives another member: prev | next equals prevYear.
            /// </summary>
            prevYear = 0x3,

            nextYear = 0x4,

            today = 0x5,

            month = 0x6,

            basicWeek = 0x7,

            basicDay = 0x8,

            agendaWeek = 0x9,

            agendaDay = 0xA,

            timelineDay = 0xB,

            timelineWeek = 0xC,

            timelineMonth = 0xD,

            timelineYear = 0xE,

            listAll = 0xF,

            agendaCustom = 0x10
        }
    }
}
