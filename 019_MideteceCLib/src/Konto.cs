/*
 * Holds one person's Konto row in DsDaten. GetDaten loads it and adds an unsaved new row when none
 * exists, and Update writes it back in a transaction. The lookup set holds the StatiKonto helper
 * table.
 */
using System;
using System.Data;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
  public class Konto : eCDataLib, IDataLib
  {
    #region "---Variable"
    private static DataSet _dsMeta;
    protected override DataSet _DsMeta { get { return _dsMeta; } set { _dsMeta = value; } }
    #endregion

    public Konto()
    {
    }

    #region "---Meta"
    public override void GetMetaDaten()
    {
      DsMeta = new DataSet();
      DataSet dsMetaDaten = DsMeta;

      DataTable dt;
      dt = GetHilfsDaten("StatiKonto", eCDataLib.StDeletedRow.Show);
      dsMetaDaten.Tables.Add(dt);
    }
    #endregion

    #region @"---Daten"
    /// <summary>
    /// Calls made through the IDataLib interface load nothing; loading goes through GetDaten(Guid).
    /// </summary>
    void IDataLib.GetDaten(string[] param)
    {
    }
    public void GetDaten(Guid fk_Person)
    {
      DataTable dt = addDsTable("Konto", new string[] { fk_Person.ToString() });
      // For a real person with no account yet, a row with a fresh key is added so there is one to
      // edit. The empty GUID gets an empty table.
      if (dt.Rows.Count == 0 && fk_Person != Guid.Empty)
      {
        DataRow dr = dt.NewRow();
        dr["PK_Konto"] = Guid.NewGuid();
        dr["FK_Person"] = fk_Person;
        dt.Rows.Add(dr);
      }
    }
    #endregion

    #region  "--- Update"
    /// <summary>
    /// Writes the table at index 0 of DsDaten, so the Konto table must be the first one there. Any
    /// failure rolls back and rethrows.
    /// </summary>
    public void Update()
    {
      // Standard Tabelle
      IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("Konto", true);

      try
      {
        BeginnTran();
        dao.Update(DsDaten.Tables[0]);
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
