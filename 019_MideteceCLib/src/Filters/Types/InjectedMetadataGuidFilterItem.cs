/*
 * Offers a GUID multi-select over a table that already exists in the business object's metadata
 * dataset; the table, key column and label column are named by configuration. InitMetaData copies
 * that table and filters it by RestrictTo and ExcludeFrom. In single-select mode with
 * WithUseDefaultUser it adds a current-user row keyed by AktuellerUser. LoadDataValues can
 * preselect that marker. GetParameters replaces it at execution time with the key of the signed-in
 * person. Other selections pass through the base pipe-joined GUID string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Midetec.eCLib;
using ValnoVio.eCInterfaces;
using System.Data;

namespace Midetec.eCLib.Filters.Types {
    /// <summary>
    /// Liefert GUIDs zurück, welche separiert durch | über den Param geliefert werden.
    /// 
    /// Bei WithUseDefaultUser und SingleSelect wird [CurrentUser] als Eintrag angeboten
    /// und beim Ausführen durch den aktuellen Benutzer ersetzt.
    /// </summary>
    [Filter("7D33407F-9EF8-4EFD-8585-5C51778C1F56")]
    public class InjectedMetadataGuidFilterItem : FilterItemBase<Guid[]> {

        #region constant members
        /// <summary>
        /// Marker key used for the current-user entry in the drop-down and in the stored selection;
        /// GetParameters recognises it by equality.
        /// </summary>
        public readonly Guid AktuellerUser = new Guid("{00000000-0000-0000-0000-000000000001}");
        #endregion

        #region constructor
        public InjectedMetadataGuidFilterItem(FilterTemplateItem templateItem)
            : base(templateItem) {
        }
        #endregion

        #region public properties
        /// <summary>
        /// Names the source table in DsMetaDaten, and is also the name used to register and look up
        /// the filtered copy.
        /// </summary>
        public String STR_TableName {
            get;
            set;
        }
       
        public String PK_Name {
            get;
            set;
        }
        
        public String Bezeichnung_Name {
            get;
            set;
        }

        public bool WithUseDefaultUser {
            get;
            set;
        }

        public bool InitWithUseDefaultUser {
            get;
            set;
        }

        public Guid[] RestrictTo {
            get;
            set;
        }

        public Guid[] ExcludeFrom {
            get;
            set;
        }

        public Boolean PreselectValue {
            get;
            set;
        }
        
        public Boolean IsSingleSelect {
            get;
            set;
        }
        
        public Boolean NullAllowed {
            get;
            set;
        }

        #endregion

        #region override FilterInstanceItem
        
        public override void InitMetaData (FilterMetaData metaData) {
            base.InitMetaData (metaData);
            // The table is copied, so filtering and inserting the marker row leave the shared
            // metadata dataset unchanged.
            DataTable dt = metaData.BusinessObject.DsMetaDaten.Tables[STR_TableName].Copy();
            if (RestrictTo != null) {
                // Keys are compared as quoted strings in the configured key column; for example
                // {a, b} gives "PK = 'a' or PK = 'b'", where PK is the value of PK_Name.
                String filter = String.Join (" or ", RestrictTo.Select (r => String.Format (PK_Name+" = '{0}'", r)).ToArray ());
                dt = FilterTableToTable (dt, filter);
                dt.TableName = STR_TableName;
            }
            if (ExcludeFrom != null) {
                // Each excluded key adds a "<>" condition on the key column, and the conditions
                // are joined with "and".
                String filter = String.Join (" and ", ExcludeFrom.Select (r => String.Format (PK_Name + " <> '{0}'", r)).ToArray ());
                dt = FilterTableToTable (dt, filter);
                dt.TableName = STR_TableName;
            }
            if (WithUseDefaultUser && IsSingleSelect) {
                DataRow dr_u = dt.NewRow();
                dr_u[PK_Name] = AktuellerUser;
                // The label for the current-user row comes from FilterData.AttributBez, with
                // "[Me]" passed as the last argument.
                dr_u[Bezeichnung_Name] = new FilterData().AttributBez("FilterSystem", 
                    "FilterSystemCurrentUser", "[Me]");
                int i = 0;
                // The marker row normally goes first. If the first row's key is Guid.Empty, the
                // marker goes second so it follows that row.
                if (dt.Rows.Count > 0)
                {
                    if (dt.Rows[0][PK_Name].ToString() == Guid.Empty.ToString())
                    {
                        i = 1;
                    }
                }
                dt.Rows.InsertAt(dr_u, i);
            }

            AddMetaDataTable (dt);
        }

        protected override string[] DerivedProperties {
            get {
                return new String[] { "RestrictTo", "ExcludeFrom", "NullAllowed", "STR_TableName", "PK_Name", "Bezeichnung_Name", "PreselectValue", "IsSingleSelect", "WithUseDefaultUser", "InitWithUseDefaultUser" };
            }
        }

        protected override void LoadDataValues () {
            base.LoadDataValues ();
            RestrictTo = GetValue<Guid[]> ("RestrictTo", null);
            STR_TableName = GetValue<String> ("STR_TableName", String.Empty);
            ExcludeFrom = GetValue<Guid[]> ("ExcludeFrom", null);
            NullAllowed = GetValue<Boolean> ("NullAllowed", false);
            PK_Name = GetValue<String> ("PK_Name", String.Empty);
            Bezeichnung_Name = GetValue<String> ("Bezeichnung_Name", String.Empty);
            PreselectValue = GetValue<Boolean>("PreselectValue", false);
            IsSingleSelect = GetValue<Boolean>("IsSingleSelect", false);
            WithUseDefaultUser = GetValue<Boolean>("WithUseDefaultUser", false);
            // Unlike the other flags, InitWithUseDefaultUser defaults to true, so stored
            // configurations without it still preselect the current user.
            InitWithUseDefaultUser = GetValue<Boolean>("InitWithUseDefaultUser", true);

            // The preselection is skipped in client property configuration mode, and it applies
            // only when no value was loaded.
            if (!IsInClientPropertyConfigMode)
            {
                if (Value == null && IsSingleSelect && WithUseDefaultUser && InitWithUseDefaultUser)
                {
                    this.Value = new Guid[] { AktuellerUser };
                }
            } 
        }

        protected override void SaveDataValues () {
            base.SaveDataValues ();
            SetValue<Guid[]> ("RestrictTo", RestrictTo);
            SetValue<Guid[]> ("ExcludeFrom", ExcludeFrom);
            SetValue<String> ("STR_TableName", STR_TableName);
            SetValue<String> ("PK_Name", PK_Name);
            SetValue<String> ("Bezeichnung_Name", Bezeichnung_Name);
            SetValue<Boolean>("NullAllowed", NullAllowed);
            SetValue<Boolean>("PreselectValue", PreselectValue);
            SetValue<Boolean>("IsSingleSelect", IsSingleSelect);
            SetValue<Boolean>("WithUseDefaultUser", WithUseDefaultUser);
            SetValue<Boolean>("InitWithUseDefaultUser", InitWithUseDefaultUser);
        }

        [System.ComponentModel.Browsable (false)]
        public DataTable DT_InjectedMetadataGuid {
            get { return GetMetaDataTable (STR_TableName); }
        }

        public override FilterParameter[] GetParameters () {
            List<FilterParameter> param = new List<FilterParameter>();
            // Only a single selection equal to the marker is replaced. Any other selection,
            // including one that lists the marker among other keys, goes through the default path.
            if (IsSingleSelect && WithUseDefaultUser && this.Value != null && 
                this.Value.Length ==1 && Value[0] == AktuellerUser ) 
            {
                // The parameter carries the key of the current person instead of the marker GUID.
                param.Add(new FilterParameter(Midetec.eCLib.User.PK_Person));
            }
            else {
                // Default path: the selected GUIDs joined by "|", or null when there is no
                // selection.
                return new FilterParameter[] {
                    new FilterParameter(HasValue() ? GetParamValue() : null)
                };
            }
            return param.ToArray();
        }
        #endregion

    }
}
