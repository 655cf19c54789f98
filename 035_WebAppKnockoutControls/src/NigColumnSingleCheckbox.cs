/*
 * Configures a checkbox column for single selection, with the SingleSelectCheckbox type and "bool"
 * data. GroupingColumn names a key column to group the single selection by.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Web.UI;

namespace WebApp.KnockoutControls {
  [Serializable, DataContract, ParseChildren(true), PersistChildren(false)]
#pragma warning disable 618
  public class NigColumnSingleCheckbox : NigColumn {
    /// <summary>
    /// Chains to the full constructor with null title and column name and Visible status.
    /// </summary>
    public NigColumnSingleCheckbox()
      : this(null, null, TypeStatus.Visible) {
      Type = TypeEnum.SingleSelectCheckbox;
      DataType = "bool";
    }

    /// <summary>
    /// Type and DataType are assigned after the base call. Any dataType argument passed to the base
    /// is therefore overwritten with "bool".
    /// </summary>
    public NigColumnSingleCheckbox(string title, string columnName, TypeStatus status = TypeStatus.Visible,
                                   ColumnAlignment alignment = ColumnAlignment.Center,
                                   System.Web.UI.WebControls.Unit width = new System.Web.UI.WebControls.Unit(),
                                   string dataType = null)
      : base(title, columnName, status, alignment, width, dataType) {
      Type = TypeEnum.SingleSelectCheckbox;
      DataType = "bool";
    }

    [Bindable(true)]
    [Category("NigGrid")]
    [DefaultValue(null)]
    [Description("Single selection auf einen Key groupieren")]
    public string GroupingColumn { get; set; }
  }
}
