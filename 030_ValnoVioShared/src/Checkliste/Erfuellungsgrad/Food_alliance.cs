/*
 * Computes a points-based fulfillment degree for each top-level chapter and stores one row per
 * chapter in the grade table. Berechnen picks the inspector or certifier result column by
 * koFertig. berechneErfGrad counts subchapters and the points of one criterion, fetches the
 * measures for the counted points in one call, and writes each chapter through
 * ErfGradFoodAliance.setRowValues. Rows of this inspection that are not written again stay flagged
 * Del.
 */
namespace ValnoVio.Shared.Checkliste.Erfuellungsgrad
{
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Linq;

	using Midetec.Core;

	internal class Food_alliance : ErfuellungsGradCalcBase, IErfuellungsGradCalc
	{
		public Food_alliance(DataRow drKontrolle, IErfGradBerechnValues data)
			: base(drKontrolle, data)
		{
			this.dataTables.Add(new Tuple<string, string>("ErfGradFoodAliance", "ErfGradFoodAliance"));
		}

		public void Berechnen(IErfGradBerechnValues data)
		{
			if ((bool)this.DrKontrolle["IsMasterCL"]) {
				return;
			}
			DataTable dtKCL = data.GetKontrolleCheckliste();
			DataTable dtGrad = data.GetErfGradFoodAliance();

			if (!koFertig) {
				berechneErfGrad(dtKCL, dtGrad, data, "KoFK_STKontrollErgebnis");
			} else {
				berechneErfGrad(dtKCL, dtGrad, data, "ZEFK_STKontrollErgebnis");
			}
		}

		private Dictionary<Guid, ErfGradFoodAliance> berechneErfGrad(DataTable dtKCL, DataTable dtErfGrad, IErfGradBerechnValues data, string ergCol)
		{
			// Top-level chapters are this inspection's Art 1 rows whose predecessor is the
			// guideline itself.
			DataRow[] drKCL = dtKCL.Select(string.Format("FK_Kontrolle = '{0}' and FK_Vorgaenger = '{1}' and Art = 1", PK_Kontrolle, FK_Leitfaden));
			Dictionary<Guid, ErfGradFoodAliance> erfGrad = new Dictionary<Guid, ErfGradFoodAliance>();
			List<Guid> pkKCLArr = new List<Guid>();
			for (int i = 0; i < drKCL.Length; i++) {
				Guid fk_Checkliste = (Guid)drKCL[i]["FK_Checkliste"];
				ErfGradFoodAliance eg = new ErfGradFoodAliance(fk_Checkliste);
				erfGrad.Add(fk_Checkliste, eg);
				eg.NumberSubChapter = dtKCL.Select(string.Format("FK_Vorgaenger = '{0}' and FK_Kontrolle = '{1}' and Art = 1", fk_Checkliste, PK_Kontrolle)).Length;
				eg.TotalPoints = eg.NumberSubChapter * 4;
				DataRow[] drSubKCL = GetChildRows(dtKCL, fk_Checkliste, PK_Kontrolle).ToArray();
				for (int j = 0; j < drSubKCL.Length; j++) {
					object oFk_Kriterien = drSubKCL[j]["FK_Kriterien"];
					int fk_Kriterien = 0;
					if (oFk_Kriterien != null && oFk_Kriterien != DBNull.Value) {
						fk_Kriterien = (int)oFk_Kriterien;
					}
					eg.TotalPoints++;
					// Only points of this one criterion count. A result of 3 takes 4 points off
					// the possible total, and any other non-null result queues the point for the
					// measure lookup.
					if (fk_Kriterien == 3116526) {
						int erg = -1;
						object oErg = drSubKCL[j][ergCol];
						if (oErg != DBNull.Value && oErg != null) {
							erg = (int)oErg;
						}
						if (erg != -1) {
							if (erg == 3) {
								eg.NAPoints += 4;
							} else {
								Guid pkKCL = (Guid)drSubKCL[j]["PK_KontrolleCheckliste"];
								eg.PK_KCLArr.Add(pkKCL);
								pkKCLArr.Add(pkKCL);
							}
						}
					}
				}
			}
			// Every existing row of this inspection is flagged Del first. setRowValues clears the
			// flag for each chapter it writes, so only rows of chapters no longer present stay
			// flagged.
			DataRow[] drdel = dtErfGrad.Select(string.Format("FK_Kontrolle = '{0}'", PK_Kontrolle));
			foreach (DataRow dr in drdel) {
				dr["Del"] = true;
			}

			DataTable dtAbwMassn = data.GetAbweichungMassnahme(pkKCLArr.ToArray());
			foreach (ErfGradFoodAliance eg in erfGrad.Values) {
				decimal sum = 0;
				for (int i = 0; i < eg.PK_KCLArr.Count; i++) {
					DataRow[] drs = dtAbwMassn.Select(string.Format("FK_KontrolleCheckliste = '{0}' and JaNein = 1 and Punkte is not null", eg.PK_KCLArr[i]));
					decimal score = 0;
					for (int j = 0; j < drs.Length; j++) {
						// score starts at 0 and only moves down, so it ends at the lowest negative
						// Punkte among the point's JaNein 1 measures, or at 0.
						if ((decimal)drs[j]["Punkte"] < score) {
							score = (decimal)drs[j]["Punkte"];
						}
					}
					sum += score;
				}
				eg.EarnedPoints = sum;
				eg.TotalPoints = eg.NumberSubChapter * 4;
				// For example, 3 subchapters give 12 total points, and one not relevant point
				// gives 4 NA points and 8 possible. Earned points of -2 then give -2 * 100 / 8 =
				// -25.00. With no possible points, Prozent stays 0.
				eg.PossiblePoints = eg.TotalPoints - eg.NAPoints;
				if (eg.PossiblePoints != 0) {
					eg.Prozent = decimal.Round((eg.EarnedPoints * 100) / new decimal(eg.PossiblePoints), 2);
				}
				eg.setRowValues(dtErfGrad, PK_Kontrolle);
			}
			return erfGrad;
		}
	}

