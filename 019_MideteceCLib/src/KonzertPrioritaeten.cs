/*
 * Loads and saves the priority table. GetMetaDaten puts the priority lookup into the shared meta
 * set. GetDaten replaces DsDaten's contents with the DAO result, and Update writes the first table
 * back in a transaction that is rolled back on error.
 */
using System;
using System.Data;

using ValnoVio.eCInterfaces;
using BusinessLayerBase;
using DataAccessLayerBase;
using IDataAccessLayerBase;


using Midetec.eCMessages;

namespace Midetec.eCLib
{
  /// <summary>
  /// Klasse zum Erstellen des Datenmodells
  /// </summary>

  public class KonZertPrioritaeten : eCDataLib, IDataLib
  {
    #region Felder

    private static DataSet _dsMeta;

    #endregion

    #region überschriebene Eigenschaften

    protected override DataSet _DsMeta { get { return _dsMeta; } set { _dsMeta = value; } }

    #endregion

    #region Implementierung Interface IDataLib

    public KonZertPrioritaeten() { }

    public override void GetMetaDaten()
    {
      DsMeta = new DataSet();
      DataSet dsMeta = this.DsMeta;

      try
      {
        dsMeta.Tables.Add(GetHilfsDaten("KonZertPrioritaeten", StDeletedRow.Show));
      }
      catch (Exception ex) { throw ex; }
    }

    public void GetDaten(String[] param)
    {
      DataSet ds = new DataSet();
      try
      {
        IDataAccessObject iDao = getDataAccessObject("KonZertPrioritaeten");
        ds.Tables.Add(iDao.GetDaten(param));
        // Clearing before the merge leaves only the rows of the current parameters in DsDaten.
        this.DsDaten.Clear();
        this.DsDaten.Merge(ds);
      }
      catch (Exception ex) { throw ex; }
    }

    public void Update()
    {
      IDataAccessObject iDao = getDataAccessObject("KonZertPrioritaeten", true);

      try
      {
        BeginnTran();
        // Tables[0] is the only table GetDaten places in DsDaten, so this is the priority table.
        iDao.Update(DsDaten.Tables[0]);
        CommitTran();
      }
      catch (Exception ex)
      {
        RollBackTran();
        throw ex;
      }
    }
    #endregion
  }
}
