/*
 * Loads, edits, approves and deletes the "other documents" of a fishery person, each with a
 * document set and its files. The constructor loads the person's assessment selection.
 * GetMetaDaten must run before the web preview or subject lookups, because they read the file type
 * table from DsMeta. GetDatenOtherDocuments or NewOtherDocument fill the document, document set
 * and file store tables, and then rebuild the web preview table. The update methods write the same
 * dataset back in transactions, and DeleteData removes the document and then its stored files.
 */
using System;
using System.Data;
using System.Linq;
using Midetec.Core;
using Midetec.Core.Data;
using BusinessLayerBase;
using IDataAccessLayerBase;
using IBusinessLayerBase;
using Midetec.eCDal;
using DocumentManagerBase;


namespace Midetec.eCLib
{
    /// <summary>
    /// Dokumente zum Fischerei-Bewertungsprozess
    /// </summary>
    public class FisheryOtherDocuments : eCDataLib
    {
        #region Allgemein

        /// <summary>
        /// Tabellenname - Sonstige Unterlagen
        /// </summary>
        public const string TABLE_NAME_OTHER_DOCUMENTS = "FisheryAssessmentOtherDocument";

        /// <summary>
        /// Tabellenname - Dokumentsatz
        /// </summary>
        public const string TABLE_NAME_DOCUMENTSET = "FisheryAssessmentDocumentSet";

        /// <summary>
        /// Tabellenname - Dokumente
        /// </summary>
        public const string TABLE_NAME_DOCUMENTS = "FisheryAssessmentDocument";

        /// <summary>
        /// Tabellenname - WebPreview
        /// </summary>
        public const string TABLE_NAME_WEB_PREVIEW = "FisheryAssessmentOtherDocumentWebPreview";

        /// <summary>
        /// Tabellenname - WebPreviewDateien
        /// </summary>
        public const string TABLE_NAME_WEB_PREVIEWFILES = "FisheryAssessmentOtherDocumentWebPreview_Files";

        /// <summary>
        /// Tabellenname - Metatabelle für MetaFileArt (Dateiarten)
        /// </summary>
        public const string TABLE_NAME_MetaFileTypeNames = "FisheryAssessmentOtherDocumentWebPreview_FileTypes";

        /// <summary>
        /// Art der Änderung, die eine Aktualisierung der Webvorschau auslöst
        /// </summary>
        public enum WebPreviewChangeType : int
        {
            /// <summary>
            /// Only Subject, WebUploadFlag and Status change what GetDatenWebPreview returns.
            /// FileType, PublishDate and DocumentsChanged are handled there exactly like None.
            /// </summary>
            None = 0,
            Subject = 1,
            WebUploadFlag = 2,
            FileType = 3,
            Status = 4,
            PublishDate = 5,
            DocumentsChanged = 6,
        }

        public System.Guid PkPersonFishery { get; private set; }

        /// <summary>
        /// Yields a row only when the document table holds exactly one row. With zero rows or with
        /// several rows it is null, and every derived property then falls back to Guid.Empty, 0 or
        /// false.
        /// </summary>
        public DataRow DrAssessmentDocument =>
            Daten.Tables.Contains(TABLE_NAME_OTHER_DOCUMENTS) &&
            Daten.Tables[TABLE_NAME_OTHER_DOCUMENTS].Rows.Count == 1 ?
            Daten.Tables[TABLE_NAME_OTHER_DOCUMENTS].Rows[0] : null;

        /// <summary>
        /// Reads through DefaultView, so the row filter set in GetDatenDocumentSet applies. The
        /// first visible row is taken, which means rows with a RowStateID other than 0 or null are
        /// skipped.
        /// </summary>
        public DataRow DrAssessmentDocumentSet =>
            Daten.Tables.Contains(TABLE_NAME_DOCUMENTSET) &&
            Daten.Tables[TABLE_NAME_DOCUMENTSET].DefaultView.Count >= 1 ?
            Daten.Tables[TABLE_NAME_DOCUMENTSET].DefaultView[0].Row : null;

        #region Spaltennamen

        /// <summary>
        /// PK 
        /// </summary>
        public System.Guid PkFisheryAssessmentOtherDocument => DrAssessmentDocument?.FieldI<Guid>("PK_FisheryAssessmentOtherDocument") ?? Guid.Empty;

