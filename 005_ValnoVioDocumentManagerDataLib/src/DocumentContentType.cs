/*
 * Holds the table of document content types. GetDaten loads all of them, prepares the key column
 * for locally added rows and stores the table in DsDaten under the name DocumentContentType.
 * Update writes that table back in a transaction. CheckReadOnlyContentType uses a fresh instance
 * to look up the ReadOnly flag for one document's content type.
 */
namespace ValnoVio.DocumentManager.DataLib {
  using System;
  using System.Data;
  using IDataAccessLayerBase;

  #region documentation

  public class DocumentContentType: DocumentManagerBaseDataLib, IDocumentManagerDataLib {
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

    public DocumentContentType() : base() {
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

      IDataAccessObject oDal = getDataAccessObject("DocumentContentTypeAll", true);
      DataTable documentContentTypeDataTable = oDal.GetDaten(param);
      // Rows added locally get keys -1, -2, -3 and so on, since the seed and the step are both -1.
      documentContentTypeDataTable.Columns["PK_DocumentContentType"].AutoIncrement = true;
      documentContentTypeDataTable.Columns["PK_DocumentContentType"].AutoIncrementSeed = -1;
      documentContentTypeDataTable.Columns["PK_DocumentContentType"].AutoIncrementStep = -1;
      // The table is renamed so that Update and CheckReadOnlyContentType find it as
      // DocumentContentType, whatever name the data access object gave it.
      documentContentTypeDataTable.TableName = "DocumentContentType";

      dsTemp.Tables.Add(documentContentTypeDataTable);

      DsDaten.Clear();
      DsDaten.Merge(dsTemp);

      DsDaten.Merge(DsMetaDaten);
    }

    public void Update() {
      IDataAccessObject oDal = getDataAccessObject("DocumentContentType", true);

      try {
        BeginnTran();
        oDal.Update(DsDaten.Tables["DocumentContentType"]);
        CommitTran();
      } catch(Exception ex) {
        RollBackTran();
        throw ex;
      }
    }

    /// <summary>
    /// True when the document's content type (its extension, as stored in ContentType) is marked
    /// ReadOnly: such documents are fetched as latest version instead of being checked out.
    /// </summary>
    public static bool CheckReadOnlyContentType(ValnoVio.DocumentManagerBase.Document document) {
      // Each call loads the whole content type table again through a new instance; nothing is kept
      // between calls.
      DocumentContentType documentContentType = new DocumentContentType();
      documentContentType.GetDaten(new string[] { });
      DataTable dataTable = documentContentType.DsDaten.Tables["DocumentContentType"];
      // A missing table, a table without a ReadOnly column, or a document with no content type all
      // count as not read-only.
      if (dataTable == null || !dataTable.Columns.Contains("ReadOnly") || String.IsNullOrEmpty(document.ContentType))
        return false;

      foreach (DataRow dataRow in dataTable.Rows) {
        // Names compare case-insensitively, so a document type "PDF" matches a row holding "pdf".
        // The first matching row decides, and a DBNull ReadOnly value reads as false.
        if (String.Equals(Convert.ToString(dataRow["ContentType"]), document.ContentType, StringComparison.OrdinalIgnoreCase))
          return dataRow["ReadOnly"] != DBNull.Value && Convert.ToBoolean(dataRow["ReadOnly"]);
      }
      return false;
    }
    #endregion
  }
  #endregion
}
