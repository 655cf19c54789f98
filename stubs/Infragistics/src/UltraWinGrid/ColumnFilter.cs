// Stand-in for Infragistics' column filters (Infragistics is not available here): conditions on a
// column's cell values, joined by And/Or; the band hides the rows that fail them.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Infragistics.Win.UltraWinGrid
{
    public class ColumnFiltersCollection : IEnumerable<ColumnFilter>
    {
        readonly UltraGridBand m_band;
        readonly List<ColumnFilter> m_filters = new List<ColumnFilter>();

        internal ColumnFiltersCollection(UltraGridBand band)
        {
            m_band = band;
        }

        public bool Exists(string key)
        {
            return m_band.Columns.Exists(key);
        }

        /// <summary>
        /// The filter of the column with this key, made on first use.
        /// </summary>
        public ColumnFilter this[string key]
        {
            get
            {
                UltraGridColumn column = m_band.Columns[key];
                ColumnFilter filter = m_filters.Find(f => f.Column.Key == key);
                if (filter == null)
                {
                    filter = new ColumnFilter(column, m_band);
                    m_filters.Add(filter);
                }
                return filter;
            }
        }

        public IEnumerator<ColumnFilter> GetEnumerator()
        {
            return m_filters.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class ColumnFilter
    {
        readonly UltraGridBand m_band;
        FilterLogicalOperator m_logicalOperator;

        internal ColumnFilter(UltraGridColumn column, UltraGridBand band)
        {
            this.Column = column;
            m_band = band;
            this.FilterConditions = new FilterConditionsCollection(this);
        }

        public UltraGridColumn Column { get; private set; }

        public FilterLogicalOperator LogicalOperator
        {
            get { return m_logicalOperator; }
            set { m_logicalOperator = value; Changed(); }
        }

        public FilterConditionsCollection FilterConditions { get; private set; }

        public void ClearFilterConditions()
        {
            this.FilterConditions.Clear();
        }

        internal void Changed()
        {
            m_band.ApplyFilters();
        }

        internal bool Matches(object value)
        {
            if (this.FilterConditions.Count == 0)
                return true;
            bool any = false;
            bool all = true;
            foreach (FilterCondition condition in this.FilterConditions)
            {
                bool match = condition.Matches(value);
                any |= match;
                all &= match;
            }
            return m_logicalOperator == FilterLogicalOperator.Or ? any : all;
        }
    }

    public class FilterConditionsCollection : IEnumerable<FilterCondition>
    {
        readonly ColumnFilter m_filter;
        readonly List<FilterCondition> m_conditions = new List<FilterCondition>();

        internal FilterConditionsCollection(ColumnFilter filter)
        {
            m_filter = filter;
        }

        public int Count
        {
            get { return m_conditions.Count; }
        }

        public FilterCondition Add(FilterComparisionOperator comparisionOperator, object compareValue)
        {
            FilterCondition condition = new FilterCondition(comparisionOperator, compareValue);
            m_conditions.Add(condition);
            m_filter.Changed();
            return condition;
        }

        internal void Clear()
        {
            m_conditions.Clear();
            m_filter.Changed();
        }

        public IEnumerator<FilterCondition> GetEnumerator()
        {
            return m_conditions.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class FilterCondition
    {
        public FilterCondition(FilterComparisionOperator comparisionOperator, object compareValue)
        {
            this.ComparisionOperator = comparisionOperator;
            this.CompareValue = compareValue;
        }

        public FilterComparisionOperator ComparisionOperator { get; private set; }

        public object CompareValue { get; private set; }

        internal bool Matches(object value)
        {
            string text = value == null || value is DBNull ? "" : Convert.ToString(value);
            string compare = CompareValue == null || CompareValue is DBNull ? "" : Convert.ToString(CompareValue);
            int order;
            double a, b;
            if (double.TryParse(text, out a) && double.TryParse(compare, out b))
                order = a.CompareTo(b);
            else
                order = string.Compare(text, compare, StringComparison.CurrentCultureIgnoreCase);

            switch (ComparisionOperator)
            {
                case FilterComparisionOperator.Equals: return order == 0;
                case FilterComparisionOperator.NotEquals: return order != 0;
                case FilterComparisionOperator.GreaterThan: return order > 0;
                case FilterComparisionOperator.GreaterThanOrEqualTo: return order >= 0;
                case FilterComparisionOperator.LessThan: return order < 0;
                case FilterComparisionOperator.LessThanOrEqualTo: return order <= 0;
                case FilterComparisionOperator.Contains: return text.IndexOf(compare, StringComparison.CurrentCultureIgnoreCase) >= 0;
                case FilterComparisionOperator.DoesNotContain: return text.IndexOf(compare, StringComparison.CurrentCultureIgnoreCase) < 0;
                case FilterComparisionOperator.StartsWith: return text.StartsWith(compare, StringComparison.CurrentCultureIgnoreCase);
                case FilterComparisionOperator.EndsWith: return text.EndsWith(compare, StringComparison.CurrentCultureIgnoreCase);
                default: return true;
            }
        }
    }

    public enum FilterLogicalOperator
    {
        And,
        Or
    }

    public enum FilterComparisionOperator
    {
        Equals,
        NotEquals,
        GreaterThan,
        GreaterThanOrEqualTo,
        LessThan,
        LessThanOrEqualTo,
        Contains,
        DoesNotContain,
        StartsWith,
        EndsWith
    }
}
