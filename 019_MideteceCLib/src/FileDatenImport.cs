/*
 * Drives a file data import: a header row in FileDatenImport and its detail rows in
 * FileDatenImportDaten are loaded, checked and saved, and procedures then validate, run or delete
 * the import. CheckImportInDB saves the header and then, in the same transaction, either
 * bulk-inserts the caller's rows after CreateExportTabele converts them to the detail table's
 * schema, or updates the existing detail rows. Afterwards it can replace its result with a
 * validation procedure's output. DsDaten must already hold both tables before CheckImportInDB
 * runs.
 */
using System;
using System.Data;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;

using System.Windows.Forms;
using Midetec.ProzedurAdapter;

namespace Midetec.eCLib
{
    public class FileDatenImport : eCDataLib, IDataLib
    {
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {

            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public FileDatenImport()
        {

        }

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DsMeta.Tables.Add(GetHilfsDaten("FileImportType", StDeletedRow.Show));
        }

        public void GetDatenFileImport(FileImportType _fileImportType)
        {
            // The import type is passed as its integer text, the second of two parameters; for
            // example, a member with value 3 becomes "3".
            DataTable refDaten = FillDatenTable("FileImportSuche", new string[] { "", ((int)_fileImportType).ToString() });
            refDaten.TableName = "hilFileImport";
            // Merged into the meta set without clearing, so rows from an earlier call stay unless
            // their keys match.
            DsMeta.Merge(refDaten);
        }

        public void GetDaten(string[] param)
        {
            DsDaten.Clear();
            
            DataTable datenFileImport = FillDatenTable("FileDatenImport", param);

            DsDaten.Merge(datenFileImport);
            
        }
        public void MergeDatenImportDatenTable(string selProcedure, string fk_FileDatenImport)
        {
            // Clear empties every table in DsDaten, FileDatenImport included, not only the detail
            // table. It runs only once a detail table exists.
            if(DsDaten.Tables.Contains("FileDatenImportDaten"))
                DsDaten.Clear();

            // The caller picks the select procedure. The result is renamed so that Update and
            // CheckImportInDB find it.
            DataTable datenFileImport = FillDatenTable(selProcedure, new string[] { fk_FileDatenImport });
            datenFileImport.TableName = "FileDatenImportDaten";
            DsDaten.Merge(datenFileImport);
        }

       
        public void AddNew(Guid pk_new)
        {
            // Writes pk_new into the first column of the row that newRow returns.
            newRow(DsDaten.Tables["FileDatenImport"])[0] = pk_new;
        }

        public void GetSavedImportData(Guid PK_FileDatenImport)
        {

            IDataAccessObject daoFileDatenImport = getDataAccessObject("FileDatenImport");
            IDataAccessObject daoFileDatenImportDaten = getDataAccessObject("FileDatenImportDaten");

            // Only the header rows are cleared; detail rows already present are merged with the
            // ones loaded below.
            DsDaten.Tables["FileDatenImport"].Clear();

            DsDaten.Merge(daoFileDatenImport.GetDaten(new string[] { PK_FileDatenImport.ToString() }));
            DsDaten.Merge(daoFileDatenImportDaten.GetDaten(new string[] { PK_FileDatenImport.ToString() }));

        }

        public void Update()
        {
            // Both writes run without BeginnTran, the header first and then the details. Each
            // needs its table present in DsDaten.
            IDataAccessObject daoFileDatenImport = getDataAccessObject("FileDatenImport", false);
            IDataAccessObject daoFileDatenImportDaten = getDataAccessObject("FileDatenImportDaten", false);

                daoFileDatenImport.Update(DsDaten.Tables["FileDatenImport"]);
                daoFileDatenImportDaten.Update(DsDaten.Tables["FileDatenImportDaten"]);
             
        }

        public void DeleteImport(Guid PK_FileDatenImport)
        {
            ProzedurParameterCollection parameters = new ProzedurParameterCollection();
            parameters.Add("@PK_FileDatenImport", PK_FileDatenImport);
            // User must hold Guid text, or the Guid constructor throws FormatException before the
            // procedure runs.
            parameters.Add("@FK_User", new Guid(User));
            ExecuteProcedurNonQuery("eCert_FileDatenImport@Del", parameters);
        }

        public void StartImport(Guid PK_FileDatenImportDaten,Guid FK_DatenImport, bool Import, bool StammdatenUberschreiben, bool PersonVorhanden, string procedure)
        {

            ProzedurParameterCollection parameters = new ProzedurParameterCollection();
            parameters.Add("@PK_FileDatenImportDaten", PK_FileDatenImportDaten);
            parameters.Add("@FK_DatenImport", FK_DatenImport);
            parameters.Add("@Import", Import);
            parameters.Add("@StammdatenUberschreiben", StammdatenUberschreiben);
            parameters.Add("@PersonVorhanden", PersonVorhanden);
            parameters.Add("@FK_User", new Guid(User));

            // Runs the procedure the caller names with the six parameters above; User must hold
            // Guid text, as in DeleteImport.
            ExecuteProcedurNonQuery(procedure, parameters);
        }

