/*
 * Loads, edits and saves one certificate print record together with the tables around it: its KDL
 * selection, its numbers, its template and language lists, the filter lists and the manual upload
 * documents. The GetDaten overloads fill the print row and KDLZuKundeFilter in DsDaten. SetKdls,
 * GetDatenVorlagen, setKZAFilter and GetZertifizierungDruckItem then read that selection to build
 * further tables. Lookup lists go into DsMetaDaten, whose backing DataSet is static and so shared
 * by every instance; writes to it are made under a lock. Update writes every loaded table in one
 * transaction, and GetDatenFilter feeds brand, result, KDL and category filter tables from one
 * filter query.
 */
using ValnoVio.eCInterfaces.Checkliste;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Midetec.eCLib
{
  using ValnoVio.eCInterfaces;
  using IDataAccessLayerBase;
  using Midetec.Core;
  using Midetec.Core.Data;

  public class ZertifikatDruck : eCDataLib, IDataLib
  {
    #region Const

    /// <summary>
    /// Table names used as keys in DsDaten; the same names are passed to the data access layer.
    /// </summary>
    public const string _ZertifizierungDruck = "ZertifizierungDruck";
    public const string _ZertifizierungDruckFilter = "ZertifizierungDruckFilter";
    public const string DataTableNameZertifizierungDruckItem = "ZertifizierungDruckItem";

    #endregion Const

    #region public Enums
    /// <summary>
    /// Stored as zertdruckart; SprachAbhaengig makes VorlageSprachabhaengig true and is sent as the
    /// language-dependent flag when templates are loaded.
    /// </summary>
    public enum ZertDruckArt
    {
      Normal = 0,
      SprachAbhaengig = 1
    }

    /// <summary>
    /// Filled from the setting "ZertifikatGueltigkeitDatum" by member name, so the stored text must
    /// match one of these names exactly.
    /// </summary>
    public enum ZertGueltigkeitDatum
    {
      Service = 0,
      CertificationValidUntil = 1,
      CertificationObjects = 2,
      CertificationObjectsOnlyDetails = 3,
    }
    #endregion enums

    #region static


    /// <summary>
    /// The backing field is static, so every ZertifikatDruck instance reads and replaces the same
    /// metadata DataSet.
    /// </summary>
    protected override DataSet _DsMeta
    {
      get { return _dsMeta; }
      set { _dsMeta = value; }
    }

    static DataSet _dsMeta;

    #endregion static
    public ZertifikatDruck()
    {
      // Enum.Parse is case-sensitive and throws when the stored setting is not a member name; the
      // default "Service" maps to ZertGueltigkeitDatum.Service.
      ZertifikatGueltigkeitDatum = (ZertGueltigkeitDatum)Enum.Parse(typeof (ZertGueltigkeitDatum), LoadEinstellung<string>("ZertifikatGueltigkeitDatum", "Service"));
      Modus = KontrollModusEnum.Zerfifikatsdruck;
      // When this is false, GetZertifizierungDruckItem returns at once and no product items are
      // loaded.
      ZertifizierungDruckItemProductsActive = LoadEinstellung<bool>("Certificate.Manual.ShowProducts", false);
    }

    #region public.DataTables

    public DataTable DtZertifizierungDruck => GetDataTable(_ZertifizierungDruck);
    public DataRow DrZertifizierungDruck => GetDataRow(_ZertifizierungDruck);

    public DataTable DtZertifizierungDruckFilter => GetDataTable(_ZertifizierungDruckFilter);

    public DataTable DtZertifizierungDruckItem => GetDataTable(DataTableNameZertifizierungDruckItem);

    public DataTable DtVorlagen
    {
      get
      {
        // Replaced as a whole by GetDatenVorlagen, which merges the filtered template list under a
        // lock on DsMetaDaten.
        return DsMetaDaten.Tables["ZertifizierungVorlagen"];
      }
    }

    /// <summary>
    /// Unfiltered template result of the last GetDatenVorlagen call, kept before the
    /// nothing-selected row and the row filter are applied to a copy.
    /// </summary>
    public DataTable DtVorlagenKdl { get; private set; }

    public DataTable DthilZertErg
    {
      get
      {
        return DsDaten.Tables["hilZertErg"];
      }
    }

    public DataTable DthilKDLFilter
    {
      get
      {
        return DsDaten.Tables["hilKDLFilter"];
      }
    }

    public DataTable DthilKatFilter
    {
      get
      {
        return DsDaten.Tables["hilKatFilter"];
      }
    }

    #region ZertAuftragZuKunde

    //Gibt die DataTable wieder zurück
    public DataTable HilZertAuftragZuKunde
    {
      get
      {
        return DsDaten.Tables["hilZertAuftragZuKunde"];
      }
    }


    //Gibt die gefilterte Liste von Zertifizierungsaufträgen je Kunde wieder
    public DataTable DtKdlZuKundeFilter => GetDataTable("KDLZuKundeFilter");

    #endregion

    #endregion platz for properties

    #region public Properties
    public Guid PK_ZertifikatDruck { get; set; }
    public Guid FK_Person { get; set; }
    public Guid FK_Kunde { get; set; }
    public Guid FK_KonZertSaison { get; set; }
    public Guid FK_ZertifizierungDruckVersionRef { get; set; }
    public Guid fk_ZertAuftrag { get; set; }
    public Guid fk_ZertAntrag { get; set; }
    
    /// <summary>
    ///   Rule a) The product item selection is only shown, if the ZertifizierungDruckItem Table contains data
    ///   Rule b) The product items are always considered in the automatic & manual zertifikate printing. - Just for information
    /// </summary>
    public bool ZertifizierungDruckItemProductsActive { get; private set; }

    public bool CreateVersion { get; set; }
    public string FK_kontrollstelle { get; set; }
    public ZertDruckArt zertdruckart { get; set; }
    public bool isBestaetigt
    {
      get
      {
        // Reads the first row only; it returns false while the print table is missing or empty,
        // for example before GetZertifizierungDruck has run.
        if (DtZertifizierungDruck != null && DtZertifizierungDruck.Rows.Count > 0)
          return bool.Parse(DtZertifizierungDruck.Rows[0]["Bestaetigt"].ToString());
        else
          return false;
      }
    }

    public bool isHistory
    {
      get
      {
        // Null-safe: with no current row, or a null field value, the record counts as not history.
        return DrZertifizierungDruck?.FieldI<bool>("IsHistory") ?? false;
      }
    }

    public Guid[] FK_KDLsAll
    {
      get
      {
        // Takes every row of KDLZuKundeFilter and ignores its DefaultView filter, unlike
        // FK_KDLsAvailable.
        return
          DsDaten.Tables["KDLZuKundeFilter"].Rows.Cast<DataRow>().Select(r => (Guid)r["PK_Konzertdienstleistung"]).ToArray();
      }
    }

    public Guid[] FK_KDLsAvailable
    {
      get
      {
        // Goes through DefaultView.ToTable, so only rows passing the current RowFilter are
        // returned, in view sort order.
        return
          DsDaten.Tables["KDLZuKundeFilter"].DefaultView.ToTable().Rows.Cast<DataRow>().Select(r => (Guid) r["PK_Konzertdienstleistung"]).ToArray();
      }
    }

    //Gibt wieder ob die Nummer vergeben ist
    public bool NummerVergeben
    {
      get
      {
        // Expects a loaded print row; with an empty table Rows[0] throws.
        return Convert.ToBoolean(DtZertifizierungDruck.Rows[0]["NummerVergeben"]);
      }
    }

    public Guid[] FK_KDLsSelected
    {
      get
      {
        DataTable dt = DsDaten.Tables["KDLZuKundeFilter"];
        if (dt != null)
        {
          // Commits pending edits, including checkbox changes in JaNein, before reading. As a side
          // effect the whole table becomes Unchanged, which is why Update has to mark the selected
          // rows as modified again.
          dt.AcceptChanges();
          // Filters the view for JaNein = true, so a KDL that is checked but hidden by the view's
          // RowFilter is not returned.
          return
          DsDaten.Tables["KDLZuKundeFilter"].DefaultView.ToTable().Select("JaNein = true", "", DataViewRowState.CurrentRows).Cast<DataRow>().Select(r => (Guid) r["PK_Konzertdienstleistung"]).ToArray();
        }
        else
          return new Guid[0];
      }
    }

    public Guid[] FK_KDLs { get; set; }
    public Guid FK_KonZertSammelAuftrag { get; set; }
    public KontrollModusEnum Modus { get; set; }
    public bool ManuellesZertifikat { get; set; }
    public bool VorlageSprachabhaengig => zertdruckart == ZertDruckArt.SprachAbhaengig;
    public Guid fk_DokumentVorlage { get; set; }

    public ZertGueltigkeitDatum ZertifikatGueltigkeitDatum { get; private set; }

    public bool DocumentLeereintrag;
    public bool isNew;
    /// <summary>
    /// Differs from Guid.Empty in its last digit, so the "[     ]" brand row can be told apart from
    /// the "---" row that carries Guid.Empty.
    /// </summary>
    public static readonly Guid EmptyGuid = new Guid("00000000-0000-0000-0000-000000000001");

    #endregion

    #region public Methods

    public override void GetMetaDaten()
    {
      // Builds a fresh DataSet each time, so the languages, seasons and the two status lists are
      // reloaded rather than merged.
      DsMeta = new DataSet();
      DsMeta.Tables.Add(GetSprache("Sprache"));
      DsMeta.Tables.Add(GetAlleKonZertSaisonen("Saison", false));
      DsMeta.Tables.Add(GetHilfsDaten("SupplierManagementStatus", StDeletedRow.Show));
      DsMeta.Tables.Add(GetHilfsDaten("StatusZertifikat", StDeletedRow.Show));
    }

    void IDataLib.GetDaten(string[] param)
    {
    }

    /// <summary>
    /// GetKontrollstellen
    /// </summary>
    public void GetKontrollstellen()
    {
      // Clears the old rows and resets the view filter first, so the merge below does not add to
      // the rows of an earlier call.
      if (DsMetaDaten.Tables.Contains("hilKontrollStelleZuPersonZertifikatdruck"))
      {
        DsMetaDaten.Tables["hilKontrollStelleZuPersonZertifikatdruck"].Clear();
        DsMetaDaten.Tables["hilKontrollStelleZuPersonZertifikatdruck"].DefaultView.RowFilter = "";
      }

      IDataAccessObject daTable = getDataAccessObject("KontrollStelleZuPersonZertifikatdruck");
      // Queried by customer, season and print key, so FK_Kunde, FK_KonZertSaison and
      // PK_ZertifikatDruck must be set before the call.
      DataTable tableFill = daTable.GetDaten(new[] { FK_Kunde.ToString(), FK_KonZertSaison.ToString(), PK_ZertifikatDruck.ToString() });
      tableFill.TableName = "hilKontrollStelleZuPersonZertifikatdruck";

      InsertRowForNothingSelected(tableFill);

      DsMetaDaten.Merge(tableFill);
    }


    /// <summary>
    /// Laden der Detaildaten (Name, Vorname, Register, Zertifizierungsergebnis)
    /// </summary>
    /// <param name="PK_ZertifikateDruck">Liste von PKs aus ZertifizierungDruck</param>
    public void GetDetailDaten(List<Guid> PK_ZertifikateDruck)
    {
      // All keys go in one parameter, joined with '|'; for example two keys become "g1|g2".
      addDsTable("ZertifikatDetails", new[] { string.Join("|", PK_ZertifikateDruck) });
    }

    public void GetZertifizierungDruckDokumenteManuellesZertifikat(Guid PK_ZertifizierungDruck)
    {
      addDsTable("ZertifizierungDruckDokumenteManuellesZertifikat", new[] { PK_ZertifizierungDruck.ToString() });
    }

    public void UpdateZertifizierungDruckDokumenteManuellesZertifikat()
    {
      try
      {
        // The second argument is passed as true here, as for all the data access objects that
        // Update uses to write.
        IDataAccessObject daTable = getDataAccessObject("ZertifizierungDruckDokumenteManuellesZertifikat", true);

        // The update runs inside its own transaction; any exception rolls it back and is rethrown
        // unchanged.
        BeginnTran();
        daTable.Update(DsDaten.Tables["ZertifizierungDruckDokumenteManuellesZertifikat"]);
        CommitTran();
      }
      catch
      {
        RollBackTran();
        throw;
      }
    }

    /// <summary>
    /// Liest die notwendigen Daten für die Erstellung bzw. Pflege eines Zertifizierungsdruckes ein.
    /// </summary>
    /// <param name="pk_ZertifizierungDruck">ID des Zertifizierungsdruckes</param>
    public void GetDaten(Guid pk_ZertifizierungDruck, Guid FK_Kunde, Guid fk_ZertAuftrag, Guid? fk_ZertAntrag, Guid fk_KonzertSaison)
    {
      // Same as the full overload with no audit project, which is sent as Guid.Empty.
      GetDaten(pk_ZertifizierungDruck, FK_Kunde, fk_ZertAuftrag, fk_ZertAntrag, fk_KonzertSaison, Guid.Empty);
    }

    /// <summary>
    /// Liest die notwendigen Daten für die Erstellung bzw. Pflege eines Zertifizierungsdruckes ein.
    /// </summary>
    /// <param name="pk_ZertifizierungDruck">ID des Zertifizierungsdruckes</param>
    public void GetDaten(Guid pk_ZertifizierungDruck, Guid FK_Kunde, Guid fk_ZertAuftrag, Guid? fk_ZertAntrag, Guid fk_KonzertSaison, Guid FK_AuditProjekt)
    {
      // Both a null application and Guid.Empty are sent as null, so the query does not filter by
      // application.
      string fk_ZertAntrag2 = null;
      if (fk_ZertAntrag.HasValue && fk_ZertAntrag.Value != Guid.Empty)
        fk_ZertAntrag2 = fk_ZertAntrag.Value.ToString();

      //ZertifizierungDruck holen

      GetZertifizierungDruck(pk_ZertifizierungDruck);

      // Reuses the cached order list if it exists, and reloads it with two extra true flags only
      // when the requested order is not found in it.
      DataTable dattZertAuftragZuKunde = HilZertAuftragZuKunde;
      if (dattZertAuftragZuKunde == null)
        dattZertAuftragZuKunde = GetZertAuftragZuKunde(FK_Kunde, false);

      DataRow newRow = dattZertAuftragZuKunde.Rows.Find(fk_ZertAuftrag);
      if (newRow == null)
        dattZertAuftragZuKunde = GetZertAuftragZuKunde(FK_Kunde, false, true, true);

      newRow = dattZertAuftragZuKunde.Rows.Find(fk_ZertAuftrag);

      bool isSaisonbezogen = false;

      // A missing order row counts as not season-related.
      if (newRow != null)
        isSaisonbezogen = (bool)newRow["SaisonBezug"];

      DataTable tbl;
      // An order without season link that is actually given loads its KDLs by order and
      // application into KDLZuKundeFilter; otherwise they are loaded by print, customer, season,
      // manual flag and audit project.
      if (!isSaisonbezogen && fk_ZertAuftrag != Guid.Empty)
        tbl = addDsTable("ZertAuftragZuKDLFilter", "KDLZuKundeFilter", true, false, new string[] { fk_ZertAuftrag.ToString(), fk_ZertAntrag2 });
      else
        tbl = addDsTable("KDLZuKundeFilter", new[] { pk_ZertifizierungDruck.ToString(), FK_Kunde.ToString(), fk_KonzertSaison.ToString(), ManuellesZertifikat.ToString(), FK_AuditProjekt.ToString() });

      // Makes the checkbox column writable so SetKdls and the UI can set the selection.
      tbl.Columns["JaNein"].ReadOnly = false;

      RegisterAutoSetPK(addDsTable("ZertifizierungDruckZuNummern", new[] { pk_ZertifizierungDruck.ToString() }));
      // New number rows default to this print's key, so rows added later are linked to it without
      // setting the key by hand.
      DsDaten.Tables["ZertifizierungDruckZuNummern"].Columns["FK_ZertifizierungDruck"].DefaultValue = pk_ZertifizierungDruck;
      // Dieses Feld ist nie NULL (wird immer mit eCert 2.0 angelegt)
      DsDaten.Tables["ZertifizierungDruckZuNummern"].Columns["FK_Nummer"].AllowDBNull = false;
      // Length limits are enforced by the DataTable when values are set, before anything reaches
      // the database.
      DsDaten.Tables["ZertifizierungDruckZuNummern"].Columns["Text"].MaxLength = 100;
      DsDaten.Tables["ZertifizierungDruckZuNummern"].Columns["Comment"].MaxLength = 1000;

      addDsTable("ZertifikatsdruckZuNummerCmb", new[] { pk_ZertifizierungDruck.ToString(), FK_Person.ToString() });



    }

    public DataTable GetZertifizierungDruck(Guid pk_ZertifizierungDruck)
    {
      DataTable tblZertifizierungDruck = addDsTable(_ZertifizierungDruck, new[] { pk_ZertifizierungDruck.ToString() });
      // Allows an empty template reference on the print row, for example on a new row that has no
      // template chosen yet.
      tblZertifizierungDruck.Columns["FK_DokumentVorlage"].AllowDBNull = true;
      return tblZertifizierungDruck;
    }

    /// <summary>
    /// Liest die Daten für den Zertifkatsdruck-Filter.
    /// </summary>
    public void GetDatenFilter(Guid fk_Kunde, Guid fk_Saison, Guid fk_ZertAuftrag, Guid fk_ZertDruck, Guid[] fk_KDLs
      , Guid fk_DokVorl, int modus, bool selectChangeModus, Guid FK_Produkt)
    {
      //Haupt-Objekt (Filter-Daten)
      DataTable dt = addDsTable(_ZertifizierungDruckFilter, new[] { fk_Kunde.ToString(), fk_Saison.ToString(), fk_ZertAuftrag.ToString(), fk_ZertDruck.ToString()
        , string.Join("|", FK_KDLsSelected), fk_DokVorl == Guid.Empty ? null : fk_DokVorl.ToString(), modus.ToString(), selectChangeModus ? "1" : "0", bool.FalseString, null
        , FK_Produkt.ToString()});

      // Gleiche Sortierung wie im Web
      if( !dt.Columns.Contains("Sort"))
      {
        DataColumn colSort = new DataColumn("Sort", typeof (int));
        dt.Columns.Add( colSort);
      }

      // Stores the row order as it came from the query in Sort, so the default view keeps that
      // order; for example the third row gets Sort = 2.
      for( int i = 0; i < dt.Rows.Count; ++i)
      {
        dt.Rows[i]["Sort"] = i;
      }

      dt.DefaultView.Sort = "Sort";
      // Accepts the Sort values so they are not saved as changes when Update writes this filter
      // table.
      dt.AcceptChanges();

      buildFilterTables(dt);
    }

    public void GetDatenFilterSammelListe(Guid fk_Kunde, Guid fk_Saison, Guid fk_ZertAuftrag, Guid fk_ZertDruck, Guid[] fk_KDLs
      , Guid fk_DokVorl, int modus)
    {
      string kdlString = string.Join("|", fk_KDLs);

      // Empties the filter table before loading, so the list-based query replaces earlier filter
      // rows instead of being merged with them.
      if (DsDaten.Tables.Contains(_ZertifizierungDruckFilter))
        DsDaten.Tables[_ZertifizierungDruckFilter].Clear();

      //Haupt-Objekt (Filter-Daten)
      DataTable dt = addDsTable("ZertifizierungDruckFilterSammelListe", _ZertifizierungDruckFilter, true, false, new[] { fk_Kunde.ToString(), fk_Saison.ToString(), fk_ZertAuftrag.ToString(), fk_ZertDruck.ToString()
        , kdlString, fk_DokVorl == Guid.Empty ? null : fk_DokVorl.ToString(), modus.ToString()});

      // Gleiche Sortierung wie im Web
      if (!dt.Columns.Contains("Sort"))
      {
        DataColumn colSort = new DataColumn("Sort", typeof(int));
        dt.Columns.Add(colSort);
      }

      for (int i = 0; i < dt.Rows.Count; ++i)
      {
        dt.Rows[i]["Sort"] = i;
      }

      dt.DefaultView.Sort = "Sort";
      dt.AcceptChanges();

      buildFilterTables(dt);
    }

    /// <summary>
    /// Each derived table is built from the same filter rows and added to DsDaten; the
    /// Zertifizierung instance builds the result, KDL and category filters.
    /// </summary>
    private void buildFilterTables(DataTable dt)
    {
      //Unter-Objekte (Filter-Daten)
      addDsTable(getDtBrandFilter(dt));

      Zertifizierung d = new Zertifizierung();
      addDsTable(d.getDtErgZertFilter(dt));
      addDsTable(d.getDtKDLFilter(dt));
      addDsTable(d.getDtKatFilter(dt));
    }

    private static DataTable getDtBrandFilter(DataTable dt)
    {
      DataTable dtBr = new DataTable("BrandFilter");

      dtBr.Columns.Add("ID_Brand", typeof (Guid));
      dtBr.Columns.Add("Selected", typeof (bool));
      dtBr.Columns.Add("Brand", typeof (string));

      if (dt.Columns.Contains("ID_Brand"))
      {
        // Rows without a brand key are skipped. Distinct compares the anonymous objects by all
        // three values, so each brand and name pair appears once, sorted by name.
        var query = from Zert in dt.Rows.Cast<DataRow>()
                    where Zert.Field<Guid?>("ID_Brand").HasValue
                    orderby Zert.Field<string>("Bezeichnung")
                    select new { ID_Brand = Zert["ID_Brand"], Selected = false, Brand = Zert.Field<string>("Bezeichnung") };
        //Anzeige der aktiven Brand
        var distinctQuery = query.Distinct();

        distinctQuery.CopyToDataTable(dtBr);
      }

      // Inserts two fixed rows at the top: "---" with Guid.Empty, preselected, and "[     ]" with
      // EmptyGuid. For brands A, B, A the result is "---", "[     ]", A, B.
      DataRow newRow = dtBr.NewRow();
      newRow["ID_Brand"] = Guid.Empty;
      newRow["Selected"] = true;
      newRow["Brand"] = "---";
      dtBr.Rows.InsertAt(newRow, 0);

      newRow = dtBr.NewRow();
      newRow["ID_Brand"] = EmptyGuid;
      newRow["Selected"] = false;
      newRow["Brand"] = "[     ]";
      dtBr.Rows.InsertAt(newRow, 1);
      return dtBr;
    }

    /// <summary>
    /// Liest die Daten für die Vorlagen-Liste.
    /// </summary>
    /// <param name="FK_KonZertDienstleistung">Konzertierte Dienstleistungen</param>
    /// <param name="FK_KonZertSaison">Konzertierte Saison</param>
    public void GetDatenVorlagen(Guid[] FK_KonZertDienstleistung, Guid FK_KonZertSaison, Guid FK_Kunde, bool isProduktZert, Guid FK_kontrollstelle, Guid FK_AuditProject)
    {
      // A Guid.Empty inspection body is sent as null and no inspection date is given.
      GetDatenVorlagen(FK_KonZertDienstleistung, FK_KonZertSaison, FK_Kunde, null, isProduktZert, FK_kontrollstelle != Guid.Empty ? FK_kontrollstelle.ToString() : null, FK_AuditProject);
    }


    /// <summary>
    /// Liest die Daten für die Vorlagen-Liste.
    /// </summary>
    /// <param name="FK_KonZertDienstleistung">Konzertierte Dienstleistungen</param>
    /// <param name="FK_KonZertSaison">Konzertierte Saison</param>
    /// <param name="datumKo">Der Kontrolldatum oder NULL.</param>
    public void GetDatenVorlagen(Guid[] FK_KonZertDienstleistung, Guid FK_KonZertSaison, Guid FK_Kunde, string datumKo, bool isProduktZert, string FK_kontrollstelle, Guid FK_AuditProject)
    {
      string pks = null;

      // With a null KDL array pks stays null; an empty array gives an empty string instead.
      if (FK_KonZertDienstleistung != null)
      {
        pks = string.Join("|", FK_KonZertDienstleistung);
      }

      var sprachAbh = zertdruckart == ZertDruckArt.SprachAbhaengig;

      string sprache = null;
      bool isZertDruckBestaetigt = false;
      Guid pk = Guid.Empty;

      // New prints have no row to read yet, so the key stays Guid.Empty and the print counts as
      // not confirmed.
      if (!isNew)
      {
        pk = TB.toGuid(DsDaten.Tables[_ZertifizierungDruck].Rows[0]["PK_ZertifizierungDruck"]);
        sprache = Convert.ToString(DsDaten.Tables[_ZertifizierungDruck].Rows[0]["SpracheKunde"]);
        isZertDruckBestaetigt = (bool)DsDaten.Tables[_ZertifizierungDruck].Rows[0]["bestaetigt"];
      }

      var dt =
        addDsTable("ZertifizierungVorlagen", new[] { pks, FK_KonZertSaison.ToString(), FK_Kunde.ToString(), datumKo, sprachAbh.ToString()
          , ManuellesZertifikat.ToString(), FK_kontrollstelle, isProduktZert.ToBitStr(), pk.ToString(), FK_AuditProject.ToString()});


      DtVorlagenKdl = dt;

      // Works on a copy so that DtVorlagenKdl keeps the raw result without the nothing-selected
      // row and the filter.
      dt = dt.Copy();

      // Leereintrag einfügen
      InsertRowForNothingSelected(dt);

      dt.DefaultView.RowFilter = VorlagenRowFilter;

      // ToTable applies VorlagenRowFilter for good; FK_Document then becomes the primary key of
      // the merged table.
      dt = dt.DefaultView.ToTable();
      dt.PrimaryKey = new DataColumn[] { dt.Columns["FK_Document"] };

      // "1=2" matches no language, so an empty template list leaves the language list empty as
      // well.
      string sprachFilter = "1=2";

      if (dt.Rows.Count > 0)
      {
        sprachFilter = "";

        foreach (DataRow dr in dt.Rows)
        {
          // For a confirmed print every template counts as not deleted, and the change is
          // accepted, so all of their languages stay selectable.
          if (isZertDruckBestaetigt)
          {
            dr["Del"] = false;
            dr.AcceptChanges();
          }

          if ((bool)dr["Del"] == false)
            sprachFilter += String.Format("Sprache = '{0}' OR ", dr["Sprache"]);
        }

        // Cuts the trailing " OR ": "Sprache = 'de' OR Sprache = 'en' OR " becomes "Sprache = 'de'
        // OR Sprache = 'en'". When every row has Del set, the filter stays empty and every
        // language row passes.
        if (sprachFilter.EndsWith("OR "))
        {
          sprachFilter = sprachFilter.Substring(0, sprachFilter.Length - 4);
        }
      }

      DsMetaDaten.Tables["hilSprache"].DefaultView.RowFilter = sprachFilter;

      // Locked because the metadata DataSet is static and shared by all instances; the old rows
      // are cleared so Merge replaces the list.
      lock (DsMetaDaten)
      {
        if (DsMetaDaten.Tables.Contains("ZertifizierungVorlagen"))
          DsMetaDaten.Tables["ZertifizierungVorlagen"].Clear();
        DsMetaDaten.Merge(dt);
      }
    }

    public string VorlagenRowFilter
    {
      get
      {
        // A confirmed print shows every template, with no filter.
        if (isBestaetigt) return "";

        // For a new print the result is "(rang = 1 AND Del = 0 ) or (DocumentName = '---')";
        // existing prints leave out the Del condition.
        string filter = "(" + "rang = 1";

        if (isNew) filter += " AND Del = 0 ";

        filter += ")" + " or (" + "DocumentName = '---'" + ")";
        return filter;
      }
    }

    public void setKZAFilter(Guid fk_Kunde, Guid fk_ZertAuftrag, Guid? fk_ZertAntrag, bool insertNullRow, bool restrictSelKDL = false)
    {
      // Reads the order list loaded into DsDaten by Get_KZAzuKunde; it is copied into DsMetaDaten
      // at the end.
      DataTable hilKDZ = DsDaten.Tables["hilKZA"];
      DataTable dattZertAuftragZuKunde = HilZertAuftragZuKunde;

      if (dattZertAuftragZuKunde == null)
        dattZertAuftragZuKunde = GetZertAuftragZuKunde(fk_Kunde, insertNullRow);

      DataRow newRow = dattZertAuftragZuKunde.Rows.Find(fk_ZertAuftrag);
      if (newRow == null)
        dattZertAuftragZuKunde = GetZertAuftragZuKunde(fk_Kunde, insertNullRow, true, true);

      newRow = dattZertAuftragZuKunde.Rows.Find(fk_ZertAuftrag);

      bool isSaisonbezogen = false;

      if (newRow != null)
        isSaisonbezogen = (bool)newRow["SaisonBezug"];

      string filterZert = string.Empty;

      // The order and application filter applies only to orders without season link;
      // season-related orders or Guid.Empty leave it empty, so everything passes.
      if (!isSaisonbezogen && fk_ZertAuftrag != Guid.Empty)
      {
        filterZert = string.Format("FK_ZertAuftrag = '{0}'", fk_ZertAuftrag);
        if (fk_ZertAntrag.HasValue && fk_ZertAntrag.Value != Guid.Empty)
        {
          filterZert += string.Format(" and FK_ZertAntrag = '{0}'", fk_ZertAntrag.Value.ToString());
        }

        if (insertNullRow)
        {
          // Keeps the Guid.Empty row in view next to the matching orders, for example
          // "PK_KonZertSammelAuftrag = '0000…' or ( FK_ZertAuftrag = 'x' )".
          filterZert = string.Format("PK_KonZertSammelAuftrag = '{0}' or ( {1} )", Guid.Empty, filterZert);
        }
      }
      if (restrictSelKDL)
      {
        if (FK_KDLsSelected.Length == 0)
        {
          // With no selected KDL, only the Guid.Empty row remains visible, or nothing at all
          // ("1=2") when there is no such row.
          if (insertNullRow) filterZert = string.Format("PK_KonZertSammelAuftrag = '{0}'", Guid.Empty);
          else filterZert = "1=2";
        }
        else
        {
          if (filterZert.Length == 0) filterZert += "(";
          else filterZert += " and (";
          // Adds one like-clause per selected KDL, then cuts the trailing "OR": two KDLs give "(
          // FK_AllKdls like '%a%' OR FK_AllKdls like '%b%' )".
          foreach (Guid pk in FK_KDLsSelected)
            filterZert += " FK_AllKdls like '%" + pk + "%' OR";

          filterZert = filterZert.Substring(0, filterZert.Length - 2);
          filterZert += ")";


          // Wraps the KDL clause a second time so the Guid.Empty row stays visible.
          if (insertNullRow)
          {
            filterZert = string.Format("PK_KonZertSammelAuftrag = '{0}' or ( {1} )", Guid.Empty, filterZert);
          }
        }
      }


      lock (DsMetaDaten)
      {
        // Clears before Merge so the new order list does not mix with the previous one in the
        // shared metadata.
        if (DsMetaDaten.Tables.Contains("hilKZA"))
          DsMetaDaten.Tables["hilKZA"].Clear();

        DsMetaDaten.Merge(hilKDZ);
        DsMetaDaten.Tables["hilKZA"].DefaultView.RowFilter = filterZert;
      }
    }

    public DataTable Get_KZAzuKunde(Guid FK_Kunde, Guid fk_ZertAuftrag, Guid? fk_ZertAntrag, bool insertNullRow)
    {
      return Get_KZAzuKunde(FK_Kunde, fk_ZertAuftrag, fk_ZertAntrag, insertNullRow, Guid.Empty);
    }

    public DataTable Get_KZAzuKunde(Guid FK_Kunde, Guid fk_ZertAuftrag, Guid? fk_ZertAntrag, bool insertNullRow, Guid fk_AuditProjekt)
    {
      // Loads the orders for the customer and audit project into hilKZA in DsDaten; setKZAFilter
      // then copies them into the metadata and sets the view filter.
      DataTable hilKDZ = addDsTable("KonzertSammelAuftrag", "hilKZA", true, false, new[] { FK_Kunde.ToString(), true.ToString(), fk_AuditProjekt.ToString() });

      if (insertNullRow)
      {
        InsertRowForNothingSelected(hilKDZ);
      }

      setKZAFilter(FK_Kunde, fk_ZertAuftrag, fk_ZertAntrag, insertNullRow);
      return hilKDZ;
    }

    /// <summary>
    /// Speichert den Zertifikatdruck.
    /// </summary>
    public void Update()
    {
      try
      {
        // Skipped for a deleted row, whose fields cannot be written.
        if( !(DtZertifizierungDruck.Rows[0].RowState == DataRowState.Deleted) )
          DtZertifizierungDruck.Rows[0]["FK_KonZertDienstleistungen"] = string.Concat(FK_KDLsSelected);
        
        IDataAccessObject da = getDataAccessObject("DataAccessLayereCert.ZertifizierungDruck, DataAccessLayereCert", true);
        IDataAccessObject daTableFilter = getDataAccessObject("DataAccessLayereCert.ZertifizierungDruckFilter, DataAccessLayereCert", true);
        IDataAccessObject daDruckNr = getDataAccessObject("ZertifizierungDruckZuNummern", true);
        IDataAccessObject daTableDetails = getDataAccessObject("ZertifikatDetails", true);

        IDataAccessObject badaTableKDLZuKunde = getDataAccessObject("ZertifizierungDruckZuKDL", true);
        IDataAccessObject daTableZertifizierungDruckItem = getDataAccessObject(DataTableNameZertifizierungDruckItem, true);

        BeginnTran();
        // The print row is written first inside the transaction, before the detail, filter,
        // number, KDL and item tables that belong to it.
        da.Update(DsDaten.Tables[_ZertifizierungDruck]);
        
        var dtZD = DsDaten.Tables["ZertifikatDetails"];
        if (dtZD != null)
          daTableDetails.Update(dtZD);
        var dtZDF = DsDaten.Tables[_ZertifizierungDruckFilter];
        if (dtZDF != null)
          daTableFilter.Update(dtZDF);
        var dtZDZN = DsDaten.Tables["ZertifizierungDruckZuNummern"];
        if (dtZDZN != null)
          daDruckNr.Update(DsDaten.Tables["ZertifizierungDruckZuNummern"]);
        // FK_KDLsSelected above has accepted all rows, so the checked rows are marked modified
        // again to be written; unchecked Unchanged rows are not sent.
        if (DsDaten.Tables.Contains("KDLZuKundeFilter"))
        {
          //Für FK_Zertifizierungsauftrag
          foreach (var dr in DsDaten.Tables["KDLZuKundeFilter"].Select("JaNein = true", "", DataViewRowState.Unchanged))
          {
            dr.SetModified();
          }

          badaTableKDLZuKunde.Update(DsDaten.Tables["KDLZuKundeFilter"]);
        }
        if (DtZertifizierungDruckItem != null)
        {
          daTableZertifizierungDruckItem.Update(DtZertifizierungDruckItem);
        }

        // All tables are committed together; any failure rolls back every write and rethrows.
        CommitTran();
      }
      catch
      {
        RollBackTran();
        throw;
      }
    }

    public void InitializeNewVersion(Guid PK_ZertifikatDruck, bool isWeb = false)
    {
      // The old key becomes the version reference and a new key is drawn. CreateVersion makes
      // SetKdls read the KDLs from the row instead of choosing them automatically.
      FK_ZertifizierungDruckVersionRef = PK_ZertifikatDruck;
      this.PK_ZertifikatDruck = Guid.NewGuid();
      CreateVersion = true;
      isNew = true;
    }

    public void ApplyDataFromOriginal(Guid PK_ZertifikatDruckOriginal)
    {
      IDataAccessObject da = getDataAccessObject(_ZertifizierungDruck);
      DataTable tableFill = da.GetDaten(new[] { PK_ZertifikatDruckOriginal.ToString() });
      // Expects the original to exist, and expects the current print row to be created already,
      // for example by CreateNewZertDruckRow.
      DataRow drOrigin = tableFill.Rows[0];

      DataRow drThis = DtZertifizierungDruck.Rows[0];
      drThis["FK_DokumentVorlage"] = drOrigin["FK_DokumentVorlage"];
      drThis["FK_KonzertDienstleistungen"] = drOrigin["FK_KonzertDienstleistungen"];
      drThis["FK_Kontrollstelle"] = drOrigin["FK_Kontrollstelle"];
      drThis["SpracheKunde"] = drOrigin["SpracheKunde"];
      drThis["FK_KonZertSammelauftrag"] = drOrigin["FK_KonZertSammelauftrag"];
      drThis["Zertifikatsnummer"] = drOrigin["Zertifikatsnummer"];
      // When the original is itself a version, the new row takes over the original's reference, so
      // it points to the same print as the original rather than to the original.
      if (!drOrigin.IsNull("FK_ZertifizierungDruckVersionRef"))
      {
        drThis["FK_ZertifizierungDruckVersionRef"] = drOrigin["FK_ZertifizierungDruckVersionRef"];
        FK_ZertifizierungDruckVersionRef = (Guid)drOrigin["FK_ZertifizierungDruckVersionRef"];
      }

      // Keeps the properties in line with the copied row values, since later loads such as
      // GetDatenVorlagen get them as parameters.
      FK_kontrollstelle = drOrigin["FK_Kontrollstelle"].ToString();
      fk_DokumentVorlage = ConvertEx.GuidFromValue(drOrigin["FK_DokumentVorlage"]);

      FK_KonZertSammelAuftrag = ConvertEx.GuidFromValue(drOrigin["FK_KonZertSammelauftrag"]);
    }

    public void CreateNewZertDruckRow(Guid FK_Kunde, bool manualZert, bool multiZertAuftrag, Guid fk_ZertAuftrag, Guid fk_ZertAntrag, Guid FK_Konzertsaison, Guid fK_KonzertSammelauftrag, Guid[] fk_KonZertDienstleistung)
    {
      // Same as the full overload with no audit project and no version reference.
      CreateNewZertDruckRow(FK_Kunde, manualZert, multiZertAuftrag, fk_ZertAuftrag, fk_ZertAntrag, FK_Konzertsaison, fK_KonzertSammelauftrag, fk_KonZertDienstleistung, Guid.Empty, Guid.Empty);
    }

    public void CreateNewZertDruckRow(Guid FK_Kunde, bool manualZert, bool multiZertAuftrag, Guid fk_ZertAuftrag, Guid fk_ZertAntrag, Guid FK_Konzertsaison, Guid fK_KonzertSammelauftrag, Guid[] fk_KonZertDienstleistung, Guid FK_AuditProjekt, Guid FK_ZertifizierungDruckVersionRef)
    {
      DataTable tblZertifizierungDruck = DtZertifizierungDruck;
      DataRow drZertifizierungDruck = tblZertifizierungDruck.NewRow();

      // Uses the PK_ZertifikatDruck property, so it must be set first, for example by
      // InitializeNewVersion.
      drZertifizierungDruck["PK_ZertifizierungDruck"] = PK_ZertifikatDruck;

      // Issue date and valid-until date both start as the current time.
      drZertifizierungDruck["AusstellungsDatum"] = DateTime.Now;
      drZertifizierungDruck["GueltigBis"] = DateTime.Now;
      drZertifizierungDruck["Anzahl"] = 1;
      drZertifizierungDruck["Bestaetigt"] = 0;
      drZertifizierungDruck["FK_PersonAussteller"] = new Guid(Midetec.eCLib.User.PK_Person);
      drZertifizierungDruck["FK_KonZertSammelAuftrag"] = fK_KonzertSammelauftrag;
      drZertifizierungDruck["FK_ZertifizierungDruckVersionRef"] = FK_ZertifizierungDruckVersionRef;			
      drZertifizierungDruck["VonNr"] = 0;
      drZertifizierungDruck["BisNr"] = 0;
      drZertifizierungDruck["Counter"] = 0; // Generischer Zähler für das Zertifikat

      drZertifizierungDruck["FK_Kunde"] = FK_Kunde;
      drZertifizierungDruck["FK_Konzertsaison"] = FK_Konzertsaison;
      if (fk_KonZertDienstleistung != null)
        drZertifizierungDruck["FK_KonZertDienstleistungen"] = string.Join("|", fk_KonZertDienstleistung);
      else
        drZertifizierungDruck["FK_KonZertDienstleistungen"] = string.Empty;

      drZertifizierungDruck["ManuellesZertifikat"] = manualZert;

      drZertifizierungDruck["FK_ZertAntrag"] = fk_ZertAntrag;
      drZertifizierungDruck["FK_ZertAuftrag"] = fk_ZertAuftrag;
      drZertifizierungDruck["MultiZertAuftrag"] = multiZertAuftrag;

      string sprache = new KundeSprache().GetKundeSprache(FK_Kunde, null);
      // An empty language from the lookup leaves the column unset.
      if (!string.IsNullOrEmpty(sprache))
        drZertifizierungDruck["SpracheKunde"] = sprache;

      drZertifizierungDruck["FK_AuditProjekt"] = FK_AuditProjekt;

      tblZertifizierungDruck.Rows.Add(drZertifizierungDruck);

      // Checks the ManuellesZertifikat property, not the manualZert argument, before loading the
      // manual upload documents.
      if (ManuellesZertifikat)
      {
        GetZertifizierungDruckDokumenteManuellesZertifikat(PK_ZertifikatDruck);
      }
    }

    public Guid[] ReadKDLsFromDataRow()
    {
      var kdlsString = Convert.ToString(DtZertifizierungDruck.Rows[0]["FK_KonZertDienstleistungen"]);
      // A non-empty value without '|' is treated as keys joined without a separator and split into
      // 36-character pieces. "g1g2" becomes "g1|g2|"; a length that is not a multiple of 36 makes
      // Substring throw.
      if (kdlsString.Length > 0 && !kdlsString.Contains("|"))
      {
        // old format detected
        var newKdlsString = "";
        while (kdlsString.Length > 0)
        {
          newKdlsString += kdlsString.Substring(0, 36) + "|";
          kdlsString = kdlsString.Substring(36);
        }
        kdlsString = newKdlsString;
      }
      // Empty entries are dropped, so an empty field gives an empty array and a trailing '|' adds
      // nothing.
      string[] split = kdlsString.Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

      var l = new List<Guid>(split.Length);
      for (int i = 0; i < split.Length; i++)
      {
        l.Add(ConvertEx.GuidFromString(split[i]));
      }
      // Duplicate keys are removed, keeping the first order of appearance.
      return l.Distinct().ToArray();
    }

    public void SetKdls()
    {
      Guid[] kdls = null;
      // A new print that is not a version selects every visible KDL when Zertifikat.AutoKDLSelect
      // is 1 (the default); any other value selects none.
      if (isNew && !CreateVersion)
      {
        if (LoadEinstellung<int>("Zertifikat.AutoKDLSelect", 1) == 1)
        {
          kdls = FK_KDLsAvailable;
        }
      }
      else
      {
        kdls = ReadKDLsFromDataRow();
      }

      // Clears all checkboxes first, so only the keys in kdls end up selected; a null list leaves
      // everything unchecked.
      foreach (var drK in DtKdlZuKundeFilter.Select("JaNein = true"))
        drK.SetFieldI("JaNein", false);

      if (kdls == null) return;

      foreach (Guid kdlPk in kdls)
      {
        foreach (var drK in DtKdlZuKundeFilter.Select("PK_Konzertdienstleistung = '" + Convert.ToString(kdlPk) + "'"))
        {
          drK.SetFieldI("JaNein", true);
        }
      }
    }

    public string GetKdls()
    {
      var selectedKdls = new List<Guid>();
      // Collects each checked KDL once and joins them with commas, unlike the '|' used elsewhere;
      // the string is sent to the item query.
      foreach (DataRow drK in DtKdlZuKundeFilter.Rows)
      {
        if (!drK.FieldI<bool>("JaNein"))
          continue;

        var pkKDL = drK.FieldI<Guid>("PK_KonZertDienstleistung");
        if (!selectedKdls.Contains(pkKDL))
          selectedKdls.Add(pkKDL);
      }
      var kdlQueryString = string.Join(",", selectedKdls);
      return kdlQueryString;
    }

    public void GetZertifizierungDruckItem()
    {
      // Skip loading if deactivated
      if (!ZertifizierungDruckItemProductsActive) return;

      // Remembers which product items were ticked, so the choice survives the reload below.
      var selectedItems = new List<Guid>();
      if (DtZertifizierungDruckItem != null)
      {
        foreach (DataRow drZDI in DtZertifizierungDruckItem.Rows)
        {
          if (drZDI.FieldI<bool>("SelectedFlag"))
            selectedItems.Add(drZDI.FieldI<Guid>("FK_Object"));
        }
      }

      // Workaround: This is a /very/ poorly written SP which previously only required
      //              one parameter to be supplied.
      //              Since this entire function has now been changed, I decided to leave
      //              the SP as a minimal changed one, 
      //              hence KDL and Season are now part of the parameters.
      //              [The old version did not have the parameters and used KDLZuKundeFilter]

      var kdlQueryString = GetKdls();
      // Without a print row the season is sent as Guid.Empty.
      Guid fk_SaisonID = DrZertifizierungDruck?.FieldI<Guid>("FK_KonZertSaison") ?? Guid.Empty;

      FillDaten(DataTableNameZertifizierungDruckItem, new[] { PK_ZertifikatDruck.ToString(), FK_Kunde.ToString(), kdlQueryString, fk_SaisonID.ToString() });

      // Ticks each reloaded item whose object was ticked before; objects that are no longer in the
      // result are dropped.
      foreach (var objectID in selectedItems)
        foreach (var drZDI in DtZertifizierungDruckItem.Select(string.Format("FK_Object='{0}'", objectID)))
          drZDI.SetFieldI("SelectedFlag", true);
    }
    #endregion

    #region ManualFileUpload


    public DataRow GetManuellesZertifikatRow(Guid pk_ZertifikatDruck)
    {
      // Loads the document table on first use, so later calls reuse the rows already in memory.
      if( !DsDaten.Tables.Contains("ZertifizierungDruckDokumenteManuellesZertifikat"))
        GetZertifizierungDruckDokumenteManuellesZertifikat(pk_ZertifikatDruck);

      DataTable tblDokumente = DsDaten.Tables["ZertifizierungDruckDokumenteManuellesZertifikat"];
      DataRow row;

      // Creates a single master row with every document reference empty when none exists;
      // otherwise it returns the first row.
      if (tblDokumente.Rows.Count == 0)
      {
        row = tblDokumente.NewRow();
        row["PK_ZertifizierungDruckDokumente"] = Guid.NewGuid();
        row["FK_ZertifizierungDruck"] = pk_ZertifikatDruck;
        row["FK_DokumentVorlage"] = DBNull.Value;
        row["FK_DokumentVorlageWeb"] = DBNull.Value;
        row["Master"] = 1;
        row["FK_Document"] = DBNull.Value;
        row["FK_DocumentWeb"] = DBNull.Value;

        tblDokumente.Rows.Add(row);
      }
      else
      {
        row = tblDokumente.Rows[0];
      }
      return row;
    }

    public Guid GetManualFileUploadDocumentWeb()
    {
      Guid fk_DocumentWeb = Guid.Empty;

      // Expects the document table to be loaded; with no row it returns Guid.Empty.
      DataTable tblDokument = DsDaten.Tables["ZertifizierungDruckDokumenteManuellesZertifikat"];
      if (tblDokument.Rows.Count > 0)
      {
        fk_DocumentWeb = ConvertEx.GuidFromValue(tblDokument.Rows[0]["FK_DocumentWeb"]);
      }
      return fk_DocumentWeb;
    }

    public DataRow SetManualFileUploadDocumentWeb(Guid pk_ZertifikatDruck, Guid fk_Dokument)
    {
      DataRow row = GetManuellesZertifikatRow(pk_ZertifikatDruck);

      // Guid.Empty clears the web document; any other value is written only when it differs from
      // the stored one.
      if (fk_Dokument == Guid.Empty)
        row["FK_DocumentWeb"] = DBNull.Value;
      else
        if (ConvertEx.GuidFromValue(row["FK_DocumentWeb"]) != fk_Dokument)
          row["FK_DocumentWeb"] = fk_Dokument;

      // When no main document is set yet, the web document is used as the main document as well.
      if (CompareEx.IsNull(row["FK_Document"]) && fk_Dokument != Guid.Empty)
      {
        row["FK_Document"] = fk_Dokument;
      }

      return row;
    }

    public Guid GetManualFileUploadDocument()
    {
      Guid fk_Document = Guid.Empty;

      DataTable tblDokument = DsDaten.Tables["ZertifizierungDruckDokumenteManuellesZertifikat"];
      if (tblDokument.Rows.Count > 0)
      {
        fk_Document = ConvertEx.GuidFromValue(tblDokument.Rows[0]["FK_Document"]);
      }
      return fk_Document;
    }

    public DataRow SetManualFileUploadDocument(Guid pk_ZertifikatDruck, Guid fk_Dokument)
    {
      DataRow row = GetManuellesZertifikatRow(pk_ZertifikatDruck);

      // Guid.Empty clears the reference; any other value is written only when it differs from the
      // stored one.
      if (fk_Dokument == Guid.Empty)
        row["FK_Document"] = DBNull.Value;
      else
        if (ConvertEx.GuidFromValue(row["FK_Document"]) != fk_Dokument)
          row["FK_Document"] = fk_Dokument;

      return row;
    }

    #endregion ManualFileUpload
  }
}
