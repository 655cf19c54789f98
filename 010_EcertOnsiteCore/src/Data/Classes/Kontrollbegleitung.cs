/*
 * Row-backed STObject whose Name is the Bezeichnung column, or "---" when absent; the
 * parameterless constructor passes a null row.
 */
using ValnoVio.Shared;

namespace Ecert.Onsite.Core.Data.Classes
{
    public class Kontrollbegleitung : STObject
    {
        public Kontrollbegleitung(System.Data.DataRow row) : base(row) { }
        public Kontrollbegleitung() : base(null) { }
        public override string Name
        {
            get { return GetValue("Bezeichnung", "---"); }
        }
    }
}
