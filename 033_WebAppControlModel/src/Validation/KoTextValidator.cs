/*
 * Validator for text controls that keeps KoValidator's rules unchanged.
 */
using System.Collections.Generic;

namespace WebApp.ControlModel.Validation
{
    public class KoTextValidator : KoValidator
    {

        public override Dictionary<string, object> getValidatorDictionary()
        {
            return base.getValidatorDictionary();
        }
    }
}
