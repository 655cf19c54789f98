/*
 * Prepares the grid's DataTable and column definitions for rendering and writes the matching
 * client-side JavaScript into StringBuilders. Grid options and column help become object literals
 * passed to Nig.setGridSettings and Nig.HelpInfo. Combo columns get their item lists serialized to
 * JSON, stored in Nig.comboDataSources and, when linked, paired in Nig.abhCombos. The prepare
 * methods add helper string columns to the DataTable (history CSS, image source/alt/css,
 * multi-select values) and append hidden NigColumn entries so those fields reach the client.
 * Several methods rewrite column settings such as ColumnName, Template, Formatter and
 * EditingDataSource, so they must run before the column definitions are serialized.
 */
#region

using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using IBusinessLayerBase;
using Midetec.Core;
using Midetec.Core.Data;
using Newtonsoft.Json;
using WebApp.ControlModel;
using WebApp.ControlModel.Validation;
using WebApp.Interfaces;
using AutoPostBackValue = WebApp.ControlModel.Interfaces.AutoPostBackValue;

#endregion

namespace WebApp.KnockoutControls
{
  public partial class NigGrid : KoBaseControl<GridModel, KoValidator>, INControl
  {
    #region Methods

    /// <summary>
    /// Emits one Nig.setGridSettings('clientId', {...}); call that lists only the options that are
    /// switched on. komma records whether a key has already been written, so each later key is
    /// preceded by a comma and a newline. Example: with only AutoRequestSynchron and
    /// TreeInitCollapsed set, the output is Nig.setGridSettings('id', {'AutoRequestSynchron':
    /// true,\n'TreeInitCollapsed': true});. With nothing set, the object is empty.
    /// </summary>
    private void renderAdditionalSettings(StringBuilder sb)
    {
      sb.Append("Nig.setGridSettings('");
      sb.Append(ClientID);
      sb.Append("', {");

      var komma = false;

      // Any AutoPostBackValue except None enables row-adding requests, but the client only
      // receives true, not which mode was chosen.
      if (AutoRequestForRowAdding != AutoPostBackValue.None)
      {
        sb.Append("'AutoRequestForRowAdding': true");
        komma = true;
      }

      if (string.IsNullOrEmpty(RowEditColumn) == false)
      {
        if (komma)
        {
          sb.Append(",");
          sb.Append(Environment.NewLine);
        }
        sb.AppendFormat("'RowEditColumn': '{0}'", RowEditColumn);
        komma = true;
      }

      if (AutoRequestAfterEditCellEnded)
      {
        if (komma)
        {
          sb.Append(",");
          sb.Append(Environment.NewLine);
        }
        sb.Append("'AutoRequestAfterEditCellEnded': true");
        komma = true;
      }
      // A cell-click request or any of the three request modes of AutoRequestAfterValueChanged
      // turns on AutoRequestEnabled. Other values of that property leave it off unless
      // AutoRequestAfterCellClicked is set.
      if (AutoRequestAfterCellClicked || AutoRequestAfterValueChanged == AutoPostBackValue.Request || AutoRequestAfterValueChanged == AutoPostBackValue.RequestWithPostData || AutoRequestAfterValueChanged == AutoPostBackValue.RequestSilent)
      {
        if (komma)
        {
          sb.Append(",");
          sb.Append(Environment.NewLine);
        }
        sb.Append("'AutoRequestEnabled': true");
        komma = true;
      }
      // RequestSilent therefore switches on both AutoRequestEnabled and AutoRequestSilent.
      if (AutoRequestAfterValueChanged == AutoPostBackValue.RequestSilent || AutoRequestSilent)
      {
        if (komma)
        {
          sb.Append(",");
          sb.Append(Environment.NewLine);
        }
        sb.Append("'AutoRequestSilent': true");
        komma = true;
      }
      if (AutoRequestSynchron)
      {
        if (komma)
        {
          sb.Append(",");
          sb.Append(Environment.NewLine);
        }
        sb.Append("'AutoRequestSynchron': true");
        komma = true;
      }
      if (AutoRequestWithPostData)
      {
        if (komma)
        {
          sb.Append(",");
          sb.Append(Environment.NewLine);
        }
        sb.Append("'AutoRequestWithPostData': true");
        komma = true;
      }

      if (EditingDisableShowCellIsEditable)
      {
        if (komma)
        {
          sb.Append(",");
          sb.Append(Environment.NewLine);
        }
        sb.Append("'DisableShowCellIsEditable': true");
        komma = true;
      }
      if (string.IsNullOrEmpty(SelectedItem) == false)
      {
        if (komma)
        {
          sb.Append(",");
          sb.Append(Environment.NewLine);
        }
        sb.Append("'setSelectedRowsByKeysInit': '" + SelectedItem + "'");
        komma = true;
      }
      if (SelectionMultipleCellSelectOnClick)
      {
        if (komma)
        {
          sb.Append(",");
          sb.Append(Environment.NewLine);
        }
        // The tooltip comes from the localisation store and falls back to an English default when
        // the lookup yields null. It is JavaScript-encoded because it sits inside a single-quoted
        // literal.
        sb.Append("'CheckboxAllRowsTooltip': '" + HttpUtility.JavaScriptStringEncode(LocObjectStoreProvider.GetLocAttributeText("StandardMethoden", "CheckboxAllRowsTooltip") ?? "checks all rows on all pages") + "'");
        komma = true;
      }
      if (TreeInitCollapsed)
      {
        if (komma)
        {
          sb.Append(",");
          sb.Append(Environment.NewLine);
        }
        sb.Append("'TreeInitCollapsed': true");
        komma = true;
      }
      if (EnableContextMenue)
      {
        if (komma)
        {
          sb.Append(",");
          sb.Append(Environment.NewLine);
        }
        sb.Append("'EnableContextMenue': true");
        komma = true;
      }
      if (SelectionAllowDeselectDisabledRows)
      {
        if (komma)
        {
          sb.Append(",");
          sb.Append(Environment.NewLine);
        }
        sb.Append("'SelectionAllowDeselectDisabledRows': true");
        komma = true;
      }
      // ClickCols is a nested object of column names that request on click. colsadded opens it on
      // the first qualifying column, so no empty object is written when none qualifies.
      var colsadded = false;

      foreach (var c in Columns)
      {
        if (c.AutoRequestAfterCellClicked)
        {
          if (string.IsNullOrEmpty(c.ColumnName) == false)
          {
            // Columns with status NoRender, Hidden or AdminHidden are left out of ClickCols even
            // when they request on click.
            if (c.Status != NigColumn.TypeStatus.NoRender && c.Status != NigColumn.TypeStatus.Hidden && c.Status != NigColumn.TypeStatus.AdminHidden)
            {
              if (colsadded == false)
              {
                if (komma)
                {
                  sb.Append(",");
                  sb.Append(Environment.NewLine);
                }
                sb.Append("'ClickCols': {");
                colsadded = true;
                komma = true;
              }
              // Every entry ends with a comma, so the nested object closes as {'A' : true,'B' :
              // true,}.
              sb.AppendFormat("'{0}' : true,", c.ColumnName);
            }
          }
        }
      }
      if (colsadded)
      {
        sb.Append("}");
      }
      sb.Append("});");
    }

