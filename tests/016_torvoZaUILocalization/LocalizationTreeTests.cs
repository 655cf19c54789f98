/*
 * Builds a shown WinForms form with labels, a check box, a button, a tool strip and an UltraGrid,
 * fills a LocalizationDataSet with items keyed by control paths, and then applies one culture
 * through a LocalizationTree built from the form. Item keys follow the form "control.Text",
 * "toolStrip.Items.button.Text" and "grid.Cols.column.Text", and they sit under an object named
 * "OfflineLight." plus the form or user-control name. A fresh tree is built for each Apply and is
 * disposed right after it. The second test expects a user control to be looked up under its own
 * object, and expects the override dictionary passed to Apply to map a control name to a different
 * item name.
 */
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using torvoZa.UI.Localization;
using torvoZa.UI.Localization.Windows;
using Xunit;

namespace Tests.LocalizationTests
{
    public class LocalizationTreeTests
    {
        /// <summary>
        /// Adds an item under the given key with its de-CH and fr-CH texts. An optional tooltip
        /// gets a per-culture suffix, so "Druck" reads "Druck DE" in de-CH and "Druck FR" in fr-CH.
        /// The item is returned so the caller can also set Visible or Enabled on it.
        /// </summary>
        static LocalizedDataItem Item(LocalizationObject obj, string name, string de, string fr, string tooltip = null)
        {
            var item = new LocalizedDataItem { Name = name };
            item.SetText("de-CH", de);
            item.SetText("fr-CH", fr);
            if (tooltip != null)
            {
                item.SetToolTip("de-CH", tooltip + " DE");
                item.SetToolTip("fr-CH", tooltip + " FR");
            }
            obj.Items.Add(name, item);
            return item;
        }

        [Fact]
        public void AppliesTextsTooltipsAndVisibilityOfTheFormsDataInEachLanguage()
        {
            using (var form = new Form { Name = "LocForm", Text = "Form" })
            {
                var panel = new Panel();
                var lblName = new Label { Name = "lblName", Text = "Name" };
                var lblOther = new Label { Name = "lblOther", Text = "Other" };
                var chkHidden = new CheckBox { Name = "chkHidden", Text = "Hidden" };
                var btnSave = new Button { Name = "btnSave", Text = "Save" };
                panel.Controls.AddRange(new Control[] { lblName, lblOther, chkHidden, btnSave });
                var toolStrip = new ToolStrip { Name = "toolStrip1" };
                var tsbPrint = new ToolStripButton("Print") { Name = "tsbPrint" };
                toolStrip.Items.Add(tsbPrint);
                var grid = new UltraGrid { Name = "grid" };
                grid.Columns.Add("colName", "Name");
                grid.Columns.Add("colSecret", "Secret");
                form.Controls.AddRange(new Control[] { panel, toolStrip, grid });
                // A WinForms control reports Visible as false while its parent is not shown, so
                // the form must be shown for the Assert.True on lblOther.Visible to hold.
                form.Show();

                var data = new LocalizationDataSet();
                // The object's name links this data to the form: "OfflineLight." followed by the
                // form's Name.
                var obj = new LocalizationObject { Name = "OfflineLight.LocForm" };
                data.Objects.Add(obj.Name, obj);
                Item(obj, "LocForm.Text", "Formular", "Formulaire");
                Item(obj, "lblName.Text", "Name DE", "Nom");
                // Items can carry flags as well as text: Visible = false here is expected to hide
                // the check box, and Enabled = false on the next line to disable the button.
                Item(obj, "chkHidden.Text", "Versteckt", "Caché").Visible = false;
                Item(obj, "btnSave.Text", "Speichern", "Enregistrer").Enabled = false;
                Item(obj, "toolStrip1.Items.tsbPrint.Text", "Drucken", "Imprimer", "Druck");
                Item(obj, "grid.Cols.colName.Text", "Name DE", "Nom");
                Item(obj, "grid.Cols.colSecret.Text", "Geheim", "Secret").Visible = false;

                using (LocalizationTree tree = new WindowsLocalizationTreeBuilder().BuildTree(form))
                {
                    // A null third argument means no name overrides are used for the lookup.
                    tree.Apply(data, "de-CH", null);
                }

                Assert.Equal("Formular", form.Text);
                Assert.Equal("Name DE", lblName.Text);
                Assert.Equal("Drucken", tsbPrint.Text);
                Assert.Equal("Druck DE", tsbPrint.ToolTipText);
                Assert.Equal("Name DE", grid.Columns["colName"].HeaderText);
                Assert.False(chkHidden.Visible);
                Assert.False(btnSave.Enabled);
                Assert.False(grid.Columns["colSecret"].Visible);
                // lblOther has no item, so it keeps its designer text and stays visible.
                Assert.Equal("Other", lblOther.Text);
                Assert.True(lblOther.Visible);

                // A new tree applies fr-CH over the German texts. Visibility and enabled state are
                // not checked again.
                using (LocalizationTree tree = new WindowsLocalizationTreeBuilder().BuildTree(form))
                {
                    tree.Apply(data, "fr-CH", null);
                }

                Assert.Equal("Formulaire", form.Text);
                Assert.Equal("Nom", lblName.Text);
                Assert.Equal("Imprimer", tsbPrint.Text);
                Assert.Equal("Druck FR", tsbPrint.ToolTipText);
                Assert.Equal("Nom", grid.Columns["colName"].HeaderText);
                Assert.Equal("Other", lblOther.Text);
            }
        }

        [Fact]
        public void UserControlsAreObjectsOfTheirOwnAndOverridesRenameTheLookup()
        {
            using (var form = new Form { Name = "LocForm" })
            {
                var uc = new UserControl { Name = "ucAddress" };
                var lblStreet = new Label { Name = "lblStreet", Text = "Street" };
                var lblCity = new Label { Name = "lblCity", Text = "City" };
                uc.Controls.AddRange(new Control[] { lblStreet, lblCity });
                form.Controls.Add(uc);

                var data = new LocalizationDataSet();
                var formObj = new LocalizationObject { Name = "OfflineLight.LocForm" };
                // The user control gets an object of its own, named after the user control and not
                // after the form.
                var ucObj = new LocalizationObject { Name = "OfflineLight.ucAddress" };
                data.Objects.Add(formObj.Name, formObj);
                data.Objects.Add(ucObj.Name, ucObj);
                // This form-level entry for lblStreet must lose to the user control's own entry,
                // because the assertion expects "Strasse".
                Item(formObj, "lblStreet.Text", "Strasse (Formular)", "Rue (formulaire)");
                Item(ucObj, "lblStreet.Text", "Strasse", "Rue");
                Item(ucObj, "Ort", "Ort", "Lieu");

                using (LocalizationTree tree = new WindowsLocalizationTreeBuilder().BuildTree(form))
                {
                    // The override maps lblCity to the item named "Ort", which has no ".Text"
                    // suffix, and the label is expected to show that item's de-CH text.
                    tree.Apply(data, "de-CH", new System.Collections.Generic.Dictionary<string, string> { { "lblCity", "Ort" } });
                }

                Assert.Equal("Strasse", lblStreet.Text);
                Assert.Equal("Ort", lblCity.Text);
            }
        }
    }
}
