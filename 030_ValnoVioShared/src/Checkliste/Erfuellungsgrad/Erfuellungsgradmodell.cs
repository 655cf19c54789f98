/*
 * Computes a per-module fulfillment degree for an inspection checklist as achieved points against
 * target points, averages the modules and subtracts priority deductions. Berechnen builds the
 * module tree through GetModules and fetches all measures for its checklist points in one call. It
 * then runs AnalyseChecklistePoints and SetResult on each submodule and on each module without
 * submodules; a module with submodules takes the mean of its relevant ones. Module holds each
 * result, with -1 marking not relevant, and the total goes to UpdateResults, GesErfGrad and
 * Modules.
 */
namespace ValnoVio.Shared.Checkliste.Erfuellungsgrad
{
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Linq;

	using Midetec.Core;

	public class Erfüllungsgradmodell : CoopModell
	{
		public Erfüllungsgradmodell(DataRow drKontrolle, IErfGradBerechnValues data)
			: base(drKontrolle, data)
		{
			dataTables.Add(new Tuple<string, string>("KontrolleCheckliste", "KontrolleCheckliste"));
			dataTables.Add(new Tuple<string, string>("Kontrolle", "KontrolleErfGrad"));
		}

		public override void Berechnen(IErfGradBerechnValues data)
		{
			// Master checklists get no calculation and nothing is written for them.
			if ((bool)DrKontrolle["IsMasterCL"]) {
				return;
			}
			DataTable dtKCL = data.GetKontrolleCheckliste();
			DataTable dtPrios = data.GetKonZertPrioritaeten();

			IEnumerable<Module> modules = GetModules(dtKCL);

			DataTable dtAbwMassn = null;

			// Only module points and direct submodule points are collected, which is exactly what
			// the analysis below reads, so one measure fetch covers it.
			List<Guid> pkList = new List<Guid>();
			foreach (Module module in modules) {
				foreach (DataRow cp in module.ChecklistPoints) {
					pkList.Add((Guid)cp["PK_KontrolleCheckliste"]);
				}

				foreach (Module subModule in module.SubModules) {
					foreach (DataRow cp in subModule.ChecklistPoints) {
						pkList.Add((Guid)cp["PK_KontrolleCheckliste"]);
					}
				}
			}
			dtAbwMassn = data.GetAbweichungMassnahme(pkList.ToArray());

			decimal gesErfGrad = 0;
			decimal gesErfGradKorr = 0;
			int anzModule = 0;

			foreach (Module module in modules) {
				bool nichtRel = true;
				bool vollstaendig = true;

				decimal modulErfG = 0;
				int anzSubModule = 0;

				foreach (Module subModule in module.SubModules) {

					AnalyseChecklistePointsResult result = AnalyseChecklistePoints(data, dtAbwMassn, subModule.ChecklistPoints);
					SetResult(subModule, result);

					if (!result.NR) {
						nichtRel = false;
						modulErfG += subModule.ErfGrad;
						anzSubModule++;
						if (!subModule.Vollstaendig) {
							vollstaendig = false;
						}
					}
				}

				if (module.SubModules.Count == 0) {
					AnalyseChecklistePointsResult result = AnalyseChecklistePoints(data, dtAbwMassn, module.ChecklistPoints);
					SetResult(module, result);
				} else {
					module.NichtRel = nichtRel;
					if (anzSubModule > 0) {
						// This is the mean of the relevant submodules only, so not relevant ones
						// are left out. For example, 80 and 95 give 87.50.
						module.ErfGrad = Math.Round(modulErfG / anzSubModule, 2, MidpointRounding.AwayFromZero);
					} else {
						module.ErfGrad = 0;
					}
					module.Vollstaendig = vollstaendig;
					if (nichtRel) {
						// A module whose submodules are all not relevant gets -1, overriding the 0
						// set above.
						module.ErfGrad = -1;
					}
				}
				int prio = ConvertEx.ValueOrDefault(module.Row["FK_KonzertPrioritaeten"], -1);
				// Only positive priority ids on relevant modules get a deduction; the -1 default
				// skips the lookup.
				if (prio > 0 && !module.NichtRel) {
					// The invariant culture makes sure the filter always gets a decimal point. The
					// band includes von and excludes bis.
					string filter = string.Format(@"FK_ST = {0} and {1} >= von and {1} < bis", prio, module.ErfGrad.ToString(System.Globalization.CultureInfo.InvariantCulture));
					DataRow[] rows = dtPrios.Select(filter);
					// Only the first matching band is used, and a null deduction leaves
					// ErfGradKorr unchanged.
					if (rows.Length > 0 && !rows[0].IsNull("abzug")) {
						module.ErfGradKorr = Convert.ToDecimal(rows[0]["Abzug"]);
					}
				}
				if (!module.NichtRel) {
					gesErfGrad += module.ErfGrad;
					gesErfGradKorr += module.ErfGradKorr;
					anzModule++;
				}
			}

			decimal gesErfGradKC = 0;
			if (anzModule > 0) {
				gesErfGradKC = Math.Round(gesErfGrad / anzModule, 2, MidpointRounding.AwayFromZero);
			}

			// Deductions are summed, not averaged, before being subtracted from the mean. For
			// example, modules at 80 and 90 with deductions 5 and 0 give 85.00 - 5 = 80.00. A
			// negative result is clamped to 0.
			gesErfGradKC -= gesErfGradKorr;
			if (gesErfGradKC < 0) {
				gesErfGradKC = 0;
			}

			UpdateResults(data, modules, gesErfGradKC);

			GesErfGrad = gesErfGradKC;
			Modules = modules;
		}

