/*
 * Loads, edits and saves the season table. GetMetaDaten puts season data into the shared meta set.
 * GetDaten replaces DsDaten's contents and sets column defaults for new rows, and Update writes
 * that table back in a transaction. DtHilSaison and Get_FK_AktuelleSaison query the data source on
 * every call instead of caching.
 */
using System;
using System.Data;

using ValnoVio.eCInterfaces;
using BusinessLayerBase;
using DataAccessLayerBase;
using IDataAccessLayerBase;

using Midetec.Core.Data;



using Midetec.eCMessages;

namespace Midetec.eCLib
{
  /// <summary>
  /// Klasse zum Erstellen des Datenmodells
  /// </summary>

  public class KonZertSaison : eCDataLib, IDataLib
  {
    #region Felder

    private static DataSet _dsMeta;

    #endregion

    #region überschriebene Eigenschaften

    protected override DataSet _DsMeta { get { return _dsMeta; } set { _dsMeta = value; } }

    #endregion

    #region Konstanten
    public const string DataTableName = "KonZertSaison";


    #endregion
    #region Properties
    /// <summary>
    /// gibt die Hilfstabelle für Saison zurück
    /// </summary>
    public DataTable DtHilSaison
    {
      get
      {        
        // A new query runs each time the property is read, so callers should keep the result
        // rather than read it repeatedly.
        return GetAlleKonZertSaisonen("Saison");
      }
    }
    #endregion

    #region Implementierung Interface IDataLib

    public KonZertSaison() { }

    public override void GetMetaDaten()
    {
      DsMeta = new DataSet();
      DataSet dsMeta = this.DsMeta;

      dsMeta.Tables.Add(GetKonZertSaison(new string[] { DataTableName, "", "" }));

    }

    public void GetDaten(string[] param)
    {
      DataSet ds = new DataSet();
      IDataAccessObject daoKonZertSaison = getDataAccessObject(DataTableName);
      ds.Tables.Add(daoKonZertSaison.GetDaten(param));

      // New rows start as not current and with the certificate display enabled unless the caller
      // sets these values.
      ds.Tables[DataTableName].Columns["Aktuell"].DefaultValue = 0;
      ds.Tables[DataTableName].Columns["AnzeigeZertifikateML"].DefaultValue = true;

      // Clearing before the merge drops rows from an earlier GetDaten call, so only the new
      // parameter's rows remain.
      DsDaten.Clear();
      DsDaten.Merge(ds);
    }

    public string Get_FK_AktuelleSaison()
    {
      IDataAccessObject daoKonZertSaison = getDataAccessObject("KonZertSaison_Aktuell");

      using (DataTable dtKonZertSaison = daoKonZertSaison.GetDaten())
      {
        // Reads PK_KonZertSaison from the first row of the current-season query and returns it as
        // a string.
        return dtKonZertSaison.FieldWithCheck<Guid>("PK_KonZertSaison", 0, new Guid()).ToString();
      }      
    }

    public void Update()
    {
      try
      {
        IDataAccessObject daoKonZertSaison = getDataAccessObject(DataTableName, true);
        // The save runs in a transaction; on any error it is rolled back and rethrown with
        // "throw;", which keeps the original stack trace.
        BeginnTran();
        daoKonZertSaison.Update(DsDaten.Tables[DataTableName]);
        CommitTran();
      }
      catch { RollBackTran(); throw; }
    }
    #endregion
  }
}
