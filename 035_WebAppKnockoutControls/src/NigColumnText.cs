/*
 * Configures a text column with multiline editing and string data. Setting MaxCellHeight rebuilds
 * the cell template.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Web.UI;

namespace WebApp.KnockoutControls {
  [Serializable, DataContract, ParseChildren(true), PersistChildren(false)]
#pragma warning disable 618
  public class NigColumnText : NigColumn {
    private int maxCellHeight;
    public NigColumnText() {
      Type = TypeEnum.Default;
      Format = null;
      DataType = "string";
      EditingTextMode = NigColumnSetting.SettingsEditorOptions.igGridEditorTextMode.multiline;
    }

    [System.ComponentModel.DefaultValue(0)]
    public int MaxCellHeight {
      get {
        return maxCellHeight;
      }
      set {
        // The input collapses to 0, 3 or 4. For example, 7 becomes 4, 3 stays 3, and 2 or -1
        // become 0.
        if (value > 3) {
          maxCellHeight = 4;
        } else if (value == 3) {
          maxCellHeight = 3;
        } else {
          maxCellHeight = 0;
        }
        if (maxCellHeight > 0) {
          // Uses the current ColumnName. With 4 and column Note this gives <span
          // class='cellHeightLimit4'><span>${Note}</span></span>.
          Template = string.Format("<span class='cellHeightLimit{0}'><span>${{{1}}}</span></span>", maxCellHeight, ColumnName);
        } else {
          this.Template = string.Empty;
        }
      
      
      }
    }

    

  }
}
