// Stand-in for the Word automation types (Microsoft Word's COM type library, imported as namespace
// Word). Word is not installed on this machine: creating the application fails as COM does when
// the class is not registered (REGDB_E_CLASSNOTREG), so nothing behind it runs.
using System.Runtime.InteropServices;

namespace Word
{
    public enum WdAlertLevel { wdAlertsNone = 0 }

    public enum WdWindowState { wdWindowStateMinimize = 2 }

    public enum WdOrientation { wdOrientPortrait = 0, wdOrientLandscape = 1 }

    public enum WdStatistic { wdStatisticPages = 2 }

    public enum WdPrintOutItem { wdPrintProperties = 1 }

    public enum WdPrintOutRange { wdPrintRangeOfPages = 4 }

    public enum WdPaperTray { wdPrinterDefaultBin = 0 }

    public class ApplicationClass
    {
        public ApplicationClass()
        {
            throw NotInstalled();
        }

        internal static COMException NotInstalled()
        {
            return new COMException("Retrieving the COM class factory for Word.Application failed: Class not registered (Microsoft Word is not installed).", unchecked((int)0x80040154));
        }

        /// <summary>
        /// These are plain stored values, unlike Word, where setting them acts on the running
        /// application. No instance can exist here, since the constructor throws.
        /// </summary>
        public WdAlertLevel DisplayAlerts { get; set; }
        public bool Visible { get; set; }
        public WdWindowState WindowState { get; set; }
        public string ActivePrinter { get; set; }
        public int BackgroundPrintingStatus { get; private set; }
        /// <summary>
        /// Documents is never set and stays null, whereas in Word it gives the open documents.
        /// </summary>
        public Documents Documents { get; private set; }

        public void Quit(ref object saveChanges, ref object originalFormat, ref object routeDocument)
        {
            throw NotInstalled();
        }
    }

    public class Documents
    {
        private Documents()
        {
        }

        public Document Open(ref object fileName, ref object confirmConversions, ref object readOnly, ref object addToRecentFiles,
            ref object passwordDocument, ref object passwordTemplate, ref object revert, ref object writePasswordDocument,
            ref object writePasswordTemplate, ref object format, ref object encoding, ref object visible, ref object openAndRepair,
            ref object documentDirection, ref object noEncodingDialog)
        {
            throw ApplicationClass.NotInstalled();
        }
    }

    public class PageSetup
    {
        public WdOrientation Orientation { get; set; }
        public WdPaperTray FirstPageTray { get; set; }
    }

    public class Document
    {
        private Document()
        {
        }

        public PageSetup PageSetup { get; private set; }

        public int ComputeStatistics(WdStatistic statistic, ref object includeFootnotesAndEndnotes)
        {
            throw ApplicationClass.NotInstalled();
        }

        public void Activate()
        {
            throw ApplicationClass.NotInstalled();
        }

        public void PrintOut(ref object background, ref object append, ref object range, ref object outputFileName,
            ref object from, ref object to, ref object item, ref object copies, ref object pages, ref object pageType,
            ref object printToFile, ref object collate, ref object activePrinterMacGX, ref object manualDuplexPrint,
            ref object printZoomColumn, ref object printZoomRow, ref object printZoomPaperWidth, ref object printZoomPaperHeight)
        {
            throw ApplicationClass.NotInstalled();
        }

        public void Close(ref object saveChanges, ref object originalFormat, ref object routeDocument)
        {
            throw ApplicationClass.NotInstalled();
        }
    }
}
