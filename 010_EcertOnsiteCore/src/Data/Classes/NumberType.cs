using System;
using System.Data;
using ValnoVio.Shared;

namespace Ecert.Onsite.Core.Data.Classes
{
    /// <summary>
    /// Nummernsatz (Mandantenabhängig, verschiedene Nummernkreise iVm 
    /// Kundenaufträgen haben gleiche Inspektions- und Applikationsnummer) 
    /// </summary>
    public class NumberType : DataRowContainer
    {
        /// <summary>
        /// Parameterless form wraps no row, so getters can only return their defaults until a row
        /// is set.
        /// </summary>
        public NumberType() : base(null) { }

        public NumberType(DataRow row)
            : base(row)
        {
        }

        /// <summary>
        /// ID
        /// </summary>
        public Guid PK_Nummerart
        {
            get { return GetValue<Guid>("PK_Nummerart", Guid.Empty); }
            set { SetValue<Guid>("PK_Nummerart", value); }
        }

        /// <summary>
        /// Bezeichnung
        /// </summary>
        public string Bezeichnung
        {
            // "---" is shown when the row or the value is missing.
            get { return GetValue<string>("Bezeichnung", "---"); }
            set { SetValue<string>("Bezeichnung", value); }
        }
    }
}
