// Stand-in for GemBox.Spreadsheet (the licensed library is not served by any registry).
// Only the members eCLib calls. A workbook is held in memory (sheets, cells, styles, widths);
// Save/Load hand on to NPOI for xls and xlsx, CSV text is read here.
// There is no licence key: SetLicense accepts none and refuses every key, so code behind the
// licence call does not run.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;

namespace GemBox.Spreadsheet
{
    public static class SpreadsheetInfo
    {
        public static void SetLicense(string serialKey)
        {
            if (string.IsNullOrEmpty(serialKey))
                throw new ArgumentNullException("serialKey");
            throw new InvalidOperationException(string.Format("The license key '{0}' is not valid.", serialKey));
        }
    }

    public enum HorizontalAlignmentStyle { General, Left, Center, Right }
    public enum VerticalAlignmentStyle { Top, Center, Bottom }
    public enum LineStyle { None, Thin, Medium, Thick }
    [Flags]
    public enum MultipleBorders { None = 0, Top = 1, Bottom = 2, Left = 4, Right = 8, Outside = 15 }
    public enum CsvType { CommaDelimited, SemicolonDelimited, TabDelimited }
    public enum ExtractDataOptions { None, StopAtFirstEmptyRow }

    public class ExcelFont
    {
        public const int NormalWeight = 400;
        public const int BoldWeight = 700;
        public int Weight { get; set; } = NormalWeight;
    }

    public class CellBorders
    {
        public MultipleBorders Borders { get; private set; }
        public Color Color { get; private set; }
        public LineStyle LineStyle { get; private set; }

        public void SetBorders(MultipleBorders borders, Color color, LineStyle lineStyle)
        {
            // GemBox keeps a line style and colour for each edge; here the given edges are added
            // to the set but share one colour and line style, so a later call restyles every edge
            // set before, e.g. Top Thin then Bottom Thick leaves both edges Thick.
            Borders |= borders; Color = color; LineStyle = lineStyle;
        }
    }

    public class CellFillPattern
    {
        public bool Solid { get; private set; }
        private Color background;
        public Color PatternBackgroundColor { get { return background; } set { background = value; Solid = true; } }
        public void SetSolid(Color color) { PatternBackgroundColor = color; }
    }

    public class CellStyle
    {
        public HorizontalAlignmentStyle HorizontalAlignment { get; set; }
        public VerticalAlignmentStyle VerticalAlignment { get; set; } = VerticalAlignmentStyle.Bottom;
        public ExcelFont Font { get; set; } = new ExcelFont();
        public CellBorders Borders { get; set; } = new CellBorders();
        public CellFillPattern FillPattern { get; set; } = new CellFillPattern();
        public string NumberFormat { get; set; }
        public bool WrapText { get; set; }
        /// <summary>Locked cells cannot be edited once the sheet is protected; cells are locked by default.</summary>
        public bool Locked { get; set; } = true;

        internal CellStyle Clone()
        {
            var c = (CellStyle)MemberwiseClone();
            c.Font = new ExcelFont { Weight = Font.Weight };
            c.Borders = new CellBorders(); c.Borders.SetBorders(Borders.Borders, Borders.Color, Borders.LineStyle);
            c.FillPattern = new CellFillPattern();
            if (FillPattern.Solid) c.FillPattern.SetSolid(FillPattern.PatternBackgroundColor);
            return c;
        }
    }

    public class ExcelCell
    {
        private CellStyle style;
        internal readonly ExcelWorksheet Sheet;
        internal readonly int Row, Column;
        internal string LoadedText;

        internal ExcelCell(ExcelWorksheet sheet, int row, int column) { Sheet = sheet; Row = row; Column = column; }

        private object value;
        public object Value { get { return value; } set { this.value = value; LoadedText = null; } }
        internal bool HasStyle { get { return style != null; } }
        public CellStyle Style
        {
            get { return style ?? (style = Sheet.Columns[Column].HasStyle ? Sheet.Columns[Column].Style.Clone() : new CellStyle()); }
            set { style = value == null ? null : value.Clone(); }
        }

