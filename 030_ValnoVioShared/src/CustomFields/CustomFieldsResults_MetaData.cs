/*
 * Models the answers stored for custom fields. A result set holds one result per field, and each
 * result points back to its CustomField definition, which validates it. Matrix results hold rows
 * of typed cells built from a CustomField_Matrix definition. Calling setCustomField brings
 * existing rows and cells back in line with that definition. Parsing a JSON batch of row, cell,
 * deleterow and newrow operations then changes the rows, addressing them by row id and cells by
 * column position. Each typed cell class converts incoming values to its own type and returns
 * false when it cannot.
 */
namespace ValnoVio.Shared.CustomFields {
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.ComponentModel;
  using System.Runtime.Serialization;
  using Midetec.Core;
  using Newtonsoft.Json;
  using Newtonsoft.Json.Linq;
  using System.Xml.Serialization;

  #region Result Sets

  [DataContract(Name = "ResultSet")]
  [XmlRoot("ResultSet")]
  [System.ServiceModel.XmlSerializerFormat]
  public class CustomFieldResultSet {
    /// <summary>
    /// Runs once, before the first use of the type; the initializer overwrites the comb id the
    /// constructor assigns, so both ids of Empty end up as Guid.Empty.
    /// </summary>
    static CustomFieldResultSet() {
      // static initialize to help rendering
      Empty = new CustomFieldResultSet() {IDCustomFieldResultSet = Guid.Empty, IDCustomFields = Guid.Empty};
    }

    /// <summary>
    /// One instance is shared by every caller, so adding to its Results list would change it for
    /// all of them.
    /// </summary>
    [IgnoreDataMember]
    public static CustomFieldResultSet Empty { get; private set;}

    [Browsable(false)]
    [IgnoreDataMember]
    public bool IsCreatedNew { get; set; }

    /// <summary>
    /// Each new set gets a fresh comb id and an empty, non-null Results list, which Find,
    /// FindResult and Validate rely on.
    /// </summary>
    public CustomFieldResultSet() {
      IDCustomFieldResultSet = GuidEx.NewCombGuid();
      Results = new List<CustomFieldResult>();
    }

    [DataMember(Name = "idFields")]
    [XmlAttribute(AttributeName = "idFields")]
    public Guid IDCustomFields { get; set; }

    [DataMember(Name = "idResults")]
    [XmlAttribute(AttributeName = "idResults")]
    public Guid IDCustomFieldResultSet { get; set; }

    /// <summary>
    /// Null until Validate runs, and null is left out of the serialized data; after Validate it
    /// holds the combined outcome.
    /// </summary>
    [DataMember(Name = "isValid", EmitDefaultValue = false, IsRequired = false)]
    [XmlAttribute(AttributeName = "isValid")]
    public bool? isValid { get; set; }

    [DataMember(Name = "results")]
    public List<CustomFieldResult> Results {
      get;
      set;
    }

    /// <summary>
    /// Linear scan by field id; with duplicate ids the first match wins, and null is returned when
    /// nothing matches.
    /// </summary>
    public CustomFieldResult Find(Guid idCustomField) {
      for (int i = 0; i < Results.Count; i++) {
        if (Results[i].IDCustomField == idCustomField) {
          return Results[i];
        }
      }
      return null;
    }

    /// <summary>
    /// Same scan as Find, but it matches the result's own id rather than the field id.
    /// </summary>
    public CustomFieldResult FindResult(Guid idCustomFieldResult) {
      for (int i = 0; i < Results.Count; i++) {
        if (Results[i].IDCustomFieldResult == idCustomFieldResult) {
          return Results[i];
        }
      }
      return null;
    }

