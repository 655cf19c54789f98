/*
 * Carries one sales item of a licence turnover declaration as parallel amount sets for the total,
 * the considered amount, the licence fee and the licence payment, each in an unsuffixed form plus
 * Basis, Verr and RD variants. The constructor reads identifying and threshold fields from a
 * DataRow and zeroes the amount sets. AddValues then sums product results into them, or
 * SetLizenzGebuehr and the subclasses set them directly, and writeValues copies them back to the
 * row rounded to two places. calcDifferenz and writeDifference form a separate pass that compares
 * the row's original total with the products' turnover and commits the result on the row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using DocUtil;
using Midetec.Core;


namespace Midetec.eCLib.UmsatzDeklarationLizenzen
{
    public class AbsatzPostenCalc : UmsatzCalcBase
    {

        public String Position { get; private set; }

        public Decimal Gesamtbetrag { get; protected set; }
        public Decimal GesamtbetragBasis { get; protected set; }
        public Decimal GesamtbetragVerr { get; protected set; }
        public Decimal GesamtbetragRD { get; protected set; }

        public Decimal LizenzGebuehr { get; protected set; }
        /// <summary>
        /// Filled from an Umrechnen out value in SetLizenzGebuehr and the subclasses, or summed
        /// from the products in AddValues.
        /// </summary>
        public Decimal LizenzGebuehrRD { get; protected set; }
        public Decimal LizenzGebuehrBasis { get; protected set; }
        public Decimal LizenzGebuehrVerr { get; protected set; }

        public Decimal BeruecksichtigterBetrag { get; protected set; }
        public Decimal BeruecksichtigterBetragBasis { get; protected set; }
        public Decimal BeruecksichtigterBetragVerr { get; protected set; }
        public Decimal BeruecksichtigterBetragRD { get; protected set; }

        /// <summary>
        /// Set by AbsatzPostenSpecialPaymentCalc, where PaymentProzentEffektiv falls back to a
        /// percentage computed from the Verr amounts when this value is zero.
        /// </summary>
        public Decimal PaymentProzent { get; protected set; }
        public Decimal PaymentProzentEffektiv { get; protected set; }

        public Decimal LizenzgebuehrPaymentBasis { get; protected set; }
        public Decimal LizenzGebuehrPayment { get; protected set; }
        public Decimal LizenzGebuehrPaymentVerr { get; protected set; }
        public Decimal LizenzGebuehrPaymentRD { get; protected set; }

        public Decimal Differenz { get; protected set; }
        public bool isDifferent { get; protected set; }

        public String DeklarationWaehrung { get; protected set; }

        /// <summary>
        /// Null until calcDifferenz or AddValues runs. Each of them replaces it with a new list
        /// holding the passed products, so later changes to the caller's list don't show here,
        /// though the ProduktCalc objects themselves are shared.
        /// </summary>
        public List<ProduktCalc> Produkte { get; protected set; }

        public Guid FK_UmsatzDeklarationAbsatzPosten { get; protected set; }

        /// <summary>
        /// Read with Field&lt;bool&gt;, which throws if the column holds DBNull.
        /// </summary>
        public bool OnlySelectedFields { get; protected set; }


        public decimal TurnoverThreshold { get; private set; }
        public string ThresholdCurrency { get; protected set; }
        public decimal ThresholdBuchkurs { get; protected set; }

        public Guid FK_Person { get; private set; }


        public Guid FK_Artikel { get; private set; }
        public bool UseArtikelIfPossible { get; private set; }


        /// <summary>
        /// A null row is allowed: the identity, threshold and flag fields then keep their defaults
        /// (null strings, empty Guids, zero, false), while the amount sets are still zeroed. With a
        /// row, FK_UmsatzDeklarationAbsatzPosten is a direct cast, so that column must hold a Guid.
        /// </summary>
        public AbsatzPostenCalc(DataRow drAbsp)
        {
            if (drAbsp != null)
            {
                this.OnlySelectedFields = drAbsp.Field<bool>("OnlySelectedFields");
                this.Position = drAbsp["Position"].ToString();
                this.FK_UmsatzDeklarationAbsatzPosten = (Guid)drAbsp["FK_UmsatzDeklarationAbsatzPosten"];
                this.DeklarationWaehrung = drAbsp["DeklarationWaehrung"].ToString();
                this.TurnoverThreshold = ToDecimal(drAbsp["TurnoverThreshold"],decimal.Zero);
                this.ThresholdCurrency = drAbsp["ThresholdCurrency"].ToString();
                this.ThresholdBuchkurs = ToDecimal(drAbsp["ThresholdBuchkurs"],decimal.One);

                this.FK_Person = ConvertEx.GuidFromValue(drAbsp["FK_Person"]);
                this.FK_Artikel = ConvertEx.GuidFromValue(drAbsp["FK_Artikel"]);
                this.UseArtikelIfPossible = Convert.ToBoolean(drAbsp["useArtikel4Calculation"]);
            }
            // Zeroing runs after the row is read, so subclasses that load stored amounts from the
            // row must do so in their own constructors, which run after this one.
            this.Gesamtbetrag = 0;
            this.BeruecksichtigterBetrag = 0;
            this.LizenzGebuehr = 0;

            this.GesamtbetragBasis = 0;
            this.BeruecksichtigterBetragBasis = 0;
            this.LizenzGebuehrBasis = 0;

            this.GesamtbetragVerr = 0;
            this.BeruecksichtigterBetragVerr = 0;
            this.LizenzGebuehrVerr = 0;

            this.GesamtbetragRD = 0;
            this.BeruecksichtigterBetragRD = 0;
            this.LizenzGebuehrRD = 0;

            this.LizenzgebuehrPaymentBasis = 0;
            this.LizenzGebuehrPayment = 0;
            this.LizenzGebuehrPaymentVerr = 0;
            this.LizenzGebuehrPaymentRD = 0;
        }
        /// <summary>
        /// Clears the eight licence fee and payment fields in every currency variant and keeps the
        /// totals and considered amounts.
        /// </summary>
        public void SetLizenzToZero()
        {
            this.LizenzGebuehr = 0;
            this.LizenzGebuehrBasis = 0;
            this.LizenzGebuehrRD = 0;
            this.LizenzGebuehrVerr = 0;

            this.LizenzgebuehrPaymentBasis = 0;
            this.LizenzGebuehrPayment = 0;
            this.LizenzGebuehrPaymentVerr = 0;
            this.LizenzGebuehrPaymentRD = 0;
        }
        /// <summary>
        /// Sums SummeUmsatz over the products and subtracts it from the row's GesamtbetragOriginal.
        /// For example, an original of 1000 with products of 600 and 350 gives a Differenz of 50
        /// and isDifferent true, and an empty list makes Differenz equal the original total.
        /// Returns this for chaining.
        /// </summary>
        public AbsatzPostenCalc calcDifferenz(DataRow drAbsp, List<ProduktCalc> produkte)
        {
            this.Produkte = new List<ProduktCalc>();

            this.Produkte.AddRange(produkte);


            decimal GesamtumsatzOriginal = ToDecimal(drAbsp["GesamtbetragOriginal"],decimal.Zero);
            decimal GesamtumsatzNeu;

            GesamtumsatzNeu = 0;
            for (int i = 0; i < produkte.Count; i++)
            {
                GesamtumsatzNeu += produkte[i].SummeUmsatz;
            }

            this.Differenz = GesamtumsatzOriginal - GesamtumsatzNeu;
            this.isDifferent = (this.Differenz < 0) || (this.Differenz > 0);
            return this;
        }
        /// <summary>
        /// Stores Differenz rounded to two places along with the flag. AcceptChanges then marks the
        /// row unchanged, so these two values do not count as pending modifications, whereas
        /// writeValues leaves its edits pending.
        /// </summary>
        public void writeDifference(DataRow drAbsp)
        {
            drAbsp.BeginEdit();
            drAbsp["Differenz"] = decimal.Round(this.Differenz, 2);
            drAbsp["isDifferent"] = this.isDifferent;
            drAbsp.EndEdit();
            drAbsp.AcceptChanges();
        }

        /// <summary>
        /// Takes the fee in the declaration currency and converts it from dekBuchKurs to
        /// verrBuchKurs at two places, keeping the call's out value as RD, then converts it to the
        /// base (target rate 1) at ten places. The Basis call reuses the out variable, so RD must
        /// be read before that call. The payment fields receive the same four values.
        /// </summary>
        public void SetLizenzGebuehr(decimal lizenzGeb, decimal dekBuchKurs, decimal verrBuchKurs)
        {
            this.LizenzGebuehr = lizenzGeb;

            decimal fullUmsatzVebuch;
            this.LizenzGebuehrVerr = Umrechnen(this.LizenzGebuehr, dekBuchKurs, verrBuchKurs, 2, out fullUmsatzVebuch);
            this.LizenzGebuehrRD = fullUmsatzVebuch;
            this.LizenzGebuehrBasis = Umrechnen(this.LizenzGebuehr, dekBuchKurs, 1, 10, out fullUmsatzVebuch);

            this.LizenzGebuehrPayment = lizenzGeb;
            this.LizenzGebuehrPaymentVerr = Umrechnen(this.LizenzGebuehrPayment, dekBuchKurs, verrBuchKurs, 2, out fullUmsatzVebuch);
            this.LizenzGebuehrPaymentRD = fullUmsatzVebuch;
            this.LizenzgebuehrPaymentBasis = Umrechnen(this.LizenzGebuehrPayment, dekBuchKurs, 1, 10, out fullUmsatzVebuch);
        }

        /// <summary>
        /// Adds to the current values rather than replacing them, so it relies on the constructor's
        /// zeroing, and a second call counts the products twice. The total and the considered
        /// amount both receive SummeUmsatz: products with 100 and 40 raise each by 140.
        /// </summary>
        public AbsatzPostenCalc AddValues(List<ProduktCalc> produkte)
        {
            this.Produkte = new List<ProduktCalc>();

            this.Produkte.AddRange(produkte);

            for (int i = 0; i < produkte.Count; i++)
            {
                this.Gesamtbetrag += produkte[i].SummeUmsatz;
                this.BeruecksichtigterBetrag += produkte[i].SummeUmsatz;
                this.LizenzGebuehr += produkte[i].LizenzGebuehr;

                this.GesamtbetragBasis += produkte[i].SummeUmsatzBasis;
                this.BeruecksichtigterBetragBasis += produkte[i].SummeUmsatzBasis;
                this.LizenzGebuehrBasis += produkte[i].LizenzgebuehrBasis;

                this.GesamtbetragVerr += produkte[i].SummeUmsatzVerr;
                this.BeruecksichtigterBetragVerr += produkte[i].SummeUmsatzVerr;
                this.LizenzGebuehrVerr += produkte[i].LizenzGebuehrVerr;

                this.GesamtbetragRD += produkte[i].SummeUmsatzRD;
                this.BeruecksichtigterBetragRD += produkte[i].SummeUmsatzRD;
                this.LizenzGebuehrRD += produkte[i].LizenzGebuehrRD;

                this.LizenzgebuehrPaymentBasis += produkte[i].LizenzgebuehrPaymentBasis;
                this.LizenzGebuehrPayment += produkte[i].LizenzGebuehrPayment;
                this.LizenzGebuehrPaymentVerr += produkte[i].LizenzGebuehrPaymentVerr;
                this.LizenzGebuehrPaymentRD += produkte[i].LizenzGebuehrPaymentRD;
            }
            return this;
        }
        /// <summary>
        /// Writes all sixteen amounts rounded to two places inside BeginEdit/EndEdit. Differenz and
        /// isDifferent are left to writeDifference.
        /// </summary>
        public void writeValues(DataRow drAbsp)
        {
            drAbsp.BeginEdit();
            drAbsp["Gesamtbetrag"] = decimal.Round(this.Gesamtbetrag, 2);
            drAbsp["BeruecksichtigterBetrag"] = decimal.Round(this.BeruecksichtigterBetrag, 2);
            drAbsp["LizenzGebuehr"] = decimal.Round(this.LizenzGebuehr, 2);

            drAbsp["GesamtbetragBasis"] = decimal.Round(this.GesamtbetragBasis, 2);
            drAbsp["BeruecksichtigterBetragBasis"] = decimal.Round(this.BeruecksichtigterBetragBasis, 2);
            drAbsp["LizenzGebuehrBasis"] = decimal.Round(this.LizenzGebuehrBasis, 2);

            drAbsp["GesamtbetragVerr"] = decimal.Round(this.GesamtbetragVerr, 2);
            drAbsp["BeruecksichtigterBetragVerr"] = decimal.Round(this.BeruecksichtigterBetragVerr, 2);
            drAbsp["LizenzGebuehrVerr"] = decimal.Round(this.LizenzGebuehrVerr, 2);

            drAbsp["GesamtbetragRD"] = decimal.Round(this.GesamtbetragRD, 2);
            drAbsp["BeruecksichtigterBetragRD"] = decimal.Round(this.BeruecksichtigterBetragRD, 2);
            drAbsp["LizenzGebuehrRD"] = decimal.Round(this.LizenzGebuehrRD, 2);

            drAbsp["LizenzgebuehrPaymentBasis"] = decimal.Round(this.LizenzgebuehrPaymentBasis, 2);
            drAbsp["LizenzGebuehrPayment"] = decimal.Round(this.LizenzGebuehrPayment, 2);
            drAbsp["LizenzGebuehrPaymentVerr"] = decimal.Round(this.LizenzGebuehrPaymentVerr, 2);
            drAbsp["LizenzGebuehrPaymentRD"] = decimal.Round(this.LizenzGebuehrPaymentRD, 2);

            drAbsp.EndEdit();
        }
    }
}
