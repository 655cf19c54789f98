/*
 * Edits documents, document types and printer assignments. GetMetaDaten collects lookup tables:
 * three auxiliary tables from GetHilfsDaten, the printers installed on the local machine, and the
 * stored printer settings under a separate name. GetDaten loads five tables with the same
 * parameters and links them by two relations. Update writes four of these tables back in one
 * transaction; the table loaded through the "Test" object is not written.
 */
using System;
using System.Data;
using System.Drawing.Printing;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;
using DataAccessLayerBase;

namespace Midetec.eCLib
{    
    public class DocumentSettings : eCDataLib, IDataLib
    {
        static DataSet _dsMeta;
        protected override DataSet _DsMeta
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
        
        public DocumentSettings()
        {
        }

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet dsmeta = DsMeta;
            try
            {
                dsmeta.Tables.Add(GetHilfsDaten("DocumentType", StDeletedRow.Show));
                dsmeta.Tables.Add(GetHilfsDaten("DocumentSource", StDeletedRow.Show));
                dsmeta.Tables.Add(GetHilfsDaten("BerichtExportFormat", StDeletedRow.Show));                
                dsmeta.Tables.Add(GetPrinters("hilPrinter"));
                dsmeta.Tables.Add(GetPrinterSettings("hilPrinterSettings"));
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        public  void GetDaten(string[] param)
        {
            DataSet ds = new DataSet();
            try
            {
                IDataAccessObject daoDokKommand = getDataAccessObject("Document");
                IDataAccessObject daoDokumentArt = getDataAccessObject("DocumentArt");
                IDataAccessObject daoPrinterSettings = getDataAccessObject("PrinterSettings");
                IDataAccessObject daoDocZuPrinterSettings = getDataAccessObject("DocumentZuPrinterSettings");
                IDataAccessObject daoBefehl = getDataAccessObject("Test");

                ds.Tables.Add(daoDokKommand.GetDaten(param));
                ds.Tables.Add(daoDokumentArt.GetDaten(param));
                ds.Tables.Add(daoPrinterSettings.GetDaten(param));
                ds.Tables.Add(daoDocZuPrinterSettings.GetDaten(param));
                ds.Tables.Add(daoBefehl.GetDaten(param));
                // These relations are created with constraints, so the parent keys must be unique
                // and every non-null FK_DocumentArt and FK_Document must match a parent row, or
                // Add throws.
                ds.Relations.Add("DocumentArtDocument", ds.Tables["DocumentArt"].Columns["PK_DocumentArt"], ds.Tables["Document"].Columns["FK_DocumentArt"]);
                ds.Relations.Add("DocumentDocumentZuPrinterSettings", ds.Tables["Document"].Columns["PK_Document"], ds.Tables["DocumentZuPrinterSettings"].Columns["FK_Document"]);

                DsDaten.Clear();
                DsDaten.Merge(ds);
                DsDaten.Merge(DsMetaDaten);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        public void Update()
        {
            IDataAccessObject daoDokkommand = getDataAccessObject("DocumentArt");
            IDataAccessObject daoDocument = getDataAccessObject("Document");
            IDataAccessObject daoPrinterSettings = getDataAccessObject("PrinterSettings");
            IDataAccessObject daoDocPrinterSettings = getDataAccessObject("DocumentZuPrinterSettings");

            try
            {
                BeginnTran();
                // Tables are written in the order of the relations from GetDaten: DocumentArt
                // before Document, and Document before DocumentZuPrinterSettings.
                daoDokkommand.Update(DsDaten.Tables["DocumentArt"]);
                daoDocument.Update(DsDaten.Tables["Document"]);
                daoPrinterSettings.Update(DsDaten.Tables["PrinterSettings"]);
                daoDocPrinterSettings.Update(DsDaten.Tables["DocumentZuPrinterSettings"]);
                CommitTran();
            }
            catch (Exception e)
            {
                RollBackTran();
                throw e;
            }
        }

        /// <summary>
        /// Builds the printer lookup from the local machine. PK numbers the printers 1, 2, 3 in
        /// enumeration order and Bezeichnung holds each name, so two installed printers give rows 1
        /// and 2, and none gives an empty table. The numbers are generated here from that order
        /// rather than read from storage.
        /// </summary>
        private DataTable GetPrinters(string tblName)
        {
            DataTable hilPrinters = new DataTable(tblName);
            DataColumn Pk = new DataColumn("PK");
            Pk.DataType = System.Type.GetType("System.Int32");
            hilPrinters.Columns.Add(Pk);

            DataColumn Bezeichnung = new DataColumn("Bezeichnung");
            Bezeichnung.DataType = System.Type.GetType("System.String");
            hilPrinters.Columns.Add(Bezeichnung);

            Int32 i = 0;
            foreach (Object printer in System.Drawing.Printing.PrinterSettings.InstalledPrinters)
            {
                i++;
                DataRow newRow = hilPrinters.NewRow();
                newRow["PK"] = i;
                newRow["Bezeichnung"] = printer;
                hilPrinters.Rows.Add(newRow);
            }
            return hilPrinters;

        }

        private DataTable GetPrinterSettings(string tblName)
        {
            DataTable hilPrintersSettings = new DataTable(tblName);


            // The empty DataTable created above is replaced by the table the data access object
            // returns for an empty parameter list.
            IDataAccessObject dao = getDataAccessObject("PrinterSettings");

            hilPrintersSettings = dao.GetDaten(new string[] { });
            // The new name keeps this lookup apart from the PrinterSettings data table that
            // GetDaten loads from the same source.
            hilPrintersSettings.TableName = tblName;            

            return hilPrintersSettings;




        }
    }
}