    /// <summary>
    /// The &amp;= operator evaluates every ValidateResult call, even after a failure, so each
    /// result is checked. Results with no attached field count as valid, so an empty list yields
    /// true.
    /// </summary>
    public bool Validate() {
      bool valid = true;

      for (int i = 0; i < Results.Count; i++) {
        CustomFieldResult result = Results[i];
        CustomField field = result.GetCustomField();

        if (field != null) {
          valid &= field.ValidateResult(result);
        }
      }
      this.isValid = valid;

      return valid;
    }
  }

  [DataContract(Name = "Result")]
  [System.ServiceModel.XmlSerializerFormat]
  public class CustomFieldResult : IExtensibleDataObject, IHaveACustomFieldResult {

    [IgnoreDataMember]
    private CustomFieldResultSet _ResultSet;

    /// <summary>
    /// Set only by the two-argument constructor or setCustomField; until then GetCustomField and
    /// Name return null.
    /// </summary>
    [IgnoreDataMember]
    protected CustomField _CustomField;

    /// <summary>
    /// Every construction draws a new comb id, so a result never shares an id with another result
    /// created in memory.
    /// </summary>
    protected CustomFieldResult() {
      IDCustomFieldResult = GuidEx.NewCombGuid();
    }

    /// <summary>
    /// customField is dereferenced here, so it must not be null; its id is copied so Find can still
    /// match once the link is lost.
    /// </summary>
    protected CustomFieldResult(CustomFieldResultSet resultSet, CustomField customField)
      : this() {
      this._ResultSet = resultSet;
      this._CustomField = customField;

      IDCustomField = customField.IDCustomField;
    }

    /// <summary>
    /// The base version ignores the default result; the matrix override uses it to seed new rows.
    /// </summary>
    public virtual void setCustomField(CustomField field, CustomFieldResult defaultResult) {
      IDCustomField = field.IDCustomField;
      _CustomField = field;
    }

    public CustomField GetCustomField() {
      return _CustomField;
    }

    /// <summary>
    /// Name is always read from the linked field, and the setter discards its value, so a
    /// serialized name never overrides the definition's.
    /// </summary>
    [DataMember(Name = "name", IsRequired = false)]
    [XmlAttribute(AttributeName = "name", DataType = "string")]
    public string Name {
      get {
        return _CustomField?.Name;
      }
      set {
      }
    }

    [DataMember(Name = "idField")]
    [XmlAttribute(AttributeName = "idField", DataType = "string")]
    public Guid IDCustomField {
      get;
      set;
    }

    [DataMember(Name = "idResult")]
    [XmlAttribute(AttributeName = "idResult", DataType = "string")]
    public Guid IDCustomFieldResult {
      get;
      set;
    }

    /// <summary>
    /// The base result stores nothing and returns false; subclasses hold the actual value.
    /// </summary>
    public virtual bool SetResult(object result) {
      return false;
    }

    public virtual object GetResult() {
      return null;
    }

    [IgnoreDataMember]
    [Browsable(false)]
    public ExtensionDataObject ExtensionData { get; set; }

    /// <summary>
    /// Falls back to the type name when no value is held, for example for the base result or an
    /// unparsed matrix.
    /// </summary>
    public override string ToString() {
      object result = GetResult();
      if (result != null) {
        return String.Format("{0}", result);
      } else {
        return base.ToString();
      }
    }

    [DataMember(Name = "isValid", EmitDefaultValue = false, IsRequired = false)]
    [XmlAttribute(AttributeName = "isValid")]
    public bool? isValid { get; set; }
  }

