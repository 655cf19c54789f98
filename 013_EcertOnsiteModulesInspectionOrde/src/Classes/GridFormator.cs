/*
 * Hides every grid column whose key exactly matches an entry in the given list, and also excludes
 * those columns from the column chooser.
 */
using System;
using System.Linq;

namespace Ecert.Onsite.Modules.InspectionOrder.Classes
{
    public static class GridFormator
    {
        public static void HideColumns(string[] hiddenColumns, Infragistics.Win.UltraWinGrid.ColumnsCollection columns)
        {
            foreach (Infragistics.Win.UltraWinGrid.UltraGridColumn column in columns)
            {
                if (hiddenColumns.Where(str => str == column.Key).Count() > 0)
                {
                    column.Hidden = true;
                    column.ExcludeFromColumnChooser = Infragistics.Win.UltraWinGrid.ExcludeFromColumnChooser.True;
                }
            }
        }
    }
}
