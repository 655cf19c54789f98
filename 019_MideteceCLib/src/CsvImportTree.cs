/*
 * Imports a CSV whose rows each carry several linked levels, spreading every row across multiple
 * import tables. Import saves the header record through the inherited ImportData and reads the
 * tree parts registered for the file. It loads each part's table layout in TreeLevel order and
 * lets SplitData fill those layouts. Each filled table is then bulk-inserted, and a stored
 * procedure runs with the import key and the current user. SplitData links levels through
 * generated keys: level 2 rows point to the latest level 1 row, and deeper levels point to the
 * latest level 2 row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;

namespace Midetec.eCLib
{
    public class CsvImportTree : CsvImport, IDataLib
    {
        const string CsvImportTree_ = "CsvImportTree";
        const string CsvImportFilesTreeParts_ = "CsvImportFilesTreeParts";

        public override void Import(DataTable dataTableImportDaten, string importTableName, string importProcedureName, string importFilename, Guid FK_CsvImportFiles)
        {
            Guid PK_CsvImport = ImportData(dataTableImportDaten, importTableName, importProcedureName, importFilename, FK_CsvImportFiles);

            List<Tuple<int, string, DataTable>> dataTables = new List<Tuple<int, string, DataTable>>();

            IDataAccessObject daoCsvImportFilesTreeParts = getDataAccessObject(CsvImportFilesTreeParts_);
            DataTable dataTableCsvImportFilesTreeParts = daoCsvImportFilesTreeParts.GetDaten(FK_CsvImportFiles.ToString());

            // The sort matters because SplitData tries tables in list order and takes the first
            // matching level. A null TreeLevel makes Field<int> throw.
            var rows = dataTableCsvImportFilesTreeParts.AsEnumerable().OrderBy(dataRow => dataRow.Field<int>("TreeLevel"));
            foreach (var row in rows)
            {
                IDataAccessObject daoDatenschema = getDataAccessObject("CvsImportDatenSchema");
                string tableName = row.Field<string>("Tablename");
                DataTable dataTableDatenSchema = daoDatenschema.GetDaten(tableName);

                // Adding the key columns to each empty layout gives every row CopyDataRow creates
                // the import key and the current user as default values.
                AddColumns(dataTableDatenSchema, PK_CsvImport);

                dataTables.Add(new Tuple<int, string, DataTable>(row.Field<int>("TreeLevel"), row.Field<string>("Tablename"), dataTableDatenSchema));
            }

            SplitData(dataTableImportDaten, dataTables, PK_CsvImport);

            // Alle Datentable in die einzelnen Import-Tabellen importieren
            foreach (Tuple<int, string, DataTable> item in dataTables)
            {
                BulkInsert(item.Item3, item.Item2, false);
            }

            List<ProzedurParameter> prozedurParameterList = new List<ProzedurParameter>()
            {
                new ProzedurParameter("@FK_CsvImport", PK_CsvImport),
                new ProzedurParameter("@FK_User", Midetec.eCLib.User.PK_Person)
            };
            ExecuteProcedurNonQuery(importProcedureName, prozedurParameterList.ToArray(), 300);
        }

        /// <summary>
        /// Sets only the import key on each row and leaves PK untouched.
        /// </summary>
        public override DataTable PrepareDataTableForBulkInsert(DataTable dataTable, Guid FK_CsvImport)
        {
            foreach (DataRow dataRow in dataTable.Rows)
            {
                dataRow["FK_CsvImport"] = FK_CsvImport;
            }

            return dataTable;
        }

        /// <summary>
        /// For every source row, walks its non-empty values in column order and tries the tables in
        /// TreeLevel order for each value. The first time a level's table has a column with the
        /// same name, ignoring case, the whole row is copied there and that level is marked done
        /// for this row. Example: value B matches the level 1 table and value C matches level 2. B
        /// creates a level 1 row with a new key, and C creates a level 2 row whose FK is that key.
        /// </summary>
        private void SplitData(DataTable dataTable, List<Tuple<int, string, DataTable>> dataTables, Guid PK_CsvImport)
        {
            // These keys carry over from one source row to the next. A row with no level 1 value
            // therefore links its level 2 record to the previous row's level 1 record. Until such
            // a record exists they stay Guid.Empty.
            Guid PK_ArtikelNummer = Guid.Empty;
            Guid PK_Artikel = Guid.Empty;

            for (int i = 0; i < dataTable.Rows.Count; i++)
            {
                DataRow dataRow = dataTable.Rows[i];

                int colCount = 0;
                // Liste der bereits erfassten TreeLevel
                List<int> colCaptured = new List<int>();

                foreach (var colValue in dataRow.ItemArray)
                {
                    // Null cells are DBNull, whose ToString is empty, so they are skipped like
                    // blank strings.
                    if (!string.IsNullOrEmpty(colValue.ToString()))
                    {
                        // Das Column der aktuell gelessenen Column
                        string colName = dataRow.Table.Columns[colCount].ColumnName;

                        // Von oben nach unten Prüfen ob es die eintsprechende Column in einer Tabelle gibt
                        // Dresse Prüfung muss von oben nach unten gemacht werden, 
                        // Da der Artikel und Varainten den MARGINE_KEY in der CSV-Datei nicht hinterlegt haben
                        // könnte eine ggl. Artikel/Variantenheart als Marge interpretiert werden.
                        // Deshalb muss die Artikeltabelle als erstes geprüft werden.

                        foreach (var dataTabel in dataTables)
                        {
                            DataTable importDataTable = dataTabel.Item3;
                            int treeLevel = dataTabel.Item1;
                            string tableName = dataTabel.Item2;

                            // Wenn wir für diesen TreeLevel noch kein Datensatz erfasst haben
                            if (!colCaptured.Contains(treeLevel))
                            {
                                // alle Columns der Import-Tabelle durchsuchen un schauen ob diesse Column Importiert werden kann
                                foreach (DataColumn dataColumn in importDataTable.Columns)
                                {
                                    // Case de Column in Import-Tabelle muss nicht übereinstimmen
                                    if (dataColumn.ColumnName.ToLower() == colName.ToLower())
                                    {
                                        //Datensatz fürs Schreiben vorbereiten
                                        DataRow newDataRow = CopyDataRow(dataRow, dataTabel.Item3);

                                        if (dataTabel.Item1 == 1)
                                        {
                                            // PK_CsvImport für ArtikelNummer setzen
                                            PK_ArtikelNummer = PrepareDataRow(newDataRow, PK_CsvImport);
                                        }
                                        else if (dataTabel.Item1 == 2)
                                        {
                                            // PK_CsvImport für Artkel setzen
                                            // Verknüfung zum Art-Nr schaffen
                                            PK_Artikel = PrepareDataRow(newDataRow, PK_CsvImport, PK_ArtikelNummer);
                                        }
                                        else
                                        {
                                            // PK_CsvImport für Margen-Variante oder Margenprozent
                                            // Verknüfung Artikel|Variante schaffen
                                            PrepareDataRow(newDataRow, PK_CsvImport, PK_Artikel);
                                        }

                                        // Tree-Level erfasst
                                        colCaptured.Add(treeLevel);
                                        // von der foreach Schleife für Column ausbrechen
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    colCount++;
                }
            }
        }

        /// <summary>
        /// Creates a row in the target table, copies every source value whose column name exists
        /// there, adds the row and returns it. Source columns missing from the target are ignored.
        /// </summary>
        private DataRow CopyDataRow(DataRow dataRow, DataTable dataTable)
        {
            // Datensatz zum Schreiben erstellen
            DataRow dataRowNew = dataTable.NewRow();

            int colCount = 0;
            foreach (var colValue in dataRow.ItemArray)
            {
                //Ermitteln der Column der aktuell gelessenen Column
                string colName = dataRow.Table.Columns[colCount].ColumnName;

                // Column muss ggf nicht überschrieben sein
                if (dataTable.Columns.Contains(colName))
                {
                    dataRowNew[colName] = colValue;
                }
                colCount++;
            }

            dataTable.Rows.Add(dataRowNew);

            return dataRowNew;
        }

        private Guid PrepareDataRow(DataRow dataRow, Guid FK_CsvImport)
        {
            Guid PK = Guid.NewGuid();
            dataRow["PK"] = PK;
            dataRow["FK_CsvImport"] = FK_CsvImport;
            return PK;
        }

        /// <summary>
        /// The target table must contain an FK column, which AddColumns does not add.
        /// </summary>
        private Guid PrepareDataRow(DataRow dataRow, Guid FK_CsvImport, Guid FK)
        {
            Guid PK = Guid.NewGuid();
            dataRow["PK"] = PK;
            dataRow["FK"] = FK;
            dataRow["FK_CsvImport"] = FK_CsvImport;
            return PK;
        }

        /// <summary>
        /// Saves the CsvImportFilesTreeParts table in a transaction. Update is not virtual, so
        /// ImportData still calls the base version, which saves the CsvImport header.
        /// </summary>
        public void Update()
        {
            IDataAccessObject dao = getDataAccessObject(CsvImportFilesTreeParts_, true);

            try
            {
                BeginnTran();
                dao.Update(DsDaten.Tables[CsvImportFilesTreeParts_]);
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }
    }
}
