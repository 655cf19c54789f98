/*
 * Keeps one shared document server connection for a Windows Forms client and moves file bytes
 * between that server and a local temp folder. The first constructor or IsAlive call runs Init,
 * which reads server, port and service name from app settings, or from a settings table loaded by
 * reflection when none of the three is set, and then obtains the server object. Local file names
 * are built by inserting the key (the guid file name up to its first dot) before the extension,
 * and removed again by the reverse step. Every field is static, so all instances share one server,
 * path and settings, and Dispose on any instance clears the server for every instance.
 */
using System;
using System.IO;
using System.Data;
using System.Configuration;
using System.Reflection;
using System.Net.Sockets;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Diagnostics;
using System.Windows.Forms;


namespace DocUtil
{
	public class DocumentUtil : IDisposable
    {
        private const string TRENNZEICHEN = "_";
        private const string TCP = "tcp://";
        /// <summary>
        /// Shared by every instance; null means Init has not run yet or Dispose has cleared it, and
        /// the constructors and IsAlive test for null to decide whether to initialise.
        /// </summary>
        private static DocumentDienst.DocumentServer documentServer = null;
        /// <summary>
        /// Local working folder, ending in a backslash when it comes from GetAppDataDirectory. It
        /// is fixed when Init runs, and every local read and write builds its paths as path + name.
        /// </summary>
        private static string path;
        private static TcpClientChannel tcpClientChannel = null;

        /// <summary>
        /// Exposes the same static server object as the field; the write methods call the server
        /// through this property, while the read methods use the field directly.
        /// </summary>
        public static DocumentDienst.DocumentServer doc
        {
            get
            {
                return documentServer;
            }
        }
        
        //Zielangabe im f5 Client
        private static string servicename;
        /// <summary>
        /// Static like servicename and port, so values resolved once survive Dispose, and a later
        /// Init keeps them through its ?? checks instead of reading the settings again.
        /// </summary>
        private static string server;
        private static string port;
        /// <summary>
        /// Passed to the server initializer only when Init runs, so a mode given after the server
        /// already exists has no effect until the server is cleared.
        /// </summary>
        private static IDataAccessLayerBase.DatabaseModeEnum databaseMode_;
        public static string AppPath
        {
            get
            {
                return appPath_;
            }
            set
            {
                appPath_ = value;
            }
        }

        public static string AssemblyPfad
        {
            get
            {
                return assemblyPfad_;
            }
            set
            {
                assemblyPfad_ = value;
            }

        }

        /// <summary>
        /// Runs Init only for the first instance, or after a Dispose has cleared the shared server.
        /// </summary>
        public DocumentUtil()
        {
            if (documentServer == null)
                Init();
        }

        /// <summary>
        /// Because this() runs first, Init may already have set path before appPath_ is assigned
        /// here, so the new folder only reaches path the next time Init runs.
        /// </summary>
        public DocumentUtil(string appPath)
            : this()
        {
            appPath_ = appPath;
        }

        private static string appPath_ = null;

        private static string assemblyPfad_ = null;

        /// <summary>
        /// Sets the mode before Init so the initializer receives it; if the server already exists,
        /// only the stored mode changes.
        /// </summary>
        public DocumentUtil(IDataAccessLayerBase.DatabaseModeEnum databaseMode)
        {
            databaseMode_ = databaseMode;
            if (documentServer == null)
                Init();
        }

        private const char PUNKTSPLITTER = '.'; //befindet sich im Dokumentendateinamen der die Endung anzeigt (Bsp.: Document.pdf)
        private const char BACKSLASCHSPLITTER = '\\';  //befindet sich im Puntk-G (Esr-Transaktiondatei) Teilstring z.B. c:\page\documentation\17050101:.esr

