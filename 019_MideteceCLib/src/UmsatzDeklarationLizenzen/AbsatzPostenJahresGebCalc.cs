/*
 * Represents an annual-fee sales item. The constructor loads previously stored total, considered
 * and licence fee amounts from the row on top of the base fields. setJahresGebValues overwrites
 * them from a turnover and a fee given in dollars, converted with dollarKurs.
 */
using System.Data;
using DocUtil;
using Midetec.Core;


namespace Midetec.eCLib.UmsatzDeklarationLizenzen
{
    public class AbsatzPostenJahresGebCalc : AbsatzPostenCalc
    {
        public decimal BuchKurs { get; private set; }


        /// <summary>
        /// Base construction zeroes everything first, and the payment fields are not loaded here,
        /// so they stay zero.
        /// </summary>
        public AbsatzPostenJahresGebCalc(DataRow drAbsp)
            : base(drAbsp)
        {
            if (drAbsp != null)
            {
                this.Gesamtbetrag = ToDecimal(drAbsp["Gesamtbetrag"],decimal.Zero);
                this.GesamtbetragBasis = ToDecimal(drAbsp["GesamtbetragBasis"],decimal.Zero);
                this.GesamtbetragVerr = ToDecimal(drAbsp["GesamtbetragVerr"],decimal.Zero);
                this.GesamtbetragRD = ToDecimal(drAbsp["GesamtbetragRD"],decimal.Zero);
                this.BeruecksichtigterBetrag = ToDecimal(drAbsp["BeruecksichtigterBetrag"],decimal.Zero);
                this.BeruecksichtigterBetragBasis = ToDecimal(drAbsp["BeruecksichtigterBetragBasis"],decimal.Zero);
                this.BeruecksichtigterBetragRD = ToDecimal(drAbsp["BeruecksichtigterBetragRD"],decimal.Zero);
                this.BeruecksichtigterBetragVerr = ToDecimal(drAbsp["BeruecksichtigterBetragVerr"],decimal.Zero);
                this.LizenzGebuehr = ToDecimal(drAbsp["LizenzGebuehr"],decimal.Zero);
                this.LizenzGebuehrBasis = ToDecimal(drAbsp["LizenzGebuehrBasis"],decimal.Zero);
                this.LizenzGebuehrVerr = ToDecimal(drAbsp["LizenzGebuehrVerr"],decimal.Zero);
                this.LizenzGebuehrRD = ToDecimal(drAbsp["LizenzGebuehrRD"],decimal.Zero);
            }
        }

        /// <summary>
        /// The dollar values become the unsuffixed amounts. Basis uses target rate 1 and Verr uses
        /// verrKurs, both at two places. RD is taken from the out value of each Verr call, so each
        /// RD line must directly follow its Verr conversion. The total and considered amount get
        /// the same value, and tmp only holds the chained result. Returns this.
        /// </summary>
        public AbsatzPostenJahresGebCalc setJahresGebValues(DataRow drAbsp, decimal umsatzBasis, decimal umsatzDollar, decimal lizenzGebDollar, decimal dollarKurs, decimal verrKurs)
        {
            this.BuchKurs = dollarKurs;
            this.LizenzGebuehr = lizenzGebDollar;


            decimal fullUmsatzVebuch;
            decimal tmp;
            tmp = BeruecksichtigterBetrag = Gesamtbetrag = umsatzDollar;
            tmp = BeruecksichtigterBetragBasis = GesamtbetragBasis = Umrechnen(umsatzDollar, dollarKurs, 1, 2, out fullUmsatzVebuch);

            tmp = BeruecksichtigterBetragVerr = GesamtbetragVerr = Umrechnen(umsatzDollar, dollarKurs, verrKurs, 2, out fullUmsatzVebuch);
            tmp = BeruecksichtigterBetragRD = GesamtbetragRD = fullUmsatzVebuch;

            this.LizenzGebuehrBasis = Umrechnen(this.LizenzGebuehr, dollarKurs, 1, 2, out fullUmsatzVebuch);
            this.LizenzGebuehrVerr = Umrechnen(this.LizenzGebuehr, dollarKurs, verrKurs, 2, out fullUmsatzVebuch);
            this.LizenzGebuehrRD = fullUmsatzVebuch;
            return this;
        }
    }
}
