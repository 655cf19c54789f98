using System;

namespace Midetec.eCLib.Filters.Types {
    /// <summary>
    /// Date filter item: a date compared with an operator; sends the date and the operator.
    /// </summary>
    [Filter("6C1F0D54-2B8E-4E8A-9C4F-0E6A3D2B7A11")]
    public class DateFilterItem : FilterItemBase<DateTime?> {
        /// <summary>
        /// Numbers are the keys of the FilterSystemDateOperators lookup rows (GetMetaDateOperators
        /// offers only the rows named here).
        /// </summary>
        public enum DateOperators {
            Equal = 1,
            Before = 2,
            After = 3,
            NotEqual = 4
        }

        #region constructor
        public DateFilterItem(FilterTemplateItem templateItem)
            : base(templateItem) {
        }
        #endregion

        #region public members
        public DateOperators Operator { get; set; } = DateOperators.Equal;
        #endregion

        #region override FilterInstanceItem
        /// <summary>
        /// The day (time dropped) and, with the suffix "Operator", the operator number; without a
        /// date both are null.
        /// </summary>
        public override FilterParameter[] GetParameters() {
            return new FilterParameter[] {
                new FilterParameter(HasValue() ? (object)Value.Value.Date : null),
                new FilterParameter("Operator", HasValue() ? (object)(int)Operator : null)
            };
        }

        protected override void LoadDataValues() {
            base.LoadDataValues();
            Operator = (DateOperators)GetValue<int>("Operator", (int)DateOperators.Equal);
        }

        protected override void SaveDataValues() {
            base.SaveDataValues();
            SetValue<int>("Operator", (int)Operator);
        }
        #endregion
    }
}
