using System;
using System.ComponentModel;
using System.Data;

using System.Text;
using System.Web;
using System.Web.UI;

using Midetec.Core;
using WebApp.ControlModel;
using WebApp.ControlModel.Interfaces;
using WebApp.ControlModel.Validation;

using IBusinessLayerBase.Authentication;
using WebApp.KnockoutControls.KnockoutSerializer;

using WebApp.Interfaces;
using WebApp.WebPageFramework;


namespace WebApp.KnockoutControls
{
    /// <summary>
    /// Represents a web control  that allows a user to select items from a dropdown list.
    /// </summary>
    [DefaultProperty("Text")]
    [ToolboxData("<{0}:KoDropDown runat=server></{0}:KoDropDown>")]
    public class KoDropDown : KoBaseControl<DropDownModel, KoValidator>, INCSSRendering, IWebAppControlModelView
    {
        public KoDropDown()
            : base(ControlViewType.KoDropDown)
        {
            // Starts as false, so items are not sorted by display member unless the markup turns
            // it on.
            DefaultSortByDisplayMember = false;
        }

        #region Properties
        /// <summary>
        ///  eine Sammlung von Name-Wert-Paaren, die verwendet werden, um sich auf Elemente innerhalb der Datenquelle 
        ///  zu beziehen.   
        /// </summary>
        /// <remarks>This property should be set declaratively using &lt;&gt;-tags. 
        /// DataItem.ValueMember+DisplayMember</remarks>
        [Bindable(true)]
        [DefaultValue(null)]
        [Category("KoControls")]
        [Description("Format: {0}.{1},{2} DataItemObjekt.ValueMember,DisplayMember")]
        public string DataItemMember {
            get {
                // Returns null unless all three parts are set, so a value read here can be fed
                // back to the setter unchanged.
                if (!string.IsNullOrEmpty(_model.DataItemObjekt)
                    && !string.IsNullOrEmpty(_model.ValueMember)
                    && !string.IsNullOrEmpty(_model.DisplayMember)) {
                    return string.Format("{0}.{1},{2}", _model.DataItemObjekt, _model.ValueMember, _model.DisplayMember);
                }

                return null;
            }
            set {
                if (!string.IsNullOrEmpty(value)) {
                    // Expects "Object.Value,Display". For example, "Orders.Id,Name" splits into
                    // "Orders" and "Id,Name", and the second part splits into "Id" and "Name". A
                    // name holding another dot yields three parts and is ignored.
                    string[] items = value.Split(".".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                    string[] valueDisplay = null;
                    if (items.Length > 1) {
                        valueDisplay = items[1].Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                    }
                    // Input that is not well formed is dropped silently and leaves the model as it
                    // was; no exception is raised.
                    if (items.Length == 2 && valueDisplay != null && valueDisplay.Length == 2) {
                        if (!string.IsNullOrEmpty(items[0]) && !string.IsNullOrEmpty(valueDisplay[0])
                            && !string.IsNullOrEmpty(valueDisplay[1])) {
                            _model.DataItemObjekt = items[0];
                            _model.ValueMember = valueDisplay[0];
                            _model.DisplayMember = valueDisplay[1];
                        }
                    }
                }
            }
        }


        [Bindable(true)]
        [DefaultValue(null)]
        [Category("KoControls")]
        [Description("Wenn der PK (sichtbare Dropdown-Werte) im DataItemMember (=>sichtbare Dropdown-Werte) nicht vorhanden ist, dann wird der Text von diesem Spaltennamen stattdessen für den nicht zuordnungsfähigen PK angezeigt ")]
        public string DataAttributeForMissingValue {
            get { return _model.DataAttributeForMissingValue; }
            set { _model.DataAttributeForMissingValue = value; }
        }

        private bool _searchable = true;

        /// <summary>
        /// Gets or sets whether the dropdown can be searched. Always false in IE 8.
        /// </summary>
        [Bindable(true)]
        [Category("KoDropDown")]
        [DefaultValue(true)]
        public bool Searchable {
            get {
                //--- Workaround for different search-features in IE==8
                HttpBrowserCapabilities _browserFeatures = this.Page.Request.Browser;
                // The browser name is matched case-insensitively by prefix, so any name starting
                // with "ie" counts.
                bool _isIE = _browserFeatures.Browser.ToLower().StartsWith("ie");
                int _majorVersion = _browserFeatures.MajorVersion;
                // IE in compatibility view reports major version 7. The Trident token in the user
                // agent gives the real engine: Trident/5.0 means IE9 and Trident/4.0 means IE8.
                if (_majorVersion == 7 && _isIE) {
                    if (this.Page.Request.UserAgent != null && this.Page.Request.UserAgent.ToLower().Contains("trident/5.0")) {
                        _majorVersion = 9;
                    } else if (this.Page.Request.UserAgent != null && this.Page.Request.UserAgent.ToLower().Contains("trident/4.0")) {
                        _majorVersion = 8;
                    }
                }
                // In IE8 this returns false whatever was set. The stored setting is kept and
                // applies again in other browsers.
                if (_isIE && _majorVersion == 8)              //IE=8 has problems with searchable dropdarowns on modal popups)
                    return false;
                //--- 
                return _searchable;
            }
            set { _searchable = value; }
        }


        /// <summary>
        /// Gets or sets whether the items are sorted by the display member by default.
        /// </summary>
        [Bindable(true)]
        [Category("KoDropDown")]
        [DefaultValue(true)]
        public bool DefaultSortByDisplayMember {
            get { return _model.DefaultSortByDisplayMember; }
            set { _model.DefaultSortByDisplayMember = value; }
        }

        /// <summary>
        /// Gets or sets wether it is allowed to have no value for this control
        /// </summary>
        [Bindable(true)]
        [Category("KoDropDown")]
        [DefaultValue(false)]
        public bool NullAllowed {
            get { return _model.NullAllowed; }
            set { _model.NullAllowed = value; }
        }

        /// <summary>
        /// Writes the first dropDownValue into the metadata value (if there is no actual value or if the current value is not in the existing values
        /// </summary>
        [Bindable(true)]
        [Category("KoDropDown")]
        [DefaultValue(false)]
        public bool WriteFirstValueIfNull {
            get { return _model.WriteFirstValueIfNull; }
            set { _model.WriteFirstValueIfNull = value; }
        }

        /// <summary>
        /// Gets or sets the sort for the dropdown's items.
        /// </summary>
        [Bindable(true)]
        [Category("KoDropDown")]
        [DefaultValue(null)]
        public string ItemSort {
            get { return _model.ItemSort; }
            set { _model.ItemSort = value; }
        }

        /// <summary>
        /// Gets or sets the row filter for the dropdown's items.
        /// </summary>
        [Bindable(true)]
        [Category("KoDropDown")]
        [DefaultValue(null)]
        public string ItemRowFilter {
            get { return _model.ItemRowFilter; }
            set { _model.ItemRowFilter = value; }
        }

        /// <summary>
        /// Gets or sets the data source (i.e. the table/view) that contains the list of values
        /// to be underlayed under this drop down.
        /// 
        /// The key to search for is discribed in ValueMember, the items visiblen on screen are defined
        /// in the DisplayMember.
        /// </summary>
        [Bindable(true)]
        [DefaultValue(null)]
        [Category("KoDropDown")]
        public string DataItemObjekt {
            get { return _model.DataItemObjekt; }
            set { _model.DataItemObjekt = value; }
        }

        /// <summary>
        /// Gets or sets the column key that will be used to search for the items within
        /// the datasource.
        /// 
        /// The key to search for is discribed in ValueMember, the items visiblen on screen are defined
        /// in the DisplayMember.
        /// </summary>
        [Bindable(true)]
        [DefaultValue(null)]
        [Category("KoDropDown")]
        public string ValueMember {
            get { return _model.ValueMember; }
            set { _model.ValueMember = value; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Gets the value of the dropdown.
        /// </summary>
        public int GetValueInt(int def = -1) {
            var tmpValue = Value;
            int intValue = def;
            // A null or empty value returns def. A value that cannot be converted also returns
            // def, because the exception is swallowed. For example, "12" gives 12 and "abc" gives
            // -1.
            if (tmpValue.IsNotNull() && tmpValue.ToString() != string.Empty) {
                try {
                    intValue = Convert.ToInt32(tmpValue);
                } catch { }
            }
            return intValue;
        }

        public string selectedValue() {
            // "---" is treated like an empty value and reported as no selection.
            if (((string.Format("{0}", Value)) == string.Empty) || (Value.ToString() == "---")) {
                return null;
            } else
                return Value.ToString();
        }
        /// <summary>
        /// Gets the value of the dropdown.
        /// </summary>
        public Guid GetValueGuid() {
            return ConvertEx.GuidFromValue(Value);
        }

        /// <summary>
        /// Gets the value of the dropdown.
        /// </summary>
        public string GetValueString(string def = null) {
            var tmpValue = Value;
            string strValue = def;
            if (tmpValue.IsNotNull()) {
                try {
                    strValue = Convert.ToString(tmpValue);
                } catch {
                    strValue = tmpValue.ToString();
                }
                // The same "---" placeholder is mapped back to def.
                if (strValue == "---")
                    strValue = def;
            }
            return strValue;
        }

        public new object Value {
            get {
                // The model value is always handed out as its string form, so a stored 5 is read
                // back as "5".
                return ModelData.Value != null ? ModelData.Value.ToString() : (object)null;
            }
            set {
                ModelData.Value = value;
            }
        }
        #endregion

        protected override void doRender(HtmlTextWriter output) {

            #region GetDataStructure

            string _controlModelName = _model.CompositeKey;
            //--- Draw the div
            output.WriteBeginTag("div");
            output.WriteAttribute("data-bind", string.Format("visible : {0}.v", _controlModelName));
            #endregion

            if (!this.Enabled)
                this.CssClass += " select-readonly";
            if (RenderMode == RenderModeEnum.View) {
                CssClass += " Inhalt InhaltLeft InhaltLabel";

                output.WriteAttribute("class", CssClass);
                output.Write(">");

                string text = "";
                // View mode requires DataItemMember to be fully set; the getter returns null
                // otherwise. Token 1 is the display member, e.g. "Name" in "Orders.Id,Name".
                string[] dataItemMemberTokens = DataItemMember.Split(',');

                DataRow row;
                // With a primary key the value is looked up by key. Without one, the first column
                // is filtered instead, and only a single match is used. Zero or several matches
                // leave the text empty.
                if (ModelData.MetaDataSource[DataItemObjekt].PrimaryKey.Length > 0) {
                    // Normal case where the member is the primary key: use Row.Find
                    row = ModelData.Value != null
                            ? ModelData.MetaDataSource[DataItemObjekt].Rows.Find(
                                ModelData.Value)
                            : null;
                } else {
                    // Special case where the member is not the primary key: search the column
                    var columnName = ModelData.MetaDataSource[DataItemObjekt].Columns[0].ColumnName;
                    DataRow[] rows = ModelData.Value == null
                        ? new DataRow[0]
                        : ModelData.MetaDataSource[DataItemObjekt].Select(string.Format(
                            "[{0}] = '{1}'",
                            columnName,
                            ModelData.Value.ToString().Replace("'", "''")));
                    if (rows.Length == 1) {
                        row = rows[0];
                    } else {
                        row = null;
                    }
                }

                
                if (row != null && dataItemMemberTokens.Length == 2) {
                    text = string.Format("{0}", row[dataItemMemberTokens[1]]);
                }

                //Bezeichnung (Description)
                output.WriteBeginTag("div");
                output.WriteAttribute("class", "Inhalt Ilbl");
                output.Write(">");


                output.WriteBeginTag("label");
                output.Write(">");
                // The caption and the value text are both HTML-encoded before writing.
                output.Write(HttpUtility.HtmlEncode(ModelData.Text));
                output.WriteEndTag("label");

                output.WriteEndTag("div");

                //Wert (Value)
                output.WriteBeginTag("div");
                output.WriteAttribute("class", "Inhalt Ictl");
                output.Write(">");


                output.WriteBeginTag("span");
                output.Write(">");
                output.Write(HttpUtility.HtmlEncode(text));
                output.WriteEndTag("span");
                output.WriteEndTag("div");
            } else {

                #region create Select-Statement

                output.WriteAttribute("class", CssClass);
                output.Write(">");
                output.WriteBeginTag("select");

                string fixedColumn = "value";
                StringBuilder dataBinding = GetStandardDataBindings(fixedColumn, _controlModelName, "val", true, false, false);
                //--- DropDown Options Databinding...
                dataBinding.Insert(0, string.Format("options: {0}.options, optionsText:'v', optionsValue:'k', ", _controlModelName));
                if (this.Searchable)
                    dataBinding.Append(", select2:{}");

                output.WriteAttribute("data-bind", dataBinding.ToString());

                // Contains check keeps the class from being added twice when the control renders
                // more than once.
                if (this.Searchable) {
                    if (string.IsNullOrEmpty(this.CssClass))
                        this.CssClass = "searchableDropDown";
                    else if (!this.CssClass.Contains("searchableDropDown"))
                        this.CssClass += " searchableDropDown";
                }

                // Runs after the CssClass changes above, so the attributes written here see the
                // final class.
                WriteCommonHtmlAttributes(output);

                output.Write(">");
                output.WriteEndTag("select");
                #endregion
            }
            output.WriteEndTag("div");

        }

        /// <summary>
        /// Creates the data sent to the client for this dropdown.
        /// </summary>
        public override IWebAppSerializableData CreateSerializableData(IWebAppSerializableDataEventArgs eventArgs) {
            // The dropdown data carries both the model and this control, so the client receives
            // the option list alongside the value.
            return new KoJsonSerializableDrpData(_model, this);
        }
    }
}