    #region RowHistoryCss

    /// <summary>
    /// Marks cells whose value differs from the next row in RowStateID order by adding
    /// cellHighlight to a companion string column named CssCol + "_" + columnName. Only visible or
    /// disabled grid columns get companions. Example: Price values 10, 10, 12 in RowStateID order.
    /// Rows 0 and 1 are equal, so nothing is marked; rows 1 and 2 differ, so row 1's companion
    /// becomes "cellHighlight". The last row is never marked because it has no successor.
    /// </summary>
    private void prepareRowHistoryCss(DataTable dt)
    {
      if (RowHistoryCssActive == false)
      {
        return;
      }

      // An empty filter selects all rows, sorted ascending by RowStateID. The array holds the same
      // DataRow objects, so companion columns added later are still reachable through tr.
      var tr = dt.Select("", "RowStateID");

      const string cssClassName = "cellHighlight";

      // A grid that is not visible stops here, after the Select and before any column is added.
      if (Visible == false)
      {
        return;
      }

      NigColumn col;

      for (var i = 0; i < dt.Columns.Count; i++)
      {
        var c = dt.Columns[i];
        col = Column(c.ColumnName);
        if (col != null)
        {
          if (col.Status == NigColumn.TypeStatus.Visible || col.Status == NigColumn.TypeStatus.Disabled)
          {
            var n = CssCol + "_" + c.ColumnName;
            if (dt.Columns.Contains(n) == false)
            {
              dt.Columns.Add(n, typeof(string));
            }
          }
        }
      }

      for (var i = 0; i < tr.Length - 1; i++)
      {
        var j = i + 1;
        if (j >= tr.Length)
        {
          break;
        }
        for (var k = 0; k < dt.Columns.Count; k++)
        {
          var c = dt.Columns[k];
          // Companion columns are skipped by a case-insensitive prefix test, so they are never
          // compared and never get companions of their own. Any data column whose name starts with
          // the CssCol prefix is skipped as well.
          if (c.ColumnName.ToLowerInvariant().StartsWith(CssCol.ToLowerInvariant()))
          {
            continue;
          }

          col = Column(c.ColumnName);
          if (col == null)
          {
            continue;
          }
          if (col.Status != NigColumn.TypeStatus.Visible && col.Status != NigColumn.TypeStatus.Disabled)
          {
            continue;
          }
          // Values are compared as strings by concatenating with "", so DBNull and an empty string
          // count as equal.
          if ((tr[j][c.ColumnName] + "") == (tr[i][c.ColumnName] + ""))
          {
            continue;
          }

          var n = CssCol + "_" + c.ColumnName;

          if (dt.Columns.Contains(n) == false)
          {
            dt.Columns.Add(n, typeof(string));
          }

          var s = tr[i].FieldI(n, "");

          // The contains check stops the class from being appended twice when the method runs
          // again on the same table.
          if (s.Contains(cssClassName))
          {
            continue;
          }
          tr[i][n] = (s + " " + cssClassName).Trim();
        }
      }
    }
    #endregion

    #region EditingNumericEh