		/// <summary>
		/// Only points whose GetErg result is not 3 count. Their target comes from the PunkteNormal
		/// of the measure with result 5, and their achieved points from the measure matching the
		/// point's own result, but only when its JaNein is 1. An empty list, or one where every
		/// result is 3, comes back as not relevant.
		/// </summary>
		protected override AnalyseChecklistePointsResult AnalyseChecklistePoints(
			IErfGradBerechnValues data,
			DataTable dtMassnahmen,
			IEnumerable<DataRow> checklistRows)
		{
			AnalyseChecklistePointsResult result = new AnalyseChecklistePointsResult();

			bool nichtRel = true;
			decimal sumSoll = 0;
			decimal sumIst = 0;

			foreach (DataRow cP in checklistRows) {
				int erg = GetErg(data, cP);
				bool nr = (erg == 3);
				Guid pkKclKo = (Guid)cP["PK_KontrolleCheckliste"];
				DataRow drOpt = GetMassnahme(dtMassnahmen, pkKclKo, 5);
				if (!nr) {
					if (drOpt != null && !drOpt.IsNull("PunkteNormal")) {
						sumSoll += Convert.ToDecimal(drOpt["PunkteNormal"]);
					}
					nichtRel = false;
					DataRow drM = GetMassnahme(dtMassnahmen, pkKclKo, erg);
					if (drM != null && !drM.IsNull("Punkte") && drM["JaNein"].ToString() == "1") {
						sumIst += Convert.ToDecimal(drM["Punkte"]);
					}
				}
			}

			result.NR = nichtRel;
			result.SumSoll = sumSoll;
			result.SumIst = sumIst;
			return result;
		}

		/// <summary>
		/// Turns the sums into a percentage rounded to two places away from zero; for example,
		/// target 20 and achieved 15 give 100 / 20 * 15 = 75.00. A zero sum gives 0 without
		/// dividing, and a module is complete only when both sums are equal.
		/// </summary>
		protected override void SetResult(Module module, AnalyseChecklistePointsResult result)
		{
			bool nichtRel = result.NR;
			decimal sumSoll = result.SumSoll;
			decimal sumIst = result.SumIst;

			module.NichtRel = nichtRel;

			if (nichtRel) {
				module.Soll = -1;
				module.Ist = -1;
				module.ErfGrad = -1;
				module.Vollstaendig = false;
				return;
			}

			if (sumSoll == 0 || sumIst == 0) {
				module.ErfGrad = 0;
			} else {
				module.ErfGrad = Math.Round(100 / sumSoll * sumIst, 2, MidpointRounding.AwayFromZero);
			}
			if (module.ErfGrad < 0) {
				module.ErfGrad = 0;
			}
			module.ErfGradKorr = 0;
			module.Vollstaendig = (sumSoll == sumIst);
		}

