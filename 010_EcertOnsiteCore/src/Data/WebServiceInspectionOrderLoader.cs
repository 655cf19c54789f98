/*
 * Implements InspectionOrderLoader over a SOAP service proxy, mapping each abstract member to one
 * service call. Login stores the server's session id in a field that later calls send, so Login
 * must run first; GetPreLoginSettings and DocumentPartLength send no session. Most reads call the
 * service, throw an Exception carrying the server message when Success is false, then decode a
 * zipped DataSetStorage payload and return its first DataSet. UploadOrder and the two End uploads
 * report the outcome in an UploadResult instead. Outside GetPreLoginSettings and IsSessionValid,
 * only SoapException is caught, and it is thrown again.
 */
using System;
using System.Linq;
using System.Data;
using Ecert.Onsite.Core.IO;
using System.IO;

using System.Net;
using Ecert.Onsite.Core.InspectionOrderService;
using ValnoVio.Shared;
using Ecert.Onsite.Core.Services;
using ValnoVio.CypherLib;
using HashingModeEnum = ValnoVio.CypherLib.HashingModeEnum;
using Ecert.Onsite.Core.Data.Classes;

namespace Ecert.Onsite.Core.Data
{
    public class WebServiceInspectionOrderLoader : InspectionOrderLoader
    {
        /// <summary>
        /// Proxy used by every call; Dispose sets it to null, after which calls fail with
        /// NullReferenceException.
        /// </summary>
        private InspectionOrderService.InspectionOrderService m_service;
        /// <summary>
        /// Session from the last Login; it stays Guid.Empty until then, which IsSessionValid treats
        /// as no session.
        /// </summary>
        private Guid m_sessionId = Guid.Empty;

        /// <summary>
        /// Uses the process's default network credentials and a fresh cookie container, so cookies
        /// set by the server are kept across calls on this instance.
        /// </summary>
        public WebServiceInspectionOrderLoader(string url)
        {
            m_service = new InspectionOrderService.InspectionOrderService();
            m_service.Credentials = CredentialCache.DefaultNetworkCredentials;
            m_service.CookieContainer = new CookieContainer();
            m_service.Url = url;
            int timeout = 0;
            // ServiceTimeout is read as whole seconds; a missing or non-numeric value falls back
            // to 120. The proxy takes milliseconds, so 30 becomes 30000 and the fallback becomes
            // 120000.
            if (!int.TryParse(System.Configuration.ConfigurationManager.AppSettings.Get("ServiceTimeout"), out timeout))
            {
                timeout = 120;
            }
            m_service.Timeout = (int) TimeSpan.FromSeconds(timeout).TotalMilliseconds;
        }


        #region InspectionOrderLoader members
        public override bool IsSessionValid()
        {
            try
            {
                // Returns false without a server call when no login has stored a session; any
                // exception, such as a network failure, also counts as invalid rather than
                // propagating.
                return (m_sessionId != Guid.Empty) && m_service.IsSessionValid(m_sessionId);
            }
            catch
            {
                return false;
            }
        }

        public override DataTable GetDocumentParameter(Guid PK_Document, string language)
        {
            // Not offered by this transport; callers get NotSupportedException.
            throw new NotSupportedException();
        }

        public override DataSet GetPersonContactInfo(Guid PK_KonzertSammelauftrag, string language)
        {
            try
            {

                // A failed result becomes a plain Exception with the server's message, and the
                // SoapException catch below lets that exception pass through.
                DataServiceResult result = m_service.GetPersonContactInfo(m_sessionId, PK_KonzertSammelauftrag, language);

                if (!result.Success)
                {
                    throw new Exception(result.Message);
                }

                using (MemoryStream stream = new MemoryStream(result.Data))
                {
                    Ecert.Onsite.Core.IO.DataSetStorageReader Reader = new Ecert.Onsite.Core.IO.DataSetStorageReader();
                    // Data is a zip-format DataSetStorage archive; only the first storage's
                    // DataSet is returned, and if the reader yields an empty array the index
                    // throws IndexOutOfRangeException.
                    DataSetStorage[] Storages = Reader.Read<DataSetStorage>(stream, Ecert.Onsite.Core.IO.OfflineFileFormat.Zip);

                    return Storages[0].Data;
                }
            }
            catch (System.Web.Services.Protocols.SoapException ex)
            {
                // Only SoapException is caught and thrown again; other exceptions propagate
                // unchanged, as in the methods below.
                throw ex;
            }
        }

