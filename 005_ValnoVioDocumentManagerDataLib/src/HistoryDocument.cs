/*
 * Records a document's current state as a new history version and can undo it. History loads the
 * document row and its existing history rows. It then adds one history row copied from the
 * document row, with the next version number and the caller's key, and saves through Update in one
 * transaction. RevokeHistory reloads the data and deletes that row by key, but only on an instance
 * that has already run History.
 */
namespace ValnoVio.DocumentManager.DataLib {
  using System;
  using System.Data;
  using IDataAccessLayerBase;

  #region documentation

  using DocumentManagerBase;
  public class HistoryDocument: DocumentManagerBaseDataLib, IDocumentManagerDataLib {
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
    /// Both tables are set by History. RevokeHistory needs documentManagerDataTable to be non-null,
    /// which GetDaten on its own never leaves it.
    /// </summary>
    private DataTable documentManagerDataTable = null;
    private DataTable documentManagerHistoryDataTable = null;

    public Result History(Document document, KeyItem keyItem) {
      GetDaten(new string[] { document.PK.ToString() });
      documentManagerDataTable = DsDaten.Tables["DocumentManager"];
      documentManagerHistoryDataTable = DsDaten.Tables["DocumentToDocumentManagerHistory"];

      // Without exactly one document row nothing is written and Document_Not_Found_Error is
      // returned.
      if(documentManagerDataTable.Rows.Count == 1) {
        //Ok!
        int version = 1;

        if(documentManagerHistoryDataTable.Rows.Count == 0) {
          version = 1;
        }
        else {
          // Neue Version
          try {
            // Finds the rows holding the highest version; for example, existing versions 1, 2 and
            // 3 give version 4. If several rows tie at the maximum, or Select throws, the version
            // stays 1.
            DataRow[] maxversion = documentManagerHistoryDataTable.Select(" Version = Max(Version) ");
            if(maxversion.Length == 1) {
              version = Convert.ToInt32(maxversion[0]["Version"]) + 1;
            }
          }
          catch { }
        }

        DataRow newHistoryRow = documentManagerHistoryDataTable.NewRow();
        // The new row's key comes from keyItem, so RevokeHistory can later find it with the same
        // key.
        newHistoryRow["PK_DocumentHistory"] = keyItem.Key;
        newHistoryRow["FK_Document"] = documentManagerDataTable.Rows[0]["PK_Document"];
        newHistoryRow["Version"] = version;
        newHistoryRow["FileName"] = documentManagerDataTable.Rows[0]["FileName"];
        newHistoryRow["FileSize"] = documentManagerDataTable.Rows[0]["FileSize"];
        newHistoryRow["ContentType"] = documentManagerDataTable.Rows[0]["ContentType"];
        newHistoryRow["Anmerkung"] = documentManagerDataTable.Rows[0]["Anmerkung"];
        newHistoryRow["Aenderungsdatum"] = documentManagerDataTable.Rows[0]["Aenderungsdatum"];
        newHistoryRow["FK_PersonCheckedOutUser"] = documentManagerDataTable.Rows[0]["FK_PersonCheckedOutUser"];
        newHistoryRow["HashCode"] = documentManagerDataTable.Rows[0]["HashCode"];
        newHistoryRow["TimeStamp"] = documentManagerDataTable.Rows[0]["TimeStamp"];
        newHistoryRow["FK_User"] = documentManagerDataTable.Rows[0]["FK_User"];
        documentManagerHistoryDataTable.Rows.Add(newHistoryRow);
        // Update writes the document table and the history table in the same transaction, so the
        // added row is saved together with any change to the document row.
        Update();
        return new Result();
      }
      else
        return new Result(TransferArtErrors.Document_Not_Found_Error);
    }

    public Result RevokeHistory(Document document, KeyItem keyItem) {
      if(documentManagerDataTable != null) {
        GetDaten(new string[] { document.PK.ToString() });

        documentManagerHistoryDataTable = DsDaten.Tables["DocumentToDocumentManagerHistory"];
        // An empty history table yields Result(false). A key that matches no row still yields
        // success, without writing anything.
        if(documentManagerHistoryDataTable.Rows.Count > 0) {
          var dr = DsDaten.Tables["DocumentToDocumentManagerHistory"].Rows.Find(keyItem.Key);
          if(dr != null) {
            dr.Delete();
            Update();
          }
          return new Result();
        }
      }
      return new Result(false);
    }

    #region Konstruktor

    public HistoryDocument() : base() {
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

      // Both queries receive the same parameter, the document key, and their tables are merged
      // into a cleared DsDaten together with the meta data.
      IDataAccessObject oDala = getDataAccessObject("DocumentManager",true);
      IDataAccessObject oDalb = getDataAccessObject("DocumentToDocumentManagerHistory", true);

      dsTemp.Tables.Add(oDala.GetDaten(param));
      dsTemp.Tables.Add(oDalb.GetDaten(param));

      DsDaten.Clear();
      DsDaten.Merge(dsTemp);

      DsDaten.Merge(DsMetaDaten);
    }

    public void Update() {
      IDataAccessObject oDala = getDataAccessObject("DocumentManager", true);
      IDataAccessObject oDalb = getDataAccessObject("DocumentManagerHistory", true);

      try {
        BeginnTran();

        oDala.Update(DsDaten.Tables["DocumentManager"]);
        oDalb.Update(DsDaten.Tables["DocumentToDocumentManagerHistory"]);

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
