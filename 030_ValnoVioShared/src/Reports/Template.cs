/*
 * Holds rendering settings for a column or a type: a format, an item template, an optional
 * visibility and an optional value map. ValueTemplate adds a value or a value column.
 */
using System;

namespace ValnoVio.Shared.Reports
{
  public class Template
  {
    public string Column { get; set; }
    public string Format { get; set; }
    public string ItemTemplate { get; set; }
    public bool? Visible { get; set; }
    public Type Type { get; set; }
    public ValueMap Map { get; set; }
    /// <summary>
    /// An unset Visible counts as visible.
    /// </summary>
    public bool GetIsVisible() {
      if(Visible.HasValue) {
        return Visible.Value;
      }
      return true;
    }
    public override string ToString() {
      if(!string.IsNullOrEmpty(Column)) {
        return "Templ_" + Column;
      }
      // If Column is null or empty, the type name is used instead, so Type must be set.
      return "Templ_" + Type.Name;
    }
  }
  public class ValueTemplate : Template
  {
    public string Value { get; set; }
    public string ValueColumn { get; set; }
  }
}
