/*
 * Holds the documents attached to a ZertAuftrag per certified service, for one object type whose
 * name also prefixes the table name. GetDaten loads the document rows of one service on demand and
 * filters the view to that service. AddVersion adds an unsaved row whose version number follows
 * the highest existing one. Update writes the table in a transaction. The constructor's arguments
 * fix the table name that all three use.
 */
using System;
using System.Data;
using System.Linq;
using System.Diagnostics;
using IDataAccessLayerBase;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib.ZertAuftrag
{
  public class ZertAuftragZuZertUnterlagen : eCDataLib, IDataLib
  {
    #region Tabellennamen
    public const String _ZertAuftragZuZertUnterlagen = "ZertAuftragZuZertUnterlagen";
    #endregion
    #region Isolierter Dataset
    private static DataSet _dsMeta;
    protected override DataSet _DsMeta
    {
      get { return _dsMeta; }
      set { _dsMeta = value; }
    }
    #endregion

    #region Konstruktor
    public ZertAuftragZuZertUnterlagen( String zertObjekt, ZertObjektTypen fk_ZertObjektType )
    {
      ZertObjekt = zertObjekt;
      FK_ZertObjektType = fk_ZertObjektType;
      // Example: zertObjekt "Trainer" gives the table name "TrainerAuftrag", under which the data
      // is stored and read.
      TableName = ZertObjekt + "Auftrag";
      CheckLanguage(TableName, _ZertAuftragZuZertUnterlagen);
      // Debug.Assert is checked only in debug builds. Release builds accept an empty object name
      // or a negative type.
      Debug.Assert( !String.IsNullOrEmpty( ZertObjekt ) && !(FK_ZertObjektType < 0) );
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
    public String TableName { get; private set; }
    public ZertObjektTypen FK_ZertObjektType { get; private set; }
    public String ZertObjekt { get; private set; }
    #endregion
    #region Data Table Properties
    public DataTable DtZertAuftragZuZertUnterlagen { get { return DsDaten.Tables[TableName]; } }
    #endregion

    #region IDataLib Member
    void IDataLib.GetDaten(string[] param)
    {
    }
    #endregion
    public void GetDaten( ZertAuftragKeys keys, Guid fk_ZertAuftragZuKDL, Boolean merge )
    {
      String filterZAD = String.Format("FK_ZertAuftragZuKDL = '{0}'", fk_ZertAuftragZuKDL);
      DataTable dtZAD = DtZertAuftragZuZertUnterlagen;
      // bHasRow is true when a load is needed: either no table exists yet, or a real service key
      // has no rows loaded. With an existing table and Guid.Empty, nothing is loaded.
      bool bHasRow = dtZAD == null ||
        fk_ZertAuftragZuKDL != Guid.Empty && dtZAD.Select( filterZAD ).Length == 0;
      if ( bHasRow )
      {
        dtZAD = addDsTable( 
          _ZertAuftragZuZertUnterlagen, 
          TableName,
          true, merge,
          new string[] { 
              keys.FK_ZertAuftrag.ToString(), 
              keys.FK_ZertAuftragVersion.ToString(),
              ZertObjekt,
              fk_ZertAuftragZuKDL == Guid.Empty ? null : fk_ZertAuftragZuKDL.ToString()
            });
      } 
      // The view shows only rows of the requested service.
      dtZAD.DefaultView.RowFilter = filterZAD;
      mergeMetadatenToDsDaten();
    }
    /// <summary>
    /// Neu Version erzeugen, dazu muss in ZertAuftragZuZertUnterlagen
    /// eine neue ID erzeugt werden.
    /// Sind schon Dateien vorhanden, holen wir
    /// die höchste Versionsnummer und erhöhen sie um 1.
    /// </summary>
    /// <returns>neue ID</returns>
    public Guid AddVersion( ZertAuftragKeys keys, ZertObjektJeKDLInfo zki )
    {
      // newID is returned even when no row is added because the service key is empty.
      Guid newID = Guid.NewGuid();
      //wenn PK_ZertAuftragZuKDL == Guid.Empty dann ist das keine gültige ID
      if ( zki.PK_ZertAuftragZuKDL != Guid.Empty )
      {
        // Tabelle ZertAuftragZuUnterlagen
        DataTable dt = DtZertAuftragZuZertUnterlagen;
        // Rows of this service are sorted by Version descending, so drs[0] holds the highest
        // version.
        DataRow[] drs = dt.Select(
          String.Format("FK_ZertAuftragZuKDL = '{0}'", zki.PK_ZertAuftragZuKDL), "Version desc");
        Guid sameID = newID;
        Guid tempID = Guid.NewGuid();
        int lastVersion = 0;
        // Example: existing versions 0 and 2 give Version 3 and reuse the ID of the version-2 row.
        // With no rows, Version is 0 and the ID equals the new PK.
        if (drs.Length != 0)
        {
          sameID = drs[0].Field<Guid>("ID_ZertAuftragZuZertUnterlagen");
          lastVersion = drs[0].Field<int>("Version") + 1;
        }
        DataRow ndr = dt.NewRow();
        // tempID fills both PK and ID of the ZertAuftragZuKDLZuZertSubjekt columns in the same
        // row.
        ndr["PK_ZertAuftragZuKDLZuZertSubjekt"] = tempID;
        // gleiche ID für didisch verknüpfte Tabellen erforderlich
        // z.B. ZertAuftragZuKDL
        ndr["ID_ZertAuftragZuKDLZuZertSubjekt"] = tempID;
        ndr["PK_ZertAuftragZuZertUnterlagen"] = newID;
        ndr["ID_ZertAuftragZuZertUnterlagen"] = sameID;
        ndr["FK_ZertAuftrag"] = keys.FK_ZertAuftrag;
        ndr["FK_ZertAuftragVersion"] = keys.FK_ZertAuftragVersion;
        ndr["FK_ZertAuftragZuKDL"] = zki.PK_ZertAuftragZuKDL;
        ndr["FK_KDL"] = zki.FK_KDL;
        ndr["Bezeichnung"] = String.Empty;
        ndr["Syllabus"] = String.Empty;
        ndr["Herausgeber"] = String.Empty;
        ndr["Version"] = lastVersion;
        ndr["ZertSubjektTable"] = zki.ZertObjektType;
        // The row is only added to the table; Update writes it.
        ndr["gespeichert"] = false;
        ndr["TimeStamp"] = DateTime.Now;
        dt.Rows.Add(ndr);
      }
      return newID;
    }
    #region update
    public void Update()
    {
      IDataAccessObject daAuftrag = 
        getDataAccessObject( _ZertAuftragZuZertUnterlagen, true );
      try
      {
        BeginnTran();

        daAuftrag.Update(DtZertAuftragZuZertUnterlagen);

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
}
