/*
 * Builds an unbound, disabled, 1px filler column with a blank title and the fixed name
 * "SpacerUnbound". Filtering, sorting, hiding, grouping, moving and user settings are all turned
 * off.
 */
#region Using

using System;
using System.Runtime.Serialization;
using System.Web.UI;
using System.Web.UI.WebControls;

#endregion

namespace WebApp.KnockoutControls {
  [Serializable, DataContract, ParseChildren(true), PersistChildren(false)]
#pragma warning disable 618
  public class NigColumnSpacer : NigColumn {
    public NigColumnSpacer() {
      Type = TypeEnum.Default;
      Unbound = true;
      Filtering = false;
      Title = " ";
      ColumnName = "SpacerUnbound";
      AllowUserSetting = false;
      Sorting = false;
      Status = TypeStatus.Disabled;
      Hiding = false;
      Width = new Unit("1px");
      Grouping = false;
      ColumnMoving = false;
    }
  }
}
