/*
 * Grades each module by the highest points reached among its relevant submodules, then averages
 * the modules to a whole-number total for UpdateResults. Berechnen builds the tree with
 * GetModules, fetches the measures for all collected points in one call, and runs
 * AnalyseChecklistePoints and SetResult on every submodule. Not relevant modules get -1 and are
 * left out of the average.
 */
namespace ValnoVio.Shared.Checkliste.Erfuellungsgrad
{
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Linq;

	using Midetec.Core;

	public class Gefahrenklassenmodell : CoopModell
	{
		public Gefahrenklassenmodell(DataRow drKontrolle, IErfGradBerechnValues data)
			: base(drKontrolle, data)
		{
			dataTables.Add(new Tuple<string, string>("KontrolleCheckliste", "KontrolleCheckliste"));
			dataTables.Add(new Tuple<string, string>("Kontrolle", "KontrolleErfGrad"));
		}

		public override void Berechnen(IErfGradBerechnValues data)
		{
			if ((bool)this.DrKontrolle["IsMasterCL"]) {
				return;
			}
			DataTable dtKCL = data.GetKontrolleCheckliste();
			DataTable dtPrios = data.GetKonZertPrioritaeten();

			IEnumerable<Module> modules = GetModules(dtKCL);

			bool isKoFertig = this.koFertig;

			DataTable dtAbwMassn = null;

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

			int anzModule = 0;
			decimal gesErfGrad = 0;

			// Only submodules are analysed here, so a module without submodules stays not
			// relevant.
			foreach (Module module in modules) {
				bool nichtRel = true;
				decimal erfGrad = 0;

				foreach (Module subModule in module.SubModules) {

					AnalyseChecklistePointsResult result = AnalyseChecklistePoints(data, dtAbwMassn, subModule.ChecklistPoints);
					SetResult(subModule, result);

					if (!result.NR) {
						nichtRel = false;
						if (result.MaxIst > erfGrad) {
							erfGrad = result.MaxIst;
						}
					}
				}
				module.NichtRel = nichtRel;
				if (!nichtRel) {
					module.ErfGrad = erfGrad;
				} else {
					module.ErfGrad = -1;
				}

				if (!module.NichtRel) {
					anzModule++;
					gesErfGrad += module.ErfGrad;
				}
			}

			decimal kclErfGrad = 0;
			if (anzModule > 0) {
				// The total is rounded to zero places away from zero; for example, modules at 2
				// and 3 give 2.5, which is stored as 3. With no relevant module the total is 0.
				kclErfGrad = Math.Round(gesErfGrad / anzModule, 0, MidpointRounding.AwayFromZero);
			}

			UpdateResults(data, modules, kclErfGrad);
		}

		/// <summary>
		/// Returns the highest Punkte among the measures that match a relevant point's result and
		/// have JaNein 1. Because the maximum starts at 0, negative points never count. Points with
		/// result 3 are not relevant.
		/// </summary>
		protected override AnalyseChecklistePointsResult AnalyseChecklistePoints(
			IErfGradBerechnValues data,
			DataTable dtMassnahmen,
			IEnumerable<DataRow> checklistRows)
		{
			AnalyseChecklistePointsResult result = new AnalyseChecklistePointsResult();

			bool nichtRel = true;
			decimal maxIst = 0;

			foreach (DataRow cP in checklistRows) {
				int erg = GetErg(data, cP);
				bool nr = (erg == 3);
				if (!nr) {
					nichtRel = false;
					Guid pkKclKo = (Guid)cP["PK_KontrolleCheckliste"];
					DataRow drM = GetMassnahme(dtMassnahmen, pkKclKo, erg);
					if (drM != null && !drM.IsNull("Punkte") && drM["JaNein"].ToString() == "1" && Convert.ToDecimal(drM["Punkte"]) > maxIst) {
						maxIst = Convert.ToDecimal(drM["Punkte"]);
					}
				}
			}

			result.NR = nichtRel;
			result.MaxIst = maxIst;
			return result;
		}

		/// <summary>
		/// The module grade is the raw MaxIst with no deduction, and the module is never marked
		/// complete.
		/// </summary>
		protected override void SetResult(Module module, AnalyseChecklistePointsResult result)
		{
			bool nichtRel = result.NR;

			module.NichtRel = nichtRel;

			if (nichtRel) {
				module.ErfGrad = -1;
				module.ErfGradKorr = 0;
				module.Vollstaendig = false;
				return;
			}

			module.ErfGrad = result.MaxIst;
			module.ErfGradKorr = 0;
			module.Vollstaendig = false;
		}

	}
}
