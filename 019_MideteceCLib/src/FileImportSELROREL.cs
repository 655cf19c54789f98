/*
 * Reads pipe-separated text files into typed DataTables and saves them with a header row in one
 * transaction. The files and target tables come from the FileImportSuche rows that GetDaten loads,
 * so GetDaten must run first. GetDatenFileDatenImport loads or creates the FileDatenImport header.
 * ReadAllGemBoxFiles fills one table per non-master import, and each table's columns are built
 * from FileImportCols. Update writes the header, bulk-inserts each table and runs its import
 * procedure. Problems found while reading are collected as rows in the Error table rather than
 * thrown.
 */
using System;
using System.Linq;
using System.Web;

using System.Data;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;
using System.IO;

namespace Midetec.eCLib
{
    public class FileImportSELROREL : eCDataLib, IDataLib
    {

        /// <summary>
        /// Static, so every instance of this class shares the same meta DataSet.
        /// </summary>
        private static DataSet _dsMeta;
        /// <summary>
        /// Stays null until GetDatenFileDatenImport runs, and Update expects it to hold at least
        /// one FileDatenImport row.
        /// </summary>
        private DataSet _dsFileDatenImport = null;
        /// <summary>
        /// Rows are only ever appended to this table and never cleared, so errors from several
        /// reads pile up.
        /// </summary>
        private DataTable _error;

        public DataSet DsFileDatenImport
        {
            get { return _dsFileDatenImport; }
            set { _dsFileDatenImport = value; }
        }

        public DataTable Error
        {
            get { return _error; }
            set { _error = value; }
        }

        public FileImportSELROREL()
        {
            // File-level errors leave Line and Column as DBNull, so only per-value errors fill
            // them.
            _error = new DataTable("Error");
            _error.Columns.Add("PK_Error", typeof(Guid));
            _error.Columns.Add("File", typeof(String));
            _error.Columns.Add("Line", typeof(int));
            _error.Columns.Add("Column", typeof(String));
            _error.Columns.Add("Message", typeof(String));

        }


        #region Interface IDataLib

        public override void GetMetaDaten()
        {
            // No meta tables are loaded; the set is only replaced with an empty one.
            DsMeta = new DataSet();

        }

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


        public void GetDaten(string[] param)
        {
            // Later methods select their import definitions from this FileImportSuche table, so
            // this call must come before them.
            DsDaten.Merge(FillDatenTable("FileImportSuche", param));

        }

        public void GetDatenFileDatenImportDB(Guid pk_FileDatenImport)
        {

            // Master rows have no data table of their own and are skipped; each remaining row
            // names the table to load for the given import key.
            foreach (DataRow drImport in DsDaten.Tables["FileImportSuche"].Select("MultiImportMaster=false"))
            {

                string fileTable = (string)drImport["FileDatenTableName"];

                IDataAccessObject oDao = getDataAccessObject(fileTable);
                oDao.UpCommandTimeout = 900;
                oDao.InsCommandTimeout = 900;
                oDao.SelCommandTimeout = 900;

                // The import key is passed as the only parameter, so only the rows of that one
                // import are loaded.
                DataTable dtDaten = oDao.GetDaten(new string[] { pk_FileDatenImport.ToString() });

                addDsTable(dtDaten);

            }



        }

        public void GetDatenFileDatenImport(Guid pK_FileDatenImport)
        {

            if (_dsFileDatenImport == null)
                _dsFileDatenImport = new DataSet();

            // Clearing first keeps rows of a previously loaded import from staying next to the new
            // one.
            _dsFileDatenImport.Clear();
            _dsFileDatenImport.Merge(FillDatenTable("FileDatenImport", new string[] { pK_FileDatenImport.ToString() }));

            // No stored header means a new import, so a row is built here and stays in the Added
            // state.
            if (_dsFileDatenImport.Tables["FileDatenImport"].Rows.Count == 0)
            {
                DataRow drFirst = _dsFileDatenImport.Tables["FileDatenImport"].NewRow();

                drFirst[0] = pK_FileDatenImport;

                DataRow[] drsmasterImports = DsDaten.Tables["FileImportSuche"].Select("MultiImportMaster=true");

                // Links the header to the key of the first master import, if there is one;
                // otherwise FK_FileImport stays unset.
                if (drsmasterImports.Length > 0)
                    drFirst["FK_FileImport"] = drsmasterImports[0][0];

                drFirst["Importiert"] = true;
                drFirst["ImportiertAm"] = DateTime.Now;
                drFirst["Bezeichnung"] = "Import User: " + Midetec.eCLib.User.FullName + " TimeStamp: " + DateTime.Now;

                _dsFileDatenImport.Tables["FileDatenImport"].Rows.Add(drFirst);

            }


        }

