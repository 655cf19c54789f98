/*
 * Data access for the DienstEinstellungen records. GetDaten loads one table through the data
 * access object of that name into DsDaten and merges in the meta data. Update writes the first
 * table of DsDaten back inside a transaction, rolling back and rethrowing on failure. GetMetaDaten
 * only installs an empty meta DataSet.
 */
#region



#endregion

namespace ValnoVio.DocumentManager.DataLib {
  using System;
  using System.Data;
  using IDataAccessLayerBase;

  #region documentation

  public class DienstEinstellungen: DocumentManagerBaseDataLib, IDocumentManagerDataLib {
    #region member

    /// <summary>
    /// Shared by every instance of this class; the base DsMeta setter stores the meta set here only
    /// outside web apps.
    /// </summary>
    private static DataSet _dsMeta;

    protected override DataSet _DsMeta {
      get {
        return _dsMeta;
      }
      set {
        _dsMeta = value;
      }
    }

    #endregion

    # region constants

    #endregion

    #region Konstruktor

    public DienstEinstellungen() : base() {
    }

    #endregion

    #region public methodes

    public override void GetMetaDaten() {
      DsMeta = new DataSet();

      DataSet dsTemp = DsMeta;

      try {
      }
      catch(Exception ex) {
        throw ex;
      }
    }

    public void GetDaten(String[] param) {
      DataSet dsTemp=new DataSet();

      try {
        IDataAccessObject oDal = getDataAccessObject("DienstEinstellungen");

        dsTemp.Tables.Add(oDal.GetDaten(param));

        DsDaten.Clear();
        DsDaten.Merge(dsTemp);

        DsDaten.Merge(DsMetaDaten);
      } catch(Exception ex) {
        throw ex;
      }
    }

    public void Update() {
      IDataAccessObject oDal = getDataAccessObject("DienstEinstellungen", true);

      try {
        BeginnTran();
        oDal.Update(DsDaten.Tables[0]);
        CommitTran();
      } catch(Exception ex) {
        RollBackTran();
        throw ex;
      }
    }

    #endregion

    #region private methodes

    #endregion
  }
  #endregion
}
