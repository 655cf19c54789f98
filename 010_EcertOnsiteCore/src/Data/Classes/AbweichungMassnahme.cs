/*
 * Wraps one Abweichung/Massnahme row and exposes its columns as typed properties through the
 * DataRowContainer GetValue, SetValue and SetNull helpers. Several getters reach past the row into
 * sibling tables of the same DataSet: STKontrollErgebnisse, SanktionsStufe,
 * FMSanktionsStufenModell, CheckListeZuKontrollErgebnis and STKontrollbegleitungen. The row must
 * therefore sit in a table inside a DataSet that holds those tables. Editable texts keep an
 * original column next to an edited one, and the Get...TextChanged methods compare the two.
 * Setting Selected to 0 also deselects every held conformation method.
 */
using System;
using System.Collections.Generic;

using System.Data;
using ValnoVio.Shared;
using Midetec.Core;
using Midetec.Core.Data;

namespace Ecert.Onsite.Core.Data.Classes
{
    public class AbweichungMassnahme : DataRowContainer
    {
        private ChecklistPoint m_checklistPoint = null;
        /// <summary>
        /// Built once in the constructor from the STKontrollErgebnisse row that matches
        /// FK_StKontrollErgebnis; stays null when the constructor receives a null row.
        /// </summary>
        private STKontrollErgebnis m_stKontrollErgebnis = null;
        /// <summary>
        /// Starts as an empty list. Selected's setter walks it, and ConformationMethods hands out a
        /// copy of it.
        /// </summary>
        private List<MassnahmeConformationMethod> m_conformationMethods = new List<MassnahmeConformationMethod>();

        /// <summary>
        /// The point is stored even when row is null. The result lookup runs only when there is a
        /// row, because it navigates row.Table.DataSet.
        /// </summary>
        public AbweichungMassnahme(ChecklistPoint point, DataRow row, bool setStandardMassnahme = false)
            : base(row)
        {
            this.m_checklistPoint = point;

            if (row != null)
            {
                // Rows.Find searches by the table's primary key, so STKontrollErgebnisse must have
                // one. A key with no match gives a null foundRow, which is still wrapped in a new
                // STKontrollErgebnis.
                DataRow foundRow = row.Table.DataSet.Tables["STKontrollErgebnisse"].Rows.Find(this.FK_StKontrollErgebnis);
                this.m_stKontrollErgebnis = new STKontrollErgebnis(foundRow);
            }
        }

        // Geht nur bei Massnahme 
        public int Selected
        {
            get { return GetValue<int>("JaNein", 0); }
            // The new value is written before the methods are touched. Only 0 clears the methods;
            // any other value leaves their selection as it is.
            set
            {
                SetValue<int>("JaNein", value, true);

                if(value == 0)
                {
                    // Iterates the array copy returned by ConformationMethods, so the loop does
                    // not enumerate the private list itself.
                    foreach(MassnahmeConformationMethod method in ConformationMethods)
                    {
                        method.Selected = false;
                    }
                }
            }
        }


        public ChecklistPoint ChecklistPoint
        {
            get { return m_checklistPoint; }
        }
    
        public int ImageIndex
        {
            get { return GetValue<int>("ImageIndex", 0); }
        }


        public Guid AbweichungID
        {
            get { return GetValue<Guid>("FK_CheckListeZuAbweichung", Guid.Empty); }
        }

        public Guid FK_FristenMassnahmeKey
        {
            get
            {
                return GetValue<Guid>("FK_FristenMassnahmeKey", Guid.Empty);
            }
        }


        public bool Frei
        {
            get { return GetValue<bool>("Frei", false); }
        }
    
        public Guid MassnahmeID
        {
            get { return GetValue<Guid>("FK_CheckListeZuAbweichungMassnahme", Guid.Empty); }
        }

        public string AbweichungCode
        {
            get { return GetValue<string>("CodeAbweichung", ""); }
        }

        public string MassnahmeCode
        {
            get { return GetValue<string>("CodeMassnahme", ""); }
        }

        private string AbweichungTextOriginal
        {
            get { return GetValue<string>("Abweichung_TextOriginal", ""); }
        }

        private string MassnahmeTextOriginal
        {
            get { return GetValue<string>("Massnahme_TextOriginal", ""); }
        }