    /// <summary>
    /// For each number column flagged NumericEh, splits the column in two: a hidden bound column
    /// keeps the original name, and the NigColumnNumeric is renamed to original + "unbound". The
    /// renamed column gets its value from the client function Nig.numericFormula. For each such
    /// column, a Nig.numericEditStaticData.push(...) entry is appended to sb with client id,
    /// original name, factor, unit text and decimals. Running it twice would append the suffix
    /// again and add a second hidden column.
    /// </summary>
    private void prepareNumericEhAndEdit(DataTable dt, StringBuilder sb)
    {
      var scriptblock = "";
      // Columns.Count is read on every pass, so the hidden columns added inside the loop are
      // visited too. They are plain NigColumn instances, so the NigColumnNumeric test skips them.
      for (var i = 0; i < Columns.Count; i++)
      {
        if (Columns[i].DataType == "number")
        {
          if (Columns[i] is NigColumnNumeric && ((NigColumnNumeric)Columns[i]).NumericEh)
          {
            var col = (NigColumnNumeric)Columns[i];

            var originalColumnName = col.ColumnName;
            // The hidden column keeps the original name, so the bound data field stays in the
            // grid's column set while the visible column shows the computed value.
            var newColumn = new NigColumn { ColumnName = originalColumnName, Status = NigColumn.TypeStatus.AdminHidden };
            Columns.Add(newColumn);
            col.ColumnName = originalColumnName + "unbound";
            col.Unbound = true;
            // The template shows the computed value followed by the unit text. Example: column
            // Weight with text "kg" becomes "${Weightunbound} kg".
            col.Template = "${" + col.ColumnName + "} " + col.NumericEhText;
            col.Formula = "function(data, grid){ return Nig.numericFormula(data, grid, '" + ClientID + "', '" + originalColumnName + "');} ";

            if (col.NumericEhStellen.HasValue)
            {
              // The format is built from the decimal count: 0 gives "0" and 3 gives "0.000".
              col.Format = col.NumericEhStellen.Value == 0 ? "0" : ("0." + string.Empty.PadRight(col.NumericEhStellen.Value, '0'));
            }
            else
            {
              // Without a decimal count, Format is left as it was and 0 is stored, which is the
              // value the script entry receives.
              col.NumericEhStellen = 0;
            }

            // The factor is written with InvariantCulture, so JavaScript always gets a decimal
            // point rather than a culture-specific comma.
            scriptblock += "Nig.numericEditStaticData.push(new Array('" + ClientID + "','" + originalColumnName + "'," + col.NumericEhFaktor.ToString(CultureInfo.InvariantCulture) + ",'" + col.NumericEhText + "'," + col.NumericEhStellen + ")); " + "";
          }
        }
      }

      if (string.IsNullOrEmpty(scriptblock) == false)
      {
        sb.Append(scriptblock);
      }
    }
    #endregion

    #region MultiSelect
    /// <summary>
    /// For each ComboMultiSelect column, fills a string column of dt with the comma-joined
    /// DetailValueColumn values of matching detail rows. Detail rows are found by turning the
    /// grid's primary key name PK_x into FK_x and filtering the detail table by the row's key.
    /// Example: row PK_Order = 7 with detail rows FK_Order = 7 holding values 3 and 5 gives "3,5".
    /// When SelectionColumn is set, only detail rows where it is true count.
    /// </summary>
    private void prepareMultiSelect(DataTable dt)
    {
      // Every ComboMultiSelect column must be a NigColumnMultiSelect, otherwise the Cast throws
      // InvalidCastException.
      foreach (var multicol in Columns.Where(c => c.Type == NigColumn.TypeEnum.ComboMultiSelect).Cast<NigColumnMultiSelect>().ToList())
      {
        var _ = multicol.ComboParentTable;
        var _1 = multicol.ComboValueColumn;

        var detailT = _model.GridModelDataSet.Tables[multicol.DetailTable];
        if (string.IsNullOrWhiteSpace(multicol.SelectionColumn) == false)
        {
          detailT.Columns.Contains(multicol.SelectionColumn);
        }
        if (dt.Columns.Contains(multicol.ColumnName) == false)
        {
          dt.Columns.Add(multicol.ColumnName, typeof(string));
        }

        foreach (var dr in dt.AsEnumerable())
        {
          // dt must have a primary key, or PrimaryKey[0] throws. Only its first column is used, so
          // a composite key matches on its first part only.
          var pkColumn = dt.PrimaryKey[0].ColumnName;
          var fkColumn = pkColumn.Replace("PK_", "FK_");  // Damit die Abhängigkeiten im DS nicht gestört werden.
          var pkValue = dr[pkColumn].ToString();
          var colValue = "";
          // Single quotes are doubled so the key value can sit inside a DataTable expression
          // string literal. The match is therefore a string comparison.
          var details = detailT.Select(fkColumn + " = '" + pkValue.Replace("'", "''") + "'");
          foreach (var detailDr in details)
          {
            if (string.IsNullOrEmpty(multicol.SelectionColumn) ||
                detailDr.FieldI(multicol.SelectionColumn, false))
            {
              var val = detailDr[multicol.DetailValueColumn].ToString();
              if (colValue.Length > 0)
              {
                colValue = colValue + ",";
              }
              colValue = colValue + val;
            }
          }
          // Only a differing value is written. A row with no matching detail rows receives an
          // empty string.
          if (dr.FieldI<string>(multicol.ColumnName, null) != colValue)
          {
            dr.SetFieldI(multicol.ColumnName, colValue, overflowMaxLen: false);
          }
        }
      }
    }
    #endregion

    /// <summary>
    /// Builds Nig.HelpInfo["clientId"] = {...}; mapping column names to their help text and the
    /// className "helpthig". charCount holds the prefix length, so the later length checks tell
    /// whether any entry was written. If none was, nothing is appended to sbOut.
    /// </summary>
    private void renderingHelp(StringBuilder sbOut)
    {
      var sb = new StringBuilder();
      sb.AppendFormat(" Nig.HelpInfo[\"{0}\"] = {{", ClientID);
      var charCount = sb.Length;

      foreach (var c in Columns)
      {
        if (c.HelpExist == false)
        {
          continue;
        }
        if (c.Status == NigColumn.TypeStatus.NoRender)
        {
          continue;
        }
        if (c.DisableHelp)
        {
          continue;
        }

        // Help text equal to the column title is skipped.
        if (c.HelpText != c.Title)
        {
          if (sb.Length > charCount)
          {
            sb.AppendLine(", ");
          }
          // Only the exact pair \r\n is replaced before the text is HTML-encoded into the
          // double-quoted value.
          sb.AppendFormat("\"{0}\" : {{ \"help\" : \"{1}\", \"className\" : \"helpthig\" }} ", c.ColumnName,
            HttpUtility.HtmlEncode(c.HelpText.Replace("\r\n", "<br>")));
        }
      }

      if (sb.Length > charCount)
      {
        sb.AppendFormat("}};", ClientID);
        sbOut.Append(sb.ToString());
      }
    }

