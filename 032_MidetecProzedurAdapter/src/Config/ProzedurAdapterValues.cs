using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Midetec.ProzedurAdapter.Config
{
    /// <summary>
    /// Enthält alles was für einen Prozeduraufruf benötigt wird,
    /// sowohl was gefiltert wird als auch die übergebenen Parameter des aufsrufenden Adapters
    /// </summary>
    public class ProzedurAdapterValues
    {
        public readonly string MainProcName;

        //OData Filter
        private string _ODataFilter;

        private static readonly Regex columnKeyPattern = new Regex(@"^[\w\.\[\]]+$");
        private static readonly Regex sortPattern = new Regex(@"^\s*[\w\.\[\]]+(\s+(asc|desc))?(\s*,\s*[\w\.\[\]]+(\s+(asc|desc))?)*\s*$", RegexOptions.IgnoreCase);

        public ProzedurAdapterValues(string mainProcName, Dictionary<string, object> valueParam)
        {
            MainProcName = mainProcName;
            ValueParam = valueParam ?? new Dictionary<string, object>();
            FilterMapping = new Dictionary<string, string>();
            FilterInfos = new Dictionary<string, List<FilterInfo>>();

        }

        /// <summary>
        /// OData Queryformat in SQL umwandeln, also Filter, Sortierung
        /// <param name="oDataFilter"></param>
        /// <param name="oDataSort"></param>
        /// </summary>
        public void setOData(string oDataFilter, string oDataSort)
        {
            // Sort is only set when the text is nothing but column names (word characters, dots,
            // brackets), each with an optional asc/desc, separated by commas. Any other text
            // leaves Sort unchanged, so free text never reaches the order by clause.
            if (!String.IsNullOrEmpty(oDataSort) && sortPattern.IsMatch(oDataSort))
            {
                Sort = " order by " + oDataSort; 
            }

            // The raw filter is kept even when it is empty, so _ODataFilter always holds the text
            // of the latest call.
            _ODataFilter = oDataFilter;

            if (!String.IsNullOrWhiteSpace(oDataFilter))
            {
                // parseODataFilter also fills FilterInfos. That dictionary is never cleared, so
                // repeated calls on one instance keep adding to it.
                List<FilterInfo> filterInfos = parseODataFilter(oDataFilter);
                // Sorting by SortKey ("column_idx") puts all conditions on the same column next to
                // each other in FullFilter.
                filterInfos.Sort();

                var filterSb = new StringBuilder();

                // Every condition, the first one included, gets a leading " and ", so FullFilter
                // is meant to be appended after an existing where condition. With an empty filter
                // FullFilter stays null.
                for (int i = 0; i < filterInfos.Count; i++)
                {
                    filterSb.AppendLine(" and ");
                    filterSb.Append(filterInfos[i].Build());
                    
                }

                FullFilter = filterSb.ToString();

            }

        }
        
        /// <summary>
        /// Zielprozedur
        /// </summary>
        public string TargetProcName { get; set; }

        /// <summary>
        /// dictionary der Prozedur-Parameter, die von der Methode selber befüllt werden
        /// </summary>
        public Dictionary<string, object> ValueParam { get; private set; }


        /// <summary>
        /// im Filter ist was als Spaltenname angegeben wurde, kann sich auf ein Spaltenname S einer sekundären Tabelle handeln oder aber auch ein anders als S eingegebener Filter sein 
        /// in diesem Fall wird ein Prozedurparameter von der Selectmethode wie "fv_" + columnKey + "_idx" herangezogen, 
        /// dieser wird dann anhand der Mapping-Liste übergeben.
        /// </summary>
        /// <param name="columnKey">Spaltenname</param>
        /// <param name="paramKey">mapping auf Prozedur-Parameter</param>
        public void addFilterParam(string columnKey, string paramKey)
        {
            FilterMapping.Add(columnKey, paramKey);
        }

        /// <summary>
        /// Details siehe addFilterParam
        /// Liste mit Prozedurspaltennamen die gefiltert werden sollen mit den dazugehörigen mapping auf Prozedur-Parameter
        /// </summary>
        public readonly Dictionary<string, string> FilterMapping;

        /// <summary>
        /// Filterstring der an die Prozedur übergeben wird, dieser enthält dann für jede komplett Prozedurproperty z.B. : fv_columnKey_idx
        /// anhand der FilterInfos wird der Filterwert für die Parameterobjekte hergenommen
        /// </summary>
        public string FullFilter { get;  private set; }

        /// <summary>
        /// Sortierung für die Prozedur
        /// </summary>
        public string Sort { get;  private set; }

        /// <summary>
        /// Zerlegt den OData-Filter in einzelne Teilfilter und erzeugt für jeden eine FilterInfo
        /// </summary>
        private List<FilterInfo> parseODataFilter(string odataFilter)
        {

            var tokens = new List<string>();
            var filters = new List<FilterInfo>();


            // This finds an " and " only where it follows a number, true, false or a closing
            // quote, and only where the next word does not start with month or year, nor with day
            // after a month or year part. That way the "and" inside a date group such as
            // "year(D) eq 2020 and month(D) eq 5 and day(D) eq 3" does not split the group.
            var beginnings = new Regex("(([0-9]+|true|false|')\\s(and)\\s(((?!month)(?!year)(?!(?<=(month|year)\\(\\w+\\)\\s\\w+\\s[0-9]+\\sand\\s)day\\()\\w)))");
            var mhs = beginnings.Matches(odataFilter);
            if(mhs.Count > 0)
            {
                var odata_split_chars = odataFilter.ToCharArray();

                var pivot = new List<int>() { 0 };
                foreach (Match m in mhs)
                {
                    foreach (Capture c in m.Captures)
                    {
                        // Capture.Value begins at the preceding value, so the " and " sits at an
                        // offset inside it. Example: in "a eq 1 and b eq 'x'" the match "1 and b"
                        // begins at 5, the offset is 1, and the pivot is 6.
                        int idx1 = c.Value.IndexOf(" and ",StringComparison.Ordinal);
                        int idx = c.Index + idx1;
                        pivot.Add(idx);

                        // The five characters of " and " are blanked out, so they cannot end up
                        // inside either token. This relies on the match always containing " and ".
                        for (int i1 = idx; i1 < idx + 5; i1++)
                            odata_split_chars[i1] = ' ';

                    }
                }

                String x = new String(odata_split_chars);


                // The closing pivot is the string length, so the last segment runs to the end. The
                // pivots [0,6,19] give "a eq 1" and "b eq 'x'".
                pivot.Add(x.Length);
                for (int i = 0; i < pivot.Count - 1; i++)
                {
                    var token = x.Substring(pivot[i],pivot[i + 1] - pivot[i]);
                    tokens.Add(token.Trim());
                }
            }
            else
            {
                // With no top-level " and ", the whole filter is treated as a single condition.
                tokens.Add(odataFilter);
            }


            for (int i = 0; i < tokens.Count;i++)
            {
                try
                {
                    // A token that throws is dropped without notice in release builds; only debug
                    // builds assert. The remaining conditions still apply.
                    var fop = processPartToken(tokens[i]);

                    // The column key is written into the SQL text as it stands, while the value
                    // only ever travels as a parameter. For that reason keys with anything other
                    // than word characters, dots or brackets are discarded.
                    if (fop != null && columnKeyPattern.IsMatch(fop.ColumnKey))
                    {
                        // Keys are compared lowercased, so "Name" and "name" share one counter.
                        var key = fop.ColumnKey.ToLowerInvariant();

                        //...dann suchen wie oft dieser key schon benutzt wird!
                        List<FilterInfo> fopType;
                        if (FilterInfos.ContainsKey(key))
                        {
                            fopType = FilterInfos[key];
                        }
                        else
                        {
                            fopType = new List<FilterInfo>();
                            FilterInfos.Add(key.ToLowerInvariant(), fopType);
                        }

                        // IDX is the number of earlier conditions on the same column (0, 1, 2,
                        // ...), and setting it also rebuilds SortKey.
                        fop.IDX = fopType.Count;

                        fopType.Add(fop);

                        filters.Add(fop);
                    }
                }
                catch (Exception)
                {
                    Debug.Assert(false, "Grid Remote Filter Issue!");
                }
            }
            return filters;
        }



        /// <summary>
        /// Wird aufgerufen von parseODataFilter, zerlegt jeden Teilfilter in einzelne Prozedurelemente
        /// </summary>
        /// <param name="token"></param>
        /// <returns></returns>

        private FilterInfo processPartToken(string token)
        {
            //gridfiltering operator function+contains
            if (token.ToLower().Contains(",'undefined')")) 
                return null;

            // String filters always come wrapped in tolower(column). Example:
            // "indexof(tolower(Name),'abc') ge 0" gives the column "Name".
            int tolower = token.IndexOf("tolower(",StringComparison.Ordinal);
            if (tolower >= 0) {
                tolower += 8;
                var tolowerend = token.IndexOf(")", tolower,StringComparison.Ordinal);
                string colttolow = token.Substring(tolower, tolowerend - tolower);

                //neuen string der den contains-fnc.teil stellt
                token = token.Remove(tolower - 8, tolowerend + 1 - tolower + 8);

                int xtype_idx = token.IndexOf("(",StringComparison.Ordinal);
                if (xtype_idx > -1)
                {

                    var funktion = token.Substring(0, xtype_idx);

                    int stadar_idx = token.IndexOf(",'",xtype_idx,StringComparison.Ordinal);

                    int stadend_idx = token.IndexOf("'", stadar_idx + 2,StringComparison.Ordinal);
                    string args = token.Substring(stadar_idx + 2, stadend_idx - (stadar_idx+2));

                    // Removing up to two characters past the closing quote also drops the "')",
                    // which leaves just the comparison, e.g. "ge 0".
                    token = token.Remove(0, stadend_idx + 2).Trim();
                    var operation = token;

                    // An empty search text produces no condition.
                    if (!string.IsNullOrWhiteSpace(args))
                    {
                        switch (funktion)
                        {
                            case "indexof":

                                switch (operation)
                                {
                                    // The '%' characters are trimmed from the edges because the
                                    // LIKE templates add their own wildcards.
                                    case "ge 0": return new FilterInfo(colttolow, FilterInfo.FilterOperator.STR_Contains, args.TrimStart(new char[] { '%' }).TrimEnd(new char[] { '%' }));

                                    case "eq -1": return new FilterInfo(colttolow, FilterInfo.FilterOperator.STR_DoesNotContain, args.TrimStart(new char[] { '%' }).TrimEnd(new char[] { '%' }));
                                }
                                break;

                            case "startswith":

                                switch (operation)
                                {
                                    case "eq true": return new FilterInfo(colttolow, FilterInfo.FilterOperator.STR_StartsWith, args.TrimStart(new char[] { '%' }).TrimEnd(new char[] { '%' }));

                                    case "eq false": return new FilterInfo(colttolow, FilterInfo.FilterOperator.STR_NotStartsWith, args.TrimStart(new char[] { '%' }).TrimEnd(new char[] { '%' }));
                                }

                                break;

                            case "endswith":

                                switch (operation)
                                {
                                    case "eq true": return new FilterInfo(colttolow, FilterInfo.FilterOperator.STR_EndsWith, args.TrimStart(new char[] { '%' }).TrimEnd(new char[] { '%' }));

                                    case "eq false": return new FilterInfo(colttolow, FilterInfo.FilterOperator.STR_NotEndsWith, args.TrimStart(new char[] { '%' }).TrimEnd(new char[] { '%' }));
                                }

                                break;
                        }

                    }
                }
                else
                {
                    // No function around tolower(...) means a plain comparison. Example: " eq
                    // 'abc'" gives the operator "eq" and the value "abc".
                    token = token.Trim();
                    var i = token.IndexOf("'", 0,StringComparison.Ordinal);
                    var j = token.IndexOf("'", i + 2,StringComparison.Ordinal);
                    // der könnte abgeschnitten werden!
                    string arg = token.Substring(i + 1, j - (i + 1));

                    switch (token.Substring(0, i).Trim())
                    {
                        case "eq": return new FilterInfo(colttolow, FilterInfo.FilterOperator.STR_Equals, arg.TrimStart(new char[] { '%' }).TrimEnd(new char[] { '%' }));

                        case "ne": return new FilterInfo(colttolow, FilterInfo.FilterOperator.STR_NotEquals, arg.TrimStart(new char[] { '%' }).TrimEnd(new char[] { '%' }));
                    }
                }
            }
            else
            {

      
                // Date parts arrive as groups such as "year(D) eq 2020 and month(D) eq 5 and
                // day(D) eq 3". The column comes from the first parentheses.
                var year_idx = token.IndexOf("(",StringComparison.Ordinal);
                if (year_idx > -1 && token.IndexOf("year(",StringComparison.Ordinal) > -1)
                {

                    var client_idx_2 = token.IndexOf(")", year_idx,StringComparison.Ordinal);
                    var year_col = token.Substring(year_idx + 1, client_idx_2 - (year_idx+1));

                    // Each part of the group is read separately. The value is the second word
                    // after its ")".
                    string[] year_parms = token.Split(new string[] { " and ", " or "}, StringSplitOptions.RemoveEmptyEntries );

                    token = token.Remove(0,client_idx_2 + 1).Trim();
                    //nun wie bei sonstigen einzel-filtern
                    string[] splits = token.Split(' ');
                    if (splits.Length > 1 && year_parms.Length >= 1)
                    {

                        // The operator of the first part stands for the whole group.
                        var operation = splits[0];

                        var f_day = "";
                        var f_month = "";
                        var f_year = "";
                        foreach (var yp in year_parms)
                        {
                            if(yp.StartsWith("day("))
                            {
                                var f_rest = yp.Substring(yp.IndexOf(')') + 1);
                                string[] x = f_rest.Trim().Split(' ');
                                f_day = x[1];
                            }else if(yp.StartsWith("month("))
                            {
                                var f_rest = yp.Substring(yp.IndexOf(')') + 1);
                                string[] x = f_rest.Trim().Split(' ');
                                f_month = x[1];
                            }
                            else if (yp.StartsWith("year("))
                            {
                                var f_rest = yp.Substring(yp.IndexOf(')') + 1);
                                string[] x = f_rest.Trim().Split(' ');
                                f_year = x[1];
                            }
                            
                        }
                        switch (operation)
                        {
                            case "eq":
                                // With a day the filter is an exact date. With a month only it
                                // becomes the first of that month with a one-month range. With a
                                // year only it becomes 1 January with a one-year range. Example:
                                // 2020 and 5 give 01.05.2020 as a month range.
                                if (!String.IsNullOrEmpty(f_day))
                                {
                                    DateTime dt = new DateTime(int.Parse(f_year), int.Parse(f_month), int.Parse(f_day));
                                    // ToShortDateString follows the current culture, so the text
                                    // of the value depends on the server's culture.
                                    return new FilterInfo(year_col, FilterInfo.FilterOperator.EqualsDate, dt.ToShortDateString());
                                }
                                else if (!String.IsNullOrEmpty(f_month))
                                {
                                    if (String.IsNullOrEmpty(f_day))
                                    {
                                        DateTime dt = new DateTime(int.Parse(f_year), int.Parse(f_month), 1);
                                        return new FilterInfo(year_col, FilterInfo.FilterOperator.DateMonth, dt.ToShortDateString() );
                                    }
                                }
                                else
                                {
                                    DateTime dt = new DateTime(int.Parse(f_year), 1, 1);
                                    return new FilterInfo(year_col, FilterInfo.FilterOperator.DateYear, dt.ToShortDateString());
                                }
                                break;
                            case "ne":
                                // "ne" needs year, month and day. If any is missing, int.Parse
                                // throws, and the caller drops the token.
                                DateTime dt_ne = new DateTime(int.Parse(f_year), int.Parse(f_month), int.Parse(f_day));
                                return new FilterInfo(year_col, FilterInfo.FilterOperator.NotEqualsDate, dt_ne.ToShortDateString());

                        }
                    }
                    
                }


                else if (token.Contains("DateTime"))
                {
                    // Expected shape: "D gt DateTime'2020-01-01T00:00:00'", which is three words.
                    // Removing DateTime and the quotes leaves the ISO text.
                    string[] splits = token.Split(' ');
                    if (splits.Length == 3)
                    {
                        var span = splits[0];
                        var operation = splits[1];
                        var value = splits[2];

                        value = value.Replace("DateTime", "").Replace("'", "");
                        switch (operation)
                        {
                            case "gt":

                                // "gt" only accepts this exact format, read as UTC and kept in
                                // UTC. Any other shape throws, and the token is dropped.
                                DateTime dtg = DateTime.ParseExact(value, "yyyy-MM-dd'T'HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AssumeUniversal | System.Globalization.DateTimeStyles.AdjustToUniversal);
                                return new FilterInfo(span, FilterInfo.FilterOperator.DateGreater, dtg.ToShortDateString());

                            case "lt":
                                // "lt" is parsed with the current culture rather than a fixed
                                // format.
                                DateTime dtl = DateTime.Parse(value);
                                return new FilterInfo(span, FilterInfo.FilterOperator.DateSmaller, dtl.ToShortDateString());
                        }
                    }
                }
                else
                {

                    string[] splits = token.Split(' ');
                    int val_int;
                    // Numeric comparisons need exactly three words and an int value. Decimals or
                    // values that contain spaces fall through and produce no condition.
                    if (splits.Length == 3 && int.TryParse(splits[2], out val_int))
                    {
                        string span = splits[0];
                        string operation = splits[1];
                        String value = splits[2];
                        switch (operation)
                        {
                            case "eq": return new FilterInfo(span, FilterInfo.FilterOperator.Equals, value);
                            case "ne": return new FilterInfo(span, FilterInfo.FilterOperator.EqualsNot, value);
                            case "gt": return new FilterInfo(span, FilterInfo.FilterOperator.GreaterThan, value);
                            case "lt": return new FilterInfo(span, FilterInfo.FilterOperator.LowerThan, value);
                            case "ge": return new FilterInfo(span, FilterInfo.FilterOperator.GreaterOrEqual, value);
                            case "le": return new FilterInfo(span, FilterInfo.FilterOperator.LowerOrEqual, value);

                        }
                    }


                    bool val_bool;
                    if (splits.Length == 3 && bool.TryParse(splits[2], out val_bool))
                    {

                        string span = splits[0];
                        string operation = splits[1];
                        String value = splits[2];
                        switch (operation)
                        {
                            // Bit columns compare against 1 or 0. Only the exact text "true" gives
                            // 1.
                            case "eq": return new FilterInfo(span, FilterInfo.FilterOperator.Bit_Equals, (value=="true" ? "1" : "0"));
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Es wir ein dictionary bereitgestellt. Ist ein Filterparameter in einer Prozedur X-Mal vorhanden so wird er im Dictionaery X-mal vorhanden sein mit den Werten (ColumnKey+"_idx") und idx von 0-X.
        /// Die Idx werden in parseODataFilter gesetzt, dies wird später im Ausführungsteil benötigt.
        /// Eine Spalte kann häufiger vorkommen, das ist dann der Zusammensetzungs-Schlüssel.
        /// </summary>
        public readonly Dictionary<string, List<FilterInfo>> FilterInfos;



        /// <summary>
        /// Sollte als Filter ein unbekannter Spaltenname (Alias) angegeben werden (im grideinstellungen wird das so gemacht),
        /// so soll dieser im Parameterobject nich definiert und wir nicht ausgefüllt, vielmehr soll dieser dann in der Outerjointable mit einfließen.
        /// Diese Liste nimmt also die nicht anerkannten FilterspaltenAliase auf.
        /// Die angegebenen Filter werden dann später um diese columns erweitert!
        /// </summary>
        public readonly List<string> Matching = new List<string>();
        /// <summary>
        /// Same principle as Matching, for entries that carry a code value as a four-part tuple.
        /// </summary>
        public readonly List<Tuple<string,string,string,string>> MatchingCodeValue = new List<Tuple<string, string, string, string>>();
        public readonly Dictionary<string,List<string>> MatchingCodeOperationValue = new Dictionary<string,List<string>>();

        /// <summary>
        /// Gleiches Prinzip wie bei Matching.
        /// Anders nun sind allerdings die SQL-OperatorNotEquals enthalten, hier also die Spalteneingenschaft, welche nicht mit dem Wert zutreffen SOLL!
        /// Wichtig: Für effiziente Sqlabfragen werden die NotEquals-Filter auf den gleichen Columns wie die übrigen, aber mit and konkateniert!
        /// vgl. die Query result.Sql - diese ist dann wie folgt zu lesen:
        /// --- where {FilterInfoa[i].columnKey}=@value1 and {FilterInfoa[i].columnKey}=@value2 and..
        /// </summary>
        public readonly List<string> NotMatching = new List<string>();
        public readonly List<Tuple<string,string,string,string>> NotMatchingCodeValue = new List<Tuple<string, string, string, string>>();
        public readonly Dictionary<string, List<string>> NotMatchingCodeOperationValue = new Dictionary<string, List<string>>();

    }

    /// <summary>
    /// jede einzelne Filter-side im odata filter entspricht einer Instance dieser Klasse, sozusagen ein normalisiertes OData-Filterindormationsobjekt!
    /// </summary>
    public class FilterInfo : IComparable<FilterInfo>
    {
        /// <summary>
        /// Each operator maps to one SQL template in getOperatorString, and Build(string[]) groups
        /// them into positive and negated operators.
        /// </summary>
        public enum FilterOperator
        {
            Equals,
            EqualsNot,
            GreaterThan, LowerThan, GreaterOrEqual, LowerOrEqual, STR_Contains,
            STR_DoesNotContain, STR_StartsWith, STR_NotStartsWith, STR_EndsWith,
            STR_NotEndsWith, STR_Equals, STR_NotEquals, EqualsDate, NotEqualsDate, DateMonth, DateYear, DateGreater, DateSmaller, Bit_Equals
        }
        public readonly String ColumnKey;
        public readonly FilterOperator Operator;
        public readonly String Value;
        public String ParameterKey;
        /// <summary>
        /// SortKey is "ColumnKey_IDX" and is rebuilt whenever IDX is set; it only orders conditions
        /// in FullFilter.
        /// </summary>
        public String SortKey;

        /// <summary>
        /// {0} receives the parameter name, never the value, so values are only ever bound as SQL
        /// parameters.
        /// </summary>
        private string getOperatorString(FilterOperator op)
        {
            switch (op)
            {
                case FilterOperator.Equals:
                    return " = {0}";

                case FilterOperator.EqualsNot:
                    return " <> {0}";

                case FilterOperator.GreaterThan:
                    return " > {0}";

                case FilterOperator.LowerThan:
                    return " < {0}";

                case FilterOperator.GreaterOrEqual:
                    return " >= {0}";

                case FilterOperator.LowerOrEqual:
                    return " <= {0}";

                case FilterOperator.STR_Contains:
                    return " like '%' + {0} + '%'";

                case FilterOperator.STR_DoesNotContain:
                    return " not like '%' + {0} + '%'";

                case FilterOperator.STR_StartsWith:
                    return " like {0} + '%'";

                case FilterOperator.STR_NotStartsWith:
                    return " not like {0} + '%'";

                case FilterOperator.STR_EndsWith:
                    return " like '%' + {0}";

                case FilterOperator.STR_NotEndsWith:
                    return " not like '%' + {0}";

                case FilterOperator.STR_Equals:
                    return " = {0}";

                case FilterOperator.STR_NotEquals:
                    return " <> {0}";

                case FilterOperator.EqualsDate:
                    return " = {0}";

                case FilterOperator.NotEqualsDate:
                    return " <> {0}";

                case FilterOperator.DateMonth:
                    // BETWEEN includes both ends, so the upper end is the last day of the month
                    // or year.
                    return " between {0} and DATEADD(DAY, -1, DATEADD(MONTH, 1, {0}))";

                case FilterOperator.DateYear:
                    return " between {0} and DATEADD(DAY, -1, DATEADD(year, 1, {0}))";

                case FilterOperator.DateGreater:
                    return " > {0}";

                case FilterOperator.DateSmaller:
                    return " < {0}";

                case FilterOperator.Bit_Equals:
                    return " = {0}";


                // An unknown operator falls back to equality after a debug assertion.
                default:
                    Debug.Fail("unbekannter operator");
                    return " = {0}";
            }
        }

        private int _idx = 0;
        public int IDX {
            get { return _idx; }
            set
            {
                _idx = value;
                SortKey = String.Format("{0}_{1}", ColumnKey, _idx);
            }
        }

        /// <summary>
        /// key is columnkey, value ist zu zergliedernder operattor
        /// </summary>
        /// <param name="columnKey">Filterspaltenname,wenn ein Alias historischer Spaltenname</param>
        /// <param name="op">operation</param>
        /// <param name="value">operand</param>
        public FilterInfo(String columnKey, FilterOperator op, String value)
        {
            ColumnKey = columnKey;
            Operator = op;
            Value = value;

            // Starting at IDX 0 also makes sure SortKey is set before parseODataFilter assigns the
            // real index.
            IDX = 0;

            // The parameter name is taken from the column key without the index. Example: "Name"
            // gives @fv_Name.
            ParameterKey = String.Format("fv_{0}", columnKey);

        }

        /// <summary>
        /// holt operatorstatement aus Hilfsmethode getOperatorString
        /// nimmt über String.Format den columnKey und den Operanten (Value)
        /// sind die jeweils einbaut
        /// </summary>
        /// <returns>der bereits zusammengesetzte String für dieses Filterelement</returns>
        public string Build()
        {
            // Example: the column Name with STR_Contains gives "Name like '%' + @fv_Name + '%'".
            var opString = String.Format(getOperatorString(Operator),"@"+ ParameterKey);
            return String.Format("{0}{1}",ColumnKey, opString);
        }

        /// <summary>
        /// Baut das Filterelement für die angegebenen Spaltennamen auf, bei mehreren werden diese mit or bzw. and verknüpft
        /// </summary>
        /// <param name="aliasArr"></param>
        /// <returns></returns>
        public string Build(string[] aliasArr)
        {
            // An empty alias list falls back to the column key itself.
            if (aliasArr == null || aliasArr.Length == 0)
            {
                Debug.Fail("Alias wurde leer angegeben");
                aliasArr = new[] { ColumnKey };
            }

            var opString = String.Format(getOperatorString(Operator), "@" + ParameterKey);

            if (aliasArr.Length == 1)
            {
                return String.Format("{0}{1}", aliasArr[0], opString);
            }
            else if (aliasArr.Length > 1)
            {
                // Positive conditions match when any alias matches, so they are joined with or.
                // Negated ones must hold for every alias, so they are joined with and. Example:
                // "(A <> @fv_X and B <> @fv_X)".
                string comp = "or";
                switch (Operator)
                {
                    case FilterOperator.Equals:
                    case FilterOperator.GreaterThan:
                    case FilterOperator.LowerThan:
                    case FilterOperator.GreaterOrEqual:
                    case FilterOperator.LowerOrEqual:
                    case FilterOperator.STR_Contains:
                    case FilterOperator.STR_StartsWith:
                    case FilterOperator.STR_EndsWith:
                    case FilterOperator.STR_Equals:
                    case FilterOperator.EqualsDate:
                    case FilterOperator.DateMonth:
                    case FilterOperator.DateYear:
                    case FilterOperator.DateGreater:
                    case FilterOperator.DateSmaller:
                    case FilterOperator.Bit_Equals:
                        comp = " or ";
                        break;

                    case FilterOperator.EqualsNot:
                    case FilterOperator.STR_DoesNotContain:
                    case FilterOperator.STR_NotStartsWith:
                    case FilterOperator.STR_NotEndsWith:
                    case FilterOperator.STR_NotEquals:
                    case FilterOperator.NotEqualsDate:
                        comp = " and ";
                        break;


                }

                StringBuilder sb = new StringBuilder("(");

                // Every alias shares the same parameter, so one value is checked against all of
                // them.
                for (int i = 0; i < aliasArr.Length;i++)
                {
                    if (i > 0) sb.Append(comp);
                    sb.AppendFormat("{0}{1}", aliasArr[i], opString);
                }
                sb.Append(")");
                return sb.ToString();
            }
            else
            {
                Debug.Fail("kA");
                return Build();
            }
        }
        /// <summary>
        /// SortKey is never null, because the constructor sets IDX.
        /// </summary>
        public int CompareTo(FilterInfo other)
        {
            return SortKey.CompareTo(other.SortKey);
        }
    }
}
