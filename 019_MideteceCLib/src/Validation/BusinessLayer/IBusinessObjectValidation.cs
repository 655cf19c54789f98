using ValnoVio.eCInterfaces.Validation;

namespace Midetec.eCLib.Validation.BusinessLayer
{
    /// <summary>
    /// Interface for the validation of a BusinessObject
    /// </summary>
    public interface IBusinessObjectValidation
    {
        /// <summary>
        /// Validate a BusinessObject.
        /// This Method validate the instance of
        /// the BusinessObject itself.
        /// </summary>
        /// <param name="args">arguments for the method</param>
        /// <returns>result of validation. IValidationResults</returns>
        IValidationResults Validate(ValidatorArguments args);
    }
}
