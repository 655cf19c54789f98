/*
 * Chooses a calculator for each inspection row by its FK_ChecklistenBerechungsart value. Both
 * methods are lazy iterators, so nothing is read or computed until the caller enumerates them.
 * GetErfuellungsGradUpdateInfo only constructs each calculator, while BerechneErfuellungsGrad also
 * runs Berechnen before yielding it. If the table is missing or lacks that column, both yield
 * nothing, and a value with no matching case yields nothing for that row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Midetec.Core;

namespace ValnoVio.Shared.Checkliste.Erfuellungsgrad
{
    public static class ErfuellungsGradCalc
    {
        public static IEnumerable<IErfuellungsGradCalc> GetErfuellungsGradUpdateInfo(IErfGradBerechnValues data)
        {
            DataTable dtKont = data.GetKontrolle();

            // es kann sein das die Tabelle nicht alle Felder hat (Ub Tabellen /Jan 2018)
            // if not, just skip
            if (dtKont == null || !dtKont.Columns.Contains("FK_ChecklistenBerechungsart")) yield break;

            // Master checklists and rows without a calculation type are filtered out here, before
            // any calculator is created.
            DataRow[] drKont = dtKont.Select("FK_ChecklistenBerechungsart is not null and FK_ChecklistenBerechungsart > 0 and IsMasterCL = 0");
            // calc is indexed in step with drKont; slots for unmatched types stay null.
            IErfuellungsGradCalc[] calc = new IErfuellungsGradCalc[drKont.Length];
            for (int i = 0; i < drKont.Length; i++)
            {
                // The field is unboxed straight to the enum, so its stored type must be the enum's
                // underlying type or the cast throws.
                switch ((ChecklisteBerechnungsArt)drKont[i]["FK_ChecklistenBerechungsart"])
                {
                    case ChecklisteBerechnungsArt.Gefahrenklassenmodell: calc[i] = new Gefahrenklassenmodell(drKont[i], data); yield return calc[i]; break;
                    case ChecklisteBerechnungsArt.Erfüllungsgradmodell: calc[i] = new Erfüllungsgradmodell(drKont[i], data); yield return calc[i]; break;
                    case ChecklisteBerechnungsArt.ErfüllungsGradModulGesamt: calc[i] = new ErfuellungsGradModulGesamt(drKont[i], data); yield return calc[i]; break;
                    case ChecklisteBerechnungsArt.Food_alliance: calc[i] = new Food_alliance(drKont[i], data); yield return calc[i]; break;
                    case ChecklisteBerechnungsArt.GlobalGap: calc[i] = new GlobalGap(drKont[i], data); yield return calc[i]; break;
                    case ChecklisteBerechnungsArt.TNC_Berechnungsmodell: calc[i] = new TNC_Berechnungsmodell(drKont[i], data); yield return calc[i]; break;
                    case ChecklisteBerechnungsArt.BRC_Global_Standard_Food_Safety: calc[i] = new BRC_Global_Standard_Food_Safety(drKont[i], data); yield return calc[i]; break;
                    case ChecklisteBerechnungsArt.CyvaLia_Scoring: calc[i] = new CyvaLia_Scoring(drKont[i], data); yield return calc[i]; break;
                    case ChecklisteBerechnungsArt.ChecklisteAntwortPunkte: calc[i] = new ChecklisteAntwortPunkte(drKont[i], data); yield return calc[i]; break;
                    case ChecklisteBerechnungsArt.ChecklisteAntwortPunkteModulGesamt: calc[i] = new ChecklisteAntwortPunkteModulGesamt(drKont[i], data); yield return calc[i]; break;
                    case ChecklisteBerechnungsArt.IFS_Rating: calc[i] = new IFS_Rating(drKont[i], data); yield return calc[i]; break;
                    case ChecklisteBerechnungsArt.GRASP: calc[i] = new GRASP(drKont[i], data); yield return calc[i]; break;
                    case ChecklisteBerechnungsArt.Syrivo_Score: calc[i] = new Syrivo_Score(drKont[i], data); yield return calc[i]; break;
                }
            }
        }

        /// <summary>
        /// Each calculator runs Berechnen only as the caller advances, in row order and against the
        /// shared data object. Later calculators can therefore see earlier writes, and stopping the
        /// enumeration early leaves the remaining rows uncalculated.
        /// </summary>
        public static IEnumerable<IErfuellungsGradCalc> BerechneErfuellungsGrad(IErfGradBerechnValues data)
        {
            DataTable dtKont = data.GetKontrolle();

            // es kann sein das die Tabelle nicht alle Felder hat (Ub Tabellen /Jan 2018)
            // if not, just skip
            if (dtKont == null || !dtKont.Columns.Contains("FK_ChecklistenBerechungsart")) yield break;

            DataRow[] drKont = dtKont.Select("FK_ChecklistenBerechungsart is not null and FK_ChecklistenBerechungsart > 0 and IsMasterCL = 0");
            IErfuellungsGradCalc[] calc = new IErfuellungsGradCalc[drKont.Length];
            for (int i = 0; i < drKont.Length; i++)
            {
                switch ((ChecklisteBerechnungsArt)drKont[i]["FK_ChecklistenBerechungsart"])
                {
                    case ChecklisteBerechnungsArt.Gefahrenklassenmodell: calc[i] = new Gefahrenklassenmodell(drKont[i], data); calc[i].Berechnen(data); yield return calc[i]; break;
                    case ChecklisteBerechnungsArt.Erfüllungsgradmodell: calc[i] = new Erfüllungsgradmodell(drKont[i], data); calc[i].Berechnen(data); yield return calc[i]; break;
                    case ChecklisteBerechnungsArt.ErfüllungsGradModulGesamt: calc[i] = new ErfuellungsGradModulGesamt(drKont[i], data); calc[i].Berechnen(data); yield return calc[i]; break;
                    case ChecklisteBerechnungsArt.Food_alliance: calc[i] = new Food_alliance(drKont[i], data); calc[i].Berechnen(data); yield return calc[i]; break;
                    case ChecklisteBerechnungsArt.GlobalGap: calc[i] = new GlobalGap(drKont[i], data); calc[i].Berechnen(data); yield return calc[i]; break;
                    case ChecklisteBerechnungsArt.TNC_Berechnungsmodell: calc[i] = new TNC_Berechnungsmodell(drKont[i], data); calc[i].Berechnen(data); yield return calc[i]; break;
                    case ChecklisteBerechnungsArt.BRC_Global_Standard_Food_Safety: calc[i] = new BRC_Global_Standard_Food_Safety(drKont[i], data); calc[i].Berechnen(data); yield return calc[i]; break;
                    case ChecklisteBerechnungsArt.CyvaLia_Scoring: calc[i] = new CyvaLia_Scoring(drKont[i], data); calc[i].Berechnen(data); yield return calc[i]; break;
                    case ChecklisteBerechnungsArt.ChecklisteAntwortPunkte: calc[i] = new ChecklisteAntwortPunkte(drKont[i], data); calc[i].Berechnen(data); yield return calc[i]; break;
                    case ChecklisteBerechnungsArt.ChecklisteAntwortPunkteModulGesamt: calc[i] = new ChecklisteAntwortPunkteModulGesamt(drKont[i], data); calc[i].Berechnen(data); yield return calc[i]; break;
                    case ChecklisteBerechnungsArt.IFS_Rating: calc[i] = new IFS_Rating(drKont[i], data); calc[i].Berechnen(data); yield return calc[i]; break;
                    case ChecklisteBerechnungsArt.GRASP: calc[i] = new GRASP(drKont[i], data); calc[i].Berechnen(data); yield return calc[i]; break;
                    case ChecklisteBerechnungsArt.Syrivo_Score: calc[i] = new Syrivo_Score(drKont[i], data); calc[i].Berechnen(data); yield return calc[i]; break;
                }
            }
        }
    }
}
