/*
 * Exercises offline editing of an order file. The constructor builds a DataSet of order tables in
 * an InspectionDataSetStorage and saves it to a temp file; each test then loads it through Load,
 * edits it, saves it and loads it again. xUnit creates a new instance per test, so each test gets
 * its own file, and Dispose deletes it. After a reload, every edited row carries a __RowStatus (1
 * added, 2 changed, 3 deleted) and the header's HasLocalChanges is true. CommitChanges drops
 * deleted rows and clears the marks.
 */
using System;
using System.Data;
using System.IO;
using Ecert.Onsite.Core.Data.Classes;
using ValnoVio.Shared;
using Xunit;

namespace Tests.EcertOnsiteCore
{
    /// <summary>
    /// An order file edited offline: loaded, changed, saved and loaded again, with the change
    /// marks the upload reads.
    /// </summary>
    public class InspectionOrderFileTests : IDisposable
    {
        /// <summary>
        /// GetTempFileName already creates the empty file that the constructor then overwrites.
        /// </summary>
        private readonly string file = Path.GetTempFileName();
        private readonly Guid person = Guid.NewGuid();

        public InspectionOrderFileTests()
        {
            var storage = new InspectionDataSetStorage();
            DataSet ds = storage.Data;
            Table(ds, "HeaderData", "PK_KonZertSammelauftrag", typeof(Guid), "Version", typeof(int), "PK_Person", typeof(Guid), "HasLocalChanges", typeof(bool))
                .Rows.Add(Guid.NewGuid(), 3, person, false);
            Table(ds, "Einstiegsseite", "FK_Kunde", typeof(Guid)).Rows.Add(Guid.NewGuid());
            Table(ds, "Kontrolle", "PK_Kontrolle", typeof(Guid), "Bezeichnung", typeof(string));
            Table(ds, "KontrolleCheckListe", "PK_KontrolleCheckListe", typeof(Guid));
            Table(ds, "KontrolleCheckListeLeitfaden", "PK_KontrolleCheckListeLeitfaden", typeof(Guid));
            Table(ds, "STMemoSubject", "PK_ST", typeof(int), "FK_STParent", typeof(int));
            Table(ds, "Notizen", "PK_Notizen", typeof(Guid), "FK_Person", typeof(Guid), "Betreff", typeof(string))
                .Rows.Add(Guid.NewGuid(), person, "Hof");
            using (var stream = File.Create(file))
                storage.Save(stream);
        }

        public void Dispose()
        {
            File.Delete(file);
        }

        /// <summary>
        /// The columns arrive as alternating name and type pairs. An odd count makes columns[i + 1]
        /// throw IndexOutOfRangeException.
        /// </summary>
        private static DataTable Table(DataSet ds, string name, params object[] columns)
        {
            DataTable table = ds.Tables.Add(name);
            for (int i = 0; i < columns.Length; i += 2)
                table.Columns.Add((string)columns[i], (Type)columns[i + 1]);
            return table;
        }

        /// <summary>
        /// Each load uses a fresh storage read from disk, so only what Save wrote comes back. The
        /// path passed to InspectionOrder is where its Save writes.
        /// </summary>
        private InspectionOrder Load()
        {
            var storage = new InspectionDataSetStorage();
            using (var stream = File.OpenRead(file))
                storage.Read(stream);
            return new InspectionOrder(file, storage);
        }

        [Fact]
        public void SavedEditsComeBackMarkedForTheUploadAndAreClearedOnceCommitted()
        {
            InspectionOrder order = Load();
            Assert.False(order.HasChanges());
            DataTable notes = order.Storage.Data.Tables["Notizen"];
            // Editing an existing row is what later gives it status 2; the row added next gets
            // status 1.
            notes.Rows[0]["Betreff"] = "Hof und Lager";
            notes.Rows.Add(Guid.NewGuid(), person, "Neu");
            Assert.True(order.HasChanges());

            order.Save();
            // Save writes the file and also resets HasChanges on the order in memory.
            Assert.False(order.HasChanges());

            InspectionOrder reloaded = Load();
            DataTable saved = reloaded.Storage.Data.Tables["Notizen"];
            Assert.Equal(new object[] { "Hof und Lager", 2, "Neu", 1 },
                new[] { saved.Rows[0]["Betreff"], saved.Rows[0]["__RowStatus"], saved.Rows[1]["Betreff"], saved.Rows[1]["__RowStatus"] });
            Assert.True((bool)reloaded.Storage.Dt_HeaderData.Rows[0]["HasLocalChanges"]);

            // A deleted row is still written with status 3, so the upload can send the deletion.
            saved.Rows[1].Delete();
            reloaded.Save();
            reloaded = Load();
            saved = reloaded.Storage.Data.Tables["Notizen"];
            Assert.Equal(3, saved.Rows[1]["__RowStatus"]);

            // CommitChanges works on the same table object held in saved, so the deleted row drops
            // out of it and the remaining row's mark becomes DBNull.
            reloaded.CommitChanges();
            Assert.Equal(1, saved.Rows.Count);
            Assert.Equal(DBNull.Value, saved.Rows[0]["__RowStatus"]);
        }
    }
}
