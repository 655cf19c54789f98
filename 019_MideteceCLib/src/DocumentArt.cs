/*
 * Maintains document types and their parameters. GetMetaDaten fills the class-wide meta set with
 * type, source and export-format lookups, the locally installed printers, and the printer
 * settings. GetDaten loads the DocumentArt rows and their DocumentArtParameter rows, linked by
 * PK_ST and Systemfileart. Update saves both tables, in that order, inside one transaction.
 */
using System;
using System.Data;
using ValnoVio.eCInterfaces;
using DataAccessLayerBase;
using IDataAccessLayerBase;
using BusinessLayerBase;
using Midetec.eCDal;

namespace Midetec.eCLib
{
	/// <summary>
	/// Generische Dokumenenten Libery
	/// </summary>
	public class DocumentArt : eCDataLib, IDataLib
	{
        /// <summary>
        /// Globale Document Art Enumeration
        /// </summary>
        public enum DocumentArtEnum
        {
            /// <summary>
            /// Each member has an explicit value, so values stay fixed when members are added or
            /// reordered. The members run from 0 to 24, followed by members with large,
            /// non-contiguous values.
            /// </summary>
            Infoportal = 0,
            Sanktionsschreiben = 1,
            Rechnung = 2,
            Brief = 3,
            Leitfaden = 4,
            Leitfadenreihung = 5,
            Kontrolleinteilung = 6,
            Kontrolle = 7,
            EvaluierungsProtokoll = 8,
            Zertifikat = 9,
            Inspektionsbericht = 10,
            Arbeitszeit = 11,
            Landwirtsuche = 12,
            Person = 13,
            Postbuch = 14,
            Postsammelausgang = 15,
            ArbeitszeitSchnellerfassung = 16,
            Etikettendruck = 17,
            Warenbegleitzertifikate = 18,
            Notizen = 19,
            TelefonNotizen = 20,
            StatisticAudit = 21,
            VignettenDruck = 22,
            Images = 23,
            Gesuche = 24,

            Analyseauftrag= 3044757,
            AZAbfrage = 3066398,
            QSZertifikat = 3075088,
            Fehlerbericht = 3078556,
            MSCDeviationValidation = 3080244, InputStatusHistory= 3083939
        }

        private static System.Data.DataSet _dsMeta = null;
	    /// <summary>
	    /// Backed by the static field, so every instance shares one meta DataSet.
	    /// </summary>
	    protected override System.Data.DataSet _DsMeta
	    {
	        get
	        {
	            return _dsMeta;
	        }
	        set
	        {
	            _dsMeta = value;
	        }
	    }

        public override void GetMetaDaten()
        {
            base.DsMeta = new System.Data.DataSet();
            System.Data.DataSet ds = base.DsMeta;
            ds.Tables.Add(GetHilfsDaten("DocumentType", StDeletedRow.Show));
            ds.Tables.Add(GetHilfsDaten("DocumentSource", StDeletedRow.Show));
            ds.Tables.Add(GetHilfsDaten("BerichtExportFormat", StDeletedRow.Show));
            ds.Tables.Add(GetPrinters("hilPrinter"));
            ds.Tables.Add(GetPrinterSettings("hilPrinterSettings"));
        }

        /// <summary>
        /// Objectbeschreibung: Dokumentart
        /// </summary>
        /// <param name="param">{DocumentArt.PK_ST}</param>
        public void GetDaten(string[] param)
        {
            System.Data.DataSet ds = new System.Data.DataSet();
            IDataAccessObject cmd = getDataAccessObject("DocumentArt");
            IDataAccessObject cmd2 = getDataAccessObject("DocumentArtParameter");
            ds.Tables.Add(cmd.GetDaten(param));
            ds.Tables.Add(cmd2.GetDaten(param));
            // Lets parameter rows be added or edited without a DefaultValue.
            ds.Tables["DocumentArtParameter"].Columns["DefaultValue"].AllowDBNull = true;
            // The relation links PK_ST to Systemfileart and creates constraints, so every loaded
            // parameter row must point to a loaded type, or Add throws.
            ds.Relations.Add("DocumentArtParameter", ds.Tables["DocumentArt"].Columns["PK_ST"], ds.Tables["DocumentArtParameter"].Columns["Systemfileart"]);
            DsDaten.Clear();
            DsDaten.Merge(ds);
            DsDaten.Merge(DsMetaDaten);
        }

		public void Update()
		{
			IDataAccessObject cmd = getDataAccessObject("DocumentArt", true);
			IDataAccessObject cmd2 = getDataAccessObject("DocumentArtParameter", true);
			try
			{
				BeginnTran();
				// Index 0 and index 1 rely on DocumentArt and DocumentArtParameter being the first
				// two tables in DsDaten, as GetDaten merges them ahead of the meta set. Types are
				// saved before their parameters.
				cmd.Update(this.DsDaten.Tables[0]);
				cmd2.Update(this.DsDaten.Tables[1]);
				CommitTran();
			}
			catch
			{
				// The rollback runs first, and the bare throw keeps the original stack trace.
				RollBackTran();
				throw;
			}
        }

        private System.Data.DataTable GetPrinters(string tblName)
        {
            System.Data.DataTable tbl = new System.Data.DataTable(tblName);
            System.Data.DataColumn dtCol = new System.Data.DataColumn("PK");
            dtCol.DataType = Type.GetType("System.Int32");
            tbl.Columns.Add(dtCol);
            System.Data.DataColumn dtCol2 = new System.Data.DataColumn("Bezeichnung");
            dtCol2.DataType = Type.GetType("System.String");
            tbl.Columns.Add(dtCol2);

            // PK numbers the printers 1, 2, 3 in the order the system reports them; two installed
            // printers give rows 1 and 2. With no printers, the table stays empty. The numbers
            // shift if printers are added or removed.
            int lfd = 0;
            foreach (String strname in System.Drawing.Printing.PrinterSettings.InstalledPrinters)
            {
                lfd++;
                System.Data.DataRow dr = tbl.NewRow();
                dr["PK"] = lfd;
                dr["Bezeichnung"] = strname;
                tbl.Rows.Add(dr);
            }
            return tbl;
        }

        private System.Data.DataTable GetPrinterSettings(string tblName)
        {
            System.Data.DataTable tbl = new System.Data.DataTable(tblName);

            IDataAccessObject cmd = getDataAccessObject("PrinterSettings");

            // The query result replaces the table created above and then receives the requested
            // name.
            tbl = cmd.GetDaten(new string[] { });
            tbl.TableName = tblName;
            return tbl;
        }
	}
}
