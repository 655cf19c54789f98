/*
 * Loads the merge-conflict rows for one collective order into the inherited dataset and derives an
 * overview table from them. GetDaten loads the conflict table and then picks one of two paths. If
 * the first row names a merge tree point, GetDatenMergeTree groups checklist rows under their tree
 * element using a KonZertCheckliste navigation tree. Otherwise GetDatenList makes one overview row
 * per conflict row. Both paths rebuild LiTreeChecklist, which GetPkKontrolleChecklisteFromPkTree
 * reads, so that lookup gives empty lists until GetDaten has run.
 */
using Midetec.Core.Data;
using System;
using System.Collections.Generic;
using System.Data;
namespace Midetec.eCLib
{
    /// <summary>
    /// This object is a list of merge conflicts in a konzert sammelauftrag and provides some assistant methods.
    /// </summary>
    public class ChecklistMergeConflicts : eCDataLib
    {
        #region CONST
        public const string DataTableNameKcl = "ChecklistMergeConflicts"; // the name of the KCL dataTable
        public const string DataTableNameOverview = "ChecklistMergeConflictOverview"; // the name of the overview dataTable
        #endregion

        #region FIELD
        /// <summary>
        /// Order key used as the load parameter for both tables added in GetDaten; changing it
        /// after GetDaten does not reload anything.
        /// </summary>
        private Guid _pkKonZertSammelauftrag;
        #endregion

        #region PROPERTIES
        /// <summary>
        /// Looks the table up by name in Daten; the DataTableCollection indexer gives null while no
        /// table of that name has been added.
        /// </summary>
        public DataTable DtChecklistMergeConflicts
        {
            get
            {
                return Daten.Tables[DataTableNameKcl];
            }
        }

        public DataTable DtChecklistMergeConflictOverview
        {
            get
            {
                return Daten.Tables[DataTableNameOverview];
            }
        }

        /// <summary>
        /// Stores the Tree to ChecklistIds.
        /// Should be available when merge element is linked to a tree element
        /// </summary>
        private Dictionary<Guid, List<Guid>> LiTreeChecklist { get; set; }

        public Guid PK_KonZertSammelauftrag
        {
            get
            {
                return _pkKonZertSammelauftrag;
            }

            set
            {
                _pkKonZertSammelauftrag = value;
            }
        }
        #endregion

        #region CONSTRUCTION
        /// <summary>
        /// Starts with an empty map so tree lookups made before GetDaten return empty lists instead
        /// of failing.
        /// </summary>
        public ChecklistMergeConflicts(Guid pkKonZertSammelauftrag)
        {
            _pkKonZertSammelauftrag = pkKonZertSammelauftrag;
            LiTreeChecklist = new Dictionary<Guid, List<Guid>>();
        }

        #endregion

        #region DATA
        public void GetDaten()
        {
            addDsTable(DataTableNameKcl, new string[] { _pkKonZertSammelauftrag.ToString() });

            // The row count check guards the read of row 0, and only that first row decides the
            // path. An empty result takes the list path and yields an empty overview.
            if (this.DtChecklistMergeConflicts.Rows.Count > 0 && DtChecklistMergeConflicts.FieldWithCheck("FK_LeitfadenReihungMerge", 0, Guid.Empty) != Guid.Empty)
            {
                GetDatenMergeTree();

            }
            else
            {
                GetDatenList();
            }

            //add us-table, which is needed for CustomFieldRenderer
            addDsTable("KontrolleChecklisteCustomFieldResultSet", new string[] { _pkKonZertSammelauftrag.ToString(), "0"});
        }

        /// <summary>
        /// Returns the stored list itself, so changes a caller makes to it show up in later
        /// lookups; an unknown key gets a fresh empty list.
        /// </summary>
        public List<Guid> GetPkKontrolleChecklisteFromPkTree(Guid pkTree)
        {
            if (LiTreeChecklist.ContainsKey(pkTree))
                return LiTreeChecklist[pkTree];
            else 
                return new List<Guid>();
        }

        #endregion

        #region HELPER
        /// <summary>
        /// Creates and initializes the new datatable for the checklist overview.
        /// </summary>
        /// <returns></returns>
        private DataTable CreateTable()
        {
            DataTable dtOverview = new DataTable(DataTableNameOverview);
            dtOverview.AddColumn("PK_Tree", typeof(Guid));
            dtOverview.AddColumn("FK_KontrolleChecklisteArr", typeof(string));
            dtOverview.AddColumn("NumberOfConflicts", typeof(int));
            dtOverview.AddColumn("OpenConflicts", typeof(int));
            dtOverview.AddColumn("ConflictsExistFlag", typeof(bool));
            dtOverview.AddColumn("Code", typeof(string));
            dtOverview.AddColumn("Bezeichnung", typeof(string));
            dtOverview.AddColumn("ChecklistText", typeof(string));
            dtOverview.AddColumn("ChecklistPointComment", typeof(string));
            dtOverview.AddColumn("KonzertDienstleistungName", typeof(string));
            dtOverview.AddColumn("IsMergeCheckpoint", typeof(bool));
            dtOverview.AddColumn("GuiTemplateHead", typeof(string));
            dtOverview.AddColumn("GuiTemplateBody", typeof(string));
            dtOverview.AddColumn("AbhBezeichnung", typeof(string));
            dtOverview.AddColumn("HasAbhaengige", false);
            dtOverview.AddColumn("BezeichnungAbhVon", typeof(string));
            dtOverview.AddColumn("IsAbhaengig", false);

            // PK_Tree is the primary key, so Rows.Add throws a ConstraintException on a second row
            // with the same tree key.
            dtOverview.PrimaryKey = new DataColumn[] { dtOverview.Columns[0] };
            return dtOverview;
        }

