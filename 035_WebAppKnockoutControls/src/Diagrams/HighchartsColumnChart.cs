using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace WebApp.KnockoutControls.Diagrams
{
    /// <summary>
    /// Column chart: same series building as the line chart; only the client function differs.
    /// </summary>
    public class HighchartsColumnChart : HighchartsRendering
    {
        public ChartOptionsColumnChart Options { get; set; }

        /// <summary>
        /// HighCharts Rendering.
        /// </summary>
        public HighchartsColumnChart(DataTable dt, string selectorDiv)
            : base(dt)
        {
            Options = new ChartOptionsColumnChart
            {
                YSign = "",
                ChartType = HighchartDiagramType.ColumnChart,
                Title = "",
                ShowOnlySeriesWithValues = true,
                SelectorDiv = selectorDiv
            };
        }

        /// <summary>
        /// Creates the column chart row data.
        /// </summary>
        /// <param name="categoryColumn">The category column.</param>
        public void CreateColumnChartData(List<SeriesConfiguration> liSeries, String categoryColumn)
        {
            foreach (var item in liSeries)
            {
                if (!_dtSource.Columns.Contains(item.ColumnName))
                {
                    throw new Exception(string.Format("Column {0} not available in DataTable for ColumnChart", item.ColumnName));
                }
            }

            if (!_dtSource.Columns.Contains(categoryColumn))
            {
                throw new Exception(string.Format("Column {0} not available in DataTable for ColumnChart", categoryColumn));
            }

            // if all of these columns are zero -> remove all
            if (Options.ShowOnlySeriesWithValues)
            {
                Int32 allRows = _dtSource.Rows.Count;
                // A column that is zero in every row is removed with its series; an empty table
                // removes them all.
                foreach (var item in liSeries)
                {
                    if (_dtSource.Select("[" + item.ColumnName + "]= 0").Count() == allRows)
                    {
                        _dtSource.Columns.Remove(item.ColumnName);
                    }
                }
            }


            var chartSeries = new HighChartsSeries();
            foreach(var series in liSeries)
            {
                // Only columns that survived the zero check become series.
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

            // One category for each row, matching the data index of every series.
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

            return string.Format("MidetecControls.MidetecCharts.showDefaultColumnChart({0});", jsonSerialize);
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

    /// <summary>
    /// Same data as the column chart; only the chart type and the client function change.
    /// </summary>
    public class HighchartsStackedColumnChart : HighchartsColumnChart
    {
        public HighchartsStackedColumnChart(DataTable dt, String selectorDiv)
            : base(dt, selectorDiv)
        {
            // Overrides the type the base constructor set, so it must run after base construction.
            Options.ChartType = HighchartDiagramType.StackedColumnChart;
        }

        /// <summary>
        /// Serializes the HighChartHelper serverside Informations and generates the complete JAVAScript code
        /// in order to fill an ASP.NETPanel with the defined element.
        /// </summary>
        /// <returns>JAVAScript client side code for the specified.</returns>
        public override String getClientRegisterScript()
        {
			var jsonSerialize = serializeToJson(Options);

            return string.Format("MidetecControls.MidetecCharts.showDefaultStackedColumnChart({0});", jsonSerialize);
        }
    }
}