    #region Combo

    /// <summary>
    /// Returns the JSON item list for one combo column, built by the same rules as renderingCombo.
    /// It does not register the list in Nig.comboDataSources and lacks the Reihung and
    /// ComboDontSortByItemText sort options. Returns null when no parent table resolves. columnName
    /// must match an existing column, otherwise col is null and the parent-table lookup throws.
    /// </summary>
    public string getComboDatasourceJson(string columnName)
    {
      var viewTable = _model.GridModelDataSet.GetTable(_model.DataObjekt);
      var col = Columns.Find(c => c.ColumnName == columnName);

      var _dataView = viewTable.DefaultView;

      var parentT = comboGetParenttable(_dataView, col);

      // Like renderingCombo, this switches the column to the combo editor and turns tooltips off
      // as a side effect.
      col.EditingType = NigColumnSetting.igGridEditorType.combo;
      col.Tooltips = false;
      if (parentT != null)
      {
        NItemCollection items = new NItemCollection();

        // Sorting is done on a copy, so the parent table's own DefaultView stays unchanged.
        var newParent = parentT.Copy();

        //sortierung
        if (string.IsNullOrEmpty(parentT.DefaultView.Sort) == false)
        {
          newParent.DefaultView.Sort = parentT.DefaultView.Sort;
        }
        else
        {
          newParent.DefaultView.Sort = col.ComboItemText;
        }

        // j indexes the sorted copy's view. The fallback FK read below uses the same j on the grid
        // table's DefaultView, so rows are paired by position, not by key.
        for (var j = 0; j < newParent.DefaultView.Count; j++)
        {
          var r = newParent.DefaultView[j].Row;
          string itemVal;

          // Without a usable ComboValueColumn, the parent row's first column supplies the item
          // value.
          if (col.ComboValueColumn != null && parentT.Columns.Contains(col.ComboValueColumn))
          {
            itemVal = r[col.ComboValueColumn].ToString();
          }
          else
          {
            itemVal = r[0].ToString();
          }

          if (r.RowState == DataRowState.Deleted)
          {
            continue;
          }

          var item = new NItem("", "");

          // Item fuer im Grid verlinkte Combos (TargetCombos) aufbereiten
          if (string.IsNullOrEmpty(col.ComboLinkToParent) == false)
          {
            // The inherited type is written back to col, so it persists for later calls. If no
            // column is named ComboLinkToParent, p is null and this throws.
            if (col.ComboAbhTyp == NigColumn.ComboAbhTypEnum.None)
            {
              // Wird kein ABH-Typ angeben, wird er von der verlinkte Combo geerbt
              var p = Columns.Find(c => c.ColumnName == col.ComboLinkToParent);
              col.ComboAbhTyp = p.ComboAbhTyp;
            }
            // On the child side, 1:n and n:n items carry a foreign key from ComboFKColumn, while
            // n:1 items use their own value as the match. Example: value 4, text "Berlin", FK
            // column 2 gives an item whose FKMatch is 2. If neither table has ComboFKColumn, FK
            // stays "".
            if (col.ComboAbhTyp == NigColumn.ComboAbhTypEnum.EinsZuN || col.ComboAbhTyp == NigColumn.ComboAbhTypEnum.NzuN)
            {
              // ABHTyp 1:n , n:n (zu diesem Zeitpunkt alle m:n als 1:n)

              // Key-FKey-Match über datasourcetabelle holen - der foreign key muss dafür manchmal nicht für die
              // zeile vorhanden sein
              var FK = "";
              // holt den FK wenn vorhanden aus der combo-table
              if (r.Table.Columns.Contains(col.ComboFKColumn))
              {
                FK = r[col.ComboFKColumn].ToString();
              }
              // es wird auf echtes table-cast zurück gegriffen
              else if (_dataView.Table.Columns.Contains(col.ComboFKColumn))
              {
                FK = _dataView.Table.DefaultView[j].Row[col.ComboFKColumn].ToString();
              }
              item = new NItem(itemVal, r[col.ComboItemText].ToString(), FK);
            }
            else if (col.ComboAbhTyp == NigColumn.ComboAbhTypEnum.NzuEins)
            { // ABHTyp n:1
              item = new NItem(itemVal, r[col.ComboItemText].ToString(), itemVal);
            }
          }

          // Item fuer im Grid verlinkte Combos (ParentCombos) aufbereiten
          if (string.IsNullOrEmpty(col.ComboLinkToChild) == false)
          {
            // A parent combo must declare its type. Without it, rendering throws.
            if (col.ComboAbhTyp == NigColumn.ComboAbhTypEnum.None)
            {
              throw new Exception("ABHCombo? ComboAbhTyp muss in ParentCombo gesetzt werden!");
            }
            // The parent side uses the mirrored mapping: n:1 and n:n carry the FK, and 1:n uses
            // the item's own value.
            if (col.ComboAbhTyp == NigColumn.ComboAbhTypEnum.NzuEins || col.ComboAbhTyp == NigColumn.ComboAbhTypEnum.NzuN)
            {
              // ABHTyp 1:n , n:n (zu diesem Zeitpunkt alle m:n als 1:n)

              var FK = "";
              // holt den FK wenn vorhanden aus der combo-table
              if (r.Table.Columns.Contains(col.ComboFKColumn))
              {
                FK = r[col.ComboFKColumn].ToString();
              }
              // es wird auf echtes table-cast zurück gegriffen
              else if (_dataView.Table.Columns.Contains(col.ComboFKColumn))
              {
                FK = _dataView.Table.DefaultView[j].Row[col.ComboFKColumn].ToString();
              }
              item = new NItem(itemVal, r[col.ComboItemText].ToString(), FK);
            }
            else if (col.ComboAbhTyp == NigColumn.ComboAbhTypEnum.EinsZuN)
            { // ABHTyp n:1
              item = new NItem(itemVal, r[col.ComboItemText].ToString(), itemVal);
            }
          }

          // Item für "normale" Combos aufbereiten
          if (string.IsNullOrEmpty(col.ComboLinkToChild) && string.IsNullOrEmpty(col.ComboLinkToParent))
          {
            item = new NItem(itemVal, r[col.ComboItemText].ToString());
          }

          // ImageURL aufbereiten
          if (string.IsNullOrEmpty(col.ComboValue2Column) == false)
          {
            item.Value2 = r[col.ComboValue2Column].ToString();
          }

          items.Add(item);
        }

        // The combo table always has value, key and fk columns; v2 is added only when
        // ComboValue2Column is set.
        var combo_dt = new DataTable("combo");
        combo_dt.Columns.Add("value", typeof(string));
        combo_dt.Columns.Add("key", typeof(string));
        combo_dt.Columns.Add("fk", typeof(string));
        if (string.IsNullOrEmpty(col.ComboValue2Column) == false)
        {
          combo_dt.Columns.Add("v2", typeof(string));
        }

        foreach (NItem item in items)
        {
          var dr = combo_dt.NewRow();
          dr["value"] = item.Value;
          dr["key"] = item.Key;
          dr["fk"] = item.FKMatch;
          if (string.IsNullOrEmpty(col.ComboValue2Column) == false)
          {
            dr["v2"] = item.Value2;
          }
          combo_dt.Rows.Add(dr);
        }

        var value = serializeDataTable(combo_dt, false, NullValueHandling.Ignore);

        return value;
      }
      return null;
    }

