// Stand-in for Aspose.Pdf.Document (the licensed Aspose.Pdf library is not available here).
// Holds the PDF bytes; reads the page count and the first page's MediaBox from the file text.
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace Aspose.Pdf
{
    public class Document : IDisposable
    {
        internal byte[] Data { get; private set; }

        public PageInfo PageInfo { get; private set; }

        public PageCollection Pages { get; private set; }

        public Document(Stream input)
        {
            using (MemoryStream copy = new MemoryStream())
            {
                input.CopyTo(copy);
                Data = copy.ToArray();
            }
            string text = Encoding.GetEncoding("ISO-8859-1").GetString(Data);
            if (!text.StartsWith("%PDF-"))
                throw new InvalidDataException("The stream is not a PDF document.");

            Pages = new PageCollection(Regex.Matches(text, @"/Type\s*/Page(?![s\w])").Count);
            PageInfo = new PageInfo();
            Match box = Regex.Match(text, @"/MediaBox\s*\[\s*([-\d.]+)\s+([-\d.]+)\s+([-\d.]+)\s+([-\d.]+)\s*\]");
            if (box.Success)
            {
                PageInfo.Width = Number(box.Groups[3].Value) - Number(box.Groups[1].Value);
                PageInfo.Height = Number(box.Groups[4].Value) - Number(box.Groups[2].Value);
            }
        }

        private static double Number(string value)
        {
            return double.Parse(value, CultureInfo.InvariantCulture);
        }

        public void Save(Stream output)
        {
            output.Write(Data, 0, Data.Length);
        }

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

    public class PageCollection
    {
        public PageCollection(int count)
        {
            Count = count;
        }

        public int Count { get; private set; }
    }
}
