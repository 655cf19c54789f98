/*
 * Reads the active worksheet of an xlsx finance file into a DataTable. Its first column is changed
 * to text, so a number keeps the way it is shown in the sheet.
 */
using System;
using System.Data;
using GemBox.Spreadsheet;

namespace Midetec.eCLib.FinanceImport
{
    public class FinanceExcelImport : IFinanceImport
    {
        public DataTable Load(string pathToFile)
        {
            SpreadsheetInfo.SetLicense("YOUR-GEMBOX-LICENSE-KEY");

            // The file is always loaded as xlsx, whatever its extension is.
            var excelFile = ExcelFile.Load(pathToFile, LoadOptions.XlsxDefault);

            //Get the active worksheet.
            ExcelWorksheet worksheet = excelFile.Worksheets.ActiveWorksheet;
            DataTable dt = worksheet.CreateDataTable(new CreateDataTableOptions()
            {
                ColumnHeaders = true,
                ExtractDataOptions = ExtractDataOptions.StopAtFirstEmptyRow
            });

            //Keep the first column as text, using the cell's formatted value when it has the same number.
            DataTable clone = dt.Clone();
            // Clone copies only the schema and no rows, so the type of the first column can still
            // be changed here.
            clone.Columns[0].DataType = typeof(string);

            // The rows start at 1 because sheet row 0 holds the column headers and GemBox cell
            // indexes count from zero.
            int row_num = 1;
            foreach (DataRow row in dt.Rows)
            {
                string value_formated = worksheet.Cells[row_num, 0].GetFormattedValue();
                clone.ImportRow(row);
                // Example: a stored 42 shown as "00042" gives 42 on both sides, so the text
                // "00042" is kept with its leading zeros.
                if(Convert.ToInt32(value_formated) == Convert.ToInt32(row[0]))
                {
                    clone.Rows[clone.Rows.Count - 1][0] = value_formated;
                }
                row_num++;
            }

            return clone;
        }
    }
}
