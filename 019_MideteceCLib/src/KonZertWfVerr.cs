/*
 * Loads one table through the base helper with the caller's parameters. GetMetaDaten only replaces
 * the shared meta set with an empty DataSet, and Update saves nothing.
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

  public class KonZertWfVerr : eCDataLib, IDataLib
  {
    #region Felder

    private static DataSet _dsMeta;

    #endregion

    #region überschriebene Eigenschaften

    protected override DataSet _DsMeta { get { return _dsMeta; } set { _dsMeta = value; } }

    #endregion

    #region Implementierung Interface IDataLib

    public KonZertWfVerr() { }

    public override void GetMetaDaten()
    {
      DsMeta = new DataSet();
      DataSet dsMeta = this.DsMeta;

    }

    public void GetDaten(String[] param)
    {
      addDsTable("KonZertWfVerr", param);
    }

    public void Update()
    {  
    }
    #endregion
  }
}
