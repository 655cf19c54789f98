/*
 * Loads a licence holder's fee record and the tables that belong to it into DsDaten. GetMetaDaten
 * must run first. It puts the BasisWaehrung table into DsMeta, and getWaehrung reads that table to
 * add a currency column to each loaded table. GetDaten reads the fee row and derives the licence
 * kind from its article key. It then loads the management-intensity calculation for FM and Hybrid
 * rates, the sales articles with quantities, and the invoice positions, whose fee line is lifted
 * out into TotalFee. Each table replaces any earlier table of the same name, and DsMeta is merged
 * in last.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Midetec.eCLib;
using ValnoVio.eCLib;
using System.Data;
using ValnoVio.eCInterfaces;

namespace ValnoVio.eCLib.LicenceHolder
{
  public class LicenceHolderFee : eCDataLib, IDataLib
  {
    public enum LicArt_Enum
    {
      NCH_Rate,
      FM_Rate,
      COC_Rate,
      Hybrid_Rate
    }

    /// <summary>
    /// Set by GetDaten from the fee's article key. When the key matches none of the four constants,
    /// it keeps its previous value, which on a fresh instance is NCH_Rate, the enum's zero value.
    /// </summary>
    private LicArt_Enum _licence;
    /// <summary>
    /// Filled from PreisErrechnet of the invoice position whose article equals the fee's article.
    /// It stays unchanged when the fee has no invoice or no such position exists.
    /// </summary>
    private decimal _totalFee;

    #region guids of FeeArtikel

    /// <summary>
    /// Written in upper case because GetDaten upper-cases the article key before comparing, so a
    /// lower-case key from the data still matches.
    /// </summary>
    public const string PK_NCH_Rate = "4E3EF4ED-6EAF-4596-83D1-2BA8BB7FFB01";
    public const string PK_FM_Rate = "CCCB081A-7FCA-4794-AE53-014DE370283A";
    public const string PK_COC_Rate = "F023CA2A-905B-486C-90BF-6BD36B434C3C";
    public const string PK_Hybrid_Rate = "37AFBD29-7169-4725-8296-8EE39A93A87B";
    #endregion

    #region Datengruppen

    public const string FEE = "FSCFee";
    public const string FEE_S = "FSCFeeSuche";
    public const string UMSATZDEC_ABSP = "UmsatzDeklarationZuUmsatzDeklarationAbsatzPosten";
    public const string UMSATZARTIKEL = "Umsatzartikel";

    #endregion

    public LicArt_Enum License
    {
      get { return this._licence; }
    }
    public decimal TotalFee
    {
      get { return _totalFee; }
    }
    #region IBusinessLayerBase Members

    /// <summary>
    /// Replaces DsMeta with a fresh set holding only the BasisWaehrung table, which getWaehrung
    /// needs later.
    /// </summary>
    public override void GetMetaDaten()
    {
      this.DsMeta = new DataSet();

      IDataAccessLayerBase.IDataAccessObject daoLand = getDataAccessObject("BasisWaehrung");
      DataTable dtBasisWaehrung = daoLand.GetDaten();
      this.DsMeta.Tables.Add(dtBasisWaehrung);
      DsDaten.Merge(DsMeta);
      return;
    }
    /// <summary>
    /// The result is renamed to FEE_S so that a search list and a loaded fee record can sit side by
    /// side in DsDaten. A DataSet refuses two tables of one name, hence the removal first.
    /// </summary>
    public void GetDatenSuche(params string[] param) 
    {

      IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject(FEE);
      DataTable dt = dao.GetDatenSuche(param);
      dt.TableName = FEE_S;
      if (this.DsDaten.Tables.Contains(FEE_S))
        this.DsDaten.Tables.Remove(FEE_S);
      this.DsDaten.Tables.Add(dt);
      DsDaten.Merge(DsMeta);
    }
    /// <summary>
    /// Zertifikatshalter FM huren/kaufen verwalten
    /// </summary>
    /// <param name="param">
    /// param[0] PK FSCFee;
    /// </param>
    public void GetDaten(params string[] param)
    {

      // FSC Fee
      IDataAccessLayerBase.IDataAccessObject daoFee = getDataAccessObject(FEE);

      // Umsatzartikel erfassen - Mengenerfassung
      IDataAccessLayerBase.IDataAccessObject daoU_DecA_P = getDataAccessObject(UMSATZDEC_ABSP);

      // Rechnungsposition
      IDataAccessLayerBase.IDataAccessObject daoRG_Position = getDataAccessObject("RechnungsPosition");

      // FM Rechnung
      IDataAccessLayerBase.IDataAccessObject daoFM_Calc = getDataAccessObject("UDManagementIntensityCalc");
      

      // The remaining steps read only the first row of this table, so it must hold at least one
      // row; param[0] is the fee key.
      DataTable dtFee = daoFee.GetDaten(param);
      // Umsatzartikel plus Menge erfassen
      if (this.DsDaten.Tables.Contains(dtFee.TableName))
        this.DsDaten.Tables.Remove(dtFee.TableName);
      this.DsDaten.Tables.Add(dtFee);
 
      string fkFSCArtikel = dtFee.Rows[0]["FK_Artikel"].ToString();
      string fkFSCUmsatzdeklaration = dtFee.Rows[0]["PK_UmsatzDeklaration"].ToString();        


      // Stays null for COC and NCH rates, which skips the management-intensity block below.
      DataTable dtFM_Data = null;

      // Lizenzart bestimmen - tabellen zur Lizenzart lesen
      switch (fkFSCArtikel.ToUpper())
      {
        case PK_COC_Rate:
          this._licence = LicArt_Enum.COC_Rate;
          break;
        case PK_FM_Rate:
          this._licence = LicArt_Enum.FM_Rate;
          dtFM_Data = daoFM_Calc.GetDaten(fkFSCUmsatzdeklaration);
          base.Daten.Tables.Add();
          break;
        case PK_Hybrid_Rate:
          this._licence = LicArt_Enum.Hybrid_Rate;
          dtFM_Data = daoFM_Calc.GetDaten(fkFSCUmsatzdeklaration);
          break;
        case PK_NCH_Rate:
          this._licence = LicArt_Enum.NCH_Rate;
          break;
      }

      #region add Umsatzart management intensitäten to ds
      if (dtFM_Data != null)
      {
        if (this.DsDaten.Tables.Contains(dtFM_Data.TableName))
          this.DsDaten.Tables.Remove(dtFM_Data.TableName);
        // A new column is built per table because a DataColumn can belong to only one table.
        dtFM_Data.Columns.Add(getWaehrung());
        this.DsDaten.Tables.Add(dtFM_Data);
      }
      #endregion

      #region add Umsatzartikel/Umsatz plus Menge in tabelle
      DataTable dtUAP = daoU_DecA_P.GetDaten(
          dtFee.Rows[0]["PK_UmsatzDeklaration"].ToString()
        , "1"); // 1 wenn FSC Artikel
      dtUAP.TableName = UMSATZARTIKEL;
      dtUAP.Columns.Add(getWaehrung());

      if (this.DsDaten.Tables.Contains(UMSATZARTIKEL))
        this.DsDaten.Tables.Remove(UMSATZARTIKEL);
      this.DsDaten.Tables.Add(dtUAP);
      #endregion

      #region add Rechnungspositionen in tabelle und result property
      string fkRechnung = dtFee.Rows[0]["FK_Rechnung"].ToString();
      // An empty invoice key skips this block and leaves any earlier invoice table and TotalFee as
      // they were.
      if (!string.IsNullOrEmpty(fkRechnung))
      {
        DataTable dtRGPos = daoRG_Position.GetDaten(fkRechnung);

        // Erstens: btrag in property schreiben
        DataRow[] feeRows = dtRGPos.Select(string.Format("FK_Artikel = '{0}'", fkFSCArtikel));
        if (feeRows.Length > 0)
        {
          // The cast requires PreisErrechnet to hold a boxed decimal.
          this._totalFee = (decimal)feeRows[0]["PreisErrechnet"];
          dtRGPos.Rows.Remove(feeRows[0]);
        }

        // Zweitens: Alle übrigen Rechnungspositionen in dataset schreiben
        dtRGPos.Columns.Add(getWaehrung());

        if (this.DsDaten.Tables.Contains(dtRGPos.TableName))
          this.DsDaten.Tables.Remove(dtRGPos.TableName);
        this.DsDaten.Tables.Add(dtRGPos);
        
      }
      #endregion
 
      DsDaten.Merge(DsMeta);

      return;
    }
    /// <summary>
    /// Creates a BasisWaehrung column whose default is the Waehrung of the first BasisWaehrung row.
    /// Rows already in a table receive that default when the column is added. With no rows, the
    /// default stays DBNull.
    /// </summary>
    private DataColumn getWaehrung()
    {
      DataColumn dc = new DataColumn("BasisWaehrung");
      DataTable dt = this.DsMeta.Tables["BasisWaehrung"];
      if (dt.Rows.Count > 0)
        dc.DefaultValue = dt.Rows[0]["Waehrung"];
      return dc;
    }
    public void Update()
    {
      // no use
    }
    #endregion
  }
}
