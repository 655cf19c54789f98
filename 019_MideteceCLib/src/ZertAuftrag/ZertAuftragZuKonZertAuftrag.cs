/*
 * Two classes load data for a ZertAuftrag. ZertAuftragZuKonZertAuftrag reads one table plus a
 * child table built from it, linked by PK_Tree to FK_Vorgaenger; it has no metadata and writes
 * nothing. ZertAuftragZuZertPerson loads the trainer assignments of one order version and writes
 * them back in a transaction through Update.
 */
using System;
using System.Data;
using IDataAccessLayerBase;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib.ZertAuftrag
{
  public class ZertAuftragZuKonZertAuftrag : eCDataLib, IDataLib
  {
    #region Tabellennamen
    public const String _ZertAuftragZuKonZertAuftrag = "ZertAuftragZuKonZertAuftrag";
    #endregion

    #region Isolierter Dataset
    /// <summary>
    /// Each class keeps its own static metadata DataSet, shared by all of its instances.
    /// </summary>
    private static DataSet _dsMeta;
    protected override DataSet _DsMeta
    {
      get { return _dsMeta; }
      set { _dsMeta = value; }
    }
    #endregion

    #region Konstruktoren
    public ZertAuftragZuKonZertAuftrag() { }
    #endregion

    #region Metadaten
    /// <summary>
    /// Holt Metadaten
    /// </summary>
    public override void GetMetaDaten()
    {
      // Assigning a fresh empty DataSet is all that is needed; no metadata tables are loaded.
      DataSet ds = DsMeta = new DataSet();
      //erzeuge keine Metadaten, einfach DsDaten neu initialisieren
    }
    #endregion

    #region Fill Tables
    public DataTable DtZertAuftragZuKonZertAuftrag { get { return DsDaten.Tables[_ZertAuftragZuKonZertAuftrag]; } }
    public DataTable DtZertAuftragZuKonZertAuftragKDLs { get { return DsDaten.Tables[_ZertAuftragZuKonZertAuftrag + "Child"]; } }
    #endregion

    #region IDataLib Member

    void IDataLib.GetDaten(string[] param)
    {
    }
    #endregion
    /// <summary>
    /// Holt Daten für Filter ZertAuftrag
    /// </summary>
    public void GetDaten( Guid fk_ZertAuftrag, Guid fk_ZertAntrag)
    {
      // Constraints are off while the table and its child copy are added and related. They are
      // switched back on after the merge.
      DsDaten.EnforceConstraints = false;
      // fk_ZertAuftrag is always passed as its string form, while an empty fk_ZertAntrag becomes
      // null.
      DataTable dt = addDsTable( _ZertAuftragZuKonZertAuftrag, 
        new string[] {fk_ZertAuftrag.ToString(),
          fk_ZertAntrag == Guid.Empty ? null : fk_ZertAntrag.ToString(),
        });
      DataTable dtChild = addDsTable(Zertauftrag.createChildTable(dt, "FK_Vorgaenger", "PK_Tree"));
      // The relation links each tree row to its children by PK_Tree = FK_Vorgaenger. Checking
      // Count stops a second load from adding it twice.
      if (dt.ChildRelations.Count == 0)
        dt.ChildRelations.Add(new DataRelation(dt.TableName + "Rel",
          dt.Columns["PK_Tree"], dtChild.Columns["FK_Vorgaenger"]));

      mergeMetadatenToDsDaten();
      DsDaten.EnforceConstraints = true;
    }
    #region update
    public void Update()
    {
    }
    #endregion
  }
  #region class ZertAuftragZuZertPerson
  /// <summary>
  /// Die Trainer / Prüfer für einen Zertifizierungsauftrag
  /// </summary>
  public class ZertAuftragZuZertPerson : eCDataLib, IDataLib
  {
    #region Tabellennamen
    public const String _ZertAuftragZuZertTrainer = "ZertAuftragZuZertTrainer";
    public const String _ZertAuftragZuZertTrainerZuKDL = "ZertAuftragZuZertTrainerZuKDL";
    #endregion
    #region Isolierter Dataset
    private static DataSet _dsMeta;
    protected override DataSet _DsMeta
    {
      get { return _dsMeta; }
      set { _dsMeta = value; }
    }
    #endregion
    #region Konstruktoren
    public ZertAuftragZuZertPerson()
    {
    }
    #endregion

    #region Metadaten
    /// <summary>
    /// Holt Metadaten
    /// </summary>
    public override void GetMetaDaten()
    {
      DataSet ds = DsMeta = new DataSet();
    }
    #endregion

    #region Fill Tables
    public DataTable DtZertAuftragZuZertTrainer { get { return DsDaten.Tables[_ZertAuftragZuZertTrainer]; } }
    #endregion

    #region IDataLib Member
    void IDataLib.GetDaten(string[] param)
    {
    }
    #endregion

    public void GetDaten(Guid fk_ZertAuftrag, Guid fk_ZertAuftragVersion)
    {
      // Both the order key and the version key are passed as strings, with no mapping of
      // Guid.Empty to null.
      DataTable dt = addDsTable(_ZertAuftragZuZertTrainer, 
        new string[] { fk_ZertAuftrag.ToString(), fk_ZertAuftragVersion.ToString() });
      // RegisterAutoSetPK is applied to the freshly loaded table before the metadata merge.
      RegisterAutoSetPK(dt);
      mergeMetadatenToDsDaten();
    }

    #region update
    public void Update()
    {
      // The access object is fetched before the transaction begins. A failed write rolls back and
      // the exception is rethrown to the caller.
      IDataAccessObject daZATT = getDataAccessObject(_ZertAuftragZuZertTrainer, true);
      try
      {
        BeginnTran();

        // The whole trainer table is handed to the access object in a single call.
        daZATT.Update(DsDaten.Tables[_ZertAuftragZuZertTrainer]);

        CommitTran();
      }
      catch
      {
        RollBackTran();
        throw;
      }
    }
    #endregion
  }
  #endregion class ZertAuftragZuZertPerson
}
