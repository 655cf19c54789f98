using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using DataAccessLayerBase;
using BusinessLayerBase;
using ValnoVio.eCInterfaces;
using System.Data.SqlTypes;
using Midetec.Core.Data;
using Midetec.Core;

namespace Midetec.eCLib.EventCal
{
  /// <summary>
  /// Eventkalender
  /// </summary>
  public class EventCal : eCDataLib, IDataLib
  {

    public enum EventCalType
    {
      NotSet                 = 0,
      /// <summary>
      /// These numbers are stored as int in FK_EventCalType, and CheckDetails casts that column
      /// straight back to this enum.
      /// </summary>
      Unavailability         = 3137042,
      KonZertSammelauftrag   = 3137043,
      AuditplanEvent         = 3153645,
      Blocker                = 3154652,
    }

    public enum EventCalStatus
    {
      NotSet = 0,
      /// <summary>
      /// Stored as int in FK_EventCalStatus; new entries default to Confirmed.
      /// </summary>
      Confirmed = 3137045,
      Tentative = 3137047,
      Cancelled = 3137046,
    }

    public enum EventCalCategory
    {
      NotSet = 0,
      Gleitzeit = 3137050,
      Sonstiges = 3137051,
      Urlaub = 3137049,
    }

    public const string DataTableEventCal          = "EventCal";
    public const string DataTableEventCalPa        = "EventCalPA";
    public const string DataTableEventCalArchiv    = "EventCalArchiv";
    public const string DataTableAktionskategorieFromNachricht = "AktionskategorieFromNachricht";
    public const string _EventCalKZAInfo = "EventCalKZAInfo";
    public const string _EventCalAuditplanEventInfo = "EventCalAuditplanEventInfo";
    
    /// <summary>
    /// Static, so every EventCal instance shares one set of lookup tables. A GetMetaDaten call on
    /// any instance replaces them for all instances.
    /// </summary>
    static System.Data.DataSet _dsMeta;

    public EventCal()
    {
      // EventCalPA is registered for automatic clearing, while the other tables are kept.
      AutoClearDataTables = new[] { DataTableEventCalPa };
    }

    #region public prop
    /// <summary>
    /// Referenz auf Auditplan Objekt <see cref="KontrollWorkFlow.Auditplan"/>
    /// </summary>
    public KontrollWorkFlow.Auditplan objAuditplan { get; set; }
    #endregion

    #region Datatables
    /// <summary>
    /// EventCal Datentabelle
    /// </summary>
    public System.Data.DataTable DtEventCal { get { return Daten.Tables[DataTableEventCal]; } }
    /// <summary>
    /// EventCalPA Datentabelle
    /// </summary>
    public System.Data.DataTable DtEventCalPa { get { return Daten.Tables[DataTableEventCalPa]; } }
    /// <summary>
    /// EventCalType
    /// </summary>
    public System.Data.DataTable HilEventCalType { get { return DsMetaDaten.Tables["hilEventCalType"]; } }
    /// <summary>
    /// Kategorie
    /// </summary>
    public DataTable HilEventCalCategory { get { return DsMetaDaten.Tables["hilEventCalCategory"]; } }
    #endregion


    /// <summary>
    /// Hilfstabellen
    /// </summary>
    protected override DataSet _DsMeta
    {
      get { return _dsMeta; }
      set { _dsMeta = value; }
    }

    #region public func
    public override void GetMetaDaten()
    {
      DataSet dsMeta = DsMeta = new DataSet();

      // Deleted lookup entries are hidden from the lookup tables.
      dsMeta.Tables.Add(GetHilfsDaten("EventCalType", StDeletedRow.Hide));
      dsMeta.Tables.Add(GetHilfsDaten("EventCalCategory", StDeletedRow.Hide));
    }
    #endregion

    #region Update

    /// <summary>
    /// Liefert die Datentabelle, die für ein DAO notwendig ist
    /// </summary>
    public DataTable DtDataAccesObject
    {
      get { return DsDaten.Tables[DataTableEventCal]; }
    }



