/*
 * Loads dashboard diagram data for one person into DsDaten.
 */
using System;
using System.Data;

namespace Midetec.eCLib.SupplierManagement
{
  public class DashboardDiagram : eCDataLib
  {
    public const string _DataAccessObject = "SupplierManagementDashboardDiagram";

    public System.Data.DataTable DtDataAccessObject
    {
      get { return DsDaten.Tables[_DataAccessObject]; }
    }

    /// <summary>
    /// Lädt die daten zur pkPerson.
    /// </summary>
    /// <param name="pkPerson"></param>
    public void GetDaten(Guid pkPerson)
    {
      IDataAccessLayerBase.IDataAccessObject da = getDataAccessObject(_DataAccessObject);


      // The person key is the only query parameter, and the returned table is added to DsDaten as
      // it comes.
      DataTable dt = da.GetDaten(new string[] { pkPerson.ToString() });

      addDsTable(dt);
    }
  }
}
