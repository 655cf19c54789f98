/*
 * Holds a mill cereal settlement: it loads or creates the transaction with its line and
 * perspective tables, saves them in one database transaction, and derives totals per crop.
 * GetMetaDaten must run before CalculateSummaries, because the totals take crop names from the
 * crops help table in DsMeta. GetData and NewData both load the line table, set its column
 * defaults and end with CalculateSummaries, so the summary table is rebuilt whenever data is
 * loaded. UpdateData writes the transaction, line and perspective tables. The summary table exists
 * only in memory and is never saved.
 */
using System;
using System.Data;
using System.Linq;
using Midetec.Core.Data;
using BusinessLayerBase;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;

namespace Midetec.eCLib.FenleVex.Cereal
{
  public class CerealTransactionMill : CerealTransaction
  {
    #region Enumerations


    /// <summary>
    /// Feldfrüchte.
    /// </summary>
    public enum CerealTransactionCrops
    {
      /// <summary>
      /// These values are the primary keys of the summary rows and are also looked up in the crops
      /// help table, so a crop name is found only if that table holds a row with the same key.
      /// </summary>
      Weizen = 3116680,
      Roggen = 3116681,
      Dinkel = 3116682,
    }


    /// <summary>
    /// Only ExklusiveLohnUndAuftragsverarbeitung and LohnverarbeitungBeiDrittmühle lines count
    /// toward the summaries; AuftragsverarbeitungBeiDrittmühle lines are left out there.
    /// </summary>
    public enum CerealTransactionMillArticle
    {
      ExklusiveLohnUndAuftragsverarbeitung = 3116621,
      LohnverarbeitungBeiDrittmühle = 3116622,
      AuftragsverarbeitungBeiDrittmühle = 3116623,
    }

    #endregion

    #region Konstanten

    /// <summary>
    /// Die Liste mit den Zeilen der Getreideabrechnung "Einzelbeiträge und Auftragsverarbeitung (Annahme)".
    /// </summary>
    public const string DataTableNameMillLine = "CerealTransactionMillLine";
    public const string DataTableNameMillPerspective = "CerealTransactionMillPerspective";
    /// <summary>
    /// This in-memory table is built by CalculateSummaries and is neither loaded nor saved through
    /// a data access object.
    /// </summary>
    public const string DataTableNameSummaries = "CerealTransactionMillSummary";

		private const string MetaDataTableNameCrops = "CerealTransactionCrops";

		#endregion

		#region Konstruktoren

		#endregion

    #region Metadaten

    #region Öffentliche Methoden

    /// <summary>
    /// Adds the article and crops help tables after the base metadata; the crops table supplies the
    /// names that CalculateSummaries writes.
    /// </summary>
    public override void GetMetaDaten()
    {
      base.GetMetaDaten();

      DataTable dt;

      dt = GetHilfsDaten("CerealTransactionMillArticle", StDeletedRow.Show);
      DsMeta.Tables.Add(dt);

      dt = GetHilfsDaten(MetaDataTableNameCrops, StDeletedRow.Show);
      DsMeta.Tables.Add(dt);
    }

    #endregion

    #region Konstruktoren

    public CerealTransactionMill()
      : base()
    {
    }

    public CerealTransactionMill(DataSet ds)
      : base()
    {
      DsDaten = ds;
    }

    #endregion

		#endregion

		#region Daten

		#region Öffentliche Methoden

		public void GetData(Guid pkTransaction)
		{
      // The transaction is loaded first so that PkTransaction is set before the line query and
      // before SetDefaultValues uses it.
      GetTransactionData(pkTransaction);

			FillDaten(DataTableNameMillLine, new string[] { this.PkTransaction.ToString() });
			FillDaten(DataTableNameMillPerspective, new string[] { pkTransaction.ToString() });

			this.SetDefaultValues();
      this.CalculateSummaries();
    }

