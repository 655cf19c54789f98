/*
 * Export format for .xlsx files, registered with id 4 and saved with GemBox's default XLSX
 * options.
 */
namespace Midetec.eCLib.PExport
{
  public class ExportExcelXlsxBase : ExportExcelBase
  {
    public ExportExcelXlsxBase() : base(4, "Excel (xlsx)", @"Excel (*.xlsx)|*.xlsx","xlsx")
    {
            
    }

    protected override GemBox.Spreadsheet.SaveOptions SaveOptions => GemBox.Spreadsheet.SaveOptions.XlsxDefault;
    
  }
}
