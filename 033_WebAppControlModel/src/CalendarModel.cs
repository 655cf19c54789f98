using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;
using Midetec.Core.Data;
using Midetec.eCLib.EventCal;

namespace WebApp.ControlModel
{
    /// <summary>
    /// Turns the rows of the DataObjekt table into calendar events for the browser widget;
    /// postbacks carry nothing back.
    /// </summary>
    public class CalendarModel : ListModelBase<KoCalendarEvent>
    {
        #region Properties (2) 

        /// <summary>
        /// Ein Rowfilter in SQL Syntax kann angegeben werden.
        /// Es werden nur Zeilen angezeigt, auf die der Filter zutrifft
        /// </summary>
        [DefaultValue(null),Description("Ein Rowfilter in SQL Syntax kann angegeben werden. Es werden nur Zeilen angezeigt, auf die der Filter zutrifft")]
        public string RowFilter { get; set; }

        /// <summary>
        /// Enthält nach dem Databinden die Kalendereinträge, die aus dem Data Object entnommen wurden
        /// </summary>
        /// <value>
        /// Die Kalendereinträge
        /// </value>
        public List<KoCalendarEvent> CalendarEvents
        {
            get { return _calendarEvents; }
        }

       
        #endregion Properties 

        #region Methods (5) 

        // Protected Methods (2) 

        protected override void doProcessPostback(DataSet daten)
        {
        }

        protected override void doDataBind(DataSet dsDaten, DataSet dsMetaDaten)
        {
            // With a missing table, DataSource and the previous events are left as they were.
            DataTable fromDataObject = dsDaten.GetTable(DataObjekt);

            if (fromDataObject == null)
            {
                return;
            }
            DataSource = fromDataObject;

            //Clear vorhandene Liste der Kalendereinträge ggf.NULL=>0
            _calendarEvents.Clear();

            // The list is cleared and refilled on each bind, so CalendarEvents only ever holds the
            // last bind's result.
            _calendarEvents.AddRange(GetItems());
        }

        /// <summary>
        /// This is lazy: the filter and Select run only when the caller enumerates.
        /// </summary>
        public override IEnumerable<KoCalendarEvent> GetItems()
        {
            if (string.IsNullOrEmpty(DataObjekt) || DataSource == null)
            {
                yield break;
            }

            // In folgende Table wird über RowFilter ggf der Suchtext eingefügt,
            var tabelleGefiltert = DataSource;
            if (!string.IsNullOrEmpty(RowFilter))
            {
                // This sets the filter on the shared DefaultView, so it stays in force for other
                // users of the table after this call.
                tabelleGefiltert.DefaultView.RowFilter = RowFilter;
            }

            string rowFilter = tabelleGefiltert.DefaultView.RowFilter;
            // With BindItemsToTable the rows are selected without the view filter, while the
            // view's sort is still applied.
            if (BindItemsToTable)
            {
                // Ich will den Filter im Zugriff auf die Tabelle auslassen, da dann 
                // die angehängten Elemente der Tabelle im Filter mit auftauchen
                rowFilter = null;
            }
            string sortFilter = tabelleGefiltert.DefaultView.Sort;
            // CurrentRows skips deleted rows and takes the current values of modified ones.
            DataRow[] rows = tabelleGefiltert.Select(rowFilter, sortFilter, DataViewRowState.CurrentRows);


            for (int z = 0; z < rows.Length; z++)
                yield return CreateKoCalendarEvent(rows[z]);
        }

        private KoCalendarEvent CreateKoCalendarEvent(DataRow row)
        {
            // Es wird geprüft, ob die Kategorie mit " - " beginnt, wenn dem so ist, wird der Prefix abgeschnitten.

            string categoryAndTitle = row.FieldI("CategoryAndTitle", null as string);
            // The leading " - " is cut only when something follows it, so a value of exactly " - "
            // stays as it is.
            if (!string.IsNullOrEmpty(categoryAndTitle) && categoryAndTitle.Length > 3 && categoryAndTitle.StartsWith(" - "))
            {
                categoryAndTitle = categoryAndTitle.Substring(3);
            }

            KoCalendarEvent calendarEvent = new KoCalendarEvent
            {
                Title = categoryAndTitle, 
                Uid = row.FieldI("Uid", null as string), 
                Description = row.FieldI("Description", null as string), 
                Start = row.FieldI("DtStart",new System.DateTime()),
                End = row.FieldI("DtEnd", null as System.DateTime?),
                PK = row.FieldI<System.Guid>("PK_EventCal", new System.Guid()).ToString(),
                AllDay = row.FieldI("AllDay", false),
                
                Editable = row.FieldI("ReadOnly", false) == true ? false: (bool?)null
            };
            
            // The four parts are always joined with spaces, even when empty, so the class string
            // can hold repeated or trailing blanks, for example "a  b " when the category class is
            // empty.
            calendarEvent.CssClass = ValidCss(row.FieldI("CssClassType", null as string))
                                            + " " + ValidCss(row.FieldI("CssClassCat", null as string))
                                            + " " + ValidCss(row.FieldI("CssClass", null as string))
                                            + " " + (row.FieldI("Invalid", false) ? "invalid" : "");
            calendarEvent.BorderColor = row.FieldI("ColorBorder", null as string);
            calendarEvent.BackgroundColor = row.FieldI("ColorBG", null as string);
            calendarEvent.Activity = row.FieldI("Activity", null as string);
            calendarEvent.Auditors = row.FieldI("Auditors", null as string);
            calendarEvent.Location = row.FieldI("Location", null as string);
            calendarEvent.Services = row.FieldI("Services", null as string);

            // The status name comes from the numeric status column; a missing column gives 0, and
            // a number with no enum member makes GetName return null, so ToLowerInvariant throws.
            calendarEvent.CssClass += " " + System.Enum.GetName(typeof(EventCal.EventCalStatus), row.FieldI("FK_EventCalStatus", 0)).ToLowerInvariant();

            // For all-day events, start and end are both inclusive days, and one day is added to
            // the end here. Example: a one-day event on the 5th with no end gets End = 5th, then
            // the 6th.
            if (calendarEvent.AllDay)
            {
                //Allday Events stellen Start und Ende incl. dar (im Calendar.js wird end ein Tag hinzugefügt!!)
                if (calendarEvent.End == null)
                {
                    calendarEvent.End = calendarEvent.Start;
                }
                // This runs exactly once per row, so binding the same event again does not push
                // the end further; do not also add the day on the client side.
                calendarEvent.End = calendarEvent.End.Value.AddDays(1);
            }

            return calendarEvent;
        }
        private string ValidCss(string classname)
        {
            // A null column value yields an empty class rather than an exception.
            if (classname == null) classname = string.Empty;
            // Every run of characters outside letters, digits, '_', '-' and '#' becomes one '_',
            // and '#' then becomes a space, so one column value can give several classes. Example:
            // "x y#z" becomes "x_y z".
            classname = Regex.Replace(classname, @"[^a-zA-Z0-9_\-#]+", "_");
            return classname.Replace('#', ' ');
        }
        #endregion Methods 