        public System.Guid PkFisheryAssessmentDocumentSet => DrAssessmentDocumentSet != null ? DrAssessmentDocumentSet.FieldI<Guid>("PK_FisheryAssessmentDocumentSet") : Guid.Empty;

        public System.Guid FkFisheryAssessment => DrAssessmentDocument?.FieldI<Guid>("FK_FisheryAssessment") ?? Guid.Empty;

        public System.Guid FkFisheryAssessmentTypePhase => DrAssessmentDocument?.FieldI<Guid>("FK_FisheryAssessmentTypePhase") ?? Guid.Empty;
        
        public int FkSystemFileArt => DrAssessmentDocument?.FieldI<int>("FK_Systemfileart") ?? 0;

        public bool Approved => DrAssessmentDocumentSet?.FieldI<bool>("Approved") ?? false;

        #endregion

        #region Metadaten

        protected override DataSet _DsMeta { get; set; }

        public override void GetMetaDaten()
        {
            DsMeta = new System.Data.DataSet();

            DataTable daten;
            // The status helper table is read with deleted rows shown. Only the legacy status is
            // then removed, and the null-conditional call tolerates its absence.
            daten = GetHilfsDatenLeer("FisheryAssessmentStatus", eCDataLib.StDeletedRow.Show);
            System.Int32 LEGACY = (System.Int32)FisheryAssessment2017.FisheryAssessmentStatus.legacy;
            daten.Rows.Find(LEGACY)?.Delete();
            // Accepting the change physically drops the deleted legacy row. Without this step it
            // would stay in the table in the Deleted state.
            daten.AcceptChanges();

            DsMeta.Tables.Add(daten);

            // Dateiarten lesen
            IDataAccessObject da = getDataAccessObject(TABLE_NAME_MetaFileTypeNames);
            // Every file type lookup below uses Rows.Find on this table by FkSystemFileArt, so it
            // needs a primary key on the file type id.
            System.Data.DataTable dt = da.GetDaten();
            DsMeta.Tables.Add(dt);
        }

        #endregion Metadaten


        public FisheryAssessmentDocument.AssessmentDocumentStatus DocumentStatus
        {
            get
            {
                // A stored status of 0, or a missing value read as 0, maps to Outstanding. Any
                // positive value is cast directly to the enum.
                var status = DrAssessmentDocument.FieldI<int>("FK_Status", 0);
                if (status > 0) return (FisheryAssessmentDocument.AssessmentDocumentStatus)status;
                else return FisheryAssessmentDocument.AssessmentDocumentStatus.Outstanding;
            }
            set
            {
                // Setting the status without a single loaded document row is silently ignored.
                if (DrAssessmentDocument != null) DrAssessmentDocument.SetFieldI("FK_Status", (int)value);
            }
        }

        /// <summary>
        /// Freigeschaltet durch fisBearbeiter
        /// Damit kann der Vermittler zum Löschen/Editieren der freigegebenen Dokumente freigeschalten werden.
        /// </summary>
        public bool Unlocked { get; set; }
        /// <summary>
        /// Ansicht der Unterlagen als Vermittler
        /// </summary>
        public bool IsEditable
        {
            get
            {
                // With no visible document set row the document is never editable. An unapproved
                // set is always editable, and an approved one is editable only while Unlocked is
                // set.
                if (DrAssessmentDocumentSet != null)
                {
                    if (!DrAssessmentDocumentSet.FieldI<bool>("Approved"))
                    {
                        return true;
                    }
                    else
                    {
                        if (Unlocked) return true;
                    }
                }
                return false;
            }
        }

        #region Dokumente zu Nachweisen
        #endregion //Dokumente zu Nachweisen

        #endregion //Allgemein

        #region Konstruktoren

        public FisheryOtherDocuments(Guid pkPersonFishery)
        {
            PkPersonFishery = pkPersonFishery;
            // Loads the assessment selection rows for this person as soon as the object is
            // created.
            FillDaten("FisheryAssessmentSelection", PkPersonFishery, SearchMethod.Equal);
        }

        #endregion //Konstruktoren

        #region Methoden

