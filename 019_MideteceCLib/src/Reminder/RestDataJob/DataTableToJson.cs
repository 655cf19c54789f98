/*
 * Turns DataTable contents into JSON text by appending tokens to a StringBuilder by hand. It
 * offers a whole-table form keyed by the table name, per-row list forms and single-row forms, and
 * some forms leave out columns by exact name or by name prefix. Every public method walks the
 * columns in table order and picks a formatting branch from the runtime type of each cell value.
 * Types not listed in a method fall back to FormatOtherValue. String values and fallback values
 * are quoted and escaped through Newtonsoft's JsonConvert.ToString, while table and column names
 * are wrapped in quotes as they stand. The only shared state is the readonly punctuation fields,
 * so each method stands on its own.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Text;
using Newtonsoft.Json;

#endregion

#region Namespace

namespace Midetec.eCLib.Reminder.RestDataJob
{
  #region DataTableToJson

  /// <summary>
  /// The data table to json.
  /// </summary>
  public static class DataTableToJson
  {
    // will be surrounding the value being created. so if it's a string
    // APOSTROPHE will come before and after the value being converted
    // in the toJson method 
    private static readonly string APOSTROPHE = "\"";

    // the characters which will be surrounding objects being converted.
    // so for every new object the OPENCURLYBRACKETS will
    // be appended to the string builder and CLOSECURLYBRACKETS will close
    // it off.
    private static readonly string OPENCURLYBRACKETS = "{";
    private static readonly string CLOSECURLYBRACKETS = "}";
    
    // the characters which will be surrounding arrays. so for every new array
    // the OPENSQUAREBRACKETS will be appended to the string builder and 
    // CLOSESQUAREBRACKETS will close it off.
    private static readonly string OPENSQUAREBRACKETS = "[";
    private static readonly string CLOSESQUAREBRACKETS = "]";
   
    // Representations of no object null, the field separator, and the colon between
    // the key and value
    private static readonly string NULL = " null ";
    /// <summary>
    /// These tokens carry spaces on both sides, which is legal JSON whitespace; the end-of-object
    /// trim removes only two of the separator's three characters, so its leading space stays before
    /// the closing brace.
    /// </summary>
    private static readonly string COMMA = " , ";
    private static readonly string COLON = " : ";
    
    private static readonly string TRUESTRING = " true ";
    private static readonly string FALSESTRING = " false ";

    #region To Json

    /// <summary>
    /// The to json.
    /// </summary>
    /// <param name="dataTable">
    /// The data table.
    /// </param>
    /// <returns>
    /// The System.String.
    /// </returns>
    public static string ToJson(this DataTable dataTable)
    {
      // Builds one object whose single key is the table name and whose value is an array of row
      // objects; an empty table gives {"Name" : []}.
      var sBuilder = new StringBuilder();
      sBuilder.Append(OPENCURLYBRACKETS);
      // The table name is quoted exactly as it is, with no escaping, unlike string cell values.
      sBuilder.Append(APOSTROPHE + dataTable.TableName + APOSTROPHE);
      sBuilder.Append(COLON);
      // Starting at 1 makes the check after each row true for every row but the last: with 3 rows,
      // separators follow rows 1 and 2 only.
      var rowCounter = 1;
      sBuilder.Append(OPENSQUAREBRACKETS);
      foreach (DataRow dr in dataTable.Rows)
      {
        sBuilder.Append(OPENCURLYBRACKETS);
        foreach (DataColumn dc in dataTable.Columns)
        {
          // Column names are quoted without escaping.
          sBuilder.Append(APOSTROPHE + dc.ColumnName + APOSTROPHE);
          sBuilder.Append(COLON);
          // The string case is a separate if rather than a link in the chain below, so a string
          // value also runs through the remaining tests; the last branch excludes strings so the
          // value is not written twice.
          if (dr[dc] is string)
            sBuilder.Append(JsonConvert.ToString(dr[dc].ToString()));

          // DateTime uses the default format of the current thread culture, so the text depends on
          // machine settings; it is quoted without escaping.
          if (dr[dc] is DateTime)
            sBuilder.Append(APOSTROPHE + dr[dc].ToString() + APOSTROPHE);
          else if (dr[dc] is int)
          {
            sBuilder.Append(dr[dc].ToString());
          }
          else if (dr[dc] is double)
          {
            var db = (double)dr[dc];
            // en-GB uses '.' as the decimal separator, so 1234.5 is written as 1234.5 whatever the
            // host culture is; the default format writes no group separators.
            sBuilder.Append(db.ToString(CultureInfo.CreateSpecificCulture("en-gb")));
          }
          else if (dr[dc] is decimal)
          {
            var dec = (decimal)dr[dc];
            sBuilder.Append(dec.ToString(CultureInfo.CreateSpecificCulture("en-gb")));
          }
          else if (dr[dc] is bool)
          {
            // Booleans become bare JSON literals, not quoted strings.
            if ((bool)dr[dc])
            {
              sBuilder.Append(TRUESTRING);
            }
            else
            {
              sBuilder.Append(FALSESTRING);
            }
          }
          else if ((dr[dc] == null) || (dr[dc] is DBNull))
          {
            // DBNull and null both become the JSON null literal.
            sBuilder.Append(NULL);
          }
          else if (!(dr[dc] is string))
          {
            // Values whose type is not matched above, such as long, float or Guid, are formatted
            // by FormatOtherValue.
            sBuilder.Append(FormatOtherValue(dr[dc]));
          }
          // Every column, including the last, is followed by a separator; the extra one is trimmed
          // after the loop.
          sBuilder.Append(COMMA);
        }

        // remove the last comma ", "
        sBuilder.Remove(sBuilder.Length - 2, 2);
        // The Remove above drops the comma and trailing space of the final separator, so a row
        // such as A=1 ends as {"A" : 1 }.
        sBuilder.Append(CLOSECURLYBRACKETS);
        if (rowCounter < dataTable.Rows.Count)
        {
          sBuilder.Append(COMMA);
        }

        rowCounter++;
      }

      // Closes the row array, then the outer object opened at the start.
      sBuilder.Append(CLOSESQUAREBRACKETS);
      sBuilder.Append(CLOSECURLYBRACKETS);

      return sBuilder.ToString();
    }


    /// <summary>
    /// The to json list.
    /// </summary>
    /// <param name="dataTable">
    /// The data table.
    /// </param>
    /// <returns>
    /// The System.String.
    /// </returns>
    public static List<string> ToJsonList(this DataTable dataTable)
    {
      // Unlike ToJson, each row becomes its own standalone object string, in row order, with no
      // table name or array around it; an empty table gives an empty list.
      var jsonList = new List<string>();
      foreach (DataRow dr in dataTable.Rows)
      {
        var sBuilder = new StringBuilder();
        sBuilder.Append(OPENCURLYBRACKETS);
        foreach (DataColumn dc in dataTable.Columns)
        {
          sBuilder.Append(APOSTROPHE + dc.ColumnName + APOSTROPHE);
          sBuilder.Append(COLON);
          // Here string is the first link of a single else-if chain, so the final else catches
          // every type not matched.
          if (dr[dc] is string)
          {
            sBuilder.Append(JsonConvert.ToString(dr[dc].ToString()));
          }
          else if (dr[dc] is DateTime)
          {
            sBuilder.Append(APOSTROPHE + dr[dc].ToString() + APOSTROPHE);
          }
          else if (dr[dc] is int)
          {
            sBuilder.Append(dr[dc].ToString());
          }
          else if (dr[dc] is double)
          {
            var db = (double)dr[dc];
            sBuilder.Append(db.ToString(CultureInfo.CreateSpecificCulture("en-gb")));
          }
          else if (dr[dc] is decimal)
          {
            var dec = (decimal)dr[dc];
            sBuilder.Append(dec.ToString(CultureInfo.CreateSpecificCulture("en-gb")));
          }
          else if (dr[dc] is bool)
          {
            if ((bool)dr[dc])
            {
              sBuilder.Append(TRUESTRING);
            }
            else
            {
              sBuilder.Append(FALSESTRING);
            }
          }
          else if ((dr[dc] == null) || (dr[dc] is DBNull))
          {
            sBuilder.Append(NULL);
          }
          else
          {
            sBuilder.Append(FormatOtherValue(dr[dc]));
          }

          sBuilder.Append(COMMA);
        }

        // remove the last comma ", "
        sBuilder.Remove(sBuilder.Length - 2, 2);
        // With no columns, the builder holds only "{" when the trim runs, and Remove with a
        // negative start throws ArgumentOutOfRangeException.
        sBuilder.Append(CLOSECURLYBRACKETS);
        jsonList.Add(sBuilder.ToString());
      }

      return jsonList;
    }

    /// <summary>
    /// The to json list.
    /// </summary>
    /// <param name="dataTable">
    /// The data table.
    /// </param>
    /// <param name="ignoreColumnList">
    /// The ignore column list.
    /// </param>
    /// <returns>
    /// The System.String.
    /// </returns>
    public static List<string> ToJsonList(this DataTable dataTable, List<string> ignoreColumnList)
    {
      // Produces the same per-row output as the one-argument overload, except that columns named
      // in ignoreColumnList are left out.
      var jsonList = new List<string>();
      
        foreach (DataRow dr in dataTable.Rows)
        {
          var sBuilder = new StringBuilder();
          sBuilder.Append(OPENCURLYBRACKETS);
          foreach (DataColumn dc in dataTable.Columns)
          {
            // List.Contains compares names with ordinal, case-sensitive equality, so "Id" does not
            // exclude "ID"; a null list throws NullReferenceException.
            if (!ignoreColumnList.Contains(dc.ColumnName))
            {
              sBuilder.Append(APOSTROPHE + dc.ColumnName + APOSTROPHE);
              sBuilder.Append(COLON);
              if (dr[dc] is string)
              {
                sBuilder.Append(JsonConvert.ToString(dr[dc].ToString()));
              }
              else if (dr[dc] is DateTime)
              {
                sBuilder.Append(APOSTROPHE + dr[dc].ToString() + APOSTROPHE);
              }
              else if (dr[dc] is int)
              {
                sBuilder.Append(dr[dc].ToString());
              }
              else if (dr[dc] is double)
              {
                var db = (double)dr[dc];
                sBuilder.Append(db.ToString(CultureInfo.CreateSpecificCulture("en-gb")));
              }
              else if (dr[dc] is decimal)
              {
                var dec = (decimal)dr[dc];
                sBuilder.Append(dec.ToString(CultureInfo.CreateSpecificCulture("en-gb")));
              }
              else if (dr[dc] is bool)
              {
                if ((bool)dr[dc])
                {
                  sBuilder.Append(TRUESTRING);
                }
                else
                {
                  sBuilder.Append(FALSESTRING);
                }
              }
              else if ((dr[dc] == null) || (dr[dc] is DBNull))
              {
                sBuilder.Append(NULL);
              }
              else
              {
                sBuilder.Append(FormatOtherValue(dr[dc]));
              }

              sBuilder.Append(COMMA);
            }
          }

          // remove the last comma ", "
          sBuilder.Remove(sBuilder.Length - 2, 2);
          // If every column is ignored, only "{" comes before the trim and Remove throws, so at
          // least one column must remain.
          sBuilder.Append(CLOSECURLYBRACKETS);

          jsonList.Add(sBuilder.ToString());
        }
      

      return jsonList;
    }

    /// <summary>
    /// The to json list.
    /// </summary>
    /// <param name="dataTable">
    /// The data table.
    /// </param>
    /// <param name="ignoreColumnList">
    /// The ignore column list.
    /// </param>
    /// <param name="startsWithColumnList">
    /// The starts with column list.
    /// </param>
    /// <returns>
    /// The System.String.
    /// </returns>
    public static List<string> ToJsonList(this DataTable dataTable, List<string> ignoreColumnList, List<string> startsWithColumnList)
    {
      // Adds prefix filtering on top of the exact-name ignore list.
      var jsonList = new List<string>();
      
        foreach (DataRow dr in dataTable.Rows)
        {
          var sBuilder = new StringBuilder();
          sBuilder.Append(OPENCURLYBRACKETS);
          foreach (DataColumn col in dataTable.Columns)
          {
            // A column is written only if it is absent from the ignore list and starts with none
            // of the prefixes; TrueForAll is true for an empty prefix list. For example, the
            // prefix "tmp" drops "tmpTotal" but keeps "Total". StartsWith(string) compares using
            // the current culture.
            if (!ignoreColumnList.Contains(col.ColumnName) &&
                  startsWithColumnList.TrueForAll(str => !col.ColumnName.StartsWith(str)))
            {
              sBuilder.Append(APOSTROPHE + col.ColumnName + APOSTROPHE);
              sBuilder.Append(COLON);
              if (dr[col] is string)
              {
                sBuilder.Append(JsonConvert.ToString(dr[col].ToString()));
              }
              else if (dr[col] is DateTime)
              {
                sBuilder.Append(APOSTROPHE + dr[col].ToString() + APOSTROPHE);
              }
              else if (dr[col] is int)
              {
                sBuilder.Append(dr[col].ToString());
              }
              else if (dr[col] is double)
              {
                var db = (double)dr[col];
                sBuilder.Append(db.ToString(CultureInfo.CreateSpecificCulture("en-gb")));
              }
              else if (dr[col] is decimal)
              {
                var dec = (decimal)dr[col];
                sBuilder.Append(dec.ToString(CultureInfo.CreateSpecificCulture("en-gb")));
              }
              else if (dr[col] is bool)
              {
                if ((bool)dr[col])
                {
                  sBuilder.Append(TRUESTRING);
                }
                else
                {
                  sBuilder.Append(FALSESTRING);
                }
              }
              else if ((dr[col] == null) || (dr[col] is DBNull))
              {
                sBuilder.Append(NULL);
              }
              else
              {
                sBuilder.Append(FormatOtherValue(dr[col]));
              }

              sBuilder.Append(COMMA);
            }
          }

          // remove the last comma ", "
          sBuilder.Remove(sBuilder.Length - 2, 2);
          sBuilder.Append(CLOSECURLYBRACKETS);

          jsonList.Add(sBuilder.ToString());
        }
      

      return jsonList;
    }

    /// <summary>
    /// The to json.
    /// </summary>
    /// <param name="dataRow">
    /// The data row.
    /// </param>
    /// <returns>
    /// The System.String.
    /// </returns>
    public static string ToJson(this DataRow dataRow)
    {
      // Formats one row with the same type rules as the list forms, reading the column set from
      // the row's owning table.
      var sBulider = new StringBuilder();
      sBulider.Append(OPENCURLYBRACKETS);
        foreach (DataColumn dc in dataRow.Table.Columns)
        {
          sBulider.Append(APOSTROPHE + dc.ColumnName + APOSTROPHE);
          sBulider.Append(COLON);
          if (dataRow[dc] is string)
          {
            sBulider.Append(JsonConvert.ToString(dataRow[dc].ToString()));
          }
          else if (dataRow[dc] is DateTime)
          {
            sBulider.Append(APOSTROPHE + dataRow[dc].ToString() + APOSTROPHE);
          }
          else if (dataRow[dc] is int)
          {
            sBulider.Append(dataRow[dc].ToString());
          }
          else if (dataRow[dc] is double)
          {
            var db = (double)dataRow[dc];
            sBulider.Append(db.ToString(CultureInfo.CreateSpecificCulture("en-gb")));
          }
          else if (dataRow[dc] is decimal)
          {
            var dec = (decimal)dataRow[dc];
            sBulider.Append(dec.ToString(CultureInfo.CreateSpecificCulture("en-gb")));
          }
          else if (dataRow[dc] is bool)
          {
            if ((bool)dataRow[dc])
            {
              sBulider.Append(TRUESTRING);
            }
            else
            {
              sBulider.Append(FALSESTRING);
            }
          }
          else if ((dataRow[dc] == null) || (dataRow[dc] is DBNull))
          {
            sBulider.Append(NULL);
          }
          else
          {
            sBulider.Append(FormatOtherValue(dataRow[dc]));
          }

          sBulider.Append(COMMA);
        }

        // remove the last comma ", "
        sBulider.Remove(sBulider.Length - 2, 2);
        sBulider.Append(CLOSECURLYBRACKETS);
      

      return sBulider.ToString();
    }

    /// <summary>
    /// The to json.
    /// </summary>
    /// <param name="dataRow">
    /// The data row.
    /// </param>
    /// <param name="ignoreColumnList">
    /// The ignore column list.
    /// </param>
    /// <returns>
    /// The System.String.
    /// </returns>
    public static string ToJson(this DataRow dataRow, List<string> ignoreColumnList)
    {
      // Single-row form with the exact-name ignore list; at least one column must remain before
      // the trim, as in the list forms.
      var sBulider = new StringBuilder();
      sBulider.Append(OPENCURLYBRACKETS);
      
      foreach (DataColumn dc in dataRow.Table.Columns)
      {
        if (!(ignoreColumnList.Contains(dc.ColumnName)))
        {
          sBulider.Append(APOSTROPHE + dc.ColumnName + APOSTROPHE);
          sBulider.Append(COLON);
          if (dataRow[dc] is string)
          {
            sBulider.Append(JsonConvert.ToString(dataRow[dc].ToString()));
          }
          else if (dataRow[dc] is DateTime)
          {
            sBulider.Append(APOSTROPHE + dataRow[dc].ToString() + APOSTROPHE);
          }
          else if (dataRow[dc] is int)
          {
            sBulider.Append(dataRow[dc].ToString());
          }
          else if (dataRow[dc] is double)
          {
            var db = (double)dataRow[dc];
            sBulider.Append(db.ToString(CultureInfo.CreateSpecificCulture("en-gb")));
          }
          else if (dataRow[dc] is decimal)
          {
            var dec = (decimal)dataRow[dc];
            sBulider.Append(dec.ToString(CultureInfo.CreateSpecificCulture("en-gb")));
          }
          else if (dataRow[dc] is bool)
          {
            if ((bool)dataRow[dc])
            {
              sBulider.Append(TRUESTRING);
            }
            else
            {
              sBulider.Append(FALSESTRING);
            }
          }
          else if ((dataRow[dc] == null) || (dataRow[dc] is DBNull))
          {
            sBulider.Append(NULL);
          }
          else
          {
            sBulider.Append(FormatOtherValue(dataRow[dc]));
          }

          sBulider.Append(COMMA);
        }
      }

      // remove the last comma ", "
      sBulider.Remove(sBulider.Length - 2, 2);
      sBulider.Append(CLOSECURLYBRACKETS);
      
      return sBulider.ToString();
    }

    /// <summary>
    /// The fallback for values that none of the caller's branches match. The remaining integral
    /// types are written unquoted in invariant form, so a long 5000000000 becomes 5000000000. A
    /// float uses en-GB like double. Anything else, such as a Guid or TimeSpan, is converted with
    /// the invariant culture and then quoted and escaped as a JSON string.
    /// </summary>
    private static string FormatOtherValue(object value)
    {
      if (value is long || value is short || value is byte || value is sbyte ||
          value is ushort || value is uint || value is ulong)
        return Convert.ToString(value, CultureInfo.InvariantCulture);
      if (value is float)
        return ((float)value).ToString(CultureInfo.CreateSpecificCulture("en-gb"));
      return JsonConvert.ToString(Convert.ToString(value, CultureInfo.InvariantCulture));
    }

    #endregion
  }
  #endregion
}
#endregion
