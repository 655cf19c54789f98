/*
 * Defines the data objects that carry a control's state to the Knockout client as DataContract
 * JSON. KoSerializableData is the base class. It either takes a ready KoSerializableInfo through
 * the protected constructors and static factories, or builds one from a model node and its view.
 * It also holds child entries keyed by client ID for a recursive lookup. Most subclasses add a
 * value under val, and the date, lookup and grid entries also expose an extended value through
 * getExtendedValue. hasValue and hasExtendedValue flag which of the two is filled, and the short
 * DataMember names are the JSON keys the client sees.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using WebApp.ControlModel;
using WebApp.ControlModel.Interfaces;

namespace WebApp.KnockoutControls.KnockoutSerializer
{
    [DataContract(IsReference = false)]
    public class KoJsonSerializableMultiDrpData : KoJsonSerializableValueData
    {
        #region constructoren 

        protected KoJsonSerializableMultiDrpData(KoSerializableInfo info, object value)
            : base(info, value)
        {
            Options = new List<WebApp.ControlModel.DropDownListItem>();
            SelectedItems = new List<WebApp.ControlModel.DropDownListItem>();
        }

        public static KoJsonSerializableMultiDrpData CreateMultiReturn(KoSerializableInfo info, object value)
        {
            return new KoJsonSerializableMultiDrpData(info, null);
        }

        #endregion 
        #region .ctors 
        /// <summary>
        /// Copies the model's items and current selection into new lists, so adding to or removing
        /// from these lists does not change the model's collections.
        /// </summary>
        public KoJsonSerializableMultiDrpData(MultiDropdownModel model, IWebAppControlModelView view)
            : base(model, view)
        {
            Options = new List<DropDownListItem>(model.GetItems());
            SelectedItems = new List<DropDownListItem>(model.SelectedItems);

        }
        #endregion

        #region DataMembers 

        /// <summary>
        /// These two lists are left out of the JSON only when null. An empty list still goes out as
        /// [].
        /// </summary>
        [DataMember(EmitDefaultValue = false, IsRequired = false, Name = "options")]
        public List<DropDownListItem> Options { get; set; }
        [DataMember(EmitDefaultValue = false, IsRequired = false, Name = "selectedItems")]
        public List<DropDownListItem> SelectedItems { get; set; }


        String[] selectedValues;

        /// <summary>
        /// Setting this property also rewrites Value as comma-joined text: ["3","7","9"] gives
        /// "3,7,9", while null or an empty array sets Value to null. Commas inside a value are not
        /// escaped, so such values cannot be split back apart from Value.
        /// </summary>
        [DataMember(EmitDefaultValue = false, IsRequired = false, Name = "selectedValues")]
        public String[] SelectedValues
        {
            get { return selectedValues; }
            set
            {
                selectedValues = value;

                if (value == null || value.Length == 0)
                {
                    this.Value = null;
                    return;
                }
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                for (int i = 0; i < value.Length; i++)
                {
                    if (i > 0)
                    {
                        sb.Append(',');
                    }
                    sb.Append(value[i].ToString());
                    Value = sb.ToString();
                }
                Value = sb.ToString();
            }
        }
    }
        #endregion  

    /// <summary>
    /// Carries a number together with its formatting settings. val keeps the raw value and nval the
    /// display value, with ehFaktor beside them. min, max, aSign and the separators are omitted
    /// from the JSON when null, and hideSep is omitted when false.
    /// </summary>
    [DataContract(IsReference = false)]
    public class KoJsonSerializableNumericData : KoSerializableData
    {

        #region constructors 
        /// <summary>
        /// Sets only the value, display value and factor. The formatting members keep their
        /// defaults, so mDec goes out as 0, and the nullable limits and the separators are omitted.
        /// </summary>
        protected KoJsonSerializableNumericData(KoSerializableInfo info, object value, decimal? displayTextValue, decimal einheitFaktor)
            : base(info)
        {
            this.DisplayTextValue = displayTextValue;
            this.EinheitFaktor = einheitFaktor;
            this.Value = value;
            this.hasValue = true;
            
                
        }
        public static KoJsonSerializableNumericData CreateNumeric(KoSerializableInfo info, object value, decimal? displayTextValue, decimal einheitFaktor)
        {
            return new KoJsonSerializableNumericData(info, value, displayTextValue, einheitFaktor);
        }

        #endregion 

        #region .ctors 
        /// <summary>
        /// Value comes from the model, not from displayTextValue. The remaining arguments only set
        /// formatting members.
        /// </summary>
        public KoJsonSerializableNumericData(IWebAppControlModelNode _model, IWebAppControlModelView view, decimal? displayTextValue, decimal einheitFaktor, string ehText, int decimalDigits, decimal? minValue , decimal? maxValue ,bool hideSeperator, string groupSeparator, string decimalSeparator)
            :base(_model,view )
        {
            this.DisplayTextValue = displayTextValue;
            this.EinheitFaktor = einheitFaktor;
            this.Value = _model.Value;
            this.hasValue = true;
            
            this.EhText = ehText;
            this.DecimalDigits = decimalDigits;
            this.MinValue = minValue;
            this.MaxValue = maxValue;
            this.HideSeperator = hideSeperator;
            this.GroupSeparator = groupSeparator;
            this.DecimalSeparator = decimalSeparator;

        }
        #endregion 

        #region DataMembers 
        [DataMember(Name = "val", EmitDefaultValue = true)]
        public object Value {get;set;}
        [DataMember(Name = "nval", EmitDefaultValue = true)]
        public decimal? DisplayTextValue { get; set; }
        [DataMember(Name = "ehFaktor", EmitDefaultValue = true)]
        public decimal EinheitFaktor { get; set; }
        [DataMember(Name = "aSign", EmitDefaultValue = false)]
        public string EhText { get; set; }
        [DataMember(Name = "mDec", EmitDefaultValue = true)]
        public int DecimalDigits { get; set; }
        [DataMember(Name = "min", EmitDefaultValue = false)]
        public decimal? MinValue {get; set; }
        [DataMember(Name = "max", EmitDefaultValue = false)]
        public decimal? MaxValue { get; set; }
        [DataMember(Name = "hideSep", EmitDefaultValue = false)]
        public bool HideSeperator { get; set; }
        [DataMember(Name = "aSep", EmitDefaultValue = false)]
        public string GroupSeparator { get; set; }
        [DataMember(Name = "aDec", EmitDefaultValue = false)]
        public string DecimalSeparator { get; set; }

        #endregion 


        #region methods 
        public override object getValue()
        {
            return this.Value;
        }
        #endregion 

    }

    /// <summary>
    /// A value entry with an extra string of accepted file types, sent as ft and omitted when null.
    /// </summary>
    [DataContract(IsReference = false)]
    class KoJsonSerializableSingleFileupload : KoJsonSerializableValueData
    {
        #region constructoren 

        protected KoJsonSerializableSingleFileupload(KoSerializableInfo info, object value)
            : base(info, value)
        {
        }

        public static KoJsonSerializableSingleFileupload CreateDate(KoSerializableInfo info, object value)
        {
            return new KoJsonSerializableSingleFileupload(info, value);
        }

        #endregion 

        #region .ctors 
        public KoJsonSerializableSingleFileupload(IWebAppControlModelNode _model, IWebAppControlModelView view,string fileTypes)
            : base(_model, view){
                // The file types are stored in FileTypes and sent as "ft"; Value keeps the model
                // value.
                this.FileTypes = fileTypes;
        }
        #endregion 

        #region DataMembers 
        [DataMember(Name = "ft", EmitDefaultValue = false)]
        public string FileTypes { get; set; }

           #endregion 

    }

    /// <summary>
    /// Base class for entries that carry one value under val. Because EmitDefaultValue is true, val
    /// is written even when null, so the key is always present in the JSON.
    /// </summary>
    [DataContract(IsReference = false)]
    public class KoJsonSerializableValueData : KoSerializableData
    {

       #region constructoren 

        protected KoJsonSerializableValueData(KoSerializableInfo info, object value)
            : base(info)
        {
            this.Value = value;
            this.hasValue = true;
        }

        public static KoJsonSerializableValueData Create(KoSerializableInfo info, object value)
        {
            return new KoJsonSerializableValueData(info, value);
        }

        #endregion 

        #region .ctors 
        /// <summary>
        /// Reads the model's value once, at construction. Assigning a new value to the model
        /// afterwards does not change this entry.
        /// </summary>
        public KoJsonSerializableValueData(IWebAppControlModelNode _model, IWebAppControlModelView view)
            : base(_model, view)
        {
            this.Value = _model.Value;
            this.hasValue = true;
        }
        #endregion 

        #region DataMembers 
        [DataMember(Name = "val", EmitDefaultValue = true)]
        public object Value { get; set; }
        #endregion

        #region methods 

        public override object getValue()
        {
            return this.Value;
        }
        
        /// <summary>
        /// Stores null instead of val when val equals nullIf or is DBNull. setValue(0, 0) and
        /// setValue(DBNull.Value) both store null, while setValue(5, 0) stores 5. With no nullIf, a
        /// default such as 0 or null is stored as null.
        /// </summary>
        public void setValue<T>(T val, T nullIf = default(T))
        {
            if (EqualityComparer<T>.Default.Equals(val, nullIf) || Convert.IsDBNull(val))
                this.Value = null;
            else
                this.Value = val;
        }

        /// <summary>
        /// Returns ifNull for null or DBNull, and casts directly when Value already has type T.
        /// Otherwise it converts with Convert.ChangeType, so an int 5 read as decimal gives 5m and
        /// the string "12" read as int gives 12. Text that cannot be converted makes ChangeType
        /// throw.
        /// </summary>
        public T getValue<T>(T ifNull = default(T))
        {
            object oVal = this.Value;
            if ((oVal == null) || Convert.IsDBNull(oVal))
                return ifNull;
            else {
                if(oVal is T)
                    return (T)oVal;
                else
                    return (T)Convert.ChangeType(oVal,typeof(T));
                }
        }
        
        #endregion 


    }

    /// <summary>
    /// Date and time picker entry. The date goes in val and a separate time goes in time. The
    /// useDate and useTime flags are set from the picker mode and are omitted from the JSON while
    /// false.
    /// </summary>
    [DataContract(IsReference = false)]
    public class KoJsonSerializableDate : KoJsonSerializableValueData
    {
       
        #region constructoren 

        /// <summary>
        /// A non-null timeValue also sets hasExtendedValue, so getExtendedValue then reports the
        /// time.
        /// </summary>
        protected KoJsonSerializableDate(KoSerializableInfo info, object value, object timeValue)
            : base(info, value)
        {
            if(timeValue != null)
            {
                this.hasExtendedValue = true;
            }
            this.TimeValue = timeValue;
        }

        public static KoJsonSerializableDate CreateDate(KoSerializableInfo info, object value, object timeValue)
        {
            return new KoJsonSerializableDate(info, value, timeValue);
        }

        #endregion 

        #region .ctors 
        /// <summary>
        /// The base constructor first copies the model value, and the date argument then replaces
        /// it, so Value depends only on date.
        /// </summary>
        public KoJsonSerializableDate(IWebAppControlModelNode _model, IWebAppControlModelView view,DateTime? date,DateTime? time,  DatePickerMode mode)
            : base(_model, view)
        {

            // DateTimeButDisplayDateOnly is treated like Date here. Any mode not listed leaves
            // both flags false.
            switch (mode)
            {
                case DatePickerMode.Date:
                case DatePickerMode.DateTimeButDisplayDateOnly:
                    this.UseDate = true;
                    break;
                case DatePickerMode.Time:
                    this.UseTime = true;
                    break;
                case DatePickerMode.DateTime:
                    this.UseDate = true;
                    this.UseTime = true;
                    break;
            }

            if (!date.HasValue || ! date.HasValue )
            {
                this.Value = null;
            }
            else
            {
                DateTime v = date.Value;
                
                // Rebuilds the value with the same fields but DateTimeKind.Utc, without shifting
                // the clock. 14:30 local stays 14:30, now marked as UTC, so the serializer treats
                // the wall-clock value as UTC. Ticks below one millisecond are dropped.
                v = new DateTime(v.Year, v.Month, v.Day, v.Hour, v.Minute, v.Second, v.Millisecond, DateTimeKind.Utc);
                this.Value = v;
            }


            // A missing time leaves hasExtendedValue at its default false. A present time is
            // relabeled as UTC in the same way as the date and sets the flag.
            if (!time.HasValue || !time.HasValue) {
                this.TimeValue = null;
            }
            else {
                DateTime v = time.Value;
                v = new DateTime(v.Year, v.Month, v.Day, v.Hour, v.Minute, v.Second, v.Millisecond,DateTimeKind.Utc);
                hasExtendedValue = true;
                this.TimeValue = v;
            }
 

        }

        /// <summary>
        /// This public field has no DataMember attribute, so it is not part of the JSON.
        /// </summary>
        public DatePickerMode modus = DatePickerMode.Date;
        #endregion 

        #region DataMembers 
        [DataMember(Name = "time", EmitDefaultValue = false)]
        public object TimeValue { get; set; }

        [DataMember(Name="useTime", EmitDefaultValue=false)]
        public bool UseTime { get; set; }
        [DataMember(Name = "useDate", EmitDefaultValue = false)]
        public bool UseDate { get; set; }
   
        #endregion 
        #region methods 
    

        public override object getExtendedValue()
        {
            return this.TimeValue;
        }
        #endregion


    }

    /// <summary>
    /// A value paired with its text. val holds the value, tval the text and url a link. All three
    /// are written even when null.
    /// </summary>
    [DataContract(IsReference = false)]
    public class KoJsonSerializableLookupData : KoSerializableData
    {

        #region constructoren 

        /// <summary>
        /// hasExtendedValue is set only when textValue is non-null, so an entry without text
        /// reports no extended value.
        /// </summary>
        protected KoJsonSerializableLookupData(KoSerializableInfo info, object value, string textValue)
            : base(info)
        {
            this.TextValue = textValue;
            this.hasExtendedValue = textValue != null;
            this.Value = value;
            this.hasValue = true;
        }

        public static KoJsonSerializableLookupData Create(KoSerializableInfo info, object value, string textValue)
        {
            return new KoJsonSerializableLookupData(info, value, textValue);
        }

        #endregion 

        #region .ctors 
        /// <summary>
        /// Unlike the info-based constructor, this one does not set hasExtendedValue, so it keeps
        /// its default false even when textValue is given.
        /// </summary>
        public KoJsonSerializableLookupData(IWebAppControlModelNode _model, IWebAppControlModelView view, string textValue)
            : base(_model, view)
        {
            this.TextValue = textValue;
            this.Value = _model.Value;
            this.hasValue = true;
        }
        #endregion

        #region DataMembers 
        [DataMember(Name = "val", EmitDefaultValue = true)]
        public object Value { get; set; }
       
        [DataMember(Name = "tval", EmitDefaultValue = true)]
        public string TextValue { get; set; }

        [DataMember(Name = "url", EmitDefaultValue = true)]
        public string Url { get; set; }

        #endregion

        #region methods 
        public override object getValue()
        {
            return this.Value;
        }

        #endregion 

        #region methods 

        public override object getExtendedValue()
        {
            return this.TextValue;
        }
        

        /// <summary>
        /// Uses the same null rule as KoJsonSerializableValueData: a value equal to nullIf, or
        /// DBNull, is stored as null.
        /// </summary>
        public void setValue<T>(T val, T nullIf = default(T))
        {
            if (EqualityComparer<T>.Default.Equals(val, nullIf) || Convert.IsDBNull(val))
                this.Value = null;
            else
                this.Value = val;
        }

        /// <summary>
        /// Uses the same reading rule as the value data version: ifNull for null or DBNull, a
        /// direct cast when the type matches, and Convert.ChangeType otherwise.
        /// </summary>
        public T getValue<T>(T ifNull = default(T))
        {
            object oVal = this.Value;
            if ((oVal == null) || Convert.IsDBNull(oVal))
                return ifNull;
            else
            {
                if (oVal is T)
                    return (T)oVal;
                else
                    return (T)Convert.ChangeType(oVal, typeof(T));
            }
        }

        #endregion 
    }

    /// <summary>
    /// Grid entry. val is the base value, and the changed-row data in gridData is the extended
    /// value. The other members describe rows, columns, combo sources and add or delete
    /// permissions, and each is omitted from the JSON while null.
    /// </summary>
    [DataContract(IsReference = false)]
    public class KoJsonSerializableGridData : KoJsonSerializableValueData
    {

        #region constructoren 

        /// <summary>
        /// Entries built through this constructor always flag an extended value, even when
        /// ChangedData is null.
        /// </summary>
        protected KoJsonSerializableGridData(KoSerializableInfo info, object value)
            : base(info, value)
        {
            this.hasExtendedValue = true;
        }

        public static KoJsonSerializableGridData CreateGrid(KoSerializableInfo info, object value, string chagnedData)
        {
            return new KoJsonSerializableGridData(info, value) { ChangedData = chagnedData };
        }

        #endregion 

        #region .ctors 


        /// <summary>
        /// This constructor leaves hasExtendedValue false. It also replaces whatever automatic
        /// request setting the base copied from the model with AutoPostBackValue.None.
        /// </summary>
        public KoJsonSerializableGridData(IWebAppControlModelNode _model, IWebAppControlModelView view )
            : base(_model, view)
        {
            this.AutoRequestAfterValueChanged = AutoPostBackValue.None;
        }
        #endregion
        #region DataMembers 
        [DataMember(Name = "allowAdd", EmitDefaultValue = false)]
        public bool? AllowAdd { get; set; }

        [DataMember(Name = "allowDel", EmitDefaultValue = false)]
        public bool? AllowDelete { get; set; }

        [DataMember(Name = "gridData", EmitDefaultValue = false)]
        public string ChangedData { get; set; }

        [DataMember(Name = "gridJsonDataSource", EmitDefaultValue = false)]
        public string JsonDataSource { get; set; }

        [DataMember(Name = "dataSource", EmitDefaultValue = false)]
        public List<Dictionary<string, object>> DataSource { get; set; }

        [DataMember(Name = "templateRow", EmitDefaultValue = false)] //Template-Row, prefilled values for
        public Dictionary<string, object> TemplateRow { get; set; }

        [DataMember(Name = "gridTreeSrc", EmitDefaultValue = false)]
        public string TreeSource { get; set; }

        [DataMember(Name = "primaryKey", EmitDefaultValue = false, IsRequired = false)]
        public string PrimaryKey { get; set; }

        [DataMember(Name = "columnsStr", EmitDefaultValue = false, IsRequired = false)]
        public string ColumnsStr { get; set; }

        [DataMember(Name = "featuresStr", EmitDefaultValue = false, IsRequired = false)]
        public string FeaturesStr { get; set; }

        [DataMember(Name = "comboSources", EmitDefaultValue = false, IsRequired = false)]
        public Dictionary<string, List<WebApp.ControlModel.DropDownListItem>> ComboSources { get; set; }

        [DataMember(Name = "newRowIds", EmitDefaultValue = false, IsRequired = false)]
        public List<object> NewRowIDs { get; set; }

        [DataMember(Name = "allowDelColName", EmitDefaultValue = false, IsRequired = false)]
        public string AllowDelColumnName { get; set; }
        #endregion
        #region methods 



        public override object getExtendedValue()
        {
            return this.ChangedData;
        }
        #endregion 







    }

    /// <summary>
    /// Column description for a grid. hidden is omitted when false, and the other members are
    /// omitted when null or at their type's default.
    /// </summary>
    [DataContract(IsReference = false)]
    public class IgGridColumn
    {
        [DataMember(Name = "headerText", EmitDefaultValue = false, IsRequired = false)]
        public string HeaderText { get; set; }

        [DataMember(Name = "key", EmitDefaultValue = false, IsRequired = false)]
        public string Key { get; set; }

        [DataMember(Name = "dataType", EmitDefaultValue = false, IsRequired = false)]
        public string DataType { get; set; }

        [DataMember(Name = "width", EmitDefaultValue = false, IsRequired = false)]
        public System.Web.UI.WebControls.Unit Width { get; set; }

        [DataMember(Name = "hidden", EmitDefaultValue = false, IsRequired = false)]
        public bool Hidden { get; set; }

    }
    /// <summary>
    /// Groups nested field entries under one entry. Fields has a private setter and is created
    /// empty by both constructors, so callers add entries to that list.
    /// </summary>
    [DataContract(IsReference = false)]
    public class KoSerializableCustomFieldSet : KoSerializableData
    {
        #region ctor

        protected KoSerializableCustomFieldSet(KoSerializableInfo info) : base(info)
        {
            this.Fields = new List<KoSerializableData>();
        }

        public static KoSerializableCustomFieldSet CreateCustomField(KoSerializableInfo info)
        {
            return new KoSerializableCustomFieldSet(info);
        }

        public KoSerializableCustomFieldSet(IWebAppControlModelNode model, IWebAppControlModelView view)
            : base(model, view)
        {
            this.Fields = new List<KoSerializableData>();
        }

        #endregion ctor

        #region DataMembers

        /// <summary>
        /// EmitDefaultValue keeps its default of true here, so Guid.Empty is written as well.
        /// </summary>
        [DataMember(Name = "idFields")]
        public Guid IDCustomFieldSet { get; set; }

        [DataMember(Name = "fields", EmitDefaultValue = (true))]
        public List<KoSerializableData> Fields { get; private set; }
        #endregion DataMembers
    }

    [DataContract(IsReference = false)]
    public class KoSerializableData : IWebAppSerializableData
    {

        #region .ctors 

        /// <summary>
        /// Entries built from an info object start enabled, but Visible stays false unless it is
        /// set afterwards.
        /// </summary>
        protected KoSerializableData(KoSerializableInfo info)
        {
            this.Info = info;
            this.Children = new Dictionary<string, IWebAppSerializableData>();
            this.Enabled = true;
        }
        public KoSerializableData(IWebAppControlModelNode _model, IWebAppControlModelView view)
        {
            // Info takes the ID, type, UI permissions, change delay and validator rules from the
            // view, and dirty tracking and delayed requests from the model. A view without a
            // validator gives a null Validator.
            this.Info = new KoSerializableInfo()
            {
                ClientID = view.ClientID,
                ControlType = view.ViewType,
                AllowUIsetEditable = view.AllowUIsetEditable,
                AllowUIsetEnabled = view.AllowUIsetEnabled,
                AllowUIsetVisible = view.AllowUIsetVisible,
                Validator = view.Validator != null ? view.Validator.getValidatorDictionary() : null,
                TrackDirty = _model.IsTrackDirty(),
                ChangeDelay = view.ChangeDelay,
                AutoRequestDelayed =_model.AutoRequestDelayed
            };
            this.Children = new Dictionary<string, IWebAppSerializableData>() ;

            // The entry is visible only when both the model and the view say so.
            this.Visible = _model.LocVisible && view.ControlVisible;
            this.Enabled = view.Enabled;
            this.ReadOnly = view.ReadOnly;

            this.Text = _model.Text;
            this.HelpText = _model.HelpText;
            this.ToolTip = _model.ToolTip;
            
            this.AutoRequestAfterValueChanged = _model.AutoRequestAfterValueChanged;

        }
        #endregion

        #region DataMembers 

        /// <summary>
        /// v and e are always written, even when false, because EmitDefaultValue defaults to true.
        /// r is written only when true.
        /// </summary>
        [DataMember(IsRequired = false, Name = "v")]
        public bool Visible { get; set; }
        [DataMember(IsRequired = false, Name = "e")]
        public bool Enabled { get; set; }
        [DataMember(IsRequired = false, Name = "r", EmitDefaultValue = false)]
        public bool ReadOnly { get; set; }


        [DataMember(IsRequired = false, Name = "txt", EmitDefaultValue = false)]
        public string Text { get; set; }
        [DataMember(IsRequired = false, Name = "tool", EmitDefaultValue = false)]
        public string ToolTip { get; set; }
        [DataMember(IsRequired = false, Name = "htxt", EmitDefaultValue = false)]
        public string HelpText { get; set; }

        [DataMember(IsRequired = false, Name = "ap", EmitDefaultValue = false)]
        public AutoPostBackValue AutoRequestAfterValueChanged { get; protected set; }

        [DataMember(IsRequired = true, Name = "info")]
        public KoSerializableInfo Info { get; private set; }

        [DataMember(IsRequired = false, Name = "cfTyp", EmitDefaultValue=false)]
        public int CustomFieldType { get; set; }

        /// <summary>
        /// These flags are kept out of the JSON. They only tell whether getValue and
        /// getExtendedValue return data of this entry.
        /// </summary>
        [IgnoreDataMember]
        public bool isContainer { get; protected set; }

        [IgnoreDataMember]
        public bool hasValue { get; protected set; }

        [IgnoreDataMember]
        public bool hasExtendedValue { get; protected set; }


        /// <summary>
        /// Default for entries without a value. Subclasses that carry one override this method.
        /// </summary>
        public virtual object getValue()
        {
            return null;
        }
        public virtual object getExtendedValue()
        {
            return null;
        }

        [DataMember(IsRequired = false, Name = "children", EmitDefaultValue = false)]
        public Dictionary<String,IWebAppSerializableData> Children { get; protected set; }

        /// <summary>
        /// Null children are ignored. The key is the child's client ID, so adding a second child
        /// with the same ID makes Dictionary.Add throw ArgumentException.
        /// </summary>
        public void AddSerializableData(IWebAppSerializableData child)
        {
            if (child == null)
                return;
            
            this.Children.Add(child.Info.ClientID, child);
        }
        
        /// <summary>
        /// Searches depth first: this entry, then each child's subtree in dictionary order,
        /// returning the first match. IDs are compared ignoring case, so "Btn1" finds an entry
        /// added as "btn1". A null id throws ArgumentNullException, and no match returns null.
        /// </summary>
        public IWebAppSerializableData FindSerializableData(String id)
        {
             if (id == null)
                throw new ArgumentNullException("id");

            if (id.Equals(this.Info.ClientID, StringComparison.InvariantCultureIgnoreCase))
                return this;

            foreach (IWebAppSerializableData child in this.Children.Values)
            {
                // A null child is skipped rather than searched, since Children can be filled by
                // subclasses as well as through AddSerializableData.
                IWebAppSerializableData ret = child == null ? null : child.FindSerializableData(id);
                if (ret != null)
                    return ret;
            }
                    

            return null;
            
        }

#endregion 
    }

    public class KoSerializeToolbarButton
    {
        [DataMember(IsRequired = true, Name = "key")]
        public string Key { get; set; }

        [DataMember(IsRequired = true, Name = "visible")]
        public bool Visible { get; set; }
    }

}
