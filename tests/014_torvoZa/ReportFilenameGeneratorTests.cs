/*
 * Checks that ReportFilenameGenerator fills the {placeholders} of a filename pattern from its
 * constructor values, and that an empty value loses one "_" next to it.
 */
using Ecert.Onsite.Modules.Reporting.Commands;
using Xunit;

namespace Tests.Reporting
{
    public class ReportFilenameGeneratorTests
    {
        [Fact]
        public void PlaceholdersAreFilledAndAnEmptyValueDropsItsSeparator()
        {
            var generator = new ReportFilenameGenerator("booking_place", "", "ABC", "Muster", "4711", "Audit");

            // Nr1 gets the empty second value, so "booking_place__ABC" collapses to
            // "booking_place_ABC", giving booking_place_ABC_Muster.
            Assert.Equal("booking_place_ABC_Muster", generator.GenerateFileName("{Filename}_{Nr1}_{Nr2}_{PersonName}"));
            Assert.Equal("4711_Audit_", generator.GenerateFileName("{InspectionNr}_{Betreff}_{Bezeichnung}"));
            // An empty last value goes with the "_" before it.
            Assert.Equal("booking_place_ABC", new ReportFilenameGenerator("booking_place", "", "ABC", "", "4711", "Audit").GenerateFileName("{Filename}_{Nr1}_{Nr2}_{PersonName}"));
        }
    }
}
