/*
 * Tests the NigGrid control outside a hosted application. One test binds a DataSet to a grid on a
 * page from KoControlsTests.NewPage and reads the JSON sent to the client. The other test runs an
 * OData date filter through the grid's remote-paging parser.
 */
using System;
using System.Linq;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using Newtonsoft.Json.Linq;
using WebApp.ControlModel;
using WebApp.KnockoutControls;
using Xunit;

namespace Tests.WebAppKnockoutControls
{
    // A process of its own: the pages built here make Mono swap the process's configuration system.
    [Trait("Process", "WebServiceClient")]
    public class NigGridTests
    {
        [Fact]
        public void GridDataGoesOutAsJsonInTheGridsSortOrder()
        {
            var ds = new DataSet();
            var dt = ds.Tables.Add("Obj");
            dt.Columns.Add("PK_Obj", typeof(Guid));
            dt.Columns.Add("Name", typeof(string));
            dt.PrimaryKey = new[] { dt.Columns["PK_Obj"] };
            // The rows are added out of order, so the result can only come out ordered if the
            // grid's own sort is applied.
            foreach (var n in new[] { "b", "d", "a", "e", "c" })
                dt.Rows.Add(Guid.NewGuid(), n);

            // The page size is 2, yet all five rows are expected. The order e, d, c, b, a comes
            // from SortExpression "Name desc".
            var grid = new NigGrid { ID = "grd", DataMember = "Obj", Paging = true, PagingPageSize = 2, SortExpression = "Name desc" };
            grid.Columns.Add(new NigColumn("Name", "Name", NigColumn.TypeStatus.Visible, NigColumn.ColumnAlignment.Left, Unit.Empty));
            grid.Page = KoControlsTests.NewPage();
            grid.ModelData.DataBind(ds, null);

            // Client-side paging: all rows go out, in the grid's sort order.
            // The grid settings read the request's URL from the current context.
            HttpContext.Current = new HttpContext(grid.Page.Request, grid.Page.Response);
            string json;
            // The current context is cleared even when serialising fails, so later tests do not
            // see it.
            try { json = grid.getDataSourceJSON(); }
            finally { HttpContext.Current = null; }
            var names = JArray.Parse(json).Select(r => (string)r["Name"]).ToArray();
            Assert.Equal(new[] { "e", "d", "c", "b", "a" }, names);
        }

        [Fact]
        public void ADateRangeFilterKeepsBothBounds()
        {
            var grid = new NigGrid { ID = "grd" };
            grid.Columns.Add(new NigColumn("Due", "Due"));
            var parser = new NigGrid.RemotePagingFilteringODataParser { Grid = grid };
            // Each DateTime literal becomes a DataTable expression date between # marks, and the
            // two comparisons stay joined.
            string filter = parser.Parse("Due gt DateTime'2026-01-01T00:00:00' and Due lt DateTime'2026-02-01T00:00:00'");
            Assert.Contains("Due > #2026-01-01 00:00:00#", filter);
            Assert.Contains("Due < #2026-02-01 00:00:00#", filter);
        }
    }
}
