/*
 * Prepares and calculates the data for a CO2 Excel export job. PrepareExport collects, under a new
 * job key, one row per functional-unit input of every end process found in Daten, and saves them.
 * CalculateExport then reloads those rows for the job, fetches the analysis rows of each process
 * output and writes them, one process at a time, as input rows of the job. Progress, abort
 * requests and the result flow through the ICO2ExportProgress object passed to CalculateExport,
 * whose ExportJob must hold the key returned by PrepareExport.
 */
using BusinessLayerBase;
using GemBox.Spreadsheet;
using Midetec.Core;
using Midetec.Core.Data;
using ValnoVio.eCInterfaces;
using Midetec.eCLib;
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;

namespace ValnoVio.eCLib.CO2
{
    public class CO2ProcessExport : eCDataLib, IDataLib
    {
        #region statics
        /// <summary>
        /// Tablename zum Filltable(mit GUID)
        /// </summary>
        public static string TABLENAME_EXPORT_PROCESS = "CO2ExportProcess";
        /// <summary>
        /// Tablename zum Filltable/GetDaten
        /// </summary>
        static string TABLENAME_EXPORT_PROCESS_INPUTS = "CO2ExportProcessInputs";
        /// <summary>
        /// Key im Application-Object das den aktuellen Zustand des Excelexports enthält
        /// </summary>
        public static string KEY_EXPORT_PROGRESS = "KEY_EXPORT_PROGRESS"; // Export
        /// <summary>
        /// Key im Application-Object das die Keys auf alle Excel-exporte enthält
        /// </summary>
        public static string KEY_EXPORT_PROGRESS_ALL = "KEY_EXPORT_PROGRESS_ALL"; // Export

        /// <summary>
        /// Application key Objekt, Export-Objekt, hauptsächlich interessant, wenn der abbruch nicht initiert wurde sondern durch excel selbst
        /// </summary>
        public static string KEY_EXPORT_OBJECT = "KEY_EXPORT_OBJECT";
        #endregion

        #region DsMetaDaten Abstract
        protected override DataSet _DsMeta { get; set; }

        public void GetDaten(string[] param)
        {

        }
        public void Update()
        {
        }

        /// <summary>
        /// Laden meta daten
        /// </summary>
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
          
        }
        #endregion

        public CO2ProcessExport() : base() { }
        /// <summary>
        /// PrepareExport reads the CO2Process, CO2MasterProcess and functional unit tables from
        /// this DataSet, so it must already hold them.
        /// </summary>
        public CO2ProcessExport(DataSet daten) : this() { this.Daten = daten; }
        #region Vorbereitung Export, Berechnung des Excels
        /// <summary>
        /// tabelle CO2ExportProcess aufbauen
        /// </summary>
        public Guid PrepareExport()
        {
            Guid pk_job = Guid.NewGuid();
            // sort is incremented once per added row, so it remains 1 only when no row was added.
            int sort = 1;

            // Rows are added by position further down, so the values process key, output key, job
            // key and sort must follow this table's column order.
            DataTable dt = FillDatenTable(TABLENAME_EXPORT_PROCESS);

            foreach (DataRow dr in Daten.Tables[CO2Process.DATATABLENAME].Rows)
            {
                bool endprocess = false;
                // The row's own ep value wins; only when it is null is EndProcess taken from the
                // master process with the same ID_CO2Process. bool.TryParse leaves false for text
                // it cannot read, so "True" counts but "1" does not.
                if (CompareEx.IsNotNull(dr["ep"]))
                    bool.TryParse(dr["ep"].ToString(), out endprocess);
                else
                {
                    DataRow[] drMaster = Daten.Tables["CO2MasterProcess"].Select(string.Format("ID_CO2Process='{0}'", dr["ID_CO2Process"]));
                    if (drMaster.Length > 0)
                        bool.TryParse(drMaster[0]["EndProcess"].ToString(), out endprocess);
                }

                if (endprocess)
                {
                    Guid pk_process = (Guid)dr["PK_CO2Process"];
                    // Each end process contributes one export row per functional unit row that
                    // points to it.
                    foreach (DataRow drInput in Daten.Tables[CO2Process.DATATABLENAMEFunctionalUnit].Select(string.Format("FK_CO2Process='{0}'", pk_process)))
                        dt.Rows.Add(pk_process, drInput["PK_CO2OutputToProcess"], pk_job, sort++);
                }
            }

            // Guid.Empty tells the caller that there is nothing to export; no row is saved in this
            // case.
            if (sort == 1)
            {
                pk_job = Guid.Empty;
                return pk_job;
            }

            // Sort values run from 1 upward, so Sort=1 picks exactly the first row for the
            // CO2Export save. Taking it from a copy keeps changes to those row objects away from
            // dt, whose rows are saved next.
            getDataAccessObject("CO2Export").Update(dt.Copy().Select("Sort=1"));
            getDataAccessObject("CO2ExportProcess").Update(dt);

            return pk_job;
        }        

