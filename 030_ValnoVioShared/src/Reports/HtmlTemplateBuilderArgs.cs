/*
 * Groups a DataTable with the columns to skip, a row filter string and a culture into one argument
 * object.
 */
using System.Collections.Generic;
using System.Data;
using System.Globalization;

namespace ValnoVio.Shared.Reports
{
  public class HtmlTemplateBuilderArgs
  {
    public DataTable Table { get; set; }
    public IEnumerable<DataColumn> IgnoreColumns { get; set; }
    public string RowFilter { get; set; }
    public CultureInfo Culture { get; set; }
  }
}