        /// <summary>
        /// Creates on merge conflictcount entry for each tree element
        /// </summary>
        private void GetDatenMergeTree()
        {
            // The merge point that was found in the first conflict row in GetDaten.
            Guid pkMessTreeMergePoint = DtChecklistMergeConflicts.FieldWithCheck("FK_LeitfadenReihungMerge", 0, Guid.Empty);
            KonZertCheckliste konZertCheckliste = new KonZertCheckliste(_pkKonZertSammelauftrag, ValnoVio.eCInterfaces.Checkliste.KontrollModusEnum.Kontrollanweisung, Guid.Empty, true);
            konZertCheckliste.GetDaten_KontrolleCheckliste();
            ValnoVio.Shared.Checkliste.KonZertChecklisteFilterData data = konZertCheckliste.InitFilterData();
            // Forces the filter onto the merge point so the navigation tree is built around it
            // rather than around the checklist's default tree point.
            if (data.FK_LeitfadenReihung != pkMessTreeMergePoint)
                data.FK_LeitfadenReihung = pkMessTreeMergePoint;
            konZertCheckliste.FillChecklisteTree(data);
            DataTable dtTree = konZertCheckliste.FillNavTreeSource();



            // LiTreeChecklist is a Dictionary where each Tree-Element has a list of its ChecklistElements, 
            // eitherse because of their order or because they belong to the same tree but different merge points

            LiTreeChecklist = new Dictionary<Guid, List<Guid>>();
            // Groups conflict rows by tree element, skipping repeats. Example: rows A and B map to
            // tree T and row C maps to U, giving {T: [A, B], U: [C]}. That yields two overview
            // rows, with FK_KontrolleChecklisteArr "A|B" for T and "C" for U.
            foreach (DataRow row in DtChecklistMergeConflicts.Rows)
            {
                Guid pkChecklist = row.FieldI<Guid>("PK_KontrolleCheckListe");
                Guid pkTree = konZertCheckliste.GetPK_Tree(pkChecklist);

                List<Guid> liKontrolleCheckListe = null;
                if (!LiTreeChecklist.ContainsKey(pkTree))
                {
                    liKontrolleCheckListe = new List<Guid>();
                    LiTreeChecklist.Add(pkTree, liKontrolleCheckListe);
                }
                else
                    liKontrolleCheckListe = LiTreeChecklist[pkTree];

                if (!liKontrolleCheckListe.Contains(pkChecklist))
                    liKontrolleCheckListe.Add(pkChecklist);
            }

            DataTable dtOverview = CreateTable();

            // Registered before any rows are added, because DtChecklistMergeConflictOverview finds
            // the table by name in Daten when NewRow and Rows.Add are called.
            addDsTable(dtOverview);

            foreach (Guid pkTree in LiTreeChecklist.Keys)
            {
                DataRow newRow = DtChecklistMergeConflictOverview.NewRow();
                newRow.SetFieldI("PK_Tree", pkTree);
                newRow.SetFieldI("FK_KontrolleChecklisteArr", string.Join("|", LiTreeChecklist[pkTree]));

                List<Guid> liPkCheckliste = LiTreeChecklist[pkTree];
                // Each list gets its first entry when its key is created, so index 0 always exists
                // here.
                var pkFirst = liPkCheckliste[0]; // use the texts of the first checklist row as they should be the same
                // Rows.Find depends on the conflict table having a primary key on the checklist
                // key.
                DataRow rowChecklist = DtChecklistMergeConflicts.Rows.Find(pkFirst);

                DataRow rowTree = dtTree.Rows.Find(pkTree);
                // When the tree element is not in the navigation tree, Code, Bezeichnung,
                // ChecklistText and KonzertDienstleistungName stay unset, while the conflict
                // fields below are still filled.
                if (rowTree != null)
                {
                    newRow.SetFieldI("Code", rowTree.FieldI<string>("Code"));
                    newRow.SetFieldI("Bezeichnung", rowTree.FieldI<string>("CheckListe_Bezeichnung"));
                    newRow.SetFieldI("ChecklistText", rowTree.FieldI<string>("Checkliste_Text"));

                    string konzertDienstleistungName = string.Empty;
                    foreach (Guid pkcheck in liPkCheckliste)
                    {
                        // Joins the service names of all grouped rows. Example: "X" and "Y" give
                        // "X, Y, ". Trim turns that into "X, Y,", and TrimEnd removes the last
                        // comma, leaving "X, Y".
                        konzertDienstleistungName += DtChecklistMergeConflicts.Rows.Find(pkcheck).FieldI<string>("KonzertDienstleistungName") + ", ";
                    }
                    newRow.SetFieldI("KonzertDienstleistungName", konzertDienstleistungName.Trim().TrimEnd(new char[] { ',' }));
                }
                newRow.SetFieldI("ChecklistPointComment", rowChecklist.FieldI<string>("ChecklistPointComment"));
                // The counts and flag are taken from the first grouped row only, not summed over
                // the group.
                newRow.SetFieldI("NumberOfConflicts", rowChecklist.FieldI<int>("NumberOfConflicts"));
                newRow.SetFieldI("OpenConflicts", rowChecklist.FieldI<int>("OpenConflicts"));
                newRow.SetFieldI("ConflictsExistFlag", rowChecklist.FieldI<bool>("ConflictsExistFlag"));
                // A tree element is marked as a merge checkpoint when more than one checklist row
                // falls under it.
                newRow.SetFieldI("IsMergeCheckpoint", liPkCheckliste.Count > 1);
                newRow.SetFieldI("AbhBezeichnung", rowChecklist.FieldI<string>("AbhBezeichnung")); //Marker abhängige Punkte
                newRow.SetFieldI("BezeichnungAbhVon", rowChecklist.FieldI<string>("BezeichnungAbhVon")); 
                newRow.SetFieldI("IsAbhaengig", rowChecklist.FieldI<bool>("IsAbhaengig")); 

                DtChecklistMergeConflictOverview.Rows.Add(newRow);

            }
            // Marks the built rows as unchanged, so the overview does not show up as pending
            // changes.
            DtChecklistMergeConflictOverview.AcceptChanges();
        }

