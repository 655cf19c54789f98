using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using GemBox.Spreadsheet;

namespace Midetec.eCLib.PExport
{
    /// <summary>
    /// The base to export to an excel workbook.
    /// </summary>
    public class ExportExcelBase : ExportsBase
    {
        #region private Members
        /// <summary>
        /// A dummy value for optional parameters.
        /// </summary>
        protected readonly object miss = Missing.Value;
        #endregion

        #region Structs
        /// <summary>
        /// Global options for the excel writer.
        /// </summary>
        [Serializable]
        public struct ExportExcelOptions
        {
            #region Members
            /// <summary>
            /// Ob die Kopfzeile geschrieben werden soll.
            /// </summary>
            public bool WriteHeadLine;
            /// <summary>
            /// Ob der original Spaltenname geschrieben werden soll oder die Caption.
            /// </summary>
            public bool WriteOrgColumnNames;
            /// <summary>
            /// Ob für jeden Datensatz gleich viele Zellen vorhanden
            /// sein sollen.(wird mit 'DbNull.Value' aufgefüllt.)
            /// </summary>
            public bool ColumnPadding;
            /// <summary>
            /// Ob die Optionen benutzt werden sollen oder die Defaultoptionen.
            /// </summary>
            public bool UseOptions;
            /// <summary>
            /// Ob das Tabellenlayout geschrieben werden soll.
            /// </summary>
            public bool FormatSheet;
            /// <summary>
            /// Wie viele Zeilen pro Sheet geschrieben werden sollen.
            /// </summary>
            public int LinesPerSheet;
            /// <summary>
            /// Ob die Spaltenbreite automatisch angepasst werden soll.
            /// </summary>
            public bool ColumnAutoSize;
            /// <summary>
            /// Die maximalen Zeilen welche in ein Sheet geschrieben werden dürfen.
            /// </summary>
            public const int MaxSheetRows = 65536;
            /// <summary>
            /// Die minimalen Zeilen welche in ein Sheet geschrieben werden dürfen.
            /// </summary>
            public const int MinSheetRows = 2;
            /// <summary>
            /// Die maximale Länge des SheetNames.
            /// </summary>
            public const int MaxLenSheetName = 30;
            #endregion
        }

        #endregion

        /// <summary>
        /// Die Optionen des Exporters.
        /// </summary>
        public ExportExcelOptions Options;

        #region Events
		/// <summary>
		/// Raised when the excel object is created, and ready to be customized.
		/// Setting the PropertyOverride will override the corresponding propery in the options class. 
		/// </summary>
        public event EventHandler<CancelExcelFileEventArgs> ExcelObjectCreated;

		/// <summary>
		/// Raised before a data table is written to a worksheet.
		/// Allows write privileges to the output table and the worksheet.
		/// </summary>
        public event EventHandler<BeforeWriteTableEventArgs> BeforeWriteTable;

		/// <summary>
		/// Raised after a table is written to a worksheet.
		/// Allows read privileges to the output table and the worksheet.
		/// </summary>
        public event EventHandler<AfterWriteTableEventArgs> AfterWriteTable;

		/// <summary>
		/// Raised before a sheet is created. 
		/// Allows AccessTo allocate custom sheets in the excel file.
		/// </summary>
        public event EventHandler<ExcelFileEventArgs> BeforeCreateSheet;
        #endregion

        #region Constructors
        /// <summary>
        /// Creates an excel-export engine.
        /// </summary>
        public ExportExcelBase()
            : this(3, "Excel (xls)", "Excel (*.xls)|*.xls", "xls")
        {
        }

		/// <summary>
		/// Creates an excel-export engine.
		/// </summary>
		/// <param name="possibilityID">The ID of the possibility.</param>
		/// <param name="possibilityName">The name of the possibility.</param>
		/// <param name="dateiFilter">The filter which file types are allowed.</param>
		/// <param name="defExtention">The deffault extention if the user does not supply one.</param>
        public ExportExcelBase(int possibilityID, string possibilityName, string dateiFilter, string defExtention)
            : base(possibilityID, possibilityName, dateiFilter, defExtention)
        {
            // Defaults are set before any SetOptions call, with LinesPerSheet at the sheet
            // maximum.
            ResetOptions();
        }
        #endregion
        #region IExportBase Members

