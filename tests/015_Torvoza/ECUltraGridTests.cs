using System;
using System.Data;
using System.Windows.Forms;
using Ecert.Onsite.UI.Controls;
using Xunit;

namespace Tests.OnsiteUI
{
    public class ECUltraGridTests
    {
        [Fact]
        public void KeyColumnsAreHiddenWhateverTheCaseOfTheirNames()
        {
            // The download dialog names the order key "PK_KonzertSammelauftrag"; the service's
            // column is "PK_KonZertSammelauftrag".
            var table = new DataTable("Orders");
            table.Columns.Add("PK_KonZertSammelauftrag", typeof(Guid));
            table.Columns.Add("Name", typeof(string));
            using (var form = new Form())
            {
                var grid = new ECUltraGrid();
                form.Controls.Add(grid);
                grid.DataSource = table;
                // Showing the form gives the grid its binding context, so the band and its columns
                // exist before the key columns are set.
                form.Show();
                // This name differs from the table's column only in the case of one letter, so the
                // match must ignore case.
                grid.SetKeyColumns("PK_KonzertSammelauftrag");
                var columns = grid.DisplayLayout.Bands[0].Columns;
                Assert.Equal("True;False", columns["PK_KonZertSammelauftrag"].Hidden + ";" + columns["Name"].Hidden);
            }
        }
    }
}
