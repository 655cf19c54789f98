/*
 * Matrix custom field, a grid whose columns are defined by CustomMatrixColumn objects. Each column
 * holds a template field of its own type, and that template validates and localizes the cells of
 * the column. CustomColumnCollection fills in a name for any column added through the non-generic
 * IList path, which is the path a collection editor uses. The matrix's result delegates each cell
 * to its column through CreateResult and ValidateResult. Column names must be unique (ignoring
 * case) and must contain only letters, digits and underscores.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Xml;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Text.RegularExpressions;
using Midetec.Core;

namespace ValnoVio.Shared.CustomFields
{
    [DataContract(Name = "Matrix")]
    [XmlSerializerFormat]
    [TypeDescriptionProvider(typeof(LocalizedTypeDescriptionProvider<CustomField_Matrix>))]
    public class CustomField_Matrix : CustomField
    {
        public CustomField_Matrix() : base(CustomFieldEnum.Matrix)
        {
            // Starts with an empty column collection, so Columns is non-null for a newly
            // constructed matrix.
            this.Columns = new CustomColumnCollection();
        }

        [DataMember]
        [DefaultValue(false)]
        public bool AllowAddRows { get; set; }

        [DataMember]
        [DefaultValue(0)]
        [TypeConverter(typeof(ValueConverter<int>))]
        public int RowCount { get; set; }

        [Editor(typeof(ExtendedCollectionEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [DataMember]
        public CustomColumnCollection Columns { get; set; }

        /// <summary>
        /// Only Full width is offered, so a matrix always spans the whole row.
        /// </summary>
        public override FieldWidthEnum[] GetFieldWidths()
        {
            return new FieldWidthEnum[] { FieldWidthEnum.Full };
        }

        /// <summary>
        /// A matrix cannot be required as a whole. The getter returns false, the setter discards
        /// its input, and the property is kept out of the property grid and both serializers.
        /// </summary>
        [Browsable(false)]
        [DefaultValue(false)]
        [IgnoreDataMember]
        [XmlIgnore]
        public override bool Required { get { return false; } set { } }


        /// <summary>
        /// Runs the base checks first, then checks each column's name. A duplicate is reported once
        /// for each column that carries the name.
        /// </summary>
        public override void Validate()
        {

            base.Validate();

            foreach (CustomMatrixColumn column in this.Columns)
            {
                // check for unique column name.
                if (Columns.Any(c => c != column && string.Compare(c.Name, column.Name, true) == 0 ))
                {
                    CustomFieldPropertyValidation.RaiseValidationError("ERROR.ColumnNameNotUnique", "Column Name {0} is not unique", column.Name);
                }

                // The pattern also accepts an empty string, so an empty name passes this check.
                if (!Regex.IsMatch(column.Name, "^[a-zA-Z0-9_]*$"))
                {
                    CustomFieldPropertyValidation.RaiseValidationError("ERROR.ColumnNameInvalidChars", "Invalid characters in column name {0}", column.Name);
                }
            }


        }

        /// <summary>
        /// Adds one entry for each column caption, plus one for each localizable property of the
        /// column's template. Template keys are prefixed with the column name.
        /// </summary>
        public override Dictionary<string, LocalizableProperty> GetLocalizableProperties()
        {
            var dict = base.GetLocalizableProperties();

            foreach (var column in this.Columns)
            {
                var key = "Column: " + column.Name + " Caption: " + column.Caption;
                int i = 1;
                // When a caption key is already taken, a counter is appended and increased until
                // the key is free: "Caption: Qty", then "Qty1", then "Qty2".
                while (dict.ContainsKey(key))
                {
                    key = " Column: " + column.Name + " Caption: " + column.Caption + i;
                    i++;
                }
                dict.Add(key, column.Caption);
                // These keys get no suffix. Dictionary.Add throws on a key already present, for
                // example two columns with the same name and template properties.
                foreach (var entry in column.Template.GetLocalizableProperties())
                {
                    key = "Column: " + column.Name + " " + entry.Key;
                    dict.Add(key, entry.Value);
                }
            }

            return dict;
        }

        /// <summary>
        /// A default result of any type other than the matrix result is passed as null.
        /// </summary>
        public override CustomFieldResult CreateResult(CustomFieldResultSet resultSet, CustomFieldResult defaultResult)
        {
            return new CustomFieldResult_Matrix(resultSet, this, defaultResult as CustomFieldResult_Matrix);
        }

        /// <summary>
        /// Validates cell by cell through each column's template. A cell with no matching column is
        /// skipped and does not make the result invalid.
        /// </summary>
        public override bool ValidateResult(IHaveACustomFieldResult result)
        {

            var valid = true;

            var resultMatrix = result as CustomFieldResult_Matrix;

            foreach (var row in resultMatrix.Rows)
            {
                for (int i = 0; i < row.Columns.Count; i++)
                {
                    
                    var col = row.Columns[i];

                    
                    CustomMatrixColumn templ = null;
                    // Fast path: if the column at the same position has the same name, use it.
                    // Otherwise search all columns by name, which handles reordered cells. The
                    // name comparison here is case-sensitive.
                    if (this.Columns.Count > i && this.Columns[i].Name == col.Name)
                    {
                        templ = this.Columns[i];
                    }
                    else
                    {
                        templ = this.Columns.Find(current => current.Name == col.Name);
                    }
                    if (templ != null)
                    {
                        valid &= templ.Template.ValidateResult(col);
                    }

                }

            }

            return valid;
        }



    }

    /// <summary>
    /// Column list that fills in a missing column name when items come in through the non-generic
    /// IList Add or Insert.
    /// </summary>
    public class CustomColumnCollection : List<CustomMatrixColumn>, IList
    {
        private Boolean isReadOnly;

        /// <summary>
        /// Names the column before adding it and returns its new index, as IList.Add requires.
        /// </summary>
        int IList.Add(object value)
        {

            SetValue((CustomMatrixColumn)value);

            this.Add((CustomMatrixColumn)value);
            return Count - 1;
        }

        void IList.Insert(Int32 index, object value)
        {
            SetValue((CustomMatrixColumn)value);
            this.Insert(index, (CustomMatrixColumn)value);
        }

        /// <summary>
        /// Reports the flag set by SetReadOnly. List&lt;T&gt; itself does not check it when items
        /// are added.
        /// </summary>
        Boolean IList.IsReadOnly
        {
            get {  return isReadOnly;  }
        }

        /// <summary>
        /// Only a null name is replaced. An empty or existing name is kept.
        /// </summary>
        private void SetValue(CustomMatrixColumn item)
        {

            if (item.Name == null)
            {
                var c = this.Count;
                // Uses the count before the item is added, zero-padded to two digits: an empty
                // collection gives "column00", and three existing columns give "column03".
                item.Name = string.Format("column{0}", c.ToString("D2"));
            }
        }

        public void SetReadOnly(bool readOnly)
        {
            this.isReadOnly = readOnly;
        }

    }

    [DataContract(Name = "MatrixColumn")]
    [XmlSerializerFormat]
    [TypeDescriptionProvider(typeof(LocalizedTypeDescriptionProvider<CustomMatrixColumn>))]
    public class CustomMatrixColumn
    {
        /// <summary>
        /// Setting Type here also creates a text input template, so a new column always starts with
        /// a template.
        /// </summary>
        public CustomMatrixColumn()
        {
            this.Type = MatrixColumnType.TextInput;
            this.Caption = new LocalizableProperty("Caption");
        }

        [DataMember(IsRequired = true)]
        public string Name { get; set; }

        [DataMember]
        public LocalizableProperty Caption { set; get; }

        [DataMember]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public CustomField Template { set; get; }

        /// <summary>
        /// Backing field for Type. Setting the property also swaps the template, so code that must
        /// not reset the template assigns this field directly.
        /// </summary>
        MatrixColumnType type;
        [RefreshProperties(RefreshProperties.All)]
        [DataMember]
        public MatrixColumnType Type
        {
            get
            {
                return type;
            }
            set
            {
                type = value;
                // During deserialization the template is read from the data, so it is not replaced
                // here. Outside deserialization, every set of Type discards the current template
                // and its settings.
                if (!isSerializing)
                {
                    switch (value)
                    {
                        case MatrixColumnType.TextInput:
                            Template = new CustomField_TextInput();
                            break;
                        case MatrixColumnType.Checkbox:
                            Template = new CustomField_Checkbox();
                            break;
                        case MatrixColumnType.DropDown:
                            Template = new CustomField_Dropdown();
                            break;
                        case MatrixColumnType.Numeric:
                            Template = new CustomField_Numeric();
                            break;
                        case MatrixColumnType.Date:
                            Template = new CustomField_Date();
                            break;
                        case MatrixColumnType.Time:
                            Template = new CustomField_Time();
                            break;
                    }
                    // Marks the template as belonging to a column rather than standing alone. For
                    // a Type not listed in the switch, the previous template is kept and marked.
                    Template.IsTemplate = true;
                }
            }
        }


        [DataMember(Name = "readOnly", IsRequired = false)]
        [XmlAttribute("readOnly", DataType = "boolean")]
        public bool ReadOnly { get; set; }

        [DataMember(Name = "width", IsRequired = false)]
        [XmlAttribute("width", DataType = "int")]
        public int? ColumnWidth { get; set; }



        /// <summary>
        /// Picks the cell's starting value and its typed result class. The value comes from
        /// defaultValue's result if that is non-null, else from the template's own default value.
        /// The result class is chosen from Type.
        /// </summary>
        public CustomFieldResult_MatrixColumn CreateResult(CustomFieldResult_MatrixColumn defaultValue)
        {
            CustomFieldResult_MatrixColumn res = null;
            object val = null;
            if (defaultValue != null)
            {
                val = defaultValue.GetResult();
            }
            if (val == null && this.Template != null)
            {
                val = Template.GetValue();
            }

            // The result class follows Type, for example DropDown maps to an int result and
            // Numeric to a decimal result.
            switch (this.Type)
            {
                case MatrixColumnType.TextInput:
                    res = new CustomFieldResult_MatrixColumnString();
                    break;
                case MatrixColumnType.Checkbox:
                    res = new CustomFieldResult_MatrixColumnBool();
                    break;
                case MatrixColumnType.DropDown:
                    res = new CustomFieldResult_MatrixColumnInt();
                    break;
                case MatrixColumnType.Numeric:
                    res = new CustomFieldResult_MatrixColumnDecimal();
                    break;
                case MatrixColumnType.Date:
                    res = new CustomFieldResult_MatrixColumnDate();
                    break;
                case MatrixColumnType.Time:
                    res = new CustomFieldResult_MatrixColumnTime();
                    break;
                default:
                    // this case should not be possible, but you never know...
                    res = new CustomFieldResult_MatrixColumn();
                    break;
            }

            // The cell takes the column name. The matrix's ValidateResult uses that name to find
            // the column again.
            res.Name = this.Name;

            // When no value is found, SetResult is not called, so the result keeps whatever its
            // constructor set.
            if (val != null)
            {
                res.SetResult(val);
            }

            return res;

        }
        /// <summary>
        /// Returns the name for display in editors. Without a name, it falls back to the type name
        /// from object.ToString.
        /// </summary>
        public override string ToString()
        {
            if ( String.IsNullOrEmpty(this.Name) )
            {
                return base.ToString();
            }
            else
            {
                return String.Format( "{0}", Name );
            }
        }

        /// <summary>
        /// Ends deserialization so that later Type changes rebuild the template again, and marks
        /// the deserialized template as a template.
        /// </summary>
        [OnDeserialized]
        internal void OnDeserialized(StreamingContext context)
        {
            isSerializing = false;
            Template.IsTemplate = true;
        }
        /// <summary>
        /// Runs before any members are read, so the Type setter leaves the template alone while
        /// data is loading.
        /// </summary>
        [OnDeserializing]
        internal void OnDeserializing(StreamingContext context)
        {
            isSerializing = true;
        }


        /// <summary>
        /// True only between OnDeserializing and OnDeserialized.
        /// </summary>
        private bool isSerializing;

    }

}
