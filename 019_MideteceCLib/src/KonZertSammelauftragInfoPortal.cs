/*
 * Loads the info-portal table of a collective order through the base helper and writes the first
 * table of DsDaten back in a transaction. GetMetaDaten does nothing, so the meta set is left as it
 * is.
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

  public class KonZertSammelauftragInfoPortal : eCDataLib, IDataLib
  {
    #region Felder

    private static DataSet _dsMeta;

    #endregion

    #region überschriebene Eigenschaften

    protected override DataSet _DsMeta { get { return _dsMeta; } set { _dsMeta = value; } }

    #endregion

    #region Implementierung Interface IDataLib

    public KonZertSammelauftragInfoPortal() { }

    public override void GetMetaDaten()
    {

    }

    public void GetDaten(String[] param)
    {
      addDsTable("KonZertSammelauftragInfoPortal", param);
    }

    public void Update()
    {
      IDataAccessObject iDaoInfoPortal = getDataAccessObject("KonZertSammelauftragInfoPortal", true);

      try
      {
        BeginnTran();
        // Saves Tables[0], which relies on the info-portal table being the first table in DsDaten.
        iDaoInfoPortal.Update(DsDaten.Tables[0]);
        CommitTran();
      }
      catch
      {
        RollBackTran();
        throw;
      }
    }
    #endregion
  }
}
