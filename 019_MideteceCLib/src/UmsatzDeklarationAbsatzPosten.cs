/*
 * Maintains one Absatzposten item of a sales declaration together with its assigned articles.
 * GetMetaDaten aligns the captions of the flag columns with those of the processed-product object
 * and loads four lookup tables. GetDaten loads the item, gives new rows their defaults and then
 * loads that item's articles. Update writes both tables in one transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;
using IBusinessLayerBase;

namespace Midetec.eCLib {
  public class UmsatzDeklarationAbsatzPosten : eCDataLib, IDataLib {
    public static readonly string[] FlagColNames = new string[] { "Importprodukt", "Eigenesprodukt", "Markenproduktion",
      "Handelsprodukt", "WelvoVia", "Info1", "Info2", "Zertifizierungsrelevant", "Lohnverarbeitung"};
    private static DataSet _dsMeta;
    public const string ABSATZPOSTENARTIKEL = "UmsatzDeklarationAbsatzPostenArtikel";

    protected override DataSet _DsMeta {
      get { return _dsMeta; }
      set { _dsMeta = value; }
    }

    public override void GetMetaDaten() {
      DsMeta = new DataSet();
      DataSet myDs = DsMeta;
      ILocObject locUmsatzDeklration = LocObjectStore["UmsatzDeklarationAbsatzPosten"];
      ILocObject locVerarbeitungsProdukt = LocObjectStore["VerarbeitungsproduktZuVerarbeiter"];
      var list = new List<string>(FlagColNames);
      foreach (string col in FlagColNames) {
        var newAttr = locVerarbeitungsProdukt[col];
        ILocAttribute attr = locUmsatzDeklration.TryGet(col);
        // A missing attribute is added as a copy; an existing one keeps its other settings and
        // only takes over the caption text, so both objects show the same label.
        if (attr == null)
          locUmsatzDeklration.Add(newAttr.Copy());
        else
          attr.Text = newAttr.Text;
      }
      myDs.Tables.Add(GetHilfsDaten("UmsatzDeklarationAbsatzPostenTyp", eCDataLib.StDeletedRow.Show));
      myDs.Tables.Add(GetHilfsDaten("UmsatzDeklarationAuswirkung", eCDataLib.StDeletedRow.Show));
      myDs.Tables.Add(GetHilfsDaten("UmsatzdeklarationAbsatzPostenOperatoren", eCDataLib.StDeletedRow.Show));
      myDs.Tables.Add(GetHilfsDaten("UmsatzdeklarationAbsatzPostenText", eCDataLib.StDeletedRow.Show));
    }

    public DataTable DtUmsatzDeklarationAbsatzPosten {
      get { return DsDaten.Tables["UmsatzDeklarationAbsatzPosten"]; }
    }

    public DataTable DtUmsatzDeklarationAbsatzPostenArtikel {
      get { return DsDaten.Tables[ABSATZPOSTENARTIKEL]; }
    }

    void IDataLib.GetDaten(string[] param) {
    }

    public void GetDaten(System.Guid pk_UmsatzDeklarationAbsatzPosten, bool excklusiveNeueUmsatzdeklration) {
      DataTable table;
      table = addDsTable("UmsatzDeklarationAbsatzPosten", pk_UmsatzDeklarationAbsatzPosten.ToString());
      this.RegisterAutoSetPK(table);
      // Column defaults only fill rows created later with NewRow; rows already loaded keep their
      // stored values.
      table.Columns["FK_UmsatzDeklarationAbsatzPostenTyp"].DefaultValue = 3025753;
      table.Columns["FK_UmsatzDeklarationAbsatzPostenAuswirkung"].DefaultValue = 3025756;
      table.Columns["PercentValue"].DefaultValue = 0;
      table.Columns["Activ"].DefaultValue = true;
      table.Columns["Reihung"].DefaultValue = 0;
      table.Columns["FK_UmsatzdeklarationAbsatzPostenText"].DefaultValue = 0;
      table.Columns["RelevantRabattStaffel"].DefaultValue = false;
      table.Columns["RelevantJahresGebuehr"].DefaultValue = false;
      table.Columns["AnteilProzent"].DefaultValue = 0.0m;
      table.Columns["RabattPosition"].DefaultValue = false;
      table.Columns["JahresGebuehr"].DefaultValue = false;
      table.Columns["ProduktKategorie"].DefaultValue = false;
      // The flag comes from the caller, so new rows take whatever value GetDaten was last called
      // with.
      table.Columns["excklusiveNeueUmsatzdeklration"].DefaultValue = excklusiveNeueUmsatzdeklration;

      // Articles follow the first loaded row; with no row, as for a new item, the empty Guid is
      // passed as the key.
      if (table.Rows.Count > 0) {
        loadUmsatzDeklarationAbsatzPostenArtikel((Guid)table.Rows[0]["PK_UmsatzDeklarationAbsatzPosten"]);
      } else {
        loadUmsatzDeklarationAbsatzPostenArtikel(System.Guid.Empty);
      }

    }

    public void loadUmsatzDeklarationAbsatzPostenArtikel(System.Guid PK_UmsatzDeklarationAbsatzPosten) {
      var table = DtUmsatzDeklarationAbsatzPostenArtikel;
      var filter = string.Format("FK_UmsatzDeklarationAbsatzPosten = '{0}'", PK_UmsatzDeklarationAbsatzPosten);
      // The database is only queried when the table is not loaded yet or holds no rows for this
      // key, so repeated calls reuse rows already in memory, including unsaved ones.
      if (table == null || table.Select(filter).Length == 0)
        table = addDsTable(ABSATZPOSTENARTIKEL, ABSATZPOSTENARTIKEL, true, true, PK_UmsatzDeklarationAbsatzPosten.ToString());
      // The view filter, such as FK_UmsatzDeklarationAbsatzPosten = '<key>', limits bound views to
      // this item's articles, while rows of other items stay in the table.
      table.DefaultView.RowFilter = filter;
    }

    public void Update() {
      IDataAccessObject dao = getDataAccessObject("UmsatzDeklarationAbsatzPosten", true);
      try {
        BeginnTran();
        // The item is written before its articles, which point to it through
        // FK_UmsatzDeklarationAbsatzPosten.
        dao.Update(DsDaten.Tables["UmsatzDeklarationAbsatzPosten"]);
        DataTable table = DtUmsatzDeklarationAbsatzPostenArtikel;
        if (table != null)
          getDataAccessObject(ABSATZPOSTENARTIKEL, true).Update(table);
        CommitTran();
      } catch {
        RollBackTran();
        throw;
      }
    }
  }
}
