/*
 * Builds a single-series box plot from a table with one row per box, Minimum, Quartil1, Median,
 * Quartil3 and Maximum columns, and a category column. CreateChartData must run before
 * getClientRegisterScript, because it fills SeriesData and CategoryData. Otherwise both are
 * serialized as null. The script passes the serialized options to a client chart function.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.Serialization;
using Midetec.Core.Data;

namespace WebApp.KnockoutControls.Diagrams
{
    /// <summary>
    /// BoxPlot Chart Class
    /// http://www.highcharts.com/demo/box-plot
    /// </summary>
    public class HighchartsBoxPlotChart : HighchartsRendering
    {

        public ChartOptionsBoxPlotChart Options { get; set; }

        /// <summary>
        /// Name given to the one series the chart shows.
        /// </summary>
        private string _seriesName;

        /// <summary>
        /// HighCharts Rendering.
        /// </summary>
        public HighchartsBoxPlotChart(DataTable dt, String selectorDiv, string seriesName)
            : base(dt)
        {
            _seriesName = seriesName;

            Options = new ChartOptionsBoxPlotChart
                          {
                              ChartType = HighchartDiagramType.Boxplot,
                              SelectorDiv = selectorDiv
                          };
        }

        /// <summary>
        /// Creates the chart row data.
        /// </summary>
        /// <param name="categoryColumn">Category column name</param>
        public void CreateChartData(string categoryColumn)
        {
            String[] requiredColumns = { "Minimum", "Quartil1", "Median", "Quartil3", "Maximum" };

            // A missing column throws a plain Exception before any data is written to Options.
            if (!_dtSource.Columns.Contains(categoryColumn))
            {
                throw new Exception(string.Format("Column {0} not available in DataTable for Boxplot", categoryColumn));
            }

            foreach (String requiredCol in requiredColumns)
            {
                if (!_dtSource.Columns.Contains(requiredCol))
                {
                    throw new Exception(string.Format("Column {0} not available in DataTable for Boxplot", requiredCol));
                }
            }

            var seriesData = new ArrayList();

            foreach (DataRow dr in _dtSource.Rows)
            {
                // Each row becomes a five-value array in the low, lower quartile, median, upper
                // quartile, high order that Highcharts box plots read. Values stay as raw cell
                // objects, so DBNull cells are written as null.
                var liData = new ArrayList() {dr["Minimum"], dr["Quartil1"], dr["Median"], dr["Quartil3"], dr["Maximum"]};
                seriesData.Add(liData);       
            }

            var chartSeries = new HighChartsSeries();
            var highNode = new HighChartsSeriesNode
            {
                Name = _seriesName,
                Data = seriesData
            };
            chartSeries.Series.Add(highNode);
            Options.SeriesData = chartSeries.getSeriesJson();

            // Categories follow the same row order, so box i lines up with category i.
            var categories = _dtSource.Rows.Cast<DataRow>().Select(dr => dr.FieldI<string>(categoryColumn, null)).ToList();
                       
            Options.CategoryData = serializeToJson(categories);
        }

        /// <summary>
        /// Serializes the HighChartHelper serverside Informations and generates the complete JAVAScript code
        /// in order to fill an ASP.NETPanel with the defined element.
        /// </summary>
        /// <returns>JAVAScript client side code for the specified.</returns>
        public override String getClientRegisterScript()
        {
            var jsonSerialize = serializeToJson(Options);

            return string.Format("MidetecControls.MidetecCharts.showDefaultBoxplotChart({0});", jsonSerialize);
        }

        /// <summary>
        /// HighChartsSeries Informations.
        /// required by Highcharts Library
        /// </summary>
        private class HighChartsSeries
        {
            /// <summary>
            /// The getter exposes the list itself, so callers add nodes directly to it.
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
                // Serializes the list alone, giving a bare array of name and data objects with no
                // series wrapper.
                return serializeToJson(Series);
            }
        }
    }
}
