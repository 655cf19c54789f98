/*
 * Reports each row of Dt_KontrolleCheckListeZuAbweichungMassnahme that has JaNein = 1 but a null
 * or empty Massnahme_Text. For each such row it joins three more tables of the order's storage to
 * find the owning inspection, its checklist point and the checklist's guide entry. It then adds
 * one checklist-point item that carries the checklist point's key.
 */
using System;
using System.Data;

namespace Ecert.Onsite.Core.Data.Classes
{
    /// <summary>
    /// Management of maßnahmen text
    /// </summary>
    public class MassnahmentextValid : InspectionOrderBaseValidator
    {
        #region Properties

        #region public Guid Identifier {get;}

        /// <summary>
        /// Returns the identifier of the the validator.
        /// </summary>
        public override Guid Identifier
        {
            get
            {
                return new Guid("C5C5BBCA-D531-4FDD-8A69-D89D7CC27D5B");
            }
        }
        #endregion

        #endregion

        #region Methods

        #region public override void Validate(InspectionOrder order, ValidatorProperties properties, ValidationResult result)

        public override void Validate(InspectionOrder order, ValidatorProperties properties, ValidationResult result)
        {
            DataTable MassnahmeAbweichungTable = order.Storage.Dt_KontrolleCheckListeZuAbweichungMassnahme;
            DataTable CheckListTable = order.Storage.Dt_KontrolleCheckListeLeitfaden;
            DataTable CheckListeKontrolleTable = order.Storage.Dt_KontrolleCheckListe; 
            DataTable KontrollenTable = order.Storage.Dt_Kontrolle;

            foreach (DataRow Massnahmerow in MassnahmeAbweichungTable.Select("JaNein = 1 and (Massnahme_Text is null or Massnahme_Text = '')"))
            {
                // Rows.Find searches by primary key, so Dt_Kontrolle must have one set. The
                // inspection's PK_KonzertDienstleistung is the key handed to
                // properties.GetOptional.
                Guid PK_Kontroll_Guid = (Guid)KontrollenTable.Rows.Find(Massnahmerow["FK_Kontrolle"])["PK_KonzertDienstleistung"];
                // Only the first match of this Select and the next one is used, so each checklist
                // and inspection pair is expected to have a row in both tables.
                DataRow[] CheckListeKontrolleRow = CheckListeKontrolleTable.Select(string.Format("FK_CheckListe = '{0}' and FK_Kontrolle = '{1}'", Massnahmerow["FK_CheckListe"], Massnahmerow["FK_Kontrolle"]));
                DataRow[] CheckListeRow = CheckListTable.Select(string.Format("FK_Checkliste = '{0}'", Massnahmerow["FK_CheckListe"]));
                // Example: Code "4.2" with Checkliste_Text "Hygiene" fills MessagePattern with
                // "4.2 Hygiene".
                result.Items.Add(new ChecklistPointValidationItem(
                    properties.GetOptional(PK_Kontroll_Guid),        
                    "Checklist",      
                string.Format(MessagePattern, string.Format("{0} {1}", CheckListeRow[0]["Code"], CheckListeRow[0]["Checkliste_Text"])),
                (Guid)CheckListeKontrolleRow[0]["PK_KontrolleCheckliste"]));

            }
            
        }

        #endregion

        #endregion
    }

}
