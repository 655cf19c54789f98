using System;
using System.Collections;
using System.Data;
using System.Linq;
using Newtonsoft.Json;

namespace WebApp.KnockoutControls.Diagrams
{
    /// <summary>
    /// Donut chart: one slice for each row, name from one column and value from another.
    /// </summary>
    public class HighchartsDonut : HighchartsRendering
    {
        public ChartOptionsDonut Options { get; set; }

        /// <summary>
        /// HighCharts Rendering.
        /// </summary>
        public HighchartsDonut(DataTable dt)
            : base(dt)
        {
            Options = new ChartOptionsDonut
            {
                ChartType = HighchartDiagramType.Donut,
                Title = "",
                ShowOnlySeriesWithValues = true
            };
        }

        /// <summary>
        /// Creates the donut row data.
        /// </summary>
        /// <param name="nameColumn">The name column.</param>
        /// <param name="valueColumn">The value column.</param>
        public void CreateDonutData(String nameColumn, String valueColumn)
        {
            // Both columns are checked first so a bad name fails here with a clear message and not
            // inside the JSON mapping.
            if (!_dtSource.Columns.Contains(nameColumn))
            {
                throw new Exception(String.Format("Column {0} not available in DataTable for DonutChart", nameColumn));                    
            }

            if (!_dtSource.Columns.Contains(valueColumn))
            {
                throw new Exception(String.Format("Column {0} not available in DataTable for DonutChart", valueColumn));                    
            }

            var liColumnMapping = new Hashtable
                                                  {
                                                      {nameColumn, "name"},
                                                      {valueColumn, "y"}
                                                  };


            // Zero-value rows are removed before serializing, because a zero slice would still
            // show in the legend; the filter runs only when such rows exist.
            if (Options.ShowOnlySeriesWithValues && _dtSource.Select("[" + valueColumn + "]= 0").Any())
            {
                _dtSource.DefaultView.RowFilter = "[" + valueColumn + "] <> 0";
                // ToTable turns the filtered view into a real table, since the later copy ignores
                // RowFilter when serializing.
                _dtSource = _dtSource.DefaultView.ToTable();
            }

            Options.SeriesData = buildNonHierarchicalJsonFromDataTable(_dtSource, liColumnMapping);
        }

        /// <summary>
        /// Serializes the HighChartHelper serverside Informations and generates the complete JAVAScript code
        /// in order to fill an ASP.NETPanel with the defined element.
        /// </summary>
        /// <returns>JAVAScript client side code for the specified.</returns>
        public override String getClientRegisterScript()
        {
            var jsonSerialize = serializeToJson(Options);
            return string.Format("MidetecControls.MidetecCharts.showDefaultDonut({0});", jsonSerialize);
        }
    }

}
