/*
 * Wraps a DataRow that joins FK_KontrolleCheckListeZuAbweichungMassnahme to FK_ConformationMethod.
 * It offers read-only keys, editable Anmerkung and Selected, and Name and Reihung looked up
 * through the method key.
 */
using System;
using System.Data;
using ValnoVio.Shared;

namespace Ecert.Onsite.Core.Data.Classes
{
    /// <summary>
    /// Eigenschaften und Methoden zu MassnahmeConformationMethod
    /// </summary>
    public class MassnahmeConformationMethod : DataRowContainer
    {
        public MassnahmeConformationMethod(DataRow row)
            : base(row)
        { }

        /// <summary>
        /// Both keys are read-only here; each GetValue call passes Guid.Empty or 0 as its default
        /// argument.
        /// </summary>
        public Guid IDMassnahme
        {
            get { return GetValue("FK_KontrolleCheckListeZuAbweichungMassnahme", Guid.Empty); }
        }

        public int IDConformationMethod
        {
            get { return GetValue("FK_ConformationMethod", 0); }
        }

        public string Anmerkung
        {
            get { return GetValue("Anmerkung", ""); }
            set { SetValue("Anmerkung", value); }
        }

        public bool Selected
        {
            get { return GetValue("Selected", false); }
            set { SetValue("Selected", value); }
        }

        /// <summary>
        /// Looks up Bezeichnung through GetValueRef, passing this row's FK_ConformationMethod
        /// together with STConformationMethods and PK_ST; Reihung below uses the same lookup.
        /// </summary>
        public string Name
        {
            get { return GetValueRef<string, int>("FK_ConformationMethod", 0, "STConformationMethods", "PK_ST", "Bezeichnung", ""); }
        }

        public int Reihung
        {
            get { return GetValueRef<int, int>("FK_ConformationMethod", 0, "STConformationMethods", "PK_ST", "Reihung", 0); }
        }
    }
}