        /// <summary>
        /// Startet den Export der Daten.
        /// </summary>
        public override void ExportStart()
        {
            try
            {
                if (!Abort) GetMaxSteps();

                if (!Abort)
                {
                    WriteGembox();
                }
            }
            catch (Exception EX)
            {
                raiseExportError(EX, true);
            }
            ExportDaten = null;
            properties = null;
            // Forces collection after the large workbook objects are released.
            GC.WaitForPendingFinalizers();
            GC.Collect();
            raiseExportComplete();
        }

        /// <summary>
        /// Schreibt den Export in einen Stream.
        /// </summary>
        /// <param name="stream">Ist das Stream</param>
        public override void ExportStart(Stream stream)
        {
            // ExportStart sets properties to null, so the file name has to be captured first.
            ExportPropertiesBase exportProperties = properties;
            ExportStart();

            // The workbook is first saved to FullFileName and then copied into the stream; the
            // file stays on disk afterwards.
            if (!Abort)
            {
                FileStream fsInput = null;
                try
                {
                    // Uses the name as captured here; WriteGembox may have changed the extension
                    // on that same object.
                    fsInput = File.Open(exportProperties.FullFileName, FileMode.Open);
                }
                catch (Exception ex)
                {
                    raiseExportError(ex, true);
                    return;
                }
                long byteLength = fsInput.Length;
                BinaryReader fileRead = new BinaryReader(fsInput);
                BinaryWriter fileWrite = new BinaryWriter(stream);
                // Der BinaryReader kann nur 2^31 bytes auf einmal lesen
                while (byteLength > 2147483647)
                {
                    // Copies in blocks of int.MaxValue because ReadBytes takes an int count.
                    fileWrite.Write(fileRead.ReadBytes(Int32.MaxValue)); // read from #1
                    byteLength -= 2147483647;
                }
                fileWrite.Write(fileRead.ReadBytes((int)byteLength));
                fileWrite.Flush();
                fileRead.Close();
                fsInput.Close();
            }
        }

		/// <summary>
		/// Gets a value indicating whether this exporter supports exporting to tabs.
		/// </summary>
		public override bool SupportsTabs
		{
			get
			{
				return true;
			}
		}

        #endregion

		/// <summary>
		/// Gets a value defining fileformat to export to with the method WriteGembox
		/// </summary>
		protected virtual SaveOptions SaveOptions
		{
			get
			{
				return SaveOptions.XlsDefault;
			}
		}

        #region private Method
        /// <summary>
        /// Setzt die Optionen zurück auf Default-Werte.
        /// </summary>
        private void ResetOptions()
        {
            Options = new ExportExcelOptions();
            Options.UseOptions = true;
            Options.WriteOrgColumnNames = false;
            Options.WriteHeadLine = true;
            Options.ColumnPadding = true;
            Options.LinesPerSheet = ExportExcelOptions.MaxSheetRows;
            Options.ColumnAutoSize = true;
            Options.FormatSheet = true;
        }
        #endregion
        #region Methods
        /// <summary>
        /// Set the export options.
        /// </summary>
        public override void SetOptions(object Options)
        {
            if (Options == null)
                ResetOptions();
            else
            {
                if (Options.GetType() == typeof(ExportExcelOptions))
                {
                    if (((ExportExcelOptions)Options).UseOptions)
                        this.Options = (ExportExcelOptions)Options;
                }
                else if (Options.GetType() == typeof(Hashtable))
                {
                    Hashtable OPT = (Hashtable)Options;
                    if (OPT.Contains(this.ExportPossibilitieID))
                    {
                        ExportExcelOptions tempOption = (ExportExcelOptions)OPT[this.ExportPossibilitieID];
                        if (tempOption.UseOptions)
                            this.Options = tempOption;
                    }

                }
            }
        }

        /// <summary>
        /// Returns a the export options that are currently used.
        /// </summary>
        public override object GetOptions()
        {
            return Options;
        }

