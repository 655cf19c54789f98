/*
 * Gathers one document record with its printer settings, parameters, database links and data
 * converters, and saves all five tables in one transaction. GetMetaDaten fills the class-wide meta
 * set with language, document type, lookup, printer, database and report tables. GetDaten loads
 * the five detail tables for the given key, adds three renamed copies of the document search list
 * to DsMetaDaten, and replaces DsDaten with both. LoadDocumentMandantCheck must run after
 * GetDaten, because it reads the first Document row.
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
    public class Document : eCDataLib, IDataLib
    {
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

        public Document() { }

        public override void GetMetaDaten()
        {
            base.DsMeta = new System.Data.DataSet();
            System.Data.DataSet ds = base.DsMeta;
            ds.Tables.Add(GetSprache("Sprache"));
            ds.Tables.Add(GetDocumentArt("hilDocumentArt"));
            ds.Tables.Add(GetFileManagerFormToST());
            ds.Tables.Add(GetHilfsDaten("DocumentType", StDeletedRow.Show));
            ds.Tables.Add(GetHilfsDaten("DocumentSource", StDeletedRow.Show));
            ds.Tables.Add(GetHilfsDaten("BerichtExportFormat", StDeletedRow.Show));
            // DocumentWebStatus is added once as it is, and once more as a copy named
            // hilDocumentWebStatusOld. The copy is needed because a DataTable can belong to only
            // one DataSet, and the second name avoids a duplicate-name error.
            System.Data.DataTable dtDocumentWebStatus = GetHilfsDaten("DocumentWebStatus", true, false, StDeletedRow.Show);
            ds.Tables.Add(dtDocumentWebStatus);

            dtDocumentWebStatus = dtDocumentWebStatus.Copy();
            dtDocumentWebStatus.TableName = "hilDocumentWebStatusOld";
            ds.Tables.Add(dtDocumentWebStatus);

            ds.Tables.Add(GetPrinterSettings("hilPrinterSettings"));
            // The database list comes from a separate library created by name. It is queried with
            // the enum name of the current user's DatabaseMode.
            Midetec.eCLib.eCLibBuilder.BasicBuilder eCLibBuilder = new Midetec.eCLib.eCLibBuilder.BasicBuilder();
            ValnoVio.eCInterfaces.IDataLib lib = eCLibBuilder.Create(new string[] { "DatabasesAll" });
            lib.GetDaten(new string[] { Enum.GetName(typeof(IDataAccessLayerBase.DatabaseModeEnum), Midetec.eCLib.User.DatabaseMode) });
            // Renamed first, so the placeholder row and the merge below use the name hilDatabases.
            lib.DsDaten.Tables["DatabasesAll"].TableName = "hilDatabases";
            // A "---" row with an empty Guid key is inserted at position 0, so it becomes the
            // first entry in the list.
            System.Data.DataRow dr = lib.DsDaten.Tables["hilDatabases"].NewRow();
            dr["PK_Databases"] = System.Guid.Empty;
            dr["Bezeichnung"] = "---";
            lib.DsDaten.Tables["hilDatabases"].Rows.InsertAt(dr, 0);
            // Merge copies the table into ds, because the table still belongs to the other
            // library's DsDaten and cannot be added directly.
            ds.Merge(lib.DsDaten.Tables["hilDatabases"]);
            ds.Tables.Add(GetHilfsDatenLeer("WordSaveType", StDeletedRow.Show));
            IDataAccessObject cmd = getDataAccessObject("FilemanagerFormModulesReport");
            // Queried without parameters and renamed with the hil prefix before it is added.
            System.Data.DataTable tbl = cmd.GetDaten();
            tbl.TableName = "hilFilemanagerFormModulesReport";
            ds.Tables.Add(tbl);
            ds.Tables.Add(GetHilfsDaten("WordTemplateContentType", StDeletedRow.Show));
        }

        /// <summary>
        /// Got das Document mit allen Beziehungen
        /// </summary>
        /// <param name="FK_Document"></param>
        /// <returns>TblParam</returns>
        public System.Data.DataTable getDocumentParameter(string FK_Document)
        {
            // Returns only the parameter table, named PrintDocumentDetailParameter by the second
            // argument, and leaves DsDaten untouched.
            return getDataAccessObject("DocumentParameter").GetDaten(new string[] { FK_Document }, "PrintDocumentDetailParameter");
        }

        /// <summary>
        /// Objectbeschreibung: Document
        /// </summary>
        /// <param name="param">{Document.PK_Document}</param>
        public void GetDaten(string[] param)
        {
            // All five queries below receive the same param, the document key.
            System.Data.DataSet ds = new System.Data.DataSet();
            IDataAccessObject dao = getDataAccessObject("Document");
            IDataAccessObject dao2 = getDataAccessObject("DocumentZuPrinterSettings");
            IDataAccessObject dao3 = getDataAccessObject("DocumentParameter");
            IDataAccessObject dao4 = getDataAccessObject("DocumentToDatabases");
            IDataAccessObject dao5 = getDataAccessObject("DocumentZuDataConverter");

            // Zugriff auf die Datenbank
            ds.Tables.Add(dao.GetDaten(param));
            ds.Tables.Add(dao2.GetDaten(param));
            // The second argument names the result table. Update later looks up
            // PrintDocumentDetailParameter, DocumentToDatabases and DocumentZuDataConverter by
            // exactly these names.
            ds.Tables.Add(dao3.GetDaten(param, "PrintDocumentDetailParameter"));
            ds.Tables.Add(dao4.GetDaten(param, "DocumentToDatabases"));
            ds.Tables.Add(dao5.GetDaten(param, "DocumentZuDataConverter"));

            // Creating the relation also creates constraints, so every FK_Document in
            // DocumentZuPrinterSettings must match a loaded PK_Document, or Add throws.
            ds.Relations.Add("DocumentDocumentZuPrinterSettings",
            ds.Tables["Document"].Columns["PK_Document"], ds.Tables["DocumentZuPrinterSettings"].Columns["FK_Document"]);

            // A search with a single null parameter supplies the document list for the three
            // lookup copies.
            System.Data.DataTable tblDocument = dao.GetDatenSuche(new string[1]);

            // Runs before the copies are made, so all three lookup tables share its result.
            InsertRowForNothingSelected(tblDocument);

            tblDocument.TableName = "hilEDocumente";

            this.DsMetaDaten.Merge(tblDocument);

            // Each name needs its own copy, because a table already merged under one name cannot
            // serve a second name.
            System.Data.DataTable tblEDocument = tblDocument.Copy();
            tblEDocument.TableName = "hilVerkDocumente";

            this.DsMetaDaten.Merge(tblEDocument);

            System.Data.DataTable tblDuplDocument = tblDocument.Copy();
            tblDuplDocument.TableName = "hilDuplicateDocumente";

            this.DsMetaDaten.Merge(tblDuplDocument);

            // Clearing, then merging the data and then the meta set, leaves the hil lookup tables
            // beside the document tables in DsDaten.
            DsDaten.Clear();
            DsDaten.Merge(ds);
            DsDaten.Merge(DsMetaDaten);
        }

        /// <summary>
        /// Speichert alle veränderten Datensätze aus DsDaten in die Datenbank
        /// </summary>
        public void Update()
        {
            // The data-access objects are fetched before the try, so a failure there happens
            // before any transaction and without a rollback.
            IDataAccessObject docDoa = getDataAccessObject("Document", true);
            IDataAccessObject docprintDao = getDataAccessObject("DocumentZuPrinterSettings", true);
            IDataAccessObject detailDao = getDataAccessObject("DocumentParameter", true);
            IDataAccessObject docDbDao = getDataAccessObject("DocumentToDatabases", true);
            IDataAccessObject docconvertDao = getDataAccessObject("DocumentZuDataConverter", true);
            try
            {
                BeginnTran();
                // The parent Document table is written first, then its child tables. A failure in
                // any of the five rolls all of them back.
                docDoa.Update(DsDaten.Tables["Document"]);
                docprintDao.Update(DsDaten.Tables["DocumentZuPrinterSettings"]);
                detailDao.Update(DsDaten.Tables["PrintDocumentDetailParameter"]);
                docDbDao.Update(DsDaten.Tables["DocumentToDatabases"]);
                docconvertDao.Update(DsDaten.Tables["DocumentZuDataConverter"]);

                CommitTran();
            }
            catch (System.Exception exc)
            {
                RollBackTran();
                throw exc;
            }
        }

        private System.Data.DataTable GetPrinterSettings(string tblName)
        {
            System.Data.DataTable tbl = new System.Data.DataTable(tblName);

            IDataAccessObject cmd = getDataAccessObject("PrinterSettings");

            // The table created above is replaced by the query result, so only the name is carried
            // over, by setting TableName again.
            tbl = cmd.GetDaten(new string[] { });
            tbl.TableName = tblName;
            return tbl;
        }

        private System.Data.DataTable GetDocumentArt(string tblName)
        {
            System.Data.DataTable tbl = new System.Data.DataTable(tblName);

            IDataAccessObject cmd = getDataAccessObject("DocumentArt");

            // As with printer settings, the query result replaces the empty table and then
            // receives the requested name.
            tbl = cmd.GetDaten(new string[] { });
            tbl.TableName = tblName;
            return tbl;
        }

        public void LoadDocumentMandantCheck(string PK_Document)
        {
            // Reads Systemfileart from the first Document row and treats DBNull as 0; with no
            // loaded row, Rows[0] throws. For the value 350, DocumentMandantCheck is loaded for
            // this document; for any other value it is loaded with one null parameter.
            if (Convert.ToInt32(IsNull(DsDaten.Tables["Document"].Rows[0]["Systemfileart"], 0)) == 350)
            {
                addDsTable("DocumentMandantCheck", new string[] { PK_Document });
            }
            else
                addDsTable("DocumentMandantCheck", new string[1]);
        }

    }
}
