/*
 * Holds one entry of a measure ordering read from a DataRow: its tree key, predecessor, ordering
 * keys, group label, result, linked checklist, deviation and measure keys, save position and two
 * flags. Entries compare by SaveIndex alone.
 */
using System;
using System.Data;
using Midetec.Core.Data;

namespace ValnoVio.Shared.Checkliste
{
    public class MassnahmeReihung : IComparable<MassnahmeReihung>
    {
        public MassnahmeReihung() { }

        /// <summary>
        /// Copies the row's columns into the properties. Field&lt;T&gt; for Guid, int and bool
        /// throws on DBNull, so those columns must hold values; the three ID columns are read with
        /// FieldI instead.
        /// </summary>
        public void SetDataRow(DataRow dr)
        {
            //PK_Tree, FK_LeitfadenReihung, GruppeBezeichnung, FK_STKontrollErgebnis
            //ID_Checkliste, ID_CheckListeZuAbweichung, ID_CheckListeZuAbweichungZuMassnahme, SaveIndex, 
            //isGruppe, MergeFristen
            this.PK_Tree = dr.Field<Guid>("PK_Tree");
            this.FK_Vorgaenger = dr.Field<Guid>("FK_Vorgaenger");
            this.FK_LeitfadenReihung = dr.Field<Guid>("FK_LeitfadenReihung");
            this.FK_LeitfadenReihungDetail = dr.Field<Guid>("FK_LeitfadenReihungDetail");
            this.GruppeBezeichnung = dr["GruppeBezeichnung"].ToString();
            this.FK_STKontrollErgebnis = dr.Field<int>("FK_STKontrollErgebnis");
            this.ID_Checkliste = dr.FieldI<Guid>("ID_Checkliste"); // KCL pk
            this.ID_CheckListeZuAbweichung = dr.FieldI<Guid>("ID_CheckListeZuAbweichung"); // KCAM JaNein
            this.ID_CheckListeZuAbweichungZuMassnahme = dr.FieldI<Guid>("ID_CheckListeZuAbweichungZuMassnahme"); // KCAM pk
            this.SaveIndex = dr.Field<int>("SaveIndex");
            this.isGruppe = dr.Field<bool>("isGruppe");
            this.MergeFristen = dr.Field<bool>("MergeFristen");
        }

        /// <summary>
        /// Key under which MassnahmeDict stores this entry in its ordering index.
        /// </summary>
        public Guid PK_Tree { get; private set; }
        /// <summary>Niveau anheben</summary>
        public Guid FK_Vorgaenger { get; private set; } 
        public Guid FK_LeitfadenReihung { get; private set; }
        public Guid FK_LeitfadenReihungDetail { get; private set; }
        public string GruppeBezeichnung { get; private set; }
        public int FK_STKontrollErgebnis { get; private set; }
        public Guid ID_Checkliste { get; private set; }
        public Guid ID_CheckListeZuAbweichung { get; private set; }
        public Guid ID_CheckListeZuAbweichungZuMassnahme { get; private set; }
        public int SaveIndex { get; private set; }
        public bool isGruppe { get; private set; }
        public bool MergeFristen { get; private set; }

        /// <summary>
        /// Example: SaveIndex 3 against 7 gives a negative value, so 3 sorts first. A null other
        /// throws NullReferenceException.
        /// </summary>
        public int CompareTo(MassnahmeReihung other)
        {
            return this.SaveIndex.CompareTo(other.SaveIndex);
        }
    }
}