        public string MassnahmeText
        {
            // The original text is passed as the default value when Massnahme_Text is read.
            get { return GetValue<string>("Massnahme_Text", MassnahmeTextOriginal); }
            set
            {
                // Null and empty input are both stored as DBNull, not as an empty string.
                if(string.IsNullOrEmpty(value))
                {
                    SetNull("Massnahme_Text");
                }
                else
                {
                    SetValue<string>("Massnahme_Text", value, true);
                }
            }
        }

        public string Erfuellungsmethode
        {
            get { return GetValue<string>("Erfuellungsmethode", string.Empty); }
            set
            {
                // Same pattern as MassnahmeText: empty input is written as DBNull, and anything
                // else is stored as given.
                if (string.IsNullOrEmpty(value))
                {
                    SetNull("Erfuellungsmethode");
                }
                else
                {
                    SetValue<string>("Erfuellungsmethode", value, true);
                }
            }
        }

        public bool ErfuellungsmethodeLocked
        {
            get { return GetValue<bool>("ErfuellungsmethodeLocked", false); }
            set { SetValue<bool>("ErfuellungsmethodeLocked", value, true); }
        }

        public string SanktionsStufe
        {
            get
            {
                // Reads FK_Sanktionsstufe through IDSanktionsStufe, not through FK_SanktionsStufe.
                // Guid.Empty means no level and returns null without querying the DataSet.
                Guid pkSanktionsStufe = IDSanktionsStufe;

                if (pkSanktionsStufe == Guid.Empty)
                {
                    return null;
                }

                // The Guid is formatted as a quoted string inside a DataTable filter expression.
                // If several rows match, only the first row's Stufe is used, and no match returns
                // null.
                DataRow[] rows = base.Row.Table.DataSet.Tables["SanktionsStufe"].Select(string.Format("PK_SanktionsStufe = '{0}'", pkSanktionsStufe));
                if (rows.Length > 0)
                {
                    return rows[0].FieldI<string>("Stufe");
                }

                return null;
            }
        }

        public Guid? FK_SanktionsStufe
        {
            // Reads the raw column through the row indexer, unlike IDSanktionsStufe, which goes
            // through GetValue on FK_Sanktionsstufe.
            get { return ConvertEx.GuidFromValue(base.Row["FK_SanktionsStufe"]); }
        }

        public Guid? FK_SanktionsstufenModell
        {
            get { return ConvertEx.GuidFromValue(base.Row["FK_SanktionsstufenModell"]); }
        }

        public string SanktionsStufenModell
        {
            get
            {
                Guid? fkSanktionStufenModell = this.FK_SanktionsstufenModell;

                // Only a non-null key is looked up. Rows.Find relies on FMSanktionsStufenModell's
                // primary key, and Convert.ToString turns a DBNull Modell into an empty string.
                if (fkSanktionStufenModell != null)
                {
                    return Convert.ToString(base.Row.Table.DataSet.Tables["FMSanktionsStufenModell"].Rows.Find(fkSanktionStufenModell)["Modell"]);
                }

                return null;
            }
        }

        // geht nur bei Massnahme: Geht nur bei Massnahme 
        public bool InfoKontrollor
        {
            get { return GetValue<bool>("InfoKontrollor", false); }
        }
    
        // geht nur bei Massnahme: Geht nur bei Massnahme 
        public bool InfoZertifizierer
        {
            get { return GetValue<bool>("InfoZertifizierer", false); }
        }

        // Massnahme: Geht nur bei Massnahme 
        public Guid IDMassnahmeVerantwortlichkeit
        {
            get { return GetValue<Guid>("FK_Verantwortlichkeit", Guid.Empty); }
        }

        public string AbweichungText
        {
            // Follows the MassnahmeText pattern: Abweichung_TextOriginal is the default when the
            // edited column is read, and the setter stores null or empty input as DBNull.
            get { return GetValue<string>("Abweichung_Text", AbweichungTextOriginal); }
            set 
            {
                if (string.IsNullOrEmpty(value))
                {
                    SetNull("Abweichung_Text");
                }
                else
                {
                    SetValue<string>("Abweichung_Text", value, true);
                }
            }
        }

        public bool Wiederholung
        {
            get { return GetValue<bool>("Wiederholung", false); }
            set { SetValue<bool>("Wiederholung", value, true); }
        }

