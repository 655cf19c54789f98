/*
 * Computes two scores for an inspection row as the average of the positive result values of its
 * active checklist points for one fixed criterion. The ErfGrad score uses the inspector columns,
 * and the ErfGradZe score uses the certification columns once koFertig is set. Each score is
 * written back only when the stored value is null or differs.
 */
namespace ValnoVio.Shared.Checkliste.Erfuellungsgrad
{
	using System;
	using System.Data;
	using System.Linq;

	using Midetec.Core;

	internal class CyvaLia_Scoring : ErfuellungsGradCalcBase, IErfuellungsGradCalc
	{
		public CyvaLia_Scoring(DataRow drKontrolle, IErfGradBerechnValues data)
			: base(drKontrolle, data)
		{
			this.dataTables.Add(new Tuple<string, string>("Kontrolle", "KontrolleErfGrad"));
		}

		public void Berechnen(IErfGradBerechnValues data)
		{
			var erfgrad = calcScore(data, this.PK_Kontrolle, "AktivKo", "KOFK_KontrollErgebnis");
			if (DrKontrolle["ErfGrad"] == DBNull.Value || (decimal)DrKontrolle["ErfGrad"] != erfgrad) {
				this.DrKontrolle["ErfGrad"] = erfgrad;
			}

			if (koFertig) {
				erfgrad = calcScore(data, this.PK_Kontrolle, "AktivZert", "ZertFK_KontrollErgebnis");
				if (DrKontrolle["ErfGradZe"] == DBNull.Value || (decimal)DrKontrolle["ErfGradZe"] != erfgrad) {
					this.DrKontrolle["ErfGradZe"] = erfgrad;
				}
			}
		}


		private decimal calcScore(IErfGradBerechnValues data, Guid pk_Kontrolle, string aktivColName, string ergColName)
		{
			DataTable dtKCL = data.GetKontrolleCheckliste();
			DataTable dtKcE = data.GetKontrolleChecklisteErgebnisse();

			var drs = dtKCL.Select(string.Format("FK_Kontrolle = '{0}' and FK_Kriterien = 3070645 and Art = 2 and {1} = 1", pk_Kontrolle, aktivColName));
			int anzahl = 0;
			decimal gesamt = 0;
			decimal erfGrad = 0;
			for (int i = 0; i < drs.Length; i++) {
				object oErg = drs[i][ergColName];
				if (oErg != DBNull.Value) {
					// Rows.Find looks up the result id by the results table's primary key; a point
					// whose result row is missing is skipped.
					var drKcE = dtKcE.Rows.Find(oErg);
					if (drKcE != null) {
						var v = drKcE["Value"];
						if (v != null && v != DBNull.Value && (decimal)v > 0) {
							anzahl++;
							gesamt += (decimal)v;
						}
					}
				}
			}
			if (anzahl > 0) {
				// decimal.Round uses banker's rounding here. For example, values 2, 3 and 4 give 9
				// / 3 = 3.00. With no positive value the score stays 0.
				erfGrad = decimal.Round(gesamt / anzahl, 2);
			}
			return erfGrad;
		}
	}
}
