/*
 * Renders a multi-select list whose state lives in a client-side Knockout object named by the
 * model's CompositeKey. It also maps markup properties onto the server-side MultiDropdownModel.
 * Most properties forward straight to the model. DataItemMember, DetailItemMember and
 * ParentItemMember pack several model fields into one 'Table.Column,Column' style string and
 * unpack it on assignment. doRender writes only empty div and select tags with data-bind
 * attributes, so options and selection come from the data CreateSerializableData hands to the
 * serializer. ParentItemMember can fall back to DetailParentColumn, so DetailItemMember must be
 * assigned first for that fallback to work.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Web.UI;
using WebApp.ControlModel;
using WebApp.ControlModel.Interfaces;

namespace WebApp.KnockoutControls
{
    /// <summary>
    ///   KoMultiDropDown Control for selecting multiple items.
    /// </summary>
    [DefaultProperty("Text"), ToolboxData("<{0}:KoMultiDropDown runat=server></{0}:KoMultiDropDown>")]
    public class KoMultiDropDown : KoBaseControl<MultiDropdownModel, ControlModel.Validation.KoValidator>
    {
        public KoMultiDropDown()
            : base(ControlViewType.KoMultiDropDown)
        {
        }

        [Bindable(true),
        Category("KoMultiDropDown"),
        DefaultValue(false)]
        public bool DefaultSortByDisplayMember
        {
            get { return ModelData.DefaultSortByDisplayMember; }
            set { ModelData.DefaultSortByDisplayMember = value; }
        }

        [Bindable(true),
        Category("KoMultiDropDown"),
        DefaultValue(false)]
        public bool NullAllowed
        {
            get { return ModelData.NullAllowed; }
            set { ModelData.NullAllowed = value; }
        }

        [Bindable(true),
         Category("KoMultiDropDown"),
         DefaultValue(null)]
        public string ItemSort
        {
            get { return ModelData.ItemSort; }
            set { ModelData.ItemSort = value; }
        }

        [Bindable(true),
         DefaultValue(null),
         Category("KoControls"),
         Description("Format: {0}.{1},{2} DataItemObjekt.ValueMember,DisplayMember")]
        public string DataItemMember
        {
            get
            {
                // Returns the combined string only when all three parts are set: Person, PK_Person
                // and Name give 'Person.PK_Person,Name'. Otherwise it returns null.
                if (!string.IsNullOrEmpty(ModelData.DataItemObjekt) && !string.IsNullOrEmpty(ModelData.ValueMember) && !string.IsNullOrEmpty(ModelData.DisplayMember))
                {
                    return string.Format("{0}.{1},{2}", ModelData.DataItemObjekt, ModelData.ValueMember, ModelData.DisplayMember);
                }

                return null;
            }
            set
            {
                // Null or empty input is ignored, leaving the current members unchanged.
                if (!string.IsNullOrEmpty(value))
                {
                    // Splits on '.', then splits the second part on ','. Any other shape is
                    // silently ignored, such as 'Person.PK_Person' (one member), 'A.B.C,D' (three
                    // dot parts) or 'A.B,C,D' (three members). Empty entries are removed, so
                    // 'Person..PK_Person,Name' still parses.
                    var Values = value.Split(".".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                    string[] members = null;
                    if (Values.Length > 1)
                    {
                        members = Values[1].Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                    }
                    if ((Values.Length == 2) && members != null && (members.Length == 2) && (!string.IsNullOrEmpty(Values[0]) && !string.IsNullOrEmpty(members[0]) && !string.IsNullOrEmpty(members[1])))
                    {
                        ModelData.DataItemObjekt = Values[0];
                        ModelData.ValueMember = members[0];
                        ModelData.DisplayMember = members[1];
                    }
                }
            }
        }

        /// <summary>
        ///     Erforderlich für DetailDropdown     
        /// </summary>
        [Bindable(true),
         DefaultValue(null),
         Category("KoControls"),
         Description("Format: {0}.{1},{2} DetailTable.DetailValueColumn,DetailParentColumn")]
        public string DetailItemMember
        {
            get
            {
                // Same packed format as DataItemMember, built from the detail fields; null unless
                // all three are set.
                if (!string.IsNullOrEmpty(_model.DetailTable) && !string.IsNullOrEmpty(_model.DetailValueColumn) && !string.IsNullOrEmpty(_model.DetailParentColumn))
                {
                    return string.Format("{0}.{1},{2}", _model.DetailTable, _model.DetailValueColumn, _model.DetailParentColumn);
                }

                return null;
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    var Values = value.Split(".".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                    string[] members = null;
                    if (Values.Length > 1)
                    {
                        members = Values[1].Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                    }
                    // Same shape check as DataItemMember: exactly one table and two columns,
                    // otherwise the detail fields keep their values.
                    if ((Values.Length == 2) && members != null && (members.Length == 2) && (!string.IsNullOrEmpty(Values[0]) && !string.IsNullOrEmpty(members[0]) && !string.IsNullOrEmpty(members[1])))
                    {
                        _model.DetailTable = Values[0];
                        _model.DetailValueColumn = members[0];
                        _model.DetailParentColumn = members[1];
                    }
                }
            }
        }

        /// <summary>
        ///     Erforderlich für DetailDropdown
        ///         wenn DetailValueColumn IST KINDERGARTEN
        ///             (und Wert muß benutzt weden um KIDERGARTEN-Dropdown zu filtern)
        /// </summary>
        [Bindable(true),
         DefaultValue(null),
         Category("KoControls"),
         Description("Format: {0}.{1} ParentTable.ParentValueColumn")]
        public string ParentItemMember
        {
            get
            {
                if (!string.IsNullOrEmpty(_model.ParentTable) && !string.IsNullOrEmpty(_model.ParentValueColumn))
                {
                    return string.Format("{0}.{1}", _model.ParentTable, _model.ParentValueColumn);
                }

                return null;
            }
            set
            {
                // An empty value derives the parent from DetailParentColumn: 'FK_Group' gives
                // ParentTable 'Group' and ParentValueColumn 'PK_Group'. Replace changes every FK_
                // in the name. If DetailParentColumn is not set yet, nothing changes.
                if (string.IsNullOrEmpty(value))
                {
                    //Kompabilität zu alten Konstellationen (Personenfall)
                    var DetailParentColumn = _model.DetailParentColumn;
                    if (!string.IsNullOrEmpty(DetailParentColumn))
                    {
                        _model.ParentTable = DetailParentColumn.Replace("FK_", "");
                        _model.ParentValueColumn = DetailParentColumn.Replace("FK_", "PK_");
                    }
                }
                else
                {
                    // Otherwise exactly 'Table.Column' is accepted; any other shape leaves the
                    // parent fields unchanged.
                    var Values = value.Split(".".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                    string member = null;
                    if (Values.Length > 1)
                    {
                        member = Values[1];
                    }
                    if ((Values.Length == 2) && (!string.IsNullOrEmpty(member) && !string.IsNullOrEmpty(Values[0])))
                    {
                        _model.ParentTable = Values[0];
                        _model.ParentValueColumn = member;
                    }
                }
            }
        }

        [Bindable(true),
         DefaultValue(null),
         Category("KoDropDown")]
        public string ItemRowFilter
        {
            get { return ModelData.ItemRowFilter; }
            set { ModelData.ItemRowFilter = value; }
        }

        [Bindable(true),
         DefaultValue(null),
         Category("KoDropDown")]
        public string DataItemObjekt
        {
            get { return ModelData.DataItemObjekt; }
            set
            {
                ModelData.DataItemObjekt = value;
            }
        }

        [Bindable(true),
        DefaultValue(null),
        Category("KoDropDown")]
        public string ValueMember
        {
            get { return ModelData.ValueMember; }
            set
            {
                ModelData.ValueMember = value;                
            }
        }

        [Bindable(true),
        DefaultValue(null),
        Category("KoDropDown")]
        public string DisplayMember
        {
            get { return ModelData.DisplayMember; }
            set
            {
                ModelData.DisplayMember = value;                                
            }
        }

        protected override void doRender(HtmlTextWriter output)
        {
            // Every binding refers to the client object named by CompositeKey: v for visibility, r
            // and e for disable and enable, options and selectedItems for the list.
            string CmpKey = ModelData.CompositeKey;

            output.WriteBeginTag("div");
            output.WriteAttribute("data-bind", string.Format("visible : {0}.v", CmpKey));
            output.Write(">");

            // The select is written without option children; the options binding fills it, reading
            // each option's text from v and its value from k.
            output.WriteBeginTag("select");
            output.WriteAttribute("multiple", "multiple");

            var bs = new StringBuilder();
            bs.AppendFormat("disable : {0}.r, ", CmpKey);
            bs.AppendFormat("enable : {0}.e, ", CmpKey);
            bs.AppendFormat(", options: {0}.options, optionsText:'v', optionsValue:'k'", CmpKey);
            bs.AppendFormat(", selectedOptions : {0}.selectedItems", CmpKey);
            // select2Multi:{} applies a custom binding with an empty options object.
            bs.Append(", select2Multi:{}");

            output.WriteAttribute("data-bind", bs.ToString());

            // Called before WriteCommonHtmlAttributes writes the shared attributes, so
            // searchableDropDown is registered ahead of that write.
            checkClassAdded("searchableDropDown");
            //Standardattribut
            WriteCommonHtmlAttributes(output: output);
            // Closes the start tag only after all attributes are written; the element has no
            // content.
            output.Write(">");

            output.WriteEndTag("select");
            output.WriteEndTag("div");
        }

        public string GetValuesString()
        {
            // Returns Value's text, or an empty string when Value is null or its text is empty, so
            // the result is never null.
            if (Midetec.Core.CompareEx.IsNotNull(Value) && (!string.IsNullOrEmpty(Value.ToString())))
            {
                return Value.ToString();
            }

            return string.Empty;
        }

        public override IWebAppSerializableData CreateSerializableData(IWebAppSerializableDataEventArgs eventArgs)
        {
            // Uses the multi-dropdown serializer, which supplies the client object that the
            // bindings above read.
            return new KnockoutSerializer.KoJsonSerializableMultiDrpData(_model, this);
        }

        /// <summary>
        /// Hides the base Value. Reads return the model value as a string, or null. Writes store
        /// the object as given without conversion, so a value read back has passed through
        /// ToString.
        /// </summary>
        public new object Value
        {
            get
            {
                if ((ModelData.Value != null))
                {
                    return ModelData.Value.ToString();
                }
                else
                    return null;
            }
            set
            {
                ModelData.Value = value;
            }
        }

        public List<ControlModel.DropDownListItem> SelectedItems { get { return this.ModelData.SelectedItems; } set { this.ModelData.Value = value; } }
    }
}
