/*
 * Serves documents to remote clients as a MarshalByRefObject. Each file method takes a
 * per-filename lock from DocumentLocker, checks the given names against the configured storage
 * roots, and then hands the call to a Mode object. ModeFactory picks that Mode from the database
 * mode and the Path, ReleasePath and TestPath settings. The constructors set up the state that
 * every call shares: mode, documentLocker, documentLogger and readWritePackageMode. Exceptions
 * inside the file methods are caught and written to the document logger. The method then returns
 * null, false, 0 or nothing, so remote clients see a failure value and never an exception.
 */
using System;
using System.Configuration;
using IDataAccessLayerBase;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.IO;
using DocumentDienst;
using DocumentServer;
using DocumentServer.Logger;

namespace DocumentDienst
{
    /// <summary>
    /// Klasse, die remote angesprochen wird um Dokumente zu übertragen.
    /// </summary>
    public class DocumentServer : System.MarshalByRefObject
    {
        /// <summary>
        /// Text of the FileServerPort setting, stored as read.
        /// </summary>
        private string port;

        /// <summary>
        /// Selects which Mode implementation ModeFactory builds. The parameterless constructor
        /// leaves it at its default value, and only the DatabaseModeEnum constructor sets it.
        /// </summary>
        private DatabaseModeEnum databaseMode;

        /// <summary>
        /// The three storage roots come from the settings. They feed ModeFactory and CheckPath, and
        /// the logger takes the productive and release roots. AppSettings gives null for a missing
        /// key, and CheckPath skips null or empty roots.
        /// </summary>
        private string produktivPath = string.Empty;
        private string releasePath = string.Empty;
        private string testPath = string.Empty;

        /// <summary>
        /// Starts as a DummyLogger so the constructor can log before ActivateLogging runs. It is
        /// replaced by a text logger only when the Logging setting parses to true.
        /// </summary>
        private IDocumentLogger documentLogger = new DummyLogger();

        /// <summary>
        /// The backend that does the real file work. The DatabaseModeEnum constructor builds it a
        /// second time once databaseMode is known.
        /// </summary>
        private Mode mode;

        /// <summary>
        /// Hands out a lock object for each filename. Every RequestLockObject below is paired with
        /// a ReturnLockObject in a finally block.
        /// </summary>
        private DocumentLocker documentLocker;

        private static object lockObject = new object();
        /// <summary>
        /// None unless ReadWritePackage parses to true. Only ReadFile(string) and WriteFile(byte[],
        /// string) look at it.
        /// </summary>
        private ReadWritePackageMode readWritePackageMode;

        /// <summary>
        /// Konstruktor setzt anhand der Einstellungen in der Konfigurationsdatei die Anwendung.
        /// </summary>
        public DocumentServer()
        {
            // Any exception during setup is logged and swallowed, so the object is still created.
            // If ModeFactory or DocumentLocker throws, the fields they would fill stay null.
            try
            {
                documentLogger.WriteEventLog(DocumentServiceEvents.InitDocumentServer, EventLogEntryType.Information);

                produktivPath = ConfigurationManager.AppSettings["Path"];
                releasePath = ConfigurationManager.AppSettings["ReleasePath"];
                testPath = ConfigurationManager.AppSettings["TestPath"];
                this.port = ConfigurationManager.AppSettings["FileServerPort"];

                // Here databaseMode still holds its default value, so this builds the mode for
                // that default. The DatabaseModeEnum constructor builds it again with the
                // requested value.
                mode = ModeFactory.CreateInstance(databaseMode, produktivPath, releasePath, testPath);

                documentLocker = DocumentLocker.CreateInstance();
                
                try
                {
                    bool packages;
                    // A missing, unparsable or false value leaves readWritePackageMode at None.
                    if (Boolean.TryParse(ConfigurationManager.AppSettings["ReadWritePackage"], out packages) == true && packages == true)
                    {
                        readWritePackageMode = ReadWritePackageMode.Package;
                    }
                }
                catch { }

                // Runs after mode is built so that a newly created logger receives the current
                // mode and paths.
                ActivateLogging();


                // Written through whichever logger is active after ActivateLogging.
                documentLogger.WriteEventLog(DocumentServiceEvents.DatabaseModeSet, EventLogEntryType.Information, Enum.GetName(typeof(DatabaseModeEnum), databaseMode));
            }
            catch (Exception exception)
            {
                documentLogger.WriteEventLog(DocumentServiceEvents.Exception, EventLogEntryType.Error, exception.Message);
            }
        }


