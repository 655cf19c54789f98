// Stand-in for the Onsite InspectionOrderService.asmx server: the web service, with the
// operations the Onsite client (010 InspectionOrderService / WebServiceInspectionOrderLoader)
// calls, working on the data folder (Store).
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Web.Services;
using System.Xml.Serialization;

namespace InspectionOrderServiceStub
{
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(Name = "InspectionOrderServiceSoap", Namespace = "http://tempuri.org/")]
    public class InspectionOrderService : WebService
    {
        /// <summary>Size of the document parts sent and received.</summary>
        public const int PartLength = 16384;

        // The texts the client localizes (Ecert.Onsite.Core ErrorLocalization, DataServiceExceptionCode).
        private const string LoginFailed = "ServiceException.LoginFailed";
        private const string SessionInvalid = "ServiceException.SessionInvalid";
        private const string UploadNotFound = "ServiceException.UploadNotFound";

        /// <summary>
        /// Runs body under the store lock for a valid session; failures come back as the result's
        /// message.
        /// </summary>
        private static T Call<T>(Guid sessionId, Func<Session, T> body) where T : ServiceResult, new()
        {
            lock (Store.Lock)
            {
                Session session;
                if (!Store.Sessions.TryGetValue(sessionId, out session))
                    return new T { Message = SessionInvalid };
                try
                {
                    T result = body(session);
                    result.Success = result.Message == null;
                    return result;
                }
                catch (Exception ex)
                {
                    return new T { Message = ex.Message };
                }
            }
        }

        private static DataServiceResult Data(DataSet data)
        {
            return new DataServiceResult { Data = Store.ZipDataSet(data) };
        }

        private static DataSet Tables(string name, params DataTable[] tables)
        {
            var data = new DataSet(name);
            foreach (DataTable table in tables)
                data.Tables.Add(table.Copy());
            return data;
        }

        private static DataTable Settings()
        {
            return Store.Read("SystemSettings.xml").Tables["Settings"];
        }

        private static string Setting(string name, string defaultValue)
        {
            DataRow row = Settings().Rows.Cast<DataRow>().FirstOrDefault(r => string.Equals((string)r["Name"], name, StringComparison.OrdinalIgnoreCase));
            return row == null ? defaultValue : row["Value"].ToString();
        }

        private static DataRow OrderRow(DataSet orders, Guid orderId)
        {
            DataRow row = orders.Tables["Orders"].Rows.Cast<DataRow>().FirstOrDefault(r => (Guid)r["PK_KonZertSammelauftrag"] == orderId);
            if (row == null)
                throw new Exception("Order " + orderId + " not found.");
            return row;
        }

        [WebMethod]
        public PreLoginSettingsServiceResult GetPreLoginSettings()
        {
            lock (Store.Lock)
            {
                return new PreLoginSettingsServiceResult
                {
                    Success = true,
                    FremdloginUseWeb = bool.Parse(Setting("FremdLoginEnabled", "false")),
                    FremdloginWebUrl = Setting("UrlWeb", ""),
                    SettingHashingAlgorithmInt = int.Parse(Setting("HashingAlgorithm", "1"))
                };
            }
        }

        /// <summary>
        /// The password is the hash the client computes from the trimmed login and the password;
        /// it is compared with the user's stored hash.
        /// </summary>
        [WebMethod]
        public LoginServiceResult Login(string username, string password, HashingModeEnum hashingMode, int hashingAlgorithmInt, string version)
        {
            lock (Store.Lock)
            {
                DataRow user = Store.Read("Users.xml").Tables["Users"].Rows.Cast<DataRow>().FirstOrDefault(r =>
                    string.Equals((string)r["Login"], username.Trim(), StringComparison.OrdinalIgnoreCase) && (string)r["PasswordHash"] == password);
                if (user == null || (DateTime)user["PwdExpired"] <= DateTime.Today)
                    return new LoginServiceResult { Message = LoginFailed };
                var session = new Session { FK_User = (Guid)user["PK_Person"] };
                Guid sessionId = Guid.NewGuid();
                Store.Sessions[sessionId] = session;
                return new LoginServiceResult { Success = true, SessionID = sessionId, FK_User = session.FK_User, Username = user["Nachname"] + " " + user["Vorname"] };
            }
        }

        [WebMethod]
        public bool IsSessionValid(Guid sessionId)
        {
            lock (Store.Lock)
                return Store.Sessions.ContainsKey(sessionId);
        }

        [WebMethod]
        public DataServiceResult GetInspectors(Guid sessionId)
        {
            return Call(sessionId, s => Data(Store.Read("Inspectors.xml")));
        }

        // The columns of the client's order selection (SelectOrderForm) beside those of Orders.xml.
        private static readonly string[] OrderListTexts = { "InspectionNumber", "Name", "Msg", "PrioritaetText", "Nr", "Nr2",
            "Kontrolldienstleistung", "KontrollartLoc", "Saison", "ProbenNahme", "Telefon", "Mobil", "Strasse", "PLZ", "Ort",
            "LandBezeichnung", "AnmerkungKontrollor", "AnmerkungKontrollor2", "Kontrolldauer", "Kontrollstelle", "Sprache",
            "InspectionRiskRating", "InspectionRiskRatingCalculated", "AnmerkungZertifizierer", "Facilities", "MainPersonNamesForFacility" };
        private static readonly string[] OrderListDates = { "PlanDatum", "PlanDatumTime", "SollVonDatum", "SollBisDatum", "Erhalten", "LetzteKontrolle", "TimeStamp", "TimeStampAnl" };
        private static readonly string[] OrderListFlags = { "DokumenteExists", "FreieFristen", "Ueberfaellig", "IsCoAuditor" };

        /// <summary>
        /// The orders of the inspector FK_User, with the columns the order selection shows, taken
        /// from the stored order and the document list; what the store does not keep stays empty.
        /// </summary>
        [WebMethod]
        public DataServiceResult GetOrders(Guid sessionId, Guid FK_User, string language)
        {
            return Call(sessionId, s =>
            {
                DataTable orders = Store.Read("Orders.xml").Tables["Orders"];
                DataTable documents = Store.Read("Documents.xml").Tables["OrderDocuments"];
                DataTable result = orders.Clone();
                foreach (string name in OrderListTexts)
                    result.Columns.Add(name);
                foreach (string name in OrderListDates)
                    result.Columns.Add(name, typeof(DateTime));
                foreach (string name in OrderListFlags)
                    result.Columns.Add(name, typeof(bool)).DefaultValue = false;
                result.Columns.Add("Kontakt", typeof(int));
                result.Columns.Add("Anm2", typeof(int));
                foreach (DataRow row in orders.Select("FK_User = '" + FK_User + "'"))
                {
                    DataRow answer = result.Rows.Add(row.ItemArray);
                    DataSet order = Store.Read("Orders", row["PK_KonZertSammelauftrag"] + ".xml");
                    DataRow header = order.Tables["HeaderData"].Rows[0];
                    DataRow contact = order.Tables["KontaktInfo"].Rows.Cast<DataRow>().FirstOrDefault();
                    answer["InspectionNumber"] = row["AuftragNr"];
                    answer["Name"] = row["Kunde"];
                    answer["Sprache"] = header["Language"];
                    answer["IsCoAuditor"] = !FK_User.Equals(header["FK_KontrollorPerson"]);
                    answer["Kontrolldienstleistung"] = order.Tables["Kontrolle"].Rows[0]["Bezeichnung"];
                    answer["PlanDatum"] = order.Tables["Einstiegsseite"].Rows[0]["KontrolldatumVon"];
                    answer["Kontakt"] = contact == null ? 0 : 1;
                    answer["Telefon"] = contact == null ? DBNull.Value : contact["Telefon"];
                    answer["DokumenteExists"] = documents.Select("FK_KonZertSammelauftrag = '" + row["PK_KonZertSammelauftrag"] + "'").Length > 0;
                }
                return Data(Tables("Orders", result));
            });
        }

        /// <summary>The contact tables of the stored order.</summary>
        [WebMethod]
        public DataServiceResult GetPersonContactInfo(Guid sessionId, Guid PK_KonzertSammelauftrag, string language)
        {
            return Call(sessionId, s =>
            {
                DataSet order = Store.Read("Orders", PK_KonzertSammelauftrag + ".xml");
                return Data(Tables("KontaktInfo", new[] { "KontaktInfo", "KontaktDaten", "KontaktPersonInfo", "KontaktPersonDaten" }
                    .Where(t => order.Tables.Contains(t)).Select(t => order.Tables[t]).ToArray()));
            });
        }

        /// <summary>
        /// The order's documents (OrderDocuments, with the size in KB and as Disabled those without
        /// access, for the document selection) and the document states (STDocumentWebStatus).
        /// </summary>
        [WebMethod]
        public DataServiceResult GetDocuments(Guid sessionId, Guid orderId, string language)
        {
            return Call(sessionId, s =>
            {
                DataSet documents = Store.Read("Documents.xml");
                DataTable orderDocuments = documents.Tables["OrderDocuments"].Clone();
                orderDocuments.Columns.Add("KB", typeof(int));
                orderDocuments.Columns.Add("Icon");
                orderDocuments.Columns.Add("DocumentWebStatus", typeof(int));
                orderDocuments.Columns.Add("Disabled", typeof(bool));
                foreach (DataRow row in documents.Tables["OrderDocuments"].Select("FK_KonZertSammelauftrag = '" + orderId + "'"))
                {
                    DataRow answer = orderDocuments.Rows.Add(row.ItemArray);
                    answer["KB"] = (int)row["FileSize"] / 1024;
                    answer["Disabled"] = (int)row["AccessMode"] == 0;
                }
                return Data(Tables("Documents", orderDocuments, documents.Tables["STDocumentWebStatus"]));
            });
        }

        /// <summary>The online reports of the order's form (OnlineReports.xml).</summary>
        [WebMethod]
        public DataServiceResult GetOnlineReports(Guid sessionId, Guid FK_KZA, Guid FK_User, string language)
        {
            return Call(sessionId, s =>
            {
                Store.Read("Orders", FK_KZA + ".xml");
                return Data(Store.Read("OnlineReports.xml"));
            });
        }

        /// <summary>
        /// Sends the report file (OnlineReports\{DocumentName}) zipped, with the parameters the
        /// client passed filled in for the report.
        /// </summary>
        [WebMethod]
        public PrintReportResult PrintOnlineReport(Guid sessionId, PrintReportParameters parameters)
        {
            return Call(sessionId, s =>
            {
                DataRow report = Store.Read("OnlineReports.xml").Tables["OnlineReports"].Rows.Cast<DataRow>()
                    .FirstOrDefault(r => (Guid)r["PK_Document"] == parameters.ReportId);
                if (report == null)
                    return new PrintReportResult { Message = "Report " + parameters.ReportId + " not found." };
                string name = (string)report["DocumentName"];
                return new PrintReportResult
                {
                    FileData = Store.Zip(name, File.ReadAllBytes(Store.PathOf("OnlineReports", name))),
                    Parameters = parameters.Parameters
                };
            });
        }

        /// <summary>
        /// The files under a folder of the data folder (e.g. Reports), each zipped, with the
        /// subfolders when recursive.
        /// </summary>
        [WebMethod]
        public FolderContentResult GetFolderContents(Guid sessionId, string folder, string filter, bool includeData, bool recursive)
        {
            return Call(sessionId, s => new FolderContentResult { Contents = FolderContents(Store.PathOf(folder), filter, includeData, recursive) });
        }

        private static FolderContent[] FolderContents(string directory, string filter, bool includeData, bool recursive)
        {
            var contents = new List<FolderContent>();
            if (recursive)
                foreach (string dir in Directory.GetDirectories(directory))
                    contents.Add(new FolderContent { Name = Path.GetFileName(dir), IsDirectory = true, Items = FolderContents(dir, filter, includeData, true) });
            foreach (string file in Directory.GetFiles(directory, filter))
                contents.Add(new FolderContent { Name = Path.GetFileName(file), Data = includeData ? Store.Zip(Path.GetFileName(file), File.ReadAllBytes(file)) : null });
            return contents.ToArray();
        }

        [WebMethod]
        public DataServiceResult DownloadOrder_MKII(Guid sessionId, Guid orderId, string language)
        {
            return Call(sessionId, s =>
            {
                OrderRow(Store.Read("Orders.xml"), orderId);
                return Data(Store.Read("Orders", orderId + ".xml"));
            });
        }

        /// <summary>Raw bytes of OperatorSummaries\{orderId}.pdf.</summary>
        [WebMethod]
        public DataServiceResult DownloadOperatorSummary(Guid sessionId, Guid orderId, string language)
        {
            return Call(sessionId, s => new DataServiceResult { Data = File.ReadAllBytes(Store.PathOf("OperatorSummaries", orderId + ".pdf")) });
        }

        /// <summary>Ends the download: the order is checked out to the session's user.</summary>
        [WebMethod]
        public DownloadServiceResult DownloadOrderEnd(Guid sessionId, Guid orderId)
        {
            return Call(sessionId, s =>
            {
                DataSet orders = Store.Read("Orders.xml");
                DataRow row = OrderRow(orders, orderId);
                row["Ausgechecked"] = true;
                row["FK_UserCheckout"] = s.FK_User;
                Store.Write(orders, "Orders.xml");
                return new DownloadServiceResult();
            });
        }

        /// <summary>No eCertWeb inspection service runs here; checkout by several users is a system setting.</summary>
        [WebMethod]
        public EcertWebInspectionServiceConnectionResult EcertWebInspectionServiceConnectionExists(Guid sessionId, string language)
        {
            return Call(sessionId, s => new EcertWebInspectionServiceConnectionResult
            {
                CheckoutAllowedBySeveralUsers = bool.Parse(Setting("CheckoutAllowedBySeveralUsers", "false")),
                EcertWebIsConnected = false
            });
        }

        /// <summary>Localization\{language}.xml, else the file of its neutral language.</summary>
        [WebMethod]
        public DataServiceResult DownloadLocalization(Guid sessionId, string language)
        {
            return Call(sessionId, s => Data(Store.Read("Localization", LanguageFile("Localization", language, ".xml"))));
        }

        [WebMethod]
        public DataServiceResult DownloadSpellCheckDictionary(Guid sessionId, string language)
        {
            return Call(sessionId, s => new DataServiceResult { Data = File.ReadAllBytes(Store.PathOf("SpellCheck", LanguageFile("SpellCheck", language, ".dict"))) });
        }

        private static string LanguageFile(string folder, string language, string extension)
        {
            foreach (string name in new[] { language, language.Split('-')[0] })
                if (File.Exists(Store.PathOf(folder, name + extension)))
                    return name + extension;
            throw new Exception("No " + folder + " for " + language + ".");
        }

        [WebMethod]
        public DataServiceResult DownloadSystemSettings(Guid sessionId)
        {
            return Call(sessionId, s => Data(Store.Read("SystemSettings.xml")));
        }

        /// <summary>The report files (table Reports: Filename, Length).</summary>
        [WebMethod]
        public DataServiceResult DownloadReports(Guid sessionId)
        {
            return Call(sessionId, s =>
            {
                var reports = new DataTable("Reports");
                reports.Columns.Add("Filename");
                reports.Columns.Add("Length", typeof(long));
                string root = Store.PathOf("Reports");
                foreach (string file in Directory.GetFiles(root, "*", SearchOption.AllDirectories))
                    reports.Rows.Add(file.Substring(root.Length + 1), new FileInfo(file).Length);
                return Data(Tables("Reports", reports));
            });
        }

        [WebMethod]
        [return: XmlElement(DataType = "base64Binary")]
        public byte[] DownloadReport(Guid sessionId, string filename)
        {
            DataServiceResult result = Call(sessionId, s => new DataServiceResult { Data = File.ReadAllBytes(ReportPath(filename)) });
            if (!result.Success)
                throw new Exception(result.Message);
            return result.Data;
        }

        private static string ReportPath(string filename)
        {
            string root = Path.GetFullPath(Store.PathOf("Reports")) + Path.DirectorySeparatorChar;
            string path = Path.GetFullPath(Path.Combine(root, filename.Replace('\\', Path.DirectorySeparatorChar)));
            if (!path.StartsWith(root))
                throw new Exception("Report " + filename + " not found.");
            return path;
        }

        [WebMethod]
        public DocumentInfoResult GetDocumentInformation(Guid sessionId, Guid DocumentId, string language)
        {
            return Call(sessionId, s =>
            {
                DataRow row = Store.Read("Documents.xml").Tables["OrderDocuments"].Rows.Cast<DataRow>().FirstOrDefault(r => (Guid)r["PK_Document"] == DocumentId);
                if (row == null)
                    return new DocumentInfoResult { Message = "Document " + DocumentId + " not found." };
                return new DocumentInfoResult
                {
                    DocumentInfo_ = new DocumentInfo
                    {
                        PK_Document = DocumentId,
                        Id = DocumentId,
                        Filename = (string)row["Filename"],
                        Filelength = (int)row["FileSize"],
                        HashCode = Convert.FromBase64String((string)row["HashCode"]),
                        FK_DocumentHistory = row.IsNull("FK_DocumentHistory") ? Guid.Empty : (Guid)row["FK_DocumentHistory"],
                        SystemFileArt = (int)row["SystemFileArt"]
                    }
                };
            });
        }

        [WebMethod]
        public int DocumentPartLength()
        {
            return PartLength;
        }

        /// <summary>
        /// The whole document (TransferInOne), or the part from TransferPositionInDocument on;
        /// zipped for SoapZip.
        /// </summary>
        [WebMethod]
        public DataServiceResult DownloadDocument(Guid sessionId, DocumentInfo documentInfo, DocumentServiceTransferProtocol fileServiceTransferProtocol)
        {
            return Call(sessionId, s =>
            {
                string file = Store.PathOf("Documents", documentInfo.PK_Document.ToString());
                if (!File.Exists(file))
                    return new DataServiceResult { Message = "Document " + documentInfo.PK_Document + " not found." };
                byte[] content = File.ReadAllBytes(file);
                if (documentInfo.DocumentInfoTransferMode == DocumentInfoTransferMode.TransferInPeaces)
                {
                    int start = Math.Min(documentInfo.TransferPositionInDocument, content.Length);
                    content = content.Skip(start).Take(PartLength).ToArray();
                }
                if (fileServiceTransferProtocol == DocumentServiceTransferProtocol.SoapZip)
                    content = Store.Zip(documentInfo.Filename ?? "Document", content);
                return new DataServiceResult { Data = content };
            });
        }

        /// <summary>
        /// Writes the part at TransferPositionInDocument; once the file is whole it is stored and
        /// listed, and UploadDocumentsEndSetOnline joins it to the order.
        /// </summary>
        [WebMethod]
        public DataServiceResult UploadDocument(Guid sessionId, DocumentInfo documentInfo, [XmlElement(DataType = "base64Binary")] byte[] fileData, DocumentServiceTransferProtocol fileServiceTransferProtocol)
        {
            return Call(sessionId, s =>
            {
                if (fileServiceTransferProtocol == DocumentServiceTransferProtocol.SoapZip)
                    fileData = Store.Unzip(fileData);
                string partFile = Store.PathOf("Uploads", documentInfo.PK_Document.ToString());
                Directory.CreateDirectory(Path.GetDirectoryName(partFile));
                using (var stream = new FileStream(partFile, FileMode.OpenOrCreate, FileAccess.Write))
                {
                    stream.Position = documentInfo.TransferPositionInDocument;
                    stream.Write(fileData, 0, fileData.Length);
                    if (stream.Position < documentInfo.Filelength)
                        return new DataServiceResult();
                }
                string file = Store.PathOf("Documents", documentInfo.PK_Document.ToString());
                File.Copy(partFile, file, true);
                File.Delete(partFile);

                DataSet documents = Store.Read("Documents.xml");
                DataTable table = documents.Tables["OrderDocuments"];
                DataRow row = table.Rows.Cast<DataRow>().FirstOrDefault(r => (Guid)r["PK_Document"] == documentInfo.PK_Document) ?? table.Rows.Add();
                row["PK_Document"] = documentInfo.PK_Document;
                row["Filename"] = documentInfo.Filename;
                row["FileSize"] = (int)new FileInfo(file).Length;
                row["HashCode"] = documentInfo.HashCode == null ? "" : Convert.ToBase64String(documentInfo.HashCode);
                row["FK_DocumentHistory"] = documentInfo.FK_DocumentHistory;
                row["SystemFileArt"] = documentInfo.SystemFileArt;
                Store.Write(documents, "Documents.xml");
                s.UploadedDocuments.Add(documentInfo.PK_Document);
                return new DataServiceResult();
            });
        }

        /// <summary>
        /// Takes the uploaded order (zipped DataSet) for the end call, merged onto the stored
        /// order.
        /// </summary>
        [WebMethod]
        public UploadServiceResult UploadOrder(Guid sessionId, Guid orderID, [XmlElement(DataType = "base64Binary")] byte[] data, bool isIntermediateCheckin, bool isComplete)
        {
            return Call(sessionId, s =>
            {
                DataSet stored = Store.Read("Orders", orderID + ".xml");
                Store.MergeOrder(stored, Store.UnzipDataSet(data));
                s.PendingOrders[orderID] = stored;
                // An intermediate check-in is taken at once: the online report is made from it
                // without an UploadOrderEnd.
                if (isIntermediateCheckin)
                    Store.Write(stored, "Orders", orderID + ".xml");
                return new UploadServiceResult();
            });
        }

        /// <summary>
        /// Stores the order taken by UploadOrder; an intermediate checkin keeps it checked out,
        /// any other checkin returns it (Status "Complete" or "Incomplete").
        /// </summary>
        [WebMethod]
        public UploadServiceResult UploadOrderEnd(Guid sessionId, Guid orderID, bool isIntermediateCheckin, bool isComplete)
        {
            return Call(sessionId, s =>
            {
                DataSet pending;
                if (!s.PendingOrders.TryGetValue(orderID, out pending))
                    return new UploadServiceResult { Message = UploadNotFound };
                Store.Write(pending, "Orders", orderID + ".xml");
                s.PendingOrders.Remove(orderID);
                DataSet orders = Store.Read("Orders.xml");
                DataRow row = OrderRow(orders, orderID);
                if (!isIntermediateCheckin)
                {
                    row["Ausgechecked"] = false;
                    row["FK_UserCheckout"] = DBNull.Value;
                }
                row["Status"] = isIntermediateCheckin ? "IntermediateCheckin" : isComplete ? "Complete" : "Incomplete";
                Store.Write(orders, "Orders.xml");
                return new UploadServiceResult();
            });
        }

        /// <summary>Joins the documents this session uploaded to the order.</summary>
        [WebMethod]
        public UploadServiceResult UploadDocumentsEndSetOnline(Guid sessionId, Guid orderID, Guid FK_User)
        {
            return Call(sessionId, s =>
            {
                DataSet documents = Store.Read("Documents.xml");
                foreach (Guid uploaded in s.UploadedDocuments)
                    foreach (DataRow row in documents.Tables["OrderDocuments"].Select("PK_Document = '" + uploaded + "'"))
                        row["FK_KonZertSammelauftrag"] = orderID;
                s.UploadedDocuments.Clear();
                Store.Write(documents, "Documents.xml");
                // An order uploaded before its documents is complete once they are online.
                DataSet orders = Store.Read("Orders.xml");
                DataRow order = OrderRow(orders, orderID);
                if ((order["Status"] as string) == "Incomplete")
                {
                    order["Status"] = "Complete";
                    Store.Write(orders, "Orders.xml");
                }
                return new UploadServiceResult();
            });
        }
    }
}
