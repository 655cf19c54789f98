/*
 * Loads and caches the data behind a control-point evaluation. GetMetaDaten fills a new meta
 * DataSet with output kinds, seasons, evaluation definitions and services. GetDaten merges an
 * initial set of lookup tables into DsDaten; several of them are fetched with an empty Guid, so
 * they start with their columns but hold few or no rows. The per-selection methods then follow one
 * pattern. They look in the cached table for rows of the given key, query the data access object
 * and merge the result only when none are found, and then narrow the table's DefaultView.RowFilter
 * to that key. Checklist trees are cached per guideline key in _htTree, and GetSQL reads from the
 * meta table, so it depends on GetMetaDaten having run.
 */
using System;
using System.Data;
using System.Collections;

using ValnoVio.eCInterfaces;
using BusinessLayerBase;
using DataAccessLayerBase;
using IDataAccessLayerBase;
using Midetec.eCLib.Auswertungen;

using Midetec.eCMessages;

namespace Midetec.eCLib
{
  public class AuswertungKontrollPunkte : eCDataLib, IDataLib
  {
    #region Felder

    /// <summary>
    /// Static, so every instance of this class shares one meta DataSet, and each GetMetaDaten call
    /// replaces it for all of them through the _DsMeta override.
    /// </summary>
    private static DataSet _dsMeta;
    /// <summary>
    /// Maps a guideline key to its loaded CheckListeTree. It is created lazily by
    /// GetChecklisteTree; setting it to null makes the next call start with an empty cache.
    /// </summary>
    private Hashtable _htTree = null;

    public Hashtable HashTableTree
    {
      get { return this._htTree; }
      set { _htTree = value; }
    }


     

    #endregion

    #region überschriebene Eigenschaften

    protected override DataSet _DsMeta { get { return _dsMeta; } set { _dsMeta = value; } }

    #endregion

    #region Implementierung Interface IDataLib

    public AuswertungKontrollPunkte() { }

    /// <summary>
    /// Replaces the meta DataSet and adds the lookup tables to it one after another, so a failure
    /// part way leaves a partly filled set behind.
    /// </summary>
    public override void GetMetaDaten()
    {
      DsMeta = new DataSet();
      DataSet dsMeta = this.DsMeta;

      try
      {
        // Ausgabearten aus DB holen und davon GridLayout, CSV, Druck und Excel raus nehmen
        dsMeta.Tables.Add(GetHilfsDaten("AuswertungKontrollPunkteAusgabeArt", StDeletedRow.Show));
        // KonZertsaison für ComboBox holen
        dsMeta.Tables.Add(GetKonZertSaison(new string[] { "Saison" }, true));
        IDataAccessObject iDao = getDataAccessObject("Auswertungen");
        // holt via dao die Auswertungsarten
        dsMeta.Tables.Add(iDao.GetDaten(new string[] {"AuswertungKontrollPunkteAusgabeArt"}));
        // entfernt im Aufruf die enthaltenen Auswertungsarten aus der ComboBox
        AuswertungDataHelper.RemoveDropdownAuswertungsarten(dsMeta.Tables["hilAuswertungKontrollPunkteAusgabeArt"], dsMeta.Tables["Auswertungen"]);
        // KDL für Filter holen
        IDataAccessObject iDaoKDL = getDataAccessObject("MasterServiceFormKonzertDienstLeistung");
        // The service table is renamed with a "hil" prefix and gets a nothing-selected row before
        // it is added, so a filter combo can offer an empty choice.
        DataTable hilDatumVon = iDaoKDL.GetDaten();
        hilDatumVon.TableName = "hil" + hilDatumVon.TableName;
        InsertRowForNothingSelected(hilDatumVon);
        dsMeta.Tables.Add(hilDatumVon);
      }
      catch (Exception ex) { throw ex; }
    }