        /// <summary>
        /// Resolves the configured host name, takes its first address and opens a TCP connection to
        /// the configured port to see whether anything is listening; any failure, including a
        /// missing address or a port that is not a number, returns false.
        /// </summary>
        private static bool checkServerSocket()
        {
            try
            {
                System.Net.IPHostEntry serverIPHE = new System.Net.IPHostEntry();
                serverIPHE = System.Net.Dns.GetHostEntry(server);
                System.Net.IPAddress ipa = (System.Net.IPAddress)serverIPHE.AddressList.GetValue(0);
                System.Net.IPEndPoint ipep = new System.Net.IPEndPoint(ipa, System.Convert.ToInt32(port));

                TcpClient dnsTcpClient = new TcpClient();               // test for a service socket
                dnsTcpClient.ReceiveTimeout = 5;
                dnsTcpClient.SendTimeout = 5;
                dnsTcpClient.Connect(ipep);
                dnsTcpClient.Close();
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Each of the three settings keeps a value it already has and otherwise takes the app
        /// setting. The reflection fallback runs only when all three are still null, so a partial
        /// configuration leaves the missing values null.
        /// </summary>
        private static void Init()
        {
            path = GetAppDataDirectory();
            servicename = servicename ?? ConfigurationManager.AppSettings["fileservicename"];
            server = server ?? ConfigurationManager.AppSettings["fileserver"];
            port = port ?? ConfigurationManager.AppSettings["fileport"];
            if (servicename == null && server == null && port == null)
                GetDienstEinstellungen();
            documentServer = DocumentServer.DocumentServerInitializer.Initialize(server, port, servicename, databaseMode_);
        }

        /// <summary>
        /// Liefert true, wenn der Dienst läuft.
        /// </summary>
        public static bool IsAlive(IDataAccessLayerBase.DatabaseModeEnum databaseMode)
        {
            if (documentServer == null)
            {
                databaseMode_ = databaseMode;
                Init();
            }
            try
            {
                return (documentServer.IsAlive());
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.ToString());
                return (false);
            }
        }

        /// <summary>
        /// Loads a helper assembly from assemblyPfad_ or from the folder of the executing assembly,
        /// creates the settings type, calls its GetDaten method with a single empty string array
        /// argument and reads the DsDaten property as a DataSet. It then looks up the rows whose
        /// Name is fileservicename, fileport or fileserver in the first table.
        /// </summary>
        private static void GetDienstEinstellungen()
        {
            Assembly assembly;
            string basisPfad = null;
            if (assemblyPfad_ != null)
                basisPfad = assemblyPfad_;
            else
            {
                basisPfad = Assembly.GetExecutingAssembly().GetName().CodeBase;
                basisPfad = basisPfad.Substring(0, basisPfad.LastIndexOf("/"));
            }

            assembly = Assembly.LoadFrom(Path.Combine(basisPfad, "eCLib.dll"));
            Type type = assembly.GetType("Midetec.eCLib.DienstEinstellungen");

            object ot = Activator.CreateInstance(type);

            object[] o = {new String[] { } };
            MethodInfo mi = type.GetMethod("GetDaten");
            PropertyInfo pi = type.GetProperty("DsDaten");
            mi.Invoke(ot, o);

            DataSet ds = (DataSet)pi.GetValue(ot, null);
            DataTable dt = ds.Tables[0];
            DataRow[] dr = dt.Select(" Name = 'fileservicename'");

            // A value is taken only when exactly one row matches; with none or several, the field
            // keeps its current value, which may be null.
            if (dr.Length == 1)
            {
                servicename = Convert.ToString(dr[0]["Wert"]);
            }

            dr = dt.Select(" Name = 'fileport'");
            if (dr.Length == 1)
            {
                port = Convert.ToString(dr[0]["Wert"]);
            }

            dr = dt.Select(" Name = 'fileserver'");
            if (dr.Length == 1)
            {
                server = Convert.ToString(dr[0]["Wert"]);
            }
        }

        public string GetPath()
        {
            return path;
        }

        /// <summary>
        /// Any exception from the server call is swallowed and reported as false, whereas
        /// CheckFileUmbenennen below makes the same call and lets exceptions reach the caller.
        /// </summary>
        public bool CheckFile(string filename)
        {
            try
            {
                return documentServer.CheckFile(filename);
            }
            catch (System.Exception msg)
            {
                String Fehler = msg.Message;
                return false;
            }
        }

        public bool CheckFileUmbenennen(string guidFilename)
        {
            return (documentServer.CheckFile(guidFilename));
        }

        public bool SendToHistory(string guidFilename, string newguidFilename)
        {
            return (documentServer.SendToHistory(guidFilename, newguidFilename));
        }

        /// <summary>
        /// Ließt "guidFilename" aus und schreibt es in einen Eintrag "newguidFilename" in der Historytabelle.
        /// </summary>
        /// <param name="guidFilename"></param>
        /// <param name="newguidFilename"></param>
        /// <returns>der guidfilename des neu geschriebenen History-Eintrages</returns>
        public string SendToHistoryST(string guidFilename, string newguidFilename)
        {
            return (documentServer.SendToHistoryST(guidFilename, newguidFilename));
        }

        /// <summary>
        /// Setzt die letzte History auf das akktuelle Document ein.
        /// </summary>
        public string HistoryZuruecksetzen(string guidFilename, string historyguidFilename)
        {
            return (documentServer.Zuruecksetzen(guidFilename, historyguidFilename));
        }
        /// <summary>
        /// Baut aus Dateinamen eine für den FileService verständliche Form.
        /// Beispiel: Bsp.: Document.pdf wird zu "dokument-pk_dokument.pdf"
        ///       bestehende dokument-pk_dokument.pdf wird zu "dokument-pk_dokument.pdf"
        /// </summary>
        public string BuildFilename(string filename, string guidfilename)
        {
            string[] splitzwei = guidfilename.Split(PUNKTSPLITTER);
            string fk_document = string.Empty;

            if (splitzwei.Length > 0)
                fk_document = splitzwei[0];

            return BuildFilenameDoc(filename, fk_document);
        }

        /// <summary>
        /// Gibt den Pfad des temporären Ordners im Benutzerverzeichnis zurück.
        /// </summary>
        public static string GetAppDataDirectory()
        {
            if (appPath_ != null)
                return appPath_;

            String[] splitString = Application.LocalUserAppDataPath.Split(Convert.ToChar("\\"));

            string appPfad = "";

            for (int i = 0; i < splitString.Length - 3; i++)
            {
                appPfad = appPfad + splitString[i] + "\\";
            }

            string filePfad = appPfad + "WinApp\\Temp\\";

            if (!Directory.Exists(filePfad))
            {
                Directory.CreateDirectory(filePfad);
            }
            return filePfad;
        }

        /// <summary>
        /// Baut aus Dateinamen eine für den FileService verständliche Form.
        /// Beispiel: Bsp.: Document.pdf wird zu "dokument-pk_dokument.pdf"
        ///       bestehende dokument-pk_dokument.pdf wird zu "dokument-pk_dokument.pdf"
        /// </summary>
        public static string BuildFilenameDoc(string filename, string fk_document)
        {
            string fullFilename = "";
            // First strips any key already present, so building twice gives the same result. The
            // loop then rejoins the dotted parts and puts "_" + key before the last part. Example:
            // "Report_ABC.PDF" with key "ABC" becomes "report.pdf" and then "report_ABC.pdf"; the
            // rest of the name is lowercased, but the key keeps its case. A name with no dot, such
            // as "readme", becomes "_ABC.readme".
            filename = ReBuilFilenameDoc(filename, fk_document);
            string[] splitzwei = filename.Split(PUNKTSPLITTER);
            for (int i = 0; i < splitzwei.Length; i++)
            {
                if (i == splitzwei.Length - 1)
                    fullFilename = fullFilename + TRENNZEICHEN + fk_document + PUNKTSPLITTER + splitzwei[i];
                else
                {
                    if (fullFilename != "")
                        fullFilename = fullFilename + PUNKTSPLITTER + splitzwei[i];
                    else
                        fullFilename = splitzwei[i];
                }
            }
            return fullFilename;
        }

        /// <summary>
        /// Baut Serverdateinamen für 7.1-Nutzung
        /// </summary>
        public static string BuildServerFilename(string PK_Document, string contentType)
        {
            // Example: "ABC" with "pdf" gives "ABC.pdf".
            return PK_Document + "." + contentType;
        }

        /// <summary>
        /// Baut aus Dateinamen eine für den FileService verständliche Form zurück.
        /// Beispiel: bestehende dokument-pk_dokument.pdf wird zu "Document.pdf";
        /// </summary>
        public static string ReBuilFilenameDoc(string filename, string fk_document)
        {
            // Lowercases the whole name and removes every occurrence of "_" plus the lowercased
            // key. For example, "Report_ABC.PDF" with key "ABC" becomes "report.pdf", so the
            // original letter case is not restored.
            return filename.ToLower().Replace(TRENNZEICHEN + fk_document.ToLower(), "");
        }

        /// <summary>
        /// Writes the server bytes for guidFilename into the local folder under the built name. A
        /// file that carries only the ReadOnly attribute is made writable first, because
        /// FileMode.Create would otherwise fail on it.
        /// </summary>
        private bool ReadFile(string filename, string guidFilename)
        {
            string[] splitzwei = guidFilename.Split(PUNKTSPLITTER);
            string fk_document = string.Empty;
            if (splitzwei.Length > 0)
                fk_document = splitzwei[0];

            string docFileName = BuildFilenameDoc(filename, fk_document);

            FileInfo fInfo = new FileInfo(path + docFileName);
            if (fInfo.Exists)
            {
                if (fInfo.Attributes == FileAttributes.ReadOnly)
                {
                    fInfo.Attributes = FileAttributes.Normal;
                }
            }

            // FileMode.Create creates or empties the local file before the server is asked for its
            // bytes, so when the server returns null the file stays at zero length and the method
            // returns false.
            using (FileStream stream = File.Open(path + docFileName, FileMode.Create, FileAccess.Write))
            {
                byte[] arrBytesRet = documentServer.ReadFile(guidFilename);
                if (arrBytesRet != null)
                {
                    stream.Write(arrBytesRet, 0, arrBytesRet.Length);
                    stream.Close();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// On success this replaces the caller's stream reference with a MemoryStream over the
        /// bytes; when the server returns null, the caller's stream is left untouched.
        /// </summary>
        private bool Readfilestream(string filename, string guidFilename, ref Stream stream)
        {
            byte[] arrBytesRet = documentServer.ReadFile(guidFilename);
            if (arrBytesRet != null)
            {
                stream = new MemoryStream(arrBytesRet);
                return true;
            }
            return false;
        }

        public bool ReadFileUmbenennen(string filename, string guidFilename, bool readOnly)
        {
            string[] splitzwei = guidFilename.Split(PUNKTSPLITTER);
            string fk_document = string.Empty;
            if (splitzwei.Length > 0)
                fk_document = splitzwei[0];
            string docFileName = BuildFilenameDoc(filename, fk_document);
            FileInfo fInfo = new FileInfo(path + docFileName);

            if (fInfo.Exists)
            {
                if (fInfo.Attributes == FileAttributes.ReadOnly)
                {
                    fInfo.Attributes = FileAttributes.Normal;
                }
            }

            // FileInfo caches what it saw before ReadFile wrote the file, so Refresh is needed
            // before Exists and the attribute change reflect the new file.
            bool gelesen = ReadFile(filename, guidFilename);
            fInfo.Refresh();
            if (fInfo.Exists)
            {
                // Sets the attribute to exactly ReadOnly or Normal, replacing any other attributes
                // the file had.
                if (readOnly)
                    fInfo.Attributes = FileAttributes.ReadOnly;
                else
                    fInfo.Attributes = FileAttributes.Normal;
            }

            return gelesen;

        }

        public bool ReadFileUmbenennenstream(string filename, string guidfilename, bool readOnly, ref Stream stream)
        {
            string[] splitzwei = guidfilename.Split(PUNKTSPLITTER);
            string fk_document = string.Empty;
            if (splitzwei.Length > 0)
                fk_document = splitzwei[0];
            string docFileName = BuildFilenameDoc(filename, fk_document);

            // Writes nothing to disk; only the guid file name decides which bytes are returned.
            return Readfilestream(filename, guidfilename, ref stream);
        }


        /// <summary>
        /// Same as the overload above without the final attribute step, so a file read here stays
        /// Normal.
        /// </summary>
        public bool ReadFileUmbenennen(string filename, string guidFilename)
        {
            string[] splitzwei = guidFilename.Split(PUNKTSPLITTER);
            string fk_document = string.Empty;
            if (splitzwei.Length > 0)
                fk_document = splitzwei[0];
            String docFileName = BuildFilenameDoc(filename, fk_document);
            FileInfo fInfo = new FileInfo(path + docFileName);
            if (fInfo.Exists)
            {
                if (fInfo.Attributes == FileAttributes.ReadOnly)
                {
                    fInfo.Attributes = FileAttributes.Normal;
                }
            }


            return ReadFile(filename, guidFilename);
        }

        public void DeleteFile(string filename)
        {
            // Takes a server-side name and does not touch the local copy.
            documentServer.DeleteFile(filename);
        }

        /// <summary>
        /// The name is relative to the local folder; File.Open with FileMode.Open throws when the
        /// file is missing, and the length is cast to int.
        /// </summary>
        public int checkByteStreamLength(string filename)
        {
            using (FileStream fileStream = File.Open(path + filename, FileMode.Open, FileAccess.Read))
            {
                return ((int)fileStream.Length);
            }
        }

        /// <summary>
        /// The name is relative to the local folder; an invalid path or any other exception is
        /// reported as false.
        /// </summary>
        public bool checklocalfileExists(string filename)
        {
            try
            {
            
                FileInfo fInfo = new FileInfo(path + filename);
                if (fInfo.Exists)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (System.Exception msg)
            {
                String Fehler = msg.Message;
                return false;
            }
         }

        /// <summary>
        /// Same test as checklocalfileExists, but for a full path that is not joined to the local
        /// folder.
        /// </summary>
        public bool checklocalfilepathExists(string pathfilename)
        {
            try
            {
                FileInfo fInfo = new FileInfo(pathfilename);
                if (fInfo.Exists)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (System.Exception msg)
            {
                String Fehler = msg.Message;
                return false;
            }
        }

        /// <summary>
        /// Kopiert eine Datei unter [SourceGUIDFilename] unter [DestinationGUIDFilename] auf dem Ziel.
        /// </summary>
        /// <param name="SourceGUIDFilename">Quelldatei</param>
        /// <param name="DestinationGUIDFilename">Zieldatei</param>
        public bool CopyFile(string SourceGUIDFilename, string DestinationGUIDFilename)
        {
            return (documentServer.CopyFile(SourceGUIDFilename, DestinationGUIDFilename));
        }

        /// <summary>
        /// filename is a full path. FileShare.ReadWrite lets a file open that another process
        /// already holds for writing, and the whole content is read in one call and sent under
        /// GUIDfilename; any failure returns false.
        /// </summary>
        public bool ImportFile(string filename, string GUIDfilename)
        {
            try
            {
                using (FileStream fileStream = File.Open(filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    byte[] arrBytes = new byte[fileStream.Length];
                    fileStream.Read(arrBytes, 0, (int)fileStream.Length);
                    documentServer.WriteFile(arrBytes, GUIDfilename);
                }
                return true;
            }
            catch (System.Exception msg)
            {
                String Fehler = msg.Message;
                return false;
            }

        }

        public string GetFileVersionInfo(string filename)
        {
            System.Diagnostics.FileVersionInfo fvi;
            // Returns the Comments and CompanyName version fields of the local file, joined by a
            // space.
            fvi = System.Diagnostics.FileVersionInfo.GetVersionInfo(path + filename);
            return fvi.Comments + " " + fvi.CompanyName;

        }

        /// <summary>
        /// filename is relative to the local folder and may contain subfolders, and only its last
        /// backslash segment is used as the server name. For example, "sub\abc.esr" is read from
        /// path + "sub\abc.esr" and stored as "abc.esr".
        /// </summary>
        public bool WriteFile(string filename)
        {
            try
            {
                string[] splitzwei = filename.Split(BACKSLASCHSPLITTER);
                string typname = splitzwei[splitzwei.Length - 1];

                using (FileStream fileStream = File.Open(path + filename, FileMode.Open, FileAccess.Read))
                {
                    byte[] arrBytes = new byte[fileStream.Length];
                    fileStream.Read(arrBytes, 0, (int)fileStream.Length);
                    doc.WriteFile(arrBytes, typname);
                }
                return true;
            }
            catch (System.Exception msg)
            {
                String Fehler = msg.Message;
                return false;
            }

        }

        /// <summary>
        /// Reads from the stream's current position into a buffer sized to its full length, then
        /// closes the stream, so the caller cannot use it afterwards.
        /// </summary>
        public bool WriteFile(string filename, Stream stream)
        {
            try
            {
                string[] splitzwei = filename.Split(BACKSLASCHSPLITTER);
                string typname = splitzwei[splitzwei.Length - 1];
                byte[] arrBytes = new byte[stream.Length];
                stream.Read(arrBytes, 0, (int)stream.Length);
                stream.Close();
                doc.WriteFile(arrBytes, typname);
                return true;
            }
            catch (System.Exception msg)
            {
                String Fehler = msg.Message;
                return false;
            }

        }

        /// <summary>
        /// Sends the local file under GUIDfilename. When the local file is absent, nothing is sent
        /// and the method still returns true; only exceptions give false.
        /// </summary>
        public bool WriteFileUmbenennen(string filename, string localfilename, string GUIDfilename)
        {
            try
            {
                string docFileName = BuildFilename(filename, GUIDfilename);
                FileInfo fInfo = new FileInfo(path + localfilename);
                if (fInfo.Exists)
                {
                    using (FileStream fileStream = File.Open(path + localfilename, FileMode.Open, FileAccess.Read))
                    {
                        byte[] arrBytes = new byte[fileStream.Length];
                        fileStream.Read(arrBytes, 0, (int)fileStream.Length);
                        doc.WriteFile(arrBytes, GUIDfilename);
                    }
                }

                return true;
            }
            catch (System.Exception msg)
            {
                String Fehler = msg.Message;
                return false;
            }
        }


        public bool WriteFileUmbenennenstream(string GUIDfilename, Stream stream)
        {
            try
            {
                byte[] buffer;
                BinaryReader binreader = new BinaryReader(stream);

                // Rewinds so the whole stream is sent, whatever position the caller left it at. A
                // length above int.MaxValue makes Convert.ToInt32 throw, which is reported as
                // false.
                binreader.BaseStream.Position = 0;

                // Bytes aus dem Memorystream lesen.
                buffer = binreader.ReadBytes(Convert.ToInt32(binreader.BaseStream.Length));

                // Closing the reader also closes the underlying stream, so the stream belongs to
                // this method once it is called.
                binreader.Close();
                stream.Close();

                doc.WriteFile(buffer, GUIDfilename);
                return true;
            }
            catch (System.Exception msg)
            {
                String Fehler = msg.Message;
                return false;
            }
        }

        /// <summary>
        /// Tries the plain local name first and then the built name with the key inserted (for
        /// example "report.pdf", then "report_ABC.pdf"). If neither exists, nothing is sent and
        /// true is still returned.
        /// </summary>
        public bool WriteFileUmbenennen(string filename, string guidFilename)
        {
            try
            {
                FileInfo fInfo = new FileInfo(path + filename);
                if (fInfo.Exists)
                {
                    using (FileStream fileStream = File.Open(path + filename, FileMode.Open, FileAccess.Read))
                    {
                        byte[] arrBytes = new byte[fileStream.Length];
                        fileStream.Read(arrBytes, 0, (int)fileStream.Length);
                        doc.WriteFile(arrBytes, guidFilename);
                    }
                    return true;
                }
                else
                {
                    string docFileName = BuildFilename(filename, guidFilename);
                    fInfo = new FileInfo(path + docFileName);
                    if (fInfo.Exists)
                    {
                        using (FileStream fileStream = File.Open(path + docFileName, FileMode.Open, FileAccess.Read))
                        {
                            byte[] arrBytes = new byte[fileStream.Length];
                            fileStream.Read(arrBytes, 0, (int)fileStream.Length);
                            doc.WriteFile(arrBytes, guidFilename);
                        }
                    }
                }
                return true;
            }
            catch (System.Exception msg)
            {
                String Fehler = msg.Message;
                return false;
            }
        }

        /// <summary>
        /// Unlike the other upload methods, this one takes a full path and returns false when the
        /// file does not exist.
        /// </summary>
        public bool WriteFileUmbenennenVonPfad(string pfadfilename, string newfilename)
        {
            try
            {
                string docFileName = newfilename;
                FileInfo fInfo = new FileInfo(pfadfilename);
                if (fInfo.Exists)
                {
                    using (FileStream fileStream = fInfo.OpenRead())
                    {
                        byte[] arrBytes = new byte[fileStream.Length];
                        fileStream.Read(arrBytes, 0, (int)fileStream.Length);
                        doc.WriteFile(arrBytes, docFileName);
                    }
                    return true;
                }
                return false;
            }
            catch (System.Exception msg)
            {
                String Fehler = msg.Message;
                return false;
            }
        }

        /// <summary>
        /// Implements IDispose for cleaning up resources
        /// </summary>
        public void Dispose()
        { // Implement IDisposable.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The channel and the server are static, so disposing any one instance unregisters the
        /// channel and clears the server for every instance; the next construction or IsAlive call
        /// then runs Init again and reuses the settings already stored.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // do this only if the method is called in a deterministic fashion
                if (tcpClientChannel != null) ChannelServices.UnregisterChannel(tcpClientChannel);
                if (documentServer != null)
                    documentServer = null;
            }
        }

        /// <summary>
        /// Passes false, so collecting an instance by garbage collection leaves the shared server
        /// and channel in place.
        /// </summary>
        ~DocumentUtil()
        {
            Dispose(false);
        }
    }
}
