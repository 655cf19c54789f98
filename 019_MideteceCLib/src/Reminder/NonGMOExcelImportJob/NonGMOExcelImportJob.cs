/*
 * Imports product invoice numbers from the first worksheet of an .xlsx file, writes a per-row
 * result log into a Log subfolder beside it and attaches the file to the uploading person. doJob
 * drives the sequence: it opens an import record with Begin and passes its key into readExcelFile,
 * which collects the rows and hands them to ImportData. It then feeds the returned table to
 * WriteLogFile and, if the first row names an uploader, to AttachFileToPerson, before calling End.
 * The table returned by ImportData is the shared state, and the log and the upload read its
 * ErrorMessage and FK_Person_Upload columns.
 */
namespace Midetec.eCLib.Reminder.NonGMOExcelImportJob
{
    using Midetec.eCLib.Allgemein.Logging;
    using ValnoVio.DocumentManagerBase;
    using ValnoVio.DocumentManager;
    using System;
    using System.Data;
    using System.IO;
    using GemBox.Spreadsheet;
    using Midetec.Core.Diagnostics;

    /// <summary>
    /// Import NonGMO invoice numbers via an Excel file (*.xlsx)
    /// </summary>
    public class NonGMOExcelImportJob : BaseTimerJob
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="data"></param>
        public NonGMOExcelImportJob(ReminderSettingsInfo data)
            : base(data)
        {
            // The GemBox license is set in the constructor so that it is in place before
            // readExcelFile calls ExcelFile.Load.
            SpreadsheetInfo.SetLicense("GEMBOX-LICENSE-KEY");
        }

        /// <summary>
        /// reads the Excelfile
        /// </summary>
        /// <param name="filename">filename of the Excel file</param>
        /// <param name="fk_ExcelImport">PK of the record of the entity ExcelImport</param>
        /// <returns>containing data as DataTable</returns>
        private DataTable readExcelFile(string filename, Guid fk_ExcelImport)
        {
            ExcelFile xlsx = ExcelFile.Load(filename);
            NonGMOExcelImportData data = new NonGMOExcelImportData();
            // The table is created with the import record key before any AddRow, so every added
            // row belongs to the import opened in doJob.
            data.CreateTable(fk_ExcelImport);
            // Only the first worksheet is read; any further sheets in the workbook are ignored.
            foreach (ExcelRow row in xlsx.Worksheets[0].Rows)
            {
                // Row index 0 is treated as a header and skipped, so data starts on the second
                // spreadsheet row.
                if (row.Index > 0)
                {
                    string ProductID = "";
                    // Empty cells have a null Value and become an empty string; numeric cells are
                    // turned into text with ToString.
                    if (row.Cells[0].Value != null)
                        ProductID = row.Cells[0].Value.ToString();

                    string InvoiceNumber = "";
                    if (row.Cells[1].Value != null)
                        InvoiceNumber = row.Cells[1].Value.ToString();

                    string ReplacesInvoiceNumber = "";
                    if (row.Cells[2].Value != null)
                        ReplacesInvoiceNumber = row.Cells[2].Value.ToString();

                    // A row without a product ID is dropped even when its invoice columns are
                    // filled, so blank trailing rows add nothing.
                    if (!string.IsNullOrEmpty(ProductID))
                        data.AddRow(ProductID, InvoiceNumber, ReplacesInvoiceNumber);
                }
            }

            // The returned table is what doJob and WriteLogFile read, including the ErrorMessage,
            // ProductID and FK_Person_Upload columns.
            return data.ImportData();
        }

