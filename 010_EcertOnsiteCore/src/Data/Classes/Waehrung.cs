/*
 * Wraps one currency row, with its Guid key from PK_Waehrung and its ISO name from
 * Bezeichnung_ISO. Both are virtual.
 */
using System;
using System.Data;

using ValnoVio.Shared;

namespace Ecert.Onsite.Core.Data.Classes
{
    public class Waehrung : DataRowContainer
    {
        public Waehrung(DataRow row)
            : base(row)
        { 
        }

        public virtual Guid ID
        {
            get { return this.GetValue<Guid>("PK_Waehrung", Guid.Empty); }
        }

        public virtual string NameISO
        {
            get { return this.GetValue<string>("Bezeichnung_ISO", ""); }
        }
    }
}
