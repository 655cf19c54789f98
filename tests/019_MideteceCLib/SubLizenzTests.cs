/*
 * Checks the license fee calculation of a turnover declaration. Product rows are calculated as
 * ProduktCalc, summed in an AbsatzPostenCalc, combined with a MindestUmsatzCalc minimum fee, and
 * totalled by UmsatzDeklarationCalc. Each calcValues call takes the declaration book rate and the
 * converted rate. The Table helper builds the typed rows that these classes read.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Midetec.eCLib.UmsatzDeklarationLizenzen;
using Xunit;

namespace Tests.ECLibSub
{
    public class SubLizenzTests
    {
        /// <summary>
        /// A leading '!' marks a bool column and is stripped from the name. Every other column is
        /// decimal.
        /// </summary>
        static DataTable Table(params string[] cols)
        {
            var dt = new DataTable();
            foreach (string c in cols)
                dt.Columns.Add(c.TrimStart('!'), c.StartsWith("!") ? typeof(bool) : typeof(decimal));
            return dt;
        }

        /// <summary>
        /// A product row holds turnover, share percent and payment percent. The fee columns start
        /// null for calcValues to fill, OnlySelectedFields is false, and the discount-tier and
        /// annual-fee flags are true.
        /// </summary>
        static ProduktCalc Produkt(decimal umsatz, decimal anteil, decimal payment)
        {
            DataTable dt = Table("SummeUmsatz", "AnteilProzent", "PaymentProzent", "LizenzgebuehrPaymentBasis", "LizenzGebuehrPayment",
                "LizenzGebuehrPaymentVerr", "LizenzGebuehrPaymentRD", "!OnlySelectedFields", "LizenzgebuehrBasis", "SummeUmsatzBasis",
                "!RelevantRabattStaffel", "!RelevantJahresGebuehr", "JahresGebWaehrungISO", "JahresGebKurs");
            DataRow dr = dt.Rows.Add(umsatz, anteil, payment, null, null, null, null, false, null, null, true, true, null, null);
            return new ProduktCalc(dr, false);
        }

        [Fact]
        public void Declaration_fee_is_the_product_shares_plus_minimum_fee_less_down_payments_in_both_currencies()
        {
            DataTable dt = Table("DeklarationBuchKurs", "BuchkursVerr", "TieredRelevantTurnover", "TieredRelevantLicenseFee", "TieredDiscount",
                "TieredDiscountFull", "TieredDiscountOther", "PaymentProzent", "PaymentWert", "PaymentWaehrungISO",
                "Gutschrift", "SummeAkonto", "SummeAkontoVerr", "SummeAkontoRD");
            dt.Columns.Add("FK_UmsatzDeklarationPayment", typeof(int));
            // Book rate 1.25 and converted rate 1, with down payments of 100 in the declaration
            // currency and 80 converted.
            DataRow drUmsatz = dt.Rows.Add(1.25m, 1m, null, null, null, null, null, null, null, null, null, 100m, 80m, null);
            var produkte = new List<ProduktCalc> { Produkt(10000m, 2.5m, 1m), Produkt(4000m, 5m, 0m) };
            // calcValues must run on each product before AddValues sums them.
            produkte.ForEach(p => p.calcValues(1.25m, 1m));
            var posten = new AbsatzPostenCalc(null).AddValues(produkte);
            var threshold = new MindestUmsatzCalc(null);
            // The second value, 30, is the minimum fee, which the assertions add unchanged to both
            // the declaration and the converted total.
            threshold.SetThresholdValues(0m, 30m, 1m, 1m);

            var calc = new UmsatzDeklarationCalc(drUmsatz).calcValues(drUmsatz, new List<AbsatzPostenCalc> { posten }, null, threshold, null, new AbsatzPostenCalc(null));

            Assert.Equal(450m, calc.Lizenzgebuehr);              // 2.5 % of 10000 + 5 % of 4000
            Assert.Equal(360m, calc.LizenzgebuehrVerr);          // at 1.25 : 1
            Assert.Equal(100m, calc.LizenzGebuehrPayment);       // 1 % payment share of the first product
            Assert.Equal(380m, calc.SchlussRe);                  // 450 + 30 minimum fee - 100 down payment
            Assert.Equal(310m, calc.SchlussReVerr);              // 360 + 30 - 80
            Assert.Equal(-20m, drUmsatz["SummeAkontoRD"]);       // 100 converted is 80
        }

        [Fact]
        public void Conversion_rounds_the_converted_value_and_takes_a_missing_rate_as_one()
        {
            decimal rd;
            // 100 / 3 = 33.333…, rounded to 2 places, gives 33.33. With a rate of 0 the rate
            // counts as one, so 100 stays 100.
            Assert.Equal(33.33m, ProduktUmsatzDeklaration.Umrechnen(100m, 3m, 1m, 2, out rd));
            Assert.Equal(100m, ProduktUmsatzDeklaration.Umrechnen(100m, 0m, 1m, 2, out rd));
        }

        [Fact]
        public void Minimum_fee_from_settled_invoices_enters_the_final_invoice_in_declaration_and_base_currency()
        {
            DataTable dt = Table("DeklarationBuchKurs", "BuchkursVerr", "TieredRelevantTurnover", "TieredRelevantLicenseFee", "TieredDiscount",
                "TieredDiscountFull", "TieredDiscountOther", "PaymentProzent", "PaymentWert", "PaymentWaehrungISO",
                "Gutschrift", "SummeAkonto", "SummeAkontoVerr", "SummeAkontoRD");
            dt.Columns.Add("FK_UmsatzDeklarationPayment", typeof(int));
            DataRow drUmsatz = dt.Rows.Add(1.25m, 0.8m, null, null, null, null, null, null, null, null, null, null, null, null);
            var produkte = new List<ProduktCalc> { Produkt(10000m, 2.5m, 0m) };
            produkte.ForEach(p => p.calcValues(1.25m, 0.8m));
            var posten = new AbsatzPostenCalc(null).AddValues(produkte);
            DataTable rechnungen = Table("Rechnungsbetrag", "VerrWaehrung");
            // One settled invoice of 40 with no converted-currency value.
            rechnungen.Rows.Add(40m, null);
            var threshold = new MindestUmsatzCalc(null);
            // RechnungenNegativAusweisen turns settled invoices into a negative amount that is
            // passed as the minimum fee. The 40 goes through the base currency: 40 / 0.8 = 50,
            // then 50 × 1.25 = 62.50.
            threshold.SetThresholdValues(0m, threshold.RechnungenNegativAusweisen(rechnungen.Select()), 1.25m, 0.8m);

            var calc = new UmsatzDeklarationCalc(drUmsatz).calcValues(drUmsatz, new List<AbsatzPostenCalc> { posten }, null, threshold, null, new AbsatzPostenCalc(null));

            Assert.Equal(187.5m, calc.SchlussRe);                // 250 - 62.50 (40 invoiced at 0.8, taken to 1.25)
            Assert.Equal(150m, calc.SchlussReBasis);             // 200 - 50
            Assert.Equal(120m, calc.SchlussReVerr);              // 160 - 40
        }
    }
}
