using DataAccessLayerBase;
using Midetec.Core;
using Midetec.Core.Data;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Midetec.eCLib.ARM
{
  /// <summary>
  /// Daten und Methoden zur Kaufverwaltung
  /// </summary>
  public class PurchaseDetail : eCDataLib, ValnoVio.eCInterfaces.IDataLib
  {
    #region consts
    public const string _ARM_PurchaseDetail = "ARM_PurchaseDetail";
    public const string _ARM_PurchaseDetailLine = "ARM_PurchaseDetailLine";

    public const string _ARM_TransactionAlreadyBooked = "ARM_Transaction_AlreadyBooked";
    #endregion consts

    #region Metadaten
    private static DataSet _dsMeta;
    /// <summary>
    /// The metadata set is static, so every instance of this class shares one set of lookup tables.
    /// </summary>
    protected override DataSet _DsMeta { get => _dsMeta; set => _dsMeta = value; }

    public override void GetMetaDaten()
    {
      // The local variable and DsMeta point to the same new set, so adding through either one
      // fills the shared metadata.
      DataSet dsMeta = DsMeta = new DataSet();

      dsMeta.Tables.Add(GetHilfsDaten("SCM_Transaktiontype", StDeletedRow.Show));
      IDataAccessLayerBase.IDataAccessObject daoWa = getDataAccessObject("Waehrung");
      DsMeta.Tables.Add(daoWa.GetDaten(new string[] { }, "hilWaehrung"));
      dsMeta.Tables.Add(GetHilfsDaten("Uhrzeitangabe", StDeletedRow.Show));
      // These lookups get an extra row for nothing selected, so a purchase can be left without a
      // sourcing model or physical form.
      dsMeta.Tables.Add(InsertRowForNothingSelected(GetHilfsDaten("SourcingModel_ARM", StDeletedRow.Show)));
      dsMeta.Tables.Add(InsertRowForNothingSelected(GetHilfsDaten("PhysicalForm_ARM", StDeletedRow.Show)));
      dsMeta.Tables.Add(GetHilfsDaten("TransactionBookingStatus", StDeletedRow.Show));
      dsMeta.Tables.Add(GetHilfsDaten("FairminedStatus_ARM", StDeletedRow.Show));
      dsMeta.Tables.Add(GetHilfsDaten("TransactionLinkingStatus", StDeletedRow.Show));
    }
    #endregion Metadaten

    public DataTable DtARM_PurchaseDetail => DsDaten.Tables[_ARM_PurchaseDetail];
    public DataTable DtARM_PurchaseDetailLine => DsDaten.Tables[_ARM_PurchaseDetailLine];
    private DataTable DtARM_PurchaseDetailOld { get; set; }
    private DataTable DtARM_PurchaseDetailLineOld { get; set; }

    /// <summary>
    /// Gets the current TransactionType (either eCertificate Purchase or Drawingable)
    /// </summary>
    public GruppeZuTransactionType.TransactionType TransactionType => (GruppeZuTransactionType.TransactionType)DtARM_PurchaseDetail.Rows[0]["FK_TransactionType"];
    /// <summary>
    /// Gets the current TransactionBookingStatus (Draft, Booked, Void)
    /// </summary>
    public Purchase.TransactionBookingStatus CurrentStatus => (Purchase.TransactionBookingStatus)DtARM_PurchaseDetail.Rows[0]["FK_TransactionStatus"];
    /// <summary>
    /// Gets the current TransactionLinkingStatus (Green, Yellow, Red)
    /// </summary>
    public Purchase.TransactionScmLinkingStatus LinkingStatus => (Purchase.TransactionScmLinkingStatus)DtARM_PurchaseDetail.Rows[0]["FK_LinkingStatus"];
    /// <summary>
    /// Gets whether this transaction is already saved in database
    /// </summary>
    public bool SavedInDatabase => (bool)DtARM_PurchaseDetail.Rows[0]["SavedInDatabase"];
    /// <summary>
    /// Gets the key to the current purchase
    /// </summary>
    public Guid PkPurchase => (Guid)DtARM_PurchaseDetail.Rows[0]["PK_SupplierManagementPurchaseTransaction"];

    void ValnoVio.eCInterfaces.IDataLib.GetDaten(string[] param) { }

    /// <summary>
    /// Erstellt eine neue Kauftransaktion und liefert den Primärschlüssel zurück.
    /// </summary>
    /// <param name="fkTransactiontyp"></param>
    /// <param name="fksupplier"></param>
    /// <param name="fkbuyer"></param>
    /// <returns>PK der neuen Transaktion</returns>
    public Guid CreateNewData(int fkTransactiontyp, Guid fksupplier, string suppliername, Guid fkbuyer)
    {
      // An empty key loads both tables with no rows but with their schema, so newRow below has
      // columns to fill.
      GetDaten(Guid.Empty);
      //Neues Kaufakt anlegen
      //Daten fuer aktive ARM_Purchase anlegen
      DataRow row = newRow(Daten.Tables[_ARM_PurchaseDetail]);
      // The key is read from the new row, so it must already be set when the row is created; the
      // same value goes to the line default below.
      Guid pkPurchase = row.FieldI<Guid>("PK_SupplierManagementPurchaseTransaction");
      row.SetFieldI("FK_TransactionType", fkTransactiontyp);
      row.SetFieldI("FK_PersonSeller", fksupplier);
      row.SetFieldI("Name", suppliername);
      row.SetFieldI("FK_PersonBuyer", fkbuyer);
      //Manuell angelegt
      row.SetFieldI("FK_CreationType", 3097275);
      // Every manual purchase starts unbooked with a yellow linking status and the invoice date of
      // today.
      row.SetFieldI("FK_TransactionStatus", (int)Purchase.TransactionBookingStatus.Neu);
      row.SetFieldI("FK_LinkingStatus", (int)Purchase.TransactionScmLinkingStatus.GelbNoMatch);
      row.SetFieldI("InvoiceDate", DateTime.Today);
      //Default Wert für die Gewichtseinheit Gramm
      row.SetFieldI("FK_WeightUnit", 25);
      //Defaultmäßig ist die row nicht gespeichert (auch wenn sie dann leer in die Datenbank geschrieben wird
      //bei vergessenen Addpositionen), daher darf sie in den Filtern dann nicht angezeigt werden.
      row.SetFieldI("SavedInDatabase", false);
      // This must run after the header row exists, because PkPurchase reads row zero of the header
      // table.
      SetDefaultValues();
      return pkPurchase;
    }

    private void SetDefaultValues()
    {
      // New lines take the purchase key on their own, so callers never set the foreign key by
      // hand.
      DtARM_PurchaseDetailLine.Columns["FK_SupplierManagementPurchaseTransaction"].DefaultValue = PkPurchase;
    }

    /// <summary>
    /// Liest die Daten der ausgewählten Transaktion.
    /// </summary>
    public void GetDaten(Guid pk_ARM_PurchaseDetail)
    {
      // Hauptdaten
      addDsTable(_ARM_PurchaseDetail, new[] { pk_ARM_PurchaseDetail.ToString() });
      // The line query takes the purchase key in its second parameter and leaves the first one
      // null.
      addDsTable(_ARM_PurchaseDetailLine, new[] { null, pk_ARM_PurchaseDetail.ToString() });
      // With an empty key there is no header row yet, and PkPurchase would fail on row zero.
      if (pk_ARM_PurchaseDetail != Guid.Empty)
        SetDefaultValues();
    }


    /// <summary>
    /// Liest die Dienst Daten der ausgewählten Transaktion.
    /// </summary>
    public void GetServiceDaten(string FK_Kunde, Guid FK_PersonUser, bool onlyAktive = true)
    {
      //Daten initial Holen
      IDataAccessLayerBase.IDataAccessObject daoProdukte = getDataAccessObject("ARM_ProdukteZuPersonVerarbeiter");
      // The product list is loaded once with inactive products as well, so lines that point to
      // them can still be found below.
      DsDaten.Tables.Add(daoProdukte.GetDaten(new[] { FK_PersonUser.ToString() }, "AlleProdukte"));
      DataRow[] rowsFilteredProdukte = DsDaten.Tables["AlleProdukte"].Select("Aktiv = 1");
      //Update der Liste bei Bedarf
      if (!onlyAktive)
      {
        // When inactive products are allowed, a product already used on a line stays in the list
        // even if it is no longer active.
        foreach(DataRow drPurchaseProductLine in DtARM_PurchaseDetailLine.Rows)
        {
          bool bfound = false;
          foreach (DataRow drProduct in rowsFilteredProdukte)
          {
            // The type checks skip DBNull on either side, so a line with no product never counts
            // as a match.
            if (drProduct["FK_ProduktStamm"] is Guid && drPurchaseProductLine["FK_Produkt"] is Guid && (Guid)drProduct["FK_ProduktStamm"] == (Guid)drPurchaseProductLine["FK_Produkt"])
            {
              //gefunden wird nicht hinzugefügt
              bfound = true;
              break;
            }
          }
          if (!bfound)
          {
            //hinzufpgen falls noch nicht kontiniert
            DataRow[] extradataRowArray = DsDaten.Tables["AlleProdukte"].Select("FK_ProduktStamm = '" + drPurchaseProductLine["FK_Produkt"] + "'");
            // An unknown product adds nothing; only the first row that matches is taken.
            if (extradataRowArray.Length > 0)
            {
              List<DataRow> itemsRowList = rowsFilteredProdukte.ToList();
              itemsRowList.Add(extradataRowArray[0]);
              rowsFilteredProdukte = itemsRowList.ToArray();
            }
          }
        }
      }
      //Data Table 
      DataTable dtTemp = DsDaten.Tables["AlleProdukte"].Clone();
      if (rowsFilteredProdukte.Length > 0)
      {
        dtTemp = rowsFilteredProdukte.CopyToDataTable();
      }
      dtTemp.TableName = "hilAlleProdukte";
      DsDaten.Tables.Add(dtTemp);
      //Einheitfaktoren
      IDataAccessLayerBase.IDataAccessObject daoEinheitFaktor = getDataAccessObject("EinheitFaktorCmb");
      daoEinheitFaktor.Sprache = Sprache;
      // Loads unit factors for category 2; the gold purity table below uses category 8 and drives
      // the karat mapping.
      DsDaten.Tables.Add(daoEinheitFaktor.GetDaten(new[] { "2" }));
      //Gold Metalpurität Daten.
      addDsTable("EinheitFaktorCmb", "EinheitFaktorGold", false, new[] { "8" });
    }

    /// <summary>
    /// Validiert ob die Einträge im Dataset immer noch gültig und aktiv sind.
    /// </summary>
    public bool ValidateProdukteGewaehltAktiv()
    {
      // Only active products count here, so one line with an inactive or missing product makes the
      // whole purchase invalid.
      DataRow[] rowsFilteredProdukte = DsDaten.Tables["AlleProdukte"].Select("Aktiv = 1");
      foreach (DataRow drPurchaseProductLine in DtARM_PurchaseDetailLine.Rows)
      {
        bool bfound = false;
        foreach (DataRow drProduct in rowsFilteredProdukte)
        {
          if (drProduct["FK_ProduktStamm"] is Guid && drPurchaseProductLine["FK_Produkt"] is Guid && (Guid)drProduct["FK_ProduktStamm"] == (Guid)drPurchaseProductLine["FK_Produkt"])
          {
            //gefunden
            bfound = true;
            break;
          }
        }
        if (!bfound)
        {
          //hier nicht mehr aktiv
          return false;
        }
      }
      // A purchase with no lines is always valid.
      return true;
    }


    /// <summary>
    /// updates the database
    /// </summary>
    public void Update()
    {
      // First the Data Adapters
      IDataAccessLayerBase.IDataAccessObject daoPurchase = getDataAccessObject(_ARM_PurchaseDetail, true);
      IDataAccessLayerBase.IDataAccessObject daoPurchaseLine = getDataAccessObject(_ARM_PurchaseDetailLine, true);
      IDataAccessLayerBase.IDataAccessObject daoPurchaseLinkClean = getDataAccessObject("ARM_PurchaseWeightDenormLink", true);

      try
      {
        BeginnTran();
        // The weight unit is forced to grams on every save unless the header row is being deleted.
        if (DtARM_PurchaseDetail.Rows[0].RowState != DataRowState.Deleted)
          DtARM_PurchaseDetail.Rows[0].SetFieldI("FK_WeightUnit", 25, false);
        //SCM ARM_Purchase bearbeiten
        //Bei Buchungen / Änderungen Aktualisieren des gebuchten Datensatzes abfragen
        if (DtARM_PurchaseDetailOld != null)
          daoPurchase.Update(DtARM_PurchaseDetailOld);
        // The copies taken when the purchase was booked are written first, so the voided state of
        // the old transaction goes in before the new one.
        if (DtARM_PurchaseDetailLineOld != null)
          daoPurchaseLine.Update(DtARM_PurchaseDetailLineOld);
        //Clear the Link
        if (DtARM_PurchaseDetailOld != null && DtARM_PurchaseDetailOld.Rows.Count > 0)
        {
          DataRow rowToClear = DtARM_PurchaseDetailOld.Rows[0];
          // An empty edit marks the row as modified, so the link adapter runs its update on it
          // even if nothing changed.
          rowToClear.BeginEdit();
          rowToClear.EndEdit();
          daoPurchaseLinkClean.Update(new[] { rowToClear });
        }

        //Update the GoldKarat of all changed or added lines
        SetGoldKaratInAllChangedOrAddedRows(DtARM_PurchaseDetailLine);

        // Karats are filled in just before saving, so stored lines always match their purity.
        daoPurchase.Update(DtARM_PurchaseDetail);
        daoPurchaseLine.Update(DtARM_PurchaseDetailLine);
        //Refresh the link
        if (DtARM_PurchaseDetail.Rows.Count > 0)
        {
          // The link is cleared for the old key and then rebuilt for the current key, all in the
          // same transaction.
          DataRow rowToClear = DtARM_PurchaseDetail.Rows[0];
          rowToClear.BeginEdit();
          rowToClear.EndEdit();
          daoPurchaseLinkClean.Update(new[] { rowToClear });
        }

        CommitTran();
        // The saved flag is set only after the commit, so a rollback leaves the purchase shown as
        // not saved.
        if (DtARM_PurchaseDetail.Rows.Count == 1)
        {
          DtARM_PurchaseDetail.Rows[0].SetField("SavedInDatabase", true);
          DtARM_PurchaseDetail.Rows[0].AcceptChanges();
        }
      }
      catch
      {
        RollBackTran();
        // The exception is thrown again after the rollback, so callers still see the failure.
        throw;
      }
    }



    /// <summary>
    /// Löscht bei einem Addstatus den Datensatz. Ansonsten wird er in den Status Void geändert.
    /// </summary>
    public void Delete()
    {
      // A voided purchase, or one with no header, is left unchanged.
      if (DtARM_PurchaseDetail.Rows.Count == 0 || CurrentStatus == Purchase.TransactionBookingStatus.Storniert)
        return;

      // A booked purchase is never removed; it only turns void, so its history stays. Unbooked
      // purchases are deleted together with their lines.
      if (CurrentStatus == Purchase.TransactionBookingStatus.Gebucht)
      {
        DtARM_PurchaseDetail.Rows[0].SetField("FK_TransactionStatus", (int)Purchase.TransactionBookingStatus.Storniert);
      }
      else
      {
        DeleteRows(DtARM_PurchaseDetail, string.Empty);
        DeleteRows(DtARM_PurchaseDetailLine, string.Empty);
      }

      //Update
      Update();
    }


    /// <summary>
    /// Kopiert die Datenzeilen falls bereits im Status Gebucht sind um später beim Update damit zu arbeiten.
    /// </summary>
    public void SubmitCopyOldDtIfSubmitted()
    {
      // Copies are only made for booked purchases. Submit relies on them when it rebooks, because
      // it sets the old copy to void.
      if (CurrentStatus == Purchase.TransactionBookingStatus.Gebucht)
      {
        DtARM_PurchaseDetailOld = DtARM_PurchaseDetail.Copy();
        DtARM_PurchaseDetailLineOld = DtARM_PurchaseDetailLine.Copy();
      }
    }

    /// <summary>
    /// Löscht die Kopie von Daten
    /// </summary>
    public void SubmitDeleteOldDt()
    {
      DtARM_PurchaseDetailOld = null;
      DtARM_PurchaseDetailLineOld = null;
    }

    /// <summary>
    /// Performs the Submittal operation redundant to prior eCert.
    /// </summary>
    public void Submit()
    {
      //Neuanlage Status ändern
      if (DtARM_PurchaseDetail.Rows.Count == 1 && CurrentStatus != Purchase.TransactionBookingStatus.Gebucht && CurrentStatus != Purchase.TransactionBookingStatus.Storniert)
      {
        // First booking: the status changes and the same rows are saved, keeping their keys.
        DtARM_PurchaseDetail.Rows[0].SetField("FK_TransactionStatus", (int)Purchase.TransactionBookingStatus.Gebucht);
        Update();
      }
      //Änderung einer gebuchten Transaktion
      else if (DtARM_PurchaseDetail.Rows.Count == 1 && CurrentStatus == Purchase.TransactionBookingStatus.Gebucht)
      {
        //Falls keine Änderung aufgetreten ist sofort zurück
        if (DtARM_PurchaseDetail.GetChanges() == null && DtARM_PurchaseDetailLine.GetChanges() == null)
          return;

        //Irgendwas ist geändert worden. Es wird eine neue Transaction erzeugt. Die alte wird storniert.
        DtARM_PurchaseDetail.Rows[0].SetField("SavedInDatabase", false);
        // Holds the keys of lines added since booking; those lines have no earlier line to cancel.
        List<Guid> fkCancelPk = new List<Guid>();
        //Gelöschte Zeilen entfernen, neu hinzugefügte Zeilen merken.
        for (int row = DtARM_PurchaseDetailLine.Rows.Count - 1; row >= 0; row--)
        {
          DataRow datarow = DtARM_PurchaseDetailLine.Rows[row];
          if (datarow.RowState == DataRowState.Deleted)
          {
            // Remove, not Delete: the row leaves the table, so the new transaction never carries
            // it and nothing is deleted from the old one.
            DtARM_PurchaseDetailLine.Rows.Remove(datarow);
          }
          else if (datarow.RowState == DataRowState.Added)
          {
            fkCancelPk.Add(datarow.FieldI<Guid>("PK_SupplierManagementPurchaseTransactionLine"));
          }
        }

        // Despite its name, this is the key of the new transaction that replaces the booked one.
        Guid oldPkPurchase = GuidEx.NewCombGuid();
        Dictionary<Guid, Guid> purchaseLineFksDic = new Dictionary<Guid, Guid>();
        //Setzt die Zeilen auf "Neu".            
        foreach (DataRow datarow in DtARM_PurchaseDetailLine.Rows)
        {
          Guid NewPurchaseLinePk = GuidEx.NewCombGuid();
          Guid oldPurchaseLineFk = datarow.Field<Guid>("PK_SupplierManagementPurchaseTransactionLine");
          purchaseLineFksDic.Add(oldPurchaseLineFk, NewPurchaseLinePk);
          if (!fkCancelPk.Contains(oldPurchaseLineFk))
          {
            // Each line carried over points to the line it replaces, so the old and new lines stay
            // linked.
            datarow.SetField("FK_CancellationPurchaseTransactionLine", oldPurchaseLineFk);
          }
          datarow.SetField("PK_SupplierManagementPurchaseTransactionLine", NewPurchaseLinePk);
          datarow.SetField("FK_SupplierManagementPurchaseTransaction", oldPkPurchase);
        }

        DtARM_PurchaseDetail.Rows[0].SetFieldI("PK_SupplierManagementPurchaseTransaction", oldPkPurchase, false);
        // Accepting changes and then marking the rows added makes the adapters insert every row
        // under its new key instead of updating the old rows.
        DtARM_PurchaseDetail.AcceptChanges();
        SetAdd(DtARM_PurchaseDetail);
        DtARM_PurchaseDetailLine.AcceptChanges();
        SetAdd(DtARM_PurchaseDetailLine);
        //Die alte Transaktion wird storniert.
        DtARM_PurchaseDetailOld.Rows[0].SetFieldI("FK_TransactionStatus", (int)Purchase.TransactionBookingStatus.Storniert, false);
        Update();
      }
    }


    /// <summary>
    /// Prüft, ob die Buchung bereits gebucht worden ist
    /// </summary>
    /// <returns></returns>
    public bool TransactionIsAlreadyBooked()
    {
      // Only a single loaded header can be checked; any other row count counts as not booked.
      if (DtARM_PurchaseDetail.Rows.Count != 1)
        return false;

      DataRow row = DtARM_PurchaseDetail.Rows[0];
      string invoiceNumber = row.FieldI("InvoiceNumber", "");
      DateTime invoiceDate = row.FieldI("InvoiceDate", DateTime.Today);
      Guid pkSupplier = row.FieldI("FK_PersonSeller", System.Guid.Empty);
      Guid pkBuyer = row.FieldI("FK_PersonBuyer", System.Guid.Empty);
      bool TransactionIsAlreadyBooked = false;

      IDataAccessLayerBase.IDataAccessObject daoPurchaseIsAlreadyBooked = getDataAccessObject(_ARM_TransactionAlreadyBooked);
      daoPurchaseIsAlreadyBooked.Sprache = Sprache;
      //Verwendung der FK_Kunde -> 2 - Dies ist die Konstante von Schmuck
      DataTable dt = daoPurchaseIsAlreadyBooked.GetDaten(new[] { "2", pkBuyer.ToString(), pkSupplier.ToString(), invoiceDate.ToString(), invoiceNumber });
      if (dt.Rows.Count > 0)
        TransactionIsAlreadyBooked = dt.Rows[0].FieldI("AlreadyBooked", false);

      return TransactionIsAlreadyBooked;

    }


    /// <summary>
    /// returns the fineness value for the given gold karat id,
    /// or the gold karat id for the given gold purity
    /// </summary>
    /// <param name="pkGoldKarat"></param>
    /// <param name="goldPurity"></param>
    /// <returns></returns>
    public string GoldFinenessCalc(int? pkGoldKarat = null, double? goldPurity = null)
    {
      // An empty result means the karat was not found, or no purity was at or above any configured
      // grade.
      string COROrdinalHighestLowestPurityString = string.Empty;
      DataTable dt = Daten.Tables["EinheitFaktorGold"];
      if (pkGoldKarat != null)
      {
        DataRow row = dt.Rows.Find(pkGoldKarat);
        if (row != null)
        {
          //double gold purities were precalculated before - now the are calculated on the fly. 
          double value = row.FieldI("Faktor", 0.0d);
          int rounding = row.FieldI("RundungStellen", 0);
          // Each factor is rounded to its own configured number of places, and halves round away
          // from zero.
          double dvalueRounded = Math.Round(value, rounding, MidpointRounding.AwayFromZero);
          COROrdinalHighestLowestPurityString = dvalueRounded.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
      }
      else if (goldPurity != null)
      {
        //Accept the karat of the next best gold purity, if the input purity is above or the same as its calculated value.
        DataRow[] goldKaratRows = dt.Select(null, "Faktor desc");
        foreach (DataRow row in goldKaratRows)
        {
          //double gold purities were precalculated before - now the are calculated on the fly. 
          double value = row.FieldI("Faktor", 0.0d);
          int rounding = row.FieldI("RundungStellen", 0);
          double dvalueRounded = Math.Round(value, rounding, MidpointRounding.AwayFromZero);
          if (goldPurity >= dvalueRounded)
          {
            COROrdinalHighestLowestPurityString = row.FieldI("PK_EinheitFaktor", 0).ToString(System.Globalization.CultureInfo.InvariantCulture);
            break;
          }
        }
      }
      return COROrdinalHighestLowestPurityString;
    }

    private void SetGoldKaratInAllChangedOrAddedRows(DataTable dt)
    {
      foreach (DataRow row in dt.Rows)
      {
        if (row.RowState == DataRowState.Added || row.RowState == DataRowState.Modified)
        {
          decimal purityPercentage = row.FieldI("Purity_Percentage", (decimal)0);
          // Both arguments are passed by name-free position; a null karat makes the purity branch
          // run.
          string TransalteddValueString = GoldFinenessCalc(null, Convert.ToDouble(purityPercentage));
          int temp = -1;
          //kein passendes Karat -> 0
          int.TryParse(TransalteddValueString, out temp);
          // Only added or changed lines are recalculated; rows that did not change keep the karat
          // they had.
          row.SetFieldI("Purity_Karat", temp, false);
        }
      }
    }

    /// <summary>
    /// liefert die konfigurierte niedrigste Goldpurität zurück.
    /// Liefert 0 wenn keine vorhanden ist.
    /// </summary>
    /// <returns></returns>
    public double GetLowestConfiguredGoldPurity()
    {
      DataTable dt = Daten.Tables["EinheitFaktorGold"];
      DataRow[] goldKaratRows = dt.Select(null, "Faktor desc");
      // The rows are sorted from the highest factor down, so the last row is the lowest purity.
      DataRow lastRow = goldKaratRows.LastOrDefault();
      if (lastRow != null)
      {
        double value = lastRow.FieldI("Faktor", 0.0d);
        int rounding = lastRow.FieldI("RundungStellen", 0);
        double dvalueRounded = Math.Round(value, rounding, MidpointRounding.AwayFromZero);
        return dvalueRounded;
      }
      return 0;
    }

    /// <summary>
    /// liefert die konfigurierte höchste Goldpurität zurück.
    /// Liefert 100 wenn keine vorhanden ist.
    /// </summary>
    /// <returns></returns>
    public double GetHighestConfiguredGoldPurity()
    {
      DataTable dt = Daten.Tables["EinheitFaktorGold"];
      DataRow[] goldKaratRows = dt.Select(null, "Faktor desc");
      // The first row in descending order is the highest purity, even though the variable is named
      // lastRow.
      DataRow lastRow = goldKaratRows.FirstOrDefault();
      if (lastRow != null)
      {
        double value = lastRow.FieldI("Faktor", 0.0d);
        int rounding = lastRow.FieldI("RundungStellen", 0);
        double dvalueRounded = Math.Round(value, rounding, MidpointRounding.AwayFromZero);
        return dvalueRounded;
      }
      return 100;
    }
  }



}
