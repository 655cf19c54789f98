using System;

namespace Midetec.eCLib.Filters.Types {
    /// <summary>
    /// Date range filter item: a standard range (today, this week, …) or a custom from/to; sends
    /// the first and the last day with the suffixes "From" and "To". The standard ranges are taken
    /// from the client's day (UTC plus TimeZoneOffset hours).
    /// </summary>
    [Filter("9E3B5A20-7C4D-4F61-8B2A-5D7E1C0F4B32")]
    public class DateRangeFilterItem : FilterInstanceItem {
        /// <summary>
        /// Numbers are the keys of the FilterSystemDateRanges lookup rows; 0 is the custom range
        /// GetMetaDateRanges adds, so no member may be 0.
        /// </summary>
        public enum DateRangeMode {
            Today = 1,
            Yesterday = 2,
            ThisWeek = 3,
            LastWeek = 4,
            ThisMonth = 5,
            LastMonth = 6,
            ThisYear = 7,
            LastYear = 8
        }

        #region constructor
        public DateRangeFilterItem(FilterTemplateItem templateItem)
            : base(templateItem) {
        }
        #endregion

        #region public members
        /// <summary>Null is the custom range of From and To.</summary>
        public DateRangeMode? Mode { get; set; }
        public DateTime? From { get; set; }
        public DateTime? To { get; set; }
        /// <summary>Hours the client's clock is ahead of UTC (FilterInstance.SetClientTimeZoneOffset).</summary>
        public double TimeZoneOffset { get; set; }
        #endregion

        #region override FilterInstanceItem
        public override FilterParameter[] GetParameters() {
            DateTime? from = From, to = To;
            if (Mode.HasValue) {
                DateTime today = DateTime.UtcNow.AddHours(TimeZoneOffset).Date;
                int dow = ((int)today.DayOfWeek + 6) % 7; // Monday = 0
                DateTime month = new DateTime(today.Year, today.Month, 1);
                switch (Mode.Value) {
                    case DateRangeMode.Today: from = to = today; break;
                    case DateRangeMode.Yesterday: from = to = today.AddDays(-1); break;
                    case DateRangeMode.ThisWeek: from = today.AddDays(-dow); to = from.Value.AddDays(6); break;
                    case DateRangeMode.LastWeek: from = today.AddDays(-dow - 7); to = from.Value.AddDays(6); break;
                    case DateRangeMode.ThisMonth: from = month; to = month.AddMonths(1).AddDays(-1); break;
                    case DateRangeMode.LastMonth: from = month.AddMonths(-1); to = month.AddDays(-1); break;
                    case DateRangeMode.ThisYear: from = new DateTime(today.Year, 1, 1); to = new DateTime(today.Year, 12, 31); break;
                    case DateRangeMode.LastYear: from = new DateTime(today.Year - 1, 1, 1); to = new DateTime(today.Year - 1, 12, 31); break;
                }
            }
            return new FilterParameter[] {
                new FilterParameter("From", from.HasValue ? (object)from.Value.Date : null),
                new FilterParameter("To", to.HasValue ? (object)to.Value.Date : null)
            };
        }

        protected override void LoadDataValues() {
            int mode = GetValue<int>("Mode", 0);
            Mode = mode == 0 ? (DateRangeMode?)null : (DateRangeMode)mode;
            From = GetValue<DateTime?>("From", null);
            To = GetValue<DateTime?>("To", null);
        }

        protected override void SaveDataValues() {
            SetValue<int>("Mode", Mode.HasValue ? (int)Mode.Value : 0);
            SetValue<DateTime?>("From", From);
            SetValue<DateTime?>("To", To);
        }
        #endregion
    }
}