        /// <summary>
        /// Laden der tabelle in das dataset daten
        /// </summary>
        /// <param name="fk_ExportJob"></param>
        public void InitializeExport(Guid fk_ExportJob)
        {
            FillDaten(TABLENAME_EXPORT_PROCESS, fk_ExportJob, BusinessBaseObject.SearchMethod.List); //1...id_export
            DsDaten.Merge(DsMetaDaten);
        }

        /// <summary>
        /// berechnung des excelexports
        /// </summary>
        /// <param name="co2ExportProgress">ICO2ExportProgress</param>
        public void CalculateExport(object co2ExportProgress)
        {
            #region init
            // The argument must implement ICO2ExportProgress; anything else gives null here and
            // fails on the next line.
            ICO2ExportProgress iCO2ExportProgress = co2ExportProgress as ICO2ExportProgress;

            Guid guidExportJob = iCO2ExportProgress.ExportJob;

            // Only the schema of this table is used below, as the template cloned for each
            // process.
            DataTable dtInputs = getDataAccessObject(TABLENAME_EXPORT_PROCESS_INPUTS).GetDaten(new string[] { guidExportJob.ToString() }); // Procedure calculates inputs, this destination-table

            DataTable dtCo2ExportProcesses = FillDaten(TABLENAME_EXPORT_PROCESS, guidExportJob, BusinessBaseObject.SearchMethod.List); //1...id_export
            // One step more than there are processes: with 3 processes the count is 4, the loop
            // reports steps 1 to 3 and the finished state sets step 4.
            iCO2ExportProgress.CalculationCount = dtCo2ExportProcesses.Rows.Count+ 1;

            int calculationStep = 1;
            bool invalidRows = false;
            #endregion

            foreach (DataRow dataRow in dtCo2ExportProcesses.Rows)
            {
                // Abort is checked before each process, so processes already written stay saved
                // and the finish flags are not set.
                if (iCO2ExportProgress.Abort)
                    break;

                // The step is reported before the process is worked on.
                iCO2ExportProgress.CalculationStep = calculationStep++; 

                string pProcessName = (string)dataRow["Name"];
                int pSort = (int)dataRow["sort"];

                // Clone copies the columns without rows, so each process starts with an empty
                // batch whose columns must match the positional Rows.Add below.
                DataTable rows = dtInputs.Clone();
                DataTable dtCo2ExportOutputsCurrentRow;

                try
                {
                    // A failing fetch skips just this process; the catch flags its row instead of
                    // ending the export.
                    dtCo2ExportOutputsCurrentRow = getDataAccessObject(CO2ProcessAnalysis.DATATABLENAMEAnalysesTable).GetDaten(new string[] { Midetec.Core.ConvertEx.ToString(dataRow["FK_CO2OutputToProcess"]) });
                }
                catch
                {
                    // eintrag als ungültig kennzeichnen
                    invalidRows = true;
                    // The invalid column is added on the first failure only; AcceptChanges then
                    // leaves the flag without a pending change.
                    if (!dtCo2ExportProcesses.Columns.Contains("invalid"))
                        dtCo2ExportProcesses.Columns.Add("invalid", typeof(bool));
                    dataRow["invalid"] = true;
                    dtCo2ExportProcesses.AcceptChanges();
                    continue;
                }
                
                // Owner values carry over from the last owner row to the rows that follow it, and
                // start empty for each process.
                string processOwnerName = ""; // process owner name
                string processOwnerCountryISO = ""; // process owners country iso code
                string processOwnerID = "" ; // process owner id

                int sort2 = 1;

                foreach (DataRow dr in dtCo2ExportOutputsCurrentRow.Rows)
                {
                    #region get processowner
                    // A row without an article Guid but with a Category is an owner row: it only
                    // updates the owner values and is not written.
                    if (!CompareEx.IsGuid(dr["FK_CO2Article"]) && CompareEx.IsNotNull(dr["Category"]))
                    {
                        processOwnerName = (string)dr["Name"];
                        processOwnerCountryISO = (string)dr["Category"];
                        processOwnerID = (string)dr["ProcessOwner"];
                        continue;
                    }
                    #endregion
                    #region get Rows and write them to the destinationtable (rows)

                    // Rows whose Sort2 is 1000000 are skipped; Field<int> needs Sort2 to be
                    // non-null.
                    if (dr.Field<int>("Sort2") == 1000000)
                        continue; 

                    // The sort value groups rows by process: for pSort 3 the third written row
                    // gets 3003, which keeps the groups apart while a process has fewer than 1000
                    // written rows.
                    rows.Rows.Add(dr["PK"],
                        guidExportJob,
                        pProcessName,
                        processOwnerName,
                        processOwnerCountryISO,
                        processOwnerID,
                        dr["Name"],
                        null,
                        null,
                        dr["CO2ePerReferenceEconomicAllocationLinked"],
                        dr["UnitCO2"],
                        pSort * 1000 + sort2++,
                        dr["FK_CO2Article"]);
                }
                #endregion
                
                // Each process batch is saved on its own, so earlier batches persist when a later
                // process is skipped or the export is aborted.
                getDataAccessObject(TABLENAME_EXPORT_PROCESS_INPUTS).Update(rows);        
            }
            if (!iCO2ExportProgress.Abort)
            {
                // DtCalculationUpdate is only set when some process row was flagged invalid.
                if (invalidRows)
                    iCO2ExportProgress.DtCalculationUpdate = dtCo2ExportProcesses;
                iCO2ExportProgress.CalculationFinished = true;
                // Setting the step to the count makes CalculationPercentage report 90.
                iCO2ExportProgress.CalculationStep = iCO2ExportProgress.CalculationCount;
            }
        }