        /// <summary>The value as the sheet shows it (the file's own formatting for loaded cells).</summary>
        public string GetFormattedValue()
        {
            if (LoadedText != null) return LoadedText;
            if (Value == null) return string.Empty;
            // The number format is applied as a .NET format string, not read as an Excel format
            // code as GemBox does, so "mm" after "yyyy-" means minutes here rather than the month,
            // and the text format "@" is not applied.
            if (Value is IFormattable f && HasStyle && !string.IsNullOrEmpty(style.NumberFormat) && style.NumberFormat != "@")
                return f.ToString(style.NumberFormat, null);
            return Convert.ToString(Value);
        }
    }

    public class CellRange : IEnumerable<ExcelCell>
    {
        internal readonly ExcelWorksheet Sheet;
        internal readonly int FirstRow, FirstColumn, LastRow, LastColumn;

        internal CellRange(ExcelWorksheet sheet, int r1, int c1, int r2, int c2)
        { Sheet = sheet; FirstRow = r1; FirstColumn = c1; LastRow = r2; LastColumn = c2; }

        public ExcelCell this[int row, int column] { get { return Sheet.GetCell(row, column); } }

        /// <summary>The cell at this position of the range (row by row).</summary>
        public ExcelCell this[int index]
        {
            get
            {
                int width = LastColumn - FirstColumn + 1;
                if (FirstRow == LastRow || width <= 0) return Sheet.GetCell(FirstRow, FirstColumn + index);
                return Sheet.GetCell(FirstRow + index / width, FirstColumn + index % width);
            }
        }

        public CellRange GetSubrangeAbsolute(int firstRow, int firstColumn, int lastRow, int lastColumn)
        {
            return new CellRange(Sheet, firstRow, firstColumn, lastRow, lastColumn);
        }

        public CellStyle Style
        {
            set { foreach (var c in this) c.Style = value; }
        }

        public IEnumerator<ExcelCell> GetEnumerator()
        {
            for (int r = FirstRow; r <= LastRow; r++)
                for (int c = FirstColumn; c <= LastColumn; c++)
                    yield return Sheet.GetCell(r, c);
        }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class ExcelRow
    {
        internal readonly ExcelWorksheet Sheet;
        internal ExcelRow(ExcelWorksheet sheet, int index) { Sheet = sheet; Index = index; }

        /// <summary>Row number (0-based).</summary>
        public int Index { get; private set; }

        /// <summary>Height in twips (1/20 point); -1 is the default height.</summary>
        public int Height { get; set; } = -1;
        /// <summary>
        /// Only stored; the NPOI save writes no outline grouping for it, which GemBox does.
        /// </summary>
        public int OutlineLevel { get; set; }
        public CellRange Cells { get { return new CellRange(Sheet, Index, 0, Index, Math.Max(0, Sheet.ColumnCount - 1)); } }

        /// <summary>Fits the height to the largest number of text lines in the row.</summary>
        public void AutoFit()
        {
            int lines = 1;
            foreach (var cell in Sheet.CellsOfRow(Index))
                lines = Math.Max(lines, cell.GetFormattedValue().Split('\n').Length);
            // GemBox measures the fonts; this counts only line breaks, at 255 twips (12.75 points)
            // a line, so a cell holding two newlines gives 3 * 255 = 765.
            Height = lines * 255;
        }
    }

    public class ExcelColumn
    {
        internal readonly ExcelWorksheet Sheet;
        internal readonly int Index;
        private CellStyle style;
        internal ExcelColumn(ExcelWorksheet sheet, int index) { Sheet = sheet; Index = index; }

        /// <summary>Width in 1/256 of a character; -1 is the default width.</summary>
        public int Width { get; set; } = -1;
        public bool Hidden { get; set; }
        internal bool HasStyle { get { return style != null; } }
        public CellStyle Style
        {
            get { return style ?? (style = new CellStyle()); }
            set { style = value == null ? null : value.Clone(); }
        }

        /// <summary>Fits the width to the longest text between the two rows, scaled.</summary>
        public void AutoFit(double scaling, ExcelRow firstRow, ExcelRow lastRow)
        {
            int longest = 1;
            for (int r = firstRow.Index; r <= lastRow.Index; r++)
            {
                ExcelCell cell = Sheet.FindCell(r, Index);
                if (cell != null) longest = Math.Max(longest, cell.GetFormattedValue().Length);
            }
            // The width comes from the character count, not from measured text as in GemBox: 10
            // characters at scaling 1 give 10 * 256 + 256 = 2816, and any result is capped at 255
            // characters (65280).
            Width = Math.Min(255 * 256, (int)(longest * 256 * scaling) + 256);
        }
    }

