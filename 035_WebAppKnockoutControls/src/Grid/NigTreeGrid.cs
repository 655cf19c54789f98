/*
 * Declares a grid control for ASP.NET markup that takes all behavior from NigGrid and adds no
 * members of its own.
 */
using System.Web.UI;
using System.Data.OleDb;

using WebApp.ControlModel;
using System.Web.UI.WebControls;
using System.Web;
using System.Data.SqlClient;
using WebApp.KnockoutControls.KnockoutSerializer;
using WebApp.ControlModel.Interfaces;
using System.Linq.Expressions;

#region Control

namespace WebApp.KnockoutControls.Grid
{
    [ToolboxData("<{0}:NigTreeGrid runat=server></{0}:NigTreeGrid>")]
    [ParseChildren(true)]
    [PersistChildren(false)]
    public class NigTreeGrid : NigGrid
    {
    }

    #endregion Control


}
