/*
 * Reads the PK_ST key as a string rather than an int, unlike STObject. Both properties use "---"
 * as their default.
 */
using ValnoVio.Shared;
using System.Data;

namespace Ecert.Onsite.Core.Data.Classes
{
    public class Zeiteinheit : DataRowContainer
    {
        public Zeiteinheit(DataRow row) : base(row) { }

        public virtual string ID
        {
            get { return this.GetValue<string>("PK_ST", "---"); }
        }

        public virtual string Name
        {
            get { return this.GetValue<string>("Bezeichnung", "---"); }
        }
    }
}
