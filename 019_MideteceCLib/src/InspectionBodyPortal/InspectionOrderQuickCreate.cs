/*
 * Creates inspection orders in bulk for a list of persons. The constructor loads the persons'
 * details and builds a one-row edit table that backs the editable properties: inspection body,
 * season, inspector, dates, selected services and notes. StartOrderCreation must run first. It
 * checks each person through ObjKontrollEinteilung and sorts them into a to-create list and an
 * error list. Callers then call CreateNextOrder repeatedly until it returns null. Each call
 * handles one person and advances the progress counters. GetDaten reloads the service, inspection
 * type and inspector lookups and drops selections that no longer exist.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Midetec.Core.Data;
using Midetec.eCLib.KontrollEinteilung;

namespace Midetec.eCLib.InspectionBodyPortal
{
  public class InspectionOrderQuickCreate : InspectionOrderQuickBase
  {
    public const string DataTableEditFields = "EditFields";
    public const string DataTableNamePersonDetails = "InspectionOrderQuickCreatePerson";
    
    public KontrollEinteilung.KontrollEinteilung ObjKontrollEinteilung;

    /// <summary>
    /// Acts as a queue: StartOrderCreation fills it, and CreateNextOrder removes one person from
    /// the front per call.
    /// </summary>
    private readonly List<Guid> _liPersonOrdersToCreate;
    /// <summary>
    /// Persons with at least one saved order; once non-empty, StartOrderCreation refuses to run.
    /// </summary>
    private readonly List<Guid> _liPersonCreatedOrders;
    /// <summary>
    /// Persons that failed the pre-check in StartOrderCreation or whose save threw in
    /// CreateNextOrder.
    /// </summary>
    private readonly List<Guid> _liPersonCreationError;


    public DataTable DtEditFields
    {
      get { return Daten.Tables[DataTableEditFields]; }
    }

    public int PercentFinished { get; set; }

    public int NumberOrdersToCreate { get; set; }

    public int NumberOrdersProcessed { get; set; }

    /// <summary>
    /// Progress in percent, for example 4 orders to create and 1 processed gives 100 / 4 * 1.00 * 1
    /// = 25. Returns zero if either count is zero, which also avoids dividing by zero.
    /// </summary>
    public decimal NumberPercentFinished
    {
      get
      {
        if (NumberOrdersToCreate == 0 || NumberOrdersProcessed == 0)
          return decimal.Zero;
        return (Convert.ToDecimal(100) / NumberOrdersToCreate * Convert.ToDecimal(1.00)) * NumberOrdersProcessed;
      }
    }

    /// <summary>
    /// Collects results across all CreateNextOrder calls and is never cleared, unlike the per-call
    /// list that CreateNextOrder returns.
    /// </summary>
    public List<CreateOrderArgs> CreatedOrdersArgs { get; private set; }


    /// <summary>
    /// The person ids are joined with commas and passed to FillDaten as one parameter. The edit
    /// table is created last; the editable properties read its row 0 and are only usable after this
    /// step.
    /// </summary>
    public InspectionOrderQuickCreate(List<Guid> personList)
    {
      ObjKontrollEinteilung = new Midetec.eCLib.KontrollEinteilung.KontrollEinteilung("KE");

      _liPersonOrdersToCreate = new List<Guid>();
      _liPersonCreatedOrders = new List<Guid>();
      _liPersonCreationError = new List<Guid>();
      CreatedOrdersArgs = new List<CreateOrderArgs>();


      string paras = string.Join(",", personList);
      FillDaten(DataTableNamePersonDetails, new string[] {paras});

      CreateEditTable();
    }

    private List<Guid> PersonListForNewOrder { get; set; }

    /// <summary>
    /// Builds a map from each selected service id to its Bezeichnung, taking only services present
    /// in the loaded services table. Each person row is then passed with that map, the season and
    /// the inspection type to the pre-check. NumberOrdersToCreate is set once here and is not
    /// reduced as orders are processed.
    /// </summary>
    public void StartOrderCreation()
    {
      Dictionary<Guid, string> dicDienstleistungen = new Dictionary<Guid, string>();
      List<Guid> selectedDienstleistungen = GetSelectedKonZertDienstleistungen();

      foreach (DataRow drDienstleistung in Daten.Tables[DataTableNameDienstleistungen].Rows)
      {
        Guid konZertDienstleistung = drDienstleistung.FieldI("PK_KonZertDienstleistung", Guid.Empty);
        if (selectedDienstleistungen.Contains(konZertDienstleistung))
          dicDienstleistungen.Add(konZertDienstleistung, drDienstleistung.FieldI<string>("Bezeichnung"));
      }

      // Prevents a second run after orders were already saved, which would otherwise queue the
      // same persons again.
      if (_liPersonCreatedOrders.Count > 0)
        throw new Exception(_liPersonCreatedOrders.Count + " Orders already created!");

      foreach (DataRow drPersonDetail in Daten.Tables[DataTableNamePersonDetails].Rows)
      {
        Guid pkPerson = drPersonDetail.FieldI("PK_Person", Guid.Empty);

        if (!ObjKontrollEinteilung.BeforeUpdateInspectionorder(drPersonDetail, dicDienstleistungen, FkKonZertSaison, FkKontrollart))
        {

          //Hier könnte man das  Fehlerprotokoll befüllen, da User aber gefragt wird,
          //ob Order angelegt werden soll, ergibt sich hier an dieser Stelle eine Dopplung
          _liPersonCreationError.Add(pkPerson);

        }
        else
        {
          _liPersonOrdersToCreate.Add(pkPerson);
        }
      }

      NumberOrdersToCreate = _liPersonOrdersToCreate.Count;
    }

    /// <summary>
    /// Returns null only when the queue is empty. An empty list means a person was processed but no
    /// order reported Created. The counter is raised and the person removed before any work, so a
    /// failure later still counts that person as processed.
    /// </summary>
    public List<CreateOrderArgs> CreateNextOrder()
    {
      List<CreateOrderArgs> createOrderResults = new List<CreateOrderArgs>();

      if (_liPersonOrdersToCreate.Count == 0)
        return null;

      NumberOrdersProcessed++;

      Guid pkAktuellePerson = _liPersonOrdersToCreate[0];
      _liPersonOrdersToCreate.Remove(pkAktuellePerson);

      // Rows.Find needs a primary key on the person details table, keyed by the person id.
      DataRow aktuelleOrderRow = Daten.Tables[DataTableNamePersonDetails].Rows.Find(pkAktuellePerson);

      var fkKunde = aktuelleOrderRow.FieldI("FK_Kunde", Guid.Empty);
      // One timestamp is shared by all orders created for this person, one per selected service.
      DateTime timestampIFO = DateTime.Now;

      var lisKZD = GetSelectedKonZertDienstleistungen();
      foreach (var fkKonZertDienstleistung in lisKZD)
      {
        CreateOrderArgs coa = ObjKontrollEinteilung.CreateInspectionOrder(DBNull.Value, FkKonZertSaison, FkKonZertSaison, FkKontrollart, fkKonZertDienstleistung,
                                                                          fkKunde, FkKontrollstelle, Buchungsdatum, false, 
                                                                          Convert.ToString(aktuelleOrderRow["ErrorOnAssign"]), Convert.ToInt32(aktuelleOrderRow["ZustandOA"]),
                                                                          false, timestampIFO);

        // Notes, dates and the inspector are applied only to orders that were actually created.
        // DateTime.MinValue is treated as no date entered, and empty notes leave the row's values
        // unchanged.
        if (coa.Created)
        {
          DataRow drSammelauftrag = coa.DataRowKonzertsammelauftrag;
          if (!string.IsNullOrEmpty(HinweisKo1))
            drSammelauftrag["AnmerkungKontrollor"] = HinweisKo1;
          if (!string.IsNullOrEmpty(HinweisKo2))
            drSammelauftrag["AnmerkungKontrollor2"] = HinweisKo2;

          if (KontrolleVon != DateTime.MinValue)
            drSammelauftrag["KontrolleVon"] = KontrolleVon;
          if (KontrolleBis != DateTime.MinValue)
            drSammelauftrag["KontrolleBis"] = KontrolleBis;

          // Taking over the previous year's inspector takes precedence over an explicitly chosen
          // inspector.
          if (KontrollorVorjahr)
          {
            // Kontrollor aus Vorjahr übernehmen
            ObjKontrollEinteilung.UpdateKOVorjahr(coa.DataRowKonzertsammelauftrag, 1, fkKunde, FkKonZertSaison, drSammelauftrag["KontrolleVon"], drSammelauftrag["KontrolleBis"], -1);
          }
          else if (FkKontrollor != Guid.Empty)
          {
            // Kontrollor zuordnen
            string aggrName = GetKontrollorName(FkKontrollor);
            // The display name for the chosen inspector comes from GetKontrollorName.
            ObjKontrollEinteilung.UpdateKontrollor(drSammelauftrag, 1, FkKonZertSaison, FkKontrollor.ToString(), aggrName, drSammelauftrag["KontrolleVon"], drSammelauftrag["KontrolleBis"], -1);
          }

          //Neue DataRows werden gespeichert
          try
          {
            ObjKontrollEinteilung.Update(null, new DataRow[] {drSammelauftrag});

            _liPersonCreatedOrders.Add(pkAktuellePerson);
            CreatedOrdersArgs.Add(coa);
            createOrderResults.Add(coa);
          }
          catch
          {
            _liPersonCreationError.Add(pkAktuellePerson);
            throw;
          }
        }
      }

      return createOrderResults;
    }


    /// <summary>
    /// Each editable field becomes a column with its default value, and exactly one row is added.
    /// All property accessors read and write row 0, so that row must exist. addDsTable registers
    /// the table in Daten so DtEditFields can find it by name.
    /// </summary>
    private void CreateEditTable()
    {
      DataTable dtEditFields = new DataTable(DataTableEditFields);
      AddColumnWithValuesToDataTable(dtEditFields, "FkKontrollstelle", typeof (Guid), Guid.Empty);
      AddColumnWithValuesToDataTable(dtEditFields, "FkKonZertSaison", typeof (Guid), Guid.Empty);
      AddColumnWithValuesToDataTable(dtEditFields, "FkKontrollor", typeof (Guid), Guid.Empty);
      AddColumnWithValuesToDataTable(dtEditFields, "KontrollorVorjahr", typeof (bool), false);
      AddColumnWithValuesToDataTable(dtEditFields, "MoveToInfoportal", typeof (bool), false);
      AddColumnWithValuesToDataTable(dtEditFields, "KontrolleVon", typeof (DateTime), DBNull.Value);
      AddColumnWithValuesToDataTable(dtEditFields, "KontrolleBis", typeof (DateTime), DBNull.Value);
      AddColumnWithValuesToDataTable(dtEditFields, "KonZertDienstleistungen", typeof (string), "");
      AddColumnWithValuesToDataTable(dtEditFields, "BuchungsDatum", typeof (DateTime), DBNull.Value);
      AddColumnWithValuesToDataTable(dtEditFields, "FkKontrollart", typeof (Guid), Guid.Empty);
      AddColumnWithValuesToDataTable(dtEditFields, "HinweisKo1", typeof (string), "");
      AddColumnWithValuesToDataTable(dtEditFields, "HinweisKo2", typeof (string), "");
      dtEditFields.Rows.Add(dtEditFields.NewRow());
      addDsTable(dtEditFields);
    }

    /// <summary>
    /// After the base class reloads the services, any selected ids missing from the new table are
    /// removed. For example, a selection of a,b,c where only a and c are still found becomes "a,c".
    /// Inspection types are then reloaded for the reduced set.
    /// </summary>
    public override void GetDienstleistungen(Guid pkKontrollstelle, Guid fkKonZertSaison)
    {
      base.GetDienstleistungen(pkKontrollstelle, fkKonZertSaison);
      if (string.IsNullOrEmpty(KonZertDienstleistungen))
        return;

      List<Guid> konZertDienstleistungen = GetSelectedKonZertDienstleistungen();
      List<Guid> konZertDienstleistungenFromDb = new List<Guid>();
      foreach (var kZD in konZertDienstleistungen)
      {
        if (Daten.Tables[DataTableNameDienstleistungen].Rows.Find(kZD) != null)
          konZertDienstleistungenFromDb.Add(kZD);
      }

      // When nothing was removed, the inspection types are not reloaded here, and GetDaten reloads
      // them afterwards.
      if (konZertDienstleistungenFromDb.Count != konZertDienstleistungen.Count)
      {
        //Nicht mehr alle Dienstleistungen vorhanden
        KonZertDienstleistungen = string.Join(",", konZertDienstleistungenFromDb);
        GetKontrollarten(KonZertDienstleistungen);
      }
    }

    /// <summary>
    /// Clears the selected inspection type if it is not among the reloaded types. An empty id skips
    /// the lookup.
    /// </summary>
    public override void GetKontrollarten(string fkKonZertDienstleistungen)
    {
      base.GetKontrollarten(fkKonZertDienstleistungen);

      if (FkKontrollart == Guid.Empty)
        return;

      if (Daten.Tables[DataTableNameKontrollarten].Rows.Find(FkKontrollart) == null)
        FkKontrollart = Guid.Empty;
    }

    /// <summary>
    /// Services are loaded first because that step may rewrite KonZertDienstleistungen, which the
    /// inspection type lookup then uses.
    /// </summary>
    public void GetDaten()
    {
      GetDienstleistungen(FkKontrollstelle, FkKonZertSaison);
      GetKontrollarten(KonZertDienstleistungen);
      GetKontrolloreZuKontrollstelle(FkKontrollstelle);
      
    }


    #region Editierbare Felder der Sachverhalte

    /// <summary>
    /// Each property in this region reads or writes its column in row 0 of the edit table.
    /// </summary>
    public Guid FkKontrollstelle
    {
      get { return DtEditFields.FieldWithCheck<Guid>("FkKontrollstelle", 0); }
      set { DtEditFields.Rows[0].SetFieldI("FkKontrollstelle", value, false); }
    }

    public Guid FkKonZertSaison
    {
      get { return DtEditFields.FieldWithCheck<Guid>("FkKonZertSaison", 0); }
      set { DtEditFields.Rows[0].SetFieldI("FkKonZertSaison", value, false); }
    }

    public Guid FkKontrollor
    {
      get { return DtEditFields.FieldWithCheck<Guid>("FkKontrollor", 0); }
      set { DtEditFields.Rows[0].SetFieldI("FkKontrollor", value, false); }
    }

    public bool KontrollorVorjahr
    {
      get { return DtEditFields.FieldWithCheck<bool>("KontrollorVorjahr", 0); }
      set { DtEditFields.Rows[0].SetFieldI("KontrollorVorjahr", value, false); }
    }

    public bool MoveToInfoportal
    {
      get { return DtEditFields.FieldWithCheck<bool>("MoveToInfoportal", 0); }
      set { DtEditFields.Rows[0].SetFieldI("MoveToInfoportal", value, false); }
    }

    public DateTime KontrolleVon
    {
      get { return DtEditFields.FieldWithCheck<DateTime>("KontrolleVon", 0); }
      set { DtEditFields.Rows[0].SetFieldI("KontrolleVon", value, false); }
    }

    public DateTime KontrolleBis
    {
      get { return DtEditFields.FieldWithCheck<DateTime>("KontrolleBis", 0); }
      set { DtEditFields.Rows[0].SetFieldI("KontrolleBis", value, false); }
    }

    /// <summary>
    /// Holds the selected service ids as one comma-separated string.
    /// </summary>
    public string KonZertDienstleistungen
    {
      get { return DtEditFields.FieldWithCheck<string>("KonZertDienstleistungen", 0); }
      set { DtEditFields.Rows[0].SetFieldI("KonZertDienstleistungen", value, false); }
    }

    /// <summary>
    /// Splits the comma-separated selection into ids. An empty string gives an empty list. Text
    /// that is not a valid Guid makes the Guid constructor throw a FormatException.
    /// </summary>
    private List<Guid> GetSelectedKonZertDienstleistungen()
    {
      var list = new List<Guid>();
      if (string.IsNullOrEmpty(KonZertDienstleistungen)) return list;
      var dls = KonZertDienstleistungen.Split(',');
      list.AddRange(dls.Select(dl => new Guid(dl)));
      return list;
    }

    /// <summary>
    /// The column is named BuchungsDatum, with a capital D, unlike the property.
    /// </summary>
    public DateTime Buchungsdatum
    {
      get { return DtEditFields.FieldWithCheck<DateTime>("BuchungsDatum", 0); }
      set { DtEditFields.Rows[0].SetFieldI("BuchungsDatum", value, false); }
    }

    public Guid FkKontrollart
    {
      get { return DtEditFields.FieldWithCheck<Guid>("FkKontrollart", 0); }
      set { DtEditFields.Rows[0].SetFieldI("FkKontrollart", value, false); }
    }

    public string HinweisKo1
    {
      get { return DtEditFields.FieldWithCheck<string>("HinweisKo1", 0); }
      set { DtEditFields.Rows[0].SetFieldI("HinweisKo1", value, false); }
    }

    public string HinweisKo2
    {
      get { return DtEditFields.FieldWithCheck<string>("HinweisKo2", 0); }
      set { DtEditFields.Rows[0].SetFieldI("HinweisKo2", value, false); }
    }

    #endregion
  }
}
