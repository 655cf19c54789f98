/*
 * Wraps one result-option row with its Guid key, the KonzertDienstleistung it belongs to, an FK_ST
 * value and a label. Kontrolle loads these rows and filters them by that KonzertDienstleistung.
 * ToString returns the label.
 */
using System;
using ValnoVio.Shared;

namespace Ecert.Onsite.Core.Data.Classes
{
    public class KontrolleErgebnis : DataRowContainer
    {
        public KontrolleErgebnis(System.Data.DataRow row) : base(row) { }

        public Guid ID
        {
            get { return GetValue("PK_Kontrollergebnisse", Guid.Empty); }
        }

        public Guid IDKonzertDienstleistung
        {
            get { return GetValue("FK_KonzertDienstleistung", Guid.Empty); }
        }

        /// <summary>
        /// Reads the column FK_ST, not one named after the property; 0 when absent.
        /// </summary>
        public int IDKontrollErgebnis
        {
            get { return GetValue("FK_ST", 0); }
        }

        public string Bezeichnung
        {
            get { return GetValue("Bezeichnung", ""); }
        }

        public override string ToString()
        {
            return Bezeichnung;
        }
    }
}
