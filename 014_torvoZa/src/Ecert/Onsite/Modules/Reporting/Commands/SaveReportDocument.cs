/*
 * Exports a Crystal report to a PDF file in the local folder of an open inspection order and
 * records it as a document of that order. Execute finds the InspectionOrderForm whose order
 * matches ItemID, takes the file manager form key and system file type from the argument or the
 * field defaults, and calls SaveDocument. SaveDocument builds the name from the
 * InspectionReport.Filename setting via ReportFilenameGenerator or from the report's own path, and
 * exports the file. Only when the file then exists does it fill the Document row, link it through
 * DocumentGruppe rows and save the order.
 */
using System;

namespace Ecert.Onsite.Modules.Reporting.Commands
{
    using Ecert.Onsite.Core.Services;
    using Ecert.Onsite.Core.Commands;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using Ecert.Onsite.Core.Data.Classes;
    using Ecert.Onsite.Document;
    using CrystalDecisions.Shared;
    using Ecert.Onsite.DocumentBase;
    using System.Data;
    using Ecert.Onsite.Modules.InspectionOrder;
    using Ecert.Onsite.Core.Commands.Reporting;
    using InspectionOrder = Ecert.Onsite.Core.Data.Classes.InspectionOrder;
    using Document = Ecert.Onsite.Core.Data.Classes.Document;
    using HashGenerator = Ecert.Onsite.Core.Data.Classes.HashGenerator;
    using ValnoVio.CypherLib;
    using System.Windows.Forms;

    public class SaveReportDocument : Command
    {
        /// <summary>
        /// The report to export, set once by the constructor and used by every SaveDocument call.
        /// </summary>
        private CrystalDecisions.CrystalReports.Engine.ReportDocument reportDocument = null;

        //the file name of the report document
        private string fullFileName;
        /// <summary>
        /// Holds the stored document name (for example "booking_place.pdf"), not the export path.
        /// It stays null until a file has been exported, and Execute uses that as its success flag.
        /// </summary>
        public string FullFileName { get { return fullFileName; } }

        //instance of the inspection order
        private InspectionOrder inspectionOrder;
        /// <summary>
        /// Set by Execute from the matched form, so it is null before the first successful lookup.
        /// </summary>
        public InspectionOrder InspectionOrder { get { return inspectionOrder; } }
        
        //the report name
        private string reportName;
        public string ReportName { get { return reportName; } }

        /// <summary>
        /// Must be set before Execute. It is matched against the open orders'
        /// IDKonzertSammelauftrag, and it becomes the document's ObjektId and the key for the local
        /// folder.
        /// </summary>
        public Guid ItemID { get; set; }

        /// <summary>
        /// When this is empty, the document subject falls back to the report's file name converted
        /// to .pdf.
        /// </summary>
        public string Subject { get; set; }

        //the pdf file extension
        private readonly string EXTENSION = "pdf";
        //the pdf file ending
        private readonly string PDFEXTENSION = ".pdf";
        //the pattern of section r document file name
        private readonly string FILENAME = "{Filename}";

        /// <summary>
        /// Default form key and system file type, used when the argument is not an
        /// OpenReportCommandArgument or leaves the values null.
        /// </summary>
        int fk_FileManagerFormKey = 33;
        int systemfileart = 444;

        /// <summary>
        /// Creates a new SaveReportDocument command.
        /// </summary>
        /// <param name="reportDocument">The report document</param>
        public SaveReportDocument(CrystalDecisions.CrystalReports.Engine.ReportDocument reportDocument)
        {
            this.reportDocument = reportDocument;
        }

        /// <summary>
        /// Saves the report as a PDF document of the inspection order open under <see cref="ItemID"/>;
        /// an <see cref="OpenReportCommandArgument"/> gives the report's file manager form key and
        /// system file type.
        /// </summary>
        public override CommandResult Execute(CommandArgument args)
        {
            SaveReportCommandResult result = new SaveReportCommandResult();

            // Only forms already open in the application are searched, and the order data comes
            // from the form rather than being loaded.
            Form form = GetOpenOrderForm(ItemID);
            if (form == null)
            {
                result.Exception = new Exception("The inspection order " + ItemID + " of the report is not open.");
                return result;
            }
            // The cast holds because GetOpenOrderForm returns only InspectionOrderForm instances.
            inspectionOrder = ((InspectionOrderForm)form).InspectionOrder;

            int formKey = fk_FileManagerFormKey;
            int? fileart = null;
            OpenReportCommandArgument reportArgs = args as OpenReportCommandArgument;
            if (reportArgs != null)
            {
                // A null FilemanagerFormKey keeps the default; a null Systemfileart is passed on
                // and replaced by the field default inside SaveDocument.
                formKey = reportArgs.ReportStartInfo.FilemanagerFormKey ?? formKey;
                fileart = reportArgs.ReportStartInfo.Systemfileart;
            }

            SaveDocument(inspectionOrder, ItemID, formKey, fileart);
            // SaveDocument assigns fullFileName only when the exported file exists, so a failed
            // export yields Success false without an Exception.
            result.Success = fullFileName != null;
            return result;
        }