    public class ExcelRowCollection : IEnumerable<ExcelRow>
    {
        private readonly ExcelWorksheet sheet;
        internal ExcelRowCollection(ExcelWorksheet sheet) { this.sheet = sheet; }
        public ExcelRow this[int index] { get { return sheet.GetRow(index); } }
        public int Count { get { return sheet.RowCount; } }
        public IEnumerator<ExcelRow> GetEnumerator()
        {
            for (int r = 0; r < sheet.RowCount; r++) yield return sheet.GetRow(r);
        }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class ExcelColumnCollection
    {
        private readonly ExcelWorksheet sheet;
        internal ExcelColumnCollection(ExcelWorksheet sheet) { this.sheet = sheet; }
        public ExcelColumn this[int index] { get { return sheet.GetColumn(index); } }
    }

    public class WorksheetViewOptions
    {
        public bool OutlineRowButtonsBelow { get; set; } = true;
    }

    public class InsertDataTableOptions
    {
        public InsertDataTableOptions() { }
        public InsertDataTableOptions(int startRow, int startColumn) { StartRow = startRow; StartColumn = startColumn; }
        public int StartRow { get; set; }
        public int StartColumn { get; set; }
        public bool ColumnHeaders { get; set; }
    }

    public class CreateDataTableOptions
    {
        public bool ColumnHeaders { get; set; }
        public ExtractDataOptions ExtractDataOptions { get; set; }
    }

    public class ExcelWorksheet
    {
        private readonly Dictionary<long, ExcelCell> cells = new Dictionary<long, ExcelCell>();
        private readonly Dictionary<int, ExcelRow> rows = new Dictionary<int, ExcelRow>();
        private readonly Dictionary<int, ExcelColumn> columns = new Dictionary<int, ExcelColumn>();

        internal ExcelWorksheet(string name)
        {
            Name = name;
            // In GemBox, Cells spans the whole sheet; this range runs from row 0 to row -1, so
            // enumerating it or setting its Style touches no cell, and only the indexers reach
            // cells, with this[i] giving column i of row 0.
            Cells = new CellRange(this, 0, 0, -1, -1);
            Rows = new ExcelRowCollection(this);
            Columns = new ExcelColumnCollection(this);
        }

        public string Name { get; set; }
        public bool Protected { get; set; }
        public CellRange Cells { get; private set; }
        public ExcelRowCollection Rows { get; private set; }
        public ExcelColumnCollection Columns { get; private set; }
        public WorksheetViewOptions ViewOptions { get; } = new WorksheetViewOptions();

        internal int RowCount { get { return cells.Count == 0 && rows.Count == 0 ? 0 : Math.Max(cells.Values.Select(c => c.Row + 1).DefaultIfEmpty(0).Max(), rows.Keys.DefaultIfEmpty(-1).Max() + 1); } }
        internal int ColumnCount { get { return cells.Values.Select(c => c.Column + 1).DefaultIfEmpty(0).Max(); } }

        internal ExcelCell FindCell(int row, int column)
        {
            ExcelCell cell; cells.TryGetValue(((long)row << 20) | (uint)column, out cell); return cell;
        }
        internal ExcelCell GetCell(int row, int column)
        {
            if (row < 0 || column < 0) throw new ArgumentOutOfRangeException(row < 0 ? "row" : "column");
            return FindCell(row, column) ?? (cells[((long)row << 20) | (uint)column] = new ExcelCell(this, row, column));
        }
        internal IEnumerable<ExcelCell> CellsOfRow(int row) { return cells.Values.Where(c => c.Row == row).OrderBy(c => c.Column); }
        internal IEnumerable<ExcelCell> AllCells { get { return cells.Values; } }
        internal ExcelRow GetRow(int index)
        {
            ExcelRow r; if (!rows.TryGetValue(index, out r)) rows[index] = r = new ExcelRow(this, index); return r;
        }
        internal ExcelColumn GetColumn(int index)
        {
            ExcelColumn c; if (!columns.TryGetValue(index, out c)) columns[index] = c = new ExcelColumn(this, index); return c;
        }
        internal IEnumerable<ExcelColumn> UsedColumns { get { return columns.Values; } }
        internal IEnumerable<ExcelRow> UsedRows { get { return rows.Values; } }

