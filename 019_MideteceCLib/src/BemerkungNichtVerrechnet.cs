/*
 * Holds no data: GetMetaDaten only replaces the shared meta set with an empty DataSet, and
 * GetDaten and Update do nothing.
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

  public class BemerkungNichtVerrechnet : eCDataLib, IDataLib
  {
    #region Felder

    private static DataSet _dsMeta;

    #endregion

    #region überschriebene Eigenschaften

    /// <summary>
    /// Exposes the static field, so every instance of this class shares the same meta DataSet.
    /// </summary>
    protected override DataSet _DsMeta { get { return _dsMeta; } set { _dsMeta = value; } }

    #endregion

    #region Implementierung Interface IDataLib

    public BemerkungNichtVerrechnet() { }

    public override void GetMetaDaten()
    {
      DsMeta = new DataSet();
      DataSet dsMeta = this.DsMeta;

      try
      {
      }
      catch (Exception ex) { throw ex; }
    }

    public void GetDaten(String[] param)
    {
    }

    public void Update() { }
    #endregion
  }
}