    public DataTable DtFilter { get { return DsDaten.Tables["FilterTable"]; } }
    public DataRow FilterRow { get { return DtFilter.Rows[0]; } }
    public Guid FK_Person
    {
      get { return FilterRow.FieldI<Guid>("FK_Person"); }
      set { FilterRow.SetFieldI("FK_Person", value); }
    }
    public string PersonName
    {
      get { return FilterRow.FieldI<string>("PersonName"); }
      set { FilterRow.SetFieldI("PersonName", value); }
    }
    public Guid FK_PersonLocation
    {
      get { return FilterRow.FieldI<Guid>("FK_PersonLocation"); }
      set { FilterRow.SetFieldI("FK_PersonLocation", value); }
    }
    public DateTime? DateFrom
    {
      get { return FilterRow.FieldNullable<DateTime>("DateFrom"); }
      set { FilterRow.SetFieldNullable("DateFrom", value); }
    }
    public DateTime? DateTo
    {
      get { return FilterRow.FieldNullable<DateTime>("DateTo"); }
      set { FilterRow.SetFieldNullable("DateTo", value); }
    }
    public string fK_AuditbegleitungZuEinstiegsseiteMulti
    {
      get { return FilterRow.Field<string>("fK_AuditbegleitungZuEinstiegsseiteMulti"); }
      set { FilterRow.SetField("fK_AuditbegleitungZuEinstiegsseiteMulti", value); }
    }
    /// <summary>
    /// Filter zurücksetzen 
    /// </summary>
    public void InitFilter(Guid pk_Person, string personName, EventCalType ct = EventCalType.NotSet
                              , DateTime? dateVon = null, DateTime? dateTo = null, Guid fk_Nachrichten = new Guid(), Guid fk_KZA = new Guid()
                              , Guid fk_Auditplan = new Guid(), string[] fK_AuditbegleitungZuEinstiegsseiteMulti = null, Guid fk_PersonLocation = new Guid())
    {
      // The filter table always holds exactly one row. FilterRow and the filter properties read
      // Rows[0], so InitFilter must run before any of them.
      DataTable dtFilter = new DataTable("FilterTable");
      dtFilter.Columns.Add("FK_Person", typeof(Guid));
      dtFilter.Columns.Add("FK_EventCalType", typeof(int));
      dtFilter.Columns.Add("PersonName", typeof(string));
      dtFilter.Columns.Add("DateFrom", typeof(DateTime));
      dtFilter.Columns.Add("DateTo", typeof(DateTime));
      dtFilter.Columns.Add("FK_Nachricht", typeof(Guid));
      dtFilter.Columns.Add("FK_KonZertSammelauftrag", typeof(Guid));
      dtFilter.Columns.Add("FK_Auditplan", typeof(Guid));
      dtFilter.Columns.Add("FK_PersonLocation", typeof(Guid));
      dtFilter.Columns.Add("fK_AuditbegleitungZuEinstiegsseiteMulti", typeof(string));

      dtFilter = addDsTable(dtFilter);

      dtFilter.Rows.Add(dtFilter.NewRow());
      DataRow dr = dtFilter.Rows[0];
      dr["FK_Person"] = pk_Person;
      dr["PersonName"] = personName;
      dr["FK_EventCalType"] = (int)ct;
      dr.SetFieldNullable("DateFrom", dateVon);
      dr.SetFieldNullable("DateTo", dateTo);
      dr["FK_Nachricht"] = fk_Nachrichten;
      dr["FK_KonZertSammelauftrag"] = fk_KZA;
      dr["FK_Auditplan"] = fk_Auditplan;
      dr["FK_PersonLocation"] = fk_PersonLocation;
      // Several IDs are joined with "|". A null array is stored as an empty string, not as DBNull.
      dr["fK_AuditbegleitungZuEinstiegsseiteMulti"] = fK_AuditbegleitungZuEinstiegsseiteMulti == null ? "" : string.Join("|", fK_AuditbegleitungZuEinstiegsseiteMulti);

      // Accepting the changes leaves the filter row Unchanged, so it is not treated as pending
      // data.
      dtFilter.AcceptChanges();
    }
    #endregion

    #region Details

    #region Datatables
    /// <summary>
    /// EventCalKZAInfo Datentabelle
    /// </summary>
    public DataTable DtEventCalKZAInfo { get { return DsDaten.Tables[_EventCalKZAInfo]; } }
    /// <summary>
    /// EventCalAuditplanEventInfo Datentabelle
    /// </summary>
    public DataTable DtEventCalAuditplanEventInfo { get { return DsDaten.Tables[_EventCalAuditplanEventInfo]; } }
    #endregion

