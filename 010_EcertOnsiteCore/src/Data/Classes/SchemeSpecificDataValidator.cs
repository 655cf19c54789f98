/*
 * Reports every custom field set of Dt_PersonCustomFieldGroups whose isValid column reads false.
 * Each such set becomes one "CustomFields" item that names the set by its Name column and carries
 * its PK_CustomFieldSet key. The isValid flag is taken as already computed in the table, since
 * this validator does not inspect any field values itself.
 */
using System;
using System.Data;
using Midetec.Core.Data;

namespace Ecert.Onsite.Core.Data.Classes
{
    public class SchemeSpecificDataValidator : InspectionOrderBaseValidator
    {

        #region Properties

        #region public Guid Identifier { get; }

        /// <summary>
        /// Returns the identifier of the the validator.
        /// </summary>
        public override Guid Identifier
        {
            get
            {
                return new Guid("9FB0FECB-F1F0-40B1-8230-BC107A1B1D16");
            }
        }

        #endregion

        #endregion

        #region Methods

        #region public override void Validate(InspectionOrder order, ValidatorProperties properties, ValidationResult result)

        /// <summary>
        /// Validates the given order.
        /// </summary>
        /// <param name="order">The InspectionOrder object.</param>
        /// <param name="properties">The Validator properties.</param>
        /// <param name="result">The Validation result.</param>
        public override void Validate(InspectionOrder order, ValidatorProperties properties, ValidationResult result)
        {
            DataTable dt_PersonCustomFieldGroups = order.Storage.Dt_PersonCustomFieldGroups;
            // An order without this table yields no items rather than failing.
            if (dt_PersonCustomFieldGroups == null)
                return; 

            foreach (DataRow drCustomFieldSet in dt_PersonCustomFieldGroups.Rows)
            {

                // A row whose isValid reads false is reported. A null Name still formats, leaving
                // the placeholder empty.
                bool isValid = drCustomFieldSet.FieldI<bool>("isValid", false);
                string name = drCustomFieldSet.FieldI<string>("Name", null);
                Guid pkCustomFieldSet = drCustomFieldSet.FieldI<Guid>("PK_CustomFieldSet", Guid.Empty);

                if (!isValid)
                {
                    string text = string.Format(MessagePattern, name);
                    result.Items.Add(new SchemeSpecificDataValidationItem(properties.Optional, "CustomFields", text, pkCustomFieldSet));
                }

                
            }
        }

        #endregion

        #endregion
    }
}