  [DataContract(Name = "ResultMatrix")]
  [System.ServiceModel.XmlSerializerFormat]
  public class CustomFieldResult_Matrix : CustomFieldResult {
    /// <summary>
    /// Builds one row per definition row, with RowIDs 0 to RowCount-1, and seeds each from the
    /// default row at the same index. Example: RowCount 3 and a default with one row gives a seeded
    /// row 0, while rows 1 and 2 get column defaults only. A given defaultResult must have non-null
    /// Rows.
    /// </summary>
    public CustomFieldResult_Matrix(CustomFieldResultSet resultSet, CustomField_Matrix matrix, CustomFieldResult_Matrix defaultResult)
      : base(resultSet, matrix) {

      if (Rows == null) {
        Rows = new List<CustomFieldResult_MatrixRow>();
      }

      if (Rows.Count < matrix.RowCount) {
        for (int i = Rows.Count; i < matrix.RowCount; i++) {
          CustomFieldResult_MatrixRow def = null;
          if (defaultResult != null && defaultResult.Rows.Count > i) {
            def = defaultResult.Rows[i];
          }

          this.NewRow(i, matrix, false, def);
        }
      }
    }

    /// <summary>
    /// Pads rows up to the definition's row count, trims extras unless adding rows is allowed, then
    /// rebuilds each row's cells to follow the definition's columns.
    /// </summary>
    public override void setCustomField(CustomField field, CustomFieldResult def) {
      base.setCustomField(field, def);

      CustomField_Matrix matrix = field as CustomField_Matrix;

      if (matrix != null) {
        // crete default empty rows
        for (int i = Rows.Count; i < matrix.RowCount; i++) {
          CustomFieldResult_MatrixRow defaultValues = null;
          CustomFieldResult_Matrix df = def as CustomFieldResult_Matrix;
          if (df != null && df.Rows.Count > i) {
            defaultValues = df.Rows[i];
          }

          this.NewRow(i, matrix, false, defaultValues);
        }

        // remove unused rows if not allowed to add new rows
        if (Rows.Count > matrix.RowCount && !matrix.AllowAddRows) {
          Rows.RemoveRange(matrix.RowCount, Rows.Count - matrix.RowCount);
        }

      }

      // re-create column results
      Dictionary<CustomMatrixColumn, CustomFieldResult_MatrixColumn> template = new Dictionary<CustomMatrixColumn, CustomFieldResult_MatrixColumn>();

      foreach (CustomMatrixColumn column in matrix.Columns) {
        CustomFieldResult_MatrixColumn result = column.CreateResult(null);
        template.Add(column, result);
      }

      // Each row's cells are rebuilt in definition order, and cells whose names match no
      // definition column are dropped. A cell with a matching name and the same type is kept with
      // its value.
      foreach (CustomFieldResult_MatrixRow row in this.Rows) {
        List<CustomFieldResult_MatrixColumn> existingColumns = row.Columns;
        List<CustomFieldResult_MatrixColumn> newColumns = new List<CustomFieldResult_MatrixColumn>();

        foreach (KeyValuePair<CustomMatrixColumn, CustomFieldResult_MatrixColumn> kv in template) {
          // lookup if there is a column with same type under same name..
          string columnName = kv.Key.Name;
          CustomFieldResult_MatrixColumn existing = existingColumns.Find(col => col.Name == columnName);
          if (existing == null || existing.GetType() != kv.Value.GetType()) {
            // create new column if not, or it doesn't have the correct type
            CustomFieldResult_MatrixColumn newCol = kv.Key.CreateResult(kv.Value);

            // if found a column with same name than copy rows over in value form
            if (existing != null) {
              // copy over values..
              try {
                // Example: an old string cell "Qty" holding "5" becomes an int cell holding 5. If
                // it held "abc", SetResult returns false and the new cell keeps its default.
                // Exceptions from a cell's SetResult are swallowed for the same effect.
                newCol.SetResult(existing.GetResult());
              } catch { }
            }
            existing = newCol;
          }

          newColumns.Add(existing);
        }

        row.Columns = newColumns;
      }
    }

