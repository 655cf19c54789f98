/*
 * Keeps a person's company structure in DsDaten as view rows, each with an Ebene level and a
 * FK_PersonParent, edits it in memory and saves it. GetDatenView must run first: it loads the
 * top-person row, sets FK_PersonEbene1, CompanyStructureEbene and FK_PersonEbene2, and loads the
 * view that most members read by table name. GetDatenSites and UpdateSiteViewTable map site
 * relation rows to level-2 legal entities and add or reparent level-3 rows. AddEbene2 and
 * AddEbene3 add rows after duplicate checks, and Update writes the changed rows and the top row in
 * one transaction.
 */
using System;
using System.Linq;
using IDataAccessLayerBase;
using Midetec.Core;
using System.Data;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib.SupplierManagement
{
  public class CompanyStructure : eCDataLib, IDataLib
  {
    public const string _CompanyStructureView = "CompanyStructureView";
    public const string CompanyStructureViewLevel3 = "CompanyStructureView3";
    public const string SupplierManagementCompanyStructurePersonTop = "SupplierManagementCompanyStructurePersonTop";
    public const string _CompanyStructureAdd = "CompanyStructureAdd";
    public const string _CompanyStructureSites = "CompanyStructureSites";
    public const string _CompanyStructure = "CompanyStructure";
    public const string _CompanyStructureDenorm = "CompanyStructureDenorm";
    /// <summary>
    /// Link kinds: the first is the kind given to the top person reported in a duplicate conflict,
    /// and the other three decide the isCoC, isLe and isSite flags of new view rows.
    /// </summary>
    public static readonly Guid FK_Unternehmensstruktur_MOTS = new Guid("74E051CA-4112-410B-AA44-A8BE96872FFD");
    public static readonly Guid FK_Certificate_Holder = new Guid("5A8E8F85-A129-4C45-8214-8CC9901DD4DC");
    public static readonly Guid FK_Juristische_Person = new Guid("BF554611-8754-463D-B5B1-DDA463A2252E");
    public static readonly Guid FK_KatBetriebsstaette = new Guid("F2B8E22A-274A-44B9-9A4C-628CF7C1D321");

    /// <summary>
    /// Input for a new view row plus its outcome. On PersonBereitsWoAnders, BelongsTo holds the
    /// conflicting owner; on OK, it holds just the parent person and PK_Companystructure holds the
    /// new key.
    /// </summary>
    public class AddCompanyStructureData
    {
      public readonly Guid PKPerson;
      public readonly Guid FKVerknArt;
      public readonly string Name;
      public readonly string Nr1;
      public readonly string Nr2;

      public AddCompanyStructureData(Guid pkPerson, Guid fkVerknArt, string name, string nr1, string nr2)
      {
        PKPerson = pkPerson;
        FKVerknArt = fkVerknArt;
        Name = name;
        Nr1 = nr1;
        Nr2 = nr2;
      }

      public Guid PK_Companystructure { get; set; }
      public AddCompanyStructureResultEnum Result { get; set; }
      public AddCompanyStructureData BelongsTo { get; set; }
    }

    public enum AddCompanyStructureResultEnum
    {
      /// <summary>
      /// Default value of Result until addCompanyStructureRow sets it.
      /// </summary>
      NotSet,
      OK,
      PersonBereitsWoAnders
    }


    public CompanyStructure()
    {
    }

    public CompanyStructure(System.Data.DataSet daten)
    {
      DsDaten = daten;
    }

    /// <summary>
    /// Static, so all instances share one meta data set.
    /// </summary>
    private static System.Data.DataSet _dsMeta = null;
    protected override System.Data.DataSet _DsMeta
    {
      get
      {
        return _dsMeta;
      }
      set
      {
        _dsMeta = value;
      }
    }

    public override void GetMetaDaten()
    {
      this.DsMeta = new System.Data.DataSet();
    }

    public DataTable DtCompanyStructureView
    {
      get { return DsDaten.Tables[_CompanyStructureView]; }
    }

    public DataTable DtSupplierManagementCompanyStructurePersonTop
    {
      get { return DsDaten.Tables[SupplierManagementCompanyStructurePersonTop]; }
    }

    public DataTable DtCompanyStructureSites
    {
      get { return DsDaten.Tables[_CompanyStructureSites]; }
    }

    /// <summary>
    /// The Is... flags read the first top-person row and are false when that table or row is
    /// missing; a DBNull flag makes Field&lt;bool&gt; throw.
    /// </summary>
    public bool IsCoC
    {
      get { return getFlag("IsCoC"); }
    }

    public bool IsLE
    {
      get { return getFlag("IsLE"); }
    }

    public bool IsGM
    {
      get { return getFlag("IsGM"); }
    }

    public bool IsMulti
    {
      get { return getFlag("IsMulti"); }
    }

    public bool IsIGA
    {
      get { return getFlag("IsIGA"); }
    }

    public int CompanyStructureEbene { get; set; }

    /// <summary>
    /// Die Person zur obersten Kette der Firmenstruktur
    /// </summary>
    public Guid FK_PersonEbene1 { get; set; }

    /// <summary>
    /// Die Person die zur aktuellen Person belongsto wäre
    /// </summary>
    public Guid FK_PersonEbene2 { get; set; }

    public DataRow GetSupplierManagementCompanyStructurePersonTopRow()
    {
      if (DtSupplierManagementCompanyStructurePersonTop != null && DtSupplierManagementCompanyStructurePersonTop.Rows.Count > 0)
      {
        return DtSupplierManagementCompanyStructurePersonTop.Rows[0];
      }
      else
      {
        return null;
      }
    }

    /// <summary>
    /// Returns the first level-2 view row of FK_PersonEbene2, or null; the view must already be
    /// loaded.
    /// </summary>
    public DataRow GetCurrentEbene2Row()
    {
      DataRow[] drs = DtCompanyStructureView.Select(string.Format("Ebene = 2 and FK_Person = '{0}'", FK_PersonEbene2));

      if (drs.Length > 0)
        return drs[0];
      else
        return null;
    }

    private bool getFlag(string name)
    {
      DataRow dr = GetSupplierManagementCompanyStructurePersonTopRow();
      if (dr != null)
        return dr.Field<bool>(name);
      else
        return false;
    }

    void IDataLib.GetDaten(string[] param)
    {
    }

    public DataTable GetDatenOwnPerson(Guid pkPerson)
    {
      IDataAccessObject da = getDataAccessObject("CompanyStructureDenormTransactionOwnPerson", false);

      DataTable datenOwn = da.GetDatenSuche(new string[] { pkPerson.ToString()});

      return datenOwn;
    }

    public DataTable GetDatenView(Guid pkPerson)
    {
      DataTable dt1 = addDsTable(SupplierManagementCompanyStructurePersonTop, new string[] { pkPerson.ToString() });
      // Rows[0] throws if the top-person query returns no row.
      DataRow dr1 = dt1.Rows[0];
      FK_PersonEbene1 = dr1.Field<Guid>("PK_Person");
      // A null CompanyStructureEbene is treated as level 1.
      if (dr1["CompanyStructureEbene"].IsNotNull())
      {
        CompanyStructureEbene = (int)dr1["CompanyStructureEbene"];
      }
      else
        CompanyStructureEbene = 1;

      // The view is loaded for the top person found above. The first level-2 row in table order
      // sets FK_PersonEbene2, or it becomes Guid.Empty when there is none.
      DataTable dt2 = addDsTable(_CompanyStructureView, new string[] { FK_PersonEbene1.ToString() });
      DataRow[] drs2 = dt2.Select("Ebene = 2");
      if (drs2.Length > 0)
      {
        FK_PersonEbene2 = drs2[0].Field<Guid>("FK_Person");
      }
      else
        FK_PersonEbene2 = Guid.Empty;

      return dt2;
    }

    /// <summary>
    /// Geholt werden die ForestManagementGroupRelation zur übergebenen Person.
    /// Hier liegt die Person auf der obersten Ebene 1
    /// </summary>
    /// <param name="pk_PersonCoC"></param>
    public DataTable GetDatenSites(Guid pk_PersonCoC)
    {
      //FM-COC, filter for parent.person=pk
      string[] param = new string[] { pk_PersonCoC.ToString(), "FM-COC", "true", null, null, null, null, null };

      IDataAccessObject da = getDataAccessObject("ForestManagementGroupRelation");
      DataTable dt = da.GetDaten(param);
      dt.TableName = _CompanyStructureSites;

      // FK_LegalEntity setzen
      // FK LegalEntity aus CompnayStructureView suchen anhand der Person bzw. holen
      DataColumn dcFK_LegalEntity = new DataColumn("FK_LegalEntity", typeof(Guid));
      dt.Columns.Add(dcFK_LegalEntity);

      DataColumn dcCreateLe = new DataColumn("CreateLe", typeof(int));
      dcCreateLe.DefaultValue = 1;
      dt.Columns.Add(dcCreateLe);
      
      // Also loads the view through GetDatenView when it is missing, and adds the hilLegalEntities
      // table.
      CreateHilLegalEntity(pk_PersonCoC);

      DataTable dtView = DtCompanyStructureView;
      if (dtView == null)
      {
        dtView = GetDatenView(pk_PersonCoC);
      }

      DataRow[] drCss=dt.Select("");
      // For each site row, this finds the level-3 view row of the same person, then that row's
      // parent among the level-2 rows, and stores the level-2 row's PK_CompanystructureView in
      // FK_LegalEntity. For example, site person S has a level-3 row with parent L, and L's
      // level-2 row has key K, so FK_LegalEntity becomes K. Without a matching level-3 or level-2
      // row, the field stays null.
      for (int i = 0; i < drCss.Length; i++)
      {
        // Im Ausnahmefall einer Ebene 4 nehmen wir hier im Relation die Ebene 3
        // hole die Person der Ebene 3
        DataRow[] Ebene3s = dtView.Select(String.Format("Ebene = 3 and FK_Person = '{0}'", drCss[i]["FK_Person"]), "", DataViewRowState.CurrentRows);
        if (Ebene3s.Length > 0)
        {
          // hole die Parent Person von Ebene3

          DataRow[] Ebene2s = dtView.Select(string.Format("Ebene = 2 and FK_Person = '{0}'", Ebene3s[0]["FK_PersonParent"]), "", DataViewRowState.CurrentRows);
          if (Ebene2s.Length > 0)
            drCss[i]["FK_LegalEntity"] = Ebene2s[0]["PK_CompanystructureView"];
        }
      }

      //alles übernehmen
      dt.AcceptChanges();

      // The AcceptChanges above makes the filled FK_LegalEntity values the baseline, so only later
      // edits count as changes.
      addDsTable(dt);

      return dt;
    }

    public DataTable CreateHilLegalEntity(Guid pk_PersonCoC)
    {
      DataTable dtView = DtCompanyStructureView;
      if (dtView == null)
      {
        dtView = GetDatenView(pk_PersonCoC);
      }

      // Only current level-2 rows flagged as legal entity and not as site are copied. Clone gives
      // the same schema, ImportRow keeps the values, and AcceptChanges marks the copies unchanged.
      DataRow[] drc = dtView.Select("Ebene = 2 and IsLE = 1 and IsSite = 0", String.Empty, DataViewRowState.CurrentRows);
      DataTable dt = dtView.Clone();
      for (int i = 0; i < drc.Length; i++)
      {
        dt.ImportRow(drc[i]);
      }

      dt.AcceptChanges();
      dt.TableName = "hilLegalEntities";
      dt.AcceptChanges();


      return addDsTable(dt, true, false, false);
    }

    public void UpdateSiteViewTable()
    {
      DataTable dtSites = DtCompanyStructureSites;

      // für alle Sites den FK_LegalEntity in die SiteView Tabelle eintragen für alle Änderungen am GUI

      DataRow[] dtSitesSel = DtCompanyStructureSites.Select("FK_LegalEntity is not null", "", DataViewRowState.CurrentRows);
      DataTable dtView = DtCompanyStructureView;

      //alle Sites abprüfen
      for (int i = 0; i < dtSitesSel.Length; i++)
      {
        Guid fk_LegalEntity = (Guid)dtSitesSel[i]["FK_LegalEntity"];

        // finde die Person zur LegalEntity
        DataRow dr = dtView.Rows.Find(fk_LegalEntity);
        // Rows.Find looks up by the view's primary key; a missing or deleted legal-entity row
        // skips the site.
        if (dr == null || dr.RowState == DataRowState.Deleted)
          continue;
        Guid fk_PersonLE = (Guid)dr["FK_Person"];

        // Person der Parent vom Sites
        Guid fk_PersonSite = (Guid)dtSitesSel[i]["FK_Person"];


        // When a legal-entity person is found, an existing level-3 row for the site person is
        // reparented only when its parent differs. Otherwise a new level-3 row of the site kind is
        // added with the site's Name and Nr1 and no Nr2.
        if (fk_PersonLE != Guid.Empty)
        {
          // hole Site zuerst
          DataRow[] drE3 = dtView.Select(String.Format("Ebene = 3 and FK_Person = '{0}'", fk_PersonSite));
          if (drE3.Length > 0)
          {
            // wenn Site schon da ist, Check ob unterschiedlich
            if ((Guid)drE3[0]["FK_PersonParent"] != fk_PersonLE)
            {
              // Update das Flag
              drE3[0]["FK_PersonParent"] = fk_PersonLE;
            }
          }
          else
          {
            //add Ebene 3, wenn ganz neue Site
            AddEbene3(new AddCompanyStructureData(fk_PersonSite, FK_KatBetriebsstaette, dtSitesSel[i]["Name"].ToString(), dtSitesSel[i]["Nr1"].ToString(), null), fk_PersonLE);
          }
        }
      }
    }

    /// <summary>
    /// Filtert nach parents von ebene 2 in der View
    /// </summary>
    public DataRow FilterLevel3Data(Guid pkEbene2)
    {
      // Rows.Find needs the view's primary key. A missing level-2 row sets FK_PersonEbene2 to
      // Guid.Empty and returns null.
      DataRow drEbene2 = DtCompanyStructureView.Rows.Find(pkEbene2);
      Guid fkPersonParent = Guid.Empty;
      if (drEbene2 != null)
      {
        fkPersonParent = drEbene2.Field<Guid>("FK_Person");
      }

      FK_PersonEbene2 = fkPersonParent;
      // The filter on DefaultView shows only the level-3 children of the chosen level-2 person,
      // and stays until another filter is set.
      DtCompanyStructureView.DefaultView.RowFilter = string.Format("Ebene = 3 and FK_PersonParent = '{0}'", fkPersonParent);
      return drEbene2;
    }

    private AddCompanyStructureData addCompanyStructureRow(AddCompanyStructureData data, int ebene, Guid fk_PersonParent)
    {
      DataTable dt = DtCompanyStructureView;

      // CurrentRows leaves out deleted rows, so a person whose row was deleted here can be added
      // again. Any other current row with the person stops the add, with the top person as
      // BelongsTo; this needs the top-person table loaded.
      DataRow[] drcs = dt.Select(String.Format("FK_Person = '{0}'", data.PKPerson), "", DataViewRowState.CurrentRows);
      if (drcs.Length > 0)
      {
        #region 'Variante 2: grundsätzlich sind keine doppelten Personen erlaubt, Fehlermeldung sofort'
        //es werden alle Gruppen(COC,LE,Site) von dem Holding weg geprüft
        DataRow drTop = DtSupplierManagementCompanyStructurePersonTop.Rows[0];
        data.BelongsTo = new AddCompanyStructureData((Guid)drTop["PK_Person"], FK_Unternehmensstruktur_MOTS, drTop["Name"].ToString(), drTop["Nr1"].ToString(), drTop["Nr2"].ToString());
        data.Result = AddCompanyStructureResultEnum.PersonBereitsWoAnders;
        return data;
        #endregion
      }
      else
      {

        #region 'Filterung innerhalb einer Unternehmensstruktur deaktivieren, Meldung, wenn die Person in einer anderen Unternehmensstruktur angelegt ist'
        // Person ist zweimal im Unternehmensstruktur nicht erlaubt
        DataTable dtCheck = getDataAccessObject("CompanyStructureCheck").GetDaten(new string[] { data.PKPerson.ToString() });
        // The database check finds the person already placed in another structure. The first
        // returned row becomes BelongsTo, and the table is disposed in every case.
        try
        {
          if (dtCheck.Rows.Count > 0)
          {
            // add erste owning
            DataRow dr = dtCheck.Rows[0];
            data.BelongsTo = new AddCompanyStructureData((Guid)dr["PK_Person"], (Guid)dr["FK_PersonTyp"], dr["Name"].ToString(), dr["Nr1"].ToString(), dr["Nr2"].ToString());
            data.Result = AddCompanyStructureResultEnum.PersonBereitsWoAnders;
            return data;
          }
        }
        finally
        {
          if (dtCheck != null)
            dtCheck.Dispose();
        }
        #endregion
      }

      DataRow[] drParent = dt.Select(String.Format("FK_Person = '{0}'", fk_PersonParent), "Ebene", DataViewRowState.Unchanged | DataViewRowState.Added | DataViewRowState.Deleted | DataViewRowState.ModifiedCurrent | DataViewRowState.ModifiedOriginal);
      DataRow row = dt.NewRow();
      // The new key comes from GuidEx.NewCombGuid, and the row exists only in DsDaten until Update
      // writes it.
      Guid ret = GuidEx.NewCombGuid();
      row["PK_CompanystructureView"] = ret;
      row["FK_PersonParent"] = fk_PersonParent;
      row["FK_VerknuepfungsartZuPerson"] = data.FKVerknArt;
      row["Ebene"] = ebene;
      row["FK_Person"] = data.PKPerson;
      row["Name"] = data.Name;
      row["Nr1"] = data.Nr1;
      row["Nr2"] = data.Nr2;
      row["TimeStamp"] = DateTime.Now;
      row["Del"] = false;
      // Each flag is true only for its own link kind, so at most one of isCoC, isLe and isSite is
      // set.
      row["isCoC"] = data.FKVerknArt == FK_Certificate_Holder;
      row["isLe"] = data.FKVerknArt == FK_Juristische_Person;
      row["isSite"] = data.FKVerknArt == FK_KatBetriebsstaette;

      // Sort is the row count before the add, counting deleted rows still held in the table: with
      // 5 rows, the new row gets Sort 5.
      int sort = dt.Rows.Count;

      row["Sort"] = sort;
      dt.Rows.Add(row);

      data.BelongsTo = new AddCompanyStructureData(fk_PersonParent, Guid.Empty, null, null, null);
      data.Result = AddCompanyStructureResultEnum.OK;
      data.PK_Companystructure = ret;

      return data;
    }

    public AddCompanyStructureData AddEbene2(AddCompanyStructureData data, Guid fk_PersonParent)
    {
      return addCompanyStructureRow(data, 2, fk_PersonParent);
    }

    /// <summary>
    /// Es kommt vom MOT S die Nachricht eine ALS anlegen => dafür muß die Person in die COC Struktur eingehängt werden
    /// </summary>
    public AddCompanyStructureData AddEbene3(AddCompanyStructureData data, Guid fk_PersonParent)
    {
      return addCompanyStructureRow(data, 3, fk_PersonParent);
    }


    public void CreateLegalEntity(Guid fkPerson)
    {
      SystemGruppe systemgruppe = new SystemGruppe();
      // Here and in CreateIGA, the top-person table is reloaded only when AddSystemGruppeZuPerson
      // returns true.
      if (systemgruppe.AddSystemGruppeZuPerson(fkPerson, false, SystemGruppenEnum.Juristische_Person))
        addDsTable(SupplierManagementCompanyStructurePersonTop, new string[] { fkPerson.ToString() });
    }

    public void CreateIGA(Guid fk_Person)
    {
      SystemGruppe systemgruppe = new SystemGruppe();
      if (systemgruppe.AddSystemGruppeZuPerson(fk_Person, false, SystemGruppenEnum.CFH_Group_Administrator))
        addDsTable(SupplierManagementCompanyStructurePersonTop, new string[] { fk_Person.ToString() });
    }

    public void Update()
    {
      IDataAccessObject da = getDataAccessObject(_CompanyStructureView, true);
      try
      {
        BeginnTran();
        // Only added, deleted or modified rows above level 1 are saved, sorted by Ebene so that
        // level-2 rows come before level-3 rows.
        DataRow[] changed_rows = DtCompanyStructureView.Select("Ebene > 1", "Ebene", DataViewRowState.Added | DataViewRowState.Deleted | DataViewRowState.ModifiedCurrent | DataViewRowState.ModifiedOriginal);
        da.Update(changed_rows);

        int changedRows = changed_rows.Length;

        if (changedRows > 0)
        {
          // Runs only when rows were saved. The top row must exist; otherwise the null access
          // fails and the transaction is rolled back.
          DataRow drDenorm = GetSupplierManagementCompanyStructurePersonTopRow();
          //Durch die Benutzeroberfläche muss die neueste Zeitstempel gestellt sein.
          drDenorm.BeginEdit();
          drDenorm.EndEdit();
          IDataAccessObject daDenorm = getDataAccessObject("CompanyStructureDenormWrite", true);
          // Written in the same transaction, so a failure here also undoes the view changes.
          daDenorm.Update(new DataRow[] { drDenorm });
        }
        CommitTran();
      }
      catch
      {
        RollBackTran();
        throw;
      }
    }
  }
}
