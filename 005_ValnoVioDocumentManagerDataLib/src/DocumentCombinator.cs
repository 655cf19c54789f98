/*
 * Loads DocumentCombinator rows into DsDaten through the data access object of that name, and
 * unlike the sibling classes does not merge the meta data afterwards. GetMetaDaten replaces the
 * meta DataSet with an empty one, and Update writes nothing.
 */
namespace ValnoVio.DocumentManager.DataLib {
  using System;
  using System.Data;
  using IDataAccessLayerBase;

  #region documentation

  public class DocumentCombinator: DocumentManagerBaseDataLib, IDocumentManagerDataLib {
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

    public DocumentCombinator() : base() {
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
        IDataAccessObject oDal = getDataAccessObject("DocumentCombinator");
        dsTemp.Tables.Add(oDal.GetDaten(param));

        // Clearing before the merge drops rows from any earlier load, so DsDaten holds only the
        // latest result.
        DsDaten.Clear();
        DsDaten.Merge(dsTemp);
      } catch(Exception ex) {
        throw ex;
      }
    }

    public void Update() {
      try {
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
