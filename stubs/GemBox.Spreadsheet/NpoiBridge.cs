// Part of the GemBox.Spreadsheet stand-in: hands the in-memory workbook on to NPOI (xls/xlsx).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;

namespace GemBox.Spreadsheet
{
    internal static class NpoiBridge
    {
        internal static void Write(ExcelFile ef, Stream stream, bool xlsx)
        {
            IWorkbook wb = xlsx ? (IWorkbook)new XSSFWorkbook() : new HSSFWorkbook();
            var styles = new Dictionary<Tuple<CellStyle, string>, ICellStyle>();
            var plain = new CellStyle();
            foreach (ExcelWorksheet ws in ef.Worksheets)
            {
                ISheet sheet = wb.CreateSheet(ws.Name);
                sheet.RowSumsBelow = ws.ViewOptions.OutlineRowButtonsBelow;
                foreach (ExcelColumn col in ws.UsedColumns)
                {
                    if (col.Width >= 0) sheet.SetColumnWidth(col.Index, Math.Min(col.Width, 255 * 256));
                    if (col.Hidden) sheet.SetColumnHidden(col.Index, true);
                }
                foreach (ExcelCell cell in ws.AllCells)
                {
                    IRow row = sheet.GetRow(cell.Row) ?? sheet.CreateRow(cell.Row);
                    ICell c = row.CreateCell(cell.Column);
                    object v = cell.Value;
                    if (v == null || v is DBNull) { }
                    else if (v is bool) c.SetCellValue((bool)v);
                    else if (v is DateTime) c.SetCellValue((DateTime)v);
                    else if (v is string || v is Guid || v is char || v is TimeSpan) c.SetCellValue(v.ToString());
                    else if (v is IConvertible) c.SetCellValue(Convert.ToDouble(v));
                    else c.SetCellValue(v.ToString());
                    CellStyle st = cell.HasStyle ? cell.Style : ws.Columns[cell.Column].HasStyle ? ws.Columns[cell.Column].Style : null;
                    // A date without a number format of its own is shown as a date.
                    string format = st != null && !string.IsNullOrEmpty(st.NumberFormat) ? st.NumberFormat
                        : v is DateTime ? "yyyy-mm-dd hh:mm:ss" : null;
                    if (st != null || format != null) c.CellStyle = ToNpoi(wb, st ?? plain, format, styles);
                }
                foreach (ExcelRow r in ws.UsedRows)
                {
                    IRow row = sheet.GetRow(r.Index) ?? sheet.CreateRow(r.Index);
                    if (r.Height >= 0) row.Height = (short)Math.Min(r.Height, short.MaxValue);
                }
                if (ws.Protected) sheet.ProtectSheet("");
            }
            if (ef.Worksheets.Count == 0) wb.CreateSheet("Sheet1");
            var ms = new MemoryStream();
            wb.Write(ms);
            byte[] bytes = ms.ToArray();
            stream.Write(bytes, 0, bytes.Length);
        }

        private static ICellStyle ToNpoi(IWorkbook wb, CellStyle st, string format, Dictionary<Tuple<CellStyle, string>, ICellStyle> cache)
        {
            ICellStyle s;
            var key = Tuple.Create(st, format);
            if (cache.TryGetValue(key, out s)) return s;
            s = wb.CreateCellStyle();
            s.Alignment = st.HorizontalAlignment == HorizontalAlignmentStyle.Left ? HorizontalAlignment.Left
                : st.HorizontalAlignment == HorizontalAlignmentStyle.Center ? HorizontalAlignment.Center
                : st.HorizontalAlignment == HorizontalAlignmentStyle.Right ? HorizontalAlignment.Right : HorizontalAlignment.General;
            s.VerticalAlignment = st.VerticalAlignment == VerticalAlignmentStyle.Top ? VerticalAlignment.Top
                : st.VerticalAlignment == VerticalAlignmentStyle.Center ? VerticalAlignment.Center : VerticalAlignment.Bottom;
            s.WrapText = st.WrapText;
            s.IsLocked = st.Locked;
            if (format != null) s.DataFormat = wb.CreateDataFormat().GetFormat(format);
            // Of the font only a bold weight is written, and the border colour is never used,
            // whereas GemBox saves the font and border colours it holds.
            if (st.Font.Weight >= ExcelFont.BoldWeight)
            {
                IFont f = wb.CreateFont(); f.IsBold = true; s.SetFont(f);
            }
            BorderStyle b = st.Borders.LineStyle == LineStyle.Thick ? BorderStyle.Thick : st.Borders.LineStyle == LineStyle.Medium ? BorderStyle.Medium
                : st.Borders.LineStyle == LineStyle.Thin ? BorderStyle.Thin : BorderStyle.None;
            if ((st.Borders.Borders & MultipleBorders.Top) != 0) s.BorderTop = b;
            if ((st.Borders.Borders & MultipleBorders.Bottom) != 0) s.BorderBottom = b;
            if ((st.Borders.Borders & MultipleBorders.Left) != 0) s.BorderLeft = b;
            if ((st.Borders.Borders & MultipleBorders.Right) != 0) s.BorderRight = b;
            if (st.FillPattern.Solid)
            {
                s.FillPattern = FillPattern.SolidForeground;
                Color c = st.FillPattern.PatternBackgroundColor;
                // An xls fill always gets the fixed light turquoise palette colour, whatever
                // colour was set; only xlsx keeps the RGB value, while GemBox writes the chosen
                // colour in both formats.
                if (s is XSSFCellStyle) ((XSSFCellStyle)s).SetFillForegroundColor(new XSSFColor(new byte[] { c.R, c.G, c.B }));
                else s.FillForegroundColor = NPOI.HSSF.Util.HSSFColor.LightTurquoise.Index;
            }
            cache[key] = s;
            return s;
        }

        internal static ExcelFile Read(Stream stream)
        {
            IWorkbook wb = WorkbookFactory.Create(stream);
            var ef = new ExcelFile();
            var formatter = new DataFormatter();
            for (int i = 0; i < wb.NumberOfSheets; i++)
            {
                ISheet sheet = wb.GetSheetAt(i);
                ExcelWorksheet ws = ef.Worksheets.Add(sheet.SheetName);
                ws.Protected = sheet.Protect;
                for (int r = sheet.FirstRowNum; r <= sheet.LastRowNum; r++)
                {
                    IRow row = sheet.GetRow(r);
                    if (row == null) continue;
                    foreach (ICell c in row.Cells)
                    {
                        // A formula cell becomes its cached result, and blank or error cells are
                        // dropped, so the formula itself is lost on load, unlike GemBox, which
                        // keeps formulas.
                        CellType t = c.CellType == CellType.Formula ? c.CachedFormulaResultType : c.CellType;
                        object v = null;
                        if (t == CellType.Numeric) v = DateUtil.IsCellDateFormatted(c) ? (object)c.DateCellValue : c.NumericCellValue;
                        else if (t == CellType.String) v = c.StringCellValue;
                        else if (t == CellType.Boolean) v = c.BooleanCellValue;
                        if (v == null) continue;
                        ExcelCell cell = ws.GetCell(r, c.ColumnIndex);
                        cell.Value = v;
                        cell.LoadedText = formatter.FormatCellValue(c);
                    }
                }
                if (i == wb.ActiveSheetIndex) ef.Worksheets.ActiveWorksheet = ws;
            }
            return ef;
        }
    }
}
