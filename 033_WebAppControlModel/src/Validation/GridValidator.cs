/*
 * Validator for grid cells that adds a cell-edit validation switch and a RegExp, and exposes
 * limits as nullable values where null means unset.
 */
using ValnoVio.eCInterfaces.Validation;
using Newtonsoft.Json;
using System.ComponentModel;

namespace WebApp.ControlModel.Validation
{
    public class GridValidator : KoValidator
    {
        /// <summary>
        /// Cell-edit validation starts on.
        /// </summary>
        private bool _editingValidation = true;

        [DefaultValue(typeof(bool), null)]
        [Description("Sofortige Validierung nach Editieren einer Zelle")]
        public bool EditingValidation
        {
            get { return this._editingValidation; }
            set
            {
                this._editingValidation = value;
            }
        }

        public decimal? getMin()
        {
            if (this.Min != null)
                return this.Min;
            else
                return null;
        }
        public decimal? getMax()
        {
            if (this.Max != null)
                return this.Max;
            else
                return null;
        }

        /// <summary>
        /// MinLength counts from 0, so 0 is returned, while getMaxLength treats 0 like the -1
        /// default and returns null; a MaxLength of 0 therefore reads as no limit here.
        /// </summary>
        public int? getMinLength()
        {
            if (this.MinLength > -1)
            {
                return MinLength;
            }
            return null;
        }
        public int? getMaxLength()
        {
            if (this.MaxLength > 0)
            {
                return MaxLength;
            }
            return null;
        }

        [DefaultValue(typeof(string), null)]
        public string RegExp { get; set; }
    }
}
