/*
 * Two actions refresh grids on the client. updateGridSource replaces a grid's whole data, with
 * optional tree data, a row to select and a flag to keep paging, while updateGridRows sends rows
 * together with the name of their key column. Indexes 21 and 22 place them after updateModel (20)
 * and ahead of default-index actions.
 */
using System.Runtime.Serialization;

namespace WebApp.KnockoutControls.Protokoll
{
    [DataContract(IsReference = false)]
    public class AjaxUpdateGridAction : AjaxResponseAction
    {
        public AjaxUpdateGridAction(string gridClientId, string gridData, bool holdPaging = false, string treeData = null, string selectRow = null)
            : base("updateGridSource")
        {
            GridId = gridClientId;
            GridData = gridData;
            SortIndex = 21;
            HoldPaging = holdPaging;
            TreeData = treeData;
            SelectRow = selectRow;
        }

        [DataMember(Name = "gridId", IsRequired = true)]
        public string GridId { get; set; }

        [DataMember(Name = "gridData", IsRequired = true)]
        public string GridData { get; set; }

        /// <summary>
        /// treeData and selectRow are optional and may be null; UpdateGrid leaves treeData null
        /// when the grid wrote no tree output.
        /// </summary>
        [DataMember(Name = "treeData", IsRequired = false)]
        public string TreeData { get; set; }

        [DataMember(Name = "holdPaging", IsRequired = true)]
        public bool HoldPaging { get; set; }

        [DataMember(Name = "selectRow", IsRequired = false)]
        public string SelectRow { get; set; }
    }


    public class AjaxUpdateGridRowsAction : AjaxResponseAction
    {
        public AjaxUpdateGridRowsAction(string gridClientId, string keyColName, string gridData)
            : base("updateGridRows")
        {
            GridId = gridClientId;
            GridData = gridData;
            // 22 keeps row updates after a full source replacement (21) queued in the same
            // response.
            SortIndex = 22;
            KeyColName = keyColName;
        }

        [DataMember(Name = "gridId", IsRequired = true)]
        public string GridId { get; set; }

        [DataMember(Name = "keyColName", IsRequired = true)]
        public string KeyColName { get; set; }

        [DataMember(Name = "gridData", IsRequired = true)]
        public string GridData { get; set; }
    }

}
