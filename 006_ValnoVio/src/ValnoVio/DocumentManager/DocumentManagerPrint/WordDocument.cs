/*
 * Prints Word documents by driving a hidden Word instance through COM. PrintDocument starts Word
 * and opens DocumentPath. It then applies printer, orientation, tray and copy count from
 * DocPrinterSettings, prints every page, waits for background printing to end and closes without
 * saving. Word is quit and its COM object released in finally. PrintInstance prints only for
 * DocumentType MicrosoftWord and does nothing for form letters.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using SD = System.Diagnostics;
using Word;

namespace ValnoVio.DocumentManager.DocumentManagerPrint
{
	/// <summary>
	/// Zusammenfassung für WordDocument.
	/// </summary>
	public class WordDocument : Document
	{
		private string Query_;
		public Hashtable QueryParameter;
		/// <summary>
		/// Holds the Word instance only while a PrintDocument call runs; it is null otherwise.
		/// </summary>
		private Word.ApplicationClass WV_WordApp;

		public string Query
		{
			get
			{
				return Query_;
			}
			set
			{
				Query_ = value;
			}
		}
		/// <summary>
		/// Passing Type.Missing makes Word use its default for an optional COM argument.
		/// </summary>
		private object objMissing = System.Type.Missing;
		private object falsch = false;
		private string CVSFile = null;

		public WordDocument()
		{
		}

		public override void PrintInstance()
		{
			if(DocumentType == DocumentTypeEnum.MicrosoftWordFormLetter)
			{
			}
			else if(DocumentType == DocumentTypeEnum.MicrosoftWord)
			{
				this.PrintDocument();
			}
		}

		public void PrintDocument()
		{
			WV_WordApp = new Word.ApplicationClass();
			WV_WordApp.DisplayAlerts = WdAlertLevel.wdAlertsNone;

			object doNotSaveChanges = true;
			object openDocument = this.DocumentPath;
			object readOnly = false;
			object addToRecentFiles = false;
			try
			{ 
				try
				{
					WV_WordApp.Visible=false;
					WV_WordApp.WindowState   = WdWindowState.wdWindowStateMinimize; 
                
					Word.Document doc = WV_WordApp.Documents.Open(
						ref openDocument, 
						ref objMissing, 
						ref readOnly,
						ref objMissing, 
						ref objMissing,
						ref objMissing,
						ref objMissing, 
						ref objMissing,
						ref objMissing, 
						ref objMissing,
						ref objMissing, 
						ref addToRecentFiles, 
						ref objMissing,
						ref objMissing, 
						ref objMissing);

					// ActivePrinter is set on the Word application before printing.
					WV_WordApp.ActivePrinter = DocPrinterSettings.DruckerName;

                
					// Here "1" means landscape, while the PDF path checks for "true".
					if(DocPrinterSettings.Querformat == "1")
						doc.PageSetup.Orientation = Word.WdOrientation.wdOrientLandscape;
					else
						doc.PageSetup.Orientation = Word.WdOrientation.wdOrientPortrait;
					Word.WdStatistic stat = Word.WdStatistic.wdStatisticPages; 
                
					int pageCount = doc.ComputeStatistics(stat, ref objMissing);

					object item1 = Word.WdPrintOutItem.wdPrintProperties;
					object item = 1;
					// Combined with wdPrintRangeOfPages, a 5-page document gives the range "1-5".
					object pagerange =  "1-" + pageCount;
					object item2 = Word.WdPrintOutRange.wdPrintRangeOfPages;
					object copies = DocPrinterSettings.Kopien;
					// The tray number is cast directly to WdPaperTray and only set when it differs
					// from the current first-page tray.
					if(DocPrinterSettings.SchachtNummer != (int) doc.PageSetup.FirstPageTray)
						doc.PageSetup.FirstPageTray = (WdPaperTray)DocPrinterSettings.SchachtNummer;
        
					doc.Activate();
					// The first PrintOut argument is Word's Background flag, true here, so
					// PrintOut can return while spooling. The loop below polls
					// BackgroundPrintingStatus every 250 ms before the document is closed.
					doc.PrintOut(
						ref doNotSaveChanges, 
						ref objMissing, 
						ref item2,
						ref objMissing, 
						ref objMissing,
						ref objMissing,
						ref objMissing, 
						ref copies,
						ref pagerange,
						ref objMissing, 
						ref objMissing,
						ref objMissing, 
						ref objMissing,
						ref objMissing, 
						ref objMissing,
						ref objMissing, 
						ref objMissing,
						ref objMissing);


					// Damit der Druckvorgang anhält
					while ( WV_WordApp.BackgroundPrintingStatus > 0 ) 
						Thread.Sleep(250);
					
					object saveOptions = false;
					doc.Close(
						ref saveOptions,
						ref objMissing,
						ref objMissing);

				}
				catch(Exception e)
				{
					// Open or print errors only reach debug output and are not rethrown, so
					// callers see no failure. The finally block still quits Word.
					string errorMessage = e.Message;
					System.Diagnostics.Debug.WriteLine("print Word Error: " + errorMessage );
				}
			}
			finally
			{
				object saveChanges = false;
				WV_WordApp.Quit(
					ref saveChanges,
					ref objMissing,
					ref objMissing);

				// Releasing the COM wrapper lets the Word process exit after Quit.
				System.Runtime.InteropServices.Marshal.ReleaseComObject(WV_WordApp);
				WV_WordApp = null;
			}
		}

		private void WV_WordApp_ApplicationEvents2_Event_Quit()
		{
			// Deletes the file named by CVSFile if it exists.
			System.IO.FileInfo fi = new FileInfo(CVSFile);
			if(fi.Exists)
				fi.Delete();
		}
	}
}
