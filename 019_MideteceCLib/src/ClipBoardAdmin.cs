/*
 * Edits clipboard types and their items. GetDaten reloads all types and then the items of the
 * empty type key, sets name defaults for new rows, and adds four in-memory check columns to the
 * item table once. GetClipBoardItemsZuClipBoardTypes fetches a type's items only when none are
 * cached and filters the item view to that type. Update writes types before items in one
 * transaction.
 */
using System;
using System.Data;
using ValnoVio.eCInterfaces;


namespace Midetec.eCLib
{
  public class ClipBoardAdmin : eCDataLib, IDataLib
  {
    private static DataSet _dsMeta;

    protected override DataSet _DsMeta { get => _dsMeta; set => _dsMeta = value; }

    public ClipBoardAdmin()
    { }


    // Laden aller Metadaten
    public override void GetMetaDaten()
    {
      DsMeta = new DataSet();
    }

    // Lädt alle ClipBoardTypes und die Items zum leeren ClipBoardType.
    public void GetDaten(string[] param)
    {
      DsDaten.Clear();


      // Die ClipBoardTypen
      IDataAccessLayerBase.IDataAccessObject da = getDataAccessObject("ClipBoardTypes");
      DsDaten.Merge(da.GetDaten());

      // Die Infos der Aufgaben dazu
      GetClipBoardItemsZuClipBoardTypes(System.Guid.Empty);

      DsDaten.Tables["ClipBoardTypes"].Columns["Name"].DefaultValue = "MyNewClipBoardType";

      DsDaten.Tables["ClipBoardItemsZuClipBoardTypes"].Columns["Name"].DefaultValue = "MyNewClipBoardItem";

      // The extra columns below exist only in memory and are used to check items in the editor.
      // Clear keeps them, so a reload adds them only once.
      if (DsDaten.Tables["ClipBoardItemsZuClipBoardTypes"].Columns.Contains("Apply"))
        return;
      DsDaten.Tables["ClipBoardItemsZuClipBoardTypes"].Columns.Add("Apply", typeof(string));
      DsDaten.Tables["ClipBoardItemsZuClipBoardTypes"].Columns.Add("NewPathVorschlag", typeof(string));


      // Both check flags default to true for each new row.
      DataColumn col = new DataColumn();
      col.ColumnName = "ControlCheckOK";
      col.DataType = typeof(bool);
      col.DefaultValue = true;
      DsDaten.Tables["ClipBoardItemsZuClipBoardTypes"].Columns.Add(col);


      col = new DataColumn();
      col.ColumnName = "PathCheckOK";
      col.DataType = typeof(bool);
      col.DefaultValue = true;
      DsDaten.Tables["ClipBoardItemsZuClipBoardTypes"].Columns.Add(col);

    }

    public void GetClipBoardItemsZuClipBoardTypes(Guid PK_ClipBoardTypes)
    {
      // Items are fetched only when the table is missing or holds no row for this type, so
      // returning to a type keeps its cached rows, including unsaved edits.
      if (!DsDaten.Tables.Contains("ClipBoardItemsZuClipBoardTypes") || DsDaten.Tables["ClipBoardItemsZuClipBoardTypes"].Select("FK_ClipBoardTypes = '" + PK_ClipBoardTypes.ToString() + "'").Length == 0)
      {
        IDataAccessLayerBase.IDataAccessObject da = getDataAccessObject("ClipBoardItemsZuClipBoardTypes");
        DsDaten.Merge(da.GetDaten(new string[] { PK_ClipBoardTypes.ToString() }));
      }

      DsDaten.Tables["ClipBoardItemsZuClipBoardTypes"].DefaultView.RowFilter = "FK_ClipBoardTypes = '" + PK_ClipBoardTypes.ToString() + "'";

      // For the empty key the view is narrowed further to the item whose own key is also
      // Guid.Empty.
      if (PK_ClipBoardTypes == Guid.Empty)
        DsDaten.Tables["ClipBoardItemsZuClipBoardTypes"].DefaultView.RowFilter += " and PK_ClipBoardItemsZuClipBoardTypes = '" + Guid.Empty.ToString() + "'";

    }


    // Änderungen werden in die DB geschrieben
    public void Update()
    {
      IDataAccessLayerBase.IDataAccessObject da_ClipBoardTypes = getDataAccessObject("ClipBoardTypes", true);
      IDataAccessLayerBase.IDataAccessObject da_ClipBoardItemsZuClipBoardTypes = getDataAccessObject("ClipBoardItemsZuClipBoardTypes", true);

      try
      {
        BeginnTran();

        da_ClipBoardTypes.Update(DsDaten.Tables["ClipBoardTypes"]);
        da_ClipBoardItemsZuClipBoardTypes.Update(DsDaten.Tables["ClipBoardItemsZuClipBoardTypes"]);

        CommitTran();
      }
      catch (Exception err)
      {
        // Both tables are rolled back before the exception is rethrown.
        RollBackTran();
        throw err;
      }
    }
  }
}
