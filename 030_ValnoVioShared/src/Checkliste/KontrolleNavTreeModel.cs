/*
 * Builds an in-memory navigation tree of checklist nodes from guide, answer, dependency and result
 * DataTables, and derives aggregated checkbox states for each result code into int columns of the
 * guide table. FillLeitfaden must run first: it fills the result-to-image map and the navigation
 * levels, creates a node per guide row, links the nodes under the root by predecessor key, then
 * attaches dependencies and answers and stores the guide table as Data. InitErgebnisCols (or
 * CleanUpErgebnisCols) then fixes AllResults, which SetUpCheckBoxUndAktiv uses to walk the tree
 * bottom-up and write Ja/Nein/Teilweise/Unbekannt values into the node rows. A child tree built
 * from a parent shares the parent's measure, image-index and custom-field dictionaries, and merges
 * its Data back into the parent's Data after each change.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Midetec.Core;
using Midetec.Core.Data;

namespace ValnoVio.Shared.Checkliste
{
  using ValnoVio.eCInterfaces.Checkliste;
  using System.ComponentModel;
  using Shared.CustomFields;
  using System.Web.Script.Serialization;

  /// <summary>
  /// Owns the root node plus key and predecessor lookups over all nodes; Dispose only calls Clear.
  /// </summary>
  public class KontrolleNavTreeModel : IDisposable
  {
    /// <summary>
    /// Assigned only by the constructor taking a ChecklisteTextInfo; the protected parameterless
    /// constructor alone leaves it null.
    /// </summary>
    private readonly KontrolleNavTreeNode root;
    public Guid FK_LeitfadenReihung { get; private set; }
    /// <summary>
    /// Maps PK_KontrollErgebnis to an image index, using 0 when the row's Imageindex is null.
    /// </summary>
    public Dictionary<int, int> FK_ErgZuImageIndex { get; private set; }
    /// <summary>
    /// Keyed by PK_Tree and filled in FillLeitfaden for every guide row, including rows that never
    /// get attached to the tree.
    /// </summary>
    public Dictionary<Guid, KontrolleNavTreeNode> DictNodesByKey { get; private set; }
    /// <summary>
    /// Groups nodes by FK_Vorgaenger so zusammensetzen can fetch each node's children in one
    /// lookup.
    /// </summary>
    public Dictionary<Guid, List<KontrolleNavTreeNode>> DictNodexByVorgaenger { get; private set; }
    /// <summary>
    /// Becomes true as soon as a Kontrolle table containing the WebNavigationsEbene column has at
    /// least one row.
    /// </summary>
    public bool HatNavigationsEbene { get; private set; }
    public bool AntwortLeitfadenAufMasterTreeSetzen { get; set; }
    /// <summary>
    /// Navigation level per PK_Kontrolle, 0 when the Kontrolle table lacks the level column.
    /// </summary>
    public Dictionary<Guid, int> NavigationsEbene { get; private set; }
    public KontrolleChecklisteDict DictKCL { get; private set; }
    public KontrolleChecklisteAntortDict AntwortDict { get; private set; }
    public MassnahmeDict MassnDict { get; private set; }
    public CustomFieldSetDict CustomFieldDict { get; private set; }
    /// <summary>
    /// Replaced as a whole by SpreadCustomFields; a child tree starts with its own empty instance.
    /// </summary>
    public Dictionary<Guid, KontrolleNavTreeNode> ResultToNodeDict { get; private set; }
    public ChecklisteTextInfo TextInfo { get; private set; }

    public KontrolleNavTreeNode Root
    {
      get { return root; }
    }
    /// <summary>
    /// Set only by the copy constructor; non-null means SetErgebnis and SetValue merge Data into
    /// this tree's Data.
    /// </summary>
    public KontrolleNavTreeModel ParentTree { get; private set; }
    /// <summary>
    /// Creates the empty lookups; AntwortDict, TextInfo, Data and AllResults stay null until filled
    /// later.
    /// </summary>
    protected KontrolleNavTreeModel()
    {
      NavigationsEbene = new Dictionary<Guid, int>();
      DictNodesByKey = new Dictionary<Guid, KontrolleNavTreeNode>();
      DictNodexByVorgaenger = new Dictionary<Guid, List<KontrolleNavTreeNode>>();
      DictKCL = new KontrolleChecklisteDict();
      MassnDict = new MassnahmeDict();
      FK_ErgZuImageIndex = new Dictionary<int, int>();

      CustomFieldDict = new CustomFieldSetDict();
      ResultToNodeDict = new Dictionary<Guid, KontrolleNavTreeNode>();
    }

    /// <summary>
    /// Chains through the text-info constructor so the child gets its own root and node
    /// dictionaries, but takes over references to three parent dictionaries, so clearing or adding
    /// in the child also affects the parent.
    /// </summary>
    public KontrolleNavTreeModel(KontrolleNavTreeModel parent) : this(parent.TextInfo)
    {
      ParentTree = parent;
      if (parent.MassnDict != null)
      {
        MassnDict = parent.MassnDict;
      }
      if (parent.FK_ErgZuImageIndex != null)
      {
        FK_ErgZuImageIndex = parent.FK_ErgZuImageIndex;
      }
      if (parent.CustomFieldDict != null)
      {
        CustomFieldDict = parent.CustomFieldDict;
      }
      ResultToNodeDict = new Dictionary<Guid, KontrolleNavTreeNode>();      
    }
    /// <summary>
    /// The root node is created here, after the lookups exist, because it is handed this model.
    /// </summary>
    public KontrolleNavTreeModel(ChecklisteTextInfo textInfo) : this()
    {
      TextInfo = textInfo;
      root = KontrolleNavTreeNode.CreateRootNode(this);
    }

    /// <summary>
    /// Returns defaultValue when the key is missing or its value is null, empty or whitespace; for
    /// example a value of " " yields the default.
    /// </summary>
    private string getEinstellung(IDictionary<string, string> einst, string key, string defaultValue)
    {
      string value = defaultValue;
      if (einst.ContainsKey(key))
      {
        value = einst[key];
        if (string.IsNullOrWhiteSpace(value))
        {
          value = defaultValue;
        }
      }
      return value;
    }

    // Liest einen Leitfaden in diesen Kontroll-Baum ein
    public void FillLeitfaden(DataTable dtLfGesamt, Guid fk_LeitfadenReihung, DataTable dtLeitfaden, Guid fk_Vorgaenger, 
        DataTable dtAntworten, DataTable dtAbhaengigVon, DataTable dtKontrolle, DataTable dt_KontrolleCheckListe, DataTable dtErgebnisse)
    {

      // Stored before measures are read, because ReadMassnahmen passes this key to MassnDict.
      this.FK_LeitfadenReihung = fk_LeitfadenReihung;

      var FK_ErgZuImageIndex = this.FK_ErgZuImageIndex;
      // Clearing here also clears the parent's map when this is a child tree, since both hold the
      // same dictionary.
      FK_ErgZuImageIndex.Clear();
      for (int i = 0; i < dtErgebnisse.Rows.Count; i++)
      {
        DataRow dr = dtErgebnisse.Rows[i];
        int iii = 0;
        if (CompareEx.IsNotNull(dr["Imageindex"]))
        {
          iii = (int)dr["Imageindex"];
        }
        // Add throws on a duplicate PK_KontrollErgebnis; both casts require int column values.
        FK_ErgZuImageIndex.Add((int)dr["PK_KontrollErgebnis"], iii);
      }

      DataRow[] drNode = dtKontrolle.Select();
      for (int j = 0; j < drNode.Length; j++)
      {
        Guid PK_Kontrolle = ConvertEx.GuidFromValue(drNode[j]["PK_Kontrolle"]);
        // The column check runs per row, so an empty Kontrolle table leaves HatNavigationsEbene
        // unchanged.
        if (dtKontrolle.Columns.Contains("WebNavigationsEbene"))
        {
          int webNavigationsEbene = drNode[j].FieldI("WebNavigationsEbene", 0);
          // Indexer assignment, so a repeated PK_Kontrolle overwrites the earlier level instead of
          // throwing.
          this.NavigationsEbene[PK_Kontrolle] = webNavigationsEbene;
          this.HatNavigationsEbene = true;
        }
        else
        {
          this.NavigationsEbene[PK_Kontrolle] = 0;
        }
      }

      // Knoten erzeugen und Hierarchie aufbauen, Knoten in Dictionaries sortieren
      var dtLeitfadenRows = dtLeitfaden.Select();
      for (int k = 0; k < dtLeitfadenRows.Length; k++)
      {
        KontrolleNavTreeNode node = KontrolleNavTreeNode.CreateNode(this, dtLeitfadenRows[k]);

        // Throws on a duplicate PK_Tree, including keys left from an earlier call, because this
        // method never clears the node dictionaries.
        this.DictNodesByKey.Add(node.PK_Tree, node);

        List<KontrolleNavTreeNode> lstNodes;
        // First child seen for a predecessor creates its list; later children append to it.
        if (DictNodexByVorgaenger.ContainsKey(node.FK_Vorgaenger))
        {
          lstNodes = DictNodexByVorgaenger[node.FK_Vorgaenger];
        }
        else
        {
          lstNodes = new List<KontrolleNavTreeNode>();
          DictNodexByVorgaenger.Add(node.FK_Vorgaenger, lstNodes);
        }
        lstNodes.Add(node);
      }

      // Checklist rows are read before the tree is linked and before answers are attached.
      this.DictKCL.ReadRows(dt_KontrolleCheckListe);

      // Baum rekursiv zusammensetzen
      zusammensetzen(root, fk_Vorgaenger);

      // Fertigt einen Lookup auf abhängige Knoten an
      this.root.InitAbhanegigeKnoten(dtLfGesamt, dtAbhaengigVon);
      
      // Answers are built and attached only after the tree is linked and dependencies are set up,
      // so every reachable node receives them.
      var antwortDict = new KontrolleChecklisteAntortDict(dtAntworten);
      // Antworten anfügen
      this.root.InitAntworten(antwortDict);
      this.AntwortDict = antwortDict;

      // Data is assigned last; findAll, ReadKCLData, InitErgebnisCols and SetValue all read it.
      Data = dtLeitfaden;
    }

    /// <summary>
    /// rekursives Zusammensetzen der Nodes innerhalb Kontroll-Tree
    /// </summary>
    /// <param name="parent"></param>
    /// <param name="fk_Vorgaenger"></param>
    private void zusammensetzen(KontrolleNavTreeNode parent, Guid fk_Vorgaenger)
    {
      // Only rows reachable from the starting predecessor key end up in the tree; a leaf simply
      // has no entry. A cycle in the predecessor keys would recurse without end.
      if (DictNodexByVorgaenger.ContainsKey(fk_Vorgaenger))
      {
        var lstNodes = DictNodexByVorgaenger[fk_Vorgaenger];
        // Sorts in place with the nodes' own ordering, so the stored list in DictNodexByVorgaenger
        // keeps the sorted order.
        lstNodes.Sort();
        for (int i = 0; i < lstNodes.Count; i++)
        {
          parent.append(lstNodes[i]);
          zusammensetzen(lstNodes[i], lstNodes[i].PK_Tree);
        }
      }
    }

    /// <summary>
    /// Der augenblicklich aktive Knoten
    /// </summary>
    public KontrolleNavTreeNode SelectedNode { get; set; }

    /// <summary>
    /// Die DataTable, die LFs und die  Kontrollknoten beinhaltet
    /// </summary>
    public DataTable Data { get; set; }

    /// <summary>
    /// Löschen aller Inhalte
    /// </summary>
    public void Clear()
    {
      // Only the root's direct children are disposed; DictNodesByKey and DictNodexByVorgaenger
      // keep their entries.
      Data = null;
      SelectedNode = root;
      for (int i = 0; i < root.Count; i++)
      {
        root[i].Dispose();
      }
      root.Children.Clear();
      this.ResultToNodeDict.Clear();

    }

    /// <summary>
    /// Positionierung des Knotens zum nächsten logischen Knoten
    /// </summary>
    public KontrolleNavTreeNode moveToNextSibling(KontrolleNavTreeNode node)
    {
      // If there is no next sibling the selection stays on the given node; only a null node falls
      // back to Root.
      KontrolleNavTreeNode sibling = null;
      if (node != null)
      {
        sibling = node.nextSibling();
      }

      if (sibling == null)
      {
        sibling = node;
      }
      // Also updates SelectedNode, so this is both a query and a move.
      SelectedNode = (sibling == null) ? Root : sibling;
      return SelectedNode;
    }

    public KontrolleNavTreeNode moveToPreviousSibling(KontrolleNavTreeNode node)
    {
      // Mirrors moveToNextSibling: no previous sibling keeps the node, null input selects Root.
      KontrolleNavTreeNode sibling = null;
      if (node != null)
      {
        sibling = node.previousSibling();
      }

      if (sibling == null)
      {
        sibling = node;
      }
      return SelectedNode = (sibling == null) ? Root : sibling;
    }

    /// <summary>
    /// findet den angeforderten Knoten, ansonsten null
    /// </summary>
    /// <param name="treeKey"></param>
    /// <returns></returns>
    public KontrolleNavTreeNode find(Guid treeKey)
    {
      // A known key returns its node without touching SelectedNode.
      KontrolleNavTreeNode node = null;
      if (DictNodesByKey.ContainsKey(treeKey))
      {
        node = DictNodesByKey[treeKey];
      }
      // An unknown key falls back to the first top-level node and selects it; null is returned
      // only when the key is unknown and the root has no children.
      if (node == null && Root.Count > 0)
      {
        SelectedNode = node = Root.Children[0];
      }
      return node;
    }

    /// <summary>
    /// Liefert den Master des Knotens oder, sofern dieser nicht definiert ist, sich selbst
    /// </summary>
    public KontrolleNavTreeNode getMaster(KontrolleNavTreeNode node)
    {
      // Climbs until the parent is Root, returning the top-level ancestor; a top-level node
      // returns itself, and Root (no parent) returns Root. A null node throws.
      while (node.Parent != null && node.Parent != Root)
      {
        node = node.Parent;
      }
      return node;
    }

    /// <summary>
    /// Findet die Knoten, die den gesuchten Wert gesetzt haben
    /// </summary>
    /// <param name="value"></param>
    /// <param name="colName"></param>
    /// <returns></returns>
    public IEnumerable<KontrolleNavTreeNode> findAll(Object value, string colName)
    {
      // Yields nothing for a null value or an unknown column; Data must already be set. Each
      // top-level node does its own search, and null entries are dropped.
      if (value != null && Data.Columns.Contains(colName))
      {
        for (int i = 0; i < Root.Count; i++)
        {
          foreach (var node in Root.Children[i].findAll(value, colName))
          {
            if (node != null)
            {
              yield return node;
            }
          }
        }
      }
    }

    /// <summary>
    /// Default filter for AllNodes: accepts only nodes that have a data row.
    /// </summary>
    public bool ReturnNodeTrue(KontrolleNavTreeNode node)
    {
      return node.hasData;
    }

    /// <summary>
    /// Accepts nodes whose AlleMassnahmen list is non-null and non-empty.
    /// </summary>
    public bool ReturnNodeMitMassnahmen(KontrolleNavTreeNode node)
    {
      return node.AlleMassnahmen != null && node.AlleMassnahmen.Count > 0;
    }

    public bool ReturnNodesMitCustomFields(KontrolleNavTreeNode node)
    {
      return node.HasCustomFields;
    }

    /// <summary>
    /// Pre-order, depth-first walk over the root's children; Root itself is never yielded.
    /// </summary>
    public IEnumerable<KontrolleNavTreeNode> AllNodes(
        Predicate<KontrolleNavTreeNode> checkFilter = null)
    {
      if (checkFilter == null)
      {
        checkFilter = new Predicate<KontrolleNavTreeNode>(ReturnNodeTrue);
      }
      for (int i = 0; i < root.Count; i++)
      {
        foreach (var node in allNodes(root[i], checkFilter))
        {
          yield return (node);
        }
      }
    }
    /// <summary>
    /// The filter only decides whether a node is yielded, not whether its children are visited, so
    /// descendants of a rejected node still appear. checkFilter must be non-null here.
    /// </summary>
    private IEnumerable<KontrolleNavTreeNode> allNodes(KontrolleNavTreeNode node, Predicate<KontrolleNavTreeNode> checkFilter = null)
    {
      if (checkFilter(node))
      {
        yield return node;
      }
      for (int i = 0; i < node.Count; i++)
      {
        foreach (var subNode in allNodes(node[i], checkFilter))
        {
          yield return (subNode);
        }
      }
    }

    /// <summary>
    /// Gibt alle untenliegenden Knoten am jeweiligen 1-N Abzweig zurück
    /// </summary>
    /// <param name="excludeMergeCheckpoints"></param>
    /// <param name="excludeChildKat"></param>
    public IEnumerable<KontrolleNavTreeNode> getAllSubNodes(KontrolleNavTreeNode node,
        Predicate<KontrolleNavTreeNode> checkFilter, bool excludeMergeCheckpoints, bool excludeChildKat)
    {
      return getSubNodes(node, checkFilter, excludeMergeCheckpoints, excludeChildKat, true);
    }

    /// <summary>
    /// Unlike allNodes, a rejected group or merge node prunes its whole subtree, and node types in
    /// the last cases are skipped together with their children.
    /// </summary>
    private IEnumerable<KontrolleNavTreeNode> getSubNodes(KontrolleNavTreeNode node,
        Predicate<KontrolleNavTreeNode> checkFilter, bool excludeMergeCheckpoints, bool excludeChildKat,
        bool firstCall)
    {
      switch (node.KnotenTyp)
      {
        case LeitfadenKnotenType.Gruppe:
        case LeitfadenKnotenType.Kategorie:
        case LeitfadenKnotenType.Master:
        case LeitfadenKnotenType.Überschrift:
          // The starting node is always descended into; deeper group nodes are only descended into
          // when excludeChildKat is false.
          if ((firstCall || !excludeChildKat) && checkFilter(node))
          {
            // The group is yielded lazily, just before its first yielded descendant, and only when
            // it has data. Example: a group with data over two accepted checkpoints yields group,
            // cp1, cp2; without data it yields cp1, cp2; with no accepted descendants it yields
            // nothing.
            bool isReturned = !node.hasData;

            for (int i = 0; i < node.Count; i++)
            {
              foreach (var subNode in getSubNodes(node[i], checkFilter, excludeMergeCheckpoints, excludeChildKat, false))
              {
                if (!isReturned)
                {
                  isReturned = true;
                  yield return node;
                }
                yield return subNode;
              };

            }
          }
          break;
        case LeitfadenKnotenType.Merge:
        case LeitfadenKnotenType.Mergecheckpunkt:
          if (checkFilter(node))
          {
            // With excludeMergeCheckpoints the merge node itself is yielded, even without data,
            // and its children are not visited.
            if (excludeMergeCheckpoints)
            {
              yield return node;
            }
            else
            {
              // Otherwise the same lazy pattern as for groups applies.
              bool isReturned = !node.hasData;
              for (int i = 0; i < node.Count; i++)
              {
                foreach (var subNode in getSubNodes(node[i], checkFilter, excludeMergeCheckpoints, excludeChildKat, false))
                {
                  if (!isReturned)
                  {
                    isReturned = true;
                    yield return node;
                  }
                  yield return subNode;
                };
              };
            }
          }
          break;
        case LeitfadenKnotenType.Checkpunkt:
          if (checkFilter(node))
          {
            yield return node;
          }
          break;
        case LeitfadenKnotenType.Unbekannt:
          break;
        case LeitfadenKnotenType.Hinweis:
          break;
        case LeitfadenKnotenType.Unabhängig:
          break;
        case LeitfadenKnotenType.LeitfadenAbbruch:
          break;
      }
    }

    /// <summary>
    /// Gibt alle oberliegenden Knoten, vom Mater her, bis zum angegebenen Knoten zurück
    /// </summary>
    public IEnumerable<KontrolleNavTreeNode> getParentNodes(KontrolleNavTreeNode node)
    {
      // Yields ancestors from the topmost one (the first without a Parent) down to the direct
      // parent; the node itself is not included.
      if (node.Parent != null)
      {
        foreach (var nodeParent in getParentNodes(node.Parent))
        {
          yield return nodeParent;
        }
        yield return node.Parent;
      }
    }

    public void Dispose()
    {
      Clear();
    }

    public void ReadKCLData(KontrollModusEnum modus)
    {
      // Column mappings are built from the mode, Data and the checklist table, so Data must be set
      // and DictKCL filled.
      root.ReadKCLData(DictKCL, modus, 0, ChecklisteColunmMappings.GetColumnMappings(modus, Data, DictKCL.DtKCL));
      // Accepting afterwards keeps values read from the checklist from counting as pending
      // changes.
      Data.AcceptChanges();
    }
    public Dictionary<int, string> AllResults { get; private set; }

    /// <summary>
    /// Adds one int column per result code to Data, then drops columns that no node in the tree
    /// actually uses.
    /// </summary>
    public Dictionary<int, string> InitErgebnisCols(DataTable dtErgebnisse)
    {
      var tblLeitfaden = this.Data;

      // Rows are ordered by Code, which sets the order of columns added and of keys in the
      // returned dictionary.
      DataRow[] rows = dtErgebnisse.Select("", "Code");
      Dictionary<int, string> allResults = new Dictionary<int, string>();

      for (int i = 0; i < rows.Length; i++)
      {
        DataRow row = rows[i];
        int code = (int)row["PK_KontrollErgebnis"];
        switch (code)
        {
          // Spezielle Kontrollergebnisse, dafür brauchen keine DataTable-Spalten erstellt werden
          case (int)ChecklisteKontrollErgebnis.Unbekannt:
          case (int)ChecklisteKontrollErgebnis.Massnahme:
          case (int)ChecklisteKontrollErgebnis.MultipleChoice:
            break;
          default:
            string colName = row["ColName"].ToString();
            // An existing column is not redefined but is still registered in the mapping below.
            if (!tblLeitfaden.Columns.Contains(colName))
            {
              var col = new DataColumn(colName, typeof(int));
              string value = row["Ergebnis"].ToString();
              string kurzBez = row["KurzBez"].ToString();
              // New cells start as Unbekannt; Caption uses KurzBez and falls back to Ergebnis when
              // KurzBez is empty.
              col.DefaultValue = (int)ChecklisteCheckBoxState.Unbekannt;
              // Bevorzugt die Kurzbezeichnung, ist diese leer, dann die gesetzte Bezeichnung
              col.Caption = String.IsNullOrEmpty(kurzBez) ? value : kurzBez;
              if (col.ExtendedProperties.Contains("ErgebnisName"))
              {
                col.ExtendedProperties.Remove("ErgebnisName");
              }
              col.ExtendedProperties.Add("ErgebnisName", value);
              tblLeitfaden.Columns.Add(col);
            }
            // Add throws if two result rows share a PK_KontrollErgebnis.
            allResults.Add(code, colName);
            break;
        }
      }

      // Entfernt Ergebnisspalten, die in keinem Knoten gesetzt sind
      var ergebnis = SetUpCheckBoxUndAktiv(this.root, allResults, null);
         
      // Iterates the aggregate's own dictionary, so removing from allResults and the table inside
      // the loop is allowed. A code whose root-level aggregate stayed Unbekannt loses its column.
      foreach (var code in ergebnis.AllResults.Keys)
      {
        if (ergebnis.AllResults[code] == ChecklisteCheckBoxState.Unbekannt)
        {
          tblLeitfaden.Columns.Remove(allResults[code]);
          allResults.Remove(code);
        }
      }
      this.AllResults = allResults;
      return allResults;
    }

    /// <summary>
    /// Applies the same pruning to a mapping taken from elsewhere, copying it so the caller's
    /// dictionary stays unchanged. Every mapped column must exist in Data, because removing a
    /// missing column name throws.
    /// </summary>
    public void CleanUpErgebnisCols(Dictionary<int, string> allResultsOther)
    {
      var tblLeitfaden = this.Data;
      // Bereinigung überflüssiger Spalten

      var allResults = new Dictionary<int, string>(allResultsOther);
      var ergebnis = SetUpCheckBoxUndAktiv(this.root, allResults, null);
      foreach (var code in ergebnis.AllResults.Keys)
      {
        if (ergebnis.AllResults[code] == ChecklisteCheckBoxState.Unbekannt)
        {
          tblLeitfaden.Columns.Remove(allResults[code]);
          allResults.Remove(code);
        }
      }
      this.AllResults = allResults;
    }


    /// <summary>
    /// Aggregated state per result code plus the number of active checkpoints counted beneath a
    /// node.
    /// </summary>
    public class CheckBoxStateResult
    {
      public CheckBoxStateResult()
      {
        AllResults = new Dictionary<int, ChecklisteCheckBoxState>();
      }
      public int CountAktiv { get; set; }
      public Dictionary<int, ChecklisteCheckBoxState> AllResults { get; private set; }
    }

    /// <summary>
    /// Mergecheckpunkt is evaluated like a checkpoint here, although getSubNodes treats it like a
    /// merge node. Recomputes the node's row values and, for groups, its Aktiv flag, collecting
    /// changed rows in modified when a list is given.
    /// </summary>
    public CheckBoxStateResult SetUpCheckBoxUndAktiv(KontrolleNavTreeNode node, Dictionary<int, string> allResults,
          List<DataRow> modified)
    {
      switch (node.KnotenTyp)
      {
        case LeitfadenKnotenType.Checkpunkt:
        case LeitfadenKnotenType.Mergecheckpunkt:
          return setCheckboxCheckpunkt(node, allResults, modified);
        case LeitfadenKnotenType.Merge:
          return setMergeGruppeCheckbox(node, allResults, modified);
        default:
          return setGruppeCheckbox(node, allResults, modified);
      }
    }

    // Festsetzung des Standardverhaltens im Falle einer Gruppe
    private CheckBoxStateResult setGruppeCheckbox(KontrolleNavTreeNode node, 
        Dictionary<int, string> allResults, List<DataRow> modified)
    {
      // Every code starts as Unbekannt, so a group without children returns all Unbekannt and
      // leaves its row and Aktiv untouched.
      CheckBoxStateResult state = new CheckBoxStateResult();
      foreach (var key in allResults.Keys)
      {
        state.AllResults.Add(key, ChecklisteCheckBoxState.Unbekannt);
      }

      if (node.Count > 0)
      {
        for (int i = 0; i < node.Count; i++)
        {
          // Each child is evaluated before its Aktiv flag is read, so a child group's flag already
          // reflects its own descendants.
          var childState = SetUpCheckBoxUndAktiv(node[i], allResults, modified);

          // Inactive children contribute neither states nor counts.
          if (childState != null && node[i].Aktiv)
          {
            foreach (var code in childState.AllResults.Keys)
            {
              var stateA = state.AllResults[code];
              var stateB = childState.AllResults[code];
              // Rule: Unbekannt children are ignored, the first known state is adopted, and any
              // different known state turns the code into Teilweise. Example: children Ja,
              // Unbekannt, Nein give Ja, then Ja, then Teilweise.
              if (stateB != ChecklisteCheckBoxState.Unbekannt)
              {
                switch (stateA)
                {
                  case ChecklisteCheckBoxState.Ja:
                  case ChecklisteCheckBoxState.Nein:
                  case ChecklisteCheckBoxState.Teilweise:
                    if (stateB != stateA)
                    {
                      state.AllResults[code] = stateA = ChecklisteCheckBoxState.Teilweise;
                    }
                    break;

                  case ChecklisteCheckBoxState.Unbekannt:
                    // Neutral
                    // Überträgt den jeweils anderen Status (ganz egal was dieser ist)
                    if (stateB != stateA)
                    {
                      state.AllResults[code] = stateA = stateB;
                    }
                    break;
                }
              }
            }
            // Counts add up, so the total equals the number of active checkpoints under active
            // branches.
            state.CountAktiv += childState.CountAktiv;
          }
        } // for BAUMKINDER

        // Am Schluss setzt man den DataTable in diesen Knoten entsrpechend
        // aber nur ändern, wenn Zeilen vorhanden sind                               
        if (node.hasData)
        {
          // The row state is captured first so recalculated values do not leave a previously
          // unchanged row marked as modified.
          var before = node.Data.RowState;
          foreach (var code in state.AllResults.Keys)
          {
            int erg = (int)state.AllResults[code];
            string col = allResults[code];
            // Only differing or null cells are written; such a row is still added to modified even
            // if it is accepted below.
            if (CompareEx.IsNull(node.Data[col]) || (int)node.Data[col] != erg)
            {
              node.Data[col] = erg;
              if (modified != null && !modified.Contains(node.Data))
              {
                modified.Add(node.Data);
              }
            }
            // Wenn von der Unterliegenden Ebene, z.B. Checkpunkt, mind einmal Aktiv
            // = True rückgemeldet wurde, dann wird diese Ebene aktiv.
            // Ansonsten muss diese nicht aktiv sein
            node.Aktiv = state.CountAktiv > 0;
          }

          // Only rows that were unchanged beforehand are accepted; rows with pending edits keep
          // their state.
          if (before == DataRowState.Unchanged)
          {
            node.Data.AcceptChanges();
          }
        }
      }
      return state;
    }

    // Festsetzung des Standardverhaltens im Falle einer Mergegruppe
    private CheckBoxStateResult setMergeGruppeCheckbox(KontrolleNavTreeNode node, 
        Dictionary<int, string> allResults, List<DataRow> modified)
    {
      // Stays null when the merge node has no children or every child returns null;
      // setGruppeCheckbox skips null child results.
      CheckBoxStateResult state = null;

      // Hat die Node-Klasse Baumkinder? (z.B. Checkpunkt hat Unterknoten)
      if (node.Count > 0)
      {
        var antwort = node.Antworten;
        for (int i = 0; i < node.Count; i++)
        {
          var childState = SetUpCheckBoxUndAktiv(node[i], allResults, modified);

          if (childState == null)
          {
            continue;
          }
          if (state == null)
          {
            // The first child's result object is adopted and then modified in place, so its own
            // CountAktiv is already included.
            state = childState;
          }
          else
          {
            foreach (var code in childState.AllResults.Keys)
            {
              var stateA = state.AllResults[code];
              var stateB = childState.AllResults[code];

              // Rule per code: Nein turns Ja into Teilweise; Ja turns anything else into
              // Teilweise; Unbekannt turns Ja or Teilweise into Teilweise and anything else into
              // Unbekannt; Teilweise leaves the state as is. Example: Ja then Unbekannt gives
              // Teilweise, Nein then Unbekannt gives Unbekannt.
              switch (stateB)
              {
                case ChecklisteCheckBoxState.Nein:
                  if (stateA == ChecklisteCheckBoxState.Ja)
                  {
                    state.AllResults[code] = ChecklisteCheckBoxState.Teilweise;
                  }
                  break;
                case ChecklisteCheckBoxState.Ja:
                  if (stateA != stateB)
                  {
                    state.AllResults[code] = ChecklisteCheckBoxState.Teilweise;
                  }
                  break;
                case ChecklisteCheckBoxState.Unbekannt:
                  switch (stateA)
                  {
                    case ChecklisteCheckBoxState.Ja:
                    case ChecklisteCheckBoxState.Teilweise:
                      state.AllResults[code] = ChecklisteCheckBoxState.Teilweise;
                      break;
                    default:
                      state.AllResults[code] = ChecklisteCheckBoxState.Unbekannt;
                      break;
                  }
                  break;
              }
            }
            // Unlike groups, children are combined regardless of their Aktiv flag, and the merge
            // node's own Aktiv is not changed.
            state.CountAktiv += childState.CountAktiv;
          }

        } // for BAUMKINDER

        // Am Schluss setzt man den DataTable in diesen Knoten entsrpechend
        // aber nur ändern, wenn Zeilen vorhanden sind                                   
        if (node.hasData && state != null)
        {
          var before = node.Data.RowState;
          foreach (var code in state.AllResults.Keys)
          {
            int erg = (int)state.AllResults[code];
            // Nicht in den Antwortmöglichkeiten enthalten, d.h. Default Entscheidung
            if (!antwort.ContainsAntwort(code) && state.AllResults[code] != ChecklisteCheckBoxState.Teilweise)
            {
              erg = (int)ChecklisteCheckBoxState.Unbekannt;
            }

            string col = allResults[code];
            if (CompareEx.IsNull(node.Data[col]) || (int)node.Data[col] != erg)
            {
              node.Data[col] = erg;
              if (modified != null && !modified.Contains(node.Data))
              {
                modified.Add(node.Data);
              }
            }
          }

          if (before == DataRowState.Unchanged)
          {
            node.Data.AcceptChanges();
          }

        }
      }
      return state;
    }

    // Festsetzung des Standardverhaltens im Falle eines normalen Checkpunkts
    private static CheckBoxStateResult setCheckboxCheckpunkt(KontrolleNavTreeNode node, 
        Dictionary<int, string> allResults, List<DataRow> modified)
    {
      // Per code: the stored result code gives Ja, any other code offered by the node's answers
      // gives Nein, and every other code gives Unbekannt. Example: offered codes 1 and 2, stored
      // 2, mapped codes 1, 2, 3 give Nein, Ja, Unbekannt.
      CheckBoxStateResult state = new CheckBoxStateResult();
      var antwort = node.Antworten;
      int ergSatzAusDb = node.FK_StKontrollErgebnis;

      ChecklisteCheckBoxState value;
      // A checkpoint is expected to have a data row; it is used here without a hasData check.
      var row = node.Data;
      DataRowState before = row.RowState;

      // The displayed value fields are reset, so they stay empty unless the stored result matches
      // a mapped code.
      node.FK_ValueDataType = 0;
      node.ValueBeschreibung = string.Empty;
      node.ValueText = string.Empty;

      if (node.HasCustomFields)
      {
        // NoAnswer is set to true here but never reset to false by this method.
        if (node.Antworten.Count == 0 || (node.Antworten.Count == 1 && node.Antworten.ContainsAntwort(-2)))
        {
          node.NoAnswer = true;
        }
      }
      
      foreach (var code in allResults.Keys)
      {
        string colName = allResults[code];
        if (code == ergSatzAusDb)
        {
          value = ChecklisteCheckBoxState.Ja;
          var antworten = node.Antworten.getAntwort(code);
          if (antworten != null)
          {
            node.ValueBeschreibung = antworten.ValueBeschreibung;
            if (antworten.MeasurementField)
            {
              node.FK_ValueDataType = antworten.FK_ValueDataType;
              // Measurement answers fill ValueText: a date as a short date string in the current
              // culture, numeric types via ToString, anything else empty.
              switch ((MeasurementDatenTyp)antworten.FK_ValueDataType)
              {
                case MeasurementDatenTyp.DatenTypDatum:
                  var d = node.ValueDate;
                  node.ValueText = d == null ? string.Empty : d.Value.ToShortDateString();
                  break;
                case MeasurementDatenTyp.DatenTypDezimalzahl:
                case MeasurementDatenTyp.DatenTypGanzzahl:
                case MeasurementDatenTyp.DatenTypKalenderwoche:
                  node.ValueText = node.ValueNumeric.ToString();
                  break;
                default:
                  node.ValueText = string.Empty;
                  break;
              }
            }
          }
        }
        else if (node.Antworten.ContainsAntwort(code))
        {
          value = ChecklisteCheckBoxState.Nein;
        }
        else
        {
          value = ChecklisteCheckBoxState.Unbekannt;
        }

        if (CompareEx.IsNull(row[colName]) || (int)row[colName] != (int)value)
        {
          row[colName] = (int)value;
          if (modified != null && ! modified.Contains(row))
          {
            modified.Add(row);
          }
        }

        state.AllResults.Add(code, value);
      }
      // A checkpoint contributes 1 to CountAktiv when active, 0 otherwise.
      if (node.Aktiv)
      {
        state.CountAktiv++;
      }
      // Unchanged rows are accepted again so the recalculation does not create pending edits.
      if (before == DataRowState.Unchanged)
      {
        node.Data.AcceptChanges();
      }
      return state;
    }


    /// <summary>
    /// After this, InitErgebnisCols or CleanUpErgebnisCols must run again before SetErgebnis acts,
    /// since the recalculation walks AllResults.
    /// </summary>
    public void ResetResults()
    {
      this.AllResults = null;
    }

    public List<DataRow> SetErgebnis(KontrolleNavTreeNode node, KontrolleChecklisteChangeQuestions data, DataTable dtKontrolleCheckListe, KontrollModusEnum modus)
    {
      // The caller's Modified list is set only when it is null; the returned list is always this
      // local one.
      var modified = new List<DataRow>();
      if (data.Modified == null)
      {
        data.Modified = modified;
      }
      // NoAction returns an empty list without touching the node or Data.
      if (data.Aktion != KontrolleChecklisteChangeQuestions.SetorRemove.NoAction)
      {
        node.SetErgebnis(data);

        // Measures are spread again for a merge node because its result just changed.
        if(node.KnotenTyp == LeitfadenKnotenType.Merge)
        {
          node.SpreadMassnahmen(MassnDict);
        }

        modified.AddRange(node.WriteKCLData(DictKCL, modus, data.KontFertig));
        
        // Folgeprogarmm-Spalten berechnen
        SetUpCheckBoxUndAktiv(this.Root, this.AllResults, modified);
        if (ParentTree != null)
        {
          // With preserveChanges false the child's rows overwrite matching parent rows (matched by
          // the table's primary key); columns the parent lacks are ignored.
          ParentTree.Data.Merge(this.Data, false, MissingSchemaAction.Ignore);
        }
      }

      return modified;
    }

    public void SetValue(KontrolleNavTreeNode node, string colName, object value, KontrollModusEnum modus, bool kontFertig, bool rekursiv)
    {
      // Does nothing when the node has no row or Data has no such column. Checkbox states are not
      // recomputed here.
      if (node.hasData && Data.Columns.Contains(colName))
      {
        // Wenn einzelne Row nehmen
        node.SetValue(colName, value, rekursiv);

        var modified = new List<DataRow>();
        modified.AddRange(node.WriteKCLData(DictKCL, modus, kontFertig));

        if (ParentTree != null)
        {
          this.ParentTree.Data.Merge(this.Data, false, MissingSchemaAction.Ignore);
        }

      }

    }

    /// <summary>
    /// Umsetzen der internen Daten in den Datatable und in die DB
    /// </summary>
    public List<DataRow> WriteKCLData(KontrollModusEnum modus, bool kontFertig)
    {
      // Writes every node's data into the checklist structures, then accepts all changes in Data
      // so none remain pending.
      var modified = new List<DataRow>();
      modified.AddRange(root.WriteKCLData(DictKCL, modus, kontFertig));
      Data.AcceptChanges();
      return modified;
    }

    public void ReadMassnahmen(DataTable dt_AbweichungMassnahme, DataTable dtMassnahmeReihung)
    {
      // Relies on FK_LeitfadenReihung, so FillLeitfaden must have run; in a child tree this fills
      // the dictionary shared with the parent.
      MassnDict.ReadRows(dt_AbweichungMassnahme, TextInfo, dtMassnahmeReihung, FK_LeitfadenReihung);

    }

    public void AddMassnahme(DataRow drMassnahme)
    {
      MassnDict.ReadRow(drMassnahme, TextInfo);

    }

    public void SpreadMassnahmen()
    {
      this.root.SpreadMassnahmen(this.MassnDict);
    }

    /// <summary>
    /// Each given row is removed from the measure dictionary for the given checklist key.
    /// </summary>
    public void RemoveMassnahmen(DataRow[] drMassnahme, Guid pkKontrolleCheckliste)
    {
      foreach (var dr in drMassnahme)
      {
        MassnDict.RemoveRow(dr, pkKontrolleCheckliste);
      }
    }

    #region Custom Fields

    public void SpreadCustomFields(CustomFieldSetDict fieldDict)
    {
      // Only this tree's property is replaced; a parent holding the previous dictionary keeps it.
      this.CustomFieldDict = fieldDict;
      // A fresh map is filled by the root and then swapped in, so earlier result-to-node entries
      // are discarded rather than merged.
      var dict = new Dictionary<Guid, KontrolleNavTreeNode>();
      root.SpreadCustomFields(fieldDict, dict);
      this.ResultToNodeDict = dict;
    }

    #endregion

  }

}
