using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Midetec.Core.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using WebApp.ControlModel;
using WebApp.ControlModel.Validation;
using WebApp.Interfaces;
using WebApp.WebPageFramework;
using Midetec.Core;
using PageScriptStorage = WebApp.WebPageFramework.PageScriptStorage;

namespace WebApp.KnockoutControls
{
    public partial class NigGrid : KoBaseControl<GridModel, KoValidator>, INControl
    {
        #region private methods


        private void prepareTreeData(DataTable dt, StringBuilder sb)
        {
            // Tree data is built only when the model is an IGridTreeNode and BuildTree returns a
            // strategy; otherwise nothing is written to sb.
            if (ModelData is IGridTreeNode)
            {
                TreeBuildStrategy strat = _model.BuildTree(dt);
                if (strat != null) // treebuild
                {
                    // set height
                    if (Paging)
                    {
                        // With paging on, the tree grid gets no fixed height.
                        Height = Unit.Empty;
                    }

                    // Tree generation can be disabled, others Tree parent and leaf id column provided might give problem with 
                    // some grids generation example : Para**-Limit1Eintrag-Edit / Para**-PAUmsMeldungenlEintragEinstieg-Edit
                    // SelectionRowSelectorColumnWidth change to 0 fixes issue with row selector column beihaving unexpectedely, when Tree gets enabled for some browsers
                    if (!DisableTree)
                    {
                        // set width for selection col
                        if (Selection)
                        {
                            SelectionRowSelectorColumnWidth = Unit.Empty;
                        }
                        // prepare tree column if used
                        NigColumnTree nigColumnTree = null;
                        // Only the first NigColumnTree gets the template; any others are left
                        // alone.
                        for (int i = 0; i < Columns.Count; i++)
                        {
                            NigColumn col = Columns[i];
                            if (col is NigColumnTree)
                            {
                                nigColumnTree = (NigColumnTree) col;
                                break;
                            }
                        }

                        if (nigColumnTree != null)
                        {
                            nigColumnTree.SetTemplate(strat.KeyColName, strat.EbeneColName, strat.NodeTypeColname, ClientID);
                        }

                        // add columns requred for building tree to columns, so that render function can run and style TreeItem according to leaf type
                        if (Column(strat.KeyColName) == null)
                        {
                            Columns.Add(new NigColumn { ColumnName = strat.KeyColName, Status = NigColumn.TypeStatus.AdminHidden});
                        }
                        if (Column(strat.EbeneColName) == null)
                        {
                            Columns.Add(new NigColumn { ColumnName = strat.EbeneColName, Status = NigColumn.TypeStatus.AdminHidden });
                        }
                        if (Column(strat.NodeTypeColname) == null)
                        {
                            Columns.Add(new NigColumn { ColumnName = strat.NodeTypeColname, Status = NigColumn.TypeStatus.AdminHidden });
                        }
                    }

                    //DATA FOR TREE
                    ReadOnlyCollection<IGridTreeNode> children = ((IGridTreeNode) _model).Children;
                    var serializer = new JsonSerializer
                                     {
                                         NullValueHandling = NullValueHandling.Ignore,
                                         ObjectCreationHandling = ObjectCreationHandling.Replace,
                                         MissingMemberHandling = MissingMemberHandling.Ignore,
                                         ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
                                         StringEscapeHandling = StringEscapeHandling.EscapeHtml,
                                     };
                    using (var sw = new StringWriter())
                    using (var jsonWriter = new JsonTextWriter(sw)
                                            {
                                                Formatting = Formatting.None,
                                                QuoteName = false
                                            })
                    {
                        // QuoteName=false writes unquoted property names. That is valid as a
                        // JavaScript object literal inside the script but is not strict JSON.
                        serializer.Serialize(jsonWriter, children);
                        sb.AppendFormat("Nig.gridTrees['{0}'] = {1};", ClientID, sw.ToString());
                        jsonWriter.Close();
                        sw.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Walks ImageList in order. The first entry whose SelectedVal equals the cell text and has
        /// an image for col.ImageSize wins at once. If none matches, the last "*" entry with an
        /// image is used, and its css and loc values stay in the out parameters. Returns empty when
        /// nothing fits.
        /// </summary>
        private string getImagePathDetails(DataRow dr, NigColumnImage col, out string cssClass, out string locAttr)
        {
            //NOTE: bool dr[colname] is in boolean form while NigImagePath.SelectedValue=="false"/"true" is in String form
            cssClass = String.Empty;
            locAttr = String.Empty;
            if (col.ImageList != null)
            {
                // store "*" value path (defalt value for theimage in case no imagepath is found for the value)
                var defaultImagePath = "";
                foreach (var imgPath in col.ImageList)
                {
                    // unbound colums with image vs columns with values in dr ,If it is column with image only, will not be in datarow "dr" so search fails in below if condition
                    if (col.Unbound != true)
                    {
                        // gets value from datarow for imagepath "Condition column + selectedValue +cssClass,map path"
                        var drColumnVal = dr[col.ColumnName]?.ToString();
                        // handles bool and nullable values, convert bool to lowercase string 
                        if (dr[col.ColumnName] is bool)
                        {
                            drColumnVal = drColumnVal?.ToLower();
                            imgPath.SelectedVal = imgPath.SelectedVal?.ToLower();
                        }
                        if (imgPath.SelectedVal == drColumnVal)
                        {
                            // store 'selected value image path' if image path exist
                            var matchedImgPath = imgPath.GetImagePath((int)col.ImageSize);
                            if (string.IsNullOrEmpty(matchedImgPath) == false)
                            {
                                if (string.IsNullOrEmpty(imgPath.CssClass) == false)
                                {
                                    cssClass = imgPath.CssClass;
                                }

                                if (string.IsNullOrEmpty(imgPath.LocAttribut) == false)
                                {
                                    locAttr = imgPath.LocAttribut;
                                }
                                return matchedImgPath;
                            }
                        }
                    }
                    // gets value for imagepath "default *,cssclass,map path"
                    // "*"value similar to "default" option has the minimum priority so always it should be the last Imagepath in the lidt
                    if (imgPath.SelectedVal == "*")
                    {
                        var imgPathFromList = imgPath.GetImagePath((int)col.ImageSize);
                        if (string.IsNullOrEmpty(imgPathFromList) == false)
                        {
                            if (string.IsNullOrEmpty(imgPath.CssClass) == false)
                            {
                                cssClass = imgPath.CssClass;
                            }

                            if (string.IsNullOrEmpty(imgPath.LocAttribut) == false)
                            {
                                locAttr = imgPath.LocAttribut;
                            }
                            defaultImagePath = imgPathFromList;
                        }
                    }
                }
                if (!string.IsNullOrEmpty(defaultImagePath))
                {
                    return defaultImagePath;
                }
            }
            //no path or value found in column of DataRow
            return String.Empty;
        }

        private void renderBuildAndSettingScript(DataTable dt, StringBuilder sbOut)
        {
            // render build configuration
            ApplyUiGridAndColumnsSettings(dt, sbOut);

            // %%GLOBALSETTINGS%% is replaced further down with the serialized settings object.
            var sb = new StringBuilder("$j('#" + ClientID + "').igGrid( %%GLOBALSETTINGS%% );");
            //all configuraiton from _nigSettings serialize to json
            var serializer = new JsonSerializer
                             {
                                 NullValueHandling = NullValueHandling.Ignore,
                                 ObjectCreationHandling = ObjectCreationHandling.Replace,
                                 MissingMemberHandling = MissingMemberHandling.Ignore,
                                 ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
                                 StringEscapeHandling = StringEscapeHandling.EscapeHtml
                             };
            StringWriter sw;
            string json;
            using ((sw = new StringWriter()))
            using (var jsonWriter = new JsonTextWriter(sw)
            {
                QuoteName = false,
                Formatting = Formatting.None
            })
            {
                serializer.Serialize(jsonWriter, settings);
                json = sw.ToString();
                jsonWriter.Close();
                sw.Close();
            }

            var configuration = new StringBuilder(sb.Replace("%%GLOBALSETTINGS%%", json).ToString());
            //adds configuration script and resources to javascript loader
            var loader = new IgLoader();
            // The edit-mode script is added to the loader before the grid configuration, so it is
            // in place before the grid is built.
            if (IsEditMode && _editModeKeys.Count > 0)
            {
                string cellEditModuleConfig;
                using (StringWriter sw1 = new StringWriter())
                using (var jsonWriter = new JsonTextWriter(sw1)
                                        {
                                            QuoteName = false,
                                            Formatting = Formatting.None
                                        })
                {
                    serializer.Serialize(jsonWriter, _editModeKeys);
                    cellEditModuleConfig = sw1.ToString();
                    cellEditModuleConfig = "midetecEditMode.gridSettings[\"" + ID + "\"] = " + cellEditModuleConfig + ";";
                    jsonWriter.Close();
                    sw1.Close();
                }

                loader.Controls.Add(cellEditModuleConfig);
            }

            // The resource name chains every feature name. Example: features Paging and Sorting
            // give "igGrid.Paging.Sorting".
            var features = settings.Features.Aggregate("igGrid",
                                                        (current, feature) => current + "." + feature.Name);
            loader.Resources.Add(features);
            if (_loadComboRes)
            {
                loader.Resources.Add("igCombo");
            }
            loader.Controls.Add(configuration.ToString());
            loader.Locale = _sprache;
            loader.Regional = _sprache;
            loader.renderLoader(sbOut, Page); // renders IgLoader settings on IgLoader.WebGridSettingsJs
        }

        //No data available msg
        private void renderTableDummy(HtmlTextWriter writer)
        {
            writer.WriteBeginTag("table");
            writer.WriteAttribute("id", ClientID);
            writer.WriteAttribute("class", "dn-gridinit");
            writer.Write(">");
            writer.WriteEndTag("table");

            //sets the height of the grid
            PageScriptStorage.registerScript("Nig.setGridOnPage('" + ClientID + "');");
        }
        /// <summary>
        /// Renders the hidden search input element.
        /// </summary>
        /// <param name="writer">The HtmlTextWriter to write to</param>
        private void RenderInputSearch(HtmlTextWriter writer)
        {
            writer.WriteBeginTag("input");
            writer.WriteAttribute("type", "hidden");
            // value binding
            var  compositeKey = ((ControlModelBase)ModelData).CompositeKey;
            if (!string.IsNullOrEmpty(compositeKey))
            {
                var attrValue = GetStandardDataBindings("value", compositeKey, "val");
                writer.WriteAttribute("data-bind", attrValue.ToString());
            }
            writer.WriteAttribute("id", getTableAttributeName("search"));
            writer.WriteAttribute("name", getTableAttributeName("search"));
            if (SelectedItem != null)
            {
                writer.WriteAttribute("value", SelectedItem);
            }
            writer.Write(" />");
        }
        /// <summary>
        /// Renders the tansaction status grid element.
        /// </summary>
        /// <param name="writer">The HtmlTextWriter to write to</param>
        private void RenderInputTransaction(HtmlTextWriter writer)
        {
            writer.WriteBeginTag("input");
            writer.WriteAttribute("type", "hidden");
            writer.WriteAttribute("id", getTableAttributeName("transactions"));
            // value binding 
            var compositeKey = ((ControlModelBase)ModelData).CompositeKey;
            if (!string.IsNullOrEmpty(compositeKey))
            {
                var attrValue = GetStandardDataBindings("value", compositeKey, "gridData");
                writer.WriteAttribute("data-bind", attrValue.ToString());
            }
            // end of value binding            
            writer.WriteAttribute("name", getTableAttributeName("transactions"));
            writer.Write("/>");
        }

        private DataTable prepareDataSourceTable(DataView dv)
        {
            // ToTable copies only the rows and columns of the view and does not keep the primary
            // key, which is why the key columns are set again from the source table.
            var dtCopy = dv.ToTable();

            var removeList = new List<String>(); //columnames to be removed from dtCopy
            DataColumn[] primaryKeys = new DataColumn[dv.Table.PrimaryKey.Length];
            for (var i = 0; i < primaryKeys.Length; i++)
            {
                primaryKeys[i] = dtCopy.Columns[dv.Table.PrimaryKey[i].ColumnName];
            }
            dtCopy.PrimaryKey = primaryKeys; //fix  because of: "Failed to enable constraints. One or more rows contain values violating non-null, unique, or foreign-key constraints"
            //Collect all unused columns to be deleted
            foreach (DataColumn dc in dtCopy.Columns)
            {
                string colName = dc.ColumnName;
                NigColumn nigCol = Column(colName);
                if (nigCol == null) 
                {
                        removeList.Add(colName); //hide columns which are not mentioned in columnlist
                }
                else if (nigCol.Status == NigColumn.TypeStatus.NoRender)
                {
                    removeList.Add(colName);
                }
            }
            // Primary key columns stay even when they are hidden or unlisted, because the client
            // grid and selection find rows by key.
            for (var i = 0; i < primaryKeys.Length; i++)
            {
               removeList.Remove(primaryKeys[i].ColumnName); //remove primary key col from removeList
            }

            //Remove unused columns
            for (var i = 0; i < removeList.Count; i++)
            {
                dtCopy.Columns.Remove(removeList[i]);
            }
            // AcceptChanges sets every row to Unchanged, so the serialized copy no longer shows
            // added, changed or deleted states.
            dtCopy.AcceptChanges();
            return dtCopy;
        }

        /// <summary>
        /// Returns table of rows
        /// - merging dts with model data
        /// - filtering with RowFilter
        /// - sortirng with SortExpression
        /// - paging
        /// </summary>
        /// <param name="rpo"></param>
        /// <param name="totalRowsCount">how many rows in source, before paging, after filtering</param>
        /// <param name="onInitRender">only in mthod GetDataSourceTable() - generally in ASP.net page RenderBegin()</param>
        /// <returns></returns>
        private DataTable GetFilteredAndSortedRowsMindingPageingAsDataTable (DataTable dtOrigModel, out int totalRowsCount, GetDataSourceOptions rpo = null, bool onInitRender = false)
        {
            // Options
            var remoteRowSkip = 0;
            var remoteTopRows = -1;

            //Prepare RowView and add filtering and sorting
            DataView dvModel = dtOrigModel.DefaultView;

            var savedOrigFilter = dvModel.RowFilter;
            var savedOrigSorting = dvModel.Sort;



            //Add combo filtering to a copied table if needed (removed in getDataSource method)
            if (rpo != null && rpo != GetDataSourceOptions.Default)
            {
                // Lookup-text filtering needs an extra column, so from here on dvModel can point
                // to a copied table; the restore at the end of this method then acts on that copy
                // and not on the model's view.
                dvModel = AddComboRemoteFilteringColumnsToCopiedDatatable(dvModel, rpo);
            }
            

            // combine filter with this filters - used for pk of details set!
            var filter = savedOrigFilter;
            // RowFilter is added only when the view filter does not already contain it as text, so
            // repeated calls do not keep adding the same "AND" clause to the shared DefaultView.
            if (string.IsNullOrEmpty(RowFilter) == false && !savedOrigFilter.Contains(RowFilter))
            {
                filter = string.IsNullOrEmpty(savedOrigFilter)
                             ? RowFilter
                             : savedOrigFilter + " AND " + RowFilter;
            }
            var sorting = savedOrigSorting;
            if (!string.IsNullOrEmpty(SortExpression))
            {
                sorting = SortExpression;
            }

            // The filter is set before mergeCols is decided so that dvModel.Count checks the
            // filtered rows; the remote filter and sort are set afterwards.
            dvModel.RowFilter = filter;

            // Cell merging enabled : Precondition rows are ordered by CellMergeGroupingColumn so order by not required, if not ordered because of some reason then database will handle the order
            var mergeCols = false;
            if (string.IsNullOrEmpty(CellMergeGroupingColumn) == false &&
                dvModel.Table.Columns.Contains(CellMergeGroupingColumn) && dvModel.Count > 0)
            {
                mergeCols = true;
            }

            //paging
            if (rpo != null && rpo != GetDataSourceOptions.Default)
            {
                remoteRowSkip = rpo.RowSkip;
                remoteTopRows = rpo.PageSize;

                //Add PagingFilter into to DataView.RowFilter (filtering is cheaper on DataView then in CopyToTable())
                if (string.IsNullOrEmpty(rpo.Filter) == false)
                {
                    filter = !string.IsNullOrEmpty(filter) ? filter + " and " + rpo.Filter : rpo.Filter;
                }

                //Add PagingSorting into DataView.RowSort
                if (string.IsNullOrEmpty(rpo.Orderby) == false)
                {
                    if (mergeCols)
                    { 
                        // The client sort comes first and the grouping column is added after it,
                        // so the rows of one group stay next to each other within equal sort keys;
                        // the saved SortExpression is dropped in this case.
                        sorting = rpo.Orderby + ", " + CellMergeGroupingColumn; // Cell merging enabled : Precondition rows are ordered by CellMergeGroupingColumn.
                    }
                    else
                        sorting = !string.IsNullOrEmpty(sorting) ? sorting + ", " + rpo.Orderby : rpo.Orderby;
                }
            }
            dvModel.Sort = sorting;
            dvModel.RowFilter = filter;
            // totalRowsCount counts rows after every filter but before paging; merge mode replaces
            // it with a group count further down.
            totalRowsCount = dvModel.Count;
            
            //preselect records based on selected key - depending on grid paging setting
            if (SelectedItem != null && SelectedItem.Length > 0 )
            {
                // SelectedItem is a '|' separated list of primary key strings. It is cut down to
                // the keys still visible after filtering, and only the first primary key column is
                // compared. Example: "a|b|c" with only a and c visible becomes "a|c".
                string[] selItems = SelectedItem.Split('|');
                List<string> selItemsInCurrentPage = new List<string>();
                List<string> visibleList = new List<string>();

                DataColumn pkC = null;
                foreach (DataColumn col in dvModel.Table.PrimaryKey)
                {
                    pkC = col;
                    break;
                }
                visibleList.AddRange(dvModel.Cast<DataRowView>().Select(dr => dr[pkC.ColumnName].ToString()));
                selItemsInCurrentPage.AddRange(selItems.Where(s => visibleList.Contains(s)));
                SelectedItem = string.Join("|", selItemsInCurrentPage.ToArray());

                if (rpo != null)
                {
                    if (rpo.GridCurrentPageSelectedPKs != null)
                    {
                        // The selected keys the client sent for its current page are cut down to
                        // the same visible set, so the metadata sent back names only rows that
                        // still match the filter.
                        List<string> gridOldPks = rpo.GridCurrentPageSelectedPKs.ToList<string>();
                        rpo.GridCurrentPageSelectedPKs = new List<string>();
                        foreach (var g in gridOldPks)
                        {
                            if (selItemsInCurrentPage.Contains(g))
                                rpo.GridCurrentPageSelectedPKs.Add(g);
                        }
                    }
                }
            }


           
            // calculate total cound from cnb time slots filtered
            if (mergeCols)
            {
                // With merged cells the total counts distinct CellMergeGroupingColumn values, not
                // rows, so paging counts each group as one record. Example: 6 rows holding the
                // grouping values A,A,B,C,C,C give a total of 3.
                totalRowsCount = dvModel.ToTable().AsEnumerable().Select(r => r[CellMergeGroupingColumn]).Distinct().Count();
            }
           
            // A skip at or past the filtered total would return an empty page, so the grid goes
            // back to the first page, on the render as on a remote paging request. Example: skip
            // 40 with 35 rows gives skip 0 and page index 0.
            if (remoteRowSkip >= totalRowsCount)
            {
                remoteRowSkip = 0;
            }
            //copy to resulting table - use remote PagingPageSize or just try to show all rows 
            //in case remote paging - remember to add InitPageSize and currentIndex
            if (onInitRender && rpo != null && rpo != GetDataSourceOptions.Default)
            {
                PagingPageSize = remoteTopRows;

                // Integer division gives the page index. Example: skip 50 with page size 25 gives
                // page 2.
                PagingCurrentPageIndex = remoteRowSkip / PagingPageSize;
            }

            // find page index to be selected - it means currently exist one selected row which can not be on current page
            if (onInitRender && Paging && PagingRemote)
            {
                //preselect records based on selected key - depending on grid paging setting
                if (Selection && SelectionSetRowByPds && !string.IsNullOrEmpty(SelectedItem) && dvModel.Count > 0 &&
                    ConvertEx.GuidFromString(SelectedItem) != Guid.Empty)
                {
                    int index = 0;
                    try
                    {
                        // Rows.Find uses the table's primary key and throws when there is none or
                        // the key types do not match; the empty catch keeps index 0 in that case,
                        // which leads to the first page.
                        var selectedRow = dvModel.Table.Rows.Find(SelectedItem);
                        if (selectedRow != null)
                        {
                            for (int i = 0; i < dvModel.Count; i++)
                            {
                                if (dvModel[i].Row == selectedRow)
                                {
                                    index = i;
                                    break;
                                }
                            }
                        }
                    }
                    catch
                    {
                    }
                    finally
                    {
                        if (index < 0)
                        {
                            index = 0;
                        }
                    }

                    // The selected row's position in the sorted and filtered view picks its page.
                    // Example: position 57 with page size 25 gives page 2.
                    PagingCurrentPageIndex = index / PagingPageSize;
                }

                if (PagingCurrentPageIndex != null)
                {
                    // The skip is worked out again from the page index, so the rows copied are
                    // those of the page that holds the preselected row and not the requested
                    // offset.
                    remoteRowSkip = ((int)PagingCurrentPageIndex) * PagingPageSize;
                }   
                
            }

            // Clone copies only the schema, keys included, so ImportRow below keeps the row values
            // and RowState of the source rows.
            DataTable resultTable = dtOrigModel.Clone();
            //copy rows 
            var combRows = new Dictionary<int, List<DataRow>>();
            if (mergeCols)
            {
                // Groups are cut wherever the grouping value changes between neighbouring rows, so
                // rows must already be ordered by CellMergeGroupingColumn; a value that shows up
                // again after a different one opens a new group. Example: A,A,B,A gives groups
                // 0:[A,A], 1:[B], 2:[A].
                var combRow = "";
                int combCurr = -1;
                foreach (DataRowView dr in dvModel)
                {
                    if (dr.Row[CellMergeGroupingColumn].ToString() != combRow)
                    {
                        combRows.Add(++combCurr, new List<DataRow>() { dr.Row });
                        combRow = dr.Row[CellMergeGroupingColumn].ToString();
                    }
                    else
                    {
                        combRows[combCurr].Add(dr.Row);
                    }
                }
            }
            // In merge mode every index below means a group, not a row, so skip and page size
            // count groups and one page can hold more rows than PagingPageSize.
            int dvCount = mergeCols ? combRows.Count :  dvModel.Count;
            //copy rows based on virtual count and pageing
            if (Paging && PagingRemote)
            {
                // -1 means no page size came from the request, so the grid's own PagingPageSize is
                // used.
                if (remoteTopRows == -1)
                {
                    remoteTopRows = PagingPageSize;
                }
                //remote paging should end on row skip + rowsnumber or whole dvCount when less records
                int endidx = remoteRowSkip + remoteTopRows < dvCount ? remoteRowSkip + remoteTopRows : dvCount;
                //going only threw remote tooRows but cannot be behind dvCount
                for (int i = remoteRowSkip; i < endidx; ++i)
                {
                    if (i >= dvCount)
                    {
                        break;
                    }
                    if (!mergeCols)
                    {                        
                        resultTable.ImportRow(dvModel[i].Row);
                            //copy all, .CopyToTable() is in better performance
                    }
                    else
                    {
                        foreach (DataRow dr in combRows[i])
                        {
                            resultTable.ImportRow(dr);
                        }                        
                    }
                }
            }
            else
            {
                // going threw all dvModel rows coppy only dvCount (number of rows to coppy) rows to target
                for (int i = 0; i < dvCount; ++i)
                {
                    if (i >= dvCount)
                    {
                        break;
                    }
                    if (!mergeCols)
                    {
                        resultTable.ImportRow(dvModel[i].Row);
                        // copy all, .CopyToTable() is in better performance
                    }
                    else
                    {
                        foreach (DataRow dr in combRows[i])
                        {
                            resultTable.ImportRow(dr);
                        }
                    }
                }
            }

           
            // The shared DefaultView of the model table gets its original filter and sort back, so
            // later readers of the table are not affected by this call. The combo copy made above
            // is a separate view and is not touched.
            dvModel.Sort = savedOrigSorting;
            dvModel.RowFilter = savedOrigFilter;
           

            return resultTable;
        }

        /// <summary>
        /// Adds new combo name column to datatable so that when filtering is "smart" we also do filtering on combo virage (term)
        /// e.g. ProductCategoryId = 1 (Bike), also filter rows as ProductCategoryIdFilterableCombo = 'Bike'
        /// </summary>
        /// <param name="dvToSerialize"></param>
        /// <param name="rpo"></param>
        /// <returns></returns>
        private DataView AddComboRemoteFilteringColumnsToCopiedDatatable(DataView dvToSerialize, GetDataSourceOptions rpo)
        {
            DataView dvOut = dvToSerialize;
            if (rpo.FilteringExpression != null)
            {
                // if any combo filterable column exist
                if ( rpo.FilteringExpression.Values.FirstOrDefault(e => e.IsCombo == true) != null)
                {
                    foreach (var k in rpo.FilteringExpression)
                    {
                        if (k.Value.IsCombo == true)
                        {
                            NigColumn col = Column(k.Key);
                            if (col != null && dvToSerialize.Table.Columns.Contains(col.ColumnName))
                            {
                                var cols = GetComboMetaDataDictionary(col);

                                // Every combo column in the filter makes a new copy of the current
                                // view, so several combo filters pile up their text columns on the
                                // last copy, which dvOut then holds.
                                DataTable dt = dvOut.ToTable();
                                String comboColumnName = NigFeatureFiltering.FilteringComboColumnName(col.ColumnName, k.Value);
                                if (!dt.Columns.Contains(comboColumnName))
                                {
                                    dt.Columns.Add(new DataColumn(comboColumnName, typeof(String)));
                                }

                                foreach (DataRow drRow in dt.Rows)
                                {
                                    var val = drRow[col.ColumnName];
                                    // Lookup keys are compared as boxed objects, so the cell type
                                    // has to equal the parent key type; an Int32 cell does not
                                    // match an Int64 key. Values that are missing or do not match
                                    // get an empty string, so a filter on the text simply does not
                                    // match them.
                                    if (cols.ContainsKey(val))
                                    {
                                        drRow[comboColumnName] = string.Format("{0}", cols[val]);
                                    }
                                    else
                                    {
                                        drRow[comboColumnName] = "";
                                    }
                                }

                            dvOut = dt.DefaultView;
                            }
                        }
                    }
                }
                
            }
            return dvOut;
        }

        /// <summary>
        /// Maps each parent row's value field to its ComboItemText. When ComboParentTable is in
        /// both sets, the metadata set is used and the data set is skipped. A repeated value
        /// overwrites the earlier text, and a missing table gives an empty dictionary.
        /// </summary>
        public Dictionary<Object,Object> GetComboMetaDataDictionary(NigColumn col)
        {
            Dictionary<Object, Object> o = new Dictionary<Object, Object>();
            
            DataSet mds = _model.GridModelMetaDataSet;
            //find parent table, scan for metadataset first since this colums have highest priority
            DataSet ds = _model.GridModelDataSet;
            
            if (mds.Tables.Contains(col.ComboParentTable))
            {
                for (int i = 0; i < mds.Tables[col.ComboParentTable].Rows.Count; i++)
                {
                    // With no ComboValueColumn the first primary key column is used; a parent
                    // table with no primary key would throw here.
                    var valueField = col.ComboValueColumn ?? mds.Tables[col.ComboParentTable].PrimaryKey[0].ColumnName;
                    o[mds.Tables[col.ComboParentTable].Rows[i][valueField]] = mds.Tables[col.ComboParentTable].Rows[i][col.ComboItemText];
                }
            }
            else if (ds.Tables.Contains(col.ComboParentTable))
            {
                for (int i = 0; i < ds.Tables[col.ComboParentTable].Rows.Count; i++)
                {
                    var valueField = col.ComboValueColumn ?? ds.Tables[col.ComboParentTable].PrimaryKey[0].ColumnName;
                    o[ds.Tables[col.ComboParentTable].Rows[i][valueField]] = ds.Tables[col.ComboParentTable]
                        .Rows[i][col.ComboItemText];
                }
            }

            return o;
        }

        private string buildJSONDataSource(DataView _dataView, StringBuilder sb, int totalRowsCount)
        {
            // The data is placed in a global variable named after the server ID, and
            // settings.DataSource refers to it by that name, so two grids with the same ID would
            // overwrite each other.
            sb.Append(HttpUtility.JavaScriptStringEncode(" var DataSource" + ID + "= "));
            //serialize datatable data
            if (Paging && PagingRemote)
            {
                sb.Append(generateRemotePagingJSON(totalRowsCount, _dataView));
            }
            else
            {
                sb.Append(serializeDataTable(prepareDataSourceTable(_dataView), true));
            }
            // Temporary columns added for this rendering are removed from the source table after
            // serializing, so they do not stay in the model.
            foreach (var col in _tempColumns)
            {
                if (_dataView.Table.Columns.Contains(col))  _dataView.Table.Columns.Remove(col);
            }
            sb.Append(HttpUtility.JavaScriptStringEncode(" ;"));
            settings.DataSource = "DataSource" + ID;
            return sb.ToString();
        }
       
        #endregion 

        /// <summary>
        /// Returns a datatable with gridmodel.GridModelDataSet datatable filtered depending in RowFilter value provided (KimGrid specific property)
        /// </summary>
        /// <returns></returns>
        public DataTable GetDataSourceTable()
        {
            return GetDataSourceTable(out var dummy);
        }

        public DataTable GetDataSourceTable(out int totalRowsCount, GetDataSourceOptions rpo = null)
        {
            DataTable dtModel = _model.GridModelDataSet.GetTable(((ControlModelBase)_model).DataObjekt);
            
            SetSavedRpoToPds(rpo);


            DataTable dt = GetFilteredAndSortedRowsMindingPageingAsDataTable(dtModel, out totalRowsCount, rpo);
            SaveSelectionToRpo(rpo, dt, dtModel);
            GroupColumnsTempAdd();
            checkColumnNames(dt);
            if (SelectionEnableCheckBoxes)
            {
                renderSelectionCol(dt.DefaultView);
            }
            renderEnabledRowCondition(dt.DefaultView);
            renderDeleteRowCondition(dt.DefaultView);
            renderEnabledColConditions(dt.DefaultView);
            prepareEditColumn(dt);
            prepareRowHistoryCss(dt);
            prepareImageList(dt);
            addCSSColumns(dt.DefaultView);// adding css columns from pds metadata, added conditionally based on the language "CSSClasses" in navgridcolumns for respective csss
            prepareMultiSelect(dt);

            // build tree
            StringBuilder sb = (rpo != null && rpo.SbBuildTree != null) ? rpo.SbBuildTree : new StringBuilder();
            prepareTreeData(dt, sb);
            ApplyUiGridAndColumnsSettings(dt, null);

            return dt;
        }

        /// <summary>
        /// Returns only filtered and sorted pagedata rows merged and rowfiltered with original data.
        /// WARNING: Cannot handle selected rows in multi grid environmnet - e.g. when two grids bound to sam PDS. Use getDataSourceJSON().
        /// </summary>
        /// <param name="rpo">Options how grid data should be returned by the server.</param>
        public string getDataSourceJSON(GetDataSourceOptions rpo = null, NullValueHandling nullValue = NullValueHandling.Ignore)
        {
            if (rpo == null)
            {
                rpo = GetDataSourceOptions.Default;
            }

            // otherwise get all rows back sothat all are in response later when a paging button is pressed
            if (Paging && PagingRemote && rpo.IsRemotePagingAjaxCall == false && rpo.IsAjaxResponseUpdateGridRow == false)
            {
                return "{}"; // json empty object, so that jquery callbacj does not produce errors
            }

            DataTable dtModel = _model.GridModelDataSet.GetTable(((ControlModelBase)_model).DataObjekt);

            int dummy;
            using (DataTable dt = GetDataSourceTable(out dummy, rpo))
            {
                var dv = dt.DefaultView;

                //serialize datatable
                var json = "";
                if (rpo.IsRemotePagingAjaxCall)
                {
                    if (dummy > 0 && Paging && PagingRemote)
                    {
                        // When the database does the paging, its total count column in the first
                        // model row replaces the local count.
                        if (!String.IsNullOrEmpty(DBPagingTotalCountColumn) && dtModel.Columns.Contains(DBPagingTotalCountColumn))
                            dummy = (int)dtModel.Rows[0][DBPagingTotalCountColumn];
                    }
                    if (rpo.GetOnlyAllPks == false) // otherwise we have only already checked records anyway, but except paging done with another grid on the same page
                    {
                        json = generateRemotePagingJSON(dummy, dv, rpo); // copy table so that we can get it filtered in different way
                    }
                    else
                    {
                        List<string> pks = new List<string>();
                        JObject jsonObject = new JObject();
                        if ((Page as IVController_All).Ticket[Page.Request.QueryString["dtstrg"]] is IPageDataStorage)
                        {
                            DataColumn pkC = null;
                            // The loop keeps the last primary key column, unlike the selection
                            // code above, which takes the first.
                            foreach (DataColumn col in dt.PrimaryKey)
                            {
                                pkC = col;
                            }

                            if (pkC != null)
                            {
                                // Only rows whose SCB_Grid column is 1 are returned as checked
                                // keys, joined with '|'.
                                foreach (DataRow r in dt.DefaultView.ToTable().Select("SCB_Grid = 1"))
                                {
                                    pks.Add(r[pkC.ColumnName].ToString());
                                }
                            }
                        }

                        jsonObject["pks"] = string.Join("|", pks.ToArray());
                        json = jsonObject.ToString();
                    }
                }
                else
                {
                    GroupColumnsTempAdd();
                    if (nullValue == NullValueHandling.Include)
                    {
                        foreach (NigColumn col in Columns)
                        {
                            if (col.DataType == "string")
                            {
                                // The empty-string fix runs only for a single-row view, for row
                                // adding over ajax with nulls included.
                                if (dv.Count == 1)
                                {
                                    if (string.IsNullOrEmpty(String.Format("{0}", dv[0][col.ColumnName])))
                                    {
                                        dv[0][col.ColumnName] = "";//bug fix igGrid add record causes delete to first cell
                                    }
                                }
                            }
                        }
                    } // fix CUU-1202 row adding with ajax 01.0 serialization is this case requires that null values in grid are serialized as "\"" in json

                    json = serializeDataTable(prepareDataSourceTable(dv), true, nullValue); // copy table so that we can get it filtered in different way
                    GroupColumnsTempRemove();
                }

                return json;
            }
        }

        /// <summary>
        /// Put response data into object and returns serialized data to json string
        /// </summary>
        /// <param name="totalRowsCount"></param>
        /// <param name="dvToSerialize"></param>
        /// <param name="rpo"></param>
        /// <returns></returns>
        private string generateRemotePagingJSON(int totalRowsCount, DataView dvToSerialize, GetDataSourceOptions rpo = null)
        {
            string json = "";

            GroupColumnsTempAdd();

            bool hasSelection = SelectedItem != null && SelectedItem.Length > 0;
            string selectedItems = SelectedItem ?? String.Empty;
            if (rpo != null && hasSelection)
            {
                // When a selection exists and options are given, the metadata reports only the
                // selected keys on this page, not the whole SelectedItem list.
                selectedItems = string.Join("|", rpo.GridCurrentPageSelectedPKs);
            }

            using (var output = new RemotePagingGridRespone()
                       {
                           Records = prepareDataSourceTable(dvToSerialize),//clean dataTable for render
                           TotalRecordsCount = totalRowsCount,
                           Metadata = new MetaDataObjekt()
                                      {
                                          HasSelection = hasSelection,
                                          SelectedItems = selectedItems
                                      }
                       })
            {
                var serializer = new JsonSerializer
                                 {
                                     NullValueHandling = NullValueHandling.Ignore,
                                     ObjectCreationHandling = ObjectCreationHandling.Replace,
                                     MissingMemberHandling = MissingMemberHandling.Ignore,
                                     DateTimeZoneHandling = DateTimeZoneHandling.Utc, //WT... Needed to maintain UTC
                                     DateFormatHandling = DateFormatHandling.IsoDateFormat,
                                     ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
                                     StringEscapeHandling = StringEscapeHandling.EscapeHtml
                                 };
                serializer.Converters.Add(new MidetecDataTableConverter()
                {
                    NigColumns = Columns
                });

                using (StringWriter sw1 = new StringWriter())
                using (var jsonWriter = new JsonTextWriter(sw1)
                                        {
                                            QuoteChar = '\"',
                                            Formatting = Formatting.None
                                        })
                {
                    serializer.Serialize(jsonWriter, output);
                    // The temporary group columns are removed right after serializing and before
                    // the text is read, because Records is taken from the view and holds its own
                    // copy.
                    GroupColumnsTempRemove();
                    json = sw1.ToString();
                    jsonWriter.Close();
                    sw1.Close();
                }
            }
            return json;
        }

        private string serializeDataTable(object dt, bool checkAndCleanColumns = false, NullValueHandling nullValue = NullValueHandling.Ignore)
        {
            var type = dt.GetType();
            var serializer = new JsonSerializer
                             {
                                 NullValueHandling = nullValue,
                                 ObjectCreationHandling = ObjectCreationHandling.Replace,
                                 MissingMemberHandling = MissingMemberHandling.Ignore,
                                 DateTimeZoneHandling = DateTimeZoneHandling.Utc, //WT-... Needed to maintain UTC
                                 DateFormatHandling = DateFormatHandling.IsoDateFormat,
                                 ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
                                 StringEscapeHandling = StringEscapeHandling.EscapeHtml
                             };
            // A DataTable with checkAndCleanColumns uses the grid-aware converter and gets only
            // the NigColumns; other objects use the standard Json.NET converters or the default
            // serialization.
            if (type == typeof(DataTable) & checkAndCleanColumns)
            {
                serializer.Converters.Add(new MidetecDataTableConverter()
                {
                    NigColumns = Columns
                });
            }
            else if (type == typeof(DataTable) && !checkAndCleanColumns)
            {
                serializer.Converters.Add(new Newtonsoft.Json.Converters.DataTableConverter());
            }
            else if (type == typeof (DataSet))
            {
                serializer.Converters.Add(new Newtonsoft.Json.Converters.DataSetConverter());
            }
            using (var sw = new StringWriter())
            using (var jsonWriter = new JsonTextWriter(sw)
                                    {
                                        QuoteChar = '\"',
                                        Formatting = Formatting.None
                                    })
            {
                serializer.Serialize(jsonWriter, dt);
                string json = sw.ToString();
                jsonWriter.Close();
                sw.Close();

                return json;
            }
        }
        #region public methods

        public static string GetRemotePagingDataViewFilter(string oDataFilter)
        {
            var parser = new RemotePagingFilteringODataParser();
            return parser.Parse(oDataFilter);
        }

        /// <summary>
        /// Also hands back the parsed filter entries by column, which
        /// AddComboRemoteFilteringColumnsToCopiedDatatable uses to find combo columns.
        /// </summary>
        public static string GetRemotePagingDataViewFilter(string oDataFilter, out Dictionary<string, NigFeatureFiltering.NigFilteringTypeWithExpression> filteringExpression, NigGrid grid)
        {
            var parser = new RemotePagingFilteringODataParser();
            parser.Grid = grid;
            var filteringExp = parser.Parse(oDataFilter);
            filteringExpression = parser.FilteringExpression;
            return filteringExp;
        }
        #endregion
    }
}