    #region public prop
    /// <summary>
    /// Aktueller Typ des geladenen Eintrages
    /// </summary>
    public EventCalType CurrentType { get; private set; }
    /// <summary>
    /// Schlüssel des aktuellen Konzert-Sammelauftrags
    /// </summary>
    public System.Guid? FK_KonzertSammelauftrag { get; private set; }
    /// <summary>
    /// Schlüssel der aktuellen Nachricht
    /// </summary>
    public System.Guid? FK_Nachricht { get; private set; }
    public System.Guid? FK_AuditplanEvent { get; private set; }
    /// <summary>
    /// Eintrag im Kalender ist ungültig
    /// </summary>
    public bool Invalid { get; private set; }
    /// <summary>
    /// Eintrag wurde automatisch generiert
    /// </summary>
    public bool Autogenerated { get; private set; }
    /// <summary>
    /// Eintrag im Kalender ist schreibgeschützt
    /// </summary>
    public bool ReadOnly { get; private set; }

    public decimal Latitude { get; private set; }
    public decimal Longitude { get; private set; }

    #endregion

    /// <summary>
    /// Schnittstellenmethode ohne Funktion
    /// </summary>
    /// <param name="param">Parameterliste</param>
    void IDataLib.GetDaten(string[] param)
    { }

    public DataTable GetDaten(Guid pkEventCal, bool keepData = false, bool loadKZAInfo = false)
    {
      DataTable dtTable = DtEventCal;

      // Without keepData, the table is always reloaded for this key. With keepData, it is only
      // reloaded when the key is missing from the loaded rows.
      if (dtTable == null || !keepData)
      {
        // Datentabelle ist noch nicht da oder soll nicht erhalten bleiben

        dtTable = addDsTable(DataTableEventCal, new string[] { pkEventCal.ToString() });
      }
      else
      {
        // Datentabelle ist schon da und soll erhalten bleiben

        DataRow drTable = dtTable.Rows.Find(pkEventCal);
        if (drTable == null)
        {
          // Der aktuelle Eintrag ist nicht geladen

          // Datentabelle leeren und neu laden
          dtTable = addDsTable(DataTableEventCal, DataTableEventCal, true, true, new string[] { pkEventCal.ToString() });
        }
      }

      // Details zum aktuellen Eintrag prüfen
      dtTable.DefaultView.RowFilter = string.Format("PK_EventCal = '{0}'", pkEventCal.ToString());
      if (dtTable.DefaultView.Count > 0)
        CheckDetails(dtTable.DefaultView[0].Row, keepData, null, loadKZAInfo);

      return dtTable;
    }

    /// <summary>
    /// Liefert die Aktionskategorie bezogen auf eine Nachricht lt. DAO
    /// </summary>
    /// <returns></returns>
    public DataTable GetAktionskategorieFromNachricht(Guid pk_Nachricht)
    {
      // EventCalDatentabelle
      DataTable dtTable = addDsTable(DataTableAktionskategorieFromNachricht, new string[] { pk_Nachricht.ToString() });

      return dtTable;
    }

