/*
 * Holds one product row's turnover and license figures: the constructor loads them from a DataRow,
 * calcValues recalculates them and writeValues writes them back. The constructor copies the stored
 * percentages, totals and flags. calcValues then derives the license and payment fees from
 * SummeUmsatz and converts them with the two booking rates passed in. SetLizenzToZero can clear
 * the license part afterwards, and writeValues rounds the computed figures to two decimals into a
 * target row.
 */
using System;
using System.Data;

namespace Midetec.eCLib.UmsatzDeklarationLizenzen
{

     public class ProduktCalc : UmsatzCalcBase, IComparable<ProduktCalc>
    {
        public bool OnlySelectedFields { get; private set; }
        public bool RelevantRabattStaffel { get; private set; }
        public bool RelevantJahresGebuehr { get; private set; }
        public decimal AnteilProzent { get; private set; }
        public decimal SummeUmsatzBasis { get; private set; }
        public decimal SummeUmsatzVerr { get; private set; }
        public decimal SummeUmsatzRD { get; private set; }

        public decimal LizenzgebuehrBasis { get; private set; }
        public decimal LizenzGebuehr { get; private set; }
        public decimal LizenzGebuehrVerr { get; private set; }
        public decimal LizenzGebuehrRD { get; private set; }

        public decimal PaymentProzent { get; private set; }
        public decimal LizenzgebuehrPaymentBasis { get; private set; }
        public decimal LizenzGebuehrPayment { get; private set; }
        public decimal LizenzGebuehrPaymentVerr { get; private set; }
        public decimal LizenzGebuehrPaymentRD { get; private set; }

        public decimal SummeUmsatz { get; private set; }

        public string JahresGebWaehrungISO { get; private set; }
        public decimal JahresGebKurs { get; private set; }

        public DataRow DrProd { get; private set; }

        /// <summary>
        /// keineLizenz forces the share to 0, so calcValues yields a license fee of 0 while the
        /// payment fee is still computed. Field&lt;Boolean&gt; throws on DBNull, so the three flag
        /// columns must hold values.
        /// </summary>
        public ProduktCalc(DataRow drProd, bool keineLizenz)
        {
            DrProd = drProd;

            SummeUmsatz = ToDecimal(drProd["SummeUmsatz"], 0);
            if (keineLizenz)
                AnteilProzent = 0;
            else
                AnteilProzent = ToDecimal(drProd["AnteilProzent"], 0);

            // calcValues overwrites these payment values and SummeUmsatzBasis; until then they
            // reflect what the row held.
            PaymentProzent = ToDecimal(drProd["PaymentProzent"], 0);
            LizenzgebuehrPaymentBasis = ToDecimal(drProd["LizenzgebuehrPaymentBasis"], 0);
            LizenzGebuehrPayment = ToDecimal(drProd["LizenzGebuehrPayment"], 0);
            LizenzGebuehrPaymentVerr = ToDecimal(drProd["LizenzGebuehrPaymentVerr"], 0);
            LizenzGebuehrPaymentRD = ToDecimal(drProd["LizenzGebuehrPaymentRD"], 0);
            OnlySelectedFields = drProd.Field<Boolean>("OnlySelectedFields");

            LizenzgebuehrBasis = ToDecimal(drProd["LizenzgebuehrBasis"], 0);
            SummeUmsatzBasis = ToDecimal(drProd["SummeUmsatzBasis"], 0);
            RelevantRabattStaffel = drProd.Field<Boolean>("RelevantRabattStaffel");
            RelevantJahresGebuehr = drProd.Field<Boolean>("RelevantJahresGebuehr");
            JahresGebWaehrungISO = drProd["JahresGebWaehrungISO"].ToString();
            JahresGebKurs = ToDecimal(drProd["JahresGebKurs"], 0);
        }