	/// <summary>
	/// Holds the figures of one chapter until setRowValues copies them into the grade table.
	/// </summary>
	internal class ErfGradFoodAliance
	{
		/// <summary>
		/// FK des Unterkapitels (Modul)
		/// </summary>
		public Guid FK_Modul;

		public int NumberSubChapter;

		public int TotalPoints;

		public int NAPoints;

		public int PossiblePoints;

		public decimal EarnedPoints;

		public decimal Prozent;

		public List<Guid> PK_KCLArr = new List<Guid>();

		public ErfGradFoodAliance(Guid fk_Modul)
		{
			FK_Modul = fk_Modul;
		}

		/// <summary>
		/// Updates the first row for this inspection and chapter, or adds a new one. A new row is
		/// accepted before its values are set, so it ends up Modified rather than Added.
		/// EarnedPoints is stored rounded to one place.
		/// </summary>
		public void setRowValues(DataTable dtErfGrad, Guid pk_Kontrolle)
		{
			DataRow drErfGrad;
			DataRow[] drs = dtErfGrad.Select(string.Format("FK_Kontrolle = '{0}' and FK_Modul = '{1}'", pk_Kontrolle, FK_Modul));
			if (drs.Length != 0) {
				drErfGrad = drs[0];
			} else {
				drErfGrad = dtErfGrad.NewRow();
				dtErfGrad.Rows.Add(drErfGrad);
				drErfGrad.AcceptChanges();
			}
			drErfGrad["FK_Kontrolle"] = pk_Kontrolle;
			drErfGrad["FK_Modul"] = FK_Modul;
			drErfGrad["NumberSubChapter"] = NumberSubChapter;
			drErfGrad["TotalPoints"] = TotalPoints;
			drErfGrad["NAPoints"] = NAPoints;
			drErfGrad["PossiblePoints"] = PossiblePoints;
			drErfGrad["EarnedPoints"] = decimal.Round(EarnedPoints, 1);
			drErfGrad["Prozent"] = Prozent;
			drErfGrad["Del"] = false;
		}

	}
}