    /// <summary>
    /// Prüft die Details eines Editierten Eintrages
    /// </summary>
    /// <param name="dr">Datenzeile des Editierten Eintrages</param>
    /// <param name="keepData">Der aktuelle Datenbestand mit den Details soll bei neuen Datenanforderungen erhalten bleiben</param>
    /// <returns>Der Aktuelle Typ des Eintrages <see cref="EventCalType"/></returns>
    public EventCalType CheckDetails(DataRow dr, bool keepData, Guid? fkAuditplan = null, bool loadKZAInfo = false)
    {
      EventCalType ct = EventCalType.NotSet;

      if (dr != null)
      {
        // Type des Eintrages

        ct = (EventCalType)dr.Field<int>("FK_EventCalType");

        // Details prüfen

        switch (ct)
        {
          case EventCalType.Unavailability:
            // Nicht Verfügbarkeit - Es sind keine Details
            break;

          case EventCalType.KonZertSammelauftrag:
          case EventCalType.Blocker:
            // KonzertSammelauftrag und Blocker - FK_KZA und FK_Nachricht
            FK_KonzertSammelauftrag = dr.FieldI<Guid>("FK_KonZertSammelauftrag");
            FK_Nachricht = dr.FieldI<Guid>("FK_Nachricht");

            // FieldI<Guid> returns a non-nullable Guid, so .Value here cannot throw even if the
            // column is empty.
            GetDatenEventCalKZAInfo(FK_KonzertSammelauftrag.Value, keepData);
            break;
          case EventCalType.AuditplanEvent:
            FK_AuditplanEvent = dr.FieldI<System.Guid>("FK_AuditplanEvent");
            if (objAuditplan != null)
            {
              // Only loads the auditplan-side event when an Auditplan object has been attached.
              objAuditplan.GetDatenEvent(FK_AuditplanEvent.Value, fkAuditplan);
            }

            // Details laden bei Auditplan Termine im KZA withDetails Modus
                  if (loadKZAInfo)
                  {
            FK_KonzertSammelauftrag = dr.FieldI<System.Guid>("FK_KonZertSammelauftrag");
            GetDatenEventCalKZAInfo(FK_KonzertSammelauftrag.Value, keepData);
                  }
            // Hier werden immer die Details geladen für die Standort Abfrage
            GetDatenEventCalAuditplanEventInfo(FK_AuditplanEvent.Value, keepData, fkAuditplan);

            break;
        }

        // Invalid, ReadOnly und Autogeneriert Kennzeichen setzen
        Invalid = dr.Field<bool>("Invalid");
        ReadOnly = dr.Field<bool>("ReadOnly");
        Autogenerated = dr.Field<bool>("Autogenerated");
      }

      CurrentType = ct;

      return ct;
    }
    /// <summary>
    /// Liefert die Datentabelle mit den Detail des EventCalAuditplanEventInfo
    /// </summary>
    /// <param name="FK_AuditplanEvent"></param>
    /// <param name="keepData"></param>
    /// <returns></returns>
    public DataTable GetDatenEventCalAuditplanEventInfo(Guid FK_AuditplanEvent, bool keepData, Guid? FK_Auditplan = null)
    {
      // Both this method and GetDatenEventCalKZAInfo write Latitude and Longitude. Whichever runs
      // last determines the values.
      DataTable dtTable = DtEventCalAuditplanEventInfo;

      if (dtTable == null || !keepData)
      {
        //Datentabelle ist noch nicht da oder soll nicht erhalten bleiben
        dtTable = addDsTable(_EventCalAuditplanEventInfo, new string[] { FK_AuditplanEvent.ToString(), FK_Auditplan.ToString() });

      }
      else
      {
        //Datentabelle ist schon da und soll erhalten bleiben
        if (dtTable.Rows.Find(FK_AuditplanEvent) == null)
        {
          //Der aktuelle Eintrag ist nicht geladen
          dtTable = addDsTable(_EventCalAuditplanEventInfo, _EventCalAuditplanEventInfo, true, true, new string[] { FK_AuditplanEvent.ToString() });

        }
      }
      // On an empty table the filter is skipped. DefaultView.Count is 0 either way, so the
      // coordinates fall back to 0.
      if (dtTable.Rows.Count > 0)
        dtTable.DefaultView.RowFilter = string.Format("pK_AuditplanEvent = '{0}'", FK_AuditplanEvent.ToString());

      if (dtTable.DefaultView.Count > 0)
      {
        var dr = dtTable.DefaultView[0].Row;
        // A missing or null coordinate is read as 0, the same value used when no row is found.
        Latitude = dr.FieldI<decimal>("Latitude", 0);
        Longitude = dr.FieldI<decimal>("Longitude", 0);
      }
      else
      { Latitude = 0; Longitude = 0; }
      return dtTable;
    }