        public DataTable CheckImportInDB(DataTable dtInsert,Guid PK_FileDatenImport, string tableName, string valdiateProc)
        {
                        try
            {
                // This flag is set from the first header row's state before the header is saved
                // below. Added means a new import whose details go in by bulk insert; any other
                // state means the existing detail rows are updated. FileDatenImport needs at least
                // one row.
                bool NewImport = true;

                BeginnTran();
                
                //Import Tabelle Speichern
                NewImport = DsDaten.Tables["FileDatenImport"].Rows[0].RowState == DataRowState.Added;
                IDataAccessObject daoFileDatenImport = getDataAccessObject("FileDatenImport", true);

                daoFileDatenImport.Update(DsDaten.Tables["FileDatenImport"]);

                if (NewImport)
                {
                    // The caller's rows are first converted to the detail table's column types;
                    // BulkInsert then writes them to tableName.
                    BulkInsert(CreateExportTabele(dtInsert), tableName, false);
                }
                else
                {
                    // An existing import saves the DsDaten detail table through an access object
                    // named tableName, not the caller's dtInsert.
                    IDataAccessObject daoFlatDatenImport = getDataAccessObject(tableName, true);
                    daoFlatDatenImport.Update(DsDaten.Tables["FileDatenImportDaten"]);
                }



                CommitTran(); 
            }
            catch (Exception ex)
            {
                // Also rolls back the header save, so a failed detail write leaves neither part
                // saved.
                RollBackTran();
                throw ex;
            }
            
            // Runs after the commit. With a validation procedure, the caller's table is emptied
            // and replaced by the procedure's result; with a null or empty valdiateProc, dtInsert
            // comes back unchanged.
            if (valdiateProc != null && valdiateProc != "")
            {    
                dtInsert.Clear();                
                dtInsert = ExecuteProcedur(valdiateProc, new ProzedurParameter("@PK_FileDatenImport", PK_FileDatenImport));
            }

            // If the procedure returned null, the DsDaten detail table is returned instead.
            if (dtInsert == null)
                dtInsert = DsDaten.Tables["FileDatenImportDaten"];
             

            return dtInsert;
        }

       //Import Tabelle in Insert-Table konvertieren
        private DataTable CreateExportTabele(DataTable dtInsert)
        {
            // Clone copies columns and constraints but no rows, so the result carries the detail
            // table's types.
            DataTable dt = DsDaten.Tables["FileDatenImportDaten"].Clone();

            foreach (DataRow dr in dtInsert.Rows)
            {
                DataRow newDr = dt.NewRow();
                // These four columns are copied outside the try below, so each must exist in both
                // tables or the method throws.
                newDr["FK_ErrorCode"] = dr["FK_ErrorCode"];
                newDr["Error"] = dr["Error"];
                newDr["Import"] = dr["Import"];
                newDr["ErrorText"] = dr["ErrorText"];
                
                foreach (DataColumn col in dt.Columns)
                {
                    // Any failure for a single column, such as a missing source column or a value
                    // that cannot be converted, is caught, and that column keeps its default.
                    try
                    {
                        if (dt.Columns.Contains(col.ColumnName))
                        {
                            if (col.DataType == typeof(Guid))
                            {
                                if (dr[col.ColumnName] != null && dr[col.ColumnName] != System.DBNull.Value)
                                {
                                    // Guid columns parse the source value's text, so both a Guid
                                    // and a Guid-formatted string work.
                                    newDr[col.ColumnName] = new Guid(dr[col.ColumnName].ToString());
                                }
                                else { newDr[col.ColumnName] = System.DBNull.Value; }                       
                            }
                            else
                            {
                                if (dr[col.ColumnName] != null && dr[col.ColumnName] != System.DBNull.Value)
                                {
                                    if (col.DataType == typeof(bool))
                                    {
                                        // "Ja" and "Nein" map to true and false, and other values
                                        // go through Convert.ChangeType. For example, "True"
                                        // converts, but "1" throws and is caught below, leaving
                                        // the default.
                                        if (Convert.ToString(dr[col.ColumnName]) == "Ja")
                                            newDr[col.ColumnName] = Convert.ChangeType("True", col.DataType);
                                        else
                                            if (Convert.ToString(dr[col.ColumnName]) == "Nein")
                                                newDr[col.ColumnName] = Convert.ChangeType("False", col.DataType);
                                            else
                                                newDr[col.ColumnName] = Convert.ChangeType(dr[col.ColumnName], col.DataType);

                                    }
                                    else
                                        newDr[col.ColumnName] = Convert.ChangeType(dr[col.ColumnName], col.DataType);
                                }
                                else { newDr[col.ColumnName] = System.DBNull.Value; }
                              
                            }      
                                
                        }


                    }
                    catch{}

                }

                // One row is added per source row, in source order, each in the Added state.
                dt.Rows.Add(newDr);
            }
            
            return dt;
        }

        public void GetZertifizierungDruckDokumenteManuellesZertifikat(string PK_ZertifizierungDruck)
        {
            string tableName = "ZertifizierungDruckDokumenteManuellesZertifikat";

            IDataAccessObject dao = getDataAccessObject(tableName);

            DataTable dt = dao.GetDaten(new string[] { PK_ZertifizierungDruck });
            // Clears earlier rows of the same table so the merge replaces them rather than adding
            // to them.
            if (DsDaten.Tables.Contains(dt.TableName))
                DsDaten.Tables[dt.TableName].Clear();
            DsDaten.Merge(dt);
        }

        public void UpdateZertifizierungDruckDokumenteManuellesZertifikat()
        {
            try
            {
                IDataAccessObject daoZertifizierungDruckDokumenteManuellesZertifikat = getDataAccessObject("ZertifizierungDruckDokumenteManuellesZertifikat", true);

                BeginnTran();
                daoZertifizierungDruckDokumenteManuellesZertifikat.Update(DsDaten.Tables["ZertifizierungDruckDokumenteManuellesZertifikat"]);
                CommitTran();
            }
            catch (Exception e)
            {
                RollBackTran();
                throw e;
            }

        }
    }
}
