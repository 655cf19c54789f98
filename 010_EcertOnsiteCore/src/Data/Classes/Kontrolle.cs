/*
 * Wraps one control row and, while it is being constructed, loads the related rows it needs. These
 * are the top-level checklist points of its Leitfaden and two lists of result options, one
 * unfiltered and one limited to its KonzertDienstleistung. Each loaded point gets a back-reference
 * to this object, and GetAllChecklistPoints flattens the point tree depth-first into one list.
 * Most properties read or write a single column of the row through GetValue and SetValue with a
 * fallback value, and several nullable ones first check that the column exists. SetErgebnisNull
 * clears both result columns, which the typed setters cannot do.
 */
using System;
using System.Collections.Generic;

using ValnoVio.Shared;

namespace Ecert.Onsite.Core.Data.Classes
{
    public class Kontrolle : DataRowContainer
    {
        /// <summary>
        /// Holds only the top-level checklist points; their children are reached through each
        /// point's own ChecklistPoints. The list stays empty when the row has no Leitfaden.
        /// </summary>
        private List<ChecklistPoint>    m_points            = new List<ChecklistPoint>();
        /// <summary>
        /// Every row of the KontrolleErgebnisse table sorted by Bezeichnung; this initial list is
        /// replaced in the constructor.
        /// </summary>
        private List<KontrolleErgebnis> m_kontrolleErgebnisse = new List<KontrolleErgebnis>();
        /// <summary>
        /// Only the result rows whose FK_KonzertDienstleistung matches this row's
        /// PK_KonzertDienstleistung; also replaced in the constructor.
        /// </summary>
        private List<KontrolleErgebnis> m_kontrolleErgebnisseKDL = new List<KontrolleErgebnis>();

        
        /// <summary>
        /// The row's table must have an FK_Leitfaden column, because HasLeitfaden is read first and
        /// calls DataRow.IsNull on it.
        /// </summary>
        public Kontrolle(System.Data.DataRow row) : base(row)
        {
            if (HasLeitfaden)
            {
                // IDLeitfaden fills both FK_Leitfaden and FK_Vorgaenger, so only points hanging
                // directly under the Leitfaden become roots. With ID = a and IDLeitfaden = b the
                // filter reads FK_Kontrolle = 'a' and FK_Leitfaden = 'b' and FK_Vorgaenger = 'b',
                // and the results are ordered by EintragIndex.
                string rowFilter = string.Format("FK_Kontrolle = '{0}' and FK_Leitfaden = '{1}' and FK_Vorgaenger = '{1}'",
                                                 ID, IDLeitfaden);

                m_points.AddRange(BuildObjectListFromRows<ChecklistPoint>("KontrolleCheckliste", rowFilter, "EintragIndex"));
            }

            // Runs after loading so every root point can reach this control; nested points are not
            // touched by this loop.
            foreach (ChecklistPoint point in m_points)
                point.Kontrolle = this;


            // The empty filter loads all result rows, whatever their KonzertDienstleistung.
            var kontrolleErgebnisse = BuildObjectListFromRows<KontrolleErgebnis>("KontrolleErgebnisse", "", "Bezeichnung");
            m_kontrolleErgebnisse   = new List<KontrolleErgebnis>(kontrolleErgebnisse);

            // Reuses the local for the filtered query; when PK_KonzertDienstleistung has no value,
            // the Guid.Empty fallback is what goes into the filter.
            kontrolleErgebnisse     = BuildObjectListFromRows<KontrolleErgebnis>("KontrolleErgebnisse", string.Format("FK_KonzertDienstleistung = '{0}'", IDKonzertDienstleistung), "Bezeichnung");
            m_kontrolleErgebnisseKDL = new List<KontrolleErgebnis>(kontrolleErgebnisse);
        }



        /// <summary>
        /// Not stored in the row; it stays null until a caller assigns it.
        /// </summary>
        public InspectionOrder Order { get; set; }

        public Guid ID
        {
            get { return GetValue("PK_Kontrolle", Guid.Empty); }
        }

        public Guid IDKonzertDienstleistung
        {
            get { return GetValue("PK_KonzertDienstleistung", Guid.Empty); }
        }

        public Guid IDLeitfaden
        {
            get { return GetValue("FK_Leitfaden", Guid.Empty); }
        }

        /// <summary>
        /// Reads ID_Leitfaden, a different column from the FK_Leitfaden used by IDLeitfaden and the
        /// checklist filter.
        /// </summary>
        public Guid IDLeitfaden2
        {
            get { return GetValue("ID_Leitfaden", Guid.Empty); }
        }

