/*
 * Checks Midetec.Core's conversion and comparison helpers against fixed inputs. It covers comb
 * GUIDs built from times, tolerant GUID and type conversion, and select-parameter strings that
 * turn empty values into null. It also covers CompareEx equality and format checks, and
 * AlphaNumericComparer's ordering with and without numeric comparison.
 */
using System;
using System.Data.SqlTypes;
using System.Linq;
using Midetec.Core;
using Xunit;

namespace Tests.MidetecCoreTests
{
    public class ConvertAndCompareTests
    {
        [Fact]
        public void CombGuidsSortInSqlServerOrderOfTheirTime()
        {
            DateTime start = new DateTime(2026, 12, 13, 10, 0, 0);
            // Out of time order, with gaps ranging from 10 milliseconds to two days.
            DateTime[] times = { start.AddDays(2), start, start.AddMilliseconds(10), start.AddDays(1).AddHours(-1) };
            Guid[] guids = times.Select(GuidEx.NewCombGuid).ToArray();

            // SqlGuid compares GUIDs in SQL Server's byte order, not Guid's. Matching the time
            // order therefore shows that the time sits in the bytes SQL Server compares first.
            Guid[] bySql = guids.OrderBy(g => new SqlGuid(g)).ToArray();
            Guid[] byTime = guids.OrderBy(g => times[Array.IndexOf(guids, g)]).ToArray();
            Assert.Equal(byTime, bySql);
            // Two comb GUIDs made for the same time must still differ.
            Assert.NotEqual(GuidEx.NewCombGuid(start), GuidEx.NewCombGuid(start));
        }

        [Fact]
        public void GuidFromValueToleratesNullDbNullAndInvalidText()
        {
            Guid g = Guid.NewGuid();
            Assert.Equal(g, ConvertEx.GuidFromValue(g));
            // Surrounding spaces and upper case are accepted.
            Assert.Equal(g, ConvertEx.GuidFromValue(" " + g.ToString().ToUpper() + " "));
            Assert.Equal(Guid.Empty, ConvertEx.GuidFromValue(DBNull.Value));
            Assert.Equal(Guid.Empty, ConvertEx.GuidFromValue(null));
            Assert.Equal(Guid.Empty, ConvertEx.GuidFromValue("kein Guid"));
        }

        [Fact]
        public void ToTypeReportsFailureAndReadsBitStrings()
        {
            bool ok;
            // The string "1" reads as true, and ok reports success.
            Assert.True(ConvertEx.ToType<bool>("1", out ok) && ok);
            Assert.Equal(0, ConvertEx.ToType<int>("abc", out ok));
            Assert.False(ok);
            // For a nullable target, DBNull gives null and still counts as success.
            Assert.Null(ConvertEx.ToType<int?>(DBNull.Value, out ok));
            Assert.True(ok);
            Assert.Equal(-1, ConvertEx.ValueOrDefault(DBNull.Value, -1));
            // An empty string is treated like no value and gives the default.
            Assert.Null(ConvertEx.ValueOrDefault("", (string)null));
        }

        [Fact]
        public void SelectParametersLeaveEmptyValuesUnset()
        {
            Assert.Null(Guid.Empty.ToSelParamStr());
            Assert.Null(((Guid?)null).ToSelParamStr());
            Assert.Null(DateTime.MinValue.ToDBSelString());
            // Gives null unless the value exceeds the second argument: 0 against 0 gives null,
            // while 5 against 0 gives "5".
            Assert.Null(IntEx.ToString_IFGreater(0, 0));
            Assert.Equal("5", IntEx.ToString_IFGreater(5, 0));
            Assert.Equal("1", BoolEx.ToBitStr(true));
        }

        [Fact]
        public void CompareTreatsNullAndDbNullAlikeAndChecksGuids()
        {
            Assert.True(CompareEx.IsEqual(null, DBNull.Value));
            // Equality goes by value across numeric types, so int 3 equals decimal 3.
            Assert.True(CompareEx.IsEqual(3, 3m));
            Assert.False(CompareEx.IsEqual(DBNull.Value, 0));
            Assert.True(CompareEx.IsGuid(Guid.Empty.ToString()));
            Assert.False(CompareEx.IsGuid(Guid.Empty, GuidComparison.NotEmpty));
            // a@b, with no dot in its domain, is rejected, while an address padded with spaces is
            // accepted.
            Assert.False(CompareEx.IsEmail("a@b"));
            Assert.True(CompareEx.IsEmail(" info@vendor.example "));
        }

        [Fact]
        public void AlphaNumericComparerSortsNumbersByValue()
        {
            // With true, null sorts first, a2 falls among the A entries, and digit runs compare by
            // value, so A10 comes after a2.
            string[] sorted = new[] { "A10", "a2", null, "A1" }.OrderBy(s => s, new AlphaNumericComparer(true)).ToArray();
            Assert.Equal(new[] { null, "A1", "a2", "A10" }, sorted);
            // With false, "A2" compares greater than "A10", as in plain text order.
            Assert.True(new AlphaNumericComparer(false).Compare("A2", "A10") > 0);
        }
    }
}