        #region CO2ExportProgress
        /// <summary>
        /// Shared between CalculateExport and the code watching it: the calculation writes counts,
        /// steps and finish flags, and the other side may set Abort.
        /// </summary>
        public interface ICO2ExportProgress
        {
            Guid ExportJob { get; set; }
            int CalculationCount { get; set; }
            int CalculationStep { get; set; }
            int CalculationPercentage { get; }
            bool CalculationFinished { get; set; }
            DataTable DtCalculationUpdate { get; set; }
            bool ResponseWritten { get; set; }
            bool Abort { get; set; }
            bool StartExcel { get; set; }
            bool ExcelIsWorking { get; set; }
            bool ExcelHasFinished { get; set; }
            Guid PK_Export { get; set; }
            int ExcelPercentage { get; }
            string MessageKey { get; set; }
            string Message { get; set; }
            bool HasError { get; set; }
        }

        public class CO2ExportProgress : ICO2ExportProgress
        {
            public Guid ExportJob { get; set; }

            /// <summary>
            /// Anzahl Aufgaben beim Excelexport
            /// </summary>
            public int CalculationCount { get; set; }
            /// <summary>
            /// Wieweit ist die Annalyse aktuell..
            /// </summary>
            public int CalculationStep { get; set; }

            /// <summary>
            /// von 0 bis 90% bei der berchnung
            /// </summary>
            public int CalculationPercentage
            {
                // Integer arithmetic: step 2 of count 4 gives 2*90*1000 = 180000, /4 = 45000,
                // /1000 = 45; a count of 0 reports 1.
                get { return (CalculationCount == 0) ? 1 : CalculationStep * 90 * 1000 / CalculationCount / 1000; }
            }

            public bool CalculationFinished { get; set; }
            /// <summary>
            /// gibt es verschobene einträge
            /// </summary>
            public DataTable DtCalculationUpdate { get; set; }

            public bool ResponseWritten { get; set; }

            /// <summary>
            /// Schalter von außen, wenn der Export abgebrochen werden soll
            /// </summary>
            public bool Abort { get; set; }

            /// <summary>
            /// wird beim 1. request auf ExcelProgress gesetzt
            /// </summary>
            public bool StartExcel { get; set; }

            // excel launch steps
            public bool ExcelInitialized { get; set; }
            /// <summary>
            /// Process zu tun haben
            /// </summary>
            public bool ExcelIsWorking { get; set; }
            public bool ExcelHasFinished { get; set; }
            public Guid PK_Export { get; set; }

            /// <summary>
            /// The last tenth of the range reuses CalculationStep and CalculationCount: step 1 of
            /// count 4 gives 90 + 10000/4/1000 = 92, and a count of 0 gives 90.
            /// </summary>
            public int ExcelPercentage
            {
                // wenn anzahl vorgänge 0 macht im vorgang steht nicht 4/0 sonder 4 da count eins liefert auch wenn keine aufgaben vorhanden sind
                get { return (CalculationCount > 0) ? 90 + CalculationStep * 10 * 1000 / CalculationCount / 1000 : 90; }
            }
            public string MessageKey { get; set; }
            public string Message { get; set; }
            public bool HasError { get; set; }
            public bool XlsFileReady { get; set; }
        }
        #endregion
        #endregion
    }
}
