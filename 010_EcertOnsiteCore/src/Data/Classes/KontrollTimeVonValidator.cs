using System;

namespace Ecert.Onsite.Core.Data.Classes
{
    /// <summary>
    /// Validator prüft, ob für die KontrolleVonZeit Werte gepflegt sind
    /// Sind die Werte nicht gepflegt , so wird die Validator Meldung ausgegeben
    /// </summary>
    public class KontrollTimeVonValidator : InspectionOrderBaseValidator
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
                // Must stay unique among registered validators, since Validators.Find returns the
                // first match by identifier.
                return new Guid("678C77F4-E320-4C40-98A3-ACB6FF5A0FA3");
            }
        }

        #endregion

        #endregion

        #region Methods

        #region public override void Validate(InspectionOrder order, ValidatorProperties properties, ValidationResult result)


        public override void Validate(InspectionOrder order, ValidatorProperties properties, ValidationResult result)
        {

            // Same rule as the end time check: a missing start time yields one "Start" item and
            // nothing else is checked.
            if (!order.KontrolleVonZeit.HasValue)
            {

                result.Items.Add(new EinstiegsseiteValidationItem(properties.Optional, "Start", MessagePattern));
            }
        } 

        #endregion

        #endregion
    }
}
