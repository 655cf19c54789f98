/*
 * STObject subclass whose Name comes from the Bezeichnung column with "---" as its default; the
 * parameterless constructor passes a null row to the base.
 */
using System.Data;

namespace Ecert.Onsite.Core.Data.Classes
{
    public class Auditbegleitung : STObject
    {
        public Auditbegleitung(DataRow row)
            : base(row)
        {
        
        }

        public Auditbegleitung()
            : base(null)
        {
        }

        public override string Name
        {
            get { return base.GetValue<string>("Bezeichnung", "---"); }
        }
    }
}