		/// <summary>
		/// Marks the inspection as not fulfilled when any criterion with relevant points lies below
		/// the KritischerBereich of its criterion type. It then picks the service result row by one
		/// of two status codes and writes its key into ergColName. Rows.Find needs a primary key on
		/// the criterion type table.
		/// </summary>
		private void setKontrolleErg(IErfGradBerechnValues data, Dictionary<int, ErfGrad> krit, string ergColName, string koZe)
		{
			DataTable dtKA = data.GetKriterienArt(this.FK_Leitfaden);
			DataTable dtSt = data.GetKonZertErgebnisseJeKDL(this.FK_KDL);
			bool erfuellt = true;
			foreach (ErfGrad eg in krit.Values) {
				if (eg.AnzahlRelevant > 0) {
					DataRow drka = dtKA.Rows.Find(eg.FK_KritArt);
					if (drka != null && drka["KritischerBereich"] != DBNull.Value && eg.Prozent < (int)drka["KritischerBereich"]) {
						erfuellt = false;
						break;
					}
				}
			}
			DataRow[] rowsSt = dtSt.Select(string.Format("FK_KonZertDienstleistung = '{0}' and FK_KontrollArt = '{1}' and FK_ST = {2} and {3} = 1", this.FK_KDL, ConvertEx.GuidFromValue(this.DrKontrolle["FK_KontrollArt"]), erfuellt ? "60000060" : "60000061", koZe));
			if (rowsSt.Length > 0) {
				this.DrKontrolle[ergColName] = rowsSt[0]["PK_Kontrollergebnisse"];
				// The table pair is added only when a result was actually written.
				this.dataTables.Add(new Tuple<string, string>("Kontrolle", "KontrolleErgebnis"));
			}
		}

		private Dictionary<int, ErfGrad> berechneErfGrad(DataTable dtKCL, DataTable dtErfGrad, string ergCol)
		{
			DataRow[] drKCL = dtKCL.Select(string.Format("FK_Kontrolle = '{0}' and FK_Vorgaenger = '{1}' and Art = 1", this.PK_Kontrolle, this.FK_Leitfaden));
			return new Dictionary<int, ErfGrad>();
		}

	}

	/// <summary>
	/// A node of the module tree: a chapter row with its checklist points and submodules. Its
	/// results are filled in by SetResult or by the parent loop in Berechnen.
	/// </summary>
	public class Module
	{
		public Module(DataRow dr)
		{
			this.Row = dr;
			this.SubModules = new List<Module>();
			this.ChecklistPoints = new List<DataRow>();
		}

		public decimal ErfGrad { get; set; }

		public decimal ErfGradKorr { get; set; }

		public bool NichtRel { get; set; }

		public bool Vollstaendig { get; set; }

		public int Soll { get; set; }

		public int Ist { get; set; }

		public List<Module> SubModules { get; private set; }

		public DataRow Row { get; private set; }

		public Module Parent { get; set; }

		public Guid PK
		{
			get { return (Guid)this.Row["FK_Checkliste"]; }
		}

		public Module AddSubModule(DataRow dr)
		{
			Module m = new Module(dr);
			m.Parent = this;
			this.SubModules.Add(m);
			return m;
		}

		public List<DataRow> ChecklistPoints { get; private set; }

		public override string ToString()
		{
			if (this.Row == null) {
				return base.ToString();
			}
			return
				this.Row["debugText"].ToString() + ", SubModules:" + this.SubModules.Count + ", CP:" + this.ChecklistPoints.Count + ", ErfGrad:" + this.ErfGrad + ", ErfGradKorr:" + this.ErfGradKorr;
		}

		/// <summary>
		/// Yields depth-first: the module's own points first, then each submodule's points
		/// recursively, in list order.
		/// </summary>
		public IEnumerable<DataRow> getAllChecklistPoints()
		{
			for (int i = 0; i < this.ChecklistPoints.Count; i++) {
				yield return this.ChecklistPoints[i];
			}
			for (int i = 0; i < this.SubModules.Count; i++) {
				foreach (DataRow dr in this.SubModules[i].getAllChecklistPoints()) {
					yield return dr;
				}
			}
		}
	}

	/// <summary>
	/// Carries one analysis from AnalyseChecklistePoints to SetResult. SumSoll and SumIst serve the
	/// percentage model, and MaxIst serves the highest-points model.
	/// </summary>
	public class AnalyseChecklistePointsResult
	{
		public AnalyseChecklistePointsResult()
		{
		}

		public bool NR { get; set; }

		public decimal SumSoll { get; set; }

		public decimal SumIst { get; set; }

		public decimal MaxIst { get; set; }
	}
}
