/*
 * Makes a grid column a combo box and, through DataItemMember, reads or writes its three binding
 * properties (parent table, value column, item text) as one "Table.Value,Text" string. The string
 * is composed only when all three are set, and a write assigns them only when it parses fully.
 */
#region

using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Web.UI;

#endregion

namespace WebApp.KnockoutControls {
  [Serializable, DataContract, ParseChildren(true), PersistChildren(false)]
#pragma warning disable 618
  public class NigColumnCombo : NigColumn {
    public NigColumnCombo()
      : base() {
      Type = TypeEnum.Combo;
      DataType = "string";
    }

    [Bindable(true), Category("NigGrid"), DefaultValue(null)]
    [Description("Parenttable nehmen, wie sie kommt. DefaultView zieht aber trotzdem.")]
    public bool ComboDontSortByItemText { get; set; }

    [Bindable(true)]
    [DefaultValue(null)]
    [Category("KoControls")]
    [Description("Format: {0}.{1},{2} DataItemObjekt.ValueMember,DisplayMember")]
    public string DataItemMember {
      get {
        // Returns null unless all three properties are non-empty, so a partly set combo has no
        // member string.
        if (!string.IsNullOrEmpty(ComboParentTable) && !string.IsNullOrEmpty(ComboValueColumn) &&
          !string.IsNullOrEmpty(ComboItemText))
          return string.Format("{0}.{1},{2}", ComboParentTable, ComboValueColumn, ComboItemText);
        return null;
      }
      set {
        // Null or empty input changes nothing, so this setter cannot clear the binding.
        if (!string.IsNullOrEmpty(value)) {
          string[] multiTable = value.Split(".".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
          string[] multiValueAndText = null;

          if (multiTable.Length > 1) {
            multiValueAndText = multiTable[1].Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
          }

          // Example: "Orders.Id,Name" splits into ["Orders", "Id,Name"], then into ["Id", "Name"].
          // "A.B.C,D" yields three dot parts and is dropped silently.
          if (multiTable.Length == 2 && multiValueAndText != null && multiValueAndText.Length == 2 &&
            !string.IsNullOrEmpty(multiTable[0]) && !string.IsNullOrEmpty(multiValueAndText[0]) &&
            !string.IsNullOrEmpty(multiValueAndText[1])) {
            ComboParentTable = multiTable[0];
            ComboValueColumn = multiValueAndText[0];
            ComboItemText = multiValueAndText[1];
          }
        }
      }
    }
  }
}