        public void LoadAssessment(Guid pkFisheryAssessment)
        {
            // Loads the type phases valid for the given assessment. The document's current phase
            // is then looked up among them by matching the quoted Guid text.
            DataTable dt = FillDaten("FisheryAssessmentTypePhaseToAssessment", pkFisheryAssessment);
            Guid pk_typestage = this.DrAssessmentDocument.FieldI<Guid>("FK_FisheryAssessmentTypeStage");
            Guid pk_typephase = this.DrAssessmentDocument.FieldI<Guid>("FK_FisheryAssessmentTypePhase");
            DataRow[] drs = dt.Select(string.Format("PK_FisheryAssessmentTypePhase='{0}'", pk_typephase));
            // When the stored phase is not valid for this assessment, the stage and the phase are
            // both cleared to Guid.Empty. This prevents a stale selection from another assessment
            // type from being kept.
            if(!drs.Any())
            {
                this.DrAssessmentDocument.SetFieldI("FK_FisheryAssessmentTypeStage", Guid.Empty, true);
                this.DrAssessmentDocument.SetFieldI("FK_FisheryAssessmentTypePhase", Guid.Empty, true);
            }
        }

        /// <summary>
        /// Hole die Webvorschau
        /// </summary>
        public bool GetDatenWebPreview(bool loadDocumentData, WebPreviewChangeType changeType)
        {
            bool result = true;

            // Prüfen, ob es für die Dateiart einen Betreff gibt
            bool subjectIsShownForTitle = SubjectIsShownForTitle();
            // A subject change matters only when the current file type shows its subject in the
            // title. Otherwise the method stops at once with false and leaves the preview
            // untouched.
            if (changeType == WebPreviewChangeType.Subject && !subjectIsShownForTitle) return false;

            bool showInWebViewOld = false;

            // Tabelle bzw. Struktur anlegen, wenn nicht schon vorhanden ist.
            DataTable dtPreview;
            if (!Daten.Tables.Contains(TABLE_NAME_WEB_PREVIEW))
            {
                DataTable dt = new DataTable(TABLE_NAME_WEB_PREVIEW);
                AddColumnWithValuesToDataTable(dt, "PK_Document", typeof(Guid));
                AddColumnWithValuesToDataTable(dt, "OnlineFlag", typeof(bool));
                AddColumnWithValuesToDataTable(dt, "SubjectName", typeof(string));
                AddColumnWithValuesToDataTable(dt, "ContentType", typeof(string));
                AddColumnWithValuesToDataTable(dt, "FileSizeInKb", typeof(decimal));
                AddColumnWithValuesToDataTable(dt, "PublishDate", typeof(DateTime));
                addDsTable(dt);
            }
            else
            {
                // The old online flag is captured before Clear. This lets the end of the method
                // compare it with the rebuilt table.
                showInWebViewOld = Daten.Tables[TABLE_NAME_WEB_PREVIEW].FieldWithCheck<bool>("OnlineFlag");
                Daten.Tables[TABLE_NAME_WEB_PREVIEW].Clear();
            }
            // The preview table exists and is empty at this point, so every early return below
            // leaves an empty preview.
            dtPreview = Daten.Tables[TABLE_NAME_WEB_PREVIEW];

            
            // Wenn es keine Dateiart gibt, wird die Webvorschau nicht angeszeigt
            if (FkSystemFileArt <= 0) return false;


            // Wenn die Dateien geladen/aktualisiert werden müssen
            if (loadDocumentData || !Daten.Tables.Contains(TABLE_NAME_WEB_PREVIEWFILES))
                FillDaten(TABLE_NAME_WEB_PREVIEWFILES, this.PkFisheryAssessmentDocumentSet);
            // The file rows are reloaded whenever the caller asks for it. They are also loaded on
            // first use, and otherwise the cached table is reused.
            DataTable dtPreviewFiles = Daten.Tables[TABLE_NAME_WEB_PREVIEWFILES];

            // Anzeige im Web ergibt sich aus Status Accepted, WebUpload==true und erreichtem Veröffentlichungsdatum
            bool showInWeb = false;

            var pubDate = DrAssessmentDocument.FieldI<DateTime>("PublishDate");
            // The time part is cut off, so a publish time later today still counts as reached. For
            // example, 15:30 today becomes midnight today, and midnight today is not after
            // DateTime.Today.
            pubDate = new DateTime(pubDate.Year, pubDate.Month, pubDate.Day);
            var webUpload = DrAssessmentDocument.FieldI<bool>("WebUpload");
            // A row goes online only when all three hold: the publish date is reached, WebUpload
            // is set and the status is Accepted. If any one fails, the rows are shown offline.
            if (pubDate <= DateTime.Today && webUpload && DocumentStatus == FisheryAssessmentDocument.AssessmentDocumentStatus.Accepted) showInWeb = true;


            // A placeholder row with a fresh random key is shown only when there are no files and
            // the status is Outstanding. With no files and any other status the preview stays
            // empty.
            if (dtPreviewFiles.Rows.Count == 0 && DocumentStatus == FisheryAssessmentDocument.AssessmentDocumentStatus.Outstanding)
            {
                // Keine Dateien vorhanden, Eintrag ohne Datei anzeigen
                string subject = GetSubject(DrAssessmentDocument.FieldI<string>("Subject"));
                DataRow drPreview = dtPreview.NewRow();
                drPreview.SetFieldI("PK_Document", Guid.NewGuid());
                drPreview.SetFieldI("OnlineFlag", false);
                drPreview.SetFieldI("SubjectName", subject);
                // DateTime.MinValue marks a missing publish date, so the column is left unset
                // instead of showing that value.
                if (pubDate != DateTime.MinValue) drPreview.SetFieldI("PublishDate", pubDate);
                dtPreview.Rows.Add(drPreview);
            }
            else if (dtPreviewFiles.Rows.Count > 0)
            {
                // Dateien zur Vorschau vorhanden
                foreach (DataRow dr in dtPreviewFiles.Rows)
                {
                    Guid pk = dr.FieldI<Guid>("PK_Document");
                    string fileName = dr.FieldI<string>("Filename");
                    string contentType = dr.FieldI<string>("ContentType");
                    var fileSiez = dr.FieldI<decimal>("FileSizeInKb");
                    string subject = GetSubject(DrAssessmentDocument.FieldI<string>("Subject"));

                    // Dokumenteninformationen einfügen
                    DataRow drPreview = dtPreview.NewRow();
                    drPreview.SetFieldI("PK_Document", pk);
                    // Every file row gets the same online flag, because the flag depends only on
                    // the document row and not on the file.
                    drPreview.SetFieldI("OnlineFlag", showInWeb);
                    drPreview.SetFieldI("SubjectName", subject);
                    drPreview.SetFieldI("ContentType", contentType);
                    drPreview.SetFieldI("FileSizeInKb", fileSiez);
                    if (pubDate != DateTime.MinValue) drPreview.SetFieldI("PublishDate", pubDate);
                    dtPreview.Rows.Add(drPreview);
                }
            }

            // Accepting the changes makes the rebuilt rows count as unchanged. The preview is
            // display data only and has no data access object of its own.
            dtPreview.AcceptChanges();

            // Wenn das Web aktualisiert wird
            if (changeType == WebPreviewChangeType.WebUploadFlag || changeType == WebPreviewChangeType.Status)
            {
                // Wenn sich nicht der Wert der Anzeige im Web geändert hat, soll nicht aktualisiert werden
                bool showInWebViewNow = Daten.Tables[TABLE_NAME_WEB_PREVIEW].FieldWithCheck<bool>("OnlineFlag");
                // For flag or status changes the result is true only when the online state
                // actually flipped. For example, if both the old and the new OnlineFlag are false,
                // the method returns false.
                if (showInWebViewOld == showInWebViewNow) result = false;
            }

            return result;
        }

