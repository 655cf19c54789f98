/*
 * Requires a risk rating on inspections of the order's raw DataSet, read by casting the order's
 * storage to DataSetStorage. Which inspections are checked comes from the
 * ValidierungRiskCategoryAuditTypes table, matched per row on the inspection's type and its
 * PK_KonZertDienstleistung value.
 */
using System;
using System.Data;
using System.Linq;
using ValnoVio.Shared;

namespace Ecert.Onsite.Core.Data.Classes
{
    public class RiskCategoryValidator : InspectionOrderBaseValidator
    {

        #region Properties

        #region public Guid Identifier { get; }

        public override Guid Identifier
        {
            get
            {
                return new Guid("0A1BEF06-4D1D-41F9-BDAD-403F4C199C56");
            }
        }

        #endregion

        #endregion

        #region Methods

        public override void Validate(InspectionOrder order, ValidatorProperties properties, ValidationResult result)
        {
            DataSet data = ((DataSetStorage)order.m_DataStorage).Data;
            // Nothing is checked when there are no inspections or the order's data has no
            // ValidierungRiskCategoryAuditTypes table.
            if (data.Tables["Kontrolle"].Rows.Count > 0 && data.Tables["ValidierungRiskCategoryAuditTypes"] != null)
            {

                //Validate RiskCategory has value for every inspection, if the inspection's type is in the types configured for the validator
                foreach (DataRow kontrollRow in data.Tables["Kontrolle"].Rows)
                {
                    object kontrollartGUID = kontrollRow["FK_KontrollArt"];
                    object kdlzubguid = kontrollRow["PK_KonZertDienstleistung"];

                    //Specific audittypes for validating the inspections risk category
                    DataRow[] specificAuditTypes = data.Tables["ValidierungRiskCategoryAuditTypes"].Select(string.Format("FK_KontrollArt = '{0}' and FK_KDLZuKonZertWorkFlowValidation = '{1}'", kontrollartGUID, kdlzubguid));
                    // Example: if the table lists types A and B for this key, an inspection of
                    // type C is skipped. If it lists no row for the key at all, every inspection
                    // under it is checked.
                    bool noAuditTypes = data.Tables["ValidierungRiskCategoryAuditTypes"].Select(string.Format("FK_KDLZuKonZertWorkFlowValidation = '{0}'", kdlzubguid)).Count() == 0;

                    if ((specificAuditTypes.Length > 0) || noAuditTypes)
                    {
                        //Make sure it is not dbnull or 0
                        if ((kontrollRow["FK_InspectionRiskRating"] == DBNull.Value) || (((int)kontrollRow["FK_InspectionRiskRating"] == 0)))
                        {                            
                            result.Items.Add(new RiskCategoryValidationItem(properties.GetOptional((Guid)kdlzubguid), "RiskCategory",
                            string.Format(MessagePattern, string.Concat(kontrollRow["Bezeichnung"], " - ", kontrollRow["LeitfadenName"]))));
                        }
                    }
                }
            }
        }

        #endregion
    }
}
