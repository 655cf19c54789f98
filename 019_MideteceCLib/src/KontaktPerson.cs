/*
 * Loads the contact-person rows for the given keys into DsDaten through the "KontaktPerson"
 * data-access object, handing it the current language and user; the lookup set is replaced by an
 * empty DataSet.
 */
using System;
using System.Data;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
  public class KontaktPerson : eCDataLib, IDataLib
  {
    #region "---Meta"
    /// <summary>
    /// Static, so all instances share one lookup set.
    /// </summary>
    private static DataSet _dsMeta;
    protected override DataSet _DsMeta { get { return _dsMeta; } set { _dsMeta = value; } }
    #endregion

    #region  "---Konstructor"
    public KontaktPerson()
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
    /// The query result goes into a scratch set first. DsDaten is cleared and refilled only after
    /// the load succeeds.
    /// </summary>
    public void GetDaten(string[] param)
    {
      DataSet ds = new DataSet();
      try
      {
        //Haupttabs
        IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("KontaktPerson");

        dao.Sprache = Sprache;
        dao.User = this.User;
        ds.Tables.Add(dao.GetDaten(param));

        //ins Dataset...
        DsDaten.Clear();
        DsDaten.Merge(ds);
      }
      catch (Exception ex)
      {
        throw ex;
      }
    }

    #endregion

    #region  "---Update"
    public void Update()
    {
      try
      {
        BeginnTran();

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
