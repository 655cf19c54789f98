/*
 * Creates a new history version of a document, starting from one of its history entries, and gives
 * the caller a Document rebuilt from the current document row. History looks up the entry whose
 * key is in the transfer item's document, then loads the referenced document, its history rows and
 * its link rows. It appends a copied history row with the next version number, saves only the
 * history table, and replaces transferItem.Document_. RevokeHistory deletes a history row by key,
 * but only on an instance where History found its entry.
 */
namespace ValnoVio.DocumentManager.DataLib {
  using System;
  using DocumentManagerBase;
  using System.Data;
  using IDataAccessLayerBase;

  #region documentation

  using FilemanagerFormKey = global::DocumentManagerBase.FilemanagerFormKey;
  public class HistoryResetCopyDocument: DocumentManagerBaseDataLib, IDocumentManagerDataLib {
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
    /// Set by History. RevokeHistory treats a non-null documentToDocumentManagerHistoryDataTable as
    /// the sign that History found its entry.
    /// </summary>
    private DataTable documentManagerHistoryDataTable = null;
    private DataTable documentToDocumentManagerHistoryDataTable = null;
    private DataTable documentManagerDataTable = null;

    public Result History(TransferItem transferItem, KeyItem keyItem) {
      Document document = transferItem.Document_;

      // The document's PK is used here as a history entry key. Exactly one matching history row is
      // required; otherwise Document_Not_Found_Error is returned.
      DataTable dtHistoryData = GetHistoryData(document.PK.Value);
      if(dtHistoryData.Rows.Count == 1) {
        var fkDocument = dtHistoryData.Rows[0].Field<Guid>("FK_Document");

        // Everything after this works on the document the history entry points to, not on the key
        // passed in.
        GetDaten(new string[] { fkDocument.ToString() });

        // An empty key is replaced with a new Guid. Without a keyItem the history row gets a new
        // Guid of its own.
        if(keyItem != null)
          if(keyItem.Key == Guid.Empty)
            keyItem.Key = Guid.NewGuid();

        documentManagerDataTable = DsDaten.Tables["DocumentManager"];
        documentManagerHistoryDataTable = DsDaten.Tables["DocumentManagerHistory"];
        documentToDocumentManagerHistoryDataTable = DsDaten.Tables["DocumentToDocumentManagerHistory"];

        if(documentManagerDataTable.Rows.Count == 1) {
          //Ok!
          int version = 1;

          if(documentToDocumentManagerHistoryDataTable.Rows.Count == 0) {
            version = 1;
          }
          else {
            // Neue Version
            try {
              // Highest existing version plus one; for example, versions 1 and 2 give 3. A tie at
              // the maximum or a failing Select leaves the version at 1. The version is read from
              // the link table, while the new row goes to DocumentManagerHistory.
              DataRow[] maxversion = documentToDocumentManagerHistoryDataTable.Select(" Version = Max(Version) ");
              if(maxversion.Length == 1) {
                version = Convert.ToInt32(maxversion[0]["Version"]) + 1;
              }
            }
            catch { }
          }

          DataRow newHistoryRow = documentManagerHistoryDataTable.NewRow();
          newHistoryRow["PK_DocumentHistory"] = keyItem != null ? keyItem.Key : Guid.NewGuid();
          newHistoryRow["FK_Document"] = documentManagerDataTable.Rows[0]["PK_Document"];
          newHistoryRow["Version"] = version;
          var filename = documentManagerDataTable.Rows[0].Field<string>("FileName");
          newHistoryRow["FileName"] = filename;
          // Field<int> here, and for FK_FilemanagerForm below, throws when the column holds
          // DBNull.
          var fileSize = documentManagerDataTable.Rows[0].Field<int>("FileSize");
          newHistoryRow["FileSize"] = fileSize;
          newHistoryRow["ContentType"] = documentManagerDataTable.Rows[0].Field<string>("ContentType");
          newHistoryRow["Anmerkung"] = documentManagerDataTable.Rows[0].Field<string>("Anmerkung");
          var aenderungsdatum = documentManagerDataTable.Rows[0].Field<DateTime?>("Aenderungsdatum");
          newHistoryRow["Aenderungsdatum"] = aenderungsdatum;
          newHistoryRow["FK_PersonCheckedOutUser"] = documentManagerDataTable.Rows[0]["FK_PersonCheckedOutUser"];
          newHistoryRow["HashCode"] = documentManagerDataTable.Rows[0].Field<string>("HashCode");
          newHistoryRow["TimeStamp"] = documentManagerDataTable.Rows[0]["TimeStamp"];
          newHistoryRow["FK_User"] = documentManagerDataTable.Rows[0]["FK_User"];
          var fk_filemanagerForm = documentManagerDataTable.Rows[0].Field<int>("FK_FilemanagerForm");
          FilemanagerFormKey fk_filemanagerFormKey = 0;
          // -1 maps to nichtSetzen and 0 maps to RechnungAnderes; any other number is cast
          // directly, so 3 becomes (FilemanagerFormKey)3.
          if(fk_filemanagerForm == -1)
            fk_filemanagerFormKey = FilemanagerFormKey.nichtSetzen;
          else if(fk_filemanagerForm == 0)
            fk_filemanagerFormKey = FilemanagerFormKey.RechnungAnderes;
          else
            fk_filemanagerFormKey = (FilemanagerFormKey)fk_filemanagerForm;

          documentManagerHistoryDataTable.Rows.Add(newHistoryRow);
          // Update saves only DocumentManagerHistory, so the new row is stored before the returned
          // Document is built.
          Update();

          // The replacement keeps the referenced document's key, name, size and change date, and
          // carries check-out information for the current user and machine. Aenderungsdatum.Value
          // throws if the change date is null.
          var newDocument = new Document(
                          fkDocument,
                          filename,
                          fileSize,
                          aenderungsdatum.Value,
                          GetCheckedOutInformation(),
                          fk_filemanagerFormKey);


          transferItem.Document_ = newDocument;

          return new Result();
        }
      }
      return new Result(TransferArtErrors.Document_Not_Found_Error);
    }