    /// <summary>
    /// Liefert die Datentabelle mit den Detail des KZA
    /// </summary>
    /// <param name="pk_KonZertSammelauftrag">Schlüssel vom Konzert-Sammelauftrag</param>
    /// <param name="keepData">Der aktuelle Datenbestand mit den Details soll bei neuen Datenanforderungen erhalten bleiben</param>
    /// <returns>Die gefilterte Datentabelle <see cref="DtEventCalKZAInfo" /></returns>
    public DataTable GetDatenEventCalKZAInfo(Guid pk_KonZertSammelauftrag, bool keepData = false)
    {
      DataTable dtTable = DtEventCalKZAInfo;

      if (dtTable == null || !keepData)
      {
        // Datentabelle ist noch nicht da oder soll nicht erhalten bleiben

        dtTable = addDsTable(_EventCalKZAInfo, new string[] { pk_KonZertSammelauftrag.ToString() });
      }
      else
      {
        // Datentabelle ist schon da und soll erhalten bleiben

        if (dtTable.Rows.Find(pk_KonZertSammelauftrag) == null)
        {
          // Der aktuelle Eintrag ist nicht geladen

          // Datentabelle leeren und neu laden
          dtTable = addDsTable(_EventCalKZAInfo, _EventCalKZAInfo, true, true, new string[] { pk_KonZertSammelauftrag.ToString() });
        }
      }
      // Filters the view to the requested order. GetDatenEventCalKZAInfoRow later reads the first
      // row of this view.
      dtTable.DefaultView.RowFilter = string.Format("PK_KonZertSammelauftrag = '{0}'", pk_KonZertSammelauftrag.ToString());

      if (dtTable.DefaultView.Count > 0)
      {
        var dr = dtTable.DefaultView[0].Row;
        Latitude = dr.FieldI<decimal>("Latitude", 0);
        Longitude = dr.FieldI<decimal>("Longitude", 0);
      }
      else
      { Latitude = 0; Longitude = 0; }

      return dtTable;
    }

    /// <summary>
    /// Returns the first row of the current filtered KZA view, or null if no KZA info has been
    /// loaded or no row matches.
    /// </summary>
    public DataRow GetDatenEventCalKZAInfoRow()
    {
      DataRow dr = null;
      DataTable dtTable = DtEventCalKZAInfo;

      if (dtTable != null && dtTable.DefaultView.Count > 0)
      {
        dr = dtTable.DefaultView[0].Row;
      }

      return dr;

    }
    #endregion

    #region Get, Upd
    /// <summary>
    /// Liefert die Datentabelle lt. den Werten des Filters
    /// </summary>
    /// <returns></returns>
    public DataTable GetDatenFromFilter()
    {
      DataRow filter = FilterRow;
      // Loads without the Init flag and adds the result to the data set. Empty Guids in the filter
      // are dropped by GetDatenPa, so they do not restrict the result.
      return GetDatenPa(filter.Field<Guid>("FK_Person")
                           , (EventCalType)filter.Field<int>("FK_EventCalType"), false
                           , filter.FieldNullable<DateTime>("DateFrom")
                           , filter.FieldNullable<DateTime>("DateTo")
                           , filter.FieldI<Guid>("FK_Nachricht")
                           , filter.FieldI<Guid>("FK_KonZertSammelauftrag"), true
                           , filter.FieldI<Guid>("FK_Auditplan")
                           , filter.FieldI<string>("fK_AuditbegleitungZuEinstiegsseiteMulti")
                           , filter.FieldI<Guid>("FK_PersonLocation"));
    }
    /// <summary>
    /// Liefert die Datentabelle zu der angeforderten Person
    /// </summary>
    /// <param name="pkPerson">PK vom Bearbeiter</param>
    /// <returns>Die gefilterte Datentabelle <see cref="DtEventCalPa" /></returns>
    public DataTable GetDatenPa(Guid pkPerson, EventCalType pkEventCalType, bool init, DateTime? dateFrom = null, DateTime? dateTo = null, Guid fk_Nachricht = new Guid(), Guid fk_KonZertSammelauftrag = new Guid(), bool doAddDsTable = true, Guid fk_Auditplan = new Guid(), string fK_AuditbegleitungZuEinstiegsseiteMulti = null, Guid fK_PersonLocation = new Guid())
    {
      // Parameterliste für DAO

      var pl = new List<IDataAccessLayerBase.ProzedurParameter>();
      // The person is always sent. Every other parameter is only added when it differs from its
      // default: NotSet, false, null or Guid.Empty. Those values therefore mean "no restriction".
      pl.Add(new IDataAccessLayerBase.ProzedurParameter("@FK_Person", pkPerson));
      if (pkEventCalType != EventCalType.NotSet) pl.Add(new IDataAccessLayerBase.ProzedurParameter("@FK_EventCalType", (int)pkEventCalType));
      if (init) pl.Add(new IDataAccessLayerBase.ProzedurParameter("@Init", true));
      if (dateFrom.HasValue) pl.Add(new IDataAccessLayerBase.ProzedurParameter("@DateFrom", dateFrom.Value));
      if (dateTo.HasValue) pl.Add(new IDataAccessLayerBase.ProzedurParameter("@DateTo", dateTo.Value));
      if (fk_Nachricht != Guid.Empty) pl.Add(new IDataAccessLayerBase.ProzedurParameter("@FK_Nachricht", fk_Nachricht));
      if (fk_KonZertSammelauftrag != Guid.Empty) pl.Add(new IDataAccessLayerBase.ProzedurParameter("@FK_KonZertSammelauftrag", fk_KonZertSammelauftrag));
      if (fk_Auditplan != Guid.Empty) pl.Add(new IDataAccessLayerBase.ProzedurParameter("@Fk_Auditplan", fk_Auditplan));
      if (fK_AuditbegleitungZuEinstiegsseiteMulti != null) pl.Add(new IDataAccessLayerBase.ProzedurParameter("@FK_AuditbegleitungZuEinstiegsseiteMulti", fK_AuditbegleitungZuEinstiegsseiteMulti));
      if (fK_PersonLocation != Guid.Empty) pl.Add(new IDataAccessLayerBase.ProzedurParameter("@FK_PersonLocation", fK_PersonLocation));

      // Reads through the PA data access object for the EventCalPA table. That table is also
      // listed in AutoClearDataTables.
      var dao = getDataAccessObjectPA(DataTableEventCalPa);
      var dt = dao.GetDaten(pl.ToArray());
      if (doAddDsTable)
      {
        dt = addDsTable(dt);
      }

      return dt;
    }