        public Guid IDSanktionsStufe
        {
            get { return GetValue<Guid>("FK_Sanktionsstufe", Guid.Empty); }
            set { SetValue<Guid>("FK_Sanktionsstufe", value, true); }
        }

        public string PunkteVonBis
        {
            // Returns an empty string when no row is wrapped. Otherwise both bounds are joined
            // with a hyphen using decimal.ToString in the current culture; for example, PunkteVon
            // 2 and PunkteBis 5 give "2-5".
            get { if (base.Row == null) return ""; return GetValue<decimal>("PunkteVon", Decimal.Zero).ToString() + "-" + GetValue<decimal>("PunkteBis", Decimal.Zero).ToString(); }
        }

        public string Referenz
        {
            get { return GetValue<string>("Referenz", ""); }
        }

        public Guid ID
        {
            get { return GetValue<Guid>("PK_KontrolleCheckListeZuAbweichungMassnahme", Guid.Empty); }
        }
    
        // Massnahme : only filled if JaNein is not empty
        public ChecklistPointResult Result
        {
            get
            {
                // A DBNull FK_KontrollErgebnis returns null before any table is queried.
                if (base.Row.IsNull("FK_KontrollErgebnis"))
                {
                    return null;
                }
                // Finds the result by its primary key value through a filter expression. Only the
                // first match is wrapped, and no match returns null.
                DataRow[] rows = base.Row.Table.DataSet.Tables["CheckListeZuKontrollErgebnis"].Select(string.Format("PK_CheckListeZuKontrollErgebnis = '{0}'", this.FK_KontrollErgebnis));
                if (rows.Length > 0)
                {
                    return new ChecklistPointResult(rows[0]);
                }
                return null;
            }
        }

        public Guid FK_KontrollErgebnis
        {
            get { return GetValue<Guid>("FK_KontrollErgebnis", Guid.Empty); }
        }

        public int FK_StKontrollErgebnis
        {
            get { return GetValue<int>("FK_StKontrollErgebnis", 0); }
        }

        public bool Fristen
        {
            get { return GetValue<bool>("Fristen", false); }
        }

        public bool Standard
        {
            get { return GetValue<bool>("Standard", false); }
        }

        public int IDKontrollbegleitung
        {
            get { return GetValue<int>("FK_Funktion", 0); }
            set
            {
                // A value of 0 is written as DBNull, not as a number; the getter's default is also
                // 0.
                if (value == 0)
                {
                    SetNull("FK_Funktion");
                }
                else
                {
                    SetValue<int>("FK_Funktion", value, true);
                }
            }
        }

        // Geht nur bei Massnahme 
        public string Kontrollbegleitung
        {
            get
            {
                // Only positive IDs are looked up, and Rows.Find needs a primary key on
                // STKontrollbegleitungen. A non-positive ID and a missing row both give an empty
                // string.
                if (this.IDKontrollbegleitung > 0)
                {
                    DataRow foundRow = base.Row.Table.DataSet.Tables["STKontrollbegleitungen"].Rows.Find(this.IDKontrollbegleitung);
                    if (foundRow != null)
                    {
                        return foundRow["Bezeichnung"].ToString();
                    }
                    return "";
                }
                return "";
            }
        }

        public int Frist
        {
            get { return GetValue<int>("Frist", 0); }
            set { SetValue<int>("Frist", value, true); }
        }

        public string Zeiteinheit
        {
            get { return GetValue<string>("Zeiteinheit", ""); }
            set { SetValue<string>("Zeiteinheit", value, true); }
        }

        public DateTime? MaxDatum
        {
            get { return GetValueNullable<DateTime>(base.Row, "MaxDatum"); }
            set { SetValueNullable<DateTime>(base.Row, "MaxDatum", value); }
        }

        //Massnahme 
        public decimal Punkte
        {
            get { return GetValue<decimal>("Punkte", Decimal.Zero); }
            set { SetValue<decimal>("Punkte", value, true); }
        }

        // Massnahme 
        // Gewichtungspunkte - für Wiederholung
        public decimal PunkteWiederholung
        {
            get { return GetValue<decimal>("PunkteWiederholung", Decimal.Zero); }
        }

        // Massnahme 
        public decimal PunkteNormal
        {
            get { return GetValue<decimal>("PunkteNormal", Decimal.Zero); }
        }
        
