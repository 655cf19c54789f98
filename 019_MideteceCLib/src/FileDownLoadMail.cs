/*
 * Loads the recipients of automated turnover-declaration mails, picks the mail template row for a
 * declaration type and processing status, and turns each mail row into an Excel file that is
 * uploaded to the document manager. Callers build the metadata with GetMetaDaten before the
 * category lookups, since those read tables it creates, and load recipients with GetDaten, whose
 * rows then feed the static exportFileToSourceSafer overloads. The export chain runs from the
 * row-based overload to the one that builds a file name, and then to the one that writes, uploads
 * and deletes the temp file. PrepareTurnoverDeclarationExport only registers event handlers on the
 * exporter; they fill a downloaded Excel template with localized headings when the export runs.
 * The metadata DataSet is static, so all instances share it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Midetec.Core;
using ValnoVio.Shared;
using System.Data;
using System.IO;
using ValnoVio.DocumentManager;
using ValnoVio.DocumentManagerBase;
using System.Web.Mail;
using Midetec.ActiveDirectoryAccessClient;
using ValnoVio.eCInterfaces;
using Newtonsoft.Json;
using DocUtil;
using System.Net.Mail;
using System.Windows.Forms;
using Objekt = Midetec.eCLib.Objekt;
using GemBox;
using GemBox.Spreadsheet;
using Midetec.eCLib.UmsatzDeklarationLizenzen;
using System.Linq;
namespace Midetec.eCLib
{
    /// <summary>
    /// Holds the state of one mail run: the declaration keys still to mail, the processing status
    /// that selects the template, and the recipient table loaded into DsDaten.
    /// </summary>
    public class FileDownLoadMail : eCDataLib, IDataLib
    {
        /// <summary>
        /// Static, so one metadata DataSet serves every instance; rebuilding it in one instance
        /// replaces it for all.
        /// </summary>
        private static DataSet _dsMeta = null;

        public const string STR_FILE_DL_MAIL = "FileDownLoadMail";
        /// <summary>
        /// Name of the recipient table inside DsDaten, read back by DtFileDownLoadMailPersonen.
        /// </summary>
        public const string STR_FILE_DL_PERSONEN = "FileDownLoadMailPersonen";
        /// <summary>
        /// Passed as the first argument of addDsTable by both GetDaten overloads.
        /// </summary>
        public const string STR_UD_FILE_DL_MAIL = "UmsatzDeklaraionFileDownLoadMail";
        
        public FileDownLoadMail(List<Guid> pk_Arr, UmsatzDeklarationLizenzGebuehrenBearbeitungsStatus status)
        {
            // Keeps the caller's list itself, not a copy, so removePKs later shrinks the list the
            // caller passed in.
            this.PK_Array = pk_Arr;
            this.Status = status;
        }

        /// <summary>
        /// Loads a mail template based from eCert.
        /// </summary>
        /// <param name="pk_Arr">List of UmsatzDeklarationLizenzGebuehren PKs to set which mail needs to be sent out</param>
        /// <param name="typ">eCodeKatalog list for UmsatzdeklarationTyp, defines report type</param>
        public void initDefaultRow(List<Guid> pk_Arr, UmsatzdeklarationTypEnum typ)
        {
            // Template selection needs only the automation table. The filter below compares
            // against the integer values of typ and of the Status property, so Status must be set
            // before this call; e.g. typ cast to 2 and Status cast to 5 give a filter ending in "=
            // 2 and ... = 5".
            var _UmsatzDeklarationAutomation = new UmsatzDeklarationAutomation();
            _UmsatzDeklarationAutomation.GetDaten(); // Get information related to all entries of automation table within db.

            //Setzen des Mailtemplates abhängig vom Status
            DataRow[] rows = _UmsatzDeklarationAutomation.DtUmsatzDeklarationAutomation.Select(String.Format("FK_MailVorlage is not null " +
                "and FK_UmsatzdeklarationTyp = {0} " +
                "and FK_UmsatzDeklarationLizenzGebuehrenBearbeitungsStatus = {1}",
                (int)typ, (int)Status));
            
            // at least one mailvorlage exists
            if (rows.Length > 0)
            {
                // When several rows match, the table's row order decides and only the first is
                // kept.
                this.DefaultRow = rows[0];
            }
            else
            {
                // no mailvorlage exists -> fall back to default row or first row
                rows = _UmsatzDeklarationAutomation.DtUmsatzDeklarationAutomation.Select("isDefault = 1");
                // Next comes the isDefault row, which ignores type and status, then simply the
                // first row of the table.
                if (rows.Length > 0)
                {
                    this.DefaultRow = rows[0];
                }
                else if (_UmsatzDeklarationAutomation.DtUmsatzDeklarationAutomation.Rows.Count > 0)
                {
                    this.DefaultRow = _UmsatzDeklarationAutomation.DtUmsatzDeklarationAutomation.Rows[0];
                }
                else
                {
                    // With an empty automation table DefaultRow ends up null, so callers must
                    // check it before use.
                    this.DefaultRow = null;
                }
            }
        }

        /// <summary>
        /// Points the base class's metadata property at the static field, so every instance reads
        /// and replaces the same DataSet.
        /// </summary>
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public override void GetMetaDaten()
        {
            // Each call rebuilds the shared metadata from scratch; the previous DataSet is
            // disposed first.
            if (this.DsMeta != null)
                this.DsMeta.Dispose();
            
            DsMeta = new DataSet();
            DataTable tmp_dt = getDataAccessObject("VerknuepfungsartZuPerson").GetDaten("hilVerknuepfungsArtZuPerson");
            InsertRowForNothingSelected(tmp_dt);

            // AcceptChanges after InsertRowForNothingSelected marks every row, including whatever
            // that call added, as unchanged rather than as a pending insert.
            tmp_dt.AcceptChanges();
            DsMeta.Tables.Add(tmp_dt);

            // A second copy under a CC name gives the CC selection its own table and DefaultView,
            // so filtering one does not change the other.
            DataTable copyTable = tmp_dt.Copy();
            copyTable.TableName = "hilVerknuepfungsArtZuPersonCC";
            DsMeta.Tables.Add(copyTable);

            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("KategorieZuVerknuepfungsartLoc");
            tmp_dt = dao.GetDaten();
            InsertRowForNothingSelected(tmp_dt);
            tmp_dt.AcceptChanges();
            DsMeta.Tables.Add(tmp_dt);

            // Same split for the category table: setFK_VerknuepfungsArt filters the original,
            // setFK_VerknuepfungsArtCC filters this CC copy.
            copyTable = tmp_dt.Copy();
            copyTable.TableName = "KategorieZuVerknuepfungsartLocCC";
            DsMeta.Tables.Add(copyTable);

            // Export definitions are stored as hilExporte and keyed by PK_ExportExport, which lets
            // Rows.Find look them up by key.
            DataTable dt = getDataAccessObject("ExportExport").GetDaten(new string[] { null, false.ToString() }, "hilExporte");
            dt.PrimaryKey = new DataColumn[] { dt.Columns["PK_ExportExport"] };
            DsMeta.Tables.Add(dt);
        }

        public List<Guid> PK_Array
        {
            get; private set;
        }

        /// <summary>
        /// Read by initDefaultRow as the status part of the template filter.
        /// </summary>
        public UmsatzDeklarationLizenzGebuehrenBearbeitungsStatus Status 
        { 
            get; set; 
        }

        /// <summary>
        /// Set only by initDefaultRow; null until that runs and also when the automation table is
        /// empty.
        /// </summary>
        public DataRow DefaultRow
        {
            get; private set;
        }

        public DataTable DtFileDownLoadMailPersonen
        {
            get
            {
                // Returns the table either GetDaten overload loads under this name; before
                // loading, the collection indexer gives null.
                return DsDaten.Tables[FileDownLoadMail.STR_FILE_DL_PERSONEN];
            }
        }

        public string getPK_ArrString(List<Guid> pk_Array)
        {
             // Concatenates the default text of each Guid in list order with no separator; an
             // empty list gives an empty string. The result is the first parameter of the
             // recipient query.
             StringBuilder sb = new StringBuilder();
             for (int i = 0; i < pk_Array.Count; i++) sb.AppendFormat("{0}", pk_Array[i]);

             return sb.ToString();
        }

        public int removePKs(string pk_Name)
        {
            // Select searches all current rows and ignores the MailSent = 0 filter on DefaultView,
            // so every recipient row already marked as sent is found.
            DataRow[] drs = this.DtFileDownLoadMailPersonen.Select("MailSent = 1");
            
            for (int i = 0; i < drs.Length; i++)
            {
                // pk_Name names the column that holds the key to drop. List.Remove deletes only
                // the first equal entry and ignores keys not in the list, and the cast throws when
                // that column is DBNull.
                this.PK_Array.Remove((Guid)drs[i][pk_Name]);
            }
            // The remaining count tells the caller how many declarations still wait for a mail;
            // zero means all are done.
            return this.PK_Array.Count;

        }

        void IDataLib.GetDaten(string[] param)
        {
            DataTable dt = this.addDsTable(FileDownLoadMail.STR_UD_FILE_DL_MAIL, FileDownLoadMail.STR_FILE_DL_PERSONEN, true, param);
            // Views bound to the table's DefaultView now hide rows already sent, while removePKs
            // still reaches them through Select.
            dt.DefaultView.RowFilter = "MailSent = 0";
        }


        /// <summary>
        /// filter mail recipients and related data
        /// userVerkn:      Flag if person is primaray recipient
        /// userVerknCC:    Flag if person is cc recipient
        /// </summary>
        public void GetDaten(List<Guid> pk_Array, 
                            bool userVerkn, 
                            Guid fk_VerknuepfungsartZuPerson, 
                            Guid fk_KategorieZuVerknuepfungsart, 
                            UmsatzDeklarationLizenzGebuehrenBearbeitungsStatus status,
                            bool userVerknCC, 
                            Guid fk_VerknuepfungsartZuPersonCC, 
                            Guid fk_KategorieZuVerknuepfungsartCC)
        {
            // Unbearbeitet is sent as a null parameter, every other status as its integer value in
            // text form.
            string statusValue = null; // unbearbeitet

            if (status != UmsatzDeklarationLizenzGebuehrenBearbeitungsStatus.Unbearbeitet) 
            {
                statusValue = ((int)status).ToString();
            }

            // The eight parameters are positional: keys, main-recipient flag, link type, category,
            // status, then the same three recipient values for CC. Their order must match what
            // addDsTable expects.
            DataTable dt = this.addDsTable(FileDownLoadMail.STR_UD_FILE_DL_MAIL,
                                            FileDownLoadMail.STR_FILE_DL_PERSONEN,
                                            true,
                                            new string[] { getPK_ArrString(pk_Array), 
                                                                                        userVerkn.ToString(), 
                                                                                        fk_VerknuepfungsartZuPerson.ToString(), 
                                                                                        fk_KategorieZuVerknuepfungsart.ToString(),
                                                                                        statusValue, 
                                                                                        userVerknCC.ToString(), 
                                                                                        fk_VerknuepfungsartZuPersonCC.ToString(), 
                                                                                        fk_KategorieZuVerknuepfungsartCC.ToString()});
            
            // Same filter as the interface overload, so bound views show only unsent recipients.
            dt.DefaultView.RowFilter = "MailSent = 0";
        }

        /// <summary>
        /// not used function from ecLib.DatalibBase
        /// </summary>
        public void Update()
        {
        }

        /// <summary>
        /// Determines the FK_KategorieZuVerknuepfungsart for a Verknuepfungsart and Kategorie
        /// </summary>
        /// <param name="fk_VerknuepfungsartZuPerson"></param>
        /// <param name="fk_Kategorie"></param>
        /// <returns></returns>
        public Guid setFK_VerknuepfungsArt(Guid fk_VerknuepfungsartZuPerson, Guid fk_Kategorie)
        {
            // Reads the non-CC category table built by GetMetaDaten; if it is missing, the result
            // stays Guid.Empty.
            DataTable dt = this.DsMeta.Tables["KategorieZuVerknuepfungsartLoc"];
            Guid fk_KategorieZuVerknuepfungsart = Guid.Empty;

            if (dt != null)
            {
                // The RowFilter stays on the table's DefaultView after return, so anything bound
                // to that view then shows only the categories of this link type.
                dt.DefaultView.RowFilter = String.Format("FK_VerknuepfungsartZuPerson = '{0}'", fk_VerknuepfungsartZuPerson);
                if (dt.DefaultView.Count > 0)
                {
                    // Prefers the row whose key equals fk_Kategorie, otherwise falls back to the
                    // first category of the link type in view order. Example: a link type with
                    // categories A and B returns B for fk_Kategorie = B and returns A for an
                    // unknown key.
                    DataRow[] drs = dt.Select(String.Format("FK_VerknuepfungsartZuPerson = '{0}' and PK_KategorieZuVerknuepfungsart = '{1}'", fk_VerknuepfungsartZuPerson, fk_Kategorie));
                    if (drs.Length > 0)
                    {
                        fk_KategorieZuVerknuepfungsart = (Guid)drs[0]["PK_KategorieZuVerknuepfungsart"];
                    }
                    else
                        fk_KategorieZuVerknuepfungsart = (Guid)dt.DefaultView[0]["PK_KategorieZuVerknuepfungsart"];
                }
            }
            return fk_KategorieZuVerknuepfungsart;
        }

        /// <summary>
        /// Same lookup as setFK_VerknuepfungsArt, but on the CC copy, so the CC filter leaves the
        /// main table's view alone.
        /// </summary>
        public Guid setFK_VerknuepfungsArtCC(Guid fk_VerknuepfungsartZuPerson, Guid fk_Kategorie)
        {
            DataTable dt = this.DsMeta.Tables["KategorieZuVerknuepfungsartLocCC"];
            Guid fk_KategorieZuVerknuepfungsart = Guid.Empty;

            if (dt != null)
            {
                dt.DefaultView.RowFilter = String.Format("FK_VerknuepfungsartZuPerson = '{0}'", fk_VerknuepfungsartZuPerson);
                if (dt.DefaultView.Count > 0)
                {
                    DataRow[] drs = dt.Select(String.Format("FK_VerknuepfungsartZuPerson = '{0}' and PK_KategorieZuVerknuepfungsart = '{1}'", fk_VerknuepfungsartZuPerson, fk_Kategorie));
                    if (drs.Length > 0)
                    {
                        fk_KategorieZuVerknuepfungsart = (Guid)drs[0]["PK_KategorieZuVerknuepfungsart"];
                    }
                    else
                        fk_KategorieZuVerknuepfungsart = (Guid)dt.DefaultView[0]["PK_KategorieZuVerknuepfungsart"];
                }
            }
            return fk_KategorieZuVerknuepfungsart;
        }

        /// <summary>
        /// Entry point for a mail row with no progress handlers. The cast throws when FK_ExportUser
        /// is DBNull, and that or any exception from the later overloads ends up in err, with
        /// Guid.Empty returned.
        /// </summary>
        public static Guid exportFileToSourceSafer(DataRow dr, out string err)
        {
            try
            {
                Guid fk_UserExport = (Guid)dr["FK_ExportUser"];
                return exportFileToSourceSafer(fk_UserExport, dr, null, null, null, out err);
            }
            catch (Exception ex)
            {
                err = ex.Message;
                return Guid.Empty;
            }
        }

        public static Guid exportFileToSourceSafer(Guid fk_UserExport, DataRow drMail, PExport.ExporterBase.EventHandlerExportError onErrorHandler, PExport.ExporterBase.EventHandlerExportStep onStepHandler, EventHandler onStopedHandler, out string err)
        {
            Export objBL = new Export();
            // A non-null FK_ExportUser in the row overrides the fk_UserExport argument; DBNull
            // keeps the argument.
            if (drMail["FK_ExportUser"] != null && drMail["FK_ExportUser"] != DBNull.Value)
                fk_UserExport = (Guid)drMail["FK_ExportUser"];
            objBL.GetDataZuExport(fk_UserExport.ToString());

            SourceSafer objSS = new SourceSafer();

            // These casts throw on DBNull; this overload does not catch the exception.
            Guid pk_ULG = (Guid)drMail["FK_UmsatzDeklarationLizenzGebuehren"];
            Guid fk_Person = (Guid)drMail["FK_UmsatzPerson"];

            String Name = Convert.ToString(drMail["NamePerson"]);
            String Lizenznnummer = Convert.ToString(drMail["Nr2"]);

            if (!string.IsNullOrEmpty(Name)) Name = Name.ToLowerInvariant();
            if (!string.IsNullOrEmpty(Lizenznnummer)) Lizenznnummer = Lizenznnummer.ToLowerInvariant();

            // export filename
            String fileName = String.Format("TD-{0}-{3}-{1:d}_{2:d}", Name, drMail["DatumVon"], drMail["DatumBis"],Lizenznnummer).Replace('/', '_');

            // The file name built above has the form TD-name-licence-from_to. Argument 3 is placed
            // second, both dates use the current culture's short date pattern, and slashes become
            // underscores. Example: NamePerson ACME with Nr2 AB-12 gives TD-acme-ab-12- followed
            // by the two dates.
            return exportFileToSourceSafer(fk_UserExport, objBL, objSS, drMail, pk_ULG, fk_Person, fileName, onErrorHandler, onStepHandler, onStopedHandler, out err);
        }

        /// <summary>
        /// Downloads the template document to a local file and returns its path. A failed transfer
        /// throws with the result message, or with Access denied when that message is null.
        /// </summary>
        private static string DownloadExportTemplate(Guid FK_DocumentVorlage, string filename)
        {
            ValnoVio.DocumentManager.DocumentManager dm = new ValnoVio.DocumentManager.DocumentManager();

            ValnoVio.DocumentManagerBase.RenameItem ri = new ValnoVio.DocumentManagerBase.RenameItem(filename);
            var doc = dm.Transfer<ValnoVio.DocumentManagerBase.Document>(ValnoVio.DocumentManagerBase.TransferArt.DownloadExcelVorlage,
               FK_DocumentVorlage,
               DocumentManagerBase.FilemanagerFormKey.None
               );

            if (doc.TotalResult_.Result_.Ok_)
            {
                return doc.LocalFileNameWithPath;
            }
            else
            {
                throw new Exception(doc.TotalResult_.Result_.ResultMessage_ ?? "Access denied");
            }
        }

        private static void CustomizeExcelFileCreated(object sender, PExport.CancelExcelFileEventArgs e)
        {
        }

        public static Guid exportFileToSourceSafer(Guid fk_UserExport, Export blExport, SourceSafer objSS, DataRow drMail, Guid pk_ULG, Guid fk_Person, string fileName, PExport.ExporterBase.EventHandlerExportError onErrorHandler, PExport.ExporterBase.EventHandlerExportStep onStepHandler, EventHandler onStopedHandler, out string err)
        {
            Guid retVal = Guid.Empty;

            // An already uploaded row short-circuits: err is cleared and the stored FK_Document is
            // returned without exporting again, so repeated calls for the same row upload once.
            if ((bool)drMail["AddedToSourceSafer"])
            {
                err = string.Empty;
                return ((Guid)drMail["FK_Document"]);
            }

            const int FK_EXPORT_OBJEKT_LAUFLIZ = 3048326;

            // Drop invalid chars from filename
            char[] invalids = System.IO.Path.GetInvalidFileNameChars();
            // Every character the file system rejects in names becomes an underscore before the
            // temp path is built.
            for (int j = 0; j < invalids.Length; j++) fileName = fileName.Replace(invalids[j], '_');

            // Mache es den Usern nicht zu einfach und lege das File im Temp-Verzeichnis ab.
            // Wenn wir die Datei dann zu Sourcesafer geladen haben verschwindet sie hoffentlich
            var outFileInfo = new FileInfo(System.IO.Path.GetTempPath() + fileName);

            // Appends the counter to the current full name until no file exists, so a name taken
            // three times grows x, x1, x12, x123; the export never overwrites an existing temp
            // file.
            int counter = 1;
            while (outFileInfo.Exists)
            {
                outFileInfo = new FileInfo(outFileInfo.FullName + counter++);
            }

            try
            {
                // The declaration key goes in twice, as the ULG key and as the single query
                // parameter.
                PExport.ExporterBase objExport = blExport.prepareExport(fk_UserExport, pk_ULG, outFileInfo, new string[] { pk_ULG.ToString() });
                
                //Check if type of export is turnover declaration, if yes apply additional functions and css.
                if (drMail.Table.Columns.Contains("FK_UmsatzdeklarationTyp"))
                {
                    // Only rows whose table has FK_UmsatzdeklarationTyp get the template-based
                    // Excel handlers. Such rows must also have the template, language, date and
                    // product-flag columns, or the lookups throw into the catch below.
                    PrepareTurnoverDeclarationExport(objExport, (int)drMail["FK_UmsatzdeklarationTyp"],
                        ConvertEx.GuidFromValue(drMail["FK_ExportTemplateDocument"]), drMail["NamePerson"].ToString(), drMail["Nr2"].ToString(), drMail["Sprache"].ToString(), drMail["DatumVon"].ToString(), drMail["DatumBis"].ToString(), (bool)drMail["isProduktUmsatzDeklaration"]);
                }

                // executeExport can write under another name, so the file object is refreshed from
                // FullFileName. On failure the method returns Guid.Empty, and the finally block
                // still removes the temp file.
                if (blExport.executeExport(objExport, false, onErrorHandler, onStepHandler, onStopedHandler))
                {
                    outFileInfo = new FileInfo(objExport.FullFileName);
                }
                else
                {
                    err = "Export failed";
                    return retVal;
                }
                ValnoVio.DocumentManager.DocumentManager dm = new ValnoVio.DocumentManager.DocumentManager();

                // Transfer errors also raise a modal message box through
                // documentManager_OnErrorTransfer, in addition to the result checked below.
                dm.OnErrorTransfer += documentManager_OnErrorTransfer;

                // Uploads the file under its plain name, linked to the person and the declaration
                // key, with today's date and fixed Export labels.
                var doc = dm.Transfer<ValnoVio.DocumentManagerBase.Document>(ValnoVio.DocumentManagerBase.TransferArt.NoticeItem,
                       outFileInfo.Name,
                       outFileInfo.FullName,
                       fk_Person,
                       null,
                       new Guid[] { pk_ULG }, FK_EXPORT_OBJEKT_LAUFLIZ,
                       "Export",
                       DateTime.Today,
                       "Automated Export",
                       DocumentManagerBase.FilemanagerFormKey.FileDownLoadMail);

                if (doc.TotalResult_.Result_.Ok_)
                {
                    err = string.Empty;

                    //Exported setzen falls Document noch nicht vorhanden war
                    if (outFileInfo.Exists)
                    { 
                        drMail["Exported"] = true;
                        drMail["Filename"] = outFileInfo.Name;
                    }

                    // UmsatzDeklarationLizenzGebühren wurde an SourceSafer versendet
                    drMail["FK_Document"] = doc.PK.Value;
                    // The row is changed in memory only, and nothing here saves it. Once Exported,
                    // Filename, FK_Document and AddedToSourceSafer are stored, the short-circuit
                    // above skips this row.
                    drMail["AddedToSourceSafer"] = true;
                    
                    // spätere Generierung der Verknüpfungen innerhalb LizenzGebühren Tabelle
                    retVal = doc.PK.Value;
                }
                else
                {
                    // A failed upload leaves the row untouched and returns Guid.Empty together
                    // with the document manager's message.
                    err = doc.TotalResult_.Result_.ResultMessage_;
                }
            }
            catch (Exception ex)
            {
                // Any exception from preparing, exporting or uploading becomes err, and the method
                // returns Guid.Empty.
                err = ex.Message;
            }
            finally
            {
                // wir löschen das File wieder weil wir es nicht mehr benötigen
                try
                {
                    // Deletion errors are swallowed so that a locked temp file cannot replace the
                    // real result or error.
                    if (outFileInfo.Exists)
                        outFileInfo.Delete();
                }
                catch { }
            }

            return retVal;
        }

        /// <summary>
        /// Only subscribes handlers; nothing runs until the exporter raises its events, so the call
        /// must come after prepareExport and before executeExport. All arguments are captured by
        /// the lambdas and used at export time.
        /// </summary>
        public static void PrepareTurnoverDeclarationExport(PExport.ExporterBase _Export, int fk_UmsatzdeklarationTyp, Guid fk_ExportTemplateDocument, string namePerson, string nr2, string sprache, string strDatumVon, string strDatumBis, bool produktUmsatz)
        {
            // Appends a sort clause to the generated SQL: product declarations sort by brand and
            // then trade name, all other types by trade name.
            _Export.QueryCreated += (o3, q) => {
                if (fk_UmsatzdeklarationTyp == (int)UmsatzdeklarationTypEnum.Product)
                    q.Sql = q.Sql + " order by [Brands], [Trade name]";
                else
                    q.Sql = q.Sql + " order by [Trade name]";
            };



            // The Excel hooks are attached only once the output object exists, and only when it is
            // an Excel exporter; other outputs get the sort order alone.
            _Export.OutputObjectCreated += (o, e) =>
            {
                PExport.IExportBase outputObj = _Export.GetOutputObject();

                if (outputObj is PExport.ExportExcelBase)
                {
                    var excelOutput = (PExport.ExportExcelBase)outputObj;
                    excelOutput.ExcelObjectCreated += (o1, c) =>
                    {
                        // Instead of a blank workbook, the export loads the template stored under
                        // fk_ExportTemplateDocument. An empty key, or a record with no file,
                        // throws and aborts the export.
                        SourceSafer objSS = new SourceSafer();

                        if (fk_ExportTemplateDocument == Guid.Empty)
                            throw new Exception("Template was not set in database!");

                        objSS.GetDaten(fk_ExportTemplateDocument);

                        if (objSS.DsDaten.Tables["SourceSaferFiles"].Rows.Count > 0)
                        {
                            // das ist der dort hinterlegte Export
                            Guid FK_DocumentVorlage = (Guid)objSS.DsDaten.Tables["SourceSaferFiles"].Rows[0]["PK_Document"];
                            string filename = objSS.DsDaten.Tables["SourceSaferFiles"].Rows[0]["filename"].ToString();
                            string file = DownloadExportTemplate(FK_DocumentVorlage, filename);
                            
                            c.FormatSheet= false;
                            c.AutoSize = true;
                            c.ExcelFile = ExcelFile.Load(file, LoadOptions.XlsDefault);

                        }
                        else
                            throw new Exception("Could not find a excel file template in sourcesafer!");
                    };

                    excelOutput.BeforeCreateSheet += (o3, cs) =>
                    {
                        // Writes into the template's first worksheet rather than a new sheet.
                        cs.Worksheet = cs.ExcelFile.Worksheets[0];
                    };

                    excelOutput.BeforeWriteTable += (o2, w) =>
                    {
                       
                        Objekt objLic = new Objekt();
                        // Data starts at zero-based row 5, below the template's own headings,
                        // which stay because WriteHeader is off. Workbook and sheet are protected,
                        // so only unlocked cells can be edited.
                        w.StartRow = 5;
                        w.WriteHeader = false;
                        w.ExcelFile.Protected = true;
                        w.Worksheet.Protected = true;




                        // Row 0, column 3 gets the person name, followed by a dash and the licence
                        // number when there is one.
                        if ( !string.IsNullOrEmpty(nr2))
                            w.Worksheet.Cells[0, 3].Value = namePerson + " - " + nr2;
                        else
                            w.Worksheet.Cells[0, 3].Value = namePerson;

                        // Row 4, just above the data, is the template's heading row; its current
                        // texts serve as defaults for the localized labels.
                        int row = w.StartRow - 1;
                        int startCol = 0;

                        int ObjektId = 0;
                        string lang = sprache;

                        string productTypeString = produktUmsatz ? "Product Type" : "Consumer Facing"; 

                        // Both branches fill the same cells and differ only in the object holding
                        // the translations and in the labels of columns 4 and 6. Title and period
                        // skip the appended original text, and the period text fills its {0} and
                        // {1} with the two date strings.
                        if (fk_UmsatzdeklarationTyp == (int)UmsatzdeklarationTypEnum.Product)
                        {
                            ObjektId = 3074817;
                            objLic.GetDaten(new string[] { ObjektId.ToString() });
                            w.Worksheet.Cells[1, 3].Value = GetExportLocString(objLic, lang, ObjektId, "Title", w.Worksheet.Cells[1, 3].Value.ToString(), false);
                            w.Worksheet.Cells[2, 3].Value = string.Format(GetExportLocString(objLic, lang, ObjektId, "DatePeriod", "For the period {0} to {1}", false), strDatumVon, strDatumBis);

                            w.Worksheet.Cells[row, startCol + 0].Value = GetExportLocString(objLic, lang, ObjektId, "Licence Holder Reference", w.Worksheet.Cells[row, startCol + 0].Value.ToString());
                            w.Worksheet.Cells[row, startCol + 1].Value = GetExportLocString(objLic, lang, ObjektId, "MSC Reference", w.Worksheet.Cells[row, startCol + 1].Value.ToString());
                            w.Worksheet.Cells[row, startCol + 2].Value = GetExportLocString(objLic, lang, ObjektId, "Trade Name", w.Worksheet.Cells[row, startCol + 2].Value.ToString());
                            w.Worksheet.Cells[row, startCol + 3].Value = GetExportLocString(objLic, lang, ObjektId, "Weight Unit", w.Worksheet.Cells[row, startCol + 3].Value.ToString());
                            w.Worksheet.Cells[row, startCol + 4].Value = GetExportLocString(objLic, lang, ObjektId, "Weight sold", w.Worksheet.Cells[row, startCol + 4].Value.ToString());
                            w.Worksheet.Cells[row, startCol + 5].Value = GetExportLocString(objLic, lang, ObjektId, "Sold Units", w.Worksheet.Cells[row, startCol + 5].Value.ToString());
                            w.Worksheet.Cells[row, startCol + 6].Value = GetExportLocString(objLic, lang, ObjektId, "Sales Value", w.Worksheet.Cells[row, startCol + 6].Value.ToString());
                            w.Worksheet.Cells[row, startCol + 7].Value = GetExportLocString(objLic, lang, ObjektId, "Currency", w.Worksheet.Cells[row, startCol + 7].Value.ToString());
                            w.Worksheet.Cells[row, startCol + 8].Value = GetExportLocString(objLic, lang, ObjektId, "Distribution Countries", w.Worksheet.Cells[row, startCol + 8].Value.ToString());
                            w.Worksheet.Cells[row, startCol + 9].Value = GetExportLocString(objLic, lang, ObjektId, productTypeString, w.Worksheet.Cells[row, startCol + 9].Value.ToString());
                            w.Worksheet.Cells[row, startCol + 10].Value = GetExportLocString(objLic, lang, ObjektId, "Brand", w.Worksheet.Cells[row, startCol + 10].Value.ToString());
                            w.Worksheet.Cells[row, startCol + 11].Value = GetExportLocString(objLic, lang, ObjektId, "Activated On", w.Worksheet.Cells[row, startCol + 11].Value.ToString());
                            w.Worksheet.Cells[row, startCol + 12].Value = GetExportLocString(objLic, lang, ObjektId, "Delisted on", w.Worksheet.Cells[row, startCol + 12].Value.ToString());
                            // Column 13 is optional in the template and is translated only when
                            // the cell and its value exist; columns 0 to 12 must hold a value, or
                            // ToString throws.
                            if (w.Worksheet.Cells[row, startCol + 13] != null && w.Worksheet.Cells[row, startCol + 13].Value != null) w.Worksheet.Cells[row, startCol + 13].Value = GetExportLocString(objLic, lang, ObjektId, "BarcodeNumber", w.Worksheet.Cells[row, startCol + 13].Value.ToString());
                        }
                        else
                        {
                            ObjektId = 3074818;
                            objLic.GetDaten(new string[] { ObjektId.ToString() });
                            w.Worksheet.Cells[1, 3].Value = GetExportLocString(objLic, lang, ObjektId, "Title", w.Worksheet.Cells[1, 3].Value.ToString(), false);
                            w.Worksheet.Cells[2, 3].Value = string.Format(GetExportLocString(objLic, lang, ObjektId, "DatePeriod", "For the period {0} to {1}", false), strDatumVon, strDatumBis);

                            w.Worksheet.Cells[row, startCol + 0].Value = GetExportLocString(objLic, lang, ObjektId, "Licence Holder Reference", w.Worksheet.Cells[row, startCol + 0].Value.ToString());
                            w.Worksheet.Cells[row, startCol + 1].Value = GetExportLocString(objLic, lang, ObjektId, "MSC Reference", w.Worksheet.Cells[row, startCol + 1].Value.ToString());
                            w.Worksheet.Cells[row, startCol + 2].Value = GetExportLocString(objLic, lang, ObjektId, "Trade Name", w.Worksheet.Cells[row, startCol + 2].Value.ToString());
                            w.Worksheet.Cells[row, startCol + 3].Value = GetExportLocString(objLic, lang, ObjektId, "Weight Unit", w.Worksheet.Cells[row, startCol + 3].Value.ToString());
                            w.Worksheet.Cells[row, startCol + 4].Value = GetExportLocString(objLic, lang, ObjektId, "Weight purchased", w.Worksheet.Cells[row, startCol + 4].Value.ToString());
                            w.Worksheet.Cells[row, startCol + 5].Value = GetExportLocString(objLic, lang, ObjektId, "Sold Units", w.Worksheet.Cells[row, startCol + 5].Value.ToString());
                            w.Worksheet.Cells[row, startCol + 6].Value = GetExportLocString(objLic, lang, ObjektId, "Amount Spent", w.Worksheet.Cells[row, startCol + 6].Value.ToString());
                            w.Worksheet.Cells[row, startCol + 7].Value = GetExportLocString(objLic, lang, ObjektId, "Currency", w.Worksheet.Cells[row, startCol + 7].Value.ToString());
                            w.Worksheet.Cells[row, startCol + 8].Value = GetExportLocString(objLic, lang, ObjektId, "Distribution Countries", w.Worksheet.Cells[row, startCol + 8].Value.ToString());
                            w.Worksheet.Cells[row, startCol + 9].Value = GetExportLocString(objLic, lang, ObjektId, productTypeString, w.Worksheet.Cells[row, startCol + 9].Value.ToString());
                            w.Worksheet.Cells[row, startCol + 10].Value = GetExportLocString(objLic, lang, ObjektId, "Brand", w.Worksheet.Cells[row, startCol + 10].Value.ToString());
                            w.Worksheet.Cells[row, startCol + 11].Value = GetExportLocString(objLic, lang, ObjektId, "Activated On", w.Worksheet.Cells[row, startCol + 11].Value.ToString());
                            w.Worksheet.Cells[row, startCol + 12].Value = GetExportLocString(objLic, lang, ObjektId, "Delisted on", w.Worksheet.Cells[row, startCol + 12].Value.ToString());
                            if (w.Worksheet.Cells[row, startCol + 13] != null && w.Worksheet.Cells[row, startCol + 13].Value != null) w.Worksheet.Cells[row, startCol + 13].Value = GetExportLocString(objLic, lang, ObjektId, "BarcodeNumber", w.Worksheet.Cells[row, startCol + 13].Value.ToString());
                        }

                        // Alignment covers all 14 heading columns, including column 13 even when
                        // it is empty.
                        for (int i = 0; i <= 13; i++)
                        {
                            w.Worksheet.Cells[row, startCol + i].Style.VerticalAlignment = VerticalAlignmentStyle.Top;
                        }

                        w.Worksheet.Rows[row].AutoFit();
                        w.Worksheet.Rows[row].Height += 70; // 3 Zeilen abhängig von Font-Größe

                        Einheit objEinheit = new Einheit();
                        // Weight unit short names are written down column 26 from row 4, sorted by
                        // BezeichnungKurz; with three units, rows 4 to 6 are filled.
                        int r = 4;
                        var dt = objEinheit.GetEinheitFaktorCombo(EinheitArt.Weight);
                        foreach (DataRow dr in dt.Select("", "BezeichnungKurz", DataViewRowState.CurrentRows))
                        {
                            w.Worksheet.Cells[r, 26].Value = dr["BezeichnungKurz"].ToString();
                            r++;
                        }

                        // For product declarations the category codes go into column 27 from row
                        // 4, ordered by Reihung.
                        if(produktUmsatz)
                        {
                            DefaultVerarbeitungsprodukt objVerarbeitungsprodukt = new DefaultVerarbeitungsprodukt() ;
                            var produktKategorien = objVerarbeitungsprodukt.HilUmsatzDeklarationProduktKategorieCmb ;
                            r = 4;
                            foreach(DataRow dr in produktKategorien.Select("", "Reihung", DataViewRowState.CurrentRows))
                            {
                                w.Worksheet.Cells[r, 27].Value = dr["Kuerzel"].ToString();
                                r++;
                            }
                        }
                        
                    };

                    excelOutput.AfterWriteTable += (o4, at) =>
                    {
                        // Every type except code 3065017 gets columns 0, 5, 8, 9 and 10 hidden
                        // after the data is written; hidden cells keep their content.
                        if (fk_UmsatzdeklarationTyp != 3065017)
                        {
                            at.Worksheet.Columns[0].Hidden = true;
                            at.Worksheet.Columns[5].Hidden = true;
                            at.Worksheet.Columns[8].Hidden = true;
                            at.Worksheet.Columns[9].Hidden = true;
                            at.Worksheet.Columns[10].Hidden = true;
                        }

                        // Unlocks columns 0 to 19 of every row below the data up to row 9999, so
                        // users can add rows in the protected sheet while headings and written
                        // rows stay locked. For example, 12 data rows make unlocking start at row
                        // 17.
                        for (int i = 5 + at.Table.Rows.Count; i < 10000; i++)
                        {
                            for (int j = 0; j < 20; j++)
                            {
                                at.Worksheet.Cells[i, j].Style.Locked = false;
                            }
                        }
                    };
                }
            };
        }

        /// <summary>
        /// Shorthand that always appends the original text.
        /// </summary>
        private static string GetExportLocString(Objekt obj, string lang, int fk_objekt, string key, string defaultValue)
        {
            return GetExportLocString(obj, lang, fk_objekt, key, defaultValue, true);
        }

        /// <summary>
        /// Resolves the label through the object's attribute named key; when no such attribute
        /// exists, the default comes back unchanged.
        /// </summary>
        private static string GetExportLocString(Objekt obj, string lang, int fk_objekt, string key, string defaultValue, bool addOrigText)
        {
            DataRow[] attrs = obj.DsDaten.Tables["Attribute"].Select(
                string.Format("FK_Objekt = {0} and Bezeichnung = '{1}'", fk_objekt, key));
            string retVal = defaultValue;

            if (attrs.Length > 0)
            {
                DataRow[] loc = obj.DsDaten.Tables["AttributLocalisierung"].Select(
                    string.Format("FK_Attribut = {0} and Sprache = '{1}' and Bezeichnung is not null and Bezeichnung <> ''", attrs[0]["PK_Attribut"], lang));
                // Fallback order is the exact language, then any language with the same prefix
                // (de-CH tries de%) limited to PK > 0, then EN-GB even with an empty text; the
                // first row found wins.
                if (loc.Length == 0)
                {
                    string langWithoutCountry = lang.Split('-')[0];
                    loc = obj.DsDaten.Tables["AttributLocalisierung"].Select(
                        string.Format("FK_Attribut = {0} and Sprache like '{1}%' and PK > 0 and Bezeichnung is not null and Bezeichnung <> ''", attrs[0]["PK_Attribut"], langWithoutCountry));
                }
                if (loc.Length == 0)
                {
                    loc = obj.DsDaten.Tables["AttributLocalisierung"].Select(
                        string.Format("FK_Attribut = {0} and Sprache = '{1}'", attrs[0]["PK_Attribut"], "EN-GB"));
                }
                if (loc.Length > 0)
                    retVal = loc[0]["Bezeichnung"].ToString();
            }

            if (addOrigText)
            {
                // Non-English results that differ from the default get it appended on a new line
                // in parentheses. For lang de-DE, default Currency and translation Waehrung, the
                // result is Waehrung, a newline, then (Currency); an EN-GB language or an equal
                // text returns the bare value.
                if (retVal != null && !retVal.Equals(defaultValue, StringComparison.InvariantCultureIgnoreCase) && lang.ToLower() != "en-gb")
                    return retVal + Environment.NewLine + "(" + defaultValue + ")";
                else
                    return retVal;
            }
            else
                return retVal;
        }

        /// <summary>
        /// Shows a modal error box with generic internal-error texts and blocks the calling thread
        /// until it is closed; no transfer details are shown.
        /// </summary>
        private static void documentManager_OnErrorTransfer(ValnoVio.DocumentManagerBase.TransferArt transferArt, TransferItem transferItem)
        {
            System.Windows.Forms.MessageBox.Show(Midetec.eCMessages.StatusTexte.StatusText(Midetec.eCMessages.StatusMessages.InternalError), Midetec.eCMessages.StatusTexte.StatusText(Midetec.eCMessages.StatusMessages.Error), MessageBoxButtons.OK,
                                               MessageBoxIcon.Asterisk);
        }
    }
}
