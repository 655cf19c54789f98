/*
 * Opens a document's local file with the program the operating system associates with its
 * extension. If the file is missing or has no extension, a message box shows
 * DocumentHasNoExtension instead, in both cases.
 */
using System.Diagnostics;
using System.Windows.Forms;
using ValnoVio.DocumentManagerBase;
using ValnoVio.DocumentManagerBase.ExtendedFile;
using Midetec.eCMessages;

namespace ValnoVio.DocumentManager
{
    public class Open : Action
    {
        public override void Execute(Document document)
        {
            IFileInfo fileInfo = FileInfoFactory.Create(document.LocalFileNameWithPath);
            if (fileInfo.Exists() && fileInfo.Extension != string.Empty)
            {
                ProcessStartInfo procinf = null;
                Process process = null;
                procinf = new ProcessStartInfo(document.LocalFileNameWithPath);

                procinf.CreateNoWindow = true;
                procinf.WindowStyle = System.Diagnostics.ProcessWindowStyle.Normal;
                // Shell execute is what lets a document path, rather than an executable, be
                // started.
                procinf.UseShellExecute = true;
                process = Process.Start(procinf);
            }
            else
            {
                StatusTexte.Messagebox(StatusMessages.DocumentHasNoExtension, MessageBoxIcon.Information);
            }
        }
    }
}
