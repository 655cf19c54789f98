/*
 * Loads, edits and saves KonCheck records and their linked tables through named data-access
 * objects, keeping the working rows in the inherited DsDaten set. GetMetaDaten fills a lookup set
 * that all instances share. GetDaten or GetDatenSuche then replace the rows in DsDaten and merge
 * the lookups in. The NewRow methods add rows, and Update writes them back in one transaction;
 * UpdateExportsReports writes the person-to-export and person-to-report links on their own.
 * Several Get methods load detail rows for one key on demand, merge them into DsDaten and narrow a
 * table's DefaultView to that key.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
  public class KonfirmitaetscheckWork : eCDataLib, IDataLib
  {
    /// <summary>
    /// Static, so every instance of this class reads and replaces the same lookup set through
    /// _DsMeta.
    /// </summary>
    private static DataSet _dsMeta;
    protected override DataSet _DsMeta { get { return _dsMeta; } set { _dsMeta = value; } }

    #region "---Konstructor"
    public KonfirmitaetscheckWork() { }
    #endregion

    #region "---Meta"
    /// <summary>
    /// Builds a new lookup set from two helper tables plus all export users and all reports.
    /// </summary>
    public override void GetMetaDaten()
    {
      DsMeta = new DataSet();
      DataSet dsMetaDaten = DsMeta;
      try
      {
        // Gemeinsam mit anderen
        dsMetaDaten.Tables.Add(GetHilfsDatenLeer("KonCheckMeldungsArt", StDeletedRow.Show));
        dsMetaDaten.Tables.Add(GetHilfsDatenLeer("KonCheckStandardAusgabeFormat", StDeletedRow.Show));

        IDataAccessLayerBase.IDataAccessObject daoUser = getDataAccessObject("AlleExportUser");
        dsMetaDaten.Tables.Add(daoUser.GetDaten());
        // The table is found by the name it was loaded under and then given the "hil" prefix, so
        // later code must ask for hilAlleExportUser, and likewise hilAlleReports below.
        dsMetaDaten.Tables["AlleExportUser"].TableName = "hilAlleExportUser";

        IDataAccessLayerBase.IDataAccessObject daoRpts = getDataAccessObject("AlleReports");
        dsMetaDaten.Tables.Add(daoRpts.GetDaten());
        dsMetaDaten.Tables["AlleReports"].TableName = "hilAlleReports";
      }
      catch (Exception ex)
      {
        throw ex;
      }
    }

    #endregion

    #region  "---Daten"
    /// <summary>
    /// Loads fourteen tables into a scratch DataSet, then clears DsDaten and merges the scratch set
    /// and the lookups in. Most queries take param as their keys. dao9, daoD and daoE get no
    /// parameters, and dao7 gets a one-element array whose single entry is null. DsDaten is cleared
    /// only after every query has returned, so an exception during loading leaves its earlier rows
    /// in place.
    /// </summary>
    public void GetDaten(string[] param)
    {
      DataSet ds = new DataSet();
      try
      {
        //Standard Tabellen
        IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("KonCheckWork");
        IDataAccessLayerBase.IDataAccessObject dao2 = getDataAccessObject("KonCheckWorkProdukte");
        IDataAccessLayerBase.IDataAccessObject dao3 = getDataAccessObject("KonCheckWorkKontrollStellen");
        IDataAccessLayerBase.IDataAccessObject dao4 = getDataAccessObject("KonCheckWorkKDL");
        IDataAccessLayerBase.IDataAccessObject dao5 = getDataAccessObject("KonCheckWorkKVStatus");
        IDataAccessLayerBase.IDataAccessObject dao6 = getDataAccessObject("KonCheckWorkStatusAenderung");
        IDataAccessLayerBase.IDataAccessObject dao7 = getDataAccessObject("KonCheckWorkStatusAenderungZuKDL");

        IDataAccessLayerBase.IDataAccessObject dao8 = getDataAccessObject("KonCheckZuVerknuepfungen");
        IDataAccessLayerBase.IDataAccessObject dao9 = getDataAccessObject("KonCheckVerknuepfungsartZuPerson");
        IDataAccessLayerBase.IDataAccessObject daoA = getDataAccessObject("KonCheckZuPersonAlle");
        IDataAccessLayerBase.IDataAccessObject daoB = getDataAccessObject("KonCheckZuExport");
        IDataAccessLayerBase.IDataAccessObject daoC = getDataAccessObject("KonCheckZuReport");

        IDataAccessLayerBase.IDataAccessObject daoD = getDataAccessObject("KonCheckZuPersonZuExportAlle");
        IDataAccessLayerBase.IDataAccessObject daoE = getDataAccessObject("KonCheckZuPersonZuReportAlle");

        // KonCheck / Produkte / KST / KDL / Historie
        ds.Tables.Add(dao.GetDaten(param));
        ds.Tables.Add(dao2.GetDaten(param));
        ds.Tables.Add(dao3.GetDaten(param));
        ds.Tables.Add(dao4.GetDaten(param));
        ds.Tables.Add(dao5.GetDaten(param));
        ds.Tables.Add(dao6.GetDaten(param));
        // leer da es noch keine KDL gibt...
        ds.Tables.Add(dao7.GetDaten(new string[1]));

        // Verknuepfungen/Exports/Reports
        ds.Tables.Add(dao8.GetDaten(param));
        ds.Tables.Add(dao9.GetDaten());
        ds.Tables.Add(daoA.GetDaten(param));
        ds.Tables.Add(daoB.GetDaten(param));
        ds.Tables.Add(daoC.GetDaten(param));
        ds.Tables.Add(daoD.GetDaten());
        ds.Tables.Add(daoE.GetDaten());
        // Dropping the "Alle" suffix gives these tables the names that UpdateExportsReports reads
        // from DsDaten.
        ds.Tables["KonCheckZuPersonZuExportAlle"].TableName = "KonCheckZuPersonZuExport";
        ds.Tables["KonCheckZuPersonZuReportAlle"].TableName = "KonCheckZuPersonZuReport";

        // ins Dataset...
        DsDaten.Clear();
        DsDaten.Merge(ds);
        DsDaten.Merge(DsMetaDaten);
      }
      catch (Exception ex)
      {
        throw ex;
      }
    }
    /// <summary>
    /// A lighter load for search results: the person links for param, whatever dao1.GetDatenSuche
    /// returns, then the lookups. An exception after Clear leaves DsDaten holding only what was
    /// merged before it.
    /// </summary>
    public void GetDatenSuche(string[] param)
    {
      IDataAccessLayerBase.IDataAccessObject dao1 = getDataAccessObject("KonCheckWork");
      IDataAccessLayerBase.IDataAccessObject dao2 = getDataAccessObject("KonCheckZuPersonAlle");

      DsDaten.Clear();
      DsDaten.Merge(dao2.GetDaten(param));
      var tblList = dao1.GetDatenSuche(param);
      DsDaten.Merge(tblList);
      DsDaten.Merge(DsMetaDaten);
    }

    #endregion

    #region  "---Update"
    /// <summary>
    /// Writes every edited table inside one transaction and rolls back on any failure. KonCheckWork
    /// is written before KonCheckZuPersonAlle, whose rows point at it through FK_KonCheck.
    /// </summary>
    public void Update()
    {
      //Standard Tabellen
      IDataAccessLayerBase.IDataAccessObject dao1 = getDataAccessObject("KonCheckWork", true);
      IDataAccessLayerBase.IDataAccessObject dao2 = getDataAccessObject("KonCheckWorkProdukte", true);
      IDataAccessLayerBase.IDataAccessObject dao3 = getDataAccessObject("KonCheckWorkKontrollStellen", true);
      IDataAccessLayerBase.IDataAccessObject dao4 = getDataAccessObject("KonCheckWorkKDL", true);
      IDataAccessLayerBase.IDataAccessObject dao5 = getDataAccessObject("KonCheckWorkKVStatus", true);
      IDataAccessLayerBase.IDataAccessObject dao6 = getDataAccessObject("KonCheckWorkStatusAenderung", true);
      IDataAccessLayerBase.IDataAccessObject dao7 = getDataAccessObject("KonCheckZuVerknuepfungen", true);
      IDataAccessLayerBase.IDataAccessObject dao8 = getDataAccessObject("KonCheckZuPersonAlle", true);
      IDataAccessLayerBase.IDataAccessObject dao9 = getDataAccessObject("KonCheckZuExport", true);
      IDataAccessLayerBase.IDataAccessObject daoA = getDataAccessObject("KonCheckZuReport", true);

      try
      {
        BeginnTran();
        dao1.Update(DsDaten.Tables["KonCheckWork"]);
        dao8.Update(DsDaten.Tables["KonCheckZuPersonAlle"]);
        // The detail tables come from a full GetDaten. When KonCheckWorkProdukte is missing, only
        // the header and person-link tables above are written.
        if (DsDaten.Tables.Contains("KonCheckWorkProdukte"))
        {
          dao2.Update(DsDaten.Tables["KonCheckWorkProdukte"]);
          dao3.Update(DsDaten.Tables["KonCheckWorkKontrollStellen"]);
          dao4.Update(DsDaten.Tables["KonCheckWorkKDL"]);
          dao5.Update(DsDaten.Tables["KonCheckWorkKVStatus"]);
          dao6.Update(DsDaten.Tables["KonCheckWorkStatusAenderung"]);
          dao7.Update(DsDaten.Tables["KonCheckZuVerknuepfungen"]);
          dao9.Update(DsDaten.Tables["KonCheckZuExport"]);
          daoA.Update(DsDaten.Tables["KonCheckZuReport"]);
        }
        CommitTran();
      }
      catch (Exception ex)
      {
        RollBackTran();
        throw ex;
      }
    }
    /// <summary>
    /// Saves only the person-to-export and person-to-report tables, which GetDaten stored under
    /// these names after renaming. Export links are written before report links, both in one
    /// transaction.
    /// </summary>
    public void UpdateExportsReports()
    {
      IDataAccessLayerBase.IDataAccessObject dao1 = getDataAccessObject("KonCheckZuPersonZuReport", true);
      IDataAccessLayerBase.IDataAccessObject dao2 = getDataAccessObject("KonCheckZuPersonZuExport", true);
      try
      {
        BeginnTran();
        dao2.Update(DsDaten.Tables["KonCheckZuPersonZuExport"]);
        dao1.Update(DsDaten.Tables["KonCheckZuPersonZuReport"]);
        CommitTran();
      }
      catch (Exception ex)
      {
        RollBackTran();
        throw ex;
      }
    }

    #endregion

    #region "---NewRows"
    /// <summary>
    /// Shortcut that creates a row with IsWeb false.
    /// </summary>
    public Guid NewRowKonCheckWork(string name, bool AlleTiere, bool AlleProdukte, bool AlleKulturen, bool AlleStatusAenderungen, bool AlleZertAenderungen)
    {
      return NewRowKonCheckWork(name, AlleTiere, AlleProdukte, AlleKulturen, AlleStatusAenderungen, AlleZertAenderungen, false);
    }
    /// <summary>
    /// Creates a KonCheckWork row with a fresh GUID in its first column and Del set to 0. It
    /// returns that key so it can be passed as FK_KonCheck to NewRowKonCheckZuPersonAlle.
    /// </summary>
    public Guid NewRowKonCheckWork(string name, bool AlleTiere, bool AlleProdukte, bool AlleKulturen, bool AlleStatusAenderungen, bool AlleZertAenderungen, bool IsWeb)
    {
      DataRow dr = newRow(DsDaten.Tables["KonCheckWork"]);
      Guid gd = Guid.NewGuid();
      dr[0] = gd; // PK_KonCheck;
      dr["Name"] = name;
      dr["AlleTiere"] = AlleTiere;
      dr["AlleProdukte"] = AlleProdukte;
      dr["AlleKulturen"] = AlleKulturen;
      dr["AlleStatusAenderungen"] = AlleStatusAenderungen;
      dr["AlleZertAenderungen"] = AlleZertAenderungen;
      // ImmerSenden is true only when both change flags are true; for example,
      // AlleStatusAenderungen true and AlleZertAenderungen false gives false.
      dr["ImmerSenden"] = AlleStatusAenderungen & AlleZertAenderungen;
      dr["Del"] = 0;
      dr["IsWeb"] = IsWeb;
      return gd;
    }
    /// <summary>
    /// Adds one person link to a check under its own fresh key; FK_Person is stored as the given
    /// string.
    /// </summary>
    public void NewRowKonCheckZuPersonAlle(Guid FK_KonCheck, string FK_Person)
    {
      DataRow dr = newRow(DsDaten.Tables["KonCheckZuPersonAlle"]);
      Guid gd = Guid.NewGuid();
      dr[0] = gd; // PK_KonChZuPer;
      dr["FK_KonCheck"] = FK_KonCheck;
      dr["FK_Person"] = FK_Person;
      dr["Del"] = 0;
    }

    #endregion

    #region "---Get"
    /// <summary>
    /// Passes the empty GUID string as the marker for "no specific service", which the
    /// three-argument overload tests for.
    /// </summary>
    public void GetKonZertDienstLeistungZuKontrollstelle(string PK_KonCheckZuKst, string PK_Kontrollstelle)
    {
      GetKonZertDienstLeistungZuKontrollstelle(PK_KonCheckZuKst, PK_Kontrollstelle, Guid.Empty.ToString());
    }
    /// <summary>
    /// Queries the KDL rows for one KST link only when none are cached yet, then filters the
    /// table's DefaultView to the control point. When a real service key is given, the filter also
    /// narrows to that service. The cache test looks at PK_KonCheckZuKST while the filter uses
    /// FK_Kontrollstelle, so rows cached by earlier loads for the same control point also show.
    /// </summary>
    public void GetKonZertDienstLeistungZuKontrollstelle(string PK_KonCheckZuKst, string PK_Kontrollstelle, string PK_MasterService)
    {
      DataTable DtKonCheckWorkKDL = DsDaten.Tables["KonCheckWorkKDL"];
      DataRow[] aDr;
      aDr = DtKonCheckWorkKDL.Select("PK_KonCheckZuKST = '" + PK_KonCheckZuKst + "'");
      if (aDr.Length == 0)
      {
        IDataAccessLayerBase.IDataAccessObject daoKonCheckWorkKDL = getDataAccessObject("KonCheckWorkKDL");
        DataTable dtKonCheckWorkKDL = daoKonCheckWorkKDL.GetDaten(new string[] { PK_KonCheckZuKst, PK_Kontrollstelle });
        DsDaten.Merge(dtKonCheckWorkKDL);
      }

      // For example, with PK_MasterService "00000000-0000-0000-0000-000000000000" the filter is
      // only FK_Kontrollstelle = '<key>'.
      if (PK_MasterService == Guid.Empty.ToString())
        //keine spez. KDL
        DsDaten.Tables["KonCheckWorkKDL"].DefaultView.RowFilter = "FK_Kontrollstelle = '" + PK_Kontrollstelle + "'";
      else
        // spez. KDL
        DsDaten.Tables["KonCheckWorkKDL"].DefaultView.RowFilter = "FK_Kontrollstelle = '" + PK_Kontrollstelle + "' and FK_MasterService = '" + PK_MasterService + "'";
    }
    /// <summary>
    /// Uses the same cache-then-filter steps for contract status rows. The empty GUID never
    /// triggers a query but still sets the filter, which then matches only rows carrying that key.
    /// </summary>
    public void GetVertragsStatusZuKonZertDienstLeistung(string PK_KonCheckZuKstZuKDL)
    {
      DataTable dtKonCheckWorkKstStatus = DsDaten.Tables["KonCheckWorkKVStatus"];
      DataRow[] foundRows;
      foundRows = dtKonCheckWorkKstStatus.Select("FK_KonCheckZuKSTZuKDL = '" + PK_KonCheckZuKstZuKDL + "'");
      if (foundRows.Length == 0 && PK_KonCheckZuKstZuKDL != Guid.Empty.ToString())
      {
        IDataAccessLayerBase.IDataAccessObject daoKonCheckWorkKstStatus = getDataAccessObject("KonCheckWorkKVStatus");
        DataTable dtKonCheckWorkKstStatus2 = daoKonCheckWorkKstStatus.GetDaten(new string[] { PK_KonCheckZuKstZuKDL });
        DsDaten.Merge(dtKonCheckWorkKstStatus2);
      }
      DsDaten.Tables["KonCheckWorkKVStatus"].DefaultView.RowFilter = "FK_KonCheckZuKSTZuKDL = '" + PK_KonCheckZuKstZuKDL + "'";
    }
    /// <summary>
    /// Uses the same steps for the status-change rows of one KDL link, again skipping the query for
    /// the empty GUID.
    /// </summary>
    public void GetStatusAenderungenZuKonZertDienstLeistung(string PK_KonCheckZuKstZuKDL)
    {
      DataTable dtKonCheckWorkStatusAenderung = DsDaten.Tables["KonCheckWorkStatusAenderung"];
      DataRow[] foundRows;
      foundRows = dtKonCheckWorkStatusAenderung.Select("FK_KonCheckZuKSTZuKDL = '" + PK_KonCheckZuKstZuKDL + "'");
      if (foundRows.Length == 0 && PK_KonCheckZuKstZuKDL != Guid.Empty.ToString())
      {
        IDataAccessLayerBase.IDataAccessObject daoKonCheckWorkStatusAenderung = getDataAccessObject("KonCheckWorkStatusAenderung");
        DataTable dtKonCheckWorkStatusAenderung2 = daoKonCheckWorkStatusAenderung.GetDaten(new string[] { PK_KonCheckZuKstZuKDL });
        DsDaten.Merge(dtKonCheckWorkStatusAenderung2);
      }
      DsDaten.Tables["KonCheckWorkStatusAenderung"].DefaultView.RowFilter = "FK_KonCheckZuKSTZuKDL = '" + PK_KonCheckZuKstZuKDL + "'";
    }
    /// <summary>
    /// Always reloads: it clears the cached rows, then merges fresh rows for the KDL key. The table
    /// must already exist in DsDaten, as after GetDaten, or Clear is called on null.
    /// </summary>
    public void GetStatusListZUKDL(string PK_KDL)
    {
      IDataAccessLayerBase.IDataAccessObject daoKonCheckWorkStatusAenderungZuKDL = getDataAccessObject("KonCheckWorkStatusAenderungZuKDL");
      DsDaten.Tables["KonCheckWorkStatusAenderungZuKDL"].Clear();
      DsDaten.Merge(daoKonCheckWorkStatusAenderungZuKDL.GetDaten(new string[] { PK_KDL }));
    }
    /// <summary>
    /// Also reloads on every call, but checks for the table first so that on the first call Merge
    /// can create it.
    /// </summary>
    public void GetKonCheckKategorieZuVerknuepfungsart(string PK_VerknuepfungsartZuPerson)
    {
      IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("KonCheckKategorieZuVerknuepfungsart");
      if (DsDaten.Tables.Contains("KonCheckKategorieZuVerknuepfungsart"))
        DsDaten.Tables["KonCheckKategorieZuVerknuepfungsart"].Clear();
      DsDaten.Merge(dao.GetDaten(new string[] { PK_VerknuepfungsartZuPerson }));
    }

    /// <summary>
    /// Returns the persons for one check directly, without putting them into DsDaten.
    /// </summary>
    public DataTable GetPersonenZuKonchek(string FK_KonCheck)
    {
      IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("PersonZuKonCheck");
      DataTable result = dao.GetDaten(new string[] { FK_KonCheck });
      return result;
    }
    #endregion

  }
}
