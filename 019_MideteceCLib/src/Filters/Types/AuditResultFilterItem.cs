/*
 * Builds and persists a filter over the result rows returned by
 * FilterData.GetMetaDataKontrollergebnisse, whose selected value is a nullable integer.
 * InitMetaData loads the rows for the configured type and flags, then narrows them in turn by
 * RestrictTo, ExcludeFrom and ItemRowFilter. It registers the result so DT_Kontrollergebnisse can
 * return it. LoadDataValues and SaveDataValues keep the configuration under the same keys that
 * DerivedProperties lists.
 */
using System;
using System.Linq;
using System.Data;
using Midetec.eCLib;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib.Filters.Types {
    [Filter("AF286E35-C93A-4D4B-B5CA-E67C320C08F4")]
    public class AuditResultFilterItem : FilterItemBase<Int32?> {
        /// <summary>
        /// Name under which the metadata table is registered and looked up again by
        /// DT_Kontrollergebnisse.
        /// </summary>
        private const String STR_TableKontrollergebnisse = "hilKontrollergebnisse";

        public AuditResultFilterItem (FilterTemplateItem templateItem)
            : base(templateItem) {
        }

        #region public properties
        public String AkkreditierungsArt {
            get;
            set;
        }

        public Boolean? Kontrolle {
            get;
            set;
        }

        public Boolean? Zertifizierung {
            get;
            set;
        }

        public Int32[] RestrictTo {
            get;
            set;
        }

        public Int32[] ExcludeFrom {
            get;
            set;
        }

        public Boolean NullAllowed {
            get;
            set;
        }

        public String ItemRowFilter {
            get;
            set;
        }
        #endregion

        #region override FilterInstanceItem
        public override void InitMetaData (FilterMetaData metaData) {
            base.InitMetaData (metaData);
            FilterData lib = new FilterData ();
            // The query receives the accreditation type, NullAllowed and both tri-state flags; a
            // null Kontrolle or Zertifizierung is passed on unchanged.
            DataTable dt = lib.GetMetaDataKontrollergebnisse(AkkreditierungsArt, NullAllowed, Kontrolle, Zertifizierung);
            dt.TableName = STR_TableKontrollergebnisse;
            if (RestrictTo != null) {
                // Each allowed key becomes one equality joined with "or"; for example {3, 7} gives
                // "PK_St = 3 or PK_St = 7".
                String filter = String.Join (" or ", RestrictTo.Select (r => String.Format ("PK_St = {0}", r)).ToArray ());
                // The table returned by FilterTableToTable gets its name set again, so the
                // registered table keeps the name the lookup expects.
                dt = FilterTableToTable (dt, filter);
                dt.TableName = STR_TableKontrollergebnisse;
            }
            if (ExcludeFrom != null && ExcludeFrom.Length > 0) {
                // This branch runs only for a non-empty array; for example {4, 5} gives "PK_St not
                // in ( 4,5 )".
                String filter = String.Format ("PK_St not in ( {0} )", String.Join (",", ExcludeFrom));
                dt = FilterTableToTable (dt, filter);
                dt.TableName = STR_TableKontrollergebnisse;
            }
            if (ItemRowFilter != null) {
                // ItemRowFilter is used directly as a row-filter expression after the two key
                // filters.
                dt = FilterTableToTable (dt, ItemRowFilter);
                dt.TableName = STR_TableKontrollergebnisse;
            }
            this.AddMetaDataTable (dt);
        }
         
        /// <summary>
        /// These names match the keys that LoadDataValues and SaveDataValues use for the extra
        /// settings.
        /// </summary>
        protected override string[] DerivedProperties {
            get {
                return new String[] { "AkkreditierungsArt", "RestrictTo", "ExcludeFrom", "NullAllowed", "ItemRowFilter", "Kontrolle", "Zertifizierung" };
            }
        }

        protected override void LoadDataValues () {
            base.LoadDataValues ();
            // If nothing is stored, the type is an empty string, NullAllowed is true and the key
            // lists, row filter and both flags stay null.
            AkkreditierungsArt = GetValue<String> ("AkkreditierungsArt", "");
            RestrictTo = GetValue<Int32[]> ("RestrictTo", null);
            ExcludeFrom = GetValue<Int32[]> ("ExcludeFrom", null);
            NullAllowed = GetValue<Boolean> ("NullAllowed", true);
            ItemRowFilter = GetValue<String> ("ItemRowFilter", null);
            Kontrolle = GetValue<Boolean?> ("Kontrolle", null);
            Zertifizierung = GetValue<Boolean?> ("Zertifizierung", null);
        }

        protected override void SaveDataValues () {
            base.SaveDataValues ();
            SetValue<String> ("AkkreditierungsArt", AkkreditierungsArt);
            SetValue<Int32[]> ("RestrictTo", RestrictTo);
            SetValue<Int32[]> ("ExcludeFrom", ExcludeFrom);
            SetValue<Boolean> ("NullAllowed", NullAllowed);
            SetValue<String> ("ItemRowFilter", ItemRowFilter);
            SetValue<Boolean?>("Kontrolle", this.Kontrolle);
            SetValue<Boolean?>("Zertifizierung", this.Zertifizierung);
        }
        #endregion

        #region public properties
        [System.ComponentModel.Browsable (false)]
        public DataTable DT_Kontrollergebnisse {
            get { return GetMetaDataTable (AuditResultFilterItem.STR_TableKontrollergebnisse); }
        }
        #endregion
    }
}
