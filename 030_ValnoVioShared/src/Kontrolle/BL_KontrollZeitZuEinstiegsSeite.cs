/*
 * Works with a table of control time entries. The constructor keeps a copy of the source table
 * with defaults for newly added rows. Recalculate fills in per-row durations and computes overall
 * totals, and WriteKontrollZeit pushes an edited table back into a target table. CheckTimeDuration
 * chooses between that per-row calculation and a plain start-to-end calculation. Both paths return
 * a CalulationResult whose hours and minutes are split from one minute total.
 */
using System;
using System.Data;
using Midetec.Core.Data;

namespace ValnoVio.Shared.Kontrolle
{
    public class BL_KontrollZeitZuEinstiegsSeite
    {
        public DataTable DtKontrollZeitZuEinstiegsSeite
        {
            get;
            set;
        }

        public DataTable DtAuditplanAuditbegleitungPersonen
        {
            get;
            private set;
        }

        public BL_KontrollZeitZuEinstiegsSeite(DataTable dtSource)
        {
            DtKontrollZeitZuEinstiegsSeite = ReadKontrollZeit(dtSource);
        }

        /// <summary>
        /// The caller's table is copied, so adding the bool Select column at position 0 leaves the
        /// original schema untouched.
        /// </summary>
        public void SetAuditPersonen(DataTable dt)
        {
            DtAuditplanAuditbegleitungPersonen = dt.Copy();
            DtAuditplanAuditbegleitungPersonen.Columns.Add("Select", typeof(bool)).SetOrdinal(0);
        }

        /// <summary>
        /// The defaults apply only to rows added later, and DateTime.Today is read once here. Each
        /// named column must exist, or the indexer returns null and the assignment throws.
        /// </summary>
        public static DataTable ReadKontrollZeit(DataTable dtSource)
        {
            var dt = dtSource.Copy();
            dt.Columns["Datum"].DefaultValue = DateTime.Today;
            dt.Columns["ZeitVon"].DefaultValue = DateTime.Today;
            dt.Columns["ZeitBis"].DefaultValue = DateTime.Today;
            dt.Columns["FK_Konzertsammelauftrag"].DefaultValue = dtSource.Columns["FK_Konzertsammelauftrag"].DefaultValue;

            dt.Columns["Dauer"].DefaultValue = 0;
            dt.Columns["Stunden"].DefaultValue = 0;
            dt.Columns["Minuten"].DefaultValue = 0;

            return dt;
        }

        /// <summary>
        /// Rows.Find needs a primary key, so PK_KontrollZeitZuEinstiegsSeite becomes the key when
        /// the source has none. Target rows whose key is missing from the source, or deleted there,
        /// are marked Deleted. Merge with preserveChanges false then copies the source rows over
        /// the target.
        /// </summary>
        public static void WriteKontrollZeit(DataTable dtSource, DataTable dtTarget)
        {
            if (dtSource.PrimaryKey == null || dtSource.PrimaryKey.Length == 0)
            {
                dtSource.PrimaryKey = new DataColumn[] {dtSource.Columns["PK_KontrollZeitZuEinstiegsSeite"]};
            }

            dtSource.Select();

            var drs = dtTarget.Select();
            for (var i = 0; i < drs.Length; i++)
            {
                // Rows that are already deleted are skipped, because reading a column of a deleted
                // row throws.
                if (drs[i].RowState != DataRowState.Deleted)
                {
                    var dr = dtSource.Rows.Find(drs[i]["PK_KontrollZeitZuEinstiegsSeite"]);
                    if (dr == null || dr.RowState == DataRowState.Deleted )
                    {
                        drs[i].Delete();
                    }
                }   
            }

            dtTarget.Merge(dtSource, false);
        }

