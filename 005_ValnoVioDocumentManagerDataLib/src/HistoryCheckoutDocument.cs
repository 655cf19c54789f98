/*
 * Checks that a history entry exists for a document. HistoryCheckOut loads the
 * DocumentManagerHistory rows for the document's key into DsDaten and succeeds only when exactly
 * one row comes back. RevokeHistoryCheckout always succeeds without touching any data.
 */
namespace ValnoVio.DocumentManager.DataLib {
  using System;
  using System.Data;
  using IDataAccessLayerBase;

  #region documentation

  using DocumentManagerBase;
  public class HistoryCheckoutDocument: DocumentManagerBaseDataLib, IDocumentManagerDataLib {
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

    /// <summary>
    /// Set by HistoryCheckOut and cleared at the start of every GetDaten.
    /// </summary>
    private DataTable documentManagerDataTable = null;

    public Result HistoryCheckOut(Document document) {
      GetDaten(new string[] { document.PK.ToString() });
      documentManagerDataTable = DsDaten.Tables["DocumentManagerHistory"];

      // Zero rows and several rows both report Document_Not_Found_Error.
      if(documentManagerDataTable.Rows.Count == 1) {
        //Ok!
        return new Result();
      }
      else
        return new Result(TransferArtErrors.Document_Not_Found_Error);
    }

    public Result RevokeHistoryCheckout(Document document) {
      return new Result();
    }

    #region Konstruktor

    public HistoryCheckoutDocument() : base() {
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

    /// <summary>
    /// The document key is the only query parameter; the loaded table and the meta data are merged
    /// into a cleared DsDaten.
    /// </summary>
    public void GetDaten(String[] param) {
      documentManagerDataTable = null;
      DataSet dsTemp=new DataSet();


      IDataAccessObject oDal = getDataAccessObject("DocumentManagerHistory", true);

      dsTemp.Tables.Add(oDal.GetDaten(param));

      DsDaten.Clear();
      DsDaten.Merge(dsTemp);

      DsDaten.Merge(DsMetaDaten);
    }

    public void Update() {
      IDataAccessObject oDal = getDataAccessObject("DocumentManagerHistory", true);

      try {
        BeginnTran();

        oDal.Update(DsDaten.Tables["DocumentManager"]);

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