    /// <summary>
    /// Resolves the table that supplies combo items, in priority order: the named DataRelation of
    /// the grid table, then a table of the data DataSet, then a table of the metadata DataSet.
    /// Without a row filter, the original table itself is returned, which is why callers copy it
    /// before sorting. With a filter, matches are copied into a new table, whose DefaultView has no
    /// sort, so callers fall back to their own ordering. No match yields an empty clone, so callers
    /// still see the schema and produce an empty list.
    /// </summary>
    private static DataTable comboGetParentTableForGrid(NigGrid grid, DataView dataView, NigColumn col, GridModel model)
    {
      DataTable parentT = null;
      if (string.IsNullOrEmpty(col.Relation) == false)
      {
        parentT = dataView.Table.ParentRelations[col.Relation].ParentTable;
      }
      else if (string.IsNullOrEmpty(col.ComboParentTable) == false && model.GridModelDataSet.Tables.Contains(col.ComboParentTable))
      {
        parentT = model.GridModelDataSet.Tables[col.ComboParentTable];
      }
      else if (string.IsNullOrEmpty(col.ComboParentTable) == false && model.GridModelMetaDataSet.Tables.Contains(col.ComboParentTable))
      {
        parentT = model.GridModelMetaDataSet.Tables[col.ComboParentTable];
      }


      //eventuelle RowFilter ausfuehren
      if (string.IsNullOrEmpty(col.ComboItemRowFilter) == false && parentT != null)
      {
        DataRow[] combo_dr = parentT.Select(col.ComboItemRowFilter);
        if (combo_dr.Length > 0)
        {
          parentT = combo_dr.CopyToDataTable();
        }
        else
        {
          parentT = parentT.Clone();
        }
      }
      return parentT;
    }

    /// <summary>
    /// Instance shortcut that passes this grid and its model to the static resolver.
    /// </summary>
    private DataTable comboGetParenttable(DataView _dataView, NigColumn col)
    {
      return comboGetParentTableForGrid(this, _dataView, col, _model);
    }

