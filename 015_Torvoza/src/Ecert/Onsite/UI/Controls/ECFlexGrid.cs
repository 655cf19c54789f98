/*
 * Gives every grid of this type shared defaults and adds a custom sort, column helpers, Delete-key
 * handling and row styling. SortEx does not reorder rows directly: it writes a rank into a hidden
 * integer column "__gridSort" of the bound DataTable, then sorts the grid ascending by that
 * column. The IsSorting flag guards SortEx against nested calls. ApplyRowStyles reads specially
 * named columns (DEL_CELL_…, __rowstyle…), tree nodes and _StylesList to set cell and row styles.
 * SetKeyColsVisible and SetColsVisible both treat "__gridSort" as a technical column.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Ecert.Onsite.Core;
using Ecert.Onsite.Core.Services;

using C1.Win.C1FlexGrid;

namespace Ecert.Onsite.UI.Controls
{
    /// <summary>
    /// Basisklasse für FlexGrids; ermöglicht einheitliche Konfiguration der versch. FlexGrid-Einstellungen.
    /// </summary>
    public class ECFlexGrid : C1FlexGrid
    {
        /// <summary>
        /// Set for the whole run of SortEx and cleared in its finally block, so a call made while a
        /// sort is running returns at once.
        /// </summary>
        private bool IsSorting = false;
        /// <summary>
        /// Style rules read by ApplyRowStyles; each names a style and boolean column criteria. An
        /// empty list, together with no nodes and no special columns, lets that method return
        /// early.
        /// </summary>
        private List<RowStyleColumnInfo> _StylesList = new List<RowStyleColumnInfo>();

        public ECFlexGrid()
        {
            // Grid-Styleinstellungen für alle FlexGrids
            DrawMode = DrawModeEnum.OwnerDraw;
            AllowFiltering = true;
            AllowResizing = AllowResizingEnum.Both;
            // The last column stretches to fill the remaining width, and Tab moves to the next
            // cell in the row.
            ExtendLastCol = true;
            KeyActionTab = KeyActionEnum.MoveAcross;
            ShowSortPosition = ShowSortPositionEnum.Above;
        }

        /// <summary>
        /// Matches the signature of the grid's SetupEditor event and sets any ComboBox editor's
        /// drop-down height to 120 pixels; the check skips the assignment when it already has that
        /// height.
        /// </summary>
        private void ECFlexGrid_SetupEditor(object sender, RowColEventArgs e)
        {
            if (this.Editor is ComboBox)
            {
                ComboBox cmb = (ComboBox)this.Editor;
                if (cmb.DropDownHeight != 120)
                {
                    cmb.DropDownHeight = 120;
                }
            }
        }
        /// <summary>
        /// Expects the sort event's args. customSortExpr, when not null, replaces the default
        /// "Column ASC|DESC" expression, and cAddColumn adds a secondary key in the same direction.
        /// Ranks are computed in one of three ways: DataTable.Select order, DataMap key position
        /// when a row filter is set, or displayed text. The grid is then sorted by those ranks, and
        /// e.Handled is always set.
        /// </summary>
        public void SortEx(SortColEventArgs e, string customSortExpr, Column cAddColumn) 
        {
            ECFlexGrid grid = this;
            // Returns without touching e for a negative column, a sort already running, or a call
            // from a thread other than the control's own.
            if ((e.Col < 0) || IsSorting || grid.InvokeRequired)
                return;

            Console.WriteLine($"SortEx {this.Name} {Cols[e.Col].Name} {e.Order}");

            try
            {
                IsSorting = true;
                DataTable dtSrc = grid.DataSource as DataTable;

                // A DataView source is sorted through its underlying table.
                if (dtSrc == null && grid.DataSource is DataView)
                    dtSrc = ((DataView)grid.DataSource).Table;

                if (dtSrc == null)
                {
                    // Any other kind of data source cannot carry the helper column, so the sort is
                    // cancelled.
                    e.Cancel = true;
                    return;
                }

                string primaryValue = "", primaryColumn = "";
                // Remembers the first primary key column and its value in the current data row,
                // where row 0 is the header, so the cursor can be moved back to that record after
                // sorting.
                if (dtSrc.PrimaryKey.Any() && grid.Row > 0 && dtSrc.Rows.Count > 0)
                {
                    primaryColumn = dtSrc.PrimaryKey.First().ColumnName;
                    primaryValue = Convert.ToString(grid.Rows[grid.Row][primaryColumn]);
                }
                // Drawing and layout stay suspended until after grid.Sort below, so the
                // intermediate rank writes are not painted.
                grid.BeginUpdate();
                grid.Redraw = false;
                grid.SuspendLayout();

                // Commits any edit still pending on the current row, so typed values are in the
                // table before ranks are computed.
                if (grid.BindingContext != null)
                    grid.BindingContext[dtSrc].EndCurrentEdit();
                
                // Sortierhilfsspalte deklarieren
                string gridSortCol = "__gridSort";

                // The helper column is created only once per table. It is an integer column that
                // numbers rows by itself as they are added, starting at 1.
                if (!dtSrc.Columns.Contains(gridSortCol))
                {
                    DataColumn gridSortColDef = dtSrc.Columns.Add(gridSortCol, typeof(int));
                    gridSortColDef.AutoIncrement = true;
                    gridSortColDef.AutoIncrementSeed = 1;
                    gridSortColDef.AutoIncrementStep = 1; 

                    // The grid may already hold a column of that name; in either case it is
                    // hidden.
                    if (grid.Cols.Contains(gridSortCol))
                        grid.Cols[gridSortCol].Visible = false;
                    else
                    {
                        Column sortCol = grid.Cols.Add();
                        sortCol.Name = gridSortCol;
                        sortCol.Visible = false;
                    }
                }

                string aSort = "ASC";
                if (e.Order == SortFlags.Descending)
                    aSort = "DESC";

                grid.Cursor = Cursors.WaitCursor;

                // Ranks are recomputed only when the clicked column is not the helper itself and
                // the table has fewer than 5000 rows. For example, with 6000 rows the existing
                // "__gridSort" values are reused unchanged by the grid.Sort call below.
                if ((grid.Cols[e.Col].Name != gridSortCol) && dtSrc.Rows.Count < 5000)
                {
                    // A GridColumnInfo in the column's UserData can request alphanumeric ordering;
                    // any other UserData is ignored.
                    var colInfo = grid.Cols[e.Col].UserData != null && grid.Cols[e.Col].UserData is GridColumnInfo ? 
                        (GridColumnInfo)grid.Cols[e.Col].UserData : null;
                    bool alphaNumericSort = colInfo != null && colInfo.AlphaNumericSort;

                    var sortColName = grid.Cols[e.Col].Name;
                    // For example, column "Name" sorted descending gives "Name DESC"; with
                    // cAddColumn "Id" this becomes "Name DESC, Id DESC". A customSortExpr replaces
                    // only the first part, and its own direction is not adjusted.
                    string aSortExpr = sortColName + " " + aSort;

                    if (customSortExpr != null)
                        aSortExpr = customSortExpr;

                    if (cAddColumn != null && grid.Cols.Contains(cAddColumn))
                        aSortExpr = aSortExpr + (aSortExpr.Length > 0 ? ", " : "" ) + cAddColumn.Name + " " + aSort;

                    // Without a DataMap, raw cell values are ordered through the DataTable.
                    if (grid.Cols[e.Col].DataMap == null)
                    {
                        // Normale Sortierung (keinerlei besondere Optionen)
                        if (alphaNumericSort)
                        {
                            // With alphanumeric sort, Select returns rows unordered and OrderBy
                            // with AlphaNumericComparer, which takes the direction flag, does the
                            // ordering; customSortExpr and cAddColumn play no part here.
                            aSortExpr = "";
                        }
                        dtSrc.BeginInit();
                        // An empty filter with CurrentRows returns every row except deleted ones.
                        var rows = dtSrc.Select("", aSortExpr, DataViewRowState.CurrentRows);
                        if (alphaNumericSort)
                        {
                            rows = rows.OrderBy(r => r[sortColName], 
                                new Midetec.Core.AlphaNumericComparer((
                                e.Order == SortFlags.Ascending))).ToArray();
                        }
                        for (int iRow = 0; iRow < rows.Length; iRow++)
                        {
                            try
                            {
                                // A row that already holds its rank, for example the third row
                                // with value 3, is not written, so its state does not change.
                                if (Convert.ToString(rows[iRow][gridSortCol]) == (iRow + 1).ToString())
                                    continue;

                                bool reAccept = false;

                                // Writing the rank marks an Unchanged row as Modified; calling
                                // AcceptChanges afterwards returns it to Unchanged, so a sort does
                                // not look like a user edit. Added or Modified rows keep their
                                // pending changes.
                                if (rows[iRow].RowState == DataRowState.Unchanged)
                                {
                                    rows[iRow].AcceptChanges();
                                    reAccept = true;
                                }

                                rows[iRow][gridSortCol] = iRow + 1;

                                if ((reAccept) && (rows[iRow].RowState == DataRowState.Modified))
                                    rows[iRow].AcceptChanges();
                            }
                            catch { }
                        }
                        dtSrc.EndInit();

                    }
                    else
                    {
                        // For a mapped column with an active row filter, the rank is the position
                        // of the cell's value among the DataMap keys, and every table row is
                        // ranked, including rows hidden by the filter.
                        if (!string.IsNullOrEmpty(dtSrc.DefaultView.RowFilter))
                        {
                            // Auto-increment stays off for later calls, because it is only
                            // switched on when the column is created.
                            dtSrc.Columns[gridSortCol].AutoIncrement = false;

                            var map = grid.Cols[e.Col].DataMap;
                            var values = new ArrayList(map.Keys.Cast<object>().ToList());

                            foreach (DataRow row in dtSrc.Rows)
                            {
                                if (row.RowState == DataRowState.Deleted)
                                    continue;
                                object val = row[grid.Cols[e.Col].Name];

                                // For example, with keys [A, B, C], B gets 1. Descending turns C
                                // into -2, which sorts first. A value missing from the map gets
                                // -1, so it comes first ascending and last descending.
                                int gridSort = values.IndexOf(val);

                                if (e.Order == SortFlags.Descending)
                                    gridSort *= -1;

                                bool reAccept = false;

                                if (row.RowState == DataRowState.Unchanged)
                                {
                                    row.AcceptChanges();
                                    reAccept = true;
                                }

                                row[gridSortCol] = gridSort;
                                if (reAccept)
                                    row.AcceptChanges();
                            }
                        }
                        else
                        {
                            // Without a filter, bound grid rows below the header are ranked by
                            // their displayed text, so mapped columns sort by what the user sees
                            // rather than by the stored key.
                            List<Row> rows = new List<Row>();
                            for (int iRow = 1; iRow < grid.Rows.Count; iRow++)
                                if (grid.Rows[iRow].DataSource != null) rows.Add(grid.Rows[iRow]);

                            if (rows.Count > 0)
                            {
                                Midetec.Core.AlphaNumericComparer aComparer = new Midetec.Core.AlphaNumericComparer(e.Order == SortFlags.Ascending);
                                rows.Sort((rowLeft, rowRight) => {
                                    if (alphaNumericSort)
                                    {
                                        // The alphanumeric comparer already applies the direction,
                                        // and cAddColumn is not used here.
                                        return aComparer.Compare(grid.GetDataDisplay(rowLeft.Index, e.Col),
                                            grid.GetDataDisplay(rowRight.Index, e.Col));
                                    }
                                    else
                                    {
                                        // Ordinal comparison of the display text joined with the
                                        // extra column's value. For example, "Berlin7" sorts after
                                        // "Berlin12", because '7' > '1'.
                                        string sortLeft = grid.GetDataDisplay(rowLeft.Index, e.Col) +(cAddColumn != null ? rowLeft[cAddColumn.Index] : "");
                                        string sortRight = grid.GetDataDisplay(rowRight.Index, e.Col) + (cAddColumn != null ? rowRight[cAddColumn.Index] : "");

                                        int cmp = string.CompareOrdinal(sortLeft, sortRight);
                                        // Negating the result reverses the order for a descending
                                        // sort.
                                        if (e.Order == SortFlags.Descending)
                                            cmp *= -1;

                                        return cmp;
                                    }
                                });

                                for (int iRow = 0; iRow < rows.Count; iRow++)
                                {
                                    // Each bound grid row wraps a DataRowView, and the rank goes
                                    // into its underlying DataRow.
                                    DataRowView drv = (DataRowView)rows[iRow].DataSource;
                                    // Unlike the other branches, the state is read before the
                                    // write, and only rows that were Unchanged are accepted again.
                                    bool reAccept = drv.Row.RowState == DataRowState.Unchanged;

                                    drv.Row[gridSortCol] = iRow + 1;

                                    if (reAccept)
                                        drv.Row.AcceptChanges();
                                }
                            }
                        }
                    }
                }

                // The grid is always sorted ascending here, because the requested direction is
                // already built into the ranks.
                grid.Sort(SortFlags.Ascending, grid.Cols[gridSortCol].Index);
                // Records which column and direction produced the current ranks.
                grid.Cols[gridSortCol].UserData = new object[] { grid.Cols[e.Col].Name, e.Order };

                grid.Redraw = true;
                grid.ResumeLayout();
                grid.EndUpdate();

                // Posted with BeginInvoke so the glyph is set after the current message finishes,
                // once the binding updates caused by the sort are done.
                grid.BeginInvoke(new Action(() =>
                {
                    // update sorting glyph after all databinding operations
                    grid.ShowSortAt(e.Order, e.Col);
                }));

                // try to reset cursor position to the last grid row after sorting
                if (!string.IsNullOrEmpty(primaryColumn) && grid.Row > 0)
                {
                    // If the selected grid row no longer holds the remembered key, the record is
                    // found by primary key and its rank is used as the grid row index. For
                    // example, rank 4 selects grid row 4, the fourth row below one header row. A
                    // missing key makes Find return null, which throws, and the catch leaves the
                    // cursor where it is.
                    if (!string.IsNullOrEmpty(primaryValue) && dtSrc.Columns.Contains(gridSortCol))
                    {
                        if (primaryValue != grid.Rows[grid.Row][primaryColumn].ToString())
                        {
                            try
                            {
                                int row = Convert.ToInt32(dtSrc.Rows.Find(primaryValue)[gridSortCol]);
                                grid.Row = row;
                                return;
                            }
                            catch (Exception)
                            {
                                return;
                            }
                        }
                    }
                }


            }
            finally
            {
                // Runs on every exit, including cancel and the early returns, so the guard,
                // e.Handled and the cursor are always reset.
                IsSorting = false;
                e.Handled = true;
                grid.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Einstellungen für FlexGrids im Überlaster.
        /// Setzt alle KEY-Columns sichtbar bzw nicht sichtbar.
        /// </summary>
        /// <param name="Visible"></param>
        public void SetKeyColsVisible(bool Visible)
        {
            // Matches Guid columns, names starting with PK_ or FK_ in any case (for example
            // "pk_order"), unnamed columns other than column 0, and four fixed technical names.
            foreach (Column col in Cols)
            {
                // gridSort, RowStatus, primary-, foreign key, columns with type system.guid
                if (col.DataType == typeof(System.Guid) || col.Name.ToUpper().StartsWith("PK_") || col.Name.ToUpper().StartsWith("FK_") ||
                    (col.Index > 0 && col.Name == "") || (col.Name == "__gridSort" || col.Name == "__RowStatus" || col.Name == "__RowChangedate" || col.Name == "TimeStamp"))
                {
                    col.Visible = Visible;
                }
            }
        }

        /// <summary>
        /// Returns the names that matched no column; an empty array means every name was applied. A
        /// null list is returned unchanged.
        /// </summary>
        public string[] SetColsAllowEdit(bool allowEditing, params string[] colNames)
        {
            ECFlexGrid grid = this;

            if ((grid == null) || (colNames == null))
                return colNames;

            List<string> result = new List<string>(colNames.Length);

            for (int i = 0; i < colNames.Length; i++)
            {
                if (grid.Cols.Contains(colNames[i]))
                    grid.Cols[colNames[i]].AllowEditing = allowEditing;
                else
                    result.Add(colNames[i]);
            }
            return result.ToArray();
        }

        public void SetAllColsVisible(bool visible)
        {
            foreach (Column col in Cols)
            {
                // Column 0 and columns with an empty caption are left as they are.
                if ((col.Index > 0) && (col.Caption != ""))
                    col.Visible = visible;
            }
        }
        /// <summary>
        /// Same return rule as SetColsAllowEdit. Afterwards "__gridSort" is hidden again, so
        /// listing it has no lasting effect.
        /// </summary>
        public string[] SetColsVisible(bool visible, params string[] colNames)
        {
            ECFlexGrid grid = this;

            if ((grid == null) || (colNames == null))
                return colNames;

            List<string> result = new List<string>(colNames.Length);

            for (int i = 0; i < colNames.Length; i++)
            {
                if (grid.Cols.Contains(colNames[i]))
                {
                    grid.Cols[colNames[i]].Visible = visible;
                }
                else
                    result.Add(colNames[i]);
            }

            if (grid.Cols.Contains("__gridSort"))
                grid.Cols["__gridSort"].Visible = false;

            return result.ToArray();
        }

        /// <summary>
        /// Aktions-Tasten um Zeilen zu löschen bzw. Zelleninhalt und evtl Text im Editbereich des Grids zu löschen
        /// </summary>
        /// <param name="e"></param>
        /// <remarks></remarks>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Only Delete is handled here. Every path that does not cancel marks the key as
            // handled, yet still passes it on to the base class.
            if (e.KeyCode == Keys.Delete)
            {
                #region ### Zeile löschen, falls SHIFT-Key gedrückt ist ###
                if (e.Shift)
                {
                    // Row >= Rows.Fixed ensures a data row is selected. OnBeforeDeleteRow lets
                    // handlers cancel, and that cancel returns before the base handler runs.
                    if (AllowDelete && Row >= Rows.Fixed)
                    {
                        RowColEventArgs be = new RowColEventArgs(Row, Col);
                        OnBeforeDeleteRow(be);
                        if (be.Cancel)
                            return;

                        // The localized confirmation text falls back to the English string given
                        // here.
                        if (Utils.ShowWarn(ServiceManager.Current.GetService<ILocalizationService>().GetText("StatusTexte", "DataDelQue01", "Do you want to delete the data set?"), MessageBoxButtons.YesNo) == DialogResult.Yes)
                        {
                            Rows.Remove(Row);
                            OnAfterDeleteRow(new RowColEventArgs(Row, Col));
                        }
                    }
                }
                #endregion
                else
                {
                    try
                    {
                        //### Optionaler Fall: Cell-Inhalt löschen, DELETE-Key aber nicht abgefangen!
                        if (AllowEditing && Cols[Col].AllowEditing && e.KeyCode == Keys.Delete && !e.Handled)
                        {
                            System.Console.WriteLine("flexFormat.cs: grid_keyDown - Zelleninhalt löschen");
                            // Columns whose ComboList is exactly "..." are not cleared.
                            if ((Cols[Col].ComboList != "..."))  // nicht als TextBox verbunden
                            {
                                // Zelle mit DeleteKey löschen (da "ClipCell deactivated)
                                //- falls Boolean -> ==0
                                //- falls Datamapping -> auf ==0 Mapping-Eintrag setzen
                                int col = Col;
                                int row = Row;
                                bool valueSet = false;

                                SuspendLayout();
                                // The neutral value is false for bool; 0 or Guid.Empty for int or
                                // Guid columns whose DataMap contains that key; the table column's
                                // default if it is non-empty and nulls are not allowed; otherwise
                                // DBNull. For example, an int column mapped with 0 gets 0.
                                if (Cols[col].DataType == typeof(System.Boolean))
                                {
                                    this[row, col] = false;
                                    valueSet = true;
                                }

                                if (Cols[col].DataMap != null)
                                {
                                    // Both checks name the same type.
                                    if (Cols[col].DataType == typeof(System.Int32) || Cols[col].DataType == typeof(int))
                                    {
                                        if (Cols[col].DataMap.Contains(0))
                                        {
                                            this[row, col] = 0;
                                            valueSet = true;
                                        }
                                    }
                                    if (Cols[col].DataType == typeof(System.Guid))
                                    {
                                        if (Cols[col].DataMap.Contains(Guid.Empty))
                                        {
                                            this[row, col] = Guid.Empty;
                                            valueSet = true;
                                        }
                                    }
                                }
                                if (!valueSet)
                                {
                                    // The default value comes from the DataTable found through the
                                    // grid's data source; without one, the cell falls back to
                                    // DBNull.
                                    DataTable dt = ControlUtils.GetDataTableFromDataSource(this);

                                    if (dt != null && dt.Columns.Contains(Cols[col].Name) 
                                        && !string.IsNullOrEmpty(Convert.ToString(dt.Columns[Cols[col].Name].DefaultValue)) 
                                        && !dt.Columns[Cols[col].Name].AllowDBNull)
                                    {
                                        this[row, col] = dt.Columns[Cols[col].Name].DefaultValue;
                                    }
                                    else
                                    {
                                        this[row, col] = DBNull.Value;
                                    }
                                }
                                ResumeLayout();
                            }
                        }
                        else if (e.KeyCode == Keys.Delete && !e.Handled && !e.Shift)
                        {
                            //keine weitere Aktion ausführen
                            e.Handled = true;
                        }
                    }
                    catch { }
                }
                // Marks every Delete press as handled, whichever branch ran.
                e.Handled = true;
            }

            base.OnKeyDown(e);
            // delegate event handling to base class
        }
        protected override void OnKeyUp(System.Windows.Forms.KeyEventArgs e)
        {
            // Adds nothing beyond the base handler.
            base.OnKeyUp(e);
            // delegate event handling to base class
        }

        /// <summary>
        /// A null exclude list counts as empty. Column 0 is always skipped, and names must match
        /// exactly.
        /// </summary>
        public void SetAllowEdititOfAllColums(List<string> Exclude, bool Editable)
        {
            if (Exclude == null)
                Exclude = new List<string>();

            foreach (Column col in this.Cols)
            {
                //keine SortHelp-Col und kein systemobjekt?
                if (col.Index > 0 && !Exclude.Contains(col.Name))
                {
                    col.AllowEditing = Editable;
                }
            }
        }
        /// <summary>
        /// Parses the style string into a CustomControlStyle and caches a CellStyle under its Name,
        /// so strings with the same name reuse the first one created. The parsed object is kept in
        /// UserData, where ApplyRowStyles reads its Target.
        /// </summary>
        private CellStyle GetOrCreateRowStyle(C1FlexGrid grid, string styleInformation)
        {
            CustomControlStyle customStyle = new CustomControlStyle(styleInformation);
            if (grid.Styles.Contains(customStyle.Name))
                return grid.Styles[customStyle.Name];

            CellStyle customCellstyle = grid.Styles.Add(customStyle.Name);
            customCellstyle.UserData = customStyle;
            if (customStyle.ForeColor != Color.Empty)
                customCellstyle.ForeColor = customStyle.ForeColor;
            if (customStyle.Strikeout)
                customCellstyle.Font = new Font(customCellstyle.Font, FontStyle.Strikeout);
            if (customStyle.Bold)
                customCellstyle.Font = new Font(customCellstyle.Font, FontStyle.Bold);

            return customCellstyle;
        }

        /// <summary>
        /// Wendet benutzerdefinierte Formatierungen auf die Rows am Grid an.
        /// - Soft-delete-Rows werden mit dem Style "RowFormatDeleted" dargestellt, wenn sich das delCell in der Tabelle befindet.
        /// - Column-Styles werden anhand von überischtlich erkennbaren Columnnamen formatiert
        /// </summary>
        public void ApplyRowStyles(bool withoutRows = false)
        {
            // Maps each DEL_CELL_ column to its target column, and collects the __rowstyle
            // columns.
            Dictionary<string, string> delColNames = new Dictionary<string, string>();
            Dictionary<string, string> rowStyleColNames = new Dictionary<string, string>();

            //Spaltenabhängige Einstellungen vorbereds aus Spalten ableiten            
            foreach (Column col in Cols)
            {
                if (col.Name == "")//newRow!
                    continue;
                string[] nameParts = col.Name.Split(new char[] { '_' });

                // A bool column named DEL_CELL_<target> in any case marks its target cell as
                // deleted. For example, "del_cell_Unit_Price" targets "Unit_Price". It is
                // registered and hidden only if that target column exists.
                if (col.DataType == typeof(bool) && nameParts.Length > 2 &&
                    nameParts[0].ToUpper() == "DEL" && nameParts[1].ToUpper() == "CELL")
                {
                    string target = nameParts[2];
                    for (int i = 3; i < nameParts.Length; i++)
                        target += "_" + nameParts[i];

                    if (Cols.Contains(target))
                    {
                        delColNames.Add(col.Name, target);
                        col.Visible = false;
                    }
                }                
                // Columns whose name starts with "__rowstyle" in any case hold one style string
                // per row and are hidden.
                if (col.Name.ToLower().StartsWith("__rowstyle"))
                {
                    rowStyleColNames.Add(col.Name, col.Name);
                    col.Visible = false;
                }
            }

            if (_StylesList.Count == 0 && Nodes.Length == 0 && delColNames.Count == 0 && rowStyleColNames.Count == 0)
                return;
            System.Console.WriteLine("-- ApplyRowStyles() --");

            // Set to 1 when the grid shows an add-new row, so the bound-row check below can
            // exclude that row.
            int offset = 0;// Newrow existiert; 1, sonst 0
            if (AllowAddNew)
                offset = 1;

            foreach (Row row in Rows)
            {
                // Skips the header row and the add-new row.
                if (row.Index <= 0)
                    continue;
                if (row.Style != null && row.Style.Name == Styles.NewRow.Name)
                    continue;

                foreach (string rowStyleCol in rowStyleColNames.Keys)
                {
                    string strStyleInformation = Midetec.Core.ConvertEx.ToString(row[rowStyleCol]);
                    // An empty style string clears every cell style in that row.
                    if (string.IsNullOrEmpty(strStyleInformation))
                    {
                        // Reset on empty custom style
                        foreach (Column tCol in Cols)
                            if (GetCellStyle(row.Index, tCol.Index) != null)
                                SetCellStyle(row.Index, tCol.Index, (CellStyle)null);
                        continue;
                    }

                    CellStyle customCellStyle = GetOrCreateRowStyle(this, strStyleInformation);
                    CustomControlStyle ccs = (CustomControlStyle)customCellStyle.UserData;

                    // With no Target, every cell gets the style. Otherwise Target is a
                    // comma-separated list of column names, such as "Name,City", and unknown names
                    // are ignored.
                    if (ccs.Target == null) // handle whole row
                    {
                        foreach (Column c in Cols)
                            SetCellStyle(row.Index, c.Index, customCellStyle);
                    }
                    else
                    {
                        foreach (string targetCol in ccs.Target.Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries))
                        {
                            if (Cols.Contains(targetCol))
                                SetCellStyle(row.Index, Cols[targetCol].Index, customCellStyle);
                        }
                    }
                }

                foreach (string delCol in delColNames.Keys)
                {
                    // An empty value is skipped before ToBoolean. A true value, for example in
                    // del_cell_Price, gives the Price cell the "RowFormatDeleted" style.
                    if (!string.IsNullOrEmpty(Convert.ToString(row[delCol])) && Convert.ToBoolean(row[delCol]))
                        SetCellStyle(row.Index, Cols[delColNames[delCol]].Index, "RowFormatDeleted");
                }

                // withoutRows skips only row-level styles (subtotal nodes and _StylesList); the
                // cell styles above are still applied.
                if (!withoutRows)
                {
                    // The row style is cleared first, so each call rebuilds it from scratch.
                    if (row.Style != null)
                        row.Style = null;

                    if (row.IsNode)
                    {
                        System.Console.WriteLine("format node-row");
                        int rowNodeLevel = row.Node.Level;
                        // Node levels 0 to 2 get the Subtotal0 to Subtotal2 styles; deeper nodes
                        // keep no style.
                        switch (rowNodeLevel)
                        {
                            case 0:
                                row.Style = Styles[CellStyleEnum.Subtotal0];
                                break;
                            case 1:
                                row.Style = Styles[CellStyleEnum.Subtotal1];
                                break;
                            case 2:
                                row.Style = Styles[CellStyleEnum.Subtotal2];
                                break;
                            default:
                                break;
                        }
                    }
                    // A rule applies only if its style exists and every boolean criterion holds.
                    // Criteria on missing or non-bool columns are skipped, so a rule with only
                    // such criteria never applies. For example, {Done:true, Paid:false} fails for
                    // a row with Paid=true.
                    foreach (RowStyleColumnInfo rowStyle in _StylesList)
                    {
                        string styleName = rowStyle.StyleName;
                        if (Styles.Contains(styleName))
                        {
                            CellStyle cellStyle = Styles[styleName];
                            // das style muss auf alle Kriterien zutreffen
                            bool isValid = false;
                            foreach (KeyValuePair<string, bool> criteria in rowStyle._CompColumns)
                            {
                                if (Cols.Contains(criteria.Key) && Cols[criteria.Key].DataType == typeof(bool))
                                {
                                    // Rows at or past Rows.Count - offset, meaning the add-new
                                    // row, fail every criterion.
                                    if (Rows.Count - offset > row.Index && Convert.ToBoolean(row[criteria.Key]) == criteria.Value)
                                    {
                                        // wenn noch einige Kriterien übrig bleiben, muss die Auswertung fortgesetzt werden.
                                        isValid = true;
                                    }
                                    else
                                    {
                                        // keine Fortsetzung notig
                                        isValid = false;
                                        break;
                                    }
                                }
                            }
                            if (isValid)
                            {
                                // When a different row style is already set, a strikeout on
                                // exactly one of the two styles is kept by switching to a cached
                                // "<name>PlusStrikeout" copy. If neither or both are struck out,
                                // the earlier style stays. Font.Style is compared for exact
                                // equality, so a bold struck-out font counts as not struck out.
                                if (row.Style != null && row.Style.Name != cellStyle.Name)
                                {
                                    if (cellStyle.Font.Style != FontStyle.Strikeout && row.Style.Font.Style == FontStyle.Strikeout)
                                    {
                                        //overwrite style with previously strikedOut style
                                        string mergedStyle = cellStyle.Name + "PlusStrikeout";
                                        if (!Styles.Contains(mergedStyle))
                                            Styles.Add(mergedStyle, cellStyle).Font = new Font(cellStyle.Font, FontStyle.Strikeout);

                                        row.Style = Styles[mergedStyle];
                                    }
                                    else if (cellStyle.Font.Style == FontStyle.Strikeout && row.Style.Font.Style != FontStyle.Strikeout)
                                    {
                                        //overwrite style with prev striked style                                            
                                        string mergedStyle = row.Style.Name + "PlusStrikeout";
                                        if (!Styles.Contains(mergedStyle))
                                            Styles.Add(mergedStyle, row.Style).Font = new Font(row.Style.Font, FontStyle.Strikeout);

                                        row.Style = Styles[mergedStyle];
                                    }
                                }
                                else
                                    row.Style = cellStyle;
                            }
                        }
                    }
                }
            }
        }
    }
}
