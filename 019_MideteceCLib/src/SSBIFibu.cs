/*
 * Builds accounting export files from invoice and debtor data in several layouts: comma-separated
 * .asc lines, TAF blocks, semicolon files, XML, and BELRANOR fixed-length records. Each
 * per-invoice or per-debtor method first loads tables through named data access objects or stored
 * procedures into the inherited DsDaten, or into DsDebitoren for full debtor lists. It then turns
 * the rows into text and appends them to a file whose path CreateExport has computed. CreateExport
 * must run first, because it reads the export master row and sets the run number, method,
 * encoding, package size and output paths. Per-run state (Start, StartDebi, iZeile, sumTa,
 * _dsDebiExport, fk_Export) lives in fields across calls, so callers drive one run per instance in
 * sequence and end with doFinishExport. Helpers also turn text, CSV and Excel files into
 * DataTables.
 */
using System;
using System.Data;
using IDataAccessLayerBase;
using ValnoVio.eCInterfaces;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Text.RegularExpressions;
using GemBox.Spreadsheet;
using System.Diagnostics;
using System.ServiceModel;

namespace Midetec.eCLib
{
    /// <summary>
    /// Derives from eCDataLib, which supplies DsDaten, getDataAccessObject, ExecuteProcedurDS and
    /// BulkInsert. Every export method writes through the paths and encoding that CreateExport
    /// stored on this instance.
    /// </summary>
    public class SSBIFibu : eCDataLib, IDataLib
    {
        /// <summary>
        /// Static, so every instance shares the same metadata set through the _DsMeta override.
        /// GetMetaDaten is empty here, so the set only changes through the property setter.
        /// </summary>
        private static DataSet _dsMeta;

        public const string _FK_Rechnung = "FK_Rechnung";
        public const string _FK_SSFiBu = "FK_SSFiBu";
        public const string _ExportNr = "ExportNr";

        /// <summary>
        /// Subfolder names that finishExportBELRANOR creates under the run folder, one per file
        /// type that has journal rows.
        /// </summary>
        public const string INVOICES = @"invoices\";
        public const string RECEIPTS = @"receipts\";
        public const string CREDITNOTES = @"credit_notes\";

        /// <summary>
        /// File names written into each BELRANOR type subfolder: XDiario for the journal records,
        /// XSubCta for the sub-account records.
        /// </summary>
        public const string XSubCta = "XSubCta.txt";
        public const string XDiario = "XDiario.txt";

        #region MetaDaten
        /// <summary>
        /// Routes the base class's metadata access to the shared static field.
        /// </summary>
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        #endregion

        /// <summary>
        /// Chooses the branch in doFinishExport. CreateExport overwrites it from the ExportMethode
        /// column of the master row.
        /// </summary>
        public string ExportMethod
        {
            get { return _ExportMethod; }
            set { _ExportMethod = value; }
        }

        /// <summary>
        /// Tenant name used in generic file names, in the BELRANOR run folder name and in the ABG
        /// debtor column check. CreateExport does not set it, so the caller must assign it
        /// beforehand.
        /// </summary>
        public string Mandant
        {
            get { return _Mandant; }
            set { _Mandant = value; }
        }

        /// <summary>
        /// Read from the DebiExportMethode column by CreateExport.
        /// </summary>
        public string DebiExportMethode
        {
            get { return _DebiExportMethode; }
            set { _DebiExportMethode = value; }
        }

        /// <summary>
        /// Read-only. It is 15000 unless the master row has a non-empty PackageSize.
        /// </summary>
        public int PackageSize
        {
            get
            {
                return _FibuPackageSize;
            }
        }

        /// <summary>
        /// Set by the caller before the last BRATAVIO invoice of a run. The closing block is then
        /// fetched, and the line counter is reset so the next run starts with a header again.
        /// </summary>
        public bool isLastRecord = false;

        /// <summary>
        /// Run number taken from LastExportNr. It is passed to the queries and, padded to five
        /// digits, starts file and folder names: 42 becomes "00042".
        /// </summary>
        private int _ExportID;
        private Guid _pk_SSFibu;
        private string _fk_Mandant;
        /// <summary>
        /// Line counter for BRATAVIO that carries over between calls. 0 means no header has been
        /// written yet in this run.
        /// </summary>
        private int iZeile = 0;
        private int sumTa = 0;
        /// <summary>
        /// Null until InitFibuSaldoUpd assigns it.
        /// </summary>
        private IDataAccessObject objFibuSaldo = null;
        private string _ExportMethod = null;
        /// <summary>
        /// Name without folder. CreateExport combines it with the export folder into _ExportPfad.
        /// </summary>
        private string _ExportFileName = null;
        private string _BuchungsDatum = null;
        /// <summary>
        /// Full path without extension. Each writer adds its own: .asc, .TAF, .csv, .xml, or none
        /// for ABG, NL and FenleVex.
        /// </summary>
        private string _ExportPfad = null;
        private string _ExportPfadDebi = null;
        private string _DebiExportMethode = null;
        /// <summary>
        /// Invoice rows handed to CreateExport. Only the XML export reads them, to fill the
        /// ExportJob table.
        /// </summary>
        private List<DataRow> _rows = null;
        private string _Mandant = "";
        /// <summary>
        /// Null until the first debtor export of the instance. That null test triggers the one-time
        /// load of the full debtor data, and later calls only filter it for one number.
        /// </summary>
        private DataSet _dsDebiExport = null;
        /// <summary>
        /// Full debtor list for ABG and NL. It is kept apart from DsDaten, so the DsDaten resets
        /// done by invoice exports leave it intact.
        /// </summary>
        private DataSet DsDebitoren = new DataSet();

        /// <summary>
        /// True until the first CSV header line of the invoice file is written. The BELRANOR export
        /// also uses it to mark the first call of a run.
        /// </summary>
        private bool Start = true;
        /// <summary>
        /// Header flag for the ABG and NL debtor files. It is reset nowhere in this class, so the
        /// header is written once per instance.
        /// </summary>
        private bool StartDebi = true;
        private string _FibuExportPfad = null;
        private int _FibuPackageSize = 15000;
        /// <summary>
        /// Groups all BELRANOR records of one run. getDatenBELRANOR creates it on the first
        /// invoice, and every later query filters by it.
        /// </summary>
        private Guid fk_Export;
        /// <summary>
        /// Set to 1 on the first BELRANOR invoice of a run and raised by one after each invoice.
        /// </summary>
        private int laufendeNummer;
        /// <summary>
        /// Code page from the FileEncoding column. 0 lets each writer pick its own default: UTF-16
        /// for TAF, code page 850 for .asc.
        /// </summary>
        private int _encoding;
        /// <summary>
        /// The numeric values are passed as strings to the BELRANOR queries, which separate
        /// invoices, receipts and credit notes by them. Keep the numbers stable.
        /// </summary>
        private enum FileType
        {
            Invoicing = 0,
            Receipts = 1,
            CreditNotes = 2
        }


        public SSBIFibu() : base()
        {
        }




        public override void GetMetaDaten()
        {
        }

        /// <summary>
        /// Only the BELRANOR method produces a result table here. For every other method both out
        /// values stay null.
        /// </summary>
        public void doFinishExport(out System.Data.DataTable resultTable, out string[] columNames)
        {
            columNames = null;
            resultTable = null;
            switch (_ExportMethod)
            {
                case "ExportFibuABG":
                    break;
                case "ExportFibuBI":
                    break;
                case "ExportFibuFenleVex":
                    break;
                case "ExportFibuNL":
                    break;
                case "exportFiBuBELRANOR":
                    resultTable = finishExportBELRANOR(out columNames);
                    break;
                case "CSB19":
                    break;
            }
        }

        /// <summary>
        /// Builds one invoice's BRATAVIO tables. The header query runs only on the first invoice of
        /// a run (iZeile == 0) and the end query only when isLastRecord is set, so the header and
        /// closing block each appear once per file.
        /// </summary>
        public void GetDatenBRATAVIO(string[] param)
        {
            DataSet dsNew = new DataSet();
            IDataAccessObject oDataHeaderFibu;

            if (iZeile == 0)
            {
                oDataHeaderFibu = getDataAccessObject("SSQMSFFibu0");
                dsNew.Tables.Add(oDataHeaderFibu.GetDaten(param));
            }
            oDataHeaderFibu = getDataAccessObject("SS_BRATAVIOAdressTeil1");
            dsNew.Tables.Add(oDataHeaderFibu.GetDaten(param));

            oDataHeaderFibu = getDataAccessObject("SS_BRATAVIOAdressTeil2");
            dsNew.Tables.Add(oDataHeaderFibu.GetDaten(param));

            oDataHeaderFibu = getDataAccessObject("SS_BRATAVIOAdressTeil22");
            dsNew.Tables.Add(oDataHeaderFibu.GetDaten(param));

            oDataHeaderFibu = getDataAccessObject("SS_BRATAVIOAdressTeil3");
            dsNew.Tables.Add(oDataHeaderFibu.GetDaten(param));

            oDataHeaderFibu = getDataAccessObject("SS_BRATAVIOAdressTeil4");
            dsNew.Tables.Add(oDataHeaderFibu.GetDaten(param));

            oDataHeaderFibu = getDataAccessObject("SSQMSFFibu1");
            dsNew.Tables.Add(oDataHeaderFibu.GetDaten(param));

            oDataHeaderFibu = getDataAccessObject("SSQMSFFibu11");
            dsNew.Tables.Add(oDataHeaderFibu.GetDaten(param));

            oDataHeaderFibu = getDataAccessObject("SSQMSFFibu2");
            dsNew.Tables.Add(oDataHeaderFibu.GetDaten(param));

            oDataHeaderFibu = getDataAccessObject("SSQMSFibu119");
            dsNew.Tables.Add(oDataHeaderFibu.GetDaten(param));

            if (isLastRecord)
            {
                oDataHeaderFibu = getDataAccessObject("SSQMSFFibuEnd");
                dsNew.Tables.Add(oDataHeaderFibu.GetDaten(param));
            }

            // Reset removes the previous invoice's tables and schema, so after Merge DsDaten holds
            // only the tables queried in this call, in query order.
            DsDaten.Reset();
            DsDaten.Merge(dsNew);
        }