        public bool Betragsleitfaden
        {
            get { return GetValue("Betragsleitfaden", false); }
        }

        public string Leitfaden
        {
            get { return GetValue("Leitfadenname", ""); }
        }

        public string Dienstleistung
        {
            get{ return GetValue("Bezeichnung", ""); }
        }

        public string LeitfadenNameClean
        {
            get { return GetValue("LeitfadenNameClean", ""); }
        }

        public string LeitfadenAnmerkung
        {
            get { return GetValue("LeitfadenAnmerkung", ""); }
        }

        public DateTime? LeitfadenFreigabeAm
        {
            get 
            {
                // Gives null only when the column is present and null; if the column is missing,
                // the getter falls through to GetValue and its fallback, the current time. The
                // date getters below return null in that case instead.
                if (Row.Table.Columns.Contains("LeitfadenFreigabeAm") && Row.IsNull("LeitfadenFreigabeAm")) 
                    return null;
                return GetValue("LeitfadenFreigabeAm", DateTime.Now); 
            }
        }

        public string LeitfadenVersion
        {
            get { return GetValue("LeitfadenVersion", ""); }
        }

        public string Level
        {
            get { return "";}
        }

        public string Name
        {
            // Reads the same Bezeichnung column as Dienstleistung and ToString.
            get { return GetValue("Bezeichnung", ""); }
        }

        public string Fullname
        {
            // For Name "X" and Leitfaden "Y" this gives "X - Y"; an empty Leitfaden gives just
            // "X".
            get { return string.IsNullOrEmpty(Leitfaden) ? Name : Name + " - " + Leitfaden; }
        }

        public string Verordnung
        {
            get { return GetValue("Verordnung", ""); }
        }

        public DateTime? Last_Kontrolldatum
        {
            // The nullable type argument lets an absent value come back as null instead of a date.
            get { return GetValue<DateTime?>("Last_Kontrolldatum", null);}
        }

        public decimal? Last_ErfGrad
        {
            get { return GetValue<decimal?>("Last_ErfGrad", null);}
        }


        public bool ShowAlleMassnahmen
        {
            get { return GetValue("ShowAlleMassnahmen", false); }
            set { SetValue("ShowAlleMassnahmen", value); }
        }

        public int FK_ChecklistenBerechungsart
        {
            get { return GetValue("FK_ChecklistenBerechungsart", 0); }
        }

        public bool IsScoreChecklist
        {
            // Reads the same column as FK_ChecklistenBerechungsart, with 0 when absent, and
            // compares it with the CyvaLia_Scoring member of ChecklisteBerechnungsArt.
            get { return GetValue("FK_ChecklistenBerechungsart", 0) == (int)ValnoVio.Shared.Checkliste.Erfuellungsgrad.ChecklisteBerechnungsArt.CyvaLia_Scoring; }
        }

        public Guid FK_KontrollArt
        {
            get { return GetValue("FK_KontrollArt", Guid.Empty); }
        }

        public string KontrollArt
        {
            get { return GetValue("KontrollArt", ""); }
        }
        public Guid FK_MasterService
        {
            get { return GetValue("FK_MasterService", Guid.Empty); }
        }

        public bool IsMasterService
        {
            get{ return GetValue("IsMasterService", false);}
        }

        public string MasterServiceBezeichnungCheckliste
        {
            get { return GetValue("MasterServiceBezeichnungCheckliste", ""); }
        }
        
        public string MasterServiceKonzertDienstleistungAnmerkung
        {
            get { return GetValue("MasterServiceKonzertDienstleistungAnmerkung", ""); }
        }

        public bool NichtKontrolliert
        {
            get 
            {
                return GetValue("NichtKontrolliert", false); 
            }
            set 
            {
                SetValue("NichtKontrolliert", value); 
            }
        }
        public string Anmerkung
        {
            get
            {
                return GetValue("Anmerkung", "");
            }
            set
            {
                SetValue("Anmerkung", value);
            }
        }

         public string KonzertDienstleistungAnmerkung
        {
            get
            {
                return GetValue("KonzertDienstleistungAnmerkung", "");
            }
            set
            {
                SetValue("KonzertDienstleistungAnmerkung", value);
            }
        }

        public string ChecklistName
        {
            get{ return GetValue("BezeichnungCheckliste", "");}
            set{ SetValue("BezeichnungCheckliste", value); }
        }

