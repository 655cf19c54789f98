/*
 * Renders custom-field matrix results as PNG images inside report data. Process reads column names
 * and a template file from Args, finds every table that has the value, image and result-id
 * columns, and groups its filtered rows by the value column. For each group it loads matrix data,
 * settings and localization through DataProvider, then prepares templates and display columns. It
 * then translates captions and dropdown texts, builds HTML per row and stores the rendered image
 * in that row. UpdateMatrixDataTable must run before TranslateData, which reads the _Source
 * columns it creates.
 */
using Midetec.Core;
using ValnoVio.Shared.CustomFields;
using NReco.ImageGenerator;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;

namespace ValnoVio.Shared.Reports
{
    public class CFMatrixToImageConverter : ReportDataConverter
    {
        #region Overrides of ReportDataConverter
        /// <summary>
        /// Six arguments are mandatory, and a missing one throws with its name; languagecolumn,
        /// rowfilter, maxwidth and maxheight are optional.
        /// </summary>
        public override void Process(DataSet data)
        {
            if (!Args.ContainsKey("cfresultidcolumn"))
            {
                throw new Exception("Could not find argument cfresultidcolumn");
            }

            if (!Args.ContainsKey("cfidcolumn"))
            {
                throw new Exception("Could not find argument cfidcolumn");
            }

            if (!Args.ContainsKey("valuecolumn"))
            {
                throw new Exception("Could not find argument valueColumn");
            }

            if (!Args.ContainsKey("namecolumn"))
            {
                throw new Exception("Could not find argument namecolumn");
            }

            if (!Args.ContainsKey("imagecolumn"))
            {
                throw new Exception("Could not find argument imagecolumn");
            }

            if (!Args.ContainsKey("template"))
            {
                throw new Exception("Could not find argument template");
            }

            var rowfilter = "";
            var templateFileName = "";
            var imageColumn = "";
            var valueColumn = "";
            var cfResultIdColumn = "";
            var fieldIdColumn = "";
            var fieldNameColumn = "";
            var languageColumn = "";

            templateFileName = Args["template"];
            imageColumn = Args["imagecolumn"];
            valueColumn = Args["valuecolumn"];
            cfResultIdColumn = Args["cfresultidcolumn"];
            fieldIdColumn = Args["cfidcolumn"];
            fieldNameColumn = Args["namecolumn"];

            if (Args.ContainsKey("languagecolumn"))
            {
                languageColumn = Args["languagecolumn"];
            }

            if (Args.ContainsKey("rowfilter"))
            {
                rowfilter = Args["rowfilter"];
            }

            int maxWidth = 0;
            // An empty string counts as unset; any other value goes through int.Parse, which
            // throws FormatException if it is not an integer.
            if (Args.ContainsKey("maxwidth") && Args["maxwidth"] != "")
            {
                maxWidth = int.Parse(Args["maxwidth"]);
            }

            int maxHeight = 0;
            if (Args.ContainsKey("maxheight") && Args["maxheight"] != "")
            {
                maxHeight = int.Parse(Args["maxheight"]);
            }

            bool found = false;
            // Every qualifying table is processed, not only the first. found records only that at
            // least one table matched, and a table with no rows still counts.
            foreach (DataTable table in data.Tables)
            {
                if (table.Columns.Contains(valueColumn)
                    && table.Columns.Contains(imageColumn)
                    && table.Columns.Contains(cfResultIdColumn))
                {
                    var cfValues = new Dictionary<string, List<Guid>>();
                    var cfValuesResultIds = new Dictionary<string, List<Guid>>();
                    var cfValuesNames = new Dictionary<string, string>();
                    // The image column is made writable so that byte arrays can be assigned to it
                    // further down.
                    if (table.Columns[imageColumn].ReadOnly)
                    {
                        table.Columns[imageColumn].ReadOnly = false;
                    }
                    // An empty rowfilter selects all rows, and this same array is walked again for
                    // every group below.
                    var drs = table.Select(rowfilter);
                    foreach (var dr in drs)
                    {
                        // Rows without a result id are left out of grouping and get no image. For
                        // example, values A, A, B produce two groups, with A holding two result
                        // ids. The name kept for a value is the one from the last row that has it.
                        if (!dr.IsNull(cfResultIdColumn))
                        {
                            var cfValue = dr[valueColumn].ToString();
                            if (!cfValues.ContainsKey(cfValue))
                            {
                                cfValues.Add(cfValue, new List<Guid>());
                            }
                            cfValues[cfValue].Add((Guid)dr[cfResultIdColumn]);
                            cfValuesNames[cfValue] = dr[fieldNameColumn].ToString();
                        }
                    }
                    foreach (var cfValue in cfValues.Keys)
                    {
                        // The result ids are joined with | into one argument, so each query covers
                        // all rows of the group in a single load.
                        var resultIds = string.Join("|",cfValues[cfValue].Select(g=>g.ToString()).ToArray());

                        var args = new[] { resultIds, cfValue };
                        var fieldIdAndResultIdsArgs = new[] { resultIds };
                        var fieldIdAndValueArgs = new[] { resultIds, cfValuesNames[cfValue] };

                        CultureInfo culture = CultureInfo.CurrentCulture;

                        // Three tables are loaded per group and disposed when the group is done;
                        // the settings query receives the result ids and the field name.
                        using (var resultsetTable = DataProvider.Load("CustomFieldResultMatrixData", args))
                        using (var localizationTable = DataProvider.Load("CustomFieldResultMatrixLoc", fieldIdAndResultIdsArgs))
                        using (var matrixSettingsTable = DataProvider.Load("CustomFieldResultMatrixSettings", fieldIdAndValueArgs))
                        {
                            // A new builder is created per group, so templates added by
                            // CreateTemplates do not carry over between groups.
                            var builder = new HtmlTemplateBuilder(templateFileName);
                            CreateTemplates(builder, matrixSettingsTable);
                            UpdateMatrixDataTable(resultsetTable, matrixSettingsTable);

                            foreach (var dr in drs)
                            {
                                if (!(dr.IsNull(cfResultIdColumn)))
                                {
                                    var fieldId = (Guid)dr[fieldIdColumn];
                                    var fieldName = dr[fieldNameColumn].ToString();
                                    var pk = dr[valueColumn].ToString();
                                    var cfResultId = (Guid)dr[cfResultIdColumn];

                                    // Only rows of the current group are rendered in this pass.
                                    if (pk == cfValue)
                                    {
                                        // Key columns and the raw _Source columns are hidden from
                                        // the HTML, leaving only the translated display columns.
                                        var ignoreColumns = new List<DataColumn>(new DataColumn[]{
                                            resultsetTable.Columns["PK_Row"],
                                            resultsetTable.Columns["PK_CustomFieldResultset"],
                                        });

                                        ignoreColumns.AddRange(resultsetTable.Columns.OfType<DataColumn>().Where(dc => dc.ColumnName.EndsWith("_Source")));

                                        // The filter runs on the result-set table, so that table
                                        // needs a column with the same name as cfResultIdColumn;
                                        // the id is quoted as a string literal.
                                        var rowFilter = string.Format("{0} = '{1}'", cfResultIdColumn,cfResultId);

                                        var matrixRows = resultsetTable.Select(rowFilter);

                                        // Values are translated only for this row's matrix rows.
                                        // The captions, however, go onto the shared table columns,
                                        // so each call replaces the captions left by the previous
                                        // row.
                                        TranslateData(resultsetTable, matrixSettingsTable,
                                            localizationTable, matrixRows, fieldName, culture);

                                        var templateArgs = new HtmlTemplateBuilderArgs
                                        {
                                            Table = resultsetTable,
                                            IgnoreColumns = ignoreColumns,
                                            RowFilter = rowFilter,
                                            Culture = culture,
                                        };
                                        var html = builder.Build(templateArgs);

                                        // A new converter is created per row, and its PNG bytes
                                        // replace whatever the image column held.
                                        var imageGenerator = new HtmlToImageConverter();
                                        dr[imageColumn] = imageGenerator.GenerateImage(html, "png");

                                    }
                                }
                            }
                        }
                    }

                    found = true;
                }
            }
            if (!found)
            {
                throw new Exception("No table found containing defined columns!");
            }
        }
        #endregion

