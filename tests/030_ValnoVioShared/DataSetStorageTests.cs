/*
 * Tests InspectionDataSetStorage. A data set with header, sanction level and rating tables is
 * written as XML with schema to a temporary file. It is then read into a new storage whose typed
 * properties come from the HeaderData row, and saved again to a stream that a plain DataSetStorage
 * can read. The temporary file is deleted in finally.
 */
using System;
using System.Data;
using System.IO;
using ValnoVio.Shared;
using ValnoVio.Shared.Checkliste.Erfuellungsgrad;
using Xunit;

namespace Tests.SharedTests
{
    public class DataSetStorageTests
    {
        [Fact]
        public void InspectionStorageIsWrittenToAFileAndReadBack()
        {
            var pk = Guid.NewGuid();
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            try
            {
                using (var storage = new InspectionDataSetStorage())
                {
                    var header = storage.Data.Tables.Add("HeaderData");
                    header.Columns.Add("PK_KonZertSammelauftrag", typeof(Guid));
                    header.Columns.Add("FK_LeitfadenReihung", typeof(Guid));
                    // FK_LeitfadenReihung is stored as DBNull, so the read-back can be checked to
                    // give null.
                    header.Rows.Add(pk, DBNull.Value);
                    var stufen = storage.Data.Tables.Add("SanktionsStufe");
                    stufen.Columns.Add("Bezeichnung", typeof(string));
                    stufen.Rows.Add("Verwarnung");
                    // Only the first column of the rating row is set. The other columns keep
                    // whatever the table supplies.
                    storage.GetIFS_Rating_KO().Rows.Add(Guid.NewGuid());

                    DataSetWriter.WriteXml(storage.Data, file, XmlWriteMode.WriteSchema);
                }

                using (var loaded = new InspectionDataSetStorage())
                using (var stream = File.OpenRead(file))
                {
                    loaded.Read(stream);
                    Assert.Equal(pk, loaded.PK_KonZertSammelAuftrag);
                    Assert.Null(loaded.FK_LeitfadenReihung);
                    Assert.Equal("Verwarnung", ((IErfGradBerechnValues)loaded).GetSanktionsStufe().Rows[0]["Bezeichnung"]);
                    var rating = loaded.GetIFS_Rating_KO();
                    Assert.Equal(1, rating.Rows.Count);
                    // Del was not set when the row was added, yet it reads back as true, and
                    // StandardScore comes back typed as decimal.
                    Assert.Equal(true, rating.Rows[0]["Del"]);
                    Assert.Equal(typeof(decimal), rating.Columns["StandardScore"].DataType);

                    var copy = new MemoryStream();
                    loaded.Save(copy);
                    copy.Position = 0;
                    // A plain DataSetStorage reads what the inspection storage saved, so Save
                    // writes a form the base type accepts.
                    var again = new DataSetStorage();
                    again.Read(copy);
                    Assert.Equal(pk, again.Data.Tables["HeaderData"].Rows[0]["PK_KonZertSammelauftrag"]);
                }
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
