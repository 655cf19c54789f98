/*
 * Holds the counts and grade of one BRC calculation and writes them into a row via setRowValues;
 * Modus selects which mode row they belong to.
 */
using System;
using System.Data;

namespace ValnoVio.Shared.Checkliste.Erfuellungsgrad
{
    internal class ErfGradBRC
    {
        public int Modus;
        public int Fundamental;
        public int Critical;
        public int Major;
        public int Minor;
        public int AuditFrequency;

        public char GradeN;
        public string CorrectiveAction;

        public ErfGradBRC(int modus)
        {
            Modus = modus;
        }

        public void setRowValues(DataRow drerf, Guid pk_Kontrolle)
        {
            drerf["Fundamental"] = Fundamental;
            drerf["Critical"] = Critical;
            drerf["FK_Kontrolle"] = pk_Kontrolle;
            drerf["Major"] = Major;
            drerf["Minor"] = Minor;
            drerf["AuditFrequency"] = AuditFrequency;
            drerf["Grade"] = GradeN;
            drerf["Modus"] = Modus;
            // CorrectiveAction is cut to its first 256 characters; null is written unchanged.
            drerf["CorrectiveAction"] = CorrectiveAction != null && CorrectiveAction.Length > 256 ? CorrectiveAction.Substring(0, 256) : CorrectiveAction;
            // Del is reset to 0 on each write.
            drerf["Del"] = 0;
        }
    }
}