        /// <summary>
        /// Counts the columns of all tables in ExportData.
        /// </summary>
        protected int GetMaxCols()
        {
            int retVal = 0;
            foreach (DataTable TempTable in ExportData.Tables)
            {
                for (int i = 0; i < TempTable.Columns.Count; i++)
                {
                    if (ExporterBase.IsInternColumn(TempTable.Columns[i])) continue;
                    retVal++;  // incr. number of columns
                }
            }
            return retVal;
        }

        /// <summary>
        /// Gibt den SheetName für die Exceldatei zurück.
        /// Dabei wird geprüft ob der Name erlaubt ist (keine :\/?*[] Zeichen)
        /// Und auf LenMaxSheetName begrenzt, da Excel maximal 31 Zeichen erlaubt.
        /// Dabei wird die Länge durch den Index und den Namen begrenzt.
        /// xls:31 = Index:SheetName (30 + 1 = 31);
        /// </summary>
        /// <param name="Name">Der Name</param>
        /// <param name="Index">der Index</param>
        /// <returns>Der gültige Sheetname</returns>
        protected string GetSheetName(string Name, string Index)
        {
            string notAllowed = ":\\/?*[]";
            string retVal = Name;
            // Entferne unzulässige Zeichen
            if (retVal.IndexOfAny(notAllowed.ToCharArray()) >= 0)
            {
                foreach (char c in notAllowed.ToCharArray())
                {
                    retVal = retVal.Replace(c.ToString(), "");
                }
            }
            // LenMaxSheetName begrenzen
            if (retVal.Length + Index.Length <= ExportExcelOptions.MaxLenSheetName + 1)
                return retVal + Index;
            else
                return retVal.Substring(0, ExportExcelOptions.MaxLenSheetName - 3) + "...";
        }

        protected struct FoundRowsStatus
        {
            public DataRow[] Rows;
            public DataTable Table;
            public bool RowsFound
            {
                get
                {
                    return ((Rows == null || Rows.Length == 0) ? false : true);
                }
            }
            public int RowColumsCount
            {
                get
                {
                    return (Table != null) ? Table.Columns.Count : -1;
                }
            }
        }
        #endregion

        #region GemBox version

       /// <summary>
        /// Writes the owner data to an excel file.
        /// </summary>
        private void WriteGembox()
        {
            // The license must be set before any ExcelFile is created.
            SpreadsheetInfo.SetLicense("YOUR-GEMBOX-LICENSE-KEY");

			// The excel sheet instance variable
            var excelSheet = new ExcelFile();

            // Fire excelObjectCreated if anyone is subscribed. 
            // Set properties if you want to override the global properties.
            if (ExcelObjectCreated != null)
            {
				// init.
                CancelExcelFileEventArgs e = new CancelExcelFileEventArgs(excelSheet, null);
                ExcelObjectCreated(this, e);
                // A handler may supply a different workbook, which is then used for the rest of
                // the export.
                if (e.ExcelFile != null && excelSheet != e.ExcelFile)
                    excelSheet = e.ExcelFile;
                if (e.Cancel)
                {
                    Abort = true;
                    return;
                }
                // With a handler attached, FormatSheet and ColumnAutoSize always come from the
                // event args, and AutoSize defaults to false.
                Options.FormatSheet = e.FormatSheet;
                Options.ColumnAutoSize = e.AutoSize;
            }

			// Remove the header from the available lines in the sheet.
            if (Options.WriteHeadLine) --Options.LinesPerSheet;

            // Add step.
            Step();

            // Write the FlatExportTable
            if (FlatExportTable != null)
            {
                // Only the first word of SortColumn is checked, so "Name DESC" is tested as
                // "Name".
                if (!string.IsNullOrEmpty(this.Properties.SortColumn)
                    && FlatExportTable.Columns.Contains(Properties.SortColumn.Split(new[]{' '})[0]))
                    FlatExportTable.DefaultView.Sort = this.Properties.SortColumn;
                this.WriteTableToSheet(excelSheet, this.FlatExportTable.DefaultView, new TableOptions());
                // add the workbook name and sheet count.
                Step();
            }

            // loop through
            foreach (DataTable exportTable in ExportData.Tables)
            {
                // The indexer throws if a table has no entry in TableOptions.
                TableOptions exportTableOptions = this.TableOptions[exportTable.TableName];

                if (exportTableOptions.ExportSeparateTab)
                {
                    if (String.IsNullOrEmpty(exportTableOptions.TabName))
                        exportTableOptions.TabName = exportTable.TableName;
                    this.WriteTableToSheet(excelSheet, exportTable.DefaultView, exportTableOptions);
                    Step();
                }
            }

            // The extension is forced to the default, replacing any other extension after the last
            // dot.
            if (!this.properties.FullFileName.ToLower().EndsWith("."+DateiDefaultExt))
            {
                string filename = this.properties.FullFileName;
                if (Path.GetFileName(filename).IndexOf(".") > 0)
                    filename = filename.Substring(0, filename.LastIndexOf("."));
                filename += "." + DateiDefaultExt;
                this.properties.FullFileName = filename;
            }

            // Write the file.
            excelSheet.Save(this.properties.FullFileName, SaveOptions);
        }