    /// <summary>
    /// For each rendered Combo, ComboMultiSelect or ComboAutoSuggest column, builds the item list,
    /// registers it through renderComboDataSource, sets Nig.ComboSelChanged as the selection
    /// handler and pairs linked combos in Nig.abhCombos. Sort order: the parent table's DefaultView
    /// sort if set, else Reihung when the first row's AlphaReihung is false, else none when
    /// ComboDontSortByItemText is set, else item text. A column with no resolvable parent table
    /// gets only the editor settings.
    /// </summary>
    private void renderingCombo(DataView _dataView, StringBuilder sb)
    {
      foreach (var col in Columns)
      {
        if (col.Type == NigColumn.TypeEnum.Combo || col.Type == NigColumn.TypeEnum.ComboMultiSelect ||
            col.Type == NigColumn.TypeEnum.ComboAutoSuggest)
        {
          if (col.Status == NigColumn.TypeStatus.NoRender)
          {
            continue;
          }

          var parentT = comboGetParenttable(_dataView, col);

          col.EditingType = NigColumnSetting.igGridEditorType.combo;
          col.Tooltips = false;
          if (parentT != null)
          {
            NItemCollection items = new NItemCollection();

            //Neue Combo sortieren
            var newParent = parentT.Copy();

            //  erst DefautltView verwenden - AlphaReihung liegt hier!!
            if (string.IsNullOrEmpty(parentT.DefaultView.Sort) == false)
            {
              newParent.DefaultView.Sort = parentT.DefaultView.Sort;
            }
            else
            {
              // AlphaReihung is read from the first row only and decides for the whole table.
              // Example: if the first row has false (or the fallback false), items sort by
              // Reihung; if it has true, they sort by item text.
              if (newParent.Columns.Contains("AlphaReihung") && newParent.Columns.Contains("Reihung") && //man kann auch Alphareihung und Reihung unabhängig nutzen, alphareihung bezieht sich auf combovalue, Reihung auf combotext
                  newParent.Rows.Count > 0 && newParent.Rows[0].FieldI<bool>("AlphaReihung", false) == false)
              {
                newParent.DefaultView.Sort = "Reihung";
              }
              else if (col is NigColumnCombo && ((NigColumnCombo)col).ComboDontSortByItemText)
              {
                // do not sort by item text
              }
              else
              {
                newParent.DefaultView.Sort = col.ComboItemText;
              }
            }

            for (var j = 0; j < newParent.DefaultView.Count; j++)
            {
              var r = newParent.DefaultView[j].Row;
              string itemVal;

              if (col.ComboValueColumn != null && parentT.Columns.Contains(col.ComboValueColumn))
              {
                itemVal = r[col.ComboValueColumn].ToString();
              }
              else
              {
                itemVal = r[0].ToString();
              }

              if (r.RowState == DataRowState.Deleted)
              {
                continue;
              }

              var item = new NItem("", "");

              // Item fuer im Grid verlinkte Combos (TargetCombos) aufbereiten
              if (string.IsNullOrEmpty(col.ComboLinkToParent) == false)
              {
                if (col.ComboAbhTyp == NigColumn.ComboAbhTypEnum.None)
                {
                  // Wird kein ABH-Typ angeben, wird er von der verlinkte Combo geerbt
                  var p = Columns.Find(c => c.ColumnName == col.ComboLinkToParent);
                  col.ComboAbhTyp = p.ComboAbhTyp;
                }
                if (col.ComboAbhTyp == NigColumn.ComboAbhTypEnum.EinsZuN || col.ComboAbhTyp == NigColumn.ComboAbhTypEnum.NzuN)
                {
                  // ABHTyp 1:n , n:n (zu diesem Zeitpunkt alle m:n als 1:n)

                  // Key-FKey-Match über datasourcetabelle holen - der foreign key muss dafür manchmal nicht für die
                  // zeile vorhanden sein
                  var FK = "";
                  // holt den FK wenn vorhanden aus der combo-table
                  if (r.Table.Columns.Contains(col.ComboFKColumn))
                  {
                    FK = r[col.ComboFKColumn].ToString();
                  }
                  // es wird auf echtes table-cast zurück gegriffen
                  else if (_dataView.Table.Columns.Contains(col.ComboFKColumn))
                  {
                    FK = _dataView.Table.DefaultView[j].Row[col.ComboFKColumn].ToString();
                  }


                  item = new NItem(itemVal, r[col.ComboItemText].ToString(), FK);
                }
                else if (col.ComboAbhTyp == NigColumn.ComboAbhTypEnum.NzuEins)
                {
                  // ABHTyp n:1
                  item = new NItem(itemVal, r[col.ComboItemText].ToString(), itemVal);
                }
              }

              // Item fuer im Grid verlinkte Combos (ParentCombos) aufbereiten
              if (string.IsNullOrEmpty(col.ComboLinkToChild) == false)
              {
                if (col.ComboAbhTyp == NigColumn.ComboAbhTypEnum.None)
                {
                  throw new Exception("ABHCombo? ComboAbhTyp muss in ParentCombo gesetzt werden!");
                }
                if (col.ComboAbhTyp == NigColumn.ComboAbhTypEnum.NzuEins || col.ComboAbhTyp == NigColumn.ComboAbhTypEnum.NzuN)
                {
                  // ABHTyp 1:n , n:n (zu diesem Zeitpunkt alle m:n als 1:n)

                  var FK = "";
                  // holt den FK wenn vorhanden aus der combo-table
                  if (r.Table.Columns.Contains(col.ComboFKColumn))
                  {
                    FK = r[col.ComboFKColumn].ToString();
                  }
                  // es wird auf echtes table-cast zurück gegriffen
                  else if (_dataView.Table.Columns.Contains(col.ComboFKColumn))
                  {
                    FK = _dataView.Table.DefaultView[j].Row[col.ComboFKColumn].ToString();
                  }
                  item = new NItem(itemVal, r[col.ComboItemText].ToString(), FK);
                }
                else if (col.ComboAbhTyp == NigColumn.ComboAbhTypEnum.EinsZuN)
                {
                  // ABHTyp n:1
                  item = new NItem(itemVal, r[col.ComboItemText].ToString(), itemVal);
                }
              }

              // Item für "normale" Combos aufbereiten
              if (string.IsNullOrEmpty(col.ComboLinkToChild) && string.IsNullOrEmpty(col.ComboLinkToParent))
              {
                item = new NItem(itemVal, r[col.ComboItemText].ToString());
              }

              // ImageURL aufbereiten
              if (string.IsNullOrEmpty(col.ComboValue2Column) == false)
              {
                item.Value2 = r[col.ComboValue2Column].ToString();
              }

              items.Add(item);
            }


            renderComboDataSource(col, items, sb);


            col.EditingSelectionChanged = "Nig.ComboSelChanged";


            // ausgeblendete ABH-Combo
            var parentIsNotCombo = false;
            // A child combo whose parent column exists but is not a combo type is registered from
            // the child side. A NoRender parent is promoted to AdminHidden, so its value is still
            // sent to the client.
            if (string.IsNullOrEmpty(col.ComboLinkToParent) == false && Column(col.ComboLinkToParent) != null)
            {
              var parentColumn = Column(col.ComboLinkToParent);

              if (parentColumn.Type != NigColumn.TypeEnum.Combo && parentColumn.Type != NigColumn.TypeEnum.ComboMultiSelect && parentColumn.Type != NigColumn.TypeEnum.ComboAutoSuggest)
              {
                //hier ist die hidden_always-spez-col nun also da - ist es auch die erste Zeil von mehreren - theoretisch sollte der eintrag mehrfach da sein !!
                if (parentColumn.Status == NigColumn.TypeStatus.NoRender)
                {
                  parentColumn.Status = NigColumn.TypeStatus.AdminHidden;
                }
                parentIsNotCombo = true;
              }
            }

            if (string.IsNullOrEmpty(col.ComboLinkToChild) == false)
            {
              // Each entry pairs the parent and child element ids (ClientID + column name) with a
              // lowercase "true" or "false" for ComboLinkedShowAllIfNull. ComboLinkToChild must
              // name an existing column, otherwise Column(...) returns null and this throws.
              sb.AppendFormat("Nig.abhCombos.push(new Array('{0}{1}','{0}{2}', '{3}'));", ClientID, col.ColumnName, col.ComboLinkToChild,
                Column(col.ComboLinkToChild).ComboLinkedShowAllIfNull.ToString().ToLower());
            }
            else if (parentIsNotCombo)
            {
              sb.AppendFormat("Nig.abhCombos.push(new Array('{0}{1}','{0}{2}', '{3}'));", ClientID, col.ComboLinkToParent, col.ColumnName, col.ComboLinkedShowAllIfNull
                .ToString().ToLower());
            }
          }
        }
        // This runs outside the parent-table check, so every rendered autosuggest column gets this
        // formatter. It looks values up in whatever EditingDataSource holds at this point, which
        // for linked columns is the FK copy.
        if (col.Type == NigColumn.TypeEnum.ComboAutoSuggest)
        {
          col.ComboTextKey = "value";
          col.ComboValueKey = "key";

          col.Formatter = "function (val) {return (val === null || val === undefined) ? '' : Nig.getComboVal(" + col.EditingDataSource + ",val);}";
        }
      }
    }

