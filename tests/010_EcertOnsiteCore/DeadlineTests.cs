using System;
using System.Data;
using Ecert.Onsite.Core.Data.Classes;
using Xunit;

namespace Tests.EcertOnsiteCore
{
    /// <summary>
    /// Due dates of the deadline management entries, worked out from the start date, the period
    /// and its unit.
    /// </summary>
    public class DeadlineTests
    {
        /// <summary>
        /// One row with only FristVonDatum set. The third argument false gives a writable entry;
        /// AHistoricEntryIsNotWritten passes true.
        /// </summary>
        private static SanktionUndFristenManagement NewEntry(object fristVon)
        {
            var table = new DataTable("SanktionUndFristenManagement");
            table.Columns.Add("FaelligAm", typeof(DateTime));
            table.Columns.Add("MaxDatum", typeof(DateTime));
            table.Columns.Add("FristVonDatum", typeof(DateTime));
            table.Columns.Add("Zeiteinheit", typeof(string));
            DataRow row = table.Rows.Add(DBNull.Value, DBNull.Value, fristVon, DBNull.Value);
            return new SanktionUndFristenManagement(null, row, false, null);
        }

        /// <summary>
        /// From 2026-03-01: 10 T gives 03-11, 3 W (21 days) gives 03-22, 1 M gives 04-01, and 2 J
        /// gives 2028-03-01.
        /// </summary>
        [Theory]
        [InlineData("T", 10, "2026-03-11")]
        [InlineData("W", 3, "2026-03-22")]
        [InlineData("M", 1, "2026-04-01")]
        [InlineData("J", 2, "2028-03-01")]
        public void TheDueDateCountsThePeriodFromTheStartDate(string unit, int frist, string expected)
        {
            var entry = NewEntry(new DateTime(2026, 3, 1));

            // DBNull as the first argument means there is no latest date, so the computed date
            // stands.
            SanktionsUndFristenNanagementList.UpdateFaelligDatum(DBNull.Value, frist, unit, entry);

            Assert.Equal(DateTime.Parse(expected), entry.FaelligAm);
            Assert.Equal(unit, entry.Zeiteinheit);
            Assert.Equal(DateTime.Parse(expected), SanktionUndFristenManagement.CalcFaelligAm(new DateTime(2026, 3, 1), frist, unit));
        }

        [Fact]
        public void ALatestDateWinsAndNoPeriodOrAnUnknownUnitLeavesNoDueDate()
        {
            var capped = NewEntry(new DateTime(2026, 3, 1));
            // The latest date 03-05 comes before the computed 03-11 and is taken instead.
            SanktionsUndFristenNanagementList.UpdateFaelligDatum(new DateTime(2026, 3, 5), 10, "T", capped);
            Assert.Equal(new DateTime(2026, 3, 5), capped.FaelligAm);
            Assert.Equal(DataRowState.Unchanged, capped.Row.RowState);

            var none = NewEntry(new DateTime(2026, 3, 1));
            // A period of 0 leaves FaelligAm null even with a start date and a known unit.
            SanktionsUndFristenNanagementList.UpdateFaelligDatum(DBNull.Value, 0, "T", none);
            Assert.Equal(DBNull.Value, none.FaelligAm);

            var unknown = NewEntry(DBNull.Value);
            // The unknown unit "X" with no start date also leaves FaelligAm null.
            SanktionsUndFristenNanagementList.UpdateFaelligDatum(DBNull.Value, 4, "X", unknown);
            Assert.Equal(DBNull.Value, unknown.FaelligAm);
        }

        [Fact]
        public void AHistoricEntryIsNotWritten()
        {
            var table = new DataTable("FristenManagementHist");
            table.Columns.Add("Erledigt", typeof(bool));
            DataRow row = table.Rows.Add(false);
            var entry = new SanktionUndFristenManagement(null, row, true, null);

            // On a read-only entry the setter neither throws nor writes; the row keeps false.
            entry.Erledigt = true;

            Assert.False((bool)row["Erledigt"]);
            Assert.True(entry._IsReadOnly);
        }
    }
}