    private CheckedOutInformation GetCheckedOutInformation() {
      // new Guid throws if PK_Person is not a Guid string.
      var userID = new Guid(DataLib.DocumentManagerBaseDataLib.Ticket.User.PK_Person);
      var computername = Environment.MachineName;
      return new CheckedOutInformation(userID, computername);
    }

    public Result RevokeHistory(Document document, KeyItem keyItem) {
      if(documentToDocumentManagerHistoryDataTable != null) {
        GetDaten(new string[] { document.PK.ToString() });

        // The table read here is DocumentManagerHistory, the one History added its row to.
        // Rows.Find looks up keyItem.Key in that table's primary key.
        documentToDocumentManagerHistoryDataTable = DsDaten.Tables["DocumentManagerHistory"];
        if(documentToDocumentManagerHistoryDataTable.Rows.Count > 0) {
          var dr = DsDaten.Tables["DocumentManagerHistory"].Rows.Find(keyItem.Key);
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

    public HistoryResetCopyDocument() : base() {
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
    /// Loads the history entry for one key directly through the DocumentManagerHistory data access
    /// object, without touching DsDaten.
    /// </summary>
    public DataTable GetHistoryData(Guid pk_DocumentHistory) {
      IDataAccessObject oDalHistory = getDataAccessObject("DocumentManagerHistory", true);
      return oDalHistory.GetDaten(new string[] { pk_DocumentHistory.ToString() });
    }

    /// <summary>
    /// All three queries get the same parameter, and DsDaten is cleared first, so each load
    /// replaces the previous one.
    /// </summary>
    public void GetDaten(String[] param) {
      DataSet dsTemp=new DataSet();

      IDataAccessObject oDala = getDataAccessObject("DocumentManager", true);
      IDataAccessObject oDalb = getDataAccessObject("DocumentManagerHistory", true);
      IDataAccessObject oDalc = getDataAccessObject("DocumentToDocumentManagerHistory", true);

      dsTemp.Tables.Add(oDala.GetDaten(param));
      dsTemp.Tables.Add(oDalb.GetDaten(param));
      dsTemp.Tables.Add(oDalc.GetDaten(param));

      DsDaten.Clear();
      DsDaten.Merge(dsTemp);

      DsDaten.Merge(DsMetaDaten);
    }

    public void Update() {
      IDataAccessObject oDalb = getDataAccessObject("DocumentManagerHistory", true);

      try {
        BeginnTran();
        oDalb.Update(DsDaten.Tables["DocumentManagerHistory"]);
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