    /// <summary>
    /// Turns the items into a value/key/fk(/v2) table, serializes it and assigns it to
    /// Nig.comboDataSources under "DS" + ClientID + ColumnName. Child combos get a second copy
    /// under that key + "FK", and the column's data source and formatter point at the copy.
    /// Example: ClientID g1 with linked column Town writes DSg1Town and DSg1TownFK, and
    /// EditingDataSource becomes Nig.comboDataSources['DSg1TownFK'].
    /// </summary>
    private void renderComboDataSource(NigColumn col, System.Collections.IEnumerable colDropDownItems, StringBuilder sb)
    {
      if (colDropDownItems == null)
      {
        return;
      }

      var combo_dt = new DataTable("combo");
      combo_dt.Columns.Add("value", typeof(string));
      combo_dt.Columns.Add("key", typeof(string));
      combo_dt.Columns.Add("fk", typeof(string));
      if (string.IsNullOrEmpty(col.ComboValue2Column) == false)
      {
        combo_dt.Columns.Add("v2", typeof(string));
      }

      // The foreach casts each element to NItem, so any other element type throws.
      foreach (NItem item in colDropDownItems)
      {
        var dr = combo_dt.NewRow();
        dr["value"] = item.Value;
        dr["key"] = item.Key;
        dr["fk"] = item.FKMatch;
        if (string.IsNullOrEmpty(col.ComboValue2Column) == false)
        {
          dr["v2"] = item.Value2;
        }
        combo_dt.Rows.Add(dr);
      }

      var json = serializeDataTable(combo_dt, false, NullValueHandling.Ignore);
      var curColName = "DS" + ClientID + col.ColumnName;
      sb.Append("Nig.comboDataSources['" + curColName + "'] = " + json + ";");
      if (string.IsNullOrEmpty(col.ComboLinkToParent) == false)
      {
        curColName = curColName + "FK";
        sb.Append("Nig.comboDataSources['" + curColName + "'] = " + json + ";");
      }

      col.EditingDataSource = "Nig.comboDataSources['" + curColName + "']";
      col.ComboTextKey = "value";
      col.ComboValueKey = "key";

      col.Formatter = "function (val) {return (val === null || val === undefined) ? '' : Nig.getComboVal(Nig.comboDataSources['" + curColName + "'],val);}";
    }

    #endregion

    #region Images

