/*
 * These integration tests run the document service as a separate mono process and talk to it
 * through the same clients the application uses. The fixture copies the host and its two libraries
 * into a fresh temp folder. It then writes a config with the storage path, the port and the
 * service name from the tests' App.config, and blocks until the host prints its start line. One
 * fixture instance is shared by all tests in DocumentServerTests and removed afterwards. The tests
 * cover rename-write, check, copy, history, hash and read-back through DocumentUtil, chunked gzip
 * transfer through the server proxy, missing or out-of-folder names, FileStreamAsync parting and
 * the logger factory.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using DocUtil;
using IDataAccessLayerBase;
using Xunit;

namespace Tests.DocumentDienstTests
{
    /// <summary>
    /// Starts DocumentDienst.Host under mono as a child process, with its storage in a temp folder and the
    /// port and service name the clients read (tests' App.config: fileport, fileservicename).
    /// </summary>
    public sealed class DocumentServerProcess : IDisposable
    {
        /// <summary>
        /// The folder ends with "/" so every path below is built by plain concatenation.
        /// </summary>
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "docserver-" + Guid.NewGuid().ToString("N")) + "/";
        private readonly Process process;

        public DocumentServerProcess()
        {
            string bin = Path.GetDirectoryName(typeof(DocumentServerProcess).Assembly.Location);
            // The Local subfolder is the client-side folder that DocumentUtil.AppPath points to;
            // the server's storage is the Documents subfolder set in the config below.
            Directory.CreateDirectory(Folder + "Local");
            foreach (string file in new[] { "DocumentDienst.Host.exe", "DocumentDienst.dll", "IDataAccessLayerBase.dll" })
                File.Copy(Path.Combine(bin, file), Folder + file);
            File.WriteAllText(Folder + "DocumentDienst.Host.exe.config", "<configuration><appSettings>"
                + "<add key='Path' value='" + Folder + "Documents/' /><add key='Logging' value='false' />"
                + "<add key='FileServerPort' value='" + ConfigurationManager.AppSettings["fileport"] + "' />"
                + "<add key='FileServiceName' value='" + ConfigurationManager.AppSettings["fileservicename"] + "' />"
                + "</appSettings></configuration>");
            process = Process.Start(new ProcessStartInfo("mono", "\"" + Folder + "DocumentDienst.Host.exe\"")
            { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true });
            // Reading the first output line blocks until the host is listening, so tests never
            // connect before the server is up.
            Assert.StartsWith("DocumentServer: tcp://127.0.0.1:", process.StandardOutput.ReadLine());
        }

        public void Dispose()
        {
            // Closing the host's standard input stops it.
            process.StandardInput.Close();
            // The host gets five seconds to exit after its input closes and is killed otherwise,
            // so that the folder can then be deleted.
            if (!process.WaitForExit(5000))
                process.Kill();
            Directory.Delete(Folder, true);
        }
    }

    /// <summary>
    /// IClassFixture gives every test in this class the one server process.
    /// </summary>
    public class DocumentServerTests : IClassFixture<DocumentServerProcess>
    {
        private readonly DocumentServerProcess server;

        public DocumentServerTests(DocumentServerProcess server)
        {
            this.server = server;
            // AppPath is static and tells DocumentUtil where its local files live, so it must be
            // set before any DocumentUtil is created.
            DocumentUtil.AppPath = server.Folder + "Local/";
        }

        [Fact]
        public void DocUtilWritesReadsCopiesAndSendsToHistory()
        {
            Assert.True(DocumentUtil.IsAlive(DatabaseModeEnum.Productiv));
            var util = new DocumentUtil(DatabaseModeEnum.Productiv);
            byte[] content = { 37, 80, 68, 70, 1, 2, 3 };
            File.WriteAllBytes(util.GetPath() + "bericht.pdf", content);

            // Each step works on the name the previous step produced, so a failure stops the chain
            // at the first broken operation.
            Assert.True(util.WriteFileUmbenennen("bericht.pdf", "ab12.pdf"));
            Assert.True(util.CheckFile("ab12.pdf"));
            Assert.True(util.CopyFile("ab12.pdf", "cd34.pdf"));
            Assert.True(util.SendToHistory("cd34.pdf", "ef56.pdf"));
            // The history copy lands in the configured Documents folder on the server side.
            Assert.True(File.Exists(server.Folder + "Documents/ef56.pdf"));
            // The server hash has the same format HashingComputer uses on the client: the Base64
            // text of the MD5 digest.
            Assert.Equal(Convert.ToBase64String(MD5.Create().ComputeHash(content)), DocumentUtil.doc.Hashcode("ef56.pdf"));

            // Read back into the local folder as "<name>_<pk>.<ext>".
            Assert.True(util.ReadFileUmbenennen("bericht.pdf", "ef56.pdf"));
            Assert.Equal(content, File.ReadAllBytes(util.GetPath() + "bericht_ef56.pdf"));
            // The second read overwrites the same local file, and the true argument makes it
            // read-only.
            Assert.True(util.ReadFileUmbenennen("bericht.pdf", "ef56.pdf", true));
            Assert.Equal(FileAttributes.ReadOnly, File.GetAttributes(util.GetPath() + "bericht_ef56.pdf"));
        }

        [Fact]
        public void LargeFileTravelsInCompressedChunksByteForByte()
        {
            var settings = ConfigurationManager.AppSettings;
            // This talks to the server proxy directly, bypassing DocumentUtil, so the test
            // controls chunk offsets itself.
            DocumentDienst.DocumentServer doc = DocumentServer.DocumentServerInitializer.Initialize(settings["fileserver"], settings["fileport"], settings["fileservicename"], DatabaseModeEnum.Productiv);
            var content = new byte[300000];
            new Random(7).NextBytes(content);
            // Zeroing every third byte makes each chunk compressible.
            for (int i = 0; i < content.Length; i += 3)
                content[i] = 0;
            int part = doc.DataPartLength();

            // The server writes each decompressed chunk at the offset of the whole file.
            for (int position = 0; position < content.Length; position += part)
                doc.WriteCompressedFile("gross.bin", position, Zip(content, position, Math.Min(part, content.Length - position)));
            // The count is whole parts plus one partial part. For example, a part length of 65536
            // gives 4 full parts and one of 37856 bytes, so 5.
            Assert.Equal(content.Length / part + 1, doc.DocumentParts("gross.bin"));

            var back = new MemoryStream();
            byte[] chunk;
            // The number of bytes restored so far is the offset of the next chunk, and a null
            // reply ends the loop.
            while ((chunk = doc.ReadCompressedFile("gross.bin", (int)back.Length)) != null)
                using (var gzip = new GZipStream(new MemoryStream(chunk), CompressionMode.Decompress))
                    gzip.CopyTo(back);
            Assert.Equal(content, back.ToArray());
        }

        [Fact]
        public void MissingFileIsReportedAsFalseOrNull()
        {
            var util = new DocumentUtil(DatabaseModeEnum.Productiv);
            Assert.False(util.CheckFile("fehlt.pdf"));
            Assert.False(util.ReadFileUmbenennen("bericht.pdf", "fehlt.pdf"));
            // The failed read still creates the local file but leaves it empty, and reading it
            // here succeeds only because its handle was released.
            Assert.Empty(File.ReadAllBytes(util.GetPath() + "bericht_fehlt.pdf")); // the local file is closed again
            Assert.Null(DocumentUtil.doc.ReadFile("fehlt.pdf"));
            Assert.Null(DocumentUtil.doc.ReadCompressedFile("fehlt.pdf"));
            Assert.Equal(string.Empty, DocumentUtil.doc.Hashcode("fehlt.pdf"));
            // A name that leaves the storage folder is refused like a missing file.
            File.WriteAllBytes(server.Folder + "aussen.pdf", new byte[] { 1 });
            // The name resolves from the Documents folder to the server folder where the file does
            // exist, yet CheckFile reports false.
            Assert.False(util.CheckFile("../aussen.pdf"));
        }

        private static byte[] Zip(byte[] data, int offset, int count)
        {
            var ms = new MemoryStream();
            // leaveOpen keeps the MemoryStream usable after the GZipStream is disposed, and
            // disposing it writes the gzip trailer before ToArray is called.
            using (var gzip = new GZipStream(ms, CompressionMode.Compress, true))
                gzip.Write(data, offset, count);
            return ms.ToArray();
        }

        [Fact]
        public void FileStreamAsyncEnumeratesEachPartOnceAndEnds()
        {
            File.WriteAllBytes(server.Folder + "teile.bin", new byte[] { 1, 2, 3, 4, 5 });
            // With a part size of 2, the five bytes split into parts of 2, 2 and 1.
            var parts = new DocumentDienst.FileStreamAsync(server.Folder, "teile.bin", 2);

            var read = new System.Collections.Generic.List<byte[]>();
            // The cap of ten stops the loop if MoveNext never returns false, so the assertion
            // still runs and reports the extra parts.
            while (read.Count < 10 && parts.MoveNext())
                read.Add(((MemoryStream)parts.Current).ToArray());

            Assert.Equal(new[] { new byte[] { 1, 2 }, new byte[] { 3, 4 }, new byte[] { 5 } }, read);
        }
    }

    public class DocumentLoggerFactoryTests
    {
        [Fact]
        public void FactoryCreatesEachLoggerTypeByName()
        {
            // DocumentServer and Mode switch to the text logger when the setting Logging is true.
            foreach (DocumentServer.Logger.DocumentLoggerType type in Enum.GetValues(typeof(DocumentServer.Logger.DocumentLoggerType)))
                Assert.Equal(type.ToString(), DocumentServer.Logger.IDocumentLoggerFactory.CreateInstance(type).GetType().Name);
        }
    }
}
