/*
 * Counts fulfilled, not relevant and not inspected checklist points per criterion type, both per
 * top-level chapter and summed over all chapters. It keeps the grade table of the current mode in
 * step with these counts, then sets the inspection's overall result. data.Modus picks the
 * inspector or certifier columns and tables. berechneErfGrad returns the summed criterion entries,
 * and setKontrolleErg fails the inspection when a criterion with relevant points lies below its
 * critical range.
 */
namespace ValnoVio.Shared.Checkliste.Erfuellungsgrad
{
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Linq;

	using Midetec.Core;

	/// <summary>
	/// Die Berechnung der Erfüllungsgrade läuft beim GAP - Standard so, dass zunächst die zwei Spalten für nicht relevante Punkte (NichtRelevant) und nicht kontrolliert (NichtKontrolliert) bestimmt werden. Anschließend ermittelt sich die Anzahl relevanter Punkte (Anzahl) als Differenz aus Gesamtzahl der Kontrollpunkte und NichtRelevant sowie nicht kontrolliert (Anzahl = Kontrollpunkte – NichtRelevant – NichtKontrolliert).
	///
	/// Danach erfolgt die weitere Berechnung des Erfüllungsgrades mit den relevanten Kontrollpunkten.Nach Anzahl der Punkte einer Abweichungsnote errechnet sich ein Faktor für die jeweilige Gewichtung in der Erfüllungsgradberechnung.Dabei sollte jede Note den gleichen Einfluss haben.
	/// </summary>
	internal class GlobalGap : ErfuellungsGradCalcBase, IErfuellungsGradCalc
	{
		public GlobalGap(DataRow drKontrolle, IErfGradBerechnValues data)
			: base(drKontrolle, data)
		{
			// Only the two handled modes register a table pair; any other mode registers none.
			switch (data.Modus) {
				case ErfGradCalcModus.Kontrolle:
					this.dataTables.Add(new Tuple<string, string>("ErfGradGlobalGapKo", "ErfGradGlobalGapKoCalc"));
					break;
				case ErfGradCalcModus.Zertifizierung:
					this.dataTables.Add(new Tuple<string, string>("ErfGradGlobalGap", "ErfGradGlobalGapCalc"));
					break;
			}
		}

		public void Berechnen(IErfGradBerechnValues data)
		{
			if ((bool)this.DrKontrolle["IsMasterCL"]) {
				return;
			}
			DataTable dtKCL = data.GetKontrolleCheckliste();
			ErfGradCalcModus modus = data.Modus;
			switch (modus) {
				case ErfGradCalcModus.Kontrolle: {
						DataTable dtErfGrad = data.GetErfGradGlobalGapKo();
						// Without a grade table nothing is calculated or written.
						if (dtErfGrad == null) {
							return;
						}
						Dictionary<int, ErfGrad> krit = berechneErfGrad(dtKCL, dtErfGrad, "KoFK_STKontrollErgebnis");
						setKontrolleErg(data, krit, true);
						break;
					}
				case ErfGradCalcModus.Zertifizierung: {
						DataTable dtErfGrad = data.GetErfGradGlobalGap();
						if (dtErfGrad == null) {
							return;
						}
						Dictionary<int, ErfGrad> krit = berechneErfGrad(dtKCL, dtErfGrad, "ZEFK_STKontrollErgebnis");
						setKontrolleErg(data, krit, false);
						break;
					}
			}
		}

