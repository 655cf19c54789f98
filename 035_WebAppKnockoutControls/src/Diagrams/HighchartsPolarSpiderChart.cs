/*
 * Prepares polar spider chart data from a table where each row is an axis category and each listed
 * column is one series. CreateChartData validates the columns, removes series that are zero across
 * all rows when ShowOnlySeriesWithValues is set, and writes the series and categories into Options
 * as JSON strings. getClientRegisterScript wraps the serialized Options in a call to the client's
 * spider chart function. It reads whatever CreateChartData left, or nulls if that method was not
 * run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.Serialization;

namespace WebApp.KnockoutControls.Diagrams
{
    public class HighchartsPolarSpiderChart : HighchartsRendering
    {
        public ChartOptionsPolarSpiderChart Options { get; set; }

        /// <summary>
        /// HighCharts Rendering.
        /// </summary>
        public HighchartsPolarSpiderChart(DataTable dt, String selectorDiv)
            : base(dt)
        {
            // Unlike the line chart, no title is set here, so Title stays null and is written as
            // null.
            Options = new ChartOptionsPolarSpiderChart
                                  {
                                      ChartType = HighchartDiagramType.PolarSpiderChart,
                                      ShowOnlySeriesWithValues = true,
                                      SelectorDiv = selectorDiv
                                  };
        }

        /// <summary>
        /// Creates the chart row data.
        /// based on
        /// http://www.highcharts.com/demo/polar-spider
        /// </summary>
        /// <param name="categoryColumn">The category column.</param>
        public void CreateChartData(List<SeriesConfiguration> liSeries, String categoryColumn)
        {
            // Every column is checked first, and the first missing one throws a plain Exception.
            foreach (var item in liSeries)
            {
                if (!_dtSource.Columns.Contains(item.ColumnName))
                {
                    throw new Exception(string.Format("Column {0} not available in DataTable for PolarSpider", item.ColumnName));
                }
            }

            if (!_dtSource.Columns.Contains(categoryColumn))
            {
                throw new Exception(string.Format("Column {0} not available in DataTable for PolarSpider", categoryColumn));
            }

            // if all of these columns are zero -> remove all
            if (Options.ShowOnlySeriesWithValues)
            {
                // allRows is taken once. A series is dropped only when its count of rows equal to
                // 0 matches it, for example 4 of 4. Null cells never count as 0 here.
                Int32 allRows = _dtSource.Rows.Count;
                foreach (var item in liSeries)
                {
                    if (_dtSource.Select("[" + item.ColumnName + "]= 0").Count() == allRows)
                    {
                        // Dropping the column from the copy hides the series below and also makes
                        // it fail validation on any later call.
                        _dtSource.Columns.Remove(item.ColumnName);
                    }
                }
            }

            var chartSeries = new HighChartsSeries();
            foreach(var series in liSeries)
            {
                // Series removed above are left out, so fewer series than configured may reach the
                // client.
                if (_dtSource.Columns.Contains(series.ColumnName))
                {
                    var highNode = new HighChartsSeriesNode
                    {
                        Name = series.SeriesName
                    };

                    // Values are taken in table row order, one per category.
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

            var categoryData = new ArrayList();
            foreach (DataRow dr in _dtSource.Rows)
            {
                categoryData.Add(dr[categoryColumn]);
            }
            // Written as a JSON array string in the same row order as the series values.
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

            return string.Format("MidetecControls.MidetecCharts.showDefaultPolarSpiderChart({0});", jsonSerialize);
        }

        /// <summary>
        /// HighChartsSeries Informations.
        /// required by Highcharts Library
        /// </summary>
        private class HighChartsSeries
        {
            /// <summary>
            /// Returns the list itself, so nodes are added to it directly.
            /// </summary>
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