    /// <summary>
    /// Builds the tables in a local DataSet first and merges it into DsDaten at the end. A table
    /// that is already present therefore takes in the rows by name instead of being added twice.
    /// </summary>
    public void GetDaten(String[] param)
    {
      DataSet ds = new DataSet();
      try
      {
        IDataAccessObject iDaoKontrollStellen             = getDataAccessObject("AuswertungKontrollPunkteKontrollStellen");                  // Kontrollstellen
        IDataAccessObject iDaoDLZuKontrollStellen         = getDataAccessObject("AuswertungKontrollPunkteDienstLeistungZuKontrollStellen");  // KDL
        IDataAccessObject iDaoKontrollErgebnis            = getDataAccessObject("CheckListeZuKontrollErgebnis");                             // Kontrollergebnis
        IDataAccessObject iDaoBenchmark                   = getDataAccessObject("CheckListeBenchmark");                                      // Benchmark
        IDataAccessObject iDaoCheckListeZuKontrollArt     = getDataAccessObject("AuswertungKontrollPunkteKontrollArt");                      // Kontrollart bzw.- ort
        IDataAccessObject iDaoCheckListeZuGruppe          = getDataAccessObject("CheckListeZuGruppe");                                       // Gruppe
        IDataAccessObject iDaoAuswertungKontrollpunkteGenossenschaft = getDataAccessObject("AuswertungKontrollpunkteGenossenschaft");    // Genossenschaft
        IDataAccessObject iDaoAuswertungKontrollpunkteKontrollor = getDataAccessObject("AuswertungKontrollpunkteKontrollor");    // Kontrollor
        IDataAccessObject iDaoAuswertungKontrollpunkteKriterium = getDataAccessObject("AuswertungKontrollpunkteKriterium");    // Kriterium

        ds.Tables.Add(iDaoAuswertungKontrollpunkteGenossenschaft.GetDaten());
        ds.Tables.Add(iDaoAuswertungKontrollpunkteKriterium.GetDaten());
        ds.Tables.Add(iDaoAuswertungKontrollpunkteKontrollor.GetDaten());
        ds.Tables.Add(iDaoKontrollStellen.GetDaten(param));
        // Loaded with empty Guids; the rows for a real control point are merged in later by
        // GetDienstLeistungZuKontrollstelle.
        ds.Tables.Add(iDaoDLZuKontrollStellen.GetDaten(new String[] { System.Guid.Empty.ToString(), System.Guid.Empty.ToString(), "1" }));
        ds.Tables.Add(iDaoKontrollErgebnis.GetDaten(new String[] { System.Guid.Empty.ToString() }));
        // JaNein immer mit TRUE füllen, damit auch Checkboxen für JA/Nein-Westfälische Gärtner angezeigt werden
        for (int ji = 0; ji < ds.Tables["CheckListeZuKontrollErgebnis"].Rows.Count; ji++)
          ds.Tables["CheckListeZuKontrollErgebnis"].Rows[ji]["JaNein"] = true;
        ds.Tables.Add(iDaoBenchmark.GetDaten(new String[] { System.Guid.Empty.ToString() }));
        DataTable hlpTable;
        // The DAO table is renamed to "CheckListeZuKontrollArt" because GetCheckListeZuKontrollArt
        // filters the table under that name.
        hlpTable = iDaoCheckListeZuKontrollArt.GetDaten(new String[] { System.Guid.Empty.ToString()});
        hlpTable.TableName = "CheckListeZuKontrollArt";
        ds.Tables.Add(hlpTable);
        ds.Tables.Add(iDaoCheckListeZuGruppe.GetDaten(new String[] { System.Guid.Empty.ToString() }));
        hlpTable = GetHilfsDaten("AuswertungKontrollPunkteWorkFlowStatus", eCDataLib.StDeletedRow.Show);
        hlpTable.TableName = "AuswertungKontrollPunkteWorkFlowStatus";
        // The workflow status lookup gets a "Checked" column so the user can tick statuses for the
        // search.
        InsertCheckedColumn(hlpTable, "Checked", 0, true);
        ds.Tables.Add(hlpTable);
        // Adds an empty placeholder table under the name that Suchen later clears, trims and
        // refills.
        ds.Tables.Add("AuswertungKontrollPunkteSuche");

        DsDaten.Merge(ds);
      }
      catch (Exception ex) { throw ex; }
    }

    /// <summary>
    /// Writes nothing back; the data of this evaluation is read-only here.
    /// </summary>
    public void Update()
    {
    }

