/*
 * Reads and writes turnover declaration import records and their rows. GetImportRows renames three
 * key columns to underscore names and keys the table by _Identifier. UpdateImportRows renames
 * those columns back on a copy of the changes before saving, so it expects a table shaped by
 * GetImportRows. CreateImport inserts one import record and returns its new key, and GetImports
 * lists the imports of one declaration.
 */
using System;
using System.Data;
using BusinessLayerBase;
using IDataAccessLayerBase;
using ValnoVio.eCInterfaces;


namespace Midetec.eCLib
{
    public class UmsatzDeklarationImport : eCDataLib, IDataLib
    {
        private static System.Data.DataSet _dsMeta;

        protected override DataSet _DsMeta { get { return _dsMeta; } set { _dsMeta = value; } }

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet ds = DsMeta;
        }

        public void GetDaten(string[] param)
        {
        }

        public DataTable GetImportRows(Guid PK_TurnoverDeclarationImport)
        {
            IDataAccessObject ida = getDataAccessObject("TurnoverDeclarationImportRows");
            DataTable tbl = ida.GetDaten(new string[] { PK_TurnoverDeclarationImport.ToString() });
            tbl.Columns["FK_TurnoverDeclarationImport"].ColumnName = "_ImportID";
            tbl.Columns["PK_TurnoverDeclarationImportRow"].ColumnName = "_PK";
            tbl.Columns["RowID"].ColumnName = "_Identifier";
            // Keyed on the renamed RowID so callers can Find rows by it; duplicate RowID values
            // would make setting this key throw.
            tbl.PrimaryKey = new DataColumn[] { tbl.Columns["_Identifier"] };
            
            return tbl;
        }
        public DataTable GetImports(Guid PK_UmsatzDeklaration)
        {
            IDataAccessObject ida = getDataAccessObject("TurnoverDeclarationImport");
            // The first parameter is sent as null and the second as the declaration key.
            return ida.GetDaten(new string[] { null, PK_UmsatzDeklaration.ToString() });
        }

        public void UpdateImportRows(DataTable table)
        {
            IDataAccessObject ida = getDataAccessObject("TurnoverDeclarationImportRows", true);
            try
            {
                BeginnTran();
                // GetChanges returns a copy, so the renames below leave the caller's table
                // unchanged. A null result means nothing changed, and the transaction commits
                // without writing.
                DataTable changes = table.GetChanges();
                if (changes != null)
                {
                    changes.Columns["_ImportID"].ColumnName = "FK_TurnoverDeclarationImport";
                    changes.Columns["_PK"].ColumnName = "PK_TurnoverDeclarationImportRow";
                    changes.Columns["_Identifier"].ColumnName = "RowID";
                    // AcceptChanges followed by SetModified turns every changed row, including
                    // added ones, into Modified, so only updates are issued. Rows deleted in the
                    // caller's table are dropped here and not sent. The caller's table keeps its
                    // own row states.
                    changes.AcceptChanges();
                    foreach (DataRow row in changes.Rows) row.SetModified();
                    ida.Update(changes);
                }
                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }
        public Guid CreateImport(string filename, Guid FK_Umsatzdeklaration)
        {
            Guid PK_TurnoverDeclarationImport = Guid.NewGuid();
            IDataAccessObject ida = getDataAccessObject("TurnoverDeclarationImport", true);
            try
            {
                BeginnTran();
                DataTable tbl = new DataTable();
                tbl.Columns.Add("PK_TurnoverDeclarationImport", typeof(Guid));
                tbl.Columns.Add("FK_UmsatzDeklaration", typeof(Guid));
                tbl.Columns.Add("OriginalFilename", typeof(string));
                // Passing false leaves the row in the Added state, so Update inserts it.
                tbl.LoadDataRow(new object[] { PK_TurnoverDeclarationImport, FK_Umsatzdeklaration, filename },false);
                ida.Update(tbl);
                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
            // The key is generated before the insert and returned only after the commit succeeds.
            return PK_TurnoverDeclarationImport;
        }
        public void Update()
        {
        }
    }
}
