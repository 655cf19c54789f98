/*
 * Builds a line chart from a table with one row per category and one column per series.
 * CreateLineChartData checks that the named columns exist, drops series whose column is zero in
 * every row, and stores the remaining series and the category values in Options as JSON text.
 * getClientRegisterScript then serializes Options into a call to the client's line chart function,
 * so it must run after the data is created.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.Serialization;

namespace WebApp.KnockoutControls.Diagrams
{
    public class HighchartsLineChart : HighchartsRendering
    {        
        /// <summary>
        /// Options start with an empty title and with hiding of all-zero series turned on. Callers
        /// may change them before creating data.
        /// </summary>
        public ChartOptionsLineChart Options { get; set; }

        /// <summary>
        /// HighCharts Rendering.
        /// </summary>
        public HighchartsLineChart(DataTable dt, String selectorDiv)
            : base(dt)
        {
            Options = new ChartOptionsLineChart
            {
                ChartType = HighchartDiagramType.LineChart,
                Title = "",
                ShowOnlySeriesWithValues = true,
                SelectorDiv = selectorDiv
            };
        }

        /// <summary>
        /// Creates the line chart row data.
        /// </summary>
        /// <param name="categoryColumn">The category column.</param>
        public void CreateLineChartData(List<SeriesConfiguration> liSeries, String categoryColumn)
        {
            // All columns are checked before anything is removed, so a bad name throws while the
            // table is still untouched.
            foreach (var item in liSeries)
            {
                if (!_dtSource.Columns.Contains(item.ColumnName))
                {
                    throw new Exception(string.Format("Column {0} not available in DataTable for LineChart", item.ColumnName));
                }
            }

            if (!_dtSource.Columns.Contains(categoryColumn))
            {
                throw new Exception(string.Format("Column {0} not available in DataTable for LineChart", categoryColumn));
            }

            // if all of these columns are zero -> remove all
            if (Options.ShowOnlySeriesWithValues)
            {
                // Example with 3 rows: a column of 0, 0, 0 matches 3 rows and is removed, while 0,
                // 5, 0 matches 1 and stays. DBNull does not match = 0, so a column of nulls is
                // kept. On an empty table every series column matches 0 of 0 and is removed.
                Int32 allRows = _dtSource.Rows.Count;
                foreach (var item in liSeries)
                {
                    if (_dtSource.Select("[" + item.ColumnName + "]= 0").Count() == allRows)
                    {
                        // Removal changes only this instance's copy. A later call naming the same
                        // column throws at the checks above.
                        _dtSource.Columns.Remove(item.ColumnName);
                    }
                }
            }

            var chartSeries = new HighChartsSeries();
            foreach(var series in liSeries)
            {
                // Skips series whose column was just removed, so the series array can be shorter
                // than liSeries.
                if (_dtSource.Columns.Contains(series.ColumnName))
                {
                    var highNode = new HighChartsSeriesNode
                    {
                        Name = series.SeriesName
                    };

                    var liData = new ArrayList();
                    foreach (DataRow dr in _dtSource.Rows)
                    {
                        liData.Add(dr[series.ColumnName]);
                    }

                    highNode.Data = liData;
                    chartSeries.Series.Add(highNode);
                }
            }

            Options.SeriesData = chartSeries.getSeriesJson();

            // Category values come from the same row order as the series data, which keeps point i
            // aligned with category i.
            var categoryData = new ArrayList();
            foreach (DataRow dr in _dtSource.Rows)
            {
                categoryData.Add(dr[categoryColumn]);
            }
            Options.CategoryData = serializeToJson(categoryData);
        }

        /// <summary>
        /// Serializes the HighChartHelper serverside Informations and generates the complete JAVAScript code
        /// in order to fill an ASP.NETPanel with the defined element.
        /// </summary>
        /// <returns>JAVAScript client side code for the specified.</returns>
        public override String getClientRegisterScript()
        {
			var jsonSerialize = serializeToJson(Options);

            return string.Format("MidetecControls.MidetecCharts.showDefaultLineChart({0});", jsonSerialize);
        }

        /// <summary>
        /// HighChartsSeries Informations.
        /// required by Highcharts Library
        /// </summary>
        private class HighChartsSeries
        {
            [DataMember(Name = "series")]
            public List<HighChartsSeriesNode> Series
            {
                get
                {
                    return _series;
                }
            }

            private readonly List<HighChartsSeriesNode> _series = new List<HighChartsSeriesNode>();

            public string getSeriesJson()
            {
                return serializeToJson(Series);
            }
        }
    }
}