    /// <summary>
    /// Adds a row with one cell per definition column. Each cell's default comes from the same
    /// position if the names match, otherwise from the first cell with that name, otherwise none.
    /// Rows must already be non-null.
    /// </summary>
    public CustomFieldResult_MatrixRow NewRow(int rowID, CustomField_Matrix matrix, bool userAdded, CustomFieldResult_MatrixRow defaultValues) {
      CustomFieldResult_MatrixRow row = new CustomFieldResult_MatrixRow() { RowID = rowID };
      for (int i = 0; i < matrix.Columns.Count; i++) {
        CustomMatrixColumn col = matrix.Columns[i];

        CustomFieldResult_MatrixColumn def = null;
        if (defaultValues != null) {
          if (defaultValues.Columns.Count > i && defaultValues.Columns[i].Name == col.Name) {
            def = defaultValues.Columns[i];
          } else {
            // first find with the same name
            def = defaultValues.Columns.Find((current) => current.Name == col.Name);
          }
        }

        row.Columns.Add(col.CreateResult(def));
      }
      row.UserAdded = userAdded;

      Rows.Add(row);

      return row;
    }

    /// <summary>
    /// Null and DBNull are ignored and other objects are parsed via ToString; true is returned even
    /// when nothing was applied.
    /// </summary>
    public override bool SetResult(object result) {
      if (result != null && result != DBNull.Value) {
        if (result is string) {
          string txtResult = (string)result;
          parseResult(txtResult);
        } else {
          parseResult(result.ToString());
        }
      }
      return true;
    }

    /// <summary>
    /// Applies a JSON array of operations to Rows. Example:
    /// [{"type":"cell","rowId":"2","col":"col1","value":"x"}] sets the second cell of the row whose
    /// RowID is 2. An unparsable rowId stops the rest of the batch, while an unknown row skips only
    /// that operation.
    /// </summary>
    private void parseResult(string transactions) {

      JsonSerializerSettings settings = new JsonSerializerSettings();
      // Dates read from the JSON are converted to UTC.
      settings.DateTimeZoneHandling = DateTimeZoneHandling.Utc;
      settings.StringEscapeHandling = StringEscapeHandling.EscapeHtml;

      // handle /deserialize/parse the JSON
      JContainer parsedTransaction = JsonConvert.DeserializeObject(transactions, settings) as JContainer;

      // Scalars, JSON null and unparsable shapes leave the rows unchanged.
      if (parsedTransaction == null) {
        return;
      }
      List<CustomFieldResult_MatrixRow> rows = this.Rows;

      foreach (JToken column in parsedTransaction) {
        // Elements without content carry no operation and are skipped.
        if (!column.HasValues)
          continue;

        string type = (string)column["type"];

        if (type == "row" || type == "cell") {

          int rowID;
          if (!int.TryParse((string)column["rowId"], out rowID))
            return;

          // Rows are looked up by RowID rather than list index, because deletes and added rows
          // break the link between the two.
          CustomFieldResult_MatrixRow row = rows.Where(r => r.RowID == rowID).FirstOrDefault();
          if (row == null || row == null)
            continue;

          if (type == "row") {
            // The "row" object maps column keys such as "col0" to values, and each property is
            // applied in turn.
            foreach (JToken cell in column["row"]) {
              string key = ((JProperty)cell).Name;
              var value = ((JProperty)cell).Value.Value<object>();

              processPostBackForCol(row, key, value);
            }
          } else {
            string key = (string)column["col"];
            var value = column["value"].Value<object>();

            processPostBackForCol(row, key, value);
          }
        } else if (type == "deleterow") {
          int rowID;
          if (!int.TryParse((string)column["rowId"], out rowID))
            return;

          CustomFieldResult_MatrixRow row = rows.Where(r => r.RowID == rowID).FirstOrDefault();
          if (row == null || row == null)
            continue;

          // Only this row is removed, and the others keep their RowIDs, so later operations in the
          // same batch still find their rows.
          Rows.Remove(row);

        } else if (type == "newrow") {
          int rowID;
          if (!int.TryParse((string)column["rowId"], out rowID))
            return;


          CustomFieldResult_MatrixRow row = rows.Where(r => r.RowID == rowID).FirstOrDefault();
          if (row == null) {
            row = NewRow(rowID, (CustomField_Matrix)_CustomField, true, null);

            foreach (JToken cell in column["row"]) {
              string key = ((JProperty)cell).Name;
              var value = ((JProperty)cell).Value.Value<object>();

              processPostBackForCol(row, key, value);
            }
          }

          foreach (JToken cell in column["row"]) {
            string key = ((JProperty)cell).Name;
            var value = ((JProperty)cell).Value.Value<object>();

            processPostBackForCol(row, key, value);
          }
        }
      }
    }

