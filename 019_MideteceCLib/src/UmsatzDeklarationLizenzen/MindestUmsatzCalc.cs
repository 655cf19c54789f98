/*
 * Builds a threshold entry whose amounts are each kept in four forms (plain, Basis, Verr, RD). The
 * constructor loads them from a data row, and SetThresholdValues replaces them with values
 * converted from a base turnover and a settlement-currency fee. IstUnterUmsatzGrenze sums current
 * and earlier turnover and compares it with TurnoverThreshold, storing the converted sum in
 * ThresholdRelevantTurnover. RechnungenNegativAusweisen stands apart and only totals invoice rows
 * with their sign flipped.
 */
using System;
using System.Data;

namespace Midetec.eCLib.UmsatzDeklarationLizenzen
{
    public class MindestUmsatzCalc : AbsatzPostenCalc
    {
        public decimal BuchKurs { get; private set; }
        public decimal ThresholdRelevantTurnover {get; private set;}

        public MindestUmsatzCalc(DataRow drThreshold) : base(drThreshold)
        {
            // With a null row every amount keeps what the base constructor left. Otherwise each
            // column falls back to zero through ToDecimal's second argument.
            if (drThreshold != null)
            {
                Gesamtbetrag = ToDecimal(drThreshold["Gesamtbetrag"], Decimal.Zero);
                GesamtbetragBasis = ToDecimal(drThreshold["GesamtbetragBasis"], Decimal.Zero);
                GesamtbetragVerr = ToDecimal(drThreshold["GesamtbetragVerr"], Decimal.Zero);
                GesamtbetragRD = ToDecimal(drThreshold["GesamtbetragRD"], Decimal.Zero);
                BeruecksichtigterBetrag = ToDecimal(drThreshold["BeruecksichtigterBetrag"], Decimal.Zero);
                BeruecksichtigterBetragBasis = ToDecimal(drThreshold["BeruecksichtigterBetragBasis"], Decimal.Zero);
                BeruecksichtigterBetragRD = ToDecimal(drThreshold["BeruecksichtigterBetragRD"], Decimal.Zero);
                BeruecksichtigterBetragVerr = ToDecimal(drThreshold["BeruecksichtigterBetragVerr"], Decimal.Zero);
                LizenzGebuehr = ToDecimal(drThreshold["LizenzGebuehr"], Decimal.Zero);
                LizenzGebuehrBasis = ToDecimal(drThreshold["LizenzGebuehrBasis"], Decimal.Zero);
                LizenzGebuehrVerr = ToDecimal(drThreshold["LizenzGebuehrVerr"], Decimal.Zero);
                LizenzGebuehrRD = ToDecimal(drThreshold["LizenzGebuehrRD"], Decimal.Zero);
            }
        }

        public void SetThresholdValues(decimal umsatzBasis, decimal lizenzVerr, decimal thKurs, decimal verrKurs)
        {
            // thKurs is kept as BuchKurs and is the target rate for the plain amounts, while
            // verrKurs is the target for the Verr amounts.
            BuchKurs = thKurs;
            decimal r;

            // The fee comes in settlement currency, so verrKurs is its source rate and thKurs its
            // target. The r from this call is overwritten before it is read.
            LizenzGebuehr = Umrechnen(lizenzVerr, verrKurs, thKurs, 2, out r);
            // Umsätze und LG
            Gesamtbetrag = BeruecksichtigterBetrag = Umrechnen(umsatzBasis, 1m, thKurs, 2, out r);
            // The Gesamtbetrag and BeruecksichtigterBetrag families get identical values, so the
            // whole turnover counts as considered here.
            GesamtbetragBasis = BeruecksichtigterBetragBasis = umsatzBasis;
            GesamtbetragVerr = BeruecksichtigterBetragVerr = Umrechnen(umsatzBasis, 1m, verrKurs, 2, out r);
            // r here is the out value of the verrKurs conversion just above, so this line must
            // follow it directly. Placed after the next Umrechnen it would store the fee's value
            // instead.
            GesamtbetragRD = BeruecksichtigterBetragRD = r;

            // Base value of the fee is derived from the settlement amount with verrKurs as the
            // source rate and 1 as the target rate.
            LizenzGebuehrBasis = Umrechnen(lizenzVerr, verrKurs, 1m, 2, out r);
            LizenzGebuehrVerr = lizenzVerr;
            // Likewise takes r from the fee's base conversion just above.
            LizenzGebuehrRD = r;
        }

        /// <summary>
        /// Negates each Rechnungsbetrag and sums the results. For example, rows of 100 and 250.50
        /// return -350.50, and an empty array returns 0.
        /// </summary>
        public decimal RechnungenNegativAusweisen(DataRow[] drRechnungSummen)
        {
            decimal sumRechnungsbetrag=0m;
            for (int i = 0; i < drRechnungSummen.Length; i++)
            {
                var row =drRechnungSummen[i];
                    decimal rechnungsbetrag = ToDecimal(row["Rechnungsbetrag"],Decimal.Zero);
                    rechnungsbetrag = -rechnungsbetrag;
                    sumRechnungsbetrag += rechnungsbetrag;
                    var vw = row["VerrWaehrung"].ToString();
            }
            return sumRechnungsbetrag;
        }
    
        /// <summary>
        /// Returns true only when TurnoverThreshold is strictly greater than the converted
        /// turnover; equal values count as not below. umsatzBasis receives the summed base
        /// turnover.
        /// </summary>
        internal bool IstUnterUmsatzGrenze(DataRow[] alleProdCurrent, DataRow[] prodSelbeSaison, decimal decBuchkurs,out decimal umsatzBasis)
        {
            // Rechnung umsatzBasis
            if (TurnoverThreshold == 0m)
            {
                // A zero threshold reports "not below" at once and leaves
                // ThresholdRelevantTurnover at its previous value.
                umsatzBasis = 0m;
                return false;
            }
            decimal r;
            decimal umsatzVerrBasis = 0m;
            // Umsatz Produkte Saison 
            for (int i = 0; i < alleProdCurrent.Length; i++)
            {
                DataRow row = alleProdCurrent[i];
                decimal Umsatz = ToDecimal(row["SummeUmsatz"], Decimal.Zero);
                // Current products carry turnover at decBuchkurs, so each is converted to rate 1
                // before summing.
                umsatzVerrBasis += Umrechnen(Umsatz, decBuchkurs, 1m, 2, out r);
            }
            // Umatz Produkte der selben Produktengruppe aus der Vergangenheit
            for (int i = 0; i < prodSelbeSaison.Length; i++)
            {
                DataRow row = prodSelbeSaison[i];
                decimal UmsatzBasis = ToDecimal(row["SummeUmsatzBasis"], Decimal.Zero);
                // Earlier rows already hold base amounts and are added unchanged.
                umsatzVerrBasis += UmsatzBasis;
            }
            umsatzBasis = umsatzVerrBasis;
            // For example, a base sum of 800 converted with ThresholdBuchkurs to 950 against a
            // threshold of 1000 returns true.
            ThresholdRelevantTurnover = Umrechnen(umsatzVerrBasis, 1m, ThresholdBuchkurs, 2, out r);
            return TurnoverThreshold > ThresholdRelevantTurnover;
        }
    }
}