        /// <summary>
        /// Setzt bei der Instanzierung den DatabaseModeEnum damit die Anwendung anhand des Mode weiß wie sie auf das Dateisystem zugreift.
        /// </summary>
        /// <param name="databaseMode"></param>
        public DocumentServer(DatabaseModeEnum databaseMode)
            : this()
        {
            try
            {
                // The chained parameterless constructor has already run with the default mode. So
                // the field is set here and the mode is built again from the same three paths.
                this.databaseMode = databaseMode;
                mode = ModeFactory.CreateInstance(databaseMode, produktivPath, releasePath, testPath);

                EventLogWriter.Write(String.Format("Constructor(DatabaseModeEnum): {0}", Enum.GetName(typeof(DatabaseModeEnum), databaseMode)));

                // Called a second time so that, with logging on, a new logger carries the
                // requested databaseMode and the rebuilt mode rather than the defaults.
                ActivateLogging();
            }
            catch (Exception exception)
            {
                documentLogger.WriteEventLog(DocumentServiceEvents.Exception, EventLogEntryType.Error, exception.Message);
            }
        }


        /// <summary>
        /// Swaps in a text logger when the Logging setting is true and copies the database mode,
        /// the productive and release paths and the mode into it. A missing or non-boolean setting
        /// makes Boolean.Parse throw, the empty catch absorbs it, and the current logger stays in
        /// place. A false value also leaves the current logger. Each call with logging on creates a
        /// fresh logger.
        /// </summary>
        private void ActivateLogging()
        {
            try
            {
                if (Boolean.Parse(ConfigurationManager.AppSettings["Logging"]))
                {
                    documentLogger = global::DocumentServer.Logger.IDocumentLoggerFactory.CreateInstance(DocumentLoggerType.TextDocumentLogger);
                    documentLogger.DatabaseMode = databaseMode;
                    documentLogger.ProductivePath = this.produktivPath;
                    documentLogger.ReleasePath = this.releasePath;
                    documentLogger.Mode = mode;
                }
            }
            catch { }
        }


        /// <summary>
        /// Stellt sicher, dass die übergebenen Dateinamen innerhalb der konfigurierten Ablageverzeichnisse bleiben.
        /// </summary>
        /// <param name="filenames"></param>
        private void CheckPath(params string[] filenames)
        {
            // A name must stay inside every configured root, not just one. For each non-empty
            // root, the name is appended to the root text, resolved with Path.GetFullPath and
            // compared case-insensitively against the resolved root. Example: root C:\docs\ and
            // name ..\x.txt resolve to C:\x.txt, which does not start with C:\docs\, so the name
            // is rejected.
            foreach (string basePath in new[] { produktivPath, releasePath, testPath })
            {
                if (String.IsNullOrEmpty(basePath))
                {
                    continue;
                }

                // The root is resolved too, so both sides of the prefix comparison are normalised
                // full paths.
                string root = Path.GetFullPath(basePath);

                foreach (string filename in filenames)
                {
                    // The name is appended by plain concatenation, the same way ReleaseTestMode
                    // and FileAsync form the paths they open. The check therefore resolves the
                    // location those classes actually use.
                    if (!Path.GetFullPath(basePath + filename).StartsWith(root, StringComparison.OrdinalIgnoreCase))
                    {
                        // Thrown inside each caller's try block, so the caller logs it and returns
                        // its failure value.
                        throw new UnauthorizedAccessException(String.Format("Invalid filename: {0}", filename));
                    }
                }
            }
        }