        private void WriteTableToSheet(ExcelFile ef, DataView view, TableOptions options)
        {
            // remove dataset specific.
            view.Table.PrimaryKey = null;
            // Removes the columns from the source table itself, so the caller's data changes too.
            if (view.Table.Columns.Contains("PK_Eindeutig"))
                view.Table.Columns.Remove(view.Table.Columns["PK_Eindeutig"]);
            if (view.Table.Columns.Contains("IDExportJob"))
                view.Table.Columns.Remove(view.Table.Columns["IDExportJob"]);
            if (view.Table.Columns.Contains("PK_PersonJob"))
                view.Table.Columns.Remove("PK_PersonJob");

            // make a copy of the data table to avoid version problems.
            DataTable dtImp = new DataTable();
            foreach (DataColumn dc in view.Table.Columns)
            {
                // Guid columns are copied as strings for writing into cells.
                if (dc.DataType == typeof(Guid))
                    dtImp.Columns.Add(dc.ColumnName, typeof(string));
                else
                    dtImp.Columns.Add(dc.ColumnName, dc.DataType);
            }

            // split up to tables per sheet.
            int sheetCount = 0;
            int linesInCurSheet = 0;
            foreach (DataRowView dataRow in view)
            {
                // The excel has reached maximum number of rows per list sheet
                dtImp.LoadDataRow(dataRow.Row.ItemArray, true);
                ++linesInCurSheet;
                
                // When the row count is an exact multiple of LinesPerSheet, the final write after
                // the loop produces an extra empty sheet.
                if (linesInCurSheet == Options.LinesPerSheet)
                {
                    this.WriteSheet(ef, dtImp, sheetCount, options);
                    ++sheetCount;
                    dtImp.Clear();
                    linesInCurSheet = 0;
                }
            }

            // Writes the remaining rows, or an empty sheet when the view has none.
            this.WriteSheet(ef, dtImp, sheetCount, options);
            dtImp.Dispose();
        }

