/*
 * Computes a module-based fulfilment grade for one inspection. It builds the module tree and
 * collects every point key to fetch all measure rows in one call. It then analyses each submodule
 * and module, applies a priority deduction per relevant module, and averages the relevant module
 * grades. Finally UpdateResults writes module and overall values back, and Modules and GesErfGrad
 * are set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Midetec.Core;
using System.Globalization;


namespace ValnoVio.Shared.Checkliste.Erfuellungsgrad
{
    public class ErfuellungsGradModulGesamt : CoopModell
    {
        public ErfuellungsGradModulGesamt(DataRow drKontrolle, IErfGradBerechnValues data) :
            base(drKontrolle, data)
        {
            // Adds these table pairs in addition to the ones the base constructor sets.
            this.dataTables.Add(new Tuple<string, string>("KontrolleCheckliste", "KontrolleCheckliste"));
            this.dataTables.Add(new Tuple<string, string>("Kontrolle", "KontrolleErfGrad"));
        }

        public override void Berechnen(IErfGradBerechnValues data)
        {
            if ((bool)DrKontrolle["IsMasterCL"])
                return;

            DataTable dtKCL = data.GetKontrolleCheckliste();
            DataTable dtPriori = data.GetKonZertPrioritaeten();
            DataTable dtMassnahmen = null;

            List<Guid> Pk_KontrolleCheckliste = new List<Guid>();

            List<Module> modules = GetModules(dtKCL);

            // The keys are gathered before any analysis so that one GetAbweichungMassnahme call
            // serves every module.
            for (int i = 0; i < modules.Count; i++)
            {
                foreach (DataRow drCP in modules[i].getAllChecklistPoints())
                {
                    Pk_KontrolleCheckliste.Add(drCP.Field<Guid>("PK_KontrolleCheckliste"));
                }
            }

            dtMassnahmen = data.GetAbweichungMassnahme(Pk_KontrolleCheckliste.ToArray());

            decimal erfGradGesamt = 0, erfGradGesamtKorrektur = 0;
            int anzahlRelModule = 0;

            for (int i = 0; i < modules.Count; i++)
            {
                Module module = modules[i];
                decimal prozModuleSoll = 0;
                int anzSuMRelevant = 0;

                foreach(Module subModule in module.SubModules)
                {
                    // Submodules get their own results. The module itself is then analysed afresh
                    // over getAllChecklistPoints, not built from the submodule grades.
                    AnalyseChecklistePointsResult resSub = AnalyseChecklistePoints(data, dtMassnahmen, subModule.ChecklistPoints);
                    SetResult(subModule, resSub);

                    if (!resSub.NR)
                    {
                        prozModuleSoll += subModule.ErfGrad;
                        anzSuMRelevant++;
                    }
                }

                AnalyseChecklistePointsResult result = AnalyseChecklistePoints(data, dtMassnahmen, module.getAllChecklistPoints());
                SetResult(module, result);

                // A missing priority gives -1, so a deduction is looked up only for a positive key
                // on a relevant module, in the band where from <= grade < to.
                int prioFK = ConvertEx.ValueOrDefault(module.Row["FK_KonzertPrioritaeten"], -1);

                if (prioFK > 0 && !module.NichtRel)
                {
                    string func = string.Format("FK_ST = {0} and {1} >= von and {1} < bis", prioFK, module.ErfGrad.ToString(CultureInfo.InvariantCulture));

                    DataRow[] drPrio = dtPriori.Select(func);

                    if (drPrio.Length != 0 && !drPrio[0].IsNull("abzug"))
                    {
                        // This replaces the 0 that SetResult set, but only when a band matches and
                        // its deduction is not null.
                        module.ErfGradKorr = Convert.ToDecimal(drPrio[0]["Abzug"]);
                    }
                }

                if (!module.NichtRel)
                {
                    erfGradGesamt += module.ErfGrad;
                    erfGradGesamtKorrektur += module.ErfGradKorr;
                    anzahlRelModule++;
                }
            }

            decimal gesErfGrad = 0;

            // Rounding happens before deductions. With modules at 80 and 90 and deductions 5 and
            // 0, the average is 85.00 and the result is 80. If no module is relevant, the result
            // is 0.
            if (anzahlRelModule > 0)
                gesErfGrad = Math.Round(erfGradGesamt / anzahlRelModule, 2, MidpointRounding.AwayFromZero);

            gesErfGrad -= erfGradGesamtKorrektur;

            // A deduction larger than the average, such as 3 minus 5, is clamped to 0.
            if (gesErfGrad < 0)
                gesErfGrad = 0;

            UpdateResults(data, modules, gesErfGrad);

            this.GesErfGrad = gesErfGrad;

            this.Modules = modules;
        }

        /// <summary>
        /// A point with result code 3 is skipped. Any other code, including 0 for no result, makes
        /// the group relevant and adds PunkteNormal from its code-5 measure to Soll. Ist gains
        /// Punkte only from the measure matching the point's own code when JaNein is 1. For
        /// example, two points with 10 normal points each, earning 10 and 5, give Soll 20 and Ist
        /// 15.
        /// </summary>
        protected override AnalyseChecklistePointsResult AnalyseChecklistePoints(IErfGradBerechnValues data, DataTable dtMassnahmen,
            IEnumerable<DataRow> checklistRows)
        {
            AnalyseChecklistePointsResult result = new AnalyseChecklistePointsResult();

            bool nichtRelevant = true;

            decimal prozGesSoll = 0;
            decimal prozGesIst = 0;

            foreach (DataRow drCP in checklistRows)
            {
                int erg = GetErg(data, drCP);

                // A group that is empty or made only of code 3 points stays NR.
                bool nichtRelForAll = erg == 3;

                Guid pk = (Guid)drCP["PK_KontrolleCheckliste"];

                DataRow drMassnahmeNormal = GetMassnahme(dtMassnahmen, pk, 5);

                if (!nichtRelForAll)
                {
                    if (drMassnahmeNormal != null && !drMassnahmeNormal.IsNull("PunkteNormal"))
                        prozGesSoll += Convert.ToDecimal(drMassnahmeNormal["PunkteNormal"]);

                    nichtRelevant = false;

                    DataRow drMassnahme = GetMassnahme(dtMassnahmen, pk, erg);

                    if (drMassnahme != null && !drMassnahme.IsNull("Punkte")
                        && drMassnahme["JaNein"].ToString() == "1")
                    {
                        prozGesIst += Convert.ToDecimal(drMassnahme["Punkte"]);
                    }
                }

            }

            result.NR = nichtRelevant;
            result.SumIst = prozGesIst;
            result.SumSoll = prozGesSoll;

            return result;
        }

        protected override void SetResult(Module module, AnalyseChecklistePointsResult result)
        {
            bool nichtRelevant = result.NR;
            decimal prozGesSoll = result.SumSoll;
            decimal prozGesIst = result.SumIst;

            module.NichtRel = nichtRelevant;

            // Irrelevant modules get -1 markers and are skipped in every average. ErfGradKorr is
            // left as it was on this path.
            if (nichtRelevant)
            {
                module.Soll = -1;
                module.Ist = -1;
                module.ErfGrad = -1;
                module.Vollstaendig = false;

                return;
            }

            // A zero Soll or Ist gives 0, which also prevents division by zero. Soll 30 and Ist 20
            // give 100/30*20, rounded away from zero to 66.67.
            if (prozGesSoll == 0 || prozGesIst == 0)
                module.ErfGrad = 0;
            else
                module.ErfGrad = Math.Round(new decimal(100) / prozGesSoll * prozGesIst, 2, MidpointRounding.AwayFromZero);

            if (module.ErfGrad < 0)
                module.ErfGrad = 0;

            module.ErfGradKorr = 0;

            // Vollstaendig is true only when Ist equals Soll exactly, which includes the case
            // where both are 0.
            module.Vollstaendig = prozGesSoll == prozGesIst;
        }

        private void setKontrolleErg(IErfGradBerechnValues data, Dictionary<int, ErfGrad> krit, string ergColName, string koZe)
        {
            DataTable dtKriArt = data.GetKriterienArt(FK_Leitfaden);
            DataTable dtErgebnisse = data.GetKonZertErgebnisseJeKDL(this.FK_KDL);

            bool nichtKrit = true;

            foreach (var item in krit.Values)
            {
                if (item.AnzahlRelevant > 0)
                {
                    var drKritArt = dtKriArt.Rows.Find(item.FK_KritArt);

                    if (drKritArt != null && drKritArt["KritischerBereich"] != DBNull.Value &&
                        item.Prozent < (int)drKritArt["KritischerBereich"])
                    {
                        nichtKrit = false;
                        break;
                    }
                }
            }

            DataRow[] drsErgColl = dtErgebnisse.Select(
                string.Format("FK_KonZertDienstleistung = '{0}' and FK_KontrollArt = '{1}' and FK_ST = {2} and {3} = 1",
                FK_KDL, ConvertEx.GuidFromValue(DrKontrolle["FK_KontrollArt"]),
                nichtKrit ? "60000060" : "60000061", koZe));

            if (drsErgColl.Length != 0)
            {
                DrKontrolle[ergColName] = drsErgColl[0]["PK_Kontrollergebnisse"];
                dataTables.Add(new Tuple<string, string>("Kontrolle", "KontrolleErgebnis"));
            }
        }

        private Dictionary<int, ErfGrad> berechneErfGrad(DataTable dtKCL, DataTable dtErfGrad, string ergCol)
        {
            DataRow[] drsErfAnlage = dtKCL.Select(string.Format("FK_Kontrolle = '{0}' and FK_Vorgaenger = '{1}' and Art = 1",
                PK_Kontrolle, FK_Leitfaden));

            return new Dictionary<int, ErfGrad>();
        }

    }
}