        /// <summary>Writes the table from the start cell, a header row first when asked.</summary>
        public void InsertDataTable(DataTable dataTable, InsertDataTableOptions options)
        {
            int r = options.StartRow;
            if (options.ColumnHeaders)
            {
                for (int c = 0; c < dataTable.Columns.Count; c++)
                    GetCell(r, options.StartColumn + c).Value = dataTable.Columns[c].ColumnName;
                r++;
            }
            foreach (DataRow row in dataTable.Rows)
            {
                if (row.RowState == DataRowState.Deleted) continue;
                for (int c = 0; c < dataTable.Columns.Count; c++)
                    GetCell(r, options.StartColumn + c).Value = row.IsNull(c) ? null : row[c];
                r++;
            }
        }

        /// <summary>Reads the used cells into a table; a column gets the type all its values share, else string.</summary>
        public DataTable CreateDataTable(CreateDataTableOptions options)
        {
            var dt = new DataTable(Name);
            int nCols = ColumnCount, first = 0, last = RowCount - 1;
            if (options.ColumnHeaders) first = 1;
            if (options.ExtractDataOptions == ExtractDataOptions.StopAtFirstEmptyRow)
                for (int r = first; r <= last; r++)
                    if (!CellsOfRow(r).Any(c => c.Value != null && Convert.ToString(c.Value) != string.Empty)) { last = r - 1; break; }
            for (int c = 0; c < nCols; c++)
            {
                ExcelCell head = options.ColumnHeaders ? FindCell(0, c) : null;
                string name = head != null && head.Value != null ? Convert.ToString(head.Value) : "Column" + (c + 1);
                var types = Enumerable.Range(first, Math.Max(0, last - first + 1)).Select(r => FindCell(r, c))
                    .Where(x => x != null && x.Value != null).Select(x => x.Value.GetType()).Distinct().ToList();
                dt.Columns.Add(dt.Columns.Contains(name) ? name + (c + 1) : name, types.Count == 1 ? types[0] : typeof(string));
            }
            for (int r = first; r <= last; r++)
            {
                DataRow row = dt.NewRow();
                for (int c = 0; c < nCols; c++)
                {
                    ExcelCell cell = FindCell(r, c);
                    if (cell != null && cell.Value != null)
                        row[c] = dt.Columns[c].DataType == typeof(string) ? Convert.ToString(cell.Value) : cell.Value;
                }
                dt.Rows.Add(row);
            }
            return dt;
        }
    }

