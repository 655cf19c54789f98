using BusinessLayerBase.PA;
using Midetec.Core;
using Midetec.eCLib.ProzedurAdapter;
using System;
using System.Data;


namespace Midetec.eCLib.ARM
{
  /// <summary>
  /// Daten und Methoden zum Suchen von Verkäufen
  /// </summary>
  public class Sale : eCDataLib, ValnoVio.eCInterfaces.IDataLib
  {

    /// <summary>
    /// These values must match the keys of the TransactionBookingStatus lookup loaded in the
    /// metadata.
    /// </summary>
    public enum TransactionBookingStatus
    {
      Neu = 3095056,
      Gebucht = 3095057,
      Storniert = 3095058,
      /// <summary>Spellings SaleDetail uses: a sale in entry is new, a submitted one is booked
      /// (PurchaseDetail.Submit books in the same place).</summary>
      InErfassung = Neu,
      Eingereicht = Gebucht,
    }

    /// <summary>
    /// Keys of the creation type of a transaction (SupplierManagement.Transaction.TransactionCreationType).
    /// </summary>
    public enum TransactionCreationType
    {
      /// <summary>Entered by hand (the value PurchaseDetail.CreateNewData writes).</summary>
      New = 3097275,
    }

    /// <summary>
    /// These values must match the keys of the TransactionLinkingStatus lookup.
    /// </summary>
    public enum TransactionScmLinkingStatus
    {
      GruenFullmatch = 3094940,
      GelbNoMatch = 3094942,
      RotPartial = 3094941,
    }

    #region consts
    public const string _ARM_Sale = "ARM_Sale";
    public const string _ARM_SaleSuche = "ARM_SaleSuche";
    private const string ARM_SaleSupplierName = "ARM_SaleSupplierName";
    public const string ARM_SaleAllowedForPerson = "ARM_SaleAllowedForPerson";
    public const string ARM_SaleDashboard = "ARM_SaleDashboard";
    #endregion consts

    #region Metadaten
    /// <summary>
    /// This static metadata is shared by every Sale instance.
    /// </summary>
    private static DataSet _dsMeta;
    protected override DataSet _DsMeta { get => _dsMeta; set => _dsMeta = value; }

    public override void GetMetaDaten()
    {
      DataSet dsMeta = DsMeta = new DataSet();

      dsMeta.Tables.Add(GetLaender("Country"));
      dsMeta.Tables.Add(GetHilfsDaten("TransactionBookingStatus", StDeletedRow.Show));
      dsMeta.Tables.Add(GetHilfsDaten("FairminedStatus_ARM", StDeletedRow.Show));
      dsMeta.Tables.Add(GetHilfsDaten("TransactionLinkingStatus", StDeletedRow.Show));
    }
    #endregion Metadaten

    public DataTable DtARM_Sale => DsDaten.Tables[_ARM_Sale];
    public DataTable DtARM_SaleSuche => DsDaten.Tables[_ARM_SaleSuche];
    public DataTable DtARM_SaleAllowedForPerson => DsDaten.Tables[ARM_SaleAllowedForPerson];
    public DataTable DtARM_SaleDashboard => DsDaten.Tables[ARM_SaleDashboard];

    void ValnoVio.eCInterfaces.IDataLib.GetDaten(string[] param) { }

    /// <summary>
    /// Reads the data based on search parameters.
    /// </summary>
    public void GetDatenSuche(Guid pkPerson, DateTime? invoiceFrom, DateTime? invoiceTo, DateTime? submissionFrom, DateTime? submissionTo,
      string invoiceNumber, Guid supplierbuyername, string country, Guid product, int productstatus, int transactionstatus)
    {
      DataAccessProzedurAdapter dao = getProzedurAdapter(ProzedurAdapterModul.SCM, ProzedurAdapterKategorie.ARM_Sale_Search, ProzedurAdapterAuspraegung.Standard);
      // A value of -1 for product status or transaction status means no filter, and it is passed
      // as null. Empty dates become empty strings.
      DataTable dt = ((DataAccessLayerBase.DataAccessBaseObject)dao).GetDaten(
        new[] { pkPerson.ToString(), invoiceFrom.ToString(), invoiceTo.ToString(), submissionFrom.ToString(), submissionTo.ToString(), invoiceNumber, supplierbuyername.ToString(), country, product.ToString()
          , productstatus != -1 ? productstatus.ToString(System.Globalization.CultureInfo.InvariantCulture) : null
          , transactionstatus != -1 ? transactionstatus.ToString(System.Globalization.CultureInfo.InvariantCulture) : null	}, _ARM_SaleSuche);
      addDsTable(dt);
    }

    /// <summary>
    /// Reads the data
    /// </summary>
    public void GetDaten(Guid pkSale)
    {
      DataTable dt = addDsTable(_ARM_Sale, new[] { pkSale.ToString() });
    }

    /// <summary>
    /// Reads the data
    /// </summary>
    public void GetDatenDashboard(Guid pkPerson)
    {
      DataTable dt = addDsTable(ARM_SaleDashboard, new[] { pkPerson.ToString() });
    }

    /// <summary>
    /// Fetch the data needed for the custom filter
    /// </summary>
    public void GetCustomFilterDaten(string pkPerson, string fkKunde)
    {
      //Suppliers
      IDataAccessLayerBase.IDataAccessObject daoSupplier = getDataAccessObject(ARM_SaleSupplierName);
      addDsTable(daoSupplier.GetDaten(new[] { pkPerson }));
      //All supplied Products
      IDataAccessLayerBase.IDataAccessObject daoProdukte = getDataAccessObject("ARM_ProdukteZuPersonVerarbeiter");
      // The product table is added under its lookup name; loading it twice into the same set would
      // fail on the duplicate table name.
      DsDaten.Tables.Add(daoProdukte.GetDaten(new[] { pkPerson }, "hilAlleProdukte"));
    }

    /// <summary>
    /// Reads the data - Old Version until new Method is approved
    /// </summary>
    public void GetDatenSaleAllowedForPerson(Guid pk_Person)
    {
      DataTable dt = addDsTable(ARM_SaleAllowedForPerson, new[] { pk_Person.ToString() });
    }

    /// <summary>
    /// updates the database
    /// </summary>
    public void Update()
    {
      // First the Data Adapters
      IDataAccessLayerBase.IDataAccessObject daoSale = getDataAccessObject(_ARM_Sale, true);

      try
      {
        // Only the sale table is written, inside its own transaction, and the exception is thrown
        // again after a rollback.
        BeginnTran();
        //SCM Sale bearbeiten
        daoSale.Update(DtARM_Sale);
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
