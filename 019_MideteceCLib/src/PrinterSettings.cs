/*
 * Keeps printer-setting rows from the database and turns configured printer names into installed
 * Windows printers. GetMetaDaten and GetDaten fill the usual metadata and data sets, and Update
 * writes the first data table back inside a transaction. A static cache, ResolvedPrinterNames, is
 * built once by ResolvePrinterSettings, first from the installed printers and then from the
 * setting rows, whose match patterns may use * as a wildcard. ResetPrinterSettings drops the cache
 * so the next build starts over. The other static lookups and GetDatenPrinterMatching read the
 * cache, so ResolvePrinterSettings has to run before them for them to see any entries.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.Drawing.Printing;
using System.Text.RegularExpressions;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
    public class PrinterSettings : eCDataLib, IDataLib
    {
        /// <summary>
        /// Cache keyed by the upper-cased configured name and shared by every instance; null means
        /// not built yet, and each lookup below upper-cases its argument to hit the same key.
        /// </summary>
        public static Dictionary<string, ResolvedPrinter> ResolvedPrinterNames = null;

        #region properties

        /// <summary>
        /// Static, so all PrinterSettings instances share one metadata set until GetMetaDaten
        /// replaces it.
        /// </summary>
        private static DataSet _dsMeta = null;
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        #endregion


        #region Constructor

        /// <summary>
        /// Standard-Konstruktor
        /// </summary>
        public PrinterSettings()
        {
        }

        #endregion

        #region IDataLib-Members

        /// <summary>
        /// Abruf der Metadaten
        /// </summary>
        public override void GetMetaDaten()
        {
            this.DsMeta = new DataSet();
            DataSet dsMeta = this.DsMeta;

            try
            {
                dsMeta.Tables.Add(this.GetHilfsDaten("DocumentType", StDeletedRow.Show));
                dsMeta.Tables.Add(this.GetHilfsDaten("DocumentSource", StDeletedRow.Show));
                dsMeta.Tables.Add(this.GetHilfsDaten("BerichtExportFormat", StDeletedRow.Show));
                // Helper table hilPrinter lists the printers installed on this machine, not rows
                // from the database.
                dsMeta.Tables.Add(this.GetPrinters("hilPrinter"));
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Abruf der Datensätze
        /// </summary>
        public void GetDaten(string[] param)
        {
            DataSet dsTmp = new DataSet();

            try
            {
                //daten jetzt mit der datenbank syncen

                IDataAccessLayerBase.IDataAccessObject LDataAccessObject = getDataAccessObject("PrinterSettings");
                dsTmp.Tables.Add(LDataAccessObject.GetDaten(param));

                // Existing rows are cleared first so a repeated call replaces the data rather than
                // adding to it; the metadata tables are then merged in so the helper tables sit in
                // the same DataSet as the settings.
                this.DsDaten.Clear();
                this.DsDaten.Merge(dsTmp);
                this.DsDaten.Merge(this.DsMetaDaten);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Alle Änderungen in der Datenbank speichern
        /// </summary>
        public void Update()
        {
            // The data access object is fetched before the try block, so a failure here propagates
            // without RollBackTran being called.
            IDataAccessLayerBase.IDataAccessObject LDataAccessObject = getDataAccessObject("PrinterSettings", true);
            try
            {
                //now save everything again..
                this.BeginnTran();

                // Only table 0 is written, which relies on GetDaten having placed the settings
                // table first.
                LDataAccessObject.Update(this.DsDaten.Tables[0]);

                this.CommitTran();
            }
            catch (Exception ex)
            {
                this.RollBackTran();
                throw ex;
            }
        }


        #endregion

        /// <summary>
        /// Turns the name into an anchored, case-insensitive pattern where only * is a wildcard:
        /// "HP*Office" is escaped and becomes ^HP.*?Office$. The name counts as resolved only when
        /// exactly one installed printer matches; no match, or several matches ("HP*" with two HP
        /// printers installed), returns null.
        /// </summary>
        private static string ResolvePrinter(string printerName)
        {
            var pattern = "^" + Regex.Escape(printerName).Replace("\\*", ".*?") + "$";
            List<string> matches = new List<string>();
            foreach (String printer in System.Drawing.Printing.PrinterSettings.InstalledPrinters)
            {
                var isMatch = Regex.IsMatch(printer, pattern, RegexOptions.IgnoreCase);
                if (isMatch) matches.Add(printer);
            }
            if (matches.Count == 1) return matches[0];
            return null;
        }

        /// <summary>
        /// Returns the cached installed name when the cache exists, holds the upper-cased name and
        /// has a non-empty resolved name; otherwise the input comes back unchanged, so callers can
        /// still use the result as a printer name.
        /// </summary>
        public static string GetResolvedPrinterName(string printerName)
        {
            if (ResolvedPrinterNames != null && ResolvedPrinterNames.ContainsKey(printerName.ToUpper()) && !String.IsNullOrEmpty(PrinterSettings.ResolvedPrinterNames[printerName.ToUpper()].PrinterNameResolved))
                return PrinterSettings.ResolvedPrinterNames[printerName.ToUpper()].PrinterNameResolved;
            else
                return printerName;
        }

        public static bool GetIsPrinterNameResolved(string printerName)
        {
            // Checks the cache entry first, then re-runs ResolvePrinter on the stored resolved
            // name against the printers installed now, so a printer removed since the cache was
            // built gives false; any * in the stored name acts as a wildcard again.
            var hasResolvedEntry = ResolvedPrinterNames != null && ResolvedPrinterNames.ContainsKey(printerName.ToUpper()) && !String.IsNullOrEmpty(PrinterSettings.ResolvedPrinterNames[printerName.ToUpper()].PrinterNameResolved);
            if (hasResolvedEntry)
            {
                String resolvedNameFound = ResolvePrinter(PrinterSettings.ResolvedPrinterNames[printerName.ToUpper()].PrinterNameResolved);
                if (resolvedNameFound != null)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            } else
            {
                return false;
            }
        }

        /// <summary>
        /// The upper-cased name must already be a key, or the dictionary indexer throws
        /// KeyNotFoundException; with no cache the call does nothing.
        /// </summary>
        public static void UpdateResolvedPrinterSetting(string printerName, string printerNameResolved, bool ignored)
        {
            if (ResolvedPrinterNames == null)
                return;

            ResolvedPrinter rp = ResolvedPrinterNames[printerName.ToUpper()];
            // ResolvedPrinter is a class, so changing the fetched object updates the cached entry
            // without writing it back.
            rp.PrinterNameResolved = printerNameResolved;
            rp.Ignored = ignored;
        }

        public static void ResetPrinterSettings()
        {
            // The next ResolvePrinterSettings call rebuilds the cache from the installed printers
            // and the database.
            ResolvedPrinterNames = null;
        }

        public static void ResolvePrinterSettings()
        {
            // Builds the cache only when it is null; later calls return at once, even if printers
            // or settings have changed, until ResetPrinterSettings is called.
            if (ResolvedPrinterNames == null)
            {
                ResolvedPrinterNames = new Dictionary<string, ResolvedPrinter>();

                // fill all "real" printers
                foreach (String printer in System.Drawing.Printing.PrinterSettings.InstalledPrinters)
                {
                    // Installed printers map to themselves; names that differ only in case share
                    // one key, and the first one enumerated is kept.
                    if (!PrinterSettings.ResolvedPrinterNames.ContainsKey(printer.ToUpper()))
                    {
                        ResolvedPrinter rp = new ResolvedPrinter() { PrinterName = printer, PrinterNameResolved = printer };
                        ResolvedPrinterNames.Add(printer.ToUpper(), rp);
                    }
                }

                // now filter by settings table
                PrinterSettings printerSettings = new PrinterSettings();
                // A separate instance loads the settings rows with an empty parameter array,
                // because this static method has no DsDaten of its own.
                printerSettings.GetDaten(new string[] { });
                DataTable dt = printerSettings.DsDaten.Tables["PrinterSettings"];
                foreach (DataRow row in dt.Rows)
                {
                    // ToString on a DBNull column gives an empty string, so a missing match
                    // pattern falls back to the configured name itself.
                    String printerName = row["DruckerName"].ToString();
                    String printerNameMatch = row["DruckerNameMatch"].ToString();
                    if (String.IsNullOrEmpty(printerNameMatch))
                        printerNameMatch = printerName;

                    // A row whose name is already a key, such as an installed printer of the same
                    // name, is skipped, so its DruckerNameMatch is not applied. New entries get
                    // null as their resolved name when the pattern matches zero or several
                    // printers, and Ignored stays false here.
                    if (!PrinterSettings.ResolvedPrinterNames.ContainsKey(printerName.ToUpper()))
                    {
                        ResolvedPrinter rp = new ResolvedPrinter() { PrinterName = printerName, PrinterNameResolved = ResolvePrinter(printerNameMatch) };
                        ResolvedPrinterNames.Add(printerName.ToUpper(), rp);
                    }
                }
            }
        }

        /// <summary>
        /// Flattens the cache into a PrinterMatching table with one row per entry and replaces
        /// DsDaten with it plus the metadata; it reads ResolvedPrinterNames directly, so
        /// ResolvePrinterSettings must have built the cache first.
        /// </summary>
        public void GetDatenPrinterMatching()
        {
            // jetzt alle "installierten" und "ignorierten" Drucker zusammenmergen
            DataTable resolvedPrinterNamesDT = new DataTable("PrinterMatching");
            resolvedPrinterNamesDT.Columns.Add("PK_PrinterMatching", typeof(Guid));
            resolvedPrinterNamesDT.Columns.Add("PrinterFound", typeof(bool));
            resolvedPrinterNamesDT.Columns.Add("PrinterIgnored", typeof(bool));
            resolvedPrinterNamesDT.Columns.Add("PrinterName", typeof(String));
            resolvedPrinterNamesDT.Columns.Add("PrinterNameResolved", typeof(String));

            foreach (ResolvedPrinter rp in PrinterSettings.ResolvedPrinterNames.Values)
            {
                DataRow dr = resolvedPrinterNamesDT.NewRow();

                // Found means a resolved name exists; null names are stored as empty strings below
                // so the columns hold no DBNull.
                dr["PrinterFound"] = !String.IsNullOrEmpty(rp.PrinterNameResolved);
                dr["PrinterIgnored"] = rp.Ignored;
                // Keys are new Guids on each call, so the same printer gets a different key every
                // time the table is built.
                dr["PK_PrinterMatching"] = Guid.NewGuid();
                dr["PrinterName"] = rp.PrinterName ?? "";
                dr["PrinterNameResolved"] = rp.PrinterNameResolved ?? "";

                resolvedPrinterNamesDT.Rows.Add(dr);
            }
            // Marks the built rows as unchanged so the merge and any later update do not treat
            // them as inserts.
            resolvedPrinterNamesDT.AcceptChanges();

            DsDaten.Clear();
            DsDaten.Merge(resolvedPrinterNamesDT);
            DsDaten.Merge(DsMetaDaten);
        }

        /// <summary>
        /// Abruf der verfügbaren Printer aus dem Windows-System.
        /// </summary>
        private DataTable GetPrinters(string tblName)
        {
            // Keys run 1, 2, 3 in the order InstalledPrinters returns the names; Bezeichnung is
            // upper-cased and trimmed, matching the upper-case convention of the cache keys.
            DataTable ret = new DataTable(tblName);
            DataColumn col = new DataColumn("PK");
            col.DataType = System.Type.GetType("System.Int32");
            ret.Columns.Add(col);
            col = new DataColumn("Bezeichnung");
            col.DataType = System.Type.GetType("System.String");
            ret.Columns.Add(col);

            int pKey = 0;
            foreach (string printerName in System.Drawing.Printing.PrinterSettings.InstalledPrinters)
            {
                pKey += 1;
                DataRow row = ret.NewRow();
                row["PK"] = pKey;
                row["Bezeichnung"] = printerName.ToUpper().Trim();
                ret.Rows.Add(row);
            }

            return ret;
        }

        /// <summary>
        /// Abruf der Druckereinstellungen
        /// </summary>
        private DataTable GetPrinterSettings(string tblName)
        {
            // The empty table created here is replaced by the data access result; only the given
            // table name is carried over.
            DataTable ret = new DataTable(tblName);

            IDataAccessLayerBase.IDataAccessObject LDataAccessObject = this.getDataAccessObject("PrinterSettings");
            ret = LDataAccessObject.GetDaten(new string[] { });
            ret.TableName = tblName;

            return ret;
        }

    }

    /// <summary>
    /// One cache entry: PrinterName keeps the configured spelling, PrinterNameResolved holds the
    /// matching installed printer or null, and Ignored is set only through
    /// UpdateResolvedPrinterSetting in this code.
    /// </summary>
    public class ResolvedPrinter
    {
        public String PrinterName { get; set; }
        public String PrinterNameResolved { get; set; }
        public bool Ignored { get; set; }
    }
}
