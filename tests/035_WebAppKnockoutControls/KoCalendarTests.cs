using System;
using System.Data;
using IBusinessLayerBase;
using Moq;
using Newtonsoft.Json.Linq;
using WebApp.KnockoutControls;
using Xunit;

namespace Tests.WebAppKnockoutControls
{
    // A process of its own: the pages built here make Mono swap the process's configuration system.
    [Trait("Process", "WebServiceClient")]
    public class KoCalendarTests
    {
        [Fact]
        public void BoundEventRowsGoOutAsFullCalendarEventsWithTheirStatusClass()
        {
            var ds = new DataSet();
            var t = ds.Tables.Add("Cal");
            t.Columns.Add("PK_EventCal", typeof(Guid));
            t.Columns.Add("CategoryAndTitle", typeof(string));
            t.Columns.Add("DtStart", typeof(DateTime));
            t.Columns.Add("AllDay", typeof(bool));
            t.Columns.Add("CssClass", typeof(string));
            t.Columns.Add("FK_EventCalStatus", typeof(int));
            t.Rows.Add(Guid.NewGuid(), " - Audit", new DateTime(2026, 3, 5), true, "a b#c", 3137047);

            // The calendar's view buttons take their texts from the localisation store (no texts here).
            var provider = LocObjectStoreProvider.InternalProvider;
            LocObjectStoreProvider.InternalProvider = new Mock<ILocObjectStoreProviderInternal> { DefaultValue = DefaultValue.Mock }.Object;
            KoCalendar cal;
            try { cal = new KoCalendar { ID = "cal", DataMember = "Cal" }; }
            finally { LocObjectStoreProvider.InternalProvider = provider; }
            cal.ModelData.DataBind(ds, null);

            var ev = (JObject)JArray.Parse(cal.GetEventsJSON())[0];
            Assert.Equal("Audit", (string)ev["title"]);
            // The status number names its CSS class; invalid class characters become '_', '#' splits.
            Assert.Contains("a_b c", (string)ev["className"]);
            Assert.EndsWith("tentative", ((string)ev["className"]).Trim());
            // An all-day event without an end ends (exclusively) the day after.
            Assert.StartsWith("2026-03-06", ev["end"].ToString(Newtonsoft.Json.Formatting.None).Trim('"'));
        }
    }
}
