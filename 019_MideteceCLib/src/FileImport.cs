/*
 * Edits a file import definition made of three tables: the FileImport header, its FileImportCols
 * column rows and their FileImportColsValidate rules, all loaded with the same parameters.
 * GetDaten also sets column defaults and non-null rules so that new rows start filled, and Update
 * saves the three tables in one transaction. The search methods load and save single list tables
 * instead, and every load clears all of DsDaten first.
 */
using System;
using System.Data;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;

using System.Windows.Forms;

namespace Midetec.eCLib
{
    public class FileImport : eCDataLib, IDataLib
    {
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {

            get { return _dsMeta; }
            set { _dsMeta = value; }
        }
      
        public FileImport()
        {
            
        }

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DsMeta.Tables.Add(GetHilfsDaten("FileImportType", StDeletedRow.Show)); 
        }

        public void GetDaten(string[] param)
        {
            DsDaten.Clear();
            // All three tables receive the same param array; the Clear above keeps rows from a
            // previous definition out.
            DsDaten.Merge(FillDatenTable("FileImport", param));
            DsDaten.Merge(FillDatenTable("FileImportCols", param));
            DsDaten.Merge(FillDatenTable("FileImportColsValidate", param));


            DataTable dt = DsDaten.Tables["FileImport"];
            // DefaultValue fills only rows created from now on; rows already loaded keep their
            // values.
            dt.Columns["Name"].DefaultValue = "New Import";
            dt.Columns["ConnectionString"].DefaultValue = "Provider=...";
            dt.Columns["FileReadMode"].DefaultValue = "OLEDB";
            dt.Columns["FileFilter"].DefaultValue = "Excel (*.xls)| *.xls";
            dt.Columns["Log"].DefaultValue = true;
            dt.Columns["SelProdecure"].DefaultValue = "eCert@Sel";
            dt.Columns["ImportProcedure"].DefaultValue = "eCert@Upd";
            dt.Columns["ValidateProcedure"].DefaultValue = "eCert@Upd";

            // Setting AllowDBNull to false throws if a loaded row already holds null in that
            // column. After that, new rows must supply a value or take the default set above.
            dt.Columns["Name"].AllowDBNull = false;
            dt.Columns["ConnectionString"].AllowDBNull = false;
            dt.Columns["FileReadMode"].AllowDBNull = false;
            dt.Columns["FileFilter"].AllowDBNull = false;
            dt.Columns["Log"].AllowDBNull = false;
            dt.Columns["SelProdecure"].AllowDBNull = false;
            dt.Columns["ImportProcedure"].AllowDBNull = false;
            dt.Columns["ValidateProcedure"].AllowDBNull = false;
            

            // Same pattern for the column rows. PK_FileImportCols and FK_FileImport get no
            // default, so code that adds a row must set both.
            dt = DsDaten.Tables["FileImportCols"];
            dt.Columns["ColumnName"].DefaultValue = "---";
            dt.Columns["SQLType"].DefaultValue = "nvarchar";
            dt.Columns["Erforderlich"].DefaultValue = 1;
            dt.Columns["Laenge"].DefaultValue = 256;
            dt.Columns["Decimal"].DefaultValue = 0;
            dt.Columns["NullWerteZulassen"].DefaultValue = 0;
            dt.Columns["Reihung"].DefaultValue = 0;
            dt.Columns["AllowEdit"].DefaultValue = 0;
            
            dt.Columns["PK_FileImportCols"].AllowDBNull = false;
            dt.Columns["FK_FileImport"].AllowDBNull = false;
            dt.Columns["ColumnName"].AllowDBNull = false;
            dt.Columns["SQLType"].AllowDBNull = false;
            dt.Columns["Laenge"].AllowDBNull = false;
            dt.Columns["Decimal"].AllowDBNull = false;
            dt.Columns["Erforderlich"].AllowDBNull = false;
            dt.Columns["Reihung"].AllowDBNull = false;
            dt.Columns["NullWerteZulassen"].AllowDBNull = false;
            dt.Columns["AllowEdit"].AllowDBNull = false;

            // Regex and Procedure default to empty text but may still be set to null; only
            // ErrorLevel and Message are required.
            dt = DsDaten.Tables["FileImportColsValidate"];
            dt.Columns["Regex"].DefaultValue = "";
            dt.Columns["Procedure"].DefaultValue = "";
            dt.Columns["ErrorLevel"].DefaultValue = 2;
            dt.Columns["Message"].DefaultValue = "Enter Error Message.....";
            
            dt.Columns["ErrorLevel"].AllowDBNull = false;
            dt.Columns["Message"].AllowDBNull = false;
        
        }
        public void AddNew(Guid pk_new)
        {
            // Writes pk_new into the first column of the header row that newRow returns.
            newRow(DsDaten.Tables["FileImport"])[0] = pk_new;
        }

        public void GetDatenSuche(string[] param)
        {
            // Clearing all of DsDaten means an open definition is dropped when the search list
            // loads.
            DsDaten.Clear();
            DsDaten.Merge(FillDatenTable("FileImportSuche", param));
        }

        public void GetFileDatenImportSuche(string[] param)
        {
            DsDaten.Clear();
            DsDaten.Merge(FillDatenTable("FileDatenImportSuche", param));
        }
        
        
        public void Update()
        {
            IDataAccessObject daoFileImport = getDataAccessObject("FileImport", true);
            IDataAccessObject daoFileImportCols = getDataAccessObject("FileImportCols", true);
            IDataAccessObject daoFileImportColsValidate = getDataAccessObject("FileImportColsValidate", true);

            try
            {
                BeginnTran();
                // Saves the header first, then the column rows, then the validation rows; a
                // failure in any of them rolls back all three.
                daoFileImport.Update(DsDaten.Tables["FileImport"]);
                daoFileImportCols.Update(DsDaten.Tables["FileImportCols"]);
                daoFileImportColsValidate.Update(DsDaten.Tables["FileImportColsValidate"]);
                

                CommitTran();
            }
            catch (Exception e)
            {
                RollBackTran();
                throw e;
            }
        }

        public void UpdateSuche()
        {
            IDataAccessObject daoFileImport = getDataAccessObject("FileImport", true);

            try
            {
                BeginnTran();
                // Saves the FileImportSuche table through the same access object that Update uses
                // for the header.
                daoFileImport.Update(DsDaten.Tables["FileImportSuche"]);
                CommitTran();
            }
            catch (Exception e)
            {
                RollBackTran();
                throw e;
            }
        }

        public void UpdateDatenImportSuche()
        {
            IDataAccessObject daoFileDatenImport = getDataAccessObject("FileDatenImport", true);

            try
            {
                BeginnTran();
                // Same for the FileDatenImportSuche table, saved through the FileDatenImport
                // access object.
                daoFileDatenImport.Update(DsDaten.Tables["FileDatenImportSuche"]);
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
