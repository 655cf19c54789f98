/*
 * Runs a transaction-linking analysis search for one person and splits the result rows into two
 * tables by their Mode value. GetMetaDaten fills the shared meta set with a linking-status lookup
 * and a species search table. GetDaten replaces DsDaten, loads the analysis rows and adds the
 * supplier/client filter table. It then splits the rows and adds the person's own-person table
 * from CompanyStructure.
 */
using System;
using Midetec.Core;
using System.Data;
using BusinessLayerBase;
using IDataAccessLayerBase;

namespace Midetec.eCLib.SupplierManagement
{
  public class AnalysisLinkingSearch : eCDataLib
  {
    /// <summary>
    /// Static, so the meta data set behind _DsMeta is shared by every instance of this class, and
    /// each GetMetaDaten call replaces it for all of them.
    /// </summary>
    private static System.Data.DataSet _dsMeta = null;

    public const string _DataAccesObject = "SupplierManagementAnalysis";
    public const string _DataAccesObjectPurchase = "SupplierManagementPurchaseTransactionAnalysis";
    public const string _DataAccessObjectSales = "SupplierManagementSalesTransactionAnalysis";


    public AnalysisLinkingSearch()
    {
    }

    protected override System.Data.DataSet _DsMeta
    {
      get { return _dsMeta; }
      set { _dsMeta = value; }
    }

    public override void GetMetaDaten()
    {
      DataSet ds = this.DsMeta = new DataSet();

      DataTable dtCombo = GetHilfsDatenLeer("TransactionLinkingStatus", eCDataLib.StDeletedRow.Show);
      ds.Tables.Add(dtCombo);

      IDataAccessObject daoSpeciesSearch = getDataAccessObject("SupplierManagementKulturStammSuche");
      daoSpeciesSearch.Sprache = this.Sprache;
      daoSpeciesSearch.User = this.User;


      DataTable dt = daoSpeciesSearch.GetDaten(new string[] { null, null, "0", "0", "0" });

      dt.TableName = "KulturStammSuche";
      ds.Tables.Add(dt);
    }

    public void GetDaten(Nullable<DateTime> dateFrom, Nullable<DateTime> dateTo, Guid fkPerson, Guid fkSpecies, Guid fkOwnPerson, Guid fkForeignPerson)
    {
      // A new data set for every search, so tables from an earlier call do not remain beside the
      // new results.
      DsDaten = new System.Data.DataSet();

      // Daten zur FK-Person laden
      FillDaten(_DataAccesObject, new string[] { dateFrom.ToString(), dateTo.ToString(), fkPerson.ToString() , fkSpecies.ToString(), fkOwnPerson.ToString(), fkForeignPerson.ToString() }, SearchMethod.Search);

      GetCustomFilterDaten(fkPerson.ToString());
      
      // Das Ergebnis enthält beide Typen - Kauf/Verkauf - daher Ergebnis aufsplitten
      DataTable dtPurchaseAnalysis = DsDaten.Tables[_DataAccesObject].Clone();
      // Clone copies only the schema, so both split tables start empty with the analysis columns;
      // the second is cloned before any rows are imported.
      dtPurchaseAnalysis.TableName = _DataAccessObjectSales;
      DataTable dtSalesAnalysis = dtPurchaseAnalysis.Clone();
      dtSalesAnalysis.TableName = _DataAccesObjectPurchase;

      // Rows whose Mode is 2 go to dtSalesAnalysis and every other value goes to
      // dtPurchaseAnalysis, so a row with Mode 1 and a row with Mode 3 both land in
      // dtPurchaseAnalysis.
      foreach (DataRow dr0 in DsDaten.Tables[_DataAccesObject].Rows)
      {
        //2 = LE into MOT S, 1= MOT S into LE
        if (dr0.Field<int>("Mode") == 2)
          dtSalesAnalysis.ImportRow(dr0);
        else
          dtPurchaseAnalysis.ImportRow(dr0);
      }

      addDsTable(dtPurchaseAnalysis);
      addDsTable(dtSalesAnalysis);

      // Holt alle Eigenen Personen einer Person 
      CompanyStructure cs = new CompanyStructure();
      DataTable dtOwnPerson = cs.GetDatenOwnPerson(fkPerson);

      addDsTable(dtOwnPerson);
    }

    public void GetCustomFilterDaten(string pkPerson)
    {
      IDataAccessObject analysisSupplierAndClients = getDataAccessObject("SupplierManagementAnalysis_SupplierAndClients");

      DataTable corporateTable = analysisSupplierAndClients.GetDaten(new string[] { pkPerson });

      addDsTable(corporateTable);
    }
  }
}
