// Stand-in for NReco.ImageGenerator's HtmlToImageConverter (the library is not served here).
// Only the member this product calls; the rendering is handed on to the wkhtmltoimage program
// (Debian package wkhtmltopdf), found on the PATH or at WkHtmlToImageExeName.
using System;
using System.Diagnostics;
using System.IO;

namespace NReco.ImageGenerator
{
    public class HtmlToImageConverter
    {
        public string WkHtmlToImageExeName { get; set; } = "wkhtmltoimage";

        /// <summary>Renders the HTML text to an image of the given format ("png", "jpg", ...) and returns its bytes.</summary>
        public byte[] GenerateImage(string htmlContent, string imageFormat)
        {
            var dir = Path.Combine(Path.GetTempPath(), "htmltoimage-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                var input = Path.Combine(dir, "in.html");
                var output = Path.Combine(dir, "out." + imageFormat);
                // WriteAllText writes UTF-8; wkhtmltoimage does not assume it, so --encoding names it.
                File.WriteAllText(input, htmlContent ?? "");
                var psi = new ProcessStartInfo(WkHtmlToImageExeName,
                    string.Format("-q --encoding utf-8 --format {0} \"{1}\" \"{2}\"", imageFormat, input, output))
                {
                    UseShellExecute = false,
                    CreateNoWindow = true,
                    RedirectStandardError = true,
                    RedirectStandardOutput = true,
                };
                using (var process = Process.Start(psi))
                {
                    process.StandardOutput.ReadToEnd();
                    var error = process.StandardError.ReadToEnd();
                    process.WaitForExit();
                    if (!File.Exists(output))
                    {
                        throw new Exception("Cannot generate image: " + error);
                    }
                }
                return File.ReadAllBytes(output);
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}