    /// <summary>
    /// Lädt den Archiveintrag zu einem Eintrag im Eventkalender
    /// </summary>
    /// <param name="pkEventCal">Schlüssel des Eintrages</param>
    public void GetDatenArchiv(Guid pkEventCal)
    {
      // The archive table is loaded into the data set under DataTableEventCalArchiv. The local
      // variable is not used further.
      DataTable dtTable = addDsTable(DataTableEventCalArchiv, new string[] { pkEventCal.ToString() });
    }

    /// <summary>
    /// Bearbeitete Datensätze beim DAO wegspeichern
    /// </summary>
    public void Update()
    {
      // Eine Kommunikation zum DAO bzw. zum Server muss immer über ein Datenzugriffsobjekt <see cref="DataAccessObject"/>
      // erfolgen
      var dao = getDataAccessObject(DataTableEventCal, true);

      // Bei einer Datenänderung mit Folgeaktivität, sollte diese unbedingt im Transaktionsmodus erfolgen
      try
      {
        // Transaktion beginnen
        BeginnTran();


        // Datensätze wegspeichern - es ist immer nur EINE Datentabelle zu übergeben, die DAO erkennt dabei die
        //  geänderten Datensätze und übermittelt tatsächlich nur geänderte Datensätze
        dao.Update(DtDataAccesObject);

        // EventCalEintrag auf Type AuditplanEvent?
        if (EventCalType.AuditplanEvent == CurrentType && objAuditplan != null)
        {
          // Neuer Eintrag
          var temEventRow = objAuditplan.DtAuditplanEvent.Rows.Find(FK_AuditplanEvent);
          // Follow-up only runs when the saved table contains a row that references the current
          // auditplan event.
          if (DtDataAccesObject.Select(string.Format("FK_Auditplanevent= '{0}'", FK_AuditplanEvent)).Length > 0)
          {// Zuteilung 
            // An event without a location takes the location row whose PK_FacilityZuPersonZuKza is
            // Guid.Empty, if one exists.
            if (temEventRow != null && temEventRow.FieldNullable<Guid>("FK_PersonLocation") == null && objAuditplan.DsDaten.Tables["AuditplanLocation"].Rows.Count>0)
            {
              DataRow[] drSelect = objAuditplan.DsDaten.Tables["AuditplanLocation"].Select(String.Format("PK_FacilityZuPersonZuKza = '{0}'", System.Guid.Empty));
              if (drSelect.Length > 0 )
              {
                DataRow dr = drSelect[0];
                temEventRow.SetFieldI("FK_PersonLocation", dr.FieldI<Guid>("FK_PersonFacility"));
              }          
            }
            objAuditplan.UpdateEvent();

          }
        }
        // Transaktion abschliessen
        CommitTran();
      }
      catch
      {
        // Falls im Hilfsobjekt eine Ausnahme auftritt, muss die Verarbeitung abgebrochen
        // und das Hilfsobjekt zurückgesetzt werden. Die System-Resurcen werden damit wieder frei gegeben!
        RollBackTran();
        // A bare throw rethrows the original exception with its stack trace after the rollback.
        throw;
      }
    }

