/*
 * Imports a DataTable into a database table in a fixed sequence of steps, logged by a row in the
 * OracleImport table. Import first saves that log row with a new key and adds PK, FK_OracleImport
 * and FK_User columns to the input. It then drops input columns missing from the target schema,
 * fills PK and FK_OracleImport per row, runs the temp-to-last procedure, bulk inserts into the
 * temp table, runs the except procedure and finally the caller's import procedure. The new log key
 * is passed as @FK_OracleImport to every procedure, which ties all steps to one import run.
 */
using System;
using System.Data;
using Midetec.ActiveDirectoryAccess;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
    public class OracleImport : eCDataLib, IDataLib
    {
        private const string OracleImport_ = "OracleImport";

        /// <summary>
        /// GetDaten and remove columns from datatable for importing data according to tabellenschema
        /// </summary>
        protected DataTable GetDatenSchema(DataTable dataTableImportDaten, string importTableName)
        {
            // The schema is the result of ImportDatenSchema for the target table name; its columns
            // decide which input columns survive.
            IDataAccessLayerBase.IDataAccessObject daoImportdatenSchema = getDataAccessObject("ImportDatenSchema");
            DataTable dt = daoImportdatenSchema.GetDaten(importTableName);
            RemoveColumns(dt, dataTableImportDaten);

            // The input table itself is changed and returned; dt is used only for its column
            // names.
            return dataTableImportDaten;
        }

        /// <summary>
        /// Each call removes at most one column and restarts, because a removal shifts the indexes
        /// of the remaining columns. Example: with input A, B, C and schema A, C, B is missing at i
        /// = 1 and is removed; the new call finds A and C present and ends, and the outer loop
        /// breaks. Recursion depth equals the number of removed columns.
        /// </summary>
        protected void RemoveColumns(DataTable dataTable, DataTable dataTableImportDaten)
        {
            // If the two tables don't coincide with each other, remove columns from the table to be imported 
            for (int i = 0; i < dataTableImportDaten.Columns.Count; i++)
            {
                DataColumn column = dataTableImportDaten.Columns[i];
                if (!dataTable.Columns.Contains(column.ColumnName))
                {
                    dataTableImportDaten.Columns.Remove(column.ColumnName);
                    RemoveColumns(dataTable, dataTableImportDaten);              
                    break;
                }
            }
        }

        protected void AddColumns(DataTable dataTableImportDaten, Guid PK_OracleImport)
        {
            DataColumn fk_OracleImportColumn = null;
            DataColumn columnPK = null;
            DataColumn fk_UserColumn = null;
            if (!dataTableImportDaten.Columns.Contains("FK_OracleImport"))
            {
                fk_OracleImportColumn = new DataColumn("FK_OracleImport");
                fk_OracleImportColumn.DataType = typeof(System.Guid);
                dataTableImportDaten.Columns.Add(fk_OracleImportColumn);
                // PK is later also moved to ordinal 0, so a table lacking both ends up with PK
                // first and FK_OracleImport second, while FK_User is appended at the end.
                fk_OracleImportColumn.SetOrdinal(0);
            }
            else
            {
                fk_OracleImportColumn = dataTableImportDaten.Columns["FK_OracleImport"];
            }
            // DefaultValue applies only to rows added afterwards; for rows already present,
            // FK_OracleImport is set explicitly in PrepareDataTableForBulkInsert.
            fk_OracleImportColumn.DefaultValue = PK_OracleImport;

            if (!dataTableImportDaten.Columns.Contains("PK"))
            {
                columnPK = new DataColumn("PK");
                columnPK.DataType = typeof(System.Guid);
                dataTableImportDaten.Columns.Add(columnPK);
                columnPK.SetOrdinal(0);  
            }

            if (!dataTableImportDaten.Columns.Contains("FK_User"))
            {
                fk_UserColumn = new DataColumn("FK_User");
                fk_UserColumn.DataType = typeof(System.Guid);
                dataTableImportDaten.Columns.Add(fk_UserColumn);
            }
            else
            {
                fk_UserColumn = dataTableImportDaten.Columns["FK_User"];
            }
            fk_UserColumn.DefaultValue = Midetec.eCLib.User.PK_Person;            
        }

        protected Guid ImportData(DataTable dataTableImportDaten, string importTableName, string importProcedureName, string importViewName, Guid FK_OracleImportViews)
        {
            // The table named OracleImport receives a single new log row, which Update saves at
            // once, so the import run is recorded before any data is moved.
            DataTable dt = addDsTable(OracleImport_, (string[])null);
            DateTime now = DateTime.Now;
            DataRow row = dt.NewRow();            

            Guid PK_OracleImport = Guid.NewGuid();
            // The same new key becomes the default of the input's FK_OracleImport column and the
            // primary key of the log row.
            AddColumns(dataTableImportDaten, PK_OracleImport);
            row["PK_OracleImport"] = PK_OracleImport;
            row["FK_OracleImportViews"] = FK_OracleImportViews; 
            row["ImportedViewName"] = importViewName;    

            row["FK_User"] = Midetec.eCLib.User.PK_Person;
            row["Date"] = now;            
            
            row["Error"] = string.Empty;
            dt.Rows.Add(row);
            Update();

            return PK_OracleImport;
        }

        public virtual void Import(DataTable dataTableImportDaten, string importTempTableName, string importLastTableName, string importTableName, string importProcedureName, string importViewName, Guid fk_OracleImportViews)
        {
            #region mit Schema
            Guid pk_OracleImport = ImportData(dataTableImportDaten, importTableName, importProcedureName, importViewName, fk_OracleImportViews);

            // The PK and FK_OracleImport columns added earlier survive only if the target schema
            // contains them; PrepareDataTableForBulkInsert writes both and fails on a table
            // without them.
            DataTable dtDaten = GetDatenSchema(dataTableImportDaten, importTableName);

            DataTable resultDataTable = PrepareDataTableForBulkInsert(dtDaten, pk_OracleImport);

            // Copy Daten from temp- to last-Tabelle
            CopyTempToLast(importTempTableName, importLastTableName, pk_OracleImport);

            // Insert Data into TempTabelle
            BulkInsert(resultDataTable, importTempTableName);

            //Daten in lastTable geclreaned löschen und in Tabelle gefilterte Daten reinsert
            Except(importTempTableName, importLastTableName, importTableName, pk_OracleImport);

            var parameters = new System.Collections.Generic.List<IDataAccessLayerBase.ProzedurParameter>
            {
                new IDataAccessLayerBase.ProzedurParameter("@FK_OracleImport", pk_OracleImport),
                new IDataAccessLayerBase.ProzedurParameter("@FK_User", Midetec.eCLib.User.PK_Person)
            };

            // The caller's procedure runs last, after the except step, with the run key and the
            // current person key.
            ExecuteProcedurNonQuery(importProcedureName, parameters.ToArray(),
                10000);

            #endregion
        }

        /// <summary>
        /// 3. Prozedur: Kopieren der Temp- in die LastTable
        /// </summary>
        private void CopyTempToLast(string tempTableName, string lastTableName, Guid pk_OracleImport)
        {
            var parameters = new System.Collections.Generic.List<IDataAccessLayerBase.ProzedurParameter>
            {
                new IDataAccessLayerBase.ProzedurParameter("@Temptablename", tempTableName),
                new IDataAccessLayerBase.ProzedurParameter("@Lasttablename", lastTableName),
                new IDataAccessLayerBase.ProzedurParameter("@FK_OracleImport", pk_OracleImport),
                new IDataAccessLayerBase.ProzedurParameter("@FK_User", Midetec.eCLib.User.PK_Person)
            };

            ExecuteProcedurNonQuery("eCert_OracleImportTemptable@Del", parameters.ToArray(),
                10000);
        }

        /// <summary>
        /// 4 Prozedur! Diese Prozedur filtert die Daten für die 2. VIA Tabelle (OIMPORT_X) und schreibt Status auf Import.
        /// </summary>
        private void Except(string tempTableName, string lastTableName, string tableName, Guid pk_OracleImport)
        {
            // An empty person key is replaced by the text of Guid.Empty in the shared
            // User.PK_Person, where it stays set after this call. The earlier AddColumns and
            // ImportData steps have already used the value as it was.
            if (String.IsNullOrEmpty(Midetec.eCLib.User.PK_Person) == true)
            {
                Guid pk = Guid.Empty;
                Midetec.eCLib.User.PK_Person = pk.ToString();
            }


            var parameters = new System.Collections.Generic.List<IDataAccessLayerBase.ProzedurParameter>
            {
                new IDataAccessLayerBase.ProzedurParameter("@Temptablename", tempTableName),
                new IDataAccessLayerBase.ProzedurParameter("@Lasttablename", lastTableName),
                new IDataAccessLayerBase.ProzedurParameter("@Tablename", tableName),
                new IDataAccessLayerBase.ProzedurParameter("@FK_OracleImport", pk_OracleImport),
                new IDataAccessLayerBase.ProzedurParameter("@FK_User", Midetec.eCLib.User.PK_Person)
            };

            ExecuteProcedurNonQuery("eCert_OracleImportExcept@Upd", parameters.ToArray(),
                10000);
        }
            
        public virtual DataTable PrepareDataTableForBulkInsert(DataTable dataTable, Guid fk_OracleImport)
        {
            foreach (DataRow row in dataTable.Rows)
            {
                // Every row gets a fresh PK and the run key, and the same table instance is
                // returned, changed in place.
                row["PK"] = Guid.NewGuid();
                row["FK_OracleImport"] = fk_OracleImport;
                
            }
            return dataTable;
        }

        /// <summary>
        /// Updatet die Daten indem sie die Daten zur Datenbank speichert
        /// </summary>
        public void Update()
        {
            // Saves only the OracleImport log table, inside a transaction that is rolled back on
            // any error before the exception is rethrown.
            IDataAccessLayerBase.IDataAccessObject daoAuftrag = getDataAccessObject(OracleImport_, true);
            try
            {
                BeginnTran();
                daoAuftrag.Update(this.DsDaten.Tables[OracleImport_]);
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }

        }

        public DataTable OracleImportAllViews()
        {
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("OracleImportAllViews");
            DataTable dataTable = dao.GetDaten();
            return dataTable;
        }

        #region IDataLib-Member
        public void GetDaten(string[] param)
        {
            throw new NotImplementedException();
        }
        #endregion
    }
}
