using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Ecert.Onsite.Core.Services;
using Ecert.Onsite.Modules.InspectionOrder;
using Ecert.Onsite.Modules.InspectionOrder.InspectionPages;
using Ecert.Onsite.UI;
using Xunit;

namespace Tests.EcertOnsiteModulesInspectionOrder
{
    public partial class OrderFormTests
    {
        internal static partial class Probe
        {
            /// <summary>
            /// The memo columns and lists the notes page and its dialog read beyond the note itself;
            /// then those of the documents page.
            /// </summary>
            private static void AddMemoAndDocumentTables(DataSet ds)
            {
                DataTable memos = ds.Tables["Notizen"];
                memos.Columns.Add("FK_NotizenWFStatus", typeof(int));
                memos.Columns.Add("FK_NotizenWFStatus2", typeof(int));
                ds.Tables["STMemoSubject"].Columns.Add("Bezeichnung", typeof(string));
                ds.Tables["STMemoSubject"].Columns.Add("Reihung", typeof(int));
                ds.Tables["STKategorien"].Rows.Add(3019010, "Allgemein");
                ds.Tables["STNotizenWFStatus"].Rows.Add(3125926, "Offen");
                AddDocumentTables(ds);
            }

            /// <summary>
            /// The texts and rights the server's localization gives the notes page, imported as the
            /// program imports the downloaded localization, and loaded again.
            /// </summary>
            private static void ImportMemoTexts()
            {
                var data = new DataSet("Localization");
                Table(data, "Objects", "Name", typeof(string)).Rows.Add("Notizen");
                DataTable attributes = Table(data, "Attributes", "Object", typeof(string), "Bezeichnung", typeof(string), "Text", typeof(string), "Tooltip", typeof(string),
                    "Enabled", typeof(bool), "Visible", typeof(bool));
                data.Relations.Add("Objects_Attributes", data.Tables["Objects"].Columns["Name"], attributes.Columns["Object"]);
                attributes.Rows.Add("Notizen", "tbbNotizen_New", "New", "", true, true);
                attributes.Rows.Add("Notizen", "tbbNotizen_Delete", "Delete", "", true, true);
                ILocalizationService localization = ServiceManager.Current.GetService<ILocalizationService>();
                using (var stream = new MemoryStream())
                {
                    data.WriteXml(stream, XmlWriteMode.WriteSchema);
                    stream.Position = 0;
                    localization.ImportFile(stream, localization.CurrentCultureUI.TwoLetterISOLanguageName);
                }
                localization.Refresh();
            }

            /// <summary>
            /// A note added with the page's add button, its dialog filled in and confirmed.
            /// </summary>
            internal static void AddMemo(MemosPage page, string subject, string text)
            {
                WhenShown<frmEditMemos>(dialog =>
                {
                    Field<TextBox>(dialog, "txtBetreff").Text = subject;
                    Field<TextBox>(dialog, "txtNotizAnzeige").Text = text;
                    dialog.ValidateChildren();
                    Field<Button>(dialog, "btnNotizenKategorien_OK").PerformClick();
                });
                typeof(MemosPage).GetMethod("AddNew_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(page, new object[] { null, EventArgs.Empty });
            }

            /// <summary>
            /// A note added with the page's add button (its dialog filled in and confirmed), the
            /// order saved and closed, opened again from the list; the columns the page hides stay
            /// hidden once its category filter has bound the notes again.
            /// </summary>
            private static void Memo(HostForm host)
            {
                ImportMemoTexts();
                Guid orderId = WriteOrder();
                InspectionOrderForm form = OpenFromList(host, orderId);
                AddMemo(Page<MemosPage>(form, "Vorbereitung"), "Stall", "Boden nass");
                bool closed;
                bool saved = SaveAndClose(form, out closed);

                var grid = Field<Infragistics.Win.UltraWinGrid.UltraGrid>(Page<MemosPage>(OpenFromList(host, orderId), "Vorbereitung"), "grdNotizen");
                Answer(saved, closed, string.Join(",", grid.Rows.Select(r => r.Cells["Betreff"].Value + ":" + r.Cells["Memo"].Value)),
                    string.Join(",", new[] { "ID", "PersonId", "SubjectText", "IsDeleted" }.Where(k => grid.DisplayLayout.Bands[0].Columns[k].Hidden)));
            }
        }

        [Fact]
        public void AMemoAddedOnTheNotesPageIsSavedAndListedWhenTheOrderOpensAgain()
        {
            Assert.Equal("True;True;Stall:Boden nass;ID,PersonId,SubjectText,IsDeleted", RunProgram("Memo"));
        }
    }
}
