/*
 * Fills DsDaten with the meta data only, since the temporary set it merges stays empty. Update
 * opens and commits a transaction without writing any rows, and GetMetaDaten installs an empty
 * meta DataSet.
 */
namespace ValnoVio.DocumentManager.DataLib {
  using System;
  using System.Data;
  using IDataAccessLayerBase;

  #region documentation

  public class DocumentManager: DocumentManagerBaseDataLib, IDocumentManagerDataLib {
    #region member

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

    #region Konstruktor

    public DocumentManager() : base() {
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

      // Clearing first removes rows left from earlier loads before the meta data is merged in.
      DsDaten.Clear();
      DsDaten.Merge(dsTemp);

      DsDaten.Merge(DsMetaDaten);
    }

    public void Update() {
      try {
        BeginnTran();

        CommitTran();
      } catch(Exception ex) {
        RollBackTran();
        throw ex;
      }
    }
    #endregion
  }
  #endregion
}
