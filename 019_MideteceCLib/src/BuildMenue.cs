/*
 * Loads menu rows from the BuildMenue access object into DsDaten, replacing earlier rows and
 * adding the metadata tables; it builds no metadata and writes nothing back.
 */
using System;
using System.Data;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
  public class BuildMenue : eCLib.eCDataLib, IDataLib
  {
    private static DataSet _dsMeta;

    protected override DataSet _DsMeta { get => _dsMeta; set => _dsMeta = value; }

    public BuildMenue()
    {
     }
    public override void GetMetaDaten()
    {
      try
      {

      }
      catch (Exception ex)
      {
        throw ex;
      }
    }
    public void GetDaten(string[] param)
    {
      DataSet ds = new DataSet();
      try
      {
        IDataAccessLayerBase.IDataAccessObject da = getDataAccessObject("BuildMenue");
        da.User = User;
        ds.Tables.Add(da.GetDaten(param));

        // Clearing first keeps rows of a previous call out of the merge.
        DsDaten.Clear();
        DsDaten.Merge(ds);
        DsDaten.Merge(DsMetaDaten);
      }
      catch (Exception ex)
      {
        throw ex;
      }

    }
    public void Update()
    {
    }
  }
}
