/*
 * Restores a document to a history version. ResetHistory loads the document row through
 * DocumentManagerFromHistory and the history row for the same key. When the check-out status
 * allows, it copies file name, size, content type, change date and hash from the history row into
 * the document row and saves it. RevokeResetHistory only reports whether ResetHistory got past its
 * loading step.
 */
namespace ValnoVio.DocumentManager.DataLib {
  using System;
  using System.Data;
  using IDataAccessLayerBase;
  using DocumentManagerBase;

  #region documentation

  public class ResetHistoryDocument: DocumentManagerBaseDataLib, IDocumentManagerDataLib {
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

    private DataTable documentManagerDataTable = null;
    private DataTable documentManagerHistoryDataTable = null;

    public Result ResetHistory(Document document, KeyItem keyItem) {
      GetDaten(new string[] { document.PK.ToString() });
      documentManagerDataTable = DsDaten.Tables["DocumentManagerFromHistory"];
      documentManagerHistoryDataTable = DsDaten.Tables["DocumentManagerHistory"];

      // Both tables must hold exactly one row; otherwise Document_Not_Found_Error is returned.
      if(documentManagerDataTable.Rows.Count == 1 && documentManagerHistoryDataTable.Rows.Count == 1) {
        //Ok!

        var dr = documentManagerDataTable.Rows[0];
        var check = (DocumentStatus)Enum.Parse(typeof(DocumentStatus), Convert.ToString(dr["CheckedOut"]), false);

        Guid? pk_user_check = dr["FK_PersonCheckedOutUser"] != DBNull.Value ? (Guid?)dr["FK_PersonCheckedOutUser"] : null;
        String computername = dr["CheckedOutUserComputername"] as String;

        // The reset is allowed when the document is not checked out, is checked out for migration,
        // or is checked out by the same user on the same computer as recorded in the caller's
        // document. Any other check-out yields Document_Already_Checkedin_Migrated_Erros.
        if(((check == DocumentStatus.NotCheckedOut) ||
            (check == DocumentStatus.CheckedOutForMigration)) ||
            ((check == DocumentStatus.CheckedOut) &&
              (document.CheckedOutInformation_.FK_CheckedOutUser == pk_user_check
               && document.CheckedOutInformation_.CheckedOutComputerName == computername))) {

          var drh = documentManagerHistoryDataTable.Rows[0];
          // keyItem is overwritten with the history row's FK_Document, which gives the caller the
          // key of the restored document.
          keyItem.Key = new Guid(drh["FK_Document"].ToString());
          dr["Filename"] = drh.Field<string>("Filename");
          // Field<int> throws when Filesize is DBNull.
          dr["Filesize"] = drh.Field<int>("Filesize");
          dr["Contenttype"] = drh.Field<string>("Contenttype");
          dr["Aenderungsdatum"] = drh["Aenderungsdatum"];
          dr["Hashcode"] = drh.Field<string>("Hashcode");
          Update();
          return new Result();
        }
        return new Result(TransferArtErrors.Document_Already_Checkedin_Migrated_Erros);
      }
      else
        return new Result(TransferArtErrors.Document_Not_Found_Error);
    }

    public Result RevokeResetHistory(Document document, KeyItem keyItem) {
      if(documentManagerDataTable != null) {
        return new Result();
      }
      return new Result(false);
    }

    #region Konstruktor

    public ResetHistoryDocument() : base() {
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
      documentManagerDataTable = null;
      DataSet dsTemp=new DataSet();

      // Both queries get the same parameter, the key passed to ResetHistory.
      IDataAccessObject oDala = getDataAccessObject("DocumentManagerFromHistory", true);
      IDataAccessObject oDalb = getDataAccessObject("DocumentManagerHistory", true);

      dsTemp.Tables.Add(oDala.GetDaten(param));
      dsTemp.Tables.Add(oDalb.GetDaten(param));

      DsDaten.Clear();
      DsDaten.Merge(dsTemp);

      DsDaten.Merge(DsMetaDaten);
    }

    public void Update() {
      // The edited FromHistory table is written through the DocumentManager data access object in
      // one transaction, rolling back and rethrowing on failure.
      IDataAccessObject oDala = getDataAccessObject("DocumentManager", true);

      try {
        BeginnTran();

        oDala.Update(DsDaten.Tables["DocumentManagerFromHistory"]);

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
