/*
 * Flags an inspection order whose start time lies after its end time, checking only when both
 * times are filled in and the start and end dates are equal. A missing time is not reported here,
 * and orders spanning different dates are not compared at all.
 */
using System;

namespace Ecert.Onsite.Core.Data.Classes
{
    public class KontrollTimeVonBisCalculatedValidator : InspectionOrderBaseValidator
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
                return new Guid("AEF708AD-7433-4A2A-A094-6D407D99326A");
            }
        }

        #endregion

        #endregion

        #region Methods


        public override void Validate(InspectionOrder order, ValidatorProperties properties, ValidationResult result)
        {
            if (order.KontrolleVonZeit.HasValue && 
                order.KontrolleBisZeit.HasValue &&
                order.KontrolleVon == order.KontrolleBis)
            {
                // Only a strictly greater start value fails, so equal start and end times pass.
                // Each failure adds one "Start" item worded by MessagePattern.
                if (order.KontrolleVonZeit > order.KontrolleBisZeit)
                {
                    result.Items.Add(new EinstiegsseiteValidationItem(properties.Optional, "Start", MessagePattern));
                }
            }
        }

        #endregion

    }
}
