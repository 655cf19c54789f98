/*
 * Looks up a document row by primary key, first among current documents and then in history, and
 * keeps the matching table so typed column values can be read from it. The constructor sets
 * LoadDocumentMode_, IsHistoryDocument and LoadData_ according to which lookup matched. LoadData
 * reads one column of the single row. LoadDataObject reads a column from every row of the group
 * table, which only the current-document lookup fills.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ValnoVio.DocumentManager.DataLib;
using ValnoVio.DocumentManagerBase;

namespace ValnoVio.DocumentManager
{
  public class LoadDocument
  {
    bool isHistoryDocument = false;
    DataTable loadDocumentDataTable;
    DataTable loadDocumentObjectDataTable;
    LoadDocumentMode loadDocumentMode_;
    bool loadData_;
    
    public bool LoadData_
    {
      get { return loadData_; }
      set { loadData_ = value; }
    }

    public bool IsHistoryDocument
    {
      get { return isHistoryDocument; }
      set { isHistoryDocument = value; }
    }

    public LoadDocument(Guid? pk)
    {
      // A null pk, or no single match in either table, leaves LoadData_ false and both tables
      // null, so callers check LoadData_ before calling LoadData.
      if (!CheckDocument(pk))
      {
        CheckDocumentHistory(pk);
      }
    }

    bool CheckDocument(Guid? pk)
    {
      DataLib.CheckDocument checkDocument = new DataLib.CheckDocument();
      if (pk.HasValue)
      {
        checkDocument.GetDaten(new string[] { pk.ToString() });
        // Exactly one row counts as found; zero rows or several rows fall through to the history
        // lookup.
        if (checkDocument.DsDaten.Tables["CheckDocument"].Rows.Count == 1)
        {
          loadDocumentMode_ = LoadDocumentMode.Document;
          loadDocumentDataTable = checkDocument.DsDaten.Tables["CheckDocument"];
          loadDocumentObjectDataTable = checkDocument.DsDaten.Tables["CheckDocumentGruppe"];
          loadData_ = true;
          return true;
        }
      }
      return false;
    }

    void CheckDocumentHistory(Guid? pk)
    {
      CheckDocumentHistory checkDocument = new CheckDocumentHistory();
      if (pk.HasValue)
      {
        checkDocument.GetDaten(new string[] { pk.ToString() });
        if (checkDocument.DsDaten.Tables["DocumentManagerHistory"].Rows.Count == 1)
        {
          loadDocumentMode_ = LoadDocumentMode.History;
          loadDocumentDataTable = checkDocument.DsDaten.Tables["DocumentManagerHistory"];
          isHistoryDocument = true;
          loadData_ = true;
        }
      }
    }

    public LoadDocumentMode LoadDocumentMode_
    {
      get { return loadDocumentMode_; }
      set { loadDocumentMode_ = value; }
    }

    public T LoadData<T>(string columnName)
    {
      // Returns default(T) for an unknown column, a row count other than one, or a DBNull value.
      // Otherwise it unboxes the stored value, so T must match the column type exactly; an int
      // column cannot be read as long.
      if (loadDocumentDataTable.Columns.Contains(columnName) && loadDocumentDataTable.Rows.Count == 1)
      {
        if (loadDocumentDataTable.Rows[0][columnName] != DBNull.Value)
        {
          return (T)loadDocumentDataTable.Rows[0][columnName];
        }
      }

      return default(T);
    }

    public List<T> LoadDataObject<T>(string columnName)
    {
      // An unknown column yields null, not an empty list.
      if (loadDocumentObjectDataTable.Columns.Contains(columnName))
      {
        List<T> valueList = new List<T>();
        foreach (DataRow dataRow in loadDocumentObjectDataTable.Rows)
        {
          valueList.Add((T)dataRow[columnName]);
        }

        return valueList;
      }

      return null;
    }
  }
}
