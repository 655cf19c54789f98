/*
 * Prepares the grid's column list and its DataTable before client rendering, and writes Nig.*
 * script assignments keyed by ClientID into a StringBuilder. The helpers add hidden support
 * columns for row enabling, row deleting, per-column enable conditions and CSS values. They also
 * assign string formatters and CSS classes, and check bound columns against the table. Most of
 * them change the shared Columns list, and some also fill in default names such as
 * RowEnabledColumn. Grouped header columns are flattened into Columns by GroupColumnsTempAdd while
 * the table is built, and GroupColumnsTempRemove must take them out again afterwards.
 */
using System;
using System.Text;
using System.Data;
using System.Web.UI;
using System.Linq;
using System.Web.UI.WebControls;
using System.Collections.Generic;
using Newtonsoft.Json;
using WebApp.Interfaces;
using Math = System.Math;

using IBusinessLayerBase;
using WebImageTypes = WebApp.Interfaces.WebImageTypes;
using WebApp.ControlModel;
using WebApp.ControlModel.Validation;
using WebApp.WebPageFramework;


namespace WebApp.KnockoutControls
{
    public partial class NigGrid : KoBaseControl<GridModel, KoValidator>, INControl
    {
        #region prepare


        /// <summary>
        /// Preselects the row whose key is held in the page data storage, but only when both
        /// Selection and SelectionSetRowByPds are on.
        /// </summary>
        private void PrepareHighlightingOfSelectedRowByPds()
        {
            if (!Selection)
                return;

            if (!SelectionSetRowByPds)
                return;

            try
            {
                // The storage is looked up in the page's Ticket under the "dtstrg" query string
                // value. A failed cast, a lookup error or a non-IPageDataStorage value makes this
                // end in null or an exception. Exceptions are swallowed, so in those cases
                // SelectedItem stays as it was.
                var pds = ((IVController_All)Page).Ticket[Page.Request.QueryString["dtstrg"]] as
                             IPageDataStorage;
                if (pds != null && pds.PKGuid != Guid.Empty)
                {
                    // An empty Guid counts as no stored row, so it never becomes the selection.
                    SelectedItem = pds.PKGuid.ToString();
                }
            }
            catch (Exception)
            {
                //ignored
            }
        }

        /// <summary>
        /// Gives a client formatter only to plain string columns: those with no Formatter, no
        /// Template and no Center alignment.
        /// </summary>
        private void PrepareLineBreakAndCellHeightLimiter()
        {
            foreach (var column in Columns)
            {
                if (column.DataType != "string")
                    continue;

                if (!string.IsNullOrEmpty(column.Formatter))
                    continue;

                if (!string.IsNullOrEmpty(column.Template))
                    continue;

                if (column.Alignment == NigColumn.ColumnAlignment.Center)
                    continue;

                // Example: a ResponsiveTable1024 grid without DisableAllColumns gets line breaks.
                // Any other grid type, or a grid with DisableAllColumns set, gets the height
                // limiter instead.
                if (Type != GridModel.GridType.ResponsiveTable1024 || DisableAllColumns)
                {
                    column.Formatter = "Nig.formatStringCellHeightLimiter";
                }
                else
                {
                    column.Formatter = "Nig.formatStringLineBreak";
                }
            }
        }

        /// <summary>
        /// Sets MultiColumnHeaders when any group exists. The children are gathered in a separate
        /// list first so that Columns is not changed while it is being enumerated.
        /// </summary>
        private void GroupColumnsTempAdd()
        {
            List<NigColumn> co = new List<NigColumn>();

            foreach (var column in Columns)
            {
                if (column is NigColumnMultiHeaderColumnsGroup)
                {
                    MultiColumnHeaders = true;
                    foreach (NigColumn col in ((NigColumnMultiHeaderColumnsGroup)column).ColumnGroup)
                    {
                        co.Add(col);
                    }
                }
            }

            foreach (var column in co)
            {
                // The Contains check keeps a child that is already in Columns from being added a
                // second time.
                if (!Columns.Contains(column))
                {
                    Columns.Add(column); // adding the column's children temporarly to create the datatble, they are removed again later
                }
            }
        }

