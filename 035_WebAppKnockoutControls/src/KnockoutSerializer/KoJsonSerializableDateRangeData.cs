 /*
  * Holds a date range as a start and an end date. The client-side constructor, reached through
  * CreateDateRange from the JSON converter, sets hasValue for a usable start and hasExtendedValue
  * for a usable end. The model-side constructor always sets hasValue. Both property setters store
  * the dates with UTC kind, and getValue and getExtendedValue return the start and the end.
  */
 using System;
using WebApp.ControlModel;
using System.Runtime.Serialization;
using WebApp.ControlModel.Interfaces;

namespace WebApp.KnockoutControls.KnockoutSerializer
{
    [DataContract(IsReference = false)]
    public class KoJsonSerializableDateRangeData : KoSerializableData
    {
        private DateTime? dateFrom;
        private DateTime? dateTo;

        protected KoJsonSerializableDateRangeData(KoSerializableInfo info, DateTime? dateFrom, DateTime? dateTo)
            :base(info)
        {
            this.DateFrom = dateFrom;
            this.DateTo = dateTo;
            // Both flags start false, and a null or DateTime.MinValue end leaves its flag false; a
            // range with only an end date therefore has hasExtendedValue true but hasValue false.
            this.hasValue = this.hasExtendedValue = false;
            if (DateFrom != null)
            {
                if (DateFrom != null && DateFrom != DateTime.MinValue)
                {
                    this.hasValue = true;
                }
            }

            if (this.DateTo != null)
            {
                if (DateTo != null && DateTo != DateTime.MinValue)
                {
                    this.hasExtendedValue = true;
                }
            }
        }

        public static KoJsonSerializableDateRangeData CreateDateRange(KoSerializableInfo info, DateTime? dateFrom, DateTime? dateTo)
        {
            return new KoJsonSerializableDateRangeData(info, dateFrom, dateTo);
        }

        public KoJsonSerializableDateRangeData(IWebAppControlModelNode _model, IWebAppControlModelView view, DateTime? dateFrom, DateTime? dateTo)
            : base(_model, view)
        {
            this.DateFrom = dateFrom;
            this.DateTo = dateTo;
            // hasValue is set true even when both dates are null, and hasExtendedValue is not
            // touched here.
            this.hasValue = true;
        }

        /// <summary>
        /// Written even when null, as a JSON null.
        /// </summary>
        [DataMember(Name = "dateFrom", EmitDefaultValue = true)]
        public DateTime? DateFrom
        {
            get
            {
                return this.dateFrom;
            }
            set
            {
                // The value is rebuilt from its parts with DateTimeKind.Utc. The clock time is
                // kept as it is rather than converted, and anything finer than a millisecond is
                // dropped, so a Local 10:30 stays 10:30 but is marked UTC.
                if (value.HasValue)
                {
                    var serializedDateFrom = value.Value;
                    dateFrom = new DateTime(serializedDateFrom.Year, serializedDateFrom.Month, serializedDateFrom.Day, serializedDateFrom.Hour, serializedDateFrom.Minute,
                                            serializedDateFrom.Second, serializedDateFrom.Millisecond, DateTimeKind.Utc);
                }
                else
                {
                    dateFrom = null;
                }
            }
        }


        [DataMember(Name = "dateTo", EmitDefaultValue = true)]
        public DateTime? DateTo
        {
            get
            {
                return this.dateTo;
            }
            set
            {
                // Same UTC relabelling as DateFrom, with the same loss below a millisecond.
                if (value.HasValue)
                {
                    var serializedDateTo = value.Value;
                    dateTo = new DateTime(serializedDateTo.Year, serializedDateTo.Month, serializedDateTo.Day, serializedDateTo.Hour, serializedDateTo.Minute,
                                            serializedDateTo.Second, serializedDateTo.Millisecond, DateTimeKind.Utc);
                }
                else
                {
                    dateTo = null;
                }
            }
        }

        public override object getExtendedValue()
        {
            return DateTo;
        }

        public override object getValue()
        {
            return DateFrom;
        }
    }

 
}
