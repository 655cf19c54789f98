// Stand-in for Aspose.Pdf pages, stamps, content operators and images (the licensed Aspose.Pdf
// library is not available here). A page keeps what is added to it (text stamps, operators,
// images); Document.Save writes them into the PDF: a content stream before the page's own content
// for background stamps, one after it for the others and the operators, the images as image
// objects (with their alpha channel as soft mask), and the page's resources extended by them.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace Aspose.Pdf
{
    public class Page
    {
        private readonly Document document;
        private readonly PdfDict dictionary;
        private readonly string inheritedResources;
        private readonly List<Stamp> stamps = new List<Stamp>();

        internal Page(Document document, int number, PdfDict dictionary, string inheritedResources, string mediaBox)
        {
            this.document = document;
            this.dictionary = dictionary;
            this.inheritedResources = inheritedResources;
            Number = number;
            string[] box = (mediaBox ?? "").Trim('[', ']', ' ').Split(new[] { ' ', '\r', '\n', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            // Only a MediaBox of four direct numbers is read; anything else falls back to the
            // document's PageInfo size. Aspose's Page.Rect gives the CropBox when the page has
            // one, but this stub never looks at it.
            Rect = box.Length == 4
                ? new Rectangle(Document.Number(box[0]), Document.Number(box[1]), Document.Number(box[2]), Document.Number(box[3]))
                : new Rectangle(0, 0, document.PageInfo.Width, document.PageInfo.Height);
            // In this stub Contents and Resources.Images start empty and hold only what is added.
            // Aspose's Page.Contents and Page.Resources.Images also list the operators and images
            // already on the page.
            Contents = new OperatorCollection();
            Resources = new Resources();
        }

        internal int Number { get; private set; }

        public Rectangle Rect { get; private set; }

        /// <summary>The operators added to the page; they are drawn after its own content.</summary>
        public OperatorCollection Contents { get; private set; }

        public Resources Resources { get; private set; }

        public void AddStamp(Stamp stamp)
        {
            stamps.Add(stamp);
        }

        internal bool HasChanges
        {
            get { return stamps.Count > 0 || Contents.Count > 0 || Resources.Images.Count > 0; }
        }

        /// <summary>The page's own content as written in the file, for the text absorber.</summary>
        internal string ContentText()
        {
            StringBuilder sb = new StringBuilder();
            string contents = dictionary == null ? null : dictionary.Get("/Contents");
            foreach (System.Text.RegularExpressions.Match m in System.Text.RegularExpressions.Regex.Matches(contents ?? "", @"(\d+)\s+\d+\s+R"))
                sb.Append(document.Object(int.Parse(m.Groups[1].Value)));
            return sb.ToString();
        }

        internal void Write(PdfWriter writer, ref int next)
        {
            PdfDict resources = document.Resolve(dictionary.Get("/Resources") ?? inheritedResources);
            PdfDict fonts = document.Resolve(resources.Get("/Font"));
            PdfDict xObjects = document.Resolve(resources.Get("/XObject"));

            StringBuilder before = new StringBuilder();
            StringBuilder after = new StringBuilder("Q\n");
            for (int i = 0; i < stamps.Count; i++)
            {
                string font = "AspF" + (i + 1);
                int fontNumber = next++;
                writer.WriteObject(fontNumber, "<< /Type /Font /Subtype /Type1 /BaseFont /" + stamps[i].FontName() + " /Encoding /WinAnsiEncoding >>");
                fonts.Set("/" + font, fontNumber + " 0 R");
                (stamps[i].Background ? before : after).Append(stamps[i].Operators(font, this));
            }
            foreach (XImage image in Resources.Images)
            {
                int number = next++;
                string mask = "";
                if (image.Alpha != null)
                {
                    int maskNumber = next++;
                    writer.WriteStream(maskNumber, "/Type /XObject /Subtype /Image /Width " + image.Width + " /Height " + image.Height + " /ColorSpace /DeviceGray /BitsPerComponent 8", image.Alpha);
                    mask = " /SMask " + maskNumber + " 0 R";
                }
                writer.WriteStream(number, "/Type /XObject /Subtype /Image /Width " + image.Width + " /Height " + image.Height + " /ColorSpace /DeviceRGB /BitsPerComponent 8" + mask, image.Rgb);
                xObjects.Set("/" + image.Name, number + " 0 R");
            }
            foreach (Operator op in Contents)
                after.Append(op).Append('\n');

            int beforeNumber = next++, afterNumber = next++;
            writer.WriteStream(beforeNumber, "", Document.Latin1.GetBytes("q\n" + before + "Q\nq\n"));
            writer.WriteStream(afterNumber, "", Document.Latin1.GetBytes(after.ToString()));

            string contents = dictionary.Get("/Contents") ?? "";
            contents = contents.StartsWith("[") ? contents.Trim('[', ']') : contents;
            dictionary.Set("/Contents", "[" + beforeNumber + " 0 R " + contents + " " + afterNumber + " 0 R]");
            if (stamps.Count > 0)
                resources.Set("/Font", fonts.ToString());
            if (Resources.Images.Count > 0)
                resources.Set("/XObject", xObjects.ToString());
            dictionary.Set("/Resources", resources.ToString());
            writer.WriteObject(Number, dictionary.ToString());
        }
    }

    public class Resources
    {
        internal Resources()
        {
            Images = new XImageCollection();
        }

        public XImageCollection Images { get; private set; }
    }

    public class XImageCollection : IEnumerable<XImage>
    {
        private readonly List<XImage> images = new List<XImage>();

        /// <summary>Reads the image (PNG, JPEG, ...) from the start of the stream.</summary>
        public void Add(Stream image)
        {
            if (image.CanSeek)
                image.Position = 0;
            using (Bitmap bitmap = new Bitmap(image))
                images.Add(new XImage("AspIm" + (images.Count + 1), bitmap));
        }

        public int Count
        {
            get { return images.Count; }
        }

        /// <summary>1-based.</summary>
        public XImage this[int index]
        {
            get { return images[index - 1]; }
        }

        public IEnumerator<XImage> GetEnumerator()
        {
            return images.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class XImage
    {
        internal XImage(string name, Bitmap bitmap)
        {
            Name = name;
            Width = bitmap.Width;
            Height = bitmap.Height;
            BitmapData data = bitmap.LockBits(new System.Drawing.Rectangle(0, 0, Width, Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            byte[] bgra = new byte[Width * 4];
            Rgb = new byte[Width * Height * 3];
            byte[] alpha = new byte[Width * Height];
            bool transparent = false;
            for (int y = 0; y < Height; y++)
            {
                Marshal.Copy(data.Scan0 + y * data.Stride, bgra, 0, bgra.Length);
                for (int x = 0; x < Width; x++)
                {
                    int p = y * Width + x;
                    Rgb[p * 3] = bgra[x * 4 + 2];
                    Rgb[p * 3 + 1] = bgra[x * 4 + 1];
                    Rgb[p * 3 + 2] = bgra[x * 4];
                    alpha[p] = bgra[x * 4 + 3];
                    transparent |= alpha[p] != 255;
                }
            }
            bitmap.UnlockBits(data);
            Alpha = transparent ? alpha : null;
        }

        /// <summary>The name the page's Do operator uses.</summary>
        public string Name { get; private set; }

        internal int Width { get; private set; }
        internal int Height { get; private set; }
        internal byte[] Rgb { get; private set; }
        internal byte[] Alpha { get; private set; }
    }

    public class OperatorCollection : IEnumerable<Operator>
    {
        private readonly List<Operator> operators = new List<Operator>();

        public void Add(Operator op)
        {
            operators.Add(op);
        }

        public int Count
        {
            get { return operators.Count; }
        }

        public IEnumerator<Operator> GetEnumerator()
        {
            return operators.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>A content stream operator; ToString gives it as written in the PDF.</summary>
    public abstract class Operator
    {
        public class GSave : Operator
        {
            public override string ToString() { return "q"; }
        }

        public class GRestore : Operator
        {
            public override string ToString() { return "Q"; }
        }

        public class ConcatenateMatrix : Operator
        {
            private readonly Matrix matrix;

            public ConcatenateMatrix(Matrix matrix)
            {
                this.matrix = matrix;
            }

            public override string ToString() { return matrix + " cm"; }
        }

        public class Do : Operator
        {
            private readonly string name;

            public Do(string name)
            {
                this.name = name;
            }

            public override string ToString() { return "/" + name + " Do"; }
        }
    }

    public class Matrix
    {
        private readonly double[] values;

        /// <summary>a, b, c, d, e, f as in the PDF cm operator.</summary>
        public Matrix(double[] values)
        {
            if (values == null || values.Length != 6)
                throw new ArgumentException("A matrix has six values.", "values");
            this.values = (double[])values.Clone();
        }

        public override string ToString()
        {
            return string.Join(" ", Array.ConvertAll(values, Document.Format));
        }
    }

    /// <summary>
    /// The corners may be given in any order; the rectangle keeps the lower left and the upper
    /// right one (ManualSignature passes the upper edge first).
    /// </summary>
    public class Rectangle
    {
        public Rectangle(double llx, double lly, double urx, double ury)
        {
            LLX = Math.Min(llx, urx);
            URX = Math.Max(llx, urx);
            LLY = Math.Min(lly, ury);
            URY = Math.Max(lly, ury);
        }

        public double LLX { get; private set; }
        public double LLY { get; private set; }
        public double URX { get; private set; }
        public double URY { get; private set; }

        public double Width
        {
            get { return URX - LLX; }
        }

        public double Height
        {
            get { return URY - LLY; }
        }
    }

    public enum Rotation
    {
        on0 = 0
    }

    public class Color
    {
        private Color(double r, double g, double b)
        {
            R = r;
            G = g;
            B = b;
        }

        internal double R { get; private set; }
        internal double G { get; private set; }
        internal double B { get; private set; }

        /// <summary>Takes the colour channels only; the alpha is not used.</summary>
        public static Color FromRgb(System.Drawing.Color color)
        {
            return new Color(color.R / 255d, color.G / 255d, color.B / 255d);
        }
    }

    public abstract class Stamp
    {
        public bool Background { get; set; }
        /// <summary>
        /// Rotate is stored, but TextStamp.Operators never reads it, so the stamp is not rotated
        /// here; Aspose rotates a stamp by this value.
        /// </summary>
        public Rotation Rotate { get; set; }
        public double XIndent { get; set; }
        public double YIndent { get; set; }

        internal abstract string FontName();

        internal abstract string Operators(string font, Page page);
    }

    /// <summary>Text drawn at XIndent/YIndent from the lower left corner of each page.</summary>
    public class TextStamp : Stamp
    {
        public TextStamp(string value)
        {
            Value = value;
            TextState = new Text.TextState();
        }

        public string Value { get; private set; }

        public Text.TextState TextState { get; private set; }

        internal override string FontName()
        {
            string name = (TextState.Font != null ? TextState.Font.FontName : "Helvetica").Replace(" ", "");
            switch (TextState.FontStyle)
            {
                case Text.FontStyles.Bold: return name + ",Bold";
                case Text.FontStyles.Italic: return name + ",Italic";
                case Text.FontStyles.Bold | Text.FontStyles.Italic: return name + ",BoldItalic";
                default: return name;
            }
        }

        internal override string Operators(string font, Page page)
        {
            StringBuilder sb = new StringBuilder("q\n");
            Color c = TextState.ForegroundColor;
            if (c != null)
                sb.Append(Document.Format(c.R)).Append(' ').Append(Document.Format(c.G)).Append(' ').Append(Document.Format(c.B)).Append(" rg\n");
            // Rotation on0 is the only one the callers set: the text runs along the page.
            sb.Append("BT\n/").Append(font).Append(' ').Append(Document.Format(TextState.FontSize)).Append(" Tf\n")
              .Append(Document.Format(page.Rect.LLX + XIndent)).Append(' ').Append(Document.Format(page.Rect.LLY + YIndent)).Append(" Td\n(");
            foreach (char ch in Value ?? "")
            {
                if (ch == '(' || ch == ')' || ch == '\\')
                    sb.Append('\\');
                sb.Append(ch);
            }
            return sb.Append(") Tj\nET\nQ\n").ToString();
        }
    }
}
