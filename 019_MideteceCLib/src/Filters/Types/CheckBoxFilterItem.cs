/*
 * Models a yes/no filter as a nullable Boolean, where null means no choice. The filter exposes a
 * YesNo table from FilterData.GetMetaDataYesNo for a drop-down. GetValueForDropDown and
 * SetValueFromDropDown convert between the three drop-down states and Value. LoadDataValues forces
 * false whenever empty values are disallowed.
 */
using System;
using Midetec.eCLib;
using System.Data;

namespace Midetec.eCLib.Filters.Types {
    [Filter("2D2DE565-4701-42A8-AF66-0DD59FF84D49")]
    public class CheckBoxFilterItem : FilterItemBase<Boolean?> {
        /// <summary>
        /// Nix stands for "no value" and maps to a null Value; Yes and No map to true and false.
        /// </summary>
        public enum YesNo {
            Nix = 0,
            Yes = 1,
            No = 2
        }

        #region private fields
        private const String STR_TableYesNo = "hilYesNo";
        #endregion

        #region constructor
        public CheckBoxFilterItem(FilterTemplateItem templateItem)
            : base(templateItem) {
        }
        #endregion

        #region public members
        public Boolean NullAllowed {
            get;
            set;
        }
        #endregion

        #region override FilterInstanceItem
        public override void InitMetaData(FilterMetaData metaData) {
            base.InitMetaData (metaData);
            FilterData lib = new FilterData ();
            // NullAllowed is passed to the query that builds the drop-down rows.
            DataTable dt = lib.GetMetaDataYesNo(NullAllowed);
            dt.TableName = STR_TableYesNo;
            this.AddMetaDataTable (dt);
        }

        public YesNo GetValueForDropDown () {
            // If the base HasValue reports no value, the result is Nix. Otherwise only a true
            // Value gives Yes, and anything else gives No.
            if (HasValue()) {
                if (Value.HasValue && Value.Value) return YesNo.Yes;
                return YesNo.No;
            }
            return YesNo.Nix;
        }

        public void SetValueFromDropDown (YesNo value) {
            switch (value) {
                case YesNo.Nix:
                    this.Value = null;
                    break;
                case YesNo.Yes:
                    this.Value = true;
                    break;
                case YesNo.No:
                    this.Value = false;
                    break;
            }
        }

        protected override void LoadDataValues () {
            base.LoadDataValues();
            // NullAllowed defaults to true, so a stored null value survives unless the setting was
            // saved as false.
            this.NullAllowed = this.GetValue<Boolean>("NullAllowed", true);
            // With empty values disallowed, a missing value becomes false, which the drop-down
            // shows as No.
            if (!NullAllowed && !Value.HasValue) 
                Value = false;
        }

        protected override void SaveDataValues () {
            base.SaveDataValues ();
            this.SetValue<Boolean>("NullAllowed", this.NullAllowed);
        }
        #endregion

        #region public properties
        [System.ComponentModel.Browsable (false)]
        public DataTable DT_YesNo {
            get { return GetMetaDataTable (STR_TableYesNo); }
        }
        #endregion
    }
}
