/*
 * Turns a DataTable and the grid control's own properties into the client grid configuration held
 * in settings, then emits JavaScript setup statements into a StringBuilder.
 * ApplyUiGridAndColumnsSettings first settles the primary key, size and visible columns, then adds
 * one feature object per enabled option (resizing, editing, filtering, paging, selection and the
 * rest) to settings.Features. Each feature gets per-column entries read from Columns. Later steps
 * depend on earlier ones: filtering and sorting choose remote mode from the paging flags, and
 * column statuses set earlier decide what users may hide, group or filter. The rendering helpers
 * write a loader placeholder and push per-column client rules onto Nig arrays.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Midetec.Core;
using WebApp.Interfaces;
using WebApp.ControlModel.Validation;
using WebApp.WebPageFramework.BaseObjects;
using WebApp.ControlModel;
using System.Web.UI.HtmlControls;
using System.Web.Script.Serialization;

namespace WebApp.KnockoutControls
{
	public partial class NigGrid : KoBaseControl<GridModel, KoValidator>, INControl
	{
		/// <summary>
		/// sbOut is optional; it only receives script in editing grids, and a null sbOut skips that
		/// output.
		/// </summary>
		private void ApplyUiGridAndColumnsSettings(DataTable dt, StringBuilder sbOut = null)
		{
			var gridSetting = settings;

			// Every branch ends with break, so only the first primary-key column is looked at. If
			// the grid has no column for it, one is added as AdminHidden with Hiding off. A
			// NoRender or Hidden key column is switched to AdminHidden.
			foreach (DataColumn pkItem in dt.PrimaryKey)
			{
				gridSetting.PrimaryKey = pkItem.ColumnName;

				var column = Columns.Find(col => pkItem.ColumnName == col.ColumnName);
				if (column == null)
				{
					Columns.Add(new NigColumn("", pkItem.ColumnName, NigColumn.TypeStatus.AdminHidden, NigColumn.ColumnAlignment.left, Unit.Empty) { Hiding = false });
					break;
				}

				if (column.Status == NigColumn.TypeStatus.NoRender || column.Status == NigColumn.TypeStatus.Hidden)
				{
					column.Status = NigColumn.TypeStatus.AdminHidden;
					break;
				}

				break;
			}

			// Fallback when the table has no primary key. The first grid column becomes the key
			// only if its name starts with "pk" or "id" in any case, the table has that column,
			// and the column is AdminHidden. For example, "ID_Order" qualifies, but "OrderId" does
			// not.
			if (string.IsNullOrEmpty(gridSetting.PrimaryKey))
			{
				var firstCol = Columns.First();
				if (firstCol != null)
				{
					if (firstCol.ColumnName.ToLowerInvariant().StartsWith("pk") || firstCol.ColumnName.ToLowerInvariant().StartsWith("id"))
					{
						if (dt.Columns.Contains(firstCol.ColumnName) && firstCol.Status == NigColumn.TypeStatus.AdminHidden)
						{
							gridSetting.PrimaryKey = firstCol.ColumnName;
						}
					}
				}
			}

			if (this.Height != Unit.Empty)
			{
				// Explicit heights strictly between 100 and 250 are raised to 250 pixels. For
				// example, 180 becomes 250, while 90 and 300 stay as they are.
				this.Height = this.Height.Value > 100 && this.Height.Value < 250 ? new Unit(250) : this.Height;
			}
			else if (ForceFixedHeader)
			{
				// A dashboard widget wrapper is skipped so that the KoPanel around it is the one
				// checked for Resizeable.
				var parentControl = this.Parent;
				if (parentControl is IDashboardWidget)
					parentControl = parentControl.Parent;

				if (parentControl != null && parentControl is KoPanel && (parentControl as KoPanel).Resizeable)
				{
					this.Height = new Unit("1"); // required by grid-plugin
				}
			}

			gridSetting.Width = this.Width != Unit.Empty ? this.Width.ToString() : null;
			gridSetting.Height = this.Height != Unit.Empty ? this.Height.ToString() : null;
			gridSetting.Columns = Columns;

			gridSetting.CellClickFunktion = CellClickFunktion;

			gridSetting.AutoFitLastColumn = AutoFitLastColumn;

			if (DefaultColumnsWidth != null)
				gridSetting.DefaultColumnWidth = DefaultColumnsWidth.Value;

			// Auto-request replaces any CellClickFunktion assigned just above.
			if (AutoRequestAfterCellClicked)
			{
				gridSetting.CellClickFunktion = "InfragisticsGrid.Grid.autoRequestAfterCellClicked(evt, ui)";
			}

			if (!IsEditMode)
			{
				// Runs backward because columns are removed while indexing. A column is dropped
				// when its ShowColumnByRenderType is neither RenderAs nor All, or when its status
				// is NoRender.
				for (var i = settings.Columns.Count - 1; i >= 0; i--)
				{
					if (settings.Columns[i] is NigColumnMultiHeaderColumnsGroup)
					{
						var multiHeaderColGroup = ((NigColumnMultiHeaderColumnsGroup)settings.Columns[i]).ColumnGroup;
						for (var j = multiHeaderColGroup.Count - 1; j >= 0; j--)
						{
							if (RenderAs != settings.Columns[i].ShowColumnByRenderType && settings.Columns[i].ShowColumnByRenderType != NigGrid.RenderType.All)
							{
								multiHeaderColGroup.Remove(multiHeaderColGroup[j]);
							}
						}
					}

					if (RenderAs != settings.Columns[i].ShowColumnByRenderType && settings.Columns[i].ShowColumnByRenderType != NigGrid.RenderType.All)
					{
						settings.Columns.Remove(settings.Columns[i]);
					}
					else if (settings.Columns[i].Status == NigColumn.TypeStatus.NoRender)
					{
						settings.Columns.Remove(settings.Columns[i]);
					}
				}
			}

			if (Resizing)
			{
				var nfResizing = new NigFeatureResizing
				{
					AllowDoubleClickToResize = ResizingAllowDoubleClickToResize,
					HandleTreshold = ResizingHandleTreshold
				};

				// Only columns that differ from the default get an entry: those with resizing off
				// or with a minimum or maximum width.
				foreach (var c in Columns.Where(c => !c.Resizing || c.ResizingMaximumWidth != null || c.ResizingMinimumWidth != null))
				{
					nfResizing.addColumnSetting(c.ColumnName, c.Resizing, c.ResizingMaximumWidth, c.ResizingMinimumWidth);
				}

				gridSetting.Features.Add(nfResizing);
			}

			// Image columns should not be smaller than 44px wide (bug in Infragistics library, as text icons are rendered wrongly / misses attribute for element sizing)
			foreach (var col in Columns)
			{
				// The exact type is compared, so subclasses of NigColumnImage are not widened.
				if (col.GetType() == typeof(NigColumnImage))
				{
					if (col.Width.Value < 44)
						col.Width = new Unit(44, UnitType.Pixel);
				}
			}

			if (this.Type == GridModel.GridType.Editing)
			{
				// Writes ten new key values into sbOut for rows added on the client; the returned
				// list is not used here.
				generateAndWritePks(false, sbOut);

				if (sbOut != null)
				{
					// The message is JavaScript-encoded because it sits inside a single-quoted
					// script literal.
					sbOut.Append(String.Format("Nig.lblDelMsg = '{0}';", HttpUtility.JavaScriptStringEncode(_lblDelMsg)));
					if (!String.IsNullOrEmpty(CustomDeleteMessage))
					{
						sbOut.Append(String.Format("Nig.customDeleteMessages['" + ClientID + "']='" + HttpUtility.JavaScriptStringEncode(CustomDeleteMessage) + "';"));
					}
				}

				var nfEditing = new NigFeatureUpdating
				{
					EditMode = EditingMode,
					ShowDoneCancelButtons = EditingShowDoneCancelButtons ?? true,
					EnableAddRow = !_addedAddButtonToPanelLocalToolbar && EditingEnableAddRow,
					EnableDeleteRow = !_addedDeletingButtonToPanelLocalToolbar && EditingEnableDeleteRow,
					AddRowLabel = _lbladdRowLabel,
					AddRowTooltip = _lbladdRowTooltip,
					CancelLabel = _lblcancel,
					DoneLabel = _lbldone,
					DeleteRowTooltip = _lbldeleteRowTooltip,
					RowDeletingFunction = RowDeletingFunction
				};

				if (AutoRequestAfterDelete)
				{
					nfEditing.RowDeletedFunction = "InfragisticsGrid.Grid.autoRequestAfterRowDeleted";
				}

				if (AutoRequestAfterAddRow)
				{
					nfEditing.RowAddedFunction = "InfragisticsGrid.Grid.autoRequestAfterRowAdded";
				}

				// Maps keys of the form column name plus "_ILsrc" to a resolved image path. A
				// column whose name equals such a key later takes that path as its default value.
				Dictionary<string, string> defaultImagePath = new Dictionary<string, string>();

				foreach (var col in Columns)
				{
					if (col.GetType() == typeof(NigColumnImage) && !String.IsNullOrEmpty(col.DefaultValue))
					{
						// A one-row table holding only the default value lets getImagePathDetails
						// resolve the image path the same way it does for real data rows.
						var dtImg = new DataTable
									{
										Columns =
										{
											new DataColumn(col.ColumnName, typeof(string))
										}
									};

						var tmpRow = dtImg.NewRow();
						tmpRow.SetField(col.ColumnName, col.DefaultValue);
						dtImg.Rows.Add(tmpRow);

						string p1, p2;
						var imagePath = getImagePathDetails(tmpRow, (NigColumnImage)col, out p1, out p2);

						if (!String.IsNullOrEmpty(imagePath))
						{
							defaultImagePath.Add(col.ColumnName + "_ILsrc", imagePath);
						}
					}
				}

				foreach (var col in Columns)
				{
					if (defaultImagePath.ContainsKey(col.ColumnName))
					{
						col.DefaultValue = defaultImagePath[col.ColumnName];
					}

					// A table-level default is copied only for columns that have none of their own
					// and whose name does not start with "PK_" in any case.
					// DataColumn.DefaultValue is DBNull.Value when unset, and its ToString is
					// empty. So an unset string column gets "", while other types skip the empty
					// text.
					if ((dt.Columns[col.ColumnName] != null) && (!col.ColumnName.ToUpper().StartsWith("PK_")) && col.DefaultValue == null)
					{
						var dc = dt.Columns[col.ColumnName];
						if (dc.DefaultValue != null)
						{
							switch (dc.DataType.Name.ToLower())
							{
								case "string":
									col.DefaultValue = dc.DefaultValue.ToString();
									break;

								case "boolean":
									// Only true is carried over; a false default leaves
									// DefaultValue null.
									if (dc.DefaultValue.ToString().ToLower() == "true")
										col.DefaultValue = "true";

									break;

								default:
									if (dc.DefaultValue.ToString().Length > 0)
										col.DefaultValue = dc.DefaultValue.ToString();
									break;
							}
						}
					}

					bool? isGroupCheckbox = null;
					string groupColumnName = null;
					// For single-select checkbox columns, the grouping column is passed so that
					// the client can treat the checkboxes as one group; all other columns pass
					// null for both values.
					if (col.Type == NigColumn.TypeEnum.SingleSelectCheckbox)
					{
						var singleCbox = col as NigColumnSingleCheckbox;
						isGroupCheckbox = true;
						groupColumnName = singleCbox.GroupingColumn;
					}
					nfEditing.addColumnSetting(
						col.ColumnName,
						col.EditingType,
						col.EditingReadOnly,
						col.EditingTextMode,
						col.DefaultValue,
						col.Validation.Required,
						col.Validation.Required,
						col.Validation.getMin(),
						col.Validation.getMax(),
						col.EditingListAutoComplete,
						col.EditingListItems,
						col.EditingButton,
						col.EditingDataSource,
						col.ComboTextKey,
						col.ComboValueKey,
						col.EditingSelectionChanged,
						col.Type == NigColumn.TypeEnum.ComboAutoSuggest ? true : (bool?)null,
						col.EditorReadOnly,
						col.DecimalPlaces,
						col.Validation.EditingValidation,
						col.DecimalPlaces,
						col is NigColumnMultiSelect ? ((NigColumnMultiSelect)col).MultiSelectionType : null,
						col.Validation.getMinLength(),
						col.Validation.getMaxLength(),
						col.EditingGroupSeparator,
						col.EditingDecimalSeparator,
						isGroupCheckbox,
						groupColumnName);

					// Set whenever any column uses a combo editor.
					if (col.EditingType == NigColumnSetting.igGridEditorType.combo)
						_loadComboRes = true;
				}

				gridSetting.Features.Add(nfEditing);
			}

			if (Filtering)
			{
				// Filtering runs remotely only when paging is both on and remote; otherwise it is
				// local. The empty and null conditions are passed as null rather than false when
				// switched off.
				var nfFiltering = new NigFeatureFiltering
				{
					Type = Paging && PagingRemote ? NigFeatureFiltering.FilteringType.remote : NigFeatureFiltering.FilteringType.local,
					Mode = FilteringMode,
					ShowEmptyConditions = FilteringShowEmptyConditions ? true : (bool?)null,
					ShowNullConditions = FilteringShowNullConditions ? true : (bool?)null
				};

				foreach (var col in Columns)
				{
					// AdminHidden columns can never be filtered, whatever their own Filtering flag
					// says.
					if (col.Status == NigColumn.TypeStatus.AdminHidden)
						col.Filtering = false;

					NigFeatureFiltering.NigFilteringCustomConditions customConditions = null;
					// For local filtering of combo-type columns, contains and not-contains use the
					// Nig client functions, and the default condition becomes ContainsC with no
					// expression.
					if (nfFiltering.Type == NigFeatureFiltering.FilteringType.local &&
						 (col.Type == NigColumn.TypeEnum.Combo || col.Type == NigColumn.TypeEnum.ComboAutoSuggest || col.Type == NigColumn.TypeEnum.ComboMultiSelect))
					{
						customConditions = new NigFeatureFiltering.NigFilteringCustomConditions
						{
							Contains =
								new NigFeatureFiltering.NigFilteringCustomCondition
								{
									RequireExpr = true,
									LabelText = "jQuery.ig.GridFiltering.locale.containsLabel",
									FilterFunc = "Nig.filteringContains"
								},
							NotContains =
								new NigFeatureFiltering.NigFilteringCustomCondition
								{
									RequireExpr = true,
									LabelText = "jQuery.ig.GridFiltering.locale.doesNotContainLabel",
									FilterFunc = "Nig.filteringNotContains"
								}
						};

						col.FilteringDefaultExpressionsCondition = NigFeatureFiltering.FilteringConditionTypeEnum.ContainsC;
						col.FilteringDefaultExpressionsExpression = null;
					}

					NigFeatureFiltering.NigFilteringTypeWithExpression defaultValues = null;

					if (col.FilteringDefaultExpressionsCondition != NigFeatureFiltering.FilteringConditionTypeEnum.None)
						defaultValues = new NigFeatureFiltering.NigFilteringTypeWithExpression
						{
							Expression = col.FilteringDefaultExpressionsExpression,
							ConditionType = col.FilteringDefaultExpressionsCondition
						};

					// An enabled column passes null and a disabled one passes false, so only
					// disabled columns carry an explicit value.
					nfFiltering.addColumnSetting(col.ColumnName, col.Filtering ? (bool?)null : false, col.FilteringCondition, defaultValues,
														 customConditions);
				}
				gridSetting.Features.Add(nfFiltering);
			}

			// Virtualization and paging are exclusive; with virtualization on, paging settings are
			// ignored.
			if (Virtualization)
			{
				gridSetting.Virtualization = this.Virtualization;
				gridSetting.VirtualizationMode = Enum.GetName(typeof(NigGrid.VirtualizationModeEnum), this.VirtualizationMode).ToLowerInvariant();
			}
			else if (Paging)
			{
				var nfPaging = new NigFeaturePaging
				{
					Type = PagingRemote ? NigFeaturePaging.PagingType.remote : NigFeaturePaging.PagingType.local,
					CurrentPageIndex = PagingCurrentPageIndex,
					PageCountLimit = PagingPageCountLimit,
					PageSize = PagingPageSize,
					ShowFirstLastPages = PagingShowFirstLastPages,
					ShowPageSizeDropDown = PagingShowPageSizeDropDown,
					ShowPagerRecordsLabel = PagingShowPagerRecordsLabel,
					ShowPrevNextPages = PagingShowPrevNextPages,
					VisiblePageCount = PagingVisiblePageCount,
					PageSizeDropDownLocation = PagingPageSizeDropDownLocation
				};
				gridSetting.Features.Add(nfPaging);


				if (PagingRemote)
				{
					var scriptHost = HttpContext.Current.Request.Url.AbsoluteUri;
					// With cookieless sessions, the URL is rebuilt from scheme, host, port and
					// ApplyAppPathModifier(RawUrl) so that the session part of the path is kept
					// for the data requests.
					if (HttpContext.Current.Session.IsCookieless)
					{
						scriptHost = HttpContext.Current.Request.Url.Scheme
										 + Uri.SchemeDelimiter
										 + HttpContext.Current.Request.Url.Host
										 + ":"
										 + HttpContext.Current.Request.Url.Port
										 + HttpContext.Current.Response.ApplyAppPathModifier(HttpContext.Current.Request.RawUrl);
					}
					// The grid's ID is appended as the iggrid parameter. Remote responses are read
					// from the "Records" key and requested with POST.
					gridSetting.DataSourceUrl = scriptHost + "&iggrid=" + this.ID;

					gridSetting.ResponseDataKey = "Records";
					gridSetting.RequestType = "POST";
				}
			}

			if (Selection)
			{
				var nfSelection = new NigFeatureSelection
				{
					Mode = SelectionMode,
					MultipleSelection = SelectionMultipleSelection,
					MultipleCellSelectOnClick = SelectionMultipleCellSelectOnClick,
					RowSelectionChangedFunction = GetRowFunctionAutoRequestOrSelectionChanged()
				};

				gridSetting.Features.Add(nfSelection);

				if (SelectionMode == NigFeatureSelection.SelectionMode.row)
				{
					var nfRowSelectors = new NigFeatureRowSelectors
					{
						EnableCheckBoxes = SelectionEnableCheckBoxes,
						EnableRowNumbering = SelectionEnableRowNumbering,
						RowSelectorColumnWidth = SelectionRowSelectorColumnWidth.ToString(),
						CheckBoxStateChangedFunction = GetRowFunctionAutoRequestOrSelectionChanged() == null ? SelectionOnRowSelected : null,
						RowSelectorClickedFunction = GetRowFunctionAutoRequestOrSelectionChanged() == null ? SelectionOnRowSelected : null
					};

					gridSetting.Features.Add(nfRowSelectors);

					if (GetRowFunctionAutoRequestOrSelectionChanged() == null)
					{
						// Prepends Nig.resetSelectedRows to the existing cell-click script, read
						// through the _cellClickFunktion field, so that the reset runs first.
						gridSetting.CellClickFunktion = "Nig.resetSelectedRows(evt,ui);" + gridSetting._cellClickFunktion;
					}
				}
			}

			if (Sorting)
			{
				var nfSorting = new NigFeatureSorting
				{
					Type = Paging && PagingRemote ? NigFeatureSorting.SortingType.remote : NigFeatureSorting.SortingType.local,
					Mode = SortingMode,
					CaseSensitive = SortingCaseSensitive,
					FirstSortDirection = SortingFirstSortDirection
				};

				foreach (var col in Columns)
				{
					nfSorting.addColumnSetting(col.ColumnName, col.Sorting, col.SortingCurrentSortDirection, col.SortingFirstSortDirection);
				}

				gridSetting.Features.Add(nfSorting);
			}

			// Column hiding and moving are offered only when users may edit column settings.
			// Hiding uses the nfHiding field rather than a new object.
			if (Hiding && _userEditingColumnSettingsAllowed)
			{
				foreach (var col in Columns)
				{
					// NoRender and AdminHidden columns cannot be shown or hidden by the user.
					if (col.Status == NigColumn.TypeStatus.NoRender || col.Status == NigColumn.TypeStatus.AdminHidden)
					{
						col.Hiding = false;
					}

					nfHiding.addColumnSetting(col.ColumnName, col.Hiding);
				}
				gridSetting.Features.Add(nfHiding);
			}

			if (ColumnMoving && _userEditingColumnSettingsAllowed)
			{
				var nfColumnMoving = new NigFeatureColumnMoving();

				foreach (var col in Columns)
				{
					nfColumnMoving.addColumnSetting(col.ColumnName, col.ColumnMoving);
				}

				gridSetting.Features.Add(nfColumnMoving);
			}

			if (Grouping)
			{
				var nfGrouping = new NigFeatureGroupBy
				{
					Visibility = GroupingAreaVisibility,
					DefaultSortingDirection = GroupingFirstSortDirection,
					InitialExpand = !GroupingInitialCollapsed,
				};

				foreach (var col in Columns)
				{
					// Columns that are not rendered or are AdminHidden are excluded from grouping.
					// For the rest, a grouping flag of true passes null, and GroupingIsGroupBy
					// passes true or else null.
					if (col.Status == NigColumn.TypeStatus.NoRender || col.Status == NigColumn.TypeStatus.AdminHidden)
					{
						col.Grouping = false;
					}

					nfGrouping.addColumnSetting(col.ColumnName,
														 col.Grouping ? (bool?)null : false,
														 col.GroupingIsGroupBy ? true : (bool?)null,
														 col.GroupingLabelFormatter);
				}
				gridSetting.Features.Add(nfGrouping);
			}

			if (this.Tooltips)
			{
				var nfTooltips = new NigFeatureTooltips
				{
					Style = TooltipsStyle,
					Visibility = TooltipsVisibility,
				};

				foreach (var col in Columns)
				{
					nfTooltips.addColumnSetting(col.ColumnName, col.Tooltips);
				}
				gridSetting.Features.Add(nfTooltips);
			}

			// The summaries feature is added when the grid enables it or when any single column
			// allows summaries.
			if (Summaries || Columns.Any(c => c.SummariesAllowSummaries))
			{
				var nfSums = new NigFeatureSummaries
				{
					DefaultDecimalDisplay = SummariesDefaultDecimalDisplay,
					ShowSummariesButton = SummariesShowSummariesButtons,
					ResultTemplate = SummariesResultTemplate
				};

				foreach (var col in Columns)
				{
					nfSums.addColumnSetting(col.ColumnName, col.SummariesAllowSummaries, col.SummariesSettingsSummaryOperandsList);
				}

				gridSetting.Features.Add(nfSums);
			}

			if (MergingCells)
			{
				var nfCellMerging = new NigFeatureCellMerging { InitialState = NigFeatureCellMerging.CellMergingInitialState.merged };
				gridSetting.Features.Add(nfCellMerging);
			}

			if (MultiColumnHeaders)
			{
				var nfMultiColumnHeaders = new NigFeatureMultiColumnHeaders();

				foreach (var col in Columns)
				{
					if (col is NigColumnMultiHeaderColumnsGroup)
					{
						// Builds the member list as a bracketed, comma-separated string. For
						// example, columns A and B give "[A,B]"; an empty group gives "[]".
						var sbGroupCols = new StringBuilder();
						sbGroupCols.Append("[");
						foreach (var grpCol in ((NigColumnMultiHeaderColumnsGroup)col).ColumnGroup)
						{
							sbGroupCols.Append(grpCol.ColumnName + ",");
						}

						nfMultiColumnHeaders.addColumnSetting(col.ColumnName, col.Title, sbGroupCols.ToString().Trim(',') + "]");
					}
				}

				gridSetting.Features.Add(nfMultiColumnHeaders);
			}

			// Runs last, after every feature above has read Columns.
			GroupColumnsTempRemove();
		}

		/// <summary>
		/// Creates ten quoted comb GUIDs joined by commas, e.g. "\"g1\",\"g2\",...". They are
		/// written as Nig.pKs.push(...) only when dynload is false and sb is given; the list is
		/// returned in every case.
		/// </summary>
		public static string generateAndWritePks(bool dynload = false, StringBuilder sb = null)
		{
			string pks = "";
			for (int i = 0; i < 10; i++)
			{
				pks = pks + "\"" + GuidEx.NewCombGuid() + "\",";
			}
			// Removes the trailing comma left by the loop.
			pks = pks.Trim().TrimEnd(',');

			if ((!dynload) && (sb != null))
			{
				sb.Append("Nig.pKs.push(" + pks + ");");
			}

			return pks;
		}

		private void renderPlaceHolder(HtmlTextWriter writer)
		{
			// Render simple div
			writer.WriteBeginTag("div");
			// The outer div shows a loading image at the control's height and width, with a
			// minimum height of 150px.
			writer.WriteAttribute("style", "background-image:url('css/themes/infragistics/images/ui-anim_basic_16x16.gif');background-color:rgb(255, 255, 255);background-repeat:no-repeat!important;z-index:-1;height:" + Height.ToString() + ";width:" + Width.ToString() + ";min-height:150px;");
			writer.WriteAttribute("id", ClientID + "_loaderdiv");
			writer.Write(">");

			//render inner div + text
			writer.WriteBeginTag("div");
			writer.WriteAttribute("class", "dn");

			// Above 100, the inner div uses the control's Height; otherwise it uses
			// MinHeightGridScrollContainer in pixels. For example, 300 gives Height, 80 gives
			// "80px" and 0 gives "0px".
			var scrollContainerMinHeight = MinHeightGridScrollContainer != 0 && MinHeightGridScrollContainer > 100
				? Height.ToString() : MinHeightGridScrollContainer + "px";
			var styleInnerDiv = "float:left;height:" + scrollContainerMinHeight + ";width:" + Width.ToString() + ";";
			writer.WriteAttribute("style", styleInnerDiv);

			writer.Write(">");
			writer.WriteEndTag("div");
			writer.WriteEndTag("div");

			// The paragraph after the divs clears the inner div's float.
			writer.Write("<p id='" + ClientID + "_loaderp'style=\"clear:both;\"></p>");
		}

		private void renderingActionAfterCellChanged(StringBuilder sb)
		{
			String actionsJavascript = "";

			foreach (NigColumn col in Columns)
			{
				// Each column adds up to two entries: one for a named action event, and one tagged
				// 'SESAM' when that flag is set. Each entry holds the client ID, column name,
				// event and null.
				if (!String.IsNullOrEmpty(col.ActionAfterCellChangedEventName))
					actionsJavascript = actionsJavascript + "Nig.actionsAfterCellChanged.push(new Array('" + ClientID + "','" + col.ColumnName + "','" + col.ActionAfterCellChangedEventName + "', null)); ";

				if (col.EnableTreeSesamAfterCellChangedEvent)
					actionsJavascript = actionsJavascript + "Nig.actionsAfterCellChangedSesam.push(new Array('" + ClientID + "','" + col.ColumnName + "','SESAM', null)); ";
			}

			// Nothing is appended when no column produced an entry.
			if (!String.IsNullOrEmpty(actionsJavascript))
				sb.Append(actionsJavascript);
		}

		private void renderingCellMergeGroupingDetails(StringBuilder sb)
		{
			String actionsJavascript = "";

			// Nothing is emitted unless a grouping column is set. Then the grid records that
			// column and lists every column with CellMergeGroupingActive off.
			if (!String.IsNullOrEmpty(CellMergeGroupingColumn))
			{
				actionsJavascript += string.Format("Nig.cellMergeGroupingColumn['" + this.ClientID + "']='" + HttpUtility.JavaScriptStringEncode(CellMergeGroupingColumn) + "';");

				foreach (NigColumn col in Columns)
				{
					if (!col.CellMergeGroupingActive)
						actionsJavascript = actionsJavascript + "Nig.cellMergeGroupingInactiveColumns.push(new Array('" + ClientID + "','" + col.ColumnName + "'));";
				}
			}

			if (!String.IsNullOrEmpty(actionsJavascript))
				sb.Append(actionsJavascript);
		}

		private void renderingEnabledCellsByDataTableCol(StringBuilder sb)
		{
			String actionsJavascript = "";

			foreach (NigColumn col in Columns)
			{
				// Each column with an enable-condition column is pushed with that column's
				// DefaultValue. The first matching column with a non-empty default wins; with no
				// match, an empty string is pushed.
				if (!String.IsNullOrEmpty(col.EnableConditionColumn))
				{
					string value = "";
					foreach (NigColumn innerCol in Columns)
					{
						if (innerCol.ColumnName == col.EnableConditionColumn && !String.IsNullOrEmpty(innerCol.DefaultValue))
						{
							value = innerCol.DefaultValue;
							break;
						}
					}
					actionsJavascript = actionsJavascript + "Nig.enabledCellsByDataTableCol.push(new Array('" + ClientID + "','" + col.ColumnName + "','" + col.EnableConditionColumn + "','" + value + "')); ";
				}
			}

			if (!String.IsNullOrEmpty(actionsJavascript))
				sb.Append(actionsJavascript);
		}
	}
}
