/*
 * Filter item whose value is a set of workflow step keys from one Workflow. InitMetaData loads
 * that workflow's steps, keeps only RestrictTo keys when set, then drops ExcludeFrom keys. The
 * list is stored under a fixed table name for DT_WorkflowSteps. LoadDataValues and SaveDataValues
 * move the five settings named in DerivedProperties to and from stored values.
 */
using Midetec.Core;
using System;
using System.Data;
using System.Linq;

using BusinessLayerBase;


namespace Midetec.eCLib.Filters.Types
{
    /// <summary>
    /// Template f. Anzeige von ValueList 
    /// </summary>
    [Filter("1E592A9C-F9F8-448C-B9CC-38F9545DA308")]
    public class WorkflowStepsFilterItem : FilterItemBase<Guid[]>
    {
        private const string STR_TableWorkflowSteps = "hilWfSchrittCmb";

        public WorkflowStepsFilterItem(FilterTemplateItem templateItem)
            : base(templateItem)
        {
        }
        
        /// <summary>
        /// Einschränkungen für die Drop-down Werte
        /// </summary>
        public Guid[] RestrictTo { get; set; }
        public Guid[] ExcludeFrom { get; set; }
        public Guid Workflow { get; set; }
        public bool IsSingleSelect { get; set; }
        public bool NullAllowed { get; set; }

        public override void InitMetaData(FilterMetaData metaData)
        {
            base.InitMetaData(metaData);

            FilterData cFilterData = new FilterData();

            // Workflow is Guid.Empty when none was stored, and the steps loaded then depend on
            // GetMetaDataWorkflowSchritte.
            DataTable dt = cFilterData.GetMetaDataWorkflowSchritte(NullAllowed, Workflow);
            dt.TableName = STR_TableWorkflowSteps;

            if (RestrictTo != null)
            {
                // Example: RestrictTo {a, b} gives "PK_WorkflowSchritt = 'a' or PK_WorkflowSchritt
                // = 'b'", with each key quoted.
                string strFilter = string.Join(" or ", RestrictTo.Select(r => string.Format("PK_WorkflowSchritt = '{0}'", r)).ToArray());
                dt = FilterTableToTable(dt, strFilter);
                dt.TableName = STR_TableWorkflowSteps;
            }

            if (ExcludeFrom != null)
            {
                // Exclusion joins inequalities with and: ExcludeFrom {a, b} gives
                // "PK_WorkflowSchritt <> 'a' and PK_WorkflowSchritt <> 'b'". It runs after
                // RestrictTo, so a key in both lists is still removed.
                string strFilter = string.Join(" and ", ExcludeFrom.Select(r => string.Format("PK_WorkflowSchritt <> '{0}'", r)).ToArray());
                dt = FilterTableToTable(dt, strFilter);
                dt.TableName = STR_TableWorkflowSteps;
            }


            AddMetaDataTable(dt);
        }

        protected override string[] DerivedProperties
        {
            get
            {
                return new string[] { "RestrictTo", "Workflow",  "ExcludeFrom", "NullAllowed", "IsSingleSelect" };
            }
        }

        protected override void LoadDataValues()
        {
            base.LoadDataValues();
            
            RestrictTo = this.GetValue<Guid[]>("RestrictTo", default(Guid[]));
            this.Workflow = this.GetValue<Guid>("Workflow", Guid.Empty);
            ExcludeFrom = this.GetValue<Guid[]>("ExcludeFrom", default(Guid[]));

            // Both flags default to false when no value was stored.
            NullAllowed = this.GetValue<bool>("NullAllowed", false);
            IsSingleSelect = this.GetValue<bool>("IsSingleSelect", false);
        }

        protected override void SaveDataValues()
        {
            base.SaveDataValues();
            
            this.SetValue<Guid[]>("RestrictTo", RestrictTo);
            this.SetValue<Guid[]>("ExcludeFrom", ExcludeFrom);
            this.SetValue<Guid>("Workflow", this.Workflow);
            this.SetValue<bool>("NullAllowed", NullAllowed);
            this.SetValue<bool>("IsSingleSelect", IsSingleSelect);
        }

        [System.ComponentModel.Browsable(false)]
        public DataTable DT_WorkflowSteps { get { return this.GetMetaDataTable(STR_TableWorkflowSteps); } }
    }
}
