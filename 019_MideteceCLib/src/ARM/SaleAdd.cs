/*
 * Loads the lookup data used when adding sales: the sales a person is allowed to make, suppliers
 * found by name for a person, and earlier sales usable as templates. Each load method fills the
 * table that the matching Dt property reads by the same name, so a caller runs the load first and
 * reads the property after it.
 */
using Midetec.eCLib.ProzedurAdapter;
using System;
using System.Data;
using System.Linq;

namespace Midetec.eCLib.ARM
{
  /// <summary>
  /// Daten und Methoden zum Hinzufügen von Verkäufen
  /// </summary>
  public class SaleAdd : eCDataLib, ValnoVio.eCInterfaces.IDataLib
  {
    #region consts
    public const string ARM_SaleAllowedForPerson = "ARM_SaleAllowedForPerson";
    public const string _ARM_SaleSuppliersByPerson = "ARM_SaleSuppliersByPerson";
    public const string _ARM_SaleFromTemplate = "ARM_SaleFromTemplate";
    #endregion consts

    #region Metadaten
    /// <summary>
    /// Static, so every SaleAdd instance shares one metadata set.
    /// </summary>
    private static DataSet _dsMeta;
    protected override DataSet _DsMeta { get => _dsMeta; set => _dsMeta = value; }

    public override void GetMetaDaten()
    {
      DataSet dsMeta = DsMeta = new DataSet();
    }
    #endregion Metadaten

    /// <summary>
    /// The DataSet indexer returns null for a missing table name, so these properties give null
    /// until the matching load has run.
    /// </summary>
    public DataTable DtARM_SaleAllowedForPerson => DsDaten.Tables[ARM_SaleAllowedForPerson];
    public DataTable DtARM_SaleSuppliersByPerson => DsDaten.Tables[_ARM_SaleSuppliersByPerson];
    public DataTable DtARM_SaleFromTemplate => DsDaten.Tables[_ARM_SaleFromTemplate];

    void ValnoVio.eCInterfaces.IDataLib.GetDaten(string[] param) { }

    /// <summary>
    /// Reads the data - Old Version until new Method is approved
    /// </summary>
    public void GetDatenSaleAllowedForPerson(Guid pk_Person)
    {
      DataTable dt = addDsTable(ARM_SaleAllowedForPerson, new[] { pk_Person.ToString() });
    }

    /// <summary>
    /// Get supplier names.
    /// </summary>
    public void GetDatenSuche(string supplierName, Guid pk_Person)
    {
      // The name filter is passed first, then the person key.
      DataTable dt = addDsTable(_ARM_SaleSuppliersByPerson, new[] { supplierName, pk_Person.ToString() });
    }

    /// <summary>
    /// Get sales as templates.
    /// </summary>
    public void GetDatenSucheTemplate(Guid pk_Person, DateTime? from, DateTime? to, string supplierName, string invoiceNumber)
    {
      // A null date becomes an empty string here, because ToString on a Nullable with no value
      // returns "".
      DataTable dt = addDsTable(_ARM_SaleFromTemplate, new[] { pk_Person.ToString(), from.ToString(), to.ToString(), supplierName, invoiceNumber });
    }

    /// <summary>
    /// updates the database
    /// </summary>
    public void Update()
    {
    }


  }
}
