/*
 * Loads phone contact rows through "Get_KontaktTel" into DsDaten together with the lookup tables.
 * Edits are written back through the separate "KontaktTel" object inside a transaction.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
  public class KontaktTel : eCDataLib, IDataLib
  {
    #region "---Meta"
    /// <summary>
    /// Static, so all instances share one lookup set.
    /// </summary>
    private static DataSet _dsMeta;
    protected override DataSet _DsMeta { get { return _dsMeta; } set { _dsMeta = value; } }
    #endregion

    #region "---Konstructor"
    public KontaktTel()
    {
    }
    #endregion

    #region "---Meta"
    public override void GetMetaDaten()
    {
      DsMeta = new DataSet();
      DataSet dsMetaDaten = DsMeta;
      try
      {
      }
      catch (Exception ex)
      {
        throw ex;
      }
    }

    #endregion

    #region  "---Daten"
    /// <summary>
    /// The query result lands in a scratch set. DsDaten is cleared and refilled only once the load
    /// has succeeded.
    /// </summary>
    public void GetDaten(string[] param)
    {
      DataSet ds = new DataSet();
      try
      {
        //Standard Tabellen
        IDataAccessLayerBase.IDataAccessObject dao1 = getDataAccessObject("Get_KontaktTel");

        dao1.Sprache = Sprache;
        dao1.User = this.User;
        ds.Tables.Add(dao1.GetDaten(param));

        //ins Dataset...
        DsDaten.Clear();
        DsDaten.Merge(ds);
        DsDaten.Merge(DsMetaDaten);
      }
      catch (Exception ex)
      {
        throw ex;
      }
    }
    #endregion

    #region  "---Update"
    /// <summary>
    /// Saves the table at index 0 of DsDaten, so the phone table must be the first one there. Any
    /// failure rolls the transaction back and rethrows.
    /// </summary>
    public void Update()
    {
      // Standard Tabellen
      IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("KontaktTel", true);

      try
      {
        BeginnTran();
        dao.Update(DsDaten.Tables[0]);
        CommitTran();
      }
      catch (Exception ex)
      {
        RollBackTran();
        throw ex;
      }
    }

    #endregion
  }
}