    /// <summary>
    /// Bearbeitete PA Datensätze beim DAO wegspeichern
    /// </summary>
    public void UpdatePA()
    {
      // Eine Kommunikation zum DAO bzw. zum Server muss immer über ein Datenzugriffsobjekt <see cref="DataAccessObject"/>
      // erfolgen
      var dao = getDataAccessObject(DataTableEventCalPa, true);

      // Bei einer Datenänderung mit Folgeaktivität, sollte diese unbedingt im Transaktionsmodus erfolgen
      try
      {
        // Transaktion beginnen
        BeginnTran();

        // Datensätze wegspeichern - es ist immer nur EINE Datentabelle zu übergeben, die DAO erkennt dabei die
        //  geänderten Datensätze und übermittelt tatsächlich nur geänderte Datensätze
        dao.Update(DtEventCalPa);

        // Transaktion abschliessen
        CommitTran();
      }
      catch
      {
        // Falls im Hilfsobjekt eine Ausnahme auftritt, muss die Verarbeitung abgebrochen
        // und das Hilfsobjekt zurückgesetzt werden. Die System-Resurcen werden damit wieder frei gegeben!
        RollBackTran();
        // The same rollback-then-rethrow order as in Update. The transaction is closed before the
        // caller sees the error.
        throw;
      }
    }

    public void CreateNewAppointment(DateTime start, DateTime end, Guid PK_Person, EventCalType fkEventCalType = EventCalType.Unavailability, EventCalStatus fkEventCalStatus = EventCalStatus.Confirmed)
    {
      // This key has no row yet, and keepData is false. GetDaten therefore reloads the EventCal
      // table for a key that does not exist yet, and the new row is then added to that freshly
      // loaded table.
      var edited = GuidEx.NewCombGuid();
      var dtAppointmentList = GetDaten(edited);
      // Create a new Row 
      var drNewEvent = dtAppointmentList.NewRow();
      // PK_EventCal für neuen Eintrag generieren
      var pk = Guid.NewGuid();
      drNewEvent["PK_EventCal"] = pk;
      drNewEvent["FK_EventCalType"] = (int)fkEventCalType;// default = Unavailability
      drNewEvent["FK_EventCalStatus"] = (int)fkEventCalStatus; // default = Confirmed
      // The web app stores no category (DBNull); other clients store 0. CreateNewRow applies the
      // same rule.
      drNewEvent["FK_EventCalCategory"] = IDataAccessLayerBase.ApplicationSettings.IsWebApp ? (object)DBNull.Value : 0;
      drNewEvent["Title"] =  "";
      drNewEvent["Uid"] =  GenerateUid(pk, start);
      drNewEvent["DtStart"] = start;
      drNewEvent["DtEnd"] = end;
      drNewEvent["DtStartTime"] = start;
      drNewEvent["DtEndTime"] = end;
      drNewEvent["FK_Person"] = PK_Person;
      drNewEvent["Autogenerated"] = false;

      // Den neuen Eintrag zur Tabelle hinzufügen
      dtAppointmentList.Rows.Add(drNewEvent);
      // Narrows the default view to the new row, so callers that read DefaultView[0] get this
      // entry.
      dtAppointmentList.DefaultView.RowFilter = string.Format(" PK_EventCal = '{0}'", pk);
    }

    #region  CreateNewRow

