/*
 * Loads and saves the per-field-plot child data (parcels, crop, plot and certificate histories,
 * KDL links and facilities) into DsDaten, using one data access object per table name. The parcel
 * and the two plain history loaders clear their table and reload it. The certificate-history, KDL
 * and facility loaders fetch only when no rows for the plot are already held, then filter the
 * DefaultView to that plot, so their tables build up rows for several plots. Update writes the
 * parcel and KDL tables inside one transaction and rolls back if either fails.
 */
using System;
using System.Data;
using ValnoVio.eCInterfaces;
using Midetec.Core;


namespace Midetec.eCLib.FelderKulturen
{
	/// <summary>
	/// Summary description for FelderKulturenFelder.
	/// </summary>
	public class FelderKulturenFelder : eCDataLib, IDataLib
	{
		/// <summary>
		/// Static, so all instances share one meta DataSet.
		/// </summary>
		private static DataSet _dsMeta;

		protected override DataSet _DsMeta
		{
			get{return _dsMeta;}
			set{_dsMeta = value;}
		}

		public FelderKulturenFelder()
		{
		}
		/// <summary>
		/// Uses the caller's DataSet as this object's data, so loaders below merge into that
		/// existing set.
		/// </summary>
		public FelderKulturenFelder(DataSet daten)
		{
			this.Daten = daten;

		}

		public override void GetMetaDaten()
		{
			this.DsMeta = new DataSet();
		}

		public void GetDaten(string[] param)
		{
		}

		public void GetDatenFelderKulturenFeldStueckParzellen(string[] param)
		{
			if(this.DsDaten.Tables.Contains("FelderKulturenFeldStueckParzellen"))
				this.DsDaten.Tables["FelderKulturenFeldStueckParzellen"].Clear();

			IDataAccessLayerBase.IDataAccessObject dao	= this.getDataAccessObject("FelderKulturenFeldStueckParzellen");
			// Merge folds the fetched rows into DsDaten. The Clear above keeps rows of a
			// previously loaded plot from remaining in the table.
			this.DsDaten.Merge(dao.GetDaten(param));

			//Setzen DefaultValues für alles die was für neue 1-N Datensätze eingegeben werden soll
			DataTable	dt	= this.DsDaten.Tables["FelderKulturenFeldStueckParzellen"];

            // Zero defaults give newly added parcel rows numeric areas instead of DBNull.
            dt.Columns["Flaeche1"].DefaultValue = 0;
            dt.Columns["Flaeche2"].DefaultValue = 0;
            dt.Columns["Flaeche3"].DefaultValue = 0;
			dt.Columns["Parzellenflaeche"].DefaultValue = 0;

			// Filtering on Guid.Empty hides every row whose FK_FeldStueck is not the empty Guid,
			// until GetParzellenZuFeldStueck is called with a real plot key.
			this.GetParzellenZuFeldStueck(System.Guid.Empty);
		}

		public void GetDatenFelderKulturenKulturenHistory(System.Guid PK_FeldStueck)
		{
			if(this.DsDaten.Tables.Contains("FelderKulturenKulturenHistory"))
				this.DsDaten.Tables["FelderKulturenKulturenHistory"].Clear();
			IDataAccessLayerBase.IDataAccessObject dao	= this.getDataAccessObject("FelderKulturenKulturenHistory");
			this.DsDaten.Merge(dao.GetDaten(new string[]{PK_FeldStueck.ToString()}));
		}

		public void GetDatenFelderKulturenFeldStueckHistory(System.Guid PK_FeldStueck)
		{
			if(this.DsDaten.Tables.Contains("FelderKulturenFeldStueckHistory"))
				this.DsDaten.Tables["FelderKulturenFeldStueckHistory"].Clear();
			IDataAccessLayerBase.IDataAccessObject dao	= this.getDataAccessObject("FelderKulturenFeldStueckHistory");
			this.DsDaten.Merge(dao.GetDaten(new string[]{PK_FeldStueck.ToString()}));
		}

		public void GetDatenFelderKulturenZertHistory(System.Guid PK_FeldStueck)
		{
			// Fetches only when the table is missing or holds no row for this plot. Rows already
			// cached for the plot are reused without a new query.
			if(!this.DsDaten.Tables.Contains("FelderKulturenZertHistory") 
				||
				this.DsDaten.Tables["FelderKulturenZertHistory"].Select("FK_FeldStueck = '" + PK_FeldStueck.ToString() + "'").Length == 0) 
			{
				IDataAccessLayerBase.IDataAccessObject dao	= this.getDataAccessObject("FelderKulturenZertHistory");
				this.DsDaten.Merge(dao.GetDaten(new string[]{PK_FeldStueck.ToString()}));
			}

			// The table may hold several plots' rows, so the view is narrowed to the requested
			// one.
			this.DsDaten.Tables["FelderKulturenZertHistory"].DefaultView.RowFilter = "FK_FeldStueck = '" + PK_FeldStueck.ToString() + "'"; 
		}

