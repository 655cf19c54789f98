/*
 * Gives a measure's DataRow a typed face for data contracts. Each column member calls FieldI with
 * the column name and a fallback, and each settable member writes through SetFieldI, so edits go
 * straight into the shared row. Row is assigned only by SetDataRow, which therefore has to run
 * before any column member is used. The serializer sees only the DataMember values, so a received
 * copy has no Row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Runtime.Serialization;
using Midetec.Core;
using Midetec.Core.Data;

namespace ValnoVio.Shared.Checkliste
{
    /// <summary>
    /// One corrective measure of a checklist point: a row of KontrolleCheckListeZuAbweichungMassnahme.
    /// The row values are read from and written to the row; the tree position (FK_Tree, LRSort,
    /// KontrolleIndex, GroupID) is kept on the object. Sorted by inspection, ordering and Sort.
    /// </summary>
    [DataContract]
    public class Massnahme : IComparable<Massnahme>
    {
        public Massnahme() { }

        /// <summary>
        /// Static, so code can read the key from a row without building a Massnahme; the instance
        /// property PK_KontrolleCheckListeZuAbweichungMassnahme also uses it, with Guid.Empty
        /// passed to FieldI as the fallback.
        /// </summary>
        public static Guid GetPK_KCAM(DataRow dr)
        {
            return dr.FieldI<Guid>("PK_KontrolleChecklisteZuAbweichungMassnahme", Guid.Empty);
        }

        /// <summary>
        /// The texts are those of the row, already formatted with the templates of textInfo
        /// (ChecklistenDaten); LRSort starts as the row's value.
        /// </summary>
        public void SetDataRow(DataRow dr, ChecklisteTextInfo textInfo)
        {
            Row = dr;
            // The object's current LRSort is passed as FieldI's fallback; later changes to LRSort
            // stay on the object and are not written back to the row.
            LRSort = dr.FieldI<int>("LRSort", LRSort);
        }

        /// <summary>
        /// IgnoreDataMember keeps the whole DataRow out of the contract, and the private setter
        /// leaves SetDataRow as its only writer.
        /// </summary>
        [IgnoreDataMember]
        public DataRow Row { get; private set; }

        [DataMember]
        public Guid FK_Tree { get; set; }
        [DataMember]
        public int LRSort { get; set; }
        [DataMember]
        public int KontrolleIndex { get; set; }
        [DataMember]
        public Guid GroupID { get; set; }
        /// <summary>
        /// Not serialized, so sub-measures are lost on a round trip through the data contract.
        /// </summary>
        [IgnoreDataMember]
        public List<Massnahme> SubMassNahmen { get; set; }

        [DataMember]
        public Guid PK_KontrolleCheckListeZuAbweichungMassnahme => GetPK_KCAM(Row);
        [DataMember]
        public Guid FK_KontrolleCheckListe => Row.FieldI<Guid>("FK_KontrolleCheckliste", Guid.Empty);
        [DataMember]
        public Guid FK_Kontrolle => Row.FieldI<Guid>("FK_Kontrolle", Guid.Empty);
        [DataMember]
        public Guid ID_CheckListeZuAbweichungZuMassnahme => Row.FieldI<Guid>("ID_ChecklisteZuAbweichungZuMassnahme", Guid.Empty);
        [DataMember]
        public Guid FK_MergeGroupFreieMassnahme => Row.FieldI<Guid>("FK_MergeGroupFreieMassnahme", Guid.Empty);
        /// <summary>
        /// The fallback 0 matches none of the result codes in eFK_StKontrollErgebnis or
        /// Enums.ST_KontrollErgebnis.
        /// </summary>
        [DataMember]
        public int FK_StKontrollErgebnis => Row.FieldI<int>("FK_StKontrollErgebnis", 0);
        [DataMember]
        public bool Frei => Row.FieldI<bool>("Frei", false);
        [DataMember]
        public bool Hidden => Row.FieldI<bool>("Hidden", false);
        [DataMember]
        public string CodeAbweichung => Row.FieldI<string>("CodeAbweichung", "");
        [DataMember]
        public string CodeMassnahme => Row.FieldI<string>("CodeMassnahme", "");
        [DataMember]
        public string AnmerkungA => Row.FieldI<string>("AnmerkungA", "");
        [DataMember]
        public string AnmerkungM => Row.FieldI<string>("AnmerkungM", "");

        /// <summary>0 no, 1 yes, 2 mixed (a merged group whose members differ).</summary>
        [DataMember]
        public int JaNein
        {
            get { return Row.FieldI<int>("JaNein", 0); }
            // Writes into the row, so a value set here is what every later read sees, as does any
            // other holder of the same row.
            set { Row.SetFieldI("JaNein", value); }
        }

        [DataMember]
        public string Abweichung_TextOriginal => Row.FieldI<string>("Abweichung_TextOriginal", "");
        [DataMember]
        public string Abweichung_Text
        {
            // The original text is FieldI's fallback here, so an untouched measure shows its
            // original wording; Massnahme_Text follows the same pattern.
            get { return Row.FieldI<string>("Abweichung_Text", Abweichung_TextOriginal); }
            set { Row.SetFieldI("Abweichung_Text", value); }
        }
        [DataMember]
        public string Abweichung_Beschreibung
        {
            get { return Row.FieldI<string>("Abweichung_Beschreibung", ""); }
            set { Row.SetFieldI("Abweichung_Beschreibung", value); }
        }

        [DataMember]
        public string Massnahme_TextOriginal => Row.FieldI<string>("Massnahme_TextOriginal", "");
        [DataMember]
        public string Massnahme_Text
        {
            get { return Row.FieldI<string>("Massnahme_Text", Massnahme_TextOriginal); }
            set { Row.SetFieldI("Massnahme_Text", value); }
        }
        [DataMember]
        public string MassnahmeBeschreibung
        {
            get { return Row.FieldI<string>("MassnahmeBeschreibung", ""); }
            set { Row.SetFieldI("MassnahmeBeschreibung", value); }
        }

        /// <summary>Greater than 0 when the measure matched the search filter (reset by ChecklistenDaten.ResetFilterMatch).</summary>
        [DataMember]
        public int FilterMatch
        {
            get { return Row.FieldI<int>("FilterMatch", 0); }
            set { Row.SetFieldI("FilterMatch", value); }
        }

        [DataMember]
        public bool Wiederholung
        {
            get { return Row.FieldI<bool>("Wiederholung", false); }
            set { Row.SetFieldI("Wiederholung", value); }
        }
        [DataMember]
        public decimal Punkte
        {
            get { return Row.FieldI<decimal>("Punkte", decimal.Zero); }
            set { Row.SetFieldI("Punkte", value); }
        }
        [DataMember]
        public decimal PunkteNormal => Row.FieldI<decimal>("PunkteNormal", decimal.Zero);
        [DataMember]
        public decimal PunkteWiederholung => Row.FieldI<decimal>("PunkteWiederholung", decimal.Zero);
        [DataMember]
        public Guid FK_Sanktionsstufe
        {
            get { return Row.FieldI<Guid>("FK_Sanktionsstufe", Guid.Empty); }
            set { Row.SetFieldI("FK_Sanktionsstufe", value); }
        }
        [DataMember]
        public Guid FK_SanktionsstufeNormal => Row.FieldI<Guid>("FK_SanktionsstufeNormal", Guid.Empty);
        [DataMember]
        public Guid FK_SanktionsstufeWiederholung => Row.FieldI<Guid>("FK_SanktionsstufeWiederholung", Guid.Empty);

        public int CompareTo(Massnahme other)
        {
            // Example: A (KontrolleIndex 0, LRSort 5, Sort 1) and B (0, 5, 3) tie on the first two
            // keys, so Sort decides; 1 < 3 gives a negative result, and A sorts first. A null
            // other throws NullReferenceException.
            int r = KontrolleIndex.CompareTo(other.KontrolleIndex);
            if (r == 0) r = LRSort.CompareTo(other.LRSort);
            // Sort is read from both rows on every comparison, with 0 passed as the fallback; it
            // is not cached.
            if (r == 0) r = Row.FieldI<int>("Sort", 0).CompareTo(other.Row.FieldI<int>("Sort", 0));
            return r;
        }
    }
}
