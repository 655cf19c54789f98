/*
 * Converts a custom field set and its stored results into the serializable field controls that the
 * Knockout client renders. Generate walks the set's fields in order, pairs each one with its
 * stored or newly created result, and builds one control per field type. Text area heights, the
 * required flag and the field width become CSS classes on each control. A matrix field becomes a
 * grid whose columns and features are pre-serialized to JSON and whose rows are plain
 * dictionaries. The caller must set ret.Enabled and ret.Info.TrackDirty before calling, because
 * every control reads both.
 */
using ValnoVio.Shared.CustomFields;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Web;
using System.Web.UI.WebControls;
using WebApp.ControlModel;
using WebApp.ControlModel.Interfaces;
using WebApp.KnockoutControls.KnockoutSerializer;

namespace WebApp.KnockoutControls
{
    /// <summary>
    /// die Generierung/Erzeugung der <see cref="KoSerializableCustomFieldSet"/> Objekte (client- und serverseitig)
    /// </summary>
    public static class KoCustomFieldSetData
    {
        /// <summary>
        /// Generiert alle Felder des <see cref="KoSerializableCustomFieldSet"/> obj mit der Custom FieldSet
        /// </summary>
        /// <param name="ret">Serializable CustomFieldSet</param>
        /// <param name="fieldSet">Custom FieldSet</param>
        /// <param name="sprache">Sprache</param>
        public static void Generate(KoSerializableCustomFieldSet ret, CustomFieldSet fieldSet, string sprache, string spracheSystem, bool designMode)
        {
            // A null set leaves ret untouched: no ID is assigned and no fields are added.
            if (fieldSet == null) { return; }
            // The thread culture is the fallback whenever spracheSystem is empty or is not a
            // culture name that CultureInfo accepts. The empty catch swallows the constructor's
            // error, so a bad name never stops generation. The chosen culture only supplies the
            // number separators for decimal fields and numeric matrix columns.
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            if (!String.IsNullOrEmpty(spracheSystem))
            {
                try
                {
                    culture = new CultureInfo(spracheSystem);
                }
                catch { }
            }
            // If the set returns no result set, nothing is generated and ret keeps its previous
            // IDCustomFieldSet and Fields.
            CustomFieldResultSet results = fieldSet.GetResultSet();
            if (results != null)
            {
                ret.IDCustomFieldSet = fieldSet.IDCustomFields;
                // Controls are appended to ret.Fields in the same order as fieldSet.Fields, so the
                // client shows them in definition order.
                for (int j = 0; j < fieldSet.Fields.Count; j++)
                {
                    var field = fieldSet.Fields[j];
                    var result = results.Find(field.IDCustomField);
                    if (result == null)
                    {
                        // A field without a stored result gets a new result, seeded from the
                        // matching default result when DefaultResults has one. Later steps use the
                        // result's ID as the client ID, so every field ends up with a result.
                        result = field.CreateResult(results, fieldSet.DefaultResults?.Find(field.IDCustomField));
                    }
                    KoSerializableData control = null;
                    // Every control starts as a ValueViewer keyed by the result's ID. The switch
                    // below replaces ControlType for each handled field type.
                    var m_Info = new KoSerializableInfo
                    {
                        ClientID = result.IDCustomFieldResult.ToString("N"),
                        ControlType = ControlViewType.ValueViewer
                    };

                    // The validator dictionary travels with the control. It is cleared later for
                    // disabled sets, and its "required" key adds a CSS class for enabled sets.
                    m_Info.Validator = field.GetValidatorDictionary();
                    // Extra CSS classes collect here, each with a leading space. The width class
                    // is prepended at the end, giving for example " col6-12 cf--h5l required".
                    var cellCss = string.Empty;
                    switch (field.FieldEnum)
                    {
                        case CustomFieldEnum.Label:
                            m_Info.ControlType = ControlViewType.CustomLabel;
                            control = KoJsonSerializableValueData.Create(m_Info, null);
                            break;
                        case CustomFieldEnum.TextInput:
                            m_Info.ControlType = ControlViewType.TextBox;
                            control = KoJsonSerializableValueData.Create(m_Info, result?.GetResult());
                            break;
                        case CustomFieldEnum.TextArea:
                            var inputTextArea = field as CustomField_TextArea;
                            m_Info.ControlType = ControlViewType.TextBox;
                            control = KoJsonSerializableValueData.Create(m_Info, result?.GetResult());
                            // Only these four heights add a class. Any other height leaves cellCss
                            // empty, so the text area keeps the default cell height.
                            switch (inputTextArea.FieldHeight)
                            {
                                case FieldHeightEnum.Large3:
                                    cellCss = " cf--h3l";
                                    break;
                                case FieldHeightEnum.Large5:
                                    cellCss = " cf--h5l";
                                    break;
                                case FieldHeightEnum.Large7:
                                    cellCss = " cf--h7l";
                                    break;
                                case FieldHeightEnum.Large10:
                                    cellCss = " cf--h10l";
                                    break;
                            }
                            break;
                        case CustomFieldEnum.Checkbox:
                            m_Info.ControlType = ControlViewType.CustomCheckbox;
                            control = KoJsonSerializableValueData.Create(m_Info, result?.GetResult());
                            break;
                        case CustomFieldEnum.Dropdown:
                            var dropDown = field as CustomField_Dropdown;
                            m_Info.ControlType = ControlViewType.DropDownList;
                            var item0 = KoJsonSerializableDrpData.CreateDrp(m_Info, result?.GetResult());
                            // The empty entry has a null value and comes before all real items, so
                            // it is the first option the client lists.
                            if (dropDown.ShowEmptyValue)
                            {
                                item0.Options.Add(new DropDownListItem(null, "---", true));
                            }
                            // Option texts come from the sprache language, while option values
                            // stay the item values as stored.
                            for (int i = 0; i < dropDown.Items.Count; i++)
                            {
                                var item = dropDown.Items[i];
                                item0.Options.Add(new DropDownListItem(item.Value, item.Text.GetLocalizedText(sprache), true));
                            }
                            control = item0;
                            break;
                        case CustomFieldEnum.MultiDropdown:
                            var multiDropDown = field as CustomField_MultiDropdown;
                            m_Info.ControlType = ControlViewType.MultipleSelectBox;
                            var item1 = KoJsonSerializableMultiDrpData.CreateMultiReturn(m_Info, result?.GetResult());
                            // The stored value of a multi-select is a comma-separated list of item
                            // values. For example, "3,,7" splits to ["3","7"] because empty
                            // entries are dropped.
                            var storedData = result?.GetResult();
                            var storedItemList = new List<string>();
                            // A null or empty stored value leaves SelectedValues as the factory
                            // set it and yields no selected items.
                            if (null != storedData && !string.IsNullOrEmpty(storedData.ToString()))
                            {
                                storedItemList.AddRange(storedData.ToString().Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries));
                                item1.SelectedValues = storedItemList.ToArray();
                            }
                            for (int i = 0; i < multiDropDown.Items.Count; i++)
                            {
                                var item = multiDropDown.Items[i];
                                var comboListItem = new DropDownListItem(item.Value, item.Text.GetLocalizedText(sprache), true);
                                item1.Options.Add(comboListItem);
                                // Matching compares strings exactly. An item counts as selected
                                // only when its value, turned into text, equals one of the split
                                // entries. Items without a value are never selected.
                                if (item.Value.HasValue && storedItemList.Contains(item.Value.ToString()))
                                {
                                    item1.SelectedItems.Add(comboListItem);
                                }
                            }
                            control = item1;
                            break;
                        case CustomFieldEnum.Matrix:
                            var matrixField = field as CustomField_Matrix;
                            var matrixresult = result as CustomFieldResult_Matrix;
                            m_Info.ControlType = ControlViewType.CustomMatrix;
                            // The grid is built without a data source here. Rows, columns and
                            // features are attached further down, once they have been assembled.
                            var item2 = KoJsonSerializableGridData.CreateGrid(m_Info, null, null);
                            item2.ComboSources = new Dictionary<string, List<DropDownListItem>>();
                            item2.PrimaryKey = "rowID";
                            // Columns
                            var cols = new List<NigColumn>();

                            // The hidden rowID column comes first and matches PrimaryKey. The
                            // client uses it to identify each row, and new rows take their IDs
                            // from NewRowIDs.
                            cols.Add(new NigColumn("", "rowID", NigColumn.TypeStatus.AdminHidden, NigColumn.ColumnAlignment.Auto, new Unit(), "number"));

                            // Dark Rows = Result Einträge
                            var rows = new List<Dictionary<string, object>>();
                            var matrixResultRows = matrixresult.Rows;
                            // The sort happens before any row dictionary is built. The column loop
                            // later pairs rows[r] with matrixResultRows[r], so both must follow
                            // this same order.
                            matrixResultRows.Sort();
                            Dictionary<string, object> newRow = null;
                            // maxID starts at -1, so with no stored rows the first new row ID
                            // becomes 0.
                            var maxID = -1;
                            for (int r = 0; r < matrixresult.Rows.Count; r++)
                            {
                                var matrixResultRow = matrixresult.Rows[r];
                                var itemRow = new Dictionary<string, object>();
                                itemRow["rowID"] = matrixResultRow.RowID;
                                maxID = Math.Max(matrixResultRow.RowID, maxID);
                                // allowDel is only written when rows can be added in an enabled
                                // set. In that case it copies the row's UserAdded flag into the
                                // hidden allowDel column.
                                if (matrixField.AllowAddRows && ret.Enabled)
                                {
                                    itemRow["allowDel"] = matrixResultRow.UserAdded;
                                }
                                rows.Add(itemRow);
                            }
                            // Neue Zeile für das Grid (nur wenn enabled)
                            if (matrixField.AllowAddRows && ret.Enabled)
                            {
                                var newRowDeleteCol = new NigColumn("", "allowDel", NigColumn.TypeStatus.AdminHidden, NigColumn.ColumnAlignment.Auto, new Unit(), null);
                                cols.Add(newRowDeleteCol);
                                newRow = new Dictionary<string, object>();
                                // New row IDs start one above the highest stored RowID, not above
                                // the row count. For example, stored IDs 0, 2 and 5 give a
                                // template row with ID 6.
                                maxID++;
                                newRow["rowID"] = maxID;
                                newRow["allowDel"] = true;
                                // The IDs are listed from maxID+15 down to maxID. For maxID 6 that
                                // is 21, 20, … 6, which makes 16 IDs the client can hand out to
                                // added rows.
                                var newRowIDs = new List<object>();
                                // 16 neue Zeilen
                                for (int n = 15; n >= 0; n--)
                                {
                                    newRowIDs.Add(maxID + n);
                                }
                                item2.AllowDelColumnName = "allowDel";
                                item2.NewRowIDs = newRowIDs;
                            }
                            // eCert Spezialfeatures
                            var f0 = new NigFeatureUpdating();
                            // This updating feature is only added to the serialized features when
                            // the set is enabled. Deleting through it stays off, and rows are
                            // edited cell by cell with validation.
                            f0.EnableAddRow = matrixField.AllowAddRows;
                            f0.EnableDeleteRow = false;
                            f0.EditMode = NigFeatureUpdating.EditModeEnum.cell;
                            f0.Validation = true;
                            // Columns + Common Properties
                            for (int c = 0; c < matrixField.Columns.Count; c++)
                            {
                                var matrixFieldColumn = matrixField.Columns[c];
                                // Column keys are positional: the first matrix column is "col0"
                                // and the third is "col2". The same key names the cell values in
                                // each row dictionary.
                                var colName = string.Format("{0}{1}", "col", c);
                                var col = new NigColumn(matrixFieldColumn.Caption.GetLocalizedText(sprache), colName, NigColumn.TypeStatus.Visible, NigColumn.ColumnAlignment.Auto, new Unit(), null);

                                // Width Column Caption
                                if (matrixFieldColumn.ColumnWidth.HasValue && matrixFieldColumn.ColumnWidth.Value > 0)
                                {
                                    // The width is applied in pixels and only when it is set and
                                    // positive. Otherwise the column keeps the empty Unit it was
                                    // created with.
                                    col.Width = new Unit(matrixFieldColumn.ColumnWidth.Value, UnitType.Pixel);
                                }

                                NigColumnSetting colSettings = null;
                                // The per-type cases below set the data type and format, append
                                // "&nbsp;*" to the title of required columns, and register editor
                                // settings on f0. A column type not listed here is still added,
                                // but without a data type or editor settings.
                                switch (matrixFieldColumn.Type)
                                {
                                    // ----------------------------------- 0 - Textbox --------------------------------------------------
                                    case MatrixColumnType.TextInput:
                                        var txtfield = matrixFieldColumn.Template as CustomField_TextInput;
                                        col.DataType = "string";
                                        // The positional arguments pass whether a validator
                                        // exists, the required flag, and the template's minimum
                                        // and maximum length to the text editor settings.
                                        colSettings = f0?.addColumnSetting(col.ColumnName, NigColumnSetting.igGridEditorType.text, null, null, null, txtfield.GetValidatorDictionary() != null, txtfield.Required, null, null, null, null, null, null, null, null, null, null, null, null, true, null, null, txtfield.MinLength, txtfield.MaxLength, null, null, null, null);
                                        if (txtfield.Required)
                                        {
                                            col.Title = col.Title + "&nbsp;*";
                                        }
                                        break;
                                    // ----------------------------------- 1 - Checkbox -------------------------------------------------
                                    case MatrixColumnType.Checkbox:
                                        // Checkbox columns take no settings from their template.
                                        // They get only the boolean data type, the checkbox format
                                        // and an extra CSS class.
                                        var boolfield = matrixFieldColumn.Template;
                                        col.DataType = "bool";
                                        col.Format = "checkbox";
                                        col.ColumnCssClass = " ui-iggrid--cbox";
                                        colSettings = f0?.addColumnSetting(col.ColumnName, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, true, null, null, null, null, null, null, null, null);
                                        break;
                                    // ----------------------------------- 2 - Dropdown -------------------------------------------------
                                    case MatrixColumnType.Dropdown:
                                        var dropdownfield = matrixFieldColumn.Template as CustomField_Dropdown;
                                        col.DataType = "string";
                                        colSettings = f0?.addColumnSetting(col.ColumnName, NigColumnSetting.igGridEditorType.combo, null, null, null, dropdownfield.GetValidatorDictionary() != null, dropdownfield.Required, null, null, null, null, null, null, null, null, null, null, null, null, true, null, null, null, null, null, null, null, null);
                                        if (colSettings != null)
                                        {
                                            colSettings.EditorType = NigColumnSetting.igGridEditorType.combo;
                                            var comboData = new List<DropDownListItem>();
                                            if (dropdownfield.ShowEmptyValue)
                                            {
                                                comboData.Add(new DropDownListItem(null, "---", true));
                                            }
                                            for (int i = 0; i < dropdownfield.Items.Count; i++)
                                            {
                                                var item = dropdownfield.Items[i];
                                                comboData.Add(new DropDownListItem(item.Value, item.Text.GetLocalizedText(sprache), true));
                                            }
                                            // The combo source key joins the grid's client ID and
                                            // the column key, for example "DS_" + clientId +
                                            // "col2". This keeps keys unique when several matrices
                                            // share the page.
                                            var newColName = $"DS_{item2.Info.ClientID}{col.ColumnName}";
                                            item2.ComboSources[newColName] = comboData;
                                            var s = colSettings.EditorOptions;
                                            // The editor reads its items on the client from
                                            // Nig.comboDataSources under that key. Item text comes
                                            // from property "v" and the value from property "k".
                                            s.DataSource = $"Nig.comboDataSources['{newColName}']";
                                            s.TextKey = "v";
                                            s.ValueKey = "k";
                                            // The display formatter turns a stored value back into
                                            // its item text through Nig.getComboVal, and shows
                                            // null or undefined as an empty string.
                                            col.Formatter = $"function (val) {{return (val === null || val === undefined) ? '' : Nig.getComboVal(Nig.comboDataSources['{newColName}'], val);}}";
                                        }
                                        if (dropdownfield.Required)
                                        {
                                            col.Title = col.Title + "&nbsp;*";
                                        }
                                        break;
                                    // ----------------------------------- 3 - Numeric Box ----------------------------------------------
                                    case MatrixColumnType.Numeric:
                                        var numfield = matrixFieldColumn.Template as CustomField_Numeric;
                                        col.Alignment = NigColumn.ColumnAlignment.Right;
                                        col.Format = "number";
                                        col.DataType = "number";
                                        col.ColumnCssClass = " ui-iggrid--align-right";
                                        col.DecimalPlaces = numfield.Decimals;
                                        // Both separators come from the culture chosen at the
                                        // start. For example, de-DE gives "," for decimals and "."
                                        // for grouping.
                                        var decimalSeparator = culture.NumberFormat.NumberDecimalSeparator;
                                        var groupSeparator = culture.NumberFormat.NumberGroupSeparator;
                                        // Ausblenden des Tausendertrennzeichens, da nur mit dem Mutli-Column Spezialeditor möglich.
                                        if (numfield.HideGroupSeparator)
                                        {
                                            // Aus dem Tausendertrennzeichen wird der leere String, mit dem Wert -1 (alle Nachkommastellen) wird die Zahl auf eine Formatierungsfunktion umgestellt, muss extra gemacht werden.
                                            groupSeparator = string.Empty;
                                            // With the group separator hidden, the column formats
                                            // through Nig.formatNumberManual with an empty group
                                            // separator. Both separators are JavaScript-encoded. A
                                            // null Decimals value is passed as -1.
                                            col.Formatter = $"function(val) {{ return Nig.formatNumberManual(val, '{HttpUtility.JavaScriptStringEncode(groupSeparator)}', '{HttpUtility.JavaScriptStringEncode(decimalSeparator)}', {col.DecimalPlaces ?? -1});}}";
                                        }
                                        // The numeric editor gets the template's minimum and
                                        // maximum value and the same separators as the display.
                                        // With HideGroupSeparator set, the group separator is
                                        // empty here too.
                                        colSettings = f0?.addColumnSetting(col.ColumnName, NigColumnSetting.igGridEditorType.numeric, null, null, null, numfield.GetValidatorDictionary() != null, numfield.Required, numfield.MinValue, numfield.MaxValue, null, null, null, null, null, null, null, null, null, null, true, null, null, null, null, groupSeparator, decimalSeparator, null, null);
                                        if (numfield.Required)
                                        {
                                            col.Title = col.Title + "&nbsp;*";
                                        }
                                        break;
                                    // ----------------------------------- 4 - Date Box -------------------------------------------------
                                    case MatrixColumnType.Date:
                                        var datefield = matrixFieldColumn.Template as CustomField_Date;
                                        col.DataType = "date";
                                        // Date columns use the datepicker editor. The editor type
                                        // is set again on the returned settings when settings come
                                        // back.
                                        colSettings = f0?.addColumnSetting(col.ColumnName, NigColumnSetting.igGridEditorType.datepicker, null, null, null, datefield.GetValidatorDictionary() != null, datefield.Required, null, null, null, null, null, null, null, null, null, null, null, null, true, null, null, null, null, null, null, null, null);
                                        if (colSettings != null)
                                        {
                                            colSettings.EditorType = NigColumnSetting.igGridEditorType.datepicker;
                                        }
                                        if (datefield.Required)
                                        {
                                            col.Title = col.Title + "&nbsp;*";
                                        }
                                        break;
                                    // ----------------------------------- 5 - Time Box -------------------------------------------------
                                    case MatrixColumnType.Time:
                                        var timefield = matrixFieldColumn.Template as CustomField_Time;
                                        // Time values are typed as dates with a "time" format. The
                                        // editor gets a clear button, and tooltips are turned off
                                        // on both the column and its editor settings.
                                        col.DataType = "date";
                                        col.Format = "time";
                                        col.EditingButton = "clear";
                                        col.Tooltips = false;
                                        colSettings = f0?.addColumnSetting(col.ColumnName, NigColumnSetting.igGridEditorType.date, null, null, null, timefield.GetValidatorDictionary() != null, timefield.Required, null, null, null, null, null, null, null, null, null, null, null, null, true, null, null, null, null, null, null, null, null);
                                        if (colSettings != null)
                                        {
                                            colSettings.EditorType = NigColumnSetting.igGridEditorType.date;
                                            colSettings.AllowTooltips = false;
                                        }
                                        if (timefield.Required)
                                        {
                                            col.Title = col.Title + "&nbsp;*";
                                        }
                                        break;
                                }

                                if (col != null)
                                {
                                    // Column ReadOnly Feature setzen
                                    if (colSettings != null)
                                    {
                                        // Only an explicit true makes the column read-only, and
                                        // only when editor settings were created for it.
                                        if (matrixFieldColumn.ReadOnly == true)
                                        {
                                            colSettings.ReadOnly = true;
                                        }
                                    }

                                    // And somewhere at the end
                                    cols.Add(col);
                                    // Matrix Zeilenwerte als Info Attribute in das Dark Row Dictionary schreiben
                                    for (int r = 0; r < matrixResultRows.Count; r++)
                                    {
                                        // This writes into the row dictionary built for the same
                                        // sorted position r in the first row loop.
                                        var matrixResultRow = rows[r];
                                        object colValue = null;
                                        var resultValues = matrixResultRows[r].Columns;
                                        // Fast path: a row whose value at position c has the
                                        // column's name is read directly. Otherwise the row's
                                        // values are searched by name.
                                        if (resultValues.Count > c && resultValues[c].Name == matrixFieldColumn.Name)
                                        {
                                            colValue = resultValues[c].GetResult();
                                        }
                                        else
                                        {
                                            foreach (var resultValue in resultValues)
                                            {
                                                if (resultValue.Name == matrixFieldColumn.Name)
                                                {
                                                    colValue = resultValue.GetResult();
                                                    break;
                                                }
                                            }
                                        }
                                        // A row with no value named like the column gets null
                                        // under the column key.
                                        matrixResultRow[colName] = colValue;
                                    }
                                }
                            }
                            // When the set is disabled, the grid gets no template row and AllowAdd
                            // and AllowDelete are not set here.
                            if (ret.Enabled)
                            {
                                // newRow is still null when rows cannot be added, so the grid then
                                // has no template row.
                                item2.TemplateRow = newRow;
                                if (!designMode)
                                {
                                    // In design mode the grid keeps the template row, but adding
                                    // and deleting are not turned on.
                                    item2.AllowAdd = matrixField.AllowAddRows;
                                    item2.AllowDelete = matrixField.AllowAddRows; // andere Variable, ist schon so korrekt wie er ist.
                                }
                            }


                            // ----------------------------------- Client side serializer -------------------------------------------------
                            var serializer = new JsonSerializer
                            {
                                NullValueHandling = NullValueHandling.Ignore,
                                ObjectCreationHandling = ObjectCreationHandling.Replace,
                                MissingMemberHandling = MissingMemberHandling.Ignore,
                                DateTimeZoneHandling = DateTimeZoneHandling.Utc,
                                DateFormatHandling = DateFormatHandling.MicrosoftDateFormat,
                                ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
                                StringEscapeHandling = StringEscapeHandling.EscapeHtml
                            };
                            // The rows are attached as dictionaries, not pre-serialized. Columns
                            // and features, in contrast, go out as JSON strings below.
                            item2.DataSource = rows;
                            // Row selection is single-row, and each change calls the client
                            // function Nig.rowSelectionChanged. This feature is present whether or
                            // not the set is enabled.
                            var cssSelection = new NigFeatureSelection
                            {
                                Mode = NigFeatureSelection.SelectionMode.row,
                                MultipleSelection = false,
                                RowSelectionChangedFunction = "Nig.rowSelectionChanged"
                            };

                            var features = new List<INigFeature>
                            {
                                cssSelection
                            };

                            // Null properties are left out of the JSON. Dates use the Microsoft
                            // "\/Date(ms)\/" form in UTC, and HTML-sensitive characters in strings
                            // such as titles are escaped.
                            using (StringWriter sw = new StringWriter())
                            using (JsonWriter jw = new JsonTextWriter(sw))
                            {
                                serializer.Serialize(jw, cols);
                                item2.ColumnsStr = sw.ToString();
                            }

                            // Editing features are only sent for enabled sets, so a disabled
                            // matrix is select-only on the client.
                            if (ret.Enabled)
                                features.Add(f0);

                            using (StringWriter sw = new StringWriter())
                            using (JsonWriter jw = new JsonTextWriter(sw))
                            {
                                serializer.Serialize(jw, features);
                                item2.FeaturesStr = sw.ToString();
                            }
                            control = item2;
                            break;
                        case CustomFieldEnum.Decimal: // ........................................... #8 Beginning of Decimal Editor section.................................
                            var numeditor = field as CustomField_Numeric;
                            var decimalret = result as CustomFieldResult_Decimal;
                            m_Info.ControlType = ControlViewType.CustomNumerical_Decimal;
                            // The numeric data gets the raw result and the decimal result's Value,
                            // which is null when the result is not a decimal result.
                            var numdat = KoJsonSerializableNumericData.CreateNumeric(m_Info, result?.GetResult(), decimalret?.Value, 1m);
                            numdat.EhText = numeditor.UnitText;
                            numdat.DecimalDigits = numeditor.Decimals;
                            var decimalSep = culture.NumberFormat.NumberDecimalSeparator;
                            var groupSep = culture.NumberFormat.NumberGroupSeparator;
                            // Unlike numeric matrix columns, the group separator is always passed
                            // as is, and HideSeperator tells the client whether to show it.
                            numdat.HideSeperator = numeditor.HideGroupSeparator;
                            numdat.GroupSeparator = groupSep;
                            numdat.DecimalSeparator = decimalSep;
                            control = numdat;
                            break; // .............................................. #8 End of Decimal Editor section...............................................................................
                        case CustomFieldEnum.Date:
                            m_Info.ControlType = ControlViewType.KnockoutDatePicker;
                            // The result value is passed as both date arguments. Only the date
                            // part is used, because UseTime is false.
                            var dateResult = KoJsonSerializableDate.CreateDate(m_Info, result?.GetResult(), result?.GetResult());
                            dateResult.UseDate = true;
                            dateResult.UseTime = false;
                            control = dateResult;
                            break;
                        case CustomFieldEnum.Time:  // ........................................... #10 Beginning of Time Editor section.................................
                            m_Info.ControlType = ControlViewType.KnockoutDatePicker;
                            var time1 = result?.GetResult();
                            DateTime? time2 = null;
                            // Only a TimeSpan result becomes a value. Anything else leaves time2
                            // null, so the picker starts empty.
                            if (time1 != null && time1 is TimeSpan)
                            {
                                var day = DateTime.Today;
                                var time = (TimeSpan)time1;
                                // The time is placed on today's date. The day part and the
                                // milliseconds are dropped, so 1.02:30:15.500 becomes today at
                                // 02:30:15.
                                time2 = new DateTime(day.Year, day.Month, day.Day, time.Hours, time.Minutes, time.Seconds);
                            }
                            // The first date argument is null and the time goes in as the second,
                            // so the picker shows time only.
                            var timeResult = KoJsonSerializableDate.CreateDate(m_Info, null, time2);
                            timeResult.UseTime = true;
                            timeResult.UseDate = false;
                            control = timeResult;
                            break;
                        // Reserved, Vbe and Lov fields all become read-only viewers with an empty
                        // value. Further down, they are also the only types that get no width
                        // class.
                        case CustomFieldEnum.Reserved:
                            m_Info.ControlType = ControlViewType.ValueViewer;
                            control = KoJsonSerializableValueData.Create(m_Info, "");
                            break;
                        case CustomFieldEnum.Vbe:
                            m_Info.ControlType = ControlViewType.ValueViewer;
                            control = KoJsonSerializableValueData.Create(m_Info, "");
                            break;
                        case CustomFieldEnum.Lov:
                            m_Info.ControlType = ControlViewType.ValueViewer;
                            control = KoJsonSerializableValueData.Create(m_Info, "");
                            break;
                    }
                    // A field type outside the switch leaves control null, and the field is
                    // skipped without an entry in ret.Fields.
                    if (control != null)
                    {
                        // The stored type is the enum's integer value. The width check below
                        // compares against this value.
                        control.CustomFieldType = (int)field.FieldEnum;
                        // The label text is localized with sprache, the same content language as
                        // the dropdown texts. It does not use the culture used for number
                        // separators.
                        control.Text = field.Label.GetLocalizedText(sprache);

                        // A disabled set makes every control disabled and read-only and clears its
                        // validation. The required class is then never added.
                        if (!ret.Enabled)
                        {
                            control.Enabled = false;
                            control.ReadOnly = true;
                            if (control.Info.Validator != null)
                            {
                                control.Info.Validator.Clear();
                            }
                        }
                        else if (control.Info.Validator != null && control.Info.Validator.ContainsKey("required"))
                        {
                            // The "required" key in the validator dictionary decides the class.
                            // The Required flag is not read here.
                            cellCss += " required";
                        }

                        // Each control inherits dirty tracking from the set's own info.
                        control.Info.TrackDirty = ret.Info.TrackDirty;


                        // GetHashCode on an int-based enum returns its integer value, so this
                        // compares against the same numbers as the cast above. Reserved, Vbe and
                        // Lov fields skip all width and cellCss classes.
                        if (!(control.CustomFieldType == CustomFieldEnum.Reserved.GetHashCode()
                              || control.CustomFieldType == CustomFieldEnum.Vbe.GetHashCode()
                              || control.CustomFieldType == CustomFieldEnum.Lov.GetHashCode()))

                        {
                            // Each listed width maps to one grid class, with cellCss appended.
                            // FullRowWidth adds no width class, and ThreeFourthsOfRowWidth maps to
                            // " col12-12".
                            switch (field.FieldWidth)
                            {
                                case FieldWidthEnum.ThreeFourthsOfRowWidth:
                                    control.Info.Classes = " col12-12" + cellCss;
                                    break;
                                case FieldWidthEnum.HalfOfRowWidth:
                                    control.Info.Classes = " col6-12" + cellCss;
                                    break;
                                case FieldWidthEnum.ThirdOfRowWidth:
                                    control.Info.Classes = " col3-12" + cellCss;
                                    break;
                                case FieldWidthEnum.FullRowWidth:
                                    control.Info.Classes = cellCss;
                                    break;
                                default:
                                    // Any other width throws from Generate partway through. The
                                    // fields added before this point stay in ret.Fields.
                                    throw new NotSupportedException();
                            }
                        }





                        // The control is added only after its classes, flags and validator have
                        // been settled.
                        ret.Fields.Add(control);
                    }
                }
            }

        }
    }
}
