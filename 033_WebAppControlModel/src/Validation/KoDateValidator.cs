/*
 * Validator for date controls that uses the same rules as KoValidator and writes them the same
 * way.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Text;

namespace WebApp.ControlModel.Validation
{

    public class KoDateValidator : KoValidator
    {

        public KoDateValidator()
            : base()
        {
        }

        #region IJsValidator Members

        /// <summary>
        /// Appends .extend({...}) with the rules as JSON, e.g. Required gives
        /// .extend({"required":true}); with no rules, or a disabled or read-only control, nothing
        /// is written.
        /// </summary>
        public override void RenderValidator(StringBuilder sb)
        {
            var dictionary = getValidatorDictionary();
            if (dictionary != null && dictionary.Count > 0)
            {
                sb.AppendFormat(".extend({0})",
                    JsonConvert.SerializeObject(dictionary));
            }
        }

        public override Dictionary<string, object> getValidatorDictionary()
        {
            return base.getValidatorDictionary();
        }
        #endregion
    }
}