        private void SaveDocument(InspectionOrder inspectionOrder, Guid objectId, int fk_FileManagerFormKey, int? systemfileart = null)
        {
            this.reportDocument.ExportOptions.ExportDestinationType = ExportDestinationType.DiskFile;
            this.reportDocument.ExportOptions.ExportFormatType = ExportFormatType.PortableDocFormat;

            // The new document id becomes part of the exported file name, so each save writes a
            // separate file.
            Guid documentId = Guid.NewGuid();
            Guid documentGruppeId = Guid.NewGuid();

            // Rows for the document and its group are added to the order's data tables before the
            // export and are filled in only once the file exists.
            Document document = inspectionOrder.AddObjectToRows<Document>(inspectionOrder.m_DataStorage.Dt_Documents, "PK_Document", documentId);
            DocumentGruppe documentGruppe = inspectionOrder.AddObjectToRows<DocumentGruppe>(inspectionOrder.m_DataStorage.Dt_DocumentGruppe, "PK_DocumentGruppe", documentGruppeId);

            //default file name
            string reportName = ConvertDocumentToFileName(reportDocument.FilePath);

            //get settings            
            IDictionary<string, string> einstellungen = ServiceManager.Current.GetService<ISystemSettingsService>();
            // A missing or empty setting yields "{Filename}" itself, which selects the plain
            // naming branch below.
            string filename = LoadEinstellung("InspectionReport.Filename", FILENAME, einstellungen);

            string fullFilename = string.Empty;
            //Dateinamen aus Einstellungen erzeugen
            if (filename != FILENAME)
            {
                // The subject is set here because the generator uses it for {Betreff}.
                if (!string.IsNullOrEmpty(this.Subject))
                    document.Subject = this.Subject;
                else
                    document.Subject = ConvertDocumentToFileName(reportDocument.FilePath);

                string nr = inspectionOrder.InspectionNumber;
                string clientName = inspectionOrder.Customer;
                string nr1 = inspectionOrder.ClientNumber1;
                string nr2 = inspectionOrder.ClientNumber2;
                // Example: report path "C:\r\booking_place.rpt", setting "{Filename}_{Nr1}" and
                // ClientNumber1 "1234". Here "booking_place.pdf" loses ".pdf" and the generator
                // returns "booking_place_1234". The file is written as
                // "booking_place_1234_<documentId>.pdf", and reportName becomes
                // "booking_place_1234.pdf".
                ReportFilenameGenerator filenameGenerator = new ReportFilenameGenerator(reportName.Replace(PDFEXTENSION, ""),
                                                                                        nr1, nr2, clientName, nr,
                                                                                        document.Subject);
                string patternMatchingReportName = filenameGenerator.GenerateFileName(filename);
                fullFilename = ConvertDocumentToFileNameWithPathWithSpecificFileName(patternMatchingReportName, documentId, objectId);
                reportName = patternMatchingReportName = patternMatchingReportName + PDFEXTENSION;
            }
            else
                fullFilename = ConvertDocumentToFileNameWithPath(reportDocument.FilePath, documentId, objectId);
                       
            // A too-long path is shown in a message box and the method continues; with no file on
            // disk, the FileInfo check below skips all bookkeeping. Other export exceptions reach
            // the caller.
            try
            {
                //save the report
                reportDocument.ExportToDisk(ExportFormatType.PortableDocFormat, fullFilename);
            }
            catch (System.IO.PathTooLongException ex)
            {
                MessageBox.Show("Path too long could not save file. (" + ex.Message + ")");                
            }
                        
            FileInfo fileInfo = new FileInfo(fullFilename);

            if (fileInfo.Exists)
            {
                ISystemSettingsService systemService = ServiceManager.Current.GetService<ISystemSettingsService>();

                document.ID = documentId;
                if (!string.IsNullOrEmpty(this.Subject))
                    document.Subject = this.Subject;
                else
                    document.Subject = ConvertDocumentToFileName(reportDocument.FilePath);

                // Rebuilds the same pattern-based name as before the export, since the subject is
                // set the same way both times. Unlike the file on disk, the stored name has no
                // document id suffix.
                if (filename != FILENAME)
                {
                    reportName = ConvertDocumentToFileName(reportDocument.FilePath);

                    string nr = inspectionOrder.InspectionNumber;
                    string clientName = inspectionOrder.Customer;
                    string nr1 = inspectionOrder.ClientNumber1;
                    string nr2 = inspectionOrder.ClientNumber2;
                    ReportFilenameGenerator filenameGenerator = new ReportFilenameGenerator(reportName.Replace(PDFEXTENSION, ""),
                                                                                            nr1, nr2, clientName, nr,
                                                                                            document.Subject);
                    string patternMatchingReportName = filenameGenerator.GenerateFileName(filename);
                    reportName = patternMatchingReportName = patternMatchingReportName + PDFEXTENSION;
                }
                
                document.Name = reportName;
                fullFileName = reportName;
                document.Length = fileInfo.Length;

                Cypher cyper = new Cypher();
                document.EncryptedPK = cyper.Encrypt(documentId.ToString());

                document.HashCode = HashGenerator.CalculateHash(fileInfo);

                // Row 0 of the header data must exist, because the customer name, person key and
                // inspector are read from it. PK_Person must hold a Guid for the cast below.
                string clientNameHeaderData = inspectionOrder.m_DataStorage.Dt_HeaderData.Rows[0]["NameKunde"].ToString();
                document.LinkedPerson = clientNameHeaderData;

                document.Aenderungsdatum = DateTime.Now;

                document.ObjektId = objectId;
                document.PhysicalAvailable = true;
                Guid person = (Guid)inspectionOrder.m_DataStorage.Dt_HeaderData.Rows[0]["PK_Person"];
                document.PersonId = person;
                document.Added = true;
                document.PhysicalCoordinationStatus_ = PhysicalCoordinationStatus.CreatedLocal;
                
                Byte[] icon = systemService.GetDocumentContentType<byte[]>(EXTENSION, null);
                document.Icon = icon;
                
                // The argument's system file type takes precedence; otherwise the field default is
                // used.
                if (systemfileart != null)
                    document.Systemfileart = systemfileart.Value;
                else
                    document.Systemfileart = this.systemfileart;

                document.Anmerkung = string.Empty;
                
                document.FilemangerFormKey = fk_FileManagerFormKey;

                string bookedInspector = inspectionOrder.m_DataStorage.Dt_HeaderData.Rows[0]["KontrollorPerson"].ToString();
                document.Ersteller = bookedInspector;

                // First throws InvalidOperationException if no STFilemanagerForm entry has a PK_ST
                // equal to the form key, so the key must exist in that lookup.
                document.Filemanagerform = inspectionOrder.GetHilfsDaten("STFilemanagerForm").Where(st => Convert.ToInt32(st.PK_ST) == fk_FileManagerFormKey).First().Bezeichnung;

                document.Length = fileInfo.Length;
                document.KB = document.Length / 1024;

                inspectionOrder.Documents.Add(document);

                //set local path
                IRuntimeService runtime = ServiceManager.Current.GetService<IRuntimeService>();                
                // This is the same profile-based folder the export path was built from, so
                // LocalPath names the directory holding the file.
                LocalPathBuilderBase construction = new LocalPathBuilderBase(runtime.ActiveProfile.Name);
                document.LocalPath = construction.BuildLocalPath(objectId);


                //Dokumenterweiterung einstellen falls vorhanden
                if (fileInfo.Name.Contains('.'))
                {
                    // For "booking_place_1234_<guid>.pdf", the last dot-separated part gives
                    // "pdf".
                    document.ContentType = fileInfo.Name.Split('.').Last();
                }


                documentGruppe.ID = documentGruppeId;
                documentGruppe.ObjektId = objectId;
                documentGruppe.DocumentId = document.ID;

                //Dokument hinzufügen
                document.DocumentGruppe_.Add(documentGruppe);
                inspectionOrder.DocumentGruppe.Add(documentGruppe);

                // A second group row links the same document to the order's person. It is skipped
                // when there is no person, or when the person is the object itself, since that
                // would repeat the first link.
                if (!inspectionOrder.IDPerson.Equals(Guid.Empty))
                {
                    if (!objectId.Equals(inspectionOrder.IDPerson))
                    {
                        //PERSON-Verknüpfung
                        Guid personDocumentGruppeId = Guid.NewGuid();
                        DocumentGruppe personDocumentGruppe = inspectionOrder.AddObjectToRows<DocumentGruppe>(inspectionOrder.m_DataStorage.Dt_DocumentGruppe, "PK_DocumentGruppe", personDocumentGruppeId);
                        personDocumentGruppe.ID = personDocumentGruppeId;
                        personDocumentGruppe.ObjektId = inspectionOrder.IDPerson;
                        personDocumentGruppe.DocumentId = document.ID;
                        document.DocumentGruppe_.Add(personDocumentGruppe);
                        inspectionOrder.DocumentGruppe.Add(personDocumentGruppe);
                    }
                }

                // The order is saved only here, after every row has been filled.
                inspectionOrder.Save();
            }
        }

