/*
 * Defines the option objects that the chart classes fill and serialize for the client, plus the
 * abstract base those classes derive from. Each subclass copies its table in the base constructor
 * and builds series and category data into its Options as JSON strings. getClientRegisterScript
 * then serializes the whole Options object with serializeToJson into a script call.
 * buildNonHierarchicalJsonFromDataTable turns a table into an array of row objects with renamed
 * keys, while HighChartsSeriesNode and SeriesConfiguration carry series names and values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using Midetec.Core.Data;
using Newtonsoft.Json;

namespace WebApp.KnockoutControls.Diagrams
{
    /// <summary>
    /// JsonProperty names fix the keys the client script reads. ChartType can be set only inside
    /// the assembly, where each chart constructor sets it.
    /// </summary>
    public abstract class ChartOptions
    {
        [JsonProperty(PropertyName = "selectorDiv")]
        public String SelectorDiv { get; set; }

        [JsonProperty(PropertyName = "title")]
        public String Title { get; set; }

        [JsonProperty(PropertyName = "tooltipSign")]
        public String TooltipSign { get; set; }

        [JsonProperty(PropertyName = "chartType")]
        public HighchartsRendering.HighchartDiagramType ChartType { get; internal set; }

        /// <summary>
        /// Holds JSON text, so serializing the options writes it as a quoted string rather than a
        /// nested array, and the client has to parse it again.
        /// </summary>
        [JsonProperty(PropertyName = "seriesData")]
        public String SeriesData { get; set; }

        [JsonProperty(PropertyName = "showOnlySeriesWithValues")]
        public Boolean ShowOnlySeriesWithValues { get; set; }

        [JsonProperty(PropertyName = "chartColors")]
        public List<String> ChartColors { get; set; } 
    }

    public class ChartOptionsPolarSpiderChart : ChartOptions
    {
        [JsonProperty(PropertyName = "categoryData")]
        public String CategoryData { get; internal set; }
    }


    public class ChartOptionsDonut : ChartOptions
    {
    }

    /// <summary>
    /// Label display and grid line width default to true and 1 through the backing fields, so they
    /// are written even when never set. Column and box plot options inherit these fields and
    /// CategoryData.
    /// </summary>
    public class ChartOptionsLineChart : ChartOptions
    {  
        private bool _yLabelsEnabled = true;

        private int _yGridLineWidth = 1;

        [JsonProperty(PropertyName = "categoryData")]
        public String CategoryData { get; internal set; }

        [JsonProperty(PropertyName = "ySign")]
        public String YSign { get; set; }

        [JsonProperty(PropertyName = "yMax")]
        public Decimal? Ymax { get; set; }

        [JsonProperty(PropertyName = "yLabelsEnabled")]
        public Boolean YlabelsEnabled
        {
            get
            {
                return _yLabelsEnabled;
            }
            set
            {
                _yLabelsEnabled =  value;
            }
        }

        [JsonProperty(PropertyName = "yGridLineWidth")]
        public int YGridLineWidth
        {
            get
            {
                return _yGridLineWidth;
            }
            set
            {
                _yGridLineWidth = value;
            }
        }
    }

    public class ChartOptionsColumnChart : ChartOptionsLineChart
    {
    }

    public class ChartOptionsBoxPlotChart : ChartOptionsLineChart
    {
        
    }

    public abstract class HighchartsRendering
    {
        protected DataTable _dtSource;

        /// <summary>
        /// HighCharts Rendering. based on example in
        /// <see cref="http://jsfiddle.net/5vLf1r8L/1/">this example</see>
        /// </summary>
        protected HighchartsRendering(DataTable dt)
        {
            // Works on a copy, so subclasses can drop columns or replace _dtSource without
            // changing the caller's table.
            _dtSource = dt.Copy();
        }

        /// <summary>
        /// Serializes the StepXXX serverside Informations and generates the complete JAVAScript code
        /// in order to fill an ASP.NETPanel with the defined element.
        /// </summary>
        /// <returns>JAVAScript client side code for the specified.</returns>
        public virtual String getClientRegisterScript()
        {
            // The base returns an empty script, and each chart subclass overrides it.
            return "";
        }

        internal String buildNonHierarchicalJsonFromDataTable(DataTable dt, Hashtable liColumnMapping)
        {

            // Clearing the primary key lets key columns be removed or renamed below.
            DataTable dtTmp = dt.Copy();
            dtTmp.PrimaryKey = null;
            dtTmp.DefaultView.RowFilter = dt.DefaultView.RowFilter;
            dtTmp.AcceptChanges();

            // Remove Columns
            for (Int32 columns = dtTmp.Columns.Count - 1; columns >= 0; columns--)
            {
                // Columns are walked from last to first, so removing one does not shift the ones
                // still to visit. Example: mapping {A: name, B: y} on columns A, B, C drops C and
                // renames A and B, giving rows such as {"name": ..., "y": ...}.
                DataColumn column = dtTmp.Columns[columns];
                if (!liColumnMapping.ContainsKey(column.ColumnName))
                {
                    dtTmp.Columns.Remove(column.ColumnName);
                }
                else
                {
                    if (liColumnMapping[column.ColumnName].ToString() != column.ColumnName)
                    {
                        column.ColumnName = liColumnMapping[column.ColumnName].ToString();
                    }
                }
            }

            // Dates are written as UTC.
            var jsonSetting = new JsonSerializerSettings()
            {
                DateTimeZoneHandling = DateTimeZoneHandling.Utc,
                DefaultValueHandling = DefaultValueHandling.Ignore
            };

            // Json.NET writes a DataTable as an array with one object per row, keyed by the
            // remaining column names.
            return JsonConvert.SerializeObject(dtTmp, jsonSetting);
        }

        /// <summary>
        /// Servers the json object.
        /// </summary>
        /// <param name="objList">The obj list.</param>
        /// <returns></returns>
        public static String serializeToJson(object objList)
        {
            // Produces compact output, keeps nulls and skips reference loops. Every chart subclass
            // uses it for options, series and categories.
            var serializer = new JsonSerializer
            {
                NullValueHandling = NullValueHandling.Include,
                MissingMemberHandling = MissingMemberHandling.Ignore,
                ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
				DefaultValueHandling = DefaultValueHandling.Populate
            };

            var out1 = new StringWriter();
            var writer = new JsonTextWriter(out1)
            {
                Formatting = Formatting.None
            };

            serializer.Serialize(writer, objList);
            return out1.ToString();
        }

        /// <summary>
        /// A serierpresentation.
        /// required by Highcharts
        /// </summary>
        internal class HighChartsSeriesNode
        {
            /// <summary>
            /// One series for the client: its display name and its values in row order.
            /// </summary>
            [JsonProperty(PropertyName = "name")]
            public String Name { get; set; }

            [JsonProperty(PropertyName = "data")]
            public ArrayList Data { get; set; }
        }

        /// <summary>
        /// Specifies the different chart types (eg. line or bar)
        /// For more informations see <see cref="http://www.highcharts.com/demo/line-basic">this link</see>
        /// </summary>
        public enum HighchartDiagramType
        {
            /// <summary>
            /// Numbering starts at 1, so the members run from 1 to 6 in order. With no string enum
            /// converter in the serializer settings they are written as these numbers, so Boxplot
            /// is written as 6.
            /// </summary>
            LineChart=1,
            Donut,
            ColumnChart,
            PolarSpiderChart,
            StackedColumnChart,
            Boxplot
        }

        public struct SeriesConfiguration
        {
            /// <summary>
            /// Pairs a series name shown in the chart with the table column that holds its values.
            /// </summary>
            public String SeriesName;
            public String ColumnName;
        }
    }
}
