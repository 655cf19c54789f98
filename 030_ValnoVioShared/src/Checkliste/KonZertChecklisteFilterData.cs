/*
 * Holds the filter settings for the checklist navigation tree and decides, node by node, whether a
 * KontrolleNavTreeNode passes them. Before editing the settings, a caller takes a snapshot with
 * BeginChange. It can then roll back with ResetToLastState, or ask requiresTreeReload whether the
 * result list or FK_LeitfadenReihung changed since that snapshot. CorrespondendsFilter applies the
 * result filter, the control filters and a wildcard text search. As a side effect it writes
 * FilterMatch markers onto matching nodes and their measures. The event argument classes at the
 * end carry filter data, search text or a selected deviation key between components.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Midetec.Core;
using ValnoVio.eCInterfaces.Checkliste;

namespace ValnoVio.Shared.Checkliste
{
    public class KonZertChecklisteFilterData
    {
        /// <summary>
        /// Snapshot of the last committed state. It starts as this instance itself, so until
        /// BeginChange runs, requiresTreeReload compares the object with itself and sees no
        /// difference.
        /// </summary>
        private KonZertChecklisteFilterData LastData = null;

        public KonZertChecklisteFilterData()
        {
            IncludeParent = true;
            // Pointing at itself marks that no separate snapshot exists yet; BeginChange creates
            // one on first use.
            LastData = this;
            FK_KontrollErgebnis = new List<int>();
            FK_KontrolleNichtAnzeigen = new List<Guid>();
        }

        /// <summary>
        /// True when TreeReload is set, or when FK_KontrollErgebnis or FK_LeitfadenReihung differs
        /// from the snapshot. The list is compared by reference, so only assigning a different list
        /// instance counts as a change. copyValues hands the same list to the snapshot, so items
        /// added to that shared list are not detected.
        /// </summary>
        public bool requiresTreeReload()
        {
            if (LastData == null || TreeReload)
            {
                return true;
            }
            else
            {
                return this.FK_KontrollErgebnis != LastData.FK_KontrollErgebnis || FK_LeitfadenReihung != LastData.FK_LeitfadenReihung;
            }
        }

        public Boolean TreeReload { get; set; }

        public Guid FK_Kontrolle { get; set; }

        public List<Guid> FK_KontrolleNichtAnzeigen { get; set; }

        public Guid FK_LeitfadenReihung { get; set; }

        public List<Int32> FK_KontrollErgebnis { get; set; }

        public Guid PK_Tree { get; set; }

        public Guid PK_TreeSel { get; set; }

        public Boolean IncludeParent { get; set; }

        public Boolean ExcludeChildKat { get; set; }

        public string FilterText { get; set; }

        public bool IncludeDeviationsInFilter { get; set; }

        public bool ExcludeFilterNotMatching { get; set; }

        public bool ShowCustomBoolValueResults { get; set; }

        public KontrolleChecklisteChangeQuestions ChangeQuestions { get; set; }

        /// <summary>
        /// PK_Tree des aktuell gefilterten Knotens
        /// </summary>
        public Guid CurrentTreeKey { get; set; }

        /// <summary>
        /// Saves the current values into the snapshot, creating a separate snapshot object the
        /// first time. Call it before editing the filter so requiresTreeReload and ResetToLastState
        /// have a baseline.
        /// </summary>
        public void BeginChange()
        {
            if (LastData == this)
            {
                LastData = new KonZertChecklisteFilterData();
            }
            copyValues(this, LastData);
        }

        /// <summary>
        /// Restores only the six values that copyValues handles; FilterText, FK_Kontrolle,
        /// TreeReload and the other flags keep their current values.
        /// </summary>
        public void ResetToLastState()
        {
            copyValues(LastData, this);
        }
        
        /// <summary>
        /// Decides whether a tree node stays visible under the current filter. For Krit and Generic
        /// nodes with filter text it also sets FilterMatch on the node and its Massnahmen.
        /// Category-type nodes pass the result check, but any node with a data row can still be
        /// rejected by the FK_Kontrolle checks below.
        /// </summary>
        public bool CorrespondendsFilter(KontrolleNavTreeNode node)
        {
            bool ok = true;
            switch (node.KnotenTyp)
            {
                case LeitfadenKnotenType.Unterkategorie:
                case LeitfadenKnotenType.Dienstleistung:
                case LeitfadenKnotenType.KatCMWF:
                case LeitfadenKnotenType.Kategorie:
                    ok = true;
                    break;
                case LeitfadenKnotenType.Krit:
                case LeitfadenKnotenType.Root:
                case LeitfadenKnotenType.KritCMWF:
                    // With no result filter every criterion passes. Otherwise the node's
                    // FK_StKontrollErgebnis must be in the list, and a node without a result (stk
                    // stays -1) passes only when the list contains 2. Example: with list {2, 3}, a
                    // node with a null result passes and a node with result 1 is rejected.
                    if (FK_KontrollErgebnis == null || FK_KontrollErgebnis.Count == 0)
                    {
                        ok = true;
                    }
                    else
                    {
                        int stk = -1;
                        if (node.FK_StKontrollErgebnis.IsNotNull())
                            stk = Convert.ToInt32(node.FK_StKontrollErgebnis);

                        ok = (FK_KontrollErgebnis.Contains(2) && stk == -1) ||
                            FK_KontrollErgebnis.Contains(stk);
                    }

                    // Narrows the result check further: only nodes whose ValueBool is true remain,
                    // and both null and false are rejected.
                    if (ShowCustomBoolValueResults)
                    {
                        if (node.ValueBool == null)
                        {
                            ok = false;
                        }
                        else if (node.ValueBool == false)
                        {
                            ok = false;
                        }
                    }

                    break;
                // These node types keep ok as true and are judged only by the data checks below.
                case LeitfadenKnotenType.AnzBer:
                    break;
                case LeitfadenKnotenType.Geraet:
                    break;
                case LeitfadenKnotenType.GeraeteVon:
                    break;
                case LeitfadenKnotenType.GeraeteGruppe:
                    break;
            }
            if (node.Data != null)
            {
                // An empty kDL means the node is not bound to a control, so it is not rejected
                // here.
                if (FK_Kontrolle != Guid.Empty)
                {
                    Guid kDL = ConvertEx.GuidFromValue(node.Data["FK_Kontrolle"]);
                    if (kDL != Guid.Empty && kDL != FK_Kontrolle)
                    {
                        return false;
                    }
                }

                if (FK_KontrolleNichtAnzeigen.Count > 0)
                {
                    Guid kDL = ConvertEx.GuidFromValue(node.Data["FK_Kontrolle"]);
                    if (kDL != Guid.Empty && FK_KontrolleNichtAnzeigen.Contains(kDL))
                    {
                        return false;
                    }
                }

                // Read before FilterMatch is written, so the end of the method can tell whether
                // the filter's own writes changed the row.
                var rowState = node.Data.RowState;

                string t = FilterText;
                // Builds a Like pattern that matches anywhere in the text, e.g. "ab%cd" becomes
                // "*ab*cd*". Other Like characters typed into the text, such as ? or #, keep their
                // pattern meaning.
                if (!String.IsNullOrEmpty(t))
                {
                    t = "*" + t.Replace("%", "*") + "*";
                }
                else
                {
                    t = null;
                }

                // The text search runs only on nodes that already passed the checks above, and
                // only for Krit and Generic nodes; all other nodes keep ok unchanged.
                if (ok && t != null)
                {
                    if (node.KnotenTyp == LeitfadenKnotenType.Krit || node.KnotenTyp == LeitfadenKnotenType.Generic)
                    {
                        string cd = node.Code;
                        string anmerkung = node.Anmerkung;
                        string checkliste = node.CheckListe_Bezeichnung;
                        string frage = node.Checkliste_Text;
                        string kontrollFreitext = node.KontrollCheckliste_Text;
                        string anzeigeText = node.Kriterienart;

                        bool abwFoundInFilter = false;

                        bool found = false;
                        // CompareMethod.Text makes the match case-insensitive, and the first
                        // matching field ends the check.
                        found = LikeOperator.LikeString(cd, t, CompareMethod.Text) ||
                            LikeOperator.LikeString(anmerkung, t, CompareMethod.Text) ||
                            LikeOperator.LikeString(checkliste, t, CompareMethod.Text) ||
                            LikeOperator.LikeString(frage, t, CompareMethod.Text) ||
                            LikeOperator.LikeString(kontrollFreitext, t, CompareMethod.Text) ||
                            LikeOperator.LikeString(anzeigeText, t, CompareMethod.Text);

                        // Measures are searched only when the node's own texts did not match. Each
                        // matching measure gets FilterMatch 1, and the loop continues so that
                        // every matching measure is marked. Measures that do not match are left as
                        // they were.
                        if (!found && IncludeDeviationsInFilter)
                        {
                            foreach (var m in node.Massnahmen)
                            {
                                var cdAb = m.CodeAbweichung;
                                var cdMas = m.CodeMassnahme;
                                var mText = m.Massnahme_Text;
                                var aText = m.Abweichung_Text;
                                var anmM = m.AnmerkungM;
                                var anmA = m.AnmerkungA;

                                if (LikeOperator.LikeString(cdAb, t, CompareMethod.Text) ||
                                    LikeOperator.LikeString(cdMas, t, CompareMethod.Text) ||
                                    LikeOperator.LikeString(mText, t, CompareMethod.Text) ||
                                    LikeOperator.LikeString(aText, t, CompareMethod.Text) ||
                                    LikeOperator.LikeString(anmA, t, CompareMethod.Text) ||
                                    LikeOperator.LikeString(anmM, t, CompareMethod.Text))
                                {
                                    abwFoundInFilter = true;
                                    m.FilterMatch = 1;
                                }
                            }
                        }

                        // FilterMatch 1 marks a match on the node itself, 2 a match found only in
                        // its measures.
                        if (found)
                        {
                            node.FilterMatch = 1;
                            ok = true;
                        }
                        else if (abwFoundInFilter)
                        {
                            node.FilterMatch = 2;
                            ok = true;
                        }
                        else
                        {
                            //filtermatch neu setzen, sobald der filter text angepasst wird
                            if (node.FilterMatch > 0)
                                node.FilterMatch = 0;
                        }

                        // Without ExcludeFilterNotMatching, a criterion that does not match stays
                        // visible, just unmarked.
                        if (!found && !abwFoundInFilter && ExcludeFilterNotMatching)
                            ok = false;
                    }
                }

                //filtermatch neu setzen, sobald der filter text angepasst wird
                if (t == null)
                {
                    if (node.FilterMatch > 0)
                        node.FilterMatch = 0;
                }


                // If the row was Unchanged before and the writes above changed its state,
                // AcceptChanges puts it back to Unchanged. This way filtering does not leave the
                // row looking edited.
                if (rowState == DataRowState.Unchanged && node.Data.RowState != DataRowState.Unchanged)
                {
                    node.Data.AcceptChanges();
                }
            }
            return ok;
        }

        /// <summary>
        /// Copies references, so after BeginChange both objects share the same FK_KontrollErgebnis
        /// list instance.
        /// </summary>
        private void copyValues(KonZertChecklisteFilterData from, KonZertChecklisteFilterData to)
        {
            to.FK_LeitfadenReihung = from.FK_LeitfadenReihung;
            to.FK_KontrollErgebnis = from.FK_KontrollErgebnis;
            to.PK_Tree = from.PK_Tree;
            to.CurrentTreeKey = from.CurrentTreeKey;
            to.IncludeParent = from.IncludeParent;
            to.ExcludeChildKat = from.ExcludeChildKat;
        }
    }

    /// <summary>
    /// Carries the filter to handlers; a handler can set Cancel or supply NewFilteredData as the
    /// result.
    /// </summary>
    public class FilterDataEventArgs : EventArgs
    {
        public FilterDataEventArgs(KonZertChecklisteFilterData data)
            : base()
        {
            FilterData = data;
        }

        public KonZertChecklisteFilterData FilterData { get; private set; }

        public bool Cancel { get; set; }

        public KontrolleNavTreeModel NewFilteredData { get; set; }
    }

    public class SearchEventArgs : EventArgs
    {
        public SearchEventArgs(String text)
            : base()
        {
            Text = text;
        }

        public String Text { get; set; }
    }

    public class SelectAbweichungEventArgs : EventArgs
    {

        public Guid PK_KontrolleChecklisteZuAbweichungMassnahme { get; set; }
    }
}