        /// <summary>
        /// A missing key, an empty string or a null value all return notFoundRetValue; for example,
        /// {"A": ""} with the default "x" gives "x".
        /// </summary>
        public static string LoadEinstellung(string name, string notFoundRetValue, IDictionary<string, string> einstellungen)
        {
            // Einstellung 'name' nicht hinterlegt: default wert zurückgeben
            if (!einstellungen.ContainsKey(name)) return notFoundRetValue;

            // Einstellung hinterlegt: Einstellung retournieren
            string stellung = einstellungen[name];

            // leere Strings als null zurückgeben
            if (stellung == string.Empty) stellung = null;

            // wenn Einstellung null ist, dann default wert zurückgeben
            return stellung != null ? stellung : notFoundRetValue;
        }

        /// <summary>
        /// Gets the open order form for the inspection order.
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        private Form GetOpenOrderForm(Guid ID)
        {
            // Returns the first open InspectionOrderForm whose order's IDKonzertSammelauftrag
            // equals ID, or null if none matches.
            foreach (Form form in Application.OpenForms)
            {
                if (form is InspectionOrderForm &&
                    ((InspectionOrderForm)form).InspectionOrder.IDKonzertSammelauftrag == ID)
                {
                    return form;
                }
            }
            return null;
        }

        /// <summary>
        /// Converts the report filename to a valid filename inkluding the file path.
        /// </summary>
        /// <param name="reportFilename"></param>
        /// <returns></returns>
        private string ConvertDocumentToFileNameWithPath(string reportFilename, Guid documentId, Guid OrderId)
        {            
            // "C:\r\booking_place.rpt" splits on '.' into the part before the extension,
            // "C:\r\booking_place". Its last path segment gives "booking_place_<documentId>.pdf"
            // under the order's folder. The path needs at least one dot, because otherwise
            // PreviosLast returns null.
            string parsed = reportFilename.Split('.').PreviosLast().Split('\\', '/').Last();                                    
            string documentFile = string.Format("{0}_{1}.{2}", parsed, documentId, this.EXTENSION);

            string currentPath = new LocalPathBuilderBase(ServiceManager.Current.GetService<IRuntimeService>().ActiveProfile.Name).
                                           BuildLocalPath(OrderId);
            return currentPath + "\\" + documentFile;
        }

