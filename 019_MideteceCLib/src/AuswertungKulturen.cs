/*
 * Loads product and variety evaluation tables with the caller's parameters and adds a season table
 * with a checked column once. The meta data stays empty, and Update saves nothing.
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

  public class AuswertungKulturen : eCDataLib, IDataLib
  {
    #region Felder

    private static DataSet _dsMeta;

    #endregion

    #region überschriebene Eigenschaften

    /// <summary>
    /// Exposes the static field, so all instances of this class share one meta DataSet.
    /// </summary>
    protected override DataSet _DsMeta { get { return _dsMeta; } set { _dsMeta = value; } }

    #endregion

    #region Implementierung Interface IDataLib

    public AuswertungKulturen() { }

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
      try
      {
        addDsTable("AuswertungKulturenProdukte", param);
        addDsTable("AuswertungKulturenSorten", param);

        // Added only when it is missing, so repeated GetDaten calls keep the existing season table
        // and its Checked values instead of adding a second copy.
        if (!DsDaten.Tables.Contains("Saison"))
        {
          // Saison einmalig im BusinessLayer reinholen, um ein übersteuern im DataAccessLayer zu verhindern
          DataTable dt = GetKonZertSaison(new String[]{"Saison"}, true);
          InsertCheckedColumn(dt);

          dt.TableName = "Saison";
          DsDaten.Tables.Add(dt);
        }
      }
      catch (Exception ex) { throw ex; }
    }

    public void Update() { }
    #endregion
  }
}