        public DateTime? KontrollvertragSeit
        {
            // The column check comes first, so a table without this column yields null and IsNull
            // is never reached; a null value also gives null.
            get { if (!Row.Table.Columns.Contains("KontrollvertragSeit") || Row.IsNull("KontrollvertragSeit"))
                    return null;
                  return GetValue("KontrollvertragSeit", DateTime.Now); }
        }

        public DateTime? Date7
        {
            // Reads the column Datum7, with the same null handling as KontrollvertragSeit.
            get { if (!Row.Table.Columns.Contains("Datum7") || Row.IsNull("Datum7"))
                    return null;
                return GetValue("Datum7", DateTime.Now); }
        }

        public int? FK_KonrollvertragsStatus
        {
            get
            {
                // Null for a missing column or a null value; otherwise the stored int, with 0 as
                // the GetValue fallback.
                if (!Row.Table.Columns.Contains("FK_KonrollvertragsStatus") || Row.IsNull("FK_KonrollvertragsStatus"))
                    return null;
                return GetValue("FK_KonrollvertragsStatus", 0);
            }
        }

        public string KonrollvertragsStatus
        {
            // Returns null rather than an empty string, both for a missing column and for a null
            // value.
            get { if (!Row.Table.Columns.Contains("KonrollvertragsStatus") || Row.IsNull("KonrollvertragsStatus"))
                  return null;
                return GetValue("KonrollvertragsStatus", ""); }
        }

        public Guid? FK_KontrollStelle
        {
            get
            {
                // Null covers both cases, no column and no key; Guid.Empty is only the GetValue
                // fallback.
                if (!Row.Table.Columns.Contains("FK_KontrollStelle") || Row.IsNull("FK_KontrollStelle"))
                    return null;
                return GetValue("FK_KontrollStelle", Guid.Empty);
            }
        }

        public string KontrollStelleName
        {
            get
            {
                // Null only when the column is missing; a present but null value gives the
                // empty-string fallback.
                return !Row.Table.Columns.Contains("KontrollStelleName") ? null : GetValue("KontrollStelleName", "");
            }
        }

        public DateTime KontrollorFertigDatum
        {
            // With no stored value the getter returns the current time, so two reads can differ.
            get { return GetValue("KontrollorFertigDatum", DateTime.Now); }
            set { SetValue("KontrollorFertigDatum", value); }
        }

        public bool KontrollorFertig
        {
            get { return GetValue("KontrollorFertig", false); }
            set { SetValue("KontrollorFertig", value); }
        }

        public int FK_STKontrollorErgebnis
        {
            // The column name ends in a double s; SetErgebnisNull clears this same column.
            get { return GetValue("FK_STKontrollorErgebniss", 0); }
            set { SetValue("FK_STKontrollorErgebniss", value); }
        }

        public int FK_InspectionRiskRating
        {
            get { return GetValue("FK_InspectionRiskRating", 0); }
            set { SetValue("FK_InspectionRiskRating", value); }
        }

        public int FK_Begruendung
        {
            get { return GetValue("FK_Begruendung", 0); }
            set { SetValue("FK_Begruendung", value); }
        }

        public decimal ErfGrad
        {
            get { return GetValue("ErfGrad", 0m); }
        }

        public decimal ErfGradManuell
        {
            get { return GetValue("ErfGradManuell", 0m); }
        }

        public decimal ErfGradKoTarget
        {
            get { return GetValue("ErfGradKoTarget", 0m); }
            set { SetValue("ErfGradKoTarget", value); }
        }
        
        public decimal Abzug
        {
            get { return GetValue("Abzug", 0m); }
        }

        public Guid FK_KontrollorErgebnis
        {
            // Also spelled with a double s, and also cleared by SetErgebnisNull.
            get { return GetValue("FK_KontrollorErgebniss", Guid.Empty); }
            set { SetValue("FK_KontrollorErgebniss", value); }
        }

        public DateTime KontrollDatum
        {
            // Falls back to the current time when no date is stored.
            get { return GetValue("KontrollDatum", DateTime.Now); }
        }

        public bool InfoKontrollor
        {
            get { return GetValue("InfoKontrollor", false); }
        }

        public bool InfoZertifizierer
        {
            get { return GetValue("InfoZertifizierer", false); }
        }


        public Guid IDMassnahmeVerantwortlichkeit
        {
            get { return GetValue<Guid>("FK_Verantwortlichkeit", Guid.Empty); }
        }

        public bool HasLeitfaden
        {
            // Calls DataRow.IsNull directly, which throws for a table without FK_Leitfaden; the
            // constructor relies on this check to decide whether points are loaded.
            get { return !Row.IsNull("FK_Leitfaden");}
        }

