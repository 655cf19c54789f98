/*
 * Collects calendar options into a data-contract object whose DataMember names become the keys of
 * a client-side options object, so only members carrying DataMember reach the output. Several
 * members come in pairs: Start, End, DefaultDate and DefaultView hold typed values and are not
 * serialized, while read-only string properties turn them into year-month-day text or an enum
 * name. Events is assembled at read time, taking EventFunction when it is set and otherwise
 * serializing CalendarEvents through GetEventsJSON. Custom views are built and localized when an
 * options object is constructed, through the _views initializer, but appear in the output only
 * while RenderCustomViews is true.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Web.UI;
using System.Linq;
using IBusinessLayerBase;
using WebApp.ControlModel;
using System.IO;
using System.Text;
using System.CodeDom.Compiler;

namespace WebApp.KnockoutControls
{
    /// <summary>
    /// Opt-in contract: members without DataMember, and those marked IgnoreDataMember, never appear
    /// in the serialized options. ParseChildren(true) with PersistenceMode.InnerProperty lets
    /// nested markup elements in a page fill properties such as Header rather than being treated as
    /// child controls.
    /// </summary>
    [DataContract(IsReference = false)]
    [ParseChildren(true), PersistChildren(false)]
    public class KoCalendarOptions
    {
        /// <summary>
        /// Created for every options instance, so the CalendarViews constructor and its text-store
        /// lookup run even when RenderCustomViews stays false; Views only decides whether this
        /// object is exposed.
        /// </summary>
        private CalendarViews _views = new CalendarViews();

        /// <summary>
        /// Holds the three named custom view definitions emitted under the views key. The keys
        /// listAll and agendaCustom match members of KoCalendarOptionsViewEnum, so DefaultView can
        /// name them, while agendaCustomNoWeekend has no enum member.
        /// </summary>
        [DataContract]
        public class CalendarViews
        {
            /// <summary>
            /// One custom view definition. Every member except Weekends is dropped from the output
            /// when it is null.
            /// </summary>
            [DataContract]
            public class CalendarView
            {

                /// <summary>
                /// Length of a custom view. Only the units that are set are written, so Weeks = 1
                /// alone produces an object holding just weeks: 1.
                /// </summary>
                [DataContract]
                public class CalendarDuration
                {
                    [DataMember(Name = "days", EmitDefaultValue = false)]
                    [DefaultValue(null)]
                    public int? Days { get; set; }

                    [DataMember(Name = "years", EmitDefaultValue = false)]
                    [DefaultValue(null)]
                    public int? Years { get; set; }

                    [DataMember(Name = "weeks", EmitDefaultValue = false)]
                    [DefaultValue(null)]
                    public int? Weeks { get; set; }
                }

                /// <summary>
                /// View family the custom view derives from; the CalendarViews constructor sets
                /// either list or agenda.
                /// </summary>
                [DataMember(Name = "type", EmitDefaultValue = false)]
                [DefaultValue(null)]
                public string Type { get; set; }

                [DataMember(Name = "duration", EmitDefaultValue = false)]
                [DefaultValue(null)]
                public CalendarDuration Duration { get; set; }

                /// <summary>
                /// Label on the toolbar button. It starts as a fixed English word and may be
                /// replaced by localized text in the CalendarViews constructor.
                /// </summary>
                [DataMember(Name = "buttonText", EmitDefaultValue = false)]
                [DefaultValue(null)]
                public string ButtonText { get; set; }

                [DataMember(Name = "dateAlignment", EmitDefaultValue = false)]
                [DefaultValue(null)]
                public string DateAlignment { get; set; }

                /// <summary>
                /// EmitDefaultValue = true, so unlike the other view members a null here is not
                /// omitted at member level. AgendaCustomNoWeekend sets it to false, while ListAll
                /// and AgendaCustom leave it null.
                /// </summary>
                [DataMember(Name = "weekends", EmitDefaultValue = true)]
                [DefaultValue(null)]
                public bool? Weekends { get; set; }
            }

            /// <summary>
            /// Builds the views in two steps: fixed fallback labels first, then overrides from the
            /// localized text store, so each label has a value even when the store lacks a key.
            /// </summary>
            public CalendarViews()
            {
                ListAll = new CalendarView { ButtonText = "list", Type = "list" };
                // Agenda view spanning one week. AgendaCustomNoWeekend on the next line is
                // identical except for its label and Weekends = false.
                AgendaCustom = new CalendarView { ButtonText = "calendar", Type = "agenda", Duration = new CalendarView.CalendarDuration { Weeks = 1 } };
                AgendaCustomNoWeekend = new CalendarView { ButtonText = "workweek", Type = "agenda", Duration = new CalendarView.CalendarDuration { Weeks = 1 }, Weekends =  false };

                // Fetched on every construction. It must not be null, because TryGet is called on
                // it directly for each of the three keys below.
                IBusinessLayerBase.ILocObject text = LocObjectStoreProvider.Instance["StandardTexte"];

                // A null result keeps the English fallback, so a missing key leaves the default
                // label in place instead of failing. The two lookups below follow the same
                // pattern.
                IBusinessLayerBase.ILocAttribute attribute = text.TryGet("CalendarList");
                if (attribute != null)
                    ListAll.ButtonText = attribute.Text;
                attribute = text.TryGet("CalendarAgenda");
                if (attribute != null)
                    AgendaCustom.ButtonText = attribute.Text;
                attribute = text.TryGet("CalendarAgendaNoWeekend");
                if (attribute != null)
                    AgendaCustomNoWeekend.ButtonText = attribute.Text;
            }

            /// <summary>
            /// Serialized under listAll. Setting DefaultView to KoCalendarOptionsViewEnum.listAll
            /// makes _defaultView emit this same name.
            /// </summary>
            [DataMember(Name = "listAll", EmitDefaultValue = false)]
            [DefaultValue(null)]
            public CalendarView ListAll { get; set; }

            [DataMember(Name = "agendaCustom", EmitDefaultValue = false)]
            [DefaultValue(null)]
            public CalendarView AgendaCustom { get; set; }

            /// <summary>
            /// Same one-week agenda as AgendaCustom with weekends off. No KoCalendarOptionsViewEnum
            /// member carries this name, so DefaultView cannot select it.
            /// </summary>
            [DataMember(Name = "agendaCustomNoWeekend", EmitDefaultValue = false)]
            [DefaultValue(null)]
            public CalendarView AgendaCustomNoWeekend { get; set; }
        }

        /// <summary>
        /// Date range whose DateTime endpoints stay available to server code and are emitted only
        /// as date strings, through _start and _end.
        /// </summary>
        [DataContract]
        public class KoCalendarRange
        {
            /// <summary>
            /// Not a DataMember; the output sees it only through _start.
            /// </summary>
            public DateTime? Start { get; set; }

            public DateTime? End { get; set; }

            /// <summary>
            /// Formats Start as year-month-day and drops the time of day, so a Start late in the
            /// evening still yields only its calendar date. A null Start returns null, so the start
            /// key is omitted.
            /// </summary>
            [DataMember(Name = "start", EmitDefaultValue = false)]
            [DefaultValue(null)]
            public string _start
            {
                get
                {
                    // Checked before .Value, which would throw InvalidOperationException for an
                    // unset Start. _end below guards End the same way.
                    if (Start == null)
                        return null;
                    return Start.Value.ToString("yyyy-MM-dd");
                }
            }

            [DataMember(Name = "end", EmitDefaultValue = false)]
            [DefaultValue(null)]
            public string _end
            {
                get
                {
                    if (End == null)
                        return null;
                    return End.Value.ToString("yyyy-MM-dd");
                }
            }
        }

        /// <summary>
        /// Names are emitted verbatim as defaultView through Enum.GetName, so renaming a member
        /// changes the string sent to the client. _defaultView never writes the numeric values.
        /// </summary>
        [DataContract]
        public enum KoCalendarOptionsViewEnum
        {
            [EnumMember]
            month = 0,
            [EnumMember]
            basicWeek = 1,
            [EnumMember]
            basicDay = 2,
            [EnumMember]
            agendaWeek = 3,
            [EnumMember]
            agendaDay = 4,
            [EnumMember]
            timelineDay = 5,
            [EnumMember]
            timelineWeek = 6,
            [EnumMember]
            timelineMonth = 7,
            [EnumMember]
            timelineYear = 8,
            [EnumMember]
            listAll = 9,
            /// <summary>
            /// Matches the agendaCustom key of CalendarViews. Together with listAll, these are the
            /// only members that refer to the custom views.
            /// </summary>
            [EnumMember]
            agendaCustom = 10
        }

        /// <summary>
        /// Empty, but the _views field initializer runs before it, so constructing options already
        /// reads the localized text store.
        /// </summary>
        public KoCalendarOptions()
        {

        }
        /// <summary>
        /// Properties for the header option.
        /// </summary>
        [DataMember(Name = "header", EmitDefaultValue = false)]
        [DefaultValue(null)]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [Category("KoCalendar")]
        public KoCalendarOptionsHeader Header { get; set; }



        /// <summary>
        /// Properties for the buttonIcons object.
        /// </summary>
        [DataMember(Name = "buttonIcons", EmitDefaultValue = false)]
        [DefaultValue(null)]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [Category("KoCalendar")]
        public KoCalendarOptionsButtonIcons ButtonIcons { get; set; }

        /// <summary>
        /// First Day option.
        /// </summary>
        [DataMember(Name = "firstDay", EmitDefaultValue = false)]
        [DefaultValue(null)]
        public int? FirstDay { get; set; }

        /// <summary>
        /// Weekends option true/false.
        /// </summary>
        [DataMember(Name = "weekends", EmitDefaultValue = true)]
        [DefaultValue(null)]
        public bool? Weekends { get; set; }

        /// <summary>
        /// EmitDefaultValue = true: unlike most options, an unset HiddenDays is not omitted at
        /// member level.
        /// </summary>
        [DataMember(Name = "hiddenDays", EmitDefaultValue = true)]
        [DefaultValue(null)]
        public int[] HiddenDays { get; set; }

        /// <summary>
        /// Week Numbers option true/false.
        /// </summary>
        [DataMember(Name = "weekNumbers", EmitDefaultValue = false)]
        [DefaultValue(null)]
        public bool? WeekNumbers { get; set; }

        /// <summary>
        /// Week Number Calculation local (fixed).
        /// </summary>
        [DataMember(Name = "weekNumberCalculation", EmitDefaultValue = false)]
        [DefaultValue(null)]
        public string WeekNumberCalculation
        {
            get
            {
                // Fixed value with no setter, so every serialization sends local as the week
                // numbering mode.
                return "local";
            }
        }

        /// <summary>
        /// Business Hours properties
        /// </summary>
        [DataMember(Name = "businessHours", EmitDefaultValue = false)]
        [DefaultValue(null)]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [Category("KoCalendar")]
        public KoCalendarOptionsBusinessHours BusinessHours { get; set; }

        /// <summary>
        /// Height
        /// </summary>
        [DataMember(Name = "height", EmitDefaultValue = false)]
        [DefaultValue(null)]
        public int? Height { get; set; }

        /// <summary>
        /// Content Height.
        /// </summary>
        [DataMember(Name = "contentHeight", EmitDefaultValue = false)]
        [DefaultValue(null)]
        public int? ContentHeight { get; set; }

        /// <summary>
        /// Aspect Ratio.
        /// </summary>
        [DataMember(Name = "aspectRatio", EmitDefaultValue = false)]
        [DefaultValue(null)]
        public float? AspectRatio { get; set; }

        /// <summary>
        /// Handle Window Resize.
        /// </summary>
        [DataMember(Name = "handleWindowResize", EmitDefaultValue = false)]
        [DefaultValue(null)]
        public bool? HandleWindowResize { get; set; }

        /// <summary>
        /// Not a DataMember; it only gates Views. Set it to true to send the three custom views
        /// held in _views.
        /// </summary>
        public bool RenderCustomViews
        {
            get; set;
        }
        /// <summary>
        /// Calendar Views.
        /// </summary>
        [DataMember(Name = "views", EmitDefaultValue = false)]
        [DefaultValue(null)]
        public CalendarViews Views
        {
            get
            {
                // While RenderCustomViews is false, returning null together with EmitDefaultValue
                // = false drops the views key entirely. _views itself is kept and is returned
                // as-is once the flag is set.
                if (!RenderCustomViews)
                    return null;
                return _views;
            }
        }

        /// <summary>
        /// Valid Range.
        /// </summary>
        [DataMember(Name = "validRange", EmitDefaultValue = false)]
        [DefaultValue(null)]
        public KoCalendarRange ValidRange { get; set; }

        /// <summary>
        /// Visible Range.
        /// </summary>
        [DataMember(Name = "visibleRange", EmitDefaultValue = false)]
        [DefaultValue(null)]
        public KoCalendarRange VisibleRange { get; set; }

        /// <summary>
        /// View Rendering Function (called after Views rendered).
        /// </summary>
        [JsonConverter(typeof(NoValueQuoteConverter))]
        [DataMember(Name = "viewRender")]
        public string ViewRender { get; set; }

        /// <summary>
        /// View Destroy Function (called after View destroyed).
        /// </summary>
        [DataMember(Name = "viewDestroy", EmitDefaultValue = false)]
        [DefaultValue(null)]
        public string ViewDestroy { get; set; }

        /// <summary>
        /// Day Rendering Function. Not provided by default.
        /// </summary>
        [JsonConverter(typeof(NoValueQuoteConverter))]
        [DataMember(Name = "dayRender", EmitDefaultValue = false)]
        [DefaultValue(null)]
        public string DayRender { get; set; }

        /// <summary>
        /// Window Resize Function (called after calendar has resized. Only occurs if handleWindowResize true).
        /// </summary>
        [DataMember(Name = "windowResize", EmitDefaultValue = false)]
        [DefaultValue(null)]
        public string WindowResize { get; set; }

        /// <summary>
        /// Now Indicator. Draws horizontal line.
        /// </summary>
        [DataMember(Name = "nowIndicator", EmitDefaultValue = false)]
        [DefaultValue(false)]
        public bool NowIndicator { get; set; }

        /// <summary>
        /// Time Zone Option. Currently not supported; local time is used.
        /// </summary>
        [DataMember(Name = "timezone", EmitDefaultValue = false)]
        [DefaultValue(null)]
        public bool Timezone { get { return false; } }

        /// <summary>
        /// Default View Option.
        /// </summary>
        [DataMember(Name = "defaultView", EmitDefaultValue = false)]
        [DefaultValue(KoCalendarOptionsViewEnum.month)]
        public string _defaultView { get { return Enum.GetName(typeof(KoCalendarOptionsViewEnum), DefaultView); } }

        /// <summary>
        /// Default DefaultView.
        /// </summary>
        public KoCalendarOptionsViewEnum DefaultView { get; set; }

        /// <summary>
        /// Not serialized itself; _defaultDate turns it into a year-month-day string, or into null
        /// when it is unset.
        /// </summary>
        public DateTime? DefaultDate { get; set; }

        /// <summary>
        /// Default Date.
        /// </summary>
        [DataMember(Name = "defaultDate", EmitDefaultValue = false)]
        [DefaultValue(null)]
        public string _defaultDate { get {
                if (DefaultDate == null)
                    return null;
                // The time of day is dropped, so any time on the same day produces the same
                // defaultDate string.
                return DefaultDate.Value.ToString("yyyy-MM-dd"); } }


        /// <summary>
        /// Properties for the buttonTextObject object.
        /// </summary>
        [DataMember(Name = "buttonText", EmitDefaultValue = false)]
        [DefaultValue(null)]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [Category("KoCalendar")]
        public KoCalendarOptionsButtonTextObject ButtonTextObject { get; set; }

        /// <summary>
        /// Day Click Function (called when date cell is clicked).
        /// </summary>
        [JsonConverter(typeof(NoValueQuoteConverter))]
        [DataMember(Name = "dayClick")]
        public string DayClick { get; set; }

        /// <summary>
        /// Event Click Function (called when eventslink is clicked).
        /// </summary>
        [JsonConverter(typeof(NoValueQuoteConverter))]
        [DataMember(Name = "eventClick")]
        public string EventClick { get; set; }

        /// <summary>
        /// Event Mouse Over Function (called when the mouse enters an event).
        /// </summary>
        [DataMember(Name = "eventMouseover", EmitDefaultValue = false)]
        [DefaultValue(null)]
        public string EventMouseover { get; set; }

        /// <summary>
        /// Event Mouse Out Function (called when the mouse leaves an event).
        /// </summary>
        [DataMember(Name = "eventMouseout", EmitDefaultValue = false)]
        [DefaultValue(null)]
        public string EventMouseout { get; set; }

        /// <summary>
        /// Computed on each read and never stored, so changes to EventFunction or CalendarEvents
        /// appear in the next serialization. Either source's text is passed through
        /// NoValueQuoteConverter.
        /// </summary>
        [JsonConverter(typeof(NoValueQuoteConverter))]
        [DataMember(Name = "events", EmitDefaultValue = false)]
        public string Events
        {
            get
            {
                // EventFunction takes priority whenever it is neither null nor empty;
                // CalendarEvents is then ignored even if it is populated.
                if (!string.IsNullOrEmpty(EventFunction))
                    return EventFunction;

                // Falls back to the inline event list. For a null or empty list, GetEventsJSON
                // returns null and the events key is omitted.
                return GetEventsJSON(CalendarEvents);
            }
        }
        /// <summary>
        /// Serializes an event list to a compact JSON array string with its own serializer,
        /// independent of how the options object is serialized. A null or empty list yields null
        /// rather than an empty array, and Events depends on that to omit the key.
        /// </summary>
        public string GetEventsJSON(List<KoCalendarEvent> ev)
        {
            string eventstring = null;
            if (ev != null && ev.Count > 0)
            {
  
                // NullValueHandling.Ignore drops unset event fields. ReferenceLoopHandling.Ignore
                // skips a property that points back to an object already being written instead of
                // throwing. EscapeHtml writes characters such as <, >, & and quotes as unicode
                // escapes, which keeps the text from closing a surrounding script block when it is
                // embedded in a page.
                JsonSerializer serializer = new JsonSerializer()
                {
                    NullValueHandling = NullValueHandling.Ignore,
                    ObjectCreationHandling = ObjectCreationHandling.Replace,
                    MissingMemberHandling = MissingMemberHandling.Ignore,
                    DateTimeZoneHandling = DateTimeZoneHandling.Unspecified,
                    ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
                    StringEscapeHandling = StringEscapeHandling.EscapeHtml
                };

                // The writers wrap sb, and sb is read only after both using blocks close, so by
                // then all output has been flushed into it.
                StringBuilder sb = new StringBuilder(); 
                using (StringWriter sw = new StringWriter(sb))
                {
                    // Formatting.None keeps the array on a single line with no indentation.
                    using (JsonTextWriter writer = new JsonTextWriter(sw) { Formatting = Formatting.None, QuoteChar = '\"' })
                    {
                        // Writes the whole list as one JSON array; two events, for example, become
                        // an array of two objects.
                        serializer.Serialize(writer, ev);
                    }
                }
                eventstring = sb.ToString();
            }
            return eventstring;
        }

        /// <summary>
        /// Client-side source for events. It is excluded from the contract and reaches the output
        /// only through Events, where it overrides CalendarEvents.
        /// </summary>
        [IgnoreDataMember]
        [DefaultValue(null)]
        public string EventFunction { get; set; }

        /// <summary>
        /// Server-side event list, excluded from the contract and from designer persistence. It
        /// reaches the output only through Events, and only when EventFunction is null or empty.
        /// </summary>
        [IgnoreDataMember]
        [DefaultValue(null)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<KoCalendarEvent> CalendarEvents { get; set; }

        /// <summary>
        /// All-Day Event Default.
        /// </summary>
        [DataMember(Name = "allDayDefault", EmitDefaultValue = false)]
        [DefaultValue(null)]
        public bool? AllDayDefault { get; set; }

        /// <summary>
        /// Event Data Transformation Function (called when event retrieved from JSON, XML, or JavaScript source).
        /// </summary>
        [DataMember(Name = "eventDataTransform", EmitDefaultValue = false)]
        [DefaultValue(null)]
        public string EventDataTransform { get; set; }

        /// <summary>
        /// Loading Function (called when calendar fetches events from event source function or lazy: true).
        /// </summary>
        [DataMember(Name = "loading", EmitDefaultValue = false)]
        [DefaultValue(null)]
        public string Loading { get; set; }


        /// <summary>
        /// Event Color.
        /// </summary>
        [DataMember(Name = "eventColor", EmitDefaultValue = false)]
        [DefaultValue(null)]
        public string EventColor { get; set; }

        /// <summary>
        /// Event Background Color.
        /// </summary>
        [DataMember(Name = "eventBackgroundColor", EmitDefaultValue = false)]
        [DefaultValue(null)]
        public string EventBackgroundColor { get; set; }


        /// <summary>
        /// Event Border Color.
        /// </summary>
        [DataMember(Name = "eventBorderColor", EmitDefaultValue = false)]
        [DefaultValue(null)]
        public string EventBorderColor { get; set; }

        /// <summary>
        /// Event Text Color.
        /// </summary>
        [DataMember(Name = "eventTextColor", EmitDefaultValue = false)]
        [DefaultValue(null)]
        public string EventTextColor { get; set; }

        /// <summary>
        /// Event Rendering Function (called before event element is rendered).
        /// </summary>
        [DataMember(Name = "eventRender", EmitDefaultValue = false)]
        [DefaultValue(null)]
        public string EventRender { get; set; }


        /// <summary>
        /// Event Rendering Function (called after event element is rendered).
        /// </summary>
        [JsonConverter(typeof(NoValueQuoteConverter))]
        [DataMember(Name = "eventAfterRender")]
        public string EventAfterRender { get; set; }

        /// <summary>
        /// Event Rendering Function (called after ALL events have been rendered).
        /// </summary>
        [DataMember(Name = "eventAfterAllRender", EmitDefaultValue = false)]
        [DefaultValue(null)]
        public string EventAfterAllRender { get; set; }

        /// <summary>
        /// Event Destroying Function (called before rendered event elements are removed).
        /// </summary>
        [DataMember(Name = "eventDestroy", EmitDefaultValue = false)]
        [DefaultValue(null)]
        public string EventDestroy { get; set; }

        /// <summary>
        /// All-Day Slot.
        /// </summary>
        [DataMember(Name = "allDaySlot", EmitDefaultValue = false)]
        [DefaultValue(null)]
        public bool? AllDaySlot { get; set; }

        /// <summary>
        /// All-Day Text.
        /// </summary>
        [DataMember(Name = "allDayText", EmitDefaultValue = false)]
        [DefaultValue(null)]
        public string AllDayText { get; set; }

        /// <summary>
        /// Agenda Event Minimum Height.
        /// </summary>
        [DataMember(Name = "agendaEventMinHeight", EmitDefaultValue = false)]
        [DefaultValue(null)]
        public int? AgendaEventMinHeight { get { return 30; } }

        /// <summary>
        /// slotDuration.
        /// </summary>
        [DataMember(Name = "slotDuration", EmitDefaultValue = false)]
        [DefaultValue(null)]
        public TimeSpan? SlotDuration { get; set; }

        /// <summary>
        /// Slot Label Format.
        /// </summary>
        [DataMember(Name = "slotLabelFormat", EmitDefaultValue = false)]
        [DefaultValue(null)]
        public string SlotLabelFormat { get; set; }

        /// <summary>
        /// Slot Label Interval.
        /// </summary>
        [DataMember(Name = "slotLabelInterval", EmitDefaultValue = false)]
        [DefaultValue(null)]
        public TimeSpan? SlotLabelInterval { get; set; }

        /// <summary>
        /// Snap Duration.
        /// </summary>
        [DataMember(Name = "snapDuration", EmitDefaultValue = false)]
        [DefaultValue(null)]
        public TimeSpan? SnapDuration { get; set; }

        /// <summary>
        /// Scroll Time.
        /// </summary>
        [DataMember(Name = "scrollTime", EmitDefaultValue = false)]
        [DefaultValue(null)]
        public TimeSpan? ScrollTime { get; set; }

        /// <summary>
        /// Min Time.
        /// </summary>
        [DataMember(Name = "minTime", EmitDefaultValue = false)]
        [DefaultValue(null)]
        public TimeSpan? MinTime { get; set; }

        /// <summary>
        /// Max Time.
        /// </summary>
        [DataMember(Name = "maxTime", EmitDefaultValue = false)]
        [DefaultValue(null)]
        public TimeSpan? MaxTime { get; set; }

        /// <summary>
        /// Slot Event Overlap.
        /// </summary>
        [DataMember(Name = "slotEventOverlap", EmitDefaultValue = false)]
        [DefaultValue(null)]
        public bool? SlotEventOverlap { get; set; }

        /// <summary>
        /// Force Event Duration.
        /// </summary>
        [DataMember(Name = "forceEventDuration", EmitDefaultValue = false)]
        [DefaultValue(null)]
        public bool? ForceEventDuration { get; set; }

        /// <summary>
        /// Default Timed Event Duration.
        /// </summary>
        [DataMember(Name = "defaultTimedEventDuration", EmitDefaultValue = false)]
        [DefaultValue(null)]
        public TimeSpan? DefaultTimedEventDuration { get; set; }

        /// <summary>
        /// Editable Option.
        /// </summary>
        [DataMember(Name = "editable", EmitDefaultValue = false)]
        [DefaultValue(null)]
        public bool? Editable { get; set; }

        /// <summary>
        /// Event Start Editable.
        /// </summary>
        [DataMember(Name = "eventStartEditable", EmitDefaultValue = false)]
        [DefaultValue(null)]
        public bool? EventStartEditable { get; set; }

        /// <summary>
        /// Event Duration Editable.
        /// </summary>
        [DataMember(Name = "eventDurationEditable", EmitDefaultValue = false)]
        [DefaultValue(null)]
        public bool? EventDurationEditable { get; set; }

        /// <summary>
        /// Drag Revert Duration.
        /// </summary>
        [DataMember(Name = "dragRevertDuration", EmitDefaultValue = false)]
        [DefaultValue(null)]
        public int? DragRevertDuration { get; set; }

        /// <summary>
        /// Drag Opacity.
        /// </summary>
        [DataMember(Name = "dragOpacity", EmitDefaultValue = false)]
        [DefaultValue(null)]
        public float? DragOpacity { get; set; }

        /// <summary>
        /// Drag Scroll.
        /// </summary>
        [DataMember(Name = "dragScroll", EmitDefaultValue = false)]
        [DefaultValue(null)]
        public bool? DragScroll { get; set; }

        /// <summary>
        /// Event Overlap.
        /// </summary>
        [DataMember(Name = "eventOverlap", EmitDefaultValue = false)]
        [DefaultValue(null)]
        public string EventOverlap { get; set; }

        /// <summary>
        /// Event Constraint.
        /// </summary>
        [DataMember(Name = "eventConstraint", EmitDefaultValue = false)]
        [DefaultValue(null)]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [Category("KoCalendar")]
        public KoCalendarOptionsBusinessHours EventConstraint { get; set; }

        /// <summary>
        /// Event Dragging Begins Function.
        /// </summary>
        [DataMember(Name = "eventDragStart", EmitDefaultValue = false)]
        [DefaultValue(null)]
        public string EventDragStart { get; set; }

        /// <summary>
        /// Event Dragging Stop Function.
        /// </summary>
        [JsonConverter(typeof(NoValueQuoteConverter))]
        [DataMember(Name = "eventDragStop")]
        public string EventDragStop { get; set; }

        /// <summary>
        /// Event Drop Function.
        /// </summary>
        [JsonConverter(typeof(NoValueQuoteConverter))]
        [DataMember(Name = "eventDrop")]
        public string EventDrop { get; set; }

        /// <summary>
        /// Event Resize Start Function.
        /// </summary>
        [DataMember(Name = "eventResizeStart", EmitDefaultValue = false)]
        [DefaultValue(null)]
        public string EventResizeStart { get; set; }

        /// <summary>
        /// Event Resize Stop Function.
        /// </summary>
        [JsonConverter(typeof(NoValueQuoteConverter))]
        [DataMember(Name = "eventResizeStop")]
        public string EventResizeStop { get; set; }

        /// <summary>
        /// Event Resize Function.
        /// </summary>
        [JsonConverter(typeof(NoValueQuoteConverter))]
        [DataMember(Name = "eventResize")]
        public string EventResize { get; set; }


        /// <summary>
        /// Droppable option.
        /// </summary>
        [DataMember(Name = "droppable", EmitDefaultValue = false)]
        [DefaultValue(null)]
        public bool? Droppable { get; set; }

        /// <summary>
        /// Drop Accept Function.
        /// </summary>
        [DataMember(Name = "dropAccept", EmitDefaultValue = false)]
        [DefaultValue(null)]
        public string DropAccept { get; set; }

        /// <summary>
        /// Drop Function.
        /// </summary>
        [DataMember(Name = "drop", EmitDefaultValue = false)]
        [DefaultValue(null)]
        public string Drop { get; set; }

        /// <summary>
        /// Event Receive Function.
        /// </summary>
        [DataMember(Name = "eventReceive", EmitDefaultValue = false)]
        [DefaultValue(null)]
        public string EventReceive { get; set; }


        /// <summary>
        /// Selectable.
        /// </summary>
        [DataMember(Name = "selectable", EmitDefaultValue = false)]
        [DefaultValue(null)]
        public bool? Selectable { get; set; }

        /// <summary>
        /// Select Helper
        /// </summary>
        [DataMember(Name = "selectHelper", EmitDefaultValue = false)]
        [DefaultValue(null)]
        public bool? SelectHelper { get; set; }

        /// <summary>
        /// Unselect Auto
        /// </summary>
        [DataMember(Name = "unselectAuto", EmitDefaultValue = false)]
        [DefaultValue(null)]
        public bool? UnselectAuto { get; set; }

        /// <summary>
        /// Unselect Cancel
        /// </summary>
        [DataMember(Name = "unselectCancel", EmitDefaultValue = false)]
        [DefaultValue(null)]
        public string UnselectCancel { get; set; }

        /// <summary>
        /// Select Overlap
        /// </summary>
        [DataMember(Name = "selectOverlap", EmitDefaultValue = false)]
        [DefaultValue(null)]
        public string SelectOverlap { get; set; }

        /// <summary>
        /// Select Constraint
        /// </summary>
        [DataMember(Name = "selectConstraint", EmitDefaultValue = false)]
        [DefaultValue(null)]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [Category("KoCalendar")]
        public KoCalendarOptionsBusinessHours SelectConstraint { get; set; }

        /// <summary>
        /// Selection Function.
        /// </summary>
        [JsonConverter(typeof(NoValueQuoteConverter))]
        [DataMember(Name = "select", EmitDefaultValue = false)]
        [DefaultValue(null)]
        public string Select { get; set; }

        /// <summary>
        /// Unselection Function.
        /// </summary>
        [JsonConverter(typeof(NoValueQuoteConverter))]
        [DataMember(Name = "unselect", EmitDefaultValue = false)]
        [DefaultValue(null)]
        public string Unselect { get; set; }

        /// <summary>
        /// Select Allow.
        /// </summary>
        [JsonConverter(typeof(NoValueQuoteConverter))]
        [DataMember(Name = "selectAllow", EmitDefaultValue = false)]
        [DefaultValue(null)]
        public string SelectAllow { get; set; }

        /// <summary>
        /// Event Allow.
        /// </summary>
        [JsonConverter(typeof(NoValueQuoteConverter))]
        [DataMember(Name = "eventAllow", EmitDefaultValue = false)]
        [DefaultValue(null)]
        public string EventAllow { get; set; }
    }

}
