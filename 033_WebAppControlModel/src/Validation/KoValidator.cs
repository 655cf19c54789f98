/*
 * General validator that holds client-side rules as properties, checks only Required on the
 * server, and turns the rules into a dictionary that RenderValidator writes as a JSON .extend
 * call. -1 marks MinLength and MaxLength unset, null marks Min and Max unset, and a Step of 0 is
 * left out. Disabled or read-only controls get no client rules unless ForceForReadonly is set.
 */
using System;
using System.ComponentModel;
using ValnoVio.eCInterfaces.Validation;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Text;
using WebApp.ControlModel.Interfaces;

namespace WebApp.ControlModel.Validation
{
    [Serializable]
    public class KoValidator : KoValidatorBase
    {
        public KoValidator()
            : base()
        {
            // Both lengths start at -1 so that 0 can be a real limit; the dictionary only includes
            // a length above -1.
            this.MinLength = -1;
            this.MaxLength = -1;
        }

        #region default validators
        [DefaultValue(typeof(decimal?), null)]
        public decimal? Min { get; set; }

        [DefaultValue(typeof(decimal?), null)]
        public decimal? Max { get; set; }

        [DefaultValue(0)]
        /* specifies (in positive integers) the legal number intervals for our number field. */
        public int Step { get; set; }

        [DefaultValue(false)]
        /* if true element must not be empty. */
        public bool Required { get; set; }

        [DefaultValue("")]
        /* The regexp to test value against. */
        public string Pattern { get; set; }

        [DefaultValue(-1)]
        /* specifies the minimum number of characters that the element's value must contain */
        public int MinLength { get; set; }

        [DefaultValue(-1)]
        /* specifies the maximum number of characters allowed in the element. */
        public int MaxLength { get; set; }

        [DefaultValue(null)]
        public string Equal { get; set; }

        [DefaultValue(null)]
        public string NotEqual { get; set; }

        [DefaultValue(false)]
        public bool EMail { get; set; }

        [DefaultValue(false)]
        public bool Date { get; set; }

        [DefaultValue(false)]
        public bool DateISO { get; set; }

        [DefaultValue(false)]
        public bool Number { get; set; }

        [DefaultValue(false)]
        public bool Digit { get; set; }

        [DefaultValue(false)]
        public bool ForceForReadonly { get; set; }

        [DefaultValue(null)]
        public string CustomValidatorName { get; set; }

        #endregion

        /// <summary>
        /// Only Required is checked here, against WebControl.Model.Value, so WebControl and its
        /// Model must be set when Required is true. Null, empty or whitespace text such as " " adds
        /// one result with this validator's Severity; otherwise the results are empty.
        /// </summary>
        public override IValidationResults Validate()
        {
            var results = new ValidationResults();
            if (this.Required)
            {
                var value = this.WebControl.Model.Value;
                if (value == null || string.IsNullOrWhiteSpace(value.ToString()))
                    ((List<IValidationResult>)results).Add(new ValidationResult { Severity = this.Severity });
            }
            return results;
        }

        #region member validators
        public override Dictionary<string, object> getValidatorDictionary()
        {
            // With no WebControl the read-only check is skipped and the rules are built anyway.
            if (this.WebControl != null)
            {
                if (this.ForceForReadonly == false)
                {
                    if (this.WebControl.Enabled == false || this.WebControl.ReadOnly)
                        return null;
                }
            }
            var dict = new Dictionary<string, object>();
            if (this.Required)
                dict.Add("required", true);
            if (string.IsNullOrEmpty(this.Pattern) == false)
                dict.Add("pattern", this.Pattern);
            if (this.Number)
                dict.Add("number", true);
            if (this.MinLength > -1)
                dict.Add("minLength", this.MinLength);
            if (this.MaxLength > -1)
                dict.Add("maxLength", this.MaxLength);
            if (this.EMail)
                dict.Add("email", true);
            if (this.Date)
                dict.Add("date", true);
            if (this.DateISO)
                dict.Add("dateISO", true);
            if (this.Max.HasValue)
                dict.Add("max", this.Max.Value);
            if (this.Min.HasValue)
                dict.Add("min", this.Min.Value);
            if (this.Step > 0)
                dict.Add("step", this.Step);
            if (string.IsNullOrEmpty(this.Equal) == false)
                dict.Add("equal", this.Equal);
            if (string.IsNullOrEmpty(this.NotEqual) == false)
                dict.Add("notEqual", this.NotEqual);
            if (this.Digit)
                dict.Add("digit", true);
            // The custom name becomes a key with value true; a name equal to an earlier key such
            // as required makes Add throw.
            if (string.IsNullOrEmpty(this.CustomValidatorName) == false)
                dict.Add(this.CustomValidatorName, true);

            // An empty dictionary becomes null, so callers must handle null both here and for
            // disabled controls. For example, Required with MaxLength 50 gives required true and
            // maxLength 50.
            if (dict.Count == 0)
                return null;
            else 
                 return dict;
        }
        #endregion

        /// <summary>
        /// Writes .extend({...}) with the rules as JSON only when getValidatorDictionary returns
        /// entries.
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
    }
}
