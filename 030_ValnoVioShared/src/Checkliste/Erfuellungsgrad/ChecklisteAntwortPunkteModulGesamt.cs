using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using Midetec.Core;

namespace ValnoVio.Shared.Checkliste.Erfuellungsgrad
{
	/// <summary>
	/// The checkliste antwort punkte modul gesamt.
	/// </summary>
	public class ChecklisteAntwortPunkteModulGesamt : CoopModell
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ChecklisteAntwortPunkteModulGesamt"/> class.
		/// Initialisiert eine neue Instanz der <see cref="ChecklisteAntwortPunkteModulGesamt"/>-Klasse. 
		/// </summary>
		/// <param name="drKontrolle">The dr kontrolle.</param>
		/// <param name="data">Die erfuellungsgrad berechnungs daten</param>
		public ChecklisteAntwortPunkteModulGesamt(DataRow drKontrolle, IErfGradBerechnValues data)
			: base(drKontrolle, data)
		{
			this.dataTables.Add(new Tuple<string, string>("KontrolleCheckliste", "KontrolleCheckliste"));
			this.dataTables.Add(new Tuple<string, string>("Kontrolle", "KontrolleErfGrad"));
		}

		/// <summary>
		/// Berechnet den Erfuellungsgrad basierend auf den checklisten modulen
		/// </summary>
		/// <param name="data">Die erfuellungsgrad berechnungs daten</param>
		public override void Berechnen(IErfGradBerechnValues data)
		{
			// Master checklists are not scored; the results and the overall rate stay unchanged.
			if ((bool)DrKontrolle["IsMasterCL"]) { return; }

			var dtKontrolleCheckliste = data.GetKontrolleCheckliste();
			var dtKonzertPrioritaeten = data.GetKonZertPrioritaeten();
			var pkList = new List<Guid>();

			var modules = this.GetModules(dtKontrolleCheckliste);
			for (int j = 0; j < modules.Count; j++)
			{
				var rows = modules[j].getAllChecklistPoints();
				foreach (DataRow row in rows)
				{
					pkList.Add(row.Field<Guid>("PK_KontrolleCheckliste"));
				}
			}

			var dtErgebnisse = data.GetKontrolleChecklisteErgebnisse();

			decimal sumErfGrad = 0, sumErfGradKorr = 0;
			int divisor = 0;
			for (int i = 0; i < modules.Count; i++)
			{
				var module = modules[i];

				var collectedErfGradModulGesamt = 0M;
				var counter = 0;

				// Submodulpunkte addieren
				foreach (var subModule in module.SubModules)
				{

					var kdlPoints = this.AnalyseChecklistePoints(data, dtErgebnisse, subModule.ChecklistPoints);

					this.SetResult(subModule, kdlPoints);

					var nr = kdlPoints.NR;

					// The submodule total and counter are collected here but are not used for the
					// module rate, which comes from all of the module's points together.
					if (!nr)
					{
						collectedErfGradModulGesamt += subModule.ErfGrad;

						counter++;
					}
				}

				// Gesamt des modules
				var result = this.AnalyseChecklistePoints(data, dtErgebnisse, module.getAllChecklistPoints());

				// SetResult resets ErfGradKorr to zero, so the deduction has to be looked up after
				// it.
				this.SetResult(module, result);

				// A missing or null priority key becomes -1, so the deduction lookup is skipped.
				var fk_kzp = ConvertEx.ValueOrDefault(module.Row["FK_KonzertPrioritaeten"], -1);
				if (fk_kzp > 0 && !module.NichtRel)
				{
					// The filter picks the priority band whose range holds the module's fulfilment
					// rate, lower bound inclusive and upper bound exclusive. The rate is formatted
					// with the invariant culture because DataTable filter expressions need a dot
					// as decimal separator; a comma culture would break the expression.
					var filter = $"FK_ST = {fk_kzp} and {module.ErfGrad.ToString(CultureInfo.InvariantCulture)} >= von and {module.ErfGrad.ToString(CultureInfo.InvariantCulture)} < bis";
					var prioBereich = dtKonzertPrioritaeten.Select(filter);
					// Only the first matching band is used; a band without a deduction value
					// leaves the correction at the zero set in SetResult.
					if (prioBereich.Length > 0 && !prioBereich[0].IsNull("abzug"))
						module.ErfGradKorr = Convert.ToDecimal(prioBereich[0]["Abzug"]);
				}


				if (!module.NichtRel)
				{
					sumErfGrad += module.ErfGrad;
					sumErfGradKorr += module.ErfGradKorr;
					divisor++;
				}
			}

			var gesamt = 0M;

			// With no relevant module the average stays zero.
			if (divisor > 0)
				gesamt = Math.Round(sumErfGrad / divisor, 2, MidpointRounding.AwayFromZero);

			// Deductions are summed over all relevant modules and subtracted from the rounded
			// average, not averaged. Example: modules at 80 and 90 with deductions 5 and 10 give
			// 85 - 15 = 70.
			gesamt -= sumErfGradKorr;

			// Deductions may exceed the average, so the overall rate is clamped at zero.
			if (gesamt < 0) gesamt = 0;


			this.UpdateResults(data, modules, gesamt);

			this.GesErfGrad = gesamt;
			this.Modules = modules;
		}

