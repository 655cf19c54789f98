/*
 * Turns calendar data rows into iCalendar text. Rows enter through AddEventCalRow,
 * AddEventCalTable or the LoadAndAdd methods, which query an EventCal instance. Each row becomes
 * an iCalEvent kept in an in-memory list, in the order it was added. For two row types, extra
 * details are first loaded into the shared _objEventCal and written into the event's description
 * and location. ExportAsString then writes one VCALENDAR with a VEVENT per list entry. Wert and
 * BezAndWert read whatever info row was last loaded into _objEventCal, so that data has to be
 * loaded before they are called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using Midetec.Core;
using Midetec.Core.Data;
using System.ServiceModel;
using System.Xml.Linq;
using System.Xml.XPath;

namespace Midetec.eCLib.EventCal
{
    public class EventCaliCalExporter
    {
        #region iCalEvent
        /// <summary>
        /// Plain holder for the values of one VEVENT; for all-day events DtEnd already holds the
        /// exclusive end that the export writes.
        /// </summary>
        public class iCalEvent
        {
			public DateTime DtStart { get; set; }
			public DateTime DtEnd { get; set; }
			public DateTime DtCreated { get; set; }
			public DateTime DtLastModified { get; set; }
			public Boolean AllDay { get; set; }
			public String Title { get; set; }
			public String Uid { get; set; }
			public String Description { get; set; }
			public String Location { get; set; }
		}
        #endregion
        #region EventCaliCalExporterMode
        /// <summary>
        /// AsEventList writes only the fixed header and the events; AsCalendar also writes the
        /// calendar name, description and relation id headers.
        /// </summary>
        public enum EventCaliCalExporterMode
        {
            AsEventList,
            AsCalendar
        }
		#endregion

		#region Fields
		/// <summary>
		/// Shared by LoadKzaInfoToEvent and BezAndWert: the info loaded by the first is what the
		/// second reads, so it keeps state from one call to the next.
		/// </summary>
		private EventCal _objEventCal;
        private List<iCalEvent> _iCalEvents;

        private String _calendarName = "Ecert";
        public String CalendarName
        {
            get
            {
                return _calendarName;
            }
            set
            {
                _calendarName = value;
            }
        }

        private String _calendarDescription = "Your Ecert handled appointments. Built by Midetec GmbH.";
        public String CalendarDescription
        {
            get
            {
                return _calendarDescription;
            }
            set
            {
                _calendarDescription = value;
            }
        }

        public EventCaliCalExporterMode Mode { get; set; }

        /// <summary>
        /// Written after "eCert-" in X-WR-RELCALID in AsCalendar mode; the empty default gives
        /// "eCert-".
        /// </summary>
        public String CalendarNameUniquePart { get; set; }
        

        #endregion

        #region ctor
        public EventCaliCalExporter(EventCaliCalExporterMode mode, String calendarNameUniquePart = "")
        {
            Mode = mode;
            CalendarNameUniquePart = calendarNameUniquePart;
            _iCalEvents = new List<iCalEvent>();
			_objEventCal = new EventCal();

        }
        #endregion

		#region Methods


		/// <summary>
		/// Returns the list field itself, so entries added or removed through it change what
		/// ExportAsString writes.
		/// </summary>
		public List<iCalEvent> iCalEvents{get{return _iCalEvents;}}
        #region AddEvent, AddEventCalRow
        public void AddiCalEvent(iCalEvent iCalEvent)
        {
            _iCalEvents.Add(iCalEvent);
        }

        /// <summary>
        /// Maps one row to an event and appends it. The title falls back to the Title column when
        /// CategoryAndTitle is empty, and the Uid falls back to the PK_EventCal guid as text.
        /// </summary>
        public void AddEventCalRow( DataRow drEventCal)
        {
            iCalEvent iCalEvent = new iCalEvent();
            iCalEvent.AllDay = drEventCal.FieldI<Boolean>("AllDay");
            iCalEvent.Description =  drEventCal.FieldI<String>("Description","");
            iCalEvent.Title = drEventCal.FieldI<String>("CategoryAndTitle");
            if(String.IsNullOrEmpty(iCalEvent.Title))
                iCalEvent.Title = drEventCal.FieldI<String>("Title");
            iCalEvent.Uid = drEventCal.FieldI<String>("Uid");
            if (String.IsNullOrEmpty(iCalEvent.Uid))
                iCalEvent.Uid = drEventCal.FieldI<Guid>("PK_EventCal").ToString();

            iCalEvent.DtEnd = drEventCal.FieldI<DateTime>("DtEnd");
            // iCalendar treats DTEND as exclusive, so all-day ends move one day later: an all-day
            // event stored as ending on the fifth is exported ending on the sixth, at the same
            // time of day.
            if (iCalEvent.AllDay) iCalEvent.DtEnd = iCalEvent.DtEnd.AddDays(1);
            iCalEvent.DtStart = drEventCal.FieldI<DateTime>("DtStart");
            iCalEvent.DtLastModified = drEventCal.FieldI<DateTime>("TimeStamp");
            iCalEvent.DtCreated = drEventCal.FieldI<DateTime>("TimeStampAnl");
            iCalEvent.Location = drEventCal.FieldI<String>("Location");

            // The type is cast straight from the integer column; types other than the two below
            // get only the values read from the row.
            EventCal.EventCalType eventCalType = (EventCal.EventCalType)drEventCal.Field<Int32>("FK_EventCalType");

            if (eventCalType == EventCal.EventCalType.KonZertSammelauftrag)
            {
                Guid fkKza = drEventCal.FieldI<Guid>("FK_KonZertSammelauftrag");
                LoadKzaInfoToEvent(fkKza, iCalEvent);
            }
            else if (eventCalType == EventCal.EventCalType.AuditplanEvent)
            {
                Guid fkAuditplanEvent = drEventCal.FieldI<Guid>("FK_AuditplanEvent");
				LoadAuditplanEventInfoToEvent(fkAuditplanEvent, iCalEvent);

			}


			// Added only after the type-specific loading, so the stored event already carries the
			// extra description and location.
			this._iCalEvents.Add(iCalEvent);


        }

        public void AddEventCalTable(DataTable dtEventCal)
        {
            foreach (DataRow drEventCal in dtEventCal.Rows)
            {
                // Reading values from a deleted DataRow throws in ADO.NET, so such rows are
                // skipped instead of mapped.
                if (drEventCal.RowState == DataRowState.Deleted) continue;
                else AddEventCalRow(drEventCal);
            }
        }

        #endregion

        #region ExportAsString
        /// <summary>
        /// Builds the whole calendar in memory. The header comes first, then the mode-specific
        /// calendar headers, then one block per event in list order, and finally the closing line.
        /// </summary>
        public String ExportAsString() {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("BEGIN:VCALENDAR");
			sb.AppendLine("PRODID:-//www.calendar-vendor.example//EventCaliCalExporter//EN");
			sb.AppendLine("VERSION:2.0");
			sb.AppendLine("CALSCALE:GREGORIAN");
			sb.AppendLine("METHOD:PUBLISH");

            if(Mode == EventCaliCalExporterMode.AsCalendar)
            {
                sb.AppendLine("X-WR-CALNAME:" + CalendarName);
				sb.AppendLine("X-WR-CALDESC:" + CalendarDescription);
				sb.AppendLine("NAME:"+ CalendarName);
                sb.AppendLine(string.Format("X-WR-RELCALID:{0}-{1}", "eCert", CalendarNameUniquePart));
            }
            foreach(var evt in this._iCalEvents)
            {
                sb.AppendLine("BEGIN:VEVENT");
                sb.AppendLine("SUMMARY:" + evt.Title);
                sb.AppendLine("STATUS:CONFIRMED");
                // DTSTAMP is the export time in UTC with a literal Z. The other timestamps are
                // written from the stored values without a zone suffix.
                sb.AppendLine(string.Format("DTSTAMP:{0:yyyyMMddTHHmmssZ}", DateTime.UtcNow));
				// Each CRLF in the description becomes an escaped \n followed by a space, which
				// keeps the property on one output line; the next call ends that line.
				sb.Append("DESCRIPTION:" + evt.Description.Replace("\r\n","\\n "));
				sb.AppendLine("");
				// LOCATION is left out entirely when it is empty.
				if(!String.IsNullOrEmpty(evt.Location)) 
					sb.AppendLine("LOCATION:" + evt.Location);
				sb.AppendLine(string.Format("DTSTART:{0:yyyyMMddTHHmmss}", evt.DtStart));
				sb.AppendLine(string.Format("DTEND:{0:yyyyMMddTHHmmss}", evt.DtEnd));
				sb.AppendLine(string.Format("DTCREATED:{0:yyyyMMddTHHmmss}", evt.DtCreated));
                sb.AppendLine(string.Format("LAST-MODIFIED:{0:yyyyMMddTHHmmss}", evt.DtLastModified));
                
				sb.AppendLine("UID:" + evt.Uid);
                sb.AppendLine("TRANSP:OPAQUE");
				sb.AppendLine("END:VEVENT");
            }
            sb.AppendLine("END:VCALENDAR");
            return sb.ToString();
        }
        #endregion

        #region LoadAndAddEventCal
        /// <summary>
        /// Loads the person's events, limited by the optional date range, and appends them to any
        /// events already in the list; nothing is cleared first.
        /// </summary>
        public void LoadAndAddEventCal(Guid pkPerson, DateTime? loadDtFrom, DateTime? loadDtTo)
        {
            EventCal objEventCal = new EventCal();
            objEventCal.GetDatenPa(pkPerson, EventCal.EventCalType.NotSet, false
                , dateFrom: loadDtFrom, dateTo: loadDtTo);
            AddEventCalTable(objEventCal.DtEventCalPa);
        }

		/// <summary>
		/// Passes Guid.Empty as the person and filters by the audit plan key instead.
		/// </summary>
		public void LoadAndAddEventCalAuditplan(Guid pkAuditplan)
		{
			EventCal objEventCal= new EventCal();
            // Wir hohlen uns die daten weil pkAuditplan muss nicht gesetzt sein
			objEventCal.GetDatenPa(Guid.Empty, EventCal.EventCalType.NotSet, false
				, fk_Auditplan: pkAuditplan);
			AddEventCalTable(objEventCal.DtEventCalPa);
		}
		#endregion

		#region GetHtmlDescription
		/// <summary>
		/// Loads the KZA info into the shared _objEventCal, then replaces the event's description
		/// with an address, contact and inspection block built from it. A value of 1 for the
		/// Web.Card.View.Format setting (also the default) gives "PLZ Ort" and "Bundesland Land"
		/// lines. Any other value gives "Ort Bundesland" followed by PLZ.
		/// </summary>
		public void LoadKzaInfoToEvent(Guid fkKza, iCalEvent iCalEvent)
        {
			_objEventCal.GetDatenEventCalKZAInfo(fkKza, false);

            StringBuilder sb = new StringBuilder();

			sb.AppendLine("");
			sb.AppendLine("");
			sb.AppendLine("");


            Boolean bDeu = _objEventCal.LoadEinstellung("Web.Card.View.Format",1) == 1;

			sb.AppendLine(Wert("Name") + " ");
			sb.AppendLine(Wert("Strasse") + " ");
			sb.AppendLine(Wert("Strasse2") + " ");
			if (bDeu)
			{
				sb.AppendLine(Wert("PLZ") + " " + Wert("Ort") + " ");
				sb.AppendLine(Wert("Bundesland") + " " + Wert("Land") + " ");
			}
			else
			{
				sb.AppendLine(Wert("Ort") + " " + Wert("Bundesland") + " ");
				sb.AppendLine(Wert("PLZ") + " ");
			}
			sb.AppendLine(" ");
			sb.AppendLine(Wert("Telefon") + " ");
			sb.AppendLine(Wert("Mobil") + " ");
			sb.AppendLine(Wert("EMail") + " ");
			sb.AppendLine(" ");
			// Labelled lines show the attribute label followed by the value, with "-" when the
			// column is missing or empty.
			sb.AppendLine(BezAndWert("Nr1", "Nr1") + " ");
			sb.AppendLine(" ");
			sb.AppendLine(" ");
			sb.AppendLine(BezAndWert("InspectionNumber", "InspectionNumber") + " ");
			sb.AppendLine(BezAndWert("KontrollArt", "KontrollArt") + " ");
			sb.AppendLine(BezAndWert("Workflowschritt", "Workflowschritt") + " ");
			sb.AppendLine(BezAndWert("AllKDLs", "AllKDLs") + " ");
			sb.AppendLine(BezAndWert("Facilities", "Facilities") + " ");
			sb.AppendLine(" ");



			iCalEvent.Description = sb.ToString();

			// If no location is specified, we'll use the companies address
			if(String.IsNullOrEmpty(iCalEvent.Location))
            {
                StringBuilder sbAddress = new StringBuilder();
                sbAddress.Append(Wert("Strasse") + " ");
                if (bDeu)
                {
                    sbAddress.Append(Wert("PLZ") + " " + Wert("Ort") + " ");
                    sbAddress.Append(Wert("Bundesland") + " " + Wert("Land") + " ");
                }
                else
                {
                    sbAddress.Append(Wert("Ort") + " " + Wert("Bundesland") + " ");
                    sbAddress.Append(Wert("PLZ") + " ");
                }

                iCalEvent.Location += sbAddress.ToString();
            }

		}

		public void LoadAuditplanEventInfoToEvent(Guid fkAuditplanevent, iCalEvent iCalEvent)
		{
			// Loads the audit plan event info into the shared _objEventCal, replacing whatever it
			// held before.
			_objEventCal.GetDatenEventCalAuditplanEventInfo(fkAuditplanevent, false, null);

			StringBuilder sb = new StringBuilder();

			sb.AppendLine("");
			sb.AppendLine("");
			sb.AppendLine("");

		}
		#endregion

		#region Wert, BezAndWert



		/// <summary>
		/// Returns only the raw value as text, or an empty string when the info row has no such
		/// column.
		/// </summary>
		private string Wert(String columnname)
		{
			return BezAndWert(null, columnname);
		}

		/// <summary>
		/// Fetches the current info row from _objEventCal on every call. Given an attribute, it
		/// returns "label: value", taking the label from AttributBez with the attribute as its
		/// fallback. For example, a present but empty column gives "label: -".
		/// </summary>
		private string BezAndWert(String attribut, String columnname)
		{
			DataRow drKzaInfo = _objEventCal.GetDatenEventCalKZAInfoRow();
			if(!String.IsNullOrEmpty(attribut))
			{
				String strWert = drKzaInfo.Table.Columns.Contains(columnname) ? ConvertEx.ToString(drKzaInfo[columnname]) : "-";
				if (String.IsNullOrEmpty(strWert))
					strWert = "-";
				return $"{_objEventCal.AttributBez("EventCal", attribut, attribut)}: {strWert}";
			}
			else
			{
				return $"{(drKzaInfo.Table.Columns.Contains(columnname) ? ConvertEx.ToString(drKzaInfo[columnname]) : String.Empty)}";
			}
		}
		#endregion

		#endregion
	}
}