        /// <summary>
        /// Undoes GroupColumnsTempAdd by removing the children of every group found in Columns.
        /// </summary>
        private void GroupColumnsTempRemove()
        {
            List<NigColumn> co = new List<NigColumn>();

            foreach (var column in Columns)
            {
                if (column is NigColumnMultiHeaderColumnsGroup)
                {
                    foreach (NigColumn col in ((NigColumnMultiHeaderColumnsGroup)column).ColumnGroup)
                    {
                        co.Add(col);
                    }
                }
            }

            foreach (var column in co)
            {
                Columns.Remove(column); // removing the column's children 
            }
        }


        /// <summary>
        /// Only values above 100 register a minimum height, so 0 and values from 1 to 100 emit
        /// nothing. Example: 250 for ClientID "g1" appends
        /// Nig.MinHeightGridScrollContainer.push(new Array('g1',250));.
        /// </summary>
        private void prepareMinHeight(StringBuilder sb)
        {
            if (MinHeightGridScrollContainer != 0)
            {
                if (MinHeightGridScrollContainer > 100)
                {
                    string minHeightScript = "Nig.MinHeightGridScrollContainer.push(new Array('" + this.ClientID + "'," + 
                        MinHeightGridScrollContainer + "));";
                    sb.Append(minHeightScript);
                }
            }
        }

        /// <summary>
        /// Adds an edit marker column to the table and a clickable edit image column at the front
        /// of the grid, both named RowEditColumn.
        /// </summary>
        private void prepareEditColumn(DataTable dt)
        {
            if (!string.IsNullOrWhiteSpace(RowEditColumn) )
            {
                // The data column is created only when the table lacks it, so a marker column from
                // the source data is kept as it is.
                if (!dt.Columns.Contains(RowEditColumn))
                {
                    var editColumn = new DataColumn(RowEditColumn, typeof(int));

                    if (!string.IsNullOrEmpty(RowEnabledColumn) && dt.Columns.Contains(RowEnabledColumn))
                    {
                        // With an enabled column, the edit marker is computed per row: 1 where the
                        // enabled value equals 1, otherwise 0. This way editing follows the row's
                        // enabled flag.
                        dt.Columns.Add(editColumn);
                        editColumn.Expression = string.Format("IIF ([{0}] = 1 , 1 , 0 )", RowEnabledColumn);
                    }
                    else
                    {
                        // The default is set before the column is added, so with no enabled column
                        // every row is marked editable with 1.
                        editColumn.DefaultValue = 1;
                        dt.Columns.Add(editColumn);
                    }
                }
                // The grid column is created only once. Its title comes from the "GridEditRow"
                // text in "StandardTexte", or falls back to "Edit" if that text is missing.
                if (Column(RowEditColumn) == null)
                {
                    var locObject = LocObjectStoreProvider.Instance["StandardTexte"];
                    string text = "Edit";

                    ILocAttribute la = locObject.TryGet("GridEditRow");
                    if (la != null)
                    {
                        text = la.Text;
                    }

                    var editColumnObj = new NigColumnImage(text, RowEditColumn, NigColumn.TypeStatus.Visible,
                        NigColumn.ColumnAlignment.Center, new Unit(50), null)
                    {
                        AutoRequestAfterCellClicked = true, ColumnMoving = false
                    };

                    // "*" is a non-clickable fallback. The values "1" (from the int column) and
                    // "true" (from a boolean source column) both show the clickable edit icon.
                    editColumnObj.ImageList.Add(new NigImagePath { Clickable = false, SelectedVal = "*" });
                    editColumnObj.ImageList.Add(new NigImagePath { Clickable = true, SelectedVal = "1", SelectedImage = WebImageTypes.Edit, });
                    editColumnObj.ImageList.Add(new NigImagePath { Clickable = true, SelectedVal = "true", SelectedImage = WebImageTypes.Edit });
                    Columns.Insert(0, editColumnObj);

                    // This overrides the 50 passed to the constructor, so the column ends up 70px
                    // wide.
                    editColumnObj.Width = new Unit("70px");
                }
            }
        }

        #region EnabledRow