        #region DocumentServer-Methods



        /// <summary>
        /// Testet ob der Server online ist. Bei einem timeout kann also davon ausgegangen werden, dass der Server offline ist.
        /// </summary>
        /// <returns></returns>
        public bool IsAlive()
        {
            return true;
        }


        /// <summary>
        /// Prüft if eine Datei im Dokumentenserver oder angekoppelten Release Server vorhanden ist.
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public bool CheckFile(string filename)
        {
            // Unlike the other file methods, this one takes no lock from documentLocker. A
            // rejected name or any error gives false.
            try
            {
                CheckPath(filename);
                return mode.CheckFile(filename);
            }
            catch (Exception e)
            {
                documentLogger.WriteEventLog(DocumentServiceEvents.Exception, EventLogEntryType.Error, e.Message);
            }

            return false;
        }

        /// <summary>
        /// Returns the whole file, or in package mode the result of ReadFilePackage. Returns null
        /// on any error.
        /// </summary>
        public byte[] ReadFile(string filename)
        {
            try
            {
                // Serialises calls on the same filename. The lock is left at the end of this
                // block, and afterwards the finally block hands the lock object back, even when
                // CheckPath or the mode throws.
                lock (documentLocker.RequestLockObject(filename))
                {
                    CheckPath(filename);

                    if (this.readWritePackageMode == ReadWritePackageMode.None)
                    {
                        return mode.ReadFile(filename);
                    }
                    else
                    {
                        return mode.ReadFilePackage(filename);
                    }
                }
            }
            catch (Exception e)
            {
                documentLogger.WriteEventLog(DocumentServiceEvents.Exception, EventLogEntryType.Error, e.Message);
                return null;
            }
            finally
            {
                documentLocker.ReturnLockObject(filename);
            }
        }

        /// <summary>
        /// Always uses the mode's compressed read, whatever the package mode. Returns null on
        /// failure.
        /// </summary>
        public byte[] ReadCompressedFile(string filename)
        {
            try
            {
                lock (documentLocker.RequestLockObject(filename))
                {
                    CheckPath(filename);
                    return mode.ReadCompressedFile(filename);
                }
            }
            catch (Exception exception)
            {
                documentLogger.WriteEventLog(DocumentServiceEvents.Exception, EventLogEntryType.Error, String.Format("ReadCompressedFile: {0}", exception.Message));
                return null;
            }
            finally
            {
                documentLocker.ReturnLockObject(filename);
            }
        }

        /// <summary>
        /// The stream is returned after the per-file lock is released, so reads from it are not
        /// covered by the lock. The caller is left holding the open stream.
        /// </summary>
        public Stream ReadFileStream(string filename)
        {
            try
            {
                lock (documentLocker.RequestLockObject(filename))
                {
                    CheckPath(filename);
                    return mode.ReadFileStream(filename);
                }
            }
            catch (Exception exception)
            {
                documentLogger.WriteEventLog(DocumentServiceEvents.Exception, EventLogEntryType.Error, String.Format("ReadFileStream: {0}", exception.Message));
                return null;
            }
            finally
            {
                documentLocker.ReturnLockObject(filename);
            }
        }

        /// <summary>
        /// Returns the mode's hash text, or null when the name is rejected or hashing fails.
        /// </summary>
        public string Hashcode(string filename)
        {
            try
            {
                lock (documentLocker.RequestLockObject(filename))
                {
                    CheckPath(filename);
                    return mode.Hashcode(filename);
                }
            }
            catch (Exception exception)
            {
                documentLogger.WriteEventLog(DocumentServiceEvents.Exception, EventLogEntryType.Error, String.Format("Hashcode: {0}", exception.Message));
                return null;
            }
            finally
            {
                documentLocker.ReturnLockObject(filename);
            }
        }

