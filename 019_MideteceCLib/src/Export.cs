/*
 * Loads export definitions and turns DataViews into spreadsheet downloads. One path reads an
 * export definition and its checked parameters, builds an ExporterBase in prepareExport and starts
 * it through executeExport, which attaches default event handlers. The other path, exportForWeb,
 * renders one worksheet per data view with renderExcelSheet (header rows, column titles and
 * widths, optional detail rows) and renderExcelCell (value conversion, units, borders). The
 * workbook is saved to a MemoryStream as ODS or XLS and written to the page response. The format
 * comes from the "art" query string value and otherwise from a Media default.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Web;

using System.Diagnostics;
using GemBox.Spreadsheet;
using System.Drawing;
using ValnoVio.eCInterfaces;
using Midetec.eCLib.PExport;
using System.Linq;
using System.IO.Compression;
using System.Web.UI;
using System.Web.Script.Serialization;
using IBusinessLayerBase;
using BusinessLayerBase;
using System.Security.Principal;

using System.Collections;

namespace Midetec.eCLib  {
    public class Export : eCDataLib, IDataLib {

        /// <summary>
        /// Static backing field, so every Export instance in the process reads and writes the same
        /// metadata DataSet through _DsMeta.
        /// </summary>
        private static DataSet _dsMeta = null;
        protected override DataSet _DsMeta {
            get { return Export._dsMeta; }
            set { Export._dsMeta = value; }
        }
        /// <summary>
        /// Replaces DsMeta with an empty DataSet; tables such as hilExporte are added afterwards by
        /// GetDaten.
        /// </summary>
        public override void GetMetaDaten() {
            DsMeta = new DataSet();

            System.Data.DataSet ds = DsMeta;
        }

        public void GetDaten(string[] param) {
            // Copy gives a table that belongs to no DataSet, which DsMeta.Tables.Add requires; the
            // source table may already be owned by another set.
            DataTable tab = addDsTable("ExportExport", param).Copy();
            tab.TableName = "hilExporte";
            // The primary key makes Rows.Find by PK_ExportExport possible on hilExporte.
            tab.PrimaryKey = new DataColumn[] { tab.Columns["PK_ExportExport"] };
            tab.Select("", "Bezeichnung");
            // Removing the old table first lets GetDaten be called again without a duplicate-name
            // error from Tables.Add.
            if (DsMeta.Tables.Contains("hilExporte")) DsMeta.Tables.Remove("hilExporte");
            DsMeta.Tables.Add(tab);
        }

        /// <summary>
        /// Loads the parameter rows and the export definition for one FK_ExportUser through
        /// addDsTable; prepareExport reads them back through the ExportExportParameter and
        /// ExportExportDaten properties.
        /// </summary>
        public void GetDataZuExport(string FK_ExportUser) {
            addDsTable("ExportExportParameter", new string[] { FK_ExportUser });
            addDsTable("ExportExport", "ExportExportDaten", true, new string[] { FK_ExportUser });
        }
        /// <summary>
        /// Delegates to ExportsOptions; prepareExport makes the same call when it builds an
        /// exporter.
        /// </summary>
        public Hashtable GetExportUserOptions(string PK_ExportUser) {
           
            ExportsOptions exportOptions = new ExportsOptions();
            return exportOptions.GetExportUserOptions(PK_ExportUser);
          
        }

        

        public void GetDatenStArt(string StArt) {
            DataTable tab = GetHilfsDaten(StArt, eCDataLib.StDeletedRow.Show);
            tab.TableName = "St";
            // Existing St rows are cleared before Merge so the table holds only the rows of the
            // new StArt and none from an earlier call.
            if (DsMetaDaten.Tables.Contains("St")) DsMetaDaten.Tables["St"].Clear();
            DsMetaDaten.Merge(tab);
        }

        /// <summary>
        /// Needs hilStArt in DsMeta with a primary key, because Rows.Find throws on a table without
        /// one.
        /// </summary>
        public void GetDatenStArt(int pkStArt) {
            DataRow row = DsMeta.Tables["hilStArt"].Rows.Find(pkStArt);
            GetDatenStArt(row["Name"].ToString());
        }

        /// <summary>
        /// Writes pending changes of the DsDaten "Export" table inside one transaction.
        /// </summary>
        public void Update() {
            IDataAccessLayerBase.IDataAccessObject da = getDataAccessObject("Export", true);
            try {
                BeginnTran();
                da.Update(DsDaten.Tables["Export"]);
                CommitTran();
            } catch {
                // Any failure rolls the transaction back, and the bare throw rethrows the original
                // exception with its stack trace.
                RollBackTran();
                throw;
            }
        }


        public DataTable ExportExportDaten { get { return DsDaten.Tables["ExportExportDaten"]; } }
        public DataTable ExportExportParameter { get { return DsDaten.Tables["ExportExportParameter"]; } }

        /// <summary>
        /// Attaches the given handlers, or the private defaults when an argument is null, then
        /// starts the exporter. Each call adds handlers with +=, so calling it twice on the same
        /// exporter attaches them twice.
        /// </summary>
        public bool executeExport(ExporterBase _Export, bool asynchronous, ExporterBase.EventHandlerExportError onErrorHandler, ExporterBase.EventHandlerExportStep onStepHandler, EventHandler onStopedHandler) {
            _Export.ExportError += onErrorHandler == null ? new ExporterBase.EventHandlerExportError(_Export_ExportError) : onErrorHandler;
            _Export.ExportStep += onStepHandler == null ? new ExporterBase.EventHandlerExportStep(_Export_ExportStep) : onStepHandler;
            _Export.ExportStoped += onStopedHandler == null ? new System.EventHandler(_Export_ExportStoped) : onStopedHandler;

            // Adds the exporter's DefaultEnding when the name lacks it, e.g. "bericht" with ending
            // ".xls" becomes "bericht.xls"; a name already ending in ".xls" stays unchanged.
            if (!_Export.FullFileName.EndsWith(_Export.DefaultEnding)) _Export.FullFileName = _Export.FullFileName + _Export.DefaultEnding;

            return _Export.StartExport(asynchronous);
        }

        /// <summary>
        /// Initialisiert und sartet einen Export.
        /// </summary>
        /// <param name="fk_ExportUser">Der Export der gestartet werden sollte.</param>
        /// <param name="pk_UmsatzDeklarationLizenzgebuehren"></param>
        /// <param name="destination">Der Pfad, wo das erzeugte Dokument hinterlegt werden sollte.</param>
        /// <param name="asynchronous">Wenn true: wird im Hintergrund gestartet, sonst synchron.</param>
        /// <param name="onErrorHandler">Eventhandler für den Fehlerfall</param>
        /// <param name="onStepHandler">Eventhandler, aufgerufen bei jeden abgearbeiteten Schritt</param>
        /// <param name="onStopedHandler">Eventhandler, der aufgerufen wird, sobald die Arbeit gestoppt wurde.</param>
        /// <param name="fk_Personen"></param>
        /// <returns>true wenn der Export gestartet ist.</returns>
        public bool executeExport(Guid fk_ExportUser, Guid pk_UmsatzDeklarationLizenzgebuehren, FileInfo destination, bool asynchronous, ExporterBase.EventHandlerExportError onErrorHandler, ExporterBase.EventHandlerExportStep onStepHandler, EventHandler onStopedHandler, params string[] fk_Personen) {
            // Builds the exporter with prepareExport and hands it to the overload above, which
            // wires handlers and starts it.
            return executeExport(prepareExport(fk_ExportUser, pk_UmsatzDeklarationLizenzgebuehren, destination, fk_Personen), false, onErrorHandler, onStepHandler, onStopedHandler);
        }

        /// <summary>
        /// Erzeugt aus den Parametern eine Instanz eines Exportes.
        /// </summary>
        /// <param name="fk_ExportUser"></param>
        /// <param name="pk_UmsatzDeklarationLizenzgebuehren"></param>
        /// <param name="destination">Der Pfad, wo das erzeugte Dokument hinterlegt werden sollte.</param>
        /// <param name="fk_Personen"></param>
        /// <returns></returns>
        public ExporterBase prepareExport(Guid fk_ExportUser,Guid pk_UmsatzDeklarationLizenzgebuehren, FileInfo destination, params string[] fk_Personen) {
            ExportPropertiesBase exportProperties = new ExportPropertiesBase();
            ExportParameterBase exportParameter = null;
            DataRow drStandardExport = null;
            List<ExportParameterBase> parameterListe = new List<ExportParameterBase>();

            // The ?. covers a DataSet that has no ExportExportDaten table yet; a missing table or
            // row triggers one reload through GetDataZuExport and a second lookup by the same key.
            drStandardExport = this.ExportExportDaten?.Rows.Find(fk_ExportUser);
            if (drStandardExport == null) {
                GetDataZuExport(fk_ExportUser.ToString());
                drStandardExport = this.ExportExportDaten.Rows.Find(fk_ExportUser);
            }
            exportProperties.FK_Personen = fk_Personen;
            // Direct casts require these definition fields to be non-null and of the exact types
            // Int32, Guid and bool.
            exportProperties.ExportTypeID = (Int32)drStandardExport["FK_StandardExportTyp"];
            exportProperties.FullFileName = destination.FullName;
            exportProperties.Name = drStandardExport["Bezeichnung"].ToString();
            exportProperties.PK_ExportUser = (Guid)drStandardExport["PK_ExportUser"];
            exportProperties.StandAlone = (bool)drStandardExport["StandAlone"];

            // Takes every row of the currently loaded ExportExportParameter table and keeps only
            // those with Checked set to true; unchecked rows never reach the exporter.
            foreach (DataRow parameterRow in this.ExportExportParameter.Rows) {

                if ((bool)parameterRow["Checked"]) {
                    exportParameter = new ExportParameterBase();
                    exportParameter.DatenTypID = (Int32)parameterRow["FK_DatenTyp"];
                    exportParameter.Name = parameterRow["Name"].ToString();
                    exportParameter.PK_Parameter = (Guid)parameterRow["FK_ExportParameter"];
                    exportParameter.Wert = parameterRow["ParameterWert"].ToString();
                    exportParameter.PK_Export = (Guid)parameterRow["FK_Export"];
                    exportParameter.PK_ExportUserZuParameter = (Guid)parameterRow["FK_ExportUserZuParameter"];
                    parameterListe.Add(exportParameter);
                }
            }

            exportProperties.Parameter = parameterListe.ToArray();
            // Options are read freshly for this export user and travel with the properties into
            // the ExporterBase.
            exportProperties.ExportOptions = new ExportsOptions().GetExportUserOptions(fk_ExportUser.ToString());
            ExporterBase export = new ExporterBase(exportProperties);

            return export;
        }
        /// <summary>
        /// Default error handler: an aborting error is rethrown to the caller, and any other error
        /// only writes its stack trace to debug output.
        /// </summary>
        private void _Export_ExportError(Exception error, Boolean Aborted) {
            if (Aborted) throw error;

            System.Diagnostics.Debug.Print(error.StackTrace);
        }

        /// <summary>
        /// Default step and stop handlers do nothing; they exist so the events always have a
        /// subscriber.
        /// </summary>
        private void _Export_ExportStep(Int32 exportCount, Int32 actStep, String toDo) {
        }

        private void _Export_ExportStoped(Object sender, EventArgs e) {
        }


        /// <summary>
        /// Single-sheet web export: builds default columns when none are given, renders the
        /// workbook and writes it to the response.
        /// </summary>
        public void exportForWeb(System.Web.UI.Page page, string sesamColDepth, DataView dv, DataView detailData, string detailColumn, string parentColumn, string fileName, ExportColumns exportColumns, Media defaultMedia) {
            // Default columns come from the table's schema without FK_ columns; see
            // initExportColumns.
            if (exportColumns == null) exportColumns = initExportColumns(dv.Table, false);
            MemoryStream fs = exportExcel(sesamColDepth, dv, detailData, detailColumn, parentColumn, exportColumns, "Export", getMedia(page, defaultMedia));
            renderExportForWeb(page, fs, fileName);
        }


        public void exportForWeb(System.Web.UI.Page page, List<ExportParameter> exportParameterList, string fileName, Media defaultMedia) {
            // Registers the spreadsheet library license before the ExcelFile is created.
            SpreadsheetInfo.SetLicense("YOUR-GEMBOX-LICENSE-KEY");
            ExcelFile ef = new ExcelFile();
            int i = 1;
            foreach (ExportParameter ep in exportParameterList) {
                if (ep.ExportColumns == null) ep.ExportColumns = initExportColumns(ep.Data.Table, false);
                // The number suffix is used only with more than one entry. Because + binds tighter
                // than ??, an explicit TabName is taken unchanged, and only unnamed entries become
                // "Export 1", "Export 2" and so on.
                string postFix = exportParameterList.Count() > 1 ? (" " + i) : "";
                renderExcelSheet(ep.SesamColDepth, ep.Data, ep.DetailData, ep.DetailColumn, ep.ParentColumn, ep.ExportColumns, ef, ep.TabName ?? "Export" + postFix, ep.HeaderInfoText, ep.GroupLevelColumn, ep.NoExportHeaderText, ep.MetaTables);
                i++;
            }
            MemoryStream fs = createFile(getMedia(page, defaultMedia), ef);
            renderExportForWeb(page, fs, fileName);
        }

        /// <summary>
        /// A non-empty "art" query string value overrides defaultMedia; the result is compared with
        /// Media names such as "Excel" or "ODF".
        /// </summary>
        private static string getMedia(System.Web.UI.Page page, Media defaultMedia) {
            string art = page.Request.QueryString["art"];
            if (string.IsNullOrEmpty(art)) art = defaultMedia.ToString();
            return art;
        }

        /// <summary>
        /// Writes the stream as a file download. The format is read again from the query string
        /// with Excel as fallback, and it sets file ending and content type. An "art" value that
        /// names no Media member clears the response and writes nothing.
        /// </summary>
        private static void renderExportForWeb(System.Web.UI.Page page, System.IO.Stream fs, string fileName) {
            if (fileName == null) fileName = "Export";
            string art = getMedia(page, Media.Excel);
            page.Response.Clear();
            if (art == Media.CSV.ToString()) {
                page.Response.Buffer = true;
                // Echoes a posted fileDownloadToken back as a cookie; HttpOnly false keeps it
                // readable by page script.
                if (page.IsPostBack && page.Request.Form["fileDownloadToken"] != null)
                    page.Response.AppendCookie(new HttpCookie("fileDownloadToken", page.Request.Form["fileDownloadToken"]) { HttpOnly = false });
                page.Response.AddHeader("Content-Disposition", string.Format("attachment; filename={0}.csv", fileName));
                page.Response.ContentType = "text/comma-separated-values";
                BinaryReader br = new BinaryReader(fs);
                // The stream is rewound because saving the workbook leaves its position at the
                // end; without this ReadBytes would return nothing.
                br.BaseStream.Position = 0;
                // Convert.ToInt32 of the length limits the download to files below 2 GB.
                page.Response.BinaryWrite(br.ReadBytes(Convert.ToInt32(br.BaseStream.Length)));
                br.Close();
            } else if (art == Media.Excel.ToString() || art == Media.ODF.ToString()) {
                page.Response.Buffer = true;
                if (page.IsPostBack && page.Request.Form["fileDownloadToken"] != null)
                    page.Response.AppendCookie(new HttpCookie("fileDownloadToken", page.Request.Form["fileDownloadToken"]) { HttpOnly = false });

                if (art == Media.Excel.ToString()) {
                    page.Response.AddHeader("Content-Disposition", string.Format("attachment; filename={0}.xls", fileName));
                    page.Response.ContentType = "application/vnd.ms-excel";
                } else {
                    page.Response.AddHeader("Content-Disposition", string.Format("attachment; filename={0}.ods", fileName));
                    page.Response.ContentType = "application/vnd.oasis.opendocument.spreadsheet";
                }
                BinaryReader br = new BinaryReader(fs);
                br.BaseStream.Position = 0;
                page.Response.BinaryWrite(br.ReadBytes(Convert.ToInt32(br.BaseStream.Length)));
                br.Close();
            }
        }




        /// <summary>
        /// Derives export columns from a table's schema. Columns starting with "PK" and the helper
        /// columns ending in EhFaktor or EhText are skipped, and FK_ columns are skipped unless
        /// renderFK is true. A column with a matching "…EhText" sibling becomes a unit column.
        /// Example: Menge, MengeEhText, MengeEhFaktor and FK_Ort yield only Menge, with unit text
        /// from MengeEhText, factor from MengeEhFaktor, fixed fallbacks of 2 decimals and factor 1,
        /// and width 5.
        /// </summary>
        private static ExportColumns initExportColumns(DataTable dt, bool renderFK) {
            ExportColumns columns = new ExportColumns();
            foreach (DataColumn dc in dt.Columns)
                if (!dc.ColumnName.StartsWith("PK") &&
                     !dc.ColumnName.EndsWith("EhFaktor") &&
                     !dc.ColumnName.EndsWith("EhText")) {
                    if (!renderFK && dc.ColumnName.StartsWith("FK_")) {
                        continue;
                    }
                    if (!dt.Columns.Contains(dc.ColumnName + "EhText"))
                        columns.Add(new ExportColumn(dc.ColumnName, dc.ColumnName));
                    else
                        columns.Add(new ExportColumn(dc.ColumnName, dc.ColumnName, dc.ColumnName + "EhText", null, dc.ColumnName + "EhFaktor", null, 2, 1, dc.ColumnName.Length));
                }
            return columns;
        }
        /// <summary>
        /// Settings for one worksheet of the multi-sheet exportForWeb; Data is required, and a null
        /// ExportColumns is filled from Data's table.
        /// </summary>
        public class ExportParameter {
            public ExportParameter() {
            }
            public string SesamColDepth { get; set; }
            public DataView Data { get; set; }
            public DataView DetailData { get; set; }
            public string DetailColumn { get; set; }
            public string ParentColumn { get; set; }
            public ExportColumns ExportColumns { get; set; }
            public string TabName { get; set; }
            public string HeaderInfoText { get; set; }
            public bool NoExportHeaderText { get; set; }
            /// <summary>
            /// Maps a ComboTable name to a lookup from raw cell value to display text; it is passed
            /// through to renderExcelCell.
            /// </summary>
            public Dictionary<string, Dictionary<object, object>> MetaTables { get; set; }
            public string GroupLevelColumn { get; set; }
        }

        /// <summary>
        /// Member names are compared as strings with the "art" query value, so renaming a member
        /// changes the accepted URLs.
        /// </summary>
        public enum Media {
            CSV,
            Excel,
            ODF
        }

        /// <summary>
        /// Renders one sheet, with the header row and no info text or outline column, and saves it
        /// in the given media format.
        /// </summary>
        public MemoryStream exportExcel(string sesamColDepth, DataView dv, DataView detailData, string detailColumn, string parentColumn, ExportColumns columns, string tabelle, string media) { 
        SpreadsheetInfo.SetLicense("YOUR-GEMBOX-LICENSE-KEY");
        ExcelFile ef = new ExcelFile();
        renderExcelSheet(sesamColDepth, dv, detailData, detailColumn, parentColumn, columns, ef, tabelle,null,null);
        return createFile(media, ef);
        }
        
        private static MemoryStream createFile(string media, ExcelFile ef) {
            MemoryStream fs2 = new MemoryStream();
            // ODF is saved as ODS; every other media string, CSV included, is saved as XLS.
            if (media == Media.ODF.ToString())
                ef.Save(fs2, SaveOptions.OdsDefault);
            else
                ef.Save(fs2, SaveOptions.XlsDefault);
            return fs2;
        }
        private void renderExcelSheet(string sesamColDepth, DataView dv, DataView detailData, string detailColumn, string parentColumn, ExportColumns columns, ExcelFile ef, string tabelle,string headerInfoText,string outLineColumn,bool noExportHeaderText = false, Dictionary<string, Dictionary<object, object>> metaData = null) {
            // Sheet names lose a "grd" part and are cut to 31 characters, the spreadsheet limit,
            // e.g. "grdKunden" becomes "Kunden".
            string sheetName = tabelle.Replace("grd", "");
            if (sheetName.Length > 31) sheetName = sheetName.Substring(0, 31);
            ExcelWorksheet ws = ef.Worksheets.Add(sheetName);
            // Only moves outline buttons above the rows; no rows are grouped in this method.
            if (!string.IsNullOrEmpty(outLineColumn))
                ws.ViewOptions.OutlineRowButtonsBelow = false;
            int rowNumber = 0;

            // Fallback header template; {0} receives the export date and time, {1} the current
            // user's name.
            string imexportHeaderText = "Datenexport aus Ecert, exportiert am {0} von {1}";

            if (dv.Table.DataSet != null || (dv.Table != null && LocObjectStoreProvider.Instance["standardmethoden"] != null)) {
                string exportHeaderText = LocObjectStoreProvider.Instance["standardmethoden"].GetText("ExcelExportHeader", "");
                string exportHeaderBy = LocObjectStoreProvider.Instance["standardmethoden"].GetText("ExcelExportBy", "");
                if (!string.IsNullOrEmpty(exportHeaderText)) {
                    // Localized texts, when present, rebuild the template as header + " {0} " + by
                    // + " {1}" with the same placeholders.
                    imexportHeaderText = exportHeaderText.Trim() + " {0} " + exportHeaderBy.Trim() + " {1}";
                }
            }

            string dateFormat2 = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern + " " +
                                System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern;
            if (!noExportHeaderText) {
                ws.Cells[rowNumber, 0].Value = string.Format(imexportHeaderText, System.DateTime.Now.ToString(dateFormat2), ((IIdentity)BusinessBaseObject.Ticket.User).Name);
                ws.Rows[rowNumber].Height = 360;
                ws.Cells[rowNumber, 0].Style.VerticalAlignment = VerticalAlignmentStyle.Top;
                rowNumber++;
                if (!string.IsNullOrEmpty(headerInfoText)) {
                    ws.Cells[rowNumber, 0].Value = headerInfoText;
                    ws.Rows[rowNumber].Height = 360;
                    ws.Cells[rowNumber, 0].Style.VerticalAlignment = VerticalAlignmentStyle.Top;
                    rowNumber++;
                }
            }
            // Header cells are centered, bold, framed with a thin black outside border and given a
            // pale blue pattern background.
            CellStyle csHeader = (new CellStyle() { HorizontalAlignment = HorizontalAlignmentStyle.Center, VerticalAlignment = VerticalAlignmentStyle.Center, Font = { Weight = ExcelFont.BoldWeight } });
            csHeader.Borders.SetBorders(MultipleBorders.Outside, Color.Black, LineStyle.Thin);
            csHeader.FillPattern.PatternBackgroundColor = Color.FromArgb(224, 235, 249);

            System.Globalization.DateTimeFormatInfo dfInfo = System.Threading.Thread.CurrentThread.CurrentCulture.DateTimeFormat;
            string dateFormat = dfInfo.ShortDatePattern + " " +
                                dfInfo.ShortTimePattern;
            string dateOnlyFormat = dfInfo.ShortDatePattern;
            string timeOnlyFormat = dfInfo.ShortTimePattern;
            string hilIdent = "";

            // Walks the columns and writes one title cell each. Columns whose name has no match in
            // the table, or whose table column starts with PK_, are removed from the caller's
            // ExportColumns list. i is decreased so the element that moves into the freed index is
            // not skipped.
            for (int i = 0; i < columns.Count; i++) {
                string fieldname = columns[i].ColumnName;
                if (string.IsNullOrEmpty(fieldname)) continue;
                // A "__ExcelParentText" suffix is stripped before lookup, so such a column reads
                // the same table field as its base name.
                DataColumn dc = dv.Table.Columns[fieldname.Replace("__ExcelParentText", "")];
                if (dc == null) {
                    columns.Remove(columns[i]);
                    i--; ;
                    continue;
                }
                if (dc.ColumnName.StartsWith("PK_")) {
                               columns.Remove(columns[i]);
                    i--;
                    continue;
                }
                string spalttitle = columns[i].ColumnTitle ?? columns[i].ColumnName;
                ws.Cells[rowNumber, i].Value = spalttitle.Replace("<br>"," ").Replace("<br />"," ");
                ws.Cells[rowNumber, i].Style = csHeader;

                // Date and time columns get a width from the culture pattern length plus two
                // characters, in units of 1/256 character; e.g. "dd.MM.yyyy" gives (10 + 2) * 256
                // = 3072.
                if (dc.DataType == typeof(System.DateTime) || dc.DataType == typeof(System.TimeSpan)) {
                    if (columns[i].DateTimeAsFormat == ExportColumn.DateTimeFormat.Date)
                        ws.Columns[i].Width = (dateOnlyFormat.Length + 2) * 256;
                    else if (columns[i].DateTimeAsFormat == ExportColumn.DateTimeFormat.Time)
                        ws.Columns[i].Width = (timeOnlyFormat.Length + 2) * 256;
                    else
                        ws.Columns[i].Width = (dateFormat.Length + 2) * 256;
                } else {
                    // A configured Width is scaled by 50 and wins only when it is wider than the
                    // title-based width. Example: title "Name" with Width 100 gives 5000 against
                    // 2304, so 5000. With Width 5 it gives 250, so the fallback applies: titles
                    // under 15 characters get 15 * 256, longer ones (length + 5) * 256.
                    if (columns[i].Width > 0 && (spalttitle.Length + 5) * 256 < columns[i].Width * 50) {
                        ws.Columns[i].Width = columns[i].Width * 50;
                    } else {
                        ws.Columns[i].Width = (spalttitle.Length < 15 ? 15 : spalttitle.Length + 5) * 256;
                    }
                }
            }
            rowNumber++;

            // With detail data, each parent row yields one output row per matching detail row. A
            // parent with no matching details yields none. A row whose parent ident equals the one
            // just processed is skipped, which removes only consecutive duplicates.
            foreach (DataRowView drv in dv) {
                int rowDetailNum = 1;
                if (detailData != null && parentColumn != null && detailColumn != null) {
                    string ident = drv[parentColumn].ToString();
                    if (hilIdent == ident) continue;

                    // Single quotes are doubled so a key value such as O'Brien stays a valid
                    // RowFilter literal.
                    detailData.RowFilter = detailColumn + "='" + drv[parentColumn].ToString().Replace("'", "''") + "'";
                    rowDetailNum = detailData.Count;
                    hilIdent = ident;
                }
                for (int rowDetail = 0; rowDetail < rowDetailNum; rowDetail++) {
                    DataRowView drvCell = drv;
                    int sesamBlanks = 0;
                    // A depth value from sesamColDepth indents the first cell; a value that does
                    // not parse leaves sesamBlanks at 0.
                    if (!string.IsNullOrEmpty(sesamColDepth)) int.TryParse(drvCell[sesamColDepth].ToString(), out sesamBlanks);
                    for (int i = 0; i < columns.Count; i++) {
                        DataColumn dc = dv.Table.Columns[columns[i].ColumnName.Replace("__ExcelParentText", "")];
                        // drvCell is not reset within the row, so the columns after a detail
                        // column also read from the current detail row.
                        if (columns[i].isDetailColumn)
                            drvCell = detailData[rowDetail];
                        string currentDateFormat = dateFormat;
                        if (columns[i].DateTimeAsFormat == ExportColumn.DateTimeFormat.Date)
                            currentDateFormat = dateOnlyFormat;
                        else if (columns[i].DateTimeAsFormat == ExportColumn.DateTimeFormat.Time)
                            currentDateFormat = timeOnlyFormat;
                        renderExcelCell(sesamBlanks, columns, ws, currentDateFormat, rowNumber, drvCell, i, dc,metaData);
                    }

                    rowNumber++;
                }
            }
            // Draws a top border on the row after the last data row, which closes the table frame
            // at the bottom.
            for (int i = 0; i < columns.Count; i++) {
                ws.Cells[rowNumber, i].Style.Borders.SetBorders(MultipleBorders.Top, Color.Black, LineStyle.Thin);
            }
        }

        /// <summary>
        /// Writes one cell: picks the value, converts it by the column's data type, adds frame
        /// borders on the outer columns and sets a number format for dates, unit columns or
        /// StringFormat.
        /// </summary>
        private void renderExcelCell(int sesamBlanks, ExportColumns columns, ExcelWorksheet ws, string dateFormat, int rowNumber, DataRowView drv, int j, DataColumn dc, Dictionary<string, Dictionary<object, object>> metaData = null) {

            object value = drv[columns[j].ColumnName.Replace("__ExcelParentText", "")];

            // Joins the template's {Name} fields that exist in the row with ", ". Example:
            // "{Strasse} {Ort}" splits into "Strasse" and "Ort" and gives "Hauptweg 1, Bern";
            // names not found in the table are dropped, and a trailing ", " is cut off.
            if (!string.IsNullOrEmpty(columns[j].MergeTemplate)) {
                string[] aColumns = columns[j].MergeTemplate.Split('{');
                var ds = from tCol in aColumns
                         where tCol.Contains("}")
                         select tCol.Split('}')[0];

                var dd = from ttCol in ds
                         where drv.Row.Table.Columns.Contains(ttCol)
                         select ttCol;

                string mergeValue = dd.Aggregate("", (current, ttCol) => current + string.Format("{0}{1}", (current == "" || current.EndsWith(", ") ? "" : ", "), drv[ttCol]));
                value = mergeValue.EndsWith(", ") ? mergeValue.Substring(0, mergeValue.Length - 2) : mergeValue;
            }

            if (ExcelFile.SupportsType(dc.DataType)) {
                // HTML from the grid is flattened: "<ul><li>a</li><li>b</li></ul>" becomes "a, b",
                // "<br/>" becomes ", ", "<br />" a line break, and entities are decoded last.
                if (dc.DataType == typeof(string))
                    ws.Cells[rowNumber, j].Value = HttpUtility.HtmlDecode(value.ToString().Replace("</li><li>", ", ").Replace("<ul><li>", "").Replace("</li></ul>", "").Replace("<br/>", ", ").Replace("<br />", System.Environment.NewLine).Replace("<span>", "").Replace("</span>", ""));
                else if (dc.DataType == typeof(DateTime) && value != DBNull.Value) {
                    try {
                        // Dates are written as text in the column's chosen format; if formatting
                        // fails, the raw value is stored instead.
                        ws.Cells[rowNumber, j].Value = ((DateTime)value).ToString(dateFormat);
                    } catch (System.Exception) {
                        ws.Cells[rowNumber, j].Value = value;
                    }
                } else if (columns[j].ComboColumn && columns[j].ComboTable != null && metaData[columns[j].ComboTable] != null) {
                    Dictionary<object, object> diz = metaData[columns[j].ComboTable];
                    // A value missing from the lookup produces an empty cell rather than the raw
                    // key.
                    if (diz.ContainsKey(value))
                        ws.Cells[rowNumber, j].Value = string.Format("{0}", diz[value]);
                    else
                        ws.Cells[rowNumber, j].Value = "";
                } else 
                    ws.Cells[rowNumber, j].Value = value;
            } else if (dc.DataType == typeof(System.TimeSpan)) {
                if (value != DBNull.Value) {
                    try {
                        // A TimeSpan is added to today's date so it can be formatted with the date
                        // or time pattern, e.g. 01:30 with "HH:mm" gives "01:30". A null value
                        // leaves the cell empty.
                        DateTime dtTimeSpan = DateTime.Today;
                        dtTimeSpan = dtTimeSpan + (TimeSpan)value;
                        ws.Cells[rowNumber, j].Value = dtTimeSpan.ToString(dateFormat);
                    } catch (System.Exception) {
                        ws.Cells[rowNumber, j].Value = value.ToString();
                    }
                }
            } else if (columns[j].ComboColumn && columns[j].ComboTable != null && metaData[columns[j].ComboTable] != null) {
                Dictionary<object, object> diz = metaData[columns[j].ComboTable];
                if (diz.ContainsKey(value))
                    ws.Cells[rowNumber, j].Value = string.Format("{0}", diz[value]);
                else
                    ws.Cells[rowNumber, j].Value = "";
            } else
                ws.Cells[rowNumber, j].Value = value.ToString();

            if (j == 0) {
                ws.Cells[rowNumber, j].Style.Borders.SetBorders(MultipleBorders.Left, Color.Black, LineStyle.Thin);
                // Each depth level adds two leading spaces, e.g. depth 2 turns "Abc" into "
                // Abc".
                if (sesamBlanks != 0) {
                    int tempLength = ws.Cells[rowNumber, j].Value.ToString().Length;
                    ws.Cells[rowNumber, j].Value = ws.Cells[rowNumber, j].Value.ToString().PadLeft(tempLength + (sesamBlanks * 2));
                }
            }
            if (j == columns.Count - 1)
                ws.Cells[rowNumber, j].Style.Borders.SetBorders(MultipleBorders.Right, Color.Black, LineStyle.Thin);


            if (dc.DataType == typeof(System.DateTime)) {
                // The .NET designator " tt" is replaced by " AM/PM", the spreadsheet equivalent
                // for 12-hour formats.
                ws.Cells[rowNumber, j].Style.NumberFormat = dateFormat.Replace(" tt", " AM/PM");

            } else if (!string.IsNullOrEmpty(columns[j].ColEHText) || !string.IsNullOrEmpty(columns[j].EHText)) {
                if (drv[columns[j].ColumnName] != DBNull.Value) {
                    // The factor comes from the row's ColEHFaktor value when present and not "0",
                    // otherwise from a non-zero EHFaktor, otherwise 1, so a division by zero
                    // cannot occur here.
                    double ehFaktor = 1.0;
                    if (CheckColumn(drv.Row, columns[j].ColEHFaktor) && drv[columns[j].ColEHFaktor].ToString() != "0")
                        ehFaktor = Convert.ToDouble(drv[columns[j].ColEHFaktor]);
                    else if (columns[j].EHFaktor != 0)
                        ehFaktor = columns[j].EHFaktor;

                    // Example: 2500 with factor 1000, unit text "kg" and 2 places gives the value
                    // 2.5 with format 0.00" kg", shown as "2.50 kg".
                    double doubleValue = Convert.ToDouble(drv[columns[j].ColumnName]);
                    doubleValue = doubleValue / ehFaktor;
                    ws.Cells[rowNumber, j].Value = doubleValue;

                    string ehText = columns[j].EHText;
                    if (CheckColumn(drv.Row, columns[j].ColEHText))
                        ehText = drv[columns[j].ColEHText].ToString();

                    int ehStellen = columns[j].EHStellen;
                    // A row value in ColEHStellen overrides EHStellen; a value that is present but
                    // does not parse means zero decimal places.
                    if (CheckColumn(drv.Row, columns[j].ColEHStellen) && !int.TryParse(StringFromColumn(drv.Row, columns[j].ColEHStellen), out ehStellen)) ehStellen = 0;

                    // Zero places gives the format "#"; n places give "0." followed by n zeros.
                    string numberFormatString = ehStellen > 0 ? "0." : "#";
                    while (ehStellen-- > 0) numberFormatString = numberFormatString + "0";
                    ws.Cells[rowNumber, j].Style.NumberFormat = string.Format("{0}\" {1}\"", numberFormatString, ehText);
                }
            } else if (!string.IsNullOrEmpty(columns[j].StringFormat)) {
                // StringFormat is used only when the column is neither a DateTime nor a unit
                // column.
                ws.Cells[rowNumber, j].Style.NumberFormat = columns[j].StringFormat;
            }
        }
    }

    /// <summary>The columns of one export, in output order.</summary>
    public class ExportColumns : List<ExportColumn> {
    }

    /// <summary>
    /// Describes one output column: source field, title, width, date/time display, unit handling,
    /// merge template and value lookup.
    /// </summary>
    public class ExportColumn {
        /// <summary>
        /// Every constructor chains here, so ComboColumn starts false and date/time columns show
        /// date and time unless changed.
        /// </summary>
        public ExportColumn() {
            ComboColumn = false;
            DateTimeAsFormat = ExportColumn.DateTimeFormat.DateTime;
        }
        public ExportColumn(string columnName, string columnTitle)
            : this() {
            ColumnName = columnName;
            ColumnTitle = columnTitle;
        }
        public ExportColumn(string columnName, string columnTitle, int width)
            : this(columnName, columnTitle) {
            Width = width;
        }
        public ExportColumn(string columnName, string columnTitle, string stringFormat)
            : this(columnName, columnTitle) {
            StringFormat = stringFormat;
        }
        /// <summary>
        /// Unit column: the col* arguments name row fields that supply unit text, decimal places
        /// and divisor per row; ehText, ehStellen and ehFaktor are the fallbacks when those fields
        /// are absent.
        /// </summary>
        public ExportColumn(string columnName, string columnTitle, string colEHText, string colEHStellen, string colEHFaktor, string ehText, int ehStellen, double ehFaktor, int width)
            : this(columnName, columnTitle, width) {
            ColEHText = colEHText;
            ColEHStellen = colEHStellen;
            ColEHFaktor = colEHFaktor;
            EHText = ehText;
            EHStellen = ehStellen;
            EHFaktor = ehFaktor;
        }

        /// <summary>
        /// Lookup column: values are translated through the metaData dictionary named by comboTable
        /// when the sheet is rendered.
        /// </summary>
        public ExportColumn(string columnName, string columnTitle, int width,bool comboColumn, string comboTable)
            : this(columnName, columnTitle, width) {
                ComboColumn = comboColumn;
                ComboTable = comboTable;
        }



        /// <summary>
        /// Selects the pattern for both the column width and the cell text: short date, short time,
        /// or both.
        /// </summary>
        public enum DateTimeFormat {
            DateTime,
            Date,
            Time
        }
        public string ColumnName { get; set; }
        public string ColumnTitle { get; set; }
        
            /// <summary>
            /// Zum Formatieren des Spaltenwertes. Füri gg. Format , bitte den D2 - n Codierungen unter https://msdn.microsoft.com/en-us/library/dwhawy9k(v=vs.110).aspx nachschlagen.
            /// </summary>
        public string StringFormat { get; set; }

        // Da sind die berechnungsteile drinnen:
        public string ColEHText { get; set; }
        /// <summary>
        /// Name of a row field with the decimal places; when it exists but does not parse, zero
        /// places are used.
        /// </summary>
        public string ColEHStellen { get; set; }
        public string ColEHFaktor { get; set; }
        public string EHText { get; set; }
        public int EHStellen { get; set; }
        /// <summary>
        /// Divisor used when the row supplies no factor; 0 counts as unset and falls back to 1.
        /// </summary>
        public double EHFaktor { get; set; }
        /// <summary>
        /// When true, the cell and every later cell of the same output row read from the current
        /// detail row instead of the parent row.
        /// </summary>
        public bool isDetailColumn { get; set; }

        /// <summary>
        /// Breite der Spalte 1 - 255
        /// </summary>
        public int Width { get; set; }

        /// <summary>
        /// es können Spalten zusmmengefasst werden (GrkLkw) Textvorlage mit INScritps
        /// </summary>
        public string MergeTemplate { get; set; }

        /// <summary>
        /// Only together with a non-null ComboTable does renderExcelCell translate values through
        /// metaData.
        /// </summary>
        public bool ComboColumn { get; set; }
        public string ComboTable { get; set; }
        public DateTimeFormat DateTimeAsFormat { get; set; }

        /// <summary>
        /// Returns the field name, so a column prints as its ColumnName wherever it is converted to
        /// text.
        /// </summary>
        public override string ToString() {
            return ColumnName;
        }
    }
};