    /// <summary>
    /// Maps the key "colN" to the N-th cell by position, not by name; example: "col0" is the first
    /// cell. Keys equal to "rowID" in any case, other keys and out-of-range indexes such as "col-1"
    /// are ignored and return false. Otherwise the cell's own SetResult outcome is returned.
    /// </summary>
    private bool processPostBackForCol(CustomFieldResult_MatrixRow row, string columnName, object val) {
      bool result = false;
      // col0, col1 .. col[n]
      // rowID
      if (columnName == null)
        return false;
      if (columnName.Equals("rowID", StringComparison.InvariantCultureIgnoreCase))
        return false;

      int index;
      if (columnName.StartsWith("col") && int.TryParse(columnName.Substring(3), out index)) {
        if (index < 0 || index >= row.Columns.Count)
          return false;
        result = row.Columns[index].SetResult(val);
      }
      return result;
    }

    /// <summary>
    /// Null until a constructor fills it; the JSON operations and setCustomField rely on it being
    /// set.
    /// </summary>
    [DataMember(Name = "rows", EmitDefaultValue = false, IsRequired = false)]
    public List<CustomFieldResult_MatrixRow> Rows {
      get;
      set;
    }
  }

  /// <summary>
  /// Rows sort by RowID through CompareTo, and comparing with a null row would throw.
  /// </summary>
  [DataContract(Name = "ResultRow")]
  [System.ServiceModel.XmlSerializerFormat]
  public class CustomFieldResult_MatrixRow : IComparable<CustomFieldResult_MatrixRow> {

    public CustomFieldResult_MatrixRow() {
      this.Columns = new List<CustomFieldResult_MatrixColumn>();
    }

    /// <summary>
    /// Serialized under "rowCount" even though it holds the row's id, so stored data must keep that
    /// key.
    /// </summary>
    [DataMember(Name = "rowCount", IsRequired = false)]
    [XmlAttribute(AttributeName = "rowCount")]
    public int RowID {
      get;
      set;
    }

    public int CompareTo(CustomFieldResult_MatrixRow other) {
      return this.RowID.CompareTo(other.RowID);
    }

    [DataMember(Name = "cols", EmitDefaultValue = false, IsRequired = false)]
    public List<CustomFieldResult_MatrixColumn> Columns {
      get;
      set;
    }

    /// <summary>
    /// True only for rows created through a newrow operation.
    /// </summary>
    [DataMember(Name = "userAdded", EmitDefaultValue = false, IsRequired = false)]
    public bool UserAdded {

      get;
      set;
    }
  }

  /// <summary>
  /// Base cell: accepts any value without storing it, returns null and always validates.
  /// </summary>
  [DataContract(Name = "ResultCol")]
  [System.ServiceModel.XmlSerializerFormat]
  public class CustomFieldResult_MatrixColumn : IHaveACustomFieldResult {
    [DataMember(Name = "name", IsRequired = false)]
    [XmlAttribute(AttributeName = "name")]
    public string Name {
      get;
      set;
    }

    public virtual bool SetResult(object result) {
      return true;
    }

    public virtual object GetResult() {
      return null;
    }

    public virtual bool ValidateResult() {
      return true;
    }

    public CustomFieldResult_MatrixColumn() { }
  }

