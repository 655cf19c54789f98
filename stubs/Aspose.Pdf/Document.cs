// Stand-in for Aspose.Pdf.Document (the licensed Aspose.Pdf library is not available here).
// Holds the PDF bytes; reads the page tree, page sizes and resources from the file text (files
// with uncompressed objects; pages kept in object streams are only counted). Stamps and operators
// added to pages are kept in the model and written by Save as an incremental update of the file.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Aspose.Pdf
{
    public class Document : IDisposable
    {
        internal static readonly Encoding Latin1 = Encoding.GetEncoding("ISO-8859-1");

        internal byte[] Data { get; private set; }

        // Text of each object's latest definition (later updates of the file replace earlier ones).
        private readonly Dictionary<int, string> objects = new Dictionary<int, string>();
        private readonly string text;

        public PageInfo PageInfo { get; private set; }

        public PageCollection Pages { get; private set; }

        public Document(string fileName)
            : this(File.OpenRead(fileName), true)
        {
        }

        public Document(Stream input)
            : this(input, false)
        {
        }

        private Document(Stream input, bool ownsStream)
        {
            try
            {
                using (MemoryStream copy = new MemoryStream())
                {
                    input.CopyTo(copy);
                    Data = copy.ToArray();
                }
            }
            finally
            {
                if (ownsStream)
                    input.Dispose();
            }
            text = Latin1.GetString(Data);
            if (!text.StartsWith("%PDF-"))
                throw new InvalidDataException("The stream is not a PDF document.");

            foreach (Match m in Regex.Matches(text, @"(?<![\d])(\d+)\s+\d+\s+obj\b"))
            {
                int end = text.IndexOf("endobj", m.Index + m.Length, StringComparison.Ordinal);
                objects[int.Parse(m.Groups[1].Value)] = text.Substring(m.Index + m.Length, (end < 0 ? text.Length : end) - m.Index - m.Length).Trim();
            }

            PageInfo = new PageInfo();
            Match box = Regex.Match(text, @"/MediaBox\s*\[\s*([-\d.]+)\s+([-\d.]+)\s+([-\d.]+)\s+([-\d.]+)\s*\]");
            if (box.Success)
            {
                PageInfo.Width = Number(box.Groups[3].Value) - Number(box.Groups[1].Value);
                PageInfo.Height = Number(box.Groups[4].Value) - Number(box.Groups[2].Value);
            }

            List<Page> pages = new List<Page>();
            int root = RefNumber(Trailer("/Root"));
            if (root > 0)
                CollectPages(RefNumber(PdfDict.Parse(Object(root)).Get("/Pages")), null, null, pages, 0);
            // Pages the file text does not show (object streams) are counted only.
            if (pages.Count == 0)
                for (int i = Regex.Matches(text, @"/Type\s*/Page(?![s\w])").Count; i > 0; i--)
                    pages.Add(new Page(this, 0, null, null, null));
            Pages = new PageCollection(pages);
        }

        private void CollectPages(int number, string resources, string mediaBox, List<Page> pages, int depth)
        {
            if (number <= 0 || depth > 64 || !objects.ContainsKey(number))
                return;
            PdfDict node = PdfDict.Parse(Object(number));
            resources = node.Get("/Resources") ?? resources;
            mediaBox = node.Get("/MediaBox") ?? mediaBox;
            string kids = node.Get("/Kids");
            if (kids != null)
            {
                foreach (Match kid in Regex.Matches(kids, @"(\d+)\s+\d+\s+R"))
                    CollectPages(int.Parse(kid.Groups[1].Value), resources, mediaBox, pages, depth + 1);
            }
            else if (Regex.IsMatch(node.Get("/Type") ?? "", @"^/Page$"))
            {
                pages.Add(new Page(this, number, node, resources, mediaBox));
            }
        }

        /// <summary>The dictionary text of an object ("" when it is missing).</summary>
        internal string Object(int number)
        {
            string body;
            return objects.TryGetValue(number, out body) ? body : "";
        }

        /// <summary>The dictionary a value names: an inline one, or the object it refers to.</summary>
        internal PdfDict Resolve(string value)
        {
            if (value == null)
                return new PdfDict();
            int number = RefNumber(value);
            return PdfDict.Parse(number > 0 ? Object(number) : value);
        }

        private string Trailer(string key)
        {
            MatchCollection all = Regex.Matches(text, Regex.Escape(key) + @"\s+(\d+\s+\d+\s+R)");
            return all.Count == 0 ? null : all[all.Count - 1].Groups[1].Value;
        }

        internal static int RefNumber(string value)
        {
            Match m = Regex.Match(value ?? "", @"^\s*(\d+)\s+\d+\s+R\s*$");
            return m.Success ? int.Parse(m.Groups[1].Value) : 0;
        }

        internal static double Number(string value)
        {
            return double.Parse(value, CultureInfo.InvariantCulture);
        }

        internal static string Format(double value)
        {
            return Math.Round(value, 4).ToString("0.####", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Writes the file; pages with stamps, operators or images get new content streams and
        /// resources, appended as an incremental update (the original bytes stay as they are).
        /// </summary>
        public void Save(Stream output)
        {
            List<Page> changed = Pages.Where(p => p.HasChanges).ToList();
            if (changed.Count == 0)
            {
                output.Write(Data, 0, Data.Length);
                return;
            }
            // This stub throws for pages it could only count. Aspose.Pdf saves changes to pages
            // stored in object streams.
            if (changed.Any(p => p.Number == 0))
                throw new NotSupportedException("This stand-in cannot change pages kept in compressed object streams.");

            Match startXref = Regex.Match(text, @"startxref\s+(\d+)", RegexOptions.RightToLeft);
            Match size = Regex.Match(text, @"/Size\s+(\d+)", RegexOptions.RightToLeft);
            int next = Math.Max(size.Success ? int.Parse(size.Groups[1].Value) : 0, objects.Keys.DefaultIfEmpty(0).Max() + 1);

            PdfWriter writer = new PdfWriter(output, Data);
            foreach (Page page in changed)
                page.Write(writer, ref next);
            writer.Finish(next, Trailer("/Root"), startXref.Success ? startXref.Groups[1].Value : null);
        }

        /// <summary>
        /// This is an empty body in this stub, so the bytes stay in Data until the object is
        /// collected. In Aspose.Pdf, Dispose releases the resources the document holds.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class PageInfo
    {
        // A4 in points, the size a page without a MediaBox gets.
        public double Width { get; set; } = 595;
        public double Height { get; set; } = 842;
    }

    public class PageCollection : IEnumerable<Page>
    {
        private readonly List<Page> pages;

        internal PageCollection(List<Page> pages)
        {
            this.pages = pages;
        }

        public int Count
        {
            get { return pages.Count; }
        }

        /// <summary>1-based, as the callers count pages.</summary>
        public Page this[int index]
        {
            get { return pages[index - 1]; }
        }

        public void Accept(Text.TextFragmentAbsorber absorber)
        {
            foreach (Page page in pages)
                absorber.Visit(page);
        }

        public IEnumerator<Page> GetEnumerator()
        {
            return pages.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// A PDF dictionary as ordered key/value texts (values kept as written: names, numbers,
    /// references, arrays, nested dictionaries, strings).
    /// </summary>
    internal class PdfDict
    {
        private readonly List<KeyValuePair<string, string>> entries = new List<KeyValuePair<string, string>>();

        public string Get(string key)
        {
            foreach (var e in entries)
                if (e.Key == key)
                    return e.Value;
            return null;
        }

        public void Set(string key, string value)
        {
            int i = entries.FindIndex(e => e.Key == key);
            if (i < 0)
                entries.Add(new KeyValuePair<string, string>(key, value));
            else
                entries[i] = new KeyValuePair<string, string>(key, value);
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder("<<");
            foreach (var e in entries)
                sb.Append(' ').Append(e.Key).Append(' ').Append(e.Value);
            return sb.Append(" >>").ToString();
        }

        /// <summary>Reads the dictionary at the start of s (an object's text or a value).</summary>
        public static PdfDict Parse(string s)
        {
            PdfDict dict = new PdfDict();
            int i = s.IndexOf("<<", StringComparison.Ordinal);
            if (i < 0)
                return dict;
            i += 2;
            while (true)
            {
                i = SkipSpace(s, i);
                if (i >= s.Length || s[i] != '/')
                    return dict;
                int start = i++;
                while (i < s.Length && !IsDelimiter(s[i]))
                    i++;
                string key = s.Substring(start, i - start);
                i = SkipSpace(s, i);
                int valueStart = i;
                i = SkipValue(s, i);
                // "n g R": a reference is three tokens.
                Match reference = Regex.Match(s.Substring(valueStart, Math.Min(40, s.Length - valueStart)), @"^\d+\s+\d+\s+R(?![\w])");
                if (reference.Success)
                    i = valueStart + reference.Length;
                dict.entries.Add(new KeyValuePair<string, string>(key, s.Substring(valueStart, i - valueStart).Trim()));
            }
        }

        private static int SkipSpace(string s, int i)
        {
            while (i < s.Length && (char.IsWhiteSpace(s[i]) || s[i] == '\0'))
                i++;
            return i;
        }

        private static bool IsDelimiter(char c)
        {
            return char.IsWhiteSpace(c) || "/<>[]()%{}".IndexOf(c) >= 0;
        }

        private static int SkipValue(string s, int i)
        {
            if (i >= s.Length)
                return i;
            if (s[i] == '(')
            {
                int depth = 0;
                for (; i < s.Length; i++)
                {
                    if (s[i] == '\\') { i++; continue; }
                    if (s[i] == '(') depth++;
                    if (s[i] == ')' && --depth == 0) return i + 1;
                }
                return i;
            }
            if (s[i] == '[' || (s[i] == '<' && i + 1 < s.Length && s[i + 1] == '<'))
            {
                int depth = 0;
                while (i < s.Length)
                {
                    if (s[i] == '(') { i = SkipValue(s, i); continue; }
                    if (s[i] == '[' || (s[i] == '<' && i + 1 < s.Length && s[i + 1] == '<')) { depth++; i += s[i] == '[' ? 1 : 2; }
                    else if (s[i] == ']' || (s[i] == '>' && i + 1 < s.Length && s[i + 1] == '>')) { depth--; i += s[i] == ']' ? 1 : 2; if (depth == 0) return i; }
                    else i++;
                }
                return i;
            }
            if (s[i] == '<')
                return s.IndexOf('>', i) + 1;
            i++;
            while (i < s.Length && !IsDelimiter(s[i]))
                i++;
            return i;
        }
    }

    /// <summary>Appends objects, then the cross-reference section and trailer of an update.</summary>
    internal class PdfWriter
    {
        private readonly Stream output;
        private readonly long startOffset;
        private readonly SortedDictionary<int, long> offsets = new SortedDictionary<int, long>();

        public PdfWriter(Stream output, byte[] original)
        {
            this.output = output;
            startOffset = output.CanSeek ? output.Position : 0;
            output.Write(original, 0, original.Length);
            if (original.Length > 0 && original[original.Length - 1] != '\n')
                Write("\n");
        }

        private long Position
        {
            get { return output.Position - startOffset; }
        }

        private void Write(string s)
        {
            byte[] bytes = Document.Latin1.GetBytes(s);
            output.Write(bytes, 0, bytes.Length);
        }

        public void WriteObject(int number, string dictionary)
        {
            offsets[number] = Position;
            Write(number + " 0 obj\n" + dictionary + "\nendobj\n");
        }

        public void WriteStream(int number, string dictionaryEntries, byte[] data)
        {
            offsets[number] = Position;
            Write(number + " 0 obj\n<< " + (dictionaryEntries + " /Length " + data.Length).Trim() + " >>\nstream\n");
            output.Write(data, 0, data.Length);
            Write("\nendstream\nendobj\n");
        }

        public void Finish(int size, string root, string previous)
        {
            long xref = Position;
            StringBuilder sb = new StringBuilder("xref\n");
            foreach (var entry in offsets)
                sb.Append(entry.Key).Append(" 1\n").Append(entry.Value.ToString("0000000000")).Append(" 00000 n \n");
            sb.Append("trailer\n<< /Size ").Append(size);
            if (root != null)
                sb.Append(" /Root ").Append(root);
            if (previous != null)
                sb.Append(" /Prev ").Append(previous);
            sb.Append(" >>\nstartxref\n").Append(xref).Append("\n%%EOF\n");
            Write(sb.ToString());
        }
    }
}
