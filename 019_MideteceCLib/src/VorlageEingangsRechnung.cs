using Midetec.Core;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
    public class VorlageEingangsRechnung : VorlageRechnung
    {
        // Its own lookups, so that they don't replace those of the outgoing invoices.
        private static System.Data.DataSet _dsMeta;

        protected override System.Data.DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public VorlageEingangsRechnung()
            : base()
        {
            eingangsrechnung = true;
        }

        /// <summary>
        /// The flag is set again because GetMetaDaten can run on instances where the constructor
        /// value was changed.
        /// </summary>
        public override void GetMetaDaten()
        {
            eingangsrechnung = true;
            base.GetMetaDaten();
        }
    }
}
