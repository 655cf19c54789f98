/*
 * Represents a special-payment sales item. The constructor reloads stored amounts from the row.
 * setPaymentValues replaces them from a declaration-currency turnover and a fee given in the Verr
 * currency, then fixes the effective payment percentage.
 */
using System.Data;
using DocUtil;
using Midetec.Core;


namespace Midetec.eCLib.UmsatzDeklarationLizenzen
{
    public class AbsatzPostenSpecialPaymentCalc : AbsatzPostenCalc
    {


        public AbsatzPostenSpecialPaymentCalc(DataRow drAbsp)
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
        /// The turnover is converted forward from dekBuchkurs. The fee goes the other way, from
        /// verrKurs to the declaration rate and to the base, and is kept as given in
        /// LizenzGebuehrVerr.
        /// </summary>
        public AbsatzPostenSpecialPaymentCalc setPaymentValues(DataRow drAbsp, decimal umsatz, decimal lizenzGebVerr, decimal dekBuchkurs, decimal verrKurs, decimal anteilProzent )
        {
            this.PaymentProzent = anteilProzent;
            decimal fullUmsatzVebuch;

            decimal tmp;
            tmp = BeruecksichtigterBetrag = Gesamtbetrag = umsatz;
            // The base amount is converted from the declaration amount into the base currency.
            tmp = BeruecksichtigterBetragBasis = GesamtbetragBasis = Umrechnen(umsatz, dekBuchkurs, 1, 2, out fullUmsatzVebuch);
            tmp = BeruecksichtigterBetragVerr = GesamtbetragVerr = Umrechnen(umsatz, dekBuchkurs, verrKurs, 2, out fullUmsatzVebuch);
            // Must follow the Verr conversion above, because it reads that call's out value before
            // the next Umrechnen call reuses the variable.
            tmp = BeruecksichtigterBetragRD = GesamtbetragRD = fullUmsatzVebuch;

            this.LizenzGebuehr = Umrechnen(lizenzGebVerr, verrKurs, dekBuchkurs, 2, out fullUmsatzVebuch);
            this.LizenzGebuehrBasis = Umrechnen(lizenzGebVerr, verrKurs, 1, 2, out fullUmsatzVebuch);
            this.LizenzGebuehrVerr = lizenzGebVerr;
            // Takes the out value of the Basis fee conversion just above, not that of a Verr
            // conversion.
            this.LizenzGebuehrRD = fullUmsatzVebuch;

            // A non-zero anteilProzent is taken as it is. Otherwise the fee's share of the
            // considered Verr amount is used: a fee of 30 on 1200 gives 2.5. If neither case
            // applies, PaymentProzentEffektiv keeps its previous value.
            if (anteilProzent != 0)
            {
                this.PaymentProzentEffektiv = anteilProzent;
            }
            else if (BeruecksichtigterBetragVerr >0)
                this.PaymentProzentEffektiv = 100 * this.LizenzGebuehrVerr / BeruecksichtigterBetragVerr;
            return this;
        }
    }
}
