using System;

namespace Ecert.Onsite.Core.Data.Classes
{
    /// <summary>
    /// Validator prüft, ob für die KontrolleBisZeit Werte gepflegt sind
    /// Sind die Werte nicht gepflegt , so wird die Validator Meldung ausgegeben
    /// </summary>
    public class KontrollTimeBisValidator : InspectionOrderBaseValidator
    {

        #region Properties

        #region public Guid Identifier {get;}

        /// <summary>
        /// The identifier is matched against PK_KonZertWorkFlowValidation rows in
        /// Validators.ValidateOrder, so changing it unlinks this validator from its workflow
        /// configuration.
        /// </summary>
        public override Guid Identifier
        {
            get
            {
                return new Guid("98DF52DE-EC09-402F-A18E-9515DB4CE2F6");
            }
        }

        #endregion

        #endregion

        #region Methods

        #region public override void Validate(InspectionOrder order, ValidatorProperties properties, ValidationResult result)

        public override void Validate(InspectionOrder order, ValidatorProperties properties, ValidationResult result)
        {
            // Only the time part is checked; an order with no end time gets one item under the
            // "Start" key, whatever its end date.
            if (!order.KontrolleBisZeit.HasValue)
            {
                result.Items.Add(new EinstiegsseiteValidationItem(properties.Optional, "Start", MessagePattern));
            }
        } 

        #endregion

        #endregion
    }
}