    /// <summary>
    /// Loads the inspectors of a control station at most once while rows exist for it, then filters
    /// the view to that station. For example, a first call with station "A" fetches and merges, and
    /// a second call with "A" finds rows and skips the database. If the table is missing entirely,
    /// the DAO result is added as a new table.
    /// </summary>
    public void GetKontrolloreZuKST(string selKST)
    {
      if (DsDaten.Tables.Contains("AuswertungKontrollpunkteKontrollor"))
      {
        DataTable hlpTable = DsDaten.Tables["AuswertungKontrollpunkteKontrollor"];
        DataRow[] rowArray = hlpTable.Select("FK_Kontrollstelle = '" + selKST + "'");
        if (rowArray.Length == 0)
        {
          IDataAccessObject iDao = getDataAccessObject("AuswertungKontrollpunkteKontrollor");
          hlpTable.Merge(iDao.GetDaten(new string[] { selKST }));
        }
      }
      else
      {
        IDataAccessObject iDao = getDataAccessObject("AuswertungKontrollpunkteKontrollor");
        DsDaten.Tables.Add(iDao.GetDaten(new string[] { selKST }));
      }

      // Applied in both branches, so bound views show only the selected station's inspectors
      // whether or not a fetch happened.
      DsDaten.Tables["AuswertungKontrollpunkteKontrollor"].DefaultView.RowFilter = "FK_Kontrollstelle = '" + selKST + "'";
    }
    /// <summary>
    /// Runs the search procedure and then makes the cached search table match the result. Columns
    /// that the result lacks are removed, the old rows are cleared, and the result is merged in,
    /// which also adds any columns that the cached table lacks.
    /// </summary>
    public void Suchen(ProzedurParameterCollection SQL)
    {
      string hlpTableName = "AuswertungKontrollPunkteSuche";
      DataTable result = ExecuteProcedur("eCert_AuswertungKontrollPunkteSuche@Sel", hlpTableName, SQL, Midetec.eCLib.User.Sprache, 300);
      // FK_User mit PK_User fühlen
      SQL.Add("@FK_User", Midetec.eCLib.User.PK_Person);

      // Spalten, welche nachträglich angefügt wurden entfernen (sonst fehlen bei Örtlichen Kontrolle evtl. TK-Spalten)
      DataTable copyTable = DsDaten.Tables[hlpTableName].Clone();
      // Iterates over a clone of the columns so the loop can remove columns from the real table
      // without changing the collection it is enumerating.
      foreach(DataColumn column in copyTable.Columns)
      {
        if (!result.Columns.Contains(column.Caption))
          DsDaten.Tables[hlpTableName].Columns.Remove(column.Caption);
      }

      // Clearing before the merge means only the rows of the latest search remain, because Merge
      // would otherwise add them to the earlier ones.
      if (DsDaten.Tables.Contains(hlpTableName))
        DsDaten.Tables[hlpTableName].Clear();
      DsDaten.Merge(result);
    }
    /// <summary>
    /// Passes an empty Guid as the master service, which the three-argument overload treats as "no
    /// service filter".
    /// </summary>
    public string GetDienstLeistungZuKontrollstelle(string PK_KonCheckZuKst, string PK_Kontrollstelle)
    {
      return GetDienstLeistungZuKontrollstelle(PK_KonCheckZuKst, PK_Kontrollstelle, Guid.Empty.ToString());
    }
    /// <summary>
    /// Fetches the services of a control-point-to-station link only when no cached row has that
    /// PK_KonCheckZuKST. It returns a filter string instead of applying it, so the caller sets the
    /// filter itself. With an empty PK_MasterService and station "S", the result is
    /// "FK_Kontrollstelle = 'S'"; otherwise " and FK_MasterService = '…'" is appended.
    /// </summary>
    public string GetDienstLeistungZuKontrollstelle(string PK_KonCheckZuKst, string PK_Kontrollstelle, string PK_MasterService)
    {
      DataTable hlpTable = DsDaten.Tables["AuswertungKontrollPunkteDienstLeistungZuKontrollStellen"];
      DataRow[] rowArray = hlpTable.Select("PK_KonCheckZuKST = '" + PK_KonCheckZuKst + "'");
      if (rowArray.Length == 0)
      {
        IDataAccessObject iDao = getDataAccessObject("AuswertungKontrollPunkteDienstLeistungZuKontrollStellen");
        DataTable result = iDao.GetDaten(new string[] { PK_KonCheckZuKst, PK_Kontrollstelle, "1" });

        DsDaten.Merge(result);
      }

      string filterString = "";
      if (PK_MasterService == Guid.Empty.ToString())
        filterString = "FK_Kontrollstelle = '" + PK_Kontrollstelle + "'";
      else
        filterString = "FK_Kontrollstelle = '" + PK_Kontrollstelle + "' and FK_MasterService = '" + PK_MasterService + "'";

      return filterString;


    }
    /// <summary>
    /// Same cache-then-filter pattern, keyed on FK_CheckListe. JaNein is forced to true on the
    /// newly fetched rows before the merge, just as GetDaten does for its initial rows.
    /// </summary>
    public void GetCheckListeZuKontrollErgebnis(string PK_KDL)
    {
      DataTable hlpTable = DsDaten.Tables["CheckListeZuKontrollErgebnis"];
      DataRow[] rowArray = hlpTable.Select("FK_CheckListe = '" + PK_KDL + "'");
      if (rowArray.Length == 0)
      {
        IDataAccessObject iDao = getDataAccessObject("CheckListeZuKontrollErgebnis");
        DataTable result = iDao.GetDaten(new string[] { PK_KDL });

        // JaNein immer mit TRUE füllen, damit auch Checkboxen für JA/Nein-Westfälische Gärtner angezeigt werden
        for (int ji = 0; ji < result.Rows.Count; ji++)
          result.Rows[ji]["JaNein"] = true;

        DsDaten.Merge(result);
      }
      DsDaten.Tables["CheckListeZuKontrollErgebnis"].DefaultView.RowFilter = "FK_CheckListe = '" + PK_KDL + "'";
    }
    /// <summary>
    /// Same cache-then-filter pattern for benchmarks, keyed on FK_CheckListe.
    /// </summary>
    public void GetCheckListeBenchmark(string PK_KDL)
    {
      DataTable hlpTable = DsDaten.Tables["CheckListeBenchmark"];
      DataRow[] rowArray = hlpTable.Select("FK_CheckListe = '" + PK_KDL + "'");
      if (rowArray.Length == 0)
      {
        IDataAccessObject iDao = getDataAccessObject("CheckListeBenchmark");
        DataTable result = iDao.GetDaten(new string[] { PK_KDL });

        DsDaten.Merge(result);
      }
      DsDaten.Tables["CheckListeBenchmark"].DefaultView.RowFilter = "FK_CheckListe = '" + PK_KDL + "'";
    }
    /// <summary>
    /// Loads through the base helper into the table named "CheckListeZuKontrollArt", then filters
    /// its view to the given checklist.
    /// </summary>
    public void GetCheckListeZuKontrollArt(string PK_KDL)
    {
      addDsTable("AuswertungKontrollPunkteKontrollArt", "CheckListeZuKontrollArt", true, true, PK_KDL);
      DsDaten.Tables["CheckListeZuKontrollArt"].DefaultView.RowFilter = "FK_CheckListe = '" + PK_KDL + "'";
    }
    /// <summary>
    /// Same cache-then-filter pattern for checklist groups, keyed on FK_CheckListe.
    /// </summary>
    public void GetCheckListeZuGruppe(string PK_KDL)
    {
      DataTable hlpTable = DsDaten.Tables["CheckListeZuGruppe"];
      DataRow[] rowArray = hlpTable.Select("FK_CheckListe = '" + PK_KDL + "'");
      if (rowArray.Length == 0)
      {
        IDataAccessObject iDao = getDataAccessObject("CheckListeZuGruppe");
        DataTable result = iDao.GetDaten(new string[] { PK_KDL });

        DsDaten.Merge(result);
      }
      DsDaten.Tables["CheckListeZuGruppe"].DefaultView.RowFilter = "FK_CheckListe = '" + PK_KDL + "'";
    }