		/// <summary>
		/// Uses the service-specific result table when present, and otherwise falls back to the
		/// per-inspection result table. Only the fallback also writes the status column.
		/// </summary>
		private void setKontrolleErg(IErfGradBerechnValues data, Dictionary<int, ErfGrad> krit, bool isKO)
		{
			string fkKontroll = isKO ? "FK_KontrollorErgebniss" : "FK_ZertifiziererErgebniss";
			string fkSt = isKO ? "FK_STKontrollorErgebniss" : "FK_STZertifiziererErgebniss";
			string koze = isKO ? "KO" : "ZE";
			DataTable dtKA = data.GetKriterienArt(this.FK_Leitfaden);
			DataTable dtSt = data.GetKonZertErgebnisseJeKDL(this.FK_KDL);
			bool erfuellt = true;
			foreach (ErfGrad eg in krit.Values) {
				// A criterion with no relevant points, no criterion type row or no
				// KritischerBereich never fails the inspection. The first criterion below its
				// threshold ends the check, and the threshold is read as an int.
				if (eg.AnzahlRelevant > 0) {
					var drkas = dtKA.Select(string.Format("FK_Kriterien = {0}", eg.FK_KritArt));
					DataRow drka = drkas.Length > 0 ? drkas[0] : null;
					if (drka != null && drka["KritischerBereich"] != DBNull.Value && eg.Prozent < (int)drka["KritischerBereich"]) {
						erfuellt = false;
						break;
					}
				}
			}
			if (dtSt != null) {
				DataRow[] rowsSt = dtSt.Select(string.Format("FK_KonZertDienstleistung = '{0}' and FK_KontrollArt = '{1}' and FK_ST = {2} and {3} = 1",
					this.FK_KDL, ConvertEx.GuidFromValue(this.DrKontrolle["FK_KontrollArt"]), erfuellt ? "60000060" : "60000061", koze));
				if (rowsSt.Length > 0) {
					this.DrKontrolle[fkKontroll] = rowsSt[0]["PK_Kontrollergebnisse"];
					this.dataTables.Add(new Tuple<string, string>("Kontrolle", "KontrolleErgebnis"));
				}
			} else {
				dtSt = data.GetKontrollErgebnisZuKontrolle();
				if (dtSt != null) {
					DataRow[] dr = dtSt.Select(
										string.Format("FK_Kontrolle = '{0}' and FK_ST = {1} and {2} = 1",
										this.PK_Kontrolle, erfuellt ? "60000060" : "60000061", koze));
					if (dr.Length > 0) {
						this.DrKontrolle[fkKontroll] = dr[0]["FK_Kontrollergebnis"];
						this.DrKontrolle[fkSt] = dr[0]["FK_ST"];
						this.dataTables.Add(new Tuple<string, string>("Kontrolle", "KontrolleErgebnis"));
					}
				}
			}
		}