        #region Fields (1) 
        private readonly List<KoCalendarEvent> _calendarEvents = new List<KoCalendarEvent>();
        #endregion Fields

    }

    /// <summary>
    /// see the FullCalendar Event Object documentation
    /// </summary>
    [DataContract]
    public class KoCalendarEvent
    {
        #region Properties (18) 

        /// <summary>
        /// In FullCalendar id
        /// </summary>
        [DataMember(Name="id", EmitDefaultValue=false),DefaultValue(null)]
        public string Uid { get; set; }

        /// <summary>
        /// In FullCalendar title
        /// </summary>
        [DataMember(Name = "title", EmitDefaultValue = true), DefaultValue("")]
        public string Title { get; set; }

        /// <summary>
        /// In FullCalendar description
        /// </summary>
        [DataMember(Name = "description", EmitDefaultValue = true), DefaultValue("")]
        public string Description { get; set; }

        /// <summary>
        /// In FullCalendar location
        /// </summary>
        [DataMember(Name = "location", EmitDefaultValue = true), DefaultValue("")]
        public string Location { get; set; }

        /// <summary>
        /// In FullCalendar auditors
        /// </summary>
        [DataMember(Name = "auditors", EmitDefaultValue = true), DefaultValue("")]
        public string Auditors { get; set; }

        /// <summary>
        /// In FullCalendar services
        /// </summary>
        [DataMember(Name = "services", EmitDefaultValue = true), DefaultValue("")]
        public string Services { get; set; }

        /// <summary>
        /// In FullCalendar activity
        /// </summary>
        [DataMember(Name = "activity", EmitDefaultValue = true), DefaultValue("")]
        public string Activity { get; set; }

        /// <summary>
        /// In FullCalendar pk
        /// </summary>
        [DataMember(Name = "pk", EmitDefaultValue = true), DefaultValue("")]
        public string PK { get; set; }

        /// <summary>
        /// In FullCalendar allDay
        /// </summary>
        [DataMember(Name = "allDay", EmitDefaultValue = false), DefaultValue(false)]
        public bool AllDay { get; set; }

        /// <summary>
        /// In FullCalendar editable
        /// </summary>
        [DataMember(Name = "editable", EmitDefaultValue = false), DefaultValue(null)]
        public bool? Editable { get; set; }

        /// <summary>
        /// In FullCalendar start
        /// </summary>
        [DataMember(Name = "start", EmitDefaultValue = false), DefaultValue(null)]
        public System.DateTime Start { get; set; }

        /// <summary>
        /// In FullCalendar end
        /// </summary>
        [DataMember(Name = "end", EmitDefaultValue = false), DefaultValue(null)]
        public System.DateTime? End { get; set; }

        /// <summary>
        /// In FullCalendar url
        /// </summary>
        [DataMember(Name = "url", EmitDefaultValue = false), DefaultValue(null)]
        public string Url { get; set; }

        /// <summary>
        /// In FullCalendar className
        /// </summary>
        [DataMember(Name = "className", EmitDefaultValue = false), DefaultValue(null)]
        public string CssClass { get; set; }

        /// <summary>
        /// In FullCalendar color
        /// </summary>
        [DataMember(Name = "color", EmitDefaultValue = false), DefaultValue(null)]
        public string Color { get; set; }

        /// <summary>
        /// In FullCalendar backgroundColor
        /// </summary>
        [DataMember(Name = "backgroundColor", EmitDefaultValue = false), DefaultValue(null)]
        public string BackgroundColor { get; set; }

        /// <summary>
        /// In FullCalendar borderColor
        /// </summary>
        [DataMember(Name = "borderColor", EmitDefaultValue = false), DefaultValue(null)]
        public string BorderColor { get; set; }

        /// <summary>
        /// In FullCalendar textColor
        /// </summary>
        [DataMember(Name = "textColor", EmitDefaultValue = false), DefaultValue(null)]
        public string TextColor { get; set; }

        #endregion Properties 

    }
}
