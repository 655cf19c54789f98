using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Web.UI;

namespace WebApp.KnockoutControls {
  [Serializable, DataContract, ParseChildren(true), PersistChildren(false)]
#pragma warning disable 618
  public class NigColumnNumeric : NigColumn {
    /// <summary>
    /// Defaults to 1 so values are unscaled until a factor is set.
    /// </summary>
    private decimal _ehFaktor = 1;

    /// <summary>
    /// Numeric columns align right and use "number" for both format and data type.
    /// </summary>
    public NigColumnNumeric() {
      Type = TypeEnum.Default;
      Alignment = ColumnAlignment.Right;
      Format = "number";
      DataType = "number";
    }

    /// <summary>
    /// Verwahrung für die gesetzliche Einheit.
    /// </summary>
    [Bindable(true), Category("NigGrid"), DefaultValue(false)]
    public bool NumericEh { get; set; }

    /// <summary>
    /// Einheitsbezeichnung falls die Gesetzliche Einheit bekannt ist und das Feld NumericEh true ist.
    /// </summary>
    [Bindable(true), Category("NigGrid"), DefaultValue(null)]
    public string NumericEhText { get; set; }

    /// <summary>
    /// Faktor bezogen auf die gesetzliche Einheit.
    /// </summary>
    [Bindable(true), DefaultValue(1), Category("NigGrid")]
    public decimal NumericEhFaktor {
      get {
        return _ehFaktor;
      }
      set {
        _ehFaktor = value;
      }
    }

    /// <summary>
    /// Nachkommastellen bei gesetzlicher Einheit.
    /// </summary>
    [Bindable(true), DefaultValue(null), Category("NigGrid")]
    public int? NumericEhStellen {
      // Shares storage with DecimalPlaces, so setting either property changes both.
      get {
        return DecimalPlaces;
      }
      set {
        DecimalPlaces = value;
      }
    }
  }
}