    // die Checklisten sind oft im Auswertungsergebnis enthalten und werden je GET geholt -> gecachte DataTable für bessere Performance
    public CheckListeTree GetChecklisteTree(String fk_Leitfaden)
    {
      CheckListeTree result = null;

      if (_htTree == null)
        _htTree = new Hashtable();

      if (!_htTree.Contains(fk_Leitfaden))
      {
        result = new CheckListeTree();
        result.GetDaten(new String[] { fk_Leitfaden });
        // die Spalte "Checked"wird als FIX angelegt, damit sie vom Format-Dialog des UltraGrids nicht abgefragt wird
        InsertCheckedColumn(result.DsDaten.Tables[0], "Checked", 3, true);
        InsertCheckedColumn(result.DsDaten.Tables[1], "Checked", 3, true);
        // die Spalte "Ignore"wird als FIX angelegt, damit sie vom Format-Dialog des UltraGrids nicht abgefragt wird
        InsertCheckedColumn(result.DsDaten.Tables[0], "Ignore", 4, false);
        InsertCheckedColumn(result.DsDaten.Tables[1], "Ignore", 4, false);
        
        _htTree.Add(fk_Leitfaden, result);
      }

      return (CheckListeTree)_htTree[fk_Leitfaden];
    }

    /// <summary>
    /// The key is inserted unquoted, so "5" gives the filter "FK_ST = 5". The method returns the
    /// SQL text of the first match, or null when the meta table is missing or nothing matches.
    /// </summary>
    public String GetSQL(String fk_art)
    {
      if (this.DsMeta.Tables.Contains("Auswertungen"))
      {
        DataRow[] row = this.DsMeta.Tables["Auswertungen"].Select("FK_ST = " + fk_art);

        if (row.Length != 0)
          return row[0]["SQL"].ToString();
        else
          return null;
      }
      else
        return null;
    }
    #endregion
  }
}