        /// <summary>
        /// Loads the BRATAVIO address data for all debtors. The private overload with the same name
        /// reads the six tables by position: header, four address parts, end. Keep that order.
        /// </summary>
        public void GetDatenBRATAVIODebitoren(string[] param)
        {
            DataSet dsNew = new DataSet();
            IDataAccessObject oDataHeaderFibu;

            oDataHeaderFibu = getDataAccessObject("SSQMSFFibu0");
            dsNew.Tables.Add(oDataHeaderFibu.GetDaten(param));

            oDataHeaderFibu = getDataAccessObject("SS_BRATAVIOAdressTeil1");
            dsNew.Tables.Add(oDataHeaderFibu.GetDaten(param));

            oDataHeaderFibu = getDataAccessObject("SS_BRATAVIOAdressTeil2");
            dsNew.Tables.Add(oDataHeaderFibu.GetDaten(param));

            oDataHeaderFibu = getDataAccessObject("SS_BRATAVIOAdressTeil3");
            dsNew.Tables.Add(oDataHeaderFibu.GetDaten(param));

            oDataHeaderFibu = getDataAccessObject("SS_BRATAVIOAdressTeil4");
            dsNew.Tables.Add(oDataHeaderFibu.GetDaten(param));

            oDataHeaderFibu = getDataAccessObject("SSQMSFFibuEnd");
            dsNew.Tables.Add(oDataHeaderFibu.GetDaten(param));

            DsDaten.Reset();
            DsDaten.Merge(dsNew);
        }

        /// <summary>
        /// Loads eight tables for one invoice: header, three address parts, booking blocks and end.
        /// param holds invoice key, run number and booking date. ExportFibuBI writes the rows in
        /// this table order.
        /// </summary>
        public void GetDaten(string[] param)
        {
            DataSet dsNew = new DataSet();
            IDataAccessObject oDataHeaderFibu = getDataAccessObject("SSBiFibu0");
            dsNew.Tables.Add(oDataHeaderFibu.GetDaten(param));

            oDataHeaderFibu = getDataAccessObject("SS_AbacusBiAdressTeil1");
            dsNew.Tables.Add(oDataHeaderFibu.GetDaten(param));

            oDataHeaderFibu = getDataAccessObject("SS_AbacusBiAdressTeil2");
            dsNew.Tables.Add(oDataHeaderFibu.GetDaten(param));

            oDataHeaderFibu = getDataAccessObject("SS_AbacusBiAdressTeil3");
            dsNew.Tables.Add(oDataHeaderFibu.GetDaten(param));

            oDataHeaderFibu = getDataAccessObject("SSBiFibu119");
            dsNew.Tables.Add(oDataHeaderFibu.GetDaten(param));

            oDataHeaderFibu = getDataAccessObject("SSBiFibu1");
            dsNew.Tables.Add(oDataHeaderFibu.GetDaten(param));

            oDataHeaderFibu = getDataAccessObject("SSBiFibu2");
            dsNew.Tables.Add(oDataHeaderFibu.GetDaten(param));

            oDataHeaderFibu = getDataAccessObject("SSBiFibuEnd");
            dsNew.Tables.Add(oDataHeaderFibu.GetDaten(param));

            DsDaten.Reset();
            DsDaten.Merge(dsNew);
        }

        /// <summary>
        /// param holds invoice key, run number and booking date, in that order. The current user's
        /// key and language also go to the procedure.
        /// </summary>
        public void GetDatenSolriren(string[] param)
        {
            DsDaten.Reset();

            IDataAccessObject oData = getDataAccessObject("Solriren_TAF");

            ProzedurParameter[] _Params = new ProzedurParameter[]
                    {
                        new ProzedurParameter("@FK_Rechnung", param[0])
                        , new ProzedurParameter("@FK_User", eCLib.User.PK_Person)
                        , new ProzedurParameter("@Nr", param[1])
                        , new ProzedurParameter("@BuchungsDatum", param[2])
                    };

            DsDaten = ExecuteProcedurDS("eCert_Solriren_TAF@Sel", _Params, eCLib.User.Sprache);

            // Names each table after the BlockKey of its first row, so ExportFibuSolriren can
            // address the blocks as Adr, PKd, OPd, Blg, Bk and BkDet. An empty table keeps its
            // default name, so a lookup by block name then returns null.
            for (int i = 0; i < DsDaten.Tables.Count; i++)
            {
                if (DsDaten.Tables[i].Columns.Contains("BlockKey") && DsDaten.Tables[i].Rows.Count > 0)
                {
                    DsDaten.Tables[i].TableName = Convert.ToString(DsDaten.Tables[i].Rows[0]["BlockKey"]);
                }
            }
        }
        /// <summary>
        /// Loads the TAF address blocks of every debtor of one tenant. The tables are named by
        /// BlockKey as in GetDatenSolriren.
        /// </summary>
        public void GetDatenSolrirenDebitoren(string fk_mandant)
        {
            DsDaten.Reset();

            IDataAccessObject oData = getDataAccessObject("Solriren_TAF");

            ProzedurParameter[] _Params = new ProzedurParameter[]
                    {
                        new ProzedurParameter("@FK_Mandant", fk_mandant)
                    };

            DsDaten = ExecuteProcedurDS("eCert_SolrirenTAFDebitoren@Sel", _Params, eCLib.User.Sprache);
            for (int i = 0; i < DsDaten.Tables.Count; i++)
            {
                if (DsDaten.Tables[i].Columns.Contains("BlockKey") && DsDaten.Tables[i].Rows.Count > 0)
                {
                    DsDaten.Tables[i].TableName = Convert.ToString(DsDaten.Tables[i].Rows[0]["BlockKey"]);
                }
            }
        }

        /// <summary>
        /// Loads five tables for all debtors into DsDaten: header, three address parts, end. The
        /// private overload with the same name reads them by position, so keep this order.
        /// </summary>
        public void GetDatenBiDebitoren(string[] param)
        {
            DataSet dsNew = new DataSet();

            IDataAccessObject oDataHeaderFibu = getDataAccessObject("SSBiFibu0");
            dsNew.Tables.Add(oDataHeaderFibu.GetDaten(param));

            oDataHeaderFibu = getDataAccessObject("SS_AbacusBiAdressTeil1");
            dsNew.Tables.Add(oDataHeaderFibu.GetDaten(param));

            oDataHeaderFibu = getDataAccessObject("SS_AbacusBiAdressTeil2");
            dsNew.Tables.Add(oDataHeaderFibu.GetDaten(param));

            oDataHeaderFibu = getDataAccessObject("SS_AbacusBiAdressTeil3");
            dsNew.Tables.Add(oDataHeaderFibu.GetDaten(param));

            oDataHeaderFibu = getDataAccessObject("SSBiFibuEnd");
            dsNew.Tables.Add(oDataHeaderFibu.GetDaten(param));

            DsDaten.Reset();
            DsDaten.Merge(dsNew);
        }

        /// <summary>
        /// Same pattern as GetDaten with the BTA queries: header, three address parts, two booking
        /// blocks, end.
        /// </summary>
        public void GetDatenBTA(string[] param)
        {
            DataSet dsNew = new DataSet();

            IDataAccessObject oDataHeaderFibu = getDataAccessObject("SSBTAFibu0");
            dsNew.Tables.Add(oDataHeaderFibu.GetDaten(param));

            oDataHeaderFibu = getDataAccessObject("SS_BTAAdressTeil1");
            dsNew.Tables.Add(oDataHeaderFibu.GetDaten(param));

            oDataHeaderFibu = getDataAccessObject("SS_BTAAdressTeil2");
            dsNew.Tables.Add(oDataHeaderFibu.GetDaten(param));

            oDataHeaderFibu = getDataAccessObject("SS_BTAAdressTeil3");
            dsNew.Tables.Add(oDataHeaderFibu.GetDaten(param));

            oDataHeaderFibu = getDataAccessObject("SSBTAFibu1");
            dsNew.Tables.Add(oDataHeaderFibu.GetDaten(param));

            oDataHeaderFibu = getDataAccessObject("SSBTAFibu2");
            dsNew.Tables.Add(oDataHeaderFibu.GetDaten(param));

            oDataHeaderFibu = getDataAccessObject("SSBTAFibuEnd");
            dsNew.Tables.Add(oDataHeaderFibu.GetDaten(param));

            DsDaten.Reset();
            DsDaten.Merge(dsNew);
        }

        /// <summary>
        /// Five tables for all debtors, read by position by the private
        /// GetDatenBTADebitoren(string).
        /// </summary>
        public void GetDatenBTADebitoren(string[] param)
        {
            DataSet dsNew = new DataSet();

            IDataAccessObject oDataHeaderFibu = getDataAccessObject("SSBTAFibu0");
            dsNew.Tables.Add(oDataHeaderFibu.GetDaten(param));

            oDataHeaderFibu = getDataAccessObject("SS_BTAAdressTeil1");
            dsNew.Tables.Add(oDataHeaderFibu.GetDaten(param));

            oDataHeaderFibu = getDataAccessObject("SS_BTAAdressTeil2");
            dsNew.Tables.Add(oDataHeaderFibu.GetDaten(param));

            oDataHeaderFibu = getDataAccessObject("SS_BTAAdressTeil3");
            dsNew.Tables.Add(oDataHeaderFibu.GetDaten(param));

            oDataHeaderFibu = getDataAccessObject("SSBTAFibuEnd");
            dsNew.Tables.Add(oDataHeaderFibu.GetDaten(param));

            DsDaten.Reset();
            DsDaten.Merge(dsNew);
        }

        /// <summary>
        /// Fills DsDebitoren rather than DsDaten. param is a null invoice key and the tenant key.
        /// </summary>
        public void GetDatenABGDebitoren(string[] param)
        {
            DataSet dsNew = new DataSet();
            IDataAccessObject oData = getDataAccessObject("SSABGDebitoren");
            dsNew.Tables.Add(oData.GetDaten(param));


            DsDebitoren.Reset();
            DsDebitoren.Merge(dsNew);
        }

        /// <summary>
        /// Copies the first row whose KundenNr. equals nummer into a one-row copy of the debtor
        /// table. With no match the table is empty but keeps its columns and its name, so
        /// ExportFibuABGDebitoren still finds it by name.
        /// </summary>
        private void GetDatenABGDebitoren(string nummer)
        {
            _dsDebiExport = new DataSet();
            // Clone copies only columns and table name. The matching row's values are then copied
            // by column index.
            DataTable dtNew = DsDebitoren.Tables[0].Clone();
            DataRow[] drSelect = DsDebitoren.Tables[0].Select("[KundenNr.] = '" + nummer + "'");
            DataRow drNew = dtNew.NewRow();

            if (drSelect.Length > 0)
            {
                for (int i = 0; i < dtNew.Columns.Count; i++)
                    drNew[i] = drSelect[0][i];

                dtNew.Rows.Add(drNew);
                dtNew.AcceptChanges();
            }

            _dsDebiExport.Tables.Add(dtNew);
        }