        private void renderEnabledRowCondition(DataView dataView, StringBuilder sb = null)
        {
            // With a condition, the column is always rebuilt as a computed bool from
            // RowEnabledCondition, replacing any table column of the same name. It defaults to the
            // name "Enabled".
            if (!string.IsNullOrEmpty(RowEnabledCondition))
            {
                if (string.IsNullOrEmpty(RowEnabledColumn))
                {
                    RowEnabledColumn = "Enabled";
                }

                if (dataView.Table.Columns.Contains(RowEnabledColumn)) // if the column already exists in grid; remove
                {
                    dataView.Table.Columns.Remove(RowEnabledColumn);
                }

                dataView.Table.Columns.Add(new DataColumn(RowEnabledColumn, typeof(bool), RowEnabledCondition));
            }
            else
            {
                // Without a condition, an existing table column is used: RowEnabledColumn if it is
                // set, otherwise "Enabled". If neither exists, the method returns and nothing is
                // changed or registered.
                bool gotEnabled = false;

                if (!string.IsNullOrEmpty(RowEnabledColumn))
                {
                    gotEnabled = dataView.Table.Columns.Contains(RowEnabledColumn);
                }
                else
                {
                    gotEnabled = dataView.Table.Columns.Contains("Enabled");
                    if (gotEnabled)
                    {
                        RowEnabledColumn = "Enabled";
                    }
                }

                if (!gotEnabled)
                {
                    return;
                }
            }

            // The grid column is added only once, with AdminHidden status, and its data type is
            // taken from the table.
            if (!Columns.Any(column => column.ColumnName == RowEnabledColumn))
            {
                NigColumn enabledColumn = new NigColumn(RowEnabledColumn, null, NigColumn.TypeStatus.Visible, NigColumn.ColumnAlignment.Auto)
                {
                    ColumnName = RowEnabledColumn,
                    Status = NigColumn.TypeStatus.AdminHidden
                };
                Columns.Add(enabledColumn);
                setDataTypeForColumn(enabledColumn, dataView.Table);
            }

            if (sb != null)
            {
                // A null sb skips only the script registration; the table and the Columns list are
                // still changed.
                sb.Append(string.Format("Nig.EnabledRowInfo['{0}'] ='{1}';", ClientID, RowEnabledColumn));
            }
        }


        #endregion

        #region DeletingRow

        /// <summary>
        /// Follows the same steps as renderEnabledRowCondition for the deleting-allowed flag, with
        /// "DeletingAllowed" as the default name, but does not set a data type on the added grid
        /// column.
        /// </summary>
        private void renderDeleteRowCondition(DataView dataView, StringBuilder sb = null)
        {
            if (!string.IsNullOrEmpty(RowDeletingAllowedCondition))
            {
                if (string.IsNullOrEmpty(RowDeletingAllowedColumn))
                {
                    RowDeletingAllowedColumn = "DeletingAllowed";
                }

                if (dataView.Table.Columns.Contains(RowDeletingAllowedColumn)) // if the column already exists in grid; remove
                {
                    dataView.Table.Columns.Remove(RowDeletingAllowedColumn);
                }

                // Each row's value is computed as a bool from RowDeletingAllowedCondition,
                // replacing any earlier column of that name.
                dataView.Table.Columns.Add(new DataColumn(RowDeletingAllowedColumn, typeof(bool), RowDeletingAllowedCondition));
            }
            else
            {
                bool gotDeletingAllowed = false;

                if (!string.IsNullOrEmpty(RowDeletingAllowedColumn))
                {
                    gotDeletingAllowed = dataView.Table.Columns.Contains(RowDeletingAllowedColumn);
                }
                else
                {
                    gotDeletingAllowed = dataView.Table.Columns.Contains("DeletingAllowed");
                    if (gotDeletingAllowed)
                    {
                        RowDeletingAllowedColumn = "DeletingAllowed";
                    }
                }

                if (!gotDeletingAllowed)
                {
                    return;
                }
            }

            if (!Columns.Any(column => column.ColumnName == RowDeletingAllowedColumn))
            {
                NigColumn deleteColumn = new NigColumn(RowDeletingAllowedColumn, null, NigColumn.TypeStatus.Visible, NigColumn.ColumnAlignment.Auto)
                {
                    ColumnName = RowDeletingAllowedColumn,
                    Status = NigColumn.TypeStatus.AdminHidden
                };
                Columns.Add(deleteColumn);
                
            }

            if (sb != null)
            {
                sb.Append(string.Format("Nig.DeletingRowAllowedInfo['{0}'] ='{1}';", ClientID, RowDeletingAllowedColumn));
            }
        }


