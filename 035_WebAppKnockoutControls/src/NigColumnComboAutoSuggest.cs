/*
 * After the combo base setup, the constructor switches the column type to ComboAutoSuggest and
 * keeps string data.
 */
#region

using System;
using System.Runtime.Serialization;
using System.Web.UI;

#endregion

namespace WebApp.KnockoutControls {
  [Serializable, DataContract, ParseChildren(true), PersistChildren(false)]
#pragma warning disable 618
  public class NigColumnComboAutoSuggest : NigColumnCombo {
    public NigColumnComboAutoSuggest()
      : base() {
      Type = TypeEnum.ComboAutoSuggest;
      DataType = "string";
    }
  }
}
