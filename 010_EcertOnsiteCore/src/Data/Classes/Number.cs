/*
 * Wraps one number record's DataRow and exposes its columns as typed properties, read and written
 * through the base container's GetValue/SetValue helpers. Most properties map to a column of the
 * same name; Date maps to "Datum". The constructor fills in a fresh key and a tenant value of -1
 * when those columns are null, so an empty row gets an identity before any property is used.
 */
using System;
using System.Data;
using Midetec.Core;
using ValnoVio.Shared;

namespace Ecert.Onsite.Core.Data.Classes
{
    /// <summary>
    /// Einzelner Nummernsatz gemäß Nummernkreis - 2 Nummern je eOrder(Inspektionsnummer + Anstellungsnummer/Applikationsnummer(ITAMS/VTZ)).
    /// 1 zu n -Beziehung KundenNummern (z.B. Zulassung usw.) kommen in Mappingtabelle zwischen Kundennummernkreisen und ihren Zuordnungen    
    /// </summary>
    public class Number : DataRowContainer
    {
        public Number(DataRow row)
            : base(row)
        {
            // The row != null checks let a null row pass without throwing. Only a null PK_Nummer
            // is replaced, so a key already present in a loaded row is kept.
            if (row != null && row.IsNull("PK_Nummer"))
                row["PK_Nummer"] = GuidEx.NewCombGuid();
            // -1 is also the fallback the FK_Mandant getter passes to GetValue, so an unset tenant
            // reads the same before and after construction.
            if (row != null && row.IsNull("FK_Mandant"))
                row["FK_Mandant"] = -1;
        }

        /// <summary>
        /// ID
        /// </summary>
        public Guid PK_Nummer
        {
            get { return GetValue<Guid>("PK_Nummer", Guid.Empty); }
            set { SetValue<Guid>("PK_Nummer", value); }
        }

        /// <summary>
        /// FK_Nummernart
        /// </summary>
        public Guid FK_NummerArt
        {
            get { return GetValue<Guid>("FK_NummerArt", Guid.Empty); }
            set { SetValue<Guid>("FK_NummerArt", value); }
        }

        /// <summary>
        /// FK_Person
        /// </summary>
        public Guid FK_Person
        {
            get { return GetValue<Guid>("FK_Person", Guid.Empty); }
            set { SetValue<Guid>("FK_Person", value); }
        }

         

        /// <summary>
        /// Nummer
        /// </summary>
        public string Nummer
        {
            // Nummer and Vorspann are stored separately, and VorspPlusNumm is a column of its own
            // rather than being derived here. Setting either part therefore leaves the combined
            // value as it was.
            get { return GetValue<string>("Nummer", ""); }
            set { SetValue<string>("Nummer", value); }
        }


        /// <summary>
        /// Vorspann
        /// </summary>
        public string Vorspann
        {
            get { return GetValue<string>("Vorspann", ""); }
            set { SetValue<string>("Vorspann", value); }
        }


        /// <summary>
        /// Vorspann + Nummer (ITAMS/VTZ)
        /// </summary>
        public string VorspPlusNumm
        {
            get { return GetValue<string>("VorspPlusNumm", ""); }
            set { SetValue<string>("VorspPlusNumm", value); }
        }

        /// <summary>
        /// Datum
        /// </summary>
        public DateTime? Date
        {
            // The nullable helpers take Row explicitly and let the property carry null instead of
            // a default DateTime.
            get { return GetValueNullable<DateTime>(Row, "Datum"); }
            set { SetValueNullable<DateTime>(Row, "Datum", value); }
        }

        /// <summary>
        /// Kommentar
        /// </summary>
        public string Comment
        {
            get { return GetValue<string>("Comment", ""); }
            set { SetValue<string>("Comment", value); }
        }

        public bool EditableInKoWF
        {
            get { return GetValue<bool>("EditableInKoWF", false); }
            set { SetValue<bool>("EditableInKoWF", value); }
        }

        /// <summary>
        /// Mandant
        /// </summary>
        public int FK_Mandant
        {
            get { return GetValue<int>("FK_Mandant", -1); }
            set { SetValue<int>("FK_Mandant", value); }
        }

        public int FK_STChangeType
        {
            get { return GetValue<int>("FK_STChangeType", -1); }
            // Unlike the other setters, this one passes an extra true argument to SetValue.
            set { SetValue<int>("FK_STChangeType", value, true); }
        }
    }
}
