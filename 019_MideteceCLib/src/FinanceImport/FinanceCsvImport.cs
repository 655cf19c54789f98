/*
 * Reads a CSV finance file into a DataTable. The first row gives the column names, and reading
 * stops at the first empty row.
 */
using System.Text;
using System.IO;
using GemBox.Spreadsheet;
using System.Data;

namespace Midetec.eCLib.FinanceImport
{
    public class FinanceCsvImport : IFinanceImport
    {
        public DataTable Load(string pathToFile)
        {
            SpreadsheetInfo.SetLicense("YOUR-GEMBOX-LICENSE-KEY");

            using (Stream fs = new FileStream(pathToFile, FileMode.Open, FileAccess.Read))
            {
                // DetectCsvType reads from the stream to work out the CSV format, so the next line
                // moves the stream back to its start before the real load.
                var csv_type = Midetec.eCLib.UploadExcel.UploadExcel.DetectCsvType(new StreamReader(fs, Encoding.Default, true));
                fs.Seek(0, SeekOrigin.Begin);
                
                var excelFile = ExcelFile.Load(new StreamReader(fs, Encoding.Default, true), new CsvLoadOptions(csv_type));

                //Get the active worksheet.
                ExcelWorksheet worksheet = excelFile.Worksheets.ActiveWorksheet;
                // The first row becomes the column names. Any rows after the first empty row are
                // dropped.
                DataTable dt = worksheet.CreateDataTable(new CreateDataTableOptions()
                {
                    ColumnHeaders = true,
                    ExtractDataOptions = ExtractDataOptions.StopAtFirstEmptyRow
                });

                return dt;
            }
        }
    }
}
