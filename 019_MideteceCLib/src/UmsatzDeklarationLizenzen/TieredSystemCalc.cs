/*
 * Holds one fee tier, into which products are added with their turnover and fee. calcValues
 * derives the fee, the deduction on the tier-relevant share and the reduced fee from AnteilProzent
 * and AbzungProzent, then converts each to Verr and Basis forms. calcValues reads the SummeUmsatz
 * and SummeUmsatzRelevant totals that the add methods build, so it only gives tier figures once
 * products are in, and combine folds another tier's totals into this one. writeValues writes a
 * list of tiers into a DataTable, flagging unmatched rows with Del, while writeSpecialValues and
 * its three wrappers write the isJahresGeb, isThreshold and isSpecialPayment rows of the same
 * table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Midetec.eCLib.UmsatzDeklarationLizenzen
{
    public class TieredSystemCalc : UmsatzCalcBase, IComparable<TieredSystemCalc>
    {
        /// <summary>
        /// Fee percentage applied to the tier's turnover, such as 10 for ten percent.
        /// </summary>
        public decimal AnteilProzent { get; private set; }

        /// <summary>
        /// Deduction percentage from the staffel; stays 0 when no staffel is given.
        /// </summary>
        public decimal AbzungProzent { get; private set; }

        /// <summary>
        /// Guid.Empty when the tier has no staffel or after combine. writeValues maps this to a
        /// null column and matches rows on it.
        /// </summary>
        public Guid FK_UmsatzdeklarationRabattStaffel { get; private set; }

        public decimal VonWert { get; private set; }

        public decimal BisWert { get; private set; }

        #region Properties
        // Stufen anteil
        public decimal AnteilProzentEffektiv { get; private set; }

        public decimal SummeUmsatz { get; private set; }
        public decimal SummeUmsatzBasis { get; private set; }
        public decimal SummeUmsatzVerr { get; private set; }
        public decimal SummeUmsatzRD { get; private set; }


        /// <summary>
        /// The part of the turnover from products with RelevantRabattStaffel; only this part bears
        /// the deduction.
        /// </summary>
        public decimal SummeUmsatzRelevant { get; private set; }
        public decimal SummeUmsatzRelevantBasis { get; private set; }
        public decimal SummeUmsatzRelevantVerr { get; private set; }
        public decimal SummeUmsatzRelevantRD { get; private set; }

        public decimal LizenzGebuehrBasis { get; private set; }
        public decimal LizenzGebuehr { get; private set; }
        public decimal LizenzGebuehrVerr { get; private set; }
        public decimal LizenzGebuehrRD { get; private set; }

        /// <summary>
        /// Fee on the relevant turnover, in the same four forms as the other amounts.
        /// </summary>
        public decimal LizenzGebuehrTierRelevantBasis { get; private set; }
        public decimal LizenzGebuehrTierRelevant { get; private set; }
        public decimal LizenzGebuehrTierRelevantVerr { get; private set; }
        public decimal LizenzGebuehrTierRelevantRD { get; private set; }

        public decimal AbzugBasis { get; private set; }
        public decimal Abzug { get; private set; }
        public decimal AbzugVerr { get; private set; }
        public decimal AbzugRD { get; private set; }

        /// <summary>
        /// Fee minus deduction, or zero when calcValues is told keineLizenz.
        /// </summary>
        public decimal LizenzgebuehrReduziertBasis { get; private set; }
        public decimal LizenzgebuehrReduziert { get; private set; }
        public decimal LizenzgebuehrReduziertVerr { get; private set; }
        public decimal LizenzgebuehrReduziertRD { get; private set; }

        /// <summary>
        /// True only when the constructor received a staffel.
        /// </summary>
        public bool RelevantRabattStaffel { get; private set; }

        public bool Unlocked { get; private set; }

        public bool isEditierbar { get; private set; }

        public bool CalculationOnly { get; set; }

        /// <summary>
        /// Products added through addProdukt or addProduktDifferenz; combine does not merge them.
        /// </summary>
        public List<ProduktCalc> Produkte { get; private set; }
        #endregion

        #region Ctor

        /// <summary>
        /// Without a staffel the tier has no deduction, a false RelevantRabattStaffel and an empty
        /// key.
        /// </summary>
        public TieredSystemCalc(decimal anteilProzent, UmsatzStaffelCalc staffel = null)
            : base()
        {
            Produkte = new List<ProduktCalc>();
            AnteilProzent = anteilProzent;
            if (staffel != null)
            {
                RelevantRabattStaffel = true;
                VonWert = staffel.VonWert;
                BisWert = staffel.BisWert;
                AbzungProzent = ToDecimal(staffel.AbzungProzent, Decimal.Zero);
                FK_UmsatzdeklarationRabattStaffel = staffel.PK_UmsatzdeklarationRabattStaffel;
            }
            // Effective rate after the deduction, for example 10 with AbzungProzent 20 gives 10 *
            // 80 / 100 = 8. It is computed once here, so later changes never update it, and it is
            // both the sort key and the row-matching key.
            AnteilProzentEffektiv = AnteilProzent * ((100m - AbzungProzent) / 100m);
        }
        #endregion

        /// <summary>
        /// Overwrites the fee totals built by the add methods with values recomputed from the
        /// turnover sums, then fills the Verr, Basis and RD forms. Returns this so calls can be
        /// chained.
        /// </summary>
        public TieredSystemCalc calcValues(decimal dekBuchKurs, decimal verrBuchKurs, bool keineLizenz)
        {

            // For example, SummeUmsatz 5000 at AnteilProzent 10 gives a fee of 500.
            LizenzGebuehr = SummeUmsatz * AnteilProzent / 100m;
            System.Diagnostics.Debug.Assert(decimal.Round(LizenzGebuehr, 2) == decimal.Round(SummeUmsatz * AnteilProzent / 100m, 2));
            LizenzGebuehrTierRelevant = SummeUmsatzRelevant * AnteilProzent / 100m;
            // The deduction applies only to the relevant share. With a relevant turnover of 4000,
            // the relevant fee is 400, so 20 percent gives a deduction of 80 and a reduced fee of
            // 500 - 80 = 420.
            Abzug = LizenzGebuehrTierRelevant * AbzungProzent / 100m;
            // keineLizenz zeroes only the reduced fee; LizenzGebuehr and Abzug keep their computed
            // values.
            LizenzgebuehrReduziert = keineLizenz ? 0 : LizenzGebuehr - Abzug;

            decimal r;
            // Umsätze und LG
            SummeUmsatzVerr = Umrechnen(SummeUmsatz, dekBuchKurs, verrBuchKurs, 2, out r);
            SummeUmsatzRD = r;
            SummeUmsatzBasis = Umrechnen(SummeUmsatz, dekBuchKurs, 1m, 2, out r);

            LizenzGebuehrVerr = Umrechnen(LizenzGebuehr, dekBuchKurs, verrBuchKurs, 2, out r);
            LizenzGebuehrRD = r;
            LizenzGebuehrBasis = Umrechnen(LizenzGebuehr, dekBuchKurs, 1m, 2, out r);


            SummeUmsatzRelevantVerr = Umrechnen(SummeUmsatzRelevant, dekBuchKurs, verrBuchKurs, 2, out r);
            SummeUmsatzRelevantRD = r;
            SummeUmsatzRelevantBasis = Umrechnen(SummeUmsatzRelevant, dekBuchKurs, 1m, 2, out r);

            LizenzGebuehrTierRelevantVerr = Umrechnen(LizenzGebuehrTierRelevant, dekBuchKurs, verrBuchKurs, 2, out r);
            LizenzGebuehrTierRelevantRD = r;
            LizenzGebuehrTierRelevantBasis = Umrechnen(LizenzGebuehrTierRelevant, dekBuchKurs, 1m, 2, out r);

            AbzugVerr = Umrechnen(Abzug, dekBuchKurs, verrBuchKurs, 2, out r);
            AbzugRD = r;
            AbzugBasis = Umrechnen(Abzug, dekBuchKurs, 1m, 2, out r);

            LizenzgebuehrReduziertVerr = Umrechnen(LizenzgebuehrReduziert, dekBuchKurs, verrBuchKurs, 2, out r);
            LizenzgebuehrReduziertRD = r;
            LizenzgebuehrReduziertBasis = Umrechnen(LizenzgebuehrReduziert, dekBuchKurs, 1m, 2, out r);

            return this;
        }

        /// <summary>
        /// Unlike addProdukt, this works from base amounts: the differences are added to the Basis
        /// totals and the declaration-currency totals are then recomputed from them. Verr values
        /// are left to calcValues.
        /// </summary>
        internal void addProduktDifferenz(ProduktCalc produktCalc, decimal differenzBasis, decimal diferenzUmsatzBasis, decimal dekBuchKurs)
        {
            Produkte.Add(produktCalc);



            // Only the fee difference is rounded to two places; the turnover difference is added
            // as given.
            differenzBasis = decimal.Round(differenzBasis, 2);



            LizenzGebuehrBasis += differenzBasis;
            SummeUmsatzBasis += diferenzUmsatzBasis;


            decimal r;
            // Base to declaration currency uses rate 1 as source and dekBuchKurs as target. Ten
            // decimals keep precision until writeValues rounds to two.
            SummeUmsatz = Umrechnen(SummeUmsatzBasis, 1m, dekBuchKurs, 10, out r);
            SummeUmsatzRD = r;

            LizenzGebuehr = Umrechnen(LizenzGebuehrBasis, 1m, dekBuchKurs, 10, out r);
            LizenzGebuehrRD = r;

            // Relevant totals grow only for products that take part in the staffel, so the
            // deduction later covers just them.
            if (produktCalc.RelevantRabattStaffel)
            {
                SummeUmsatzRelevantBasis += diferenzUmsatzBasis;
                LizenzGebuehrTierRelevantBasis += differenzBasis;

                SummeUmsatzRelevant = Umrechnen(SummeUmsatzRelevantBasis, 1m, dekBuchKurs, 10, out r);
                SummeUmsatzRelevantRD = r;

                LizenzGebuehrTierRelevant = Umrechnen(LizenzGebuehrTierRelevantBasis, 1m, dekBuchKurs, 10, out r);
                LizenzGebuehrTierRelevantRD = r;
            }
        }

        /// <summary>
        /// Adds the product's declaration-currency amounts, then recomputes each Basis from the
        /// whole running sum rather than adding a converted part. This avoids piling up per-product
        /// rounding.
        /// </summary>
        internal void addProdukt(ProduktCalc produktCalc, decimal dekBuchKurs)
        {

            Produkte.Add(produktCalc);


            SummeUmsatz += produktCalc.SummeUmsatz;
            LizenzGebuehr += produktCalc.LizenzGebuehr;

            decimal r;
            SummeUmsatzBasis = Umrechnen(SummeUmsatz, dekBuchKurs, 1m, 10, out r);
            SummeUmsatzRD = r;
            LizenzGebuehrBasis = Umrechnen(LizenzGebuehr, dekBuchKurs, 1m, 10, out r);
            LizenzGebuehrRD = r;

            // Non-relevant products raise the totals but not the relevant totals, so they bear no
            // deduction.
            if (produktCalc.RelevantRabattStaffel)
            {
                SummeUmsatzRelevant += produktCalc.SummeUmsatz;
                LizenzGebuehrTierRelevant += produktCalc.LizenzGebuehr;
                SummeUmsatzRelevantBasis = Umrechnen(SummeUmsatzRelevant, dekBuchKurs, 1m, 10, out r);
                SummeUmsatzRelevantRD = r;
                LizenzGebuehrTierRelevantBasis = Umrechnen(LizenzGebuehrTierRelevant, dekBuchKurs, 1m, 10, out r);
                LizenzGebuehrTierRelevantRD = r;
            }
        }

        #region public functions

        /// <summary>
        /// Adds every amount field of the other tier. The percentages, the flags and the Produkte
        /// list stay as they are.
        /// </summary>
        internal void combine(TieredSystemCalc tieredSystemCalc)
        {
            // The merged tier no longer belongs to one staffel, so writeValues stores it with a
            // null key.
            FK_UmsatzdeklarationRabattStaffel = Guid.Empty;

            SummeUmsatz += tieredSystemCalc.SummeUmsatz;
            SummeUmsatzBasis += tieredSystemCalc.SummeUmsatzBasis;
            SummeUmsatzVerr += tieredSystemCalc.SummeUmsatzVerr;
            SummeUmsatzRD += tieredSystemCalc.SummeUmsatzRD;

            SummeUmsatzRelevant += tieredSystemCalc.SummeUmsatzRelevant;
            SummeUmsatzRelevantBasis += tieredSystemCalc.SummeUmsatzRelevantBasis;
            SummeUmsatzRelevantVerr += tieredSystemCalc.SummeUmsatzRelevantVerr;
            SummeUmsatzRelevantRD += tieredSystemCalc.SummeUmsatzRelevantRD;

            LizenzGebuehrBasis += tieredSystemCalc.LizenzGebuehrBasis;
            LizenzGebuehr += tieredSystemCalc.LizenzGebuehr;
            LizenzGebuehrVerr += tieredSystemCalc.LizenzGebuehrVerr;
            LizenzGebuehrRD += tieredSystemCalc.LizenzGebuehrRD;

            LizenzGebuehrTierRelevantBasis += tieredSystemCalc.LizenzGebuehrTierRelevantBasis;
            LizenzGebuehrTierRelevant += tieredSystemCalc.LizenzGebuehrTierRelevant;
            LizenzGebuehrTierRelevantVerr += tieredSystemCalc.LizenzGebuehrTierRelevantVerr;
            LizenzGebuehrTierRelevantRD += tieredSystemCalc.LizenzGebuehrTierRelevantRD;

            AbzugBasis += tieredSystemCalc.AbzugBasis;
            Abzug += tieredSystemCalc.Abzug;
            AbzugVerr += tieredSystemCalc.AbzugVerr;
            AbzugRD += tieredSystemCalc.AbzugRD;

            LizenzgebuehrReduziertBasis += tieredSystemCalc.LizenzgebuehrReduziertBasis;
            LizenzgebuehrReduziert += tieredSystemCalc.LizenzgebuehrReduziert;
            LizenzgebuehrReduziertVerr += tieredSystemCalc.LizenzgebuehrReduziertVerr;
            LizenzgebuehrReduziertRD += tieredSystemCalc.LizenzgebuehrReduziertRD;
        }
        #endregion

        /// <summary>
        /// First marks all rows with isJahresGeb = 0 for deletion. Each tier then reuses the first
        /// row with equal AnteilProzentEffektiv and key, or adds a new one, and clears Del on it.
        /// Rows matched by no tier keep Del = 1. Two tiers with the same rate and key write to the
        /// same row, the later one winning.
        /// </summary>
        public static void writeValues(DataTable dtTieredSystem, List<TieredSystemCalc> tscalc, Guid fk_UmsatzDeklarationAbsatzPosten)
        {
            // This also marks isThreshold and isSpecialPayment rows, since writeSpecialValues
            // stores them with isJahresGeb false. They lose the mark only when written again.
            DataRow[] delRows = dtTieredSystem.Select("isJahresGeb = 0");
            for (int i = 0; i < delRows.Length; i++)
            {
                delRows[i]["Del"] = 1;
            }

            for (int i = 0; i < tscalc.Count; i++)
            {

                TieredSystemCalc calc = tscalc[i];
                DataRow[] drTieredsystem;
                // An empty key must match a null column, which an equality filter would not find,
                // hence the separate "is null" filter.
                if (calc.FK_UmsatzdeklarationRabattStaffel == Guid.Empty)
                    drTieredsystem = dtTieredSystem.Select(string.Format("AnteilProzentEffektiv = '{0}' and isJahresGeb = 0 and FK_UmsatzdeklarationRabattStaffel is null", calc.AnteilProzentEffektiv));
                else
                    drTieredsystem = dtTieredSystem.Select(string.Format("AnteilProzentEffektiv = '{0}' and isJahresGeb = 0 and FK_UmsatzdeklarationRabattStaffel = '{1}'", calc.AnteilProzentEffektiv, calc.FK_UmsatzdeklarationRabattStaffel));

                DataRow drTiered;

                if (drTieredsystem.Length == 0)
                {
                    drTiered = dtTieredSystem.NewRow();
                    dtTieredSystem.Rows.Add(drTiered);
                }
                else
                {
                    drTiered = drTieredsystem[0];
                }
                drTiered.BeginEdit();

                if (calc.FK_UmsatzdeklarationRabattStaffel == Guid.Empty)
                    drTiered["FK_UmsatzdeklarationRabattStaffel"] = DBNull.Value;
                else
                    drTiered["FK_UmsatzdeklarationRabattStaffel"] = calc.FK_UmsatzdeklarationRabattStaffel;

                drTiered["AnteilProzent"] = calc.AnteilProzent;
                drTiered["AbzungProzent"] = calc.AbzungProzent;
                drTiered["VonWert"] = calc.VonWert;
                drTiered["BisWert"] = calc.BisWert;

                // The percentage is stored with three decimals and the amounts with two; values in
                // memory stay unrounded.
                drTiered["AnteilProzentEffektiv"] = decimal.Round(calc.AnteilProzentEffektiv, 3);
                drTiered["SummeUmsatz"] = decimal.Round(calc.SummeUmsatz, 2);
                drTiered["SummeUmsatzBasis"] = decimal.Round(calc.SummeUmsatzBasis, 2);
                drTiered["SummeUmsatzVerr"] = decimal.Round(calc.SummeUmsatzVerr, 2);
                drTiered["SummeUmsatzRD"] = decimal.Round(calc.SummeUmsatzRD, 2);

                drTiered["SummeUmsatzRelevant"] = decimal.Round(calc.SummeUmsatzRelevant, 2);
                drTiered["SummeUmsatzRelevantBasis"] = decimal.Round(calc.SummeUmsatzRelevantBasis, 2);
                drTiered["SummeUmsatzRelevantVerr"] = decimal.Round(calc.SummeUmsatzRelevantVerr, 2);
                drTiered["SummeUmsatzRelevantRD"] = decimal.Round(calc.SummeUmsatzRelevantRD, 2);

                drTiered["LizenzgebuehrBasis"] = decimal.Round(calc.LizenzGebuehrBasis, 2);
                drTiered["LizenzGebuehr"] = decimal.Round(calc.LizenzGebuehr, 2);
                drTiered["LizenzGebuehrVerr"] = decimal.Round(calc.LizenzGebuehrVerr, 2);
                drTiered["LizenzGebuehrRD"] = decimal.Round(calc.LizenzGebuehrRD, 2);

                drTiered["LizenzGebuehrTierRelevantBasis"] = decimal.Round(calc.LizenzGebuehrTierRelevantBasis, 2);
                drTiered["LizenzGebuehrTierRelevant"] = decimal.Round(calc.LizenzGebuehrTierRelevant, 2);
                drTiered["LizenzGebuehrTierRelevantVerr"] = decimal.Round(calc.LizenzGebuehrTierRelevantVerr, 2);
                drTiered["LizenzGebuehrTierRelevantRD"] = decimal.Round(calc.LizenzGebuehrTierRelevantRD, 2);

                drTiered["AbzugBasis"] = decimal.Round(calc.AbzugBasis, 2);
                drTiered["Abzug"] = decimal.Round(calc.Abzug, 2);
                drTiered["AbzugVerr"] = decimal.Round(calc.AbzugVerr, 2);
                drTiered["AbzugRD"] = decimal.Round(calc.AbzugRD, 2);

                drTiered["LizenzgebuehrReduziertBasis"] = decimal.Round(calc.LizenzgebuehrReduziertBasis, 2);
                drTiered["LizenzgebuehrReduziert"] = decimal.Round(calc.LizenzgebuehrReduziert, 2);
                drTiered["LizenzgebuehrReduziertVerr"] = decimal.Round(calc.LizenzgebuehrReduziertVerr, 2);
                drTiered["LizenzgebuehrReduziertRD"] = decimal.Round(calc.LizenzgebuehrReduziertRD, 2);

                drTiered["RelevantRabattStaffel"] = calc.RelevantRabattStaffel;

                drTiered["Unlocked"] = calc.Unlocked;

                drTiered["isEditierbar"] = calc.isEditierbar;

                drTiered["isJahresGeb"] = false;

                // Clearing Del here keeps this row out of the deletion set marked at the start.
                drTiered["Del"] = false;

                drTiered["FK_UmsatzDeklarationAbsatzPosten"] = fk_UmsatzDeklarationAbsatzPosten;

                drTiered["CalculationOnly"] = calc.CalculationOnly;

                drTiered.EndEdit();
            }
        }

        /// <summary>
        /// Orders tiers by effective percentage, so sorting a list places the lowest effective rate
        /// first.
        /// </summary>
        public int CompareTo(TieredSystemCalc other)
        {
            return this.AnteilProzentEffektiv.CompareTo(other.AnteilProzentEffektiv);
        }

        #region threshold and jahresgeb write 

        /// <summary>
        /// Writes one special row found by filter, reusing the first match or adding a new row. The
        /// flags written at the end make the same filter find that row on the next call.
        /// </summary>
        private static void writeSpecialValues(DataTable DtTieredSystem, AbsatzPostenCalc specialValue, decimal deklarationsKurs, decimal verrBuchKurs, string filter, bool isJahresGeb, bool isThreshold, bool isSpecialPayment)
        {
            // Sorting by Del puts rows with Del false before those with Del true, so a live row is
            // preferred over one marked for deletion.
            DataRow[] tsRows = DtTieredSystem.Select(filter, "Del");
            DataRow drJahresGeb;
            if (tsRows.Length > 0)
                drJahresGeb = tsRows[0];
            else
            {
                drJahresGeb = DtTieredSystem.NewRow();
                DtTieredSystem.Rows.Add(drJahresGeb);

            }

            // Unlocked is read before editing, because it decides below whether the fees come from
            // specialValue or from the row itself.
            bool isUnlocked = (bool)drJahresGeb["Unlocked"];
            // Edit
            drJahresGeb.BeginEdit();

            drJahresGeb["Bezeichnung"] = specialValue.Position;
            // Only special payments carry their own percentages; the other special rows leave
            // these columns untouched.
            if (isSpecialPayment)
            {
                drJahresGeb["AnteilProzentEffektiv"] = decimal.Round(specialValue.PaymentProzentEffektiv, 3);
                drJahresGeb["AnteilProzent"] = decimal.Round(specialValue.PaymentProzent, 3);
            }
            drJahresGeb["SummeUmsatz"] = decimal.Round(specialValue.Gesamtbetrag, 2);
            drJahresGeb["SummeUmsatzBasis"] = decimal.Round(specialValue.GesamtbetragBasis, 2);
            drJahresGeb["SummeUmsatzVerr"] = decimal.Round(specialValue.GesamtbetragVerr, 2);
            drJahresGeb["SummeUmsatzRD"] = decimal.Round(specialValue.GesamtbetragRD, 2);

            drJahresGeb["SummeUmsatzRelevant"] = decimal.Round(specialValue.BeruecksichtigterBetrag, 2);
            drJahresGeb["SummeUmsatzRelevantBasis"] = decimal.Round(specialValue.BeruecksichtigterBetragBasis, 2);
            drJahresGeb["SummeUmsatzRelevantVerr"] = decimal.Round(specialValue.BeruecksichtigterBetragVerr, 2);
            drJahresGeb["SummeUmsatzRelevantRD"] = decimal.Round(specialValue.BeruecksichtigterBetragRD, 2);

            drJahresGeb["DeklarationWaehrung"] = specialValue.DeklarationWaehrung;

            // For a locked row the fees come from specialValue and the tier-relevant fees are
            // zeroed.
            if (!isUnlocked)
            {
                drJahresGeb["LizenzgebuehrBasis"] = decimal.Round(specialValue.LizenzGebuehrBasis, 2);
                drJahresGeb["LizenzGebuehr"] = decimal.Round(specialValue.LizenzGebuehr, 2);
                drJahresGeb["LizenzGebuehrVerr"] = decimal.Round(specialValue.LizenzGebuehrVerr, 2);
                drJahresGeb["LizenzGebuehrRD"] = decimal.Round(specialValue.LizenzGebuehrRD, 2);

                drJahresGeb["LizenzGebuehrTierRelevantBasis"] = 0m;
                drJahresGeb["LizenzGebuehrTierRelevant"] = 0m;
                drJahresGeb["LizenzGebuehrTierRelevantVerr"] = 0m;
                drJahresGeb["LizenzGebuehrTierRelevantRD"] = 0m;
            }
            else
            {
                // For an unlocked row the stored settlement-currency fee is kept. The declaration
                // and base forms are recomputed from it with the current rates, verrBuchKurs as
                // source and deklarationsKurs or 1 as target.
                decimal LgWKMidetec = _ToDecimal(drJahresGeb["LizenzGebuehrVerr"], 0m);
                decimal LgSL;
                drJahresGeb["LizenzGebuehr"] = ProduktUmsatzDeklaration.Umrechnen(LgWKMidetec, verrBuchKurs, deklarationsKurs, 2, out LgSL);
                drJahresGeb["LizenzGebuehrRD"] = LgSL;
                drJahresGeb["LizenzgebuehrBasis"] = ProduktUmsatzDeklaration.Umrechnen(LgWKMidetec, verrBuchKurs, 1m, 2, out LgSL);

                // The reduced fee is handled the same way, from its stored Verr value.
                decimal LgrWKMidetec = _ToDecimal(drJahresGeb["LizenzgebuehrReduziertVerr"], 0m);
                drJahresGeb["LizenzgebuehrReduziert"] = ProduktUmsatzDeklaration.Umrechnen(LgrWKMidetec, verrBuchKurs, deklarationsKurs, 2, out LgSL);
                drJahresGeb["LizenzgebuehrReduziertRD"] = LgSL;
                drJahresGeb["LizenzgebuehrReduziertBasis"] = ProduktUmsatzDeklaration.Umrechnen(LgrWKMidetec, verrBuchKurs, 1m, 2, out LgSL);
            }

            // Special rows never carry a deduction, whatever their lock state.
            drJahresGeb["AbzugBasis"] = 0m;
            drJahresGeb["Abzug"] = 0m;
            drJahresGeb["AbzugVerr"] = 0m;
            drJahresGeb["AbzugRD"] = 0m;

            // For a locked row the reduced fee is set to the full fee of specialValue, since no
            // deduction applies to these rows.
            if (!isUnlocked)
            {
                drJahresGeb["LizenzgebuehrReduziertBasis"] = decimal.Round(specialValue.LizenzGebuehrBasis, 2);
                drJahresGeb["LizenzgebuehrReduziert"] = decimal.Round(specialValue.LizenzGebuehr, 2);
                drJahresGeb["LizenzgebuehrReduziertVerr"] = decimal.Round(specialValue.LizenzGebuehrVerr, 2);
                drJahresGeb["LizenzgebuehrReduziertRD"] = decimal.Round(specialValue.LizenzGebuehrRD, 2);
            }

            drJahresGeb["RelevantRabattStaffel"] = false;

            // Unlocked is reset after every write, so on the next call an unlocked row is
            // overwritten from specialValue again.
            drJahresGeb["Unlocked"] = false;

            drJahresGeb["isEditierbar"] = false;

            drJahresGeb["Del"] = false;

            drJahresGeb["FK_UmsatzDeklarationAbsatzPosten"] = specialValue.FK_UmsatzDeklarationAbsatzPosten;

            // These three flags must agree with the filter passed by the wrapper, or the next call
            // would add a second row.
            drJahresGeb["isJahresGeb"] = isJahresGeb;
            drJahresGeb["isThreshold"] = isThreshold;
            drJahresGeb["isSpecialPayment"] = isSpecialPayment;


            drJahresGeb.EndEdit();
        }

        /// <summary>
        /// The rate passed as dollarKurs serves as the declaration rate for the recomputed fees.
        /// </summary>
        internal static void writeSpecialPayment(DataTable DtTieredSystem, AbsatzPostenSpecialPaymentCalc specialPayment, decimal dollarKurs, decimal verrBuchKurs)
        {
            writeSpecialValues(DtTieredSystem, specialPayment, dollarKurs, verrBuchKurs, "isSpecialPayment = 1", false, false, true);
        }

        internal static void writeJahresGeb(DataTable DtTieredSystem, AbsatzPostenJahresGebCalc jahresGeb, decimal dollarKurs, decimal verrBuchKurs)
        {
            writeSpecialValues(DtTieredSystem, jahresGeb, dollarKurs, verrBuchKurs, "isJahresGeb = 1", true, false, false);
        }

        /// <summary>
        /// Writes the threshold row without percentages, since only special payments pass
        /// isSpecialPayment true.
        /// </summary>
        internal static void writeThresHold(DataTable DtTieredSystem, MindestUmsatzCalc thresHold, decimal deklarationsKurs, decimal verrBuchKurs)
        {
            writeSpecialValues(DtTieredSystem, thresHold, deklarationsKurs, verrBuchKurs, "isThreshold = 1", false, true, false);
        }

        #endregion
    }
}