        public void Update()
        {
            try
            {
                bool added = true;

                // The header save, every bulk insert and every procedure share one transaction, so
                // any failure rolls all of them back.
                BeginnTran();

                added = _dsFileDatenImport.Tables["FileDatenImport"].Rows[0].RowState == DataRowState.Added;

                IDataAccessObject oDao = getDataAccessObject("FileDatenImport",true);
                oDao.UpCommandTimeout = 900;
                oDao.InsCommandTimeout = 900;
                oDao.SelCommandTimeout = 900;
                oDao.Update(_dsFileDatenImport.Tables["FileDatenImport"]);

                // Tables are inserted and their procedures run in ascending Name order. Each table
                // must already be in DsDaten; Tables[...] yields null if no table of that name was
                // loaded.
                foreach (DataRow drImport in DsDaten.Tables["FileImportSuche"].Select("MultiImportMaster=false", "Name ASC"))
                {
                    string tableName = drImport["FileDatenTableName"].ToString();

                    DataTable dtImport = DsDaten.Tables[tableName];
                    oDao.BulkInsertTable(dtImport, tableName, Guid.Empty, null, false);


                    // Each import procedure receives the header key and the current user's
                    // PK_Person, with a timeout value of 900.
                    ExecuteProcedurNonQuery(drImport["ImportProcedure"].ToString()
                                         , new ProzedurParameter[] {
                                             new ProzedurParameter("@FK_FileDatenImport",
                                                                   _dsFileDatenImport.Tables["FileDatenImport"].Rows[0][0])
                                           , new ProzedurParameter("@FK_User",
                                                                   eCLib.User.PK_Person) }
                                         , 900);


                }


                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();

                throw ex;
            }

        }
        #endregion

        #region GemBox Import

        public void ReadAllGemBoxFiles(Guid fk_FileDatenImport)
        {
            // Each non-master import reads its own file. A table whose read fails keeps its
            // cleared state, and the reason goes to Error.
            foreach (DataRow drImport in DsDaten.Tables["FileImportSuche"].Select("MultiImportMaster=false"))
            {
                // wenn in Tabelle bereits Daten vorhanden, z.B. aus Dialog, werden sie gewischt!
                if (DsDaten.Tables.Contains((string)drImport["FileDatenTableName"]))
                DsDaten.Tables[(string)drImport["FileDatenTableName"]].Clear();

                // A null result means the file was missing or could not be read.
                DataTable dtRead = DTReadGemBoxFileTXT(drImport, fk_FileDatenImport);
                if (dtRead != null)
                    DsDaten.Merge(dtRead);
            }


        }

        /// <summary>
        /// Daten aus File lesen
        /// </summary>
        /// <param name="rowImport">Importparameter aus der Tabelle FileImportSuche </param>
        public DataTable DTReadGemBoxFileTXT(DataRow rowImport, Guid fk_FileDatenImport)
        {
            // The path comes straight from the Pfad column.
            string FileName = Convert.ToString(rowImport["Pfad"]);

            FileInfo file = new FileInfo(FileName);

            if (file.Exists)
            {
                // The culture is set before the table is built. As a result, strings assigned to
                // decimal and DateTime columns are converted with en-US formats, so "1.5" reads as
                // one and a half.
                System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("EN-US");
                try
                {
                    // Column 0 of the import row is the key used to look up its column
                    // definitions.
                    DataTable dtImport = buildDTImport((Guid)rowImport[0], (string)rowImport["FileDatenTableName"], fk_FileDatenImport);

                    using (StreamReader sr = new StreamReader(file.FullName))
                    {
                        String line;
                        int linenbr = 1;
                        while ((line = sr.ReadLine()) != null)
                        {

                            if (line != string.Empty && !line.StartsWith("//"))
                            {

                                DataRow rowNew = dtImport.NewRow();

                                // "A||3" yields three values, and the middle one is an empty
                                // string.
                                string[] linearr = line.Split(Convert.ToChar("|"));

                                rowNew[0] = Guid.NewGuid();
                                for (int i = 0; i < linearr.Length; i++)
                                {
                                    try
                                    {

                                        // A valid line has exactly one value per configured column
                                        // besides the six fixed ones. Because this check sits
                                        // inside the loop, a mismatching line logs one error per
                                        // value. With 4 configured columns (10 in all) and a
                                        // 5-value line, the fifth value also targets index 10,
                                        // which does not exist. That throws, so the catch below
                                        // logs another error.
                                        if(dtImport.Columns.Count != linearr.Length + 6)
                                        {
                                            DataRow rowErr = _error.NewRow();
                                            
                                            rowErr["PK_Error"] = Guid.NewGuid();
                                            rowErr["File"] = rowImport["SheetName"];
                                            rowErr["Line"] = linenbr;
                                            rowErr["Message"] = "Schema  not valid";
                                            
                                            rowNew["ErrorText"] = "Schema not valid";
                                            rowNew["Error"] = true;

                                            _error.Rows.Add(rowErr);
                                            
                                        }

                                        // An empty value goes into a nullable non-string column as
                                        // DBNull. Any other value is assigned as text and
                                        // converted by the column's type, and a failed conversion
                                        // lands in the catch.
                                        if (string.IsNullOrEmpty(linearr[i]) && dtImport.Columns[i + 6].DataType != typeof(string) && dtImport.Columns[i + 6].AllowDBNull)
                                            //DBNull
                                            rowNew[i + 6] = System.DBNull.Value;
                                        else
                                            rowNew[i + 6] = linearr[i];
                                    }
                                    catch (Exception exi)
                                    {
                                        DataRow rowErr = _error.NewRow();
                                        rowErr["PK_Error"] = Guid.NewGuid();
                                        rowErr["File"] = rowImport["SheetName"];
                                        rowErr["Line"] = linenbr;
                                        rowErr["Column"] = dtImport.Columns[i].ColumnName;
                                        rowErr["Message"] = exi.ToString();

                                        _error.Rows.Add(rowErr);

                                        rowNew["ErrorText"] = "Table: " + Convert.ToString(rowImport["SheetName"]) + "  Line: " + linenbr.ToString() + " Column: " + dtImport.Columns[i].ColumnName + "    Error: " + exi.ToString();
                                        rowNew["Error"] = true;
                                    }
                                }

                                rowNew["Line"] = linenbr;

                                // Rows that failed are still added, marked with Error = true and
                                // an ErrorText.
                                dtImport.Rows.Add(rowNew);

                                linenbr++;
                            }
                        }
                        // The rows are accepted here, so the returned table holds them all as
                        // Unchanged rather than Added.
                        dtImport.AcceptChanges();

                        return dtImport;

                    }
                }
                catch (Exception ex)
                {
                    // Failures outside the per-value handling, such as loading the column
                    // definitions or reading the file, add one error without Line or Column. The
                    // method then returns null.
                    DataRow rowErr = _error.NewRow();
                    rowErr["PK_Error"] = Guid.NewGuid();
                    rowErr["File"] = rowImport["SheetName"];
                    rowErr["Message"] = ex.ToString();

                    _error.Rows.Add(rowErr);

                }
                System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo(Midetec.eCLib.User.SpracheUI);
            }
            else
            {
                // A missing file adds an error that names its full path, and the method returns
                // null.
                DataRow rowErr = _error.NewRow();
                rowErr["PK_Error"] = Guid.NewGuid();
                rowErr["File"] = rowImport["SheetName"];
                rowErr["Message"] = ("File: " + file.FullName + " not exists");

                _error.Rows.Add(rowErr);
            }


            return null as DataTable;

        }



