using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Ecert.Onsite.Core.Data.Classes;
using Ecert.Onsite.Modules.InspectionOrder;
using Ecert.Onsite.Modules.InspectionOrder.Documents;
using Ecert.Onsite.UI;
using Xunit;

namespace Tests.EcertOnsiteModulesInspectionOrder
{
    public partial class OrderFormTests
    {
        internal static partial class Probe
        {
            /// <summary>
            /// The document columns a document added on the order's documents page fills (as the
            /// download stores them, the Icon too), the file kinds of the order's form and the web states.
            /// </summary>
            private static void AddDocumentTables(DataSet ds)
            {
                DataTable documents = ds.Tables["Dokumente"];
                foreach (string column in new[] { "HashCode", "EncryptedPK", "ContentType", "PhysicalCoordinationStatus", "Filemanagerform" })
                    documents.Columns.Add(column, typeof(string));
                foreach (string column in new[] { "Filesize", "Systemfileart", "FilemangerFormKey", "DocumentWebStatus" })
                    documents.Columns.Add(column, typeof(int));
                documents.Columns.Add("FK_Person", typeof(Guid));
                documents.Columns.Add("KB", typeof(decimal));
                documents.Columns.Add("PhysicalAvailable", typeof(bool));
                documents.Columns.Add("Icon", typeof(byte[]));
                Table(ds, "STSystemfileart", "PK_FilemanagerForm", typeof(int), "FK_Syskat", typeof(int), "Bezeichnung", typeof(string), "RechtDR", typeof(int),
                    "ShowFileType", typeof(bool), "UploadFileType", typeof(bool), "Upload", typeof(bool), "Visible", typeof(bool))
                    .Rows.Add(33, 7, "Bericht", 2, true, true, true, true);
                Table(ds, "STDocumentWebStatus", "PK_ST", typeof(int), "Bezeichnung", typeof(string)).Rows.Add(0, "intern");
            }

            /// <summary>
            /// A file on disk added with the documents page's add button (its dialog given the file,
            /// as the file dialog's OK gives it, and confirmed), the order saved and closed, opened again;
            /// the page hides the document's object and person keys (named ObjektID, PersonID there).
            /// </summary>
            private static void AddDocument(HostForm host)
            {
                Guid orderId = WriteOrder();
                string file = Path.Combine(Path.GetTempPath(), "Stallplan.txt");
                File.WriteAllText(file, "Stall 1: Kühe");
                InspectionOrderForm form = OpenFromList(host, orderId);
                WhenShown<frmSourceSafeAddFile>(dialog =>
                {
                    dialog.SetAddFiles(new[] { file });
                    Field<Button>(dialog, "btnSourceSafeAddFile_OK").PerformClick();
                });
                typeof(Documents).GetMethod("AddNewWithOption_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Page<Documents>(form, "Dokumente"), new object[] { null, EventArgs.Empty });
                File.Delete(file);
                bool closed;
                bool saved = SaveAndClose(form, out closed);

                var grid = Field<Infragistics.Win.UltraWinGrid.UltraGrid>(Page<Documents>(OpenFromList(host, orderId), "Dokumente"), "grdDocuments");
                var document = (Document)grid.Rows.Single().ListObject;
                Answer(saved, closed, document.Name, File.ReadAllText(new LocalDocumentInspector().ConvertDocumentToFileName(document)),
                    string.Join(",", new[] { "ObjektId", "PersonId" }.Where(k => grid.DisplayLayout.Bands[0].Columns[k].Hidden)));
            }
        }

        [Fact]
        public void AFileAddedOnTheDocumentsPageIsSavedWithTheOrderAndListedWhenItOpensAgain()
        {
            Assert.Equal("True;True;Stallplan.txt;Stall 1: Kühe;ObjektId,PersonId", RunProgram("AddDocument"));
        }
    }
}