    public void NewData(Guid pkPerson)
    {
      // Creates the transaction header as type Mahlgetreide before any child table is filled, so
      // PkTransaction is available as the key.
      NewTransactionData(pkPerson, CerealTransactionType.Mahlgetreide);

      FillDaten(DataTableNameMillLine, new string[] { this.PkTransaction.ToString() });

      this.SetDefaultValues();

      // A new settlement with no lines gets one starting line for
      // ExklusiveLohnUndAuftragsverarbeitung. MillNameEditable is set to false explicitly, which
      // overrides the true default set just before.
      if (this.Daten.Tables[DataTableNameMillLine].Rows.Count == 0)
      {
        DataRow dr = this.newRow(this.Daten.Tables[DataTableNameMillLine]);
        dr.SetFieldI("FK_CerealTransactionMillArticle", (int)CerealTransactionMillArticle.ExklusiveLohnUndAuftragsverarbeitung, false);
        dr.SetFieldI("MillNameEditable", false, false);
      }


      FillDaten(DataTableNameMillPerspective, new string[] { this.PkTransaction.ToString() });

      SetMod(this.Daten.Tables[DataTableNameMillPerspective]);

      this.CalculateSummaries();
    }

    /// <summary>
    /// Column defaults apply only to rows created afterwards: each new line is linked to the
    /// current transaction and gets an editable mill name unless it is set otherwise.
    /// </summary>
    private void SetDefaultValues()
		{
			this.Daten.Tables[DataTableNameMillLine].Columns["FK_CerealTransaction"].DefaultValue = this.PkTransaction;
			this.Daten.Tables[DataTableNameMillLine].Columns["MillNameEditable"].DefaultValue = true;

		}

		/// <summary>
		/// Saves the transaction, lines and perspective in that order inside one database
		/// transaction, then updates the denormalized transaction data within the same transaction.
		/// Any exception rolls everything back and is rethrown to the caller.
		/// </summary>
		public void UpdateData()
		{
			IDataAccessObject daViewArichivprotokoll = this.getDataAccessObject(DataTableNameTransaction, true);
			IDataAccessObject daTableMillLine = this.getDataAccessObject(DataTableNameMillLine, true);
      IDataAccessObject daTableMillPerspective = this.getDataAccessObject(DataTableNameMillPerspective, true);

			this.BeginnTran();
			try
			{
				daViewArichivprotokoll.Update(this.DsDaten.Tables[DataTableNameTransaction]);
				daTableMillLine.Update(this.DsDaten.Tables[DataTableNameMillLine]);
        daTableMillPerspective.Update(this.DsDaten.Tables[DataTableNameMillPerspective]);

        this.UpdateDenormTransaction();

				this.CommitTran();
			}
			catch (Exception)
			{
				this.RollBackTran();
				throw;
			}
		}

		#endregion
		#endregion

    #region Business-Logik

    #region Öffentliche Methoden

