/*
 * Presents all child checkpoints of a navigation-tree node as one merged checkpoint and merges
 * their corrective measures into group rows. ReadData fills the merged node's row from its first
 * child and collects every child's checklist keys, while WriteData lazily pushes edits of that row
 * back to each child's rows. GetAlleMassnahmen (on Massnahme objects) and GetMassnahmenDataSource
 * (on a DataTable) both run two passes: first the groups from the guideline ordering, then
 * measures sharing a free merge group. Each group needs at least two members and gets a synthetic
 * row keyed by the group GUID, whose FK_KCLM_Arr lists those members. GetMassnahmenDataSource
 * clears and refills groupIDs, which UpdateMassnahmenFromDataSource walks to copy edits of each
 * group row onto its members, so it must run after that call on the same table.
 */
using Midetec.Core;
using Midetec.Core.Data;
using ValnoVio.eCInterfaces;
using ValnoVio.eCInterfaces.Checkliste;
using ValnoVio.Shared.Checkliste;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace ValnoVio.Shared.Checkliste
{
    /// <summary>
    /// Checklist data for a node whose children are shown as a single checkpoint; the merged node's
    /// values come from its children, and measures of the children are combined into group rows
    /// kept in the same DataTable as the member rows.
    /// </summary>
    internal class ChecklisteData_Gemerged : ChecklisteData_Wili
    { 
        #region fields
        // Hier werden die GUIDs der Hauptgruppen gesammelt die nachher gemerged und dann angezeigt werden
        private List<Guid> groupIDs = new List<Guid>();

        /// <summary>
        /// Primary keys of member measures that SetTexteToMergedMassnahme has absorbed into a
        /// group; CurrentMassnahmen skips them so a member never shows next to its own group entry.
        /// </summary>
        private List<Guid> hiddenMassnahmen = new List<Guid>();

        /// <summary>
        /// Row filter last set by GetMassnahmenDataSource; reset to empty at the start of each
        /// active call and left empty when no group was built.
        /// </summary>
        private string massnFilter;
        #endregion

        #region Constructor
        public ChecklisteData_Gemerged(KontrolleNavTreeNode node)
            : base(node, true, true) { }
        #endregion

        #region ReadData
        /// <summary>
        /// Checkliste mit Hauptkriterien aus erster Kontrolle lesen
        /// </summary>
        /// <returns></returns>
        public override DataRow ReadData(KontrolleNavTreeNode node, KontrolleChecklisteDict dictKCL, Dictionary<string, string> columnMappings)
        {
            // Guard needed because the code below reads node[0]; without data or children the
            // node's row is returned as it is.
            if (node.hasData && node.Count > 0)
            {
                DataRow[] drs;

                // 1st KontrolleChecklisteRow will be copied to local node
                drs = getChecklisteRows(node[0], dictKCL);
                if (drs.Length > 0) // this should be
                {
                    // The first child's checklist row feeds the merged row through the base-class
                    // overload, then the listed descriptive, result and level columns are copied
                    // from the first child's data, so the merged checkpoint shows the first
                    // child's code, texts and result.
                    ReadData(drs[0], node.Data, columnMappings);

                    string[] cols = { "Code", "CheckListe_Bezeichnung", "KontrollCheckliste_Text", "Checkliste_Text", "CheckListe_Beschreibung", "FK_StKontrollErgebnis", "ShowAlleMassnahmen", "Kriterienart", "Level", "AllowGlobalCorrectiveActions", "Referenz" };
                    for (int j = 0; j < cols.Length; j++)
                        node.Data[cols[j]] = node[0].Data[cols[j]];
                }
                // Cleared first so a repeated read does not pile up keys from an earlier call;
                // then every KontrolleCheckliste row of every child for this object is collected.
                _PK_KontrolleCheckliste.Clear();
                for (int i = 0; i < node.Count; i++)
                {
                    // Example: three children with one row each give three keys, so
                    // FK_KontrolleChecklisteArr becomes "k1|k2|k3" and CountCheckpoints becomes 3.
                    drs = dictKCL.Find(node[i].FK_Checkliste, node.FK_Objekt);
                    for (int j = 0; j < drs.Length; j++)
                        _PK_KontrolleCheckliste.Add((Guid)drs[j]["PK_KontrolleCheckliste"]);
                }
                node.Data["FK_KontrolleChecklisteArr"] = string.Join<Guid>("|", _PK_KontrolleCheckliste);
                node.Data["CountCheckpoints"] = _PK_KontrolleCheckliste.Count;

                // Called only after the merged columns are in place, so the node reads the row
                // that already holds the first child's values and the key list.
                node.ReadDataRow();

                // Each flag is a logical OR over the children: e.g. Dokumente counts 0, 2, 0 give
                // dok = 1, so the merged node stores 1 rather than a total; UM only counts when a
                // child has exactly 1.
                int um = 0;
                int dok = 0;
                int vor = 0;
                for (int i = 0; i < node.Count; i++)
                {
                    if (um == 0 && node[i].UM == 1)
                        um = 1;
                    if (dok == 0 && node[i].Dokumente > 0)
                        dok = 1;
                    if (vor == 0 && node[i].Vorlagen > 0)
                        vor = 1;
                }
                node.UM = um;
                node.Dokumente = dok;
                node.Vorlagen = vor;
                // Marks the freshly read row as Unchanged, so WriteData only writes after a later
                // edit changes its RowState.
                node.Data.AcceptChanges();
            }
            return node.Data;
        }
        #endregion

        #region Write

        /// <summary>
        /// Daten der Subcheckpoints und den Parents schreiben
        /// </summary>
        public override IEnumerable<DataRow> WriteData(KontrolleNavTreeNode node, KontrolleChecklisteDict dictKCL, KontrollModusEnum modus, bool kontFertig)
        {
            // Iterator method: nothing is written until the caller enumerates the result, and a
            // caller that never enumerates it writes nothing.
            if (node.hasData)
            {
                List<DataRow> ret = new List<DataRow>();
                DataRow parentDr = node.Data;
                // Only an edited merged row triggers a write; for each child the rows found for
                // its checklist and the node's object are passed to the base-class overload.
                if (parentDr.RowState != DataRowState.Unchanged)
                {
                    for (int i = 0; i < node.Count; i++)
                    {
                        KontrolleNavTreeNode subNode = node[i];
                        DataRow[] drs = dictKCL.Find(subNode.FK_Checkliste, node.FK_Objekt);
                        WriteData(node, drs, modus, kontFertig);
                        ret.AddRange(drs);
                    }
                    // Accepted before it is yielded, so enumerating again yields nothing until the
                    // merged row is edited anew.
                    parentDr.AcceptChanges();
                    yield return parentDr;
                }
            }
            yield break;
        }
        #endregion

        /// <summary>
        /// Applies the same result to the merged node and to every child, then takes the remark of
        /// the first child; needs at least one child because node[0] is read.
        /// </summary>
        public override void SetErgebnis(KontrolleNavTreeNode node, KontrolleChecklisteChangeQuestions data)
        {
            setNodeErgebnis(node, data);
            for (int i = 0; i < node.Count; i++)
            {
                setNodeErgebnis(node[i], data);
            }
            node.Anmerkung = node[0].Anmerkung;
        }

        #region SortString + Funktionen...
        /// <summary>
        /// Measures sort by JaNein descending and then by LRSort, the column the merge passes fill
        /// from the guideline ordering.
        /// </summary>
        public override string GetSortString()
        {
            return "JaNein Desc, LRSort";
        }

        public override string GetSortCol()
        {
            return "LRSort";
        }
        #endregion

        /// <summary>
        /// Lazy filter over the node's measures; hidden ones and members absorbed into a group are
        /// skipped. A measure is yielded once when any test holds, in this order: same result as
        /// the node, free or answered yes, show-all switched on globally or for the node, or marked
        /// for all results.
        /// </summary>
        public override IEnumerable<Massnahme> CurrentMassnahmen(KontrolleNavTreeNode node)
        {
            if (node.AlleMassnahmen != null)
            {
                int erg = node.FK_StKontrollErgebnis;
                for (int i = 0; i < node.AlleMassnahmen.Count; i++)
                {
                    Massnahme m = node.AlleMassnahmen[i];
                    if (m.Hidden || hiddenMassnahmen.Contains(m.PK_KontrolleCheckListeZuAbweichungMassnahme))
                        continue;

                    if (m.FK_StKontrollErgebnis == erg)
                        yield return m;
                    else if (m.Frei || m.JaNein == (int)eJaNein.ja)
                        yield return m;
                    else if (OverrideShowAlleMassnahmen || node.ShowAlleMassnahmen)
                        yield return m;
                    else if (m.FK_StKontrollErgebnis == (int)eFK_StKontrollErgebnis.Alle)
                        yield return m;

                }
            }
            yield break;
        }

        /// <summary>
        /// Starts from the base list and, when it is not empty, adds a Massnahme for each group
        /// built in two passes (guideline groups, then free merge groups); group entries and their
        /// members both stay in the list, and the whole list is sorted at the end.
        /// </summary>
        public override List<Massnahme> GetAlleMassnahmen(MassnahmeDict dict)
        {
            List<Massnahme> alle = base.GetAlleMassnahmen(dict);
            if (alle.Count > 0)
            {
                // 1st: Leitfadenreihung mergen
                Guid leitRID = ConvertEx.GuidFromValue(Node.Data["FK_LeitfadenReihungDetail"]);
                // Entries under the node's guideline ordering are either groups, whose members are
                // read from the entries under the group's PK_Tree, or single entries whose
                // SaveIndex becomes the measure's LRSort.
                MassnahmeReihung[] vrs = dict.GetMassnahmeReihung(leitRID);
                List<Guid> excluded = new List<Guid>();
                List<Guid> excludedGroup = new List<Guid>();
                for (int i = 0; i < vrs.Length; i++)
                {
                    if (vrs[i].isGruppe)
                    {
                        bool fristenMerge = vrs[i].MergeFristen;
                        List<Massnahme> subMassnahmen = new List<Massnahme>();
                        foreach (MassnahmeReihung gmr in dict.GetMassnahmeReihung(vrs[i].PK_Tree))
                        {
                            Guid ec2mID = gmr.ID_CheckListeZuAbweichungZuMassnahme;
                            for (int j = 0; j < alle.Count; j++)
                            {
                                if (alle[j].ID_CheckListeZuAbweichungZuMassnahme == ec2mID)
                                {
                                    subMassnahmen.Add(alle[j]);
                                }
                            }
                        }
                        // A group is only built when at least two measures match its entries; e.g.
                        // a group listing A and B where only A exists leaves A as an ordinary
                        // measure.
                        if (subMassnahmen.Count > 1)
                        {
                            DataRow dr = subMassnahmen[0].Row;
                            Guid guid = vrs[i].PK_Tree;
                            int saveIndex = vrs[i].SaveIndex;
                            // Änderung Merge-Fristen am 22.08.2012
                            groupIDs.Add(guid);
                            // Rows.Find needs the table's primary key; the group GUID is written
                            // into the key column below, so a row from an earlier call is found
                            // and reused instead of added twice.
                            DataTable dt = dr.Table;
                            DataRow grpDr = dt.Rows.Find(guid);
                            dt.BeginLoadData();
                            bool isNew = false;
                            if (grpDr == null)
                            {
                                grpDr = dt.NewRow();
                                isNew = true;
                            }
                            // All values come from the first member, then key, grouping and sort
                            // columns are overwritten; an empty FK_KontrolleCheckliste and a null
                            // ID mark the row as belonging to no single checkpoint.
                            grpDr.ItemArray = dr.ItemArray;
                            grpDr["PK_KontrolleChecklisteZuAbweichungMassnahme"] = guid;
                            grpDr["MergeFristen"] = fristenMerge;
                            if (fristenMerge)
                            {
                                // With merged deadlines the group key also becomes the deadline
                                // group and the ordering's SaveIndex its index; otherwise these
                                // columns keep the first member's values.
                                grpDr["FK_MergeGroup"] = guid;
                                grpDr["GroupIndex"] = saveIndex;
                            }
                            grpDr["MergeGruppe"] = true;
                            grpDr["LRSort"] = vrs[i].SaveIndex;
                            grpDr["FK_KontrolleCheckliste"] = Guid.Empty;
                            grpDr["ID_ChecklisteZuAbweichungZuMassnahme"] = DBNull.Value;
                            grpDr["FK_CheckListeZuAbweichungMassnahme"] = grpDr["PK_KontrolleChecklisteZuAbweichungMassnahme"];
                            // Editable only if every member is: e.g. three members of which two
                            // are editable give false. Each member is looked up by its key in the
                            // same table.
                            int modifyCount = 0;
                            foreach(Massnahme subM in subMassnahmen)
                            {
                                if(Convert.ToBoolean(dt.Rows.Find(subM.PK_KontrolleCheckListeZuAbweichungMassnahme)["SanctionmodelEditableInKoChecklist"]))
                                {
                                    modifyCount++;
                                }
                            }
                            grpDr["SanctionmodelEditableInKoChecklist"] = modifyCount == subMassnahmen.Count;
                            if (isNew) dt.Rows.Add(grpDr);
                                        
                            // Accepted so the synthetic row does not count as a pending change;
                            // BeginLoadData and EndLoadData suspend notifications, index upkeep
                            // and constraints while the row is filled.
                            grpDr.AcceptChanges();
                            dt.EndLoadData();
                            // The group row is wrapped in a Massnahme of this node, sorted by the
                            // ordering's SaveIndex and tagged with the group GUID, then its texts
                            // are combined from the members.
                            Massnahme m = new Massnahme();
                            m.FK_Tree = Node.PK_Tree;
                            m.LRSort = vrs[i].SaveIndex;
                            m.SetDataRow(grpDr, Node.Tree.TextInfo);
                            m.GroupID = guid;
                            alle.Add(m);
                            excludedGroup.Add(guid);

                            SetTexteToMergedMassnahme(m, subMassnahmen, excluded);
                        }
                    }
                    else
                    {
                        // A single entry sets LRSort on every measure with the same ID, so the
                        // ordering also applies to ungrouped measures.
                        Guid ec2mID = vrs[i].ID_CheckListeZuAbweichungZuMassnahme;
                        for (int j = 0; j < alle.Count; j++)
                        {
                            if (alle[j].ID_CheckListeZuAbweichungZuMassnahme == ec2mID)
                            {
                                alle[j].LRSort = vrs[i].SaveIndex;
                            }
                        }
                    }
                }
                
                // 2nd: Freie Massnahmen mergen
                for (int i = 0; i < alle.Count; i++ )
                {
                    // Second pass: a measure with a free merge group whose group entry is not yet
                    // in the list; once a group Massnahme with that key has been added, its other
                    // members fail the Exists test, so that group is not built again.
                    Guid mergeID = alle[i].FK_MergeGroupFreieMassnahme;
                    if(mergeID != Guid.Empty && !alle.Exists(mass => mass.PK_KontrolleCheckListeZuAbweichungMassnahme == alle[i].FK_MergeGroupFreieMassnahme))
                    {
                        Dictionary<Guid, int> dictLRSort = new Dictionary<Guid, int>();
                        // Finds the child with the smallest EintragIndex and maps each child's
                        // checklist key to its position; e.g. EintragIndex values 5, 2, 7 pick the
                        // second child, and its position 1 becomes the group's LRSort.
                        // Dictionary.Add throws if two children share a key.
                        KontrolleNavTreeNode lrSortNode = Node[0];
                        for (int j = 0; j < Node.Count; j++)
                        {
                            if (Node[j].EintragIndex < lrSortNode.EintragIndex) lrSortNode = Node[j];
                            dictLRSort.Add((Guid)Node[j].Data["PK_KontrolleCheckliste"], j);
                        }
                        Massnahme[] freieMassnahmen = dict.GetByFK__MergeGroupFreieMassnahme(mergeID);
                        List<Massnahme> subMassnahmen = new List<Massnahme>();
                        Massnahme offen = null;
                        // The measure of the earliest child becomes offen and is put first, so its
                        // row is the template for the group; the measures of the other children
                        // become members.
                        for (int j = 0; j < freieMassnahmen.Length; j++)
                        {
                            if (freieMassnahmen[j].FK_KontrolleCheckListe == (Guid)lrSortNode.Data["PK_KontrolleCheckliste"])
                                offen = freieMassnahmen[j];
                            else
                                subMassnahmen.Add(freieMassnahmen[j]);
                        }
                        subMassnahmen.Insert(0, offen);

                        if (subMassnahmen.Count > 1)
                        {
                            // The group row is only built when the earliest child has a measure in
                            // this merge group.
                            DataRow dr = offen != null ? subMassnahmen[0].Row : null;
                            if (offen != null)
                            {
                                Guid id = offen.FK_MergeGroupFreieMassnahme;
                                int saveIndex = dictLRSort[offen.FK_KontrolleCheckListe];
                                groupIDs.Add(id);
                                DataTable dt = dr.Table;
                                DataRow grpDr = dt.Rows.Find(id);
                                dt.BeginLoadData();
                                bool isNew = false;
                                if (grpDr == null)
                                {
                                    grpDr = dt.NewRow();
                                    isNew = true;
                                }
                                grpDr.ItemArray = dr.ItemArray;
                                grpDr["PK_KontrolleChecklisteZuAbweichungMassnahme"] = id;
                                // Free groups never merge deadlines, so the deadline-group columns
                                // keep the template's values.
                                bool fristenMerge = false;
                                grpDr["MergeFristen"] = fristenMerge;
                                if (fristenMerge)
                                {
                                    grpDr["FK_MergeGroup"] = id;
                                    grpDr["GroupIndex"] = saveIndex;
                                }
                                grpDr["MergeGruppe"] = true;
                                grpDr["LRSort"] = saveIndex;
                                grpDr["FK_KontrolleCheckliste"] = Guid.Empty;
                                grpDr["ID_ChecklisteZuAbweichungZuMassnahme"] = DBNull.Value;
                                grpDr["FK_CheckListeZuAbweichungMassnahme"] = grpDr["PK_KontrolleChecklisteZuAbweichungMassnahme"];
                                int modifyCount = 0;
                                foreach (Massnahme subM in subMassnahmen)
                                {
                                    if (Convert.ToBoolean(dt.Rows.Find(subM.PK_KontrolleCheckListeZuAbweichungMassnahme)["SanctionmodelEditableInKoChecklist"]))
                                    {
                                        modifyCount++;
                                    }
                                }
                                grpDr["SanctionmodelEditableInKoChecklist"] = modifyCount == subMassnahmen.Count;
                                if (isNew) dt.Rows.Add(grpDr);
                                grpDr.AcceptChanges();
                                dt.EndLoadData();
                                Massnahme m = new Massnahme();
                                m.FK_Tree = Node.PK_Tree;
                                m.LRSort = saveIndex;
                                m.SetDataRow(grpDr, Node.Tree.TextInfo);
                                m.GroupID = id;
                                alle.Add(m);
                                excludedGroup.Add(id);

                                SetTexteToMergedMassnahme(m, subMassnahmen, excluded);
                            }
                        }
                    }
                }
            }
            // Sorted with Massnahme's own comparison after both passes have set LRSort values.
            alle.Sort();
            return alle;
        }

        /// <summary>
        /// Combines the members into the group entry and records every member in hiddenMassnahmen
        /// and in excluded. JaNein becomes 2 when members differ: e.g. 1, 1, 0 gives 2, while a
        /// first value of 2 or more is never replaced. A text gets a "* " prefix when a member or
        /// the group text was edited away from its original and a member's text differs from the
        /// group's.
        /// </summary>
        private void SetTexteToMergedMassnahme(Massnahme mMerge, List<Massnahme> subMassnahmen, List<Guid> excluded)
        {
            Massnahme m1 = subMassnahmen[0];
            DataRow dr = mMerge.Row;

            bool chAbweichung = false, chMassnahme = false;

            int ja_nein = m1.JaNein;

            string txtAbw = mMerge.Abweichung_Text;
            bool diffTxtAbw = mMerge.Abweichung_TextOriginal != txtAbw;
            string txtMassn = mMerge.Massnahme_Text;
            bool diffTxtMassnahme = mMerge.Massnahme_TextOriginal != txtMassn;
            
            // Distinct non-empty descriptions are gathered in member order; duplicates and empty
            // strings are dropped.
            Guid[] kclmIDs = new Guid[subMassnahmen.Count];
            List<string> massn = new List<string>();
            List<string> abw = new List<string>();
            for (int i = 0; i < subMassnahmen.Count; i++)
            {
                Massnahme m = subMassnahmen[i];
                kclmIDs[i] = m.PK_KontrolleCheckListeZuAbweichungMassnahme;
                hiddenMassnahmen.Add(m.PK_KontrolleCheckListeZuAbweichungMassnahme);
                excluded.Add(kclmIDs[i]);
                int ja_nein1 = m.JaNein;
                if (ja_nein < 2 && ja_nein != ja_nein1)
                    ja_nein = 2;

                string txtAbw1 = m.Abweichung_Text;
                bool diffTxtAbw1 = m.Abweichung_TextOriginal != txtAbw1;
                if ((diffTxtAbw || diffTxtAbw1) && txtAbw != txtAbw1)
                    chAbweichung = true;

                string txtMassn1 = m.Massnahme_Text;
                bool diffTxtMassnahme1 = m.Massnahme_TextOriginal != txtMassn1;
                if ((diffTxtMassnahme || diffTxtMassnahme1) && txtMassn1 != txtMassn)
                    chMassnahme = true;
                string MassnBes1 = m.MassnahmeBeschreibung;
                
                if (!string.IsNullOrEmpty(MassnBes1) && !massn.Contains(MassnBes1))
                    massn.Add(MassnBes1);

                string abwBes = m.Abweichung_Beschreibung;
                if (!string.IsNullOrEmpty(abwBes) && !abw.Contains(abwBes))
                    abw.Add(abwBes);

            }
            // Pipe-joined member keys; UpdateMassnahmenFromDataSource splits this column to find
            // the rows that receive edits of the group row.
            dr["FK_KCLM_Arr"] = string.Join("|", kclmIDs);
            // Separator of a blank line, a line of underscores and a blank line; e.g. descriptions
            // A and B become A, separator, B.
            string zeilenwechsel = Environment.NewLine + Environment.NewLine + "_____________________" + Environment.NewLine + Environment.NewLine;
            if(abw.Count > 0)
                mMerge.Abweichung_Beschreibung = string.Join(zeilenwechsel, abw);
            if (massn.Count > 0)
                mMerge.MassnahmeBeschreibung = string.Join(zeilenwechsel, massn);

            string par = "*"; 
            // JaNein is only written when the members are mixed; otherwise the group keeps the
            // first member's value from the copied row.
            if (ja_nein == 2) mMerge.JaNein = ja_nein;
            if (chAbweichung) mMerge.Abweichung_Text = string.Format("{0} {1}", par, mMerge.Abweichung_Text);
            if (chMassnahme) mMerge.Massnahme_Text = string.Format("{0} {1}", par, mMerge.Massnahme_Text);

            // Accepting keeps the combined texts from showing as a pending edit of the group row.
            dr.AcceptChanges();
            mMerge.SubMassNahmen = new List<Massnahme>(subMassnahmen);
        }

        public override IEnumerable<DataRow> GetMassnahmen(KontrolleNavTreeNode node, KontrolleChecklisteChangeQuestions aw)
        {
            // Passes straight through to the base class with no merging.
            return base.GetMassnahmen(node, aw);
        }

        /// <summary>
        /// DataTable version of the merge: group rows are built or refreshed inside the base table,
        /// their keys recorded in groupIDs, and the default view filtered to group rows plus rows
        /// not absorbed into a group. Inactive nodes return before groupIDs is cleared, so it keeps
        /// the keys of the previous call.
        /// </summary>
        public override DataTable GetMassnahmenDataSource(KontrolleNavTreeNode node, KontrolleChecklisteChangeQuestions aw)
        {
            DataTable dtAbwMassn = base.GetMassnahmenDataSource(node, aw);
            if (!node.Aktiv) return dtAbwMassn; // nicht aktive Nodes müssen nicht bearbeitet werden

            // Snapshot of the rows the current view shows, in its sort; later steps use this
            // array, so group rows added below are not part of it.
            DataRow[] drAbwMassn = dtAbwMassn.Select(dtAbwMassn.DefaultView.RowFilter, dtAbwMassn.DefaultView.Sort);
            groupIDs.Clear();
            massnFilter = string.Empty;
            if (drAbwMassn.Length > 0)
            {
                Guid leitRID = ConvertEx.GuidFromValue(node.Data["FK_LeitfadenReihungDetail"]);
                DataTable dtReihung = aw.MassnahmenReihungLoad(leitRID);
                // Top-level ordering entries under the node's guideline ordering, sorted by
                // SaveIndex.
                DataRow[] drs = dtReihung.Select(string.Format("FK_Vorgaenger = '{0}'", leitRID), "SaveIndex");
                // 1st: Leitfadenreihung mergen
                List<Guid> excluded = new List<Guid>();
                List<Guid> excludedGroup = new List<Guid>();
                bool defaultFilter = false;
                for (int i = 0; i < drs.Length; i++)
                {
                    if ((bool)drs[i]["isGruppe"])
                    {
                        bool fristenMerge = drs[i].Field<bool>("MergeFristen");
                        List<DataRow> subMassnahmen = new List<DataRow>();
                        // Members are the ordering entries under the group's PK_Tree; each one
                        // adds every table row with its ID.
                        foreach (DataRow drM in dtReihung.Select(string.Format("FK_Vorgaenger = '{0}'", drs[i]["PK_Tree"]), "SaveIndex"))
                        {
                            Guid ec2mID = (Guid)drM["ID_ChecklisteZuAbweichungZuMassnahme"];
                            subMassnahmen.AddRange(dtAbwMassn.Select(string.Format("ID_ChecklisteZuAbweichungZuMassnahme = '{0}'", ec2mID)));
                        }
                        if (subMassnahmen.Count > 1)
                        {
                            DataRow dr = subMassnahmen[0];
                            defaultFilter = true;
                            Guid guid = (Guid)drs[i]["PK_Tree"];
                            int saveIndex = (int)drs[i]["SaveIndex"];
                            groupIDs.Add(guid);
                            // Änderung. Die Abgleichung der FristenMergeGroup erfolgt in CheckNavListBase
                            // Hier muss deswegen noch die alte GruppeID abgelegt werden
                            DataRow grpDr = dtAbwMassn.Rows.Find(guid);
                            // A new row takes all values from the first member; an existing row
                            // keeps its stored SanctionmodelEditableInKoChecklist value, which the
                            // ItemArray copy would otherwise overwrite.
                            if (grpDr == null)
                            {
                                grpDr = dtAbwMassn.NewRow();
                                grpDr.ItemArray = dr.ItemArray;
                                grpDr["PK_KontrolleChecklisteZuAbweichungMassnahme"] = guid;
                                grpDr["MergeFristen"] = fristenMerge;
                                if (fristenMerge)
                                {
                                    grpDr["FK_MergeGroup"] = guid;
                                    grpDr["GroupIndex"] = saveIndex;
                                }
                                dtAbwMassn.Rows.Add(grpDr);
                            }
                            else
                            {
                                bool sanctionmodelEditable = Convert.ToBoolean(grpDr["SanctionmodelEditableInKoChecklist"]);
                                dtAbwMassn.BeginLoadData();
                                grpDr.ItemArray = dr.ItemArray;
                                grpDr["PK_KontrolleChecklisteZuAbweichungMassnahme"] = guid;
                                grpDr["MergeFristen"] = fristenMerge;
                                grpDr["SanctionmodelEditableInKoChecklist"] = sanctionmodelEditable;
                                if (fristenMerge)
                                {
                                    grpDr["FK_MergeGroup"] = guid;
                                    grpDr["GroupIndex"] = saveIndex;
                                }
                                dtAbwMassn.EndLoadData();
                            }
                            // Set for both new and reused rows: sort position from the ordering,
                            // group flag, and the empty checkpoint key and null ID that mark it as
                            // a merged row.
                            grpDr["LRSort"] = (int)drs[i]["SaveIndex"];
                            grpDr["MergeGruppe"] = true;
                            grpDr["FK_KontrolleCheckliste"] = Guid.Empty;
                            grpDr["ID_ChecklisteZuAbweichungZuMassnahme"] = DBNull.Value;
                            grpDr["FK_CheckListeZuAbweichungMassnahme"] = grpDr["PK_KontrolleChecklisteZuAbweichungMassnahme"];
                            // The group key is collected for the row filter, so the group row
                            // stays visible while its members are hidden.
                            excludedGroup.Add(guid);

                            SetTexteToMergedMassnahmeDataSource(grpDr, subMassnahmen, excluded);
                            // Accepted after the texts are combined, so
                            // UpdateMassnahmenFromDataSource sees RowState != Unchanged only after
                            // a user edit.
                            grpDr.AcceptChanges();
                        }
                        else // sub-Group muss eraus (sonst wird sie von aw.dtMassnahmenReihung gezogen, aber nicht angezeigt)
                        {
                            // Select returns an array, so removing the row from the ordering table
                            // does not disturb this loop over drs.
                            dtReihung.Rows.Remove(drs[i]);
                        }
                    }
                    else
                    {
                        // Each row of a single entry gets the entry's SaveIndex; it is accepted
                        // again only if it was unchanged before, so pending edits stay pending,
                        // and its key is kept for the row filter.
                        foreach (DataRow m in dtAbwMassn.Select(string.Format("ID_ChecklisteZuAbweichungZuMassnahme = '{0}'", drs[i]["ID_ChecklisteZuAbweichungZuMassnahme"])))
                        {
                            bool unchanged = m.RowState == DataRowState.Unchanged;
                            m["LRSort"] = (int)drs[i]["SaveIndex"];
                            if (unchanged) m.AcceptChanges();
                            excludedGroup.Add((Guid)m["PK_KontrolleChecklisteZuAbweichungMassnahme"]);
                        }
                    }
                }
                
                // 2nd: Freie Massnahmen mergen
                List<Guid> alreadyMerged = new List<Guid>();
                // Each free merge group is handled once per call through alreadyMerged, whichever
                // of its rows comes first in the snapshot.
                for (int i = 0; i < drAbwMassn.Length; i++)
                {
                    Guid mergeID = drAbwMassn[i].FieldI<Guid>("FK_MergeGroupFreieMassnahme", default(Guid));
                    if(mergeID != Guid.Empty && !alreadyMerged.Contains(mergeID))
                    {
                        alreadyMerged.Add(mergeID);
                        Dictionary<Guid, int> dictLRSort = new Dictionary<Guid, int>();
                        KontrolleNavTreeNode lrSortNode = Node[0];
                        for (int j = 0; j < Node.Count; j++)
                        {
                            if (Node[j].EintragIndex < lrSortNode.EintragIndex) lrSortNode = Node[j];
                            dictLRSort.Add((Guid)Node[j].Data["PK_KontrolleCheckliste"], j);
                        }
                        // The group row was copied from a member and so carries the same merge ID;
                        // excluding the key equal to the merge ID keeps it from becoming its own
                        // member.
                        DataRow[] freieRows = dtAbwMassn.Select(string.Format("FK_MergeGroupFreieMassnahme = '{0}' and PK_KontrolleChecklisteZuAbweichungMassnahme <> '{0}'", mergeID));
                        List<DataRow> subMassnahmen = new List<DataRow>();
                        DataRow offen = null;
                        for (int j = 0; j < freieRows.Length; j++)
                        {
                            if (freieRows[j].FieldI<Guid>("FK_KontrolleCheckListe", default(Guid)) == (Guid)lrSortNode.Data["PK_KontrolleCheckliste"])
                                offen = freieRows[j];
                            else
                                subMassnahmen.Add(freieRows[j]);
                        }
                        subMassnahmen.Insert(0, offen);

                        if (subMassnahmen.Count > 1)
                        {
                            DataRow dr = subMassnahmen[0];
                            defaultFilter = true;
                            if (offen != null)
                            {
                                Guid id = (Guid)offen["FK_MergeGroupFreieMassnahme"];
                                // The group sorts at the position of the earliest child, as in
                                // GetAlleMassnahmen.
                                int saveIndex = dictLRSort[(Guid)offen["FK_KontrolleCheckListe"]];
                                groupIDs.Add(id);
                                DataRow grpDr = dtAbwMassn.Rows.Find(id);
                                if (grpDr == null)
                                {
                                    grpDr = dtAbwMassn.NewRow();
                                    grpDr.ItemArray = dr.ItemArray;
                                    grpDr["PK_KontrolleChecklisteZuAbweichungMassnahme"] = id;
                                    grpDr["MergeFristen"] = false;
                                    dtAbwMassn.Rows.Add(grpDr);
                                }
                                else
                                {
                                    bool sanctionmodelEditable = Convert.ToBoolean(grpDr["SanctionmodelEditableInKoChecklist"]);
                                    dtAbwMassn.BeginLoadData();
                                    grpDr.ItemArray = dr.ItemArray;
                                    grpDr["PK_KontrolleChecklisteZuAbweichungMassnahme"] = id;
                                    grpDr["MergeFristen"] = false;
                                    grpDr["SanctionmodelEditableInKoChecklist"] = sanctionmodelEditable;
                                    dtAbwMassn.EndLoadData();
                                }
                                grpDr["LRSort"] = saveIndex;
                                grpDr["MergeGruppe"] = true;
                                grpDr["FK_KontrolleCheckliste"] = Guid.Empty;
                                grpDr["ID_ChecklisteZuAbweichungZuMassnahme"] = DBNull.Value;
                                grpDr["FK_CheckListeZuAbweichungMassnahme"] = grpDr["PK_KontrolleChecklisteZuAbweichungMassnahme"];
                                excludedGroup.Add(id);
                                // Text combination and accepting follow the same order as for
                                // guideline groups, so the group row starts Unchanged.
                                SetTexteToMergedMassnahmeDataSource(grpDr, subMassnahmen, excluded);
                                grpDr.AcceptChanges();
                            }
                        }
                    }
                }
                // Only applies after at least one group was built; otherwise the view keeps the
                // base class's filter.
                if(defaultFilter)
                {
                    // bei freien Massnahmen, die nicht in der Leitfadenreihung sind nur die Staus neutral und URS anzeigen
                    // ausserdem dürfen nicht die ausgeblendeten Massnahmen (wegen Gruppierung) angezeigt werden
                    for (int i = 0; i < drAbwMassn.Length; i++)
                    {
                        // Rows neither absorbed into a group nor already collected are added to
                        // the visible keys and moved behind the ordered rows at Sort + 100; e.g.
                        // Sort 3 gives LRSort 103.
                        Guid kclmID = (Guid)drAbwMassn[i]["PK_KontrolleChecklisteZuAbweichungMassnahme"];
                        if (!excluded.Contains(kclmID) && !excludedGroup.Contains(kclmID))
                        {
                            excludedGroup.Add(kclmID);
                            if ((int)drAbwMassn[i]["LRSort"] != (int)drAbwMassn[i]["Sort"] + 100)
                            {
                                drAbwMassn[i]["LRSort"] = (int)drAbwMassn[i]["Sort"] + 100;
                                drAbwMassn[i].AcceptChanges();
                            }
                        }
                    }
                    int erg = node.FK_StKontrollErgebnis;
                    // Starts as a condition that matches no row; both branches below replace it.
                    string filterDef = "0 = 1";
                    string resstFilter = string.Empty;
                    // Unless show-all is set, only rows with the node's result, result -2, free
                    // rows or JaNein 1 pass.
                    if (!node.ShowAlleMassnahmen)
                        resstFilter = string.Format(" and ( FK_StKontrollErgebnis = {0} or FK_StKontrollErgebnis = -2 or Frei = 1 or JaNein = 1 )", erg);
                    // bei Massnahmen der Kontrollmerge auch minderrelevante Abweichungen anzeigen
                    if (excludedGroup.Count == 1)
                    {
                        filterDef = string.Format("Hidden = 0 and PK_KontrolleChecklisteZuAbweichungMassnahme = '{0}'", excludedGroup[0], resstFilter);
                    }
                    else
                    {
                        // Builds an OR chain over the visible keys: keys g1 and g2 give Hidden = 0
                        // and (PK = 'g1' or PK = 'g2') followed by the result condition; member
                        // rows are absent from the chain and so hidden.
                        filterDef = string.Format("Hidden = 0 and (PK_KontrolleChecklisteZuAbweichungMassnahme = '{0}') {1}",
                        string.Join("' or PK_KontrolleChecklisteZuAbweichungMassnahme = '", excludedGroup), resstFilter);
                    }
                    
                    // The filter is stored both on the default view and in massnFilter.
                    dtAbwMassn.DefaultView.RowFilter = filterDef;
                    massnFilter = filterDef;
                }
            }
            return dtAbwMassn;
        }

        /// <summary>
        /// DataRow version of SetTexteToMergedMassnahme without hiddenMassnahmen and without
        /// accepting; the caller accepts the row. If AbwTxt or MassnTxt holds a value and the group
        /// text is still the original, that value replaces the group text first.
        /// </summary>
        private static void SetTexteToMergedMassnahmeDataSource(DataRow dr, List<DataRow> subMassn, List<Guid> excluded)
        {
            DataRow m1 = subMassn[0];
            if (dr["AbwTxt"] != DBNull.Value && dr["Abweichung_Text"].ToString() == dr["Abweichung_TextOriginal"].ToString())
            {
                dr["Abweichung_Text"] = dr["AbwTxt"];
            }
            if (dr["MassnTxt"] != DBNull.Value && dr["Massnahme_Text"].ToString() == dr["Massnahme_TextOriginal"].ToString())
            {
                dr["Massnahme_Text"] = dr["MassnTxt"];
            }

            bool chAbweichung = false, chMassnahme = false;

            // Same JaNein rule as in the Massnahme version: any difference among members while the
            // value is below 2 gives 2.
            int ja_nein = (int)m1["JaNein"];

            string txtAbw = dr["Abweichung_Text"].ToString();
            bool diffTxtAbw = dr["Abweichung_TextOriginal"].ToString() != txtAbw;
            string txtMassn = dr["Massnahme_Text"].ToString();
            bool diffTxtMassnahme = dr["Massnahme_TextOriginal"].ToString() != txtMassn;
            
            Guid[] kclmIDs = new Guid[subMassn.Count];
            List<string> massn = new List<string>();
            List<string> abw = new List<string>();
            for (int i = 0; i < subMassn.Count; i++)
            {
                DataRow dr1 = subMassn[i];
                kclmIDs[i] = (Guid)dr1["PK_KontrolleChecklisteZuAbweichungMassnahme"];
                excluded.Add(kclmIDs[i]);
                int ja_nein1 = (int)dr1["JaNein"];
                if (ja_nein < 2 && ja_nein != ja_nein1)
                    ja_nein = 2;

                string txtAbw1 = dr1["Abweichung_Text"].ToString();
                bool diffTxtAbw1 = dr1["Abweichung_TextOriginal"].ToString() != txtAbw1;
                if ((diffTxtAbw || diffTxtAbw1) && txtAbw != txtAbw1)
                    chAbweichung = true;

                string txtMassn1 = dr1["Massnahme_Text"].ToString();
                bool diffTxtMassnahme1 = dr1["Massnahme_TextOriginal"].ToString() != txtMassn1;
                if ((diffTxtMassnahme || diffTxtMassnahme1) && txtMassn1 != txtMassn)
                    chMassnahme = true;

                string MassnBes1 = dr1["MassnahmeBeschreibung"].ToString();
                if (!string.IsNullOrEmpty(MassnBes1) && !massn.Contains(MassnBes1))
                    massn.Add(MassnBes1);

                string abwBes = dr1["Abweichung_Beschreibung"].ToString();
                if (!string.IsNullOrEmpty(abwBes) && !abw.Contains(abwBes))
                    abw.Add(abwBes);
 
            }
            // Member keys for UpdateMassnahmenFromDataSource, joined by pipes.
            dr["FK_KCLM_Arr"] = string.Join("|", kclmIDs);
            string zeilenwechsel = Environment.NewLine + Environment.NewLine + "_____________________" + Environment.NewLine + Environment.NewLine;
            if (abw.Count > 0 )
                dr["Abweichung_Beschreibung"] = string.Join(zeilenwechsel, abw);
            if (massn.Count > 0)
                dr["MassnahmeBeschreibung"] = string.Join(zeilenwechsel, massn);

            string par = "*";
            if (ja_nein == 2) dr["JaNein"] = ja_nein;
            if (chAbweichung) dr["Abweichung_Text"] = string.Format("{0} {1}", par, dr["Abweichung_Text"]);
            if (chMassnahme) dr["Massnahme_Text"] = string.Format("{0} {1}", par, dr["Massnahme_Text"]);
        }

        /// <summary>
        /// For each recorded group row with a pending edit, the edited values are copied into a
        /// detached row, the group row is rolled back to its accepted values, and every column that
        /// differs is copied to each member listed in FK_KCLM_Arr. The group row takes the new
        /// values per member and is accepted; if no listed member is found it stays at the
        /// rolled-back values.
        /// </summary>
        public override void UpdateMassnahmenFromDataSource(KontrolleNavTreeNode node, DataTable dtAbwMassn)
        {
            for (int i = 0; i < groupIDs.Count; i++)
            {
                DataRow grpRow = dtAbwMassn.Rows.Find(groupIDs[i]);
                if (grpRow != null && grpRow.RowState != DataRowState.Unchanged)
                {
                    // NewRow is never added to the table; it only holds the edited values while
                    // the group row is rolled back.
                    DataRow dr = dtAbwMassn.NewRow();
                    dr.ItemArray = grpRow.ItemArray;
                    grpRow.RejectChanges();
                    bool fristenMerge = grpRow.Field<bool>("MergeFristen");
                    List<DataColumn> changedCols = new List<DataColumn>();
                    foreach (DataColumn dc in dtAbwMassn.Columns)
                    {
                        string colKeyC = dc.ColumnName;
                        // With merged deadlines, MergeFristen and FK_MergeGroup count as changed
                        // even if equal, so every member is given the group's deadline group.
                        if (fristenMerge)
                        {
                            if (colKeyC == "MergeFristen" || colKeyC == "FK_MergeGroup")
                            {
                                changedCols.Add(dc);
                                continue;
                            }
                        }
                        if (!grpRow[dc].Equals(dr[dc]))
                        {
                            changedCols.Add(dc);
                        }
                    }
                    if (changedCols.Count > 0)
                    {
                        string[] kclmIDs = grpRow["FK_KCLM_Arr"].ToString().Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                        for (int j = 0; j < kclmIDs.Length; j++)
                        {
                            DataRow subRow = dtAbwMassn.Rows.Find(kclmIDs[j]);
                            if (subRow != null)
                            {
                                foreach (DataColumn dc in changedCols)
                                {
                                    if (!subRow[dc].Equals(dr[dc]))
                                    {
                                        // A non-empty sanction level: when the member's sanction
                                        // model differs, the member takes model and level only if
                                        // its own model may be edited in the checklist; with the
                                        // same model only the level is copied.
                                        if (dc.ColumnName == "FK_Sanktionsstufe" && ConvertEx.GuidFromValue(dr["FK_Sanktionsstufe"]) != Guid.Empty)
                                        {
                                            if (!subRow["FK_SanktionsstufenModell"].Equals(dr["FK_SanktionsstufenModell"]))
                                            {
                                                if (subRow.Field<bool>("SanctionmodelEditableInKoChecklist"))
                                                {
                                                    subRow["FK_SanktionsstufenModell"] = dr["FK_SanktionsstufenModell"];
                                                    subRow[dc] = dr[dc];
                                                }
                                            }
                                            else subRow[dc] = dr[dc];
                                        }
                                        else if (dc.ColumnName == "FK_SanktionsstufenModell")
                                        {
                                            // A changed sanction model reaches only members whose
                                            // model differs and may be edited; every other changed
                                            // column is copied as it is.
                                            if (!subRow["FK_SanktionsstufenModell"].Equals(dr["FK_SanktionsstufenModell"]) && subRow.Field<bool>("SanctionmodelEditableInKoChecklist"))
                                                    subRow[dc] = dr[dc];
                                        }
                                        else subRow[dc] = dr[dc];
                                    }
                                    grpRow[dc] = dr[dc];
                                }
                            }
                        }
                    }
                    // Accepting marks the propagated edit as done, so the next call skips this
                    // group until it is edited again.
                    grpRow.AcceptChanges();

                }
            }
        }
    }
}
