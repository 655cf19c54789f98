/*
 * Takes a caller's table of rows keyed by PK_KonZertDienstleistung and stores it in DsDaten as
 * SammelZertifizierung with result and note columns added. For each of these rows, it loads a
 * ZertErgebnisZuKDL table and stores it under that row's key as the table name. getComboStringArr
 * turns one such table into "PK_ST|Bezeichnung" strings, and Update writes the main table inside a
 * transaction.
 */
using System;
using System.Data;
using System.Collections.Generic;
using ValnoVio.CypherLib;

namespace Midetec.eCLib
{
  public class SammelZertifizierung : eCDataLib, ValnoVio.eCInterfaces.IDataLib
  {
    private static System.Data.DataSet _dsMeta = null;

    public const string _SammelZertifizierung = "SammelZertifizierung";
    public const string _ZertErgebnisZuKDL = "ZertErgebnisZuKDL";

    #region Constructor
    public SammelZertifizierung()
    {
    }
    #endregion

    #region DataLib Member
    protected override System.Data.DataSet _DsMeta
    {
      get { return _dsMeta; }
      set { _dsMeta = value; }
    }

    public override void GetMetaDaten()
    {
      System.Data.DataSet ds = DsMeta = new System.Data.DataSet();
    }


    public System.Data.DataTable DtSammelZertifizierung
    {
      get
      {
        return DsDaten.Tables[_SammelZertifizierung];
      }
    }
    #endregion

    public void GetDaten(string[] param)
    {
      mergeMetadatenToDsDaten();
    }

    /// <summary>
    /// The table is renamed before it is added to DsDaten, so it replaces or becomes the
    /// SammelZertifizierung table. Every row needs a Guid in PK_KonZertDienstleistung, because that
    /// value names the per-row table.
    /// </summary>
    public void mergeTableKDLandLoadErgebnisse(DataTable dtKDLs)
    {
      dtKDLs.TableName = _SammelZertifizierung;
      dtKDLs = addDsTable(dtKDLs);
      // Both result columns are added together, with defaults of an empty string and 0.
      if (!dtKDLs.Columns.Contains("ZertifiziererErgebniss"))
      {
        DataColumn dc = new DataColumn("ZertifiziererErgebniss", typeof(string));
        dc.DefaultValue = string.Empty;
        dtKDLs.Columns.Add(dc);
        dc = new DataColumn("FK_ZertifiziererErgebniss", typeof(int));
        dc.DefaultValue = 0;
        dtKDLs.Columns.Add(dc);
      }

      if (!dtKDLs.Columns.Contains("Anmerkung"))
        dtKDLs.Columns.Add("Anmerkung", typeof(string));

      foreach (DataRow dr in dtKDLs.Rows)
      {
        Guid pk_KonZertDienstleistung = (Guid)dr["PK_KonZertDienstleistung"];
        DataTable tbl = getZertErgebnisZuKDL(pk_KonZertDienstleistung);
        tbl.TableName = pk_KonZertDienstleistung.ToString();
        addDsTable(tbl);

      }

      // Accepts the rows, so the defaults filled into new columns are not pending changes.
      dtKDLs.AcceptChanges();
    }




    /// <summary>
    /// Returns an empty array when no table was loaded for that key. A row with PK_ST 5 and
    /// Bezeichnung A gives "5|A".
    /// </summary>
    public string[] getComboStringArr(Guid fk_KDL)
    {
      DataTable dt= DsDaten.Tables[fk_KDL.ToString()];
      List<string> retVal = new List<string>();
      if (dt != null)
      {
        DataRow[] drs = dt.Select();
        for (int i = 0; i < drs.Length; i++)
        {
          retVal.Add(string.Format("{0}|{1}",drs[i]["PK_ST"], drs[i]["Bezeichnung"]));
        }
      }
      return retVal.ToArray();
    }



    /// <summary>
    /// Passes the key as its only string parameter to the ZertErgebnisZuKDL data access object.
    /// </summary>
    public System.Data.DataTable getZertErgebnisZuKDL(Guid pk_KonZertdienstleistung)
    {
      return getDataAccessObject(_ZertErgebnisZuKDL).GetDaten(new string[] { pk_KonZertdienstleistung.ToString() });
    }


    /// <summary>
    /// Writes only the SammelZertifizierung table; the per-row tables are not saved. Any exception
    /// rolls back and is rethrown.
    /// </summary>
    public void Update()
    {
      IDataAccessLayerBase.IDataAccessObject doKontaktInfo = getDataAccessObject(_SammelZertifizierung, true);
      try
      {
        BeginnTran();
        doKontaktInfo.Update(DsDaten.Tables[_SammelZertifizierung]);
        CommitTran();
      }
      catch
      {
        RollBackTran();
        throw;
      }
    }
  }

  internal class AktGlobal
  {
    
  }
}
