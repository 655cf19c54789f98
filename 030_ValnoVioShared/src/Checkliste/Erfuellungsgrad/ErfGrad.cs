/*
 * Tallies one criterion kind: control points, not relevant, not checked and fulfilled counts, with
 * AnzahlRelevant and Prozent derived from them on each read. Add folds another tally's counts into
 * this one, so partial tallies merge into a total.
 */
using System;

namespace ValnoVio.Shared.Checkliste.Erfuellungsgrad
{
    internal class ErfGrad
    {
        public readonly int FK_KritArt;
        public Guid FK_Mod;
        public bool Exists = false;

        public int KontrollPunkte = 0;
        public int NichtRelevant = 0;
        public int NichtKontrolliert = 0;
        public int AnzahlErfuellt = 0;

        public ErfGrad(int fk_KritArt, Guid fk_Mod)
        {
            this.FK_KritArt = fk_KritArt;
            this.FK_Mod = fk_Mod;
        }

        public int AnzahlRelevant
        {
            get
            {
                return this.KontrollPunkte - (this.NichtRelevant + this.NichtKontrolliert);
            }
        }

        public decimal Prozent
        {
            get
            {
                // With no relevant points the result is 0 rather than a division by zero.
                if (this.AnzahlRelevant == 0)
                    return Math.Round(0m, 2);

                // Example: 10 points, 2 not relevant, 0 not checked and 7 fulfilled give 100 * 7 /
                // 8 = 87.5.
                return Math.Round(100m * this.AnzahlErfuellt / this.AnzahlRelevant, 2);
            }
        }

        /// <summary>
        /// Only the four counts are summed; FK_KritArt, FK_Mod and Exists of the target stay as
        /// they are.
        /// </summary>
        internal void Add(ErfGrad eg)
        {
            this.KontrollPunkte += eg.KontrollPunkte;
            this.NichtRelevant += eg.NichtRelevant;
            this.NichtKontrolliert += eg.NichtKontrolliert;
            this.AnzahlErfuellt += eg.AnzahlErfuellt;
        }
    }
}