    /// <summary>
    /// For each rendered image column, adds three helper string columns to dt (_ILsrc, _ILalt,
    /// _ILcss), records them in _tempColumns and fills them per row. It then builds a template that
    /// shows the image as a span background. The matching hidden NigColumns are collected in
    /// newColumns and appended after the loop, so Columns is not changed while the foreach walks
    /// it.
    /// </summary>
    private void prepareImageList(DataTable dt)
    {
      var newColumns = new List<NigColumn>();

      foreach (var tmpCol in Columns)
      {
        // The exact type check means subclasses of NigColumnImage are skipped.
        if (tmpCol.Type == NigColumn.TypeEnum.Image && tmpCol.GetType() == typeof(NigColumnImage))
        {
          var col = (NigColumnImage)tmpCol;
          if (tmpCol.Status == NigColumn.TypeStatus.NoRender)
          {
            continue;
          }

          // An image column with no data field in dt is processed only when Unbound is explicitly
          // true.
          if (dt.Columns.Contains(tmpCol.ColumnName) == false)
          {
            if (tmpCol.Unbound.HasValue == false)
            {
              continue;
            }
            if (tmpCol.Unbound.Value == false)
            {
              continue;
            }
          }

          // Only _ILsrc is tested, because all three helper columns are always added together.
          if (dt.Columns[tmpCol.ColumnName + "_ILsrc"] == null)
          {
            dt.Columns.Add(tmpCol.ColumnName + "_ILsrc", typeof(string));
            _tempColumns.Add(tmpCol.ColumnName + "_ILsrc");
            dt.Columns.Add(tmpCol.ColumnName + "_ILalt", typeof(string));
            _tempColumns.Add(tmpCol.ColumnName + "_ILalt");
            dt.Columns.Add(tmpCol.ColumnName + "_ILcss", typeof(string));
            _tempColumns.Add(tmpCol.ColumnName + "_ILcss");
          }

          //Columns hinzfügen
          var newColSrc = new NigColumn { ColumnName = tmpCol.ColumnName + "_ILsrc", Status = NigColumn.TypeStatus.AdminHidden, Hiding = false, Grouping = false };
          newColumns.Add(newColSrc);
          var newColAlt = new NigColumn { ColumnName = tmpCol.ColumnName + "_ILalt", Status = NigColumn.TypeStatus.AdminHidden, Hiding = false, Grouping = false };
          newColumns.Add(newColAlt);
          var newColCss = new NigColumn { ColumnName = tmpCol.ColumnName + "_ILcss", Status = NigColumn.TypeStatus.AdminHidden, Hiding = false, Grouping = false };
          newColumns.Add(newColCss);
          tmpCol.Tooltips = false;

          var locObjekt = _model.LocObjekt;
          var locObjektModus = _model.LocObjektModus;
          // A set LocSecMember replaces the model's localisation object for the alt-text lookup.
          if (string.IsNullOrEmpty(LocSecMember) == false)
          {
            locObjekt = LocSecMember;
          }
          var locObject = LocObjectStoreProvider.Instance[locObjekt, locObjektModus];

          foreach (DataRow r in dt.Rows)
          {
            if (r.RowState == DataRowState.Deleted)
            {
              continue;
            }

            var cssClass = "ib";

            string altUrl;
            string tit;
            // The altUrl out value is appended as an extra CSS class after "ib". Example: "active"
            // gives "ib active".
            var src = getImagePathDetails(r, col, out altUrl, out tit);
            if (string.IsNullOrEmpty(altUrl) == false)
            {
              cssClass += " " + altUrl;
            }

            // An empty source is stored as the string "null", which the non-tree template tests to
            // render nothing.
            r[tmpCol.ColumnName + "_ILsrc"] = string.IsNullOrEmpty(src) ? "null" : src;

            // TitleAltColumn takes precedence. When it is set, the alt text is copied from that
            // data column if present, and tit is ignored. Otherwise tit is a localisation key, and
            // the alt text stays unset when no entry is found.
            var titcol = col.TitleAltColumn;
            if (string.IsNullOrEmpty(titcol) == false)
            {
              if (r.Table.Columns.Contains(titcol))
              {
                r[tmpCol.ColumnName + "_ILalt"] = ConvertEx.ToString(r[titcol]) ?? "";
              }
            }
            else if (string.IsNullOrEmpty(tit) == false)
            {
              var lo = locObject.TryGet(tit);
              if (!(lo is null))
              {
                r[tmpCol.ColumnName + "_ILalt"] = lo.Text;
              }
            }
            r[tmpCol.ColumnName + "_ILcss"] = cssClass;
          }

          //TEMPLATES
          var cssImage = "ico ico-24";
          // The icon size defaults to 24 pixels; only the 16x16 and 32x32 settings change it.
          if (col.ImageSize == NigColumnImage.ColImageSize._16x16)
          {
            cssImage = "ico ico-16";
          }
          else if (col.ImageSize == NigColumnImage.ColImageSize._32x32)
          {
            cssImage = "ico ico-32";
          }

          if (string.IsNullOrWhiteSpace(tmpCol.CssClass) == false)
          {
            cssImage = cssImage + " " + tmpCol.CssClass;
          }

          var cssTooltip = "";

          // The ${...} placeholders are filled per row by the client template. data-imgkey carries
          // the column's own value, and a click calls Nig.ImgCl with the span.
          var httpImage = "<span class=\"" + cssImage + "\" title=\"${" + tmpCol.ColumnName + "_ILalt}\" onclick=\"Nig.ImgCl(this);\" data-colname=\"" +
                          tmpCol.ColumnName + "\" data-imgkey=\"${" + tmpCol.ColumnName + "}\" style=\"background-image:url('${" + tmpCol.ColumnName +
                          "_ILsrc}');\"></span>";

          httpImage = "<div class='" + cssTooltip + " ig-ico-wrapper ${" + tmpCol.ColumnName + "_ILcss}'>" + httpImage + "</div>";

          // Tree grids use the template as it is. Other grids wrap it in {{if}}, so rows whose
          // source is "null" show nothing.
          if (Type == GridModel.GridType.jqxTreeGrid)
          {
            tmpCol.Template = httpImage;
          }
          else
          {
            tmpCol.Template = "{{if ${" + tmpCol.ColumnName + "_ILsrc}  != \"null\" }}" + httpImage + "{{/if}}";
          }
        }
      }

      // The helper columns are AdminHidden with hiding and grouping turned off.
      Columns.AddRange(newColumns);
    }
    #endregion

    #endregion
  }
}
