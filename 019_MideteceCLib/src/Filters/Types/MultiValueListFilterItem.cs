/*
 * Filter item for choosing several St entries of one StArt. InitMetaData loads the entries,
 * optionally narrows them to RestrictTo and stores the list as metadata. LoadDataValues and
 * SaveDataValues move StArt and RestrictTo to and from stored values.
 */
using Midetec.Core;
using System.Data;
using System.Linq;


namespace Midetec.eCLib.Filters.Types
{
    /// <summary>
    /// Template f. Anzeige von ValueList + mehrere Selection
    /// </summary>
    [Filter("9C2A010E-159F-45EB-8AF0-FDE5856C3A6A")]
    public class MultiValueListFilterItem : FilterItemBase<int[]>
    {
        private const string STR_TableSts = "hilSts";

        public MultiValueListFilterItem(FilterTemplateItem templateItem) : base(templateItem)
        {
        }


        public string StArt { get; set; }

        /// <summary>
        /// Einschränkungen für die Drop-down Werte
        /// </summary>
        public int[] RestrictTo { get; set; }

        public override void InitMetaData(FilterMetaData metaData)
        {
            base.InitMetaData(metaData);

            FilterData cFilterData = new FilterData();

            // The two flags are fixed here, where ValueListFilterItem passes its NullAllowed and
            // IncludeDeleted in the same positions.
            DataTable dtCountry = cFilterData.GetMetaDataSt(StArt,true,false);
            dtCountry.TableName = STR_TableSts;

            if (RestrictTo != null)
            {
                // Keys are numeric and unquoted: RestrictTo {2, 5} gives "PK_St = 2 or PK_St = 5".
                // The table is renamed afterwards so DT_Sts finds it.
                string strFilter = string.Join(" or ", RestrictTo.Select(r => string.Format("PK_St = {0}", r)).ToArray());
                dtCountry = FilterTableToTable(dtCountry, strFilter);
                dtCountry.TableName = STR_TableSts;
            }

            AddMetaDataTable(dtCountry);
        }

        protected override string[] DerivedProperties
        {
            get
            {
                return new string[] { "StArt", "RestrictTo" };
            }
        }

        protected override void LoadDataValues()
        {
            base.LoadDataValues();

            // A missing StArt loads as an empty string and a missing RestrictTo as null, which
            // leaves the list unfiltered.
            StArt = this.GetValue<string>("StArt", "");
            RestrictTo = this.GetValue<int[]>("RestrictTo", default(int[]));
        }

        protected override void SaveDataValues()
        {
            base.SaveDataValues();

            this.SetValue<string>("StArt", StArt);
            this.SetValue<int[]>("RestrictTo", RestrictTo);
        }

        [System.ComponentModel.Browsable(false)]
        public DataTable DT_Sts { get { return this.GetMetaDataTable(STR_TableSts); } }
    }
}