        /// <summary>
        /// Bei aufruf der vorhandenen Datei wird anhand übermittelten Dateinamens ein neuer Dateiname gebildet und die übermittelte datei auf dem Server gespeichert.
        /// </summary>
        /// <param name="file"></param>
        public void WriteFile(Byte[] file, string filename)
        {
            // Package mode decides between the mode's WriteFile and WriteFilePackage. Failures are
            // only logged, and the caller gets no sign that nothing was written.
            try
            {
                lock (documentLocker.RequestLockObject(filename))
                {
                    CheckPath(filename);

                    if (this.readWritePackageMode == ReadWritePackageMode.None)
                    {
                        mode.WriteFile(file, filename);
                    }
                    else
                    {
                        mode.WriteFilePackage(file, filename);
                    }
                }
            }
            catch (Exception exception)
            {
                documentLogger.WriteEventLog(DocumentServiceEvents.Exception, EventLogEntryType.Error, String.Format("WriteFile: {0}", exception.Message));
            }
            finally
            {
                documentLocker.ReturnLockObject(filename);
            }
        }

        /// <summary>
        /// Always writes through the compressed path, whatever the package mode. Errors are logged
        /// and swallowed.
        /// </summary>
        public void WriteCompressedFile(Byte[] file, string filename)
        {
            try
            {
                lock (documentLocker.RequestLockObject(filename))
                {
                    CheckPath(filename);
                    mode.WriteCompressedFile(file, filename);
                }
            }
            catch (Exception exception)
            {
                documentLogger.WriteEventLog(DocumentServiceEvents.Exception, EventLogEntryType.Error, String.Format("WriteCompressedFile: {0}", exception.Message));
            }
            finally
            {
                documentLocker.ReturnLockObject(filename);
            }
        }

        /// <summary>
        /// Dateien umbenennen
        /// </summary>
        /// <param name="newname"></param>
        /// <param name="oldname"></param>
        public bool RenameFile(string newname, string oldname)
        {
            // Only oldname is locked. Both names go through CheckPath, so a target outside the
            // roots is rejected before the mode renames anything. Returns false on any error.
            try
            {
                lock (documentLocker.RequestLockObject(oldname))
                {
                    CheckPath(newname, oldname);
                    return mode.RenameFile(newname, oldname);
                }
            }
            catch (Exception exception)
            {
                documentLogger.WriteEventLog(DocumentServiceEvents.Exception, EventLogEntryType.Error, String.Format("RenameFile: {0}", exception.Message));
                return false;
            }
            finally
            {
                documentLocker.ReturnLockObject(oldname);
            }
        }

        /// <summary>
        /// Kopiert Dateien vom Ausgangsort ins History-Verzeichnis.
        /// </summary>
        /// <param name="guidFilename"></param>
        /// <param name="newguidFilename"></param>
        /// <returns></returns>
        public bool SendToHistory(string guidFilename, string newguidFilename)
        {
            // Locks the source name only and checks both names before the mode copies into
            // history. Returns false on failure.
            try
            {
                lock (documentLocker.RequestLockObject(guidFilename))
                {
                    CheckPath(guidFilename, newguidFilename);
                    return mode.SendToHistory(guidFilename, newguidFilename);
                }
            }
            catch (Exception exception)
            {
                documentLogger.WriteEventLog(DocumentServiceEvents.Exception, EventLogEntryType.Error, String.Format("SendToHistory: {0}", exception.Message));
                return false;
            }
            finally
            {
                documentLocker.ReturnLockObject(guidFilename);
            }
        }

        /// <summary>
        /// Kopiert Dateien vom Ausgangsort ins History-Verzeichnis.
        /// </summary>
        /// <param name="guidFilename"></param>
        /// <param name="newguidFilename"></param>
        /// <returns></returns>
        public string SendToHistoryST(string guidFilename, string newguidFilename)
        {
            // Same locking and checks as SendToHistory, but passes on the mode's string result, or
            // null on failure.
            try
            {
                lock (documentLocker.RequestLockObject(guidFilename))
                {
                    CheckPath(guidFilename, newguidFilename);
                    return mode.SendToHistoryST(guidFilename, newguidFilename);
                }
            }
            catch (Exception exception)
            {
                documentLogger.WriteEventLog(DocumentServiceEvents.Exception, EventLogEntryType.Error, String.Format("SendToHistoryST: {0}", exception.Message));
                return null;
            }
            finally
            {
                documentLocker.ReturnLockObject(guidFilename);
            }
        }