        /// <summary>
        /// Nummer muss dem Feld N_Kunden-Nummer entsprechen
        /// </summary>
        private void GetDatenBRATAVIODebitoren(string nummer)
        {
            _dsDebiExport = new DataSet();

            // Header (table 0) and end (table 5) are copied whole with their rows. Tables 1 to 4
            // keep only the first row that matches the customer number.
            DataTable dt1 = DsDaten.Tables[0].Copy();

            DataTable dt2 = DsDaten.Tables[1].Clone();
            DataRow[] dr2 = DsDaten.Tables[1].Select("[N_Kunden-Nummer] = '" + nummer + "'");

            if (dr2.Length > 0)
            {
                DataRow drNew = dt2.NewRow();
                foreach (DataColumn dc in dt2.Columns)
                {
                    drNew[dc.ColumnName] = dr2[0][dc.ColumnName];
                }
                dt2.Rows.Add(drNew);
                dt2.AcceptChanges();
            }

            DataTable dt3 = DsDaten.Tables[2].Clone();
            DataRow[] dr3 = DsDaten.Tables[2].Select("[N_Kunden-Nummer] = '" + nummer + "'");

            if (dr3.Length > 0)
            {
                DataRow drNew = dt3.NewRow();
                foreach (DataColumn dc in dt3.Columns)
                {
                    drNew[dc.ColumnName] = dr3[0][dc.ColumnName];
                }
                dt3.Rows.Add(drNew);
                dt3.AcceptChanges();
            }

            DataTable dt4 = DsDaten.Tables[3].Clone();
            DataRow[] dr4 = DsDaten.Tables[3].Select("[N_Kunden-Nummer] = '" + nummer + "'");

            if (dr4.Length > 0)
            {
                DataRow drNew = dt4.NewRow();
                foreach (DataColumn dc in dt4.Columns)
                {
                    drNew[dc.ColumnName] = dr4[0][dc.ColumnName];
                }
                dt4.Rows.Add(drNew);
                dt4.AcceptChanges();
            }

            DataTable dt5 = DsDaten.Tables[4].Clone();
            DataRow[] dr5 = DsDaten.Tables[4].Select("[N_Kunden-Nummer] = '" + nummer + "'");

            if (dr5.Length > 0)
            {
                DataRow drNew = dt5.NewRow();
                foreach (DataColumn dc in dt5.Columns)
                {
                    drNew[dc.ColumnName] = dr5[0][dc.ColumnName];
                }
                dt5.Rows.Add(drNew);
                dt5.AcceptChanges();
            }
            
            // The end table is copied with all its rows, like the header.
            DataTable dt6 = DsDaten.Tables[5].Copy();


            _dsDebiExport.Tables.Add(dt1);
            _dsDebiExport.Tables.Add(dt2);
            _dsDebiExport.Tables.Add(dt3);
            _dsDebiExport.Tables.Add(dt4);
            _dsDebiExport.Tables.Add(dt5);
            _dsDebiExport.Tables.Add(dt6);
        }

        /// <summary>
        /// Same as the BRATAVIO variant, with five tables: header, three address parts filtered by
        /// customer number, end.
        /// </summary>
        private void GetDatenBiDebitoren(string nummer)
        {
            _dsDebiExport = new DataSet();

            // The header is copied whole. Tables 1 to 3 are reduced to the first matching row, and
            // table 4 is the end block.
            DataTable dt1 = DsDaten.Tables[0].Copy();
            
            DataTable dt2 = DsDaten.Tables[1].Clone();
            DataRow[] dr2 = DsDaten.Tables[1].Select("[N_Kunden-Nummer] = '" + nummer + "'");

            if (dr2.Length > 0)
            {
                DataRow drNew = dt2.NewRow();
                foreach (DataColumn dc in dt2.Columns)
                {
                    drNew[dc.ColumnName] = dr2[0][dc.ColumnName];
                }
                dt2.Rows.Add(drNew);
                dt2.AcceptChanges();
            }

            DataTable dt3 = DsDaten.Tables[2].Clone();
            DataRow[] dr3 = DsDaten.Tables[2].Select("[N_Kunden-Nummer] = '" + nummer + "'");

            if (dr3.Length > 0)
            {
                DataRow drNew = dt3.NewRow();
                foreach (DataColumn dc in dt3.Columns)
                {
                    drNew[dc.ColumnName] = dr3[0][dc.ColumnName];
                }
                dt3.Rows.Add(drNew);
                dt3.AcceptChanges();
            }

            DataTable dt4 = DsDaten.Tables[3].Clone();
            DataRow[] dr4 = DsDaten.Tables[3].Select("[N_Kunden-Nummer] = '" + nummer + "'");

            if (dr4.Length > 0)
            {
                DataRow drNew = dt4.NewRow();
                foreach (DataColumn dc in dt4.Columns)
                {
                    drNew[dc.ColumnName] = dr4[0][dc.ColumnName];
                }
                dt4.Rows.Add(drNew);
                dt4.AcceptChanges();
            }

            // The end block is copied with all its rows.
            DataTable dt5 = DsDaten.Tables[4].Copy();
            
            
            _dsDebiExport.Tables.Add(dt1);
            _dsDebiExport.Tables.Add(dt2);
            _dsDebiExport.Tables.Add(dt3);
            _dsDebiExport.Tables.Add(dt4);
            _dsDebiExport.Tables.Add(dt5);
        }

        /// <summary>
        /// Builds _dsDebiExport from the five BTA tables in DsDaten. The header (0) and end (4) are
        /// copied whole, and the address parts 1 to 3 keep the first row whose N_Kunden-Nummer
        /// matches nummer.
        /// </summary>
        private void GetDatenBTADebitoren(string nummer)
        {
            _dsDebiExport = new DataSet();

            DataTable dt1 = DsDaten.Tables[0].Copy();

            DataTable dt2 = DsDaten.Tables[1].Clone();
            DataRow[] dr2 = DsDaten.Tables[1].Select("[N_Kunden-Nummer] = '" + nummer + "'");

            if (dr2.Length > 0)
            {
                DataRow drNew = dt2.NewRow();
                foreach (DataColumn dc in dt2.Columns)
                {
                    drNew[dc.ColumnName] = dr2[0][dc.ColumnName];
                }
                dt2.Rows.Add(drNew);
                dt2.AcceptChanges();
            }

            DataTable dt3 = DsDaten.Tables[2].Clone();
            DataRow[] dr3 = DsDaten.Tables[2].Select("[N_Kunden-Nummer] = '" + nummer + "'");

            if (dr3.Length > 0)
            {
                DataRow drNew = dt3.NewRow();
                foreach (DataColumn dc in dt3.Columns)
                {
                    drNew[dc.ColumnName] = dr3[0][dc.ColumnName];
                }
                dt3.Rows.Add(drNew);
                dt3.AcceptChanges();
            }

            DataTable dt4 = DsDaten.Tables[3].Clone();
            DataRow[] dr4 = DsDaten.Tables[3].Select("[N_Kunden-Nummer] = '" + nummer + "'");

            if (dr4.Length > 0)
            {
                DataRow drNew = dt4.NewRow();
                foreach (DataColumn dc in dt4.Columns)
                {
                    drNew[dc.ColumnName] = dr4[0][dc.ColumnName];
                }
                dt4.Rows.Add(drNew);
                dt4.AcceptChanges();
            }

            DataTable dt5 = DsDaten.Tables[4].Copy();


            _dsDebiExport.Tables.Add(dt1);
            _dsDebiExport.Tables.Add(dt2);
            _dsDebiExport.Tables.Add(dt3);
            _dsDebiExport.Tables.Add(dt4);
            _dsDebiExport.Tables.Add(dt5);
        }

        /// <summary>
        /// Clear removes rows but keeps tables and schema. Merge then adds the new rows to the
        /// matching table, or adds the table if none exists, so Tables[0] holds this invoice's
        /// rows.
        /// </summary>
        public void GetDatenABG(string[] param)
        {
            DsDaten.Clear();
            IDataAccessObject oData = getDataAccessObject("SSABGFibu0");
            DsDaten.Merge(oData.GetDaten(param));
        }


        /// <summary>
        /// Loads three tables for one invoice. ExportFibuABGBIKO writes their rows in this order,
        /// with no header.
        /// </summary>
        public void GetDatenABGBIKO(string[] param)
        {
            DsDaten.Clear();

            DataSet dsNew = new DataSet();
            IDataAccessObject oData = getDataAccessObject("SSABGFibuBIKO1");
            dsNew.Tables.Add(oData.GetDaten(param));

            oData = getDataAccessObject("SSABGFibuBIKO2");
            dsNew.Tables.Add(oData.GetDaten(param));

            oData = getDataAccessObject("SSABGFibuBIKO3");
            dsNew.Tables.Add(oData.GetDaten(param));

            DsDaten.Merge(dsNew);
        }

        public void Update()
        {

        }

