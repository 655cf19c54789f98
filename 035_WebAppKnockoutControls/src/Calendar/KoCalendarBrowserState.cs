/*
 * Holds the calendar's active tab, view and nullable date range as plain settable properties with
 * no logic of its own.
 */
using System;

namespace WebApp.KnockoutControls.Calendar
{
    public class KoCalendarBrowserState
    {
        public String ActiveTab { get; set; }
        public KoCalendarOptions.KoCalendarOptionsViewEnum ActiveCalendarView { get; set; }
        public DateTime? ActiveDateFrom { get; set; }
        public DateTime? ActiveDateTo { get; set; }
    }
}
