/*
 * Registers a file from disk as a new document of an inspection order. Execute builds a Document
 * row from the source file and from the values carried by the passed-in document. It links that
 * row to the order and to related objects through DocumentGruppe rows, then copies the file into
 * the order's local document store. The header table of the order's data storage must hold at
 * least one row. When the source file is missing, the method skips all filling, linking and
 * copying.
 */
using System;
using System.IO;
using System.Linq;
using Ecert.Onsite.Core.Data.Classes;
using Ecert.Onsite.Core.Services;
using Ecert.Onsite.DocumentBase;
using ValnoVio.Shared;
using ValnoVio.CypherLib;
using ValnoVio.DocumentManagerBase.ExtendedFile;

namespace Ecert.Onsite.Modules.InspectionOrder.Commands
{
    using Document = Ecert.Onsite.Core.Data.Classes.Document;
    using InspectionOrder = Ecert.Onsite.Core.Data.Classes.InspectionOrder;

    /// <summary>
    /// Klasse AddDocumentCommand
    /// </summary>
    public class AddDocumentCommand : DocumentCommand
    {
        #region Global Definition
        /// <summary>
        /// objectId is the object the new document is grouped with. personId may be Guid.Empty, in
        /// which case the owner comes from the header row's PK_Person.
        /// </summary>
        private Guid objectId, personId;
        /// <summary>
        /// Matched against PK_ST of the STFilemanagerForm helper data to find the form name, so a
        /// matching entry must exist there.
        /// </summary>
        private int fk_FileManagerFormKey;
        #endregion Global Definition
        #region Constructor
        /// <summary>
        /// Initializes a new AddDocumentCommand
        /// </summary>
        /// <param name="inspectionOrder">inspectionOrder</param>
        /// <param name="document">document</param>
        /// <param name="objectId">objectId</param>
        /// <param name="personId">personId</param>
        /// <param name="fk_FileManagerFormKey">fk_FileManagerFormKey</param>
        public AddDocumentCommand(InspectionOrder inspectionOrder,
                                  Document document,
                                  Guid objectId, Guid personId,
                                  int fk_FileManagerFormKey)
        {
            this.inspectionOrder = inspectionOrder;
            this.document = document;
            this.personId = personId;
            this.objectId = objectId;
            this.fk_FileManagerFormKey = fk_FileManagerFormKey;
        }
        #endregion Constructor
        #region Global Methodes
        /// <summary>
        /// Exekutiv methodes
        /// </summary>
        public override void Execute()
        {
            ISystemSettingsService settings = ServiceManager.Current.GetService<ISystemSettingsService>();
            // Three keys are made up front: pkDocument for the document row, dokGroupPk for the
            // object link and dokGroupPk03 for the order link. The consultant and person links get
            // their own keys later.
            Guid pkDocument = Guid.NewGuid();
            Guid dokGroupPk = Guid.NewGuid();
            Guid dokGroupPk03 = Guid.NewGuid();
            // Adds a row keyed by pkDocument to Dt_Documents. The Document returned is filled
            // below only when the source file exists.
            Document doc = inspectionOrder.AddObjectToRows<Document>(inspectionOrder.m_DataStorage.Dt_Documents, "PK_Document", pkDocument);

            DocumentGruppe documentsGropp03 = inspectionOrder.AddObjectToRows<DocumentGruppe>(inspectionOrder.m_DataStorage.Dt_DocumentGruppe, "PK_DocumentGruppe", dokGroupPk03);


            IFileInfo info = FileInfoFactory.Create(document.LocalPath);
            if (info.Exists())
            {
                doc.LocalizedPhysicalCoordinationStatusObject = document.LocalizedPhysicalCoordinationStatusObject;
                doc.ID = pkDocument;
                doc.Name = info.Name;
                doc.Length = info.Length;

                Cypher encryptor = new Cypher();
                doc.EncryptedPK = encryptor.Encrypt(pkDocument.ToString());

                doc.HashCode = Ecert.Onsite.Document.HashGenerator.CalculateHash(info);
                doc.Aenderungsdatum = DateTime.Now;
                doc.BetreffDatum = document.BetreffDatum;

                Guid? docConsultant = null;

                // The consultant link is optional. Without the column, or when the cell is DBNull,
                // 'as Guid?' leaves docConsultant null and no consultant group is created.
                if (inspectionOrder.m_DataStorage.Dt_HeaderData.Columns.Contains("PK_KonCheckZuPersonZuLieferant"))
                    docConsultant = inspectionOrder.m_DataStorage.Dt_HeaderData.Rows[0]["PK_KonCheckZuPersonZuLieferant"] as Guid?;

                doc.ObjektId = objectId;
                doc.PhysicalCoordinationStatus_ = PhysicalCoordinationStatus.TechnicalUploaded;
                doc.PhysicalAvailable = true;
                // Guid.Empty means no person was given, so the header row's PK_Person is used. The
                // cast throws if that cell is DBNull.
                if (this.personId == Guid.Empty)
                {
                    doc.PersonId = (Guid)inspectionOrder.m_DataStorage.Dt_HeaderData.Rows[0]["PK_Person"];
                }
                else
                {
                    doc.PersonId = this.personId;
                }
                doc.Added = true;
                doc.Systemfileart = document.Systemfileart;
                doc.DocumentWebStatus = document.DocumentWebStatus;
                doc.Subject = document.Subject;
                doc.Anmerkung = document.Anmerkung;
                doc.Aenderungsdatum = document.Aenderungsdatum;
                doc.FilemangerFormKey = this.fk_FileManagerFormKey;

                string ersteller = inspectionOrder.m_DataStorage.Dt_HeaderData.Rows[0]["KontrollorPerson"].ToString();
                doc.Ersteller = ersteller;

                string kunde = inspectionOrder.m_DataStorage.Dt_HeaderData.Rows[0]["NameKunde"].ToString();
                doc.LinkedPerson = kunde;

                // First throws InvalidOperationException when no STFilemanagerForm entry has PK_ST
                // equal to the form key. That aborts the command before doc is added to Documents.
                doc.Filemanagerform = inspectionOrder.GetHilfsDaten("STFilemanagerForm").Where(
                             st => Convert.ToInt32(st.PK_ST) == this.fk_FileManagerFormKey).First().Bezeichnung;
                
                doc.Length = info.Length;
                doc.KB = doc.Length / 1024;
                
                // The icon is looked up by the caller's ContentType, not by the extension derived
                // from the file name below.
                byte[] data = settings.GetDocumentContentType<byte[]>(document.ContentType, null);
                doc.Icon = data;
                inspectionOrder.Documents.Add(doc);

                // LocalPath is replaced with a path built from the active profile name and the
                // order's IDKonzertSammelauftrag.
                LocalPathBuilderBase localPathGenerator = new LocalPathBuilderBase(ServiceManager.Current.GetService<IRuntimeService>().ActiveProfile.Name);
                doc.LocalPath = localPathGenerator.BuildLocalPath(this.inspectionOrder.IDKonzertSammelauftrag);

                // ContentType becomes the text after the last dot; for example, report.v2.pdf
                // gives pdf. A name without a dot keeps whatever ContentType doc already had.
                if (info.Name.Contains('.'))
                {
                    doc.ContentType = info.Name.Split('.').Last();
                }

                // PK_KonZertSammelauftrag identifies the order itself. A separate object link is
                // added only when objectId names something else, so a document attached to the
                // order gets one order link, not two.
                Guid idTempOrder = (Guid)inspectionOrder.m_DataStorage.Dt_HeaderData.Rows[0]["PK_KonZertSammelauftrag"];
                if (!idTempOrder.Equals(this.objectId))
                {
                    DocumentGruppe documentsGropp02 = inspectionOrder.AddObjectToRows<DocumentGruppe>(inspectionOrder.m_DataStorage.Dt_DocumentGruppe, "PK_DocumentGruppe", dokGroupPk);
                    documentsGropp02.ID = dokGroupPk;
                    documentsGropp02.ObjektId = this.objectId;
                    documentsGropp02.DocumentId = doc.ID;
                    doc.DocumentGruppe_.Add(documentsGropp02);
                    inspectionOrder.DocumentGruppe.Add(documentsGropp02);
                }

                documentsGropp03.ID = dokGroupPk03;
                documentsGropp03.ObjektId = idTempOrder;
                documentsGropp03.DocumentId = doc.ID;
                doc.DocumentGruppe_.Add(documentsGropp03);
                inspectionOrder.DocumentGruppe.Add(documentsGropp03);

                if (docConsultant != null)
                {
                    var DokGroupPk01 = Guid.NewGuid();
                    DocumentGruppe documentsGropp01 = inspectionOrder.AddObjectToRows<DocumentGruppe>(inspectionOrder.m_DataStorage.Dt_DocumentGruppe, "PK_DocumentGruppe", DokGroupPk01);
                    documentsGropp01.ID = DokGroupPk01;
                    documentsGropp01.ObjektId = (Guid)docConsultant;
                    documentsGropp01.DocumentId = doc.ID;
                    doc.DocumentGruppe_.Add(documentsGropp01);
                    inspectionOrder.DocumentGruppe.Add(documentsGropp01);

                }

                // A person link is added only for a given personId that differs from objectId;
                // when they are equal, a link above already points at that ID. Example: with
                // objectId equal to the order id, an empty personId and no consultant, only the
                // order link exists.
                if (!this.personId.Equals(Guid.Empty) && !this.objectId.Equals(this.personId))
                {
                    Guid dokGroupPk02 = Guid.NewGuid();
                    DocumentGruppe documentsGropp02 = inspectionOrder.AddObjectToRows<DocumentGruppe>(inspectionOrder.m_DataStorage.Dt_DocumentGruppe, "PK_DocumentGruppe", dokGroupPk02);
                    documentsGropp02.ID = dokGroupPk02;
                    documentsGropp02.ObjektId = this.personId;
                    documentsGropp02.DocumentId = doc.ID;
                    doc.DocumentGruppe_.Add(documentsGropp02);
                    inspectionOrder.DocumentGruppe.Add(documentsGropp02);
                }

                // The copy target is derived from the fully populated doc, so it reflects the new
                // LocalPath and Name.
                string temppath = new LocalDocumentInspector().ConvertDocumentToFileName(doc);

                IFileInfo sourceFile = null;

                // If either the source or the target path is 260 characters or longer,
                // ExtendedFileInfo is used instead of FileInfoFacade for the source.
                if (document.LocalPath.Length < 260 && temppath.Length < 260)
                {
                    sourceFile = new FileInfoFacade(document.LocalPath);
                }
                else
                {
                    sourceFile = new ExtendedFileInfo(document.LocalPath);
                }

                // CopyTo overwrites an existing target file. If it throws, the rows and list
                // entries added above remain in place.
                if (sourceFile.Exists())
                {
                    sourceFile.CopyTo(temppath, true);
                }
            }
        }
        #endregion Global Methodes 
    }
}
