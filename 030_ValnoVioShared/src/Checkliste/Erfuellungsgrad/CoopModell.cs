/*
 * Abstract base for module-based fulfilment calculations over the KontrolleCheckliste table.
 * GetModules builds a two-level tree: top modules (Art 1 under the guideline), their direct points
 * (Art 2) and submodules, each holding all points found beneath it. Subclasses implement
 * Berechnen, AnalyseChecklistePoints and SetResult. They then call UpdateResults, which copies
 * module values into prefixed columns and sets the overall grade and result key on the inspection
 * row. GetErg and GetMassnahme read a point's result code and its measure row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Globalization;
using Midetec.Core;

namespace ValnoVio.Shared.Checkliste.Erfuellungsgrad
{
    public abstract class CoopModell : ErfuellungsGradCalcBase, IErfuellungsGradCalc
    {
        /// <summary>
        /// Filled by subclasses at the end of Berechnen.
        /// </summary>
        public IEnumerable<Module> Modules;
        public decimal GesErfGrad;

        public abstract void Berechnen(IErfGradBerechnValues data);

        protected CoopModell(DataRow drKontrolle, IErfGradBerechnValues data) :
            base(drKontrolle, data)
        {
        }

        protected IEnumerable<DataRow> GetChecklistenPunkte(DataTable dtKCL, Module module)
        {
            // Delegates to the base GetChildRows with the module key and this inspection's key.
            return GetChildRows(dtKCL, module.PK, PK_Kontrolle);
        }

        protected List<Module> GetModules(DataTable dtKCL)
        {
            List<Module> ret = new List<Module>();

            // Top-level modules are Art 1 rows of this inspection whose predecessor is
            // FK_Leitfaden.
            var modules = dtKCL.Select(string.Format(
            "FK_Kontrolle = '{0}' and FK_Vorgaenger = '{1}' and Art = 1",
                PK_Kontrolle, FK_Leitfaden));

            foreach (var drModule in modules)
            {
                Module module = new Module(drModule);
                ret.Add(module);

                // A module's own points are matched by module.PK. Submodule points are collected
                // through the submodule row's FK_Checkliste instead.
                DataRow[] drChecklistPunkte = dtKCL.Select(string.Format(
                    "FK_Vorgaenger = '{0}' and FK_Kontrolle = '{1}' and Art = 2",
                    module.PK, PK_Kontrolle));

                DataRow[] subModules = dtKCL.Select(string.Format(
                    "FK_Vorgaenger = '{0}' and FK_Kontrolle = '{1}' and Art = 1",
                    module.PK, PK_Kontrolle));

                module.ChecklistPoints.AddRange(drChecklistPunkte);

                foreach (var drSubModule in subModules)
                {
                    Module subModule = module.AddSubModule(drSubModule);
                    // Only two levels become Module objects. Any deeper Art 1 rows are flattened
                    // into the submodule's point list by the recursive iterator, and AddRange
                    // enumerates it immediately.
                    subModule.ChecklistPoints.AddRange(this.getChildCheckpoints(dtKCL, drSubModule, subModule.PK));
                }
            }

            return ret;
        }


        /// <summary>
        /// Recursive iterator over the rows under drParent. Art 2 rows are yielded. Every other row
        /// is descended into, using its FK_Checkliste as the next predecessor, so points at any
        /// depth come out depth-first.
        /// </summary>
        public IEnumerable<DataRow> getChildCheckpoints(DataTable dtKCL, DataRow drParent, Guid pk_Kontrolle)
        {
            Guid pk_checkListe = ConvertEx.GuidFromValue(drParent["FK_Checkliste"]);
            DataRow[] rows = dtKCL.Select(string.Format(
                "FK_Vorgaenger = '{0}' and FK_Kontrolle = '{1}'",
                pk_checkListe, PK_Kontrolle));

            for (int i = 0; i < rows.Length; i++)
            {
                DataRow row = rows[i];

                if (ConvertEx.ToInt32(row["Art"]) == 2)
                {
                    yield return row;

                }
                else
                {

                    foreach (DataRow childRow in getChildCheckpoints(dtKCL, row, pk_Kontrolle))
                    {
                        yield return childRow;
                    }


                }

            }
        }

        protected abstract void SetResult(Module module, AnalyseChecklistePointsResult result);

        protected abstract AnalyseChecklistePointsResult AnalyseChecklistePoints(IErfGradBerechnValues data, DataTable dtMassnahmen,
            IEnumerable<DataRow> checklistRows);


        /// <summary>
        /// Both prefixes can apply at once. KO is written only in Koe01erfassung mode; Zert is
        /// written in Zertifizierung mode or whenever koFertig is false.
        /// </summary>
        protected void UpdateResults(IErfGradBerechnValues data, IEnumerable<Module> modules, decimal gesErfGrad)
        {
            List<string> include = new List<string>();

            if (data.Modus == ErfGradCalcModus.Koe01erfassung)
                include.Add("KO");

            if (data.Modus == ErfGradCalcModus.Zertifizierung || !koFertig)
                include.Add("Zert");

            foreach (var module in modules)
            {
                foreach (var subModule in module.SubModules)
                {
                    foreach (string koze in include)
                    {
                        // Column names are built as prefix plus suffix, for example KOErfGrad or
                        // ZertnichtRel, so the module rows need both sets of columns.
                        subModule.Row[koze + "ErfGrad"] = subModule.ErfGrad;
                        subModule.Row[koze + "ErfGradKorrektur"] = subModule.ErfGradKorr;
                        subModule.Row[koze + "VollstaendigErfuellt"] = subModule.Vollstaendig;
                        subModule.Row[koze + "nichtRel"] = subModule.NichtRel;
                    }
                }

                foreach (string koze in include)
                {
                    module.Row[koze + "ErfGrad"] = module.ErfGrad;
                    module.Row[koze + "ErfGradKorrektur"] = module.ErfGradKorr;
                    module.Row[koze + "VollstaendigErfuellt"] = module.Vollstaendig;
                    module.Row[koze + "nichtRel"] = module.NichtRel;
                }
            }

            // The overall grade and result key follow the same mode conditions as the module
            // columns.
            if (data.Modus == ErfGradCalcModus.Koe01erfassung)
                DrKontrolle["ErfGrad"] = gesErfGrad;

            if (data.Modus == ErfGradCalcModus.Zertifizierung || !koFertig)
                DrKontrolle["ErfGradZE"] = gesErfGrad;

            if (data.Modus == ErfGradCalcModus.Koe01erfassung)
                SetKontrolleResult(data, "FK_KontrollorErgebniss", gesErfGrad, "KO");

            if (data.Modus == ErfGradCalcModus.Zertifizierung || !koFertig)
                SetKontrolleResult(data, "FK_ZertifiziererErgebniss", gesErfGrad, "ZE");

        }

        private void SetKontrolleResult(IErfGradBerechnValues data, string ergColName, decimal erfGrad, string koZe)
        {
            DataTable dtResults = data.GetKontrollErgebnisZuKontrolle();

            // The first pass uses half-open bands (from inclusive, to exclusive). The second,
            // inclusive pass catches a value on the top edge: 100 fails 90–100 in the first pass
            // but matches in the second. InvariantCulture keeps the decimal point valid in the
            // filter expression.
            DataRow[] resultRows = dtResults.Select(
                string.Format("FK_Kontrolle = '{2}' and {0} >= ErfGradVon and {0} < ErfGradBis and {1} = 1",
                erfGrad.ToString(CultureInfo.InvariantCulture), koZe, PK_Kontrolle));

            if (resultRows.Length == 0)
                resultRows = dtResults.Select(
                string.Format("FK_Kontrolle = '{2}' and {0} >= ErfGradVon and {0} <= ErfGradBis and {1} = 1",
                erfGrad.ToString(CultureInfo.InvariantCulture), koZe, PK_Kontrolle));

            if (resultRows.Length != 0)
            {
                this.DrKontrolle[ergColName] = resultRows[0]["FK_KontrollErgebnis"];
            }
        }

        /// <summary>
        /// Returns the first measure for the point and result code, or null.
        /// </summary>
        protected DataRow GetMassnahme(DataTable dtMassnahmen, Guid FK_KontrolleCheckliste, int erg)
        {
            DataRow[] rows = dtMassnahmen.Select("FK_KontrolleCheckliste = '" + FK_KontrolleCheckliste.ToString() + "' and FK_StKontrollErgebnis = " + erg.ToString());

            if (rows.Length > 0)
                return rows[0];
            else
                return null;
        }

        /// <summary>
        /// Ermittelt das Ergebnis anhand des jeweiligen relevanten Erfassungsmodus
        /// </summary>
        protected int GetErg(IErfGradBerechnValues data, DataRow drCP)
        {
            // An empty or missing result key yields 0. Otherwise the key is looked up by primary
            // key and its FK_KontrollErgebnis is returned, with 0 as the default.
            Guid ergGuid = Guid.Empty;

            if (data.Modus == ErfGradCalcModus.Koe01erfassung)
                ergGuid = ConvertEx.ValueOrDefault<Guid>(drCP["KOFK_KontrollErgebnis"], Guid.Empty);
            else
                ergGuid = ConvertEx.ValueOrDefault<Guid>(drCP["ZertFK_KontrollErgebnis"], Guid.Empty);

            if (ergGuid == Guid.Empty)
                return 0;
            else
                return ConvertEx.ValueOrDefault<int>(data.GetKontrolleChecklisteErgebnisse().Rows.Find(ergGuid)["FK_KontrollErgebnis"], 0);
        }
    }
}
