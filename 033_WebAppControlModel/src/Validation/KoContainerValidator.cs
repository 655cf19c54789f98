/*
 * Validator for container controls that checks nothing: Validate returns empty results,
 * getValidatorDictionary an empty dictionary rather than null, and RenderValidator writes nothing.
 */
using ValnoVio.eCInterfaces.Validation;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Text;

namespace WebApp.ControlModel.Validation
{
    public class KoContainerValidator : KoValidatorBase
    {

        public KoContainerValidator()
            : base()
        {

        }

        public override IValidationResults Validate()
        {
            return new ValidationResults();
        }

        public override Dictionary<string, object> getValidatorDictionary()
        {
           return new Dictionary<string, object>();
        }

        public override void RenderValidator(StringBuilder sb)
        {

        }
    }
}
