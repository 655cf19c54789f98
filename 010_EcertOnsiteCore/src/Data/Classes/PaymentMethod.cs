using System.Data;

namespace Ecert.Onsite.Core.Data.Classes
{
    /// <summary>
    /// Zahlungsmodalitäten Klasse -> AbZeit
    /// </summary>
    public class PaymentMethod : STObject
    {
        public PaymentMethod(DataRow row):
            base(row)
        {
 
        }

        /// <summary>
        /// Name des Satzes
        /// </summary>
        public override string Name
        {
            // Name comes from the "Bezeichnung" column, with "---" when empty.
            get { return GetValue<string>("Bezeichnung", "---"); }
        }

    }
}