        /// <summary>
        /// Maps each conflict row to its own overview row, using the checklist key as the tree key.
        /// </summary>
        private void GetDatenList()
        {
            // dtOverview is a one-to-one copy of dtMergeConflints. The only diffrence are arranged fieldnames
            DataTable dtOverview = CreateTable();
            addDsTable(dtOverview);

            // LiTreeChecklist is a Dictionary where each Tree-Element has a list of its ChecklistElements, 
            // eitherse because of their order or because they belong to the same tree but different merge points
            LiTreeChecklist = new Dictionary<Guid, List<Guid>>();

            foreach (DataRow row in DtChecklistMergeConflicts.Rows)
            {
                var guid = row.FieldI<Guid>("PK_KontrolleCheckListe");
                // Dictionary.Add throws on a repeated checklist key, as does the primary key of
                // the overview table.
                LiTreeChecklist.Add(guid, new List<Guid>() { guid}); // eveyy merge is on its own

                DataRow newRow = DtChecklistMergeConflictOverview.NewRow();
                newRow.SetFieldI("PK_Tree", guid);
                newRow.SetFieldI("FK_KontrolleChecklisteArr", guid);
                newRow.SetFieldI("NumberOfConflicts", row.FieldI<int>("NumberOfConflicts"));
                newRow.SetFieldI("OpenConflicts", row.FieldI<int>("OpenConflicts"));
                newRow.SetFieldI("ConflictsExistFlag", row.FieldI<bool>("ConflictsExistFlag"));
                newRow.SetFieldI("Code", row.FieldI<string>("Code"));
                newRow.SetFieldI("Bezeichnung", row.FieldI<string>("Bezeichnung"));
                newRow.SetFieldI("ChecklistText", row.FieldI<string>("ChecklistText"));
                newRow.SetFieldI("ChecklistPointComment", row.FieldI<string>("ChecklistPointComment"));
                newRow.SetFieldI("KonzertDienstleistungName", row.FieldI<string>("KonzertDienstleistungName"));
                // Never a merge checkpoint on this path, since every group holds exactly one row.
                newRow.SetFieldI("IsMergeCheckpoint", false);
                newRow.SetFieldI("GuiTemplateHead", row.FieldI<string>("GuiTemplateHead"));
                newRow.SetFieldI("GuiTemplateBody", row.FieldI<string>("GuiTemplateBody"));
                newRow.SetFieldI("AbhBezeichnung", row.FieldI<string>("AbhBezeichnung")); //Marker abhängige Punkte
                newRow.SetFieldI("HasAbhaengige", row.FieldI<bool>("HasAbhaengige"));
                newRow.SetFieldI("BezeichnungAbhVon", row.FieldI<string>("BezeichnungAbhVon")); 
                newRow.SetFieldI("IsAbhaengig", row.FieldI<bool>("IsAbhaengig")); 

                DtChecklistMergeConflictOverview.Rows.Add(newRow);
            }

            // Same as the tree path: the overview rows end up as unchanged.
            DtChecklistMergeConflictOverview.AcceptChanges();
        }

        #endregion
    }
}
