/*
 * Offers menu entries as a multi-select filter whose value is an array of PK_MenueEintrag keys.
 * InitMetaData picks one of two FilterData queries by ProcedureMode, then narrows the rows by
 * RestrictTo and ExcludeFrom and registers them. GetParameters turns the selection into one
 * pipe-delimited string. If SelectAllOnNullExec is set and nothing is selected, it first loads the
 * metadata and selects every listed key. GetAll and GetAllInt read keys from the registered table,
 * so metadata must exist before they are called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Midetec.eCLib;
using ValnoVio.eCInterfaces;
using System.Data;
using Midetec.Core;

namespace Midetec.eCLib.Filters.Types {
    [Filter("0251CA9C-6915-4277-A219-CC4EC52CD82C")]
    public class BuildMenueFilterItem : FilterItemBase<Int32[]> {

        /// <summary>
        /// Selects the source query: Menue uses GetMetaDataBuildMenue, CMWorkflowMenue uses
        /// GetMetaDataBuildCMWorkflowMenue.
        /// </summary>
        public enum ProcedureModeEnum {
            Menue = 0,
            CMWorkflowMenue = 1
        }

        #region field
        private const String STR_TableBuildMenue = "hilBuildMenue";
        #endregion

        #region constructor
        public BuildMenueFilterItem(FilterTemplateItem templateItem)
            : base(templateItem) {
            // New instances default to the plain menu query; LoadDataValues later applies the same
            // default when no mode is stored.
            ProcedureMode = ProcedureModeEnum.Menue;
        }
        #endregion

        #region public members

        public Int32[] RestrictTo {
            get;
            set;
        }

        public Int32[] ExcludeFrom {
            get;
            set;
        }

        public String MenueBezeichnung {
            get;
            set;
        }

        public Boolean SelectAllOnNewInit {
            get;
            set;
        }

        public Boolean SelectAllOnNullExec {
            get;
            set;
        }

        public Boolean DontFilterMeta {
            get;
            set;
        }

        public ProcedureModeEnum ProcedureMode {
            get;
            set;
        }

        #endregion

        #region override FilterInstanceItem
        
        public override void InitMetaData (FilterMetaData metaData) {
            base.InitMetaData (metaData);
            FilterData lib = new FilterData ();

            DataTable dt = null;
            // Only the Menue query receives DontFilterMeta; the workflow query takes just the flag
            // and the menu name.
            if(ProcedureMode==ProcedureModeEnum.Menue)
                dt = lib.GetMetaDataBuildMenue (false, MenueBezeichnung, DontFilterMeta);
            else
                dt = lib.GetMetaDataBuildCMWorkflowMenue(false, MenueBezeichnung);
            dt.TableName = STR_TableBuildMenue;
            if (RestrictTo != null) {
                // Allowed keys are joined with "or"; for example {2, 9} gives "PK_MenueEintrag = 2
                // or PK_MenueEintrag = 9".
                String filter = String.Join (" or ", RestrictTo.Select (r => String.Format ("PK_MenueEintrag = {0}", r)).ToArray ());
                dt = FilterTableToTable (dt, filter);
                dt.TableName = STR_TableBuildMenue;
            }
            if (ExcludeFrom != null) {
                // Excluded keys are joined with "and"; for example {4, 6} gives "PK_MenueEintrag
                // <> '4' and PK_MenueEintrag  <> '6'".
                String filter = String.Join (" and ", ExcludeFrom.Select (r => String.Format ("PK_MenueEintrag  <> '{0}'", r)).ToArray ());
                dt = FilterTableToTable (dt, filter);
                dt.TableName = STR_TableBuildMenue;
            }
            AddMetaDataTable (dt);
        }
         
        protected override string[] DerivedProperties {
            get {
                return new String[] {"RestrictTo","MenueBezeichnung", "SelectAllOnNewInit", "SelectAllOnNullExec", "ExcludeFrom", "ProcedureMode"};
            }
        }

        protected override void LoadDataValues () {
            base.LoadDataValues ();
            RestrictTo = GetValue<Int32[]> ("RestrictTo", null);
            ExcludeFrom = GetValue<Int32[]>("ExcludeFrom", null);
            MenueBezeichnung = GetValue<String>("MenueBezeichnung", String.Empty);
            SelectAllOnNewInit = GetValue<Boolean>("SelectAllOnNewInit", false);
            SelectAllOnNullExec = GetValue<Boolean>("SelectAllOnNullExec", false);
            DontFilterMeta = GetValue<Boolean>("DontFilterMeta", false);
            // The mode is stored as its integer value and cast back here, with Menue (0) as the
            // default.
            ProcedureMode = (ProcedureModeEnum)GetValue<Int32>("ProcedureMode", (int)ProcedureModeEnum.Menue);
        }

        protected override void SaveDataValues () {
            base.SaveDataValues ();
            SetValue<Int32[]> ("RestrictTo", RestrictTo);
            SetValue<Int32[]>("ExcludeFrom", ExcludeFrom);
            SetValue<String> ("MenueBezeichnung", MenueBezeichnung);
            SetValue<Boolean> ("SelectAllOnNewInit", SelectAllOnNewInit);
            SetValue<Boolean>("SelectAllOnNullExec", SelectAllOnNullExec);
            SetValue<Boolean>("DontFilterMeta", DontFilterMeta);
            SetValue<Int32>("ProcedureMode", (int)ProcedureMode);
        }

        public override FilterParameter[] GetParameters () {
            // The base GetParamValue already returns array selections as "a|b|c", or null if the
            // array is empty.
            var v = HasValue() ? GetParamValue() : null;
            // Select-all applies only when no selection exists. It builds the metadata on demand,
            // because GetAllInt reads DT_BuildMenue.
            if ((v == null || (String)v == "") && SelectAllOnNullExec) {
                if (DT_BuildMenue == null) {
                    InitMetaData (new FilterMetaData (new FilterData ()));
                }
                Int32[] allint = GetAllInt ();
                // GetAllInt returns null for an empty table, and v then stays null.
                if (allint != null) v = String.Join ("|", allint);
            }
            if (v != null && (String)v != "") {
                // The value is wrapped in delimiters at both ends; for example keys 3 and 8 become
                // "|3|8|". A null or empty value is passed unwrapped.
                v = "|" + v + "|";
            }

            return new FilterParameter[] { new FilterParameter(v) };
        }
        #endregion

        #region public properties
        [System.ComponentModel.Browsable (false)]
        public DataTable DT_BuildMenue {
            get { return GetMetaDataTable (BuildMenueFilterItem.STR_TableBuildMenue); }
        }
        #endregion

        #region public methodes
        /// <summary>
        /// Returns the keys joined by commas, for example "3,8", or an empty string when the table
        /// has no rows.
        /// </summary>
        public String GetAll () {
            List<Int32> tmp = new List<Int32> ();
            foreach (DataRow r in DT_BuildMenue.Rows) {
                tmp.Add (r["PK_MenueEintrag"].ToInt32 ());
            }
            return String.Join (",", tmp.ToArray ());
        }

        public Int32[] GetAllInt () {
            List<Int32> tmp = new List<Int32> ();
            foreach (DataRow r in DT_BuildMenue.Rows) {
                tmp.Add (r["PK_MenueEintrag"].ToInt32 ());
            }
            // Returns null rather than an empty array, which is how GetParameters detects that
            // there is nothing to select.
            return (tmp.Count>0 ? tmp.ToArray() : null);
        }
        #endregion
    }
}
