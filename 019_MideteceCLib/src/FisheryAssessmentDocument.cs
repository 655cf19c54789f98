/*
 * Loads, edits and saves the version sets of one fishery assessment document, and separately
 * writes a searched set's comment and status back to a document or other-document row.
 * FisheryAssessmentDocument starts from an assessment object whose document table it copies.
 * GetDatenDocumentSet then fills the set table, the harvest rows and the document types, and the
 * properties resolve the selected set and the latest set from those loaded rows. Creating,
 * revising, undoing and removing a set all mark rows in the set table and write it inside a
 * transaction that is rolled back and rethrown on failure. Status changes go through
 * SetDocumentStatus, which copies comments from the latest set onto the document row before saving
 * it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using BusinessLayerBase;
using IDataAccessLayerBase;
using System.Linq;
using Midetec.Core.Data;

namespace Midetec.eCLib
{
    /// <summary>
    /// Works on one document (pkFisheryAssessmentDocument) and its sets; several members index
    /// Daten.Tables by name without a Contains check, so GetDatenDocumentSet or
    /// CreateNewDocumentSet has to have filled the set and type tables first.
    /// </summary>
    public class FisheryAssessmentDocument : eCDataLib
    {
        /// <summary>
        /// Values are FK_Status keys; GetDocumentStatus casts a stored positive int straight to
        /// this enum, so a key not listed still casts but matches no named member.
        /// </summary>
        public enum AssessmentDocumentStatus
        {
            Outstanding = 3080336,
            Uploaded = 3080337,
            Revised = 3080338,
            Accepted = 3080339,
            Declined = 3080340,
            Superseded = 3152046,
            /// <summary>Key not shown in the code (FisheryOtherDocuments sets it on approving a set).</summary>
            Check = 3152047
        }
     
    
        /// <summary>
        /// Table names used as keys into Daten and for FillDaten and getDataAccessObject;
        /// UpdateDocumentSetEdit appends "Edit" to the set table name for its data access object.
        /// </summary>
        public const string TABLE_NAME_DOC_SET_JOURNAL = "FisheryAssessmentDocumentSetJournal";
        public const string TABLE_NAME_DOCUMENT_TYPES = "FisheryAssessmentTypeDocument";
        public const string TABLE_NAME_DOCUMENTSET = "FisheryAssessmentDocumentSet";
        public const string TableNameAdditionalDataHarvest = "FisheryAssessmentAdditionalDataHarvest";

        /// <summary>
        /// Columns of the document-type row read by CheckNecessaryForType, which uses each member
        /// name as the flag column name; RBF, EligibilityDate and AssessmentTree map to FK_
        /// prefixed names only for the visibility check.
        /// </summary>
        public enum TypeDocumentVisibleColumns
        {
            TED,
            AED,
            RBF,
            EligibilityDate,
            ConsultationClose,
            PublishDate,
            SiteVisitLocation,
            SiteVisitStartsOn,
            SiteVisitEndsOn,
            AssessmentTree,
            AutoApprove,
            PublishOnWebsite
        }

        /// <summary>
        /// Static, so metadata loaded by GetMetaDaten is shared by every instance through _DsMeta.
        /// </summary>
        private static DataSet _dsMeta;
        private FisheryAssessment2017 objFisheryAssessment;
        private Guid pkFisheryAssessmentDocument;
        /// <summary>
        /// Selected set key; the property below resets it to Guid.Empty whenever no set row has
        /// this key.
        /// </summary>
        private Guid _pkFisheryAssessmentDocumentSet;

        protected override DataSet _DsMeta
        {
            get
            {
                return _dsMeta;
            }
            set
            {
                _dsMeta = value;
            }
        }

        /// <summary>
        /// Replaces the shared metadata with the lookup tables YesNo, EligibilityDate,
        /// AssessmentTree and FisheryAssessmentStatus.
        /// </summary>
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DsMeta.Tables.Add(GetHilfsDaten("YesNo", StDeletedRow.Show));
            DsMeta.Tables.Add(GetHilfsDaten("EligibilityDate", StDeletedRow.Show));
            DsMeta.Tables.Add(GetHilfsDatenLeer("AssessmentTree", StDeletedRow.Show));
            DsMeta.Tables.Add(GetHilfsDaten("FisheryAssessmentStatus", StDeletedRow.Show));
        }

        public Guid PkFisheryAssessmentDocumentSet
        {
            get
            {
                // With nothing selected, falls back to the set row whose RowStateID is 0; the Find
                // check after it then clears a key with no matching row, so a key left over from
                // an earlier load does not survive a refill.
                if (_pkFisheryAssessmentDocumentSet == Guid.Empty && Daten.Tables[TABLE_NAME_DOCUMENTSET].Rows.Count > 0)
                {
                    _pkFisheryAssessmentDocumentSet = Daten.Tables[TABLE_NAME_DOCUMENTSET].SelectI<Guid>("RowStateID", "0", "PK_FisheryAssessmentDocumentSet");
                }

                if (Daten.Tables[TABLE_NAME_DOCUMENTSET].Rows.Find(_pkFisheryAssessmentDocumentSet) == null)
                    _pkFisheryAssessmentDocumentSet = Guid.Empty;

                return _pkFisheryAssessmentDocumentSet;
            }
            set
            {
                // Keeps only keys that exist in the set table; any other value, including the key
                // of a row not yet loaded, leaves the selection empty. CreateNewDocumentSet
                // reloads the sets before assigning a new key for this reason.
                _pkFisheryAssessmentDocumentSet = value;
                if (Daten.Tables[TABLE_NAME_DOCUMENTSET].Rows.Find(_pkFisheryAssessmentDocumentSet) == null)
                    _pkFisheryAssessmentDocumentSet = Guid.Empty;
            }
        }

        /// <summary>
        /// The latest set is the first row whose RowStateID is null; when no such row exists or its
        /// key is empty, the row with RowStateID 0 is used instead.
        /// </summary>
        public Guid PkFisheryAssessmentDocumentSetLatest
        {
            get
            {
                Guid pk = Guid.Empty;
                DataRow drSetLatest = Daten.Tables[TABLE_NAME_DOCUMENTSET].Select("RowStateID IS NULL").FirstOrDefault();

                if (drSetLatest != null)
                    pk = drSetLatest.FieldI<Guid>("PK_FisheryAssessmentDocumentSet");

                if (pk == Guid.Empty)
                    pk = Daten.Tables[TABLE_NAME_DOCUMENTSET].SelectI<Guid>("RowStateID", "0", "PK_FisheryAssessmentDocumentSet");

                return pk;
            }

        }

        /// <summary>
        /// Looks the row up in the copy made by the constructor, by the key given there; null when
        /// the table is absent or the key is not found.
        /// </summary>
        public DataRow DrAssessmentDocument
        {
            get
            {
                if (Daten.Tables.Contains("FisheryAssessmentDocument"))
                    return Daten.Tables["FisheryAssessmentDocument"].Rows.Find(pkFisheryAssessmentDocument);
                else
                    return null;
            }
        }

        public DataRow DrAssessmentDocumentSet
        {
            get
            {
                if (Daten.Tables.Contains(TABLE_NAME_DOCUMENTSET))
                    return Daten.Tables[TABLE_NAME_DOCUMENTSET].Rows.Find(PkFisheryAssessmentDocumentSet);
                else
                    return null;
            }
        }
        public DataRow DrAssessmentDocumentSetLatest
        {
            get
            {
                if (Daten.Tables.Contains(TABLE_NAME_DOCUMENTSET))
                    return Daten.Tables[TABLE_NAME_DOCUMENTSET].Rows.Find(PkFisheryAssessmentDocumentSetLatest);
                else
                    return null;
            }
        }

        /// <summary>
        /// Version and Approved read the selected set, giving 0 and false when no set is selected.
        /// </summary>
        public int Version
        {
            get { return DrAssessmentDocumentSet != null ? DrAssessmentDocumentSet.FieldI<int>("Version") : 0; }
        }

        public bool Approved
        {
            get { return DrAssessmentDocumentSet != null ? DrAssessmentDocumentSet.FieldI<bool>("Approved") : false; }
        }

        /// <summary>
        /// The name matches the key and VersionStr columns that GetDatenDocumentSet passes to
        /// buildFlaggedMetadataFromSearchResultTable; null when no such table is present.
        /// </summary>
        public DataTable DtVersionSelection
        {
            get { return Daten.Tables.Contains("flag-PK_FisheryAssessmentDocumentSet-VersionStr") ? Daten.Tables["flag-PK_FisheryAssessmentDocumentSet-VersionStr"] : null; }
        }

        /// <summary>
        /// Lets IsEditable return true for any selected set, regardless of latest or approval
        /// state.
        /// </summary>
        public bool Unlocked { get; set; }

        public bool IsEditable
        {
            get
            {
                if (DrAssessmentDocumentSet != null)
                {
                    AssessmentDocumentStatus status = GetDocumentStatus(true);
                    // Editable when the selected set is the latest and either not approved, or
                    // approved with set status still Uploaded or Outstanding, or its status is
                    // Superseded. Example: latest set, Approved true, status Accepted gives false
                    // unless Unlocked; the same set with status Uploaded gives true. With no
                    // selected set the result is false even when Unlocked.
                    if (PkFisheryAssessmentDocumentSet == PkFisheryAssessmentDocumentSetLatest &&
                        (!(Approved && status != AssessmentDocumentStatus.Uploaded && status != AssessmentDocumentStatus.Outstanding) || status == AssessmentDocumentStatus.Superseded))
                        return true;
                    else if (Unlocked) return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Copies the assessment's document table and keys the copy on its first column so
        /// DrAssessmentDocument can use Rows.Find; changes made here stay in the copy until saved.
        /// </summary>
        public FisheryAssessmentDocument(FisheryAssessment2017 objAssessment, Guid pkAssessmentDocument)
        {
            objFisheryAssessment = objAssessment;
            pkFisheryAssessmentDocument = pkAssessmentDocument;

            DataTable TableDocs = objAssessment.DtAssessmentDocuments.Copy();
            TableDocs.PrimaryKey = new DataColumn[] { TableDocs.Columns[0] };
            addDsTable(TableDocs);
        }

        /// <summary>
        /// Reads FK_Status from the selected set row when documentSetStatus is true, otherwise from
        /// the document row; the chosen row has to exist. A value of 0 or below maps to
        /// Outstanding, any positive value is cast to the enum.
        /// </summary>
        public AssessmentDocumentStatus GetDocumentStatus(bool documentSetStatus = false)
        {
            int fkStatus = 0;
            if (documentSetStatus)
                fkStatus = DrAssessmentDocumentSet.FieldI<int>("FK_Status");
            else
                fkStatus = DrAssessmentDocument.FieldI<int>("FK_Status");

            // default Outstanding
            AssessmentDocumentStatus status = AssessmentDocumentStatus.Outstanding;
            if (fkStatus > 0)
                status = (AssessmentDocumentStatus)fkStatus;

            return status;
        }

        public int GetFileType()
        {
            // A missing file type falls back to the PreviousMidetec form key.
            int filetype = DrAssessmentDocument.FieldI<int>("FK_FileType", (int)DocumentManagerBase.FilemanagerFormKey.PreviousMidetec);
            return filetype;
        }

        /// <summary>
        /// Loads the sets for the given document key, then the harvest rows of the selected set
        /// (the getter picks the RowStateID 0 row when nothing is selected) and the document types,
        /// then builds the version list behind DtVersionSelection. The parameter shadows the field
        /// of the same name.
        /// </summary>
        public void GetDatenDocumentSet(Guid pkFisheryAssessmentDocument)
        {
            FillDaten(TABLE_NAME_DOCUMENTSET, pkFisheryAssessmentDocument, BusinessBaseObject.SearchMethod.AND);

            GetDatenAdditionalDataHarvest(PkFisheryAssessmentDocumentSet);

            buildFlaggedMetadataFromSearchResultTable(DsDaten.Tables[TABLE_NAME_DOCUMENTSET], "PK_FisheryAssessmentDocumentSet", "VersionStr");
        }

        /// <summary>
        /// Loads the harvest rows of one set and makes new rows default to that set's key. Also
        /// reloads the document types for the assessment's type, which CheckNecessaryForType and
        /// IsDocumentTypeMandatory look up.
        /// </summary>
        public void GetDatenAdditionalDataHarvest(Guid fkFisheryAssessmentDocumentSet)
        {
            FillDaten(TableNameAdditionalDataHarvest, fkFisheryAssessmentDocumentSet, BusinessBaseObject.SearchMethod.AND);
            Daten.Tables[TableNameAdditionalDataHarvest].Columns["FK_FisheryAssessmentDocumentSet"].DefaultValue = fkFisheryAssessmentDocumentSet;
            RegisterAutoSetPK(Daten.Tables[TableNameAdditionalDataHarvest]);

            FillDaten(TABLE_NAME_DOCUMENT_TYPES, objFisheryAssessment.FkFisheryAssessmentType, BusinessBaseObject.SearchMethod.AND);
        }

        /// <summary>
        /// Loads the journal for the document and keeps two views: a copy named
        /// FisheryAssessmentDocumentSetJournalOverview filtered to Current = 1, replacing any
        /// earlier copy so the name can be added again, and the journal itself filtered to the
        /// selected set. With no set selected, the filter compares against Guid.Empty as a string.
        /// </summary>
        public void GetDatenDocumentSetJournal(Guid pkFisheryAssessmentDocument)
        {
            FillDaten(TABLE_NAME_DOC_SET_JOURNAL, pkFisheryAssessmentDocument, BusinessBaseObject.SearchMethod.AND);

            DataTable clone = Daten.Tables[TABLE_NAME_DOC_SET_JOURNAL].Copy();
            clone.TableName = "FisheryAssessmentDocumentSetJournalOverview";
            if (Daten.Tables.Contains("FisheryAssessmentDocumentSetJournalOverview"))
                Daten.Tables.Remove("FisheryAssessmentDocumentSetJournalOverview");

            Daten.Tables.Add(clone);
            clone.DefaultView.RowFilter = "Current = 1";

            Daten.Tables[TABLE_NAME_DOC_SET_JOURNAL].DefaultView.RowFilter = string.Format("FK_FisheryAssessmentDocumentSet='{0}'", PkFisheryAssessmentDocumentSet.ToString());
        }

        /// <summary>
        /// Revising marks the current set row with Copy = 1 and today's date, saves it, and reads
        /// the new copy's key from PK_FisheryAssessmentDocumentSetCopy. It then reloads the sets,
        /// selects and filters that copy, reloads journal and documents, and for other documents
        /// copies the old set's files to the new one. Otherwise a new set row is added, saved
        /// unless isOtherDocument, and selected. Returns the new set key.
        /// </summary>
        public Guid CreateNewDocumentSet(bool reviseDocuments, bool isOtherDocument = false)
        {
            Guid pk = Guid.Empty;
            if (reviseDocuments)
            {
                // Takes the first row with RowStateID 0 or null; an empty match throws on the [0]
                // index.
                DataRow DocSet = Daten.Tables[TABLE_NAME_DOCUMENTSET].Select("RowStateID = 0 or RowStateID is null")[0];
                DocSet["Copy"] = 1;
                DocSet["PublishDate"] = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
                UpdateDocumentSet();

                Guid pkDocSetOld = DocSet.FieldI<Guid>("PK_FisheryAssessmentDocumentSet");
                pk = DocSet.FieldI<Guid>("PK_FisheryAssessmentDocumentSetCopy");
                // The reload has to come before the assignment below, because the setter discards
                // keys not present in the set table.
                GetDatenDocumentSet(pkFisheryAssessmentDocument);
                PkFisheryAssessmentDocumentSet = pk;
                GetDatenAdditionalDataHarvest(pk);
                SetFilter(pk);

                // Sets WebUpload on whatever row DrAssessmentDocumentSetLatest resolves to; this
                // branch does not save afterwards, so the flag stays in memory until a later save.
                if (CheckNecessaryForType(TypeDocumentVisibleColumns.PublishOnWebsite, false))
                {
                    DrAssessmentDocumentSetLatest.SetFieldI("WebUpload", true);
                }

                GetDatenDocumentSetJournal(pkFisheryAssessmentDocument);

                objFisheryAssessment.GetDatenDocuments();

                // Refreshes this object's document copy the same way the constructor does, so
                // DrAssessmentDocument sees the reloaded row.
                DataTable TableDocs = objFisheryAssessment.DtAssessmentDocuments.Copy();
                TableDocs.PrimaryKey = new DataColumn[] { TableDocs.Columns[0] };
                addDsTable(TableDocs);

                if (isOtherDocument)
                {
                    //Copy Documents...
                    SourceSafer group = new SourceSafer();
                    group.GetDaten(null, null, null, null, null, null, null, null, null, pkDocSetOld.ToString(),
                        formKey: DocumentManagerBase.FilemanagerFormKey.FisheryAssessmentDocumentSet);
                    group.CopyDocuments(pkDocSetOld, pk);
                }
            }
            else
            {
                DataRow DocSet = newRow(Daten.Tables[TABLE_NAME_DOCUMENTSET]);
                // Other documents get a fresh Guid and are not saved here; otherwise the row
                // starts with Guid.Empty and pk becomes the key UpdateDocumentSet reads from the
                // added row after saving.
                DocSet["PK_FisheryAssessmentDocumentSet"] = pk = isOtherDocument ? Guid.NewGuid() : pk;
                DocSet["PublishDate"] = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
                if (isOtherDocument)
                    DocSet["FK_FisheryAssessmentDocument"] = pkFisheryAssessmentDocument;
                else
                {
                    DataRow drAssessmentDocument = objFisheryAssessment.DtAssessmentDocuments.Rows.Find(pkFisheryAssessmentDocument);
                    DocSet["FK_FisheryAssessmentDocument"] = drAssessmentDocument["PK_FisheryAssessmentDocument"];
                    // These keys come from the assessment's own document table, not from this
                    // object's copy.
                    foreach (var item in new string[] { 
                        "FK_FisheryAssessmentStage",
                        "FK_FisheryAssessmentTypeDocument",
                        "FK_FisheryAssessmentTypeStage",
                        "FK_FisheryAssessment" })
                    {
                        DocSet[item] = drAssessmentDocument[item];
                    }

                    if (CheckNecessaryForType(TypeDocumentVisibleColumns.PublishOnWebsite, false))
                    {
                        DocSet.SetFieldI("WebUpload", true);
                    }

                    pk = UpdateDocumentSet();
                    GetDatenAdditionalDataHarvest(pk);
                }
                // For other documents the unsaved new row is already in the set table, so the
                // setter keeps the new key.
                PkFisheryAssessmentDocumentSet = pk;
            }

            buildFlaggedMetadataFromSearchResultTable(DsDaten.Tables[TABLE_NAME_DOCUMENTSET], "PK_FisheryAssessmentDocumentSet", "VersionStr");

            // Assigned again after the version list is rebuilt; the setter still checks the key
            // against the set table.
            PkFisheryAssessmentDocumentSet = pk;

            return pk;
        }

        /// <summary>
        /// Same transaction as UpdateDocumentSet, but the set table goes through the data access
        /// object named with the Edit suffix and no key is returned.
        /// </summary>
        public void UpdateDocumentSetEdit()
        {
            IDataAccessObject ASDs = getDataAccessObject(string.Format("{0}Edit", FisheryAssessmentDocument.TABLE_NAME_DOCUMENTSET), true);
            IDataAccessObject ADADH = getDataAccessObject(FisheryAssessmentDocument.TableNameAdditionalDataHarvest, true);

            try
            {
                BeginnTran();
                ASDs.Update(DsDaten.Tables[TABLE_NAME_DOCUMENTSET]);
                ADADH.Update(DsDaten.Tables[TableNameAdditionalDataHarvest]);
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }

        public Guid UpdateDocumentSet()
        {
            IDataAccessObject ASDs = getDataAccessObject(FisheryAssessmentDocument.TABLE_NAME_DOCUMENTSET, true);
            IDataAccessObject ADADH = getDataAccessObject(FisheryAssessmentDocument.TableNameAdditionalDataHarvest, true);
            // Captured before the save, while the new row's state is still Added.
            DataRow drAdded = DsDaten.Tables[TABLE_NAME_DOCUMENTSET].Select(null, null, DataViewRowState.Added).FirstOrDefault();
            try
            {
                BeginnTran();
                ASDs.Update(DsDaten.Tables[TABLE_NAME_DOCUMENTSET]);
                ADADH.Update(DsDaten.Tables[TableNameAdditionalDataHarvest]);

                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }

            // Returns the key of the row that was added before the save, or of the first row in
            // the table when no row was added.
            return (drAdded ?? DsDaten.Tables[TABLE_NAME_DOCUMENTSET].Rows[0]).FieldI<Guid>("PK_FisheryAssessmentDocumentSet");
        }

        /// <summary>
        /// Writes only the set table, so the flags set by removeSelectedVersion and
        /// CheckRemoveUndoReviseDocumentSet reach the database; the harvest and document tables are
        /// not saved here.
        /// </summary>
        public void RemoveDocumentSet()
        {
            IDataAccessObject ASDs = getDataAccessObject(FisheryAssessmentDocument.TABLE_NAME_DOCUMENTSET);

            try
            {
                BeginnTran();
                ASDs.Update(DsDaten.Tables[TABLE_NAME_DOCUMENTSET]);
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }

        /// <summary>
        /// An empty key leaves the current filter as it is.
        /// </summary>
        public void SetFilter(Guid pkFisheryAssessmentDocumentSet)
        {
            if (pkFisheryAssessmentDocumentSet == Guid.Empty)
                return;

            Daten.Tables[TABLE_NAME_DOCUMENTSET].DefaultView.RowFilter = string.Format("PK_FisheryAssessmentDocumentSet = '{0}'", pkFisheryAssessmentDocumentSet);
        }

        /// <summary>
        /// Returns false without saving when the document already has this status. Otherwise it
        /// sets the status and, when a latest set exists, copies its MSCComment, CBComment and
        /// WebUpload onto the document row, plus PublishDate if the type needs it. It then saves
        /// the whole document table and returns true.
        /// </summary>
        public bool SetDocumentStatus(AssessmentDocumentStatus status)
        {
            AssessmentDocumentStatus oldStatus = GetDocumentStatus(false);
            if (oldStatus == status)
                return false; // no change

            DrAssessmentDocument.SetFieldI("FK_Status", (int)status);

            if (DrAssessmentDocumentSetLatest != null)
            {
                DrAssessmentDocument.SetFieldI("MSCComment", DrAssessmentDocumentSetLatest.FieldI<string>("MSCComment"), true);
                DrAssessmentDocument.SetFieldI("CBComment", DrAssessmentDocumentSetLatest.FieldI<string>("CBComment"), true);
                DrAssessmentDocument.SetFieldI("WebUpload", DrAssessmentDocumentSetLatest.FieldI<bool>("WebUpload"), true);
                if (CheckNecessaryForType(TypeDocumentVisibleColumns.PublishDate, false))
                    DrAssessmentDocument["PublishDate"] = DrAssessmentDocumentSetLatest["PublishDate"];
            }

            IDataAccessObject Doc = getDataAccessObject("FisheryAssessmentDocument", true);
            try
            {
                BeginnTran();
                Doc.Update(DrAssessmentDocument.Table);
                CommitTran();
                return true;
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }


        /// <summary>
        /// Removes the selected version only when the stored FK_Status is exactly 0;
        /// GetDocumentStatus reports 0 as Outstanding, but a stored Outstanding key does not
        /// trigger removal.
        /// </summary>
        public void CheckDeleteNewDocSet()
        {
            if (DrAssessmentDocument == null)
                return;

            bool isOutstanding = DrAssessmentDocument.FieldI<int>("FK_Status") == 0;

            if (!isOutstanding)
                return;

            removeSelectedVersion();
        }

        /// <summary>
        /// Flags the latest set with UndoAfterRevise and saves only when its CanUndoAfterRevise is
        /// true; a latest set row has to exist.
        /// </summary>
        public void CheckRemoveUndoReviseDocumentSet()
        {
            bool isCurrent = DrAssessmentDocumentSetLatest.FieldI<bool>("CanUndoAfterRevise");
            if (!isCurrent)
                return;
            else
            {
                DrAssessmentDocumentSetLatest.SetFieldI("UndoAfterRevise", true);
            }
            RemoveDocumentSet();
        }

        /// <summary>
        /// Uses the raw selected-key field rather than the property, so there is no fallback to the
        /// RowStateID 0 row; the selected row has to exist.
        /// </summary>
        public void removeSelectedVersion()
        {
            if (Daten.Tables[TABLE_NAME_DOCUMENTSET].Rows.Count == 0)
                return;

            DataRow drSelected = Daten.Tables[TABLE_NAME_DOCUMENTSET].Rows.Find(_pkFisheryAssessmentDocumentSet);
            int idxSelected = Daten.Tables[TABLE_NAME_DOCUMENTSET].Rows.Count - 1;
            int versionSelected = drSelected.FieldI<int>("Version");

            // idxSelected is the last index, so this holds only when the set table has exactly one
            // row with the selected version. Removing that only version resets the document to
            // Outstanding and clears its last action date and comments, but RemoveDocumentSet does
            // not write these document-row changes.
            if (idxSelected == 0 && versionSelected == Daten.Tables[TABLE_NAME_DOCUMENTSET].Rows[idxSelected].FieldI<int>("Version"))
            {
                DrAssessmentDocument.SetFieldI("FK_Status", FisheryAssessmentDocument.AssessmentDocumentStatus.Outstanding);
                DrAssessmentDocument["LastFamActionDate"] = DrAssessmentDocument["MSCComment"] = DrAssessmentDocument["CBComment"] = DBNull.Value;
            }

            drSelected["UndoAfterRevise"] = true;
            drSelected["RemoveVersion"] = true;
            RemoveDocumentSet();
        }

        /// <summary>
        /// True when the document's type row has the flag for colType and, with checkRights, the
        /// matching FisheryAssessmentDocument column is visible; AutoApprove skips the rights
        /// check. The flag is always read under the enum name. Example: PublishDate with
        /// checkRights false returns the type row's PublishDate flag. The types have to be loaded
        /// and the type row found.
        /// </summary>
        public bool CheckNecessaryForType(TypeDocumentVisibleColumns colType, bool checkRights = true)
        {
            Guid pkFisheryAssessmentTypeDocument = DrAssessmentDocument.FieldI<Guid>("FK_FisheryAssessmentTypeDocument");

            DataTable dt = Daten.Tables[TABLE_NAME_DOCUMENT_TYPES];
            DataRow drType = dt.Rows.Find(pkFisheryAssessmentTypeDocument);

            string colName = colType.ToString();
            if (colType == TypeDocumentVisibleColumns.RBF)
                colName = "FK_RBF";
            else if (colType == TypeDocumentVisibleColumns.EligibilityDate)
                colName = "FK_EligibilityDate";
            else if (colType == TypeDocumentVisibleColumns.AssessmentTree)
                colName = "FK_AssessmentTree";

            bool isNecessaryForType = drType.FieldI<bool>(colType.ToString());

            string tableName = "FisheryAssessmentDocument";
            bool isVisible = AttributIsVisible(tableName, colName);

            if (!checkRights || colType == TypeDocumentVisibleColumns.AutoApprove)
                isVisible = true;

            return isNecessaryForType && isVisible;
        }

        /// <summary>
        /// False with no document row; otherwise the type row's Mandatory flag, which needs the
        /// types loaded by GetDatenAdditionalDataHarvest.
        /// </summary>
        public bool IsDocumentTypeMandatory()
        {
            if (DrAssessmentDocument == null)
                return false;
            //mandatory

            Guid pkFisheryAssessmentTypeDocument = DrAssessmentDocument.FieldI<Guid>("FK_FisheryAssessmentTypeDocument");

            DataTable dt = Daten.Tables[TABLE_NAME_DOCUMENT_TYPES];
            DataRow drType = dt.Rows.Find(pkFisheryAssessmentTypeDocument);
            bool needtoKnow = drType.FieldI<bool>("Mandatory");
            return needtoKnow;
        }
    }

    /// <summary>
    /// Writes MSCComment and FK_Status from a set search row back to an assessment document or
    /// other-document row, chosen at construction; GetDaten has to run first, and only its first
    /// row is used.
    /// </summary>
    public class FisheryAssessmentDocumentFAMComment : eCDataLib
    {
        public const string TABLE_DocumentSetSearch = "FisheryAssessmentDocumentSetSearchComment";
        public const string TABLE_OtherDocument = "FisheryAssessmentOtherDocument";
        public const string TABLE_AssessmentDocument = "FisheryAssessmentDocument";

        public enum DocumentType
        {
            Document,
            OtherDocument
        }

        Guid _fk_FisheryAssessmentDocument;
        private DocumentType documentType;

        public FisheryAssessmentDocumentFAMComment(DocumentType type)
        {
            documentType = type;
        }

        public void GetDaten(Guid fk_FisheryAssessmentDocument)
        {
            _fk_FisheryAssessmentDocument = fk_FisheryAssessmentDocument;
            FillDaten(TABLE_DocumentSetSearch, fk_FisheryAssessmentDocument, BusinessBaseObject.SearchMethod.AND);
        }

        /// <summary>
        /// Any value other than Document takes the other-document update.
        /// </summary>
        public void Update()
        {
            switch (documentType)
            {
                case DocumentType.Document:
                    UpdateAssessmentDocument();
                    break;
                case DocumentType.OtherDocument:
                    UpdateOtherDocument();
                    break;
                default:
                    UpdateOtherDocument();
                    break;

            }
        }

        /// <summary>
        /// Loads the documents for the search row's assessment and type stage and copies MSCComment
        /// and FK_Status onto the one matching its FK_FisheryAssessmentDocument; when none matches,
        /// the table is still saved as loaded.
        /// </summary>
        private void UpdateAssessmentDocument()
        {
            DataTable dt = DsDaten.Tables[TABLE_DocumentSetSearch];

            //Find Document Row
            FillDaten(TABLE_AssessmentDocument, new string[] { dt.Rows[0]["FK_FisheryAssessment"].ToString(), dt.Rows[0]["FK_FisheryAssessmentTypeStage"].ToString() }, BusinessBaseObject.SearchMethod.AND);
            IDataAccessObject TableUpdate = getDataAccessObject(TABLE_AssessmentDocument, true);

            DataRow drDoc = DsDaten.Tables[TABLE_AssessmentDocument].Rows.Find(dt.Rows[0]["FK_FisheryAssessmentDocument"]);
            if (drDoc != null)
            {
                drDoc["MSCComment"] = dt.Rows[0]["MSCComment"];
                drDoc["FK_Status"] = dt.Rows[0]["FK_Status"];
            }

            BeginnTran();
            try
            {
                TableUpdate.Update(DsDaten.Tables[TABLE_AssessmentDocument]);
                CommitTran();
            }
            catch (Exception e)
            {
                RollBackTran();
                throw e;
            }
        }

        /// <summary>
        /// Same steps as UpdateAssessmentDocument, but the other-document rows are loaded by the
        /// key given to GetDaten instead of by assessment and stage.
        /// </summary>
        private void UpdateOtherDocument()
        {
            DataTable dt = DsDaten.Tables[TABLE_DocumentSetSearch];

            //Find Document Row
            FillDaten(TABLE_OtherDocument, new string[] { _fk_FisheryAssessmentDocument.ToString() }, BusinessBaseObject.SearchMethod.AND);
            IDataAccessObject TableUpdate = getDataAccessObject(TABLE_OtherDocument, true);

            DataRow drDoc = DsDaten.Tables[TABLE_OtherDocument].Rows.Find(dt.Rows[0]["FK_FisheryAssessmentDocument"]);
            if (drDoc != null)
            {
                drDoc["MSCComment"] = dt.Rows[0]["MSCComment"];
                drDoc["FK_Status"] = dt.Rows[0]["FK_Status"];
            }

            BeginnTran();
            try
            {
                TableUpdate.Update(DsDaten.Tables[TABLE_OtherDocument]);
                CommitTran();
            }
            catch (Exception e)
            {
                RollBackTran();
                throw e;
            }
        }
    }
}