        public override Ecert.Onsite.Core.InspectionOrderService.PrintReportResult PrintOnlineReport(Ecert.Onsite.Core.InspectionOrderService.PrintReportParameters parameters)
        {
            try
            {
                // The report file comes back zipped in FileData; it is unpacked below, and
                // FileData is overwritten with the unpacked bytes before the result is returned.
                Ecert.Onsite.Core.InspectionOrderService.PrintReportResult result = m_service.PrintOnlineReport(m_sessionId, parameters);

                if (!result.Success)
                {
                    throw new Exception(result.Message);
                }

                using (MemoryStream stream = new MemoryStream(result.FileData))
                {
                    ICSharpCode.SharpZipLib.Zip.ZipInputStream zipInputstream =
                        new ICSharpCode.SharpZipLib.Zip.ZipInputStream(stream);

                    ICSharpCode.SharpZipLib.Zip.ZipEntry theEntry = zipInputstream.GetNextEntry();
                    // Each pass replaces FileData with the current entry's bytes, so a multi-entry
                    // archive leaves only the last entry; with no entries at all, FileData keeps
                    // the zipped bytes.
                    while (theEntry != null)
                    {

                        // Read to the entry's end: an archive written as a stream gives no size
                        // (-1) in the entry header.
                        byte[] returnArray;
                        using (MemoryStream entryData = new MemoryStream())
                        {
                            zipInputstream.CopyTo(entryData);
                            returnArray = entryData.ToArray();
                        }

                        theEntry = zipInputstream.GetNextEntry();
                        result.FileData = returnArray;


                    }


                    return result;
                }
            }
            catch (System.Web.Services.Protocols.SoapException ex)
            {
                throw ex;
            }
        }


        public override DataSet GetOnlineReports(Guid FK_KZA, Guid FK_User, string language)
        {
            try
            {

                // Server result for the given FK_KZA and FK_User, decoded the same way as
                // GetPersonContactInfo.
                DataServiceResult result = m_service.GetOnlineReports(m_sessionId, FK_KZA, FK_User, language);

                if (!result.Success)
                {
                    throw new Exception(result.Message);
                }

                using (MemoryStream stream = new MemoryStream(result.Data))
                {
                    Ecert.Onsite.Core.IO.DataSetStorageReader Reader = new Ecert.Onsite.Core.IO.DataSetStorageReader();
                    DataSetStorage[] Storages = Reader.Read<DataSetStorage>(stream, Ecert.Onsite.Core.IO.OfflineFileFormat.Zip);

                    return Storages[0].Data;
                }
            }
            catch (System.Web.Services.Protocols.SoapException ex)
            {
                throw ex;
            }
        }

        public override DataSet GetOrders(Guid FK_User, string language)
        {
            try
            {

                // Orders for FK_User in the given language, decoded like the other DataSet reads;
                // a failed reply throws with the server's message.
                DataServiceResult result = m_service.GetOrders(m_sessionId, FK_User, language);

                if (!result.Success)
                {
                    throw new Exception(result.Message);
                }

                using (MemoryStream stream = new MemoryStream(result.Data))
                {
                    Ecert.Onsite.Core.IO.DataSetStorageReader Reader = new Ecert.Onsite.Core.IO.DataSetStorageReader();
                    DataSetStorage[] Storages = Reader.Read<DataSetStorage>(stream, Ecert.Onsite.Core.IO.OfflineFileFormat.Zip);

                    return Storages[0].Data;
                }
            }
            catch (System.Web.Services.Protocols.SoapException ex)
            {
                throw ex;
            }
        }

        public override DataSet GetDocuments(Guid orderId, string language)
        {
            try
            {
                // Documents of one order, decoded the same way.
                DataServiceResult result = m_service.GetDocuments(m_sessionId, orderId, language);

                if (!result.Success)
                {
                    throw new Exception(result.Message);
                }

                using (MemoryStream stream = new MemoryStream(result.Data))
                {
                    Ecert.Onsite.Core.IO.DataSetStorageReader Reader = new Ecert.Onsite.Core.IO.DataSetStorageReader();
                    DataSetStorage[] Storages = Reader.Read<DataSetStorage>(stream, Ecert.Onsite.Core.IO.OfflineFileFormat.Zip);

                    return Storages[0].Data;
                }
            }
            catch (System.Web.Services.Protocols.SoapException ex)
            {
                throw ex;
            }
        }

