using Midetec.Core;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
    public class VorlageEingangsRechnung : VorlageRechnung
    {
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