        public bool IsMasterScheme 
        {
            get { return GetValue("IsMasterScheme", false); }
        }

        public bool KDLAttribut1
        {
            get { return GetValue("KDLAttribut1", false); }
        }

        public bool KDLAttribut2
        {
            get { return GetValue("KDLAttribut2", false); }
        }

        public bool KDLAttribut3
        {
            get { return GetValue("KDLAttribut3", false); }
        }

        public bool KDLAttribut4
        {
            get { return GetValue("KDLAttribut4", false); }
        }

        public bool KDLAttribut5
        {
            get { return GetValue("KDLAttribut5", false); }
        }

        public string KDLListField1
        {
            get { return GetValue("KDLListField1", ""); }
        }

        public string KDLListFieldCode2
        {
            get { return GetValue("KDLListFieldCode2", ""); }
        }

        public string KDLListFieldCode3
        {
            get { return GetValue("KDLListFieldCode3", ""); }
        }

        public string KDLListFieldCode4
        {
            get { return GetValue("KDLListFieldCode4", ""); }
        }

        public string KDLListFieldCode5
        {
            get { return GetValue("KDLListFieldCode5", ""); }
        }

        public string KDLTextField1
        {
            get { return GetValue("KDLTextField1", ""); }
        }

        public string KDLTextField2
        {
            get { return GetValue("KDLTextField2", ""); }
        }

        public string KDLTextField3
        {
            get { return GetValue("KDLTextField3", ""); }
        }

        public string KDLTextField4
        {
            get { return GetValue("KDLTextField4", ""); }
        }

        public string KDLTextField5
        {
            get { return GetValue("KDLTextField5", ""); }
        }

        public string KDLWebName
        {
            get { return GetValue("KDLWebName", ""); }
        }

        public string ClientIDNumberType
        {
            get { return GetValue("ClientIDNumberType", ""); }
        }

        public string ClientIDNumber
        {
            get { return GetValue("ClientIDNumber", ""); }
        }

        public bool HasMergedChecklist
        {
            get { return GetValue("HasMergedChecklist", false); }
        }
        
        public ChecklistPoint[] ChecklistPoints
        {
            // Returns a fresh array of the root points on each call, so callers cannot add to or
            // remove from the internal list.
            get { return m_points.ToArray(); }
        }

        public KontrolleErgebnis[] KontrollErgebnisse
        {
            get
            {
                // Also a copy; the same holds for KontrollErgebnisseKDL below.
                return m_kontrolleErgebnisse.ToArray();
            }
        }

        public KontrolleErgebnis[] KontrollErgebnisseKDL
        {
            get
            {
                return m_kontrolleErgebnisseKDL.ToArray();
            }
        }


        public override string ToString()
        {
            // Uses base.ToString() as the fallback when Bezeichnung has no value.
            return GetValue<string>("Bezeichnung", base.ToString());
        }


        /// <summary>
        /// Writes DBNull straight to both result columns, since the int and Guid setters cannot
        /// store null. Afterwards the getters return their fallbacks, 0 and Guid.Empty.
        /// </summary>
        public void SetErgebnisNull()
        {
            Row["FK_KontrollorErgebniss"]   = DBNull.Value;
            Row["FK_STKontrollorErgebniss"] = DBNull.Value;
        }


        /// <summary>
        /// Pre-order, depth-first flattening: for roots A (children A1, A2) and B the list is A,
        /// A1, A2, B.
        /// </summary>
        public List<ChecklistPoint> GetAllChecklistPoints()
        {
            List<ChecklistPoint> kontrollpunkte = new List<ChecklistPoint>();
            GetAllChecklistPoints(kontrollpunkte);
            return kontrollpunkte;
        }

        /// <summary>
        /// Appends to the given list without clearing it, so calling twice with one list adds every
        /// point twice.
        /// </summary>
        public void GetAllChecklistPoints(List<ChecklistPoint> points)
        {
            foreach (ChecklistPoint checklistPoint in ChecklistPoints)
            {
                GetAllChecklistPoints(points, checklistPoint);
            }
        }

        public void GetAllChecklistPoints(List<ChecklistPoint> points, ChecklistPoint point)
        {
            // Each point is added before its children, and the recursion goes as deep as the tree.
            points.Add(point);

            foreach (ChecklistPoint childPoint in point.ChecklistPoints)
            {
                GetAllChecklistPoints(points, childPoint);
            }
        }
    }
}
