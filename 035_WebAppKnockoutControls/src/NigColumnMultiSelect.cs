/*
 * Configures a multi-select combo column whose chosen values are kept in a detail table. The
 * constructor sets the ComboMultiSelect type, checkbox multi-selection and string data.
 * DetailValueColumn, DetailTable and SelectionColumn each store an empty string as null, so an
 * empty markup attribute reads the same as an unset one.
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
  public class NigColumnMultiSelect : NigColumn {
    public NigColumnMultiSelect() {
      Type = TypeEnum.ComboMultiSelect;
      MultiSelectionType = NigColumnSetting.SettingsEditorOptions.igGridEditorComboMultiSelection
        .onWithCheckboxes;
      DataType = "string";
    }

    /// <summary>
    /// The type is nullable, but the constructor sets onWithCheckboxes, so it is null only when
    /// assigned null explicitly.
    /// </summary>
    [Bindable(true), Category("NigGrid"), DefaultValue(null)]
    public NigColumnSetting.SettingsEditorOptions.igGridEditorComboMultiSelection? MultiSelectionType {
      get;
      set;
    }

    private string _detailValueColumn;

    [Bindable(true), Category("NigGrid"), DefaultValue(null),
    Description(
      "In dieser Spalte werden die Werte der Detailtabelle abgespeichert (z.B. FK_Gruppe, wenn die Werte der Tabelle Gruppe verwendet werden)"
      )]
    public string DetailValueColumn {
      get {
        return _detailValueColumn;
      }
      set {
        // After this normalization, a caller only needs to check for null. Whitespace-only values
        // are kept as given.
        _detailValueColumn = value == "" ? null : value;
      }
    }

    private string _detailTable;

    [Bindable(true), Category("NigGrid"), DefaultValue(null),
    Description("Tabelle, wo FK zur Grid-Zeile und der Value gespeichert werden")]
    public string DetailTable {
      get {
        return _detailTable;
      }
      set {
        _detailTable = value == "" ? null : value;
      }
    }

    private string _selectionColumn;

    [Bindable(true), Category("NigGrid"), DefaultValue(null),
    Description(
      "Wenn die Daten beim unchecken nicht gelöscht werden sollen, sondern nur der Check-Status einer Spalte geändert wird, dann Spaltennamen hier angeben (=>SELECT/UPDATE-Pattern)"
      )]
    public string SelectionColumn {
      get {
        return _selectionColumn;
      }
      set {
        _selectionColumn = value == "" ? null : value;
      }
    }
  }
}
