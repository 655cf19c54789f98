/*
 * Runs a product search and keeps a separate print list of the products marked through JaNein. The
 * first GetDaten clones the result table into an empty WelvoViaPrint with the same schema and
 * merges in the three lookup tables. Later calls only clear and refill WelvoViaSearch. After each
 * search, SetPrint marks again the rows already in the print list.
 */
using System;
using System.Data;

using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;

namespace Midetec.eCLib
{
	/// <summary>
	/// Product search with a print list. Print choices are kept in WelvoViaPrint across searches.
	/// </summary>
	public class WelvoViaSearch : eCDataLib, IDataLib
	{
		private static DataSet _dsMeta;
		protected override DataSet _DsMeta
		{
			get { return _dsMeta; }
			set { _dsMeta = value; }
		}

		public WelvoViaSearch()
		{
		}

		public override void GetMetaDaten()
		{
			DsMeta = new DataSet();
			DataSet dsMeta = DsMeta;
			try
			{
				IDataAccessObject doaStatus = getDataAccessObject("WelvoViaProduktStatus");
				dsMeta.Tables.Add(doaStatus.GetDaten());
				doaStatus = getDataAccessObject("WelvoViaErlaubtNach");
				dsMeta.Tables.Add(doaStatus.GetDaten());
				doaStatus = getDataAccessObject("WelvoViaLand");
				dsMeta.Tables.Add(doaStatus.GetDaten());
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		public void GetWebKategorien(string Hauptbereich)
		{
			IDataAccessObject doaGetWebKal = getDataAccessObject("WelvoViaWebKategorie");
			// Old categories are cleared before the merge, so only those of the given main area
			// remain.
			if (DsDaten.Tables.Contains("WelvoViaWebKategorie"))
				DsDaten.Tables["WelvoViaWebKategorie"].Clear();
			DsDaten.Merge(doaGetWebKal.GetDaten(new string[] { Hauptbereich }));
		}

		public void GetDaten(string[] param)
		{
			DataSet dsTmp = new DataSet();

			IDataAccessObject doaWelvoVia = getDataAccessObject("WelvoViaSearch");
			try
			{
				dsTmp.Tables.Add(doaWelvoVia.GetDaten(param));

				if (DsDaten.Tables.Contains("WelvoViaSearch"))
				{
					DsDaten.Tables["WelvoViaSearch"].Clear();
					DsDaten.Merge(dsTmp);
				}
				else
				{
					DsDaten.Merge(dsTmp);
					// Clone copies the schema, including any primary key, but no rows, so the
					// print list starts empty.
					DataTable NeuePrintTable = DsDaten.Tables["WelvoViaSearch"].Clone();
					NeuePrintTable.TableName = "WelvoViaPrint";
					DsDaten.Merge(NeuePrintTable);
					DsDaten.Merge(DsMetaDaten);
				}

				SetPrint();
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		public void SetPrint()
		{
			DataTable dtPrint = DsDaten.Tables["WelvoViaPrint"];
			for (int x = 0; x < dtPrint.Rows.Count; x++)
			{
				// Rows.Find requires a primary key on WelvoViaSearch. Products in the print list
				// that are missing from the current result are skipped.
				DataRow dr = DsDaten.Tables["WelvoViaSearch"].Rows.Find(dtPrint.Rows[x]["PK_Produkt"]);
				if (dr != null)
					dr["JaNein"] = true;
			}
		}

		public void ClearPrint()
		{
			DsDaten.Tables["WelvoViaPrint"].Clear();
			// Clears the print marks in the search result table.
			for (int x = 0; x < DsDaten.Tables["WelvoViaSearch"].Rows.Count; x++)
				DsDaten.Tables["WelvoViaSearch"].Rows[x]["JaNein"] = false;
		}

		public void AddPrint()
		{
			DataTable dtPrint = DsDaten.Tables["WelvoViaPrint"];
			// DataTable.Merge updates rows with matching keys using the current JaNein values and
			// adds new ones. For example, a print list {P1} merged with results {P2 marked, P3
			// unmarked} becomes {P1, P2}.
			dtPrint.Merge(DsDaten.Tables["WelvoViaSearch"]);
			DataRow[] row;
			row = dtPrint.Select("JaNein = false");
			for (int x = 0; x < row.Length; x++)
			{
				row[x].Delete();
			}
			// AcceptChanges removes the rows marked deleted from the print list.
			dtPrint.AcceptChanges();
		}

		public void Update()
		{
		}
	}
}
