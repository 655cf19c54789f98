/*
 * Filter item for free text that stores MaxLength with its other settings and reports the entered
 * text as its one parameter.
 */
using System;

namespace Midetec.eCLib.Filters.Types
{
    /// <summary>
    /// Template für Anzeige einer Text-Filter
    /// </summary>
    [Filter("4A0FEBBA-3A7B-4E36-9D2C-894E792A045F")]
    public class TextFilterItem : FilterItemBase<String>
    {
        public TextFilterItem(FilterTemplateItem templateItem) : base(templateItem)
        {
        }

        /// <summary>
        /// Get or set the MaxLength der Texteingabe
        /// </summary>
        public int MaxLength { get; set; }

        /// <summary>
        /// Liefert die Parameter dieses Filters
        /// </summary>
        /// <returns></returns>
        public override FilterParameter[] GetParameters()
        {
            // An empty string is sent as a null parameter, so an empty entry and no value are
            // passed alike.
            return new FilterParameter[] { new FilterParameter(string.IsNullOrEmpty(this.Value) ? (String)null : this.Value) };
        }

        protected override string[] DerivedProperties
        {
            get
            {
                return new string[] { "MaxLength" };
            }
        }

        protected override void LoadDataValues()
        {
            base.LoadDataValues();

            // MaxLength is 0 when no value was stored.
            this.MaxLength = GetValue<int>("MaxLength", 0);
        }

        protected override void SaveDataValues()
        {
            base.SaveDataValues();

            this.SetValue<int>("MaxLength", this.MaxLength);
        }
    }
}