        private void WriteSheet(ExcelFile ef, DataTable dtImp, int sheetCount, TableOptions options)
        {
            Step();
            ExcelWorksheet ws = null;

            if (BeforeCreateSheet != null)
            {
                ExcelFileEventArgs e = new ExcelFileEventArgs(ef, null);
                BeforeCreateSheet(this, e);
                ws = e.Worksheet;
            }
            // if not created by event. generate a new sheet.
            if (ws == null)
            {
                int maxName = ExportExcelOptions.MaxLenSheetName;
                string frmName = "{0}";
                if (sheetCount > 0)
                {
                    int indLen = sheetCount.ToString().Length;
                    // For example, sheet index 12 takes 2 digits plus the underscore, leaving 27
                    // characters of the name.
                    maxName = maxName - indLen - 1; // 1 für den Unterstrich
                    frmName = "{0}_{1}";
                }
                string sheetName = properties.Name;
                if (!string.IsNullOrEmpty(options.TabName)) sheetName = options.TabName;
                if (maxName > sheetName.Length) maxName = sheetName.Length;
                sheetName = string.Format(frmName, sheetName.Substring(0, maxName), sheetCount);
                ws = ef.Worksheets.Add(sheetName);
            }
            Step();
            int startRow = 0;
            int startColumn = 0;
            bool writeHeader = this.Options.WriteHeadLine;
            // Raise the BeforeWriteTable Event
            // subscribers are allowed to move the start position of the table.
            if (this.BeforeWriteTable != null)
            {
                var e = new BeforeWriteTableEventArgs(ef, ws);
                BeforeWriteTable(this, e);
                startRow = e.StartRow;
                startColumn = e.StartColumn;
                // Formatting below still assumes the table starts at A1 and uses
                // Options.WriteHeadLine, so a moved table or a changed header flag is styled at
                // the wrong cells.
                writeHeader = e.WriteHeader;
            }

            InsertDataTableOptions opt = new InsertDataTableOptions(startRow, startColumn);
            opt.ColumnHeaders = writeHeader;
            ws.InsertDataTable(dtImp, opt);

            // Raise the AfterWriteTable Event
            if (this.AfterWriteTable != null)
            {
                var e = new AfterWriteTableEventArgs(ef, ws);
                e.Table = dtImp;
                this.AfterWriteTable(this, e);
            }

            Step();
            // default values to boldstyle
            CellStyle stile = new CellStyle();
            CellStyle stile2 = new CellStyle();

            if (Options.FormatSheet)
            {
                stile.HorizontalAlignment = HorizontalAlignmentStyle.Center;
                stile.VerticalAlignment = VerticalAlignmentStyle.Center;
                stile.Font.Weight = ExcelFont.BoldWeight;
                stile.Borders.SetBorders(MultipleBorders.Outside, System.Drawing.Color.Black, LineStyle.Medium);
                stile.FillPattern.SetSolid(System.Drawing.Color.FromArgb(224, 235, 249));

                stile2.HorizontalAlignment = HorizontalAlignmentStyle.Left;
                stile2.VerticalAlignment = VerticalAlignmentStyle.Center;
                stile2.Font.Weight = ExcelFont.NormalWeight;
                stile2.Borders.SetBorders(MultipleBorders.Outside, System.Drawing.Color.Black, LineStyle.Medium);

                stile2.WrapText = true;
                Step();
            }

            Step();
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            Step();
            string dateFormatString = culture.DateTimeFormat.ShortDatePattern;
            int nRows = dtImp.Rows.Count;
            int nCols = dtImp.Columns.Count;
            for (int i = 0; i < nCols; i++)
            {
                Step();
                if (Options.WriteHeadLine && Options.FormatSheet)
                    ws.Cells[0, i].Style = stile;

                // Sets the min and the max width of the column
                if (Options.ColumnAutoSize)
                    ws.Columns[i].AutoFit(1.2, ws.Rows[0], ws.Rows[Math.Min(nRows + 1, 100)]);

                // format the columns by type.
                if (dtImp.Columns[i].DataType == typeof(DateTime))
                    ws.Columns[i].Style.NumberFormat = dateFormatString;
                else if (dtImp.Columns[i].DataType == typeof(String))
                    ws.Columns[i].Style.NumberFormat = "@";  // default Text
            }

            if (Options.FormatSheet)
            {
                CellRange range = null;
                if (nRows > 0)
                {
                    int dc = nCols == 0 ? 0 : nCols - 1;
                    if (Options.WriteHeadLine)
                        range = ws.Cells.GetSubrangeAbsolute(1, 0, nRows, dc);
                    else
                        range = ws.Cells.GetSubrangeAbsolute(0, 0, nRows - 1, dc);
                }
                // Raises the GemBox limit on cells per group operation to cover the whole table,
                // and never sets it below 10.
                if ((nRows + 1) * nCols > 10)
                    ef.GroupMethodsAffectedCellsLimit = (nRows + 1) * nCols;
                else
                    ef.GroupMethodsAffectedCellsLimit = 10;
                if (range != null)
                    range.Style = stile2;
                Step();

                // AutoFit rows
                for (int i = 0; i <= nRows; i++)
                {
                    ws.Rows[i].AutoFit();
                }
                Step();
            }

            Step();
        }

        #endregion
    }
}
