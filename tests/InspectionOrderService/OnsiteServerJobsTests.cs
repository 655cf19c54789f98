/*
 * Runs the InspectionOrderService executable as a child process under mono and drives it through
 * the program's WebServiceInspectionOrderLoader. OnsiteServer is the class fixture: it picks a
 * free loopback port, starts the executable with that port and a new temp data directory, and
 * waits for its first output line. Its Dispose kills the process and deletes the directory, and
 * Stored reads back the XML files the server writes. All tests in the class share one fixture
 * instance, so they share one server and one data directory, and the upload test changes stored
 * order data that the other tests also read.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using Ecert.Onsite.Core;
using Ecert.Onsite.Core.Data;
using Ecert.Onsite.Core.Data.Classes;
using Ecert.Onsite.Core.InspectionOrderService;
using ICSharpCode.SharpZipLib.Zip;
using ValnoVio.CypherLib;
using ValnoVio.Shared;
using Xunit;
using FolderContent = Ecert.Onsite.Core.Data.FolderContent;
using HashingModeEnum = ValnoVio.CypherLib.HashingModeEnum;

namespace Tests.InspectionOrderService
{
    /// <summary>
    /// The InspectionOrderService stand-in (stubs/InspectionOrderService) as a child process on a
    /// free 127.0.0.1 port, on a fresh copy of its seed data.
    /// </summary>
    public sealed class OnsiteServer : IDisposable
    {
        /// <summary>
        /// Fixed IDs that the tests expect to find in the server's seed data, one for the order and
        /// one for a document.
        /// </summary>
        public static readonly Guid Order = new Guid("8c1d2e3f-4a5b-4c6d-8e7f-901a2b3c4d5e");
        public static readonly Guid Document = new Guid("7c8d9e0f-1a2b-4c3d-8e4f-5a6b7c8d9e0f");

        private readonly Process process;
        public readonly string Url;
        /// <summary>
        /// Unique for each fixture. The path is handed to the server process and deleted again in
        /// Dispose.
        /// </summary>
        public readonly string DataDirectory = Path.Combine(Path.GetTempPath(), "ios-" + Guid.NewGuid().ToString("N"));

        public OnsiteServer()
        {
            // Binding to port 0 lets the system pick a free port. The listener is stopped right
            // away so the server process can bind that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            // Climbs four folders up from the test output folder, then descends into the stub's
            // bin folder using the output folder's own name and its parent's name. The stub must
            // therefore be built into matching configuration folders.
            var output = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\'));
            string exe = Path.Combine(output.Parent.Parent.Parent.Parent.FullName, "stubs", "InspectionOrderService", "bin", output.Parent.Name, output.Name, "InspectionOrderService.exe");
            // Only standard output is redirected. The executable path and data directory are
            // quoted so paths containing spaces stay single arguments.
            process = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" " + port + " \"" + DataDirectory + "\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
            string line = process.StandardOutput.ReadLine();
            // Blocks until the server prints its first line. If that line doesn't start with
            // Listening, creating the fixture fails and so does every test in the class.
            Assert.StartsWith("Listening", line);
            Url = "http://127.0.0.1:" + port + "/InspectionOrderService.asmx";
        }

        public WebServiceInspectionOrderLoader LogIn(string password = "onsite")
        {
            var loader = new WebServiceInspectionOrderLoader(Url);
            // The hashing algorithm passed to Login comes from GetPreLoginSettings, fetched on the
            // same loader before logging in.
            loader.Login("inspector", password, HashingModeEnum.Standard, loader.GetPreLoginSettings().SettingHashingAlgorithmInt, new Version(4, 2));
            return loader;
        }

        public DataSet Stored(string file)
        {
            var data = new DataSet();
            // ReadSchema applies any schema stored in the file, so the tests can compare typed
            // values such as the bool in Ausgechecked.
            data.ReadXml(Path.Combine(DataDirectory, file), XmlReadMode.ReadSchema);
            return data;
        }

        public void Dispose()
        {
            // Waits for the process to exit before deleting the data directory it was using.
            process.Kill();
            process.WaitForExit();
            Directory.Delete(DataDirectory, true);
        }
    }

    /// <summary>
    /// The Onsite program's server jobs through its own loader and SOAP client, against the
    /// stand-in server.
    /// </summary>
    // Mono swaps the process's configuration system once a web-service client is created, so
    // these run in their own test process (build-and-test.sh).
    [Trait("Process", "WebServiceClient")]
    public class OnsiteServerJobsTests : IClassFixture<OnsiteServer>
    {
        private readonly OnsiteServer server;

        public OnsiteServerJobsTests(OnsiteServer server)
        {
            this.server = server;
        }

        [Fact]
        public void LoginTakesTheRightPasswordAndRefusesAWrongOneWithTheClientsMessage()
        {
            using (var loader = server.LogIn())
            {
                Assert.True(loader.LoginResult.Success);
                Assert.Equal("Muster Anna", loader.LoginResult.Username);
                Assert.True(loader.IsSessionValid());
            }
            // A password that differs only in case must be refused. The login fails, the session
            // is not valid, and later calls such as GetInspectors throw.
            using (var loader = server.LogIn("Onsite"))
            {
                Assert.False(loader.LoginResult.Success);
                // ErrorLocalization turns the message returned to the client into English text,
                // and that text is what gets compared.
                Assert.Equal("Login failed.", ErrorLocalization.LocalizeErrorMessage(loader.LoginResult.Message));
                Assert.False(loader.IsSessionValid());
                Assert.Equal("Session is null or invalid, please perform a login before", ErrorLocalization.LocalizeErrorMessage(Assert.Throws<Exception>(() => loader.GetInspectors()).Message));
            }
        }

        [Fact]
        public void ListsInspectorsAndOrdersAndDownloadsAnOrderWithItsDocumentInParts()
        {
            using (var loader = server.LogIn())
            {
                Guid user = loader.LoginResult.FK_User;
                // The first inspector row is expected to be the logged-in user.
                Assert.Equal(user, loader.GetInspectors().Tables["Inspectors"].Rows[0]["PK_Person"]);
                DataRow order = loader.GetOrders(user, "en-GB").Tables["Orders"].Rows.Cast<DataRow>().Single();
                Assert.Equal(OnsiteServer.Order, order["PK_KonZertSammelauftrag"]);

                DataSet data = loader.DownloadOrder_MKII(OnsiteServer.Order, "en-GB");
                // After DownloadOrderEnd the order list is expected to show the order as checked
                // out (Ausgechecked true).
                Assert.True(loader.DownloadOrderEnd(OnsiteServer.Order));
                Assert.Equal("2026-001", data.Tables["HeaderData"].Rows[0]["AuftragNr"]);
                Assert.Equal(true, loader.GetOrders(user, "en-GB").Tables["Orders"].Rows[0]["Ausgechecked"]);

                DataRow document = loader.GetDocuments(OnsiteServer.Order, "en-GB").Tables["OrderDocuments"].Select("PK_Document = '" + OnsiteServer.Document + "'").Single();
                DocumentInfo info = loader.GetDocumentInformation((Guid)document["PK_Document"], "en-GB");
                // Switches to part-wise transfer, where each DownloadDocument call returns the
                // part that starts at TransferPositionInDocument.
                info.DocumentInfoTransferMode = DocumentInfoTransferMode.TransferInPeaces;
                var content = new MemoryStream();
                // Example: with a 150000-byte file and 65536-byte parts, the position goes 0,
                // 65536, 131072, then Min caps the next step at 150000 and the loop ends after
                // three parts.
                while (info.TransferPositionInDocument < info.Filelength)
                {
                    byte[] part = loader.DownloadDocument(info);
                    content.Write(part, 0, part.Length);
                    info.TransferPositionInDocument = Math.Min(info.TransferPositionInDocument + loader.DocumentPartLength(), info.Filelength);
                }
                Assert.Equal(info.Filelength, content.Length);
                // Compares the server's HashCode with the MD5 of the assembled bytes, so a
                // missing, repeated or reordered part shows up.
                Assert.Equal(info.HashCode, MD5.Create().ComputeHash(content.ToArray()));
            }
        }

        /// <summary>
        /// Reads a saved order file into InspectionDataSetStorage and pairs the storage with its
        /// file path.
        /// </summary>
        private static InspectionOrder Open(string file)
        {
            var storage = new InspectionDataSetStorage();
            using (var stream = File.OpenRead(file))
                storage.Read(stream);
            return new InspectionOrder(file, storage);
        }

        [Fact]
        public void AnEditedOrderGoesUpIntermediateThenCompleteWithANewDocument()
        {
            // A temp file holds the downloaded order; finally deletes it whatever the outcome.
            string file = Path.GetTempFileName();
            try
            {
                using (var loader = server.LogIn())
                {
                    using (var stream = File.Create(file))
                        new InspectionDataSetStorage(loader.DownloadOrder_MKII(OnsiteServer.Order, "en-GB")).Save(stream);
                    loader.DownloadOrderEnd(OnsiteServer.Order);
                    // Opened once as downloaded (the order's own upgrade adds its local tables), then for the edits.
                    Open(file).Save();
                    InspectionOrder order = Open(file);
                    DataTable notes = order.Storage.Data.Tables["Notizen"];
                    notes.Rows[0]["Betreff"] = "Hof und Lager";
                    Guid added = Guid.NewGuid();
                    // Values are given in column order: a fresh key, the logged-in user and the
                    // subject. The key is kept so this note can be deleted later.
                    notes.Rows.Add(added, loader.LoginResult.FK_User, "Neu");
                    order.Save();

                    // After the first upload pair, the server is expected to hold both notes and
                    // to mark the order IntermediateCheckin.
                    Assert.True(loader.UploadOrder(OnsiteServer.Order, order.Storage.Data, true, false).Success);
                    Assert.True(loader.UploadOrderEnd(OnsiteServer.Order, true, false).Success);
                    DataTable stored = server.Stored("Orders/" + OnsiteServer.Order + ".xml").Tables["Notizen"];
                    Assert.Equal(new object[] { "Hof und Lager", "Neu" }, stored.Rows.Cast<DataRow>().Select(r => r["Betreff"]).ToArray());
                    Assert.Equal("IntermediateCheckin", server.Stored("Orders.xml").Tables["Orders"].Rows[0]["Status"]);

                    // After CommitChanges, only the added note is deleted. The second upload is
                    // expected to remove it from the stored order too.
                    order.CommitChanges();
                    notes.Select("PK_Notizen = '" + added + "'")[0].Delete();
                    order.Save();
                    // 40000 bytes counting 0 to 255 over and over, so a part written at the wrong
                    // position changes the stored content.
                    byte[] photo = Enumerable.Range(0, 40000).Select(i => (byte)i).ToArray();
                    var info = new DocumentInfo { PK_Document = Guid.NewGuid(), Filename = "Stall.jpg", Filelength = photo.Length, HashCode = MD5.Create().ComputeHash(photo) };
                    int partLength = loader.DocumentPartLength();
                    // Parts go at positions 0, partLength, 2 × partLength and so on. Take keeps
                    // the last part short: with 16384-byte parts, the third and last part holds
                    // 7232 bytes.
                    for (int position = 0; position < photo.Length; position += partLength)
                    {
                        info.TransferPositionInDocument = position;
                        loader.UploadDocument(info, photo.Skip(position).Take(partLength).ToArray());
                    }
                    Assert.True(loader.UploadOrder(OnsiteServer.Order, order.Storage.Data, false, true).Success);
                    Assert.True(loader.UploadOrderEnd(OnsiteServer.Order, false, true).Success);
                    // Afterwards the order is expected to be Complete and no longer checked out.
                    // The photo is expected under Documents by its ID and listed among the order's
                    // documents.
                    Assert.True(loader.UploadDocumentsEndSetOnline(OnsiteServer.Order, loader.LoginResult.FK_User).Success);

                    Assert.Equal(new object[] { "Hof und Lager" }, server.Stored("Orders/" + OnsiteServer.Order + ".xml").Tables["Notizen"].Rows.Cast<DataRow>().Select(r => r["Betreff"]).ToArray());
                    DataRow orderRow = server.Stored("Orders.xml").Tables["Orders"].Rows[0];
                    Assert.Equal(new object[] { "Complete", false }, new[] { orderRow["Status"], orderRow["Ausgechecked"] });
                    Assert.Equal(photo, File.ReadAllBytes(Path.Combine(server.DataDirectory, "Documents", info.PK_Document.ToString())));
                    Assert.Contains(info.PK_Document, loader.GetDocuments(OnsiteServer.Order, "en-GB").Tables["OrderDocuments"].Rows.Cast<DataRow>().Select(r => (Guid)r["PK_Document"]));
                    // A further UploadOrderEnd after completion is expected to fail with
                    // UploadNotFound.
                    Assert.Equal("ServiceException.UploadNotFound", loader.UploadOrderEnd(OnsiteServer.Order, false, true).Error.Message);
                }
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void SystemFilesComeForTheImport()
        {
            using (var loader = server.LogIn())
            {
                DataSet localization = loader.DownloadLocalization("en-GB");
                // The localization DataSet has related tables; the Objects_Attributes relation
                // leads from an object row to its attribute rows.
                DataRow common = localization.Tables["Objects"].Rows[0];
                Assert.Equal("OfflineLight.Common", common["Name"]);
                Assert.Equal(true, common.GetChildRows("Objects_Attributes")[0]["Enabled"]);
                Assert.Contains("inspector", System.Text.Encoding.UTF8.GetString(loader.DownloadSpellCheckDictionary("en-GB")));
                Assert.Equal("1", loader.DownloadSystemSettings().Tables["Settings"].Select("Name = 'hashingalgorithm'")[0]["Value"]);

                // Asks for the Reports folder and expects exactly one directory entry holding
                // exactly one report.
                FolderContent folder = loader.GetFolderContent("Reports", "*.*", true, true).Contents.Single(c => c.IsDirectory);
                FolderContent report = folder.Items.Single();
                // The report arrives zipped. The first entry's Size sets the buffer length, and
                // its bytes must equal the file in the server's Reports folder.
                using (var zip = new ZipInputStream(new MemoryStream(report.Data)))
                {
                    var content = new byte[zip.GetNextEntry().Size];
                    zip.Read(content, 0, content.Length);
                    Assert.Equal(File.ReadAllBytes(Path.Combine(server.DataDirectory, "Reports", folder.Name, report.Name)), content);
                }
            }
        }

        [Fact]
        public void AnOnlineReportPrintsWithItsParameters()
        {
            using (var loader = server.LogIn())
            {
                // The first online report listed for the order and user supplies the file name and
                // ID passed to PrintOnlineReport.
                DataRow report = loader.GetOnlineReports(OnsiteServer.Order, loader.LoginResult.FK_User, "en-GB").Tables[0].Rows[0];
                PrintReportResult result = loader.PrintOnlineReport(new PrintReportParameters
                {
                    ReportFileName = (string)report["DocumentName"],
                    ReportId = (Guid)report["PK_Document"],
                    Parameters = new[] { new ReportParameter { Name = "@PK_KonZertAuftrag", Value = OnsiteServer.Order }, new ReportParameter { Name = "@Sprache", Value = "en-GB" }, new ReportParameter { Name = "@Modus", Value = 0 } }
                });

                Assert.Equal(File.ReadAllBytes(Path.Combine(server.DataDirectory, "OnlineReports", (string)report["DocumentName"])), result.FileData);
                // Parameters must come back in the same order with the same values; they are
                // flattened to name, value, name, value for the comparison.
                Assert.Equal(new object[] { "@PK_KonZertAuftrag", OnsiteServer.Order, "@Sprache", "en-GB", "@Modus", 0 }, result.Parameters.SelectMany(p => new[] { p.Name, p.Value }).ToArray());
            }
        }
    }
}
