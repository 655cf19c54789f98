/*
 * Prepares a bulk edit of several Sammelauftrag orders and writes the chosen values back to them.
 * The constructor builds a single-row "EditFields" table in which every value column has an
 * Activated_ flag. GetData loads the orders and uses the workflow-step field rules to decide, per
 * group, whether it is editable, read-only or hidden. It also prefills values common to all orders
 * and chooses the Kontrollstelle and Kontrollor defaults. The results go into InitConfig and the
 * "GroupVisibilities" table. UpdateData copies each activated field into every order row and saves
 * them in one transaction; it depends on InitConfig, so GetData must run first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Midetec.Core;
using Midetec.Core.Data;
using Midetec.Core.Diagnostics;
using Midetec.eCLib.KontrollEinteilung;

namespace Midetec.eCLib.InspectionBodyPortal
{
    public class InspectionOrderQuickEdit : InspectionOrderQuickBase
    {
        public const string DataTableNameAuftraege = "InspectionOrderQuickEdit";
        public const string DataTableEditFields = "EditFields";
        public const string DataTableGroupVisibilities = "GroupVisibilities";
        private readonly KontrollEinteilungAuftragsdaten _objKontrollEinteilungAuftragsdaten;
        private readonly KontrollEinteilung.KontrollEinteilung _objKontrollEinteilung;
        private bool _allowEditSpecialFields;

        public DataTable DtEditFields => Daten.Tables[DataTableEditFields];

        public DataTable DtKonZertAuftraege => Daten.Tables[DataTableNameAuftraege];

        public DataTable DtGroupVisibilities => Daten.Tables[DataTableGroupVisibilities];

        public DataRow DrEditFields => DtEditFields.Rows[0];

        public bool WarningMultipleWorkflowstepsActive { get; private set; }

        public Guid FixedKontrollstelle { get; set; }

        public GroupNameEnum AvailableGroups { get; set; }

        public List<Guid> KonZertSammelauftragList { get; private set; }
        
        public bool CanEditSpecialFields { get; private set; }

        public List<GroupNameEnum> AllGroups = new List<GroupNameEnum>();

        /// <summary>
        /// Per-group display state, built by GetData and read by UpdateFields; indexing a group
        /// that is not in it throws KeyNotFoundException.
        /// </summary>
        private Dictionary<GroupNameEnum, GroupInitConfig> InitConfig = new Dictionary<GroupNameEnum, GroupInitConfig>();

        private readonly List<GroupNameEnum> _specialFieldsList = new List<GroupNameEnum>
        {
            GroupNameEnum.Dienstleistungen,
            GroupNameEnum.Kontrollstelle,
            GroupNameEnum.Kontrollart
        }; 

        public InspectionOrderQuickEdit(List<Guid> konZertSammelauftragList)
        {
            KonZertSammelauftragList = konZertSammelauftragList;
            _objKontrollEinteilungAuftragsdaten = new KontrollEinteilungAuftragsdaten();
            var objKontrollEinteilung = new KontrollEinteilung.KontrollEinteilung("KE");
            _objKontrollEinteilung = new KontrollEinteilung.KontrollEinteilung("KE");
            // Adds the metadata of KontrollEinteilungAuftragsdaten to this object's metadata set.
            DsMetaDaten.Merge(_objKontrollEinteilungAuftragsdaten.DsMetaDaten);
            // The setting defaults to false and is one of the three conditions for
            // CanEditSpecialFields.
            _allowEditSpecialFields = LoadEinstellung<bool>("InspectionAssignmentAllowEditSpecialInspectionFields", false);
            
            // Lists every GroupNameEnum value, so GetData builds a config for each group.
            foreach (Object item in Enum.GetValues(typeof(GroupNameEnum)))
                AllGroups.Add((GroupNameEnum)item);
            // Anzeigetabelle erstellen
            CreateEditTable();
        }

        public void GetData()
        {
            // The order keys reach the query as one comma-separated string.
            string all = string.Join(",", KonZertSammelauftragList);
            FillDaten(DataTableNameAuftraege, new[] { all });
            var rows = DtKonZertAuftraege.Select();

            var distinctWorkflowSteps =
                rows.Select(r => (Guid) r["FK_WfSchritt"]).Distinct().ToArray();
            
            // True only when the setting allows it and every loaded order is in the
            // AuftragErstelltKey step. Orders spread over two steps, or no orders loaded, give
            // false.
            CanEditSpecialFields =  _allowEditSpecialFields
                                      && distinctWorkflowSteps.Count() == 1
                                      && distinctWorkflowSteps.First() == AuftragErstelltKey;

            // Field rules of the Sammelauftrag workflow: rows holding a Bezeichnung (the group
            // name) and an FK_WorkflowSchritt, which CheckFieldEditable searches.
            var dtFieldsForWorkflow = _objKontrollEinteilung.GetFieldsForWorkflow(PkWorkflowKonZertSammelauftrag.ToString());

            InitConfig.Clear();
            foreach (GroupNameEnum group in AllGroups)
            {
                var groupName = group.ToString();
                var editMode = CheckFieldEditable(dtFieldsForWorkflow, distinctWorkflowSteps, groupName);
                // A read-only group means the orders' steps disagree on that field, and the caller
                // is warned through this flag.
                if (editMode == FieldEditableMode.ReadOnly)
                    WarningMultipleWorkflowstepsActive = true;

                // Activated always starts false, and AllowDeactivate mirrors Enabled.
                InitConfig.Add(group, new GroupInitConfig
                {
                    Visible = editMode != FieldEditableMode.Hidden,
                    Enabled = editMode == FieldEditableMode.Editable,
                    Activated = false,
                    AllowDeactivate = editMode == FieldEditableMode.Editable
                });
            }
            
            var dtGroupVisibilities = new DataTable(DataTableGroupVisibilities);
            AddColumnWithValuesToDataTable(dtGroupVisibilities, "Name", typeof(string), "", false);
            AddColumnWithValuesToDataTable(dtGroupVisibilities, "Visible", typeof(bool), false, false);
            AddColumnWithValuesToDataTable(dtGroupVisibilities, "Enabled", typeof(bool), false, false);
            AddColumnWithValuesToDataTable(dtGroupVisibilities, "Activated", typeof(bool), false, false);
            AddColumnWithValuesToDataTable(dtGroupVisibilities, "AllowDeactivate", typeof(bool), false, false);
            // Name is the primary key, so each group has exactly one row.
            dtGroupVisibilities.PrimaryKey = new DataColumn[] { dtGroupVisibilities.Columns[0] };
            addDsTable(dtGroupVisibilities);

            // Runs before the defaults below, so where FkKontrollstelle or FkKontrollor is set
            // there, it overwrites the prefilled common value.
            FillCommonData();

            // Wenn nur eine Kontrollstelle in den Sammelaufträgen zu finden ist, dann soll diese vorgeschlagen werden
            var allKontrollstellen =
                DtKonZertAuftraege.Select("FK_Kontrollstelle IS NOT NULL");

            var distinctKontrollstellen = allKontrollstellen
                .Select(r => (Guid) r["FK_Kontrollstelle"])
                .Distinct()
                .ToArray();

            var hasMultipleKontrollstellen = false;

            // A FixedKontrollstelle wins. Otherwise the single Kontrollstelle found on the orders
            // is used. When there are several, only the inspectors shared by all of them are
            // loaded, and the prefill leaves FkKontrollstelle empty because the values differ.
            if (FixedKontrollstelle != Guid.Empty)
                FkKontrollstelle = FixedKontrollstelle;
            else
            {
                if (distinctKontrollstellen.Length == 1)
                    FkKontrollstelle = distinctKontrollstellen[0];
                else if (distinctKontrollstellen.Length > 1)
                {
                    hasMultipleKontrollstellen = true;
                    GetKontrolloreZuKontrollstellen(distinctKontrollstellen.ToList());
                }
            }

            // With a Kontrollstelle, its inspectors are loaded. With none, a new random Guid is
            // passed so that the inspector table still exists in Daten for the row count check
            // below.
            if (FkKontrollstelle != Guid.Empty)
                GetKontrolloreZuKontrollstelle(FkKontrollstelle);
            else if (!hasMultipleKontrollstellen)
                GetKontrolloreZuKontrollstelle(Guid.NewGuid());

            if (InitConfig[GroupNameEnum.Kontrollor].Visible)
            {
                // nur wenn alle Kontrollore gleich sind, soll Combo per Default gefüllt sein!
                var allKontrollore =  DtKonZertAuftraege.Select("FK_Kontrollor IS NOT NULL");

                var distinctKontrollore = allKontrollore
                    .Select(r => (Guid) r["FK_Kontrollor"])
                    .Distinct()
                    .ToArray();

                // Prefills only when one inspector is found and every order has one. For example,
                // three orders where two share an inspector and the third has none give one
                // distinct value but no prefill.
                if (distinctKontrollore.Length == 1 && allKontrollore.Length == DtKonZertAuftraege.Rows.Count)
                {
                    FkKontrollor = distinctKontrollore[0];
                }
                else if (distinctKontrollore.Length > 1) 
                    InitConfig[GroupNameEnum.Kontrollor].Visible = false ;
                
                // keine Kontrollore zur Kontrollstelle vorhanden
                if (Daten.Tables["KontrollorZuKSt"].Rows.Count == 0)
                    InitConfig[GroupNameEnum.Kontrollor].Visible = false;
            }
            
            
            // Writes one GroupVisibilities row per group from its final InitConfig state.
            foreach (GroupNameEnum group in InitConfig.Keys)
            {
                DataRow drVisibility = dtGroupVisibilities.NewRow();
                drVisibility.SetFieldI("Name", group, false);

                // A group that is visible but neither enabled, activated nor deactivatable is
                // hidden. Since Activated starts false and AllowDeactivate equals Enabled, this
                // hides every read-only group.
                if (InitConfig[group].Visible
                    && !InitConfig[group].Enabled
                    && !InitConfig[group].Activated
                    && !InitConfig[group].AllowDeactivate)
                    InitConfig[group].Visible = false;

                drVisibility.SetFieldI("Visible", InitConfig[group].Visible, false);
                drVisibility.SetFieldI("Enabled", InitConfig[group].Enabled, false);
                drVisibility.SetFieldI("Activated", InitConfig[group].Activated, false);
                drVisibility.SetFieldI("AllowDeactivate", InitConfig[group].AllowDeactivate, false);

                dtGroupVisibilities.Rows.Add(drVisibility);
            }
            
        }

        private void FillCommonData()
        {
            // Prefills only the order columns that also exist in the edit table; a null result
            // keeps the column's default.
            foreach (DataColumn column in DtKonZertAuftraege.Columns)
            {
                if (DtEditFields.Columns.Contains(column.ColumnName))
                {
                    // For the three note columns, differing values are shown as a localized hint
                    // text in place of a value.
                    var showDiffMsg = column.ColumnName == "AnmerkungKontrollor"
                                      || column.ColumnName == "AnmerkungKontrollor2"
                                      || column.ColumnName == "AnmerkungZertifizierer";
                    
                    var cellValue = GetCommonCellValues(DtKonZertAuftraege.Select(), column.ColumnName, showDiffMsg);

                    if (cellValue != null)
                        DrEditFields[column.ColumnName] = cellValue;
                }
            }
        }

        /// <summary>
        /// Returns the first row's value when all rows agree in string form; otherwise it returns
        /// null, or the "InfoTextDifferentValues" text when showDiffMsg is set. No rows give null.
        /// DBNull turns into an empty string, so a null note and an empty note count as equal.
        /// </summary>
        private object GetCommonCellValues(IEnumerable<DataRow> rows, string column, bool showDiffMsg = false)
        {
            object rslt = null;
            bool first = true;

            foreach (DataRow row in rows)
            {
                if (first)
                    rslt = row[column];
                else
                {
                    var cellValue = row[column].ToString();
                    var ct = rslt.ToString();

                    if (cellValue != ct)
                    {
                        if (showDiffMsg)
                            return AttributBez(DataTableNameAuftraege, "InfoTextDifferentValues");

                        return null;
                    }
                }
                first = false;
            }

            // TimeSpan values become a DateTime on the base day of the PlandatumZeit default,
            // keeping only hours and minutes. So 08:30:45 becomes 08:30 on that day, and days and
            // seconds are dropped.
            if (rslt != null && rslt.GetType() == typeof(TimeSpan))
            {
                var timeSpan = (TimeSpan) rslt;
                DateTime dtTest = new DateTime(1900, 1, 1);
                dtTest = dtTest.AddHours(timeSpan.Hours);
                rslt = dtTest.AddMinutes(timeSpan.Minutes);
            }
                
            return rslt;
        }

        /// <summary>
        /// Returns Editable when the workflow lists the field for every step of the orders,
        /// ReadOnly when it lists it for only some, and Hidden when it lists it for none or there
        /// are no steps. For example, steps A and B with the field listed only for A give ReadOnly.
        /// notAllRecordsOK stays true only while every step has a matching row.
        /// </summary>
        private FieldEditableMode CheckFieldEditable(DataTable dtFieldsForWorkflow, IEnumerable<Guid> distinctWorkflowSteps, string field)
        {
            var notAllRecordsOK = true;
            var someRecordsOK = false;
            foreach (Guid step in distinctWorkflowSteps)
            {
                if (dtFieldsForWorkflow.Select($"Bezeichnung = '{field}' and FK_WorkflowSchritt = '{step}'").Length == 0)
                    notAllRecordsOK = false;
                else 
                    someRecordsOK = true;
            }

            if (notAllRecordsOK && someRecordsOK)
                return FieldEditableMode.Editable;
            if (someRecordsOK)
                return FieldEditableMode.ReadOnly;
            return FieldEditableMode.Hidden;
        }
        
        private enum FieldEditableMode
        {
            Hidden = 0,
            ReadOnly = 1,
            Editable = 2,
        }

        public enum GroupNameEnum
        {
            Kontrolldatum,
            Versendedatum,
            Kontrollergebnisse,
            KonzertSaison,
            Kontrollstelle,
            Kontrollor,
            KontrolleVonBis,
            Zertifizierer,
            ZertifizierungVonBis,
            Kontrollart,
            Kontrolldauer,
            Buchungsdatum,
            Plandatum,
            PlandatumZeit,
            Reviewer,
            Erhaltendatum,
            Kontakttage,
            Prioritaet,
            Prioritaet2,
            HinweisKO1,
            HinweisKO2,
            HinweisZert,
            Probennahme,
            Dienstleistungen,
            Info1,
            Info2,
            MoveToInfoportal,
            PlanStartDate,
            DurationPlanned,
            TargetTime,
            Hauptverantwortlicher,
            LeitfadenReihungMerge
        }

        private void CreateEditTable()
        {
            var dtEditFields = new DataTable(DataTableEditFields);

            // Defaults of the single edit row; the Activated_ flags added below decide which of
            // these values UpdateData writes.
            AddColumnWithValuesToDataTable(dtEditFields, "FK_Kontrollstelle", typeof(Guid), Guid.Empty, false);
            AddColumnWithValuesToDataTable(dtEditFields, "FK_Kontrollor", typeof(Guid), Guid.Empty, false);
            AddColumnWithValuesToDataTable(dtEditFields, "Plandatum", typeof(DateTime), DBNull.Value, false);
            AddColumnWithValuesToDataTable(dtEditFields, "PlandatumZeit", typeof(DateTime), new DateTime(1900, 1, 1, 0, 0, 0), false);
            AddColumnWithValuesToDataTable(dtEditFields, "KontrolleVon", typeof(DateTime), DBNull.Value, false);
            AddColumnWithValuesToDataTable(dtEditFields, "KontrolleBis", typeof(DateTime), DBNull.Value, false);
            AddColumnWithValuesToDataTable(dtEditFields, "Kontrolldauer", typeof(decimal), DBNull.Value, false);
            AddColumnWithValuesToDataTable(dtEditFields, "AutoCalcKonDauer", typeof(bool), false, false);
            AddColumnWithValuesToDataTable(dtEditFields, "DatumKontrollaktVersendet", typeof(DateTime), DBNull.Value, false);
            AddColumnWithValuesToDataTable(dtEditFields, "DatumKontrollaktErhalten", typeof(DateTime), DBNull.Value, false);
            AddColumnWithValuesToDataTable(dtEditFields, "KontaktTage", typeof(int), DBNull.Value, false);
            AddColumnWithValuesToDataTable(dtEditFields, "FK_Prioritaet", typeof(int), 3032345, false);
            AddColumnWithValuesToDataTable(dtEditFields, "AnmerkungKontrollor", typeof(string), "", false);
            AddColumnWithValuesToDataTable(dtEditFields, "AnmerkungKontrollor2", typeof(string), "", false);
            AddColumnWithValuesToDataTable(dtEditFields, "AnmerkungZertifizierer", typeof(string), "", false);
            // The one row that DrEditFields and the Fk properties read and write.
            dtEditFields.Rows.Add(dtEditFields.NewRow());

            // Copies the columns into a list first, so the loop can add columns without
            // enumerating the collection it changes.
            var cols = dtEditFields.Columns.Cast<DataColumn>().Select(c => c).ToList();
            foreach (DataColumn col in cols)
            {
                // Each value column gets an Activated_ flag named after it, default false, for
                // example Activated_Plandatum.
                AddColumnWithValuesToDataTable(dtEditFields, "Activated_" + col.ColumnName, typeof(bool), false, false, col.Ordinal + 1);
            }

            addDsTable(dtEditFields);
        }

        #region save data

        public void UpdateData()
        {
            // A field is written only if its group is visible and its flag is set. KontrolleBis
            // follows the Activated_KontrolleVon flag and AutoCalcKonDauer follows
            // Activated_Kontrolldauer, so the date range, and the duration with its
            // auto-calculation flag, are written together.
            UpdateFields("FK_Kontrollor", GroupNameEnum.Kontrollor);
            UpdateFields("KontrolleVon", GroupNameEnum.KontrolleVonBis);
            UpdateFields("KontrolleBis", GroupNameEnum.KontrolleVonBis, "Activated_KontrolleVon");
            UpdateFields("Kontrolldauer", GroupNameEnum.Kontrolldauer);
            UpdateFields("AutoCalcKonDauer", GroupNameEnum.Kontrolldauer, "Activated_Kontrolldauer");
            UpdateFields("Plandatum", GroupNameEnum.Plandatum);
            UpdateFields("PlandatumZeit", GroupNameEnum.PlandatumZeit);
            UpdateFields("DatumKontrollaktVersendet", GroupNameEnum.Versendedatum);
            UpdateFields("DatumKontrollaktErhalten", GroupNameEnum.Erhaltendatum);
            UpdateFields("KontaktTage", GroupNameEnum.Kontakttage);
            UpdateFields("FK_Prioritaet", GroupNameEnum.Prioritaet);
            UpdateFields("AnmerkungKontrollor", GroupNameEnum.HinweisKO1);
            UpdateFields("AnmerkungKontrollor2", GroupNameEnum.HinweisKO2);
            UpdateFields("AnmerkungZertifizierer", GroupNameEnum.HinweisZert);

            try
            {
                // Saves all order rows in one transaction. Any error rolls the transaction back
                // and rethrows the exception, while the copied values stay in the in-memory rows.
                BeginnTran();
                var daoTable = this.getDataAccessObject(DataTableNameAuftraege, true);
                daoTable.Update(DtKonZertAuftraege);
                CommitTran();
            }
            catch (Exception)
            {
                RollBackTran();
                throw;
            }
        }

        private void UpdateFields(string fieldName, GroupNameEnum group, string activeFieldName = "")
        {
            // Skips hidden groups. InitConfig must already be filled by GetData, or this lookup
            // throws KeyNotFoundException.
            if(!InitConfig[group].Visible)
                return;

            if(string.IsNullOrEmpty(activeFieldName))
                activeFieldName = "Activated_" + fieldName;

            var activeField = DrEditFields.FieldI<bool>(activeFieldName);
            if (activeField)
            {
                // Puts the same edit-row value into every loaded order, overwriting values that
                // differed.
                foreach (DataRow row in DtKonZertAuftraege.Rows)
                {
                    var cellValue = DrEditFields[fieldName];
                    row.SetFieldI(fieldName, cellValue, false);
                }
            }
        }
        #endregion save data

        #region Properties

        /// <summary>
        /// Per-group state. GetData maps Editable to Visible, Enabled and AllowDeactivate all true,
        /// ReadOnly to Visible only, and Hidden to none of them.
        /// </summary>
        private class GroupInitConfig
        {
            public bool Visible;
            public bool Enabled;
            public bool Activated;
            public bool AllowDeactivate;
        }

        /// <summary>
        /// Stored in the single edit row, so GetData's default and any change by a caller share the
        /// same cell.
        /// </summary>
        public Guid FkKontrollstelle
        {
            get { return DtEditFields.FieldWithCheck<Guid>("FK_Kontrollstelle"); }
            set { DtEditFields.Rows[0].SetFieldI("FK_Kontrollstelle", value, false); }
        }
        public Guid FkKontrollor
        {
            get { return DtEditFields.FieldWithCheck<Guid>("FK_Kontrollor"); }
            set { DtEditFields.Rows[0].SetFieldI("FK_Kontrollor", value, false); }
        }
        public DateTime Plandatum
        {
            get { return DtEditFields.FieldWithCheck<DateTime>("Plandatum"); }
            set { DtEditFields.Rows[0].SetFieldI("Plandatum", value, false); }
        }


        #endregion
    }
}
