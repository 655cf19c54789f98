/*
 * Holds plain data objects for grid columns and rows: a column's tooltip, sort flag and list of
 * linked columns, and a row style picked from four fixed kinds and tied to one column condition.
 */
using System.Collections.Generic;
using C1.Win.C1FlexGrid;
using System.Windows.Forms;
using Infragistics.Win.UltraWinToolbars;
using C1.Win.C1FlexGrid.Util;

namespace Ecert.Onsite.UI.Controls
{
    internal class GridColumnInfo
    {
        public string ToolTip { get; set; }
        public bool AlphaNumericSort { get; set; }
        public ColumnCorrespondingColumns CorrespondingData { get; set; }
    }

    internal class ColumnCorrespondingColumns
    {
        public List<Column> m_CorrespondingCols { get; set; }

        public bool hasNothingSelectedRow = false;

        public ColumnCorrespondingColumns()
        {
            m_CorrespondingCols = new List<Column>();
        }

        /// <summary>
        /// Null columns are skipped, so this method adds no null entries to the list.
        /// </summary>
        public void  addCorrespondingCol(Column  c)
        {
            if (c != null)
            {
                m_CorrespondingCols.Add(c);
            }
        }
    }

    public class RowStyleColumnInfo
    {
        public Dictionary<string, bool> _CompColumns = new Dictionary<string, bool> ();
        public enum SpecialRowStyle { Invalid, Disabled, Deleted, Ok };
        public SpecialRowStyle Style { get; private set; }
        private string[] SpecialRowStyleStrValArr = new string[] { "RowFormatInvalid", "RowFormatDisabled", "RowFormatDeleted",  "RowFormatOk" };
        public string StyleName
        {
            get
            {
                // The enum's ordinal indexes the name array, so both must keep the same order; for
                // example Deleted (2) gives "RowFormatDeleted".
                return SpecialRowStyleStrValArr[(int)Style];
            }
        }
        
	public RowStyleColumnInfo (SpecialRowStyle style, string columnName, bool conditionCompValue)
	{
            Style = style;
            // Each instance starts with exactly one column condition: this column name mapped to
            // the bool given here.
            _CompColumns.Add(columnName, conditionCompValue);
	}
        

    }
    
}