    public class ExcelWorksheetCollection : IEnumerable<ExcelWorksheet>
    {
        private readonly List<ExcelWorksheet> sheets = new List<ExcelWorksheet>();
        public ExcelWorksheet Add(string name)
        {
            var ws = new ExcelWorksheet(name);
            sheets.Add(ws);
            if (ActiveWorksheet == null) ActiveWorksheet = ws;
            return ws;
        }
        public ExcelWorksheet ActiveWorksheet { get; set; }
        public int Count { get { return sheets.Count; } }
        public ExcelWorksheet this[int index] { get { return sheets[index]; } }
        public ExcelWorksheet this[string name] { get { return sheets.FirstOrDefault(s => s.Name == name); } }
        public IEnumerator<ExcelWorksheet> GetEnumerator() { return sheets.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class SaveOptions
    {
        internal readonly string Format;
        private SaveOptions(string format) { Format = format; }
        public static SaveOptions XlsDefault { get { return new SaveOptions("xls"); } }
        public static SaveOptions XlsxDefault { get { return new SaveOptions("xlsx"); } }
        public static SaveOptions OdsDefault { get { return new SaveOptions("ods"); } }
    }

    public class LoadOptions
    {
        internal readonly string Format;
        internal LoadOptions(string format) { Format = format; }
        public static LoadOptions XlsDefault { get { return new LoadOptions("xls"); } }
        public static LoadOptions XlsxDefault { get { return new LoadOptions("xlsx"); } }
    }

    public class CsvLoadOptions : LoadOptions
    {
        public CsvLoadOptions(CsvType type) : base("csv") { Separator = type == CsvType.SemicolonDelimited ? ';' : type == CsvType.TabDelimited ? '\t' : ','; }
        public char Separator { get; set; }
    }

    public class ExcelFile
    {
        public ExcelFile() { Worksheets = new ExcelWorksheetCollection(); }

        public ExcelWorksheetCollection Worksheets { get; private set; }
        public bool Protected { get; set; }
        /// <summary>
        /// Nothing here reads this limit, whereas in GemBox it caps how many cells a group method,
        /// such as setting a range's style, may change.
        /// </summary>
        public int GroupMethodsAffectedCellsLimit { get; set; } = 5000;

        /// <summary>Types a cell value can hold as it is.</summary>
        public static bool SupportsType(Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            return type.IsPrimitive || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime)
                || type == typeof(TimeSpan) || type == typeof(Guid) || type == typeof(DBNull);
        }

        public static ExcelFile Load(string path)
        {
            string ext = Path.GetExtension(path).TrimStart('.').ToLowerInvariant();
            if (ext == "csv" || ext == "txt")
                using (var r = new StreamReader(path)) return Load(r, new CsvLoadOptions(CsvType.CommaDelimited));
            // Only csv and txt are picked out by extension; every other extension, ods included,
            // is opened through NPOI, which cannot read ODS, whereas GemBox loads ODS files.
            return Load(path, ext == "xls" ? LoadOptions.XlsDefault : LoadOptions.XlsxDefault);
        }

        public static ExcelFile Load(string path, LoadOptions options)
        {
            if (options is CsvLoadOptions)
                using (var r = new StreamReader(path)) return Load(r, (CsvLoadOptions)options);
            using (var fs = new FileStream(path, FileMode.Open, FileAccess.Read))
                return NpoiBridge.Read(fs);
        }

        /// <summary>Reads delimited text (quoted fields with doubled quotes); numbers and dates become typed values.</summary>
        public static ExcelFile Load(TextReader reader, CsvLoadOptions options)
        {
            var ef = new ExcelFile();
            ExcelWorksheet ws = ef.Worksheets.Add("Sheet1");
            int row = 0;
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                var fields = new List<string>();
                var sb = new System.Text.StringBuilder();
                bool quoted = false;
                for (int i = 0; ; i++)
                {
                    if (i == line.Length)
                    {
                        if (!quoted) break;
                        string next = reader.ReadLine();
                        if (next == null) break;
                        sb.Append('\n'); line = next; i = -1; continue;
                    }
                    char ch = line[i];
                    if (quoted)
                    {
                        if (ch == '"' && i + 1 < line.Length && line[i + 1] == '"') { sb.Append('"'); i++; }
                        else if (ch == '"') quoted = false;
                        else sb.Append(ch);
                    }
                    else if (ch == '"') quoted = true;
                    else if (ch == options.Separator) { fields.Add(sb.ToString()); sb.Clear(); }
                    else sb.Append(ch);
                }
                fields.Add(sb.ToString());
                for (int c = 0; c < fields.Count; c++)
                {
                    if (fields[c].Length == 0) continue;
                    ExcelCell cell = ws.GetCell(row, c);
                    double d; DateTime dtm;
                    if (double.TryParse(fields[c], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out d)) cell.Value = d;
                    else if (DateTime.TryParse(fields[c], out dtm)) cell.Value = dtm;
                    else cell.Value = fields[c];
                    cell.LoadedText = fields[c];
                }
                row++;
            }
            return ef;
        }

        public void Save(string path, SaveOptions options)
        {
            using (var fs = new FileStream(path, FileMode.Create, FileAccess.Write))
                Save(fs, options);
        }

        public void Save(Stream stream, SaveOptions options)
        {
            if (options.Format == "ods")
                throw new NotSupportedException("The spreadsheet stand-in writes xls and xlsx only, not ODS.");
            NpoiBridge.Write(this, stream, options.Format == "xlsx");
        }
    }
}