        /// <summary>
        /// Kopiert ein durch Quelle und Ziel definiertes Dokument innerhalb des Produktiv Servers und einmal vorhanden auf den angekoppelten Releaseserver;
        /// </summary>
        /// <param name="sourceguidFilename">Ausgangsdokument</param>
        /// <param name="destinationguidFilename">Zieldokument</param>
        /// <returns></returns>
        public bool CopyFile(string sourceguidFilename, string destinationguidFilename)
        {
            // The destination is path-checked but not locked, and only the source name is held.
            // Returns false on failure.
            try
            {
                lock (documentLocker.RequestLockObject(sourceguidFilename))
                {
                    CheckPath(sourceguidFilename, destinationguidFilename);
                    return mode.CopyFile(sourceguidFilename, destinationguidFilename);
                }
            }
            catch (Exception exception)
            {
                documentLogger.WriteEventLog(DocumentServiceEvents.Exception, EventLogEntryType.Error, String.Format("CopyFile: {0}", exception.Message));
                return false;
            }
            finally
            {
                documentLocker.ReturnLockObject(sourceguidFilename);
            }
        }

        /// <summary>
        /// Locks the history name rather than the original, checks both names, and returns the
        /// mode's string result, or null if anything fails.
        /// </summary>
        public string Zuruecksetzen(string originalguidfilename, string historyguidfilename)
        {
            try
            {
                lock (documentLocker.RequestLockObject(historyguidfilename))
                {
                    CheckPath(originalguidfilename, historyguidfilename);
                    return mode.Zuruecksetzen(originalguidfilename, historyguidfilename);
                }
            }
            catch (Exception exception)
            {
                documentLogger.WriteEventLog(DocumentServiceEvents.Exception, EventLogEntryType.Error, String.Format("Zuruecksetzen: {0}", exception.Message));
                return null;
            }
            finally
            {
                documentLocker.ReturnLockObject(historyguidfilename);
            }
        }


        /// <summary>
        /// Löschen der übergeben Datei
        /// </summary>
        /// <param name="filename"></param>
        public void DeleteFile(string filename)
        {
            // Errors, including a rejected name, are logged and not reported to the caller.
            try
            {
                lock (documentLocker.RequestLockObject(filename))
                {
                    CheckPath(filename);
                    mode.DeleteFile(filename);
                }
            }
            catch (Exception exception)
            {
                documentLogger.WriteEventLog(DocumentServiceEvents.Exception, EventLogEntryType.Error, String.Format("DeleteFile: {0}", exception.Message));
            }
            finally
            {
                documentLocker.ReturnLockObject(filename);
            }
        }


        /// <summary>
        /// Unlike CheckFile, this takes the per-file lock. It returns false both when the file is
        /// absent and when an error occurs.
        /// </summary>
        public bool FileExistsOnServer(string filename)
        {
            try
            {
                lock (documentLocker.RequestLockObject(filename))
                {
                    CheckPath(filename);
                    return mode.FileExistsOnServer(filename);
                }
            }
            catch (Exception exception)
            {
                documentLogger.WriteEventLog(DocumentServiceEvents.Exception, EventLogEntryType.Error, String.Format("FileExistsOnServer: {0}", exception.Message));
                return false;
            }
            finally
            {
                documentLocker.ReturnLockObject(filename);
            }
        }

