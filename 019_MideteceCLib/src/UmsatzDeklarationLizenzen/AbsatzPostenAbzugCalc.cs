/*
 * Builds a deduction sales item from base-currency amounts. calcAbzuege takes the licence total in
 * the base currency and derives the declaration and Verr variants through Umrechnen with a source
 * rate of 1. It returns the same instance so calls can be chained. The RD fields are not set here
 * and keep their earlier values.
 */
using System.Data;
using DocUtil;
using Midetec.Core;

using System.Security.Cryptography.X509Certificates;

namespace Midetec.eCLib.UmsatzDeklarationLizenzen
{
    public class AbsatzPostenAbzugCalc : AbsatzPostenCalc
    {
        public AbsatzPostenAbzugCalc(DataRow drAbsp)
            : base(drAbsp)
        {

        }
        public AbsatzPostenAbzugCalc calcAbzuege(DataRow drAbsp, decimal lizenzGesamtBasis, decimal abzugVorherigeBasis, decimal abzugGesamtBasis, decimal dekBuchkurs, decimal verrBuchKurs)
        {
            this.GesamtbetragBasis = lizenzGesamtBasis;
            decimal dummy;
            this.Gesamtbetrag = Umrechnen(lizenzGesamtBasis, 1, dekBuchkurs, 2, out dummy);
            this.GesamtbetragVerr = Umrechnen(lizenzGesamtBasis, 1, verrBuchKurs, 2, out dummy);

            this.BeruecksichtigterBetragBasis = lizenzGesamtBasis;
            this.BeruecksichtigterBetrag = Umrechnen(lizenzGesamtBasis, 1, dekBuchkurs, 2, out dummy);
            this.BeruecksichtigterBetragVerr = Umrechnen(lizenzGesamtBasis, 1, verrBuchKurs, 2, out dummy);

            // The fee is the increment since earlier deductions: for example, 500 in total minus
            // 200 already deducted gives 300, which is then converted like the totals above.
            this.LizenzGebuehrBasis = abzugGesamtBasis - abzugVorherigeBasis;
            this.LizenzGebuehr = Umrechnen(LizenzGebuehrBasis, 1, dekBuchkurs, 2, out dummy);
            this.LizenzGebuehrVerr = Umrechnen(LizenzGebuehrBasis, 1, verrBuchKurs, 2, out dummy);

            return this;
        }
    }
}
