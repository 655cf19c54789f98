/*
 * Records one CSV import run and moves its rows into a database import table. Import first saves a
 * header row in the CsvImport table through ImportData and Update, which yields the import key. It
 * then prunes the incoming table to the target table's schema columns and may filter its rows.
 * Next it stamps each row with a new PK and the import key and bulk-inserts the rows. Finally it
 * runs a stored procedure with the import key and the current user. CsvImportTree reuses
 * ImportData and AddColumns.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;

namespace Midetec.eCLib
{
    public class CsvImport : eCDataLib, IDataLib
    {
        const string CsvImport_ = "CsvImport";

        /// <summary>
        /// Loads the column layout of importTableName through the "CvsImportDatenSchema" access
        /// object and drops, in place, every import column the layout lacks. The returned table is
        /// the pruned import table itself, not the layout.
        /// </summary>
        protected DataTable GetDatenSchema(DataTable dataTableImportDaten, string importTableName)
        {
            IDataAccessObject daoDatenschema = getDataAccessObject("CvsImportDatenSchema");
            DataTable dataTableDatenSchema = daoDatenschema.GetDaten(importTableName);

            RemoveColumns(dataTableDatenSchema, dataTableImportDaten);

            return dataTableImportDaten;
        }

        /// <summary>
        /// Example: import columns A, X, B, Y with schema columns A and B. The scan removes X and
        /// restarts, then removes Y and restarts, then finds nothing, leaving A, B. The recursion
        /// depth equals the number of removed columns.
        /// </summary>
        protected void RemoveColumns(DataTable dataTable, DataTable dataTableImportDaten)
        {
            for (int i = 0; i < dataTableImportDaten.Columns.Count; i++)
            {
                DataColumn column = dataTableImportDaten.Columns[i];
                if (!dataTable.Columns.Contains(column.ColumnName))
                {
                    dataTableImportDaten.Columns.Remove(column.ColumnName);
                    // Loop wird neu gestartet da Spalte entfernt wurde, sonst kommtes zu einem ArgumentOutOfRangeException
                    RemoveColumns(dataTable, dataTableImportDaten);
                    return;
                }
            }
        }

        /// <summary>
        /// Adds PK, FK_CsvImport and FK_User as Guid columns only where missing. FK_CsvImport and
        /// then PK are each inserted at ordinal 0, so a table lacking both starts with PK,
        /// FK_CsvImport, and FK_User is appended last.
        /// </summary>
        protected void AddColumns(DataTable dataTableImportDaten, Guid PK_CsvImport)
        {
            DataColumn dataColumn_PK_CsvImport = null;
            DataColumn dataColumn_PK = null;
            DataColumn dataColumn_FK_User = null;

            if (!dataTableImportDaten.Columns.Contains("FK_CsvImport"))
            {
                dataColumn_PK_CsvImport = new DataColumn("FK_CsvImport", typeof(Guid));
                dataTableImportDaten.Columns.Add(dataColumn_PK_CsvImport);
                dataColumn_PK_CsvImport.SetOrdinal(0);
            }
            else
            {
                dataColumn_PK_CsvImport = dataTableImportDaten.Columns["FK_CsvImport"];
            }
            // DefaultValue applies to rows created afterwards, for example through NewRow.
            dataColumn_PK_CsvImport.DefaultValue = PK_CsvImport;

            if (!dataTableImportDaten.Columns.Contains("PK"))
            {
                dataColumn_PK = new DataColumn("PK", typeof(Guid));
                dataTableImportDaten.Columns.Add(dataColumn_PK);
                dataColumn_PK.SetOrdinal(0);
            }

            if (!dataTableImportDaten.Columns.Contains("FK_User"))
            {
                dataColumn_FK_User = new DataColumn("FK_User", typeof(Guid));
                dataTableImportDaten.Columns.Add(dataColumn_FK_User);
            }
            else
            {
                dataColumn_FK_User = dataTableImportDaten.Columns["FK_User"];
            }

            dataColumn_FK_User.DefaultValue = Midetec.eCLib.User.PK_Person;
        }

        protected Guid ImportData(DataTable dataTableImportDaten, string importTableName, string importProcedureName, string importFilename, Guid FK_CsvImportFiles)
        {
            DataTable dataTableImport = addDsTable(CsvImport_);
            DateTime dtCvsImportDatenImportDatum = DateTime.Now;

            DataRow dataRowCvsImport = dataTableImport.NewRow();
            Guid PK_CsvImport = Guid.NewGuid();
            AddColumns(dataTableImportDaten, PK_CsvImport);

            dataRowCvsImport["PK_CsvImport"] = PK_CsvImport;
            dataRowCvsImport["FK_CsvImportFiles"] = FK_CsvImportFiles;
            dataRowCvsImport["Date"] = dtCvsImportDatenImportDatum;
            dataRowCvsImport["Error"] = string.Empty;
            dataRowCvsImport["ImportedFileName"] = importFilename;

            dataTableImport.Rows.Add(dataRowCvsImport);

            // The header row is committed before any data is bulk inserted; if saving fails, the
            // exception leaves Import before rows are written.
            Update();
            return PK_CsvImport;
        }

        public virtual void Import(DataTable dataTableImportDaten, string importTableName, string importProcedureName, string importFilename, Guid FK_CsvImportFiles)
        {
            Guid PK_CsvImport = ImportData(dataTableImportDaten, importTableName, importProcedureName, importFilename, FK_CsvImportFiles);

            // Falls es zusätlziche Spalten in der Datei gibt, 
            // müssen diese vom Table Weggschnitten werden
            DataTable dataTableImportDatenSchema = GetDatenSchema(dataTableImportDaten, importTableName);

            // For this one target table, the pruned table must still contain a Typ column, since
            // every row's Typ value is read.
            if (importTableName == "CsvImportCOOPProduktgruppenzuordnung")
            {
                //Nur Zeilen vom Typ IKAT und PKAT übernehmen
                DataTable dataTableIKAT_PKAT = dataTableImportDatenSchema.Clone();
                foreach (DataRow dataRow in dataTableImportDatenSchema.Rows)
                {
                    string typ = Convert.ToString(dataRow["Typ"]);
                    if (typ == "IKAT" || typ == "PKAT")
                    {
                        // Clone copied only the structure, so values are carried over through
                        // ItemArray in the same column order.
                        dataTableIKAT_PKAT.Rows.Add(dataRow.ItemArray);
                    }
                }
                dataTableImportDatenSchema = dataTableIKAT_PKAT;
            }

            DataTable dataTable = PrepareDataTableForBulkInsert(dataTableImportDatenSchema, PK_CsvImport);
            BulkInsert(dataTable, importTableName, false);

            List<ProzedurParameter> prozedurParameterList = new List<ProzedurParameter>()
            {
                new ProzedurParameter("@FK_CsvImport", PK_CsvImport),
                new ProzedurParameter("@FK_User", Midetec.eCLib.User.PK_Person)
            };
            ExecuteProcedurNonQuery(importProcedureName, prozedurParameterList.ToArray(), 60000);
        }

        /// <summary>
        /// Both PK and FK_CsvImport must still exist after pruning, otherwise setting them throws.
        /// </summary>
        public virtual DataTable PrepareDataTableForBulkInsert(DataTable dataTable, Guid FK_CsvImport)
        {
            foreach (DataRow dataRow in dataTable.Rows)
            {
                dataRow["PK"] = Guid.NewGuid();
                dataRow["FK_CsvImport"] = FK_CsvImport;
            }

            return dataTable;
        }

        /// <summary>
        /// Saves pending changes of the CsvImport table in a transaction; any exception rolls it
        /// back and is rethrown unchanged.
        /// </summary>
        public void Update()
        {
            IDataAccessObject dao = getDataAccessObject(CsvImport_, true);

            try
            {
                BeginnTran();
                dao.Update(DsDaten.Tables[CsvImport_]);
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }

        public void GetDaten(string[] param)
        {
        }
    }
}
