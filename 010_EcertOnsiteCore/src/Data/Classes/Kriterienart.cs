/*
 * Wraps a row with an integer key, FK_Kriterien, a label, a code, a KeineFristen flag and an
 * FK_LeitFaden key. Every property is virtual, so subclasses can override where a value comes
 * from. Absent values fall back to 0, an empty string, false or Guid.Empty.
 */
using System;
using ValnoVio.Shared;

namespace Ecert.Onsite.Core.Data.Classes
{
    public class Kriterienart : DataRowContainer
    {
        public Kriterienart(System.Data.DataRow row) : base(row) { }

        public virtual int ID
        {
            get { return GetValue("PK_KriterienArt", 0); }
        }

        public virtual int FK_Kriterien
        {
            get { return GetValue("FK_Kriterien", 0); }
        }

        public virtual string Bezeichnung
        {
            get { return GetValue("Bezeichnung", ""); }
        }

        public virtual string Code
        {
            get { return GetValue("Code", ""); }
        }

        public virtual bool KeineFristen
        {
            get { return GetValue("KeineFristen", false); }
        }

        public virtual Guid FK_LeitFaden
        {
            get { return GetValue("FK_LeitFaden", Guid.Empty); }
        }
    }
}