        /// <summary>
        /// Prepares a run. It loads the master row of the given export, stores run number, method,
        /// encoding, folder and package size, and builds the invoice and address file paths. If the
        /// query returns no row, every field keeps its previous value and only Start is reset.
        /// </summary>
        public void CreateExport(string buchungsDatum, bool copy, bool debitoren, string fk_Mandant, string fk_SSfibu, List<DataRow> rows)
        {
            _rows = rows;
            IDataAccessObject da = getDataAccessObject("SSFibuExportStamm");
            // Parameters: export key, the user's organisation, the literal "true", and the tenant
            // key.
            DataTable dt = da.GetDaten(new string[] { fk_SSfibu, eCLib.User.Organisation, "true", fk_Mandant });

            _fk_Mandant = fk_Mandant;

            if (dt.Rows.Count > 0)
            {
                _pk_SSFibu = (Guid)dt.Rows[0]["PK_SSFibu"];
                // Convert.ToInt16 throws OverflowException for run numbers outside the Int16
                // range.
                _ExportID = Convert.ToInt16(dt.Rows[0]["LastExportNr"]);
                _ExportMethod = dt.Rows[0]["ExportMethode"].ToString();
                _DebiExportMethode = dt.Rows[0]["DebiExportMethode"].ToString();
                // The direct cast needs a non-null int in FileEncoding. Any other type or DBNull
                // throws InvalidCastException.
                _encoding = (int)dt.Rows[0]["FileEncoding"];
                _FibuExportPfad = dt.Rows[0]["ExportPfad"].ToString();
                
                // Formatting DBNull gives an empty string, so a null PackageSize keeps the 15000
                // default.
                if (!String.IsNullOrEmpty(string.Format("{0}", dt.Rows[0]["PackageSize"])))
                    _FibuPackageSize = (int)dt.Rows[0]["PackageSize"];

                // An empty folder falls back to the root of drive C. The trailing backslash lets
                // file names be appended directly.
                if (_FibuExportPfad == "")
                    _FibuExportPfad = "c:\\";
                if (!_FibuExportPfad.EndsWith("\\"))
                    _FibuExportPfad += "\\";

                string debiExportName = "";
                if (!debitoren)
                {
                    // This tenant key gets names without an extension and with the date as
                    // ddMMyyyy. For _ExportID 42 the invoice file starts "00042_EcertImport_"
                    // followed by today's date.
                    if (fk_Mandant == "024aed9a-4dee-4757-9c8a-baa591f1f3db")
                    {
                        _ExportFileName = _ExportID.ToString().PadLeft(5, Convert.ToChar("0")) + "_EcertImport_" + DateTime.Today.ToString("ddMMyyyy");

                        debiExportName = _ExportID.ToString().PadLeft(5, Convert.ToChar("0")) + "_Adressen_EcertImport_" + DateTime.Today.ToString("ddMMyyyy");
                    }
                    else if (fk_Mandant == "8506cd48-62ea-4cfb-8a51-a8c100bc5e2b")
                    {
                        

                        // This tenant key gets "IM"-prefixed .txt names built from the master
                        // row's Bezeichnung, for example
                        // "IM00042_<Bezeichnung>_FB_<ddMMyyyy>.txt".
                        _ExportFileName = "IM" + _ExportID.ToString().PadLeft(5, Convert.ToChar("0")) + "_" + dt.Rows[0]["Bezeichnung"].ToString() + "_FB_" + DateTime.Today.ToString("ddMMyyyy") + ".txt";
                        debiExportName = _ExportID.ToString().PadLeft(5, Convert.ToChar("0")) + "_" + dt.Rows[0]["Bezeichnung"].ToString() + "_Adressen_FibuExp_" + DateTime.Today.ToString("ddMMyyyy") + ".txt";
                    }
                    else
                    {
                        // Other tenants use the Mandant property and the culture's short date. Any
                        // separator in it that is invalid in file names is replaced by the loop
                        // below.
                        _ExportFileName = _ExportID.ToString().PadLeft(5, Convert.ToChar("0")) + "_" + Mandant + "_FibuExp_" + DateTime.Today.ToShortDateString();
                        debiExportName = _ExportID.ToString().PadLeft(5, Convert.ToChar("0")) + "_" + Mandant + "_Adressen_FibuExp_" + DateTime.Today.ToShortDateString();
                    }

                    // A copy run inserts "_Copy" before ".txt" for the .txt tenant and appends it
                    // at the end otherwise.
                    if (copy)
                    {
                        if (fk_Mandant == "8506cd48-62ea-4cfb-8a51-a8c100bc5e2b")
                        {
                            _ExportFileName = _ExportFileName.Replace(".txt", "_Copy.txt");
                            debiExportName = debiExportName.Replace(".txt", "_Copy.txt");
                        }
                        else
                        {
                            _ExportFileName += "_Copy";
                            debiExportName += "_Copy";
                        }
                    }
                }
                else
                    _ExportFileName = _ExportID.ToString().PadLeft(5, Convert.ToChar("0")) + "_AdressenExport_" + DateTime.Today.ToShortDateString();

                // Every character that Path.GetInvalidFileNameChars lists, such as '/' or ':',
                // becomes '_', so a short date like "d/M/y" cannot create subfolders.
                foreach (char s in Path.GetInvalidFileNameChars())
                {
                    _ExportFileName = _ExportFileName.Replace(s, '_');
                    debiExportName = debiExportName.Replace(s, '_');
                }

                _BuchungsDatum = buchungsDatum;

                _ExportPfad = _FibuExportPfad;

                _ExportPfadDebi = _ExportPfad + debiExportName;

                _ExportPfad += _ExportFileName;
            }

            // Makes the next invoice export write its column header again, and makes the BELRANOR
            // export start a new fk_Export.
            Start = true;

        }

        /// <summary>
        /// Appends one invoice to the .asc file. Line numbers continue across invoices through
        /// iZeile until isLastRecord ends the run.
        /// </summary>
        public void ExportFibuBRATAVIO(string fk_Rechnung)
        {
            GetDatenBRATAVIO(new string[] { fk_Rechnung, _ExportID.ToString(), _BuchungsDatum });
            StringBuilder rows = new StringBuilder();

            // The first invoice of a run starts numbering at 1 and clears the A_Transaktion sum.
            if (iZeile == 0)
            {
                iZeile = 1;
                sumTa = 0;
            }
            foreach (System.Data.DataTable dt in DsDaten.Tables)
            {
                foreach (System.Data.DataRow dr in dt.Rows)
                {
                    // iZeile replaces the N_Zeilen-Nummer column. If the first invoice yields 12
                    // rows they get 1 to 12, and the next invoice starts at 13.
                    rows.Append(BuildStringFromDataRow(dr, iZeile, "N_Zeilen-Nummer", "A_Transaktion", "\"", ",", "\r\n"));
                    iZeile++;
                }
            }
            // sumTa is not reset between invoices here, so any "@Count" in this chunk gets the
            // running total up to this invoice.
            WriteSS(rows, true);

            if (isLastRecord)
            {
                sumTa = 0;
                iZeile = 0;
            }
        }

        public void ExportFibuBI(string fk_Rechnung)
        {
            GetDaten(new string[] { fk_Rechnung, _ExportID.ToString(), _BuchungsDatum });
            StringBuilder rows = new StringBuilder();
            int iRow = 1;
            sumTa = 0;
            foreach (System.Data.DataTable dt in DsDaten.Tables)
            {
                foreach (System.Data.DataRow dr in dt.Rows)
                {
                    rows.Append(BuildStringFromDataRow(dr, iRow, "N_Zeilen-Nummer", "A_Transaktion", "\"", ",", "\r\n"));
                    iRow++;
                }
            }
            WriteSS(rows, true);
        }

        public void ExportFibuBI_XML(string fk_Rechnung)
        {
            ExportAbacusXML(false);
        }

        public void ExportFibuBRATAVIO_XML(string fk_Rechnung)
        {
            ExportAbacusXML(true);
        }

        /// <summary>
        /// Writes all rows passed to CreateExport into one .xml file at once. It first stores them
        /// as ExportJob rows under a new job guid, then fetches the XML from a query keyed by that
        /// guid.
        /// </summary>
        private void ExportAbacusXML(bool isBRATAVIO)
        {
            DirectoryInfo oDir = new DirectoryInfo(_FibuExportPfad);
            if (!oDir.Exists) Directory.CreateDirectory(_FibuExportPfad);
            if (_rows != null)
            {
                Guid guid = Guid.NewGuid();
                DataTable dt = CreateTableExportJob(guid);

                foreach (DataRow dr in _rows)
                {
                    DataRow dr_ExportJob = dt.NewRow();
                    // The invoice key goes into the FK_Person column of the job row. The XML query
                    // reads the job rows by the shared job guid.
                    dr_ExportJob["FK_Person"] = dr["PK_Rechnung"];
                    dr_ExportJob["PK_ExportJob"] = Guid.NewGuid();
                    dt.Rows.Add(dr_ExportJob);
                }
                BulkInsert(dt, "ExportJob", false);

                IDataAccessObject oData = getDataAccessObject("SSBIFibuXML");

                string xml = oData.GetDatenXml(new string[] { guid.ToString(), isBRATAVIO.ToString(), _ExportID.ToString(), _BuchungsDatum });
                // A null result writes no file.
                if (xml != null)
                {
                    // StreamWriter without an encoding writes UTF-8, which matches the declaration
                    // written first.
                    using (StreamWriter sw = new StreamWriter(_ExportPfad + ".xml"))
                    {
                        sw.WriteLine(@"<?xml version=""1.0"" encoding=""UTF-8""?>");
                        sw.Write(xml);
                        sw.Close();
                    }
                }
            }
        }

        /// <summary>
        /// The first call loads every debtor's address tables, with null invoice key and booking
        /// date. Each call then keeps only this debtor's rows and appends them numbered from 1.
        /// </summary>
        public void ExportFibuBIDebitoren(string nummer, bool dummy, string fk_mandant)
        {
            if (_dsDebiExport == null)
                GetDatenBiDebitoren(new string[] { null, _ExportID.ToString(), null });

            GetDatenBiDebitoren(nummer);
            StringBuilder rows = new StringBuilder();
            int iRow = 1;
            sumTa = 0;
            foreach (System.Data.DataTable dt in _dsDebiExport.Tables)
            {
                foreach (System.Data.DataRow dr in dt.Rows)
                {
                    rows.Append(BuildStringFromDataRow(dr, iRow, "N_Zeilen-Nummer", "A_Transaktion", "\"", ",", "\r\n"));
                    iRow++;
                }
            }
            WriteSS(rows, true);
        }

        public void ExportFibuBTA(string fk_Rechnung)
        {
            GetDatenBTA(new string[] { fk_Rechnung, _ExportID.ToString(), _BuchungsDatum });
            StringBuilder rows = new StringBuilder();
            int iRow = 1;
            sumTa = 0;
            foreach (System.Data.DataTable dt in DsDaten.Tables)
            {
                foreach (System.Data.DataRow dr in dt.Rows)
                {
                    rows.Append(BuildStringFromDataRow(dr, iRow, "N_Zeilen-Nummer", "A_Transaktion", "\"", ",", "\r\n"));
                    iRow++;
                }
            }
            WriteSS(rows, true);
        }

