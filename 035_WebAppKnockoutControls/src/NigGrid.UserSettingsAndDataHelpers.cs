/*
 * Builds and configures a Knockout-rendered grid: it adds columns taken from a DataTable's schema,
 * reconciles them with the per-user column and page-size settings that the hosting page stores
 * under its current path key and the grid ID, and serializes the data source for full requests.
 * User settings are used only when UseUserSettings is on and the Page implements
 * IUserSettingProvider. applyUserSettings lets each column read its stored entry, drops stored
 * entries that match no grid column, and then re-sorts the columns. Nested types carry data-source
 * options and paged results. RemotePagingFilteringODataParser turns an OData-style client filter
 * into a DataColumn-expression filter string and records each condition per column.
 * NigColumnUserSetting.ApplyToCol resolves one column's stored visibility, order and width.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Web.UI;
using System.Web.UI.WebControls;
using IBusinessLayerBase;
using WebApp.ControlModel;
using WebApp.ControlModel.EventArgs;
using WebApp.ControlModel.Interfaces;
using WebApp.ControlModel.Validation;
using WebApp.Interfaces;
using WebApp.KnockoutControls.KnockoutSerializer;
using WebApp.WebPageFramework;

namespace WebApp.KnockoutControls
{
    public partial class NigGrid : KoBaseControl<GridModel, KoValidator>, INControl
    {
        /// <summary>
        /// Adds one column for each DataTable column that is not a bookkeeping column and has no
        /// NigColumn yet, so calling it again only appends columns that are new in the schema. A
        /// column named in AutoInvisColumns (and not in AutoHiddenColumns) gets no NigColumn at
        /// all. A column in AutoHiddenColumns is added as AdminHidden with an empty title. Every
        /// other imported column starts out Disabled, with a title built by AutoRenameCaptionTitle.
        /// </summary>
        private void autoImportColumns(DataTable dt)
        {
            foreach (DataColumn dc in dt.Columns)
            {
                // Compares the Caption, not ColumnName. The five fixed names are matched
                // case-insensitively, but the duplicate check against existing ColumnName values
                // is case-sensitive.
                if (dc.Caption != "__check" &&
                    !"TimeStamp".Equals(dc.Caption, StringComparison.CurrentCultureIgnoreCase) &&
                    !"TimeStampAnl".Equals(dc.Caption, StringComparison.CurrentCultureIgnoreCase) &&
                    !"Del".Equals(dc.Caption, StringComparison.CurrentCultureIgnoreCase) &&
                    !dc.Caption.StartsWith(CssCol) &&
                    !"RowStateID".Equals(dc.Caption, StringComparison.CurrentCultureIgnoreCase) &&
                    Columns.Find(item => item.ColumnName.Equals(dc.Caption)) == null)
                {
                    // && binds tighter than ||, so this reads AutoHiddenColumns.Contains(...) ||
                    // (NoFK && starts with "PK_"). In NoFK mode a primary key column is kept but
                    // hidden rather than skipped.
                    if (AutoHiddenColumns.Contains(dc.Caption) || AutoImportColumns == AutoImportEnum.NoFK && dc.Caption.StartsWith("PK_", StringComparison.OrdinalIgnoreCase))
                    {
                        Columns.Add(new NigColumn("", dc.Caption, NigColumn.TypeStatus.AdminHidden));
                    }
                    else if (!AutoInvisColumns.Contains(dc.Caption))
                    {
                        // In NoFK mode, foreign-key and "ID_" columns are left out entirely,
                        // unlike "PK_" columns, which were added as AdminHidden above.
                        if (AutoImportColumns == AutoImportEnum.NoFK && (dc.Caption.StartsWith("FK_", StringComparison.OrdinalIgnoreCase) || dc.Caption.StartsWith("ID_", StringComparison.OrdinalIgnoreCase)))
                        {
                            continue;
                        }

                        string caption = AutoRenameCaptionTitle(dc.Caption);

                        var column = new NigColumn(caption, dc.Caption, NigColumn.TypeStatus.Disabled);

                        Columns.Add(column);
                    }
                }
            }
            // The grid is made visible even when every column was filtered out.
            Visible = true;
        }

        /// <summary>
        /// With no pattern, each underscore becomes a space, so "First_Name" gives "First Name".
        /// With a pattern, the caption is split at underscores, the i-th comma-separated pattern
        /// piece is appended to the i-th part, and the parts are joined without separators. For
        /// example, pattern " , " on "First_Name_Text" gives "First " + "Name " + "Text" = "First
        /// Name Text". Parts beyond the number of pattern pieces are appended unchanged.
        /// </summary>
        private string AutoRenameCaptionTitle(string caption)
        {
            if (!string.IsNullOrEmpty(AutoImportColumnsRenamePattern))
            {
                var splitters = AutoImportColumnsRenamePattern.Split(',');

                var parts = caption.Split('_');
                // A pattern with fewer pieces than the caption has parts leaves the later parts
                // glued together: pattern " " on "A_B_C" gives "A BC".
                for (int i = 0; i < parts.Length; i++)
                {
                    if ((splitters.Length - 1) >= i)
                    {
                        parts[i] += splitters[i];
                    }
                }

                caption = "";
                foreach (var pt in parts)
                {
                    caption += pt;
                }
            }
            else
            {
                caption = caption.Replace("_", " ");
            }

            return caption;
        }

        /// <summary>
        /// Requires Columns to be filled already. The settings object is mutated in place, so
        /// stored entries for columns the grid no longer has are removed here. The columns are
        /// always re-sorted at the end, even when the page offers no settings, but not when
        /// UseUserSettings is off.
        /// </summary>
        public void applyUserSettings(DataTable dt)
        {
            if(!UseUserSettings)
            {
                return;
            }

            IUserSettingProvider settingPageProv = Page as IUserSettingProvider;

            if (settingPageProv != null)
            {
                // Settings are keyed by the page's current path and this grid's ID, so the same
                // grid on two paths keeps separate settings.
                var sobject = settingPageProv.GetGridEinstellungenWeb()[settingPageProv.currentPathKey(), ID];

                Guid guid;
                // The returned flag decides both whether the settings button is offered and what
                // each column receives as its usePageAccessV4Check argument. The out guid is
                // placed into the button's click script.
                var usePageAccessV4Check = settingPageProv.getSettingsPageKey(UsrsettingsPage, out guid);

                if (!_addedSettingsButtonToPanelLocalToolbar && usePageAccessV4Check)
                {
                    _stateHeaderImgUrl = UsrsettingsImg;

                    if (((IVController_All)Page).FrameworkType == WebFrameworkType.WebFormsTraditional)
                    {
                        // UsrsettingsFkt receives six arguments here: guid, ID, the path key, ID
                        // again, and two empty strings.
                        _stateHeaderOnClick = String.Format(UsrsettingsFkt, guid, ID, settingPageProv.currentPathKey(), ID, string.Empty, string.Empty);
                    }
                    else
                    {
                        // The non-traditional framework gets the current page size, formatted with
                        // the invariant culture so that the script sees a plain integer, followed
                        // by ID. The format string must use the placeholders that match the branch
                        // taken.
                        _stateHeaderOnClick = String.Format(UsrsettingsFkt, guid, ID, settingPageProv.currentPathKey(), PagingPageSize.ToString(CultureInfo.InvariantCulture), ID);
                    }

                    // Only reached when the settings-page check succeeded, so column editing stays
                    // disallowed otherwise.
                    _userEditingColumnSettingsAllowed = true;
                }


                for (int i = 0; i < Columns.Count; i++)
                {
                    // The column's position in Columns is passed as its default order.
                    // DefaultColumnsWidth's numeric value is truncated to int, and 100 is used
                    // when it is unset.
                    Columns[i].applyUserSettings(sobject, i, dt, usePageAccessV4Check, DefaultColumnsWidth.HasValue ? (int)DefaultColumnsWidth.Value.Value : 100, this);
                }

                // Counts down so that each Remove only lowers Count below indexes that have
                // already been checked.
                for (int i = sobject.Columns.Count - 1; i >= 0; i--)
                {
                    KeyValuePair<string, IGridColumnSettings> elem = sobject.Columns.ElementAt(i);
                    if (!Columns.Exists(c => c.ColumnName == elem.Value.Name))
                    {
                        sobject.Columns.Remove(elem.Key);
                    }
                }
            }

            // Sorting happens after the settings have been applied, so stored order values take
            // effect.
            UsrSort();
        }

        /// <summary>
        /// Last the aktuell eingestellt PageSize in das control ein
        /// </summary>
        private void SetPagingSizeFromSettings()
        {
            if (!UseUserSettings)
            {
                return;
            }

            IUserSettingProvider settingPageProv = Page as IUserSettingProvider;

            if (settingPageProv != null)
            {
                var sobject = settingPageProv.GetGridEinstellungenWeb()[settingPageProv.currentPathKey(), ID];
                // A stored page size overrides the control's value. Without one, and only when
                // paging is on, the control's current size is written into the settings object so
                // that it becomes the stored value.
                if (sobject.PageSize.HasValue)
                {
                    PagingPageSize = sobject.PageSize.Value;
                }
                else if(Paging)
                {
                    sobject.PageSize = PagingPageSize;
                }
            }
        }

        #region Parts

        /// <summary>
        /// Sorgt für die Darstellung der Spalten
        /// </summary>
        public void UsrSort()
        {
            // List.Sort is not stable, so columns that compare as equal may change their relative
            // order.
            Columns.Sort(new NigColumComparer());
        }

        #endregion

        /// <summary>
        /// Emits no markup through this override.
        /// </summary>
        protected override void doRender(HtmlTextWriter writer)
        {
        }

        /// <summary>
        /// Always wraps the model. Only for Full requests is the data source serialized as JSON,
        /// with null values omitted. Other request modes return the model-based data alone.
        /// </summary>
        public override IWebAppSerializableData CreateSerializableData(IWebAppSerializableDataEventArgs eventArgs)
        {
            var sd = new KoJsonSerializableGridData(_model, this);

            if (eventArgs.RequestMode == SerializableDataMode.Full)
            {
                // Reuses previously saved remote paging options when they exist; otherwise it
                // starts from the grid's page size with defaults for skip, order and filter.
                var xOptions = GetSavedRpoFromPdsIfExists();
                if (xOptions == null)
                {
                    xOptions = new GetDataSourceOptions {PageSize = PagingPageSize};
                    xOptions.PageSize = PagingPageSize;
                }
                // A fresh StringBuilder is assigned every time, including over a saved one, so
                // tree output from an earlier call never accumulates. getDataSourceJSON may write
                // tree data into it.
                xOptions.SbBuildTree = new StringBuilder();
                sd.JsonDataSource = getDataSourceJSON(xOptions, Newtonsoft.Json.NullValueHandling.Ignore);
                // TreeSource is set only when tree output was produced, and otherwise stays at
                // whatever the serializable data object defaults to.
                if (xOptions.SbBuildTree.Length > 0)
                {
                    sd.TreeSource = xOptions.SbBuildTree.ToString();
                }


            }

            return sd;
        }

        #region Column List

        /// <summary>
        /// Column list that also supports lookup by ColumnName.
        /// </summary>
        [ParseChildren(true)]
        [PersistChildren(false)]
        public class NigColumnList : List<NigColumn>
        {
            /// <summary>
            /// Returns null when no column has this exact, case-sensitive name, and the first match
            /// when several share it.
            /// </summary>
            public NigColumn this[string name]
            {
                get { return Find(item => item.ColumnName == name); }
            }
        }

        #endregion

        #region DataHelper

        /// <summary>
        /// Carries the paging, sorting, filtering and selection parameters for one data-source
        /// request. Fields marked readonly are fixed by the constructor, while RowSkip, PageSize,
        /// the tree builder, the PK lists and FilteringExpression may be changed later by the code
        /// that fills the data.
        /// </summary>
        public class GetDataSourceOptions
        {
            public readonly bool IsRemotePagingAjaxCall;
            public readonly bool IsAjaxResponseUpdateGridRow;
            public int RowSkip;
            public int PageSize;
            public readonly string Orderby;
            public readonly string Filter;
            public readonly bool GetOnlyAllPks;
            public readonly bool DeselectOnlyAllPks;
            public StringBuilder SbBuildTree;
            public List<string> GridCurrentPageSelectedPKs;
            public string GridCurrentPagePKs;
            //filtering erweiterungen
            public readonly string FilterAsOData;
            public Dictionary<string, NigFeatureFiltering.NigFilteringTypeWithExpression> FilteringExpression;

            /// <summary>
            /// Every parameter is optional: the defaults skip 0 rows, take 10, and apply no
            /// ordering or filter.
            /// </summary>
            public GetDataSourceOptions(bool isRemotePagingAjaxCall = false, int rowSkip = 0, int pageSize = 10,
                string orderby = "", string filter = "", bool getOnlyAllPks = false, bool deselectOnlyAllPks = false,
                StringBuilder sbBuildTree = null, List<string> gridSelectedPKs = null, string gridCurrentRowPKs = null, bool isAjaxResponseUpdateGridRow = false,
                Dictionary<string, NigFeatureFiltering.NigFilteringTypeWithExpression> filteringExpression = null)
            {
                IsRemotePagingAjaxCall = isRemotePagingAjaxCall;
                RowSkip = rowSkip;
                PageSize = pageSize;
                Orderby = orderby;
                Filter = filter;
                GetOnlyAllPks = getOnlyAllPks;
                DeselectOnlyAllPks = deselectOnlyAllPks;
                SbBuildTree = sbBuildTree;
                GridCurrentPageSelectedPKs = gridSelectedPKs;
                GridCurrentPagePKs = gridCurrentRowPKs;
                IsAjaxResponseUpdateGridRow = isAjaxResponseUpdateGridRow;
                FilteringExpression = filteringExpression;
            }

            /// <summary>
            /// A single shared instance. Its writable fields, such as PageSize or SbBuildTree, are
            /// shared by every user of Default.
            /// </summary>
            public static readonly GetDataSourceOptions Default = new GetDataSourceOptions();
        }

        /// <summary>
        /// One page of records together with the total row count before paging, plus selection
        /// metadata.
        /// </summary>
        public class RemotePagingGridRespone : IDisposable
        {
            public DataTable Records { get; set; }

            public int TotalRecordsCount { get; set; }

            /// <summary>
            /// Disposes the DataTable and clears the reference.
            /// </summary>
            public void Dispose()
            {
                Records.Dispose();
                Records = null;
            }

            public MetaDataObjekt Metadata { get; set; }
        }

        public class MetaDataObjekt
        {
            public bool HasSelection { get; set; }

            /// <summary>
            /// Newtonsoft requires the SelectedItems member to be present in the JSON but allows
            /// its value to be null.
            /// </summary>
            [Newtonsoft.Json.JsonProperty(Required = Newtonsoft.Json.Required.AllowNull)]
            public string SelectedItems { get; set; }
        }

        /// <summary>
        /// Converts a client OData-style filter into a DataColumn-expression string, using like,
        /// comparison operators and #date# literals. For each column it handles, it also stores a
        /// typed condition in FilteringExpression. Grid must be assigned before Parse is called,
        /// because every column name is checked against it. FilteringExpression is not cleared
        /// between calls.
        /// </summary>
        public class RemotePagingFilteringODataParser
        {
            public NigGrid Grid;


            /// <summary>
            /// Keyed by column name. Most handlers use Add, so a second condition on the same
            /// column throws and that condition is dropped. The date before and after handlers
            /// overwrite the entry instead.
            /// </summary>
            public Dictionary<string, NigFeatureFiltering.NigFilteringTypeWithExpression> FilteringExpression = new Dictionary<string, NigFeatureFiltering.NigFilteringTypeWithExpression>();

            /// <summary>
            /// Splits the filter into conditions at top-level "and" joins, translates each one, and
            /// rejoins the non-empty results with " and ", each wrapped in parentheses. For
            /// example, "A eq 1 and B eq 2" yields " (A = 1)  and  (B = 2) ". Any condition whose
            /// translation throws, such as one on an unknown column, is silently left out.
            /// </summary>
            public string Parse(string odataFilter)
            {
                List<string> parts = new List<string>();

                StringBuilder res = new StringBuilder();

                // ermittlung mit datum wegen day month year
                MatchCollection mc = Regex.Matches(odataFilter, @"(([0-9]+|true|false|')\s(and)\s(((?!month)(?!year)\w)))");

                // The pattern finds " and " after a number, true, false or a closing quote, when
                // it is not followed by "month" or "year". This keeps the day, month and year
                // parts of one date condition together. In "A eq 1 and B eq 2", the match "1 and
                // B" starts at 5, its " and " at offset 1, so the split point is 6.
                if (mc.Count > 0)
                {
                    // The matched " and " is blanked out in a copy of the text, so character
                    // positions stay the same and the recorded split points remain valid.
                    var splitchars = odataFilter.ToCharArray();
                    // Starts at 0 and ends with the text length, so consecutive pairs of indexes
                    // bound every condition, the first and last included.
                    var idxs = new List<int> { 0 };

                    foreach (Match match in mc)
                    {
                        foreach (Capture capture in match.Captures)
                        {
                            // A Match's Captures holds the match itself, so this runs once per
                            // match.
                            var idx = capture.Value.IndexOf(" and ", StringComparison.Ordinal);
                            var newidx = capture.Index + idx;

                            idxs.Add(newidx);

                            // ersetzen
                            for (int j = newidx; j < (newidx + 5); j++)
                            {
                                // Overwrites exactly the five characters of " and " with spaces.
                                splitchars[j] = ' ';
                            }
                        }
                    }

                    var data = new string(splitchars);

                    idxs.Add(data.Length);

                    for (int i = 0; i < (idxs.Count - 1); i++)
                    {
                        // Substring from one split point to the next, trimmed of the blanked
                        // spaces. In the example this gives "A eq 1" from 0..6 and "B eq 2" from
                        // 6..17.
                        parts.Add(data.Substring(idxs[i], idxs[i + 1] - idxs[i]).Trim());
                    }
                }
                else
                {
                    parts.Add(odataFilter);
                }

                for (int i = 0; i < parts.Count; i++)
                {
                    var part = parts[i];

                    // The lookahead never splits before month or year, so a contains-filter
                    // followed by a month/year date filter arrives as one part. This separates
                    // them and appends the date part to the end of the list, where the loop (its
                    // bound grows with Count) also visits it.
                    if (part.StartsWith("indexof("))
                    {
                        var p = part.Split(new[] { " and " }, StringSplitOptions.RemoveEmptyEntries);
                        // p[0] must not be a day condition itself. When month and year follow,
                        // both are kept together as one date part, and when only year follows, the
                        // year part stands alone.
                        if (p.Length > 2 && !p[0].StartsWith("day") && p[1].StartsWith("month") && p[2].StartsWith("year"))
                        {
                            parts.Add(p[1] + " and " + p[2]);
                            parts[i] = p[0];
                        }
                        else if (p.Length > 1 && !p[0].StartsWith("day") && p[1].StartsWith("year"))
                        {
                            parts.Add(p[1]);
                            parts[i] = p[0];
                        }
                    }
                }

                // Turns true after the first non-empty result, so " and " is placed only between
                // conditions, never in front of the first one.
                bool addoperator = false;
                for (int i = 0; i < parts.Count; i++)
                {
                    try
                    {
                        string s = processPartToken(parts[i]);

                        if (!String.IsNullOrEmpty(s))
                        {
                            if (addoperator)
                            {
                                res.AppendFormat(" and ");
                            }
                            res.AppendFormat(" ({0}) ", s);
                            addoperator = true;
                        }
                    }
                    catch (Exception)
                    {
                    }
                }

                return res.ToString();
            }

            /// <summary>
            /// Translates one condition. There are three families: string tests on tolower(column);
            /// date-part tests using day, month and year; and comparisons of a column against a
            /// DateTime, an integer or a boolean. Any other shape, or an unknown operator, yields
            /// an empty string, which Parse then skips. The column name is always validated first,
            /// so an unknown column throws.
            /// </summary>
            private string processPartToken(String token)
            {
                var returnvalue = string.Empty;

                // Conditions whose value is undefined produce no filter.
                if (token.ToLower().Contains(",'undefined')"))
                {
                    return returnvalue;
                }

                var idx = token.IndexOf("tolower(", StringComparison.Ordinal);

                if (idx >= 0)
                {
                    // Moves past "tolower(" (8 characters). The text up to the next ")" is the
                    // column name.
                    idx += 8;
                    var widx = token.IndexOf(")", idx, StringComparison.Ordinal);

                    //Spaltenname
                    var columnname = GridColumnName(token.Substring(idx, (widx - idx)));
                    // Removes the whole "tolower(Name)" call. "indexof(tolower(Name),'abc') ge 0"
                    // becomes "indexof(,'abc') ge 0", so the next "(" now belongs to the outer
                    // string function, if there is one.
                    token = token.Remove((idx - 8), (widx + 1 - idx) + 8); //+8 wegen "tolower("

                    //string commando
                    var bidx = token.IndexOf("(", StringComparison.Ordinal);

                    if (bidx > -1)
                    {
                        //Stringkommandos wie indexof, startswith, endswith
                        var befehl = token.Substring(0, bidx);

                        // The value lies between ",'" and the next quote. In "indexof(,'abc') ge
                        // 0", fidx is 8 and eidx is 13, so the value is "abc". A value containing
                        // a quote would be cut at that quote.
                        var fidx = token.IndexOf(",'", bidx, StringComparison.Ordinal);
                        var eidx = token.IndexOf("'", fidx + 2, StringComparison.Ordinal);

                        string value = token.Substring(fidx + 2, eidx - (fidx + 2));
                        // ReSharper disable once ConditionIsAlwaysTrueOrFalse
                        if (!string.IsNullOrEmpty(value))
                        {
                            value = value.Trim();
                        }

                        //alles vor und inklusive der value
                        token = token.Remove(0, eidx + 2).Trim();

                        // What remains after the closing "')" is the comparison, for example "ge
                        // 0" or "eq true", which selects the positive or negated form.
                        var parameter = token;

                        switch (befehl)
                        {
                            case "indexof":
                                returnvalue = procStringContains(columnname, value, parameter);
                                break;
                            case "startswith":
                                returnvalue = procStringStartsWith(columnname, value, parameter);
                                break;
                            case "endswith":
                                returnvalue = procStringEndsWith(columnname, value, parameter);
                                break;
                        }
                    }
                    else
                    {
                        //Normales Stringkommando
                        token = token.Trim();

                        //2befehl 'domain'
                        var a = token.IndexOf("'", 0, StringComparison.Ordinal);
                        // The search for the closing quote starts two characters past the opening
                        // one. For "eq 'abc'", a is 3 and e is 7, giving "abc". An empty '' value
                        // leaves e at -1, Substring throws, and Parse drops the condition.
                        var e = token.IndexOf("'", a + 2, StringComparison.Ordinal);

                        string domain = token.Substring(a + 1, e - (a + 1));

                        // The operator is the text before the opening quote. Only eq and ne
                        // produce a filter.
                        var command = token.Substring(0, a).Trim();

                        switch (command)
                        {
                            case "eq":
                                returnvalue = procStringEquals(columnname, domain);
                                break;
                            case "ne":
                                returnvalue = procStringEqualsNot(columnname, domain);
                                break;
                        }

                    }
                }
                else
                {
                    var bidx = token.IndexOf("(", StringComparison.Ordinal);

                    // Entered only for date-part conditions, which always include year. The column
                    // name is taken from the first call's parentheses, and that one column is used
                    // for every day, month and year part.
                    if (bidx > -1 && token.IndexOf("year(", StringComparison.Ordinal) > -1)
                    {
                        var eidx = token.IndexOf(")", bidx, StringComparison.Ordinal);

                        //Datum-Spaltenname
                        var columnname = GridColumnName(token.Substring(bidx + 1, (eidx - (bidx + 1))));

                        // Each piece such as "month(Created) eq 3" is read separately. The value
                        // is the second word after the closing parenthesis.
                        var hilfpart = token.Split(new[] { " and ", " or " }, StringSplitOptions.RemoveEmptyEntries);

                        //Kommando eq, gt, lt
                        token = token.Remove(0, eidx + 1).Trim();
                        //restliche domain ist eine ganze Zahl

                        var p = token.Split(' ');

                        // p[0] is the operator of the first date part and is applied to the whole
                        // date. In "day(C) eq 5 and month(C) eq 3 and year(C) eq 2020", day is 5,
                        // month is 3 and year is 2020.
                        if (p.Length > 1 && hilfpart.Length >= 1)
                        {
                            var command = p[0];

                            // Day Month Year

                            string day = "", month = "", year = "";
                            foreach (var teilpart in hilfpart)
                            {
                                if (teilpart.StartsWith("day("))
                                {
                                    day = teilpart.Substring(teilpart.IndexOf(')') + 1).Trim().Split(' ')[1];
                                }
                                else if (teilpart.StartsWith("month("))
                                {
                                    month = teilpart.Substring(teilpart.IndexOf(')') + 1).Trim().Split(' ')[1];
                                }
                                else if (teilpart.StartsWith("year("))
                                {
                                    year = teilpart.Substring(teilpart.IndexOf(')') + 1).Trim().Split(' ')[1];
                                }
                            }

                            switch (command)
                            {
                                case "eq":
                                    // The most specific part present decides the range: with a
                                    // day, a single day; else with a month, a whole month; else a
                                    // whole year.
                                    if (!string.IsNullOrEmpty(day))
                                    {
                                        returnvalue = procDateEqual(columnname, day, month, year);
                                    }
                                    else if (!string.IsNullOrEmpty(month))
                                    {
                                        returnvalue = procDateMonth(columnname, month, year);
                                    }
                                    else
                                    {
                                        returnvalue = procDateYear(columnname, year);
                                    }
                                    break;
                                case "ne":
                                    // Needs day, month and year. If any is missing, int.Parse
                                    // throws and Parse drops the condition.
                                    returnvalue = procDateEqualNot(columnname, day, month, year);//- Year ist bei not vorerst nicht zulässig
                                    break;
                            }
                        }
                    }
                    else
                    {
                        if (token.Contains("DateTime"))
                        {
                            // Expects exactly "column op DateTime'...'". Any other word count
                            // yields no filter.
                            var command = token.Split(' ');

                            if (command.Length != 3)
                            {
                                return returnvalue;
                            }

                            var columnname = GridColumnName(command[0]);
                            var c = command[1];
                            var value = command[2];

                            // Datum
                            value = value.Replace("DateTime", "").Replace("'", "");

                            // Only gt and lt are handled for DateTime comparisons.
                            switch (c)
                            {
                                case "gt":
                                    returnvalue = procDateGreater(columnname, value);
                                    break;
                                case "lt":
                                    returnvalue = procDateSmaller(columnname, value);
                                    break;
                            }
                        }
                        else
                        {
                            // Integer values accept eq, ne, gt, lt, ge and le, and are emitted as
                            // unquoted numbers. Boolean values accept only eq. No value parses as
                            // both, so at most one branch fills the result.
                            var command = token.Split(' ');

                            if (command.Length == 3)
                            {
                                int res;
                                if (int.TryParse(command[2], out res))
                                {
                                    var columnname = GridColumnName(command[0]);
                                    var c = command[1];
                                    var value = command[2];

                                    switch (c)
                                    {
                                        case "eq":
                                            FilteringExpression.Add(columnname, new NigFeatureFiltering.NigFilteringTypeWithExpression { ConditionType = NigFeatureFiltering.FilteringConditionTypeEnum.Equals, Expression = value });
                                            returnvalue = columnname + " = " + value;
                                            break;
                                        case "ne":
                                            FilteringExpression.Add(columnname, new NigFeatureFiltering.NigFilteringTypeWithExpression { ConditionType = NigFeatureFiltering.FilteringConditionTypeEnum.DoesNotEqual, Expression = value });
                                            returnvalue = columnname + " <> " + value;
                                            break;
                                        case "gt":
                                            FilteringExpression.Add(columnname, new NigFeatureFiltering.NigFilteringTypeWithExpression { ConditionType = NigFeatureFiltering.FilteringConditionTypeEnum.GreaterThan, Expression = value });
                                            returnvalue = columnname + " > " + value;
                                            break;
                                        case "lt":
                                            FilteringExpression.Add(columnname, new NigFeatureFiltering.NigFilteringTypeWithExpression { ConditionType = NigFeatureFiltering.FilteringConditionTypeEnum.LessThan, Expression = value });
                                            returnvalue = columnname + " < " + value;
                                            break;
                                        case "ge":
                                            FilteringExpression.Add(columnname, new NigFeatureFiltering.NigFilteringTypeWithExpression { ConditionType = NigFeatureFiltering.FilteringConditionTypeEnum.GreaterThanOrEqualTo, Expression = value });
                                            returnvalue = columnname + " >= " + value;
                                            break;
                                        case "le":
                                            FilteringExpression.Add(columnname, new NigFeatureFiltering.NigFilteringTypeWithExpression { ConditionType = NigFeatureFiltering.FilteringConditionTypeEnum.LessThanOrEqualTo, Expression = value });
                                            returnvalue = columnname + " <= " + value;
                                            break;
                                    }
                                }

                                bool resBool;
                                if (bool.TryParse(command[2], out resBool))
                                {
                                    var columnname = GridColumnName(command[0]);
                                    var c = command[1];
                                    var value = command[2];

                                    if (c == "eq")
                                    {
                                        // The string "true" maps to the True condition and to "=
                                        // 1". Every other parsed boolean maps to False and "= 0".
                                        FilteringExpression.Add(columnname, new NigFeatureFiltering.NigFilteringTypeWithExpression { ConditionType = (value == "true") ? NigFeatureFiltering.FilteringConditionTypeEnum.True : NigFeatureFiltering.FilteringConditionTypeEnum.False, Expression = value });
                                        returnvalue = columnname + " = " + (value == "true" ? "1" : "0");
                                    }
                                }
                            }
                        }
                    }
                }

                // Trimmed so that the padded date ranges end without trailing space.
                return returnvalue.Trim();
            }

            /// <summary>
            /// Throws ArgumentException when Grid has no column with this name. Parse catches this
            /// and drops the condition.
            /// </summary>
            private string GridColumnName(string columnname)
            {
                if (Grid.Column(columnname) == null)
                {
                    throw new ArgumentException("Unknown column", "columnname");
                }

                return columnname;
            }

            /// <summary>
            /// Parsed with DateTime.Parse, which depends on the current culture and does no
            /// universal adjustment, unlike procDateGreater. The stored expression keeps only the
            /// date.
            /// </summary>
            private string procDateSmaller(string columnname, string value)
            {
                var res = DateTime.Parse(value);

                FilteringExpression[columnname] = new NigFeatureFiltering.NigFilteringTypeWithExpression { ConditionType = NigFeatureFiltering.FilteringConditionTypeEnum.Before, Expression = res.ToString("yyyy-MM-dd") };

                return string.Format("{0} < #{1}#", columnname, res.ToString("yyyy-MM-dd HH:mm:ss"));
            }

            private string procDateGreater(string columnname, string value)
            {
                // Requires the exact form yyyy-MM-ddTHH:mm:ss. The value is treated as UTC and
                // kept as UTC, so the clock time is not shifted. Anything else throws, and the
                // condition is dropped.
                var res = DateTime.ParseExact(value, @"yyyy-MM-dd'T'HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);

                FilteringExpression[columnname] = new NigFeatureFiltering.NigFilteringTypeWithExpression { ConditionType = NigFeatureFiltering.FilteringConditionTypeEnum.After, Expression = res.ToString("yyyy-MM-dd") };

                return string.Format("{0} > #{1}#", columnname, res.ToString("yyyy-MM-dd HH:mm:ss"));
            }

            private string procDateYear(string columnname, string valueyear)
            {
                // The range runs from 1 January of the year up to but excluding 1 January of the
                // following year.
                var year = new DateTime(int.Parse(valueyear), 1, 1);

                var condition = NigFeatureFiltering.FilteringConditionTypeEnum.NotSet;
                // The current year maps to ThisYear, any later year to NextYear, and any earlier
                // year to LastYear, however far away it is. The stored expression is empty because
                // the condition type alone carries the meaning.
                if (year.Year == DateTime.Today.Year) condition = NigFeatureFiltering.FilteringConditionTypeEnum.ThisYear;
                else if (year > DateTime.Today) condition = NigFeatureFiltering.FilteringConditionTypeEnum.NextYear;
                else if (year < DateTime.Today) condition = NigFeatureFiltering.FilteringConditionTypeEnum.LastYear;

                if (condition != NigFeatureFiltering.FilteringConditionTypeEnum.NotSet) FilteringExpression.Add(columnname, new NigFeatureFiltering.NigFilteringTypeWithExpression { ConditionType = condition, Expression = "" });

                return string.Format("{0} >= #{1}# and {2} < #{3}# ", columnname, year.ToString("yyyy-MM-dd HH:mm:ss"), columnname, year.AddYears(1).ToString("yyyy-MM-dd HH:mm:ss"));
            }

            private string procDateMonth(string columnname, string valuemonth, string valueyear)
            {
                // Covers the first day of the month up to the first day of the next month.
                // December rolls over correctly through AddMonths.
                var month = new DateTime(int.Parse(valueyear), int.Parse(valuemonth), 1);

                var condition = NigFeatureFiltering.FilteringConditionTypeEnum.NotSet;
                // The current year and month map to ThisMonth. Otherwise the first of the month is
                // compared with today, so every future month is NextMonth and every past month is
                // LastMonth.
                if (month.Year == DateTime.Today.Year && month.Month == DateTime.Today.Month) condition = NigFeatureFiltering.FilteringConditionTypeEnum.ThisMonth;
                else if (month > DateTime.Today) condition = NigFeatureFiltering.FilteringConditionTypeEnum.NextMonth;
                else if (month < DateTime.Today) condition = NigFeatureFiltering.FilteringConditionTypeEnum.LastMonth;

                if (condition != NigFeatureFiltering.FilteringConditionTypeEnum.NotSet) FilteringExpression.Add(columnname, new NigFeatureFiltering.NigFilteringTypeWithExpression { ConditionType = condition, Expression = "" });

                return string.Format("{0} >= #{1}# and {2} < #{3}# ", columnname, month.ToString("yyyy-MM-dd HH:mm:ss"), columnname, month.AddMonths(1).ToString("yyyy-MM-dd HH:mm:ss"));
            }

            private string procDateEqualNot(string columnname, string valueday, string valuemonth, string valueyear)
            {
                // Invalid combinations such as 31 February make the DateTime constructor throw,
                // and the condition is dropped.
                var res = new DateTime(int.Parse(valueyear), int.Parse(valuemonth), int.Parse(valueday));

                FilteringExpression.Add(columnname, new NigFeatureFiltering.NigFilteringTypeWithExpression { ConditionType = NigFeatureFiltering.FilteringConditionTypeEnum.NotOn, Expression = res.ToString("yyyy-MM-dd") });

                // Inverts the single-day range: before midnight of that day or at or after the
                // next midnight.
                return string.Format("{0} < #{1}# or {2} >= #{3}# ", columnname, res.ToString("yyyy-MM-dd HH:mm:ss"), columnname, res.AddDays(1).ToString("yyyy-MM-dd HH:mm:ss"));
            }

            private string procDateEqual(string columnname, string valueday, string valuemonth, string valueyear)
            {
                var res = new DateTime(int.Parse(valueyear), int.Parse(valuemonth), int.Parse(valueday));

                FilteringExpression.Add(columnname, new NigFeatureFiltering.NigFilteringTypeWithExpression { ConditionType = NigFeatureFiltering.FilteringConditionTypeEnum.On, Expression = res.ToString("yyyy-MM-dd") });

                // Covers the whole day as a half-open range. Day 5, month 3, year 2020 gives ">=
                // #2020-03-05 00:00:00# and < #2020-03-06 00:00:00#".
                return string.Format("{0} >= #{1}# and {2} < #{3}# ", columnname, res.ToString("yyyy-MM-dd HH:mm:ss"), columnname, res.AddDays(1).ToString("yyyy-MM-dd HH:mm:ss"));
            }

            private string procStringEqualsNot(string columnname, string value)
            {
                // Equality uses like without wildcards, so matching follows the DataColumn
                // expression's like rules rather than "=".
                return string.Format("{0} not like '{1}'", AddFilteringExpressionComboCheckGetColumnname(columnname, NigFeatureFiltering.FilteringConditionTypeEnum.DoesNotEqual, value), value);
            }

            private string procStringEquals(string columnname, string value)
            {
                return string.Format("{0} like '{1}'", AddFilteringExpressionComboCheckGetColumnname(columnname, NigFeatureFiltering.FilteringConditionTypeEnum.Equals, value), value);
            }

            private string procStringEndsWith(string columnname, string value, string command)
            {
                switch (command)
                {
                    case "eq true":
                        return string.Format("{0} like '%{1}'", AddFilteringExpressionComboCheckGetColumnname(columnname, NigFeatureFiltering.FilteringConditionTypeEnum.EndsWith, value), value);
                    case "eq false":
                        // The negated form uses the raw column name and records nothing in
                        // FilteringExpression, unlike the positive form.
                        return columnname + " not like '%" + value + "'";
                    default:
                        return string.Empty;
                }
            }

            private string procStringStartsWith(string columnname, string value, string command)
            {
                switch (command)
                {
                    case "eq true":
                        return string.Format("{0} like '{1}%'", AddFilteringExpressionComboCheckGetColumnname(columnname, NigFeatureFiltering.FilteringConditionTypeEnum.StartsWith, value), value);
                    case "eq false":
                        // As with endswith, the negated form bypasses FilteringExpression and the
                        // combo column name.
                        return columnname + " not like '" + value + "%'";
                    default:
                        return string.Empty;
                }
            }

            private string procStringContains(string columnname, string value, string command)
            {
                // Maps indexof comparisons: "ge 0" means the text contains the value, and "eq -1"
                // means it does not. Any other comparison yields no filter.
                switch (command)
                {
                    case "ge 0":
                        return string.Format("{0} like '%{1}%'", AddFilteringExpressionComboCheckGetColumnname(columnname, NigFeatureFiltering.FilteringConditionTypeEnum.Contains, value), value);
                    case "eq -1":
                        return string.Format("{0} not like '%{1}%'", AddFilteringExpressionComboCheckGetColumnname(columnname, NigFeatureFiltering.FilteringConditionTypeEnum.DoesNotContain, value), value);
                    default:
                        return string.Empty;
                }
            }

            /// <summary>
            /// Records the condition under the column name and flags it as a combo filter for the
            /// three combo column types. It then returns the column name that NigFeatureFiltering
            /// builds from that filter type and that the caller places into the expression. Add
            /// throws if the column already has a condition.
            /// </summary>
            private string AddFilteringExpressionComboCheckGetColumnname(string columnName, NigFeatureFiltering.FilteringConditionTypeEnum condition, string expression)
            {
                var filteringType = new NigFeatureFiltering.NigFilteringTypeWithExpression
                {
                    ConditionType = condition,
                    Expression = expression
                };

                FilteringExpression.Add(columnName, filteringType);

                var currtemp = Grid.Column(columnName);
                if (currtemp != null)
                {
                    if (currtemp.Type == NigColumn.TypeEnum.Combo || currtemp.Type == NigColumn.TypeEnum.ComboMultiSelect || currtemp.Type == NigColumn.TypeEnum.ComboAutoSuggest)
                    {
                        filteringType.IsCombo = true;
                    }
                }

                return NigFeatureFiltering.FilteringComboColumnName(columnName, filteringType);
            }
        }
        #endregion

        /// <summary>
        /// Delegates ordering to NigColumn.CompareTo. A null left operand is treated as equal to
        /// anything.
        /// </summary>
        private class NigColumComparer : Comparer<NigColumn>
        {
            public override int Compare(NigColumn x, NigColumn y)
            {
                if (x == null)
                {
                    return 0;
                }

                return x.CompareTo(y);
            }
        }
    
        internal partial class NigColumnUserSetting
        {
            /// <summary>
            /// Shared instance with every flag false and all numbers zero, assigned once by the
            /// static constructor.
            /// </summary>
            public static NigColumnUserSetting Notset;

            protected NigColumnUserSetting()
                : this(false, 0, 0, false, false)
            {
            }

            public readonly bool IsSet;
            public readonly bool IsVisible;
            /// <summary>
            /// Writable, unlike the other fields, so the order value can be changed after
            /// construction.
            /// </summary>
            public int Reihung;
            public readonly int Width;
            public readonly bool Locked;

            static NigColumnUserSetting()
            {
                Notset = new NigColumnUserSetting();
            }



            /// <summary>
            /// Resolves one column's visibility, order and width, and keeps the stored settings
            /// object in step with the column. Columns that cannot take user settings have their
            /// stored entry removed. Other columns get a new entry seeded with visible, idx and
            /// width if none exists, or take their values from the stored entry. The stored entry
            /// is also given the column's title, multi-header flag and whether only its width may
            /// change.
            /// </summary>
            public static NigColumnUserSetting ApplyToCol(IGridEinstellungenWebObject sobject, NigColumn col, int idx, int defaultWidth, NigGrid grid)
            {
                var storedColumn = sobject.GetColumn(col.ColumnName);
                var visible = true; // Default: Immer Rendern 
                // Reads the unit's numeric value truncated to int. An empty Width falls back to
                // the grid's default width.
                var width = (int)col.Width.Value;
                if (col.Width.IsEmpty)
                {
                    width = defaultWidth;
                }

                // Columns that are never rendered, are admin-hidden, disallow user settings, or
                // are not shown in the Grid render type bypass stored settings entirely.
                if (col.Status == NigColumn.TypeStatus.NoRender || col.Status == NigColumn.TypeStatus.AdminHidden || !col.AllowUserSetting || (!col.ShowColumnByRenderType.HasFlag(RenderType.Grid)) )
                {
                    if (storedColumn != null) sobject.RemoveColumn(storedColumn);

                    // Visibility comes from the status alone: only Visible and Disabled columns
                    // are shown.
                    var visibleh = col.Status == NigColumn.TypeStatus.Visible || col.Status == NigColumn.TypeStatus.Disabled;
                    // A visible tree column that disallows user settings gets order -1 instead of
                    // its position.
                    var indexh = ( col is NigColumnTree && col.AllowUserSetting == false && visibleh ) ? -1 : idx;
                    return new NigColumnUserSetting(visibleh, indexh, width, false,false);
                }


                NigColumnUserSetting result;
                if (storedColumn == null)
                {
                    // AllowUserSetting is true on this path, so the column is not locked. The new
                    // stored entry records the defaults so that later requests read them back.
                    result = new NigColumnUserSetting(visible, idx, width, !col.AllowUserSetting ,true);

                    storedColumn = sobject.NewColumn(col.ColumnName);
                    storedColumn.Visible = visible;
                    storedColumn.Sort = idx;
                    storedColumn.Width = width;
                    
                    sobject.AddColumn(storedColumn);

                }
                else
                {
                    // Stored values override the column's own width and its position in the list.
                    visible = storedColumn.Visible;
                    idx = storedColumn.Sort;
                    width = storedColumn.Width;
                    result = new NigColumnUserSetting(visible, idx, width, !col.AllowUserSetting, true);
                    
                }

                // er braucht die Information, falls sie ein Option Menu fuer Gruppen Header angezeigt werden soll
                storedColumn.TempLocText = col.Title; 
                // Both flags are recomputed on every call, so they follow the current column
                // definition and not whatever was stored before.
                storedColumn.IsMultiHeaderColumn = col is NigColumnMultiHeaderColumnsGroup;
                // Tree columns and the grid's row-edit column may only be resized, not hidden or
                // reordered.
                storedColumn.AllowOnlyWidthChange = (col is NigColumnTree) || ( !string.IsNullOrEmpty(grid.RowEditColumn) && col.ColumnName == grid.RowEditColumn );

                // The stored entry has been updated in place, and only the resolved snapshot is
                // returned.
                return result;

            }
            
        }
    }
}
