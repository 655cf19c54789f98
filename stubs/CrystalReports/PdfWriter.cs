// Part of the Crystal Reports stand-in: writes lines of text as a minimal PDF (Helvetica, A4 pages).
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace CrystalDecisions.CrystalReports.Engine
{
    internal static class PdfWriter
    {
        private const int LinesPerPage = 60;

        /// <summary>
        /// Unlike a Crystal Reports PDF export, which lays out the designed report, this writes
        /// only the given lines as plain 10-point Helvetica text, 60 lines to each A4 page, with
        /// any character below a space or outside Latin-1 shown as '?'.
        /// </summary>
        public static byte[] Write(IList<string> lines)
        {
            List<string> pages = new List<string>();
            for (int start = 0; start < lines.Count || pages.Count == 0; start += LinesPerPage)
            {
                StringBuilder content = new StringBuilder("BT /F1 10 Tf 12 TL 40 800 Td\n");
                for (int i = start; i < lines.Count && i < start + LinesPerPage; i++)
                    content.Append("(").Append(Escape(lines[i])).Append(") Tj T*\n");
                pages.Add(content.Append("ET").ToString());
            }

            // Objects: 1 catalog, 2 page tree, 3 font, then a page and its content stream per page.
            List<string> objects = new List<string>();
            StringBuilder kids = new StringBuilder();
            for (int p = 0; p < pages.Count; p++)
                kids.Append(4 + 2 * p).Append(" 0 R ");
            objects.Add("<< /Type /Catalog /Pages 2 0 R >>");
            objects.Add("<< /Type /Pages /Kids [" + kids + "] /Count " + pages.Count + " >>");
            objects.Add("<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>");
            for (int p = 0; p < pages.Count; p++)
            {
                objects.Add("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 3 0 R >> >> /Contents " + (5 + 2 * p) + " 0 R >>");
                objects.Add("<< /Length " + Latin1.GetByteCount(pages[p]) + " >>\nstream\n" + pages[p] + "\nendstream");
            }

            MemoryStream pdf = new MemoryStream();
            List<long> offsets = new List<long>();
            Append(pdf, "%PDF-1.4\n");
            for (int i = 0; i < objects.Count; i++)
            {
                offsets.Add(pdf.Length);
                Append(pdf, (i + 1) + " 0 obj\n" + objects[i] + "\nendobj\n");
            }
            long xref = pdf.Length;
            StringBuilder tail = new StringBuilder("xref\n0 " + (objects.Count + 1) + "\n0000000000 65535 f \n");
            foreach (long offset in offsets)
                tail.Append(offset.ToString("0000000000")).Append(" 00000 n \n");
            tail.Append("trailer\n<< /Size " + (objects.Count + 1) + " /Root 1 0 R >>\nstartxref\n" + xref + "\n%%EOF\n");
            Append(pdf, tail.ToString());
            return pdf.ToArray();
        }

        private static readonly Encoding Latin1 = Encoding.GetEncoding("iso-8859-1");

        private static void Append(Stream stream, string text)
        {
            byte[] bytes = Latin1.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
        }

        private static string Escape(string line)
        {
            StringBuilder escaped = new StringBuilder();
            foreach (char c in line)
            {
                if (c == '(' || c == ')' || c == '\\')
                    escaped.Append('\\').Append(c);
                else if (c < ' ' || c > '\u00ff')
                    escaped.Append('?');
                else
                    escaped.Append(c);
            }
            return escaped.ToString();
        }
    }
}
