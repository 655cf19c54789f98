/*
 * Filter item for choosing one St entry of a given StArt. InitMetaData loads the entries according
 * to NullAllowed and IncludeDeleted, keeps only RestrictTo keys when set, then removes ExcludeFrom
 * keys. The result is stored under a fixed table name for DT_Sts. A value of 0 is treated as no
 * selection on both load and save.
 */
using Midetec.Core;
using System.Data;
using System.Linq;

using BusinessLayerBase;


namespace Midetec.eCLib.Filters.Types
{
    /// <summary>
    /// Template f. Anzeige von ValueList 
    /// </summary>
    [Filter("58A7FB71-6663-4B73-BF86-874E6C61613C")]
    public class ValueListFilterItem : FilterItemBase<int?>
    {
        private const string STR_TableSts = "hilSt";

        public ValueListFilterItem(FilterTemplateItem templateItem) 
            : base(templateItem)
        {
        }


        public string StArt { get; set; }

        /// <summary>
        /// Einschränkungen für die Drop-down Werte
        /// </summary>
        public int[] RestrictTo { get; set; }
        public int[] ExcludeFrom { get; set; }

        public bool NullAllowed { get; set; }

        public bool IncludeDeleted { get; set; }

        public override void InitMetaData(FilterMetaData metaData)
        {
            base.InitMetaData(metaData);

            FilterData cFilterData = new FilterData();

            DataTable dtCountry = cFilterData.GetMetaDataSt(StArt, NullAllowed, IncludeDeleted);
            dtCountry.TableName = STR_TableSts;

            if (RestrictTo != null)
            {
                // Example: RestrictTo {2, 5} keeps only the rows with PK_St 2 or 5. After each
                // filter step the table is renamed back to the constant name.
                string strFilter = string.Join(" or ", RestrictTo.Select(r => string.Format("PK_St = {0}", r)).ToArray());
                dtCountry = FilterTableToTable(dtCountry, strFilter);
                dtCountry.TableName = STR_TableSts;
            }

            if (ExcludeFrom != null)
            {
                // Example: ExcludeFrom {3, 7} gives "PK_St not in ( 3,7 )". An empty array passes
                // an empty filter string instead of an in-list with no items.
                string strFilter = ExcludeFrom.Length > 0 ? string.Format("PK_St not in ( {0} )", string.Join(",", ExcludeFrom)) : string.Empty;
                dtCountry = FilterTableToTable(dtCountry, strFilter);
                dtCountry.TableName = STR_TableSts;
            }

            AddMetaDataTable(dtCountry);
        }

        protected override string[] DerivedProperties
        {
            get
            {
                return new string[] { "StArt", "RestrictTo", "ExcludeFrom", "NullAllowed", "IncludeDeleted" };
            }
        }

        protected override void LoadDataValues()
        {
            base.LoadDataValues();
            
            // A stored 0 is mapped to null so it reads as no selection rather than as key 0.
            if (Value == 0)
                Value = null;

            StArt = this.GetValue<string>("StArt", "");
            RestrictTo = this.GetValue<int[]>("RestrictTo", default(int[]));
            ExcludeFrom = this.GetValue<int[]>("ExcludeFrom", default(int[]));

            // Here a missing NullAllowed defaults to true, whereas WorkflowStepsFilterItem
            // defaults it to false. IncludeDeleted defaults to false.
            NullAllowed = this.GetValue<bool>("NullAllowed", true);
            IncludeDeleted = this.GetValue<bool>("IncludeDeleted", false);
        }

        protected override void SaveDataValues()
        {
            // The same mapping runs before the base class saves Value, so the base save sees null
            // instead of 0.
            if (Value == 0)
                Value = null;

            base.SaveDataValues();

            this.SetValue<string>("StArt", StArt);
            this.SetValue<int[]>("RestrictTo", RestrictTo);
            this.SetValue<int[]>("ExcludeFrom", ExcludeFrom);

            this.SetValue<bool>("NullAllowed", NullAllowed);
            this.SetValue<bool>("IncludeDeleted", IncludeDeleted);
        }

        [System.ComponentModel.Browsable(false)]
        public DataTable DT_Sts { get { return this.GetMetaDataTable(STR_TableSts); } }
    }
}
