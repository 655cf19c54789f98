/*
 * Loads the type selection for a ZertAuftrag, lets the user tick certified services, and writes a
 * new or changed order with its ticked services in one transaction. GetDaten loads the order row
 * and hands its first row to LoadDetail. LoadDetail loads the service list and splits it into a
 * level-0 parent table and a level-1 child table, linked by a DataRelation. ZertAuftragErstellen
 * and ZertAuftragAktualisieren save those two tables and then clear them, so the next LoadDetail
 * reloads instead of reusing its cache. GetMetaDaten supplies the type combo table
 * hilZertAntragTypeCmb, which both GetDaten and LoadDetail filter.
 */
using System;
using System.Data;
using System.Linq;
using IDataAccessLayerBase;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib.ZertAuftrag
{
  public class ZertAuftragTypeAuswahl : eCDataLib, IDataLib
  {
    public enum AuswahlModus { InitialNeu, FolgeAntragNeu, Edit }
    #region Tabellennamen
    public const String _ZertAuftragTypeAuswahl = "ZertAuftragTypeAuswahl";
    public const String _ZertAuftragTypeZulKDLAuswahl = "ZertAuftragTypeZulKDLAuswahl";
    #endregion
    #region Isolierter Dataset
    /// <summary>
    /// Static, so every instance of this class shares one metadata DataSet; each subclass has its
    /// own field behind this override.
    /// </summary>
    private static DataSet _dsMeta;
    protected override DataSet _DsMeta
    {
      get { return _dsMeta; }
      set { _dsMeta = value; }
    }
    #endregion

    #region Konstruktoren
    public ZertAuftragTypeAuswahl()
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
      // The three string arguments go to the ZertAntragTypeCmb access object as they stand. The
      // result is renamed so that GetDaten and LoadDetail can find it as hilZertAntragTypeCmb.
      DataTable dt = getDataAccessObject("ZertAntragTypeCmb").GetDaten(new string[] { "1", "0", "0" });
      dt.TableName = "hilZertAntragTypeCmb";
      ds.Tables.Add(dt);
    }
    #endregion

    #region Keys, PKs, FKs
    /// <summary>
    /// Key of the order whose service list is currently loaded. LoadDetail compares against it to
    /// decide whether a reload can be skipped.
    /// </summary>
    public Guid PK_Zertauftrag { get; private set; }
    #endregion
    #region Data Table Properties
    public DataTable DtZertAuftragTypeAuswahl { get { return DsDaten.Tables[_ZertAuftragTypeAuswahl]; } }
    public DataTable DtZertAuftragTypeZulKDLAuswahl { get { return DsDaten.Tables[_ZertAuftragTypeZulKDLAuswahl]; } }
    public DataTable DtZertAuftragTypeZulKDLAuswahlChild { get { return DsDaten.Tables["ZertAuftragTypeZulKDLAuswahlChild"]; } }
    #endregion

    #region IDataLib Member
    void IDataLib.GetDaten(string[] param)
    {
    }
    #endregion
    /// <summary>
    /// Holt Daten für Filter ZertAuftrag
    /// </summary>
    public void GetDaten( Guid pk_Person, Guid fk_ZertAntrag)
    {
      // Guid.Empty is sent as null, so an empty person or application key reaches the query as no
      // value.
      DataTable dt = addDsTable(
        _ZertAuftragTypeAuswahl,
        new string[] {
          pk_Person == Guid.Empty ? null : pk_Person.ToString(),
          fk_ZertAntrag == Guid.Empty ? null : fk_ZertAntrag.ToString()
        });
      // With no matching row, LoadDetail still runs with null. It then uses empty keys and type
      // -1.
      if ( dt.Rows.Count > 0 )
      {
        LoadDetail( dt.Rows[0] );
      }
      else
        LoadDetail( null );
      mergeMetadatenToDsDaten();

      // In a web app the combo is read from DsDaten after the merge, otherwise from DsMetaDaten.
      // This filter replaces whatever filter is on that view.
      dt = IDataAccessLayerBase.ApplicationSettings.IsWebApp ?
        DsDaten.Tables["hilZertAntragTypeCmb"] : DsMetaDaten.Tables["hilZertAntragTypeCmb"];
      dt.DefaultView.RowFilter = "ErstAntrag = 1";
    }
    public DataTable LoadDetail( DataRow drZertAuftrag )
    {
      // These are the defaults used when no row is given.
      Guid fk_KonZertDienstleistung = Guid.Empty;
      Guid pk_ZertAuftrag = Guid.Empty;
      Guid fk_ZertAntrag = Guid.Empty;
      int fk_ZertAntragType = -1;
      if ( drZertAuftrag != null )
      {
        pk_ZertAuftrag = TB.toGuid( drZertAuftrag["PK_ZertAuftrag"] );
        fk_ZertAntrag = TB.toGuid( drZertAuftrag["FK_ZertAntrag"] );
        fk_KonZertDienstleistung = TB.toGuid(drZertAuftrag["FK_KonZertDienstleistung"]);
        // The cast needs FK_ZertAuftragType to hold an int.
        fk_ZertAntragType = (int)drZertAuftrag["FK_ZertAuftragType"];
      }
      DataTable dt = IDataAccessLayerBase.ApplicationSettings.IsWebApp ?
        DsDaten.Tables["hilZertAntragTypeCmb"] : DsMetaDaten.Tables["hilZertAntragTypeCmb"];
      if (dt != null)
        dt.DefaultView.RowFilter = String.Format("FK_ZertAuftragType = -1 or FK_ZertAuftragType = {0}", fk_ZertAntragType);
      // When the same order key is requested again and the parent table still has rows, the loaded
      // table is returned untouched, keeping unsaved ticks. Clearing that table after saving makes
      // this check fail and forces a reload.
      if (pk_ZertAuftrag == PK_Zertauftrag && DtZertAuftragTypeZulKDLAuswahl != null && DtZertAuftragTypeZulKDLAuswahl.Rows.Count > 0)
        return DtZertAuftragTypeZulKDLAuswahl;
      PK_Zertauftrag = pk_ZertAuftrag;

      // Constraints stay off while the child table is cleared and both tables are replaced, so the
      // relation cannot reject the half-built state. They are switched back on before returning.
      DsDaten.EnforceConstraints = false;
      if (DtZertAuftragTypeZulKDLAuswahlChild != null)
        DtZertAuftragTypeZulKDLAuswahlChild.Clear();

      // Hole konzertifizierte Dienstleistungen Bundle und Zertobject
      DataTable dtZATZKA = addDsTable(_ZertAuftragTypeZulKDLAuswahl, 
        _ZertAuftragTypeZulKDLAuswahl, true, false,
        new string[] { fk_KonZertDienstleistung.ToString(), 
          pk_ZertAuftrag.ToString(), 
          fk_ZertAntrag.ToString() });

      // Operation Select ist sehr teuer -> Tabelle aufspliten
      DataTable dtZATZKAChild = dtZATZKA.Copy();

      // The copy holds every row. Deleting the level-1 rows here leaves dtZATZKA with only the
      // level-0 parents, and AcceptChanges drops the deleted rows for good so they are never sent
      // as deletions.
      DataRow[] drsZKAChild = dtZATZKA.Select("Ebene = 1");
      for (int n = 0; n < drsZKAChild.Length; n++) {
          drsZKAChild[n].Delete();
      }
      dtZATZKA.AcceptChanges();

      // The copy is trimmed the opposite way, keeping only level-1 rows. It is renamed so that the
      // DtZertAuftragTypeZulKDLAuswahlChild property finds it.
      drsZKAChild = dtZATZKAChild.Select("Ebene = 0");
      for (int n = 0; n < drsZKAChild.Length; n++) {
          drsZKAChild[n].Delete();
      }
      dtZATZKAChild.AcceptChanges();
      dtZATZKAChild.TableName = "ZertAuftragTypeZulKDLAuswahlChild";

      dtZATZKAChild = addDsTable(dtZATZKAChild, true, false, false);
      // Parent rows are joined to children by PK_ZertAuftragZuKDL = FK_MasterZertAuftragZuKDL. The
      // Count check keeps repeated loads from adding the relation again.
      if (DtZertAuftragTypeZulKDLAuswahl.ChildRelations.Count == 0)
        dtZATZKA.ChildRelations.Add(new DataRelation(dtZATZKA.TableName + "Rel",
          dtZATZKA.Columns["PK_ZertAuftragZuKDL"], dtZATZKAChild.Columns["FK_MasterZertAuftragZuKDL"]));

      DsDaten.EnforceConstraints = true;
      return dtZATZKA;
    }
    /// <summary>
    /// Aktualisiert den Auftrag
    /// </summary>
    public ZertAntragKeys ZertAuftragAktualisieren( DataRow dr )
    {
      // With a null row, an empty ZertAntragKeys is returned and nothing is written.
      ZertAntragKeys keys = new ZertAntragKeys();
      if (dr != null)
      {
        IDataAccessObject daAuftrag = getDataAccessObject(_ZertAuftragTypeAuswahl, true);
        IDataAccessObject daZATZK = getDataAccessObject(_ZertAuftragTypeZulKDLAuswahl, true);
        BeginnTran();
        try
        {
          // Writes happen in this order: the order row first, then the ticked level-0 services,
          // then the level-1 children whose JaNein differs from Exist. That covers both newly
          // ticked and unticked children. Any failure rolls back all three writes and rethrows.
          daAuftrag.Update(new DataRow[] { dr } );

          DataRow[] drs = DtZertAuftragTypeZulKDLAuswahl.Select("JaNein = 1 and Ebene = 0");
          for (int n = 0; n < drs.Length; n++)
          {
            //Trigger für $Geändert
            drs[n].BeginEdit();
            drs[n].EndEdit();
          }
          daZATZK.Update(drs);
          drs = DtZertAuftragTypeZulKDLAuswahlChild.Select("JaNein <> Exist and Ebene = 1");
          for (int n = 0; n < drs.Length; n++)
          {
            //Trigger für $Geändert
            drs[n].BeginEdit();
            drs[n].EndEdit();
          }
          daZATZK.Update(drs);
          CommitTran();
        }
        catch
        {
          RollBackTran();
          throw;
        }
        // Keys are read before the row is deleted. Clearing both service tables makes the next
        // LoadDetail reload from the database.
        keys.ReadRow(dr);
        dr.Delete();
        DtZertAuftragTypeZulKDLAuswahlChild.Clear();
        DtZertAuftragTypeZulKDLAuswahl.Clear();
      }
      return keys;
    }
    /// <summary>
    /// Erstellt den Auftrag
    /// </summary>
    public ZertAntragKeys ZertAuftragErstellen( DataRow dr, int fk_ZertAntragType )
    {
      ZertAntragKeys keys = new ZertAntragKeys();
      if (dr != null)
      {
        // ID_ISNew abschalten, da einfache DataRow, die per ColumnChange auf 0 gesetzt wird
        dr.Table.AcceptChanges();
        IDataAccessObject daAuftrag = getDataAccessObject(_ZertAuftragTypeAuswahl, true);
        IDataAccessObject daZATZK = getDataAccessObject(_ZertAuftragTypeZulKDLAuswahl, true);
        BeginnTran();
        try
        {
          // The type is set after AcceptChanges, inside the transaction, so the row reaches the
          // update as modified and carries the chosen type.
          dr["FK_ZertAntragType"] = fk_ZertAntragType;
          daAuftrag.Update(new DataRow[] { dr } );

          DataRow[] drs = DtZertAuftragTypeZulKDLAuswahl.Select("JaNein = 1 and Ebene = 0");
          for (int n = 0; n < drs.Length; n++)
          {
            //Trigger für $Geändert
            drs[n].BeginEdit();
            drs[n].EndEdit();
          }
          daZATZK.Update(drs);
          // Unlike the update path, only ticked level-1 children are sent here, not those whose
          // JaNein differs from Exist.
          drs = DtZertAuftragTypeZulKDLAuswahlChild.Select("JaNein = 1 and Ebene = 1");
          for (int n = 0; n < drs.Length; n++)
          {
            //Trigger für $Geändert
            drs[n].BeginEdit();
            drs[n].EndEdit();
          }
          daZATZK.Update(drs);
          CommitTran();
        }
        catch
        {
          RollBackTran();
          throw;
        }
        // This is the same ending as ZertAuftragAktualisieren: keys are captured, the row is
        // deleted and the service tables are cleared, so LoadDetail's cache check cannot return
        // stale rows.
        keys.ReadRow( dr );
        dr.Delete();
        DtZertAuftragTypeZulKDLAuswahlChild.Clear();
        DtZertAuftragTypeZulKDLAuswahl.Clear();
      }
      return keys;
    }
    #region update
    public void Update()
    {
    }
    #endregion
  }
}