        /// <summary>
        /// Returns the same instance so calls can be chained. LizenzGebuehr must be set before it
        /// is converted below. Example: SummeUmsatz 2500 and AnteilProzent 4 give LizenzGebuehr
        /// 2500 * 4 / 100 = 100.
        /// </summary>
        public ProduktCalc calcValues(decimal dekBuchKurs, decimal verrBuchKurs)
        {
            decimal rd;
            LizenzGebuehr = SummeUmsatz * AnteilProzent / 100;
            // Each conversion passes back its own value through rd, so the matching RD property is
            // stored right after the call, before the next call reuses rd.
            SummeUmsatzVerr = Umrechnen(SummeUmsatz, dekBuchKurs, verrBuchKurs, 2, out rd);
            SummeUmsatzRD = rd;
            LizenzGebuehrVerr = Umrechnen(LizenzGebuehr, dekBuchKurs, verrBuchKurs, 2, out rd);
            LizenzGebuehrRD = rd;
            // fürs Backend immer die Basiswährung abrufbar haben
            SummeUmsatzBasis = Umrechnen(SummeUmsatz, dekBuchKurs, 1, 10, out rd);
            LizenzgebuehrBasis = Umrechnen(LizenzGebuehr, dekBuchKurs, 1, 10, out rd);

            // Uses the same base as the license fee: SummeUmsatz 2500 with PaymentProzent 1.5
            // gives 37.5.
            LizenzGebuehrPayment = SummeUmsatz * PaymentProzent / 100;
            LizenzGebuehrPaymentVerr = Umrechnen(LizenzGebuehrPayment, dekBuchKurs, verrBuchKurs, 2, out rd);
            LizenzGebuehrPaymentRD = rd;
            LizenzgebuehrPaymentBasis = Umrechnen(LizenzGebuehrPayment, dekBuchKurs, 1, 10, out rd);

            return this;
        }

        /// <summary>
        /// Clears only the license fields; payment and turnover figures stay. A later calcValues
        /// call still gives LizenzGebuehr 0 because AnteilProzent is 0.
        /// </summary>
        public void SetLizenzToZero()
        {
            AnteilProzent = 0;
            LizenzGebuehr = 0;
            LizenzgebuehrBasis = 0;
            LizenzGebuehrRD = 0;
            LizenzGebuehrVerr = 0;
        }

        /// <summary>
        /// The target row is a parameter and need not be DrProd. BeginEdit and EndEdit group the
        /// writes into one edit. Decimal.Round rounds midpoints to even, so 2.345 is stored as 2.34
        /// and 2.355 as 2.36.
        /// </summary>
        public void writeValues(DataRow drProd)
        {
            drProd.BeginEdit();
            drProd["SummeUmsatzBasis"] = Decimal.Round(SummeUmsatzBasis, 2);
            drProd["SummeUmsatzVerr"] = Decimal.Round(SummeUmsatzVerr, 2);
            drProd["SummeUmsatzRD"] = Decimal.Round(SummeUmsatzRD, 2);

            drProd["LizenzgebuehrBasis"] = Decimal.Round(LizenzgebuehrBasis, 2);
            drProd["LizenzGebuehr"] = Decimal.Round(LizenzGebuehr, 2);
            drProd["LizenzGebuehrVerr"] = Decimal.Round(LizenzGebuehrVerr, 2);
            drProd["LizenzGebuehrRD"] = Decimal.Round(LizenzGebuehrRD, 2);

            drProd["LizenzGebuehrPayment"] = Decimal.Round(LizenzGebuehrPayment, 2);
            drProd["LizenzGebuehrPaymentVerr"] = Decimal.Round(LizenzGebuehrPaymentVerr, 2);
            drProd["LizenzGebuehrPaymentRD"] = Decimal.Round(LizenzGebuehrPaymentRD, 2);
            drProd["LizenzgebuehrPaymentBasis"] = Decimal.Round(LizenzgebuehrPaymentBasis, 2);
            drProd.EndEdit();
        }

        /// <summary>
        /// Orders ascending by AnteilProzent, so a sort puts the lowest share first; equal shares
        /// compare as 0.
        /// </summary>
        public int CompareTo(ProduktCalc other)
        {
            return this.AnteilProzent.CompareTo(other.AnteilProzent);
        }
    }
}
