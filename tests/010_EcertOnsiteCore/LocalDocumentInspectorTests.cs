using System;
using Ecert.Onsite.Core.Data.Classes;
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

            Assert.Equal(folder + "\\~_" + document.Id + ".xlsx", new LocalDocumentInspector().ConvertDocumentToFileName(document));
        }
    }
}