        /// <summary>
        /// Den Betreff ermitteln
        /// </summary>
        /// <param name="subject">Betreff ermitteln</param>
        /// <returns>Returns subject</returns>
        public string GetSubject(string subject)
        {
            DataTable dt = DsMeta.Tables[TABLE_NAME_MetaFileTypeNames];
            bool subjectIsShownForTitle = SubjectIsShownForTitle();
            string fileArtName = "";
            // If the current file type is not in the metadata table, the result is an empty
            // string, whatever subject is passed in.
            if (dt.Rows.Find(FkSystemFileArt) != null)
            {
                DataRow drMeta = dt.Rows.Find(FkSystemFileArt);
                fileArtName = drMeta.FieldI<string>("FileArtNameDenorm");

                string resultSubject = fileArtName;
                // The subject is appended only when the file type's ShowSubject is set and the
                // subject is not empty. For example, the name "Report" and the subject "Q1" give
                // "Report: Q1", and an empty subject gives just "Report".
                if (subjectIsShownForTitle && !string.IsNullOrEmpty(subject)) resultSubject = resultSubject + ": " + subject;
                return resultSubject;
            }
            else return "";
        }

        private bool SubjectIsShownForTitle()
        {
            DataTable dt = DsMeta.Tables[TABLE_NAME_MetaFileTypeNames];
            if (dt.Rows.Find(FkSystemFileArt) != null)
            {
                DataRow drMeta = dt.Rows.Find(FkSystemFileArt);
                // Decides whether the free-text subject joins the displayed title. An unknown file
                // type counts as false.
                bool result = drMeta.FieldI<bool>("ShowSubject");
                return result;
            }
            else return false;
        }