        /// <summary>
        /// Takes an already generated name without extension; the document id suffix keeps repeated
        /// saves of the same name apart.
        /// </summary>
        private string ConvertDocumentToFileNameWithPathWithSpecificFileName(string reportName, Guid documentId, Guid OrderId)
        {
            string documentFile = string.Format("{0}_{1}.{2}", reportName, documentId, this.EXTENSION);

            string currentPath = new LocalPathBuilderBase(ServiceManager.Current.GetService<IRuntimeService>().ActiveProfile.Name).
                                           BuildLocalPath(OrderId);
            return currentPath + "\\" + documentFile;
        }

        /// <summary>
        /// Uses the same parsing as above without the id or folder, so "C:\r\booking_place.rpt"
        /// gives "booking_place.pdf".
        /// </summary>
        private string ConvertDocumentToFileName(string reportFilename)
        {
            string parsed = reportFilename.Split('.').PreviosLast().Split('\\', '/').Last(); 
            return string.Format("{0}.{1}", parsed, this.EXTENSION);            
        }

        public override System.Type ArgumentType
        {
            get { return typeof(SaveReportDocument); }
        }


        public override System.Type ResultType
        {
            get { return typeof(SaveReportDocument);; }
        }
    }

    public static class Extension
    {
        /// <summary>
        /// Returns the second-to-last element: for {"a","b","c"} the count is 3 and the loop
        /// returns at i == 1, giving "b". Fewer than two elements return default. The source is
        /// enumerated twice, once by Count and once by the loop.
        /// </summary>
        public static TSource PreviosLast<TSource>(this IEnumerable<TSource> source)
        {
            int count =  source.Count();
            int i = 0;
            foreach(TSource s in source){
                if (i == count - 2) return s;
                i++;
            }

            return default(TSource);
        }
    }
}
