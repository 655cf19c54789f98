/*
 * Prints PDF files with the PdfViewer from Aspose.Pdf. Print is the entry point and can print from
 * a temporary copy. PdfPrint turns the document's DocumentPrinterSettings into a fresh
 * PrinterSettings and hands it to a PdfPrintSession. The session opens the file, sets orientation
 * page by page, and releases viewer and document on Dispose. The static constructor sets
 * CreateTempCopy to false and registers the Aspose license before first use.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Drawing.Printing; 


using Aspose.Pdf;
using Aspose.Pdf.Facades;

using Midetec.Core.Diagnostics;

namespace ValnoVio.DocumentManager.DocumentManagerPrint
{
    public static class PrintCommands
    {
        
        // definiert, ob bei der Druck-Aktion temporär eine Kopie des zu druckenden Dokuments
        // angelegt werden soll, um bestimmte Dateisperren (Share-Locks) im Window-Filesystem
        // o.ä. zu vermeiden
        public static bool CreateTempCopy
        {
            get;
            set;
        }




        static PrintCommands()
        {
            CreateTempCopy = false;


            // Aspose
            Aspose.Pdf.License lic = new Aspose.Pdf.License();
            lic.SetLicense(@"DocumentManagerPrint.PdfPrint.Aspose.Pdf.lic");
            lic.Embedded = true;
            
        }

        private static void PdfPrint(Document document)
        {
            RuntimeTracing.TraceLog("Printing PDF document " + document.DocumentPath);

            PrinterSettings printerSettings = new PrinterSettings();

            // If only the base PrinterName is set, it is copied into DruckerName. That setter runs
            // it through PrinterNameResolver and writes the result back to PrinterName too.
            if (document.DocPrinterSettings.DruckerName == null && document.DocPrinterSettings.PrinterName != null)
                document.DocPrinterSettings.DruckerName = document.DocPrinterSettings.PrinterName;

            if (!string.IsNullOrEmpty(document.DocPrinterSettings.DruckerName))
                printerSettings.PrinterName = document.DocPrinterSettings.DruckerName;

            // Copies keeps the PrinterSettings default unless it differs from 1. The Kopien string
            // is not used here.
            if (document.DocPrinterSettings.Copies != 1)
                printerSettings.Copies = document.DocPrinterSettings.Copies;

            if (document.DocPrinterSettings.SchachtNummer > 0)
            {
                // PaperSources is 0-based and SchachtNummer is used as is, so 1 picks the second
                // listed source, and a number of Count or more throws. Zero or less falls through
                // to the name match.
                printerSettings.DefaultPageSettings.PaperSource = printerSettings.PaperSources[document.DocPrinterSettings.SchachtNummer];
            }
            else if (!string.IsNullOrEmpty(document.DocPrinterSettings.Schacht))
            {
                // Names are compared ignoring case and the first match wins. With no match the
                // printer's default source stays.
                for (int index = 0; index < printerSettings.PaperSources.Count; index++)
                {
                    if (string.Compare(printerSettings.PaperSources[index].SourceName, document.DocPrinterSettings.Schacht, true) == 0)
                    {
                        printerSettings.DefaultPageSettings.PaperSource = printerSettings.PaperSources[index];
                        break;
                    }
                }
            }

            // Only the exact string "true" sets landscape. The session's page handler sets
            // Landscape again for every page.
            if (document.DocPrinterSettings.Querformat == "true")
                printerSettings.DefaultPageSettings.Landscape = true;

            using (PdfPrintSession session = new PdfPrintSession())
            {
                session.Print(document.DocumentPath, printerSettings);
            }
        }

        public static void Print(Document document)
        {
            if (CreateTempCopy)
            {
                string tempFile = null;
                string originalPath = document.DocumentPath;
                try
                {
                    tempFile = CreateFileCopy(document.DocumentPath);
                    // The path is swapped so PdfPrint reads the copy. Finally restores the
                    // original path even if printing throws, then deletes the copy and ignores any
                    // delete error.
                    document.DocumentPath = tempFile;
                    PdfPrint(document);
                }
                finally
                {
                    document.DocumentPath = originalPath;
                    if (tempFile != null)
                    {
                        try
                        {
                            if (File.Exists(tempFile))
                                File.Delete(tempFile);
                        }
                        catch
                        {
                        }
                    }
                }
            }
            else
            {
                PdfPrint(document);
            }
        }

        private static string CreateFileCopy(string fullname)
        {
            // GetTempFileName creates an empty file under the returned name. The copy goes to that
            // name plus ".pdf", a different path.
            string tempFile = Path.GetTempFileName() + ".pdf";
            File.Copy(fullname, tempFile);
            return tempFile;
        }

    }

	/// <summary>
	/// One print job: Print opens the file and prints it, and Dispose releases document and viewer.
	/// </summary>
	internal class PdfPrintSession : IDisposable
	{
		private PdfViewer viewer;
		private Aspose.Pdf.Document document;

		public void Print( string file, PrinterSettings settings)
		{
			this.document = new Aspose.Pdf.Document(file);
			this.viewer = new PdfViewer(document);
			// The handler reads this.document, which stays open until Dispose, so it is available
			// while PrintDocumentWithSettings runs.
			viewer.PdfQueryPageSettings += new Aspose.Pdf.Facades.PdfQueryPageSettingsEventHandler(Viewer_PdfQueryPageSettings);
			viewer.PrintDocumentWithSettings( settings );
		}

		private void CleanUp()
		{
			if(document != null)
			{
				document.Dispose();
				document = null;
			}

			if(viewer != null)
			{
				// Removing a new delegate for the same method and target detaches the one added in
				// Print.
				viewer.PdfQueryPageSettings -= new Aspose.Pdf.Facades.PdfQueryPageSettingsEventHandler(Viewer_PdfQueryPageSettings);
				viewer.Dispose();
				viewer = null;
			}
		}

		/// <summary>
		/// creates the landscape/portait setting for pdf print file (eachpage seperately)
		/// </summary>
		private void Viewer_PdfQueryPageSettings(object sender, QueryPageSettingsEventArgs queryPageSettingsEventArgs, PdfPrintPageInfo currentPageInfo)
		{
			PageSettings settings = queryPageSettingsEventArgs.PageSettings;
			// Pages are 1-based. A page wider than tall prints landscape, e.g. 842 x 595; a square
			// or tall page prints portrait.
			Aspose.Pdf.Page page = document.Pages[ currentPageInfo.PageNumber ];
			if(page.Rect.Width > page.Rect.Height)
				queryPageSettingsEventArgs.PageSettings.Landscape = true;
			else
				queryPageSettingsEventArgs.PageSettings.Landscape = false;

		}

		#region IDisposable Members

		public void Dispose()
		{
			this.CleanUp();
		}

		#endregion
	}
}