        /// <summary>
        /// Writes one "{Adr ...}" block per address row, each followed by a "{PKd ...}" block when
        /// a PKd row has N_PkKey equal to the address's N_AdrId. Everything goes to the invoice
        /// .TAF path, because debitorenIntern is passed as false.
        /// </summary>
        public void ExportSolrirenTAFDebitoren(string nummer, bool dummy, string fk_mandant)
        {
            GetDatenSolrirenDebitoren(fk_mandant);
            StringBuilder rows = new StringBuilder();
            int iRow = 1;
            sumTa = 0;
            
            if (DsDaten.Tables["Adr"] != null && DsDaten.Tables["Adr"].Rows.Count > 0)
            {
                foreach (DataRow dr in DsDaten.Tables["Adr"].Rows)
                {
                    rows.Append("{Adr ");
                    rows.Append(BuildStringFromDataRowTaf(dr, iRow, "N_Zeilen-Nummer", "A_Transaktion", "\"", ",", "\r\n"));
                    rows.Append("}");
                    rows.AppendLine();

                    // A missing PKd table gives an empty array, so the address is written without
                    // a PKd block.
                    DataRow[] drs = DsDaten.Tables["PKd"] == null ? new DataRow[0] : DsDaten.Tables["PKd"].Select("N_PkKey="+dr["N_AdrId"].ToString());
                    if (drs.Length != 0)
                    {
                        rows.Append("{PKd ");
                        rows.Append(BuildStringFromDataRowTaf(drs[0], iRow, "N_Zeilen-Nummer", "A_Transaktion", "\"", ",", "\r\n"));
                        rows.Append("}");
                        rows.AppendLine();
                    }
                }
            }

            WriteSSTAF(rows, true, false);
        }

        /// <summary>
        /// Writes one invoice as TAF blocks. Adr, PKd and OPd take only their first row, and every
        /// BkDet row becomes its own Bk block.
        /// </summary>
        public void ExportFibuSolriren(string fk_Rechnung)
        {
            GetDatenSolriren(new string[] { fk_Rechnung, _ExportID.ToString(), _BuchungsDatum });
            StringBuilder rows = new StringBuilder();
            int iRow = 1;
            sumTa = 0;
            // Adr and Blg are read without a null check, so the procedure must return rows for
            // both or the lookup yields null and the access throws.
            if (DsDaten.Tables["Adr"].Rows.Count > 0)
            {
                
                    rows.Append("{Adr ");
                    rows.Append(BuildStringFromDataRowTaf(DsDaten.Tables["Adr"].Rows[0], iRow, "N_Zeilen-Nummer", "A_Transaktion", "\"", ",", "\r\n"));
                    rows.Append("}");
                    rows.AppendLine();
            }

            if (DsDaten.Tables["PKd"] != null && DsDaten.Tables["PKd"].Rows.Count > 0)
            {

                rows.Append("{PKd ");
                rows.Append(BuildStringFromDataRowTaf(DsDaten.Tables["PKd"].Rows[0], iRow, "N_Zeilen-Nummer", "A_Transaktion", "\"", ",", "\r\n"));
                rows.Append("}");
                rows.AppendLine();
            }

            if (DsDaten.Tables["OPd"] != null && DsDaten.Tables["OPd"].Rows.Count > 0)
            {

                rows.Append("{OPd ");
                rows.Append(BuildStringFromDataRowTaf(DsDaten.Tables["OPd"].Rows[0], iRow, "N_Zeilen-Nummer", "A_Transaktion", "\"", ",", "\r\n"));
                rows.Append("}");
                rows.AppendLine();
            }

            // The Blg block is left open here and closed by the final brace, so the Bk and BkDet
            // blocks written after it sit inside it.
            rows.Append("{Blg ");
            if (DsDaten.Tables["Blg"].Rows.Count > 0)
            {
                rows.Append(BuildStringFromDataRowTaf(DsDaten.Tables["Blg"].Rows[0], iRow, "N_Zeilen-Nummer", "A_Transaktion", "\"", ",", "\r\n"));
                rows.AppendLine();
            }

            rows.Append("{Bk ");
            if (DsDaten.Tables["Bk"] != null && DsDaten.Tables["Bk"].Rows.Count > 0)
            {
                rows.Append(BuildStringFromDataRowTaf(DsDaten.Tables["Bk"].Rows[0], iRow, "N_Zeilen-Nummer", "A_Transaktion", "\"", ",", "\r\n"));
                rows.Append("}");
                rows.AppendLine();
            }

            if (DsDaten.Tables["BkDet"] != null && DsDaten.Tables["BkDet"].Rows.Count > 0)
            {
                foreach (DataRow dr in DsDaten.Tables["BkDet"].Rows)
                {
                    rows.Append("{Bk ");
                    dr.AcceptChanges();
                    rows.Append(BuildStringFromDataRowTaf(dr, iRow, "N_Zeilen-Nummer", "A_Transaktion", "\"", ",", "\r\n"));
                    rows.Append("}");
                    rows.AppendLine();
                }
            }
            rows.Append("}");
            rows.AppendLine();
            WriteSSTAF(rows, true, false);
        }

        public void ExportFibuBTADebitoren(string nummer, bool dummy, string fk_mandant)
        {
            if (_dsDebiExport == null)
                GetDatenBTADebitoren(new string[] { null, _ExportID.ToString(), null });

            GetDatenBTADebitoren(nummer);
            StringBuilder rows = new StringBuilder();
            int iRow = 1;
            sumTa = 0;
            foreach (System.Data.DataTable dt in _dsDebiExport.Tables)
            {
                foreach (System.Data.DataRow dr in dt.Rows)
                {
                    rows.Append(BuildStringFromDataRow(dr, iRow, "N_Zeilen-Nummer", "A_Transaktion", "\"", ",", "\r\n"));
                    iRow++;
                }
            }
            WriteSS(rows, true);
        }

        public void ExportFibuBRATAVIODebitoren(string nummer, bool dummy, string fk_mandant)
        {
            if (_dsDebiExport == null)
                GetDatenBRATAVIODebitoren(new string[] { null, _ExportID.ToString(), null });

            GetDatenBRATAVIODebitoren(nummer);
            StringBuilder rows = new StringBuilder();
            int iRow = 1;
            sumTa = 0;
            foreach (System.Data.DataTable dt in _dsDebiExport.Tables)
            {
                foreach (System.Data.DataRow dr in dt.Rows)
                {
                    rows.Append(BuildStringFromDataRow(dr, iRow, "N_Zeilen-Nummer", "A_Transaktion", "\"", ",", "\r\n"));
                    iRow++;
                }
            }
            WriteSS(rows, true);
        }

        /// <summary>
        /// Appends one debtor as a semicolon line to the address file, or to the invoice file when
        /// debitorenIntern is false. The first call of the instance loads the tenant's full debtor
        /// list and writes a header line.
        /// </summary>
        public void ExportFibuABGDebitoren(string nummer, bool debitorenIntern, string fk_mandant, string mandantName = "")
        {
            if (_dsDebiExport == null)
                GetDatenABGDebitoren(new string[] { null, fk_mandant });

            GetDatenABGDebitoren(nummer);

            // For these three tenant keys, and for tenant names containing "Honorare", the
            // KundenNr. column is removed before writing. It then appears in neither the header
            // nor the values.
            if (fk_mandant == "51B746E7-9759-4D60-83C3-A77800AF395C" ||
                fk_mandant == "F06680FE-3029-44DF-B151-A77800AF3BDE" ||
                fk_mandant == "BCEAC96E-65D3-46A5-9C1E-A77800AF3DDC" ||
                mandantName.Contains("Honorare"))
            {
                // The table is found by the name SSABGDebitoren, which the clone keeps from
                // DsDebitoren.
                _dsDebiExport.Tables["SSABGDebitoren"].Columns.Remove("KundenNr.");
            }

            StringBuilder rows = new StringBuilder();
            int iRow = 1;
            sumTa = 0;
            foreach (System.Data.DataTable dt in _dsDebiExport.Tables)
            {
                if (StartDebi)
                {
                    foreach (DataColumn dc in dt.Columns)
                    {
                        // Debtor headers use the full column names. The ABG invoice header instead
                        // drops each name's first two characters.
                        rows.Append(dc.ColumnName.ToString());
                        rows.Append(";");
                    }
                    rows.Remove(rows.Length - 1, 1);
                    rows.Append("\r\n");

                    StartDebi = false;
                }

                int iRow2 = 0;
                foreach (System.Data.DataRow dr in dt.Rows)
                {
                    rows.Append(BuildStringFromDataRowABG(dr, ";", "\r\n", iRow2));
                    iRow++;
                    iRow2++;
                }
            }
            WriteSSABG(rows, true, debitorenIntern);
        }

        /// <summary>
        /// Returns the full address table directly, without touching DsDaten or the export files.
        /// </summary>
        public DataTable GetDatenExportDebitorenBI()
        {
            IDataAccessObject oData = getDataAccessObject("SS_AbacusBiAdressGesamt");
            DataTable dt = oData.GetDaten(new string[] { null });
            return dt;
        }

        #region Hilfsfunktionen

        /// <summary>
        /// Without a configured code page the TAF file is written as UTF-16. debitorenIntern picks
        /// the address path instead of the invoice path, both with ".TAF" appended.
        /// </summary>
        private void WriteSSTAF(StringBuilder sb, bool append, bool debitorenIntern)
        {
            Encoding e = Encoding.Unicode;
            if (_encoding != 0)
                e = Encoding.GetEncoding(_encoding);
            if (!debitorenIntern)
            {
                using (StreamWriter sw = new StreamWriter(_ExportPfad + ".TAF", append, e))
                {
                    sw.Write(sb.ToString());
                    sw.Close();
                }
            }
            else
            {
                using (StreamWriter sw = new StreamWriter(_ExportPfadDebi + ".TAF", append, e))
                {
                    sw.Write(sb.ToString());
                    sw.Close();
                }
            }

        }

        /// <summary>
        /// A code page of 0 falls back to 850. The text is appended to the invoice path plus
        /// ".asc".
        /// </summary>
        private void WriteSS(StringBuilder sb, bool append)
        {
            int encoding = _encoding;
            if (encoding == 0) encoding = 850;
            Encoding e = Encoding.GetEncoding(encoding);

            using (StreamWriter sw = new StreamWriter(_ExportPfad + ".asc", append, e))
            {
                // "@Count" is replaced only when sumTa is non-zero. With a sum of 0 the
                // placeholder stays in the file as written.
                if (sumTa != 0)
                    sw.Write(sb.ToString().Replace("@Count", sumTa.ToString()));
                else
                    sw.Write(sb.ToString());
                sw.Close();
            }

        }

