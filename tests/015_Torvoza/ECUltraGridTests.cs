/*
 * Tests of three controls of the UI library. In each, the control is placed on a form that is
 * shown before the check, so the control has a handle and a laid-out state when the property under
 * test changes.
 */
using System;
using System.Collections.Generic;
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
                form.Show();
                // The key name is passed in a different case from the bound column's; the expected
                // answer has that column hidden and "Name" left visible.
                grid.SetKeyColumns("PK_KonzertSammelauftrag");
                var columns = grid.DisplayLayout.Bands[0].Columns;
                Assert.Equal("True;False", columns["PK_KonZertSammelauftrag"].Hidden + ";" + columns["Name"].Hidden);
            }
        }

        [Fact]
        public void ADatePickerWithoutCheckBoxTellsItsBindingOfANewDate()
        {
            // A binding learns of a new ValueOrNull through the picker's PropertyChanged notice.
            using (var form = new Form())
            {
                var picker = new NullableDateTimePicker { Value = new DateTime(2026, 1, 5) };
                form.Controls.Add(picker);
                form.Show();
                var notices = new List<string>();
                // The handler is attached only after the first Value is set, so the list records
                // notices from the second change alone; exactly one, named ValueOrNull, is
                // expected.
                picker.PropertyChanged += (sender, e) => notices.Add(e.PropertyName);
                picker.Value = new DateTime(2026, 2, 10);
                Assert.Equal("ValueOrNull", string.Join(";", notices));
            }
        }

        [Fact]
        public void AnExtendedTextBoxDrawsItsBorderInTheColourSetOnIt()
        {
            // The border is drawn by the text box it extends, in that text box's colour.
            using (var form = new Form())
            {
                var box = new MidetecTextBoxExtended { BorderStyle = BorderStyle.FixedSingle };
                form.Controls.Add(box);
                form.Show();
                box.BorderColor = System.Drawing.Color.Red;
                // The cast reads BorderColor as the base type declares it, so the check passes
                // only if setting it on the extended box reaches the base text box.
                Assert.Equal(System.Drawing.Color.Red, ((MidetecTextBox)box).BorderColor);
            }
        }
    }
}
