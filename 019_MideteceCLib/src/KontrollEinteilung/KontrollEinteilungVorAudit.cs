/*
 * Loads services, seasons and check types as selectable filter lists, searches orders by those
 * filters and the user's Kontrollamt ids, and copies data from pre-audit orders into the selected
 * orders. GetDatenOrders must run first: it adds the filter tables to DsDaten and runs an initial
 * search, which creates the search table. GetDatenSuche then re-runs the search and merges the
 * results into that table. Update reads the selections in the search and service tables, sends one
 * copy row per pair of orders inside a transaction, and writes the returned StatusImg back into
 * the search rows.
 */
using System;
using System.Data;
using System.Data.Common;

using ValnoVio.eCInterfaces;
using DataAccessLayerBase;
using BusinessLayerBase;
using IDataAccessLayerBase;
using Midetec.eCLib.Allgemein;
using System.Linq;

namespace Midetec.eCLib.KontrollEinteilung
{
	/// <summary>
	/// Konzertkontrolle-Einteilung mit Duplizieren von Kontrollen für Vorauditoren
	/// </summary>
	public class KontrollEinteilungVorAudit : eCDataLib, IDataLib
	{
		/// <summary>
		/// Static, so every instance shares the same meta DataSet.
		/// </summary>
		private static DataSet _dsMeta;

		protected override DataSet _DsMeta
		{
			get { return _dsMeta; }
			set { _dsMeta = value; }
		}

		/// <summary>
		/// Die Kontrollamt-Ids des angemeldeten Benutzers
		/// </summary>
		public string[] KZAList {get;set;}

		/// <summary>
		/// Konstruktor
		/// </summary>
		public KontrollEinteilungVorAudit() { }

		public override void GetMetaDaten()
		{
			DsMeta = new DataSet();
		}

		public void GetDatenOrders()
		{
			IDataAccessObject boDienstleistungenChecker = this.getDataAccessObject("KontrollEinteilungVorAuditKDL");
			DataTable dtKDLChecker = boDienstleistungenChecker.GetDaten(new string[] { string.Join("|", this.KZAList) });
			this.DsDaten.Tables.Add(dtKDLChecker);
			
			// Alle KonzertSaisonen
			DataTable dtSaison = this.GetAlleKonZertSaisonen("KonZertSaisonen");
			// DefaultValue true only affects rows added later; the rows already loaded are set to
			// false by the loop below.
			dtSaison.Columns.Add("Selected", typeof(bool)).DefaultValue = true;
			DsDaten.Tables.Add(dtSaison);

			IDataAccessObject boKontrollArten = this.getDataAccessObject("AlleKonZertArten");
			DataTable dtKontrollArten = boKontrollArten.GetDaten(new string[] { "00000000-0000-0000-0000-000000000001" });
            dtKontrollArten.TableName = "hilKontrollArten";
			dtKontrollArten.Columns.Add("Selected", typeof(bool)).DefaultValue = true;
			this.DsDaten.Tables.Add(dtKontrollArten);
			// Starts with nothing selected in the check type and season lists.
			foreach (DataTable dt in new DataTable[] { dtKontrollArten, dtSaison })
			{
				foreach (DataRow dr in dt.Rows)
					dr["Selected"] = false;
			}
			
			// With initial = true the selections are ignored and the search table is added to
			// DsDaten for the first time.
			this.GetDatenSuche(true, false);
		}

		/// <summary>
		/// Reads the keys of the selected seasons, services and check types. When initial is true,
		/// all three lists are replaced by empty arrays.
		/// </summary>
		public void GetDatenSuche(bool initial, bool zertAbgeschlossen)
		{
			string[] saison = this.DsDaten.Tables["hilKonZertSaisonen"].Select("Selected = true").Select(dr => dr["PK_KonzertSaison"].ToString()).ToArray();
			string[] PKKDLs = this.DsDaten.Tables["KontrollEinteilungVorAuditKDL"].Select("Selected = true").Select(dr => dr["PK_Konzertdienstleistung"].ToString()).ToArray();
			string[] PKKZAs = this.DsDaten.Tables["hilKontrollArten"].Select("Selected = true").Select(dr => dr["PK_KontrollArten"].ToString()).ToArray();

			if (initial)
			{
				saison = new string[0];
				PKKDLs = new string[0];
				PKKZAs = new string[0];
			}

			string Kontrollarten = string.Join("|", PKKZAs);
			// Any Guid.Empty among the selected check types is swapped for the same fixed Guid
			// string used when loading the check type list.
			Kontrollarten = Kontrollarten.Replace(Guid.Empty.ToString(),"00000000-0000-0000-0000-000000000001");

			IDataAccessObject boKontrollSaison = this.getDataAccessObject("KontrollEinteilungVorAuditSuche");
            // Parameter order: Kontrollamt ids, seasons, check types, services, then the flag as
            // "True" or "False"; each list is joined with "|" and is an empty string when nothing
            // is selected.
            DataTable dtSuche = boKontrollSaison.GetDaten(new string[] { string.Join("|", this.KZAList), string.Join("|", saison), Kontrollarten, string.Join("|",PKKDLs), zertAbgeschlossen.ToString() });
            // Later searches merge into the existing table of the same name, so rows with a
            // matching primary key are updated in place; the first search merges the whole table
            // into the DataSet.
            if(!initial)
                this.DsDaten.Tables[dtSuche.TableName].Merge(dtSuche);
            else
                this.DsDaten.Merge(dtSuche);
		}

