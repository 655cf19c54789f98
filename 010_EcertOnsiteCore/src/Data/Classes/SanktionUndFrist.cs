/*
 * Presents a sanction-and-deadline row, together with an attached AbweichungMassnahme, as flat
 * read-only values for display. Number, due date, remark and the info fields come straight from
 * the row. Sanction level and both responsibility texts are looked up by key in sibling tables of
 * the same DataSet through Rows.Find, which requires primary keys on those tables and an existing
 * referenced row. Most other values are forwarded from Massnahme and its ChecklistPoint. The
 * caller must assign Massnahme after construction, and until it does, those properties return null
 * (Wiederholung returns false).
 */
using System;
using ValnoVio.Shared;
using System.ComponentModel;

namespace Ecert.Onsite.Core.Data.Classes
{
    public class SanktionUndFrist : DataRowContainer
    {
        /// <summary>
        /// Filled only through the Massnahme setter; the constructor does not load it from the row.
        /// </summary>
        private AbweichungMassnahme m_massnahme;

        public SanktionUndFrist(System.Data.DataRow row)
            : base(row)
        {
        }

        /// <summary>
        /// Hidden from property grids and data binding, so only the flattened properties below
        /// appear there.
        /// </summary>
        [Browsable(false)]
        [Bindable(false)]
        public AbweichungMassnahme Massnahme
        {
            get { return m_massnahme; }
            set { this.m_massnahme = value; }
        }

        internal bool HasAbweichungMassnahme
        {
            get { return !this.Row.IsNull("FK_ID"); }
        }

        internal Guid IDAbweichungMassnahme
        {
            // A direct unboxing cast: a DBNull FK_ID throws InvalidCastException, so check
            // HasAbweichungMassnahme first.
            get { return (Guid)this.Row["FK_ID"]; }
        }

        internal Guid IDKontrolle
        {
            get { return (Guid)this.Row["PK_Kontrolle"]; }
        }

        public string Nummer
        {
            // DBNull.ToString() yields an empty string, so a missing NrFrist reads as "".
            get { return this.Row["NrFrist"].ToString(); }
        }

        public DateTime? FaelligAm
        {
            get { return GetValueNullable<DateTime>(Row, "FaelligAm"); }
        }

        public DateTime? MaxDatum
        {
            get { return Massnahme == null ? null : Massnahme.MaxDatum; }
        }

        public int? Frist
        {
            get { return Massnahme == null ? null : (int?)Massnahme.Frist; }
        }

        public string Zeiteinheit
        {
            get { return Massnahme == null ? null : Massnahme.Zeiteinheit; }
        }

        /// <summary>
        /// Three outcomes: null without a measure, "" when the measure has no checklist point,
        /// otherwise the name of the point's Kontrolle.
        /// </summary>
        public string KonzertDienstleistung
        {
            get { return Massnahme == null ? null : 
                    Massnahme.ChecklistPoint != null ?
                        Massnahme.ChecklistPoint.Kontrolle.Name : ""; }
        }

        public string KontrollArt
        {
            get { return Massnahme == null ? null :
                  Massnahme.ChecklistPoint != null ?
                        Massnahme.ChecklistPoint.Kontrolle.KontrollArt : ""; }
        }

        public string AnwortKontrollpunkt
        {
            get 
            { 
                // Unlike its neighbours, a missing checklist point or a missing ResultKO gives
                // null here, not "".
                return Massnahme == null ? null :
                    Massnahme.ChecklistPoint != null &&
                    Massnahme.ChecklistPoint.ResultKO != null
                        ? Massnahme.ChecklistPoint.ResultKO.Ergebnis : null;
            }
        }

        public string KriterienArt
        {
            get { return Massnahme == null ? null :
                  Massnahme.ChecklistPoint != null ?
                        Massnahme.ChecklistPoint.Kriterienart : ""; }
        }
        public string CodeKategorie
        {
            // A checklist point without a Parent yields null. The same pattern is used by
            // Kategorie.
            get { return Massnahme == null ? null :
                    Massnahme.ChecklistPoint != null &&
                    Massnahme.ChecklistPoint.Parent != null
                        ? Massnahme.ChecklistPoint.Parent.Code : null; }
        }

        public string Kategorie
        {
            get { return Massnahme == null ? null :
                    Massnahme.ChecklistPoint != null &&
                    Massnahme.ChecklistPoint.Parent != null
                        ? Massnahme.ChecklistPoint.Parent.Text : null; }
        }

        public string CheckpointCode
        {
            get { return Massnahme == null ? null : 
                Massnahme.ChecklistPoint != null ?
                        Massnahme.ChecklistPoint.Code : ""; }
        }

        public string CheckpointText
        {
            get { return Massnahme == null ? null :
                  Massnahme.ChecklistPoint != null ?
                        Massnahme.ChecklistPoint.Text : ""; }
        }

        public string AbweichungCode
        {
            get { return Massnahme == null ? null : Massnahme.AbweichungCode; }
        }

        public string AbweichungText
        {
            get { return Massnahme == null ? null : Massnahme.AbweichungText; }
        }

        public string MassnahmeCode
        {
            get { return Massnahme == null ? null : Massnahme.MassnahmeCode; }
        }

        public string MassnahmeText
        {
            get { return Massnahme == null ? null : Massnahme.MassnahmeText; }
        }

        public string SanktionsStufe
        {
            get
            {
                if (this.Row.IsNull("FK_Sanktionsstufe"))
                    return null;
                // Looks up FK_Sanktionsstufe in the SanktionsStufe table and returns its Stufe
                // column.
                return this.Row.Table.DataSet.Tables["SanktionsStufe"].Rows.Find(this.Row["FK_Sanktionsstufe"])["Stufe"].ToString();
            }
        }

        public string Anmerkung
        {
            get { return this.Row["Anmerkung"].ToString(); }
        }

        public bool Wiederholung
        {
            // Defaults to false when no measure is attached.
            get { return Massnahme == null ? false : Massnahme.Wiederholung; }
        }

        public string VerantwortlicheFunktion
        {
            get
            {
                // IsNull is tested first, so the Guid cast never sees DBNull. Guid.Empty counts as
                // unset, just like null.
                if (this.Row.IsNull("FK_Verantwortlichkeit") || (Guid)this.Row["FK_Verantwortlichkeit"] == System.Guid.Empty)
                    return "";
                return this.Row.Table.DataSet.Tables["AlleVerantwortlichkeiten"].Rows.Find(this.Row["FK_Verantwortlichkeit"])["Verantwortlichkeit"].ToString();
            }
        }

        public string VerantwortlichMassnahme
        {
            get
            {
                // FK_Funktion is an int key where 0 means unset. Otherwise its Bezeichnung is
                // taken from STKontrollbegleitungen.
                if (this.Row.IsNull("FK_Funktion") || (int)this.Row["FK_Funktion"] == 0)
                    return "";
                return this.Row.Table.DataSet.Tables["STKontrollbegleitungen"].Rows.Find(this.Row["FK_Funktion"])["Bezeichnung"].ToString();
            }
        }
        public string Info1
        {
            get
            {
                return GetValue<string>("Info1", String.Empty);
            }
        }

        public string Info2
        {
            get
            {
                return GetValue<string>("Info2", String.Empty);
            }
        }

        public string Info3
        {
            get
            {
                return GetValue<string>("Info3", String.Empty);
            }
        }
    }
}
