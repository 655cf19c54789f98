/*
 * Loads, filters and saves file-manager documents. The document lists come from a procedure
 * adapter into the SourceSaferFiles table of DsDaten, together with history, test-status history,
 * document groups and check-out data, and Update writes groups, files and history back in one
 * transaction. GetMetaDaten builds lookup tables (file categories, forms and their allowed
 * categories, content types, web status) into a static DataSet that all instances share. The
 * filter methods derive per-form category visibility from those tables. The GetDaten overloads all
 * go through GetDatenProzedurAdapter, which turns placeholder values into null, and then through
 * the private GetDaten(DataTable, string), which merges the result and reloads the dependent
 * tables.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using DocumentManagerBase;
using IDataAccessLayerBase;
using Midetec.Core;
using Midetec.Core.Data;
using ValnoVio.DocumentManager;
using ValnoVio.DocumentManagerBase;
using ValnoVio.eCInterfaces;
using Midetec.eCLib.ProzedurAdapter;

namespace Midetec.eCLib
{
    /// <summary>
    /// Keeps load options (clearing, origin tracking, own-document filter) and link targets for
    /// Update as instance state, so set them before calling GetDaten or Update.
    /// </summary>
    public class SourceSafer : eCDataLib, IDataLib
    {
        private const string LocalDSFilename = "LocalSourceSaferData.xml";
        /// <summary>
        /// Static backing field, so every instance shares one meta DataSet, and GetMetaDaten
        /// replaces it for all of them.
        /// </summary>
        private static DataSet _dsMeta;
        /// <summary>
        /// Name of the empty, schema-only table that GetDocumentsAddedCurrentSession merges into
        /// DsDaten.
        /// </summary>
        public const string Table_DocumentsAddedCurrentSession = "DocumentsAddedCurrentSession";
        /// <summary>
        /// Every document load renames its result to this name, so DataSet.Merge always lands in
        /// one table regardless of which procedure produced the rows.
        /// </summary>
        public const string SOURCESAFERFILES = "SourceSaferFiles";
        /// <summary>
        /// Stream column added by addWebUploadCols; getUploadColStream reads it together with
        /// POSTEDFILENAME.
        /// </summary>
        public const string POSTEDFILE = "PostedFile";
        public const string POSTEDFILENAME = "PostedFileName";
        /// <summary>
        /// Column added by addWebUploadCols whose default, CopyFileImageUrl, fills every row,
        /// existing rows included.
        /// </summary>
        public const string CopyFileCol = "Copy";
        public const string CopyFileImageUrl = "images/icon/copy.png";

        /// <summary>
        /// Set in the constructor from the Organisation table; stays false when that table is
        /// missing or has no rows.
        /// </summary>
        private bool _onLine = false;

        /// <summary>
        /// Overwritten in the constructor by the document manager probe, or set to false when the
        /// user is not online.
        /// </summary>
        private bool _isAlive = true;

        /// <summary>
        /// Single link target for Update; Update copies it into Fk_objektKopien when that array is
        /// null.
        /// </summary>
        private string _fk_objekt = null;
        /// <summary>
        /// Read only through FK_User, which Update hands to the SourceSafer access object when that
        /// object has no usable PK_User.
        /// </summary>
        private string fk_user = null;

        /// <summary>
        /// When true, Update turns every file row with Link = -1 into DocumentGruppe link rows for
        /// each target object.
        /// </summary>
        private bool _addLink = false;

        /// <summary>
        /// Defaults to true. When true, each load empties SourceSaferFiles and DocumentGruppe first
        /// and restarts the origin map; when false, results of several loads accumulate.
        /// </summary>
        private bool _clearDataOnGetDaten = true;

        /// <summary>
        /// Maps a document key to the object key it was loaded for; it is filled by
        /// MergeDocumentOrigins and read by HasOrigin.
        /// </summary>
        private Dictionary<Guid, Guid> _Origins;

        private bool _loadOrigin = false;

        /// <summary>
        /// Parsed in the constructor from the setting ShowOnlyClientRelatedWebCategories;
        /// bool.TryParse leaves it false when the setting is missing or not a boolean.
        /// </summary>
        private bool filterFlagOwnDocuments;

        /// <summary>
        /// Values rise with the rights granted. PrepareKoWebColumns defaults the AccessMode column
        /// to 3 (owner) and derives DownLoad from AccessMode &gt; 0, so every mode except deny
        /// allows download.
        /// </summary>
        public enum AccessMode
        {
            deny = 0,

            read = 1,

            write = 2,

            owner = 3
        }

        /// <summary>
        /// Set to false before GetDaten to append a further load to the rows already in DsDaten
        /// instead of replacing them.
        /// </summary>
        public bool ClearDataOnGetDaten
        {
            get { return _clearDataOnGetDaten; }
            set { _clearDataOnGetDaten = value; }
        }

        /// <summary>
        /// Changing this after construction affects later calls to DoFilterFlagOwnDocuments,
        /// FilterSystemFileArtenForWeb and FilterSystemFileArtenForWebGrid, and the column default
        /// created in a later GetMetaDaten.
        /// </summary>
        public bool FilterFlagOwnDocuments
        {
            get { return filterFlagOwnDocuments; }
            set { filterFlagOwnDocuments = value; }
        }

        /// <summary>
        /// Routes the base class meta DataSet to the static field, which makes the meta tables
        /// common to all instances.
        /// </summary>
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        /// <summary>
        /// Created once per instance. RemoveDocument, Copy and the constructor's IsAlive probe use
        /// it, while CopyDocuments creates its own instance per row.
        /// </summary>
        private ValnoVio.DocumentManager.DocumentManager documentManager;

        public SourceSafer()
        {
            // Stays false here, so only User.IsOnline decides whether the availability probe runs.
            bool ignoreDatabaseMode = false;

            // Reads the Organisation table that GetMetaDaten fills from OrganisationVersion;
            // OnLine is true unless the first row's Version text is exactly "Offline".
            DataTable dtOrgversion = DsMetaDaten.Tables["Organisation"];
            if (dtOrgversion != null && dtOrgversion.Rows.Count > 0)
            {
                if (dtOrgversion.Rows[0]["Version"].ToString() == "Offline")
                    OnLine = false;
                else
                    OnLine = true;
            }
            documentManager = new ValnoVio.DocumentManager.DocumentManager();
            // Asks the document manager whether its store is reachable for the user's database
            // mode; when the user is offline the instance is marked not alive without probing.
            if (eCLib.User.IsOnline && !ignoreDatabaseMode)
                _isAlive = documentManager.IsAlive(eCLib.User.DatabaseMode);
            else
                _isAlive = false;
            // The parsed flag is later used as the inverted default of the FilterFlagOwnDocuments
            // column in GetMetaDaten, so call order matters: constructor first, then meta load.
            bool.TryParse(LoadEinstellung("ShowOnlyClientRelatedWebCategories"), out filterFlagOwnDocuments);
        }

        public bool OnLine
        {
            get { return _onLine; }
            set { _onLine = value; }
        }

        public bool LoadOrigin
        {
            get { return _loadOrigin; }
            set { _loadOrigin = value; }
        }
        
        public string Fk_objekt
        {
            get { return _fk_objekt; }
            set { _fk_objekt = value; }
        }

        /// <summary>
        /// Object keys as Guid text. Update parses each one with new Guid, so every entry must be
        /// valid Guid text or Update throws before the transaction starts.
        /// </summary>
        public string[] Fk_objektKopien { get; set; }

        public string FK_User
        {
            get { return fk_user; }
        }

        public bool AddLink
        {
            get { return _addLink; }
            set { _addLink = value; }
        }

        public bool IsAlive
        {
            get { return _isAlive; }
            set { _isAlive = value; }
        }

        /// <summary>
        /// Copies each document already loaded for fkObjektOld to fkObjektNew; only rows present in
        /// the loaded SourceSaferFiles table are considered, and nothing is reloaded afterwards.
        /// </summary>
        public void CopyDocuments(Guid fkObjektOld, Guid fkObjektNew)
        {
            var dt = Daten.Tables[SOURCESAFERFILES];
            // The Guid is formatted into a DataTable filter expression; rows of other objects in
            // the table are skipped.
            var dataRows = dt.Select($@"FK_Objekt='{fkObjektOld}'");
            foreach (DataRow row in dataRows)
            {
                // Each copy gets a fresh document key, so running this twice creates two separate
                // copies of every document.
                var newDocumentGuid = Guid.NewGuid();
                var pkDocument = (Guid)row[@"PK_Document"];
                var params1 = new CopyItem(newDocumentGuid) 
                    {
                        CopyObjects = {fkObjektNew}
                    };
                var systemfileart = row[@"SystemFileArt"];
                // The category is only carried over when the row has a value; otherwise CopyItem
                // keeps its own default.
                if (systemfileart != null && !DBNull.Value.Equals(systemfileart))
                    params1.CopySystemfileart = (int)systemfileart;
                // FieldI returns -1 when FK_FileManagerForm is empty, so the copy is made without
                // a form key in that case.
                params1.CopyFilemanagerFormKey = row.FieldI("FK_FileManagerForm", -1);
                // Each row uses a new DocumentManager and passes null for both person arguments,
                // unlike Copy, which takes them from the caller.
                new ValnoVio.DocumentManager.DocumentManager().Transfer(ValnoVio.DocumentManagerBase.TransferArt.CopyDocumentToObjects, pkDocument, params1, null, null); 
            }
        }

        /// <summary>
        /// Uses the DeleteDocumentFromObject transfer for the given document key; DsDaten is not
        /// touched, so reload or refresh to see the result.
        /// </summary>
        public void RemoveDocument(Guid pk_Document)
        {
            documentManager.Transfer(ValnoVio.DocumentManagerBase.TransferArt.DeleteDocumentFromObject, pk_Document);
        }

        /// <summary>
        /// Queries the check-out state for the document on this computer and returns the Auschecken
        /// flag of the first row; an empty result makes Rows[0] throw.
        /// </summary>
        public bool SoureSaferCheckFileToCheckOut(string PK_Document)
        {
            DataSet ds = new DataSet();

            IDataAccessLayerBase.IDataAccessObject ida = getDataAccessObject("SoureSaferCheckFileToCheckOut", true);
            string[] param = new string[] { PK_Document, eCLib.User.ComputerInfo.ComputerName };
            ds.Tables.Add(ida.GetDaten(param));

            if (Convert.ToBoolean(ds.Tables[0].Rows[0]["Auschecken"]))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Gibt die History der Datei zurück
        /// </summary>
        public DataTable DtDocumentHistory(string pk_Document, string fileName, string fk_SystemFileArt,
                                           string datVon, string datBis, string computerName, string kategorien,
                                           string contentType, string fileSize, string fk_objekt,
                                           string fk_PersonFilter, string init, bool loadLocal)
        {
            // Passes the first twelve filters positionally to the history search; loadLocal is not
            // part of the parameter array.
            IDataAccessLayerBase.IDataAccessObject ida = getDataAccessObject("SourceSaferHistory");
            string[] param = new string[]{pk_Document, fileName, fk_SystemFileArt, 
                                         datVon, datBis, computerName, kategorien, 
                                         contentType, fileSize, fk_objekt, fk_PersonFilter, init};
            DataTable dt = ida.GetDatenSuche(param);
            // Renaming to SOURCESAFERFILES means a caller merging this table into a DataSet writes
            // into the main document table, not into a history table.
            dt.TableName = SOURCESAFERFILES;
            return dt;
        }

        /// <summary>
        /// Clearing before Merge matters because Merge only adds or updates rows by key, so history
        /// of a previously shown document would otherwise remain.
        /// </summary>
        public void GetDatenHistory(string fk_Document)
        {
            IDataAccessLayerBase.IDataAccessObject ida = getDataAccessObject("SourceSaferHistory");

            DataTable dt =  ida.GetDaten(new string[1]{fk_Document});
            if (DsDaten.Tables.Contains("SourceSaferHistory"))
                DsDaten.Tables["SourceSaferHistory"].Clear();

            DsDaten.Merge(dt);
        }

        /// <summary>
        /// für filteredSystemKat view filtern
        /// </summary>
        private bool FindSystemfilekategorien(DataRow dataRow, DataView fileManagerForm, bool checkShowFile, bool checkUploadFile)
        {
            // True when the form's view holds a row whose FK_ST equals this category's PK_ST and
            // that also has ShowFileType or UploadFileType set when the matching check is
            // requested. For example, with checkShowFile true and checkUploadFile false, a mapping
            // row with ShowFileType 1 and UploadFileType 0 counts.
            return fileManagerForm.ToTable().AsEnumerable().Where(dr => (!checkShowFile || Convert.ToBoolean(dr["ShowFileType"])) && (!checkUploadFile || Convert.ToBoolean(dr["UploadFileType"]))).FirstOrDefault(dr => Convert.ToInt32(dr["FK_ST"]) == Convert.ToInt32(dataRow["PK_ST"])) != null;
        }

        /// <summary>
        /// Gibt eine Auflistung der für den Filemanager erlaubten Dateiarten (Systemfilearten) zurück
        /// </summary>
        /// <param name="currentSyskat">wird immer angezeigt auch wenn nicht die richtigen rechte vorhanden, wenn == -1 werden alle unberücksichtigt</param>
        public DataView GetSystemfileartFromFileManagerForm(FilemanagerFormKey filemanagerFormKeyForm, FilemanagerFormKey filemanagerFormKey, bool checkShowFile, bool checkUploadFile, int currentSyskat = -1)
        {
            //Filemanagerform -> darf alles
            //Filemanagerformheritfromform -> muss die rechte von Filemanagerform haben und hat sie selber
            var selectedFileManagerForm = DsMetaDaten.Tables["hilFileManagerFormToST"].AsEnumerable().Where(dr => Convert.ToInt32(dr["FK_FilemanagerForm"]) == (int)filemanagerFormKey).AsDataView();
            var fileTypeMandatory = this.LoadEinstellung<bool>("FileManager.FiletypeMandatory", false);  
            // When both keys are equal, a category qualifies if the form allows it and it is not
            // deleted. currentSyskat always qualifies, even when deleted or not allowed; with the
            // default -1 this only matches a category whose PK_ST is -1.
            if (filemanagerFormKeyForm == filemanagerFormKey)
                return (from dr in DsMetaDaten.Tables["hilSystemfilekategorien"].AsEnumerable()
                        where (FindSystemfilekategorien(dr, selectedFileManagerForm, checkShowFile, checkUploadFile) &&
                               !Convert.ToBoolean(dr["del"])) || Convert.ToInt32(dr["PK_ST"]) == currentSyskat
                        select dr).AsDataView();
            // For a form inheriting from another, a category must be allowed by both forms. For
            // example, if category 5 is allowed in filemanagerFormKey but not in
            // filemanagerFormKeyForm, it is left out unless currentSyskat is 5.
            var selectedFileManagerFormWhihcHeritsFromOthers = DsMetaDaten.Tables["hilFileManagerFormToST"].AsEnumerable().Where(dr => Convert.ToInt32(dr["FK_FilemanagerForm"]) == (int)filemanagerFormKeyForm).AsDataView();

            return (from dr in DsMetaDaten.Tables["hilSystemfilekategorien"].AsEnumerable()
                    where
                        (FindSystemfilekategorien(dr, selectedFileManagerForm, checkShowFile, checkUploadFile) &&
                         FindSystemfilekategorien(dr, selectedFileManagerFormWhihcHeritsFromOthers, checkShowFile, checkUploadFile) &&
                         !Convert.ToBoolean(dr["del"])) || Convert.ToInt32(dr["PK_ST"]) == currentSyskat
                    select dr).AsDataView();
        }

        /// <summary>
        /// Gibt an ob sich der statische Content einschränken soll
        /// </summary>
        public bool isContentTypeRestricted(FilemanagerFormKey formkey)
        {
            // Looks the form up by primary key in hilFileManagerForm; an unknown form counts as
            // unrestricted and returns false.
            DataRow dataRow = DtFileManagerFormDenorm.Rows.Find((int)formkey);
            if (dataRow != null)
                return (bool)dataRow["RestrictUploadTypes"];
            else
                return false;
        }

        /// <summary>
        /// Gibt die erlaubten ContentTypes zu einer FileManagerForm(Modul) im Portal zurück
        /// </summary>
        public string[] getContentTypes(FilemanagerFormKey formKey)
        {
            return getContentTypes(formKey, DtContentType);
        }

        /// <summary>
        /// Gibt die für den FileManagerForm erlaubter ContentTypes und somit auch SystemFileArten zurück.
        /// </summary>
        public DataRow GetContentTypeDetails(FilemanagerFormKey formkey, string extension, bool client = true)
        {
            // client selects between the desktop and the web content-type tables, since each form
            // can allow different types per client.
            var dataTable = client ? DtContentType : DtContentTypeWeb;//Für welchen Client
            // Returns the first mapping row for the form and extension, or null when the extension
            // is not allowed for that form.
            DataRow[] dataRows = dataTable.Select(string.Format("FK_FilemanagerForm = {0} and ContentType = '{1}'", (int)formkey, extension));
            return dataRows.Length > 0 ? dataRows[0] : null;
        }

        /// <summary>
        /// Gibt an ob sich der statische Content einschränken soll
        /// </summary>
        public bool isContentTypeRestrictedWeb(FilemanagerFormKey formkey)
        {
            DataRow dataRow = DtFileManagerFormDenorm.Rows.Find((int)formkey);
            if (dataRow != null)
                return (bool)dataRow["RestrictUploadTypesWeb"];
            else
                return false;
        }

        /// <summary>
        /// Gibt die erlaubten ContentTypes zu einer FileManagerForm(Modul) im Portal zurück
        /// </summary>
        public string[] getContentTypesWeb(FilemanagerFormKey formKey)
        {
            return getContentTypes(formKey, DtContentTypeWeb);
        }

        /// <summary>
        /// Collects the ContentType values mapped to the form, sorted by ContentType, and Distinct
        /// drops duplicates that occur when a type is mapped more than once.
        /// </summary>
        private static string[] getContentTypes(FilemanagerFormKey formKey, DataTable dt)
        {
            var dr = dt.Select(string.Format("FK_FilemanagerForm = '{0}'", (int)formKey), "ContentType");
            var result = new List<string>();
            for (int i = 0; i < dr.Length; i++)
            {
                result.Add(dr[i]["ContentType"].ToString());
            }
            return result.Distinct().ToArray();
        }

        public bool IsSTFixed(FilemanagerFormKey filemanagerFormKey)
        {
            return GetSTFixed((int)filemanagerFormKey) != null;
        }

        public bool IsFilter(FilemanagerFormKey filemanagerFormKey)
        {
            return GetIsFilter(filemanagerFormKey);
        }

        public bool IsSTDefault(FilemanagerFormKey filemanagerFormKey)
        {
            return GetSTDefault(filemanagerFormKey) != null;
        }

        public int? STDefault(FilemanagerFormKey filemanagerFormKey)
        {
            return GetSTDefault(filemanagerFormKey);
        }

        /// <summary>
        /// Returns the fixed category key of the form, or null when the form is unknown or
        /// FK_STFixed is DBNull; IsSTFixed only tests for null.
        /// </summary>
        public int? GetSTFixed(int filemanagerFormKey)
        {
            DataRow datarow = DsMetaDaten.Tables["hilFileManagerForm"].Rows.Find(filemanagerFormKey);
            if (datarow != null && !(datarow["FK_STFixed"] == DBNull.Value))
            {
                return (int)datarow["FK_STFixed"];
            }
            return null;
        }

        /// <summary>
        /// Same lookup as GetSTFixed but for FK_STDefault; IsSTDefault and STDefault both go
        /// through it.
        /// </summary>
        private int? GetSTDefault(FilemanagerFormKey filemanagerFormKey)
        {
            DataRow datarow = DsMetaDaten.Tables["hilFileManagerForm"].Rows.Find((int)filemanagerFormKey);
            if (datarow != null && !(datarow["FK_STDefault"] == DBNull.Value))
            {
                return (int)datarow["FK_STDefault"];
            }
            return null;
        }

        /// <summary>
        /// An unknown form or a DBNull IsFilter counts as false. GetDatenProzedurAdapter uses the
        /// result to decide whether the form key is also sent as the filter key.
        /// </summary>
        private bool GetIsFilter(FilemanagerFormKey filemanagerFormKey)
        {
            DataRow datarow = DsMetaDaten.Tables["hilFileManagerForm"].Rows.Find((int) filemanagerFormKey);
            if (datarow != null && !(datarow["IsFilter"] == DBNull.Value))
            {
                return  (bool)datarow["IsFilter"];
            }
            return false;
        }

        /// <summary>
        /// Replaces the test-status history in DsDaten; clearing first keeps rows of a previously
        /// loaded document out of the result.
        /// </summary>
        public void GetDokumentpruefstatusHistory(string fk_Document)
        {
            IDataAccessLayerBase.IDataAccessObject ida = getDataAccessObject("DokumentpruefstatusHistory");
            DataTable dt = ida.GetDaten(new string[1] { fk_Document });

            if (DsDaten.Tables.Contains("DokumentpruefstatusHistory"))
                DsDaten.Tables["DokumentpruefstatusHistory"].Clear();

            DsDaten.Merge(dt);
        }

        /// <summary>
        /// Gibt Sourcesaferdaten zurück
        /// </summary>
        public DataTable DtDocument(string fk_document, string computerName)
        {
            // Only the document key (slot 0) and the computer name (slot 5) are set. Because the
            // array has fewer than 18 entries, the string-array overload of
            // GetDatenProzedurAdapter uses FilemanagerFormKey.NotSet.
            IDataAccessLayerBase.IDataAccessObject ida = getDataAccessObject("SourceSafer");
            string[] param = new string[] { fk_document, null,null, null, null, computerName, null, null, null, null, null, null };
            var dt =GetDatenProzedurAdapter(param);
            dt.TableName = SOURCESAFERFILES;
            return dt;
        }

        public System.Data.DataTable GetDatenSourceSaferOnley(Guid fk_Dokument, int sysFileArt, DateTime? datumVon,
                                                             DateTime? datumBis, string checkedOutUserComputername,
                                                             string kategorien, string fileExtention, string fileSize,
                                                             Guid fk_Objekt, Guid fk_Person, string init, Guid fk_CheckedOutUser,
                                                             int checkedOutStatus, int fk_Gruppe, int mandantSel, int deleted, FilemanagerFormKey formKey)
        {
            // Turns numeric sentinels into null before calling the adapter: sysFileArt,
            // checkedOutStatus and mandantSel below 0, and fk_Gruppe and deleted below 1. For
            // example, deleted 0 sends nothing, deleted 1 sends "1", and mandantSel 0 is still
            // sent as "0". The file-name slot is always null, and dates use DateTime.ToString in
            // the current culture.
            var dt= GetDatenProzedurAdapter(ConvertEx.ToString(fk_Dokument), null,
                sysFileArt < 0 ? null : Convert.ToString(sysFileArt), !datumVon.HasValue ? null : datumVon.ToString(),
                !datumBis.HasValue ? null : datumBis.ToString(), checkedOutUserComputername,
                kategorien, fileExtention, fileSize, ConvertEx.ToString(fk_Objekt), ConvertEx.ToString(fk_Person), init, ConvertEx.ToString(fk_CheckedOutUser),
                checkedOutStatus < 0 ? null : Convert.ToString(checkedOutStatus), fk_Gruppe < 1 ? null : Convert.ToString(fk_Gruppe),
                mandantSel < 0 ? null : Convert.ToString(mandantSel), deleted < 1 ? null : Convert.ToString(deleted), formKey);
            dt.TableName = SOURCESAFERFILES;
            dt.TableName = SOURCESAFERFILES;
            return dt;
        }

        /// <summary>
        /// Copies one document to all given objects under a new document key, with the category and
        /// form key taken from the arguments and both person keys passed through to the transfer.
        /// </summary>
        public void Copy(Guid pk_document, Guid? fk_person, Guid? fk_person2, Guid[] fk_ObjektArr,
                        int Systemfileart, FilemanagerFormKey formkey)
        {
            CopyItem param = new CopyItem(System.Guid.NewGuid());
            param.CopySystemfileart = Systemfileart;
            param.CopyFilemanagerFormKey = (int) formkey;
            param.CopyObjects.AddRange(fk_ObjektArr);
            var doc = documentManager.Transfer<ValnoVio.DocumentManagerBase.Document>(ValnoVio.DocumentManagerBase.TransferArt.CopyDocumentToObjects, pk_document, param, fk_person, fk_person2);
        }

        /// <summary>
        /// Brings one document's current database state into dsSourceSaver's SourceSaferFiles
        /// without reloading the whole table; nothing happens when that table is missing. Rows.Find
        /// requires a primary key on the target table.
        /// </summary>
        public void Refresh(DataSet dsSourceSaver, string fk_document, string computerName)
        {
            DataTable dt = dsSourceSaver.Tables[SOURCESAFERFILES];
            if (dt != null)
            {
                // BeginLoadData suspends notifications, index maintenance and constraints until
                // EndLoadData, so the many single-cell writes below are not validated one by one.
                dt.BeginLoadData();

                using (var dtrefresh = DtDocument(fk_document, computerName))
                {
                    dtrefresh.TableName = SOURCESAFERFILES;
                    // Select() returns a snapshot array, so removing imported rows from dtrefresh
                    // does not disturb this loop.
                    var dataRows = dtrefresh.Select();
                    for (int i = 0; i < dataRows.Length; i++)
                    {
                        var element = dataRows[i];
                        var row = dt.Rows.Find(element["PK_Document"]);
                        // A document not yet in the target is copied in with ImportRow, which
                        // keeps the row state and values of the source row.
                        if (row == null)
                        {
                            dt.ImportRow(element);
                            dtrefresh.Rows.Remove(element);
                        }
                        else
                        {
                            DataRowState rs = row.RowState;
                            // These columns carry the target's link and grouping context, so they
                            // are never overwritten by the refreshed copy; the check compares
                            // lower-case names, so column case does not matter.
                            var exceptions = new List<string>()
                                                 {
                                                     "dummy",
                                                     "pk_document",
                                                     "link",
                                                     "isdocumentlink",
                                                     "documentlink",
                                                     "fk_documentgruppe",
                                                     "fk_objekt"
                                                 };
                            foreach (DataColumn col in dtrefresh.Columns)
                            {
                                if (!exceptions.Contains(col.ColumnName.ToLowerInvariant()))
                                    if (dt.Columns.Contains(col.ColumnName))
                                        row[col.ColumnName] = dataRows[i][col];
                            }
                            // A row that had no pending edits before the refresh is accepted
                            // again, so a later Update does not write the freshly loaded values
                            // back. Rows with pending edits keep their Modified state.
                            if (rs == DataRowState.Unchanged)
                                row.AcceptChanges();
                        }
                    }
                }
                dt.EndLoadData();
            }
        }

        /// <summary>
        /// These DsDaten lookups exist only after the private GetDaten merged the meta set into
        /// DsDaten, or, for hilSystemfilekategorien, after FilterSystemFileArtenForWeb stored its
        /// filtered copy.
        /// </summary>
        public DataTable HilSystemfilekategorien
        {
            get { return DsDaten.Tables[@"hilSystemfilekategorien"]; }
        }

        public DataTable HilDocumentWebStatus
        {
            get { return DsDaten.Tables[@"hilDocumentWebStatus"]; }
        }

        public DataTable HilDokumentpruefstatus
        {
            get { return DsDaten.Tables[@"hilDokumentpruefstatus"]; }
        }

        public DataTable DtSourceSaferFiles
        {
            get { return DsDaten.Tables[SOURCESAFERFILES]; }
        }

        public DataTable DtDocumentGroups
        {
            get { return DsDaten.Tables["DocumentGruppe"]; }
        }

        /// <summary>
        /// Gibt die Tabelle hilFileManagerForm aus dem DsMetadaten zurück
        /// </summary>
        public DataTable DtFileManagerFormDenorm
        {
            // Filled in GetMetaDaten from FileManagerFormDenorm; isContentTypeRestricted and
            // isContentTypeRestrictedWeb look forms up here by primary key.
            get { return DsMetaDaten.Tables[@"hilFileManagerForm"]; }
        }

        public DataTable DtContentType
        {
            get
            {
                // GetMetaDaten adds this table without renaming it, so the lookup relies on the
                // access object returning exactly this table name.
                return DsMetaDaten.Tables["FilemanagerFormToDocumentContentTypeDenorm"];
            }
        }

        public DataTable DtContentTypeWeb
        {
            get
            {
                return DsMetaDaten.Tables["FilemanagerFormToDocumentContentTypeDenormWeb"];
            }
        }

        /// <summary>
        /// Loads the check-out rows for one document into DsDaten through addDsTable.
        /// </summary>
        public void GetDocumenteCheckOut(Guid PK_Document)
        {
            addDsTable("DocumenteCheckOut", new string[] { PK_Document.ToString() });
        }

        public override void GetMetaDaten()
        {
            // Replaces the shared static meta set, so every instance sees the new tables from now
            // on.
            DsMeta = new DataSet();

            // Categories are loaded with deleted rows included, which is why
            // GetSystemfileartFromFileManagerForm tests the del column itself.
            DataTable dt = GetHilfsDaten("Systemfilekategorien", StDeletedRow.Show);
            InsertRowForNothingSelected(dt, 0);
            // In web apps three flag columns are added; existing rows take the column defaults.
            // FilterFlagOwnDocuments defaults to the inverse of the setting: with the setting off
            // every category is flagged true, and with it on all start false until
            // DoFilterFlagOwnDocuments marks the categories in use.
            if (ApplicationSettings.IsWebApp)
            {
                if (!dt.Columns.Contains("FilterFlagOwnDocuments"))
                    dt.Columns.Add(new DataColumn("FilterFlagOwnDocuments", typeof(bool)) { DefaultValue = !filterFlagOwnDocuments});
                if (!dt.Columns.Contains("ShowFileType"))
                    dt.Columns.Add(new DataColumn("ShowFileType", typeof(bool)) { DefaultValue = true });
                if (!dt.Columns.Contains("UploadFileType"))
                    dt.Columns.Add(new DataColumn("UploadFileType", typeof(bool)) { DefaultValue = true });
            }

            DataSet ds = DsMeta;
            ds.Tables.Add(dt);

            ds.Tables.Add(GetKonZertSaison(new string[]{@"Saison"}, true));

            // A second DocumentWebStatus table with an empty row; it is renamed because a DataSet
            // cannot hold two tables of the same name, and the plain version is added later.
            var hilDocumentWebStatusWithEmpty = GetHilfsDaten("DocumentWebStatus", true, StDeletedRow.Show);
            hilDocumentWebStatusWithEmpty.TableName = "hilDocumentWebStatusWithEmpty";
            ds.Tables.Add(hilDocumentWebStatusWithEmpty);


            ds.Tables.Add(GetHilfsDaten("SourceSafeStatus", StDeletedRow.Show));
            
            ds.Tables.Add(GetFileManagerFormToST());
            
            // The name hilSourceSafeStatus shows that GetHilfsDaten prefixes "hil" to the name it
            // is given; the nothing-selected row is inserted after the table is already in the
            // set.
            InsertRowForNothingSelected(ds.Tables["hilSourceSafeStatus"], 0);

            ds.Tables.Add(GetHilfsDaten("Alle", StDeletedRow.Show));

            IDataAccessLayerBase.IDataAccessObject ida
                = getDataAccessObject("OrganisationVersion");
            DataTable dtOrgversion = ida.GetDaten();
            // The constructor reads this table to decide OnLine, so it must keep the name
            // Organisation.
            dtOrgversion.TableName = "Organisation";
            ds.Tables.Add(dtOrgversion);

            ds.Tables.Add(GetGruppen(@"0", "Gruppen", false, true, false));

            DataTable dtDocumentWebStatus = GetHilfsDaten("DocumentWebStatus", StDeletedRow.Show);
            ds.Tables.Add(dtDocumentWebStatus);

            // A fresh copy for filtering, renamed to hilDocumentWebStatusFilter so it can sit
            // beside the plain hilDocumentWebStatus added above.
            dtDocumentWebStatus = GetHilfsDaten("DocumentWebStatus", StDeletedRow.Show);
            using (var hilAlle = GetHilfsDaten("Alle", StDeletedRow.Show))
            {
                dtDocumentWebStatus.TableName = "hilDocumentWebStatusFilter";
                
                // When the row with this fixed key exists in hilAlle, its Bezeichnung labels an
                // extra row with PK_ST -2 placed at the top of the list; -2 equals
                // DocumentWebStatus.NotSet.
                var tableDocumentWebStatusExpire = hilAlle.Rows.Find(3133021);
                if (tableDocumentWebStatusExpire != null)
                {
                    var rowDocWebstatusAll = dtDocumentWebStatus.NewRow();
                    rowDocWebstatusAll["PK_ST"] = -2;
                    rowDocWebstatusAll["Bezeichnung"] = tableDocumentWebStatusExpire["Bezeichnung"];
                    dtDocumentWebStatus.Rows.InsertAt(rowDocWebstatusAll, 0);
                    
                    tableDocumentWebStatusExpire.CopyValuesToDataRow(rowDocWebstatusAll);
                }
                // AcceptChanges marks the inserted row as unchanged so it is treated like loaded
                // data.
                dtDocumentWebStatus.AcceptChanges();
                
                ds.Tables.Add(dtDocumentWebStatus);
            }

            ds.Tables.Add(GetHilfsDaten("Dokumentpruefstatus", StDeletedRow.Show));

            ds.Tables.Add(GetHilfsDaten("FiletypeGrouping", true, StDeletedRow.Show));

            // This table is stored as hilFilemanagerFormModules, not hilFileManagerFormToST,
            // despite the variable name; it gets a nothing-selected row.
            var idaFiles = getDataAccessObject("FilemanagerFormModules");
            var hilFilemanagerFormToST = idaFiles.GetDaten();
            hilFilemanagerFormToST.TableName = "hilFilemanagerFormModules";
            InsertRowForNothingSelected(hilFilemanagerFormToST);
            ds.Tables.Add(hilFilemanagerFormToST);

            var idaFileManagerFormDenorm = getDataAccessObject("FileManagerFormDenorm");
            var hilFileManagerFormDenorm = idaFileManagerFormDenorm.GetDaten(new string[1]);
            hilFileManagerFormDenorm.TableName = "hilFileManagerForm";
            ds.Tables.Add(hilFileManagerFormDenorm);

            ds.Tables.Add(getDataAccessObject("FilemanagerFormToDocumentContentTypeDenorm").GetDaten());
            ds.Tables.Add(getDataAccessObject("FilemanagerFormToDocumentContentTypeDenormWeb").GetDaten());
            ds.Tables.Add(getDataAccessObject("SharePointToModuleToFileTypeMappingTypes").GetDaten());
        }

        /// <summary>
        /// Merges the whole meta set into DsDaten on every call, then returns the first hilSaison
        /// row with Aktuell = 1; throws when no such row exists.
        /// </summary>
        public DataRow getKonZertSaisonDates()
        {
            DsDaten.Merge(DsMetaDaten);
            return DsDaten.Tables["hilSaison"].Select("Aktuell = 1")[0];
        }

        public void GetDaten(Guid pkDocument)
        {
            // In the web app the check-out computer is always "webserver"; on the desktop it is
            // the local computer name.
            string computername = "webserver";
            if (!ApplicationSettings.IsWebApp)
                computername = eCLib.User.ComputerInfo.ComputerName;
            // Loads a single document with all other filters null and no form key, through the
            // full string overload.
            GetDaten(pkDocument.ToString(), null, null, null, null, computername, null,
                     null, null, null, null, null, false, null, null, null, null, null, FilemanagerFormKey.NotSet);
        }

        /// <summary>
        /// documentGruppeSource defaults to -1 here, while the adapter's own default is 0. -1 sends
        /// no value and 0 sends "0", so calls through this overload omit that filter unless it is
        /// given.
        /// </summary>
        public void GetDaten(string pk_Document, string fileName, string fk_SystemFileArt,
                             string datVon, string datBis, string computerName, string kategorien,
                             string contentType, string fileSize, string fk_objekt,
                             string fk_PersonFilter = null, string init = null, bool loadLocal = false,
                             string fk_CheckedOutUser = null, string checkedOutStatus = null, string Gruppe = null, string MandantSel = null, 
                             string deleted = null, FilemanagerFormKey formKey = FilemanagerFormKey.NotSet, bool useAsFilter = false, bool formIsFilter = false, FilemanagerFormKey? formKeyFilter = null, FilemanagerFormKey[] formKeyArr = null, FilemanagerFormKey[] formKeyFilterArr = null, 
                             int filetypeGrouping = 0, int documentGruppeSource = -1, int[] systemFileArtArr = null, int[] fk_DocumentWebStatus = null, bool? dontShowOnSiteAddedByPerson = null, bool? editDuringWorkflow = null)
        {
            // countOnly is always false here; fk_objekt is passed on so the private GetDaten can
            // record origins when LoadOrigin is set.
            GetDaten(GetDatenProzedurAdapter(pk_Document, fileName, fk_SystemFileArt, datVon, datBis, computerName, 
                kategorien, contentType, fileSize, fk_objekt, fk_PersonFilter, init, fk_CheckedOutUser, checkedOutStatus, Gruppe, MandantSel, deleted, 
                formKey, useAsFilter, false, formIsFilter, formKeyFilter, formKeyArr, formKeyFilterArr, filetypeGrouping, documentGruppeSource, systemFileArtArr, fk_DocumentWebStatus, dontShowOnSiteAddedByPerson, editDuringWorkflow), fk_objekt);
            // Merging the empty schema only makes sure the session table exists; Merge keeps rows
            // already in it.
            GetDocumentsAddedCurrentSession();            
        }

        /// <summary>
        /// Positional form of GetDaten. param[17], if present, is parsed as an enum name or number,
        /// ignoring case, and an unparseable value falls back to NotSet.
        /// </summary>
        public void GetDaten(string[] param)
        {
            FilemanagerFormKey formKey = FilemanagerFormKey.NotSet;
            var assertText = "FormKey für die Dokumente wurden nicht spezifiziert!!";
            if (param.Length > 17 && !Enum.TryParse(param[17], true, out formKey))
                formKey = FilemanagerFormKey.NotSet;

            // Active only in debug builds; it flags a call made without a positive form key.
            Debug.Assert(formKey > 0, assertText);

            // With at least ten entries, param[9] exists and becomes the origin object; shorter
            // arrays load the same way but record no origins. For example, a nine-element array
            // passes null.
            bool hasObjectLink = param.Length >= 10;

            if (hasObjectLink)
                GetDaten(GetDatenProzedurAdapter(param.Length > 0 ? param[0] : null, 
                                                 param.Length > 1 ? param[1] : null,
                                                 param.Length > 2 ? param[2] : null,
                                                 param.Length > 3 ? param[3] : null,
                                                 param.Length > 4 ? param[4] : null,
                                                 param.Length > 5 ? param[5] : null,
                                                 param.Length > 6 ? param[6] : null,
                                                 param.Length > 7 ? param[7] : null,
                                                 param.Length > 8 ? param[8] : null,
                                                 param.Length > 9 ? param[9] : null,
                                                 param.Length > 10 ? param[10] : null,
                                                 param.Length > 11 ? param[11] : null,
                                                 param.Length > 12 ? param[12] : null,
                                                 param.Length > 13 ? param[13] : null,
                                                 param.Length > 14 ? param[14] : null,
                                                 param.Length > 15 ? param[15] : null,
                                                 param.Length > 16 ? param[16] : null, formKey), param[9]);
            else
                GetDaten(GetDatenProzedurAdapter(param.Length > 0 ? param[0] : null,
                                                 param.Length > 1 ? param[1] : null,
                                                 param.Length > 2 ? param[2] : null,
                                                 param.Length > 3 ? param[3] : null,
                                                 param.Length > 4 ? param[4] : null,
                                                 param.Length > 5 ? param[5] : null,
                                                 param.Length > 6 ? param[6] : null,
                                                 param.Length > 7 ? param[7] : null,
                                                 param.Length > 8 ? param[8] : null,
                                                 param.Length > 9 ? param[9] : null,
                                                 param.Length > 10 ? param[10] : null,
                                                 param.Length > 11 ? param[11] : null,
                                                 param.Length > 12 ? param[12] : null,
                                                 param.Length > 13 ? param[13] : null,
                                                 param.Length > 14 ? param[14] : null,
                                                 param.Length > 15 ? param[15] : null,
                                                 param.Length > 16 ? param[16] : null, formKey), null);
        }

        /// <summary>
        /// Shared end of every GetDaten overload. The steps run in order: clear, merge, record
        /// origins, reset history, merge groups, and merge meta lookups on first use.
        /// </summary>
        private void GetDaten(DataTable dtSF, string fk_Objekt)
        {
            if (_clearDataOnGetDaten)
            {
                if (DsDaten.Tables.Contains(SOURCESAFERFILES))
                    DsDaten.Tables[SOURCESAFERFILES].Clear();
                if (DsDaten.Tables.Contains("DocumentGruppe"))
                    DsDaten.Tables["DocumentGruppe"].Clear();
            }

            // Renaming is needed because Merge matches tables by name, whatever name the adapter
            // gave its result.
            dtSF.TableName = SOURCESAFERFILES;
            DsDaten.Merge(dtSF);

            // Origins are recorded only when LoadOrigin is set and an object key was given; the
            // clear flag decides whether the map starts over.
            if (_loadOrigin && fk_Objekt != null)
                MergeDocumentOrigins(dtSF, fk_Objekt, _clearDataOnGetDaten);

            // Reloads both history tables for Guid.Empty; each loader clears its table first, so
            // history of a previously selected document is dropped.
            GetSourceSaferHistory(Guid.Empty);
            GetDokumentpruefstatusHistory(Guid.Empty.ToString());

            {
                var ida = getDataAccessObject("DocumentGruppe");
                // Document groups are merged for Guid.Empty on every call, whether or not the
                // tables were cleared.
                DsDaten.Merge(ida.GetDaten(new string[1] { Guid.Empty.ToString() }));
            }

            // The meta lookups are copied into DsDaten only once; afterwards the existing
            // hilSystemfilekategorien, possibly a filtered copy, is kept.
            if (!DsDaten.Tables.Contains("hilSystemfilekategorien"))
                DsDaten.Merge(DsMetaDaten);
        }

        /// <summary>
        /// Merges the groups of one object without clearing, so groups of several objects
        /// accumulate in DocumentGruppe.
        /// </summary>
        public void GetDocumentGroup(Guid fk_ObjectKey)
        {
            var ida_DocGroup = getDataAccessObject("DocumentGruppe");
            DsDaten.Merge(ida_DocGroup.GetDaten(new string[1] { fk_ObjectKey.ToString() }));
        }

        /// <summary>
        /// Defines the schema of the per-session upload list, keyed by PK_Document, so later merges
        /// and Rows.Find work by document key.
        /// </summary>
        public void GetDocumentsAddedCurrentSession()
        {
            var dt = new DataTable(Table_DocumentsAddedCurrentSession);

            dt.AddColumn("PK_Document", typeof (Guid));
            dt.AddColumn("FK_Objekt", typeof (Guid));
            dt.AddColumn("SystemFileArt", typeof (int));
            dt.AddColumn("Systemfileart_Text", typeof (string));
            dt.AddColumn("BetreffDatum", typeof (DateTime));
            dt.AddColumn("Anmerkung", typeof (string));
            dt.AddColumn("Betreff", typeof (string));
            dt.AddColumn("FileSize", typeof (int));
            dt.AddColumn("FileSizeKB", typeof(double));
            dt.AddColumn("ContentType", typeof (string));
            dt.AddColumn("Filename", typeof(string));
            dt.AddColumn("Status", typeof(int));
            dt.AddColumn("Progress", typeof(decimal));
            dt.AddColumn("Flag1", typeof(bool));

            dt.PrimaryKey = new[] {dt.Columns["PK_Document"]};
            
            // The table has no rows here, so AcceptChanges only leaves it in a clean state before
            // the merge.
            dt.AcceptChanges();

            DsDaten.Merge(dt);
        }

        /// <summary>
        /// Same positional mapping as GetDaten(string[]), but returns the adapter's table without
        /// merging it into DsDaten.
        /// </summary>
        public DataTable GetDatenProzedurAdapter(string[] param)
        {
            FilemanagerFormKey formKey = FilemanagerFormKey.NotSet;
            if (param.Length > 17 && !Enum.TryParse(param[17], true, out formKey))
                formKey = FilemanagerFormKey.NotSet;
            return
                GetDatenProzedurAdapter(param.Length > 0 ? param[0] : null,
                                        param.Length > 1 ? param[1] : null,
                                        param.Length > 2 ? param[2] : null,
                                        param.Length > 3 ? param[3] : null,
                                        param.Length > 4 ? param[4] : null,
                                        param.Length > 5 ? param[5] : null,
                                        param.Length > 6 ? param[6] : null,
                                        param.Length > 7 ? param[7] : null,
                                        param.Length > 8 ? param[8] : null,
                                        param.Length > 9 ? param[9] : null,
                                        param.Length > 10 ? param[10] : null,
                                        param.Length > 11 ? param[11] : null,
                                        param.Length > 12 ? param[12] : null,
                                        param.Length > 13 ? param[13] : null,
                                        param.Length > 14 ? param[14] : null,
                                        param.Length > 15 ? param[15] : null,
                                        param.Length > 16 ? param[16] : null, formKey);
        }

        /// <summary>
        /// Core query builder. It turns caller placeholders into null, combines single and multiple
        /// form keys into the parameter strings, and runs the SourceSafer file-manager adapter.
        /// </summary>
        public DataTable GetDatenProzedurAdapter(string pk_Document, string fileName, string fk_SystemFileArt,
                             string datVon, string datBis, string computerName, string kategorien,
                             string contentType, string fileSize, string fk_objekt,
                             string fk_PersonFilter, string init,
                             string fk_CheckedOutUser, string checkedOutStatus, string Gruppe, string MandantSel, string deleted, 
                             FilemanagerFormKey formKey, bool useAsFilter = false, bool countOnly = false, bool formIsFilter = false,
                             FilemanagerFormKey? formKeyFilter = null, FilemanagerFormKey[] formKeyArr = null, FilemanagerFormKey[] formKeyFilterArr = null, 
                             int filetypeGrouping = 0, int documentGruppeSource = 0, int[] systemFileArtArr= null, int[] fk_DocumentWebStatusArr = null, bool? dontShowOnSiteAddedByPerson = null, bool? editDuringWorkflow = null)
        {
            // Guid.Empty text, empty strings, "0" for category or group and "-1" for mandant all
            // mean no filter and become null. For example, fk_SystemFileArt "0" is sent as null.
            pk_Document = pk_Document == Guid.Empty.ToString() ? null : pk_Document;

            fileName = (fileName == string.Empty) ? null : fileName;

            fk_SystemFileArt = fk_SystemFileArt == "0" ? null : fk_SystemFileArt;

            computerName = (computerName == string.Empty) ? null : computerName;

            contentType = (contentType == string.Empty) ? null : contentType;

            fk_objekt = fk_objekt == Guid.Empty.ToString() ? null : fk_objekt;

            fk_PersonFilter = fk_PersonFilter == Guid.Empty.ToString() ? null : fk_PersonFilter;

            init = (init == string.Empty) ? null : init;

            fk_CheckedOutUser = fk_CheckedOutUser == Guid.Empty.ToString() ? null : fk_CheckedOutUser;
            // A given checked-out user forces the status filter to "2" whatever the caller passed,
            // so passing a user with status "0" still sends "2".
            checkedOutStatus = fk_CheckedOutUser != null ? "2" : checkedOutStatus;

            Gruppe = Gruppe == "0" ? null : Gruppe;
            MandantSel = (MandantSel != "-1") ? MandantSel : null;

            string formKeyForm = null;

            // An explicit formKeyFilter wins. Otherwise the form's own key becomes the filter key
            // when hilFileManagerForm marks the form as a filter or useAsFilter is set; with
            // neither, no filter key is sent.
            if (formKeyFilter.HasValue)
                formKeyForm = ((int) formKeyFilter.Value).ToString();
            else
                formKeyForm = IsFilter(formKey) || useAsFilter ? ((int) formKey).ToString() : null;

            string formKeys = null;
            if (formKeyArr != null)
            {
                // A single-element array replaces formKey; several keys are sent as one
                // dash-separated string, so for example keys 3 and 7 become "3-7" while formKey
                // stays as passed.
                if (formKeyArr.Length == 1)
                    formKey = formKeyArr.First();
                else
                {
                    formKeys = string.Join("-", formKeyArr.Select(x => ((int)x).ToString()).ToArray());
                }
            }

            string formKeyFilters = null;
            if (formKeyFilterArr != null)
            {
                // A single filter key overrides formKeyForm. Several keys are joined with dashes.
                // Without an array and with useAsFilter, the filter list reuses the joined form
                // keys, or else the single filter key.
                if (formKeyFilterArr.Length == 1)
                    formKeyForm = ((int) formKeyFilterArr.First()).ToString();
                else
                {
                    formKeyFilters = string.Join("-", formKeyFilterArr.Select(x => ((int) x).ToString()).ToArray());
                }
            }
            else if (useAsFilter)
            {
                formKeyFilters = formKeys ?? formKeyForm;
            }

            string systemFileArtArrAsParam = null;
            // A single category in the array is not sent at all; only two or more become a
            // dash-separated string.
            if (systemFileArtArr != null && systemFileArtArr.Length > 1)
            {
                systemFileArtArrAsParam = string.Join("-", systemFileArtArr);
            }

            string fk_DocumentWebStatusArrAsParam = null;
            // Web status keys are sent as soon as one is given, unlike the category array.
            if (fk_DocumentWebStatusArr != null && fk_DocumentWebStatusArr.Length > 0)
            {
                fk_DocumentWebStatusArrAsParam = string.Join("-", fk_DocumentWebStatusArr);
            }

            string dontShowOnSiteAddedByPersonAsParam = null;
            if (dontShowOnSiteAddedByPerson != null)
            {
                dontShowOnSiteAddedByPersonAsParam = dontShowOnSiteAddedByPerson.Value.ToBitStr();
            }

            string editDuringWorkflowAsParam = null;
            if (editDuringWorkflow != null)
            {
                editDuringWorkflowAsParam = editDuringWorkflow.Value.ToBitStr();
            }

            // The slot order is fixed by the procedure. A form key below 1 is sent as null,
            // countOnly true is sent as "True", filetypeGrouping only when above 0, and
            // documentGruppeSource when 0 or more.
            string[] param = new string[]
                                 {
                                     pk_Document, fileName, fk_SystemFileArt, datVon, datBis, computerName, contentType,
                                     fk_objekt, fk_PersonFilter, init, fk_CheckedOutUser, checkedOutStatus, Gruppe,
                                     MandantSel, deleted, ((int)formKey < 1) ? null : ((int) formKey).ToString(), formKeyForm, formIsFilter? "1":null, countOnly ? countOnly.ToString() : null, formKeys, formKeyFilters, filetypeGrouping > 0 ? filetypeGrouping.ToString() : null, documentGruppeSource >= 0 ? documentGruppeSource.ToString() : null, systemFileArtArrAsParam, fk_DocumentWebStatusArrAsParam, dontShowOnSiteAddedByPersonAsParam, editDuringWorkflowAsParam
                                 };
            var adapterAuspraegung = ProzedurAdapterAuspraegung.Standard;
            // The adapter is chosen by module, category and the Standard variant; its result comes
            // back named SOURCESAFERFILES.
            var id = getProzedurAdapter(ProzedurAdapterModul.SourceSafer, ProzedurAdapterKategorie.FileManager, adapterAuspraegung);
            return id.GetDaten(param, SOURCESAFERFILES);

        }

        /// <summary>
        /// True only when origins were recorded, both keys are non-empty and the document was last
        /// loaded for exactly this object; otherwise, including before any origin load, it returns
        /// false.
        /// </summary>
        public bool HasOrigin(Guid FK_Document, Guid FK_Objekt)
        {
            Guid origin;
            return (_Origins != null && FK_Objekt != Guid.Empty && FK_Document != Guid.Empty) && _Origins.TryGetValue(FK_Document, out origin) && origin == FK_Objekt;
        }

        /// <summary>
        /// The third parameter hides the field of the same name; the caller passes the field's
        /// value. Every row of the loaded table is mapped to the requested object, and later loads
        /// overwrite earlier entries for the same document.
        /// </summary>
        private void MergeDocumentOrigins(DataTable dtFiles, string FK_Objekt, bool _clearDataOnGetDaten)
        {
            if (_clearDataOnGetDaten || _Origins == null)
                _Origins = new Dictionary<Guid, Guid>();

            // When the text does not yield a non-empty Guid, nothing is recorded, but a map reset
            // above still takes effect.
            var fk_Objekt = ConvertEx.GuidFromString(FK_Objekt);
            if (fk_Objekt != Guid.Empty)
            {
                foreach (DataRow row in dtFiles.Rows)
                {
                    _Origins[((Guid)row["PK_Document"])] = fk_Objekt;
                }
            }
        }

        /// <summary>
        /// GetDatenProzedurAdapter liefert auch für umliegende Objekte (fk_objekt).
        /// Über fk_objekt_neg kann selektiert werden, welche davon ausgeschlossen sein dürfen.
        /// Über Syskat_Arr kann selektiert werden für welche Syskat diese Ausgrenzung gilt.
        /// </summary>
        public void ExcludeFK_Objekt(DataTable dtSS, Guid[] fk_Objekt_Neg, string[] SysFileArtArr)
        {
            // For each listed category and each excluded object, runs one query and removes the
            // returned documents from dtSS by primary key. For example, two categories and three
            // objects mean up to six queries. Nothing happens unless all three inputs are given.
            if (fk_Objekt_Neg != null && fk_Objekt_Neg.Length > 0 && dtSS != null && SysFileArtArr != null)
            {
                foreach (string syskat in SysFileArtArr)
                {
                    foreach (var guid in fk_Objekt_Neg)
                    {
                        // The excluded object goes into the fk_objekt slot and the category into
                        // fk_SystemFileArt, where "0" means no category filter.
                        var dt = GetDatenProzedurAdapter(null, null, syskat, null, null, null, null, null, null, guid.ToString(), null, null, null, null, null, null, null, FilemanagerFormKey.NotSet, false);
                        try
                        {
                            foreach (DataRow row in dt.Rows)
                            {
                                var row2 = dtSS.Rows.Find(row[dt.PrimaryKey[0]]);
                                if (row2 != null)
                                {
                                    // AcceptChanges commits every pending change in dtSS, not only
                                    // this deletion, so the row leaves the table at once and other
                                    // edited rows lose their modified state.
                                    row2.Delete();
                                    dtSS.AcceptChanges();
                                    if (dtSS.Rows.Count == 0)
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                        finally
                        {
                            if (dt != null) 
                                dt.Dispose();
                        }
                        // Stops scanning further objects for this category once dtSS has no rows
                        // left.
                        if (dtSS.Rows.Count == 0)
                        {
                            break;
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Bestimmt die berechtigung des Dokumenteninhabers und diejenigen die keine Berechtigung am dokument haben aber etwas damit machen möchden
        /// </summary>
        public void PrepareKoWebColumns(DataTable dtSf)
        {
            // Only tables that already carry AccessMode are prepared. New rows default to owner,
            // and DownLoad is a computed expression column, true for any mode above deny.
            if (dtSf.Columns.Contains("AccessMode"))
            {
                dtSf.Columns["AccessMode"].DefaultValue=3;
                if (!dtSf.Columns.Contains("DownLoad"))
                {
                    var col = new DataColumn("DownLoad", typeof(bool), "AccessMode > 0");
                    dtSf.Columns.Add(col);
                    // AcceptChanges commits all pending changes in dtSf along with the schema
                    // change.
                    dtSf.AcceptChanges();
                }
            }

        }
       
        /// <summary>
        /// Safe to call repeatedly: each column is only added when missing, and a null table is
        /// ignored.
        /// </summary>
        public static void addWebUploadCols(DataTable dtSF)
        {
            if (dtSF == null) return;
            if (!dtSF.Columns.Contains(POSTEDFILE))
                dtSF.Columns.Add(POSTEDFILE, typeof(System.IO.Stream));
            if (!dtSF.Columns.Contains(POSTEDFILENAME))
                dtSF.Columns.Add(POSTEDFILENAME, typeof(string));
            if (dtSF.Columns.Contains(CopyFileCol)) return;
            var col = new DataColumn(CopyFileCol, typeof(string));
            col.DefaultValue = CopyFileImageUrl;
            dtSF.Columns.Add(col);
        }

        /// <summary>
        /// Reads the posted file name and stream from the row before optionally clearing both
        /// cells, so the out values stay valid after setNull. Returns true only when a stream
        /// exists and the name is non-empty; DBNull yields an empty name and a null stream.
        /// </summary>
        public static bool getUploadColStream(DataRow dr, out string fileName, out System.IO.Stream stream, bool setNull)
        {
            fileName = Convert.ToString(dr[POSTEDFILENAME]);
            stream = dr[POSTEDFILE] as System.IO.Stream;
            if (setNull)
                dr[POSTEDFILE] = dr[POSTEDFILENAME] = null;
            return (stream != null && !string.IsNullOrEmpty(fileName));
        }

        public void GetDatenPS(string fk_person)
        {
            IDataAccessLayerBase.IDataAccessObject ida = getDataAccessObject("SourceSaferPS");
            // DataSet.Clear removes the rows of every table in DsDaten, including lookups merged
            // in earlier, not only SourceSaferFiles.
            DsDaten.Clear();
            DataTable dt = ida.GetDaten(new string[1] { fk_person });
            dt.TableName = SOURCESAFERFILES;
            DsDaten.Merge(dt);
        }

        /// <summary>
        /// Clears and reloads the history for one document; the private GetDaten calls it with
        /// Guid.Empty after each load.
        /// </summary>
        public void GetSourceSaferHistory(Guid PK_Dokument)
        {
            var ida = getDataAccessObject("SourceSaferHistory");
            if (DsDaten.Tables.Contains("SourceSaferHistory"))
                DsDaten.Tables["SourceSaferHistory"].Clear();

            DsDaten.Merge(ida.GetDaten(new string[1] { PK_Dokument.ToString() }));
        }

        /// <summary>
        /// Saves document groups, files and history in one transaction. When AddLink is on, link
        /// rows are first turned into DocumentGruppe rows, one per target object.
        /// </summary>
        public void Update()
        {
            var ida_DocGroup = getDataAccessObject("DocumentGruppe", true);
            var ida_Sac = getDataAccessObject("SourceSafer", true);
            var ida_SacHistory = getDataAccessObject("SourceSaferHistory", true);

            if (AddLink && (_fk_objekt != null || Fk_objektKopien != null))
            {
                // The array filled here stays set, so a later change of Fk_objekt alone does not
                // change the link targets.
                if (Fk_objektKopien == null && _fk_objekt != null)
                    Fk_objektKopien = new string[] { Fk_objekt };

                // Rows marked Link = -1 are pending links; each is accepted before and after the
                // group rows are added, so the file row itself is not sent by the SourceSafer
                // update and the link is saved only through DocumentGruppe. For example, two link
                // rows and three objects give six new group rows.
                DataRow[] linkRows = DtSourceSaferFiles.Select("Link = -1");

                foreach (var spRow in linkRows)
                {
                    spRow.AcceptChanges();
                    foreach (var fk_obj in Fk_objektKopien)
                    {
                        DataRow newRow = DsDaten.Tables["DocumentGruppe"].NewRow();
                        newRow["PK_DocumentGruppe"] = System.Guid.NewGuid();
                        newRow["FK_ObjektKey"] = new System.Guid(fk_obj);
                        newRow["FK_Objekt"] = new System.Guid(fk_obj);
                        newRow["FK_Document"] = spRow["PK_Document"];
                        newRow["TimeStampAnl"] = DateTime.Now;
                        newRow["TimeStamp"] = DateTime.Now;
                        newRow["Del"] = 0;
                        newRow["Link"] = 1;
                        
                        DsDaten.Tables["DocumentGruppe"].Rows.Add(newRow);
                    }
                    spRow["Link"] = 1;
                    spRow.AcceptChanges();
                }
            }
            try
            {
                BeginnTran();
                ida_DocGroup.Update(DsDaten.Tables["DocumentGruppe"]);
                // When the access object has no user, or its user text equals Guid.Empty, FK_User
                // is used instead.
                if (ida_Sac.PK_User != null && Convert.ToString(ida_Sac.PK_User) == Guid.Empty.ToString() || ida_Sac.PK_User == null)
                {
                    ida_Sac.PK_User = FK_User;
                }
                // DataTableCollection falls back to a case-insensitive match when no exact name
                // exists, so this finds the SourceSaferFiles table.
                ida_Sac.Update(DsDaten.Tables["SourcesaferFiles"]);
                ida_SacHistory.Update(DsDaten.Tables["SourceSaferHistory"]);

                CommitTran();
            }
            catch
            {
                // Any failure in the three updates rolls back all of them and rethrows, so the
                // groups, files and history are saved together or not at all.
                RollBackTran();
                throw;
            }
        }

        /// <summary>
        /// referenziert aufs EK M04 -> 2665 Personenzuordnung
        /// </summary>
        public bool GetDatenPersonInContextKonCheckZuPersonZuLieferant(Guid personContext, Guid pkUserLogin = new Guid() )
        {
            // The result stays in DsDaten for the two methods below; the method returns true when
            // more than one row came back. pkUserLogin defaults to Guid.Empty, which is sent as
            // its text.
            var dt = addDsTable("PersonInContextKonCheckZuPersonZuLieferant", new string[] { personContext.ToString(), pkUserLogin.ToString() });
            return (dt.Rows.Count > 1);
        }

        /// <summary>
        /// es gibt mehr als eine Richtung von der Quellperson
        /// </summary>
        public bool HasPersonInContextKonCheckZuPersonZuLieferantMoreThanOne()
        {
            if (DsDaten.Tables.Contains("PersonInContextKonCheckZuPersonZuLieferant"))
                return DsDaten.Tables["PersonInContextKonCheckZuPersonZuLieferant"].Rows.Count > 1;
            return false;
        }

        /// <summary>
        /// referenziert aufs EK M04 -> 2665 Personenzuordnung -> "PersonmitEKMitRollenreschränkungSuche" vorher abfragen
        /// </summary>
        public bool PersonInContextKonCheckZuPersonZuLieferantContains(Guid fk_objekt)
        {
            // Looks the object up by the table's primary key; returns false when the table has not
            // been loaded yet.
            if (DsDaten.Tables.Contains("PersonInContextKonCheckZuPersonZuLieferant"))
                return DsDaten.Tables["PersonInContextKonCheckZuPersonZuLieferant"].Rows.Find(fk_objekt) != null;
            return false;
        }

        /// <summary>
        /// Gibt eine Auflistung, der, für das Portal, erlaubten Dateiarten (Systemfilearten) zurück
        /// </summary>
        public void FilterSystemFileArtenForWeb(Guid fkPerson, bool forceSet, FilemanagerFormKey formKey)
        {
            // Builds DsDaten's hilSystemfilekategorien for the web portal. It needs the
            // ShowFileType, UploadFileType and FilterFlagOwnDocuments columns that GetMetaDaten
            // adds only in web apps, which is also the only case that gets past this check.
            if (!ApplicationSettings.IsWebApp)
                return;

            var dtHilSfAll = DsMetaDaten.Tables["hilSystemfilekategorien"];
            var dtHilSfResult = DsDaten.Tables["hilSystemfilekategorien"];

            if (dtHilSfResult != null)
            {
                // The table is rebuilt unless forceSet is off and the stored person and form key
                // both match the request.
                string fkPersonSign = dtHilSfResult.ExtendedProperties["FilterFlagOwnDocuments"] as string;
                FilemanagerFormKey queryFormKey = dtHilSfResult.ExtendedProperties.ContainsKey("FormKey") ? (FilemanagerFormKey)dtHilSfResult.ExtendedProperties["FormKey"] : FilemanagerFormKey.NotSet;
                if (!forceSet && fkPersonSign != null && fkPersonSign.Equals(fkPerson.ToString(), StringComparison.OrdinalIgnoreCase)
                    && queryFormKey == formKey)
                    return;

            }

            // Starts from a fresh copy of all meta categories with a Visible column, which is true
            // by default.
            dtHilSfResult = dtHilSfAll.Copy();
            var colVisibile = new DataColumn("Visible", typeof(bool));
            colVisibile.DefaultValue = true;
            dtHilSfResult.Columns.Add(colVisibile);
            DoFilterFlagOwnDocuments(dtHilSfResult, filterFlagOwnDocuments);

            if (formKey != FilemanagerFormKey.NotSet)
            {
                if (DtSourceSaferFiles != null)
                    DtSourceSaferFiles.Columns["FK_FilemanagerForm"].DefaultValue = (int)formKey;

                var stFixedIsSet = GetSTFixed((int)formKey);
                // Per-form mapping rows. A category's ShowFileType is set when any mapping row for
                // it shows, and Visible and UploadFileType when any allows upload. For example, a
                // mapping for category 12 with Show true and Upload false gives Show true, Upload
                // false and Visible false; an unmapped category gets false for all three.
                var rows = DsMetaDaten.Tables["hilFileManagerFormToST"].AsEnumerable().
                                            Where(dr => Convert.ToInt32(dr["FK_FilemanagerForm"]) == (int)formKey).
                                            Select(dr => new
                                                             {
                                                                 FK_ST = dr.Field<int>("FK_ST"),
                                                                 ShowFileType = dr.Field<bool>("ShowFileType"),
                                                                 UploadFileType = dr.Field<bool>("UploadFileType")
                                                             }).ToArray();
                var rowsA = dtHilSfResult.Select();
                for (var i = 0; i < rowsA.Length; i++)
                {
                    var rowA = rowsA[i];
                    var fk_ST = rowA.Field<int>("PK_ST");
                    rowA["ShowFileType"] = rows.FirstOrDefault(a => a.FK_ST == fk_ST && a.ShowFileType) != null;
                    rowA["Visible"] = rowA["UploadFileType"] = rows.FirstOrDefault(a => a.FK_ST == fk_ST && a.UploadFileType) != null;
                }
            }

            dtHilSfResult.AcceptChanges();

            // The built table is stored through addDsTable, and the returned instance is the one
            // whose view is filtered to shown categories and stamped for the next cache check.
            dtHilSfResult = addDsTable(dtHilSfResult, true, false, false);
            dtHilSfResult.DefaultView.RowFilter = @"ShowFileType=1";
            dtHilSfResult.ExtendedProperties["FilterFlagOwnDocuments"] = fkPerson.ToString();
            dtHilSfResult.ExtendedProperties["FormKey"] = formKey;
        }

        /// <summary>
        /// With the flag on and files loaded, sets FilterFlagOwnDocuments true only for categories
        /// that occur as SystemFileArt in the files' default view and false for all others. With
        /// the flag off, the column keeps its GetMetaDaten default.
        /// </summary>
        public DataTable DoFilterFlagOwnDocuments(DataTable dtTarget,bool filterFlagOwnDocuments)
        {
            if (dtTarget == null)
                dtTarget = DsMetaDaten.Tables["hilSystemfilekategorien"].Clone();

            if (filterFlagOwnDocuments && DtSourceSaferFiles!=null)
            {
                var rows = dtTarget.Select();
                for (var i = 0; i < rows.Length; i++)
                {
                    rows[i]["FilterFlagOwnDocuments"] = false;
                }
                var dtCalc=DtSourceSaferFiles;
                // Joins on the first column of the category table against each file's
                // SystemFileArt, read as -1 when empty. Files hidden by the view's RowFilter do
                // not count, and Distinct marks each category once.
                var rows2 = dtTarget.AsEnumerable().Join(dtCalc.DefaultView.Cast<DataRowView>(),
                    drSysFileArt => drSysFileArt.Field<int>(0),
                    drFile => drFile.Row.FieldI("SystemFileArt", -1),
                    (drSysFileArt, drFile) => drSysFileArt).Distinct();
                foreach (var row2 in rows2)
                    row2["FilterFlagOwnDocuments"] = true;
                dtTarget.ExtendedProperties["FilterFlagOwnDocumentsDone"] = true;
            }

            return dtTarget;
        }

        /// <summary>
        /// Filtert die Systemfilearten im Javascript Grid
        /// </summary>
        public DataTable FilterSystemFileArtenForWebGrid(FilemanagerFormKey formKey, FilemanagerFormKey formKeyForm = FilemanagerFormKey.NotSet)
        {
            // Builds the category list for the grid without storing it in DsDaten. It does not
            // test for a web app, but it needs the ShowFileType and UploadFileType columns that
            // GetMetaDaten adds only in web apps.
            var dtHilSfAll = DsMetaDaten.Tables["hilSystemfilekategorien"];
            var dtHilSfResult = DsDaten.Tables["hilSystemfilekategorien"];

            if (dtHilSfResult != null)
            {
                FilemanagerFormKey queryFormKey = dtHilSfResult.ExtendedProperties.ContainsKey("FormKey") ? (FilemanagerFormKey)dtHilSfResult.ExtendedProperties["FormKey"] : FilemanagerFormKey.NotSet;
                // Reuses the stored DsDaten table only for the same form key and only while the
                // own-document filter is off; a copy is returned so the stored view filter is
                // untouched.
                if (queryFormKey == formKey && !filterFlagOwnDocuments)
                {
                    var dt = dtHilSfResult.Copy();
                    dt.DefaultView.RowFilter = @"ShowFileType=1 or UploadFileType=1";
                    return dt;
                }

            }

            dtHilSfResult = dtHilSfAll.Copy();
            var colVisibile = new DataColumn("Visible", typeof(bool));
            colVisibile.DefaultValue = true;
            dtHilSfResult.Columns.Add(colVisibile);

            if (formKey != FilemanagerFormKey.NotSet)
            {
                if (DtSourceSaferFiles != null)
                    DtSourceSaferFiles.Columns["FK_FilemanagerForm"].DefaultValue = (int) formKey;
                var stFixedIsSet = GetSTFixed((int) formKey);
                var rows =
                    DsMetaDaten.Tables["hilFileManagerFormToST"].AsEnumerable()
                                                                .Where(
                                                                    dr =>
                                                                    Convert.ToInt32(dr["FK_FilemanagerForm"]) ==
                                                                    (int) formKey)
                                                                .Select(
                                                                    dr =>
                                                                    new
                                                                        {
                                                                            FK_ST = dr.Field<int>("FK_ST"),
                                                                            ShowFileType = dr.Field<bool>("ShowFileType"),
                                                                            UploadFileType = dr.Field<bool>("UploadFileType")
                                                                        })
                                                                .ToArray();
                // A second form restricts the result only when it is set and differs from formKey.
                var formKeyFormActive = !formKey.Equals(formKeyForm) && !FilemanagerFormKey.NotSet.Equals(formKeyForm);
                var rows2 = formKeyFormActive
                                ? DsMetaDaten.Tables["hilFileManagerFormToST"].AsEnumerable()
                                                                              .Where(
                                                                                  dr =>
                                                                                  Convert.ToInt32(
                                                                                      dr["FK_FilemanagerForm"]) ==
                                                                                  (int) formKeyForm)
                                                                              .Select(
                                                                                  dr =>
                                                                                  new
                                                                                      {
                                                                                          FK_ST = dr.Field<int>("FK_ST"),
                                                                                          ShowFileType =
                                                                                      dr.Field<bool>("ShowFileType"),
                                                                                          UploadFileType =
                                                                                      dr.Field<bool>("UploadFileType")
                                                                                      })
                                                                              .ToArray()
                                : null;
                var rowsA = dtHilSfResult.Select();
                for (var i = 0; i < rowsA.Length; i++)
                {
                    var rowA = rowsA[i];
                    var fk_ST =  rowA.Field<int>("PK_ST");
                    // With a second form active, a category needs the flag in both forms. For
                    // example, if it is shown in formKey but not in formKeyForm, ShowFileType
                    // becomes false; without a second form only formKey decides.
                    var showFileTypeInUnionForm = !formKeyFormActive || rows2.FirstOrDefault(a => a.FK_ST == fk_ST && a.ShowFileType) != null;
                    rowA["ShowFileType"] = showFileTypeInUnionForm && rows.FirstOrDefault(a => a.FK_ST == fk_ST && a.ShowFileType) != null;
                    var uploadFileTypeInUnionForm = !formKeyFormActive || rows2.FirstOrDefault(a => (a.FK_ST== fk_ST && a.UploadFileType)) != null;
                    rowA["Visible"] = rowA["UploadFileType"] = uploadFileTypeInUnionForm && rows.FirstOrDefault(a => a.FK_ST == fk_ST && a.UploadFileType) != null;
                }
            }
            dtHilSfResult.AcceptChanges();
            // The grid sees every category that can be either shown or uploaded, unlike the portal
            // table, which filters on ShowFileType alone.
            dtHilSfResult.DefaultView.RowFilter = @"ShowFileType=1 or UploadFileType=1";
            dtHilSfResult.ExtendedProperties["FormKey"] = formKey;
            return dtHilSfResult;
        }

        /// <summary>
        /// For non-empty keys, runs the check procedure with the workflow and link flags as "1" or
        /// "0", discards its result and refreshes that document in DsDaten from the database.
        /// </summary>
        public void CheckDokumentHasFK_Objekt(Guid fk_Dokument, Guid fk_Objekt, bool inWorkflow, bool asLink)
        {
            if (fk_Dokument != Guid.Empty && fk_Objekt != Guid.Empty)
            {
                var dt = getDataAccessObject("CheckDokumentFK_Objekt").GetDaten(new[] { fk_Dokument.ToString(), fk_Objekt.ToString(), inWorkflow ? "1" : "0", asLink ? "1" : "0" });
                dt.Dispose();
                Refresh(DsDaten, fk_Dokument.ToString(), Midetec.eCLib.User.ComputerInfo.ComputerName);
            }
        }

        /// <summary>
        /// Liste der verknüpften Personen für bestimmte Workflows
        /// </summary>
        /// <param name="pk_docs">Liste von PK_Docs aus dem SourceSafer</param>
        /// <param name="jobid">JobID des Workflows</param>
        public DataTable GetLinkedPersons(string pk_docs, Guid jobid)
        {
            // pk_docs is passed as one string together with the workflow's job id.
            IDataAccessLayerBase.IDataAccessObject ida = getDataAccessObject("DocumentLinkedPersons");
            return ida.GetDaten(new[] { pk_docs, jobid.ToString() });
        }

        public enum DocumentWebStatus
        {
            /// <summary>
            /// -2 is also the key of the extra first row that GetMetaDaten inserts into
            /// hilDocumentWebStatusFilter.
            /// </summary>
            NotSet = -2,

            AktivfrWeb = 3059198,

            Aktiv = 3501688,

            Inaktiv = 3501689
        }

        public enum DokumentpruefstatusEnum
        {
            NotSet=0,
            
            Dokument_geprüft_und_ok = 3060997,

            Dokument_in_Prüfung = 3060998,

            noch_nicht_geprüft = 3060999,

            Dokument_geprüft_aber_Mängel = 3061515
        }
    }
}
