/*
 * Typed base for filter items: holds a single Value of type T, persists it under the key "Value",
 * and turns it into one FilterParameter. Array values are flattened into a pipe-separated string.
 * Derived filters call base.LoadDataValues and base.SaveDataValues before handling their own
 * settings, and they reuse HasValue and GetParamValue when building parameters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Midetec.Core;

namespace Midetec.eCLib.Filters.Types {
    public abstract class FilterItemBase<T>:FilterInstanceItem {
        #region private fields
        private T filterValue = default(T);
        /// <summary>
        /// This class never assigns defaultValue, so it stays default(T): null for arrays and
        /// nullable types, and zero or false otherwise.
        /// </summary>
        private T defaultValue = default(T);
        #endregion

        #region constructor
        protected FilterItemBase(
            FilterTemplateItem templateItem)
            : base(templateItem) {
        }
        #endregion

        #region public members
        public virtual T Value {
            get {
                return this.filterValue;
            }
            set {
                this.filterValue = value;
                // Every assignment raises a change notification, including the one made in
                // LoadDataValues.
                this.OnPropertyChanged("Value");
            }
        }
        #endregion

        #region override FilterInstanceItem
        public override FilterParameter[] GetParameters() {
            // When HasValue is false, a single parameter with a null value is still produced.
            return new FilterParameter[] { new FilterParameter(HasValue() ? GetParamValue() : null) };
        }

        protected override void LoadDataValues() {
            this.Value = this.GetValue<T>("Value", this.defaultValue);
        }

        protected override void SaveDataValues() {
            this.SetValue<T>("Value", this.Value);
        }
        #endregion

        #region protected methods 
        protected object GetParamValue() {
            // For array types each element is converted to a string and joined with "|"; for
            // example int[] {1, 2} gives "1|2", and an empty array gives null.
            if (typeof(T).IsArray && this.Value!=null) {
                IEnumerable enumValue = (IEnumerable)(Object)Value;
                List<String> strValue = new List<String>();
                foreach (Object v in enumValue)
                    strValue.Add(v.ToType<String>());
                if (strValue.Count == 0) return null;
                return String.Join("|", strValue);
            } else {
                return this.Value;
            }
        }

        protected virtual Boolean HasValue() {
            if (this.Value.IsNull()) return false;
            // A value equal to the default counts as no value, so for non-nullable T a value of
            // zero or false is treated as absent.
            if (this.Value.IsEqual(this.defaultValue)) return false;
            return true;
        }
        #endregion
    }
}