        /// <summary>
        /// Anlegen einer leeren Import Tabelle
        /// </summary>
        /// <returns></returns>
        private DataTable buildDTImport(Guid pk_FileImport, string name, Guid fk_FileDatenImport)
        {
            // The table is named after FileDatenTableName, so the Merge in ReadAllGemBoxFiles
            // lands in the DsDaten table of that name. The six fixed columns come first, which is
            // why the reader writes file values from index 6 on.
            DataTable dtImport = new DataTable(name);

            DataTable dtCols = FillDatenTable("FileImportCols", new string[] { pk_FileImport.ToString() });

            dtImport.Columns.Add("PK_FileDatenImportDaten", typeof(Guid));
            dtImport.Columns.Add("FK_FileDatenImport", typeof(Guid));
            dtImport.Columns.Add("Importiert", typeof(bool));
            dtImport.Columns.Add("Line", typeof(int));
            dtImport.Columns.Add("Error", typeof(bool));
            dtImport.Columns.Add("ErrorText", typeof(string));

            // The defaults give every new row the header key and false flags unless the reader
            // sets them.
            dtImport.Columns["FK_FileDatenImport"].AllowDBNull = false;
            dtImport.Columns["FK_FileDatenImport"].DefaultValue = fk_FileDatenImport;
            dtImport.Columns["Importiert"].AllowDBNull = false;
            dtImport.Columns["Importiert"].DefaultValue = false;
            dtImport.Columns["Error"].AllowDBNull = false;
            dtImport.Columns["Error"].DefaultValue = false;

            // Configured columns are added in Reihung order, which must match the value order in
            // each file line. Only the five SqlTypes listed get a column, so any other type leaves
            // the table one column short and the reader's count check flags every line.
            foreach (DataRow rowCol in dtCols.Select("", "Reihung"))
            {
                switch (Convert.ToString(rowCol["SqlType"]).ToLower())
                {
                    case "nvarchar":
                        dtImport.Columns.Add(new System.Data.DataColumn(rowCol["ColumnName"].ToString(), typeof(string)));
                        break;
                    case "datetime":
                        dtImport.Columns.Add(new DataColumn(rowCol["ColumnName"].ToString(), typeof(DateTime)));
                        break;

                    case "bit":
                        dtImport.Columns.Add(new System.Data.DataColumn(rowCol["ColumnName"].ToString(), typeof(bool)));
                        break;

                    case "decimal":
                        dtImport.Columns.Add(new System.Data.DataColumn(rowCol["ColumnName"].ToString(), typeof(decimal)));
                        break;

                    case "int":
                        dtImport.Columns.Add(new System.Data.DataColumn(rowCol["ColumnName"].ToString(), typeof(int)));
                        break;
                }

            }

            return dtImport;
        }





        #endregion


    }
}