		/// <summary>
		/// Rebuilds the grade rows in two layers: per chapter and criterion, with FK_Modul set, and
		/// per criterion summed over chapters, with FK_Modul null. Existing rows are updated, rows
		/// without a matching count are flagged Del, and missing rows are added.
		/// </summary>
		private Dictionary<int, ErfGrad> berechneErfGrad(DataTable dtKCL, DataTable dtErfGrad, string ergCol)
		{
			DataRow[] drKCL = dtKCL.Select(string.Format("FK_Kontrolle = '{0}' and FK_Vorgaenger = '{1}' and Art = 1", this.PK_Kontrolle, this.FK_Leitfaden));
			Dictionary<int, ErfGrad> erfGrad = new Dictionary<int, ErfGrad>();
			for (int i = 0; i < drKCL.Length; i++) {
				Guid fk_Checkliste = (Guid)drKCL[i]["FK_Checkliste"];
				// eg collects this chapter's counts by FK_Kriterien; points without a criterion
				// are left out entirely.
				Dictionary<int, ErfGrad> eg = new Dictionary<int, ErfGrad>();
				DataRow[] drSubKCL = GetChildRows(dtKCL, fk_Checkliste, this.PK_Kontrolle).ToArray();
				for (int j = 0; j < drSubKCL.Length; j++) {
					if (drSubKCL[j]["FK_Kriterien"] != DBNull.Value) {
						int key = (int)drSubKCL[j]["FK_Kriterien"];
						ErfGrad erfg;
						if (!eg.ContainsKey(key)) {
							erfg = new ErfGrad(key, fk_Checkliste);
							eg.Add(key, erfg);
						} else {
							erfg = eg[key];
						}
						erfg.KontrollPunkte++;
						int erg = -1;
						object o = drSubKCL[j][ergCol];
						if (o != DBNull.Value && o != null) {
							// nach IFC in keinem Fall wie im CyvaLia_Standard aufreten das hier 4 als Erfüllung gedacht ist
							erg = (int)o;
						}
						// Every point with a criterion raises KontrollPunkte. A result of 5 counts
						// as fulfilled, 3 as not relevant and 4 as not inspected. Any other value,
						// or a null result kept at -1, counts only as a control point.
						switch (erg) {
							case 5:
								erfg.AnzahlErfuellt++;
								break;
							case 3:
								erfg.NichtRelevant++;
								break;
							case 4:
								erfg.NichtKontrolliert++;
								break;
						}
					}
				}
				DataRow[] drErfGrad = dtErfGrad.Select(string.Format("FK_Kontrolle = '{0}' and FK_Modul = '{1}'", this.PK_Kontrolle, fk_Checkliste));
				for (int j = 0; j < drErfGrad.Length; j++) {
					int fk_Kriterien = (int)drErfGrad[j]["FK_KriterienArt"];
					if (!eg.ContainsKey(fk_Kriterien)) {
						drErfGrad[j]["Del"] = 1;
						continue;
					}
					ErfGrad erf = eg[fk_Kriterien];
					setRowValues(drErfGrad[j], erf, this.PK_Kontrolle);
					if (!erfGrad.ContainsKey(fk_Kriterien)) {
						// The summed entry uses Guid.Empty as its module, which setRowValues
						// writes as a null FK_Modul.
						erfGrad.Add(fk_Kriterien, new ErfGrad(fk_Kriterien, System.Guid.Empty));
					}
					erfGrad[fk_Kriterien].Add(erf);
					// Removing the handled criterion leaves eg holding only counts that have no
					// row yet, which the next loop adds.
					eg.Remove(fk_Kriterien);
				}
				foreach (ErfGrad erf in eg.Values) {
					DataRow drerf = dtErfGrad.NewRow();
					// The key column is chosen by whichever key column the current mode's table
					// has.
					if (dtErfGrad.Columns.Contains("PK_ErfGradGlobalGap")) {
						drerf["PK_ErfGradGlobalGap"] = GuidEx.NewCombGuid();
					} else if (dtErfGrad.Columns.Contains("PK_ErfGradGlobalGapKo")) {
						drerf["PK_ErfGradGlobalGapKo"] = GuidEx.NewCombGuid();
					}
					dtErfGrad.Rows.Add(drerf);
					// AcceptChanges before setting values makes the new row Unchanged, so after
					// setRowValues it is Modified rather than Added.
					drerf.AcceptChanges();
					setRowValues(drerf, erf, this.PK_Kontrolle);
					if (!erfGrad.ContainsKey(erf.FK_KritArt)) {
						erfGrad.Add(erf.FK_KritArt, new ErfGrad(erf.FK_KritArt, System.Guid.Empty));
					}
					erfGrad[erf.FK_KritArt].Add(erf);
				}
			}
			// Summed rows must be matched here before the last loop. setRowValues marks each
			// matched total as Exists, and only totals still without a row get a new one below.
			foreach (DataRow dr in dtErfGrad.Select(string.Format("FK_Kontrolle = '{0}' and FK_Modul is null", this.PK_Kontrolle))) {
				int key = (int)dr["FK_KriterienArt"];
				if (!erfGrad.ContainsKey(key)) {
					dr["Del"] = 1;
				} else {
					setRowValues(dr, erfGrad[key], this.PK_Kontrolle);
					erfGrad[key].Exists = true;
				}
			}
			foreach (ErfGrad erf in erfGrad.Values) {
				if (!erf.Exists) {
					DataRow drerf = dtErfGrad.NewRow();
					if (dtErfGrad.Columns.Contains("PK_ErfGradGlobalGap")) {
						drerf["PK_ErfGradGlobalGap"] = GuidEx.NewCombGuid();
					} else if (dtErfGrad.Columns.Contains("PK_ErfGradGlobalGapKo")) {
						drerf["PK_ErfGradGlobalGapKo"] = GuidEx.NewCombGuid();
					}
					dtErfGrad.Rows.Add(drerf);
					drerf.AcceptChanges();
					setRowValues(drerf, erf, this.PK_Kontrolle);
				}
			}

			return erfGrad;
		}

		private static void setRowValues(DataRow drerf, ErfGrad eg, Guid pk_Kontrolle)
		{
			// Exists is set on the entry passed in, so writing a chapter entry does not mark its
			// summed total.
			eg.Exists = true;
			drerf["FK_Modul"] = eg.FK_Mod == System.Guid.Empty ? (object)DBNull.Value : eg.FK_Mod;
			drerf["FK_KriterienArt"] = eg.FK_KritArt;
			drerf["FK_Kontrolle"] = pk_Kontrolle;
			drerf["KontrollPunkte"] = eg.KontrollPunkte;
			drerf["NichtRelevant"] = eg.NichtRelevant;
			drerf["NichtKontrolliert"] = eg.NichtKontrolliert;
			drerf["Anzahl"] = eg.AnzahlRelevant;
			drerf["AnzahlErfuellt"] = eg.AnzahlErfuellt;
			drerf["Prozent"] = eg.Prozent;
			drerf["Del"] = 0;
		}

	}
}
