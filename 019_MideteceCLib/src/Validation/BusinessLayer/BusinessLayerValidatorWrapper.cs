/*
 * Adapts a business-object validation to the validator pipeline. The wrapped validation gets this
 * validator's argument set, and its results are appended to the collection that the base Validate
 * creates.
 */
using ValnoVio.eCInterfaces.Validation;
using Midetec.Core;
using Midetec.Core.Diagnostics;

namespace Midetec.eCLib.Validation.BusinessLayer
{
    public class BusinessLayerValidatorWrapper : ValidatorBase
    {
        private IBusinessObjectValidation m_innerValidator = null;

        /// <summary>
        /// The base constructor does not read the row, so null is accepted here.
        /// </summary>
        public BusinessLayerValidatorWrapper(IBusinessObjectValidation innerValidator) : base(null) 
        {
            m_innerValidator = innerValidator;
        }

        protected override void Validate(IValidationResults results)
        {
            results.AddRange(m_innerValidator.Validate(this.Arguments));
        }

    }
}
