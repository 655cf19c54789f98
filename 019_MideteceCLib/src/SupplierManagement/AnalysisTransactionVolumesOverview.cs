/*
 * Loads a transaction-volume overview for one person and remembers the search parameters in
 * LastSearchData. GetDaten stores the parameters first, then adds the person's own-person table,
 * the supplier/client filter table and the overview rows to DsDaten. GetMetaDaten separately fills
 * the shared meta set with a species search table.
 */
using System;
using System.Data;
using IDataAccessLayerBase;
using Midetec.Core;
using BusinessLayerBase;

namespace Midetec.eCLib.SupplierManagement
{
  public class AnalysisTransactionVolumesOverview : eCDataLib
  {
    public const string _ObjektName = "SupplierManagementTransactionVolumesOverview";

    /// <summary>
    /// Static, so every instance reads and replaces the same meta data set.
    /// </summary>
    private static System.Data.DataSet _dsMeta = null;

    public struct LastSearchDataStruct
    {
      public DateTime? DateFrom;
      public DateTime? DateTo;
      public Guid FkPerson;
      public Guid FkSpecies;
      public Guid FkOwnPerson;
      public Guid FkForeignPerson;
    }

    protected override System.Data.DataSet _DsMeta
    {
      get { return _dsMeta; }
      set { _dsMeta = value; }
    }

    public override void GetMetaDaten()
    {
      System.Data.DataSet ds = DsMeta = new System.Data.DataSet();

      IDataAccessObject daoSpeciesSearch = getDataAccessObject("SupplierManagementKulturStammSuche");
      daoSpeciesSearch.Sprache = this.Sprache;
      daoSpeciesSearch.User = this.User;

      DataTable dt = daoSpeciesSearch.GetDaten(new string[] { null, null, "0", "0", "0" });
      
      dt.TableName = "KulturStammSuche";
      ds.Tables.Add(dt);      
    }

    public LastSearchDataStruct LastSearchData { get; private set; }

    public void GetDaten(Nullable<DateTime> dateFrom, Nullable<DateTime> dateTo, Guid fkPerson, Guid fkSpecies, Guid fkOwnPerson, Guid fkForeignPerson)
    {
      // Stored before any loading, so LastSearchData holds these parameters even if a later load
      // throws.
      LastSearchData = new LastSearchDataStruct()
      {
        DateFrom = dateFrom,
        DateTo = dateTo,
        FkPerson = fkPerson,
        FkSpecies = fkSpecies,
        FkOwnPerson = fkOwnPerson,
        FkForeignPerson = fkForeignPerson
      };

      CompanyStructure cs = new CompanyStructure();
      DataTable dtOwnPerson = cs.GetDatenOwnPerson(fkPerson);
      addDsTable(dtOwnPerson);
      
      GetCustomFilterDaten(fkPerson.ToString());

      // DsDaten is not replaced here, unlike in the linking search, so tables from earlier calls
      // stay in the same set the new tables are added to.
      FillDaten(_ObjektName, new string[] { dateFrom.ToString(), dateTo.ToString(), fkPerson.ToString(), fkSpecies.ToString(), fkOwnPerson.ToString(), fkForeignPerson.ToString() }, SearchMethod.Search);
    }

    public void GetCustomFilterDaten(string pkPerson)
    {
      IDataAccessObject analysisSupplierAndClients = getDataAccessObject("SupplierManagementAnalysis_SupplierAndClients");

      DataTable corporateTable = analysisSupplierAndClients.GetDaten(new string[] { pkPerson });

      addDsTable(corporateTable);
    }
  }
}
