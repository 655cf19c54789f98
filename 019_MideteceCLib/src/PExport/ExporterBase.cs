/*
 * Runs a configured data export from start to finish. It registers the selected persons as rows of
 * an ExportJob table, reads one DataTable per configured export table through either a generated
 * SELECT or a stored procedure, optionally pivots the result and saves linked documents beside the
 * target file, then hands everything to a CSV, XML or Excel writer chosen by ExportTypeID.
 * ExportThreadProc drives the stages in a fixed order: initExport, FillExportJob, CheckFile,
 * GetExportData, writer creation, job cleanup, flattening, ExportStart. It may run on a background
 * thread. The stages share the Abort flag, PK_ExportJob and the MaxSteps/ActStep counters, and
 * each stage is skipped once Abort is set. When several tables are read for person jobs, they are
 * merged into one flat table keyed by person before writing.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.Data;
using ValnoVio.DocumentManager;
using ValnoVio.DocumentManagerBase;
using System.IO;
using System.Diagnostics;
using System.Windows.Forms;
using Midetec.eCLib.PExport;
using System.Text;
using System.Threading;

namespace Midetec.eCLib.PExport
{
    /// <summary>
    /// Subclasses can override showStatusWindow, closeStatusWindow, SetMaxStep,
    /// getExportPossibility and the Step overloads to show progress; the base window methods do
    /// nothing.
    /// </summary>
    public class ExporterBase
    {

        /// <summary>
        /// Set only when StartExport runs with MultiThreading true; the thread runs
        /// ExportThreadProc.
        /// </summary>
        protected Thread ExportThread = null;

        protected delegate int EventHandlerNoParameter();
        protected delegate int EventHandlerStringParameter(string ToDo);
        protected delegate void EventHandlerIntParameter(int maxSteps);
        public delegate void EventHandlerExportStep(int exportCount, int actStep, string toDo);
        public delegate void EventHandlerExportError(Exception error, bool Aborted);
        public delegate void EventHandlerNoParameterNoReturn();
        /// <summary>
        /// Raised once for every Step call, on whichever thread runs the export.
        /// </summary>
        public event EventHandlerExportStep ExportStep;
        /// <summary>
        /// Raised by raiseExportStoped, which objExport_ExportComplete calls after its final step.
        /// </summary>
        public event EventHandler ExportStoped;
        public event EventHandlerExportError ExportError;
        /// <summary>
        /// Raised right after the writer has been created and given its data and properties, before
        /// TableOptions and FlatExportTable are filled.
        /// </summary>
        public event EventHandler OutputObjectCreated;
        /// <summary>
        /// Handlers receive the generated SELECT text and may replace it through
        /// QueryCreatedEventArgs.Sql; stored-procedure exports do not raise it.
        /// </summary>
        public event QueryCreatedEventHandler QueryCreated;

        /// <summary>
        /// Column name of the newid() row key that GetSQLSelect puts first in every generated
        /// query.
        /// </summary>
        public const string PK_Eindeutig = "PK_Eindeutig";
        /// <summary>
        /// Column name under which generated queries return ExportJob.FK_Person; the flattening
        /// step matches table rows to persons by it.
        /// </summary>
        public const string PK_PersonJob = "PK_PersonJob";

        /// <summary>
        /// Set by raiseExportError, so a caller of a threaded export can read the failure once
        /// ExportError has fired.
        /// </summary>
        private Exception lastError = null;
        /// <summary>
        /// Enthält den Fehler, der evtl. bei einem nebenläufig ausgeführten Export aufgetreten ist
        /// </summary>
        public Exception LastError
        {
            get { return lastError; }
        }

        private ExportPropertiesBase properties = null;
        public ExportPropertiesBase Properties { get { return properties; } } 

        /// <summary>
        /// Identifies this run's rows in the ExportJob table; initExport draws a new value, and
        /// Guid.Empty marks a failed or skipped job registration.
        /// </summary>
        protected Guid PK_ExportJob = Guid.Empty;

        /// <summary>
        /// Shared stop flag. Failing stages, _Abort and writer errors set it, and it is checked
        /// before each stage and inside the query loops. Only the StartExport overload with a
        /// parameter resets it.
        /// </summary>
        protected bool Abort = false;
        /// <summary>
        /// Progress total passed with every ExportStep; initExport sets it and ExportThreadProc
        /// recalculates it once the data are read.
        /// </summary>
        protected int MaxSteps = 0;
        /// <summary>
        /// Incremented by every Step call; step events from the writer overwrite it with the
        /// writer's own count.
        /// </summary>
        protected int ActStep = 0;
        /// <summary>
        /// Base share of the progress total; initExport sets it to 200.
        /// </summary>
        protected int MaxStepsVorgabe = 0;
        
        /// <summary>
        /// Writer created from ExportTypeID inside ExportThreadProc; it stays null until that stage
        /// is reached.
        /// </summary>
        private IExportBase objExport = null;

        /// <summary>
        /// Gesamtpfad des Exports
        /// </summary>
        public string FullFileName
        {
            get { return properties.FullFileName; }
            set { properties.FullFileName = value; }
        }

        /// <summary>
        /// FileInfo des Exports
        /// </summary>
        public FileInfo File
        {
            get { return properties.File; }
        }

        /// <summary>
        /// Standard Dateiendung des Exports
        /// </summary>
        public string DefaultEnding
        {
            // Falls back to ".xls" until a writer exists, which happens only once ExportThreadProc
            // has reached the writer stage.
            get { return objExport == null ? ".xls" : objExport.DateiDefaultExt; }
        }

        /// <summary>
        /// Read by the parameterless StartExport; true runs ExportThreadProc on a background
        /// thread.
        /// </summary>
        public bool MultiThreading = false;

        /// <summary>
        /// When false, CheckFile keeps an existing target and switches to a new dated name instead
        /// of deleting it.
        /// </summary>
        public bool DeleteExistingFile = true;

        /// <summary>
        /// Gibt die Export-KlassenInstanz mit den Export-Daten zurück
        /// </summary>
        /// <returns></returns>
        public IExportBase GetOutputObject()
        {
            // Null until ExportThreadProc has created the writer; OutputObjectCreated signals that
            // moment.
            return objExport;
        }

        public ExporterBase(ExportPropertiesBase props)
        {
            properties = props;
        }

        /// <summary>
        /// In the threaded case this returns before ExportThreadProc has done its work, so the
        /// result only reflects Abort as it was at the start. Failures then arrive through
        /// ExportError and LastError. Abort is not reset here.
        /// </summary>
        public bool StartExport()
        {
            showStatusWindow();
            if (MultiThreading)
            {
                ExportThread = new Thread(ExportThreadProc);
                // A background thread does not keep the process alive when the application exits.
                ExportThread.IsBackground = true;
                // Copying the caller's culture keeps date and number formatting, such as
                // GetDateForFileName and value-to-string conversions, the same as on the calling
                // thread.
                ExportThread.CurrentCulture = Thread.CurrentThread.CurrentCulture;
                ExportThread.Start();
            }
            else
            {
                // Synchronous path: the whole export, including the status-window calls, runs on
                // the caller's thread.
                ExportThreadProc();
            }
            return !Abort;
        }

        public bool StartExport(bool asynchronous)
        {
            // Clears a stop flag left over from an earlier run before starting.
            Abort = false;
            MultiThreading = asynchronous;
            return StartExport();
        }

        /// <summary>
        /// Returns the row's BezeichnungLoc when the row exists and that text is non-empty,
        /// otherwise defaultName; for example, a null row for table "Adresse" gives the tab name
        /// "Adresse".
        /// </summary>
        private string GetTabName(DataRow exportTabRow, string defaultName)
        {
            if (exportTabRow != null)
            {
                string tabName = exportTabRow["BezeichnungLoc"].ToString();
                if (!string.IsNullOrEmpty(tabName))
                    return tabName;
            }
            return defaultName;
        }

        /// <summary>
        /// Each stage checks Abort, so a failure in one stage skips the rest. The outer catch turns
        /// any exception into Abort plus an ExportError report, made after the status window is
        /// closed. An abort that carries no exception raises no error event.
        /// </summary>
        protected void ExportThreadProc()
        {

            DataSet dsExport = null;
            DataTable dtExportJob = null;
            Exception returnException = null;

            // Creates the data access object, a fresh PK_ExportJob and the first progress total;
            // this runs outside the try, so its failures are not turned into an ExportError.
            ExportWork objExportWork = initExport();

            SetMaxStep(MaxSteps);

            try
            {
                //If Job to StandAlone, no ExportJobs there
                if (!Abort && !properties.StandAlone)
                {
                    // Registers one ExportJob row per selected person; generated queries then read
                    // from ExportJob filtered by JobID = PK_ExportJob, which limits the data to
                    // these persons.
                    Step("String Erstellen ExportJob");
                    //ExportJob
                    dtExportJob = FillExportJob(objExportWork);
                    //FillExportJob setzt Abandon wenn was schief läuft
                    if (PK_ExportJob == Guid.Empty)
                        Abort = true;
                }

                Step("Check File");
                // CheckFile may change FullFileName when the target exists and cannot be deleted.
                if (!Abort)
                    CheckFile();

                Step("Daten einlesen");
                if (!Abort)
                {
                    try
                    {	
                        // Returns one table per configured export table; a null result means a
                        // stop was seen while reading.
                        dsExport = GetExportData(objExportWork);
                        // A null result and a set without tables both end the export with an
                        // error.
                        if (dsExport == null || dsExport.Tables.Count == 0)
                        {
                            Abort = true;
                            returnException = new Exception("no export data defined");
                        }
                    }
                    catch (Exception optEx)
                    {
                        Abort = true;
                        returnException = optEx;
                    }			
                }

                //Export-Objekt anlegen
                Step("Export-Objekt anlegen");
                if (!Abort)
                {
                    // ExportTypeID selects the writer through GetExportPossibility, and the
                    // writer's step and error events are wired before its data are set.
                    objExport = getExportPossibility(properties.ExportTypeID);
                    objExport.ExportData = dsExport;
                    objExport.Properties = properties;
                    if (OutputObjectCreated != null)
                        OutputObjectCreated(this, EventArgs.Empty);
                }


                //If Job to StandAlone, no ExportJobs there
                if (PK_ExportJob != Guid.Empty && !properties.StandAlone)
                {
                    Step("Bereinigen PrintJob");
                    // The job rows were needed only as the filter of the queries that have already
                    // run, so they are removed here. This also runs after an abort, as long as a
                    // job id is still set.
                    objExportWork.ClearExportJob(PK_ExportJob);
                    // Lets pending window messages be processed, which matters when the export
                    // runs on the UI thread.
                    Application.DoEvents();
                }

                //wenn nur eine Tabelle per Definition: 
                // A standalone export has no export jobs to join its tables by, so its first table
                // is the flat table, as with one table.
                if (!Abort)
                {
                    if (dsExport.Tables.Count == 1 || properties.StandAlone)
                    {
                        Step("Steps berechnen");
                        if (!Abort)
                        {
                            // Example: 40 selected persons give 40 + 25 = 65 steps; a standalone
                            // run has no job table and uses the first table's row count instead.
                            if (dtExportJob != null)
                                MaxSteps = dtExportJob.Rows.Count + 25;
                            else
                                MaxSteps = dsExport.Tables[0].Rows.Count;
                            SetMaxStep(MaxSteps);

                            //von allen tabellen rausfinden ob die Optionen haben	
                            foreach (DataTable dt1 in dsExport.Tables)
                            {
                                // Options come from the ExportExportTabellen row whose
                                // BezeichnungLoc equals the table name, with quotes doubled so the
                                // name is a valid filter literal. Without a match,
                                // ExportSeparateTab is false and the tab name is the table's own
                                // name.
                                DataRow[] row = objExportWork.DsDaten.Tables["ExportExportTabellen"].Select(string.Format("BezeichnungLoc = '{0}'", dt1.TableName.Replace("'", "''")));
                                if (row.Length > 0)
                                    objExport.TableOptions.Add(dt1.TableName, new TableOptions { ExportSeparateTab = (bool)row[0]["ExportSeparateTab"], TabName = GetTabName(row[0], dt1.TableName) });
                                else
                                    objExport.TableOptions.Add(dt1.TableName, new TableOptions { ExportSeparateTab = false, TabName = GetTabName(null, dt1.TableName) });
                            }

                            // Only the first table becomes the flat table; any others reach the
                            // writer only through ExportData and their TableOptions.
                            objExport.FlatExportTable = dsExport.Tables[0];
                        }
                    }
                    else
                    {
                        //einzelne Tabellen und JobEntryDaten verknüpfen
                        Step("Steps berechnen");
                        if (!Abort)
                        {
                            // ( Anzahl an Exportierten Jobs + Anzahl an Tabellen) + ( Abarbeitung im Prozess  + Abarbeitung im Client)
                            if (properties.ExportTypeID == 1 /*CSV*/)
                                MaxSteps = dtExportJob.Rows.Count + dsExport.Tables.Count + 50;
                            else if (properties.ExportTypeID == 2 /*Xml*/)
                                MaxSteps = dtExportJob.Rows.Count + dsExport.Tables.Count + 50;
                            else if (properties.ExportTypeID == 3 /*Excel*/)
                                MaxSteps = dsExport.Tables.Count + 250;
                            //Prozess Export Abarbeitung auf 250 erhoeht
                            else if (properties.ExportTypeID == 4 /*ExcelX*/)
                                MaxSteps = dsExport.Tables.Count + 250;
                            // An ExportTypeID outside 1 to 4 leaves MaxSteps unchanged. Example: a
                            // CSV export for 40 persons and 3 tables gives 40 + 3 + 50 = 93; an
                            // Excel export of the same gives 3 + 250 = 253.
                            SetMaxStep(MaxSteps);
                        }

                        //soll die PK_eindeutig raus ?
                        for (int i = dtExportJob.Columns.Count - 1; i >= 0; i--)
                        {
                            // Removes every column except FK_Person, walking backwards so that
                            // removals do not shift columns not yet checked; one person id per row
                            // remains.
                            if (dtExportJob.Columns[i].ColumnName != "FK_Person")
                                dtExportJob.Columns.Remove(dtExportJob.Columns[i]);
                        }
                        DataTable dtTemp = dtExportJob.Copy();
                        // The person id becomes IDExportJob, the first column of the merged table
                        // and the key that each table's PK_PersonJob is matched against.
                        dtTemp.Columns[0].ColumnName = "IDExportJob";

                        Step("Calculate");
                        //von allen tabellen rausfinden ob die Optionen haben	
                        foreach (DataTable dt1 in dsExport.Tables)
                        {
                            DataRow[] row = objExportWork.DsDaten.Tables["ExportExportTabellen"].Select(string.Format("BezeichnungLoc = '{0}'", dt1.TableName.Replace("'", "''")));
                            if (row.Length > 0)
                                objExport.TableOptions.Add(dt1.TableName, new TableOptions { ExportSeparateTab = (bool)row[0]["ExportSeparateTab"], TabName = GetTabName(row[0], dt1.TableName) });
                            else
                                objExport.TableOptions.Add(dt1.TableName, new TableOptions { ExportSeparateTab = false, TabName = GetTabName(null, dt1.TableName) });
                        }
                        foreach (DataTable dt1 in dsExport.Tables)
                        {
                            // Tables that a tab-capable writer puts on a sheet of their own stay
                            // out of the merged table.
                            if (objExport.SupportsTabs && objExport.TableOptions[dt1.TableName].ExportSeparateTab)
                                continue;
                            Step();
                            foreach (DataColumn dcCol in dt1.Columns)
                            {
                                // Each table's columns are appended in table order. A name already
                                // taken, such as PK_Eindeutig or PK_PersonJob from the second
                                // table on, is added as Table__Column, e.g. Kontakt__PK_Eindeutig.
                                if (!(dtTemp.Columns.Contains(dcCol.ColumnName)))
                                {
                                    dtTemp.Columns.Add(dcCol.ColumnName, dcCol.DataType);
                                }
                                else
                                {	//sonst wird die Spalte inner Tabelle umbenannt
                                    dtTemp.Columns.Add(dt1.TableName + "__" + dcCol.ColumnName, dcCol.DataType);
                                }
                            }
                        }

                        // newRowData is rebuilt for every row below; prevRowDataEmptyStart stays
                        // all null and serves as the blank template.
                        object[] newRowData = new object[dtTemp.Columns.Count];
                        object[] prevRowDataEmptyStart = new object[dtTemp.Columns.Count];
                        // Number of leading columns already filled. It starts at 1 for IDExportJob
                        // and grows by each merged table's column count, and it is also the offset
                        // where the next table's values are copied.
                        int CopyJobValues = 1;
                        DataTable tmp = dtTemp.Clone();
                        Guid idLastJob = Guid.Empty;

                        // True repeats the earlier columns on every row a person's table produces;
                        // false repeats them only on the first such row.
                        bool newJobOnEachEntry = true;
                        object opt = objExport.GetOptions();
                        // Only options of exactly the ExportExcelOptions type are read, taking
                        // ColumnPadding; all other writers keep the default true.
                        if(opt != null && opt.GetType() == typeof(ExportExcelBase.ExportExcelOptions))
                            newJobOnEachEntry = ((ExportExcelBase.ExportExcelOptions)opt).ColumnPadding;

                        foreach (DataTable dt1 in dsExport.Tables)
                        {
                            if (objExport.SupportsTabs && objExport.TableOptions[dt1.TableName].ExportSeparateTab)
                                continue;
                            int ColumnCount = dt1.Columns.Count;
                            // Each table starts from an empty clone, so after the pass its rows
                            // replace the previous merged rows.
                            tmp = dtTemp.Clone();

                            // Every merged row is multiplied by this table's rows for its person.
                            // With 2 rows in table A and then 3 rows in table B for one person,
                            // that person ends with 2 × 3 = 6 rows.
                            foreach (DataRow dr in dtTemp.Rows)
                            {
                                newRowData = new object[dtTemp.Columns.Count];
                                if (newJobOnEachEntry)
                                    Array.Copy(dr.ItemArray, newRowData, CopyJobValues);

                                //Hole alle Datensätze zur Privat-Person-ID
                                if (dt1.Select(PK_PersonJob + "='" + Convert.ToString(dr["IDExportJob"]) + "'").Length > 0)
                                {
                                    // The filter compares PK_PersonJob with the merged row's
                                    // IDExportJob as text; the same Select is run once to test for
                                    // matches and again to loop over them.
                                    foreach (DataRow dr1 in dt1.Select(PK_PersonJob + "='" + Convert.ToString(dr["IDExportJob"]) + "'"))
                                    {
                                        if (!newJobOnEachEntry)
                                        {
                                            // All rows matched here share one PK_PersonJob, so the
                                            // first copies the full prefix and later ones start
                                            // blank and copy only the first three values. In the
                                            // first pass those three are IDExportJob and two
                                            // still-empty cells. From the second pass on, they are
                                            // IDExportJob followed by the first table's
                                            // PK_Eindeutig and PK_PersonJob.
                                            if ((Guid)dr1[PK_PersonJob] != idLastJob)
                                            {
                                                idLastJob = (Guid)dr1[PK_PersonJob];
                                                Array.Copy(dr.ItemArray, newRowData, CopyJobValues);
                                            }
                                            else
                                            {
                                                Array.Copy(prevRowDataEmptyStart, newRowData, newRowData.Length);
                                                Array.Copy(dr.ItemArray, 0, newRowData, 0, 3);
                                            }
                                        }
                                        // The table's own values go right after the filled prefix,
                                        // starting at offset CopyJobValues.
                                        Array.Copy(dr1.ItemArray, 0, newRowData, CopyJobValues, dt1.Columns.Count);
                                        //neue DataRow mit den beiden kopieren	
                                        tmp.LoadDataRow(newRowData, true);
                                    }
                                }
                                else//ohne Privatpersonenbeteiligte
                                {
                                    if (!newJobOnEachEntry)
                                        Array.Copy(dr.ItemArray, newRowData, CopyJobValues);
                                    // A person with no rows in this table keeps one row, with this
                                    // table's columns left null.
                                    tmp.LoadDataRow(newRowData, true);
                                }
                                // Reset for every merged row, so the next row's first match copies
                                // the full prefix again.
                                idLastJob = Guid.Empty;
                            }
                            Step();
                            // From here on, the enlarged set is the input for the next table.
                            dtTemp = tmp.Copy();
                            Step();
                            //append Tabelle zu Datensätzen
                            objExport.FlatExportTable = dtTemp;
                            Step();
                            // Example: with only IDExportJob filled, a table of 5 columns moves
                            // the offset from 1 to 6.
                            CopyJobValues += ColumnCount;
                            Step();
                        }
                        //Datensätze ohne personen löschen
                        if (dtTemp.Columns.Contains(PK_PersonJob))//falls keine einzelwerte da sind
                        {
                            // Deletes rows whose first-table PK_PersonJob and all renamed Table__
                            // columns are null; the column names are bracketed so that names with
                            // spaces or symbols still parse in the filter.
                            string criteria = PK_PersonJob + " is null ";
                            foreach (DataTable dt in dsExport.Tables)
                            {
                                for (int i = dtTemp.Columns.Count - 1; i >= 0; i--)
                                    if (dtTemp.Columns[i].ColumnName.StartsWith(dt.TableName + "__"))
                                        criteria += " and [" + dtTemp.Columns[i].ColumnName + "] is null";
                            }
                            object[] ecert4190objs = dtTemp.Select(criteria);
                            foreach (DataRow dr in ecert4190objs)
                                dr.Delete();
                            // AcceptChanges finalises the deletions so that the rows leave the
                            // table.
                            dtTemp.AcceptChanges();
                        }

                        Step();
                        //Ausgebleibsel löschen
                        foreach (DataTable dt in dsExport.Tables)
                        {
                            // Drops every renamed Table__ column, so the duplicate key columns of
                            // later tables do not reach the output; the first table's PK_Eindeutig
                            // and PK_PersonJob remain.
                            for (int i = dtTemp.Columns.Count - 1; i >= 0; i--)
                            {
                                if (dtTemp.Columns[i].ColumnName.StartsWith(dt.TableName + "__"))
                                    dtTemp.Columns.Remove(dtTemp.Columns[i]);
                            }
                        }
                        Step();
                    }
                }


                //ABARBEITEN
                if (!Abort)
                {
                    Step("Export");
                    // Hands over to the writer; its progress and errors come back through
                    // objExport_ExportStep and objExport_ExportError.
                    objExport.ExportStart();
                }
            }
            catch (Exception optEx)
            {
                Abort = true;
                returnException = optEx;
            }

            // Only an exception with Abort set is reported, and the status window is closed before
            // the report.
            if (returnException != null && Abort)
            {
                closeStatusWindow();
                raiseExportError(returnException, true);
            }

            dsExport = null;
            returnException = null;
        }

        /// <summary>
        /// Overrides can pass the new total to a progress display; the base version only stores it.
        /// </summary>
        protected virtual void SetMaxStep(int maxSteps)
        {
            MaxSteps = maxSteps;
        }

        /// <summary>
        /// Wraps the static factory and routes the writer's step and error events into this class's
        /// own progress and error handling.
        /// </summary>
        protected virtual IExportBase getExportPossibility(int exportID)
        {
            IExportBase temp = GetExportPossibility(exportID);
            temp.ExportStep += new EventHandlerExportStep(objExport_ExportStep);
            temp.ExportError += new EventHandlerExportError(objExport_ExportError);
            return temp;
        }

        protected virtual void showStatusWindow()
        {
        }

        protected virtual void closeStatusWindow()
        {
        }

        /// <summary>
        /// Builds the data set in ExportExportTabellen row order. For each row it reads the
        /// export's flags, picks its columns from ExportExportSpalten ordered by Reihung, and runs
        /// a procedure or a generated SELECT. It then sets column captions, optionally pivots the
        /// table, and saves document columns as files. An Abort seen between steps returns null,
        /// which ExportThreadProc treats as an error.
        /// </summary>
        private DataSet GetExportData(ExportWork objExportWork)
        {
            DataTable dtET = objExportWork.DsDaten.Tables["ExportExportTabellen"];
            DataTable dtES = objExportWork.DsDaten.Tables["ExportExportSpalten"];
            DataRow[] SpaltenZuTabelle;
            DataSet ds = new DataSet("ExportData");
            Guid fk_Export;
            // Reused for each table: it is cleared at the start of every pass and filled by
            // GetSQLSelect with the value-list joins.
            ArrayList WerteListenJoins = new ArrayList();
            bool StandAlone, NoPrintJobPkPerson, pivot, selectDistinctively;
            string queryType;


            //foreach Tabelle wird ein SQLSelect gebildet
            foreach (DataRow dr in dtET.Rows)
            {
                if (Abort)
                    return null;

                Step();

                WerteListenJoins.Clear();
                StandAlone = (bool)dr["StandAlone"];
                NoPrintJobPkPerson = (bool)dr["NoPrintJobPkperson"];
                pivot = (bool)dr["Pivot"];
                queryType = dr["xType"].ToString().Trim();
                selectDistinctively = (bool)dr["selectDistinctively"];
                fk_Export = (Guid)dr["PK_Export"];

                //Alle Spalten die zu Export gehören finden
                SpaltenZuTabelle = dtES.Select(string.Format("FK_Export = '{0}'", fk_Export), "Reihung");
                //und den SelectStatement bilden
                DataTable dt;
                // xType "P" means a stored procedure named by the row's Name; every other value
                // builds a SELECT.
                if (queryType == "P")
                {
                    dt = GetSQLProc(objExportWork, SpaltenZuTabelle, fk_Export, GetAllParameter(objExportWork, fk_Export), dr);
                }
                else
                {
                    dt = GetSQLSelect(objExportWork, SpaltenZuTabelle, fk_Export, GetAllParameter(objExportWork, fk_Export), WerteListenJoins, StandAlone, selectDistinctively, dr, NoPrintJobPkPerson);
                }
                if (Abort)
                    return null;

                if (SpaltenZuTabelle != null && SpaltenZuTabelle.Length > 0)
                {
                    foreach (DataRow drES in SpaltenZuTabelle)
                    {
                        // A configured column is looked up under its Alias when set, otherwise
                        // under its Name, and gets BezeichnungLoc as its caption; configured
                        // columns missing from the result are skipped.
                        string CaptionName = objExportWork.IsNull(drES["Alias"]) ? drES["Name"].ToString() : drES["Alias"].ToString();
                        if (dt.Columns.Contains(CaptionName))
                        {
                            dt.Columns[CaptionName].Caption = drES["BezeichnungLoc"].ToString();
                        }
                        Step();
                    }
                }

                if (pivot)
                {
                    // Pivot rows are sorted by PivotID and PivotArt and read in pairs. The first
                    // row of a pair names the value column, the second the BezeichnungCol, whose
                    // ordinal is recorded. Example: four pivot rows give two PivotColumns entries.
                    DataRow[] pivotRows = dtES.Select(string.Format("FK_Export = '{0}' and Pivot = 1", fk_Export), "PivotID,PivotArt");
                    if (pivotRows != null && pivotRows.Length > 0)
                    {
                        List<Pivot.PivotColumns> temp = new List<Pivot.PivotColumns>(pivotRows.Length / 2);
                        for (int i = 0; i < pivotRows.Length; i += 2)
                        {
                            string temp1 = string.Empty;
                            Pivot.PivotColumns tempPivot = new Pivot.PivotColumns();
                            temp1 = objExportWork.IsNull(pivotRows[i + 1]["Alias"]) ? pivotRows[i + 1]["Name"].ToString() : pivotRows[i + 1]["Alias"].ToString();
                            tempPivot.BezeichnungCol = temp1;
                            tempPivot.IndexOfCol = dt.Columns[temp1].Ordinal;
                            temp1 = objExportWork.IsNull(pivotRows[i]["Alias"]) ? pivotRows[i]["Name"].ToString() : pivotRows[i]["Alias"].ToString();
                            tempPivot.WertCol = temp1;
                            // Each new pivot column takes the value column's data type.
                            tempPivot.DataTypeOfNewCol = dt.Columns[temp1].DataType;
                            temp.Add(tempPivot);
                            Step();
                        }
                        dt = Pivot.GetPivot(dt, temp);
                        Step();
                    }
                }


                Stream document = null;
                // Documents are saved relative to the target file's folder; a trailing backslash
                // is added so that file names can be appended directly.
                string exportPath = properties.File.DirectoryName;
                if (!exportPath.EndsWith("\\")) exportPath += "\\";
                //Column-Option Dokument
                DataRow[] colDocRows = dtES.Select(string.Format("FK_Export = '{0}' and Document = 1 and FK_DocumentCol is not null", fk_Export), "Reihung");
                if (colDocRows.Length > 0)
                {
                    ValnoVio.DocumentManager.DocumentManager docmngr = new ValnoVio.DocumentManager.DocumentManager();
                    ValnoVio.DocumentManagerBase.Document doc;
                    for (int pos = 0; pos < colDocRows.Length; pos++)
                    {
                        string fileCol = (string)colDocRows[pos]["Name"];
                        string docCol = (string)colDocRows[pos]["FK_DocumentCol"];
                        if (dt.Columns.Contains(fileCol) && dt.Columns.Contains(docCol))
                        {

                            // Adds one step per data row for this document column.
                            MaxSteps += dt.Rows.Count;

                            foreach (DataRow drow in dt.Rows)
                            {
                                document = new MemoryStream();
                                object oDocumentID = drow[docCol];
                                // Rows without a document id are skipped, and their file column is
                                // left unchanged.
                                if (oDocumentID == null || oDocumentID == DBNull.Value) continue;
                                Guid docID = (Guid)oDocumentID;
                                // Downloads the document into the memory stream; a failed transfer
                                // leaves its message in result.
                                doc = docmngr.Transfer<ValnoVio.DocumentManagerBase.Document>(
                                            ValnoVio.DocumentManagerBase.TransferArt.WEB_DOWNLOAD,
                                            docID,
                                            ref document,
                                            DocumentManagerBase.FilemanagerFormKey.ecert);
                                string result = string.Empty;

                                if (doc.TotalResult_.Result_.Ok_)
                                {
                                }
                                else
                                {
                                    result = doc.TotalResult_.Result_.ResultMessage_;
                                }
                                // Without a stored file name, the document id text followed by the
                                // document's Filename is used and written back into the row.
                                if (DBNull.Value.Equals(drow[fileCol]))
                                {
                                    string s = Convert.ToString(drow[docCol]);
                                    s += doc.Filename;
                                    drow[fileCol] = s;
                                }
                                // The name may contain subfolders: missing folders are created and
                                // an existing file is deleted first.
                                FileInfo file = new FileInfo(exportPath + drow[fileCol]);
                                if (!file.Directory.Exists)
                                    file.Directory.Create();
                                if (file.Exists)
                                    file.Delete();
                                //schreiben
                                if (document != null && document.Length > 0 && string.IsNullOrEmpty(result))
                                {
                                    document.Position = 0;
                                    using (FileStream fs = file.OpenWrite())
                                    {
                                        const long ECERT_11622 = 1024;
                                        int byteBuffer = (int)ECERT_11622;
                                        using (BinaryReader reader = new BinaryReader(document))
                                        {
                                            reader.BaseStream.Position = 0;
                                            // Copies in 1024-byte blocks while a full block still
                                            // leaves bytes after it, then writes the rest. A
                                            // 2500-byte document is written as 1024, 1024 and 452
                                            // bytes; one of exactly 1024 bytes goes out in the
                                            // single final write.
                                            while (reader.BaseStream.Position + ECERT_11622 < reader.BaseStream.Length)
                                            {
                                                fs.Write(reader.ReadBytes(byteBuffer), 0, byteBuffer);
                                            }
                                            byteBuffer = (int)(reader.BaseStream.Length - reader.BaseStream.Position);
                                            fs.Write(reader.ReadBytes(byteBuffer), 0, byteBuffer);
                                        }
                                        document.Close();
                                        document = null;
                                    }
                                }
                                else
                                {
                                    if (result == null)
                                        result = "File not Found";
                                    Debug.WriteLine(string.Format("{0} Export File to {2}", result, drow[docCol], file.FullName));
                                    // On a failed transfer or an empty stream, the file column
                                    // gets "Error: " plus the message, which is empty when the
                                    // transfer succeeded without returning bytes.
                                    drow[fileCol] = "Error: " + result;
                                }
                                Step();
                            }
                            // The id column is removed once the files are written, so only the
                            // file name column reaches the output.
                            dt.Columns.Remove(docCol);
                        }
                    }
                }
                // A null table is left out of the set.
                if (dt != null)
                    ds.Tables.Add(dt);
                Step();
            }

            dtET = null;
            dtES = null;
            SpaltenZuTabelle = null;
            if (WerteListenJoins != null)
                WerteListenJoins.Clear();
            WerteListenJoins = null;
            return ds;
        }

        /// <summary>
        /// Methode zum Aufbau des SQL Statements, welches die Tabelle erzeugt
        /// </summary>
        /// <param name="SpaltenZuTabelle"></param>
        /// <param name="fk_Export"></param>
        /// <returns></returns>
        private DataTable GetSQLProc(ExportWork objExportWork, DataRow[] SpaltenZuTabelle, Guid fk_Export, ExportParameterBase[] AllParameterZuTabelle, DataRow row)
        {
            // Parameter values of this export are collected by name, and a later entry with the
            // same name overwrites an earlier one. AdditionalParameters only fill names not
            // already set, with null and DBNull passed as null.
            Dictionary<string, string> parameters = new Dictionary<string, string>();

            if (AllParameterZuTabelle != null && AllParameterZuTabelle.Length > 0)
            {
                foreach (ExportParameterBase parameterEpb in AllParameterZuTabelle)
                {
                    if (parameterEpb.PK_Export == fk_Export)
                    {
                        parameters[parameterEpb.Name] = parameterEpb.Wert;
                    }
                }
            }

            if(Properties != null && Properties.AdditionalParameters != null)
            {
                foreach (KeyValuePair<string, object> kvp in Properties.AdditionalParameters)
                {
                    if(!parameters.ContainsKey(kvp.Key))
                    {
                        string value = null;
                        if (kvp.Value != null && kvp.Value != DBNull.Value)
                            value = kvp.Value.ToString();
                        parameters.Add(kvp.Key, value);
                    }
                }
            }
            Step();

            //Query Erweiterung: Prozedurenaufruf anstatt Select
            string procName = row["Name"].ToString();
            // The row's Name is the procedure to call; the sheet name is BezeichnungLoc, or
            // Bezeichnung when that is null.
            string sheetName = objExportWork.IsNull(row["BezeichnungLoc"]) ? row["Bezeichnung"].ToString() : row["BezeichnungLoc"].ToString();
            Step();
            try
            {
                Step();
                if (Abort)
                    return null;
                // The procedure call receives the job id, the procedure name, the sheet name and
                // the collected parameters.
                DataTable dt = objExportWork.GetExportDataProc(PK_ExportJob, procName, sheetName, parameters);

                Step();

                if (SpaltenZuTabelle != null && SpaltenZuTabelle.Length > 0)
                {
                    Dictionary<string, DataColumn> cols = new Dictionary<string, DataColumn>();
                    foreach (DataColumn dc in dt.Columns)
                    {
                        cols.Add(dc.ColumnName, dc);
                    }
                    Dictionary<string, string> exportColumns = new Dictionary<string, string>();
                    int ordinal = 0;
                    // Configured columns found in the result take ordinals 0, 1, 2 in Reihung
                    // order, clamped to the last index; names without a result column use up no
                    // ordinal.
                    for (int i = 0; i < SpaltenZuTabelle.Length; ++i)
                    {
                        DataRow drES = SpaltenZuTabelle[i];
                        if (Abort)
                            return null;
                        string name = drES["Name"].ToString();
                        string alias = drES["Alias"].ToString();
                        if(!string.IsNullOrWhiteSpace(name))
                            if( !exportColumns.ContainsKey(name))
                                exportColumns.Add(name, alias);
                        if (cols.ContainsKey(name))
                        {
                            // Example: the result [X, A, B] with configured columns B (alias
                            // Betrag) then A becomes [B, A, X] here, and after the loop below it
                            // becomes [Betrag, A].
                            cols[name].SetOrdinal(Math.Min(ordinal++, dt.Columns.Count - 1));
                        }
                    }
                    foreach (KeyValuePair<string, DataColumn> kvp in cols)
                    {
                        if (exportColumns.ContainsKey(kvp.Key))
                        {
                            string alias = exportColumns[kvp.Key];
                            // A column is renamed to its Alias only when the alias is non-blank
                            // and is not itself the Name of a configured column, which would
                            // clash; unconfigured columns are removed.
                            if (!string.IsNullOrWhiteSpace(alias) && !exportColumns.ContainsKey(alias))
                            {
                                kvp.Value.ColumnName = alias;
                            }
                        }
                        else
                        {
                            dt.Columns.Remove(kvp.Value);
                        }
                    }
                    dt.AcceptChanges();
                }
                else
                {
                    //nur Values
                }
                Step();
                return dt;
            }
            catch (Exception ex)
            {
                Abort = true;
                string result = "/*" + Environment.NewLine + ex.Message + Environment.NewLine + "*/" + Environment.NewLine + Environment.NewLine;
                result += procName + Environment.NewLine;
                foreach (KeyValuePair<string, string> p in parameters)
                {
                    result += p.Key + " " + p.Value + Environment.NewLine;
                }
                // The log is written through LogFile.WriteLogFile for the Desktop folder with
                // "sql"; when a file comes back, Process.Start opens it with the program
                // associated with its type.
                FileInfo dateiLog = LogFile.WriteLogFile(result, Environment.SpecialFolder.Desktop, "sql");
                if (dateiLog != null)
                {
                    Process.Start(dateiLog.FullName);
                }
                // Rethrown with the original as inner exception; GetExportData does not catch it,
                // so it reaches the outer catch of ExportThreadProc.
                throw new Exception(ex.Message, ex);
            }
        }

        private DataTable GetSQLSelect(ExportWork objExportWork, DataRow[] SpaltenZuTabelle, Guid fk_Export, ExportParameterBase[] AllParameterZuTabelle, ArrayList WerteListenJoins, bool StandAlone, bool selectDistinctively, DataRow row, bool noPrintJobPkperson)
        {
            // Example of the result for a person job with one column Person.Name aliased Nachname:
            // "Select newid() [PK_Eindeutig], ExportJob.FK_Person [PK_PersonJob], Person.[Name]
            // 'Nachname' from ExportJob <Join> where ExportJob.JobID = '<job id>'".
            StringBuilder SQL = new StringBuilder();

            //Declare Values
            if (AllParameterZuTabelle != null && AllParameterZuTabelle.Length > 0)
            {
                //Declare Parameter
                SQL.AppendLine("SET DATEFORMAT dMy");
                SQL.AppendLine();
                foreach (ExportParameterBase parameterEpb in AllParameterZuTabelle)
                {
                    if (parameterEpb.PK_Export == fk_Export)
                    {
                        SQL.AppendFormat("Declare {0} {1}", parameterEpb.Name, parameterEpb.ParameterTyp.GetSQLTypeAsString());
                        SQL.AppendLine();
                        // GetValueAsSQLString renders each value as a literal for the declared
                        // type.
                        SQL.AppendFormat("\tSet {0} = {1}", parameterEpb.Name, parameterEpb.ParameterTyp.GetValueAsSQLString(parameterEpb.Wert));
                        SQL.AppendLine();
                    }
                }


            }
            Step();

            SQL.Append(Environment.NewLine);

            //PK-Eindeutig newid()
            SQL.AppendFormat("Select newid() [{0}],", PK_Eindeutig);
            SQL.AppendLine();

            if (selectDistinctively)
                SQL.AppendLine("\t tmp.* from ( Select Distinct ");
            //Soll per Job abgearbeitet werden, PK_ExportJob mitziehen
            if (!StandAlone && !noPrintJobPkperson)
            {
                // Person jobs add ExportJob.FK_Person as PK_PersonJob, the key by which the merge
                // in ExportThreadProc matches persons.
                SQL.AppendFormat("\t\tExportJob.FK_Person [{0}],", PK_PersonJob);
                SQL.AppendLine();
            }

            if (SpaltenZuTabelle == null || SpaltenZuTabelle.Length == 0)
            {
                // Without configured columns, all columns of the table named in the row are
                // selected.
                SQL.AppendLine(row["Name"].ToString() + ".* ");
            }
            else
            {

                StringBuilder sbSpalten = new StringBuilder();
                int Zaehler = 0;
                string tableName = string.Empty;
                string alias = string.Empty;

                //über die Spalten gehen
                foreach (DataRow drES in SpaltenZuTabelle)
                {
                    if (Abort)
                        return null;
                    // A column without TableName belongs to the export's own table.
                    tableName = Convert.ToString(drES["TableName"]);
                    if (string.IsNullOrEmpty(tableName))
                        tableName = Convert.ToString(row["Name"]);
                    alias = Convert.ToString(drES["Alias"]);
                    // Aliases become quoted names with inner quotes doubled, e.g. Kunde's Nr
                    // becomes 'Kunde''s Nr'.
                    if (!string.IsNullOrEmpty(alias))
                        alias = "'" + alias.Replace("'", "''") + "'";
                    // Value-list columns select Bezeichnung from a numbered ST alias: the first
                    // becomes ST0.Bezeichnung, with the join "left join ST ST0 on ST0.PK_ST =
                    // Table.Column and ST0.Del = 0". Zaehler keeps the aliases distinct.
                    if ((bool)drES["WerteListe"])
                    {
                        //in ST steht die Bezeichnung der Wertelistenauswahl
                        //der join muss aber noch in die Query eingefügt werden
                        sbSpalten.AppendFormat("\t\tST{0}.Bezeichnung {1},", Zaehler, alias);
                        sbSpalten.AppendLine();
                        WerteListenJoins.Add(string.Format("left join ST ST{0} on ST{0}.PK_ST = {1}.{2} and ST{0}.Del = 0", Zaehler, tableName, drES["Name"]));

                        Zaehler++;
                    }
                    else
                    {
                        sbSpalten.AppendFormat("\t\t{0}.[{1}] {2},", tableName, drES["Name"], alias);
                        sbSpalten.AppendLine();
                    }
                }

                //das letzte Komma entfernen
                SQL.AppendLine(sbSpalten.ToString().TrimEnd((',' + Environment.NewLine).ToCharArray()));
                sbSpalten = null;
            }

            //der join drauf
            if (StandAlone)
                SQL.Append("\tfrom " + row["Name"].ToString() + " ");
            else
                SQL.Append("\tfrom ExportJob ");
            SQL.AppendLine();
            // The row's Join text follows the FROM, trimmed of surrounding line breaks, and the
            // value-list joins come after it.
            if (objExportWork.IsNotNull(row["Join"]) && row["Join"].ToString() != string.Empty)
            {
                SQL.AppendLine("\t\t" + row["Join"].ToString().Trim(Environment.NewLine.ToCharArray()));
            }
            //las sind noch die Werteliste joins
            if (WerteListenJoins.Count > 0)
            {
                foreach (string strWLJoin in WerteListenJoins)
                {
                    SQL.AppendLine("\t\t" + strWLJoin);
                }
            }
            Step();


            //die Where-Klausel
            //Where
            if (StandAlone)
            {
                // Standalone queries use only the row's own Where, and no WHERE clause at all when
                // it is empty.
                if (objExportWork.IsNotNull(row["Where"]) && row["Where"].ToString() != string.Empty)
                {
                    string strTmpWhere = row["Where"].ToString().Trim(Environment.NewLine.ToCharArray());
                    strTmpWhere = strTmpWhere.Replace(Environment.NewLine, Environment.NewLine + "\t\t");
                    SQL.AppendLine("\t\twhere ");
                    SQL.AppendLine(strTmpWhere);
                }
            }
            else
            {
                // Person jobs are always limited to this run's JobID; a configured Where is added
                // with "and".
                SQL.AppendLine("\twhere" + Environment.NewLine +
                    "\t\tExportJob.JobID = '" + PK_ExportJob.ToString() + "' ");
                //restliches Where
                if (objExportWork.IsNotNull(row["Where"]) && row["Where"].ToString() != string.Empty)
                {
                    string strTmpWhere = row["Where"].ToString().Trim(Environment.NewLine.ToCharArray());
                    // Multi-line Where text is re-indented line by line.
                    strTmpWhere = strTmpWhere.Replace(Environment.NewLine, Environment.NewLine + "\t\t");
                    SQL.Append("\t\tand ");
                    SQL.AppendLine(strTmpWhere);
                }
            }
            Step();

            // Closes the inner SELECT DISTINCT opened before the column list.
            if (selectDistinctively)
                SQL.AppendLine(" ) tmp ");

            //das Statament ausführen
            try
            {
                Step();
                if (Abort)
                    return null;
                string sheetName = objExportWork.IsNull(row["BezeichnungLoc"]) ? row["Bezeichnung"].ToString() : row["BezeichnungLoc"].ToString();

                if (QueryCreated != null)
                {
                    QueryCreatedEventArgs queryArgs = new QueryCreatedEventArgs(SQL.ToString());
                    QueryCreated(this, queryArgs);
                    // The handler's Sql text replaces the generated statement before it runs.
                    SQL = new StringBuilder(queryArgs.Sql);
                }

                DataTable dt = objExportWork.GetExportData(SQL.ToString(), sheetName);
                Step();
                return dt;
            }
            catch (Exception ex)
            {
                Abort = true;
                string FehlerText = "/*" + Environment.NewLine + ex.Message + Environment.NewLine + "*/" + Environment.NewLine + Environment.NewLine;
                // The log holds the error message as a SQL comment, followed by the complete
                // statement.
                FehlerText = FehlerText + SQL + Environment.NewLine;
                FileInfo dateiLog = LogFile.WriteLogFile(FehlerText, Environment.SpecialFolder.Desktop, "sql");
                if (dateiLog != null)
                {
                    Process.Start(dateiLog.FullName);
                }
                throw new Exception(ex.Message, ex);
            }

        }


        /// <summary>
        /// Übernimmt nur die, Parameter, welche für die Tabelle angegeben wurden. Bei speziellen Aufrufen können PK_User und nicht benötigte Parameter ausgeblendet werden.
        /// </summary>
        private ExportParameterBase[] GetAllParameter(ExportWork objExportWork, Guid fk_Export)
        {
            bool gefunden = false;
            List<ExportParameterBase> arrTmpWerte = new List<ExportParameterBase>();
            // Asks ExportWork for this export's parameter definitions, then builds one entry per
            // row of ExportExportParameter, in row order.
            objExportWork.GetAllExportParameter(fk_Export.ToString());

            foreach (DataRow dr in objExportWork.DsDaten.Tables["ExportExportParameter"].Rows)
            {
                gefunden = false;
                if (properties.Parameter != null && properties.Parameter.Length > 0)
                {
                    foreach (ExportParameterBase epb in properties.Parameter)
                    {
                        // A caller's parameter is used when both the export key and the parameter
                        // key match the definition row; the first match wins.
                        if (epb.PK_Export == ((Guid)dr["FK_Export"]) && epb.PK_Parameter == ((Guid)dr["PK_ExportParameter"]))
                        {
                            arrTmpWerte.Add(epb);
                            gefunden = true;
                            break;
                        }
                    }
                }
                //STandard-Parameter nicht gesetzt - leere Werte rein
                if (!gefunden)
                {
                    // A definition without a caller value gets an entry with Wert null, so it is
                    // still declared in the generated SQL.
                    ExportParameterBase tmpEpb = new ExportParameterBase();
                    tmpEpb.DatenTypID = (int)dr["FK_DatenTyp"];
                    tmpEpb.Name = dr["Name"].ToString();
                    tmpEpb.PK_Parameter = (Guid)dr["PK_ExportParameter"];
                    tmpEpb.Wert = null;
                    tmpEpb.PK_Export = fk_Export;
                    tmpEpb.PK_ExportUserZuParameter = Guid.Empty;
                    arrTmpWerte.Add(tmpEpb);
                }
            }
            return arrTmpWerte.ToArray();
        }


        protected ExportWork initExport()
        {
            ExportWork objExportWork = new ExportWork();
            // Each call draws a new job id for this run.
            PK_ExportJob = Guid.NewGuid();

            // Schema loading is keyed by the user export's PK_ExportUser.
            objExportWork.GetExportSchema(this.properties.PK_ExportUser.ToString());

            //If StandAlone, no ExportJobEntries
            if (properties.StandAlone)
            {
                MaxStepsVorgabe = 200;
                MaxSteps = MaxStepsVorgabe + 0;
                // Example: a standalone export with 3 tables starts at 200 + 4 + 3 = 207 steps;
                // the person-job branch adds 8 instead and gives 211.
                MaxSteps += 4 + objExportWork.DsDaten.Tables["ExportExportTabellen"].Rows.Count;
            }
            else
            {
                MaxStepsVorgabe = 200;
                MaxSteps = MaxStepsVorgabe;
                MaxSteps += 8 + objExportWork.DsDaten.Tables["ExportExportTabellen"].Rows.Count;
            }
            return objExportWork;
        }

        protected DataTable FillExportJob(ExportWork objExportWork)
        {
            // Both defaults are fixed when the columns are created, so every row shares the same
            // JobID and the same TimeStampAnl.
            DataTable dt = new DataTable();
            DataColumn dcCol = new DataColumn("PK_ExportJob", Type.GetType("System.Guid"));
            dt.Columns.Add(dcCol);

            dcCol = new DataColumn("JobID", Type.GetType("System.Guid"));
            dcCol.DefaultValue = PK_ExportJob;
            dt.Columns.Add(dcCol);

            dcCol = new DataColumn("FK_Person", Type.GetType("System.Guid"));
            dt.Columns.Add(dcCol);

            dcCol = new DataColumn("TimeStampAnl", Type.GetType("System.DateTime"));
            dcCol.DefaultValue = DateTime.Now;
            dt.Columns.Add(dcCol);


            // One row per selected person id; an id string that Guid cannot parse throws before
            // the try below and reaches the outer catch of ExportThreadProc.
            foreach (string strPersonID in properties.FK_Personen)
            {
                DataRow dr = dt.NewRow();
                dr["FK_Person"] = new Guid(strPersonID);
                dr["PK_ExportJob"] = Guid.NewGuid();
                dt.Rows.Add(dr);
            }
            try
            {
                // A run that is already stopped registers nothing and clears PK_ExportJob, which
                // makes ExportThreadProc abort.
                if (Abort)
                    PK_ExportJob = Guid.Empty;
                else
                {
                    Export ex = new Export();
                    Step("Schreibe ExportJob");
                    // Writes the rows to the ExportJob table that the generated queries filter by
                    // JobID.
                    ex.BulkInsert(dt, "ExportJob", false);
                    Step("ExportJob fertig");
                }
            }
            catch (Exception ex)
            {
                // Clearing the id also keeps ExportThreadProc from calling ClearExportJob.
                PK_ExportJob = Guid.Empty;
                Abort = true;
                throw new Exception("Fill ExportJob" + Environment.NewLine, ex);
            }

            // The caller uses the returned rows for the step count and as the list of persons to
            // merge.
            return dt;
        }

        protected void CheckFile()
        {
            //Falls Datei noch existiert...
            if (properties.File.Exists)
            {
                if (DeleteExistingFile)
                {
                    //...versuchen sie zu löschen
                    try
                    {
                        // Delete failures are ignored; the existence check below then decides
                        // whether to switch names.
                        properties.File.Delete();
                    }
                    catch { }
                }

                if (properties.File.Exists)
                {
                    //...sonst umbenennen
                    FileInfo fiRename = properties.File;
                    string strTime = GetDateForFileName();
                    // Strips the extension and surrounding dots. "Bericht.xlsx" becomes
                    // "Bericht_D.xlsx", where D is the GetDateForFileName text; if that also
                    // exists, "Bericht_D_1.xlsx", "Bericht_D_2.xlsx" and so on are tried.
                    string strTempFilename = fiRename.Name.Replace(fiRename.Extension, "").Trim(new char[] { '.' });
                    string strFilename = strTempFilename + "_" + strTime + fiRename.Extension;
                    int i = 1;

                    properties.FullFileName = fiRename.Directory.FullName.TrimEnd("\\".ToCharArray()) + "\\" + strFilename;
                    while (properties.File.Exists)
                    {
                        strFilename = strTempFilename + "_" + strTime + "_" + i.ToString() + fiRename.Extension;
                        properties.FullFileName = fiRename.Directory.FullName.TrimEnd("\\".ToCharArray()) + "\\" + strFilename;
                        i++;
                    }
                }
            }
        }

        protected void raiseExportStoped()
        {
            if (this.ExportStoped != null)
                this.ExportStoped(this, new EventArgs());
        }
        protected void raiseExportError(Exception e, bool val)
        {
            // LastError is set before the handlers run, so a handler can read it as well.
            lastError = e;
            if (ExportError != null)
            {
                ExportError(e, val);
            }
        }

        protected virtual int Step()
        {
            // Every overload ends in the three-argument one, so each call raises ExportStep once.
            return Step("...");
        }

        protected virtual int Step(string toDo)
        {
            return Step(MaxSteps, ActStep, toDo);
        }

        /// <summary>
        /// Increments the ActStep field, raises ExportStep with it and maxSteps, and returns the
        /// new count.
        /// </summary>
        protected virtual int Step(int maxSteps, int actStep, string toDo)
        {
            ActStep++;

            if (this.ExportStep != null)
                this.ExportStep(maxSteps, ActStep, toDo);

            return ActStep;
        }

        /// <summary>
        /// Stops this class through Abort and a running writer through ExportAbort, then closes the
        /// status window.
        /// </summary>
        private void _Abort(object sender, EventArgs e)
        {
            Abort = true;
            if (objExport != null)
                objExport.ExportAbort();
            closeStatusWindow();
        }

        private void objExport_ExportComplete(object sender, EventArgs e)
        {
            // Adds a final "Ende" step, closes the status window and raises ExportStoped.
            Step("Ende");
            closeStatusWindow();

            raiseExportStoped();
        }

        private void objExport_ExportStep(int exportCount, int actStep, string ToDo)
        {
            // Takes over the writer's count before Step adds one, so a writer at step 120 shows as
            // 121.
            ActStep = actStep;
            Step(ToDo);
        }

        private void objExport_ExportError(Exception error, bool Aborted)
        {
            // Abort follows the writer's flag, and the error is passed on through raiseExportError
            // with true.
            Abort = Aborted;
            closeStatusWindow();
            lastError = error;
            raiseExportError(error, true);
        }

        // Hilfsmethode für GetDataForFileName
        public static string GetDateForFileName()
        {
            // These are the characters Windows forbids in file names; each one in the short date
            // is replaced by '-', so a date written with '/' comes out with '-'.
            string strDateString = "\\/:*?\"<>|";
            string strReplace = System.DateTime.Now.ToShortDateString();
            foreach (char c in strDateString)
            {
                strReplace = strReplace.Replace(c, '-');
            }
            return strReplace;
        }

        public static bool IsInternColumn(DataColumn c)
        {
            // True for the two key columns that GetSQLSelect adds to its queries.
            return c.ColumnName == ExporterBase.PK_Eindeutig || c.ColumnName == ExporterBase.PK_PersonJob;
        }

        /// <summary>
        /// The values match the ExportTypeID numbers tested in ExportThreadProc.
        /// </summary>
        public enum ExportMode
        {
            CSV = 1,
            Xml = 2,
            Excel = 3,
            ExcelX = 4,
        }

        public static ExportsBase GetExportPossibility(int exportTypeID)
        {
            switch ((ExportMode)exportTypeID)
            {

                case ExportMode.ExcelX:
                    return new ExportExcelXlsxBase();
                case ExportMode.CSV:
                    return new ExportCSVBase();
                case ExportMode.Xml:
                    return new ExportXmlBase();
                case ExportMode.Excel:
                    return new ExportExcelBase();
                default:
                    // Any other ID gives null.
                    return null;
            }
        }
    }
}