        /// <summary>
        /// Turns a row into space-separated key=value pairs. The key is the column name without its
        /// first two characters, and A_ values are quoted: A_Name "X" gives Name="X" and N_Betrag
        /// 12.5 gives Betrag=12.5. BlockKey, null and empty values are left out. Only the row and
        /// table fields are used; the other arguments have no effect.
        /// </summary>
        private string BuildStringFromDataRowTaf(DataRow dr, int RowNumber, string counterCol, string sumCol, string textKennZeichen, string trennZeichen, string rowEndZeichen)
        {
            StringBuilder sb = new StringBuilder();
            foreach (System.Data.DataColumn dc in dr.Table.Columns)
            {
                if (dc.ColumnName != "BlockKey" && (dr[dc.ColumnName] != DBNull.Value) && dr[dc.ColumnName].ToString() != "")
                if (dc.ColumnName.StartsWith("A_"))
                {
                    sb.Append(dc.ColumnName.Substring(2));
                    sb.Append("=");
                    sb.Append("\"");
                    sb.Append(dr[dc.ColumnName].ToString());
                    sb.Append("\"");
                }
                else
                {
                    sb.Append(dc.ColumnName.Substring(2));
                    sb.Append("=");
                    sb.Append(dr[dc.ColumnName].ToString());
                }
                // This append is outside the column condition, so a skipped column still adds a
                // space.
                sb.Append(" ");
            }

            return sb.ToString();
        }

        /// <summary>
        /// Joins a row's values with trennZeichen and ends the line with rowEndZeichen. An id
        /// column is skipped, non-empty A_ values are wrapped in textKennZeichen, and the counter
        /// column gets RowNumber. With columns N_Zeilen-Nummer, A_Text "abc" and N_Betrag 5 and
        /// RowNumber 3, the line is 3,"abc",5 followed by CRLF.
        /// </summary>
        private string BuildStringFromDataRow(DataRow dr, int RowNumber, string counterCol, string sumCol, string textKennZeichen, string trennZeichen, string rowEndZeichen)
        {
            StringBuilder sb = new StringBuilder();
            foreach (System.Data.DataColumn dc in dr.Table.Columns)
            {
                if (dc.ColumnName.ToLower() == "id") continue;
                // Each column whose name starts with sumCol, in any case, is added to sumTa. Its
                // value must parse as Int16: an empty or null value throws FormatException.
                if (dc.ColumnName.ToLower().StartsWith(sumCol.ToLower()))
                    sumTa += Convert.ToInt16(dr[dc.ColumnName].ToString());
                // An empty A_ value is not quoted and falls through to the counter check, so it is
                // written as an empty field.
                if (dc.ColumnName.StartsWith("A_") && dr[dc.ColumnName].ToString() != "")
                {
                    sb.Append(textKennZeichen);
                    sb.Append(dr[dc.ColumnName].ToString());
                    sb.Append(textKennZeichen);
                }
                else
                    if (dc.ColumnName.ToLower() == counterCol.ToLower())
                        sb.Append(RowNumber.ToString());
                    else
                        sb.Append(dr[dc.ColumnName].ToString());

                sb.Append(trennZeichen);
            }

            // The last separator is replaced by the line end. A row with no written columns yields
            // an empty string.
            if (sb.Length > 0)
            {
                sb.Remove(sb.Length - 1, 1);
                sb.Append(rowEndZeichen);
            }
            return sb.ToString();
        }

        private void WriteSSABG(StringBuilder sb, bool append, bool debitorenIntern)
        {
            if (!debitorenIntern)
            {
                using (StreamWriter sw = new StreamWriter(_ExportPfad, append, Encoding.Unicode))
                {
                    sw.Write(sb.ToString().Replace("@Count", sumTa.ToString()));
                    sw.Close();
                }
            }
            else
            {
                using (StreamWriter sw = new StreamWriter(_ExportPfadDebi, append, Encoding.Unicode))
                {
                    sw.Write(sb.ToString().Replace("@Count", sumTa.ToString()));
                    sw.Close();
                }
            }
        }

        /// <summary>
        /// Joins every column value with trennZeichen. DBNull is written as an empty field.
        /// </summary>
        private string BuildStringFromDataRowABG(DataRow dr, string trennZeichen, string rowEndZeichen, int firstRow)
        {
            StringBuilder sb = new StringBuilder();
            int i = 1;
            foreach (System.Data.DataColumn dc in dr.Table.Columns)
            {
                sb.Append(dr[dc.ColumnName]);

                sb.Append(trennZeichen);
                i++;
            }

            if (sb.Length > 0)
            {
                sb.Remove(sb.Length - 1, 1);
                sb.Append(rowEndZeichen);
            }
            return sb.ToString();

        }

        /// <summary>
        /// Appends one invoice as semicolon lines. The first call after CreateExport also writes a
        /// header made of the column names without their two-character prefix.
        /// </summary>
        public void ExportFibuABG(string fk_Rechnung, string fkDebitor)
        {
            GetDatenABG(new string[] { fk_Rechnung, _ExportID.ToString() });
            StringBuilder rows = new StringBuilder();
            int iRow = 1;
            sumTa = 0;
            foreach (System.Data.DataTable dt in DsDaten.Tables)
            {
                if (Start)
                {
                    foreach (DataColumn dc in dt.Columns)
                    {
                        rows.Append(dc.ColumnName.Substring(2));
                        rows.Append(";");
                    }
                    rows.Remove(rows.Length - 1, 1);
                    rows.Append("\r\n");

                    Start = false;
                }

                int iRow2 = 0;
                foreach (System.Data.DataRow dr in dt.Rows)
                {
                    rows.Append(BuildStringFromDataRowABG(dr, ";", "\r\n", iRow2));
                    iRow++;
                    iRow2++;
                }
            }
            WriteSSABG(rows, true, false);

            // Only an invoice that produced rows also writes its debtor, fkDebitor, to the address
            // file.
            if (DsDaten.Tables[0].Rows.Count > 0) //Wird für das Debitorenexport benötigt.
                ExportFibuABGDebitoren(fkDebitor, true, _fk_Mandant, Mandant);

        }

        /// <summary>
        /// Appends the rows of the three BIKO tables in query order, without a header, to the
        /// invoice file.
        /// </summary>
        public void ExportFibuABGBIKO(string fk_Rechnung, string fkDebitor)
        {
            GetDatenABGBIKO(new string[] { fk_Rechnung, _ExportID.ToString() });
            StringBuilder rows = new StringBuilder();
            int iRow = 1;
            sumTa = 0;
            foreach (System.Data.DataTable dt in DsDaten.Tables)
            {
                int iRow2 = 0;
                foreach (System.Data.DataRow dr in dt.Rows)
                {
                    rows.Append(BuildStringFromDataRowABG(dr, ";", "\r\n", iRow2));
                    iRow++;
                    iRow2++;
                }
            }
            WriteSSABG(rows, true, false);
        }
        #endregion


        #region NL Wand

        public void ExportFibuNLDebitorenInitial(string nummer, bool debitorenIntern, string fk_mandant)
        {
            // Same as ExportFibuNLDebitoren, but the first load of the instance uses the initial
            // variant of the debtor query.
            ExportFibuNLDebitorenIntern(nummer, debitorenIntern, fk_mandant, true);
        }

        public void ExportFibuNLDebitoren(string nummer, bool debitorenIntern, string fk_mandant)
        {
            ExportFibuNLDebitorenIntern(nummer, debitorenIntern, fk_mandant, false);
        }

        /// <summary>
        /// isInitial matters only on the first call, when _dsDebiExport is null and the full list
        /// is loaded. Later calls filter the list already in DsDebitoren.
        /// </summary>
        private void ExportFibuNLDebitorenIntern(string nummer, bool debitorenIntern, string fk_mandant, bool isInitial)
        {
            if (_dsDebiExport == null)
                GetDatenNLDebitoren(new string[] { null, fk_mandant }, isInitial);

            GetDatenNLDebitoren(nummer);
            StringBuilder rows = new StringBuilder();
            int iRow = 1;
            sumTa = 0;

            foreach (System.Data.DataTable dt in _dsDebiExport.Tables)
            {
                if (StartDebi)
                {
                    foreach (DataColumn dc in dt.Columns)
                    {
                        rows.Append(dc.ColumnName.ToString());
                        rows.Append(";");
                    }
                    rows.Remove(rows.Length - 1, 1);
                    rows.Append("\r\n");

                    StartDebi = false;
                }

                int iRow2 = 0;
                foreach (System.Data.DataRow dr in dt.Rows)
                {
                    rows.Append(BuildStringFromDataRowNL(dr, ";", "\r\n"));
                    iRow++;
                    iRow2++;
                }
            }
            WriteSSNL(rows, true, debitorenIntern);
        }

        /// <summary>
        /// Joins all column values with trennZeichen. Unlike the .asc builder it neither quotes,
        /// numbers nor sums.
        /// </summary>
        private string BuildStringFromDataRowNL(DataRow dr, string trennZeichen, string rowEndZeichen)
        {
            StringBuilder sb = new StringBuilder();
            foreach (System.Data.DataColumn dc in dr.Table.Columns)
            {
                sb.Append(dr[dc.ColumnName]);
                sb.Append(trennZeichen);
            }

            if (sb.Length > 0)
            {
                sb.Remove(sb.Length - 1, 1);
                sb.Append(rowEndZeichen);
            }
            return sb.ToString();
        }

        private void WriteSSNL(StringBuilder sb, bool append, bool debitorenIntern)
        {
            if (!debitorenIntern)
            {
                using (StreamWriter sw = new StreamWriter(_ExportPfad, append, Encoding.Unicode))
                {
                    sw.Write(sb.ToString().Replace("@Count", sumTa.ToString()));
                    sw.Close();
                }
            }
            else
            {
                using (StreamWriter sw = new StreamWriter(_ExportPfadDebi, append, Encoding.Unicode))
                {
                    sw.Write(sb.ToString().Replace("@Count", sumTa.ToString()));
                    sw.Close();
                }
            }
        }

        /// <summary>
        /// param is a null number and the tenant key. isInitial selects the initial variant of the
        /// debtor query.
        /// </summary>
        public void GetDatenNLDebitoren(string[] param, bool isInitial)
        {
            DataSet dsNew = new DataSet();
            try
            {
                string dalName = "SSNLDebitoren";
                if (isInitial)
                    dalName = "SSNLDebitorenInitial";

                IDataAccessObject oData = getDataAccessObject(dalName);
                dsNew.Tables.Add(oData.GetDaten(param));

                DsDebitoren.Reset();
                DsDebitoren.Merge(dsNew);
            }
            catch (Exception ex)
            {
                throw ex; ;
            }
        }