		/// <summary>
		/// Führt für die gegebene Checkliste eine Analyse nach NR, Soll- und Ist-Punkten durch
		/// </summary>
		/// <param name="data">Das Settings-Objekt</param>
		/// <param name="dtErgebnisse">Die Tabelle mit den der Kontrolle zugeordneten Checklisten</param>
		/// <param name="checklistRows">Die Liste mit den zu prüfenden Checklisten-Zeilen</param>
		/// <returns>Das Analyse-Ergebnis</returns>
		protected override AnalyseChecklistePointsResult AnalyseChecklistePoints(IErfGradBerechnValues data, DataTable dtErgebnisse, IEnumerable<DataRow> checklistRows)
		{
			var result = new AnalyseChecklistePointsResult();

			// Stays true only when every row is ignored or the sequence is empty, which marks the
			// group as not relevant.
			var nr = true;
			var sumSoll = 0M;
			var sumIst = 0M;

			foreach (var checklistRow in checklistRows)
			{
				// Auswertung des eingegebenen Wertes am Checklistelement (nicht direkt aus
				// der KCL)
				var ekkPk = this.GetErg(data, checklistRow);
				// An evaluation key of 3 excludes the checklist point from both possible and
				// achieved points.
				var isIgnored = ekkPk == 3;

				var kclPk = (Guid)checklistRow["PK_KontrolleCheckliste"];

				// Wenn der Wert für die Berechnung herangezogen wird, dann Berechnen
				if (!isIgnored)
				{
					var pkCheckliste = (Guid)checklistRow["FK_Checkliste"];

					// The highest value recorded for the checklist is taken as its possible
					// points, because rows are sorted by Value descending.
					var sollRows = dtErgebnisse.Select("FK_Checkliste = '" + pkCheckliste + "'", "Value Desc");

					if (sollRows.Length > 0)
					{
						var sollValue = (decimal)sollRows[0]["Value"];
						sumSoll += sollValue;
					}

					// Achieved points are the highest value matching the entered evaluation key;
					// with no match the point adds nothing to the achieved sum but still counts
					// toward the possible sum.
					var istRows = dtErgebnisse.Select("FK_Checkliste = '" + pkCheckliste + "' and FK_Kontrollergebnis = " + ekkPk, "Value Desc");
					if (istRows.Length > 0)
					{
						var istValue = (decimal)istRows[0]["Value"];
						sumIst += istValue;
					}
					nr = false;
				}
			}

			result.NR = nr;
			result.SumIst = sumIst;
			result.SumSoll = sumSoll;

			return result;
		}