        #endregion
        /// <summary>
        /// Makes sure every distinct EnableConditionColumn that some column refers to is present as
        /// a hidden grid column.
        /// </summary>
        private void renderEnabledColConditions(DataView dataView)
        {
            //prepare
            var enColnames = new List<string>();
            foreach (var column in Columns)
            {
                if (!string.IsNullOrEmpty(column.EnableConditionColumn)) // is there a conditioncol
                {
                    if (!enColnames.Contains(column.EnableConditionColumn))
                    {
                        enColnames.Add(column.EnableConditionColumn);
                        dataView.Table.Columns.Contains(column.EnableConditionColumn);
                    }
                }
            }
            if (enColnames.Count == 0)
            {
                return;
            }

            // Grid columns that already carry one of these names are kept. Any marked NoRender,
            // for example by checkColumnNames, are switched to AdminHidden, and the name is
            // dropped from the pending list.
            foreach (var column in Columns) // already added?
            {
                if (enColnames.Contains(column.ColumnName))
                {
                    if (column.Status == NigColumn.TypeStatus.NoRender)
                    {
                        column.Status = NigColumn.TypeStatus.AdminHidden;
                    }

                    enColnames.Remove(column.ColumnName);
                }
            }

            // Each name still pending gets a new AdminHidden column, with its data type read from
            // the table.
            foreach (var cond in enColnames)
            {
                NigColumn newcol = new NigColumn(cond, null, NigColumn.TypeStatus.Visible, NigColumn.ColumnAlignment.Auto)
                {
                    ColumnName = cond,
                    Status = NigColumn.TypeStatus.AdminHidden
                };
                Columns.Add(newcol);
                setDataTypeForColumn(newcol, dataView.Table);
            }


        }

        /// <summary>
        /// Appends modifier classes to each column's CssClass and publishes a JSON map from column
        /// name to class string.
        /// </summary>
        private void renderCssPostFix(DataView _dataView, StringBuilder sbOut)
        {
            var dictClasses = new Dictionary<string, string>();

            foreach (var column in Columns)
            {
                if (column.DataType == "bool")
                {
                    column.CssClass += " ui-iggrid--cbox";
                }

                // An explicit Center, Right or Left alignment wins. Any other alignment falls back
                // to the data type: number goes right, bool goes center, and string or date gets
                // nothing. Example: a bool column with Auto alignment gets " ui-iggrid--cbox
                // ui-iggrid--align-center".
                if (column.Alignment == NigColumn.ColumnAlignment.Center)
                {
                    column.CssClass += " ui-iggrid--align-center";
                }
                else if (column.Alignment == NigColumn.ColumnAlignment.Right)
                {
                    column.CssClass += " ui-iggrid--align-right";
                }
                else if (column.Alignment == NigColumn.ColumnAlignment.Left)
                {
                    column.CssClass += " ui-iggrid--align-left";
                }
                else
                {
                    switch (column.DataType)
                    {
                        case "string":
                        case "date":
                            break;
                        case "number":
                            column.CssClass += " ui-iggrid--align-right";
                            break;
                        case "bool":
                            column.CssClass += " ui-iggrid--align-center";
                            break;
                        default:
                            break;
                    }
                }

                // Only shown, rendered, named columns with a non-blank class enter the map. If two
                // columns share a name, the later one overwrites the earlier.
                if (!column.IsHidden && !string.IsNullOrWhiteSpace(column.CssClass) && !string.IsNullOrEmpty(column.ColumnName) &&
                    column.Status != NigColumn.TypeStatus.NoRender)
                {
                    dictClasses[column.ColumnName] = column.CssClass;
                }
            }

            var cssClassesJson = JsonConvert.SerializeObject(dictClasses);

            // Because addCSSColumns is on the left of ||, it runs on every call, so its hidden
            // columns are added even when the map is empty. The JSON is written inside single
            // quotes.
            if (addCSSColumns(_dataView) || dictClasses.Count > 0)
            {
                sbOut.AppendFormat("Nig.StyleInfo['{0}'] = '{1}';", ClientID, cssClassesJson);
            }
        }