        /// <summary>
        /// Same as the ABG filter, but it matches the column Nr. instead of KundenNr.
        /// </summary>
        private void GetDatenNLDebitoren(string nummer)
        {
            _dsDebiExport = new DataSet();
            DataTable dtNew = DsDebitoren.Tables[0].Clone();
            DataRow[] drSelect = DsDebitoren.Tables[0].Select("[Nr.] = '" + nummer + "'");
            DataRow drNew = dtNew.NewRow();

            if (drSelect.Length > 0)
            {
                for (int i = 0; i < dtNew.Columns.Count; i++)
                    drNew[i] = drSelect[0][i];

                dtNew.Rows.Add(drNew);
                dtNew.AcceptChanges();
            }

            _dsDebiExport.Tables.Add(dtNew);
        }

        /// <summary>
        /// Appends one invoice as semicolon lines. A header with the full column names is written
        /// once after CreateExport.
        /// </summary>
        public void ExportFibuNL(string fk_Rechnung)
        {
            GetDatenNL(new string[] { fk_Rechnung, _ExportID.ToString() });
            StringBuilder rows = new StringBuilder();
            int iRow = 1;
            sumTa = 0;
            foreach (System.Data.DataTable dt in DsDaten.Tables)
            {
                if (Start)
                {
                    foreach (DataColumn dc in dt.Columns)
                    {
                        rows.Append(dc.ColumnName);
                        rows.Append(";");
                    }
                    rows.Remove(rows.Length - 1, 1);
                    rows.Append("\r\n");

                    Start = false;
                }

                int iRow2 = 0;
                foreach (System.Data.DataRow dr in dt.Rows)
                {
                    rows.Append(BuildStringFromDataRowNL(dr, ";", "\r\n"));
                    iRow++;
                    iRow2++;
                }
            }
            WriteSSNL(rows, true, false);
        }

        public void GetDatenNL(string[] param)
        {
            DataSet dsNew = new DataSet();
            IDataAccessObject oDataHeaderFibu = getDataAccessObject("SSNLFibu0");
            dsNew.Tables.Add(oDataHeaderFibu.GetDaten(param));

            DsDaten.Reset();
            DsDaten.Merge(dsNew);
        }

        #endregion        

        #region SSFibu Exports ab 2014


        /// <summary>
        /// Same flow as ExportFibuNL, with the SSInternFibu0 query and a .csv file.
        /// </summary>
        public void ExportFibuMidetec(string fk_Rechnung)
        {
            GetDatenMidetec(new string[] { fk_Rechnung, _ExportID.ToString() });
            StringBuilder rows = new StringBuilder();
            int iRow = 1;
            sumTa = 0;
            foreach (System.Data.DataTable dt in DsDaten.Tables)
            {
                if (Start)
                {
                    foreach (DataColumn dc in dt.Columns)
                    {
                        rows.Append(dc.ColumnName);
                        rows.Append(";");
                    }
                    rows.Remove(rows.Length - 1, 1);
                    rows.Append("\r\n");

                    Start = false;
                }

                int iRow2 = 0;
                foreach (System.Data.DataRow dr in dt.Rows)
                {
                    rows.Append(BuildStringFromDataRowNL(dr, ";", "\r\n"));
                    iRow++;
                    iRow2++;
                }
            }
            WriteSSMidetec(rows, true, false);
        }

        public void GetDatenMidetec(string[] param)
        {
            DataSet dsNew = new DataSet();
            IDataAccessObject oDataHeaderFibu = getDataAccessObject("SSInternFibu0");
            dsNew.Tables.Add(oDataHeaderFibu.GetDaten(param));

            DsDaten.Reset();
            DsDaten.Merge(dsNew);
        }

        /// <summary>
        /// UTF-16, appended to the invoice or address path plus ".csv".
        /// </summary>
        private void WriteSSMidetec(StringBuilder sb, bool append, bool debitorenIntern)
        {
            if (!debitorenIntern)
            {
                using (StreamWriter sw = new StreamWriter(_ExportPfad + ".csv", append, Encoding.Unicode))
                {
                    sw.Write(sb.ToString().Replace("@Count", sumTa.ToString()));
                    sw.Close();
                }
            }
            else
            {
                using (StreamWriter sw = new StreamWriter(_ExportPfadDebi + ".csv", append, Encoding.Unicode))
                {
                    sw.Write(sb.ToString().Replace("@Count", sumTa.ToString()));
                    sw.Close();
                }
            }
        }
        #endregion

        #region Sesam Export

        /// <summary>
        /// Appends one invoice's rows from the four FenleVex tables as comma-separated lines with
        /// quoted text and no header.
        /// </summary>
        public void ExportFibuFenleVex(string fk_Rechnung)
        {
            GetDatenFenleVex(new string[] { fk_Rechnung, _ExportID.ToString(), _BuchungsDatum });
            StringBuilder rows = new StringBuilder();
            int iRow = 1;
            sumTa = 0;
            foreach (System.Data.DataTable dt in DsDaten.Tables)
            {
                foreach (System.Data.DataRow dr in dt.Rows)
                {
                    rows.Append(BuildStringFromDataRowFenleVex(dr, "\"", ",", "\r\n"));
                    iRow++;
                }
            }
            WriteSSFenleVex(rows, true);
        }

        private void WriteSSFenleVex(StringBuilder sb, bool append)
        {
            // Encoding.Default is the system's ANSI code page. The extra line break after the rows
            // leaves an empty line between invoices.
            using (StreamWriter sw = new StreamWriter(_ExportPfad, append, Encoding.Default))
            {
                sb.Append("\r\n");
                sw.Write(sb.ToString());
                sw.Close();
            }
        
        }

        /// <summary>
        /// Like BuildStringFromDataRow, but without row numbering or sums. Non-null N_ values get
        /// their commas replaced by dots, so "12,50" from a comma-decimal culture becomes 12.50.
        /// </summary>
        private string BuildStringFromDataRowFenleVex(DataRow dr, string textKennZeichen, string trennZeichen, string rowEndZeichen)
        {
            StringBuilder sb = new StringBuilder();
            foreach (System.Data.DataColumn dc in dr.Table.Columns)
            {
                if (dc.ColumnName.ToLower() == "id") continue;
                if (dc.ColumnName.StartsWith("A_") && dr[dc.ColumnName].ToString() != "")
                {
                    sb.Append(textKennZeichen);
                    sb.Append(dr[dc.ColumnName].ToString());
                    sb.Append(textKennZeichen);
                }
                else if (dc.ColumnName.StartsWith("N_") && dr[dc.ColumnName] != DBNull.Value)
                {
                    sb.Append(dr[dc.ColumnName].ToString().Replace(",", "."));
                }
                else
                    sb.Append(dr[dc.ColumnName].ToString());

                sb.Append(trennZeichen);
            }

            if (sb.Length > 0)
            {
                sb.Remove(sb.Length - 1, 1);
                sb.Append(rowEndZeichen);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Four tables in fixed order (two address parts, then two booking blocks), written in this
        /// order by ExportFibuFenleVex.
        /// </summary>
        public void GetDatenFenleVex(string[] param)
        {
            DataSet dsNew = new DataSet();
            IDataAccessObject oDataHeaderFibu = getDataAccessObject("SS_SesamBSAdressTeil1");
            dsNew.Tables.Add(oDataHeaderFibu.GetDaten(param));

            oDataHeaderFibu = getDataAccessObject("SS_SesamBSAdressTeil2");
            dsNew.Tables.Add(oDataHeaderFibu.GetDaten(param));

            oDataHeaderFibu = getDataAccessObject("SS_BSFibu1");
            dsNew.Tables.Add(oDataHeaderFibu.GetDaten(param));

            oDataHeaderFibu = getDataAccessObject("SS_BSFibu2");
            dsNew.Tables.Add(oDataHeaderFibu.GetDaten(param));

            DsDaten.Reset();
            DsDaten.Merge(dsNew);
        }

        #endregion






        /// <summary>
        /// Reads every line of the text file into an array. An empty file gives an empty array.
        /// </summary>
        public string[] FileToArray(string filename)
        {
            ArrayList lines = new ArrayList();
            StreamReader r = File.OpenText(filename);

            string sOneLine = r.ReadLine();
            while (sOneLine != null)
            {
                lines.Add(sOneLine);
                sOneLine = r.ReadLine();
            }
            r.Close();
            string[] arrayOfLines = new String[lines.Count];
            lines.CopyTo(arrayOfLines);
            return arrayOfLines;
        }

        /// <summary>
        /// Reads the active worksheet of the workbook with GemBox.Spreadsheet. headers decides
        /// whether the first row becomes the column names.
        /// </summary>
        public DataTable ExcelToDataTable(string filename, bool headers)
        {
            SpreadsheetInfo.SetLicense("YOUR-GEMBOX-LICENSE-KEY");
            CreateDataTableOptions options = new CreateDataTableOptions();
            options.ColumnHeaders = headers;
            DataTable dt = ExcelFile.Load(filename).Worksheets.ActiveWorksheet.CreateDataTable(options);
            return dt;
        }

        /// <summary>
        /// Splits each line on any of the delimiter characters. The first line fixes the column
        /// count, and with headers also the names. A line with more fields than columns throws
        /// IndexOutOfRangeException, and one with fewer leaves the rest empty. An empty array
        /// throws at arr[0].
        /// </summary>
        public DataTable ArrayToDataTable(string[] arr, char[] delimiter, bool headers)
        {
            DataTable dt = new DataTable();
            string[] tmp;

            tmp = arr[0].Split(delimiter);
            foreach (string s in tmp)
            {
                if (headers) { dt.Columns.Add(s); } else { dt.Columns.Add(); }
            }

            for (int i = 0; i < arr.Length; i++)
            {
                if (!headers || i != 0)
                {
                    string r = arr[i];
                    string[] split = r.Split(delimiter);
                    DataRow dr = dt.NewRow();
                    for (int j = 0; j < split.Length; j++)
                    {
                        dr[j] = split[j];
                    }
                    dt.Rows.Add(dr);
                }
            }
            return dt;
        }


        /// <summary>
        /// Splits each line as comma-separated text. Double-quoted fields may contain commas and
        /// use doubled quotes for one quote: x,"a ""b""", gives x, a "b" and an empty third field.
        /// Columns are created only while reading the first line, so a later line with more fields
        /// throws.
        /// </summary>
        public DataTable ArrayToDataTable(string[] arr, bool headers)
        {
            DataTable dt = new DataTable();

            string patternSplitCommaDelimiter = @"(?:^|,)(?:""((?>[^""]+|"""")*)""|([^"",]*))";
            System.Text.RegularExpressions.Regex reSplitCommaDelimiter = new System.Text.RegularExpressions.Regex(patternSplitCommaDelimiter);

            for (int i = 0; i < arr.Length; i++)
            {
                System.Text.RegularExpressions.Match mSplit = reSplitCommaDelimiter.Match(arr[i]);
                DataRow dr = dt.NewRow();
                int j = 0;
                while (mSplit.Success)
                {
                    string val = String.Empty;
                    if (mSplit.Groups[1].Success)
                    {
                        val = mSplit.Groups[1].Value.Replace(@"""""", @"""");
                    }
                    else
                    {
                        val = mSplit.Groups[2].Value;
                    }
                    if (i == 0)
                    {
                        if (headers)
                        {
                            // Duplicate header names throw DuplicateNameException when the column
                            // is added.
                            dt.Columns.Add(val);
                        }
                        else
                        {
                            dt.Columns.Add();
                            dr[j] = val;
                        }
                    }
                    else
                    {
                        dr[j] = val;                        
                    }
                    j++;
                    mSplit = mSplit.NextMatch();
                }
                // With headers the first line only names the columns and adds no row.
                if (!(i == 0 && headers))
                {
                    dt.Rows.Add(dr);
                }
            }

