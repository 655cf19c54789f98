/*
 * Reads and writes localizable settings of a toolbar tool through the tool's SharedProps object,
 * not the tool instance. "Caption" and "ToolTipText" are mapped directly. Every other name is
 * looked up by reflection against the SharedProps runtime type only, never against the tool
 * itself.
 */
using System;

using torvoZa.UI.Localization.PropertyAccessor;

using Infragistics.Win.UltraWinToolbars;

namespace torvoZa.UI.Localization.IG.ToolBars
{
    public class ToolBaseSharedPropertyAccessor : IPropertyAccessor
    {
        public object GetValue(Object context, String property)
        {
            // The cast throws if the context is not a ToolBase.
            ToolBase toolBase = (ToolBase)context;

            Object value;
            switch (property)
            {
                case "Caption":
                    value = toolBase.SharedProps.Caption;
                    break;
                case "ToolTipText":
                    value = toolBase.SharedProps.ToolTipText;
                    break;
                default:
                    value = ReflectionOptimizer.GetProperty(toolBase.SharedProps.GetType(), property).GetValue(toolBase.SharedProps, null);
                    break;
            }

            return value;
        }

        public void SetValue(Object context, String property, Object value)
        {
            ToolBase toolBase = (ToolBase)context;
            switch (property)
            {
                case "Caption":
                    // A null value sets the caption to null instead of throwing. Any other object
                    // is stored as its ToString text.
                    toolBase.SharedProps.Caption = (value != null ? value.ToString() : null);
                    break;
                case "ToolTipText":
                    toolBase.SharedProps.ToolTipText = (value != null ? value.ToString() : null);
                    break;
                default:
                    ReflectionOptimizer.GetProperty(toolBase.SharedProps.GetType(), property).SetValue(toolBase.SharedProps, value, null);
                    break;
            }
        }

        public void Dispose()
        {
        }
    }
}
