/*
 * Loads the certifications of a trainer or PruefungsAufsicht person at an institute as a
 * three-level tree. GetDaten fetches one flat table, copies its level-1 and level-2 rows into
 * tables with suffixes 1 and 2, and keeps only the level-0 rows in the base table. The levels are
 * then linked by PK_Tree to FK_Vorgaenger. The type decides the base table name, every row is
 * accepted at the end, and Update writes nothing.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using IDataAccessLayerBase;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib.ZertAuftrag
{
  public class ZertTrainerZuZertifizierung : eCDataLib, IDataLib
  {
    #region Tabellennamen
    public const String _ZertTrainerZuZertifizierung = "ZertTrainerZuZertifizierung";
    public const String _ZertPrueferZuZertifizierung = "ZertPrueferZuZertifizierung";
    public const String _InstitutZuPersonZertifizierung = "InstitutZuPersonZertifizierung";
    #endregion
    #region Isolierter Dataset
    private static DataSet _dsMeta;
    protected override DataSet _DsMeta
    {
      get { return _dsMeta; }
      set { _dsMeta = value; }
    }
    #endregion
    #region Typ
    public ZertObjektTypen Typ { get; private set; }
    #endregion

    public ZertTrainerZuZertifizierung(ZertObjektTypen typ)
    {
      Typ = typ;
      // Only Trainer and PruefungsAufsicht register language texts; other types skip
      // CheckLanguage.
      switch (typ)
      {
        case ZertObjektTypen.Trainer:
          CheckLanguage(_ZertTrainerZuZertifizierung, "Zertifizierung");
          break;
        case ZertObjektTypen.PruefungsAufsicht:
          CheckLanguage(_ZertPrueferZuZertifizierung, "Zertifizierung");
          break;
      }
    }
    #region Metadaten
    /// <summary>
    /// Holt Metadaten
    /// </summary>
    public override void GetMetaDaten()
    {
      DataSet ds = DsMeta = new DataSet();
    }
    #endregion

    #region Keys, PKs, FKs
    public Guid FK_PersonTrainer { get; private set; }
    #endregion
    #region Fill Tables
    public DataTable Dt_InstitutZuPersonZertifizierung { get { return DsDaten.Tables[tableName()]; } }
    public DataTable Dt_InstitutZuPersonZertifizierung1 { get { return DsDaten.Tables[tableName() + "1"]; } }
    public DataTable Dt_InstitutZuPersonZertifizierung2 { get { return DsDaten.Tables[tableName() + "2"]; } }
    public DataTable Dt_InstitutZuPersonZertifizierung3 { get { return DsDaten.Tables[tableName() + "3"]; } }
    #endregion
    private String tableName()
    {
      // PruefungsAufsicht gives the Pruefer name; every other type gives the Trainer name.
      switch (Typ)
      {
        case ZertObjektTypen.PruefungsAufsicht:
          return _ZertPrueferZuZertifizierung;
      }
      return _ZertTrainerZuZertifizierung;
    }
    #region IDataLib Member
    void IDataLib.GetDaten(string[] param)
    {
    }
    #endregion

    public void GetDaten(Guid fk_PersonTrainer, Guid fk_personInstitut)
    {
      // Constraints stay off while the old tables are cleared and the three levels are rebuilt, so
      // no relation can reject an intermediate state.
      DsDaten.EnforceConstraints = false;
      DataTable dt = clearTable(Dt_InstitutZuPersonZertifizierung);
      DataTable dtChild1 = clearTable(Dt_InstitutZuPersonZertifizierung1);
      DataTable dtChild2 = clearTable(Dt_InstitutZuPersonZertifizierung2);
      //Hole Trainer zum Institut
      dt = addDsTable(_InstitutZuPersonZertifizierung,
        tableName(), true,
          new string[] { fk_PersonTrainer.ToString(), fk_personInstitut.ToString(), ((int)Typ).ToString() });

      // Filter für die erste Ebene
      // Operation Select ist sehr teuer -> Tabelle aufspliten
      dt.DefaultView.RowFilter = "FK_Ebene = 1";
      // ToTable copies only the rows the view shows, so each level table is a separate copy of the
      // matching rows.
      dtChild1 = addDsTable(dt.DefaultView.ToTable(tableName() + "1"), true, false, false);

      // Filter für die zweite Ebene
      dt.DefaultView.RowFilter = "FK_Ebene = 2";
      dtChild2 = addDsTable(dt.DefaultView.ToTable(tableName() + "2"), true, false, false);
      // The filter is reset so the base view does not keep showing level-2 rows.
      dt.DefaultView.RowFilter = String.Empty;

      // Once the copies exist, all non-zero levels are deleted and accepted, leaving only FK_Ebene
      // = 0 rows in the base table.
      DataRow[] rows = dt.Select("FK_Ebene <> 0");
      for (int n = 0; n < rows.Length; n++)
      {
        rows[n].Delete();
      }
      dt.AcceptChanges();

      // Base rows link to level-1 rows, and level-1 rows to level-2 rows, each by PK_Tree =
      // FK_Vorgaenger. The Count checks avoid adding a relation twice.
      if (dt.ChildRelations.Count == 0)
        dt.ChildRelations.Add(new DataRelation(dt.TableName + "Rel",
          dt.Columns["PK_Tree"], dtChild1.Columns["FK_Vorgaenger"]));
      if (dtChild1.ChildRelations.Count == 0)
        dtChild1.ChildRelations.Add(new DataRelation(dtChild1.TableName + "Rel",
          dtChild1.Columns["PK_Tree"], dtChild2.Columns["FK_Vorgaenger"]));

      DsDaten.EnforceConstraints = true;
      mergeMetadatenToDsDaten();
      // AcceptChanges marks every row in DsDaten unchanged, so the loaded data carries no pending
      // edits.
      DsDaten.AcceptChanges();
    }
    /// <summary>
    /// clear datatable dt
    /// </summary>
    /// <param name="dt">datatable which should be cleared</param>
    private static DataTable clearTable(DataTable dt)
    {
      if (dt != null)
      {
        // Relations are removed one by one, and any left after the loop are cleared by the check
        // below before the rows are emptied. A null table is returned as null.
        for (int n = 0; n < dt.ChildRelations.Count; n++) dt.ChildRelations.Remove(dt.ChildRelations[n]);
        if (dt.ChildRelations.Count > 0)
          dt.ChildRelations.Clear();
        dt.Clear();
      }
      return dt;
    }
    #region update
    public void Update()
    {
    }
    #endregion
  }
}