        /// <summary>
        /// Returns a result with canCalculate false when dtKZ is null or has no live row. DatumVon
        /// is the earliest start and DatumBis the latest end across live rows, each built from the
        /// row date plus the time of day.
        /// </summary>
        public static CalulationResult Recalculate(DataTable dtKZ)
        {
            CalulationResult reslt = new CalulationResult();
            reslt.UseKontrollZeitZuEinstiegsSeite = true;

            if (dtKZ == null)
            {
                return reslt;
            }

            var drs = dtKZ.Select();

            int minutes_total = 0;
            DateTime? datumVon=null;
            DateTime? datumBis=null;
            for (int i = 0; i < drs.Length; i++)
            {
                bool deleted = drs[i].RowState == DataRowState.Deleted;
                // When __RowStatus is present and non-null, it decides instead of RowState: the
                // value 3 marks the row as deleted.
                if (dtKZ.Columns.Contains("__RowStatus") && !drs[i].IsNull("__RowStatus"))
                {
                    deleted = (int)drs[i]["__RowStatus"] == 3;
                }

                if (deleted)
                {
                    continue;
                }

                reslt.canCalculate = true;

                // A missing date falls back to today. Only the time of day of ZeitVon and ZeitBis is
                // used, placed on that date.
                DateTime datum = drs[i].FieldNullable<DateTime>("Datum") ?? DateTime.Today;
                DateTime dateTimeFrom = drs[i].FieldI("ZeitVon", new DateTime()); 
                DateTime dateTimeTo = drs[i].FieldI("ZeitBis", new DateTime());

                dateTimeFrom = datum.Add(dateTimeFrom.TimeOfDay);
                dateTimeTo = datum.Add(dateTimeTo.TimeOfDay);

                TimeSpan TimeFrom = dateTimeFrom.TimeOfDay;
                TimeSpan TimeTo = dateTimeTo.TimeOfDay;

                if (!datumVon.HasValue || datumVon.Value > dateTimeFrom)
                {
                    datumVon = dateTimeFrom;
                }

                if (!datumBis.HasValue || datumBis.Value < dateTimeTo)
                {
                    datumBis = dateTimeTo;
                }

                bool differentDays = false;
                // A start later than the end, such as 22:00 to 01:00, is not wrapped past
                // midnight. The end is clamped to the start, giving a duration of 0, and ZeitBis
                // is written back as the start.
                if (TimeFrom > TimeTo)
                { //Chechk von-datum grösser als bis-datum
                    TimeTo = TimeFrom;
                    differentDays = true;
                }

                // Counts whole minutes, because Math.Floor drops seconds. For example, 08:15 to
                // 10:40 gives 640 - 495 = 145 minutes, stored as Stunden 2 and Minuten 25.
                int minutes = (int) Math.Floor(TimeTo.TotalMinutes) - (int)Math.Floor(TimeFrom.TotalMinutes);

                int hours = minutes/60;
                int minutes2 = minutes%60;

                // The row is edited only when a stored value is missing or differs, so a row whose
                // values already match keeps its RowState.
                if (drs[i]["ZeitBis"] == DBNull.Value || (DateTime)drs[i]["ZeitBis"] != dateTimeTo
                    || drs[i]["Dauer"] == DBNull.Value || (Int32)drs[i]["Dauer"] != minutes
                    || drs[i]["Stunden"] == DBNull.Value || (Int32)drs[i]["Stunden"] != hours
                    || drs[i]["Minuten"] == DBNull.Value || (Int32)drs[i]["Minuten"] != minutes2)
                {
                    drs[i].BeginEdit();
                    if (differentDays)
                    {
                        drs[i].SetFieldI("ZeitBis", dateTimeFrom);
                    }
                    drs[i].SetFieldI("Dauer", minutes);
                    drs[i].SetFieldI("Stunden", hours);
                    drs[i].SetFieldI("Minuten", minutes2);
                    drs[i].EndEdit();
                }

                // The minutes of all rows are summed before splitting, so rows of 50 and 40
                // minutes total 1 hour 30 minutes.
                minutes_total = minutes_total + minutes;
            }

            reslt.StundenTotal = minutes_total/60;
            reslt.MinutenTotal = minutes_total%60;
            reslt.DatumVon = datumVon;
            reslt.DatumBis = datumBis;

            return reslt;
        }

        /// <summary>
        /// When useKontrollZeitZuEinstiegsSeite is set, the table result is returned and the other
        /// arguments are ignored. Otherwise a difference is computed only when all four values are
        /// present and both dates fall on the same day. A different day sets canCalculate false;
        /// any missing value leaves it true with 0 hours and 0 minutes.
        /// </summary>
        public static CalulationResult CheckTimeDuration(DateTime? datumVon, DateTime? datumBis, DateTime? dtVonZeit, DateTime? dtBisZeit, bool useKontrollZeitZuEinstiegsSeite, DataTable dtZ)
        {
            if (useKontrollZeitZuEinstiegsSeite)
            {
                return Recalculate(dtZ);
            }

            CalulationResult reslt = new CalulationResult();

            reslt.canCalculate = true;

            int minutes_total = 0;

            if (dtVonZeit.HasValue && dtBisZeit.HasValue && datumVon.HasValue && datumBis.HasValue)
            {
                if (datumVon.Value.Date == datumBis.Value.Date)
                {
                    // For example, 09:50 to 11:10 gives 2 hours, so 120 minutes, plus 10 - 50 =
                    // -40, which makes 80 minutes, or 1 hour 20 minutes. Integer division
                    // truncates toward zero, so a total of -30 minutes yields 0 hours and -30
                    // minutes.
                    var hours = dtBisZeit.Value.Hour - dtVonZeit.Value.Hour;
                    minutes_total = hours * 60;
                    minutes_total = minutes_total + (dtBisZeit.Value.Minute - dtVonZeit.Value.Minute);
                    reslt.DatumVon = datumVon.Value;
                    reslt.DatumBis = datumBis.Value;
                }
                else
                {
                    reslt.canCalculate = false;
                }
            }

            int stundenTotal = minutes_total / 60;
            reslt.StundenTotal = stundenTotal;
            int minutenTotal = minutes_total % 60;
            reslt.MinutenTotal = minutenTotal;

            return reslt;
        }

        public class CalulationResult
        {

            public CalulationResult()
            {
                canCalculate = false;
            }

            public bool UseKontrollZeitZuEinstiegsSeite
            {
                get; 
                set;
            }

            public bool canCalculate
            {
                get;
                set;
            }

            public bool DifferentDays
            {
                get;
                set;
            }

            public int MinutenTotal
            {
                get;
                set;
            }

            public int StundenTotal
            {
                get;
                set;
            }

            public DateTime? DatumVon
            {
                get; 
                set;
            }

            public DateTime? DatumBis
            {
                get; 
                set;
            }

            /// <summary>
            /// Shows hours followed by ' and minutes followed by '', for example 2' 25''.
            /// </summary>
            public override string ToString()
            {
                var clrstring = "";
                clrstring = StundenTotal + "' " + MinutenTotal + "''";

                return clrstring;
            }
        }
    }
}
