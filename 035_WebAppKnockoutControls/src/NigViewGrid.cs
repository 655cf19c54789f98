/*
 * Presets the base grid as a view grid by setting options in the constructor: paging at ten rows
 * per page with first/last links and an in-pager page-size drop-down, plus sorting, filtering,
 * hiding, column moving, selection and resizing. Code using the grid can still change any of these
 * after construction.
 */
using System.Drawing.Printing;
using System.Web.UI;

namespace WebApp.KnockoutControls
{
    [ToolboxData("<{0}:NigEditGrid runat=server></{0}:NigEditGrid>")]
    [ParseChildren(true)] //ChildrenAsProperties
    [PersistChildren(false)] //https://msdn.microsoft.com/en-us/library/system.web.ui.controlbuilder.persistchildrenastagentext.aspx
    public class NigViewGrid : NigGrid
    {
        public NigViewGrid()
        {
            this.Type = ControlModel.GridModel.GridType.ViewGrid;
            this.UseUserSettings = true;
            this.ColumnMoving = true;
            this.Selection = true;
            this.Resizing = true;

            //============
            this.Paging = true;
            this.PagingPageSize = 10;
            this.Sorting = true;


            this.PagingShowFirstLastPages = true;
            this.PagingShowPageSizeDropDown = true;
            this.PagingPageSizeDropDownLocation = NigFeaturePaging.PageSizeDropDownLocationPosition.inpager;

            this.Hiding = true;
            this.Filtering = true;

            //============
            this.Width = new System.Web.UI.WebControls.Unit("100%");
            // An empty string gives Unit.Empty, so no explicit height is set here, while the width
            // fills its container.
            this.Height = new System.Web.UI.WebControls.Unit("");

            //============
            this._model.TrackDirty = ControlModel.Interfaces.TrackDirtyEnum.OnInit;
        }
    }
}
