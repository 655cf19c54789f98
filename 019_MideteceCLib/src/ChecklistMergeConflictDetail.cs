/*
 * Loads, copies and saves one checklist's merge-conflict state, keeping every set of rows as a
 * named table in the shared DsDaten data set. A default (left) set of tables holds the user's
 * saved resolution, and a conflict (right) set holds the clashing values. GetData reads the header
 * rows for PK_KontrolleCheckliste and sets the merge-conflict and default keys that the later load
 * and save methods use. When no header was saved, GetConflictData creates one through a stored
 * procedure and calls CopyDataToCurrent, which reads the conflict tables, so GetOnlineData must
 * have filled them first. The save methods flag rows with a mergeConflict column and write the
 * default tables in one transaction, rolling back and rethrowing on failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;
using System.Data;
using Newtonsoft.Json.Linq;
using System.ComponentModel;

namespace Midetec.eCLib
{
    /// <summary>
    /// The instance state (the three keys and HasCustomFields) is set by the load methods and read
    /// by the copy and save methods, so calls on one instance must follow the order load, copy,
    /// save for the same checklist.
    /// </summary>
    public class ChecklistMergeConflictDetail : eCDataLib, IDataLib
    {
        /// <summary>
        /// Name of the header table loaded by GetData; its Default column separates the user's
        /// saved row (1) from the other rows (0).
        /// </summary>
        public const string DataTableName = "ChecklistMergeConflictDetail";

        /// <summary>
        /// Selects table names: left picks the ...Default and main measure tables, right picks the
        /// ...Conflict and ...MergeConflict tables in GetConflictData and loadCustomFields.
        /// </summary>
        public enum Position
        {
            left,
            right
        };

        /// <summary>
        /// Written only by loadCustomFields, so it reflects the last load; CopyDataToCurrent uses
        /// it to choose between copying custom-field rows and rebuilding measure rows.
        /// </summary>
        bool hasCustomFields;
        public bool HasCustomFields
        {
            get { return hasCustomFields; }
            private set { hasCustomFields = value; }
        }

        /// <summary>
        /// False after GetConflictData had to insert a new header row, true when a saved header
        /// already existed.
        /// </summary>
        public bool IsDefaultSaved
        {
            get;
            private set;
        }
        public bool IsMergeCheckpoint
        {
            get;
            set;
        }

        /// <summary>
        /// The DataTableCollection indexer returns null for an unknown name, so this is null until
        /// GetDaten_FristBezugZeitpunktCmb has added the table.
        /// </summary>
        public System.Data.DataTable HilFristBezugZeitpunktCmb
        {
            get { return DsDaten.Tables["hilFristBezugZeitpunktCmb"]; }
        }
        /// <summary>
        /// Null until GetDaten_Ergebnisse has run; that method also treats an empty table as not
        /// loaded.
        /// </summary>
        public System.Data.DataTable HilErgebnis
        {
            get { return DsDaten.Tables["hilErgebnis"]; }
        }

        /// <summary>
        /// Primary key of the checkmerge conflict record.
        /// </summary>
        public Guid PK_KontrolleChecklisteMergeConflict { get; set; }
        /// <summary>
        /// Primary key of the user's default checklist record. 
        /// Note - the default pk doesn't always hold the same value as checklist pk.
        /// </summary>
        public Guid PK_KontrolleChecklisteDefault { get; private set; }
        /// <summary>
        /// Primary key of the checklist. 
        /// This is used to link the default and clashing records .
        /// </summary>
        public Guid PK_KontrolleCheckliste { get; set; }

        /// <summary>
        /// checklist customfield data - can be either default or clashing values
        /// </summary>
        public System.Data.DataTable KontrolleChecklisteCustomFieldResultSet
        { get; set; }

        /// <summary>
        /// Builds a new DsMeta with the currency list and the lookup tables; the currency and
        /// ZeitEinheit tables get an extra nothing-selected row.
        /// </summary>
        public override void GetMetaDaten()
        {
            System.Data.DataSet ds = DsMeta = new System.Data.DataSet();

            System.Data.DataTable dt_Waehrung = GetAlleWaehrungen();
            InsertRowForNothingSelected(dt_Waehrung);
            ds.Tables.Add(dt_Waehrung);

            ds.Tables.Add(GetHilfsDatenLeer("AbweichungKategorie", eCDataLib.StDeletedRow.Show));
            ds.Tables.Add(GetHilfsDatenLeer("Kontrollbegleitung", eCDataLib.StDeletedRow.Show));
            ds.Tables.Add(GetHilfsDatenText("ZeitEinheit"));
            // Looks the table up as hilZeitEinheit, so this relies on GetHilfsDatenText giving the
            // table just added that name.
            InsertRowForNothingSelected(ds.Tables["hilZeitEinheit"]);
            ds.Tables.Add(GetHilfsDaten("KontrollModus", eCDataLib.StDeletedRow.Show));
        }

        public void GetDaten(string[] args)
        {
        }

        /// <summary>
        /// PK_KontrolleCheckliste must be set before the call, since it keys the header load; the
        /// parameter only keys the FristBezugZeitpunkt lookup.
        /// </summary>
        public void GetData(Guid PK_KonZertSammelauftrag)
        {
            addDsTable(DataTableName, PK_KontrolleCheckliste.ToString());

            // Only a row with Default = 1 counts as the user's saved resolution.
            DataRow[] rows = DsDaten.Tables[DataTableName].Select("Default = 1");
            // Exactly one default row is required; with zero or, say, two such rows the key
            // becomes Guid.Empty, which makes GetConflictData insert a new header later.
            if (rows.Length == 1)
            {
                // Both keys start equal here; CopyDataToCurrent and the non-import saves key rows
                // by PK_KontrolleChecklisteDefault.
                PK_KontrolleChecklisteMergeConflict
                    = PK_KontrolleChecklisteDefault
                    = rows.First<DataRow>().Field<Guid>("PK_KontrolleCheckListeMergeConflict");
            }
            else
            {
                // default not saved
                PK_KontrolleChecklisteMergeConflict = Guid.Empty;
            }

            // we don't need the default row anymore - remove it so we don't have to pay attention to it in the future
            DsDaten.Tables[DataTableName].DefaultView.RowFilter = "Default = 0";

            // The sanction model and sanction level lookups are fetched again on every call, each
            // given a nothing-selected row before being added under its hil name.
            IDataAccessObject cmdSanktionsstufenModell = getDataAccessObject("SanktionsstufenModell");
            DataTable dtSanktionsstufenModell = cmdSanktionsstufenModell.GetDaten();
            dtSanktionsstufenModell.TableName = "hilSanktionsstufenModell";
            InsertRowForNothingSelected(dtSanktionsstufenModell);
            addDsTable(dtSanktionsstufenModell, true, false, false);

            IDataAccessObject cmdSanktionsStufe = getDataAccessObject("SanktionsStufe");
            DataTable dtSanktionsStufe = cmdSanktionsStufe.GetDaten();
            dtSanktionsStufe.TableName = "hilSanktionsStufe";
            InsertRowForNothingSelected(dtSanktionsStufe);
            addDsTable(dtSanktionsStufe, true, false, false);

            // The FristBezugZeitpunkt lookup is merged into any existing table, while the result
            // lookup is loaded only when missing or empty.
            GetDaten_FristBezugZeitpunktCmb(PK_KonZertSammelauftrag);
            GetDaten_Ergebnisse();
        }

        /// <summary>
        /// Copy the loaded conflict data to the user's default
        /// </summary>
        public void CopyDataToCurrent()
        {
            // Clearing first makes the default header table end up with exactly the conflict rows
            // instead of a mix of old and new.
            DsDaten.Tables["KontrolleCheckListeMergeConflictDefault"].Clear();

            foreach (DataRow dr in DsDaten.Tables["KontrolleCheckListeMergeConflictConflict"].Rows)
            {
                // SetField changes the conflict row itself before ImportRow copies it, so the
                // conflict table also ends up holding the default key.
                dr.SetField("PK_KontrolleChecklisteMergeConflict", this.PK_KontrolleChecklisteDefault);
                DsDaten.Tables["KontrolleCheckListeMergeConflictDefault"].ImportRow(dr);
            }

            if (HasCustomFields)
            {
                // Clone copies only the schema, so a missing default table starts empty and the
                // Clear below is harmless.
                if (!DsDaten.Tables.Contains("KontrolleChecklisteCustomFieldResultSetDefault"))
                {
                    DataTable dt = DsDaten.Tables["KontrolleChecklisteCustomFieldResultSetMergeConflict"].Clone();
                    dt.TableName = "KontrolleChecklisteCustomFieldResultSetDefault";
                    addDsTable(dt);
                }
                DsDaten.Tables["KontrolleChecklisteCustomFieldResultSetDefault"].Clear();
                foreach (DataRow dr in DsDaten.Tables["KontrolleChecklisteCustomFieldResultSetMergeConflict"].Rows)
                {
                    // Rekeys each custom-field row to the default record before copying it, as for
                    // the header rows above.
                    dr.SetField("FK_KontrolleCheckListe", PK_KontrolleChecklisteDefault);
                    DsDaten.Tables["KontrolleChecklisteCustomFieldResultSetDefault"].ImportRow(dr);
                }
            }
            else
            {
                // if there are no custom field records, we need to restore any deleted FlaggenPool records removed by the trigger
                // get list of deleted saved (online) rows
                DataTable dtOnline = addDsTable("KontrolleCheckListeZuAbweichungMassnahme", "KontrolleCheckListeZuAbweichungMassnahmeXXXOnline", false,
                                            PK_KontrolleCheckliste.ToString(), "0", null);
                // The online rows were loaded into the separate ...XXXOnline table first, so they
                // stay available for lookup after the main measure table is cleared here.
                DsDaten.Tables["KontrolleCheckListeZuAbweichungMassnahme"].Clear();
                foreach (DataRow dr in DsDaten.Tables["KontrolleCheckListeZuAbweichungMassnahmeConflict"].Rows)
                {
                    // Records whether the online row replaced the conflict row; when it did, the
                    // conflict row is not imported.
                    bool found = false;
                    dr.SetField("FK_KontrolleCheckListe", PK_KontrolleChecklisteDefault);
                    // this fixes the disappearing checkpoint bug, but only in the case where JaNein = 0 in both the merge conflicts and the saved online copy
                    if (dr.IsNull("PK_KontrolleChecklisteZuAbweichung") && dr.Field<Int32>("JaNein") == 0)
                    {
                        // Looks for an online row with the same
                        // FK_CheckListeZuAbweichungMassnahme, but only for conflict rows that have
                        // no PK_KontrolleChecklisteZuAbweichung and JaNein 0.
                        DataRow[] onlineRows = dtOnline.Select(String.Format("FK_CheckListeZuAbweichungMassnahme = '{0}'", dr.Field<Guid>("FK_CheckListeZuAbweichungMassnahme")));
                        // If several online rows match, only the first is used.
                        if (onlineRows.Length > 0)
                        {
                            // The online row is imported with JaNein forced to 0 and without the
                            // rekeying applied to conflict rows.
                            onlineRows[0]["JaNein"] = 0;
                            DsDaten.Tables["KontrolleCheckListeZuAbweichungMassnahme"].ImportRow(onlineRows[0]);
                            found = true;
                        }
                    }
                    // Example: a conflict row with JaNein 1, or one that has a
                    // PK_KontrolleChecklisteZuAbweichung, always reaches this branch and is
                    // imported rekeyed.
                    if (!found)
                    {
                        DsDaten.Tables["KontrolleCheckListeZuAbweichungMassnahme"].ImportRow(dr);
                    }
                }
            }
        }

        /// <summary>
        /// KontrolleChecklisteCustomFieldResultSet must be set by the caller and have a primary
        /// key, because DataRowCollection.Find throws MissingPrimaryKeyException without one. The
        /// return value is the new HasCustomFields value.
        /// </summary>
        private bool loadCustomFields(ChecklistMergeConflictDetail.Position pos, bool online, string table)
        {
            DataRow row = KontrolleChecklisteCustomFieldResultSet.Rows.Find(PK_KontrolleCheckliste);
            if (row != null)
            {
                HasCustomFields = true;
                string tableName = "KontrolleChecklisteCustomFieldResultSetDefault";
                // The right position writes into the MergeConflict table, the left position into
                // the Default table.
                if (pos == Position.right)
                    tableName = "KontrolleChecklisteCustomFieldResultSetMergeConflict";
                // Creating or clearing the table leaves it holding only the imported row, which
                // the Rows[0] accesses below rely on.
                if (!DsDaten.Tables.Contains(tableName))
                {
                    DataTable dt = KontrolleChecklisteCustomFieldResultSet.Clone();
                    dt.TableName = tableName;
                    addDsTable(dt);
                }
                else
                {
                    DsDaten.Tables[tableName].Clear();
                }
                this.DsDaten.Tables[tableName].ImportRow(row);
                // For a saved conflict, the ResultSet stored for the merge-conflict key replaces
                // the base value.
                if (!online)
                {
                    // the conflict table should only hold a single row for the clash
                    addDsTable(
                        "CustomFieldsResultSetMergeConflict",
                        PK_KontrolleChecklisteMergeConflict.ToString()
                    );
                    // Loads and filters the saved conflict results by
                    // PK_KontrolleChecklisteMergeConflict.
                    DataRow[] rows
                        = DsDaten.Tables["CustomFieldsResultSetMergeConflict"].Select(
                            String.Format(
                            "FK_KontrolleChecklisteMergeConflict = '{0}'",
                            PK_KontrolleChecklisteMergeConflict));
                    // Only exactly one saved row is used; zero or several rows keep the ResultSet
                    // of the base row.
                    if (rows.Length == 1)
                        DsDaten.Tables[tableName].Rows[0]["ResultSet"] = rows[0]["ResultSet"];
                    else
                        DsDaten.Tables[tableName].Rows[0]["ResultSet"] = row["ResultSet"];
                }
                else
                {
                    // the conflict is online so must use the default (expecting the client to apply any conflict
                    // resolution during update)
                    DsDaten.Tables[tableName].Rows[0]["ResultSet"] = row["ResultSet"];
                }
                return true;
            }
            else
            {
                // Reset explicitly so a true value from an earlier load does not carry over.
                HasCustomFields = false;
                return false;
            }
        }

        /// <summary>
        /// Keyed by the argument, not by PK_KontrolleCheckliste.
        /// </summary>
        public void GetConflictFiles(Guid pkKontrolleCheckliste)
        {
            addDsTable("KontrolleCheckListeConflictFiles", pkKontrolleCheckliste.ToString());
        }

        /// <summary>
        /// Loads the header and measure rows for the merge-conflict key into the table pair chosen
        /// by position, then returns whether custom fields exist.
        /// </summary>
        public bool GetConflictData(ChecklistMergeConflictDetail.Position position)
        {
            string masnahmeTableName = "KontrolleCheckListeZuAbweichungMassnahme";
            string conflictTableName = "KontrolleCheckListeMergeConflictDefault";
            if (position == Position.right)
            {
                masnahmeTableName = "KontrolleCheckListeZuAbweichungMassnahmeConflict";
                conflictTableName = "KontrolleCheckListeMergeConflictConflict";
            }

            addDsTable("KontrolleCheckListeMergeConflict", conflictTableName, false, PK_KontrolleChecklisteMergeConflict.ToString());
            addDsTable("KontrolleCheckListeZuAbweichungMassnahmeFilterMC", masnahmeTableName, false, PK_KontrolleChecklisteMergeConflict.ToString());

            // Guid.Empty comes from GetData finding no single default row.
            if (PK_KontrolleChecklisteMergeConflict == Guid.Empty)
            {
                #region - create a new row
                // The procedure inserts a header for the checklist and user and returns a row
                // whose key becomes both the merge-conflict and default key; Rows[0] requires that
                // it returns at least one row.
                ProzedurParameterCollection pPC = new ProzedurParameterCollection();
                pPC.Add("@PK_KontrolleCheckListe", PK_KontrolleCheckliste);
                pPC.Add("@FK_User", this.User);
                DataTable dataTable = this.ExecuteProcedur("eCert_KontrolleCheckListeMergeConflict@Ins", pPC);
                PK_KontrolleChecklisteMergeConflict
                    = PK_KontrolleChecklisteDefault
                    = dataTable.Rows[0].Field<Guid>("PK_KontrolleCheckListeMergeConflict");
                // copy the online records into the conflict rows
                CopyDataToCurrent();
                IsDefaultSaved = false; // we are in "Deferred Save" mode
                // No custom fields are loaded on this path, so the value comes from the last
                // loadCustomFields call, for example from GetOnlineData.
                return HasCustomFields;
                #endregion
            }
            else
            {
                // A saved header exists, so the custom fields are taken from the saved conflict
                // data (online false).
                IsDefaultSaved = true;
                return loadCustomFields(position, false, masnahmeTableName);
            }
        }

        /// <summary>
        /// Fills the conflict tables with the current online measure and header rows keyed by
        /// PK_KontrolleCheckliste. It then loads the custom fields into the MergeConflict table
        /// using the online value, so CopyDataToCurrent has something to copy.
        /// </summary>
        public bool GetOnlineData(string anmerkung)
        {
            //KontrolleCheckListeZuAbweichungMassnahmeFilter online table will have been called within application.SessionInsert()
            // Get updated Zu Masnahme online data into the conflict dataset tables
            addDsTable("KontrolleCheckListeZuAbweichungMassnahme", "KontrolleCheckListeZuAbweichungMassnahmeConflict",
                false, PK_KontrolleCheckliste.ToString(), "0", null);
            // Get checklist MergeConflict online data into the conflict dataset tables
            addDsTable("KontrolleCheckListeMergeConflict", "KontrolleCheckListeMergeConflictConflict",
                false, PK_KontrolleCheckliste.ToString());
            return loadCustomFields(Position.right, true, "KontrolleCheckListeZuAbweichungMassnahmeConflict");
        }

        public void Update()
        {
        }

        /// <summary>
        /// Needs the default header table and the default custom-field table, each with at least
        /// one row, as CopyDataToCurrent or loadCustomFields leave them.
        /// </summary>
        public void UpdateCustomFields(bool import = false)
        {
            DataTable dtFlaggenConflict = DsDaten.Tables["KontrolleCheckListeMergeConflictDefault"];
            DataTable dtFlaggen = DsDaten.Tables["KontrolleChecklisteCustomFieldResultSetDefault"];

            // add the extra temp columns if not already added
            if (!dtFlaggenConflict.Columns.Contains("PK_KontrolleCheckListeMergeConflict_Arr"))
                dtFlaggenConflict.Columns.Add("PK_KontrolleCheckListeMergeConflict_Arr", typeof(String));

            // Import keys the rows to PK_KontrolleCheckliste and flags them false; otherwise rows
            // are keyed to the default record and flagged true.
            if (import)
            {
                dtFlaggen.Rows[0].SetField<Guid>("FK_KontrolleCheckListe", PK_KontrolleCheckliste);
                if (!dtFlaggen.Columns.Contains("mergeConflict"))
                {
                    DataColumn dc = new DataColumn("mergeConflict", typeof(Boolean));
                    dc.DefaultValue = false;
                    dtFlaggen.Columns.Add(dc);
                }
                // SetField throws on a missing column, and this method adds mergeConflict only to
                // the custom-field table, so the header table must already have it, as Update adds
                // it.
                dtFlaggenConflict.Rows[0].SetField<Guid>("PK_KontrolleCheckListeMergeConflict", PK_KontrolleCheckliste);
                dtFlaggenConflict.Rows[0].SetField<Boolean>("mergeConflict", false);
            }
            else
            {
                dtFlaggen.Rows[0].SetField<Guid>("FK_KontrolleCheckListe", PK_KontrolleChecklisteDefault);
                if (!dtFlaggen.Columns.Contains("mergeConflict"))
                {
                    DataColumn dc = new DataColumn("mergeConflict", typeof(Boolean));
                    dc.DefaultValue = true;
                    dtFlaggen.Columns.Add(dc);
                }
                dtFlaggenConflict.Rows[0].SetField<Boolean>("mergeConflict", true);
            }
            // Both updates share one transaction, so either both tables are written or, after
            // rollback, neither; throw; keeps the original exception. The finally block drops the
            // temporary column whether the save succeeded or failed.
            try
            {
                this.BeginnTran();
                IDataAccessObject cmd;
                cmd = getDataAccessObject("KontrolleCheckListeMergeConflict");
                cmd.Update(DsDaten.Tables["KontrolleCheckListeMergeConflictDefault"]);
                cmd = getDataAccessObject("CustomFieldsResultSetMergeConflict");
                cmd.Update(dtFlaggen);
                this.CommitTran();
            }
            catch
            {
                this.RollBackTran();
                throw;
            }
            finally
            {
                // remove the extra temp column that was added to DataSet
                dtFlaggen.Columns.Remove("mergeConflict");
            }
        }

        /// <summary>
        /// Saves the header and the measure rows with a bulk update. With a key list, the
        /// resolution in the first measure row is first copied onto the measure rows of every
        /// listed checklist.
        /// </summary>
        public void Update(List<Guid> pk_KontrolleCheckliste = null, bool import = false)
        {
            System.Data.DataTable dtMergeConflict = DsDaten.Tables["KontrolleCheckListeMergeConflictDefault"];
            System.Data.DataTable dt = DsDaten.Tables["KontrolleCheckListeZuAbweichungMassnahme"];

            if (pk_KontrolleCheckliste != null)
            {

                // Reloads the measure rows for the merge-conflict key into the main measure table,
                // whose first row supplies the values to spread.
                addDsTable(
                    "KontrolleCheckListeZuAbweichungMassnahmeFilterMC",
                    "KontrolleCheckListeZuAbweichungMassnahme",
                    false,
                    PK_KontrolleChecklisteMergeConflict.ToString());

                // The keys are joined with "|", so two checklists give a single parameter like
                // "guidA|guidB".
                addDsTable(
                    "KontrolleCheckListeZuAbweichungMassnahmeFilter",
                    new string[] {
                        string.Join("|", pk_KontrolleCheckliste),
                        "0"
                    });

                // Update the ZuMassnahme second-dropdowns onto the filter

                System.Data.DataRow drMC = DsDaten.Tables["KontrolleCheckListeZuAbweichungMassnahme"].Rows[0];

                // Explode conflict resolution to selected
                // for each record in the merge conflict filterset - update each record with the second dropdowns selected from the merge conflict record row

                List<string> exponodeColumns = new List<string> () {
                    "JaNein",
                    "FK_KontrollErgebnis",
                    "FK_StKontrollErgebnis",
                    "KontrollErgebnis",
                    "FK_AbweichungKategorie",
                    "Abweichung_Text",
                    "Massnahme_Text",
                    "Wiederholung",
                    "FK_SanktionsstufenModell",
                    "FK_Sanktionsstufe",
                    "Punkte",
                    "Frist",
                    "Zeiteinheit",
                    "MaxDatum",
                    "FK_FristVon",
                    "FK_Funktion",
                    "AnmerkungM",
                    "MassnahmeBeschreibung",
                    "Begruendung"
                };

                // Every row of the filter table gets the 19 listed columns from the first measure
                // row; columns not in the list keep their own values.
                foreach (System.Data.DataRow dr in DsDaten.Tables["KontrolleCheckListeZuAbweichungMassnahmeFilter"].Rows)
                {
                    for (int jj = 0; jj < exponodeColumns.Count; jj++)
                    {
                        dr[exponodeColumns[jj]] = drMC[exponodeColumns[jj]];
                    }
                }
                // From here on, the bulk update writes the listed checklists' rows instead of the
                // single merge set.
                dt = DsDaten.Tables["KontrolleCheckListeZuAbweichungMassnahmeFilter"];
            } 


            // add the extra temp columns if not already added
            if (!dtMergeConflict.Columns.Contains("PK_KontrolleCheckListeMergeConflict_Arr"))
                dtMergeConflict.Columns.Add("PK_KontrolleCheckListeMergeConflict_Arr", typeof(String));
            // Added without a default and not removed afterward, so later calls find it already
            // present.
            if (!dt.Columns.Contains("mergeConflict"))
                dt.Columns.Add("mergeConflict", typeof(Boolean));

            // With a key list, the rows keep their own FK_KontrolleCheckListe (null is passed),
            // and the header's _Arr column carries the joined keys. Without one, the rows are
            // keyed to PK_KontrolleCheckliste.
            if (import)
            {
                if (pk_KontrolleCheckliste != null)
                    updateBulkTable(dt, null, false);
                else
                    updateBulkTable(dt, PK_KontrolleCheckliste, false);
                dtMergeConflict.Rows[0].SetField<Guid>("PK_KontrolleCheckListeMergeConflict", PK_KontrolleCheckliste);
                dtMergeConflict.Rows[0].SetField<Boolean>("mergeConflict", false);
                // MergeConflictUnderlyingPks will be null if Merge Conflict dataset is not submitted
                if (pk_KontrolleCheckliste != null)
                    dtMergeConflict.Rows[0].SetField<string>("PK_KontrolleCheckListeMergeConflict_Arr", String.Join("|", pk_KontrolleCheckliste.ToArray()));
                else
                    dtMergeConflict.Rows[0].SetField<string>("PK_KontrolleCheckListeMergeConflict_Arr", null);
            }
            else
            {
                // Non-import saves key every row to the default record, flag it true and leave
                // _Arr null.
                updateBulkTable(dt, PK_KontrolleChecklisteDefault, true);
                dtMergeConflict.Rows[0].SetField<Boolean>("mergeConflict", true);
                dtMergeConflict.Rows[0].SetField<string>("PK_KontrolleCheckListeMergeConflict_Arr", null);
            }

            // The header update and the bulk update commit or roll back together.
            try
            {
                this.BeginnTran();
                IDataAccessObject cmd;
                cmd = getDataAccessObject("KontrolleCheckListeMergeConflict");
                cmd.Update(DsDaten.Tables["KontrolleCheckListeMergeConflictDefault"]);
                cmd = getDataAccessObject("KontrolleCheckListeZuAbweichungMassnahme");
                cmd.BulkUpdate(dt);
                this.CommitTran();
            }
            catch
            {
                this.RollBackTran();
                throw;
            }
        }

        /// <summary>
        /// A null argument leaves that column untouched, so (dt, null, false) changes only
        /// mergeConflict on every row.
        /// </summary>
        private void updateBulkTable(DataTable dt, Guid? PK_KontrolleChecklisteDefault, Boolean? isMergeConflict)
        {
            foreach (System.Data.DataRow dr in dt.Rows)
            {
                if (PK_KontrolleChecklisteDefault.HasValue)
                    dr.SetField<Guid>("FK_KontrolleCheckListe", PK_KontrolleChecklisteDefault.Value);
                if (isMergeConflict.HasValue)
                    dr.SetField<Boolean>("mergeConflict", isMergeConflict.Value);
            }
        }

        /// <summary>
        /// Sends one row per document key; an empty list still runs the update with an empty table.
        /// </summary>
        public void UpdateFiles(List<Guid> pk_DocumenteOnsite)
        {
            try
            {
                DataTable dtFiles = new DataTable("KontrolleCheckListeConflictFiles");
                dtFiles.Columns.Add("PK_DocumenteOnsite", typeof(Guid));
                foreach (Guid fk_da in pk_DocumenteOnsite)
                {
                    DataRow dr = dtFiles.NewRow();
                    dr.SetField<Guid>("PK_DocumenteOnsite", fk_da);
                    dtFiles.Rows.Add(dr);
                    // AcceptChanges followed by SetModified leaves each new row in the Modified
                    // state rather than Added, so Update handles it as a change to an existing
                    // row.
                    dr.AcceptChanges();
                    dr.SetModified();
                }
                this.BeginnTran();
                IDataAccessObject cmd;
                cmd = getDataAccessObject("KontrolleCheckListeConflictFiles");
                cmd.Update(dtFiles);
                this.CommitTran();
            }
            catch
            {
                this.RollBackTran();
                throw;
            }
        }

        /// <summary>
        /// The checklist keys are joined with "|" into one procedure parameter, and the cleanup
        /// runs in its own transaction.
        /// </summary>
        public void CleanupMergeConflict(Guid PK_KonZertSammelauftrag, List<Guid> PK_KontrolleCheckListes)
        {
            try
            {
                string pk = string.Join("|", PK_KontrolleCheckListes);
                ProzedurParameterCollection pPC = new ProzedurParameterCollection();
                pPC.Add("@PK_KonZertSammelauftrag", PK_KonZertSammelauftrag);
                pPC.Add("@FK_KontrolleCheckListe", pk);
                pPC.Add("@FK_User", User);

                this.BeginnTran();
                this.ExecuteProcedur("eCert_KontrolleCheckListeMergeConflict@CleanUp", pPC);
                this.CommitTran();
            }
            catch
            {
                this.RollBackTran();
                throw;
            }
        }

        /// <summary>
        /// Expects JSON with a "control" key naming a column of the main measure table and a
        /// "value" key, and writes into that table's first row; a missing key throws
        /// KeyNotFoundException.
        /// </summary>
        public void updateData(string jsonData)
        {
            // deserialize the json data posted:
            JObject o = JObject.Parse(jsonData);
            // ToObject needs every property value in the object to convert to a string.
            Dictionary<string, string> d = o.Root.ToObject<Dictionary<string, string>>();

            DataRow row = DsDaten.Tables["KontrolleCheckListeZuAbweichungMassnahme"].Rows[0];
            Type colType = DsDaten.Tables["KontrolleCheckListeZuAbweichungMassnahme"].Columns[d["control"].ToString()].DataType;
            bool nullAllowed = DsDaten.Tables["KontrolleCheckListeZuAbweichungMassnahme"].Columns[d["control"]].AllowDBNull;
            // convert the string[] to the specified type:
            object convertedValue;
            // An empty value becomes DBNull only when the column allows null; otherwise it goes to
            // the converter. Example: for an Int32 column, "5" converts to 5.
            if (string.IsNullOrEmpty(d["value"]) & nullAllowed) convertedValue = DBNull.Value;
            else convertedValue = TypeDescriptor.GetConverter(System.Type.GetType(colType.FullName)).ConvertFromInvariantString(d["value"]);
            row[d["control"]] = convertedValue;
        }

        /// <summary>
        /// Loads the result lookup only when it is missing or empty; the nothing-selected row is
        /// added only outside the web app.
        /// </summary>
        public DataTable GetDaten_Ergebnisse()
        {
            DataTable dt = HilErgebnis;
            if (dt == null || dt.Rows.Count == 0)
            {
                dt = addDsTable("STKontrollErgebnis", "hilErgebnis", true, false, "");

                if (!ApplicationSettings.IsWebApp)
                    dt = InsertRowForNothingSelected(dt);
            }
            return dt;
        }
        /// <summary>
        /// Always fetches the lookup. The first time, it adds a nothing-selected row at index 0 and
        /// keys the table on FK_WfSchritt. Later calls merge on that key: matching rows are
        /// overwritten, new rows are added, and rows absent from the new data remain. AcceptChanges
        /// keeps the merge from showing as pending changes.
        /// </summary>
        public DataTable GetDaten_FristBezugZeitpunktCmb(Guid PK_KonZertSammelAuftrag)
        {
            DataTable dt = HilFristBezugZeitpunktCmb;
            DataTable dtNew = getDataAccessObject("FristBezugZeitpunktCmb").GetDaten(PK_KonZertSammelAuftrag.ToString(), "hilFristBezugZeitpunktCmb");
            if (dt == null)
            {
                InsertRowForNothingSelected(dtNew, 0);
                dt = addDsTable(dtNew);
                dt.PrimaryKey = new DataColumn[] { dt.Columns["FK_WfSchritt"] };
            }
            else
            {
                dtNew.PrimaryKey = new DataColumn[] { dtNew.Columns["FK_WfSchritt"] };
                dt.Merge(dtNew, false);
            }
            dt.AcceptChanges();
            return dt;
        }
    }
}