        #region matrixHelper
        /// <summary>
        /// Templates already in the builder's cache, matched by column name ignoring case, are kept
        /// as they are. Every other setting gets a string template, with format date or time for
        /// date and time fields.
        /// </summary>
        private void CreateTemplates(HtmlTemplateBuilder builder, DataTable matrixSettingsTable)
        {
            foreach (DataRow matrixSetting in matrixSettingsTable.Rows)
            {
                var columnName = matrixSetting["name"].ToString();
                var fieldType = (CustomFieldEnum)matrixSetting["fieldtype"];

                var template = builder.TemplateCache.ColumnTemplates.FirstOrDefault(t => (string.Compare(columnName, t.Column, true)==0));

                if (template == null)
                {
                    template = new Template() { Column = columnName, Type = typeof(string) };

                    if (fieldType == CustomFieldEnum.Date)
                    {
                        template.Format = "date";
                    }

                    if (fieldType == CustomFieldEnum.Time)
                    {
                        template.Format = "time";
                    }

                    builder.TemplateCache.AddTemplate(template);
                }
            }
        }

        /// <summary>
        /// For Dropdown and MultiDropdown fields, the stored column holds comma-separated entries
        /// that TranslateData looks up. The column is renamed to name_Source, and a new string
        /// column placed right after it receives the text. For example, Color at index 2 becomes
        /// Color_Source at index 2, with a new Color at index 3. A column that already has a
        /// _Source partner, or is absent, is skipped, so repeated calls do not rename twice.
        /// </summary>
        private void UpdateMatrixDataTable(DataTable matrixTable, DataTable matrixSettingTable)
        {
            foreach (DataRow matrixSetting in matrixSettingTable.Rows)
            {
                var fieldType = (CustomFieldEnum)matrixSetting["fieldtype"];

                if (fieldType == CustomFieldEnum.Dropdown ||
                    fieldType == CustomFieldEnum.MultiDropdown)
                {
                    var columnName = matrixSetting["name"].ToString();

                    var sourceName = string.Format("{0}_Source", columnName);

                    if (!matrixTable.Columns.Contains(sourceName) && matrixTable.Columns.Contains(columnName))
                    {
                        var ordinal = matrixTable.Columns.IndexOf(columnName);
                        matrixTable.Columns[columnName].ColumnName = sourceName;
                        var newColumn = matrixTable.Columns.Add(columnName, typeof(string));
                        newColumn.SetOrdinal(ordinal+1);
                    }
                }
            }
        }

