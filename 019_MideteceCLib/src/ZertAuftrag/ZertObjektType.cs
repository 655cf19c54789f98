/*
 * Maintains the ZertObjektType records. GetMetaDaten loads two lookup tables: the file-manager
 * form list, with a nothing-selected row using -1, and all object types. GetDaten loads an
 * editable table with ZertObjektType and Tabellenname required, and Update writes it in a
 * transaction.
 */
using System.Data;
using IDataAccessLayerBase;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib.ZertAuftrag
{
  public class ZertObjektType : eCDataLib, IDataLib
  {
    #region Isolierter Dataset
    private static DataSet _dsMeta;
    protected override DataSet _DsMeta
    {
      get { return _dsMeta; }
      set { _dsMeta = value; }
    }
    #endregion
    #region Konstruktor
    public ZertObjektType()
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
      ds.Tables.Add(InsertRowForNothingSelected(getDataAccessObject("FilemanagerForm").GetDaten(new string[0], "hilFilemanagerForm"), -1));
      DataTable dt = getDataAccessObject("ZertObjektType").GetDaten("AllZertObjektType");
      ds.Tables.Add(dt);
    }
    #endregion

    #region Data Table Properties
    public DataTable DtZertObjektType { get { return DsMetaDaten.Tables["AllZertObjektType"]; } }
    public DataTable hilFilemanagerForm { get { return DsMetaDaten.Tables["hilFilemanagerForm"]; } }
    #endregion

    #region IDataLib Member

    public void GetDaten(string[] param)
    {
      DataTable dt = addDsTable("ZertObjektType", param);
      // With AllowDBNull false, the DataTable itself rejects rows missing either value, before
      // anything reaches the database.
      dt.Columns["ZertObjektType"].AllowDBNull = false;
      dt.Columns["Tabellenname"].AllowDBNull = false;
    }
    #endregion

    public void Update()
    {
      try
      {
        IDataAccessObject da = getDataAccessObject( "ZertObjektType", true );
        BeginnTran();
        // Tables[0] is the first table in DsDaten, expected to be the one GetDaten added.
        da.Update( DsDaten.Tables[0] );
        CommitTran();
      }
      catch
      {
        RollBackTran();
        throw;
      }
    }
  }
}