        public override FolderContentResult GetFolderContent(string folder, string filter, bool includeData, bool recursive)
        {
            try
            {
                // The filter, includeData and recursive flags go straight to the server, which
                // decides what Contents holds; the reply uses proxy types that are converted
                // below.
                InspectionOrderService.FolderContentResult result = m_service.GetFolderContents(m_sessionId, folder, filter, includeData, recursive);

                if (!result.Success)
                {
                    throw new Exception(result.Message);
                }

                return new FolderContentResult()
                {
                    Contents = TransformFolderContents(result.Contents)
                };

            }
            catch (System.Web.Services.Protocols.SoapException ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Copies the proxy tree into local FolderContent objects, recursing into Items. A null
        /// array maps to null at every level, so a leaf without Items keeps Items null, and an
        /// empty array stays empty. The Data array is shared, not copied.
        /// </summary>
        private FolderContent[] TransformFolderContents(InspectionOrderService.FolderContent[] contents)
        {
            if (contents == null) return null;

            return contents.Select(c => new FolderContent()
            {
                IsDirectory = c.IsDirectory,
                Name = c.Name,
                Data = c.Data,
                Items = TransformFolderContents(c.Items)
            }).ToArray();
        }

        public override DataSet GetInspectors()
        {
            try
            {
                // Needs only the session; the inspector list is decoded like the other DataSet
                // reads.
                DataServiceResult result = m_service.GetInspectors(m_sessionId);

                if (!result.Success)
                {
                    throw new Exception(result.Message);
                }

                using (MemoryStream stream = new MemoryStream(result.Data))
                {
                    Ecert.Onsite.Core.IO.DataSetStorageReader Reader = new Ecert.Onsite.Core.IO.DataSetStorageReader();
                    DataSetStorage[] Storages = Reader.Read<DataSetStorage>(stream, Ecert.Onsite.Core.IO.OfflineFileFormat.Zip);

                    return Storages[0].Data;
                }

            }
            catch (System.Web.Services.Protocols.SoapException ex)
            {
                throw ex;
            }
        }

        public override bool DownloadOrderEnd(Guid orderID)
        {
            try
            {
                // Either returns true or throws, so callers never see false.
                Ecert.Onsite.Core.InspectionOrderService.DownloadServiceResult result = m_service.DownloadOrderEnd(m_sessionId, orderID);

                if (!result.Success)
                {
                    throw new Exception(result.Message);
                }

                return true;
            }
            catch (System.Web.Services.Protocols.SoapException ex)
            {
                throw ex;
            }
        }

        public override byte[] DownloadOperatorSummary(Guid orderId, string language)
        {
            try
            {
                // Returns the server's bytes as they are, without unpacking, unlike the DataSet
                // reads.
                Ecert.Onsite.Core.InspectionOrderService.DataServiceResult result = m_service.DownloadOperatorSummary(m_sessionId, orderId, language);

                if (!result.Success)
                {
                    throw new Exception(result.Message);
                }

                return result.Data;
            }
            catch (System.Web.Services.Protocols.SoapException ex)
            {
                throw ex;
            }
        }

        public override DataSet DownloadOrder_MKII(Guid orderID, string language)
        {
            try
            {
                // The order arrives as a zipped DataSetStorage and is decoded like the other
                // DataSet reads; only its first DataSet is returned.
                Ecert.Onsite.Core.InspectionOrderService.DataServiceResult result = m_service.DownloadOrder_MKII(m_sessionId, orderID, language);

                if (!result.Success)
                {
                    throw new Exception(result.Message);
                }

                using (MemoryStream stream = new MemoryStream(result.Data))
                {
                    Ecert.Onsite.Core.IO.DataSetStorageReader Reader = new Ecert.Onsite.Core.IO.DataSetStorageReader();
                    DataSetStorage[] Storages = Reader.Read<DataSetStorage>(stream, Ecert.Onsite.Core.IO.OfflineFileFormat.Zip);

                    return Storages[0].Data;
                }
            }
            catch (System.Web.Services.Protocols.SoapException ex)
            {
                throw ex;
            }
        }

        public override EcertWebInspectionServiceConnectionResult EcertWebInspectionServiceCheckValid(string language)
        {
            try
            {
                // Every field of the proxy reply is copied before the Success check, and a false
                // Success throws, so a returned result always has Success true.
                EcertWebInspectionServiceConnectionResult result = new EcertWebInspectionServiceConnectionResult();
                Ecert.Onsite.Core.InspectionOrderService.EcertWebInspectionServiceConnectionResult serviceResult = m_service.EcertWebInspectionServiceConnectionExists(m_sessionId, language);

                result.CheckoutAllowedBySeveralUsers = serviceResult.CheckoutAllowedBySeveralUsers;
                result.EcertWebIsConnected = serviceResult.EcertWebIsConnected;
                result.Message = serviceResult.Message;
                result.Success = serviceResult.Success;

                if (!result.Success)
                {
                    throw new Exception(result.Message);
                }

                return result;
            }
            catch (System.Web.Services.Protocols.SoapException ex)
            {
                throw ex;
            }
        }

        public override byte[] DownloadSpellCheckDictionary(string language)
        {
            try
            {
                // Raw dictionary bytes for the language, returned without unpacking.
                Ecert.Onsite.Core.InspectionOrderService.DataServiceResult result = m_service.DownloadSpellCheckDictionary(m_sessionId, language);

                if (!result.Success)
                {
                    throw new Exception(result.Message);
                }

                return result.Data;
            }
            catch (System.Web.Services.Protocols.SoapException ex)
            {
                throw ex;
            }
        }

        public override DataSet DownloadLocalization(string language)
        {
            try
            {
                // Localization for the language as a DataSet, decoded like the other DataSet
                // reads.
                Ecert.Onsite.Core.InspectionOrderService.DataServiceResult result = m_service.DownloadLocalization(m_sessionId, language);

                if (!result.Success)
                {
                    throw new Exception(result.Message);
                }

                using (MemoryStream stream = new MemoryStream(result.Data))
                {
                    Ecert.Onsite.Core.IO.DataSetStorageReader Reader = new Ecert.Onsite.Core.IO.DataSetStorageReader();
                    DataSetStorage[] Storages = Reader.Read<DataSetStorage>(stream, Ecert.Onsite.Core.IO.OfflineFileFormat.Zip);

                    return Storages[0].Data;
                }
            }
            catch (System.Web.Services.Protocols.SoapException ex)
            {
                throw ex;
            }
        }

        public override byte[] DownloadReport(string filename)
        {
            try
            {
                // Unlike the other calls, the reply is plain bytes with no Success flag or
                // message, so nothing is checked here.
                byte[] data = m_service.DownloadReport(m_sessionId, filename);

                return data;
            }
            catch (System.Web.Services.Protocols.SoapException ex)
            {
                throw ex;
            }
        }

        public override DataSet DownloadReports()
        {
            try
            {
                // The reports as a DataSet, decoded like the other reads; DownloadReport fetches a
                // single file by name.
                Ecert.Onsite.Core.InspectionOrderService.DataServiceResult result = m_service.DownloadReports(m_sessionId);

                if (!result.Success)
                {
                    throw new Exception(result.Message);
                }

                using (MemoryStream stream = new MemoryStream(result.Data))
                {
                    Ecert.Onsite.Core.IO.DataSetStorageReader Reader = new Ecert.Onsite.Core.IO.DataSetStorageReader();
                    DataSetStorage[] Storages = Reader.Read<DataSetStorage>(stream, Ecert.Onsite.Core.IO.OfflineFileFormat.Zip);

                    return Storages[0].Data;
                }
            }
            catch (System.Web.Services.Protocols.SoapException ex)
            {
                throw ex;
            }
        }

        public override byte[] DownloadDocument(DocumentInfo documentInfo)
        {
            try
            {
                // The transfer protocol is read from documentInfo itself, so documentInfo must not
                // be null; UploadDocument instead always sends Soap.
                Ecert.Onsite.Core.InspectionOrderService.DataServiceResult result = m_service.DownloadDocument(m_sessionId, documentInfo, documentInfo.DocumentServiceTransferProtocol);

                if (!result.Success)
                {
                    throw new Exception(result.Message);
                }

                return result.Data;
            }
            catch (System.Web.Services.Protocols.SoapException ex)
            {
                throw ex;
            }
        }

        public override int DocumentPartLength()
        {
            try
            {
                // Asked of the server on each call, without a session id, and not cached here.
                return m_service.DocumentPartLength();
            }
            catch (System.Web.Services.Protocols.SoapException ex)
            {
                throw ex;
            }
        }

        public override void UploadDocument(DocumentInfo documentInfo, byte[] fileData)
        {
            try
            {
                // Always uses the Soap transfer protocol and reports failure by throwing, unlike
                // UploadOrder, which returns an UploadResult.
                var result = m_service.UploadDocument(m_sessionId, documentInfo, fileData, DocumentServiceTransferProtocol.Soap);

                if (!result.Success)
                {
                    throw new Exception(result.Message);
                }
            }
            catch (System.Web.Services.Protocols.SoapException ex)
            {
                throw ex;
            }
        }

        public override DataSet DownloadSystemSettings()
        {
            try
            {
                // System settings for the session, decoded like the other DataSet reads.
                Ecert.Onsite.Core.InspectionOrderService.DataServiceResult result = m_service.DownloadSystemSettings(m_sessionId);

                if (!result.Success)
                {
                    throw new Exception(result.Message);
                }

                using (MemoryStream stream = new MemoryStream(result.Data))
                {
                    Ecert.Onsite.Core.IO.DataSetStorageReader Reader = new Ecert.Onsite.Core.IO.DataSetStorageReader();
                    DataSetStorage[] Storages = Reader.Read<DataSetStorage>(stream, Ecert.Onsite.Core.IO.OfflineFileFormat.Zip);

                    return Storages[0].Data;
                }
            }
            catch (System.Web.Services.Protocols.SoapException ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Reports the server outcome in the returned UploadResult rather than throwing.
        /// </summary>
        public override UploadResult UploadDocumentsEndSetOnline(Guid orderID, Guid FK_User)
        {
            try
            {
                Ecert.Onsite.Core.InspectionOrderService.UploadServiceResult result = m_service.UploadDocumentsEndSetOnline(m_sessionId, orderID, FK_User);

                UploadResult uploadResult = new UploadResult();
                uploadResult.Success = result.Success;
                uploadResult.MergeConflict = result.MergeConflict;

                // Message becomes Error whenever it is non-empty, even when Success is true, so a
                // set Error alone does not mean failure.
                if (!string.IsNullOrEmpty(result.Message))
                {
                    uploadResult.Error = new Exception(result.Message);
                }

                return uploadResult;
            }
            catch (System.Web.Services.Protocols.SoapException ex)
            {
                throw ex;
            }
        }


        /// <summary>
        /// Like UploadDocumentsEndSetOnline, this reports failure through the returned UploadResult
        /// instead of throwing.
        /// </summary>
        public override UploadResult UploadOrderEnd(Guid orderID, bool isIntermediateCheckin, bool isComplete)
        {
            try
            {
                Ecert.Onsite.Core.InspectionOrderService.UploadServiceResult result = m_service.UploadOrderEnd(m_sessionId, orderID, isIntermediateCheckin, isComplete);

                // Success and MergeConflict are copied from the server reply, replacing the
                // constructor's default Success of true.
                UploadResult uploadResult = new UploadResult();
                uploadResult.Success = result.Success;
                uploadResult.MergeConflict = result.MergeConflict;

                if (!string.IsNullOrEmpty(result.Message))
                {
                    uploadResult.Error = new Exception(result.Message);
                }

                return uploadResult;
            }
            catch (System.Web.Services.Protocols.SoapException ex)
            {
                throw ex;
            }
        }

        public override UploadResult UploadOrder(Guid orderID, DataSet data, bool isIntermediateCheckin, bool isComplete)
        {
            try
            {
                // DataSet.Clone copies only the schema, so the set starts with every table and no
                // rows; the loop below merges in just the rows that are sent.
                DataSet unchangedData = data.Clone();
                foreach (DataTable table in data.Tables)
                {
                    // The tables HeaderData, Einstiegsseite and Kontrolle, matched ignoring case,
                    // are sent whole whatever their row status.
                    if (string.Compare(table.TableName, "HeaderData", true) == 0 || string.Compare(table.TableName, "Einstiegsseite", true) == 0 || string.Compare(table.TableName, "Kontrolle", true) == 0)
                    {
                        unchangedData.Merge(table);
                    }
                    else if (table.Columns.Contains("__RowStatus"))
                    {
                        // Other tables send only rows whose __RowStatus is not 0: with statuses 0,
                        // 0, 1, 2, 0, two rows go out, and a table without that column sends no
                        // rows.
                        DataRow[] rows = table.Select(string.Format("{0} <> 0", "__RowStatus"));
                        unchangedData.Merge(rows);
                    }
                }

                // The filtered set is zipped with its schema as one entry named Order, then sent
                // with the session and the check-in flags.
                InspectionOrderService.UploadServiceResult result = m_service.UploadOrder(m_sessionId, orderID, CreateZipData("Order", unchangedData), isIntermediateCheckin, isComplete);

                UploadResult uploadResult = new UploadResult();
                // Only Success and the message are taken from this reply.
                uploadResult.Success = result.Success;

                if (!string.IsNullOrEmpty(result.Message))
                {
                    uploadResult.Error = new Exception(result.Message);
                }

                return uploadResult;
            }
            catch (System.Web.Services.Protocols.SoapException ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Never throws: a null reply or any exception yields FremdLoginUseWeb false, an empty
        /// FremdLoginWebUrl, hashing algorithm 1 and a message, and algorithm 1 makes Login use the
        /// default Hashing.
        /// </summary>
        public override PreLoginSettings GetPreLoginSettings()
        {
            InspectionOrderService.PreLoginSettingsServiceResult serviceResult = null;
            PreLoginSettings prelogin = new PreLoginSettings();

            try
            {
                // Sent with no session id.
                serviceResult = m_service.GetPreLoginSettings();
                if (serviceResult != null)
                {
                    prelogin.FremdLoginUseWeb = serviceResult.FremdloginUseWeb;
                    prelogin.FremdLoginWebUrl = serviceResult.FremdloginWebUrl;
                    prelogin.Message = serviceResult.Message;
                    prelogin.SettingHashingAlgorithmInt = serviceResult.SettingHashingAlgorithmInt;
                }
                else
                {
                    prelogin.FremdLoginUseWeb = false;
                    prelogin.FremdLoginWebUrl = "";
                    prelogin.Message = "Webservice failed";
                    prelogin.SettingHashingAlgorithmInt = 1;
                }
            }
            catch (System.Exception ex)
            {
                prelogin.FremdLoginUseWeb = false;
                prelogin.FremdLoginWebUrl = "";
                // The exception's message replaces the fixed text used for a null reply.
                prelogin.Message = ex.Message;
                prelogin.SettingHashingAlgorithmInt = 1;
            }


            return prelogin;
        }

        public override LoginResult Login(string username, string password, HashingModeEnum hashingMode, int hashingAlgorithmInt, Version runtimeVersion, String encryptedLoginAndPassword = null)
        {
            try
            {
                InspectionOrderService.LoginServiceResult result = null;
                ISystemSettingsService systemSettings = ServiceManager.Current.GetService<ISystemSettingsService>();
                // The integer is cast straight to HashingAlgorithmEnum and is also sent to the
                // server unchanged.
                HashingAlgorithmEnum settingsHashingAlgorithm = (ValnoVio.CypherLib.HashingAlgorithmEnum)hashingAlgorithmInt;
                if (encryptedLoginAndPassword == null)
                {
                    // Algorithm 1 is handled by the default Hashing; any other value first hashes
                    // the trimmed username plus password with that algorithm.
                    if (hashingAlgorithmInt != 1)
                    {
                        // The username is trimmed for the hash but sent untrimmed as the login
                        // name.
                        string hash = new Hashing(settingsHashingAlgorithm).Compute(username.Trim() + password, hashingMode);
                        result = m_service.Login(username, hash, (InspectionOrderService.HashingModeEnum)hashingMode, hashingAlgorithmInt, runtimeVersion.ToString());
                        // On failure the login is retried once with a hash from the default
                        // Hashing, still sending the configured algorithm number; the second reply
                        // is used whatever its outcome.
                        if (!result.Success)
                        {
                            hash = new Hashing().Compute(username.Trim() + password, hashingMode);
                            result = m_service.Login(username, hash, (InspectionOrderService.HashingModeEnum)hashingMode, hashingAlgorithmInt, runtimeVersion.ToString());
                        }
                    }
                    else
                    {
                        // Algorithm 1 uses only the default Hashing, with no retry.
                        string hash = new ValnoVio.CypherLib.Hashing().Compute(username.Trim() + password, hashingMode);

                        result = m_service.Login(username, hash, (InspectionOrderService.HashingModeEnum)hashingMode, hashingAlgorithmInt, runtimeVersion.ToString());
                    }
                }
                else
                {
                    // The encrypted value decrypts to a login and a password hash joined by <||>;
                    // the hash is sent as is, and username and password are not used.
                    string clearText = new ValnoVio.CypherLib.Cypher().DecryptVariableLength(encryptedLoginAndPassword);
                    // For abc<||>xyz the separator is at 3, so the login is abc and the hash
                    // starts at 3 + 4 = 7, giving xyz. Without the separator, IndexOf gives -1 and
                    // Substring throws ArgumentOutOfRangeException, which is not caught here.
                    var separator = clearText.IndexOf("<||>", StringComparison.Ordinal);
                    var loginForHash = clearText.Substring(0, separator);
                    var passwordHash = clearText.Substring(separator + 4);

                    result = m_service.Login(loginForHash, passwordHash, (InspectionOrderService.HashingModeEnum)hashingMode, hashingAlgorithmInt, runtimeVersion.ToString());
                }

                // Only FK_User, Username, Success and Message are copied; OverrideReleaseMode and
                // Version keep their defaults.
                LoginResult loginResult = new LoginResult();
                {
                    loginResult.FK_User = result.FK_User;
                    loginResult.Username = result.Username;
                    loginResult.Success = result.Success;
                    loginResult.Message = result.Message;
                }

                // The session id is stored even when Success is false, replacing any earlier one,
                // and later calls send it.
                m_sessionId = result.SessionID;
                this.LoginResult = loginResult;

                return loginResult;                
            }
            catch (System.Web.Services.Protocols.SoapException ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Writes the DataSet as XML, including its schema, into one zip entry and returns the
        /// archive bytes. The entry size is set from the XML length before PutNextEntry so the
        /// header carries it.
        /// </summary>
        private byte[] CreateZipData(string name, DataSet dataSet)
        {
            using (MemoryStream zipData = new MemoryStream())
            {
                ICSharpCode.SharpZipLib.Zip.ZipOutputStream output = new ICSharpCode.SharpZipLib.Zip.ZipOutputStream(zipData);
                ICSharpCode.SharpZipLib.Zip.ZipEntry entry = new ICSharpCode.SharpZipLib.Zip.ZipEntry(name);

                using (MemoryStream xmlData = new MemoryStream())
                {
                    DataSetWriter.WriteXml(dataSet, xmlData, XmlWriteMode.WriteSchema);
                    xmlData.Position = 0;
                    entry.Size = xmlData.Length;
                    output.PutNextEntry(entry);

                    byte[] buffer = xmlData.ToArray();
                    output.Write(buffer, 0, buffer.Length);
                    // Finish writes the archive's closing records without closing zipData, which
                    // is still read below.
                    output.Finish();
                }


                zipData.Position = 0;
                return zipData.ToArray();
            }
        }

        /// <summary>
        /// Calls the empty base first, then disposes and drops the proxy; a second Dispose finds
        /// null and does nothing more.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            if (m_service != null)
                m_service.Dispose();

            m_service = null;
        }

        public override DocumentInfo GetDocumentInformation(Guid documentID, string language)
        {
            try
            {
                // Returns the DocumentInfo_ member of the reply after the usual Success check.
                Ecert.Onsite.Core.InspectionOrderService.DocumentInfoResult result = m_service.GetDocumentInformation(m_sessionId, documentID, language);

                if (!result.Success)
                {
                    throw new Exception(result.Message);
                }

                return result.DocumentInfo_;
            }
            catch (System.Web.Services.Protocols.SoapException ex)
            {
                throw ex;
            }
        }

        #endregion


    }
}