        /// <summary>
        /// Den DataSet mit Daten füllen.
        /// </summary>
        /// <param name="pk">FisheryAssessmentOtherDocument.PK</param>
        public void GetDatenOtherDocuments(Guid pk, DocumentManagerBase.FilemanagerFormKey formkey = DocumentManagerBase.FilemanagerFormKey.OtherDocumentsKey)
        {
  
            // Passing Guid.Empty loads an empty document table with its structure, which
            // NewOtherDocument relies on.
            FillDaten(TABLE_NAME_OTHER_DOCUMENTS, new string[] { pk.ToString() });
            Guid pk_Assessment = Guid.Empty;

            DataTable dtTable = Daten.Tables[TABLE_NAME_OTHER_DOCUMENTS];
            if (dtTable.Rows.Count == 1)
                pk_Assessment = dtTable.FieldWithCheck<Guid>("FK_FisheryAssessment");

            // The assessment phase check runs only when exactly one document row was loaded and it
            // has an assessment key.
            if (pk_Assessment != Guid.Empty)
                this.LoadAssessment(pk_Assessment);


            //Neuer Datensatz
            bool isNewDocument = pk == Guid.Empty;
            // SourceSafer lesen
            GetSourceSaferOtherDocuments(isNewDocument);

            if (pk != Guid.Empty)
            {
                // Vorgabewert des Ausstellungsdatums setzen
                this.DsDaten.Tables[TABLE_NAME_OTHER_DOCUMENTS].Columns["PublishDate"].DefaultValue = DateTime.Now;
            }

            // Daten für die Webvorschau holen!
            GetDatenWebPreview(true, WebPreviewChangeType.None);
        }

        /// <summary>
        /// Lege ein neues Document an.
        /// </summary>
        public void NewOtherDocument()
        {
            // Daten für User abfragen
           
            GetDatenOtherDocuments(Guid.Empty);
            // Loads an empty document set table so that CreateNewDocumentSet can add its row to
            // it.
            GetDatenDocumentSet(Guid.Empty);

            // Daten für die Webvorschau holen!
            GetDatenWebPreview(true, WebPreviewChangeType.None);

            // neue PK
            Guid PK = GuidEx.NewCombGuid();

            DataRow drFiDo = newRow(Daten.Tables[TABLE_NAME_OTHER_DOCUMENTS]);
            drFiDo["PK_FisheryAssessmentOtherDocument"] = PK;
            // Links the new document to the person given to the constructor.
            drFiDo["FK_PersonFishery"] = this.PkPersonFishery;

            drFiDo["PublishDate"] = DateTime.Now;

            // Each new document gets exactly one new document set row, which refers back to it
            // through FK_FisheryAssessmentDocument.
            CreateNewDocumentSet(PK);
        }

        /// <summary>
        /// diese method legt nur ein Dokumentsatz an.
        /// </summary>
        /// <param name="pkFisheryAssessmentDocument">ist der Primary key der FiDo record</param>
        private Guid CreateNewDocumentSet(Guid pkFisheryAssessmentDocument)
        {
            Guid newFieDoSetPk = Guid.Empty;

            DataRow drEs = newRow(Daten.Tables[TABLE_NAME_DOCUMENTSET]);
            drEs["PK_FisheryAssessmentDocumentSet"] = newFieDoSetPk = Guid.NewGuid();
            // The publish date is stored at today's date with midnight as its time. Its return
            // value is the new set's primary key.
            drEs["PublishDate"] = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
            drEs["FK_FisheryAssessmentDocument"] = pkFisheryAssessmentDocument;
            return newFieDoSetPk;
        }

