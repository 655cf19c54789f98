/*
 * Prints a file through the Windows shell: the program registered for the file type carries out
 * the "print" or "printto" verb.
 */
using System.Diagnostics;

namespace ValnoVio.DocumentManager.DocumentManagerPrint
{
	/// <summary>
	/// Zusammenfassung für DefaultDocument.
	/// </summary>
	public class DefaultDocument : Document
	{
		public DefaultDocument()
		{
		}

        public override void PrintInstance()
        {
            this.PrintDocument();
        }

		public void PrintDocument()
		{

            ProcessStartInfo pri = new ProcessStartInfo(DocumentPath);
            if (this.DocPrinterSettings.DruckerName == null)
            {
                // Without a printer name the "print" verb goes to the default printer. Otherwise
                // "printto" gets the name in quotes, so a name with spaces stays one argument.
                pri.Verb = "print";
            }
            else
            {
                pri.Verb = "printto";
                pri.Arguments = "\"" + this.DocPrinterSettings.DruckerName + "\"";
            }
            pri.WindowStyle = ProcessWindowStyle.Hidden;
            // Shell verbs only work with UseShellExecute true. Process.Start returns without
            // waiting for printing to finish.
            pri.UseShellExecute = true;
            pri.CreateNoWindow = true;

            Process.Start(pri);
            
		}
	}
}