        /// <summary>
        /// Chunked read: position is a byte offset into the file, and the mode returns the part
        /// that starts there. This overload ignores package mode. Returns null on failure.
        /// </summary>
        public byte[] ReadFile(string serverfilename, int position)
        {
            try
            {
                lock (documentLocker.RequestLockObject(serverfilename))
                {
                    CheckPath(serverfilename);
                    return mode.ReadFile(serverfilename, position);
                }
            }
            catch (Exception exception)
            {
                documentLogger.WriteEventLog(DocumentServiceEvents.Exception, EventLogEntryType.Error, String.Format("ReadFile: {0}", exception.Message));
                return null;
            }
            finally
            {
                documentLocker.ReturnLockObject(serverfilename);
            }
        }

        /// <summary>
        /// Chunked counterpart of ReadCompressedFile. Returns null on failure.
        /// </summary>
        public byte[] ReadCompressedFile(string serverfilename, int position)
        {
            try
            {
                lock (documentLocker.RequestLockObject(serverfilename))
                {
                    CheckPath(serverfilename);
                    return mode.ReadCompressedFile(serverfilename, position);
                }
            }
            catch (Exception exception)
            {
                documentLogger.WriteEventLog(DocumentServiceEvents.Exception, EventLogEntryType.Error, String.Format("ReadCompressedFile: {0}", exception.Message));
                return null;
            }
            finally
            {
                documentLocker.ReturnLockObject(serverfilename);
            }
        }

        /// <summary>
        /// Position is the byte offset of this part within the whole document. The mode method
        /// takes data before position, so the arguments are reordered in the call below.
        /// </summary>
        public void WriteFile(string serverfilename, int position, byte[] data)
        {
            try
            {
                lock (documentLocker.RequestLockObject(serverfilename))
                {
                    CheckPath(serverfilename);
                    mode.WriteFile(serverfilename, data, position);
                }
            }
            catch (Exception exception)
            {
                documentLogger.WriteEventLog(DocumentServiceEvents.Exception, EventLogEntryType.Error, String.Format("WriteFile: {0}", exception.Message));
            }
            finally
            {
                documentLocker.ReturnLockObject(serverfilename);
            }
        }

        /// <summary>
        /// Here the mode takes data first, then the name, then the position.
        /// </summary>
        public void WriteCompressedFile(string serverfilename, int position, byte[] data)
        {
            try
            {
                lock (documentLocker.RequestLockObject(serverfilename))
                {
                    CheckPath(serverfilename);
                    mode.WriteCompressedFile(data, serverfilename, position);
                }
            }
            catch (Exception exception)
            {
                documentLogger.WriteEventLog(DocumentServiceEvents.Exception, EventLogEntryType.Error, String.Format("WriteCompressedFile: {0}", exception.Message));
            }
            finally
            {
                documentLocker.ReturnLockObject(serverfilename);
            }
        }

        /// <summary>
        /// Gives the number of parts a client has to fetch, as the mode computes it. Returns 0 on
        /// any error, which looks the same as an empty file.
        /// </summary>
        public int DocumentParts(string serverfilename)
        {
            try
            {
                lock (documentLocker.RequestLockObject(serverfilename))
                {
                    CheckPath(serverfilename);
                    return mode.GetPartsCount(serverfilename);
                }
            }
            catch (Exception exception)
            {
                documentLogger.WriteEventLog(DocumentServiceEvents.Exception, EventLogEntryType.Error, String.Format("DocumentParts: {0}", exception.Message));
                return 0;
            }
            finally
            {
                documentLocker.ReturnLockObject(serverfilename);
            }
        }

        /// <summary>
        /// Reads the part size straight from the mode with no lock, path check or try block. If
        /// mode was never created, the exception reaches the caller.
        /// </summary>
        public int DataPartLength()
        {
            return mode.dataPartLength;
        }


        /// <summary>
        /// Sorgt dafür, dass die Lifetime der .NET Remote-Objekt als unendlich betrachtet wird.
        /// ACHTUNG: Langsam dafür aber der Connection-Timeout kann vermieden werden.
        /// </summary>
        /// <returns></returns>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        #endregion
    }
}
