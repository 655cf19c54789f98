/*
 * Computes a checklist's fulfilment degree from answer points. AnalyseChecklistePoints sums two
 * values over a set of checklist rows: the best value reachable per item (Soll) and the value of
 * the answer given (Ist). SetResult turns those sums into a percentage on a Module. Berechnen does
 * this for each submodule or childless module, averages submodules into their parent module and
 * looks up a priority-based deduction per module. It then averages the relevant modules, subtracts
 * the summed deductions and passes the result to UpdateResults before storing it in GesErfGrad and
 * Modules.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Midetec.Core;

namespace ValnoVio.Shared.Checkliste.Erfuellungsgrad
{
	/// <summary>
	/// ChecklisteAntwortPunkte
	/// </summary>
	public class ChecklisteAntwortPunkte : CoopModell
	{
		public ChecklisteAntwortPunkte(System.Data.DataRow drKontrolle, IErfGradBerechnValues data)
			: base(drKontrolle, data)
		{
			// Registers the table pairs this calculation touches in the inherited dataTables list.
			dataTables.Add(new Tuple<string, string>("KontrolleCheckliste", "KontrolleCheckliste"));
			dataTables.Add(new Tuple<string, string>("Kontrolle", "KontrolleErfGrad"));
		}

		public override void Berechnen(IErfGradBerechnValues data)
		{
			// Master checklists are left untouched: nothing is computed, updated or stored.
			if ((bool)DrKontrolle["IsMasterCL"]) return;

			// ERFGRAD usw.
			DataTable dtKCL = data.GetKontrolleCheckliste();
			DataTable dtKonZertPriorit = data.GetKonZertPrioritaeten();
			var modules = GetModules(dtKCL);

			var dtKCle = data.GetKontrolleChecklisteErgebnisse();

			var checkpoints = new List<Guid>();
			foreach (Module module in modules)
			{
				foreach (DataRow row in module.ChecklistPoints)
					checkpoints.Add((Guid)row["PK_KontrolleCheckliste"]);
				foreach (Module subModule in module.SubModules)
					foreach (DataRow row in subModule.ChecklistPoints)
						checkpoints.Add((Guid)row["PK_KontrolleCheckliste"]);
			}

			decimal sum = 0;
			decimal korr = 0;
			int count = 0;
			foreach (Module module in modules)
			{
				// nr stays true only if every submodule is not relevant, and a module without
				// submodules leaves it true; complete is judged only on relevant submodules.
				bool nr = true;
				bool complete = true;

				decimal avgErfGrad = 0;
				int avgCount = 0;

				foreach (Module subModule in module.SubModules)
				{
					var result = AnalyseChecklistePoints(data, dtKCle, subModule.ChecklistPoints);

					SetResult(subModule, result);

					if (!result.NR)
					{
						nr = false;
						avgErfGrad += subModule.ErfGrad;
						avgCount++;
						if (!subModule.Vollstaendig) complete = false;
					}
				}

				if (module.SubModules.Count == 0)
				{
					var result = AnalyseChecklistePoints(data, dtKCle, module.ChecklistPoints);
					SetResult(module, result);
				}
				else
				{
					module.NichtRel = nr;
					// Only relevant submodules are averaged, e.g. 80 and 70 give 75.00, rounded
					// half away from zero.
					if (avgCount > 0) module.ErfGrad = Math.Round(avgErfGrad / avgCount, 2, MidpointRounding.AwayFromZero);
					else module.ErfGrad = 0;
					module.Vollstaendig = complete;

					// A module whose submodules are all not relevant gets -1, replacing the 0 set
					// just above.
					if (nr) module.ErfGrad = -1;
				}

				// A missing priority key reads as -1, so such modules, like those with key 0, get
				// no deduction lookup.
				int fkPriorit = module.Row["FK_KonzertPrioritaeten"].ValueOrDefault<int>(-1);
				if (fkPriorit > 0 && !module.NichtRel)
				{
					// The degree is formatted with the invariant culture so the filter expression
					// gets a dot as decimal separator; von is inclusive, bis exclusive, and only
					// the first matching row's Abzug is used.
					string filterKonz = string.Format("FK_ST = {0} and {1} >= von and {1} < bis", fkPriorit, module.ErfGrad.ToString(System.Globalization.CultureInfo.InvariantCulture));
					DataRow[] rowsKonz = dtKonZertPriorit.Select(filterKonz);
					if (rowsKonz.Length > 0 && !rowsKonz[0].IsNull("abzug"))
					{
						module.ErfGradKorr = System.Convert.ToDecimal(rowsKonz[0]["Abzug"]);
					}
				}
				// Deductions only count for relevant modules, so with no relevant module both sum
				// and korr stay 0.
				if (!module.NichtRel)
				{
					sum += module.ErfGrad;
					korr += module.ErfGradKorr;
					count++;
				}
			}

			decimal erfGrad = 0;
			// Example: relevant modules at 75 and 90 average 82.50; deductions of 5 and 3 then
			// give 74.50, and anything below 0 is clamped to 0.
			if (count > 0) erfGrad = Math.Round(sum / count, 2, MidpointRounding.AwayFromZero);
			erfGrad = erfGrad - korr;
			if (erfGrad < 0) erfGrad = 0;

			UpdateResults(data, modules, erfGrad);
			GesErfGrad = erfGrad;
			Modules = modules;
		}

		/// <summary>
		/// Rows whose answer from GetErg is 3 are skipped, and if all rows are skipped the result
		/// is NR. Otherwise Soll takes the highest Value among all results of the same checklist
		/// item, and Ist the highest Value recorded for the given answer; a missing entry adds
		/// nothing.
		/// </summary>
		protected override AnalyseChecklistePointsResult AnalyseChecklistePoints(IErfGradBerechnValues data, DataTable dtErgebnisse, IEnumerable<DataRow> checklistRows)
		{
			AnalyseChecklistePointsResult result = new AnalyseChecklistePointsResult();
			bool nr = true;

			decimal sumSoll = 0, sumIst = 0;
			foreach (DataRow row in checklistRows)
			{
				var erg = GetErg(data, row);

				if (erg != 3)
				{
					Guid fkKoCl = (Guid)row["PK_KontrolleCheckliste"];
					Guid fk_Checkliste = (Guid)row["FK_Checkliste"];

					DataRow[] drsErg;

					drsErg = dtErgebnisse.Select(string.Format("FK_Checkliste = '{0}'", fk_Checkliste), "Value Desc");
					if (drsErg.Length > 0)
					{
						decimal valueSoll = (decimal)drsErg[0]["Value"];
						sumSoll += valueSoll;
					}

					drsErg = dtErgebnisse.Select(string.Format("FK_Checkliste = '{0}' and FK_Kontrollergebnis = {1}", fk_Checkliste, erg), "Value Desc");
					if (drsErg.Length > 0)
					{
						decimal valueIst = (decimal)drsErg[0]["Value"];
						sumIst += valueIst;
					}
					nr = false;
				}
			}
			result.NR = nr;
			result.SumIst = sumIst;
			result.SumSoll = sumSoll;
			return result;
		}

		protected override void SetResult(Module module, AnalyseChecklistePointsResult result)
		{
			module.NichtRel = result.NR;
			if (result.NR)
			{
				module.Soll = -1;
				module.Ist = -1;
				module.ErfGrad = -1;
				module.Vollstaendig = false;
			}
			else
			{
				// Example: SumSoll 8 and SumIst 6 give 100/8*6 = 75.00. A zero on either side
				// yields 0, which also keeps the division from seeing a zero divisor.
				if (result.SumSoll == 0 || result.SumIst == 0)
					module.ErfGrad = 0;
				else
					module.ErfGrad = Math.Round(100.0M / result.SumSoll * result.SumIst, 2, MidpointRounding.AwayFromZero);
				if (module.ErfGrad < 0) module.ErfGrad = 0;

				module.ErfGradKorr = 0;
				// Complete means the answers reached the full Soll sum.
				module.Vollstaendig = result.SumSoll == result.SumIst;
			}
		}

		/// <summary>
		///setzt Erfgrad-Ergebnis in Kontrolle
		/// </summary>
		private void setKontrolleErg(IErfGradBerechnValues data, Dictionary<int, ErfGrad> krit, string ergColName, string koZe)
		{
			// A criterion type with relevant points whose percentage is below its
			// KritischerBereich makes the result not OK; types without a row or threshold do not
			// affect it.
			var kritArtTable = data.GetKriterienArt(FK_Leitfaden);
			var ergTable = data.GetKonZertErgebnisseJeKDL(FK_KDL);

			var isOk = true;
			foreach (var erfGrad in krit.Values)
			{
				if (erfGrad.AnzahlRelevant > 0)
				{
					var row = kritArtTable.Rows.Find(erfGrad.FK_KritArt);
					if (row != null && row["KritischerBereich"] != DBNull.Value && erfGrad.Prozent < (int)row["KritischerBereich"])
					{
						isOk = false;
						break;
					}
				}
			}

			// koZe names a column that must equal 1; FK_ST is one of two codes chosen by isOk, and
			// only the first matching result is written into ergColName.
			var ergRows = ergTable.Select(string.Format("FK_KonZertDienstleistung = '{0}' and FK_KontrollArt = '{1}' and FK_ST = {2} and {3} = 1",
				this.FK_KDL,
				ConvertEx.GuidFromValue(this.DrKontrolle["FK_KontrollArt"]),
				isOk ? "60000060" : "60000061", koZe)
			);
			if (ergRows.Length > 0)
			{
				DrKontrolle[ergColName] = ergRows[0]["PK_Kontrollergebnisse"];
				this.dataTables.Add(new Tuple<string, string>("Kontrolle", "KontrolleErgebnis"));
			}
		}

		private Dictionary<int, ErfGrad> berechneErfGrad(DataTable dtKCL, DataTable dtErfGrad, string ergCol)
		{
			DataRow[] kklArr = dtKCL.Select(string.Format("FK_Kontrolle = '{0}' and FK_Vorgaenger = '{1}' and Art = 1",
				 this.PK_Kontrolle, this.FK_Leitfaden));

			return new Dictionary<int, ErfGrad>();
		}
	}
}