        // Massnahme 
        public string Anmerkung
        {
            get { return GetValue<string>("AnmerkungM", ""); }
            set { this.SetValue<string>("AnmerkungM", value, true); }
        }

        // Massnahme 
        public Guid FK_Kontrolle
        {
            get { return GetValue<Guid>("FK_Kontrolle", Guid.Empty); }
        }

        // Massnahme 
        public Guid FK_FristVon
        {
            get { return GetValue<Guid>("FK_FristVon", Guid.Empty); }

            // The getter returns Guid, but the setter passes the value to SetValue as Guid?.
            set { SetValue<Guid?>("FK_FristVon", value, true); }
        }

        // Massnahme 
        public DateTime? FristVonDatum
        {
            get { return GetValue<DateTime?>("FristVonDatum", null); }
            set { SetValue("FristVonDatum", value, true); }
        }

        // Massnahme 
        public Guid FK_Verantwortlichkeit
        {
            get { return GetValue<Guid>("FK_Verantwortlichkeit", Guid.Empty); }

            // Same asymmetry as FK_FristVon: the getter returns Guid, and the setter writes
            // through SetValue<Guid?>.
            set { SetValue<Guid?>("FK_Verantwortlichkeit", value, true); }
        }

        public int FK_AbweichungKategorie
        {
            get { return GetValue<int>("FK_AbweichungKategorie", 0); }
            set { SetValue<int>("FK_AbweichungKategorie", value, true); }
        }

        public string MassnahmeBeschreibung
        {
            get { return GetValue<string>("MassnahmeBeschreibung", ""); }
        }



        public string AbweichungBeschreibung
        {
            get { return GetValue<string>("Abweichung_Beschreibung", ""); }
        }
        /// <summary>
        /// This property and the ones down to FK_Info3 call the GetValue overload without an
        /// explicit default argument.
        /// </summary>
        public bool MergeFristen
        {
            get { return GetValue<bool>("MergeFristen"); }
        }

        public Guid FK_MergeGroup
        {
            get { return GetValue<Guid>("FK_MergeGroup"); }
        }

        public int GroupIndex
        {
            get { return GetValue<int>("GroupIndex"); }
        }

        public int FK_Info1
        {
            get { return GetValue<int>("FK_Info1"); }
        }
        public int FK_Info2
        {
            get { return GetValue<int>("FK_Info2"); }
        }
        public int FK_Info3
        {
            get { return GetValue<int>("FK_Info3"); }
        }

        public MassnahmeConformationMethod[] ConformationMethods
        {
            // ToArray builds a new array on every call, so callers cannot add to or remove from
            // the private list through it.
            get { return m_conformationMethods.ToArray(); }
        }

        public bool GetMassnahmeTextChanged()
        {
            // MassnahmeText reads the edited column with the original text as its default. For
            // example, original "A" and edited "B" give true, while an edit equal to "A" gives
            // false.
            return this.MassnahmeTextOriginal != this.MassnahmeText;
        }

        public bool GetAbweichungTextChanged()
        {
            // Same comparison as GetMassnahmeTextChanged, made on the Abweichung_TextOriginal and
            // Abweichung_Text columns.
            return this.AbweichungTextOriginal != this.AbweichungText;
        }




        public string ExtendedAnalysisResponsible
        {
            get { return GetValue<string>("ExtendedAnalysisResponsible", ""); }
            set { this.SetValue<string>("ExtendedAnalysisResponsible", value, true); }
        }

        public DateTime? ExtendedAnalysisDeadline
        {
            // The date columns go through GetValueNullable and SetValueNullable with base.Row
            // passed explicitly, typed as DateTime? rather than DateTime.
            get { return GetValueNullable<DateTime>(base.Row, "ExtendedAnalysisDeadline"); }
            set { SetValueNullable<DateTime>(base.Row, "ExtendedAnalysisDeadline", value); }
        }

        public string MassnahmeResponsible
        {
            get { return GetValue<string>("MassnahmeResponsible", ""); }
            set { this.SetValue<string>("MassnahmeResponsible", value, true); }
        }

        public DateTime? ImplementationCheckDeadline
        {
            get { return GetValueNullable<DateTime>(base.Row, "ImplementationCheckDeadline"); }
            set { SetValueNullable<DateTime>(base.Row, "ImplementationCheckDeadline", value); }
        }

    }
}