		/// <summary>
		/// The season and customer keys reach the query only on the first fetch for a plot. A later
		/// call for the same plot with other keys reuses the cached rows.
		/// </summary>
		public void GetDatenFelderKulturenFeldStueckZuKDL(System.Guid PK_FeldStueck, System.Guid PK_KonZertSaison, System.Guid PK_Kunde, bool ActiveOnly)
		{
			if(!this.DsDaten.Tables.Contains("FelderKulturenFeldStueckZuKDL") 
				||
				this.DsDaten.Tables["FelderKulturenFeldStueckZuKDL"].Select("FK_FeldStueck = '" + PK_FeldStueck.ToString() + "'").Length == 0) 
			{
				IDataAccessLayerBase.IDataAccessObject dao	= this.getDataAccessObject("FelderKulturenFeldStueckZuKDL");
				this.DsDaten.Merge(dao.GetDaten(new string[]{PK_FeldStueck.ToString(), PK_KonZertSaison.ToString(), PK_Kunde.ToString()}));
			}

			// ActiveOnly additionally keeps only rows with JaNein = 1.
			if (ActiveOnly)
				this.DsDaten.Tables["FelderKulturenFeldStueckZuKDL"].DefaultView.RowFilter = "JaNein = 1 and FK_FeldStueck = '" + PK_FeldStueck.ToString() + "'"; 
			else
				this.DsDaten.Tables["FelderKulturenFeldStueckZuKDL"].DefaultView.RowFilter = "FK_FeldStueck = '" + PK_FeldStueck.ToString() + "'"; 
		}

		public void	Update()
		{
			// Both objects are obtained before the transaction starts, so a failure here happens
			// outside the try and triggers no rollback.
			IDataAccessLayerBase.IDataAccessObject	daoFlaechenParUpdate = this.getDataAccessObject("FelderKulturenFeldStueckParzellen",true);
			IDataAccessLayerBase.IDataAccessObject	daoFlaechenKDLUpdate = this.getDataAccessObject("FelderKulturenFeldStueckZuKDL",true);
			
			try
			{
				this.BeginnTran();

				// A table is written only if it was loaded, so saving before any load commits an
				// empty transaction.
				if (this.DsDaten.Tables.Contains("FelderKulturenFeldStueckParzellen"))
					daoFlaechenParUpdate.Update(this.DsDaten.Tables["FelderKulturenFeldStueckParzellen"]);

				if (this.DsDaten.Tables.Contains("FelderKulturenFeldStueckZuKDL"))
					daoFlaechenKDLUpdate.Update(this.DsDaten.Tables["FelderKulturenFeldStueckZuKDL"]);
				
				this.CommitTran();
			}
			catch(Exception exUpdate) 
			{
				// Undoes whichever of the two writes already ran, then passes the exception on to
				// the caller.
				this.RollBackTran();
				throw exUpdate;
			}
		}

		public void GetParzellenZuFeldStueck(Guid PK_FeldStueck)
		{
			if(this.DsDaten.Tables.Contains("FelderKulturenFeldStueckParzellen"))
			{
                this.DsDaten.Tables["FelderKulturenFeldStueckParzellen"].DefaultView.RowFilter="FK_FeldStueck = '"+PK_FeldStueck.ToString()+"'";
			}
		}

		public void GetDatenFelderKulturenFacilities(Guid PK_FeldStueck)
		{
			// The Guid is concatenated in its default hyphenated form, the same text ToString
			// produces in the other filters.
			string filter = "FK_Feldstueck = '" + PK_FeldStueck + "'";
			// Loads facility rows only when none are present for this plot, matching the caching
			// used for the KDL and certificate histories.
			if (!DsDaten.Tables.Contains("FeldstueckZuFacility") || 
				DsDaten.Tables["FeldstueckZuFacility"].Select(filter).Length == 0)
				this.addDsTable("FeldstueckZuFacility","FeldstueckZuFacility", true, true,
					new string[] { Convert.ToString(PK_FeldStueck) });
			DsDaten.Tables["FeldstueckZuFacility"].DefaultView.RowFilter = filter;
		}
	}
}
