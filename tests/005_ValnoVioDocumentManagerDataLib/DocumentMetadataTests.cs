/*
 * These tests cover the data-layer document classes without a live database. The checkout test
 * turns runtime tracing on and calls CheckOut against a configured server that cannot be reached.
 * It expects a SqlException and a traced call that names the selection procedure and logs the
 * exception. The history test swaps the data access object for one that serves a fixed in-memory
 * row, then checks the history row that HistoryResetCopyDocument appends. Each test sets the
 * static design-mode flag and ticket itself, since both are shared process-wide.
 */
using System;
using System.Data.SqlClient;
using System.Linq;
using BusinessLayerBase;
using BusinessLayerBase.Authentication;
using IDataAccessLayerBase;
using Midetec.Core.Diagnostics;
using ValnoVio.DocumentManager.DataLib;
using Xunit;
using Document = ValnoVio.DocumentManagerBase.Document;

namespace Tests.DocumentManagerDataLibTests
{
    public class DocumentMetadataTests
    {
        [Fact]
        public void CheckoutLoadsTheDocumentRowThroughTheConventionProcedureAndFailsOnTheConnection()
        {
            ApplicationSettings.IsDesignMode = false;
            DBConnectionInfo.SetConnection(DBConnectionInfo.DefaultDBConnection); // 127.0.0.1 in App.config
            BusinessBaseObject.Ticket = new TicketExt(Guid.NewGuid(), "de-DE");
            var document = new Document { PK = Guid.NewGuid() };

            // Tracing is switched on only around the call, and the finally block switches it off
            // even when the assertion fails, so other tests do not keep recording.
            RuntimeTracing.IsEnabled = true;
            try
            {
                Assert.Throws<SqlException>(() => new CheckoutDocument().CheckOut(document));
            }
            finally
            {
                RuntimeTracing.IsEnabled = false;
            }
            // Last() picks the most recent traced call, which is the one CheckOut just attempted;
            // earlier traced calls may still be in the list.
            var call = RuntimeTracing.GetDbCalls().Last();
            Assert.Equal("exec eCert_DocumentManager@Sel", call.SqlCall);
            // The failed attempt is still recorded, with the exception type in its log text.
            Assert.Contains("SqlException", call.Log);
        }

        /// <summary>Answers every load with the stored document and its one history version.</summary>
        class StoredDocumentDao : DataAccessLayerBase.DataAccessBaseObject
        {
            /// <summary>
            /// The key is static so the test can compare it with the document key the copy writes
            /// back into the transfer item.
            /// </summary>
            public static readonly Guid Pk = Guid.NewGuid();
            readonly string name;
            public StoredDocumentDao(string name) { this.name = name; }
            /// <summary>
            /// The requested table name is ignored apart from naming the table, so every load gets
            /// the same single row. That row has Pk as both PK_Document and FK_Document, Version 1
            /// and FileSize 7.
            /// </summary>
            public override System.Data.DataTable GetDaten(params string[] param)
            {
                var dt = new System.Data.DataTable(name);
                foreach (string c in new[] { "PK_Document", "PK_DocumentHistory", "FK_Document", "FK_PersonCheckedOutUser", "FK_User" })
                    dt.Columns.Add(c, typeof(Guid));
                foreach (string c in new[] { "FileName", "ContentType", "Anmerkung", "HashCode" })
                    dt.Columns.Add(c, typeof(string));
                foreach (string c in new[] { "Version", "FileSize", "FK_FilemanagerForm" })
                    dt.Columns.Add(c, typeof(int));
                dt.Columns.Add("Aenderungsdatum", typeof(DateTime));
                dt.Columns.Add("TimeStamp", typeof(byte[]));
                dt.Rows.Add(Pk, Guid.NewGuid(), Pk, null, null, "bericht.pdf", "pdf", null, "abc", 1, 7, -1, new DateTime(2024, 5, 1), null);
                // AcceptChanges leaves the row Unchanged, so it looks like a row read from the
                // database rather than one waiting to be inserted.
                dt.AcceptChanges();
                return dt;
            }
            /// <summary>
            /// Update is empty, so anything the copy saves is discarded.
            /// </summary>
            public override void Update(System.Data.DataTable daten) { }
        }

        class StoredHistoryResetCopy : HistoryResetCopyDocument
        {
            /// <summary>
            /// Every table the copy asks for is served by StoredDocumentDao under the requested
            /// name.
            /// </summary>
            protected override IDataAccessObject getDataAccessObject(string name, bool t1) { return new StoredDocumentDao(name); }
        }

        [Fact]
        public void HistoryCopyWithoutKeyItemGetsANewHistoryKey()
        {
            ApplicationSettings.IsDesignMode = false;
            BusinessBaseObject.Ticket = new TicketExt(Guid.NewGuid(), "de-DE");
            var copy = new StoredHistoryResetCopy();
            var item = new ValnoVio.DocumentManagerBase.TransferItem(new Document { PK = Guid.NewGuid() }, ValnoVio.DocumentManagerBase.TransferArt.HistoryReset);

            Assert.True(copy.History(item, null).Ok_);
            // Row 0 is the loaded history row and row 1 is the appended copy.
            var added = copy.DsDaten.Tables["DocumentManagerHistory"].Rows[1];
            Assert.NotEqual(Guid.Empty, (Guid)added["PK_DocumentHistory"]);
            // The new version is the stored Version 1 plus one.
            Assert.Equal(2, added["Version"]);
            // The item's document key was a fresh Guid before the call and is now the stored
            // document's key.
            Assert.Equal(StoredDocumentDao.Pk, item.Document_.PK);
        }
    }
}
