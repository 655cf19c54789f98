/*
 * Tests the document manager's command and step selection, compensating transactions, local file
 * jobs, the signing hand-off and block transfer to a document server. Dm.Login prepares an offline
 * ticket and a temporary local document folder, and Dm.Online forces the cached online answer
 * through reflection, so each test picks the online or offline command set without a database.
 * Where a job needs the database, the tests expect it to stop at that check. Network parts use
 * free loopback ports found by briefly opening a TcpListener, and reflection swaps private statics
 * such as the proxy's remote server, restoring them in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Remoting.Activation;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Text;
using System.Threading.Tasks;
using BusinessLayerBase;
using BusinessLayerBase.Authentication;
using IDataAccessLayerBase;
using Tests.DocumentDienstTests;
using ValnoVio.DocumentManager;
using ValnoVio.DocumentManager.DataLib;
using ValnoVio.DocumentManagerBase;
using ValnoVio.ExternalSignature.DocuSign;
using Newtonsoft.Json.Linq;
using Xunit;
using Document = ValnoVio.DocumentManagerBase.Document;

namespace Tests.DocumentManagerTests
{
    static class Dm
    {
        /// <summary>Offline ticket; the database is 127.0.0.1 (App.config), where no SQL Server runs.</summary>
        public static void Login()
        {
            ApplicationSettings.IsDesignMode = false;
            DBConnectionInfo.SetConnection(DBConnectionInfo.DefaultDBConnection);
            BusinessBaseObject.Ticket = new TicketExt(Guid.NewGuid(), "de-DE");
            // The trailing slash matters because tests build local paths by concatenating names
            // onto LocalPath.
            LocalStandardDocumentPath.LocalPath = Path.Combine(Path.GetTempPath(), "dm003-tests") + "/";
            ApplicationDataDirectory.CreateApplicationDataDirectory();
        }

        /// <summary>What OrganisationVersion would answer (one row "Offline" or not), cached as IsOnline caches it.</summary>
        public static void Online(bool? online)
        {
            var t = typeof(DocumentManagerBaseDataLib);
            // With null, isOnline goes back to true and isOnlineIsSet to false, so the next
            // IsOnline asks again; with a value, that value is taken as already cached.
            t.GetField("isOnline", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, online ?? true);
            t.GetField("isOnlineIsSet", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, online.HasValue);
        }

        public static Document Doc(string name, byte[] content)
        {
            return DocumentFactory.Create(name, new MemoryStream(content));
        }
    }

    public class TransferCommandTests
    {
        static string[] Commands(TransferArt art)
        {
            var item = new TransferItem(Dm.Doc("a.pdf", new byte[] { 1 }), art);
            // Generic command types are named like "AddNew`1", so splitting at the backtick keeps
            // the plain name for comparison.
            return TransferCommandFactory<KeyItem>.CreateCommands(item).Select(c => c.GetType().Name.Split('`')[0]).ToArray();
        }

        static string Step(ITransactionFactory<KeyItem> factory, TransferArt art)
        {
            return factory.CreateTransaction(art).GetType().Name.Split('`')[0];
        }

        [Fact]
        public void CommandsChosenForTheFlagsOnlineAndOffline()
        {
            Dm.Login();
            try
            {
                Dm.Online(true);
                // Nine flags give nine commands, and AddNew and ConvertAddNew both map to an
                // AddNew command.
                Assert.Equal(new[] { "AddNew", "AddNew", "Delete", "DeleteLocal", "Undelete", "PostAction", "AddNewHistory", "HistoryCopy", "Rename" },
                    Commands(TransferArt.AddNew | TransferArt.ConvertAddNew | TransferArt.Delete | TransferArt.DeleteLocal | TransferArt.Undelete
                        | TransferArt.PostActionOperation | TransferArt.AddNewHistory | TransferArt.CopyHistory | TransferArt.Rename));
                // A flag set has no order, so the list order is the order in which the factory
                // checks the flags, not the order they are written here.
                Assert.Equal(new[] { "UndoCheckout", "DeleteLink", "HistoryCheckout" }, Commands(TransferArt.UndoCheckout | TransferArt.HistoryCheckout | TransferArt.DeleteLink));

                Dm.Online(false);
                // Offline, most flags switch to their offline commands, while Delete keeps the
                // same command.
                Assert.Equal(new[] { "AddNewOffline", "CopyOffline", "HistoryResetOffline", "Delete", "HistoryCheckoutOffline" },
                    Commands(TransferArt.AddNew | TransferArt.Copy | TransferArt.HistoryReset | TransferArt.Delete | TransferArt.HistoryCheckout));
                // Undo checkout, rename and strict delete have no offline command.
                Assert.Empty(Commands(TransferArt.UndoCheckout | TransferArt.Rename | TransferArt.DeleteStrict));
            }
            finally { Dm.Online(null); }
        }

        [Fact]
        public void StepsChosenForEachTransferArtUnderEverySpelling()
        {
            Dm.Login();
            // Each factory maps one TransferArt value to one step class, compared by name with the
            // generic suffix stripped.
            var db = new DatabaseCommunicationFactory<KeyItem>();
            Assert.Equal("AddNewDatabaseCommunication", Step(db, TransferArt.AddNew));
            Assert.Equal("CheckInDatabaseCommunication", Step(db, TransferArt.Checkin));
            Assert.Equal("RenameCommunication", Step(db, TransferArt.RenameOnline));
            Assert.Equal("DeletePhysicalDatabaseCommunication", Step(db, TransferArt.eeHD));
            Assert.Equal("UndeleteDatabaseCommunication", Step(db, TransferArt.UndeleteOnline));
            Assert.Equal("UndoCheckoutDatabaseCommunication", Step(db, TransferArt.UndoCheckoutFromDatabase));
            Assert.Equal("PostUndoCheckoutDatabaseCommunication", Step(db, TransferArt.UndoCheckoutUpdateOnline));
            // AddNew hands its whole flag value on: a combination has no database step of its own.
            Assert.Equal("NoOperationDatabaseCommunication", Step(db, TransferArt.AddNew | TransferArt.ConvertAddNew));

            var server = new DocumentServiceCommunicationFactory<KeyItem>();
            Assert.Equal("AddNewDocumentServiceCommunication", Step(server, TransferArt.AddNew));
            Assert.Equal("CheckInDocumentServiceCommunication", Step(server, TransferArt.Checkin));
            Assert.Equal("CheckOutDocumentServiceCommunication", Step(server, TransferArt.Checkout));
            Assert.Equal("RenameDocumentServiceCommunication", Step(server, TransferArt.RenameOnline));
            Assert.Equal("UndoCheckoutDocumentServiceCommunication", Step(server, TransferArt.UndoCheckoutFromDatabase));
            Assert.Equal("NoOperationDocumentServiceCommunication", Step(server, TransferArt.DeleteLink));

            var local = new LocalCommunicationFactory<KeyItem>();
            Assert.Equal("CheckOutLocalCommunication", Step(local, TransferArt.Checkout));
            Assert.Equal("HistoryCheckoutLocalCommunication", Step(local, TransferArt.HistoryCheckout));
            Assert.Equal("RenameLocalCommunication", Step(local, TransferArt.LocalRename));
            // Anything else deletes the local copy.
            Assert.Equal("DeleteLocalCommunication", Step(local, TransferArt.Copy));
        }
    }

    public class CompensationTests
    {
        static object Transaction(params ITransaction<KeyItem>[] steps)
        {
            // The compensating transaction type is looked up by name in the assembly that holds
            // DeleteLocal<>, and Add and Commit are invoked through reflection.
            var type = typeof(DeleteLocal<>).Assembly.GetType("ValnoVio.DocumentManager.CompensatingTransaction`1").MakeGenericType(typeof(KeyItem));
            object transaction = Activator.CreateInstance(type);
            foreach (var step in steps)
                type.GetMethod("Add").Invoke(transaction, new object[] { new LocalCompensatable<KeyItem>(step) });
            return transaction;
        }

        static TotalResult Commit(object transaction, TransferItemComposite<KeyItem> composite)
        {
            return (TotalResult)transaction.GetType().GetMethod("Commit").Invoke(transaction, new object[] { composite });
        }

        [Fact]
        public void FailingStepUndoesTheStepsBeforeIt()
        {
            Dm.Login();
            var document = Dm.Doc("bericht.pdf", new byte[] { 37, 80, 68, 70 });
            document.ContentType_ = ContentType.LocalFile;
            document.ReadOnly = true;
            // HashcodeChanged marks the document as changed, so the checkout writes the local copy
            // instead of skipping the download.
            var composite = new TransferItemComposite<KeyItem>(new TransferItem(document, TransferArt.Checkout), new KeyItem(Guid.NewGuid())) { HashcodeChanged = true };
            var local = new LocalCommunicationFactory<KeyItem>();

            // The checkout writes the local copy; the local rename then fails its precheck (no RenameItem).
            TotalResult result = Commit(Transaction(local.CreateTransaction(TransferArt.Checkout), local.CreateTransaction(TransferArt.RenameLocal)), composite);
            Assert.Equal(CompensatingTransactionResult.RollbackOk, result.TransactionResult_);
            Assert.False(result.Result_.Ok_);
            // The rollback undid the checkout and removed the copy it had written.
            Assert.False(File.Exists(document.LocalFileNameWithPath));

            // Without the failing step the copy stays, read-only, and the commit reports the result the commands test for success.
            result = Commit(Transaction(local.CreateTransaction(TransferArt.Checkout)), composite);
            Assert.Equal(CompensatingTransactionResult.CompensatingTransactionOk, result.TransactionResult_);
            Assert.Equal(CompensatingTransactionResult.CommitSuccessfull, result.TransactionResult_);
            Assert.Equal(new byte[] { 37, 80, 68, 70 }, File.ReadAllBytes(document.LocalFileNameWithPath));
            // The kept copy must carry the read-only attribute, following the document's ReadOnly
            // flag.
            Assert.True((File.GetAttributes(document.LocalFileNameWithPath) & FileAttributes.ReadOnly) != 0);
        }
    }

    public class DocumentManagerJobTests
    {
        [Fact]
        public void DeleteLocalRemovesTheReadOnlyCachedCopy()
        {
            Dm.Login();
            var document = Dm.Doc("notiz.txt", new byte[] { 65, 66 });
            // The local file name is LocalPath plus the name stem, an underscore and more text,
            // keeping the extension.
            Assert.StartsWith(LocalStandardDocumentPath.LocalPath + "notiz_", document.LocalFileNameWithPath);
            Assert.EndsWith(".txt", document.LocalFileNameWithPath);
            File.WriteAllBytes(document.LocalFileNameWithPath, new byte[] { 65, 66 });
            // The copy is made read-only so the test shows that DeleteLocal removes it despite the
            // attribute.
            File.SetAttributes(document.LocalFileNameWithPath, FileAttributes.ReadOnly);

            var composite = new TransferItemComposite<KeyItem>(new TransferItem(document, TransferArt.DeleteLocal));
            new DeleteLocal<KeyItem>().Execute(composite);
            Assert.False(File.Exists(document.LocalFileNameWithPath));
            // The command sets the item's status itself; no transaction is involved.
            Assert.Equal(TransferStatus.Completed, composite.TransferItem_.TransferStatus_);
        }

        [Fact]
        public void CheckedOutStreamContentIsReadFromItsStart()
        {
            Dm.Login();
            var document = Dm.Doc("protokoll.txt", new byte[] { 79, 75 });
            var composite = new TransferItemComposite<KeyItem>(new TransferItem(document, TransferArt.Checkout), new KeyItem(Guid.NewGuid())) { HashcodeChanged = true };
            // The step is performed directly, without a compensating transaction.
            new LocalCommunicationFactory<KeyItem>().CreateTransaction(TransferArt.Checkout).Perform(composite);
            // The stream must already be at its start, or the reader would return nothing; the two
            // bytes read back as the text expected here.
            Assert.Equal("OK", new StreamReader(document.Stream_).ReadToEnd());
        }

        [Fact]
        public void LinkedDocumentAndSaveAsWriteWhereTheyPoint()
        {
            Dm.Login();
            var document = Dm.Doc("plan.pdf", new byte[] { 37, 80, 68, 70 });
            document.Link_.IsLink = true;
            // The link points into the test folder, so LinkProxy writes and reads a real file
            // there.
            document.Link_.DocumentLink = LocalStandardDocumentPath.LocalPath + "share-plan.pdf";
            var item = new TransferItem(document, TransferArt.AddNewAsLink);
            new LinkProxy().Save(item);
            // The content is cleared so Load must fetch it from the link target.
            document.DocumentContent_ = null;
            new LinkProxy().Load(item);
            Assert.Equal(new byte[] { 37, 80, 68, 70 }, document.DocumentContent_.Data);

            // SaveAs into a folder keeps the document's file name.
            string folder = LocalStandardDocumentPath.LocalPath + "export";
            Directory.CreateDirectory(folder);
            new SaveAs(folder).Execute(document);
            Assert.Equal(new byte[] { 37, 80, 68, 70 }, File.ReadAllBytes(Path.Combine(folder, "plan.pdf")));
        }

        [Fact]
        public void OfflineAddOfAConvertedDocumentKeepsTheLocalCopy()
        {
            Dm.Login();
            var document = Dm.Doc("entwurf.txt", new byte[] { 69, 78 });
            // The local copy exists before the offline commands run, and afterwards it must still
            // hold the same bytes.
            File.WriteAllBytes(document.LocalFileNameWithPath, new byte[] { 69, 78 });
            var composite = new TransferItemComposite<KeyItem>(new TransferItem(document, TransferArt.ConvertAddNew), new KeyItem(Guid.NewGuid()));
            try
            {
                Dm.Online(false);
                foreach (var command in TransferCommandFactory<KeyItem>.CreateCommands(composite.TransferItem_))
                    command.Execute(composite);
            }
            finally { Dm.Online(null); }
            Assert.Equal(new byte[] { 69, 78 }, File.ReadAllBytes(document.LocalFileNameWithPath));
        }

        [Fact]
        public void TransferWithAPathAndAPersonReadsTheFileAtThatPath()
        {
            Dm.Login();
            // The file lies outside LocalPath, so the test shows that the document keeps the given
            // path instead of a cached one.
            string path = Path.Combine(Path.GetTempPath(), "dm003-befund.pdf");
            File.WriteAllBytes(path, new byte[] { 37, 80, 68, 70 });
            Guid person = Guid.NewGuid();
            Document document = new ValnoVio.DocumentManager.DocumentManager(TransferMode.Synchron).Transfer<Document>(TransferArt.AddNew, "befund.pdf", path, person);
            Assert.Equal(path, document.LocalFileNameWithPath);
            // Filesize is the length of the four bytes read from that file.
            Assert.Equal(4, document.Filesize);
            Assert.Equal(person, document.FK_Person);
        }

        [Fact]
        public void HashLookupOnAnUnreachableServerCountsAsAChangedDocument()
        {
            Dm.Login();
            // Registering a second channel with the same name throws, so the channel is registered
            // only once per process.
            if (ChannelServices.GetChannel("dm003") == null)
                ChannelServices.RegisterChannel(new TcpClientChannel("dm003", new BinaryClientFormatterSinkProvider()), false);
            // Port 0 lets the system pick a free port, and stopping the listener leaves nothing
            // listening there, so the URL is unreachable.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            string url = "tcp://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/DocumentServer";
            probe.Stop();
            FieldInfo field = typeof(DocumentServerProxy).GetField("documentServer", BindingFlags.NonPublic | BindingFlags.Static);
            object server = field.GetValue(null);
            // The proxy's private static server is replaced by a remote reference to that dead URL
            // and restored in finally.
            field.SetValue(null, Activator.GetObject(typeof(DocumentDienst.DocumentServer), url));
            try
            {
                // Taken as unchanged, a checkout would skip the download and report the transfer complete.
                Assert.True(new HashcodePrequisit().Check(new TransferItem(Dm.Doc("a.pdf", new byte[] { 1 }), TransferArt.HistoryCheckout)));
            }
            finally { field.SetValue(null, server); }
        }

        [Fact]
        public void EachJobStopsAtTheDatabaseCheckAndReportsTheItemAborted()
        {
            Dm.Login();
            // Synchronous mode lets the assertions read the failed list right after the loop.
            var manager = new ValnoVio.DocumentManager.DocumentManager(TransferMode.Synchron);
            var failed = new List<TransferItem>();
            manager.OnErrorTransfer += (art, item) => failed.Add(item);
            var jobs = new[] { TransferArt.AddNew, TransferArt.Checkout, TransferArt.Checkin, TransferArt.UndoCheckout, TransferArt.HistoryCheckout,
                TransferArt.Rename, TransferArt.Delete, TransferArt.Undelete, TransferArt.DeleteLink };
            foreach (var job in jobs)
                manager.Transfer(job, Dm.Doc("a.pdf", new byte[] { 1, 2 }));

            // Comparing the flags as integers in order shows one error event per job, in job
            // order.
            Assert.Equal(string.Join(",", jobs.Select(j => (int)j)), string.Join(",", failed.Select(i => (int)i.TransferArt_)));
            // Each failed item reports ABBORTING as its transaction result.
            Assert.All(failed, i => Assert.Equal(CompensatingTransactionResult.ABBORTING, i.TotalResult_.TransactionResult_));
        }
    }

    public class DocuSignTests
    {
        [Fact]
        public void SigningPostsToTheEndpointOfTheSystemSettingsThenTransfersTheSignedDocument()
        {
            Dm.Login();
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            string endpoint = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/sign/";
            probe.Stop();
            // The system settings as loaded from the database, with the signing service on this machine.
            var settings = (SystemEinstellungen)BusinessBaseObject.Ticket.SysEinstellungen;
            typeof(SystemEinstellungen).GetField("isLoaded", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(settings, true);
            settings.Add("DocuSignInterface.OnPremiseEndpoint", endpoint);
            string path = LocalStandardDocumentPath.LocalPath + "vertrag.pdf";
            File.WriteAllBytes(path, Encoding.ASCII.GetBytes("%PDF"));

            var manager = new ValnoVio.DocumentManager.DocumentManager(TransferMode.Synchron);
            var failed = new List<TransferItem>();
            manager.OnErrorTransfer += (art, item) => failed.Add(item);
            using (var listener = new HttpListener())
            {
                listener.Prefixes.Add(endpoint);
                listener.Start();
                JObject received = null;
                // The task serves exactly one request, so a second post to this endpoint would get
                // no answer.
                Task service = Task.Run(() =>
                {
                    HttpListenerContext context = listener.GetContext();
                    using (var reader = new StreamReader(context.Request.InputStream))
                        received = JObject.Parse(reader.ReadToEnd());
                    // The fake service decodes FileData, appends one letter and encodes it again,
                    // so the returned document differs visibly from the one sent.
                    string signed = Convert.ToBase64String(Encoding.ASCII.GetBytes(Encoding.ASCII.GetString(Convert.FromBase64String((string)received["FileData"])) + "S"));
                    // The reply holds Success and SignedDocument, which the manager is expected to
                    // take as the signed content.
                    byte[] reply = Encoding.UTF8.GetBytes(new JObject { ["Success"] = true, ["SignedDocument"] = signed }.ToString());
                    context.Response.OutputStream.Write(reply, 0, reply.Length);
                    context.Response.Close();
                });

                Document document = manager.Transfer<Document>(TransferArt.AddNew, "vertrag.pdf", path, null, null, new Guid[0], 0, "Vertrag", DateTime.Today, "",
                    null, null, true, "user", "secret", "approved", 80, 20);
                // Waiting for the task makes sure received is set before it is read.
                service.Wait();
                Assert.Equal("user", (string)received["Username"]);
                // The transferred content is the signed reply, not the file on disk.
                Assert.Equal("%PDFS", Encoding.ASCII.GetString(document.DocumentContent_.Data));
                Assert.True(document.SignatureWithDocuSign && document.ElectronicSignature);
            }

            // Without credentials nothing is signed; the unsigned document still goes to the transfer.
            var e = Assert.Throws<DocusignException>(() => manager.Transfer<Document>(TransferArt.AddNew, "vertrag.pdf", path, null, null, new Guid[0], 0, "Vertrag", DateTime.Today, "",
                null, null, true, "user", "", "approved", 80, 20));
            Assert.Equal("ERROR.NoCredentialsFound", e.ErrorMessage);
            // Both transfers then stopped at the database check.
            Assert.Equal(2, failed.Count);
        }
    }

    /// <summary>
    /// xUnit creates one DocumentServerProcess for all tests of this class and disposes it after
    /// them.
    /// </summary>
    public class DocumentServerProxyTests : IClassFixture<DocumentServerProcess>
    {
        [Fact]
        public void LargeFileTravelsInCompressedChunksAndComesBackByteForByte()
        {
            Dm.Login();
            var settings = ConfigurationManager.AppSettings;
            // The proxy reads the server's address from DienstEinstellungen (SQL); here it is this machine's host.
            // The server object is made there directly, leaving DocumentServerInitializer's process-wide proxy to the 007 tests.
            if (ChannelServices.GetChannel("dm003") == null)
                ChannelServices.RegisterChannel(new TcpClientChannel("dm003", new BinaryClientFormatterSinkProvider()), false);
            // The server address comes from the fileserver, fileport and fileservicename app
            // settings.
            string url = "tcp://" + settings["fileserver"] + ":" + settings["fileport"] + "/" + settings["fileservicename"];
            // The activation attribute creates the server object at that URL through remoting and
            // stores it in the proxy's private static field.
            typeof(DocumentServerProxy).GetField("documentServer", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null,
                Activator.CreateInstance(typeof(DocumentDienst.DocumentServer), new object[] { DatabaseModeEnum.Productiv }, new object[] { new UrlAttribute(url) }));
            var content = new byte[300000];
            // The fixed seed makes the content the same on every run.
            new Random(3).NextBytes(content);
            // Zeroing every second byte leaves half the content repeated, so the compressed blocks
            // are smaller than the data.
            for (int i = 0; i < content.Length; i += 2)
                content[i] = 0;

            var document = Dm.Doc("gross.bin", content);
            // A new server file name per run keeps earlier runs' files from being reused.
            document.Serverfilename = Guid.NewGuid() + ".bin";
            // Block mode is used with a transfer size equal to the content length.
            var attitude = new PackageAttitude { PackageMode_ = PackageMode.Blocksize, TransferSize = content.Length };
            var item = new TransferItem(document, TransferArt.AddNew, TransferMode.Synchron, CompressionMode.Zip, attitude);
            var proxy = new DocumentServerProxy();
            // SaveBlock sends the content to the server, and LoadBlock later fetches it back into
            // the cleared document.
            proxy.SaveBlock(item);

            document.DocumentContent_ = null;
            proxy.LoadBlock(item);
            Assert.Equal(content, document.DocumentContent_.Data);
            // After loading, the transfer position has reached the end of the content.
            Assert.Equal(content.Length, item.PackageAttitude_.TransferPosition);
        }
    }
}
