/*
 * STObject subclass whose Name reads the Bezeichnung column, with "---" as its default.
 */
using System.Data;

namespace Ecert.Onsite.Core.Data.Classes
{
    public class Begruendung : STObject
    {
        public Begruendung(DataRow row) : base(row)
        {
        
        }

        public override string Name
        {
            get { return base.GetValue<string>("Bezeichnung", "---"); }
        }
    }
}
