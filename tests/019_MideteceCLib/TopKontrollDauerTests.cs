/*
 * KontrollDauerCalculator reads a table of durations per service and inspection type. The total is
 * the Einzeldauer of the non-deleted row with the lowest Reihung plus the Zusatzdauer of the other
 * matched rows. Here kdlB at Reihung 1 gives 3 and kdlA adds 1.5, so the total is 4.5. The deleted
 * row at Reihung 0 is skipped even though its Reihung is lower.
 */
using System;
using System.Data;
using Midetec.eCLib;
using Xunit;

namespace Tests.ECLibTop
{
    public class TopKontrollDauerTests
    {
        [Fact]
        public void Lowest_Reihung_gives_the_single_duration_the_others_add_their_extra_duration()
        {
            var dt = new DataTable();
            dt.Columns.Add("Deleted", typeof(bool));
            dt.Columns.Add("FK_KonZertDienstleistung", typeof(Guid));
            dt.Columns.Add("FK_KontrollArten", typeof(Guid));
            dt.Columns.Add("Reihung", typeof(int));
            dt.Columns.Add("Einzeldauer", typeof(decimal));
            dt.Columns.Add("Zusatzdauer", typeof(decimal));
            Guid kdlA = Guid.NewGuid(), kdlB = Guid.NewGuid(), art = Guid.NewGuid();
            dt.Rows.Add(true, kdlA, art, 0, 100m, 100m);   // deleted: not used
            dt.Rows.Add(false, kdlA, art, 2, 4m, 1.5m);
            dt.Rows.Add(false, kdlB, art, 1, 3m, 0.5m);

            var calc = new KontrollDauerCalculator(dt);

            Assert.Equal(4.5m, calc.CalculateKontrolldauer(new[] { kdlA, kdlB }, new[] { art, art }));
            // A service with no rows in the table gives a duration of 0.
            Assert.Equal(0m, calc.CalculateKontrolldauer(new[] { Guid.NewGuid() }, new[] { art }));
        }
    }
}