        /// <summary>
        /// SourceSafer anforden
        /// </summary>
        public void GetSourceSaferOtherDocuments(bool isNewDocument = false)
        {
            SourceSafer sS = new SourceSafer();
            // Adds the table of file types that apply to other documents, filtered for the web
            // grid with the NoIsis key.
            this.addDsTable(
                sS.FilterSystemFileArtenForWebGrid(
                    DocumentManagerBase.FilemanagerFormKey.OtherDocumentsKey, 
                    DocumentManagerBase.FilemanagerFormKey.NoIsisKey));


            FillDaten(
                "SourceSaferOtherDocuments",
                (string[])null);

            if (isNewDocument)
            {
                DataTable dt = this.Daten.Tables["SourceSaferOtherDocuments"];
                dt.DefaultView.RowFilter = "Upload=true";
            }
        }

        /// <summary>Methode speichert die neue fieldo record und den Dokumentsatz</summary>
        /// <param name="setApproved">legt fest ob approve dokument gespeichert werden soll oder nicht</param>
        public void UpdateOtherDocument(bool setApproved = true)
        {
            IDataAccessObject daFiDo = getDataAccessObject(TABLE_NAME_OTHER_DOCUMENTS, true);
            IDataAccessObject daDs = getDataAccessObject(TABLE_NAME_DOCUMENTSET, true);

            try
            {
                BeginnTran();
                daFiDo.Update(this.DsDaten.Tables[TABLE_NAME_OTHER_DOCUMENTS]);

                // Selects only the active document set rows, meaning those with a RowStateID of 0
                // or null. Only the first of them is marked approved and set to Check.
                DataRow[] drEs = Daten.Tables[TABLE_NAME_DOCUMENTSET].Select("RowStateID=0 or RowStateID is null");
                // The document set table is written only when approval is requested and an active
                // set row exists. Otherwise only the document row is saved in this transaction.
                if (drEs.Length != 0 & setApproved)
                {
                    drEs[0]["Approved"] = true;
                    drEs[0]["FK_Status"] = (int)FisheryAssessmentDocument.AssessmentDocumentStatus.Check;
                    daDs.Update(this.DsDaten.Tables[TABLE_NAME_DOCUMENTSET]);
                }

                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }

        /// <summary>Methode speichert die Änderungen am Dokument im freigeschalteten Zustand</summary>
        public void UpdateOtherDocumentUnlocked()
        {
            // In the unlocked state only the document table is written, through the SetEdit data
            // access object. The document set, and with it its approval, stays unchanged.
            IDataAccessObject da = getDataAccessObject("FisheryAssessmentOtherDocumentSetEdit", true);

            try
            {
                BeginnTran();
                da.Update(this.DsDaten.Tables[TABLE_NAME_OTHER_DOCUMENTS]);

                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }

        /// <summary>
        /// Den Documentsatz laden
        /// </summary>
        public void GetDatenDocumentSet(Guid pkFisheryAssessmentDocument)
        {
            FillDaten(
                TABLE_NAME_DOCUMENTSET,
                pkFisheryAssessmentDocument);
            Daten.Tables[TABLE_NAME_DOCUMENTSET].DefaultView.RowFilter = "RowStateID IS NULL OR RowStateID = 0";
        }

        /// <summary>
        /// Daten löschen
        /// Dokument, SourceSaferFiles
        /// </summary>
        public void DeleteData()
        {
            IDataAccessObject daDokument = getDataAccessObject(TABLE_NAME_OTHER_DOCUMENTS, true);
            
            // The set key is read before the document rows are marked deleted. It is then used
            // after the commit to find the set's stored files.
            var docSetPk = this.PkFisheryAssessmentDocumentSet;

            // delete records
            try
            {
                BeginnTran();
                DataTable dtDokument = DsDaten.Tables[TABLE_NAME_OTHER_DOCUMENTS];
                // Datensätze zum Löschen markieren
                base.setDel(dtDokument);

                // StG Dokument löschen
                daDokument.Update(this.DsDaten.Tables[TABLE_NAME_OTHER_DOCUMENTS]);

                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }

            // sourcesafer
            try
            {
                SourceSafer sS = new SourceSafer();
                sS.GetDaten(null, null, null, null, null, "webserver",
                    null, null, null, docSetPk.ToString(), null, null, false, null, null, null,
                    null, null, DocumentManagerBase.FilemanagerFormKey.OtherDocumentsKey);
                // Datensätze zum Löschen markieren
                foreach (System.Data.DataRow drSsF in sS.DtSourceSaferFiles.Rows)
                {
                    // Every file the file store returns for the set key is marked deleted. The
                    // single sS.Update call then removes them together.
                    drSsF.Delete();
                }
                sS.Update();
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }

        #endregion //Methoden
    }
}
