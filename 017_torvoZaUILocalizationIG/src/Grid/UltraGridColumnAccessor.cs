/*
 * Reads and writes localizable settings of an Infragistics grid column that is passed in as an
 * untyped context. "Text" and "ToolTipText" map to the caption and tooltip of the column's header.
 * Any other name is resolved by reflection on the column's runtime type.
 */
using System;

using torvoZa.UI.Localization.PropertyAccessor;

using Infragistics.Win.UltraWinGrid;

namespace torvoZa.UI.Localization.IG.Grid
{
    public class UltraGridColumnAccessor : IPropertyAccessor
    {
        public object GetValue(Object context, String property)
        {
            UltraGridColumn col = (UltraGridColumn)context;

            switch (property)
            {
                case "Text":
                    return col.Header.Caption;
                case "ToolTipText":
                    return col.Header.ToolTipText;
                default:
                    return ReflectionOptimizer.GetProperty(col.GetType(), property).GetValue(col, null);
            }
        }

        public void SetValue(Object context, String property, Object value)
        {
            UltraGridColumn col = (UltraGridColumn)context;
            switch (property)
            {
                case "Text":
                    // Unlike the toolbar accessor, a null value throws here, because ToString is
                    // called on it directly.
                    col.Header.Caption = value.ToString();
                    break;
                case "ToolTipText":
                    col.Header.ToolTipText = value.ToString();
                    break;
                case "Visible":
                    // The cast needs a boxed Boolean, and true changes nothing, so this can hide a
                    // column but never show it again.
                    if (!((Boolean)value))
                    {
                        col.Hidden = true;
                        col.ExcludeFromColumnChooser = ExcludeFromColumnChooser.True; // This makes column not shown in column chooser menu
                    }
                    break;
                case "Enabled":
                    // Likewise, false only sets NoEdit, and true leaves the current activation as
                    // it is.
                    if (!((Boolean)value))
                        col.CellActivation = Activation.NoEdit;
                    break;
                default:
                    ReflectionOptimizer.GetProperty(col.GetType(), property).SetValue(col, value, null);
                    break;
            }
        }

        public void Dispose()
        {
        }
    }
}