    /// <summary>
    /// Sums the inland and import weights per crop over all lines and writes them into the summary
    /// table, creating that table with one row per crop on the first call. Deleted rows are skipped
    /// because ADO.NET cannot read their current values. Lines whose article is missing (read as 0)
    /// or is not one of the two counted articles are also skipped.
    /// </summary>
    public void CalculateSummaries()
    {
      DataTable dtLine = Daten.Tables[DataTableNameMillLine];

      decimal dWheatLocalSum = 0m;
      decimal dRyeLocalSum = 0m;
      decimal dSpeltLocalSum = 0m;

      decimal dWheatExportSum = 0m;
      decimal dRyeExportSum = 0m;
      decimal dSpeltExportSum = 0m;

      foreach(DataRow dr in dtLine.Rows)
      {
        if (dr.RowState == DataRowState.Deleted)
          continue;

        CerealTransactionMillArticle article = (CerealTransactionMillArticle)dr.FieldI<int>("FK_CerealTransactionMillArticle", 0);
        if (article != CerealTransactionMillArticle.ExklusiveLohnUndAuftragsverarbeitung && article != CerealTransactionMillArticle.LohnverarbeitungBeiDrittmühle)
          continue;

        dWheatLocalSum += dr.FieldI("WeightWheatInland", 0m);
        dRyeLocalSum += dr.FieldI("WeightRyeInland", 0m);
        dSpeltLocalSum += dr.FieldI("WeightSpeltInland", 0m);

        dWheatExportSum += dr.FieldI("WeightWheatImport", 0m);
        dRyeExportSum += dr.FieldI("WeightRyeImport", 0m);
        dSpeltExportSum += dr.FieldI("WeightSpeltImport", 0m);
      }

      // The table is created only once; later calls just overwrite the values of its three rows,
      // which Rows.Find locates through the PK_Crop primary key.
      if (!Daten.Tables.Contains(DataTableNameSummaries))
      {
        DataTable dt = new DataTable(DataTableNameSummaries);
        dt.Columns.Add(new DataColumn("PK_Crop", typeof(int)));
        dt.Columns.Add(new DataColumn("Bezeichnung", typeof(string)));
        dt.Columns.Add(new DataColumn("InlandSum", typeof(decimal)));
        dt.Columns.Add(new DataColumn("ImportSum", typeof(decimal)));
        dt.Columns.Add(new DataColumn("Sum", typeof(decimal)));
        dt.Columns.Add(new DataColumn("InlandPercent", typeof(decimal)));
        dt.PrimaryKey = new DataColumn[] { dt.Columns[0] };

        DataRow drSum = dt.NewRow();
        drSum.SetFieldI("PK_Crop", (int)CerealTransactionCrops.Weizen, false);
        dt.Rows.Add(drSum);
        drSum = dt.NewRow();
        drSum.SetFieldI("PK_Crop", (int)CerealTransactionCrops.Roggen, false);
        dt.Rows.Add(drSum);
        drSum = dt.NewRow();
        drSum.SetFieldI("PK_Crop", (int)CerealTransactionCrops.Dinkel, false);
        dt.Rows.Add(drSum);

        Daten.Tables.Add(dt);
      }

      DataTable dtSummaries = Daten.Tables[DataTableNameSummaries];

      // Weizen.
      DataRow drWheatSum = dtSummaries.Rows.Find((int)CerealTransactionCrops.Weizen);
      // The name lookup needs GetMetaDaten to have loaded the crops help table, with a row for
      // this crop key.
      drWheatSum.SetFieldI("Bezeichnung", DsMeta.Tables["hilCerealTransactionCrops"].Rows.Find((int)CerealTransactionCrops.Weizen).FieldI<string>("Bezeichnung"));
      drWheatSum.SetFieldI("InlandSum", dWheatLocalSum);
      drWheatSum.SetFieldI("ImportSum", dWheatExportSum);
      drWheatSum.SetFieldI("Sum", dWheatLocalSum + dWheatExportSum);
      // InlandPercent is a fraction, not a percentage: inland 30 and import 10 give 30 / 40 =
      // 0.75. A zero total yields 0 instead of throwing a DivideByZeroException.
      drWheatSum.SetFieldI("InlandPercent", (((dWheatLocalSum + dWheatExportSum) == 0m) ? 0m : dWheatLocalSum / (dWheatLocalSum + dWheatExportSum)));

      // Roggen.
      DataRow drRyeSum = dtSummaries.Rows.Find((int)CerealTransactionCrops.Roggen);
      drRyeSum.SetFieldI("Bezeichnung", DsMeta.Tables["hilCerealTransactionCrops"].Rows.Find((int)CerealTransactionCrops.Roggen).FieldI<string>("Bezeichnung"));
      drRyeSum.SetFieldI("InlandSum", dRyeLocalSum);
      drRyeSum.SetFieldI("ImportSum", dRyeExportSum);
      drRyeSum.SetFieldI("Sum", dRyeLocalSum + dRyeExportSum);
      drRyeSum.SetFieldI("InlandPercent", (((dRyeLocalSum + dRyeExportSum) == 0m) ? 0m : dRyeLocalSum / (dRyeLocalSum + dRyeExportSum)));

      // Dinkel.
      DataRow drSpeltSum = dtSummaries.Rows.Find((int)CerealTransactionCrops.Dinkel);
      drSpeltSum.SetFieldI("Bezeichnung", DsMeta.Tables["hilCerealTransactionCrops"].Rows.Find((int)CerealTransactionCrops.Dinkel).FieldI<string>("Bezeichnung"));
      drSpeltSum.SetFieldI("InlandSum", dSpeltLocalSum);
      drSpeltSum.SetFieldI("ImportSum", dSpeltExportSum);
      drSpeltSum.SetFieldI("Sum", dSpeltLocalSum + dSpeltExportSum);
      drSpeltSum.SetFieldI("InlandPercent", (((dSpeltLocalSum + dSpeltExportSum) == 0m) ? 0m : dSpeltLocalSum / (dSpeltLocalSum + dSpeltExportSum)));
    }

    #endregion

    #endregion
  }
}