        /// <summary>
        /// Adds hidden columns for the row-level CSS column CssCol and for per-column columns named
        /// CssCol_ColumnName. Returns true if any of them exist in the table.
        /// </summary>
        private bool addCSSColumns(DataView _dataView)
        {
            bool render = false;

            // The count is taken before anything is added, so the loop scans only the original
            // columns and not the ones appended here. Example: with CssCol "css", columns A and B,
            // and a table holding "css" and "css_B", it adds "css" and "css_B" and returns true.
            int colcount = Columns.Count;
            NigColumn nigColumn;

            //Condition Css
            if (_dataView.Table.Columns.Contains(CssCol))
            {
                render = true;
                NigColumn csscol = new NigColumn(CssCol, null, NigColumn.TypeStatus.Visible, NigColumn.ColumnAlignment.Auto);
                csscol.ColumnName = CssCol;
                csscol.Status = NigColumn.TypeStatus.AdminHidden;
                Columns.Add(csscol);
            }


            for (int l = 0; l < colcount; l++)
            {
                nigColumn = Columns[l];

                //Condition Css
                if (_dataView.Table.Columns.Contains(CssCol + "_" + nigColumn.ColumnName))
                {
                    render = true;
                    Columns.Add(new NigColumn
                    {
                        ColumnName = CssCol + "_" + nigColumn.ColumnName,
                        Status = NigColumn.TypeStatus.AdminHidden
                    });

                }
            }
            return render;
        }



        #endregion

        #region helper

        /// <summary>
        /// Marks a column NoRender when it is bound but its exact name is missing from the table.
        /// Buttons, unbound columns, header groups and multi-select columns are exempt.
        /// </summary>
        public void checkColumnNames(DataTable dt)
        {
            foreach (var column in Columns)
            {
                if (column.Type != NigColumn.TypeEnum.Button)
                {
                    if (column.Unbound != true && !(column is NigColumnMultiHeaderColumnsGroup) && !(column is NigColumnMultiSelect) && !ContainsColumn(dt.Columns, column.ColumnName))
                    {
                        column.Status = NigColumn.TypeStatus.NoRender;
                    }
                    
                }
            }

        }

        /// <summary>
        /// DataColumnCollection lookup ignores case, so the ordinal comparison adds a
        /// case-sensitive check. Example: the grid name "name" against the table column "Name"
        /// returns false.
        /// </summary>
        private static bool ContainsColumn(DataColumnCollection col, string name)
        {
          
            if (col.Contains(name) && string.CompareOrdinal(col[name].ColumnName, name) == 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Does nothing unless user settings are enabled and a header image URL is set.
        /// </summary>
        private void RenderStateSettingsIconTh(DataTable dt, StringBuilder sb)
        {
            if (!UseUserSettings)
                return;

            if (string.IsNullOrEmpty(_stateHeaderImgUrl))
                return;

            // With single-row selection, no settings column is inserted, but the header scripts
            // below are still emitted.
            if (!Selection || SelectionMode != NigFeatureSelection.SelectionMode.SingleRow)
            {
                Columns.Insert(0, new NigColumn()
                {
                    ColumnName = "userSettings",
                    Title = "",
                    Width = new Unit(25, UnitType.Pixel),
                    Hiding = false,
                    Tooltips = false,
                    Sorting = false,
                    Status = NigColumn.TypeStatus.Disabled,
                    Resizing = false,
                    Filtering = false,
                    AllowUserSetting = false
                });
                // Each row gets "&nbsp;" so the cell renders with content. The name is recorded in
                // _tempColumns so the column can be recognised as temporary.
                var statecol = new DataColumn("userSettings", typeof(string)) { DefaultValue = "&nbsp;" };

                dt.Columns.Add(statecol);
                _tempColumns.Add("userSettings");
            }

            // Trailing semicolons are trimmed from _stateHeaderOnClick because it is embedded
            // inside a quoted string within the pushed array.
            sb.Append("Nig.InitStateHeaderImg.push(new Array(\"" + ClientID + "\",\"" + _stateHeaderImgUrl + "\",\"" + _stateHeaderOnClick.TrimEnd(';') + "\"));");
            #region statefitlerimg

            // This overwrites the field with the clear-filter icon path. After this method runs,
            // _stateHeaderImgUrl no longer holds the settings image URL.
            _stateHeaderImgUrl = @"images/2013/icon/clear_filter.png";
            sb.Append("Nig.InitStateFilterImg.push(new Array(\"" + ClientID + "\",\"" + _stateHeaderImgUrl + "\",\"Nig.clearAllFilter(" + ClientID + ");\"));");

            #endregion
        }

        #region xml origin


        /// <summary>
        /// Prefixes the name with ClientID, for example "grid1_rows" for ClientID "grid1" and the
        /// name "rows".
        /// </summary>
        private string getTableAttributeName(string attrName)
        {
            return this.ClientID + "_" + attrName;
        }



        #endregion

        #endregion
    }
}
