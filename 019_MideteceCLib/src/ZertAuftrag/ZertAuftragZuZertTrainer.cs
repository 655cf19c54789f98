/*
 * Manages the persons assigned to one version of a ZertAuftrag, as trainers or PruefungsAufsicht,
 * together with the certified services each person covers. The ZertObjektInfo passed to the
 * constructor decides which set of table names getTableName and getTableNameZuKDL return. GetDaten
 * must run first: it stores Keys, loads the person table and loads the services of the first
 * person. LoadZertAuftragZuKDLZuZertSubjekt fetches further persons' services on demand and
 * filters the service views to one person. addTrainer adds or reactivates persons, and Update
 * writes persons and services in one transaction.
 */
using System;
using System.Data;
using System.Linq;
using IDataAccessLayerBase;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib.ZertAuftrag
{
  public class ZertAuftragZuZertTrainer : eCDataLib, IDataLib
  {
    #region Tabellennamen
    public const String _ZertAuftragZuZertTrainer_ = "ZertAuftragZuZertTrainer";
    public const String _ZertAuftragZuZertTrainerZuKDL_ = "ZertAuftragZuZertTrainerZuKDL";
    public const String _ZertAuftragZuZertPruefer_ = "ZertAuftragZuZertPruefer";
    public const String _ZertAuftragZuZertPrueferZuKDL_ = "ZertAuftragZuZertPrueferZuKDL";
    public const String _ZertAuftragZuKDLZuZertSubjekt = "ZertAuftragZuKDLZuZertSubjekt";
    public const String _ZertAuftragZuZertPerson = "ZertAuftragZuZertPerson";
    #endregion
    #region Zertifizierungsobjekt für unterschiedliche Typen: Trainer, Prüfer, ...
    /// <summary>
    /// Set once in the constructor. Its FK_ZertObjektType picks the table names, and its
    /// ZertObjektType string is sent to the queries.
    /// </summary>
    public ZertObjektInfo ZertObjekt { get; private set; }
    public ZertAuftragZuZertTrainer(ZertObjektInfo info)
    {
      ZertObjekt = info;
    }
    #endregion

    #region Isolierter Dataset
    private static DataSet _dsMeta;
    protected override DataSet _DsMeta
    {
      get { return _dsMeta; }
      set { _dsMeta = value; }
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

    #region Keys, PKs, FKs
    /// <summary>
    /// Order and version keys from the last GetDaten. LoadZertAuftragZuKDLZuZertSubjekt and
    /// addTrainer read them, so GetDaten has to run before either.
    /// </summary>
    public ZertAuftragKeys Keys { get; private set; }
    /// <summary>
    /// PK of the person row whose services are shown, or Guid.Empty when no row was given.
    /// </summary>
    public Guid PK_ZertAuftragZuZertTrainer { get; private set; }
    public Guid ID_ZertAuftragZuZertTrainer { get; private set; }
    #endregion
    #region Fill Tables
    public DataTable DtZertAuftragZuZertTrainer { get { return DsDaten.Tables[getTableName()]; } }
    public DataTable DtZertAuftragZuZertTrainerZuKDL { get { return DsDaten.Tables[getTableNameZuKDL()]; } }
    public DataTable DtZertAuftragZuZertTrainerZuKDLChild { get { return DsDaten.Tables[getTableNameZuKDL() + "Child"]; } }
    #endregion

    #region IDataLib Member
    void IDataLib.GetDaten(string[] param)
    {
    }
    #endregion

    public void GetDaten(ZertAuftragKeys keys)
    {
      Keys = keys;
      // The query is _ZertAuftragZuZertPerson, but the result is stored under the type-dependent
      // name that DtZertAuftragZuZertTrainer reads.
      DataTable dtZAZT = addDsTable(_ZertAuftragZuZertPerson, 
          getTableName(), true, false,
          new string[] { keys.FK_ZertAuftrag.ToString(), 
            keys.FK_ZertAuftragVersion.ToString(), 
            ZertObjekt.ZertObjektType 
            });
      if (dtZAZT.Rows.Count > 0)
        LoadZertAuftragZuKDLZuZertSubjekt( dtZAZT.Rows[0] );
      else
        LoadZertAuftragZuKDLZuZertSubjekt(null);
      // Only active persons are shown. Inactive rows stay in the table and are still handed to
      // Update.
      dtZAZT.DefaultView.RowFilter = "inAuftragAktiv = 1";

      mergeMetadatenToDsDaten();
    }
    #region Tabellennamen
    public String getTableName()
    {
      // Only PruefungsAufsicht switches to the Pruefer tables; every other type uses the Trainer
      // names.
      return ZertObjekt.FK_ZertObjektType == ZertObjektTypen.PruefungsAufsicht ?
        _ZertAuftragZuZertPruefer_ : _ZertAuftragZuZertTrainer_;
    }
    public String getTableNameZuKDL()
    {
      return ZertObjekt.FK_ZertObjektType == ZertObjektTypen.PruefungsAufsicht ?
        _ZertAuftragZuZertPrueferZuKDL_ : _ZertAuftragZuZertTrainerZuKDL_;
    }
    #endregion

    public void LoadZertAuftragZuKDLZuZertSubjekt( DataRow dr )
    {
      // PK_ZertPerson
      Guid fk_ZertPerson = Guid.Empty;
      Guid pk_ZertAuftragZuZertPerson1 = Guid.Empty;
      Guid id_ZertAuftragZuZertPerson1 = Guid.Empty;
      if ( dr != null )
      {
        pk_ZertAuftragZuZertPerson1 = (Guid)dr["PK_ZertAuftragZuZertPerson"];
        id_ZertAuftragZuZertPerson1 = (Guid)dr["ID_ZertAuftragZuZertPerson"];
        fk_ZertPerson = (Guid)dr["FK_ZertPerson"];
      }

      // The same filter serves as the "already loaded" test and as the view filter for both
      // service tables. Example: version V, person row P and person F give FK_ZertAuftragVersion =
      // 'V' and FK_ZertSubjektTable = 'P' and FK_ZertSubjekt = 'F'.
      string filter = String.Format( @"FK_ZertAuftragVersion = '{0}' and FK_ZertSubjektTable = '{1}' and FK_ZertSubjekt = '{2}'",
          Keys.FK_ZertAuftragVersion.ToString(),
          pk_ZertAuftragZuZertPerson1.ToString(),
          fk_ZertPerson.ToString() );

      // Services are fetched when the table does not exist yet, or when a real person row has none
      // loaded. With a null row and an existing table, nothing is fetched.
      bool addRow = DtZertAuftragZuZertTrainerZuKDL == null ||
        ( pk_ZertAuftragZuZertPerson1 != Guid.Empty && DtZertAuftragZuZertTrainerZuKDL.Select( filter ).Length == 0 );
      PK_ZertAuftragZuZertTrainer = pk_ZertAuftragZuZertPerson1;
      ID_ZertAuftragZuZertTrainer = id_ZertAuftragZuZertPerson1;
      if ( addRow )
      {
        //Hole KDLs dazu
        DataTable dtZAZTZK = addDsTable( _ZertAuftragZuKDLZuZertSubjekt, 
          getTableNameZuKDL(), true, true,
          new string[] {Keys.FK_ZertAuftrag.ToString(), 
            Keys.FK_ZertAuftragVersion.ToString(),
            pk_ZertAuftragZuZertPerson1.ToString(),
            ZertObjekt.ZertObjektType,
            fk_ZertPerson.ToString()});
        // Ajaxtoolkit braucht genau eine Tabelle, die den TableName auf "Child" erhält
        DataTable dtZAZTZKChild = addDsTable(Zertauftrag.createChildTable(dtZAZTZK, "FK_Vorgaenger", "PK_Tree"), true, true, false);
        // The service rows are linked to their child table by PK_Tree = FK_Vorgaenger, and the
        // relation is added only once.
        if (dtZAZTZK.ChildRelations.Count == 0)
          dtZAZTZK.ChildRelations.Add(new DataRelation(dtZAZTZK.TableName + "Rel",
            dtZAZTZK.Columns["PK_Tree"], dtZAZTZKChild.Columns["FK_Vorgaenger"]));
      }
      DtZertAuftragZuZertTrainerZuKDLChild.DefaultView.RowFilter = filter;
      DtZertAuftragZuZertTrainerZuKDL.DefaultView.RowFilter = filter;
    }
    public void addTrainer( String zertObjekt, DataRow[] rows)
    {
      DataTable dt = DtZertAuftragZuZertTrainer;
      if (rows != null)
      {
        for (int n = 0; n < rows.Length; n++)
        {
          // Each incoming row must carry FK_PersonTrainer. A person already in the table, even an
          // inactive one, gets no second row, and a person repeated within rows finds the row
          // added for its first occurrence.
          Guid fk_ZertPerson = (Guid)rows[n]["FK_PersonTrainer"];
          DataRow[] drs = dt.Select(String.Format("FK_ZertPerson = '{0}'", fk_ZertPerson.ToString()));
          if (drs.Length == 0 )
          {
            DataRow ndr = dt.NewRow();
            // A new assignment uses one new GUID as both PK and ID. gespeichert false marks it as
            // not yet stored.
            Guid id = Guid.NewGuid();
            ndr["PK_ZertAuftragZuZertPerson"] = id;
            ndr["ID_ZertAuftragZuZertPerson"] = id;
            ndr["FK_ZertAuftrag"] = Keys.FK_ZertAuftrag;
            ndr["FK_ZertAuftragVersion"] = Keys.FK_ZertAuftragVersion;
           
            ndr["FK_ZertPerson"] = rows[n]["FK_PersonTrainer"];
            ndr["FK_ZertPersonKategorie"] = rows[n]["PK_ZertTrainingsInstitutZuTrainer"];
            ndr["ZertPersonKategorie"] = zertObjekt;
            ndr["inAuftragAktiv"] = true;
            ndr["gespeichert"] = false;
            ndr["Nr1"] = rows[n]["Nr1"];
            ndr["Vorname"] = rows[n]["Vorname"];
            ndr["Nachname"] = rows[n]["Nachname"];
            dt.Rows.Add(ndr);
          } else
          {
            // An inactive existing assignment is reactivated so that it shows again under the
            // inAuftragAktiv filter.
            if ((bool) drs[0]["inAuftragAktiv"] == false)
              drs[0]["inAuftragAktiv"] = true;
          }
        }
      }
    }
    #region update
    public void Update()
    {
      IDataAccessObject daAuftragTrainer = getDataAccessObject( _ZertAuftragZuZertPerson, true );
      IDataAccessObject daAuftragTrainer_KDL = getDataAccessObject( _ZertAuftragZuKDLZuZertSubjekt, true );
      try
      {
        BeginnTran();

        // Persons are written before their service rows. The child table is written only if it
        // exists, and any failure rolls back every write.
        daAuftragTrainer.Update(DtZertAuftragZuZertTrainer);
        daAuftragTrainer_KDL.Update(DtZertAuftragZuZertTrainerZuKDL);
        if (DtZertAuftragZuZertTrainerZuKDLChild != null)
          daAuftragTrainer_KDL.Update(DtZertAuftragZuZertTrainerZuKDLChild);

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