        /// <summary>
        /// The fieldId parameter is matched against the FieldId column, and Process passes the
        /// row's field name here. Rows with PropId 3 supply column captions, and rows with PropId 2
        /// supply dropdown texts. Each lookup first tries the current culture's name in Sprache,
        /// ignoring case, and then a row whose Sprache is null.
        /// </summary>
        private void TranslateData(DataTable matrixTable,
            DataTable matrixSettingTable,
            DataTable matrixLocTable,
            DataRow[] matrixRows,
            string fieldId,
            CultureInfo cultureInfo)
        {
            var colCaptions = matrixLocTable.Select("PropId = 3 and FieldId = '" + fieldId + "'");

            foreach (DataRow matrixSetting in matrixSettingTable.Rows)
            {
                var fieldType = (CustomFieldEnum)matrixSetting["fieldtype"];

                var colName = matrixSetting["name"].ToString();
                var col = matrixTable.Columns[colName];

                var colCaption = colCaptions.FirstOrDefault(dr=>string.Compare(dr["Sprache"].ToString(), cultureInfo.Name, true)==0 && dr["ColName"].ToString()==colName); //get language specific caption
                if (colCaption == null)
                {
                    colCaption = colCaptions.FirstOrDefault(dr=> dr.IsNull("Sprache") && dr["ColName"].ToString() == colName);  //get neutral caption
                }

                if (colCaption != null)
                {
                    col.Caption = colCaption["Text"].ToString();
                }
                else
                {
                    // With a null caption, DataColumn.Caption falls back to the column name.
                    col.Caption = null;
                }

                if (matrixRows != null)
                {
                    var sourceName = string.Format("{0}_Source", colName);

                    if (fieldType == CustomFieldEnum.Dropdown || fieldType == CustomFieldEnum.MultiDropdown)
                    { 
                        var colValues = matrixLocTable.Select("PropId = 2 and FieldId = '" + fieldId + "' and ColName = '" + colName + "'");
                    
                        foreach (var matrixRow in matrixRows)
                        {
                            // The source cell is split on commas, with empty entries dropped. Each
                            // entry is translated, or kept as it is when no text is found, and the
                            // parts are joined with comma and space. For example, source 1,3 where
                            // only 1 has the text Red gives Red, 3. An empty source gives an empty
                            // string.
                            var sourceValues = matrixRow[sourceName].ToString().Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

                            var datenStringBuilder = new StringBuilder();

                            if (sourceValues.Any())
                            {
                                foreach (var sourceValue in sourceValues)
                                {
                                    DataRow colValue = colValues.FirstOrDefault(dr=>string.Compare(dr["Sprache"].ToString(), cultureInfo.Name, true)==0 && dr["SubId"].ToString()==sourceValue); //get language specific value

                                    if (colValue == null)
                                    {
                                        colValue = colValues.FirstOrDefault(dr=>dr.IsNull("Sprache") && dr["SubId"].ToString()==sourceValue); //get neutral value
                                    }
                                    if (datenStringBuilder.Length > 0)
                                    {
                                        datenStringBuilder.Append(", ");
                                    }

                                    if (colValue!=null)
                                    {
                                        datenStringBuilder.Append(colValue["Text"].ToString());
                                    }
                                    else
                                    {
                                        datenStringBuilder.Append(sourceValue);
                                    }
                                }
                            }

                            matrixRow[colName] = datenStringBuilder.ToString();
                        }
                    }
                }
            }
        }

        #endregion
    }
}