		/// <summary>
		/// Setzt die Ergebnisse für ein Modul
		/// </summary>
		/// <param name="module">Das modul</param>
		/// <param name="result">Das Ergebnis</param>
		protected override void SetResult(Module module, AnalyseChecklistePointsResult result)
		{
			var nr = result.NR;
			var sollPunkte = result.SumSoll;
			var istPunkte = result.SumIst;

			module.NichtRel = nr;

			// Not relevant groups get -1 as a marker and are left out of the module average and
			// the deductions.
			if (nr)
			{
				module.Soll = -1;
				module.Ist = -1;
				module.ErfGrad = -1;
				module.Vollstaendig = false;
			}
			else
			{
				// A zero possible total would divide by zero; a zero achieved total gives zero
				// without dividing.
				if (sollPunkte == 0 || istPunkte == 0)
				{
					module.ErfGrad = 0;
				}
				else
				{
					// Rate in percent, rounded to two places with midpoint away from zero.
					// Example: 30 of 40 possible points gives 75.00.
					module.ErfGrad = Math.Round((100 / sollPunkte) * istPunkte, 2, MidpointRounding.AwayFromZero);
				}

				if (module.ErfGrad < 0)
				{
					module.ErfGrad = 0;
				}

				module.ErfGradKorr = 0;    //2015-10-27: Korrektur des Erfuellungsgrads ueber Risikoklasse wird erst am Ende pro KDL gemacht
				module.Vollstaendig = (sollPunkte == istPunkte);
			}
		}

		/// <summary>
		/// Berechnet das kontroll ergebniss
		/// </summary>
		/// <param name="data">Die erfuellungsgrad berechnungs daten</param>
		/// <param name="krit">Die kriterin</param>
		/// <param name="ergColName">The erg col name</param>
		/// <param name="koZe">The ko ze</param>
		private void setKontrolleErg(IErfGradBerechnValues data, Dictionary<int, ErfGrad> krit, string ergColName, string koZe)
		{
			var kriterien = data.GetKriterienArt(this.FK_Leitfaden);

			// DS laden, um protokollierter Ergebnisse für die KDL zu ermitteln
			var ergebnisse = data.GetKonZertErgebnisseJeKDL(this.FK_KDL);

			// Kritische und Nicht-Kritische Kriterien relativ in Summe je Kriterienart ("Brandschutz" bzw. "vorbeugender Brandschtz")
			var kritBereich = true;
			foreach (var item in krit.Values)
			{
				if (item.AnzahlRelevant > 0)
				{
					var ka = kriterien.Rows.Find(item.FK_KritArt);
					if (ka != null && ka["KritischerBereich"] != System.DBNull.Value)
					{
						// A single relevant criteria type below its critical threshold marks the
						// whole result as not in the critical range.
						if (item.Prozent < (int)ka["KritischerBereich"])
						{
							kritBereich = false;
							break;
						}
					}
				}
			}

			var drErg = ergebnisse.Select($"FK_KonZertDienstleistung = '{this.FK_KDL}' and FK_KontrollArt = '{ConvertEx.GuidFromValue(DrKontrolle["FK_KontrollArt"])}' and FK_ST = {(kritBereich ? "60000060" : "60000061") } and {koZe} = 1");
			if (drErg.Length > 0)
			{
				DrKontrolle[ergColName] = drErg[0]["PK_Kontrollergebnisse"];
				// Registers the changed control row table so the new result is stored along with
				// it.
				this.dataTables.Add(new Tuple<string, string>("Kontrolle", "KontrolleErgebnis"));
			}
		}

		/// <summary>
		/// Erfuellungsgrad je kriterienart ("Brandschutz" bzw. "vorbeugender Brandschtz") berechnen
		/// </summary>
		/// <param name="dtKCL">Die Kontrolle-Checklisten</param>
		/// <param name="dtErfGrad">Erfuellungsgrad Zuordnung zwischen Fragenkatalog-Checklisten und ST-Checklisten</param>
		/// <param name="ergCol">The erg col</param>
		private Dictionary<int, ErfGrad> berechneErfGrad(DataTable dtKCL, DataTable dtErfGrad, string ergCol)
		{
			var kclRows = dtKCL.Select("FK_Kontrolle = '" + this.PK_Kontrolle + "' and FK_Vorgaenger = '" + this.FK_Leitfaden + "' and Art = 1");

			return new Dictionary<int, ErfGrad>();
		}
	}
}