        /// <summary>
        /// Write log file
        /// </summary>
        /// <param name="datailData"></param>
        /// <param name="logfilename"></param>
        /// <param name="excelFileName"></param>
        private void WriteLogFile(DataTable datailData, string logfilename, string excelFileName)
        {
            using (StreamWriter writer = new StreamWriter(logfilename))
            {
                writer.WriteLine("Logfile for Excel filename: " + excelFileName);
                writer.WriteLine();

                int allErrors = 0;
                int countRows = datailData.Rows.Count;
                string replaceInvoiceNo = "";
                string invoiceNo = "";

                writer.WriteLine("Count of rows: " + countRows.ToString());

                foreach (DataRow row in datailData.Rows)
                {
                    // A database null in a DataRow is DBNull.Value rather than null, and its
                    // ToString is empty, so such a cell prints as a blank.
                    if (row["InvoiceNumber"] != null)
                        invoiceNo = row["InvoiceNumber"].ToString();
                    else
                        invoiceNo = "";
                    if (row["ReplacesInvoiceNo"] != null)
                        replaceInvoiceNo = row["ReplacesInvoiceNo"].ToString();
                    else
                        replaceInvoiceNo = "";

                    // A row counts as an error only when ErrorMessage has non-empty text; every
                    // other row is logged as imported.
                    if (row["ErrorMessage"] != null && !string.IsNullOrEmpty(row["ErrorMessage"].ToString()))
                    {
                        writer.WriteLine(string.Format("Error: {0} for ProductId: {1} - Invoice No: {2} - Replace Invoice No: {3}", row["ErrorMessage"], row["ProductID"], invoiceNo, replaceInvoiceNo));
                        allErrors++;
                    }
                    else
                    {
                        writer.WriteLine(string.Format("Import successfully for ProductId: {0} - Invoice No: {1} - Replace Invoice No: {2}", row["ProductID"], invoiceNo, replaceInvoiceNo));
                    }
                }

                writer.WriteLine();

                if (allErrors == 0)
                    writer.WriteLine("The excel data was successfully imported!");
                else
                    writer.WriteLine("There occured {0} errors.", allErrors);

                writer.Close();
            }
        }

        /// <summary>
        /// Attach file to person
        /// </summary>
        /// <param name="pk_person">PK of person</param>
        /// <param name="fileInfo"></param>
        private void AttachFileToPerson(Guid pk_person, FileInfo fileInfo)
        {
            try
            {
                var dm = new DocumentManager();
                dm.Transfer(ValnoVio.DocumentManagerBase.TransferArt.Document, fileInfo, pk_person, null, null, 368,
                        "automatic import", DateTime.Today, "automatic import of invoice numbers from an excel file", DocumentManagerBase.FilemanagerFormKey.NonGMO);
                // -> Tabelle: t_intactk_filemanager; Wert Form,  	      Key für Eintrag Kunde (Kunde;)   = 368
                // -> Tabelle: t_intactk_filemanager; Wert Form,  	      Key für Eintrag NonGMOImport     = 34
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed, so a failed upload does not stop doJob
                // from calling End and returning true.
                Log.Error(string.Format("Error while upload the file ({1}) to the person with PK = {0}. ErrorMessage: {2}", pk_person, fileInfo.FullName, ex.Message), ex,
                    new LogData
                    {
                        {"user", User.PK_Person},
                        {"sprache", Data.SpracheDefault},
                        {"kategorie", Data.Bezeichnung}
                    });
            }
        }

        /// <summary>
        /// Import NonGMO Invoices via an Excel file (*.xlsx)
        /// </summary>
        /// <param name="excelFile">Excel *.xlsx file</param>
        /// <returns></returns>
        public bool doJob(FileInfo excelFile)
        {
            NonGMOExcelImport excelImport = new NonGMOExcelImport();
            // Begin returns the key of the new import record, which links the rows read below to
            // this import.
            Guid fk_ExcelImport = excelImport.Begin(excelFile.FullName);
            DataTable importData = this.readExcelFile(excelFile.FullName, fk_ExcelImport);

            // For a file named prices.xlsx this gives <folder>\Log\<yyyy-MM-dd>_prices.log, using
            // today's local date. A second run on the same day overwrites that log.
            string logfilename = excelFile.DirectoryName + @"\Log\" + DateTime.Today.ToString("yyyy-MM-dd_") + excelFile.Name.Replace(".xlsx", ".log");
            // CreateDirectory does nothing when the Log folder already exists.
            Directory.CreateDirectory(Path.GetDirectoryName(logfilename));
            WriteLogFile(importData, logfilename, excelFile.Name);

            //Upload the Excelfile to the metadata table FilemanagerFormKey -> NonGMO
            if (importData.Rows.Count > 0 && importData.Rows[0]["FK_Person_Upload"] != null && !string.IsNullOrEmpty(importData.Rows[0]["FK_Person_Upload"].ToString()))
            {
                // Only the first row's uploader is used; the file is attached to that one person
                // for the whole import.
                string fk_person = importData.Rows[0]["FK_Person_Upload"].ToString();
                AttachFileToPerson(new Guid(fk_person), excelFile);
            }

            // End runs only when the steps above complete without an exception. An exception from
            // Begin, the load or the log write leaves this method before End and before the
            // return.
            excelImport.End();
            return true;
        }
    }
}