    public Guid CreateNewRow(Guid pkEventCal, Guid? fkPerson, Guid? fkNachricht, Guid? fkKonZertSammelauftrag, EventCalType fkEventCalType, EventCalStatus fkEventCalStatus, DateTime? newDateStart, DateTime? newDateEnd, bool allDay, string title, Guid? fkAuditplanEvent, KontrollWorkFlow.Auditplan.AuditplanEventData auditplanEventData = null)
    {
      // An empty key means "create one". A sequential comb Guid is used, and the caller gets it
      // back as the return value.
      if (pkEventCal == Guid.Empty)
        pkEventCal = GuidEx.NewCombGuid();
      var dt = GetDaten(pkEventCal);
      // Create a new Row 
      var dr = newRow(dt);
      dr.SetFieldI("PK_EventCal", pkEventCal);
      dr.SetFieldI("FK_Person", (object)fkPerson ?? DBNull.Value);
      dr.SetFieldI("FK_Nachricht", (object)fkNachricht ?? DBNull.Value);
      dr.SetFieldI("FK_KonZertSammelauftrag", (object)fkKonZertSammelauftrag ?? DBNull.Value);
      dr.SetFieldI("FK_AuditplanEvent", (object)fkAuditplanEvent ?? DBNull.Value);
      dr.SetFieldI("FK_EventCalType", (int)fkEventCalType);
      dr.SetFieldI("FK_EventCalCategory", IDataAccessLayerBase.ApplicationSettings.IsWebApp ? (object)DBNull.Value : 0);
      dr.SetFieldI("FK_EventCalStatus", (int)fkEventCalStatus);
      dr.SetFieldI("AllDay", allDay);
      dr.SetFieldI("Autogenerated", false);
      dr.SetFieldI("Title", title??"");
      // Without a start, none of the four date columns are written and the given end is ignored.
      if (newDateStart.HasValue)
      {
        dr.SetFieldI("DtStart", (DateTime)newDateStart);
        dr.SetFieldI("DtStartTime", (DateTime)newDateStart);
        // A timed entry without an end lasts one hour from the start. All-day entries keep the
        // given end, which may be null.
        if (!allDay && !newDateEnd.HasValue)
          newDateEnd = newDateStart.Value.AddHours(1);
        dr.SetFieldI("DtEnd", newDateEnd);
        dr.SetFieldI("DtEndTime", newDateEnd);
      }

      // CheckDetails runs before FK_Auditplan is set on the row. The auditplan key is passed in
      // separately so that the auditplan event info can still be filtered by it.
      CheckDetails(dr, false, auditplanEventData?.FK_Auditplan);
      // For AuditplanEvent, objAuditplan must be set, because it is dereferenced below without a
      // null check.
      if (fkEventCalType== EventCalType.AuditplanEvent)
      {
        // Details zum Eintrag vom Auditplan holen
        dr.SetFieldI("FK_Auditplan", (object)auditplanEventData?.FK_Auditplan ?? DBNull.Value);
        objAuditplan.CreateNewEventRow(auditplanEventData);
      }
      return pkEventCal;
    }
    #endregion

    #region  GenerateUid
    /// <summary>
    /// Eindeutige Kennung generieren für die iCal-Datei
    /// </summary>
    /// <param name="pkEventCal"></param>
    /// <param name="dtStart"></param>
    /// <returns></returns>
    public string GenerateUid(Guid pkEventCal, DateTime dtStart)
    {
      // The setting EventCal.UidDomain is read on every call. If it is not configured, the
      // fallback domain is used.
      string domain = LoadEinstellung("EventCal.UidDomain", "cal.example");

      // Builds the iCal UID from the start time as yyyyMMddTHHmmss (15 characters), a hyphen, the
      // first 8 hex characters of the key, then "@" and the domain. So the UID is 15 + 1 + 8 + 1 +
      // the domain length. Two entries can only clash if they share both the start second and the
      // first 8 key characters.
      return string.Format("{0:yyyyMMddTHHmmss}-{1}@{2}", dtStart, pkEventCal.ToString().Substring(0, 8), domain);
    }
    #endregion
    #region DeleteRow
    /// <summary>
    /// Eintrag im Eventkalender löschen
    /// </summary>
    /// <param name="pkEventCal"></param>
    public void DeleteRow(Guid pkEventCal)
    {
      // An empty key, or a key that is not loaded, is ignored without an error.
      if (pkEventCal != Guid.Empty)
      {
        System.Data.DataRow drEinAenderung;
        drEinAenderung = DtEventCal.Rows.Find(pkEventCal);
        if (drEinAenderung != null)
        {
          // Delete only marks the row as deleted (or removes it if it was newly added). The
          // database row is removed on the next Update.
          drEinAenderung.Delete();
        }
      }
    }
    #endregion
    #endregion
  }
}
