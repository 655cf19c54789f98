/*
 * Manages a mixed-feed cereal settlement: it loads or creates the transaction with its mixed-feed
 * and balance tables, plus a mill selection for the person, and saves them in one database
 * transaction. GetMetaDaten must run before NewData, which reads the kilogram unit factor from the
 * EinheitFaktor metadata table. A new settlement either starts from a single default mixed-feed
 * row or copies the rows of the previous settlement so that they are inserted again under the new
 * key. The mill selection is loaded but not written by UpdateData.
 */
using System;
using System.Data;
using Midetec.Core.Data;
using BusinessLayerBase;
using IDataAccessLayerBase;

namespace Midetec.eCLib.FenleVex.Cereal
{
  public class CerealTransactionMixedFeed : CerealTransaction
  {
    #region Konstanten

    /// <summary>
    /// Tabelle mit den Mischfutter-Einträgen einer Getreideabrechnung Mischfutter.
    /// </summary>
    public const string DataTableCerealTransactionMixedFeed = "CerealTransactionMixedFeed";

    /// <summary>
    /// Tabelle mit den Mengen-Definitonen der Getreideabrechnung Mischfutter.
    /// </summary>
    public const string DataTableCerealTransactionMixedFeedBalance = "CerealTransactionMixedFeedBalance";
    
    /// <summary>
    /// Tabelle mit der Mühlen-Selektion einer Getreideabrechnung Mischfutter.
    /// </summary>
    public const string DataTableMillSelection = "CerealTransactionMixedFeedBalanceSelection";
    
    #endregion

    #region Konstanten

    #endregion

    #region Konstruktoren

    public CerealTransactionMixedFeed()
      : base()
    {
    }

    public CerealTransactionMixedFeed(DataSet ds)
      : base()
    {
      DsDaten = ds;
    }

    #endregion

    #region Metadaten

    #region Öffentliche Methoden

    public override void GetMetaDaten()
    {
      base.GetMetaDaten();

      // The unit factors come from the public data access layer; NewData looks up the Kg row in
      // this table.
      IDataAccessObject idp = getDataAccessObject(DALName.Public, "EinheitFaktor");
      DataTable dt = idp.GetDaten();
      DsMeta.Tables.Add(dt);
    }

    #endregion

    #endregion

    #region Daten

    #region Öffentliche Methoden

    public void GetData(Guid pkTransaction)
    {
      GetTransactionData(pkTransaction);

			this.FillDaten(DataTableCerealTransactionMixedFeed, new string[] { this.PkTransaction.ToString() });
			this.FillDaten(DataTableCerealTransactionMixedFeedBalance, new string[] { pkTransaction.ToString() });
			// The mill selection is keyed by the person, not by the transaction.
			this.FillDaten(DataTableMillSelection, new string[] { this.FkPerson.ToString() });

			this.SetDefaultValues();
    }

    public void NewData(Guid pkPerson)
    {
      NewTransactionData(pkPerson, CerealTransactionType.Mischfutter);

			this.FillDaten(DataTableCerealTransactionMixedFeed, new string[] { this.PkTransaction.ToString() });
			// The previous settlement key is read from the first transaction row; a missing value
			// counts as Guid.Empty, meaning there is no predecessor.
			Guid guidPreviousCerealTransaction = this.Daten.Tables[DataTableNameTransaction].FieldWithCheck("FK_PreviousCerealTransaction", 0, Guid.Empty);
			if(guidPreviousCerealTransaction == Guid.Empty)
			{
				// Without a predecessor, one mixed-feed row is created with the kilogram factor,
				// its short name and three rounding places.
				DataRow drMixedFeed = this.newRow(this.Daten.Tables[DataTableCerealTransactionMixedFeed]);
				drMixedFeed.SetFieldI("PK_CerealTransaction", this.PkTransaction, false);
				DataRow drRefFaktor = this.DsMeta.Tables["EinheitFaktor"].Rows.Find((int)EinheitFaktor.Kg);
				drMixedFeed.SetFieldI("Faktor", drRefFaktor["Faktor"], false);
				drMixedFeed.SetFieldI("BezeichnungKurz", drRefFaktor["BezeichnungKurz"], false);
				drMixedFeed.SetFieldI("RundungStellen", 3, false);

				this.FillDaten(DataTableCerealTransactionMixedFeedBalance, new string[] { this.PkTransaction.ToString() });
			}
			else
			{
				this.FillDaten(DataTableCerealTransactionMixedFeed, new string[] { guidPreviousCerealTransaction.ToString() });
				foreach(DataRow drCerealTransactionMixedFeed in this.Daten.Tables[DataTableCerealTransactionMixedFeed].Rows)
				{
					// SetAdded marks each copied row as new, so the later Update inserts it rather
					// than changing the previous settlement's row. The key is then switched to the
					// new transaction.
					drCerealTransactionMixedFeed.SetAdded();
					drCerealTransactionMixedFeed.SetFieldI("PK_CerealTransaction", this.PkTransaction, false);
				}

				this.FillNewFromPreviousData(guidPreviousCerealTransaction, DataTableCerealTransactionMixedFeedBalance);
			}

      // Die Mühlen-Selektion laden.
			this.FillDaten(DataTableMillSelection, new string[] { this.FkPerson.ToString() });
		
      this.SetDefaultValues();
    }

    /// <summary>
    /// Only the balance table gets a default key, so rows added to it later belong to the current
    /// transaction.
    /// </summary>
    private void SetDefaultValues()
		{
			// Fixed Felder setzen.
      this.Daten.Tables[DataTableCerealTransactionMixedFeedBalance].Columns["FK_CerealTransaction"].DefaultValue = this.PkTransaction;
		}

		/// <summary>
		/// Writes the transaction, mixed-feed and balance tables in that order; any failure rolls
		/// back all three and rethrows.
		/// </summary>
		public void UpdateData()
		{
			IDataAccessObject daViewArichivprotokoll = this.getDataAccessObject(DataTableNameTransaction, true);
			IDataAccessObject daTableMixedFeed = this.getDataAccessObject(DataTableCerealTransactionMixedFeed, true);
			IDataAccessObject daTableMixedFeedBalance = this.getDataAccessObject(DataTableCerealTransactionMixedFeedBalance, true);

			this.BeginnTran();
			try
			{
				daViewArichivprotokoll.Update(this.DsDaten.Tables[DataTableNameTransaction]);
				daTableMixedFeed.Update(this.DsDaten.Tables[DataTableCerealTransactionMixedFeed]);
				daTableMixedFeedBalance.Update(this.DsDaten.Tables[DataTableCerealTransactionMixedFeedBalance]);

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
  }
}