		public void Update()
		{
		}

		/// <summary>
		/// Speichern der Änderungen mit Visualisierung.
		/// </summary>
		public void Update(IDataUpdateVisualizer visualizer, bool applyCheckpointAnswers, bool applyCheckpointComments, bool applyCheckpointAmounts, bool applyMeasures, bool applyMeasureTexts, bool applyDeviationTexts, bool applyMeasureComments, bool applyMeasureSanctions)
		{
			// Every Apply column defaults to true, but each row below sets all of them from the
			// method's parameters.
			DataTable dtOrders = new DataTable();
			dtOrders.Columns.Add("FK_KonzertsammelauftragVon", typeof(Guid));
			dtOrders.Columns.Add("FK_KonzertsammelauftragNach", typeof(Guid));
			dtOrders.Columns.Add("StatusImg", typeof(int));
			dtOrders.Columns.Add("FilterDienstleistungen", typeof(string));
			dtOrders.Columns.Add("ApplyCheckpointAnswers", typeof(bool)).DefaultValue = true;
			dtOrders.Columns.Add("ApplyCheckpointComments", typeof(bool)).DefaultValue = true;
			dtOrders.Columns.Add("ApplyCheckpointAmounts", typeof(bool)).DefaultValue = true;
			dtOrders.Columns.Add("ApplyMeasures", typeof(bool)).DefaultValue = true;
			dtOrders.Columns.Add("ApplyMeasureTexts", typeof(bool)).DefaultValue = true;
			dtOrders.Columns.Add("ApplyDeviationTexts", typeof(bool)).DefaultValue = true;
			dtOrders.Columns.Add("ApplyMeasureComments", typeof(bool)).DefaultValue = true;
			dtOrders.Columns.Add("ApplyMeasureSanctions", typeof(bool)).DefaultValue = true;

			string[] PKKDLs = this.DsDaten.Tables["KontrollEinteilungVorAuditKDL"].Select("Selected = true").Select(dr => dr["PK_Konzertdienstleistung"].ToString()).ToArray();
			
			// One order row per selected search row that has a pre-audit order; e.g. three
			// selected rows, one with FK_KZAVoraudit null, give two rows. Each row copies from the
			// pre-audit order (Von) into the search row's own order (Nach).
			foreach (DataRow orow in this.DsDaten.Tables["KontrollEinteilungVorAuditSuche"].Select("Selected = true and FK_KZAVoraudit is not null"))
			{
				DataRow nrow = dtOrders.NewRow();
				nrow["StatusImg"] = orow["StatusImg"];
				nrow["FK_KonzertsammelauftragVon"] = orow["FK_KZAVoraudit"];
				nrow["FK_KonzertsammelauftragNach"] = orow["PK_Konzertsammelauftrag"];
				// Every row gets the same service filter, e.g. "k1|k2" when two services are
				// selected.
				nrow["FilterDienstleistungen"] = string.Join("|", PKKDLs);
				nrow["ApplyCheckpointAnswers"] = applyCheckpointAnswers;
				nrow["ApplyCheckpointComments"] = applyCheckpointComments;
				nrow["ApplyCheckpointAmounts"] = applyCheckpointAmounts;
				nrow["ApplyMeasures"] = applyMeasures;
				nrow["ApplyMeasureTexts"] = applyMeasureTexts;
				nrow["ApplyDeviationTexts"] = applyDeviationTexts;
				nrow["ApplyMeasureComments"] = applyMeasureComments;
				nrow["ApplyMeasureSanctions"] = applyMeasureSanctions;
				dtOrders.Rows.Add(nrow);
				// AcceptChanges followed by SetModified leaves the row Modified rather than Added,
				// so the data access object handles it as an update.
				nrow.AcceptChanges();
				nrow.SetModified();
			}

			IDataAccessObject da = getDataAccessObject("KontrollEinteilungVorAudit", true);
			da.BatchSize = 1;
			// The visualizer is optional; without it the update runs without visualization.
			if (visualizer != null)
				visualizer.Attach(new IDataAccessObject[] { da });
			try
			{
				this.BeginnTran();
				da.Update(dtOrders);

				// Copies StatusImg from each order row back into the matching search row, found by
				// its primary key through FK_KonzertsammelauftragNach, before the commit.
				foreach (DataRow row in dtOrders.Rows)
				{
					DataRow currow = this.DsDaten.Tables["KontrollEinteilungVorAuditSuche"].Rows.Find(row["FK_KonzertsammelauftragNach"]);
					currow["StatusImg"] = row["StatusImg"];
				}

				this.CommitTran();
			}
			catch
			{
				this.RollBackTran();
				throw;
			}
		}

		public void GetDaten(string[] param)
		{
		}
	}
}
