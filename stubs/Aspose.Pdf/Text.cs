// Stand-in for Aspose.Pdf.Text (the licensed Aspose.Pdf library is not available here): the text
// state of a stamp, fonts by name (written as PDF base fonts, no font files are embedded) and an
// absorber that collects the text the pages show with the Tj operator in uncompressed content.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Aspose.Pdf.Text
{
    [Flags]
    public enum FontStyles
    {
        Regular = 0,
        Bold = 1,
        Italic = 2
    }

    public class Font
    {
        internal Font(string fontName)
        {
            FontName = fontName;
        }

        public string FontName { get; private set; }
    }

    public static class FontRepository
    {
        public static Font FindFont(string fontName)
        {
            if (string.IsNullOrEmpty(fontName))
                throw new ArgumentNullException("fontName");
            return new Font(fontName);
        }
    }

    public class TextState
    {
        public Font Font { get; set; }
        public float FontSize { get; set; } = 12;
        public FontStyles FontStyle { get; set; }
        public Color ForegroundColor { get; set; }
    }

    public class TextFragmentAbsorber
    {
        private readonly List<string> texts = new List<string>();

        internal void Visit(Page page)
        {
            foreach (Match m in Regex.Matches(page.ContentText(), @"\(((?:\\.|[^\\)])*)\)\s*Tj"))
                texts.Add(Regex.Replace(m.Groups[1].Value, @"\\(.)", "$1"));
        }
    }
}
