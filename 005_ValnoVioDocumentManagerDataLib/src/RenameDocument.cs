/*
 * Renames a stored document. Rename loads the document row by key and sets its file name and
 * content type from the RenameItem. It saves the row in a transaction only when the document is
 * not checked out.
 */
namespace ValnoVio.DocumentManager.DataLib {
  using System;
  using System.Data;
  using IDataAccessLayerBase;
  using System.IO;


  #region documentation

  using DocumentManagerBase;
  public class RenameDocument: DocumentManagerBaseDataLib, IDocumentManagerDataLib {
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
    /// Set by Rename and cleared by every GetDaten.
    /// </summary>
    private DataTable documentManagerDataTable = null;

    public Result Rename(Document document, KeyItem keyItem) {
      GetDaten(new string[] { document.PK.ToString() });
      documentManagerDataTable = DsDaten.Tables["DocumentManager"];
      
      if(documentManagerDataTable.Rows.Count == 1) {
        //Ok!

        DataRow dr = documentManagerDataTable.Rows[0];
        // keyItem must be a RenameItem; otherwise the cast throws.
        dr["Filename"] = ((RenameItem)keyItem).RenameName;
        // The content type is the extension without dots, so "report.v2.PDF" gives "PDF"; a name
        // without an extension gives an empty string.
        dr["ContentType"] = Path.GetExtension(((RenameItem)keyItem).RenameName).Replace(".", "");
        // The CheckedOut column's text must parse as a DocumentStatus name or number, matched
        // case-sensitively; otherwise Enum.Parse throws.
        var checkedOut = (DocumentStatus)Enum.Parse(typeof(DocumentStatus),Convert.ToString(dr["CheckedOut"]),false);
        if(checkedOut == DocumentStatus.NotCheckedOut) {
          Update();
          return new Result();
        }
        // When the document is checked out, the new name stays changed in DsDaten but is not
        // saved.
        return new Result(TransferArtErrors.Document_Already_Checkedin_Migrated_Erros);
      }
      else
        return new Result(TransferArtErrors.Document_Not_Found_Error);
    }

    #region Konstruktor

    public RenameDocument() : base() {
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

      IDataAccessObject oDal = getDataAccessObject("DocumentManager", true);
      dsTemp.Tables.Add(oDal.GetDaten(param));

      DsDaten.Clear();
      DsDaten.Merge(dsTemp);

      DsDaten.Merge(DsMetaDaten);
    }

    public void Update() {
      IDataAccessObject oDalA = getDataAccessObject("DocumentManager", true);

      try {
        BeginnTran();

        oDalA.Update(DsDaten.Tables["DocumentManager"]);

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