  [DataContract(Name = "ResultColString")]
  [System.ServiceModel.XmlSerializerFormat]
  public class CustomFieldResult_MatrixColumnString : CustomFieldResult_MatrixColumn {
    string value;

    /// <summary>
    /// Never fails; any non-null value is kept as its ToString text.
    /// </summary>
    public override bool SetResult(object result) {
      if (result == null || result == DBNull.Value) {
        this.value = null;
      } else if (result is string) {
        this.value = (string)result;
      } else {
        this.value = result.ToString();
      }
      return true;
    }

    public override object GetResult() {
      return this.value;
    }

    [DataMember(Name = "val", IsRequired = false)]
    [XmlAttribute("val", DataType = "string")]
    public string Value {
      get {
        return this.value;
      }
      set {
        this.value = value;
      }
    }
  }

  [DataContract(Name = "ResultColBool")]
  [System.ServiceModel.XmlSerializerFormat]
  public class CustomFieldResult_MatrixColumnBool : CustomFieldResult_MatrixColumn {
    bool? value;

    /// <summary>
    /// Accepts a boxed bool or text that bool.TryParse reads, in any case. Other text such as "yes"
    /// returns false and keeps the previous value.
    /// </summary>
    public override bool SetResult(object result) {
      if (result == null || result == DBNull.Value) {
        this.value = null;
      } else if (result is bool) {
        this.value = (bool)result;
      } else {
        bool b;

        if (bool.TryParse(result.ToString(), out b)) {
          value = b;
        } else {
          return false;
        }
      }
      return true;
    }

    public override object GetResult() {
      return this.value;
    }

    [DataMember(Name = "val", IsRequired = false)]
    [XmlAttribute(AttributeName = "val", DataType = "boolean")]
    public bool? Value {
      get {
        return this.value;
      }
      set {
        this.value = value;
      }
    }
  }

  [DataContract(Name = "ResultColInt")]
  [System.ServiceModel.XmlSerializerFormat]
  public class CustomFieldResult_MatrixColumnInt : CustomFieldResult_MatrixColumn {
    int? value = null;

    /// <summary>
    /// Boxed longs from JSON arrive here as text; example: 5L becomes "5" and then 5, while 2.5
    /// fails, returns false and leaves the value unchanged.
    /// </summary>
    public override bool SetResult(object result) {
      if (result == null || result == DBNull.Value) {
        this.value = null;
      } else if (result is int) {
        this.value = (int)result;
      } else {
        int b;

        if (int.TryParse(result.ToString(), out b)) {
          value = b;
        } else {
          return false;
        }
      }
      return true;
    }

    public override object GetResult() {
      return this.value;
    }

    [DataMember(Name = "val", IsRequired = false)]
    [XmlAttribute(AttributeName = "val", DataType = "int")]
    public int? Value {
      get {
        return this.value;
      }
      set {
        this.value = value;
      }
    }
  }

  [DataContract(Name = "ResultColDecimal")]
  [System.ServiceModel.XmlSerializerFormat]
  public class CustomFieldResult_MatrixColumnDecimal : CustomFieldResult_MatrixColumn {
    Decimal? value;

    /// <summary>
    /// Non-decimal input is converted to text and then parsed with the current culture's number
    /// format, so the decimal separator depends on that culture.
    /// </summary>
    public override bool SetResult(object result) {
      if (result == null || result == DBNull.Value) {
        this.value = null;
      } else if (result is Decimal) {
        this.value = (Decimal)result;
      } else {
        Decimal d;

        if (Decimal.TryParse(result.ToString(), out d)) {
          value = d;
        } else {
          return false;
        }
      }
      return true;
    }

    public override object GetResult() {
      return this.value;
    }

    [DataMember(Name = "val", IsRequired = false)]
    [XmlAttribute(AttributeName = "val", DataType = "decimal")]
    public decimal? Value {
      get {
        return this.value;
      }
      set {
        this.value = value;
      }
    }
  }

  #endregion
}
