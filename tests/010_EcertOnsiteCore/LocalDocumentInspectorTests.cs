/*
 * Checks how local document files are named and read: a deep folder shortens a spreadsheet's file
 * name, a file's last write time becomes the document's change date, and a document row
 * coordinated with its order's download is not locally present once that download is cancelled.
 * Each test builds its own data.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using Ecert.Onsite.Core.Data.Classes;
using Ecert.Onsite.DocumentBase;
using Xunit;

namespace Tests.EcertOnsiteCore
{
    public class LocalDocumentInspectorTests
    {
        [Fact]
        public void ASpreadsheetInADeepFolderGetsAShortenedLocalName()
        {
            // A folder of 190 characters leaves no room for the name under the 200-character
            // limit of spreadsheets: the name is cut to "~".
            string folder = "C:\\Onsite\\" + new string('d', 180);
            var document = new Ecert.Onsite.DocumentBase.Document { Id = Guid.NewGuid(), Name = "Auswertung.xlsx", LocalPath = folder };

            // The expected name keeps the folder, replaces the name with "~", then adds an
            // underscore, the id and the original ".xlsx" extension.
            Assert.Equal(folder + "\\~_" + document.Id + ".xlsx", new LocalDocumentInspector().ConvertDocumentToFileName(document));
        }

        [Fact]
        public void TheChangeDateOfALocalDocumentIsTheTimeItsFileWasLastWritten()
        {
            // A unique temp folder keeps runs apart; the finally block removes it with its
            // contents.
            string folder = Path.Combine(Path.GetTempPath(), "LocalDocumentInspectorTests_" + Guid.NewGuid());
            Directory.CreateDirectory(folder);
            try
            {
                var inspector = new LocalDocumentInspector();
                string id = Guid.NewGuid().ToString();
                // The same folder, name and id later go to GetDocumentChangeDate, so the file
                // written here is the one it reads.
                string file = inspector.ConvertDocumentValuesToFileName(folder, "Betriebsbeschreibung.txt", id);
                File.WriteAllText(file, "Hof Beispiel");
                // Whole seconds, so the stored timestamp compares equal to this value.
                var written = new DateTime(2024, 3, 5, 10, 30, 0);
                File.SetLastWriteTime(file, written);

                Assert.Equal(written, inspector.GetDocumentChangeDate(folder, "Betriebsbeschreibung.txt", id));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void ACancelledDownloadLeavesTheDocumentNotLocallyPresent()
        {
            // The order's document row, bound to the queued download of its file.
            var table = new DataTable("Dt_Document");
            table.Columns.Add("PK_Document", typeof(Guid));
            table.Columns.Add("Filename", typeof(string));
            table.Columns.Add("PhysicalCoordinationStatus", typeof(string));
            table.Columns.Add("PhysicalCoordinationStatusTranslated", typeof(string));
            table.Columns.Add("PhysicalAvailable", typeof(bool));
            var id = Guid.NewGuid();
            // The row starts with PhysicalAvailable false and both status columns empty.
            var row = table.Rows.Add(id, "Betriebsbeschreibung.txt", "", "", false);
            var order = new OrderItem(Guid.NewGuid());
            // The download carries the same id and file name as the row.
            var download = new Ecert.Onsite.DocumentBase.Document { Id = id, Name = "Betriebsbeschreibung.txt" };
            order.Documents.Add(download);
            var document = new Ecert.Onsite.Core.Data.Classes.Document(row) { OrderItem_ = order };
            new DocumentCoordinator().CoordinateDocuments(new List<Ecert.Onsite.Core.Data.Classes.Document> { document }, new List<DocumentGruppe>(), order);

            // The download passes through Downloading before it is cancelled.
            download.Status = Status.Downloading;
            download.Status = Status.Canceled;

            // Both values are joined so that one assertion shows them together.
            Assert.Equal("False;NotLocalExist", document.PhysicalAvailable + ";" + document.PhysicalCoordinationStatus_);
        }
    }
}