            return dt;
        }

        /// <summary>
        /// Must be called before UpdateFibuSaldo, which uses objFibuSaldo without a null check.
        /// </summary>
        public void InitFibuSaldoUpd()
        {
            objFibuSaldo = getDataAccessObject("FibuSaldo");
        }

        public void UpdateFibuSaldo(DataRow[] dr)
        {
            objFibuSaldo.Update(dr);
        }

        #region CSB19
        /// <summary>
        /// Called once per invoice of a BELRANOR run. It only gathers records, and
        /// finishExportBELRANOR writes the files.
        /// </summary>
        public void exportFiBuBELRANOR(string fk_Rechnung)
        {
            getDatenBELRANOR(fk_Rechnung);
        }

        private void getDatenBELRANOR(string fk_Rechnung)
        {
            // The first invoice of a run creates the export guid that groups all of its records.
            // DsDaten then collects the CSB19 rows of every invoice until finishExportBELRANOR.
            if (Start)
            {
                fk_Export = Guid.NewGuid();
                this.laufendeNummer = 1;

                DsDaten.Reset();

                Start = false;
            }

            // Stores this invoice's records under fk_Export, together with the run data, the three
            // numeric file type codes and the booking date.
            var doBelegnr = getDataAccessObject("SSFibuBELRANORContaplusAdd");
            var dtBelegnr =  doBelegnr.GetDaten(new String[] { fk_Export.ToString(), fk_Rechnung, _pk_SSFibu.ToString(), _ExportID.ToString(), ((int)FileType.Invoicing).ToString(), ((int)FileType.Receipts).ToString(), ((int)FileType.CreditNotes).ToString(), _BuchungsDatum });

            // Returns the invoice's summary row. Merged into DsDaten, it becomes the table that
            // finishExportBELRANOR returns.
            var doReturnTable = getDataAccessObject("CSB19AddRecord");
            var dtReturn = doReturnTable.GetDaten(new String[] { fk_Export.ToString(), fk_Rechnung });
         
            DsDaten.Merge(dtReturn);
            this.laufendeNummer++;
        }

        /// <summary>
        /// Writes the BELRANOR files from the records gathered under fk_Export. The result goes into
        /// a folder named after the padded run number and tenant: journal and sub-account files per
        /// type, plus one .rec file.
        /// </summary>
        public DataTable finishExportBELRANOR(out string[] columnNames)
        {
            // An empty booking date falls back to today's short date.
            if (String.IsNullOrEmpty(_BuchungsDatum))
                _BuchungsDatum = DateTime.Today.ToShortDateString();

            // Runs for its effect on the stored receipt records, before the journal queries read
            // them. The returned table is discarded.
            var doRecords = getDataAccessObject("BELRANORExportContaplusReceipts");
            using (DataTable dt = doRecords.GetDaten(new String[] { fk_Export.ToString(), _pk_SSFibu.ToString(), _ExportID.ToString(), ((int)FileType.Receipts).ToString() }))
            {
            }

            string exportPath = _FibuExportPfad;
            Encoding encoding = Encoding.GetEncoding(_encoding);
            encoding = Encoding.Default;

            var dirInfo = new DirectoryInfo(exportPath);
            // If the configured folder does not exist, the run folder is created under the root of
            // drive C.
            if (!dirInfo.Exists)
                dirInfo = new DirectoryInfo("c:\\");

            // Run folder named after the padded run number and tenant, such as "00042_<Mandant>".
            dirInfo = dirInfo.CreateSubdirectory(String.Format("{0}_{1}\\", _ExportID.ToString().PadLeft(5, Convert.ToChar("0")), Mandant));

            var doDiario = getDataAccessObject("BELRANORContaPlusJournal");
            // Invoice journal and sub-account files are written only when the journal query
            // returns rows. Otherwise no invoices folder is created.
            using (DataTable dt = doDiario.GetDaten(new String[] { fk_Export.ToString(), ((int)FileType.Invoicing).ToString() }))
            {
                if (dt != null && dt.Rows.Count > 0)
                {
                    var subDir = dirInfo.CreateSubdirectory(INVOICES);
                    _ExportPfad = subDir.FullName + XDiario;
                    File.WriteAllText(_ExportPfad, joinFromDataRow(dt, "Record", "RecordLen").ToString(), encoding);

                    var doSubcts = getDataAccessObject("BELRANORContaPlusSubentry");
                    using (DataTable dt2 = doSubcts.GetDaten(new String[] { fk_Export.ToString(), ((int)FileType.Invoicing).ToString() }))
                    {
                        _ExportPfad = subDir.FullName + XSubCta;
                        File.WriteAllText(_ExportPfad, joinFromDataRow(dt2, "Record", "RecordLen").ToString(), encoding);
                    }
                }
            }

            // Credit notes follow the same pattern in their own subfolder.
            using (DataTable dt = doDiario.GetDaten(new String[] { fk_Export.ToString(), ((int)FileType.CreditNotes).ToString() }))
            {
                if (dt != null && dt.Rows.Count > 0)
                {
                    var subDir = dirInfo.CreateSubdirectory(CREDITNOTES);
                    _ExportPfad = subDir.FullName + XDiario;
                    File.WriteAllText(_ExportPfad, joinFromDataRow(dt, "Record", "RecordLen").ToString(), encoding);

                    var doSubcts = getDataAccessObject("BELRANORContaPlusSubentry");
                    using (DataTable dt2 = doSubcts.GetDaten(new String[] { fk_Export.ToString(), ((int)FileType.CreditNotes).ToString() }))
                    {
                        _ExportPfad = subDir.FullName + XSubCta;
                        File.WriteAllText(_ExportPfad, joinFromDataRow(dt2, "Record", "RecordLen").ToString(), encoding);
                    }
                }
            }

            // The .rec file goes directly into the run folder and takes its name from the run
            // number, such as "00042.rec".
            var doContaplusCSB19 = getDataAccessObject("CSB19Export");
            using (DataTable dt = doContaplusCSB19.GetDaten(new String[] { 
                fk_Export.ToString(),
                _pk_SSFibu.ToString(),
                _ExportID.ToString(),
                _fk_Mandant,
                DateTime.Today.ToShortDateString(),
                _BuchungsDatum, 
                "SERVICIO DE CERTIFICACION BELRANOR S.L."
            }))
            {
                if (dt != null && dt.Rows.Count > 0)
                {
                    _ExportPfad = dirInfo.FullName + String.Format("{0}.rec", _ExportID.ToString().PadLeft(5, Convert.ToChar("0")));
                    File.WriteAllText(_ExportPfad, joinFromDataRow(dt, "Record", "RecordLen").ToString(), encoding);
                }
            }

            // Receipts are written last, after the .rec file, in their own subfolder.
            using (DataTable dt = doDiario.GetDaten(new String[] { fk_Export.ToString(), ((int)FileType.Receipts).ToString() }))
            {
                if (dt != null && dt.Rows.Count > 0)
                {
                    var subDir = dirInfo.CreateSubdirectory(RECEIPTS);
                    _ExportPfad = subDir.FullName + XDiario;
                    File.WriteAllText(_ExportPfad, joinFromDataRow(dt, "Record", "RecordLen").ToString(), encoding);

                    var doSubcts = getDataAccessObject("BELRANORContaPlusSubentry");
                    using (DataTable dt2 = doSubcts.GetDaten(new String[] { fk_Export.ToString(), ((int)FileType.Receipts).ToString() }))
                    {
                        _ExportPfad = subDir.FullName + XSubCta;
                        File.WriteAllText(_ExportPfad, joinFromDataRow(dt2, "Record", "RecordLen").ToString(), encoding);
                    }
                }
            }

            // Runs after every file is written. The returned table is discarded.
            var doDoneCasesAndBels = getDataAccessObject("BELRANORExportFinish");
            using (DataTable dt = doDoneCasesAndBels.GetDaten(new String[] { fk_Export.ToString() }))
            {
            }


            // Column titles for the caller's display of the returned table. If no invoice was
            // gathered, the CSB19AddRecord table is absent and the indexer returns null.
            columnNames = new string[] { "Exortet", "Vorname", "Nachname", "Nummer", "Nr1", "AccountNr", "Value", "RNummer","Mandant","Addresse","PLZ","Ort" };
            return DsDaten.Tables["CSB19AddRecord"]; ;
        }

        /// <summary>
        /// Writes each row's record on its own line. If the record length differs from the row's
        /// length column, for example 118 characters against an expected 120, a warning goes to
        /// debug output and the record is written anyway.
        /// </summary>
        private StringBuilder joinFromDataRow(DataTable dt, string colName, string lenCheckCol)
        {
            StringBuilder ret = new StringBuilder();
            foreach (DataRow dr in dt.Rows)
            {
                // The cast needs a string value. A null record throws InvalidCastException.
                string record = (string)dr[colName];
                int expectedLength = Convert.ToInt32(dr[lenCheckCol]);
                if (record.Length != expectedLength)
                {
                    Debug.WriteLine(String.Format("Record has wrong length: expected:{0} - actual:{1}", expectedLength, record.Length), "Warning");
                    Debug.WriteLine(record);
                }
                ret.AppendLine(record);
            }
            return ret;
        }
        #endregion
    }
}
